/*
 * Defines an arc-on marker event that can sit before or after its item and produces only a
 * semicolon-prefixed text line as code.
 */
using System.Runtime.Serialization;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Kuka.KukaInlineWelding.Processes.Events
{
    [DataContract(Name = "KukaInlineWeldingArcOn")]
    public class ArcOn : Event
    {
        public ArcOn()
        {
            // The flags are combined, so both positions are allowed.
            ValidEventIndexes = EventIndex.Before | EventIndex.After;
        }
        public override string ToString()
        {
            return "Arc On";
        }

        public override string ToCode()
        {
            return "; Arc On";
        }
    }
}
