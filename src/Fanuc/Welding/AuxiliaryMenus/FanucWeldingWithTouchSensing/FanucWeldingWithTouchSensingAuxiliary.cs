/*
 * Declares the touch-sensing counterpart of the plain welding auxiliary menu as a data-contract
 * Fanuc process. Its constructor sets the display name and menu file name and marks it as a search
 * process rather than a local one.
 */
using Raltevio.Processor.Common.Default.Processes.IBrandProcess;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.ProcessorPackage;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.AuxiliaryMenus.FanucWeldingWithTouchSensing
{
    [DataContract(Name = "FanucWeldingWithTouchSensingAuxiliary")]
    public class FanucWeldingWithTouchSensingAuxiliary : AuxiliaryMenu, IFanucProcess
    {
        public FanucWeldingWithTouchSensingAuxiliary()
        {
            Name = "Fanuc Welding with Touch Sensing";
            ApplicationType = ApplicationType.SearchProcess;
            AuxiliaryMenuFileName = "FanucWeldingWithTouchSensingAuxiliaryMenu";
        }
    }
}
