namespace Raltevio.Processor.Abb.ForceControl.Processes.Events
{
    using System.Runtime.Serialization;
    using Raltevio.Rise.Event;

    /// <summary>
    /// The FCPressEnd.
    /// </summary>
    [DataContract(Name = "FCPressEnd")]
    public class FCPressEnd : Event
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FCPressEnd" /> class.
        /// </summary>
        public FCPressEnd()
        {
            // This event carries no data. Its only role is to close the force control section in
            // the post processor.
            this.EventCalculationType = EventCalculationType.None;
            this.ValidEventIndexes = EventIndex.OperationInOperationOutput;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Written as a comment line in the robot program.
            return "! Force control end";
        }
    }
}
