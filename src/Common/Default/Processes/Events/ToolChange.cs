/*
 * Defines a serializable tool-change event that is calculated from points.
 */
using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Common.Default.Processes.Events
{
    [DataContract(Name = "ToolChange")]
    public class ToolChange : Event
    {
        public ToolChange()
        {
            EventCalculationType = EventCalculationType.PointsBased;
            // The flags are combined, so the event may sit at any of lead-in, border or lead-out.
            ValidEventIndexes = EventIndex.LeadIn | EventIndex.Border | EventIndex.LeadOut;
        }

        /// <summary>
        /// The DataMember name fixes the serialized key, and TOOLCHANGE is used when no value is
        /// set.
        /// </summary>
        [DataMember (Name = "ProcessActivationCommand")]
        public virtual string ProcessActivationCommand { get; set; } = "TOOLCHANGE";

        public override string ToString()
        {
            // A null command gives an empty string instead of null.
            return ProcessActivationCommand ?? "";
        }
    }
}
