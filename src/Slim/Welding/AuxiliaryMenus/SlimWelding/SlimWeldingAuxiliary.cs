using System.Runtime.Serialization;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.ProcessorPackage;

namespace Raltevio.Processor.Slim.Welding.AuxiliaryMenus.SlimWelding
{
    /// <summary>
    /// Registers the Slim welding auxiliary menu for the weld operations of both brands of the
    /// family; the welding main processors read it through SlimWeldingAuxiliaryMenu.
    /// </summary>
    [DataContract(Name = "SlimWeldingAuxiliary")]
    public class SlimWeldingAuxiliary : AuxiliaryMenu, IBrandProcess.INachiProcess, IBrandProcess.IOtcDaihenProcess
    {
        public SlimWeldingAuxiliary()
        {
            Name = "Slim Welding";
            ApplicationType = ApplicationType.WeldOperation;
            AuxiliaryMenuFileName = "SlimWeldingAuxiliaryMenu";
        }
    }
}
