using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Motoman.Default.Processes.Events
{
    /// <summary>
    /// Custom event class Command. Example for Fanuc :UALM[174]
    /// </summary>
    [DataContract(Name = "MotomanCommand")]
    public class Command : Event
    {
        /// <summary>
        /// The serialized name is "CommandText" even though the property is named CommentText, so
        /// keep the attribute name when renaming.
        /// </summary>
        [DataMember(Name = "CommandText")]
        [MetEventProperty(true)]
        public virtual string CommentText { get; set; }

        public Command()
        : base()
        {
            //This enables an insertion just after the segment
            this.ValidEventIndexes = EventIndex.Second;
            // The default is empty, so an unset command renders as an empty line.
            CommentText = string.Empty;
        }

        public override string ToString()
        {
            // The text is emitted exactly as entered, with no prefix and no length limit.
            return CommentText;
        }

    }
}
