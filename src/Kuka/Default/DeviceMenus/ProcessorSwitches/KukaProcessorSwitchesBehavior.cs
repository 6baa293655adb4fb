using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Kuka.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// UI handler behavior for this menu; the view model property is declared but no code shown
    /// sets it.
    /// </summary>
    internal class KukaProcessorSwitchesBehavior : ExternalMenuUiHandlerBehavior
    {
        /// <summary>
        /// Stays null unless set by code outside this class.
        /// </summary>
        private KukaProcessorSwitchesViewModel ViewModel { get; set; }

        //Exposes the ViewModel Initialization to this code base
        protected override void SetupViewModel()
        {

        }

    }
}
