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
        BeforeProgram = BEFORE_POINT, // KUKA
        BeforePoint = BEFORE_POINT, // KUKA
        AfterPoint = AFTER_POINT, // KUKA
        // Cloos welding: events at Event0 go before the point, at Event3 after it; Default | Extra, their valid indexes, name the same two places.
        Event0 = BEFORE_POINT,
        Event3 = AFTER_POINT,
        Default = BEFORE_POINT,
        Extra = AFTER_POINT,
        // KUKA inline forms: the main processors add their events before the point (Start, PrimaryEventIndex); the posts write them around each fold.
        AfterPreviousMovement = BEFORE_POINT,
        BeforeNextMovement = AFTER_POINT,
        Before = BEFORE_POINT,
        After = AFTER_POINT,
        Start = BEFORE_POINT,
        PrimaryEventIndex = BEFORE_POINT,
        AuxiliaryEventIndex = AFTER_POINT,
        All = BEFORE_POINT | INLINE | AFTER_POINT,
    }

    public enum EventCalculationType
    {
        PointsBased,
        Condition,
        Operation,
        BeforeOrAfter, // KUKA wire arc additive manufacturing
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
        Circular = CIRCULAR, // KUKA CamRob
        Linear = LINEAR, // KUKA inline forms
        Joint = JOINT, // KUKA inline forms
    }
    public enum MoveSpace
    {
        CARTESIAN,
        Joint,
        JointSpace = Joint, // KUKA inline forms
    }
    public enum DeviceMotionType { JOINT_SPACE, JOINT, LINEAR, CIRCULAR, SPLINE, SPLINE_POINT }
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
    /// <summary>The wrist configuration of a robot pose.</summary>
    public enum WristConfig
    {
        NonFlip,
        Shoulder, // KUKA CamRob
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
        Trimming = Task, // KUKA CamRob: its trimming operations are the task operations it counts
        // KUKA wire arc additive manufacturing: its main processor puts arcs on Machine operations, its post declares weld data for WireArcAdditiveManufacturing ones.
        Machine = Task,
        WireArcAdditiveManufacturing = Task,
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
        TouchSensingTouchOnly, // KUKA inline welding
        // KUKA inline welding: its post declares weld data for the operations its main processor puts arcs on.
        ArcWelding = Welding,
        SpiralSeamWelding = WeldingWithTouchSensing,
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
