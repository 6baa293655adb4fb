/*
 * Event that carries one template name, defaulting to "track1". It is limited to the End event
 * index, and its text puts the template first.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Abb.Welding.Processes.Events
{
    [DataContract(Name = "AbbTrackOff")]
    public class TrackOff : Event
    {
        [DataMember(Name="TrackOffTemplate")]
        [MetEventProperty (true)]
        public virtual string TrackOffTemplate { get; set; } = "track1";
        public TrackOff()
        {
            ValidEventIndexes = EventIndex.End;
        }

        public override string ToString()
        {
            // With the default template this yields "track1 Off"; an empty template yields " Off".
            return $"{TrackOffTemplate} Off";
        }        
    }
}
