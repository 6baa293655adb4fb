using System;
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Slim.Default.Processes.Events
{
    /// <summary>
    /// The contract name and member names are persisted, so changing them breaks loading of saved
    /// events.
    /// </summary>
    [DataContract(Name = "Letvi")]
    public class Letvi : Event
    {
        public Letvi()
        {
            this.EventCalculationType = EventCalculationType.TypeIrrelevant; // The Event does not need to be calculated
            this.ValidEventIndexes = EventIndex.Program | EventIndex.Applicative; // Sets the possible placement area for this event in the process tree
        }

        #region Members
        /// <summary>
        /// This is the V variable number written into the command.
        /// </summary>
        [DataMember(Name = "ToolChangeGlobalVariableNumber")]
        public virtual int ToolChangeGlobalVariableNumber { get; set; }

        [DataMember(Name = "ToolNumber")]
        public virtual int ToolNumber { get; set; }

        #endregion

        public override string ToString()
        {
            // For example, variable 5 and tool 3 give "LETVI V5%,3".
            return String.Format("LETVI V{0}%,{1}", ToolChangeGlobalVariableNumber, ToolNumber);
        }
    }
}
