/*
 * An offline event that renders a shift-on line: an S prefix from IsSynchronized, the command
 * text, a space, the shift variable, then a space and the coordinate code unless the type is
 * Undefined. It uses the same layout as ShiftOff, with the added variable operand.
 */
using Raltevio.Rise.Event;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Motoman.Default.Processes.Events
{
    /// <summary>
    /// Custom event class
    /// </summary>
    [DataContract(Name = "MotomanShiftOn")]
    public class ShiftOn : Event
    {
        [DataMember(Name = "ShiftOnCommand")]
        public virtual string ShiftOnCommand { get; set; } = "SFTON";

        [DataMember(Name = "ShiftVariable")]
        [MetEventProperty(true)]
        public virtual string ShiftVariable { get; set; } = "P0120";

        [DataMember(Name = "CoordinateType")]
        public virtual CoordinateSystemsType CoordinateSystemsType { get; set; } = CoordinateSystemsType.Undefined;

        public ShiftOn()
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
            string coordinateSystemsCommand = CoordinateSystemsType == CoordinateSystemsType.Undefined ? string.Empty : " " + CoordinateSystemsType.ToRobotCodeString();
            // The defaults give "SFTON P0120"; with UserFrame and IsSynchronized set it gives
            // "SSFTON P0120 UF".
            return preCommand + ShiftOnCommand + " " + ShiftVariable + coordinateSystemsCommand;
        }

    }
}
