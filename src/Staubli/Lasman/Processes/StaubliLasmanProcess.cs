/*
 * Sets up the Lasman package process for Staubli. It sets the display name and id, adds the shared
 * tooling-activation menu, registers the ToolOn and ToolOff events, and pairs the Lasman
 * post-processor with the Lasman main processor.
 */
using Raltevio.Processor.Common.Default.Processes;
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Staubli.Lasman.MainProcessor;
using Raltevio.Processor.Staubli.Lasman.PostProcessor;

namespace Raltevio.Processor.Staubli.Lasman.Processes
{
    [DataContract(Name = "StaubliLasmanProcess")]
    public class StaubliLasmanProcess : PackageProcess, IBrandProcess.IStaubliProcess
    {
        public StaubliLasmanProcess()
        {
            Name = StaubliLasmanResources.StaubliLasmanProcessName;
            // The id is taken from the class name, so renaming the class changes the id.
            Id = nameof(StaubliLasmanProcess);

            // Add redefined menus name here.
            ProcessMenuFileNames.Add("CommonToolingActivationSettings");

            //Tooling
            AddEventToMet(typeof(ToolOn));
            AddEventToMet(typeof(ToolOff));

            PostProcessorType = typeof(PostProcessorStaubliLasman);
            MainProcessorType = typeof(MainProcessorStaubliLasman);
        }
    }
}
