/*
 * Defines a serializable package process that sets a fixed name and id, adds one entry to its
 * process menu file names, and passes the ToolOn and ToolOff event types to AddEventToMet.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Common.Default.Processes.IBrandProcess;

namespace Raltevio.Processor.Crp.Default.Processes
{
    [DataContract(Name = "CrpDefaultProcess")]
    class CrpDefaultProcess : PackageProcess, ICrpRobotsProcess
    {
        public CrpDefaultProcess()
        {
            Name = "Crp Default Process";
            Id = "CrpDefaultProcess";
            ProcessMenuFileNames.Add("CommonToolingActivationSettings");
            AddEventToMet(typeof(ToolOn));
            AddEventToMet(typeof(ToolOff));
        }
    }
}
