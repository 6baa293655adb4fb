/*
 * Registers the ABB force-control process by giving it a name and an id, binding
 * PostProcessorAbbForceControl and the force-control main processor as the types that handle it,
 * naming its process menu file, and adding the Command and Comment events.
 */
namespace Raltevio.Processor.Abb.ForceControl.Processes
{
    using System.Runtime.Serialization;
    using Raltevio.Processor.Abb.Default.Processes.Events;
    using Raltevio.Processor.Abb.ForceControl.MainProcessor;
    using Raltevio.Processor.Abb.ForceControl.PostProcessor;
    using Raltevio.Processor.Common.Default.Processes;
    using Raltevio.Processor.Common.Default.Processes.IBrandProcess;

    /// <summary>
    /// The ABB force control process.
    /// </summary>
    [DataContract(Name = "AbbForceControlProcess")]
    public class AbbForceControlProcess : PackageProcess, IAbbProcess
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbbForceControlProcess"/> class.
        /// </summary>
        public AbbForceControlProcess()
        {
            this.Name = "ABB Force Control Process";
            this.Id = "AbbForceControlProcess";
            // This type choice makes the start and end events of this process produce press
            // instructions.
            this.PostProcessorType = typeof(PostProcessorAbbForceControl);
            this.MainProcessorType = typeof(MainProcessorAbbForceControl);
            this.ProcessMenuFileNames.Add("AbbForceControlProcessMenu");

            this.AddEventToMet(typeof(Command));
            this.AddEventToMet(typeof(Comment));
        }
    }
}
