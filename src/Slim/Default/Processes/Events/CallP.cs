using System.Runtime.Serialization;

using Raltevio.Rise.Event;

namespace Raltevio.Processor.Slim.Default.Processes.Events
{
    /// <summary>
    /// The serialized contract name and member names are stored data; renaming them breaks reading
    /// of saved events.
    /// </summary>
    [DataContract(Name = "CallP")]
    public class CallP : Event
    {
        /// <summary>
        /// The event is only printed, never calculated, and may be placed in program or applicative
        /// areas of the tree.
        /// </summary>
        public CallP()
        {
            this.EventCalculationType = EventCalculationType.TypeIrrelevant; // The Event does not need to be calculated
            this.ValidEventIndexes = EventIndex.Program | EventIndex.Applicative; // Sets the possible placement area for this event in the process tree
        }

        /// <summary>
        /// Serialized as "ProgramNumber"; keep this name when renaming the property.
        /// </summary>
        [DataMember(Name = "ProgramNumber")]
        public virtual int ProgramNumber { get; set; }

        /// <summary>
        /// Determines whether or not a coordinate command should be output after the CALLP command, even if coordinates did not change.
        /// </summary>
        [DataMember(Name = "ForceCoordOutput")]
        public virtual bool ForceCoordOutput { get; set; } = false;

        public override string ToString()
        {
            // Prints the number as-is, for example ProgramNumber 12 gives "CALLP 12".
            // ForceCoordOutput is not part of this text.
            return string.Format("CALLP {0}", ProgramNumber);
        }
    }
}
