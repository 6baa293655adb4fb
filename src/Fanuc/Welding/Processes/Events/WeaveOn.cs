/*
 * Event placed after its point that outputs the weave start line. The line combines a command, a
 * pattern and a schedule number in brackets.
 */
using Raltevio.Rise.Event;
using System;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.Processes.Events
{
    [DataContract(Name = "FanucWeaveOn")]
    public class WeaveOn : Event
    {
        public WeaveOn()
        {
            ValidEventIndexes = EventIndex.After;
        }

        [DataMember(Name = "WeaveOnCommand")]
        [MetEventProperty(true)]
        public virtual string WeaveOnCommand { get; set; } = "Weave";

        /// <summary>
        /// A double, so fractional schedule values reach the output.
        /// </summary>
        [DataMember(Name = "WeaveSchedule")]
        [MetEventProperty(true)]
        public virtual double WeaveSchedule { get; set; } = 1;

        [DataMember(Name = "WeavePattern")]
        [MetEventProperty(true)]
        public virtual WeaveType WeavePattern { get; set; } = WeaveType.Sine;

        public override String ToString()
        {
            // Invariant culture keeps a dot as the decimal separator in WeaveSchedule. The layout
            // is command, space, pattern, then the schedule in brackets; with default values the
            // schedule part is [1].
            return FormattableString.Invariant($"{WeaveOnCommand} {WeavePattern}[{WeaveSchedule}]");
        }
    }
}
