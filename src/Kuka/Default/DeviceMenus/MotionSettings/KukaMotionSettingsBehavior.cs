namespace Raltevio.Processor.Kuka.Default.DeviceMenus.MotionSettings
{
    #region Using Directives

    using Raltevio.ComponentBasedTree;
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;
    
    #endregion // Using Directives

    /// <summary>
    /// Class for KUKA motion settings behavior.
    /// </summary>
    internal class KukaMotionSettingsBehavior : ExternalMenuUiHandlerBehavior
    {
        #region Private Properties

        /// <summary>
        /// Gets or sets the ViewModel.
        /// </summary>
        /// <value>The ViewModel.</value>
        private KukaMotionSettingsViewModel ViewModel { get; set; }

        #endregion // Private Properties

        #region Protected Methods

        /// <summary>
        /// Set-ups the ViewModel
        /// </summary>
        protected override void SetupViewModel()
        {
        }
        #endregion // Protected Methods
    }
}
