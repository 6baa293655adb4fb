/*
 * TrackOn is a serializable event that turns its settings into one line of text: an optional "S"
 * prefix, the seam tracking on command, a weave file number and two sensing conditions.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.Event;
using System.Globalization;
using System.Runtime.Serialization;


namespace Raltevio.Processor.Motoman.Welding.Processes.Events
{
	[DataContract(Name = "MotomanTrackOn")]
	public class TrackOn : Event
	{
		#region Default Constructor
		public TrackOn()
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

		[DataMember(Name = nameof(SeamTrackingOnCommand))]
		public virtual string SeamTrackingOnCommand { get; set; } = "COMARCON";

		[DataMember(Name = nameof(WeaveOnFileNumber))]
		[MetEventProperty(true)]
		public virtual int WeaveOnFileNumber { get; set; } = 1;

		/// <summary>
		/// The serialized names of this property and the next use uppercase prefixes, unlike the
		/// property names.
		/// </summary>
		[DataMember(Name = "UDSensingCondition")]
		[MetEventProperty(true)]
		public virtual double UdSensingCondition { get; set; } = 240.0;

		[DataMember(Name = "LRSensingCondition")]
		[MetEventProperty(true)]
		public virtual double LrSensingCondition { get; set; } = 1.0;
		#endregion

		#region Methods
		/// <summary>
		/// Doubles are formatted with the invariant culture, so a decimal value such as 1.5 always
		/// comes out as '1.5'.
		/// </summary>
		public override string ToString()
		{
			// With the defaults this gives "COMARCON WEV#(1) U/D=240 L/R=1", because 240.0 is
			// written without a fractional part.
			return string.Format(CultureInfo.InvariantCulture, "{0}{1} WEV#({2}) U/D={3} L/R={4}",
				IsSynchronized ? "S" : string.Empty,
				SeamTrackingOnCommand,
				WeaveOnFileNumber,
				UdSensingCondition,
				LrSensingCondition);
		}
		#endregion
	}
}
