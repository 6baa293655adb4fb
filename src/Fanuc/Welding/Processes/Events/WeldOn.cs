/*
 * Event placed after its point that outputs the weld start command with its schedule in brackets.
 */
using Raltevio.Rise.Event;
using System;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.Processes.Events
{
    [DataContract(Name = "FanucWeldOn")]
    public class WeldOn : Event
    {
        public WeldOn()
        {
            ValidEventIndexes = EventIndex.After;
        }

        [DataMember(Name = "WeldOnCommand")]
        [MetEventProperty(true)]
        public virtual string WeldOnCommand { get; set; } = "Weld Start";

        [DataMember(Name = "WeldScheduleProcess")]
        [MetEventProperty(true)]
        public virtual string WeldScheduleProcess { get; set; } = "1,1";

        public override String ToString()
        {
            // With defaults this gives Weld Start[1,1]. A null part becomes empty text.
            return WeldOnCommand + "[" + WeldScheduleProcess + "]";
        }
    }
}
