/*
 * Event whose display text and program code are both the comment line '! Arc Off'; the
 * post-processor reacts to it by allowing dummy welding-list output again.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Cloos.Welding.Processes.Events
{
    [DataContract(Name = "CloosArcOff")]
    public class ArcOff : Rise.Event.Event
    {
        public ArcOff()
        {
            EventCalculationType = EventCalculationType.Operation;
            ValidEventIndexes = EventIndex.Default | EventIndex.Extra;
        }

        public override string ToString()
        {
            return "! Arc Off";
        }

        public override string ToCode()
        {
            return "! Arc Off";
        }
    }
}
