/*
 * Event writing '! PASS OFF' as both display text and code; ProcessCloosMultipass looks for this
 * text to close a pass block and appends the filler passes after it.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Cloos.Welding.Processes.Events
{
    [DataContract(Name = "CloosPassOff")]
    public class PassOff : Rise.Event.Event
    {
        public PassOff()
        {
            EventCalculationType = EventCalculationType.Operation;
            ValidEventIndexes = EventIndex.Default | EventIndex.Extra;
        }

        public override string ToString()
        {
            return "! PASS OFF";
        }

        public override string ToCode()
        {
            return "! PASS OFF";
        }
    }
}
