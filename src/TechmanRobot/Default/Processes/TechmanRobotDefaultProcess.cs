/*
 * Sets up the default Techman robot process: the constructor gives it a resource display name, a
 * fixed id, one menu file and the tool-on and tool-off events.
 */
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;
using System.Runtime.Serialization;

namespace Raltevio.Processor.TechmanRobot.Default.Processes
{
    /// <summary>
    /// Default process for the Techman robot controller.
    /// </summary>
    [DataContract(Name = "TechmanRobotDefaultProcess")]
    public class TechmanRobotDefaultProcess : PackageProcess, IBrandProcess.ITechmanRobotProcess
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TechmanRobotDefaultProcess()
        {
            Name = TechmanRobotResources.TechmanRobotDefaultProcessName;
            Id = "TechmanRobotDefaultProcess";
            ProcessMenuFileNames.Add("CommonToolingActivationSettings");
            // Both tool events are registered through the base class helper.
            AddEventToMet(typeof(ToolOn));
            AddEventToMet(typeof(ToolOff));
        }
    }
}
