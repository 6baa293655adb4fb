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
        // Cloos welding: events at Event0 go before the point, at Event3 after it; Default | Extra, their valid indexes, name the same two places.
        Event0 = BEFORE_POINT,
        Event3 = AFTER_POINT,
        Default = BEFORE_POINT,
        Extra = AFTER_POINT,
        // Staubli: the posts read BeforePoint / AfterPoint (Lasman: BeforePointOutput / AfterPointOutput), the Lasman main adds at Before / After; Header | Begin, its split's valid indexes, name the same two places.
        BeforePoint = BEFORE_POINT,
        AfterPoint = AFTER_POINT,
        BeforePointOutput = BEFORE_POINT,
        AfterPointOutput = AFTER_POINT,
        Before = BEFORE_POINT,
        After = AFTER_POINT,
        Header = BEFORE_POINT,
        Begin = AFTER_POINT,
    }

    public enum EventCalculationType
    {
        PointsBased,
        Condition,
        Operation,
        Code,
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
        // Staubli
        Joint = JOINT,
        Line = LINEAR,
        Arc = CIRCULAR,
    }
    public enum MoveSpace { CARTESIAN, Joint }
    public enum DeviceMotionType
    {
        JOINT_SPACE,
        JOINT,
        LINEAR,
        CIRCULAR,
        SPLINE,
        SPLINE_POINT,
        // Staubli: a joint move in joint space (jtPoints), as against a joint move to a Cartesian point.
        Joint = JOINT_SPACE,
    }
    public enum PathFlag { None, Contact }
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

namespace Raltevio.Kinematics
{
    public enum BaseConfig
    {
        Righty,
        Lefty,
    }

    public enum ElbowConfig
    {
        Up,
        Down,
    }

    public enum WristConfig
    {
        NonFlip,
        Flip,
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
    public enum OperationType
    {
        HomeUserFrame,
        Task,
        Target,
        MOVE_JCONF,
        HOME = HomeUserFrame,
        TASK = Task,
        // Staubli
        RobotMove = 4,
        RoboticArmTool = 5,
        PrimingOnJobType = 6,
        PrimingOffJobType = 7,
    }
}

namespace Raltevio.Rise.BaseClasses.Application.Types
{
    public enum ApplicationType
    {
        None,
        Tool,
        Weld,
        RemoteWeld,
        Welding,
        WeldingWithTouchSensing,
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
