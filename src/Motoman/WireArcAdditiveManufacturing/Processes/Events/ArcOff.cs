/*
 * Defines a serializable, discrete event that holds the text written to stop the arc. The text
 * defaults to ARCOF, and the event may be placed at Enter or Exit of a point.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Motoman.WireArcAdditiveManufacturing.Processes.Events
{
    [DataContract(Name = "MotomanWireArcAdditiveManufacturingArcOff")]
    public class ArcOff : Event
    {
        [DataMember(Name = "ArcOffCommand")]
        public virtual string ArcOffCommand { get; set; } = "ARCOF";

        public ArcOff()
        {
            EventCalculationType = EventCalculationType.Discrete;
            ValidEventIndexes = EventIndex.Enter | EventIndex.Exit;
        }

        public override string ToString()
            => ArcOffCommand ?? "";
    }
}
