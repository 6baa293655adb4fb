using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Kuka.KukaInlineWelding.Processes.Events
{
    /// <summary>
    /// The Kuka Inline Welding CorrectionOff class.
    /// </summary>
    [DataContract(Name = EventName)]
    public class CorrectionOff : Raltevio.Rise.Event.Event
    {
        /// <summary>
        /// The contract name is the serialized type name, so renaming it breaks reading previously
        /// saved programs.
        /// </summary>
        private const string EventName = "KukaInlineWeldingCorrectionOff";

        /// <summary>
        /// Default constructor of CorrectionOff
        /// </summary>
        public CorrectionOff()
        {
            ValidEventIndexes = EventIndex.All;
        }

        /// <summary>
        /// Gets the string representation of the CorrectionOff command
        /// </summary>
        public override string ToString()
        {
            return $"Correction Off";
        }

        /// <summary>
        /// Gets the code representation of the CorrectionOff command
        /// </summary>
        public override string ToCode()
        {
            // The leading semicolon makes the robot controller treat this line as a comment.
            return $"; Correction Off";
        }
    }
}
