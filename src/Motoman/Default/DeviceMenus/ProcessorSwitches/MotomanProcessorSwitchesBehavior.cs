/*
 * Defines the behavior that handles the external-menu UI for the Motoman processor switches menu,
 * keeping a private view model and overriding the base class's view-model setup hook.
 */
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Motoman.Default.DeviceMenus.ProcessorSwitches
{
    internal class MotomanProcessorSwitchesBehavior : ExternalMenuUiHandlerBehavior
    {
        #region Constructors

        public MotomanProcessorSwitchesBehavior()
        {
        }

        #endregion

        #region Properties

        private MotomanProcessorSwitchesViewModel ViewModel { get; set; }

        #endregion

        #region Methods

        protected override void SetupViewModel()
        {
        }

        #endregion
    }
}
