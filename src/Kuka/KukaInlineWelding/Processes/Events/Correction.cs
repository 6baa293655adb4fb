/*
 * Defines a seam-correction event that can sit before or after its item. Its type, two variable
 * numbers and switched flag are serialized and shown as one label, which ToCode emits after a
 * semicolon.
 */
using System.Runtime.Serialization;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Kuka.KukaInlineWelding.Processes.Events
{
    [DataContract(Name = "KukaInlineWeldingCorrection")]
    public class Correction : Event
    {
        /// <summary>
        /// Starts as Undefined. Only Correction1D and Correction2D print a type label; any other
        /// value prints nothing.
        /// </summary>
        [DataMember(Name = "KukaInlineWeldingCorrectionType")][MetEventProperty(true)]
        public virtual KukaInlineWeldingCorrectionType CorrectionType { get; set; } = KukaInlineWeldingCorrectionType.Undefined;

        public Correction()
        {
            ValidEventIndexes = EventIndex.Before | EventIndex.After;
        }

        [DataMember(Name = "CorrectionVariable1")][MetEventProperty(true)]
        public virtual int CorrectionVariable1 { get; set; }

        /// <summary>
        /// Printed only when it is above zero, so zero or a negative value leaves just the first
        /// variable.
        /// </summary>
        [DataMember(Name = "CorrectionVariable2")][MetEventProperty(true)]
        public virtual int CorrectionVariable2 { get; set; }

        [DataMember(Name = "SwitchedCorrection")][MetEventProperty(true)]
        public virtual bool SwitchedCorrection { get; set; }

        public override string ToString()
        {
            // Example: switched, Correction2D, 3 and 5 gives "Switched Correction 2D, Var. 3/5".
            // Unswitched Correction1D, 3 and 0 gives "Correction 1D, Var. 3".
            return string.Format("{0}Correction {1}, Var. {2}{3}",
                SwitchedCorrection?"Switched ":string.Empty,
                CorrectionType== KukaInlineWeldingCorrectionType.Correction1D?"1D":CorrectionType== KukaInlineWeldingCorrectionType.Correction2D?"2D":string.Empty,
                CorrectionVariable1,
                CorrectionVariable2 > 0 ? "/" + CorrectionVariable2.ToString() :string.Empty);
        }

        public override string ToCode()
        {
            // This repeats the ToString text, so the two formats must be changed together.
            return string.Format("; {0}Correction {1}, Var. {2}{3}",
                SwitchedCorrection ? "Switched " : string.Empty,
                CorrectionType == KukaInlineWeldingCorrectionType.Correction1D ? "1D" : CorrectionType == KukaInlineWeldingCorrectionType.Correction2D ? "2D" : string.Empty,
                CorrectionVariable1,
                CorrectionVariable2 > 0 ? "/" + CorrectionVariable2.ToString() : string.Empty);
        }
    }
}
