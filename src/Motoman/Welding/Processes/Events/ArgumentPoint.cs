/*
 * ArgumentPoint adds no data or behavior to the inherited comment event; it only gives that event
 * its own data-contract name for serialization.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.Event;
using System.Runtime.Serialization;


namespace Raltevio.Processor.Motoman.Welding.Processes.Events
{
	[DataContract(Name = "MotomanArgumentPoint")]
	public class ArgumentPoint : Default.Processes.Events.Comment
	{
		#region Default Constructor
		public ArgumentPoint()
			: base()
		{
			
		}
		#endregion
	}
}
