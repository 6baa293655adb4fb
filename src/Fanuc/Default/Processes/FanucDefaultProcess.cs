/*
 * The default Fanuc process. Its constructor sets the display name and an Id equal to the class
 * name. It adds the common tooling activation settings menu by type name, then registers the tool
 * on/off, comment and command event types with AddEventToMet.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Fanuc.Default.Processes.Events;
using Raltevio.Rise.Event;
using Raltevio.Processor.Common.Default.DeviceMenus.ToolingActivationSettings;

namespace Raltevio.Processor.Fanuc.Default.Processes
{
    [DataContract(Name = "FanucDefaultProcess")]
    public class FanucDefaultProcess : PackageProcess, IBrandProcess.IFanucProcess
    {
        public FanucDefaultProcess()
        {
            Name = FanucResources.FanucDefaultProcessName;
            // nameof yields the literal "FanucDefaultProcess", so renaming the class changes the
            // stored Id.
            Id = $"{nameof(FanucDefaultProcess)}";
            ProcessMenuFileNames.Add($"{nameof(CommonToolingActivationSettings)}");
            
            AddEventToMet(typeof(ToolOn));
            AddEventToMet(typeof(ToolOff));

            AddEventToMet(typeof(Comment));
            AddEventToMet(typeof(Command));
        }
    }
}
