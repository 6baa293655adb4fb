/*
 * ReferencePoint is a serializable event whose text is built from three settings: an optional
 * synchronized prefix, a search command and a reference point number.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.Event;
using System.Runtime.Serialization;


namespace Raltevio.Processor.Motoman.Welding.Processes.Events
{
	[DataContract(Name = "MotomanReferencePoint")]
	public class ReferencePoint : Event
	{
		#region Default Constructor
		public ReferencePoint()
			: base()
		{
			EventCalculationType = EventCalculationType.None;
			// Unlike the track, weave and weld events, which use the fifth index, this event uses
			// the second.
			ValidEventIndexes = EventIndex.Second;
		}
		#endregion

		#region Properties
		[DataMember(Name = nameof(IsSynchronized))]
		public virtual bool IsSynchronized { get; set; } = false;
		[DataMember(Name = nameof(SearchDirectionCommand))]
		public virtual string SearchDirectionCommand { get; set; } = "REFP";
		[DataMember(Name = nameof(ReferencePointNumber))]
		public virtual int ReferencePointNumber { get; set; } = 3;
		#endregion

		#region Methods
		public override string ToString()
		{
			// With the defaults this gives "REFP 3"; with IsSynchronized true it gives "SREFP 3".
			return string.Format("{0}{1} {2}", IsSynchronized ? "S" : string.Empty, SearchDirectionCommand, ReferencePointNumber);
		}
		#endregion

	}
}
