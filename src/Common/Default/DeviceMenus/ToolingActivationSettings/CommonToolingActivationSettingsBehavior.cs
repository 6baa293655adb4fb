/*
 * Hooks the tooling activation settings menu into the external menu UI handler framework by
 * deriving from ExternalMenuUiHandlerBehavior and overriding its view-model setup step.
 */
namespace Raltevio.Processor.Common.Default.DeviceMenus.ToolingActivationSettings
{
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;

    internal class CommonToolingActivationSettingsBehavior : ExternalMenuUiHandlerBehavior
    {
        #region Properties

        private CommonToolingActivationSettingsViewModel ViewModel { get; set; }

        #endregion

        #region Methods

        protected override void SetupViewModel()
        {
        }

        #endregion
    }
}
