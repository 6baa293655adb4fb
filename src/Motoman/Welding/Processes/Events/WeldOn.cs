/*
 * WeldOn is a serializable event whose text is the arc on command, followed by an arc file number
 * only when the method is ArcFile.
 */
using Raltevio.Rise.Event;
using System.Runtime.Serialization;


namespace Raltevio.Processor.Motoman.Welding.Processes.Events
{
	[DataContract(Name = "MotomanWeldOn")]
	public class WeldOn : Event
	{
		#region Default Constructor
		public WeldOn()
			: base()
		{
			// Only the valid index is set here, so EventCalculationType keeps whatever the base
			// constructor gives it.
			ValidEventIndexes = EventIndex.Fifth;
		}
		#endregion

		#region Properties
		[DataMember(Name = nameof(ArcOnCommand))]
		[MetEventProperty(true)]
		public virtual string ArcOnCommand { get; set; } = "ARCON";

		[DataMember(Name = nameof(ArcOnMethod))]
		[MetEventProperty(true)]
		public virtual WeldMethod ArcOnMethod { get; set; } = WeldMethod.Unused;

		[DataMember(Name = nameof(ArcFileNumber))]
		[MetEventProperty(true)]
		public virtual int ArcFileNumber { get; set; } = 1;
		#endregion

		#region Methods
		public override string ToString()
		{
			// Only ArcFile adds the file number; Unused, the default, and every other method fall
			// to the plain command.
			switch (ArcOnMethod)
			{
				case WeldMethod.ArcFile:
					// With ArcFileNumber 1 this gives "ARCON ASF#(1)"; a null command leaves just
					// " ASF#(1)".
					return string.Format("{0} ASF#({1})", ArcOnCommand, ArcFileNumber);
				default:
					// A null command yields an empty string rather than null.
					return ArcOnCommand ?? string.Empty;
			}
		}
		#endregion
	}
}
