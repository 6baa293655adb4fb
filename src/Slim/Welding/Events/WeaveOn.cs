/*
 * A Slim weave start event whose two serialized text properties make up its program line.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Slim.Welding.Events
{
    [DataContract(Name = "SlimWeaveOn")]
    public class WeaveOn : Event
    {
        public WeaveOn()
        {
            EventCalculationType = EventCalculationType.TypeIrrelevant;
            ValidEventIndexes = EventIndex.Program | EventIndex.Applicative;
        }

        [DataMember(Name = nameof(WeaveOnCommand))]
        [MetEventProperty(true)]
        public virtual string WeaveOnCommand { get; set; }

        [DataMember(Name = nameof(WeaveStartCommandFileNumber))]
        [MetEventProperty(true)]
        public virtual string WeaveStartCommandFileNumber { get; set; }

        /// <summary>The weave start line: the command and the weave command file number, for example "WEAVEON 4".</summary>
        public override string ToString()
        {
            // The two parts are joined by one space and used as given. A null property gives an
            // empty part, so a missing file number leaves "WEAVEON " with a trailing space.
            return $"{WeaveOnCommand} {WeaveStartCommandFileNumber}";
        }
    }
}
