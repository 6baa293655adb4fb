/*
 * Defines the IGM ArcOn event, which carries a serialized WeldingParameter string that is empty by
 * default. It is simulation-only and valid after a point, and it shows the parameter only in
 * ToString, not in ToCode.
 */
using System.Runtime.Serialization;

using Raltevio.Rise.Event;

namespace Raltevio.Processor.Igm.Welding.Processes.Events
{
    [DataContract(Name = "IgmArcOn")]
    public class ArcOn : Event
    {
        [DataMember(Name = "WeldingParameter")]
        [MetEventProperty(true)]
        public virtual string WeldingParameter { get; set; } = string.Empty;

        public ArcOn() : base()
        {
            EventCalculationType = EventCalculationType.SimulationOnly;

            ValidEventIndexes = EventIndex.After;
        }

        public override string ToString() => "; Arc On: " + WeldingParameter;
        public override string ToCode() => "; Arc On";
    }
}
