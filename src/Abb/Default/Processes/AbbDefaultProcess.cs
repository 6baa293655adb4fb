/*
 * Defines the default ABB process: construction sets its display name from resources and a fixed
 * id, registers the common tooling activation menu, and adds four event types through
 * AddEventToMet: tool on, tool off, and the ABB command and comment events.
 */
namespace Raltevio.Processor.Abb.Default.Processes
{
    using Raltevio.Processor.Common.Default.Processes;
    using System.Runtime.Serialization;
    using Raltevio.Processor.Common.Default.Processes.Events;
    using Raltevio.Processor.Abb.Default.Processes.Events;

    [DataContract(Name = "AbbDefaultProcess")]
    public class AbbDefaultProcess : PackageProcess, IBrandProcess.IAbbProcess
    {
        #region Constructors

        public AbbDefaultProcess()
        {
            Name = AbbResources.AbbDefaultProcessName;
            Id = "AbbDefaultProcess";

            this.ProcessMenuFileNames.Add("CommonToolingActivationSettings");

            AddEventToMet(typeof(ToolOn));
            AddEventToMet(typeof(ToolOff));
            AddEventToMet(typeof(Raltevio.Processor.Abb.Default.Processes.Events.Command));
            AddEventToMet(typeof(Raltevio.Processor.Abb.Default.Processes.Events.Comment));
        }

        #endregion Constructors
    }
}
