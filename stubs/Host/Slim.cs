// Stand-in for the host members the Slim part (Nachi, OTC Daihen) calls: user frames, joint group numbers,
// the elbow word of a robot configuration, renaming a program, Euler angles and the menu's integer parameter.
using System;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Device;
using Raltevio.Device.Path.Types;
using Raltevio.Kinematics;
using Raltevio.Math.Algebra;

namespace Raltevio.Device
{
    /// <summary>A user frame of the scene, by its number.</summary>
    public partial class UserFrame
    {
        public int Number { get; set; }
    }

    public partial class RobotConfiguration
    {
        /// <summary>The scene's configuration words (for example "Right Down Flip"); one not named is 0.</summary>
        T Word<T>() where T : struct =>
            (Value ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => Enum.TryParse(w, false, out T v) && Enum.IsDefined(typeof(T), v) ? (T?)v : null).FirstOrDefault(v => v != null) ?? default;

        public ElbowConfig ElbowConfiguration => Word<ElbowConfig>();
    }
}

namespace Raltevio.Device.Component
{
    public partial class Joint
    {
        /// <summary>The joint's group, as text.</summary>
        public string GroupNumber => Group.ToString();
    }
}

namespace Raltevio.ComponentBasedTree
{
    public partial class CbtNode
    {
        /// <summary>Replaces the named component's value (a program's "ProgramName" renames it).</summary>
        public void UpdateComponent(string name, object value, bool notify) => Components[name] = value;
    }
}

namespace Raltevio.Rise.BaseClasses.Operation
{
    public partial class OperationData
    {
        public UserFrame UserFrame { get; set; } = new UserFrame();
    }
}

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    using Raltevio.Rise.BaseClasses.Operation;

    public static partial class OperationManager
    {
        public static UserFrame GetUserFrame(CbtNode op) => op.Get<OperationData>("Operation").UserFrame;
    }
}

namespace Raltevio.Rise.ApplicationLayer.Framework
{
    /// <summary>The move spaces under the names the Slim post compares them with.</summary>
    public static partial class MoveSpaceType
    {
        public const MoveSpace JointSpaceMove = MoveSpace.Joint;
    }
}

namespace Raltevio.Math
{
    public static partial class ConvertRotationRepresentation
    {
        /// <summary>Yaw first, about the body's axes: m = Rz(yaw) * Ry(pitch) * Rx(roll); gives (yaw, pitch, roll) in degrees.</summary>
        public static Vector3 RotationMatrixToEuler(Matrix3X3 m)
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

namespace Raltevio.Rise.ApplicationLayer.ExternalMenu.Model
{
    public partial class IntegerParameter
    {
        public int UserValue { get; set; }
    }
}
