/*
 * WeldOff is a serializable event whose text is the arc off command, followed by an arc file
 * number only when the method is ArcFile.
 */
using Raltevio.Rise.Event;
using System.Runtime.Serialization;


namespace Raltevio.Processor.Motoman.Welding.Processes.Events
{
	[DataContract(Name = "MotomanWeldOff")]
	public class WeldOff : Event
	{
		#region Default Constructor
		public WeldOff()
			: base()
		{
			// Only the valid index is set here, so EventCalculationType keeps whatever the base
			// constructor gives it.
			ValidEventIndexes = EventIndex.Fifth;
		}
		#endregion

		#region Properties
		[DataMember(Name = nameof(ArcOffCommand))]
		[MetEventProperty(true)]
		public virtual string ArcOffCommand { get; set; } = "ARCOF";

		[DataMember(Name = nameof(ArcOffMethod))]
		[MetEventProperty(true)]
		public virtual WeldMethod ArcOffMethod { get; set; } = WeldMethod.Unused;

		[DataMember(Name = nameof(ArcFileNumber))]
		[MetEventProperty(true)]
		public virtual int ArcFileNumber { get; set; } = 1;
		#endregion

		#region Methods
		public override string ToString()
		{
			// Only ArcFile adds the file number; Unused, the default, and every other method fall
			// to the plain command.
			switch (ArcOffMethod)
			{
				case WeldMethod.ArcFile:
					// With ArcFileNumber 1 this gives "ARCOF AEF#(1)"; a null command leaves just
					// " AEF#(1)".
					return string.Format("{0} AEF#({1})", ArcOffCommand, ArcFileNumber);
				default:
					// A null command yields an empty string rather than null.
					return ArcOffCommand ?? string.Empty;
			}
		}
		#endregion
	}
}
