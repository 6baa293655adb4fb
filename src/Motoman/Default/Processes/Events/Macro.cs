using System.Linq;

using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Motoman.Default.Processes.Events
{
    /// <summary>
    /// Introduces a macro call in the code.
    /// </summary>
    /// <remarks>
    /// NOTE: You need to redefine the ToMotomanCode() to
    ///       make this event work.
    /// NOTE: You'll probably need to populate the IJI
    ///       file with the appropriate macro file.
    /// </remarks>
    [DataContract(Name = "MotomanMacro")]
    public class Macro : Raltevio.Rise.Event.Event
    {
        /// <summary>
        /// The leading space separates each argument from the text before it.
        /// </summary>
        private const string ArgumentPrefix = " ARGF";
        [DataMember(Name = "MacroName")]
        public virtual string MacroName { get; set; } = "MacroName";
        [DataMember(Name = "MacroId")]
        public virtual int MacroId { get; set; } = 1;
        /// <summary>
        /// The array holds 16 slots, all null at first. Only non-blank entries are emitted.
        /// </summary>
        [DataMember(Name = "Arguments")]
        public virtual string[] Arguments { get; set; } = new string[16]; // Maximum of 16 arguments per macro.

        public Macro()
        {
            this.EventCalculationType = EventCalculationType.OffLine;
            ValidEventIndexes = EventIndex.Second;
        }

        public override string ToString()
        {
            // ToString gives only the name. Robot code comes from ToMotomanCode.
            return this.MacroName;
        }

        /// <summary>
        /// Implements the Motoman collection of characters used for macro calling.
        /// </summary>
        /// <returns></returns>
        /// <example>MACRO1 MJ#(2)</example>
        /// <example>MACRO1 MJ#(4) ARGF1 ARGF"ParameterArguments"</example>
        /// <example>MACRO1 MJ#(4) ARGF16 ARGF"ParameterArguments"</example>
        public virtual string ToMotomanCode()
        {
            // Null, empty and whitespace-only entries are dropped. The order of the remaining
            // entries is kept.
            var populatedArguments = from arg in Arguments
                                     where string.IsNullOrWhiteSpace(arg) == false
                                     select arg;

            // With two populated arguments "1" and "X", MacroId 4 gives "MACRO1 MJ#(4) ARGF1
            // ARGFX". Quotes appear only if they are part of the argument text.
            if (populatedArguments.Any()) // Handles the case when there's no Argument.
                return string.Format("MACRO1 MJ#({0}){1}{2}", MacroId, ArgumentPrefix, string.Join(ArgumentPrefix, populatedArguments));
            // With no populated arguments, only the macro number is emitted, for example "MACRO1
            // MJ#(1)".
            return string.Format("MACRO1 MJ#({0})", MacroId);
        }
    }
}
