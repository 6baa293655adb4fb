/*
 * Declares the UI behavior for the motion-settings external menu, deriving from
 * ExternalMenuUiHandlerBehavior and holding a MotomanMotionSettingsViewModel.
 */
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Motoman.Default.DeviceMenus.MotionSettings
{
    internal class MotomanMotionSettingsBehavior : ExternalMenuUiHandlerBehavior
    {
        private MotomanMotionSettingsViewModel ViewModel { get; set; }

        protected override void SetupViewModel()
        {
            
        }
    }
}
