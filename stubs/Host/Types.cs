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
        // Motoman: the welding post finds the markers added at During in the list before the point.
        // KUKA CNC: the spindle event added at During is read from the list before the point.
        During = BEFORE_POINT,
        InterruptPointInProximityReached = AFTER_POINT,
        BeforeProgram = BEFORE_POINT, // KUKA
        BeforePoint = BEFORE_POINT, // KUKA
        AfterPoint = AFTER_POINT, // KUKA
        // Slim (Nachi, OTC Daihen): the post reads BeforePointEvent / InlineEvents / AfterPointEvent;
        // the tool change events are added at PreMotion (before the move), the welding events at AfterMotion.
        BeforePointEvent = BEFORE_POINT,
        InlineEvents = INLINE,
        AfterPointEvent = AFTER_POINT,
        PreMotion = BEFORE_POINT,
        AfterMotion = AFTER_POINT,
        // Slim: the areas of the process tree an event may be placed in (flags of ValidEventIndexes).
        Program = 8,
        Applicative = 16,
        // Cloos welding: events at Event0 go before the point, at Event3 after it; Default | Extra, their valid indexes, name the same two places.
        Event0 = BEFORE_POINT,
        Event3 = AFTER_POINT,
        Default = BEFORE_POINT,
        Extra = AFTER_POINT,
        // Fanuc: where its processors add events and where its post asks for them.
        Index0 = BEFORE_POINT,
        Index2 = AFTER_POINT,
        Before = BEFORE_POINT,
        After = AFTER_POINT,
        Pre = BEFORE_POINT,
        Pre2 = BEFORE_POINT,
        Post = AFTER_POINT,
        PostLastPoint = AFTER_POINT,
        BeforeMoveLine = BEFORE_POINT,
        InMoveLine = INLINE,
        AfterMoveLine = AFTER_POINT,
        // Staubli: the posts read BeforePoint / AfterPoint (Lasman: BeforePointOutput / AfterPointOutput), the Lasman main adds at Before / After; Header | Begin, its split's valid indexes, name the same two places.
        BeforePointOutput = BEFORE_POINT,
        AfterPointOutput = AFTER_POINT,
        Header = BEFORE_POINT,
        Begin = AFTER_POINT,
        // Motoman: its post reads Inline; its processors add at Enter ("on arriving at the point"); Exit, Second (Abb's, before the point) and Fifth are valid indexes of its events.
        Inline = INLINE,
        Enter = AFTER_POINT,
        Exit = AFTER_POINT,
        Fifth = AFTER_POINT,
        // Hanwha's post asks for these; Igm welding adds its arc events at the plunge and retract points, before their moves.
        BeforeMove = BEFORE_POINT,
        AfterMove = AFTER_POINT,
        Plunge = BEFORE_POINT,
        Retract = BEFORE_POINT,
        // KUKA inline forms: the main processors add their events before the point (Start, PrimaryEventIndex); the posts write them around each fold.
        AfterPreviousMovement = BEFORE_POINT,
        BeforeNextMovement = AFTER_POINT,
        Start = BEFORE_POINT,
        PrimaryEventIndex = BEFORE_POINT,
        AuxiliaryEventIndex = AFTER_POINT,
        All = BEFORE_POINT | INLINE | AFTER_POINT,
        // Kawasaki welding: its main adds WeldStart / WeldEnd at First, its post reads them after the point.
        First = AFTER_POINT,
        // Universal Robots: the post reads BeforeAnyPath (before), BeforeTargetPoint (inline: where its main adds Blend and its OutputInlineEvent takes it) and AfterTargetPoint.
        BeforeAnyPath = BEFORE_POINT,
        BeforeTargetPoint = INLINE,
        AfterTargetPoint = AFTER_POINT,
        // Abb: weld events are added at AtPoint and declared valid at End; the welding post reads AtPoint as the inline list.
        AtPoint = INLINE,
        End = INLINE,
        // Abb: force control adds its events at Second, declares OperationInOperationOutput and reads them at BeforePoint.
        Second = BEFORE_POINT,
        OperationInOperationOutput = BEFORE_POINT,
        // Abb: Command and Comment are valid at First and Third (First is Kawasaki's, after the point).
        Third = AFTER_POINT,
    }

    public enum EventCalculationType
    {
        PointsBased,
        Condition,
        TypeIrrelevant,
        Operation,
        Code, // Staubli Lasman
        OffLine, // Motoman
        Discrete, // Motoman
        SimulationOnly, // Igm welding
        BeforeOrAfter, // KUKA wire arc additive manufacturing
        WhenSelected, // Kawasaki welding
        None, // Motoman, Abb
        InputEvent, // Universal Robots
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
        PointToPoint = JOINT, // KUKA CNC
        Joint = JOINT, // Fanuc
        Linear = LINEAR, // Fanuc, KUKA CNC
        Circular = CIRCULAR, // KUKA CamRob, Fanuc, KUKA CNC
        Line = LINEAR, // Staubli
        Arc = CIRCULAR, // Staubli, Siemens Sinumerik
        JointMove = JOINT, // Slim
        LinearMove = LINEAR, // Slim
        CircularMove = CIRCULAR, // Slim
        JointSpace = 6, // Denso
        CircularVia = CIRCULAR, // Igm
        Pause = 5, // Abb
        Rapid = RapidJoint, // Techman
    }

    public enum MoveSpace
    {
        CARTESIAN,
        Joint,
        JointSpace = Joint, // KUKA inline forms, Motoman
    }

    public enum DeviceMotionType
    {
        JOINT_SPACE,
        JOINT,
        LINEAR,
        CIRCULAR,
        SPLINE,
        SPLINE_POINT,
        JointSpace = JOINT_SPACE, // Fanuc
        Joint = JOINT, // Fanuc
        Linear = LINEAR, // Fanuc
        Circular = CIRCULAR, // Fanuc
        OnTheFlyCylindricalJointSpace = 6, // Fanuc
        OnTheFlyCylindricalCartesian = 7, // Fanuc
        Rapid = 8, // Panasonic
        Fly = 9, // Panasonic
    }

    public enum PathFlag
    {
        None,
        Contact,
        Standard = None, // Fanuc
        ContinuousArcFlag = 2, // Fanuc
        ContinuousArcWithZeroTransitionsFlag = 3, // Fanuc
        ContinuousLinearFlag = 4, // Fanuc
        // Kawasaki welding: the weld state its post keeps from point to point.
        WeldStart = 5,
        WeldContinued = 6,
        WeldComplete = 7,
        Sense = 8, // Abb
        Pause = 9, // Abb
        Touch = 10, // Motoman: the touches of a touch sensing operation
    }
    public enum PathType { Event }
}

