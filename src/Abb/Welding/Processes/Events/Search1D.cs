/*
 * Event that carries a displacement frame name and a number, both defaulting to "robM" and 1. It
 * is limited to the End event index.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Abb.Welding.Processes.Events
{
    [DataContract(Name = "AbbSearch1D")]
    public class Search1D : Event
    {
        [DataMember(Name="Search1DDisplacementFrame")]
        [MetEventProperty (true)]
        public virtual string Search1DDisplacementFrame { get; set; } = "robM";
        [DataMember(Name="Search1DDisplacementFrameNumber")]
        [MetEventProperty (true)]
        public virtual int Search1DDisplacementFrameNumber { get; set; } = 1;
        public Search1D()
        {
            ValidEventIndexes = EventIndex.End;
        }

        public override string ToString()
        {
            // The text uses "Search_1D" with an underscore, not the class name. The defaults print
            // as "Search_1D robM1", with name and number joined and no separator.
            return $"Search_1D {Search1DDisplacementFrame}{Search1DDisplacementFrameNumber}";
        }        
    }
}
