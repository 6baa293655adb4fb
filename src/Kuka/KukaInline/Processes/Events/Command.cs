using Raltevio.Rise.Event;
using Raltevio.Processor.Common.Default.Processes.Events;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Kuka.KukaInline.Processes.Events
{
    /// <summary>
    /// A basic Command class implementation of the <seealso cref="Event" /> class.
    /// </summary>
    [DataContract (Name = "KukaInlineCommand")]
	public class Command : Event
	{
        #region Public properties

        /// <summary>
        /// Gets or sets the CommandText.
        /// </summary>
        [DataMember(Name = "CommandText")]
        [MetEventProperty(true)]
        public virtual string CommandText { get; set; } = string.Empty;

        #endregion

        #region public constructors
        /// <summary>
        /// Initializes a new instance of the Command class.
        /// </summary>
        public Command()
		{
            // Allowed at both primary and auxiliary indexes, unlike the arc events, so free text
            // can be placed anywhere an event is allowed.
            ValidEventIndexes = EventIndex.PrimaryEventIndex | EventIndex.AuxiliaryEventIndex;
		}
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>Returns a string that represents the current object.</returns>
        public override string ToString()
        {
            // The text is returned unchanged, so whatever the user types ends up as a line in the
            // generated program; an empty text gives an empty string.
            return CommandText;
        }

        #endregion
    }
}
