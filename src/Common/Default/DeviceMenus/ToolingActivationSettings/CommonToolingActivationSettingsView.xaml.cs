namespace Raltevio.Processor.Common.Default.DeviceMenus.ToolingActivationSettings
{
    /// <summary> View for common tooling activation settings. </summary>
    public partial class CommonToolingActivationSettingsView
    {
        /// <summary> Initializes a new instance of the <see cref="CommonToolingActivationSettingsView"/> class. </summary>
        public CommonToolingActivationSettingsView()
        {
            // ViewModel stays null when built this way.
            InitializeComponent();
        }

        /// <summary> Initializes a new instance of the <see cref="CommonToolingActivationSettingsView"/> class. </summary>
        /// <param name="viewModel"> View model. </param>
        public CommonToolingActivationSettingsView(CommonToolingActivationSettingsViewModel viewModel)
        {
            // Set before InitializeComponent, because this get-only property raises no change
            // notice, so anything reading it while the XAML loads sees it.
            ViewModel = viewModel;

            InitializeComponent();
        }

        ///  <summary> Gets View model. </summary>
        public CommonToolingActivationSettingsViewModel ViewModel { get; }
    }
}