namespace Raltevio.Device.Component.Types
{
    public enum AxisType
    {
        ROTARY,
        RAIL,
        Revolute = ROTARY, // Fanuc
        Rotary = ROTARY, // Motoman
        Rail = RAIL, // Motoman
        Linear = RAIL, // Motoman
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

namespace Raltevio.Math
{
    // KUKA CNC: the user frame angles; Hanwha, Hiwin, Igm, Crp: the point angles (intrinsic Z, Y', X'').
    public enum EulerConvention
    {
        ZyxIntrinsic,
        ZYX = ZyxIntrinsic,
        Yaw = ZyxIntrinsic, // Motoman: yaw first
    }

    public enum FrameConvention
    {
        Rhs,
        IntrinsicLocal = Rhs,
        Body = IntrinsicLocal, // Motoman: about the body's axes
    }

    public enum SecondAngleConvention
    {
        Acute,
        WhateverItTakes = Acute,
    }

    public enum SingularityOption
    {
        Zero,
        NoneSpecial = Zero,
    }
}

namespace Raltevio.Kinematics
{
    /// <summary>The wrist configuration of a robot pose.</summary>
    public enum WristConfig
    {
        NonFlip,
        Positive = NonFlip, // Igm
        Shoulder, // KUKA CamRob
        Flip, // Fanuc
        DOWN, // Motoman
    }

    public enum ElbowConfig
    {
        UpperElbow, // Fanuc
        LowerElbow, // Fanuc
        BELOW = LowerElbow, // Motoman
        Up = UpperElbow, // Slim, Igm
        Down = LowerElbow, // Slim
        Above = UpperElbow, // Slim, Toshiba
        Below = LowerElbow, // Toshiba
    }

    public enum BaseConfig
    {
        Back, // Fanuc
        Front, // Fanuc
        Lefty, // Staubli
        Righty, // Staubli
        RIGHTY = Righty, // Motoman
        Right = Righty, // Slim
        Left = Lefty, // Slim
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
        Contouring = 4, // Fanuc wire arc additive manufacturing
        RobotMove = 5, // Staubli: a move home
        RoboticArmTool = 6, // Staubli Lasman
        PrimingOnJobType = 7, // Staubli Lasman
        PrimingOffJobType = 8, // Staubli Lasman
        AdditiveManufacturing = Contouring, // Motoman wire arc additive manufacturing
        TcpPreparation = 9, // Igm
        // KUKA wire arc additive manufacturing: its main processor puts arcs on Machine operations, its post declares weld data for WireArcAdditiveManufacturing ones.
        Machine = Task,
        WireArcAdditiveManufacturing = Task,
    }
}

namespace Raltevio.Rise.BaseClasses.Application.Types
{
    /// <summary>Weld: every flagged point starts a touch; RemoteWeld: the points say which are touches.</summary>
    public enum ApplicationType
    {
        None,
        Tool,
        Weld,
        RemoteWeld,
        Welding,
        WeldingWithTouchSensing,
        TouchSensingTouchOnly, // KUKA inline welding
        // KUKA inline welding: its post declares weld data for the operations its main processor puts arcs on;
        // Igm welding with touch sensing registers its auxiliary menu for it.
        ArcWelding = Welding,
        SpiralSeamWelding = WeldingWithTouchSensing,
        // Fanuc welding: a touch sensing operation, a weld, and a weld with its own touches.
        LocalProcess = Welding,
        TouchSensing = Weld,
        SearchProcess = RemoteWeld,
        WeldingWithEmbeddedTouchSensing = RemoteWeld,
        // Slim: the welding main processors' weld operations.
        WeldOperation = Weld,
        WeldingSpot = 7, // Kawasaki welding: arc spot welds
        VisionTouchSensing = TouchSensing, // Abb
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
