/*
 * WeaveOff is a serializable event whose text is the weave off command, optionally prefixed with
 * "S" when synchronized.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.Event;
using System.Runtime.Serialization;


namespace Raltevio.Processor.Motoman.Welding.Processes.Events
{
	[DataContract(Name = "MotomanWeaveOff")]
	public class WeaveOff : Event
	{
		#region Default Constructor
		public WeaveOff()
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
		[DataMember(Name = nameof(WeaveOffCommand))]
		public virtual string WeaveOffCommand { get; set; } = "WVOFF";
		#endregion

		#region Methods
		public override string ToString()
		{
			// With the defaults this gives "WVOFF", or "SWVOFF" when synchronized.
			return (IsSynchronized ? "S" : string.Empty) + WeaveOffCommand;
		}
		#endregion
	}
}
