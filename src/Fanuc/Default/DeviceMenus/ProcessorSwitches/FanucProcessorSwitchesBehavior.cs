/*
 * Hooks into the external menu UI handler behavior with an empty SetupViewModel override, so it
 * adds no view model setup of its own.
 */
using Raltevio.Processor.Common.Default.DeviceMenus.ToolingActivationSettings;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Fanuc.Default.DeviceMenus.ProcessorSwitches
{
    class FanucProcessorSwitchesBehavior : ExternalMenuUiHandlerBehavior
    {
        private FanucProcessorSwitchesViewModel ViewModel { get; set; }

        protected override void SetupViewModel()
        {
        }
    }
}
