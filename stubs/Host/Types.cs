// Stand-in for the host's enums and plain data types. Names the package spells in several ways share one value.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raltevio.Rise.Event
{
    /// <summary>Where an event sits on its point: before it, inline with it, or after it.</summary>
    [Flags]
    public enum EventIndex
    {
        BEFORE_POINT = 1,
        INLINE = 2,
        AFTER_POINT = 4,
        LeadIn = BEFORE_POINT,
        Border = INLINE,
        LeadOut = AFTER_POINT,
        InterruptPointPositionReached = BEFORE_POINT,
        During = INLINE,
        InterruptPointInProximityReached = AFTER_POINT,
        // Abb: weld events are added at AtPoint and declared valid at End; the welding post reads AtPoint as the inline list.
        AtPoint = INLINE,
        End = INLINE,
        Before = BEFORE_POINT,
        After = AFTER_POINT,
        // Abb: force control adds its events at Second, declares OperationInOperationOutput and reads them at BeforePoint.
        Second = BEFORE_POINT,
        OperationInOperationOutput = BEFORE_POINT,
        BeforePoint = BEFORE_POINT,
        AfterPoint = AFTER_POINT,
        // Abb: Command and Comment are valid at First and Third.
        First = BEFORE_POINT,
        Third = AFTER_POINT,
    }

    public enum EventCalculationType
    {
        PointsBased,
        Condition,
        // Abb
        None,
    }

    /// <summary>A point event; ToString is its command text.</summary>
    [DataContract(Name = "Event")]
    public partial class Event
    {
        public EventCalculationType EventCalculationType { get; set; }
        public EventIndex ValidEventIndexes { get; set; }
        public virtual string ToCode() => ToString();
    }

    [AttributeUsage(AttributeTargets.Property)]
    public partial class MetEventPropertyAttribute : Attribute
    {
        public MetEventPropertyAttribute(bool isVisible) { IsVisible = isVisible; }
        public bool IsVisible { get; }
    }
}

namespace Raltevio.Device.Path.Types
{
    public enum MoveType
    {
        JOINT,
        LINEAR,
        CIRCULAR,
        ArcNext,
        RapidJoint,
        // Abb
        Joint = JOINT,
        Linear = LINEAR,
        Circular = CIRCULAR,
        Pause,
    }
    public enum MoveSpace { CARTESIAN, Joint }
    public enum DeviceMotionType { JOINT_SPACE, JOINT, LINEAR, CIRCULAR, SPLINE, SPLINE_POINT }
    public enum PathFlag
    {
        None,
        Contact,
        // Abb
        Sense,
        Pause,
    }
    public enum PathType { Event }
}

namespace Raltevio.Device.Component.Types
{
    public enum AxisType { ROTARY, RAIL }
}

namespace Raltevio.Device.Component
{
    using Raltevio.Device.Component.Types;

    public partial class Joint
    {
        public string Name { get; set; }
        public AxisType AxisType { get; set; }
        public bool IsVisible { get; set; } = true;
        public int Group { get; set; }
    }
}

namespace Raltevio.Device
{
    /// <summary>A robot configuration as the scene gives it (for example "FUT 0 0 0").</summary>
    public partial class RobotConfiguration
    {
        public string Value { get; set; }
        public override string ToString() => Value;
    }
}

namespace Raltevio.Rise.BaseClasses.Operation.Types
{
    public enum OperationType { HomeUserFrame, Task, Target, MOVE_JCONF, HOME = HomeUserFrame, TASK = Task }
}

namespace Raltevio.Rise.BaseClasses.Application.Types
{
    public enum ApplicationType
    {
        None,
        Tool,
        Weld,
        RemoteWeld,
        // Abb
        ArcWelding,
        VisionTouchSensing,
    }
}

namespace Raltevio.Rise.BaseClasses.Tool
{
    public partial class Tool
    {
        public int Number { get; set; }
        public string Name { get; set; }
    }
}

namespace Raltevio.Rise.BaseClasses.Settings
{
    public interface IWeldingWithTouchSensing
    {
        bool IsTouchSensingPoint { get; }
    }

    /// <summary>The program's home position settings, as the scene gives them.</summary>
    public partial class HomePositionData
    {
        public bool OutputHome { get; set; } = true;
    }
}

namespace Raltevio.Rise.BaseClasses.Application.Data
{
    public partial class ApplicationData
    {
        public object Data { get; set; } = new Dictionary<string, object>();
    }

    public partial class WeldingWithTouchSensingApplicationData : ApplicationData
    {
    }
}
