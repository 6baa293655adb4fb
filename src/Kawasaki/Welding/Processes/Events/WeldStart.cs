using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Kawasaki.Welding.Processes.Events
{
	/// <summary>
	/// This type represents the start of a weld.
	/// </summary>
	[DataContract(Name = "WeldStart")]
	public class WeldStart : Event
	{
		/// <summary>
		/// This number selects which condition set the weld moves refer to; the default is 0.
		/// </summary>
		[DataMember(Name = "WeldConditionNumber")]
		public virtual int WeldConditionNumber { get; set; } = 0;

		/// <summary>
		/// initialization
		/// </summary>
		public WeldStart()
		{
			EventCalculationType = EventCalculationType.WhenSelected;
			// Must stay an after-point event, since only EventListAfter is scanned to detect weld
			// starts.
			ValidEventIndexes = EventIndex.AfterPoint;
		}

		/// <summary>
		/// Provides the string representation of the event.
		/// </summary>
		public override string ToString()
		{
			return "; Weld Start - Condition Number " + WeldConditionNumber.ToString();
		}

		/// <summary>
		/// Returns the code of this event.
		/// </summary>
		public override string ToCode()
		{
			// Returns nothing so no separate line is written; the start is encoded as a WS move
			// instead.
			return string.Empty;
		}
	}
}
