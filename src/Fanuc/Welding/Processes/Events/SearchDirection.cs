/*
 * Event that outputs a search command with a direction in brackets. It is limited to the position
 * before its point.
 */
using Raltevio.Rise.Event;
using System;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.Processes.Events
{
    [DataContract(Name = "FanucSearchDirection")]
    public class SearchDirection : Event
    {
        public SearchDirection()
        {
            // Unlike the other Fanuc welding events here, this one is allowed only before its
            // point.
            ValidEventIndexes = EventIndex.Before;
        }

        [DataMember(Name = "SearchDirectionCommand")]
        [MetEventProperty(true)]
        public virtual string SearchDirectionCommand { get; set; } = "Search";

        [DataMember(Name = "SearchDirectionVector")]
        [MetEventProperty(true)]
        public virtual string SearchDirectionVector { get; set; } = "X";

        public override String ToString()
        {
            // With defaults this gives Search[X]. Concatenation turns a null part into empty text.
            return SearchDirectionCommand + "[" + SearchDirectionVector + "]";
        }
    }
}
