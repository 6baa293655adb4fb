/*
 * Defines the CLOOS welding process. Its constructor sets the display name and the id
 * 'CloosWeldingProcess', and ties the process to the welding post-processor and main processor
 * types. It also registers the ArcOn and ArcOff event types and adds the CloosWeldingParameters
 * menu to the process menu list.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Cloos.Welding.PostProcessor;
using Raltevio.Processor.Cloos.Welding.MainProcessor;
using Raltevio.Processor.Cloos.Welding.Processes.Events;
using Raltevio.Processor.Cloos.Welding.Processes.ProcessMenus;

namespace Raltevio.Processor.Cloos.Welding.Processes
{
    /// <summary>
    /// Describes a specific process.
    /// </summary>
    [DataContract(Name = "CloosWeldingProcess")]
    public class CloosWeldingProcess : PackageProcess, IBrandProcess.ICloosProcess
    {
        public CloosWeldingProcess()
        {
            Name = CloosWeldingResources.CloosWeldingProcessName;
            Id = "CloosWeldingProcess";
            PostProcessorType = typeof(PostProcessorCloosWelding);
            MainProcessorType = typeof(MainProcessorCloosWelding);
            // Register events
            AddEventToMet(typeof(ArcOn));
            AddEventToMet(typeof(ArcOff));
            ProcessMenuFileNames.Add(nameof(CloosWeldingParameters));
        }
    }
}
