/*
 * Process definition for the Panasonic default package, set up wholly in its constructor with a
 * display name, a fixed Id, one menu file and two tool events.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Panasonic;

namespace Raltevio.Processor.Panasonic.Default.Processes
{
    [DataContract(Name = "PanasonicDefaultProcess")]
    public class PanasonicDefaultProcess : PackageProcess, IBrandProcess.IPanasonicProcess
    {
        public PanasonicDefaultProcess()
        {
            Name = PanasonicResources.PanasonicDefaultProcessName;
            // The Id matches the DataContract name on the class.
            Id = "PanasonicDefaultProcess";
            ProcessMenuFileNames.Add("CommonToolingActivationSettings");
            AddEventToMet(typeof(ToolOn));
            AddEventToMet(typeof(ToolOff));
        }
    }
}
