/*
 * WPF code-behind for a switches view that loads its XAML and can hold a view model given at
 * construction, exposed read-only afterwards.
 */
using System.Windows.Controls;

namespace Raltevio.Processor.Slim.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Interaction logic for SlimProcessorSwitchesView.xaml
    /// </summary>
    public partial class SlimProcessorSwitchesView : UserControl
    {
        /// <summary>
        /// Leaves ViewModel null.
        /// </summary>
        public SlimProcessorSwitchesView()
        {
            InitializeComponent();
        }

        public SlimProcessorSwitchesView(SlimProcessorSwitchesViewModel viewModel)
        {
            // Set before InitializeComponent, so it is already available while the XAML loads.
            ViewModel = viewModel;
            InitializeComponent();
        }
        
        public SlimProcessorSwitchesViewModel ViewModel { get; }
    }
}
