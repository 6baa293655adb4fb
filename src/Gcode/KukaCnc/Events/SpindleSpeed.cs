/*
 * Event that carries one spindle command line as text. It is serialized under the member name
 * SpindleSpeedCommand and marked as a condition event, and its text form is the command itself.
 */
using Raltevio.Rise.Event;
using System;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Gcode.KukaCnc.Events
{
  [DataContract(Name = "SpindleSpeed")]
  public class SpindleSpeed : Event
  {
    #region Attributes

    [DataMember(Name = "SpindleSpeedCommand")]
    public virtual String SpindleSpeedCommand { get; set; } = String.Empty;

    #endregion // Attributes

    #region Constructors

    public SpindleSpeed()
    {
      EventCalculationType = EventCalculationType.Condition;
    }

    #endregion // Constructors

    #region Methods

    public override String ToString()
    {
      // A command set to null prints as an empty string.
      return SpindleSpeedCommand ?? "";
    }

    #endregion // Methods
  }
}
