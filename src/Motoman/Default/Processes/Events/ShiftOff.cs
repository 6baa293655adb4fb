/*
 * An offline event that renders a shift-off line from three parts: an S prefix when IsSynchronized
 * is set, the command text, and a space plus the coordinate code from ToRobotCodeString.
 */
using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Motoman.Default.Processes.Events
{
    /// <summary>
    /// Custom event class
    /// </summary>
    [DataContract(Name = "MotomanShiftOff")]
    public class ShiftOff : Event
    {
        [DataMember(Name = "ShiftOffCommand")]
        public virtual string ShiftOffCommand { get; set; } = "SFTOF";

        [DataMember(Name = "CoordinateSystemsType")]
        public virtual CoordinateSystemsType CoordinateSystemsType { get; set; } = CoordinateSystemsType.Undefined;

        public ShiftOff()
        : base()
        {
            this.EventCalculationType = EventCalculationType.OffLine;
            ValidEventIndexes = EventIndex.Second;
        }

        [DataMember(Name = "IsSychronized")]
        [MetEventProperty(true)]
        public virtual bool IsSynchronized { get; set; } = false;

        public override string ToString()
        {
            string preCommand = IsSynchronized ? "S" : string.Empty;
            // Undefined is tested here so that no trailing space appears; BaseFrame with
            // IsSynchronized set gives "SSFTOF BF".
            string coordinateSystemsCommand = CoordinateSystemsType == CoordinateSystemsType.Undefined ? string.Empty : " " + CoordinateSystemsType.ToRobotCodeString();
            return preCommand + ShiftOffCommand + coordinateSystemsCommand;
        }

    }
}
