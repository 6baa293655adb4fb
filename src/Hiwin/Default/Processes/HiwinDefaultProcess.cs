/*
 * Defines the Hiwin default package process, a data-contract PackageProcess that sets its name and
 * id and registers a tooling menu and two tool events when constructed.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Common.Default.Processes.IBrandProcess;

namespace Raltevio.Processor.Hiwin.Default.Processes
{
    [DataContract(Name = "HiwinDefaultProcess")]
    public class HiwinDefaultProcess : PackageProcess, IHiwinProcess
    {
        public HiwinDefaultProcess()
        {
            Name = HiwinResources.HiwinDefaultProcessName;
            Id = "Hiwin Default Process";

            ProcessMenuFileNames.Add("CommonToolingActivationSettings");
            // ToolOn and ToolOff are each passed to AddEventToMet once for every new instance.
            AddEventToMet(typeof(ToolOn));
            AddEventToMet(typeof(ToolOff));
        }
    }
}
