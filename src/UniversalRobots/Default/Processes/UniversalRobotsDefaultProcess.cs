/*
 * The default Universal Robots process. It is serializable as a data contract, gets its display
 * name from resources, and has a fixed Id. It also registers one settings menu file and two tool
 * event types.
 */
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;
using System.Runtime.Serialization;

namespace Raltevio.Processor.UniversalRobots.Default.Processes
{
    [DataContract(Name = "UniversalRobotsDefaultProcess")]
    public class UniversalRobotsDefaultProcess : PackageProcess,
        IBrandProcess.IUniversalRobotsProcess
    {
        public UniversalRobotsDefaultProcess()
        {
            Name = UniversalRobotsResources.UniversalRobotsDefaultProcessName;
            Id = "UniversalRobotsDefaultProcess"; 
            // ProcessMenuFileNames is here to define settings menu
            ProcessMenuFileNames.Add("CommonToolingActivationSettings");
            // ToolOn and ToolOff are registered in that order through AddEventToMet for every new
            // instance.
            AddEventToMet(typeof(ToolOn));
            AddEventToMet(typeof(ToolOff));
        }
    }
}
