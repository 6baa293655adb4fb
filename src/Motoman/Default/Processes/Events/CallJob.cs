/*
 * An offline event whose ToString emits a job call: the fixed call text followed directly by
 * JobName, which starts empty so an unset event renders only the prefix.
 */
using System.Runtime.Serialization;

using Raltevio.Rise.Event;
using Raltevio.ComponentBasedTree;
using Raltevio.Processor.Common.Default.Processes.Events;

namespace Raltevio.Processor.Motoman.Default.Processes.Events
{
    /// <summary>
    /// Custom event class CallJob
    /// </summary>
    [DataContract(Name = "MotomanCallJob")]
    public class CallJob : Event
    {
        [DataMember(Name = "JobName")]
        [MetEventProperty(true)]
        public virtual string JobName { get; set; }
        private const string CallCommand = "CALL JOB:";

        public CallJob()
        {
            this.EventCalculationType = EventCalculationType.OffLine;
            ValidEventIndexes = EventIndex.Second;
            JobName = string.Empty;
        }

        public override string ToString()
        {
            // JobName "A" gives "CALL JOB:A"; no space is inserted after the colon.
            return CallCommand + JobName;
        }
    }
}
