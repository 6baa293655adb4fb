/*
 * Code-behind for a WPF user control that builds its XAML content and can hold a view model passed
 * at construction.
 */
using System.Windows.Controls;

namespace Raltevio.Processor.Fanuc.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Interaction logic for FanucProcessorSwitchesView.xaml
    /// </summary>
    public partial class FanucProcessorSwitchesView : UserControl
    {

        /// <summary>
        /// Leaves ViewModel null, since only the other constructor sets it.
        /// </summary>
        public FanucProcessorSwitchesView()
        {
            InitializeComponent();
        }

        public FanucProcessorSwitchesView(FanucProcessorSwitchesViewModel viewModel)
        {
            // Set before InitializeComponent, so it is already available while the XAML content is
            // built.
            ViewModel = viewModel;

            InitializeComponent();
        }

        public FanucProcessorSwitchesViewModel ViewModel { get; }
    }
}
