/*
 * Ties the motion-settings menu into the external menu UI handler by subclassing its behavior and
 * overriding SetupViewModel.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Slim.Default.DeviceMenus.MotionSettings
{
    internal class SlimMotionSettingsBehavior : ExternalMenuUiHandlerBehavior
    {
        SlimMotionSettingsViewModel ViewModel { get; set; }

        protected override void SetupViewModel()
        {
        }
    }
}
