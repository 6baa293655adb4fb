/*
 * OneTouchMacro extends the inherited macro event with a serialized shift variable, which it
 * appends after a space to the inherited text.
 */
using Raltevio.Rise.Event;
using System.Runtime.Serialization;


namespace Raltevio.Processor.Motoman.Welding.Processes.Events
{
	[DataContract(Name = nameof(OneTouchMacro))]
	class OneTouchMacro : Default.Processes.Events.Macro
	{
		[DataMember(Name = nameof(ShiftVariable))]
		public string ShiftVariable { get; set; } = string.Empty;

		public override string ToString()
		{
			// An empty ShiftVariable still adds the trailing space.
			return base.ToString() + " " + ShiftVariable;
		}
	}
}
