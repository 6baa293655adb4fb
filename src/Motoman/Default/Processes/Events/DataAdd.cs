/*
 * An offline event, placed at the second event index, that renders as the ADD keyword, the
 * destination and the source, joined by single spaces. Both operands start from preset strings and
 * carry the MetEventProperty attribute.
 */
using System.Runtime.Serialization;

using Raltevio.Rise.Event;
using Raltevio.ComponentBasedTree;
using Raltevio.Processor.Common.Default.Processes.Events;

namespace Raltevio.Processor.Motoman.Default.Processes.Events
{
    /// <summary>
    /// Custom event class DataAdd
    /// </summary>
    [DataContract(Name = "MotomanDataAdd")]
    public class DataAdd : Event
    {
        private const string AddCommand = "ADD";

        [DataMember(Name = "DestinationData")]
        [MetEventProperty(true)]
        public virtual string DestinationData { get; set; } = "P1020";

        [DataMember(Name = "SourceData")]
        [MetEventProperty(true)]
        public virtual string SourceData { get; set; } = "P0006";

        public DataAdd()
        {
            this.EventCalculationType = EventCalculationType.OffLine;
            ValidEventIndexes = EventIndex.Second;
        }

        public override string ToString()
        {
            // With the defaults this yields "ADD P1020 P0006"; an empty operand leaves a doubled
            // space.
            return AddCommand + " " +
                DestinationData + " " + SourceData;
        }
    }
}
