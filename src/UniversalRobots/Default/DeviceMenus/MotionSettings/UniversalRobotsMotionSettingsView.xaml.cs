/*
 * WPF user control whose code-behind only builds the markup and keeps a view model supplied at
 * construction.
 */
using System.Windows.Controls;

namespace Raltevio.Processor.UniversalRobots.Default.DeviceMenus.MotionSettings
{
    public partial class UniversalRobotsMotionSettingsView : UserControl
    {
        #region  Properties - Public

        public UniversalRobotsMotionSettingsViewModel ViewModel { get; }

        #endregion

        #region Constructor - Public

        /// <summary>
        /// Here ViewModel stays null, and being get-only it cannot be set after construction.
        /// </summary>
        public UniversalRobotsMotionSettingsView()
        {
            InitializeComponent();
        }

        public UniversalRobotsMotionSettingsView(UniversalRobotsMotionSettingsViewModel viewModel)
        {
            // Assigned before InitializeComponent, so it is already set while the markup loads.
            ViewModel = viewModel;
            InitializeComponent();
        }

        #endregion
    }
}
