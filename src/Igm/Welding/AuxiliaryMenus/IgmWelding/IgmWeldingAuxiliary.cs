/*
 * Declares the Igm welding auxiliary menu and marks it with IBrandProcess.IIgmProcess. The
 * constructor names it, ties it to the Welding application type and points it at its menu file.
 */
using System.Runtime.Serialization;

using Raltevio.Rise.ProcessorPackage;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Processor.Common.Default.Processes;

namespace Raltevio.Processor.Igm.Welding.AuxiliaryMenus.IgmWelding
{
    [DataContract(Name = "IgmWeldingAuxiliary")]
    public class IgmWeldingAuxiliary : AuxiliaryMenu, IBrandProcess.IIgmProcess
    {
        public IgmWeldingAuxiliary() : base()
        {
            Name = "Igm Welding";
            ApplicationType = ApplicationType.Welding;

            AuxiliaryMenuFileName = "IgmWeldingAuxiliaryMenu";
        }
    }
}
