/*
 * An ABB event holds one free-text instruction; it serializes under the contract name AbbCommand
 * and prints as that text unchanged.
 */
namespace Raltevio.Processor.Abb.Default.Processes.Events
{
    using System.Runtime.Serialization;

    using Raltevio.Rise.Event;

    [DataContract(Name = "AbbCommand")]
    public class Command : Event
    {
        #region Constructors

        public Command()
        {
            // The flags are combined with bitwise OR, so the event is valid at the first or the
            // third index only.
            ValidEventIndexes = EventIndex.First | EventIndex.Third;
        }

        #endregion Constructors

        #region Properties

        [DataMember(Name = "CommandText")]
        [MetEventProperty(true)]
        public virtual string CommandText { get; set; } = string.Empty;

        #endregion Properties

        #region Overrides

        public override string ToString()
        {
            return CommandText;
        }

        #endregion Overrides
    }
}
