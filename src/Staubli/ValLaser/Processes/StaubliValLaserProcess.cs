/*
 * Sets up the ValLaser package process for Staubli. It sets the display name and id, adds the
 * shared tooling-activation menu, registers the ToolOn and ToolOff events, and selects the
 * ValLaser post-processor.
 */
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Staubli.Default.MainProcessor;
using Raltevio.Processor.Staubli.ValLaser.PostProcessor;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Staubli.ValLaser.Processes
{
    [DataContract(Name = "StaubliValLaserProcess")]
    public class StaubliValLaserProcess : PackageProcess, IBrandProcess.IStaubliProcess
    {
        public StaubliValLaserProcess()
        {
            Name = StaubliValLaserResources.StaubliValLaserProcessName;
            Id = nameof(StaubliValLaserProcess);

            // Add redefined menus name here.
            ProcessMenuFileNames.Add("CommonToolingActivationSettings");

            //Tooling
            AddEventToMet(typeof(ToolOn));
            AddEventToMet(typeof(ToolOff));

            PostProcessorType = typeof(PostProcessorStaubliValLaser);
            // The post-processor is specific to ValLaser, but the main processor is the general
            // Staubli one.
            MainProcessorType = typeof(MainProcessorStaubli);
        }
    }
}
