/*
 * Defines a serializable default process. Its constructor sets the display name and identifier,
 * adds the tooling activation settings menu, and registers the ToolOn and ToolOff event types.
 */
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Nachi.Default.MainProcessor;
using Raltevio.Processor.Nachi.Default.PostProcessor;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Nachi.Default.Processes
{
    /// <summary>
    /// Process definition class.
    /// </summary>
    [DataContract(Name = "NachiDefaultProcess")]
    public class NachiDefaultProcess : Common.Default.Processes.PackageProcess, Common.Default.Processes.IBrandProcess.INachiProcess
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public NachiDefaultProcess()
        {
            this.Name = NachiResources.NachiDefaultProcessName;
            // This is the same literal as the DataContract name.
            this.Id = "NachiDefaultProcess";

            //AuxiliaryMenue

            ProcessMenuFileNames.Add("CommonToolingActivationSettings");

            #region Events Dictionary
            //Add events

            // Add events which should be added to default met
            this.AddEventToMet(typeof(ToolOn));
            // Only these two event types are registered, and this constructor sets no main or post
            // processor type.
            this.AddEventToMet(typeof(ToolOff));

            #endregion Events Dictionary
        }
    }
}
