/*
 * Event placed after its point that outputs the weld end command with its schedule in brackets.
 */
using Raltevio.Rise.Event;
using System;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.Processes.Events
{
    [DataContract(Name = "FanucWeldOff")]
    public class WeldOff : Event
    {
        public WeldOff()
        {
            ValidEventIndexes = EventIndex.After;
        }

        [DataMember(Name = "WeldOffCommand")]
        [MetEventProperty(true)]
        public virtual string WeldOffCommand { get; set; } = "Weld End";

        /// <summary>
        /// Kept as text, so a pair such as 1,1 passes through unchanged.
        /// </summary>
        [DataMember(Name = "WeldScheduleProcess")]
        [MetEventProperty(true)]
        public virtual string WeldScheduleProcess { get; set; } = "1,1";

        public override String ToString()
        {
            // With defaults this gives Weld End[1,1]. A null part becomes empty text.
            return WeldOffCommand + "[" + WeldScheduleProcess + "]";
        }
    }
}
