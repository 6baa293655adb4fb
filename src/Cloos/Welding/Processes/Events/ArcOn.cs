/*
 * Event that switches the arc on with a chosen welding list number. Its display text is '! Arc On:
 * n', and its code adds a second line '$ (n)', so WeldingList 3 writes '! Arc On: 3' then '$ (3)'.
 * The post-processor stops dummy welding-list output when it sees this event.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Cloos.Welding.Processes.Events
{
    [DataContract(Name = "CloosArcOn")]
    public class ArcOn : Rise.Event.Event
    {
        #region Properties

        // Specifies which CLOOS Welding List to use for this weld pass.
        [DataMember(Name = "WeldingList")]
        [MetEventProperty(isUserProperty: true)]
        public virtual int WeldingList { get; set; } = 0;

        #endregion Properties

        public ArcOn()
        {
            EventCalculationType = EventCalculationType.Operation;
            ValidEventIndexes = EventIndex.Default | EventIndex.Extra;
        }

        public override string ToString()
        {
            return $"! Arc On: {WeldingList}";
        }

        public override string ToCode()
        {
            string writingString = $"! Arc On: {WeldingList}";
            writingString += $"\r\n$ ({WeldingList})";

            return writingString;
        }
    }
}
