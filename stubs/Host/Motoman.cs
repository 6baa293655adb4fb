// Stand-in for the host members the Motoman part calls: user frames, TCP frames, frames in the scene,
// touch references, joint group numbers, robot configuration words and Euler angles.
using System;
using System.Collections.Generic;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Device;
using Raltevio.Device.Path.Types;
using Raltevio.Kinematics;
using Raltevio.Math;
using Raltevio.Math.Algebra;

namespace Raltevio.Device
{
    /// <summary>A user frame of the scene: its number and its frame in the world.</summary>
    public partial class UserFrame
    {
        public int Number { get; set; }
        public Matrix4X4 Frame { get; set; } = new Matrix4X4();
    }

    public partial class RobotConfiguration
    {
        /// <summary>The scene's configuration words (for example "RIGHTY BELOW DOWN"); one not named is 0.</summary>
        T Word<T>() where T : struct =>
            (Value ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => Enum.TryParse(w, false, out T v) && Enum.IsDefined(typeof(T), v) ? (T?)v : null).FirstOrDefault(v => v != null) ?? default;

        public BaseConfig BaseConfiguration => Word<BaseConfig>();
        public ElbowConfig ElbowConfiguration => Word<ElbowConfig>();
        public WristConfig WristConfiguration => Word<WristConfig>();
    }
}

namespace Raltevio.Device.Component
{
    public partial class Joint
    {
        /// <summary>The joint's group as the scene writes it.</summary>
        public string GroupNumber { get; set; }
    }
}

namespace Raltevio.ComponentBasedTree
{
    public partial class CbtNode
    {
        /// <summary>The nodes below this one, at any depth, that hold the component.</summary>
        public IEnumerable<CbtNode> GetChildren(string component) =>
            Children.SelectMany(c => (c.HasComponent(component) ? new[] { c } : new CbtNode[0]).Concat(c.GetChildren(component))).ToList();
    }
}

namespace Raltevio.FrameHierarchy
{
    public static partial class FrameManager
    {
        /// <summary>The world frame, in the world.</summary>
        public static Matrix4X4 GetWorldMatrix(CbtNode scene) => new Matrix4X4();

        /// <summary>The node's frame in the world, as the scene places it.</summary>
        public static Matrix4X4 GetTransformationMatrix(CbtNode scene, CbtNode node) => (node.Get<Matrix4X4>("Frame") ?? new Matrix4X4()).Clone();
    }
}

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    using Raltevio.Rise.BaseClasses.Operation;

    public static partial class OperationManager
    {
        public static UserFrame GetUserFrame(CbtNode op) => op.Get<OperationData>("Operation").UserFrame;

        public static Matrix4X4 GetTcpFrameValue(CbtNode op) => op.Get<OperationData>("Operation").TcpFrame.Clone();

        /// <summary>The touch sensing operation the scene names for this operation, else null.</summary>
        public static CbtNode GetTouchSensingOperation(CbtNode op, CbtNode root) => op.Get<OperationData>("Operation").TouchSensingOperation;
    }

    public static partial class SetupManager
    {
        public static IEnumerable<CbtNode> GetOperationNodes(CbtNode setup) =>
            setup.Children.SelectMany(ProgramManager.GetOperationNodes).ToList();
    }

    public static partial class PointManager
    {
        public static PathFlag PathFlag(PathEngine.PathNode point) => point.Flag;
    }

    public static partial class UserFrameManager
    {
        public static Matrix4X4 GetInitialValuesInReferenceFrame(UserFrame userFrame, CbtNode scene, CbtNode operationRoot) => userFrame.Frame.Clone();
    }
}

namespace Raltevio.Rise.BaseClasses.Operation
{
    public partial class OperationData
    {
        public UserFrame UserFrame { get; set; }
        public Matrix4X4 TcpFrame { get; set; } = new Matrix4X4();
        public CbtNode TouchSensingOperation { get; set; }
    }
}

namespace Raltevio.Math
{
    public static partial class ConvertRotationRepresentation
    {
        public static Vector3 RotationMatrixToEuler(Matrix3X3 m) => RotationMatrixToEuler(m, EulerConvention.Yaw, FrameConvention.Body);

        /// <summary>Yaw first, about the body's axes: m = Rz(yaw) * Ry(pitch) * Rx(roll); gives (yaw, pitch, roll) in degrees.</summary>
        public static Vector3 RotationMatrixToEuler(Matrix3X3 m, EulerConvention convention, FrameConvention frame)
        {
            var pitch = System.Math.Asin(System.Math.Max(-1, System.Math.Min(1, -m.E31)));
            double yaw, roll;
            if (System.Math.Abs(m.E31) < 1 - 1e-12) { yaw = System.Math.Atan2(m.E21, m.E11); roll = System.Math.Atan2(m.E32, m.E33); }
            else { yaw = 0; roll = System.Math.Atan2(-m.E23, m.E22); }
            const double deg = 180 / System.Math.PI;
            return new Vector3(yaw * deg, pitch * deg, roll * deg);
        }
    }
}

namespace Raltevio.Wpf.Controls
{
    public static partial class MessageWindow
    {
        public static MessageWindowResult Show(string message, string caption) => Show(message, caption, false);
    }
}

namespace Raltevio.Rise.ApplicationLayer.ExternalMenu.Model
{
    public partial class IntegerParameter
    {
        public int UserValue { get; set; }
    }

    public partial class DoubleParameter
    {
        public double UserValue { get; set; }
    }

    public partial class BooleanParameter
    {
        public bool UserValue { get; set; }
    }
}

namespace Raltevio.Math.Algebra
{
    public partial class Matrix4X4
    {
        /// <summary>Frames are equal when every element is exactly equal.</summary>
        public static bool operator ==(Matrix4X4 a, Matrix4X4 b) =>
            ReferenceEquals(a, b) || (!(a is null) && !(b is null) && a.Position == b.Position && Enumerable.Range(0, 9).All(i => a.orientation[i / 3, i % 3] == b.orientation[i / 3, i % 3]));

        public static bool operator !=(Matrix4X4 a, Matrix4X4 b) => !(a == b);

        public override bool Equals(object obj) => obj is Matrix4X4 m && this == m;

        public override int GetHashCode() => Position.GetHashCode();
    }
}
