/*
 * A KUKA event holding comment text, allowed before the program or before a point, whose string
 * form prefixes ';'.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Kuka.Default.Processes.Events
{
    [DataContract(Name = "KukaComment")]
    public class Comment : Event
    {
        public Comment()
        {
            ValidEventIndexes = EventIndex.BeforeProgram | EventIndex.BeforePoint;
        }

        [DataMember(Name = "CommentText")]
        [MetEventProperty]
        public virtual string CommentText { get; set; } = string.Empty;

        public override string ToString()
        {
            // An empty CommentText yields just ";".
            return ";" + CommentText;
        }
    }
}
