/*
 * Serializable event that carries raw command text, usable at event indexes Index0 and Index2.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Fanuc.Default.Processes.Events
{
    [DataContract(Name = "FanucCommand")]
    public class Command : Event
    {
        [DataMember(Name = "CommandText")]
        [MetEventProperty(true)]
        public virtual string CommandText { get; set; } = string.Empty;
        public Command()
        {
            ValidEventIndexes = EventIndex.Index0 | EventIndex.Index2;
        }
        
        /// <summary>
        /// The text is emitted exactly as stored, with no prefix or truncation.
        /// </summary>
        public override string ToString() => CommandText;
    }
}
