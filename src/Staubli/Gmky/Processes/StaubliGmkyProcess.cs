/*
 * Defines the Staubli Gmky package process: its constructor sets the display name and id,
 * registers the StaubliGmkyProcessSettings menu file, and binds the Gmky post-processor and
 * main-processor types.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;

namespace Raltevio.Processor.Staubli.Gmky.Processes
{
    [DataContract(Name = "StaubliGmkyProcess")]
    internal class StaubliGmkyProcess : PackageProcess, IBrandProcess.IStaubliProcess
    {
        public StaubliGmkyProcess()
        {
            Name = "Staubli Gmky Process";
            Id = nameof(StaubliGmkyProcess);
            ProcessMenuFileNames.Add("StaubliGmkyProcessSettings");

            PostProcessorType = typeof(PostProcessor.PostProcessorStaubliGmky);
            MainProcessorType = typeof(MainProcessor.MainProcessorStaubliGmky);
        }
    }
}
