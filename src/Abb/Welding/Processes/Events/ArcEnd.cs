/*
 * Arc-end event with no settings of its own. It is limited to the End event index and prints as
 * the literal text ArcEnd.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Abb.Welding.Processes.Events
{
    [DataContract(Name = "AbbArcEnd")]
    public class ArcEnd : Event
    {
      public ArcEnd()
      {
          ValidEventIndexes = EventIndex.End;
      }

      public override string ToString()
      {
          return "ArcEnd";
      }        
    }
}
