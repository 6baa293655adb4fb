/*
 * WeaveOn is a serializable event whose text is the weave on command followed by a weave file
 * number, optionally prefixed with "S".
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.Event;
using System.Runtime.Serialization;


namespace Raltevio.Processor.Motoman.Welding.Processes.Events
{
	[DataContract(Name = "MotomanWeaveOn")]
	public class WeaveOn : Event
	{
		#region Default Constructor
		public WeaveOn()
			: base()
		{
			EventCalculationType = EventCalculationType.None;
			ValidEventIndexes = EventIndex.Fifth;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Unlike TrackOn, TrackOff and WeaveOff, this member is serialized under the property's
		/// own name.
		/// </summary>
		[DataMember(Name = nameof(IsSynchronized))]
		public virtual bool IsSynchronized { get; set; } = false;

		[DataMember(Name = nameof(WeaveOnCommand))]
		public virtual string WeaveOnCommand { get; set; } = "WVON";

		[DataMember(Name = nameof(WeaveOnFileNumber))]
		[MetEventProperty(true)]
		public virtual int WeaveOnFileNumber { get; set; } = 1;
		#endregion

		#region Methods
		public override string ToString()
		{
			// With the defaults this gives "WVON WEV#(1)", or "SWVON WEV#(1)" when synchronized.
			return string.Format("{0}{1} WEV#({2})", 
				IsSynchronized ? "S" : string.Empty, 
				WeaveOnCommand, 
				WeaveOnFileNumber);
		}
		#endregion
	}
}
