/*
 * Hooks the motion settings menu into the external-menu UI handler base; its view model setup
 * override performs no steps.
 */
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.ComponentBasedTree;

namespace Raltevio.Processor.Kawasaki.Default.DeviceMenus.MotionSettings
{
    class KawasakiMotionSettingsBehavior: ExternalMenuUiHandlerBehavior
    {
        private KawasakiMotionSettingsViewModel ViewModel { get; set; }

        protected override void SetupViewModel()
        {
        }

    }
}
