/*
 * Sets up the Kawasaki default package process. The constructor gives it a resource name and a
 * fixed id, adds the common tooling activation menu file, and passes the common ToolOn and ToolOff
 * event types to AddEventToMet.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;

namespace Raltevio.Processor.Kawasaki.Default.Processes
{
    [DataContract(Name = "KawasakiDefaultProcess")]
    public class KawasakiDefaultProcess : PackageProcess, IBrandProcess.IKawasakiProcess
    {
        public KawasakiDefaultProcess()
        {
            // This is a special id specifically to fit Kawasaki post processor
            Name = KawasakiResources.KawasakiDefaultProcessName;
            Id = "KawasakiDefaultProcess";
   
            ProcessMenuFileNames.Add("CommonToolingActivationSettings");

            // Both tool events are the common default process events, not Kawasaki-specific ones.
            AddEventToMet(typeof(Common.Default.Processes.Events.ToolOn));
            AddEventToMet(typeof(Common.Default.Processes.Events.ToolOff));
        }      
    }
}
