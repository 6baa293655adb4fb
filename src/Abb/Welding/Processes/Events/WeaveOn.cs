/*
 * Event that carries one template name, defaulting to "weave1". It is limited to the End event
 * index, and its text puts the template first.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Abb.Welding.Processes.Events
{
    [DataContract(Name = "AbbWeaveOn")]
    public class WeaveOn : Event
    {
        [DataMember(Name="WeaveOnTemplate")]
        [MetEventProperty (true)]
        public virtual string WeaveOnTemplate { get; set; } = "weave1";
        public WeaveOn()
        {
            ValidEventIndexes = EventIndex.End;
        }

        public override string ToString()
        {
            // With the default template this yields "weave1 On"; an empty template yields " On".
            return $"{WeaveOnTemplate} On";
        }        
    }
}
