/*
 * Defines a serializable event whose value is computed in code and carries three point counts,
 * which it writes out as a single text line. The constructor allows the event only at the header
 * and begin indexes.
 */
using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Staubli.Lasman.Processes.Events
{
    [DataContract(Name = "StaubliLasmanLogicOperationSplit")]
    public class StaubliLasmanLogicOperationSplit : Event
    {
        public StaubliLasmanLogicOperationSplit()
        {
            EventCalculationType = EventCalculationType.Code;
            ValidEventIndexes = EventIndex.Header | EventIndex.Begin;
        }

        [DataMember(Name = nameof(PointCountBefore))]
        public virtual int PointCountBefore { get; set; }

        [DataMember(Name = nameof(PointCountBetween))]
        public virtual int PointCountBetween { get; set; }

        [DataMember(Name = nameof(PointCountAfter))]
        public virtual int PointCountAfter { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // Counts of 2, 5 and 3 give "POINTCOUNT=2,5,3". The order is always before, between,
            // after.
            return $"POINTCOUNT={PointCountBefore},{PointCountBetween},{PointCountAfter}";
        }
    }
}
