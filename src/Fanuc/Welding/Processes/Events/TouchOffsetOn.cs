/*
 * Event placed after its point that outputs the touch offset start command followed by the offset
 * register reference.
 */
using Raltevio.Rise.Event;
using System;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.Processes.Events
{
    [DataContract(Name = "FanucTouchOffsetOn")]
    public class TouchOffsetOn : Event
    {
        public TouchOffsetOn()
        {
            ValidEventIndexes = EventIndex.After;
        }

        [DataMember(Name = "TouchOffsetOnCommand")]
        [MetEventProperty(true)]
        public virtual string TouchOffsetOnCommand { get; set; } = "Touch Offset";

        /// <summary>
        /// Serialized under the same member name as the offset on SearchOn.
        /// </summary>
        [DataMember(Name = "TouchSensingOffset")]
        [MetEventProperty(true)]
        public virtual string TouchSensingOffset { get; set; } = "PR[2]";

        public override String ToString()
        {
            // With defaults this gives Touch Offset PR[2], with one space between the parts.
            return TouchOffsetOnCommand + " " + TouchSensingOffset;
        }
    }
}
