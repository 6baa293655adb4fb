/*
 * Event that carries one template name, defaulting to "track1". It is limited to the End event
 * index, and its text puts the template first.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Abb.Welding.Processes.Events
{
    [DataContract(Name = "AbbTrackOn")]
    public class TrackOn : Event
    {
        [DataMember(Name="TrackOnTemplate")]
        [MetEventProperty (true)]
        public virtual string TrackOnTemplate { get; set; } = "track1";
        public TrackOn()
        {
            ValidEventIndexes = EventIndex.End;
        }

        public override string ToString()
        {
            // With the default template this yields "track1 On"; an empty template yields " On".
            return $"{TrackOnTemplate} On";
        }        
    }
}
