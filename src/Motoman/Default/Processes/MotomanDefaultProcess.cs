/*
 * Configures the default Motoman process entirely in its constructor: it sets the name from
 * resources and a fixed Id, adds one menu file name, and passes seven event types to
 * AddEventToMet, the two common tool events followed by five Motoman events.
 */
using System.Runtime.Serialization;

using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Motoman.Default.Processes.Events;

namespace Raltevio.Processor.Motoman.Default.Processes
{
    [DataContract(Name = "MotomanDefaultProcess")]
    public class MotomanDefaultProcess : PackageProcess, IBrandProcess.IMotomanProcess
    {
        public MotomanDefaultProcess()
        {
            this.Name = MotomanResources.MotomanDefaultProcessName;
            this.Id = "MotomanDefaultProcess";
            this.ProcessMenuFileNames.Add("CommonToolingActivationSettings");
            // Each type is written fully qualified, so the namespace that supplies it does not
            // depend on the two imported event namespaces.
            this.AddEventToMet(typeof(Common.Default.Processes.Events.ToolOn));
            this.AddEventToMet(typeof(Common.Default.Processes.Events.ToolOff));
            this.AddEventToMet(typeof(Processor.Motoman.Default.Processes.Events.Timer));
            this.AddEventToMet(typeof(Processor.Motoman.Default.Processes.Events.Comment));
            this.AddEventToMet(typeof(Processor.Motoman.Default.Processes.Events.Command));
            this.AddEventToMet(typeof(Processor.Motoman.Default.Processes.Events.CallJob));
            this.AddEventToMet(typeof(Processor.Motoman.Default.Processes.Events.Pause));
        }
    }
}
