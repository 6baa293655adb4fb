/*
 * WPF control for processor switches, optionally holding a fixed view model.
 */
using System.Windows.Controls;

namespace Raltevio.Processor.Abb.Default.DeviceMenus.ProcessorSwitches
{
    public partial class AbbProcessorSwitchesView : UserControl
    {
        /// <summary>
        /// ViewModel stays null here.
        /// </summary>
        public AbbProcessorSwitchesView()
        {
            InitializeComponent();
        }

        public AbbProcessorSwitchesView(AbbProcessorSwitchesViewModel viewModel)
        {
            // Assigned before InitializeComponent, so it exists while XAML loads.
            ViewModel = viewModel;
            InitializeComponent();
        }

        public AbbProcessorSwitchesViewModel ViewModel { get; }
    }
}
