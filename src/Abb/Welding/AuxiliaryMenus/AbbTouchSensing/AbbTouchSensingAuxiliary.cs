namespace Raltevio.Processor.Abb.Welding.AuxiliaryMenus.AbbTouchSensing
{
    using System.Runtime.Serialization;
    using Raltevio.Processor.Common.Default.Processes.IBrandProcess;
    using Raltevio.Rise.ProcessorPackage;

    /// <summary>
    /// The AuxiliaryMenu for ABB Touch Sensing.
    /// </summary>
    [DataContract(Name = "AbbTouchSensingAuxiliary")]
    public class AbbTouchSensingAuxiliary : AuxiliaryMenu, IAbbProcess
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbbTouchSensingAuxiliary"/> class.
        /// </summary>
        public AbbTouchSensingAuxiliary()
        {
            // The display name of this auxiliary menu.
            Name = "Abb Touch Sensing";
            ApplicationType = Rise.BaseClasses.Application.Types.ApplicationType.Tool;
            // The file name must match the menu that AbbTouchSensingAuxiliaryMenu reads its values
            // from.
            AuxiliaryMenuFileName = "AbbTouchSensingAuxiliaryMenu";
        }
    }
}
