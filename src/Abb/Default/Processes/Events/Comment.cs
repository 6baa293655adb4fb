/*
 * An ABB event holds comment text; it serializes under the contract name AbbComment and prints
 * with a leading exclamation mark.
 */
namespace Raltevio.Processor.Abb.Default.Processes.Events
{
    using System.Runtime.Serialization;

    using Raltevio.Rise.Event;

    [DataContract(Name = "AbbComment")]
    public class Comment : Event
    {
        #region Constructors

        public Comment()
        {
            ValidEventIndexes = EventIndex.First | EventIndex.Third;
        }

        #endregion Constructors

        #region Properties

        [DataMember(Name = "CommentText")]
        [MetEventProperty(true)]
        public virtual string CommentText { get; set; } = string.Empty;

        #endregion Properties

        #region Overrides

        public override string ToString()
        {
            // "home reached" prints as "!home reached"; with the default empty text the result is
            // just "!".
            return "!" + CommentText;
        }

        #endregion Overrides
    }
}
