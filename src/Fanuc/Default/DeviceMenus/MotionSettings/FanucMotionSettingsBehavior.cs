/*
 * Derives from ExternalMenuUiHandlerBehavior, overriding SetupViewModel and holding a private
 * FanucMotionSettingsViewModel property.
 */
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Fanuc.Default.DeviceMenus.MotionSettings
{
    class FanucMotionSettingsBehavior : ExternalMenuUiHandlerBehavior
    {
        private FanucMotionSettingsViewModel ViewModel { get; set; }

        protected override void SetupViewModel()
        {            
        }
    }
}
