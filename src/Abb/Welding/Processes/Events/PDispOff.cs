/*
 * Event with no settings of its own. It is limited to the After event index and prints as the
 * literal text PDispOff.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Abb.Welding.Processes.Events
{
    [DataContract(Name = "AbbPDispOff")]
    public class PDispOff : Event
    {
      public PDispOff()
      {
          ValidEventIndexes = EventIndex.After;
      }

      public override string ToString()
      {
          return "PDispOff";
      }        
    }
}
