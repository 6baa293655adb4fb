/*
 * Describes an IGM arc-welding auxiliary menu with touch sensing, serialized under the contract
 * name IgmWeldingWithTouchSensingAuxiliary. Its constructor sets the display name, the arc-welding
 * application type and the auxiliary menu file name to load.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.ProcessorPackage;

namespace Raltevio.Processor.Igm.Welding.AuxiliaryMenus.IgmWeldingWithTouchSensing
{
    [DataContract(Name = "IgmWeldingWithTouchSensingAuxiliary")]
    public class IgmWeldingWithTouchSensingAuxiliary : AuxiliaryMenu, IBrandProcess.IIgmProcess
    {
        public IgmWeldingWithTouchSensingAuxiliary()
        {
            Name = "Igm Welding with Touch Sensing";
            ApplicationType = ApplicationType.ArcWelding;
            AuxiliaryMenuFileName = "IgmWeldingWithTouchSensingAuxiliaryMenu";
        }
    }
}
