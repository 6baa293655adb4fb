/*
 * Event that carries a displacement frame name and a number, both defaulting to "robM" and 1.
 * Unlike the arc and track events, it is limited to the After event index.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Abb.Welding.Processes.Events
{
    [DataContract(Name = "AbbPDispSet")]
    public class PDispSet : Event
    {
        [DataMember(Name="PDispSetDisplacementFrame")]
        [MetEventProperty (true)]
        public virtual string PDispSetDisplacementFrame { get; set; } = "robM";
        [DataMember(Name="PDispSetDisplacementFrameNumber")]
        [MetEventProperty (true)]
        public virtual int PDispSetDisplacementFrameNumber { get; set; } = 1;
        public PDispSet()
        {
            ValidEventIndexes = EventIndex.After;
        }

        public override string ToString()
        {
            // Name and number are joined with no separator, so the defaults print as "PDispSet
            // robM1" and a number of 12 prints as "PDispSet robM12".
            return $"PDispSet {PDispSetDisplacementFrame}{PDispSetDisplacementFrameNumber}";
        }        
    }
}
