/*
 * Event placed after its point that outputs the command ending weaving.
 */
using Raltevio.Rise.Event;
using System;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.Processes.Events
{
    [DataContract(Name = "FanucWeaveOff")]
    public class WeaveOff : Event
    {
        public WeaveOff()
        {
            ValidEventIndexes = EventIndex.After;
        }

        [DataMember(Name = "WeaveOffCommand")]
        [MetEventProperty(true)]
        public virtual string WeaveOffCommand { get; set; } = "Weave End";

        public override String ToString()
        {
            // A null command prints as an empty string.
            return WeaveOffCommand ?? "";
        }
    }
}
