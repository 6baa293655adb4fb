using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Motoman.Default.Processes.Events
{
    /// <summary>
    /// Custom event class Comment. Example for ABB: &lt;--
    /// </summary>
    [DataContract(Name = "MotomanComment")]
    public class Comment : Event
    {
        [DataMember(Name = "CommentText")]
        [MetEventProperty(true)]
        public virtual string CommentText { get; set; }

        public Comment()
            : base()
        {
            //This enables an insertion just after the segment
            this.ValidEventIndexes = EventIndex.Second;
            CommentText = string.Empty;
        }

        public override string ToString()
        {
            // The output is capped at 32 characters of text plus the leading quote. A 40-character
            // comment keeps its first 32 characters.
            if (CommentText.Length > 32)
            {
                // Substring is safe here because the length is known to be over 32.
                return "'" + CommentText.Substring(0,32);
            }

            return "'" + CommentText;
        }

    }
}
