using Raltevio.Rise.Event;
using Raltevio.Processor.Common.Default.Processes.Events;
using System.Runtime.Serialization;



namespace Raltevio.Processor.Kuka.WireArcAdditiveManufacturing.Processes.Events
{
    /// <summary>
    /// Serialized under this contract name, so stored events survive a class rename but not a
    /// contract rename.
    /// </summary>
    [DataContract(Name = "KukaWireArcAdditiveManufacturingArcOn")]
    public class ArcOn : Event, ITriggerEvent, IOnStateRobotEvent
    {
        public ArcOn()
        {
            this.EventCalculationType = EventCalculationType.BeforeOrAfter;
            // Arc-on may only sit at the primary event index, where the main processor inserts it.
            ValidEventIndexes = EventIndex.PrimaryEventIndex;
        }

        public override string ToString()
        {
            return "Arc On";
        }


        public override string ToCode()
        {
            // Written as a KRL comment marker only; no weld instruction is produced.
            return "; Arc On";
        }
    }
}
