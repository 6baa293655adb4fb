/*
 * The default KUKA process. Its constructor sets the display name from resources and a fixed Id,
 * adds the CommonToolingActivationSettings menu, and registers four event types with
 * AddEventToMet: tool on, tool off, command and comment.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Kuka.Default.Processes.Events;
using PackageProcess = Raltevio.Processor.Common.Default.Processes.PackageProcess;

namespace Raltevio.Processor.Kuka.Default.Processes
{
    [DataContract(Name = "KukaDefaultProcess")]
    public class KukaDefaultProcess : PackageProcess, IBrandProcess.IKukaProcess
    {
        public KukaDefaultProcess()
        { 
            Name = KukaResources.KukaDefaultProcessName;
            // The Id is a fixed string, unlike the display Name, which is read from resources.
            Id = "KukaDefaultProcess";

            ProcessMenuFileNames.Add("CommonToolingActivationSettings");

            AddEventToMet(typeof(ToolOn));
            AddEventToMet(typeof(ToolOff));
            AddEventToMet(typeof(Command));
            AddEventToMet(typeof(Comment));
        }
    }
}
