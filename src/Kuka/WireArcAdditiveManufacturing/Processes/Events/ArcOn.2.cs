using Raltevio.Rise.Event;
using Raltevio.Processor.Common.Default.Processes.Events;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Kuka.WireArcAdditiveManufacturing.Processes.Events
{
    /// <summary>
    /// A basic ArcOn class implementation of the <seealso cref="Event" /> class.
    /// </summary>
    [DataContract (Name = "ArcOn")]
	public partial class ArcOn : Event, ITriggerEvent, IOnStateRobotEvent
	{
		#region public constructors
		/// <summary>
		/// Initializes a new instance of the ArcOn class.
		/// </summary>
		public ArcOn()
		{
			// Arc-on may only sit at the primary event index, matching where the processor inserts
			// it.
			ValidEventIndexes = EventIndex.PrimaryEventIndex;
        }
		#endregion
    }
}
