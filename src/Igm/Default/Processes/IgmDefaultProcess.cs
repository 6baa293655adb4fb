/*
 * Defines the default IGM process, serialized under the contract name IgmDefaultProcess. Its
 * constructor sets the display name and id, adds the common tooling activation menu file, and
 * passes the ToolOn and ToolOff event types to AddEventToMet.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;

namespace Raltevio.Processor.Igm.Default.Processes
{
    [DataContract(Name = "IgmDefaultProcess")]
    public class IgmDefaultProcess : PackageProcess, IBrandProcess.IIgmProcess
    {
        public IgmDefaultProcess()
        {
            Name = IgmResources.IgmDefaultProcessName;
            Id = "IgmDefaultProcess";
            
            ProcessMenuFileNames.Add("CommonToolingActivationSettings");
            
            AddEventToMet(typeof(ToolOn));
            AddEventToMet(typeof(ToolOff));
        }
    }
}
