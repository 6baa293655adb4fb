// Stand-in for the host members the Slim part (Nachi, OTC Daihen) calls: renaming a program, the joint space
// move under the name the Slim post gives it, and Euler angles from a rotation.
using Raltevio.Device.Path.Types;
using Raltevio.Math.Algebra;

namespace Raltevio.ComponentBasedTree
{
    public partial class CbtNode
    {
        /// <summary>Replaces the named component's value (a program's "ProgramName" renames it).</summary>
        public void UpdateComponent(string name, object value, bool notify) => Components[name] = value;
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
            // The formatter's decomposition (about X, Y, Z), given yaw first.
            var angles = new Rise.BaseClasses.Robot.RobotFormatter().MatrixToEuler(new Matrix4X4 { Orientation = m });
            return new Vector3(angles.Z, angles.Y, angles.X);
        }
    }
}
