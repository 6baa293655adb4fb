using Raltevio.Rise.Event;
using Raltevio.Processor.Common.Default.Processes.Events;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Kuka.WireArcAdditiveManufacturing.Processes.Events
{
    /// <summary>
    /// A basic ArcOff class implementation of the <seealso cref="Event" /> class.
    /// </summary>
    [DataContract (Name = "ArcOff")]
    public partial class ArcOff : Event, ITriggerEvent, IOffStateRobotEvent
    {
        #region public constructors
        /// <summary>
        /// Initializes a new instance of the ArcOff class.
        /// </summary>
        public ArcOff()
		{
            // Arc-off is restricted to the primary event index, like arc-on.
            ValidEventIndexes = EventIndex.PrimaryEventIndex;
            // The off state carries an invalid material category, and its description is derived
            // from that value, so set the category first.
            MaterialCategory = MaterialCategory.Invalid;
            StateDescription = MaterialCategory.GetDescription();
        }
		#endregion
    }
}
