/*
 * Event that carries one template name, defaulting to "weave1". It is limited to the End event
 * index, and its text puts the template first.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Abb.Welding.Processes.Events
{
    [DataContract(Name = "AbbWeaveOff")]
    public class WeaveOff : Event
    {
        [DataMember(Name="WeaveOffTemplate")]
        [MetEventProperty (true)]
        public virtual string WeaveOffTemplate { get; set; } = "weave1";
        public WeaveOff()
        {
            ValidEventIndexes = EventIndex.End;
        }

        public override string ToString()
        {
            // With the default template this yields "weave1 Off"; an empty template yields " Off".
            return $"{WeaveOffTemplate} Off";
        }        
    }
}
