/*
 * Serializable comment event, usable at event indexes Index0 and Index2, whose string form is a
 * "!"-prefixed line.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Fanuc.Default.Processes.Events
{
    [DataContract(Name = "FanucComment")]
    public class Comment : Event
    {
        [DataMember(Name = "CommentText")]
        [MetEventProperty(true)]
        public virtual string CommentText { get; set; } = string.Empty;
        public Comment()
        {
            ValidEventIndexes = EventIndex.Index0 | EventIndex.Index2;
        }
        /// <summary>
        /// Text longer than 32 characters is cut to its first 32, so the output is at most 33
        /// characters including "!".
        /// </summary>
        public override string ToString() => CommentText.Length > 32 ? "!" + CommentText.Substring(0,32) : "!" + CommentText;
    }
}
