/*
 * Defines an arc-off marker event that can sit before or after its item and produces only a
 * semicolon-prefixed text line as code.
 */
using System.Runtime.Serialization;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Kuka.KukaInlineWelding.Processes.Events
{
    [DataContract(Name = "KukaInlineWeldingArcOff")]
    public class ArcOff : Event
    {
        public ArcOff()
        {
            // The EventIndex flags are combined, so both positions are allowed.
            ValidEventIndexes = EventIndex.Before | EventIndex.After;
        }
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
