using System.Runtime.Serialization;
using Raltevio.Processor.Kuka;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Kuka.KukaInlineWelding.Processes.Events
{
    /// <summary>
    /// The Kuka Inline Welding TouchSearch class.
    /// </summary>
    [DataContract(Name = EventName)]
    public class TouchSearch : Raltevio.Rise.Event.Event
    {
        /// <summary>
        /// Renaming this contract name breaks deserialization of saved programs.
        /// </summary>
        private const string EventName = "KukaInlineWeldingTouchSearch";

        /// <summary>
        /// Serialized under the enum type name rather than the property name, so saved data depends
        /// on that name.
        /// </summary>
        [DataMember(Name = nameof(KukaInlineWeldingSearchIndex))]
        public virtual KukaInlineWeldingSearchIndex SearchIndex { get; set; } = KukaInlineWeldingSearchIndex.Undefined;

        /// <summary>
        /// Default constructor of TouchSearch
        /// </summary>
        public TouchSearch()
        {
            ValidEventIndexes = EventIndex.All;
        }

        /// <summary>
        /// The TouchSearchVariable property.
        /// </summary>
        [DataMember(Name = nameof(TouchSearchVariable))]
        public virtual int TouchSearchVariable { get; set; }

        /// <summary>
        /// The TouchCount property.
        /// </summary>
        [DataMember(Name = nameof(TouchCount))]
        public virtual int TouchCount { get; set; }

        /// <summary>
        /// Gets the string representation of the TouchSearch command
        /// </summary>
        public override string ToString()
        {
            // Any value other than Start, including Undefined, prints as End, e.g. "Touch Search
            // End 2, Var. 5".
            return $"Touch Search {(SearchIndex == KukaInlineWeldingSearchIndex.Start ? "Start" : "End")} {TouchCount}, Var. {TouchSearchVariable}";
        }

        /// <summary>
        /// Gets the code representation of the TouchSearch command
        /// </summary>
        public override string ToCode()
        {
            // The leading semicolon keeps this a comment line in the robot program; the text
            // matches ToString.
            return $"; Touch Search {(SearchIndex == KukaInlineWeldingSearchIndex.Start ? "Start" : "End")} {TouchCount}, Var. {TouchSearchVariable}";
        }
    }
}
