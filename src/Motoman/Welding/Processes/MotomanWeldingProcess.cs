/*
 * Sets up the Motoman welding package process. The constructor takes its display name from the
 * localized resources and gives it a fixed Id. It records the post-processor and main-processor
 * types, adds eleven event types (welding, tracking, weaving, job call, timer, pause, comment and
 * command) to the process, and names one process menu file. The types are only recorded here;
 * nothing is created or run.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Motoman.Default.Processes.Events;
using Raltevio.Processor.Motoman.Welding.MainProcessor;
using Raltevio.Processor.Motoman.Welding.PostProcessor;
using Raltevio.Processor.Motoman.Welding.Processes.Events;

namespace Raltevio.Processor.Motoman.Welding.Processes
{
    [DataContract(Name = "MotomanWeldingProcess")]
    public class MotomanWeldingProcess : PackageProcess, IBrandProcess.IMotomanProcess
    {
        public MotomanWeldingProcess()
        {
            Name = MotomanWeldingResources.MotomanWeldingProcessName;
            // The Id is a literal while Name comes from culture-dependent resources, so the Id
            // stays the same whatever the UI language.
            Id = "MotomanWeldingProcess";

            PostProcessorType = typeof (PostProcessorMotomanWelding);
            MainProcessorType = typeof (MainProcessorMotomanWelding);

            AddEventToMet(typeof(CallJob));
            AddEventToMet(typeof(TrackOff));
            AddEventToMet(typeof(TrackOn));
            AddEventToMet(typeof(WeaveOff));
            AddEventToMet(typeof(WeaveOn));
            AddEventToMet(typeof(WeldOff));
            AddEventToMet(typeof(WeldOn));
            AddEventToMet(typeof(Timer));
            AddEventToMet(typeof(Pause));
            AddEventToMet(typeof(Comment));
            AddEventToMet(typeof(Command));

            ProcessMenuFileNames.Add("MotomanWeldingProcessMenu");
        }
    }
}
