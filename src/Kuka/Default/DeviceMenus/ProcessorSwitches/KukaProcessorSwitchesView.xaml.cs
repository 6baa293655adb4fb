using System.Windows.Controls;

namespace Raltevio.Processor.Kuka.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Interaction logic for KukaProcessorSwitchesView.xaml
    /// </summary>
    public partial class KukaProcessorSwitchesView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public KukaProcessorSwitchesView()
        {
            // ViewModel stays null with this constructor and cannot be set later, because the
            // property is get-only.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor with view model.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        public KukaProcessorSwitchesView(KukaProcessorSwitchesViewModel viewModel)
        {
            // Assigned before InitializeComponent so the view model is already set while the XAML
            // content is built.
            ViewModel = viewModel;
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Kuka KRL processor switches view model.
        /// </summary>
        public KukaProcessorSwitchesViewModel ViewModel { get; }

        #endregion
    }
}
