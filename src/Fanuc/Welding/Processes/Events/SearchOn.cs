/*
 * Event placed after its point that outputs the search start line. The line combines a command, a
 * schedule in brackets and an offset register reference.
 */
using Raltevio.Rise.Event;
using System;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.Processes.Events
{
    [DataContract(Name = "FanucSearchOn")]
    public class SearchOn : Event
    {
        public SearchOn()
        {
            ValidEventIndexes = EventIndex.After;
        }

        [DataMember(Name = "SearchOnCommand")]
        [MetEventProperty(true)]
        public virtual string SearchOnCommand { get; set; } = "Search Start";

        /// <summary>
        /// Serialized under the name WeldScheduleProcess, so stored data matches that key and not
        /// the property name.
        /// </summary>
        [DataMember(Name = "WeldScheduleProcess")]
        [MetEventProperty(true)]
        public virtual string SearchScheduleProcess { get; set; } = "1,1";

        [DataMember(Name = "TouchSensingOffset")]
        [MetEventProperty(true)]
        public virtual string TouchSensingOffset { get; set; } = "PR[2]";

        public override String ToString()
        {
            // With defaults this gives Search Start[1,1] PR[2].
            return SearchOnCommand + "[" + SearchScheduleProcess + "] " + TouchSensingOffset;
        }
    }
}
