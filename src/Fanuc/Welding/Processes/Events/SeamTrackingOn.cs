/*
 * Event placed after its point that outputs the seam-tracking start line. The line combines a
 * tracking command and number with a root-pass memorization command and number, all serialized and
 * editable.
 */
using Raltevio.Rise.Event;
using System;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.Processes.Events
{
    [DataContract(Name = "FanucSeamTrackingOn")]
    public class SeamTrackingOn : Event
    {
        public SeamTrackingOn()
        {
            ValidEventIndexes = EventIndex.After;
        }

        [DataMember(Name = "SeamTrackingOnCommand")]
        [MetEventProperty(true)]
        public virtual string SeamTrackingOnCommand { get; set; } = "Track";

        [DataMember(Name = "SeamTrackingNumber")]
        [MetEventProperty(true)]
        public virtual int SeamTrackingNumber { get; set; } = 1;

        [DataMember(Name = "RootPassMemorizationCommand")]
        [MetEventProperty(true)]
        public virtual string RootPassMemorizationCommand { get; set; } = "RPM";

        /// <summary>
        /// Stored as a double, so fractional values reach the output.
        /// </summary>
        [DataMember(Name = "RootPassMemorizationNumber")]
        [MetEventProperty(true)]
        public virtual double RootPassMemorizationNumber { get; set; } = 10;

        public override String ToString()
        {
            // Invariant culture keeps a dot as the decimal separator whatever the machine locale.
            // With defaults the line reads Track TAST[1] RPM[10]; a null command interpolates as
            // empty.
            return FormattableString.Invariant($"{SeamTrackingOnCommand} TAST[{SeamTrackingNumber}] {RootPassMemorizationCommand}[{RootPassMemorizationNumber}]");
        }
    }
}
