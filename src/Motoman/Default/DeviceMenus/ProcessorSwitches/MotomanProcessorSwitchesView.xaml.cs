/*
 * Code-behind for the WPF user control of the Motoman processor switches menu, which can be built
 * with or without a view model.
 */
using System.Windows.Controls;

namespace Raltevio.Processor.Motoman.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Interaction logic for MotomanProcessorSwitchesView.xaml
    /// </summary>
    public partial class MotomanProcessorSwitchesView : UserControl
    {
        #region Constructors

        /// <summary>
        /// ViewModel stays null with this constructor.
        /// </summary>
        public MotomanProcessorSwitchesView()
        {
            InitializeComponent();
        }

        public MotomanProcessorSwitchesView(MotomanProcessorSwitchesViewModel viewModel)
        {
            // The get-only ViewModel can be set only in a constructor, and is set here before the
            // XAML content loads.
            ViewModel = viewModel;
            InitializeComponent();
        }

        #endregion

        #region Properties

        public MotomanProcessorSwitchesViewModel ViewModel { get; }

        #endregion
    }
}
