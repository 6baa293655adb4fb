// Stand-in for the host members the Hanwha, Hiwin, Igm and Crp parts call: user frames, TCP frames,
// robot configuration flags and the rotation conversion, each read from the scene or computed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Kinematics;
using Raltevio.Math.Algebra;
using Raltevio.Rise.BaseClasses.Settings;

namespace Raltevio.Rise.BaseClasses.Settings
{
    /// <summary>An operation's user frame, by its number.</summary>
    public partial class UserFrame
    {
        public int Number { get; set; }
    }
}

namespace Raltevio.Rise.BaseClasses.Operation
{
    public partial class OperationData
    {
        public int UserFrame { get; set; }
    }
}

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    public static partial class OperationManager
    {
        public static UserFrame GetUserFrame(CbtNode op) => new UserFrame { Number = Data(op).UserFrame };

        /// <summary>The frame of the operation's TCP as the cell gives it, else the flange itself.</summary>
        public static Matrix4X4 GetTcpFrameValue(CbtNode op) =>
            Host.Scene.Current.Cell.Get<Dictionary<int, Matrix4X4>>("Tcps")
                .TryGetValue(GetTcpId(op), out var frame) ? frame.Clone() : new Matrix4X4();
    }

    public static partial class UserFrameManager
    {
        static Host.Scene.FrameData Frame(UserFrame userFrame, CbtNode root) =>
            CellManager.GetCellSettingsNode(root).Get<Dictionary<int, Host.Scene.FrameData>>("UserFrames")
                .TryGetValue(userFrame.Number, out var data) ? data : new Host.Scene.FrameData();

        /// <summary>The user frame as the cell gives it, in the robot base; frame 0 or an unknown number is the base itself.</summary>
        public static Matrix4X4 GetInitialValuesInReferenceFrame(UserFrame userFrame, CbtNode scene, CbtNode operationRoot, CbtNode reference) =>
            Frame(userFrame, operationRoot).Frame.Clone();

        public static bool IsDynamicUserFrame(UserFrame userFrame, CbtNode operationRoot) => Frame(userFrame, operationRoot).Dynamic;
    }
}

namespace Raltevio.Host
{
    public partial class Scene
    {
        public partial class FrameData
        {
            public Matrix4X4 Frame { get; set; } = new Matrix4X4();
            public bool Dynamic { get; set; }
        }

        static Matrix4X4 Frame(XElement e)
        {
            var rotation = Numbers(Attr(e, "rot", "0,0,0"));
            return new Matrix4X4 { Position = Vector(Attr(e, "pos", "0,0,0")), Orientation = Matrix3X3.FromEuler(rotation[0], rotation[1], rotation[2]) };
        }

        /// <summary>The cell's user frames (UserFrame number, pos, rot, dynamic) and TCPs (Tcp id, pos, rot).</summary>
        void ReadFrames(XElement cellXml, CbtNode cell)
        {
            cell.Components["UserFrames"] = cellXml.Elements("UserFrame").ToDictionary(f => int.Parse(Attr(f, "number")),
                f => new FrameData { Frame = Frame(f), Dynamic = Attr(f, "dynamic") == "true" });
            cell.Components["Tcps"] = cellXml.Elements("Tcp").ToDictionary(t => int.Parse(Attr(t, "id")), Frame);
        }
    }
}

namespace Raltevio.Math.Algebra
{
    /// <summary>The rotation entries of a frame, by row and column.</summary>
    public partial class Matrix4X4
    {
        public double E11 => orientation.E11; public double E12 => orientation.E12; public double E13 => orientation.E13;
        public double E21 => orientation.E21; public double E22 => orientation.E22; public double E23 => orientation.E23;
        public double E31 => orientation.E31; public double E32 => orientation.E32; public double E33 => orientation.E33;
    }
}

namespace Raltevio.Kinematics
{
    public enum BaseConfig { Front, Back }
    public enum ElbowConfig { Up, Down }
    public enum WristConfig { Positive, Negative }
}

namespace Raltevio.Device
{
    /// <summary>The configuration words the scene gives ("Back", "Down", "Negative"); a word not given is Front, Up, Positive.</summary>
    public partial class RobotConfiguration
    {
        bool Has(string word) => (Value ?? "").Split(' ').Contains(word, StringComparer.OrdinalIgnoreCase);
        public BaseConfig BaseConfiguration => Has("Back") ? BaseConfig.Back : BaseConfig.Front;
        public ElbowConfig ElbowConfiguration => Has("Down") ? ElbowConfig.Down : ElbowConfig.Up;
        public WristConfig WristConfiguration => Has("Negative") ? WristConfig.Negative : WristConfig.Positive;
    }
}

namespace Raltevio.Math
{
    public enum EulerConvention { ZYX }
    public enum FrameConvention { IntrinsicLocal }
    public enum SecondAngleConvention { WhateverItTakes }
    public enum SingularityOption { NoneSpecial }

    public static partial class ConvertRotationRepresentation
    {
        /// <summary>Intrinsic Z, Y', X'' angles in degrees; each component is named by its axis (X holds the angle about X).</summary>
        public static Vector3 RotationMatrixToEuler(Matrix3X3 m, EulerConvention convention, FrameConvention frame, SecondAngleConvention second, SingularityOption singularity, double singularAngle)
        {
            // Intrinsic Z, Y', X'' is Rz * Ry * Rx, the same matrix as fixed X, Y, Z angles.
            return new Rise.BaseClasses.Robot.RobotFormatter().MatrixToEuler(new Matrix4X4 { Orientation = m });
        }
    }
}
