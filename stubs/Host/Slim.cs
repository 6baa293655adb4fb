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
            var pitch = System.Math.Asin(System.Math.Max(-1, System.Math.Min(1, -m.E31)));
            double yaw, roll;
            if (System.Math.Abs(m.E31) < 1 - 1e-12) { yaw = System.Math.Atan2(m.E21, m.E11); roll = System.Math.Atan2(m.E32, m.E33); }
            else { yaw = 0; roll = System.Math.Atan2(-m.E23, m.E22); }
            const double deg = 180 / System.Math.PI;
            return new Vector3(yaw * deg, pitch * deg, roll * deg);
        }
    }
}
