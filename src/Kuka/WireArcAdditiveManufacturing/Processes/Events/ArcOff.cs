/*
 * Describes the arc-off trigger event, which is calculated before or after its point, valid only
 * at the primary event index, and rendered as the text "; Arc Off".
 */
using Raltevio.Rise.Event;
using Raltevio.Processor.Common.Default.Processes.Events;
using System.Runtime.Serialization;


namespace Raltevio.Processor.Kuka.WireArcAdditiveManufacturing.Processes.Events
{
    [DataContract(Name = "KukaWireArcAdditiveManufacturingArcOff")]
    public class ArcOff : Event, ITriggerEvent, IOffStateRobotEvent
    {
        public ArcOff()
        {
            this.EventCalculationType = EventCalculationType.BeforeOrAfter;
            ValidEventIndexes = EventIndex.PrimaryEventIndex;
            MaterialCategory = MaterialCategory.Invalid;
            // Read from MaterialCategory after it is set to Invalid; a later change to
            // MaterialCategory does not update this text.
            StateDescription = MaterialCategory.GetDescription();
        }

        public MaterialCategory MaterialCategory { get; set; }

        public string StateDescription { get; set; }

        public override string ToString()
        {
            return "Arc Off";
        }


        public override string ToCode()
        {
            return "; Arc Off";
        }
    }
}
