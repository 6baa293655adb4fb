/*
 * Plugs into ExternalMenuUiHandlerBehavior with an empty SetupViewModel override, so no view-model
 * setup runs here.
 */
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Abb.Default.DeviceMenus.ProcessorSwitches
{
    internal class AbbProcessorSwitchesBehavior : ExternalMenuUiHandlerBehavior
    {
        private AbbProcessorSwitchesViewModel ViewModel { get; set; }

        protected override void SetupViewModel() { }
    }
}
