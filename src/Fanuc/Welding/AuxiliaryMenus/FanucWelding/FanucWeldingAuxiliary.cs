/*
 * Declares a data-contract auxiliary menu that is also marked as a Fanuc process; its constructor
 * sets the display name, marks it as a local process and names the file of its menu.
 */
using Raltevio.Processor.Common.Default.Processes.IBrandProcess;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.ProcessorPackage;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.AuxiliaryMenus.FanucWelding
{
    [DataContract(Name = "FanucWeldingAuxiliary")]
    public class FanucWeldingAuxiliary : AuxiliaryMenu, IFanucProcess
    {
        public FanucWeldingAuxiliary()
        {
            Name = "Fanuc Welding";
            ApplicationType = ApplicationType.LocalProcess;
            AuxiliaryMenuFileName = "FanucWeldingAuxiliaryMenu";
        }
    }
}
