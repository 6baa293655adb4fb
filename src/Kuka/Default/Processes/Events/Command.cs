/*
 * A KUKA event that carries free command text and may be placed before the program or before a
 * point; its string form is the text unchanged.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Kuka.Default.Processes.Events
{
    [DataContract(Name = "KukaCommand")]
    public class Command : Event
    {
        public Command()
        {
            // The flags are OR-combined, so either position is accepted.
            ValidEventIndexes = EventIndex.BeforeProgram | EventIndex.BeforePoint;
        }
        [DataMember(Name = "CommandText")]
        [MetEventProperty]
        public virtual string CommandText { get; set; } = string.Empty;

        public override string ToString()
        {
            return CommandText;
        }
    }
}
