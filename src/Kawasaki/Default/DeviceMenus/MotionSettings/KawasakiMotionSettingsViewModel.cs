using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Kawasaki.Default.DeviceMenus.MotionSettings
{
    /// <summary>
    /// View model of the motion settings menu, held by KawasakiMotionSettingsBehavior; the menu
    /// has no view of its own, so nothing binds to it.
    /// </summary>
    public class KawasakiMotionSettingsViewModel : ExternalMenuUiHandlerViewModel
    {
    }
}
