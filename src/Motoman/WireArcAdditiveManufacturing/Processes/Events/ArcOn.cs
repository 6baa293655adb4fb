/*
 * Defines a serializable, discrete event that holds the text written to start the arc. The text
 * defaults to ARCON, and the event may be placed at Enter or Exit of a point.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Motoman.WireArcAdditiveManufacturing.Processes.Events
{
    [DataContract(Name = "MotomanWireArcAdditiveManufacturingArcOn")]
    public class ArcOn : Event
    {
        [DataMember(Name = "ArcOnCommand")]
        public virtual string ArcOnCommand { get; set; } = "ARCON";

        public ArcOn()
        {
            EventCalculationType = EventCalculationType.Discrete;
            ValidEventIndexes = EventIndex.Enter | EventIndex.Exit;
        }

        public override string ToString()
            => ArcOnCommand ?? "";
    }
}
