/*
 * An offline event, placed at the second event index, that renders as the SET keyword, the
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
    /// Custom event class DataSet
    /// </summary>
    [DataContract(Name = "MotomanDataSet")]
    public class DataSet : Event
    {
        private const string SetCommand = "SET";

        [DataMember(Name = "DestinationData")]
        [MetEventProperty(true)]
        public virtual string DestinationData { get; set; } = "P1020";

        [DataMember(Name = "SourceData")]
        [MetEventProperty(true)]
        public virtual string SourceData { get; set; } = "P0006";

        public DataSet()
        {
            this.EventCalculationType = EventCalculationType.OffLine;
            ValidEventIndexes = EventIndex.Second;
        }

        public override string ToString()
        {
            // With the defaults this yields "SET P1020 P0006"; an empty operand leaves a doubled
            // space.
            return SetCommand + " " +
                DestinationData + " " + SourceData;
        }
    }
}
