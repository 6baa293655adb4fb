/*
 * Event writing 'ROOTOFF(1)' as both display text and code; ProcessCloosMultipass leaves lines
 * containing ROOTOFF out when it repeats a block as filler passes.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Cloos.Welding.Processes.Events
{
    [DataContract(Name = "CloosRootOff")]
    public class RootOff : Rise.Event.Event
    {
        public RootOff()
        {
            EventCalculationType = EventCalculationType.Operation;
            ValidEventIndexes = EventIndex.Default | EventIndex.Extra;
        }

        public override string ToString()
        {
            return "ROOTOFF(1)";
        }

        public override string ToCode()
        {
            return "ROOTOFF(1)";
        }
    }
}
