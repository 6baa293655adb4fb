/*
 * WPF user control that optionally receives its view model through the constructor and exposes it
 * read-only; the parameterless constructor leaves ViewModel null.
 */
using System.Windows.Controls;

namespace Raltevio.Processor.Kuka.Default.DeviceMenus.MotionSettings
{
    /// <summary>
    /// Logique d'interaction pour KukaMotionSettingsView.xaml
    /// </summary>
    public partial class KukaMotionSettingsView : UserControl
    {
        public KukaMotionSettingsView()
        {
            InitializeComponent();
        }

        public KukaMotionSettingsView(KukaMotionSettingsViewModel viewModel)
        {
            // Set before InitializeComponent, so the view model is already available while the
            // XAML loads.
            ViewModel = viewModel;
            InitializeComponent();
        }

        public KukaMotionSettingsViewModel ViewModel { get; }
    }
}
