/*
 * Arc-start event that carries a seam data template name and a weld data template name. It is
 * limited to the End event index.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Abb.Welding.Processes.Events
{
    [DataContract(Name = "AbbArcStart")]
    public class ArcStart : Event
    {
        /// <summary>
        /// The DataMember name fixes the serialized element name, so renaming the property alone
        /// keeps saved data readable.
        /// </summary>
        [DataMember(Name="SeamdataTemplate")]
        [MetEventProperty (true)]
        public virtual string SeamdataTemplate { get; set; } = "seam1";
        [DataMember(Name="WelddataTemplate")]
        [MetEventProperty (true)]
        public virtual string WelddataTemplate { get; set; } = "weld1";
        
        public ArcStart()
        {
            ValidEventIndexes = EventIndex.End;
        }

        public override string ToString()
        {
            // With the default templates this yields "ArcStart, seam1, weld1".
            return $"ArcStart, {SeamdataTemplate}, {WelddataTemplate}";
        }          
    }
}
