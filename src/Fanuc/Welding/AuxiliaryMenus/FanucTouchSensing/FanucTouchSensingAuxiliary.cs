/*
 * Declares the Fanuc touch sensing auxiliary menu for weld applications. Its AuxiliaryMenuFileName
 * matches the name of the static class that reads and writes this menu's values.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.ProcessorPackage;
using Raltevio.Processor.Common.Default.Processes;

namespace Raltevio.Processor.Fanuc.Welding.AuxiliaryMenus.FanucTouchSensing
{
    [DataContract(Name = "FanucTouchSensingAuxiliary")]
    public class FanucTouchSensingAuxiliary : AuxiliaryMenu, IBrandProcess.IFanucProcess
    {
        public FanucTouchSensingAuxiliary()
        {
            Name = "Fanuc Touch Sensing";
            ApplicationType = ApplicationType.Weld;
            AuxiliaryMenuFileName = "FanucTouchSensingAuxiliaryMenu";
        }
    }
}
