/*
 * Event placed after its point that outputs the command ending a search.
 */
using Raltevio.Rise.Event;
using System;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.Processes.Events
{
    [DataContract(Name = "FanucSearchOff")]
    public class SearchOff : Event
    {
        public SearchOff()
        {
            ValidEventIndexes = EventIndex.After;
        }

        [DataMember(Name = "SearchOffCommand")]
        [MetEventProperty(true)]
        public virtual string SearchOffCommand { get; set; } = "Search End";

        public override String ToString()
        {
            // A null command prints as an empty string.
            return SearchOffCommand ?? "";
        }
    }
}
