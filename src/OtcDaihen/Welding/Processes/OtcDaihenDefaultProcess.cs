/*
 * Defines the serializable default OTC Daihen process, whose constructor sets its name and Id,
 * adds the common tooling activation menu and registers the ToolOn and ToolOff events.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.MainProcessor;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.OsakaTransformerCompanyDaihen.Default;

namespace Raltevio.Processor.OtcDaihen.Welding.Processes
{
    [DataContract(Name = "OtcDaihenDefaultProcess")]
    public class OtcDaihenDefaultProcess : PackageProcess, IBrandProcess.IOtcDaihenProcess
    {
        public OtcDaihenDefaultProcess()
        {
            Name = OtcDaihenResources.OtcDaihenDefaultProcessName;
            Id = "OtcDaihenDefaultProcess";
            ProcessMenuFileNames.Add("CommonToolingActivationSettings");

            // Unlike OtcWeldingProcess, this constructor assigns no PostProcessorType or
            // MainProcessorType.
            AddEventToMet(typeof(ToolOn));
            AddEventToMet(typeof(ToolOff));
        }
    }
}
