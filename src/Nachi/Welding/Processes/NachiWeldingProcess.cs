/*
 * Defines a serializable welding process. It binds the welding main and post processor types,
 * registers the four welding event types, and adds the SlimWeldingProcessMenu menu.
 */
using Raltevio.Processor.Nachi.Welding.MainProcessor;
using Raltevio.Processor.Nachi.Welding.PostProcessor;
using Raltevio.Processor.Slim.Welding.Events;
using Raltevio.Rise.ApplicationLayer.Managers;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Nachi.Welding.Processes
{
    /// <summary>
    /// Process definition class.
    /// </summary>
    [DataContract(Name = "NachiWeldingProcess")]
    public class NachiWeldingProcess : Common.Default.Processes.PackageProcess, Common.Default.Processes.IBrandProcess.INachiProcess
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public NachiWeldingProcess()
        {
            this.Name = NachiWeldingResources.NachiWeldingProcessName;
            // This is the same literal as the DataContract name.
            this.Id = "NachiWeldingProcess";

            //Set Post Processor and Main Processor of Process
            this.PostProcessorType = typeof(PostProcessorNachiWelding);
            // MainProcessorNachiWelding is the class that attaches WeldOn, WeldOff, WeaveOn and
            // WeaveOff at contact points. PostProcessorNachiWelding only inherits
            // PostProcessorNachi.
            this.MainProcessorType = typeof(MainProcessorNachiWelding);

            //Add events
            this.AddEventToMet(typeof(WeldOn));
            this.AddEventToMet(typeof(WeldOff));
            this.AddEventToMet(typeof(WeaveOn));
            this.AddEventToMet(typeof(WeaveOff));

            //ProcessMenu
            ProcessMenuFileNames.Add("SlimWeldingProcessMenu");
        }
    }
}
