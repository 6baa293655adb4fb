/*
 * Registers the IGM welding process. It takes its display name from resources and its Id from the
 * class name, sets MainProcessorIgmWelding and PostProcessorIgmWelding as its main and post
 * processor types, and adds the ArcOn and ArcOff event types through AddEventToMet.
 */
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Igm.Default.PostProcessor;
using Raltevio.Processor.Igm.Welding.MainProcessor;
using Raltevio.Processor.Igm.Welding.PostProcessor;
using Raltevio.Processor.Igm.Welding.Processes.Events;
using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Igm.Welding.Processes
{
    [DataContract(Name = "IgmWeldingProcess")]
    public class IgmWeldingProcess : PackageProcess, IBrandProcess.IIgmProcess
    {
        public IgmWeldingProcess() : base()
        {
            Name = IgmWeldingResources.IgmWeldingProcessName;
            Id = nameof(IgmWeldingProcess);

            PostProcessorType = typeof(PostProcessorIgmWelding);
            MainProcessorType = typeof(MainProcessorIgmWelding);

            AddEventToMet(typeof(ArcOn));
            AddEventToMet(typeof(ArcOff));
        }
    }
}
