/*
 * Declares the serializable welding auxiliary menu. Its constructor only sets the display name,
 * the Welding application type and the menu file name.
 */
using System.Runtime.Serialization;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.ProcessorPackage;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Processor.Common.Default.Processes;

namespace Raltevio.Processor.Motoman.Welding.AuxiliaryMenus
{
    [DataContract(Name = "MotomanWeldingAuxiliary")]
    public class MotomanWeldingAuxiliary : AuxiliaryMenu, IBrandProcess.IMotomanProcess
    {
        public MotomanWeldingAuxiliary()
        {
            Name = "Motoman Welding";

            ApplicationType = ApplicationType.Welding;

            AuxiliaryMenuFileName = "MotomanWeldingAuxiliaryMenu";
        }
    }
}
