/*
 * A data-contract serializable event that carries a single blend value. It is created as an input
 * event and is hidden from display.
 */
using Raltevio.Rise.Event;
using System.Globalization;
using System.Runtime.Serialization;
using Raltevio.Rise;
using Raltevio.Math;

namespace Raltevio.Processor.UniversalRobots.Default.Processes.Events
{
    [DataContract(Name = "Blend")]
    public class Blend : Event
    {
        public Blend()
            : base()
        {
            // Every new Blend is an input event and starts out invisible.
            EventCalculationType = EventCalculationType.InputEvent;
            IsVisible = false;
        }

        /// <summary>
        /// Serialized under the name "BlendValue". It stays 0.0 unless it is set.
        /// </summary>
        [DataMember(Name = "BlendValue")]
        public virtual double BlendValue
        {
            get;
            set;
        } = 0.0;

        public override string ToString()
        {
            // Uses the invariant culture, so 2.5 prints as "Blend = 2.5" whatever the culture of
            // the machine.
            return "Blend = " + BlendValue.ToString(CultureInfo.InvariantCulture);
        }
    }
}
