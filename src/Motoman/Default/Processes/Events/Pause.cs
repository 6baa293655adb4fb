/*
 * An offline event with no data that always renders as the fixed text PAUSE, placed at the second
 * event index like the other events here.
 */
using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Motoman.Default.Processes.Events
{
    /// <summary>
    /// Internal event class Pause.
    /// </summary>
    [DataContract(Name = "MotomanPause")]
    public class Pause : Event
    {
        public Pause()
            : base()
        {
            this.EventCalculationType = EventCalculationType.OffLine;
            ValidEventIndexes = EventIndex.Second;
        }

        public override string ToString()
        {
            return "PAUSE";
        }
    }
}
