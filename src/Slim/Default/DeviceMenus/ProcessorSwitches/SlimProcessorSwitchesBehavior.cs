using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Slim.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// This is where you can define things to happen when the user uses the menus.
    /// </summary>
    internal class SlimProcessorSwitchesBehavior : ExternalMenuUiHandlerBehavior
    {
        /// <summary>
        /// This is the view model used to update the UI (Code-Behind)
        /// </summary>
        private SlimProcessorSwitchesViewModel ViewModel { get; set; }

        /// <summary>
        /// Use this method to initialize the DataContext of the External Menu
        /// </summary>
        protected override void SetupViewModel()
        {
        }
    }
}
