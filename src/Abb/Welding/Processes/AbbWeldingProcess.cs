/*
 * Declares the ABB welding package process. Its constructor sets a display name and a fixed Id,
 * names the ABB welding post-processor and main processor types, adds one process menu file name,
 * and registers the eleven event types this process offers.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Abb.Default.Processes.Events;
using Raltevio.Processor.Abb.Welding.Processes.Events;
using Raltevio.Processor.Abb.Welding.MainProcessor;
using Raltevio.Processor.Abb.Welding.PostProcessor;
using Raltevio.Processor.Common.Default.Processes;

namespace Raltevio.Processor.Abb.Welding.Processes
{
    [DataContract(Name = "AbbWeldingProcess")]
    public class AbbWeldingProcess : PackageProcess, IBrandProcess.IAbbProcess
    {
        public AbbWeldingProcess()
        {
            Name = AbbWeldingResources.AbbWeldingProcessName;
            // The Id is a fixed literal, while Name comes from resources. Changing the localised
            // display name therefore leaves the Id unchanged.
            Id = "AbbWeldingProcess";
            PostProcessorType = typeof(PostProcessorAbbWelding);
            MainProcessorType = typeof(MainProcessorAbbWelding);
            ProcessMenuFileNames.Add("AbbWeldingProcessMenu");
            AddEventToMet(typeof(Command));
            AddEventToMet(typeof(Comment));
            AddEventToMet(typeof(ArcEnd));
            AddEventToMet(typeof(ArcStart));
            AddEventToMet(typeof(PDispOff));
            AddEventToMet(typeof(PDispSet));
            AddEventToMet(typeof(TrackOn));
            AddEventToMet(typeof(TrackOff));
            AddEventToMet(typeof(WeaveOn));
            AddEventToMet(typeof(WeaveOff));
            AddEventToMet(typeof(Search1D));
        }
    }
}
