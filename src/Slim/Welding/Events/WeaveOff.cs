using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Slim.Welding.Events
{
    [DataContract(Name = "SlimWeaveOff")]
    public class WeaveOff : Event
    {
        public WeaveOff()
        {
            EventCalculationType = EventCalculationType.TypeIrrelevant;
            ValidEventIndexes = EventIndex.Program | EventIndex.Applicative;
        }

        [DataMember(Name = nameof(WeaveOffCommand))]
        [MetEventProperty(true)]
        public virtual string WeaveOffCommand { get; set; }

        [DataMember(Name = nameof(WeaveStartCommandFileNumber))]
        [MetEventProperty(true)]
        public virtual string WeaveStartCommandFileNumber { get; set; }

        /// <summary>The weave end line: the command and the weave command file number it ends, for example "WEAVEOFF 4".</summary>
        public override string ToString()
        {
            return $"{WeaveOffCommand} {WeaveStartCommandFileNumber}";
        }
    }
}
