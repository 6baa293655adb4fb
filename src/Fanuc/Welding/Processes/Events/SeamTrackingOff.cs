/*
 * Event that outputs the seam-tracking stop command after its point. The text is one editable,
 * serialized property.
 */
using Raltevio.Rise.Event;
using System;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.Processes.Events
{
    [DataContract(Name = "FanucSeamTrackingOff")]
    public class SeamTrackingOff : Event
    {
        public SeamTrackingOff()
        {
            ValidEventIndexes = EventIndex.After;
        }

        [DataMember(Name = "SeamTrackingOffCommand")]
        [MetEventProperty(true)]
        public virtual string SeamTrackingOffCommand { get; set; } = "Track End";

        public override String ToString()
        {
            // A null command prints as an empty string rather than failing.
            return SeamTrackingOffCommand ?? "";
        }
    }
}
