/*
 * Defines the IGM ArcOff event. It is simulation-only, valid only after a point, and written as
 * the line "; Arc Off" both for display and in code.
 */
using Raltevio.Rise.BaseClasses;
using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Igm.Welding.Processes.Events
{
    [DataContract(Name = "IgmArcOff")]
    public class ArcOff : Event
    {
        public ArcOff() : base()
        {
            EventCalculationType = EventCalculationType.SimulationOnly;

            ValidEventIndexes = EventIndex.After;
        }

        public override string ToString() => "; Arc Off";

        public override string ToCode() => "; Arc Off";
    }
}
