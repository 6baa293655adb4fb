/*
 * TrackOff is a serializable event whose text is the seam tracking off command, optionally
 * prefixed with "S" when synchronized.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.Event;
using System.Runtime.Serialization;


namespace Raltevio.Processor.Motoman.Welding.Processes.Events
{
	[DataContract(Name = "MotomanTrackOff")]
	public class TrackOff : Event
	{
		#region Default Constructor
		public TrackOff()
			: base()
		{
			EventCalculationType = EventCalculationType.None;
			ValidEventIndexes = EventIndex.Fifth;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The serialized name is spelled differently from the property, so stored data binds only
		/// through this exact string.
		/// </summary>
		[DataMember(Name = "IsSychronized")]
		public virtual bool IsSynchronized { get; set; } = false;

		[DataMember(Name = nameof(SeamTrackingOffCommand))]
		public virtual string SeamTrackingOffCommand { get; set; } = "COMARCOF";
		#endregion

		#region Methods
		public override string ToString()
		{
			// With the defaults this gives "COMARCOF", or "SCOMARCOF" when synchronized.
			return (IsSynchronized ? "S" : string.Empty) + SeamTrackingOffCommand;
		}
		#endregion
	}
}
