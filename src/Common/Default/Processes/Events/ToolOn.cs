/*
 * Defines a serializable tool-on event that is calculated from points and valid at lead-in, border
 * or lead-out.
 */
using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Common.Default.Processes.Events
{
    [DataContract(Name = "ToolOn")]
    public class ToolOn : Event
    {
        public ToolOn()
        {
            EventCalculationType = EventCalculationType.PointsBased;
            ValidEventIndexes = EventIndex.LeadIn | EventIndex.Border | EventIndex.LeadOut;
        }

        /// <summary>
        /// ToolChange uses the same serialized key, but each class has its own contract name, and
        /// this one defaults to TOOLON.
        /// </summary>
        [DataMember(Name = "ProcessActivationCommand")]
        [MetEventProperty(true)]
        public virtual string ProcessActivationCommand { get; set; } = "TOOLON";

        public override string ToString()
        {
            // A null command becomes an empty string.
            return ProcessActivationCommand ?? "";
        }
    }
}
