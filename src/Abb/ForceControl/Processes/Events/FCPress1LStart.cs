namespace Raltevio.Processor.Abb.ForceControl.Processes.Events
{
    using System;
    using System.Runtime.Serialization;
    using Raltevio.Rise.Event;

    /// <summary>
    /// The FCPress1LStart.
    /// </summary>
    [DataContract(Name = "FCPress1LStart")]
    public class FCPress1LStart : Event
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FCPress1LStart" /> class.
        /// </summary>
        public FCPress1LStart()
        {
            // No event calculation is done. The event carries only the force values and threshold
            // stored on it.
            this.EventCalculationType = EventCalculationType.None;
            this.ValidEventIndexes = EventIndex.OperationInOperationOutput;
        }

        /// <summary>
        /// Gets or sets the force in the X axis.
        /// </summary>
        [DataMember(Name = "FxValue")]
        public virtual int FxValue { get; set; }

        /// <summary>
        /// Gets or sets the force in the Y axis.
        /// </summary>
        [DataMember(Name = "FyValue")]
        public virtual int FyValue { get; set; }

        /// <summary>
        /// Gets or sets the force in the Z axis.
        /// </summary>
        [DataMember(Name = "FzValue")]
        public virtual int FzValue { get; set; }

        /// <summary>
        /// Gets or sets the force threshold.
        /// </summary>
        [DataMember(Name = "ForceThreshold")]
        public virtual int ForceThreshold { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Zero components are left out and the threshold is always shown. For example, Fx 0,
            // Fy 0, Fz -20 and threshold 5 give "! Force control start (Fz:-20,
            // ForceThreshold:5)". Math.Abs throws OverflowException for int.MinValue.
            return "! Force control start (" + (Math.Abs(this.FxValue) > 0 ? "Fx:" + this.FxValue.ToString() + ", " : string.Empty) + (Math.Abs(this.FyValue) > 0 ? "Fy:" + this.FyValue.ToString() + ", " : string.Empty) + (Math.Abs(this.FzValue) > 0 ? "Fz:" + this.FzValue.ToString() + ", " : string.Empty) + "ForceThreshold:" + this.ForceThreshold.ToString() + ")";
        }
    }
}
