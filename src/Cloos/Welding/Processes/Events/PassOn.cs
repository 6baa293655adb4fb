using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Cloos.Welding.Processes.Events
{
    [DataContract(Name = "CloosPassOn")]
    public class PassOn : Rise.Event.Event
    {
        #region Properties

        // Specifies how many filler passes to generate.
        [DataMember(Name = "NumberOfFillerSeams")]
        public virtual int NumberOfFillerSeams { get; set; } = 0;

        // Specifies the index of this filler pass when compared to original reference point pass.
        [DataMember(Name = "IndexOfReferencePoint")]
        public virtual int IndexOfReferencePoint { get; set; } = 0;

        // Specifies the index of starting point to use.
        [DataMember(Name = "IndexOfStartingPoint")]
        public virtual int IndexOfStartingPoint { get; set; } = 0;

        #endregion Properties

        public PassOn()
        {
            EventCalculationType = EventCalculationType.Operation;
            ValidEventIndexes = EventIndex.Default | EventIndex.Extra;
        }

        public override string ToString()
        {
            // This format is parsed after output as "! PASS ON: a/b/c". Keep the prefix and the
            // "/" separators, and keep the field order: filler count, reference point index,
            // starting point index.
            return $"! PASS ON: {NumberOfFillerSeams}/{IndexOfReferencePoint}/{IndexOfStartingPoint}";
        }

        public override string ToCode()
        {
            // Example: 2 fillers, reference 5, start 200 gives "! PASS ON: 2/5/200".
            return $"! PASS ON: {NumberOfFillerSeams}/{IndexOfReferencePoint}/{IndexOfStartingPoint}";
        }
    }
}
