/*
 * Defines a serializable tool-off event that is calculated from points and valid at lead-in,
 * border or lead-out.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Common.Default.Processes.Events
{
    [DataContract(Name = "ToolOff")]
    public class ToolOff : Event
    {
        public ToolOff()
        {
            EventCalculationType = EventCalculationType.PointsBased;
            ValidEventIndexes = EventIndex.LeadIn | EventIndex.Border | EventIndex.LeadOut;
        }

        /// <summary>
        /// The DataMember name keeps the serialized key stable, and the default command is TOOLOFF.
        /// </summary>
        [DataMember(Name = "ProcessDeactivationCommand")]
        [MetEventProperty(true)]
        public virtual string ProcessDeactivationCommand { get; set; } = "TOOLOFF";

        public override string ToString()
        {
            // A null command is shown as an empty string.
            return ProcessDeactivationCommand ?? "";
        }
    }
}
