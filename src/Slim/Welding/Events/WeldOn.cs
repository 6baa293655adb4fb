/*
 * A Slim arc start event whose four serialized text properties ToString joins into the arc start
 * line, in the same layout as the arc end event.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Slim.Welding.Events
{
    [DataContract(Name = "SlimWeldOn")]
    public class WeldOn : Event
    {
        public WeldOn()
        {
            EventCalculationType = EventCalculationType.TypeIrrelevant;
            ValidEventIndexes = EventIndex.Program | EventIndex.Applicative;
        }

        [DataMember(Name = nameof(WeldOnCommand))]
        [MetEventProperty(true)]
        public virtual string WeldOnCommand { get; set; }

        [DataMember(Name = nameof(PowerSupplyName))]
        [MetEventProperty(true)]
        public virtual string PowerSupplyName { get; set; }

        [DataMember(Name = nameof(ArcStartPowerSupplyNumber))]
        [MetEventProperty(true)]
        public virtual string ArcStartPowerSupplyNumber { get; set; }

        [DataMember(Name = nameof(ArcStartCommandFileNumber))]
        [MetEventProperty(true)]
        public virtual string ArcStartCommandFileNumber { get; set; }

        /// <summary>The arc start line: the command, the power supply (name and number) and the command file number, for example "ARCON PS1,2".</summary>
        public override string ToString()
        {
            // The name and number are concatenated, so the number must not repeat the name.
            // Command "ARCON", name "PS", number "1" and file "2" give "ARCON PS1,2". No part is
            // checked, and a null one is written as empty text.
            return $"{WeldOnCommand} {PowerSupplyName}{ArcStartPowerSupplyNumber},{ArcStartCommandFileNumber}";
        }
    }
}
