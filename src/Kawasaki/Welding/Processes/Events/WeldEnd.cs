using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Kawasaki.Welding.Processes.Events
{
	/// <summary>
	/// This type represents the end of a weld.
	/// </summary>
	[DataContract(Name = "WeldEnd")]
	public class WeldEnd : Event
	{
		/// <summary>
		/// Initialization - Set the valid event indexes.
		/// </summary>
		public WeldEnd()
		{
			// Kept after the point, which is where the post processor looks for it on the current
			// and the previous point.
			EventCalculationType = EventCalculationType.WhenSelected;
			ValidEventIndexes = EventIndex.AfterPoint;
		}

		/// <summary>
		/// Provides the string representation of the event.
		/// </summary>
		public override string ToString()
		{
			// Only a label; ToCode emits nothing, because the weld end is written into the move
			// instruction itself.
			return "; Weld End";
		}

		/// <summary>
		/// Returns the code of this event.
		/// </summary>
		public override string ToCode()
		{
			return string.Empty;
		}
	}
}
