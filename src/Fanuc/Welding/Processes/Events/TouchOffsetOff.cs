/*
 * Event placed after its point that outputs the command ending the touch offset.
 */
using Raltevio.Rise.Event;
using System;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.Processes.Events
{
    [DataContract(Name = "FanucTouchOffsetOff")]
    public class TouchOffsetOff : Event
    {
        public TouchOffsetOff()
        {
            ValidEventIndexes = EventIndex.After;
        }

        [DataMember(Name = "TouchOffsetOffCommand")]
        [MetEventProperty(true)]
        public virtual string TouchOffsetOffCommand { get; set; } = "Touch Offset End";

        public override String ToString()
        {
            // A null command prints as an empty string.
            return TouchOffsetOffCommand ?? "";
        }
    }
}
