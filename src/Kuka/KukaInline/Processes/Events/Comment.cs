using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Kuka.KukaInline.Processes.Events
{
    /// <summary>
    /// A basic Comment class implementation of the <seealso cref="Event" /> class.
    /// </summary>
    [DataContract (Name = "KukaInlineComment")]
	public class Comment : Event
	{
        #region Public properties

        /// <summary>
        /// Gets or sets the CommentText.
        /// </summary>
        [DataMember(Name = "CommentText")]
        [MetEventProperty(true)]
        public virtual string CommentText { get; set; } = string.Empty;

        #endregion

        #region public constructors
        /// <summary>
        /// Initializes a new instance of the Comment class.
        /// </summary>
        public Comment()
		{
            // Like Command, a comment is valid at both primary and auxiliary indexes.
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
            // A leading semicolon marks the rest of the line as a comment in KUKA robot language,
            // so an empty text still yields ";".
            return ";" + CommentText;
        }
        
        #endregion
    }
}
