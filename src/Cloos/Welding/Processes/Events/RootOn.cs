/*
 * Event writing 'ROOTON(1)' as both display text and code; ProcessCloosMultipass leaves lines
 * containing ROOTON out when it repeats a block as filler passes.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Cloos.Welding.Processes.Events
{
    [DataContract(Name = "CloosRootOn")]
    public class RootOn : Rise.Event.Event
    {
        public RootOn()
        {
            EventCalculationType = EventCalculationType.Operation;
            ValidEventIndexes = EventIndex.Default | EventIndex.Extra;
        }

        public override string ToString()
        {
            return "ROOTON(1)";
        }

        public override string ToCode()
        {
            return "ROOTON(1)";
        }
    }
}
