/*
 * A Slim arc end event whose four serialized text properties ToString joins into the arc end line.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Slim.Welding.Events
{
    [DataContract(Name = "SlimWeldOff")]
    public class WeldOff : Event
    {
        public WeldOff()
        {
            EventCalculationType = EventCalculationType.TypeIrrelevant;
            ValidEventIndexes = EventIndex.Program | EventIndex.Applicative;
        }

        [DataMember(Name = nameof(WeldOffCommand))]
        [MetEventProperty(true)]
        public virtual string WeldOffCommand { get; set; }

        [DataMember(Name = nameof(PowerSupplyName))]
        [MetEventProperty(true)]
        public virtual string PowerSupplyName { get; set; }

        [DataMember(Name = nameof(ArcEndPowerSupplyNumber))]
        [MetEventProperty(true)]
        public virtual string ArcEndPowerSupplyNumber { get; set; }

        [DataMember(Name = nameof(ArcEndCommandFileNumber))]
        [MetEventProperty(true)]
        public virtual string ArcEndCommandFileNumber { get; set; }

        /// <summary>The arc end line: the command, the power supply (name and number) and the command file number, for example "ARCOFF PS1,3".</summary>
        public override string ToString()
        {
            // Only a space follows the command. The power supply name and number run together with
            // no separator, and a comma precedes the file number. Name "PS", number "1" and file
            // "3" give "ARCOFF PS1,3". A null part is written as empty text.
            return $"{WeldOffCommand} {PowerSupplyName}{ArcEndPowerSupplyNumber},{ArcEndCommandFileNumber}";
        }
    }
}
