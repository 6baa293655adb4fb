using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Slim.Default.DeviceMenus.MotionSettings
{
    /// <summary>
    /// The view model of the Slim motion settings menu, held by SlimMotionSettingsBehavior.
    /// </summary>
    public class SlimMotionSettingsViewModel : ExternalMenuUiHandlerViewModel
    {
    }
}
