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
        InterruptPointInProximityReached = AFTER_POINT,
        // Motoman: the post reads BeforePoint / Inline / AfterPoint; the welding post finds the
        // markers added at During in the list before the point, so During sits before it.
        During = BEFORE_POINT,
        BeforePoint = BEFORE_POINT,
        Inline = INLINE,
        AfterPoint = AFTER_POINT,
        // Motoman: arc, weld and shift events are added at Post / Enter ("on arriving at the point").
        Post = AFTER_POINT,
        Enter = AFTER_POINT,
        Exit = AFTER_POINT,
        // Motoman: user events are valid at Second ("an insertion just after the segment"), weld events at Fifth.
        Second = AFTER_POINT,
        Fifth = AFTER_POINT,
    }

    public enum EventCalculationType
    {
        PointsBased,
        Condition,
        None,
        OffLine,
        Discrete,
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
        Joint = JOINT,
        Linear = LINEAR,
        Circular = CIRCULAR,
    }

    public enum MoveSpace
    {
        CARTESIAN,
        Joint,
        JointSpace = Joint,
    }

    public enum DeviceMotionType
    {
        JOINT_SPACE,
        JOINT,
        LINEAR,
        CIRCULAR,
        SPLINE,
        SPLINE_POINT,
        // Motoman: writes pulses (POSTYPE PULSE) for Joint, so it is the joint space motion.
        Joint = JOINT_SPACE,
    }

    public enum PathFlag
    {
        None,
        Contact,
        Touch,
    }
    public enum PathType { Event }
}

namespace Raltevio.Device.Component.Types
{
    public enum AxisType
    {
        ROTARY,
        RAIL,
        Rotary = ROTARY,
        Rail = RAIL,
        Linear = RAIL,
    }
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
        RIGHTY = 1,
    }

    public enum ElbowConfig
    {
        BELOW = 1,
    }

    public enum WristConfig
    {
        DOWN = 1,
    }
}

namespace Raltevio.Math
{
    public enum EulerConvention
    {
        Yaw,
    }

    public enum FrameConvention
    {
        Body,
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
        AdditiveManufacturing,
        HOME = HomeUserFrame,
        TASK = Task,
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
        OpenTorchWeld,
        // Motoman: its touch sensing and welding with touch sensing meet Common's touch point test.
        TouchSensing = Weld,
        WeldingWithTouchSensing = RemoteWeld,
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
