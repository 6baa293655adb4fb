/*
 * A timer event that writes a wait of Time seconds as a TIMER instruction.
 */
using System.Globalization;
using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Motoman.Default.Processes.Events
{
    /// <summary>
    /// Internal event class Timer: waits the given time in seconds.
    /// </summary>
    [DataContract(Name = "MotomanTimer")]
    public class Timer : Event
    {
        public Timer()
            : base()
        {
            this.EventCalculationType = EventCalculationType.OffLine;
            ValidEventIndexes = EventIndex.Second;
        }

        [DataMember(Name = "Time")]
        [MetEventProperty(true)]
        public virtual double Time { get; set; }

        public override string ToString()
        {
            // Two decimals with the invariant culture: Time 1.5 gives "TIMER T=1.50" and 2 gives
            // "TIMER T=2.00".
            return "TIMER T=" + Time.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
