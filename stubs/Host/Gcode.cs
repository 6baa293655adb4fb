// Stand-in for the host members the G-code part (KUKA CNC, Siemens Sinumerik) calls: user frames in a
// reference frame, arcs through three points and Euler angles.
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Math.Algebra;

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    public static partial class UserFrameManager
    {
        /// <summary>The user frame in the reference node's frame (its "Frame" component), or in the world when there is none.</summary>
        public static Matrix4X4 GetInitialValuesInReferenceFrame(UserFrame userFrame, CbtNode scene, CbtNode operationRoot, CbtNode referenceFrameNode)
        {
            var reference = referenceFrameNode?.Get<Matrix4X4>("Frame");
            return reference == null ? userFrame.Frame.Clone() : reference.GetInverse() * userFrame.Frame;
        }
    }
}

namespace Raltevio.Math.Algebra
{
    public partial class Matrix4X4
    {
        /// <summary>The approach (tool axis) column: the frame's Z axis.</summary>
        public Vector3 GetAColumn() => Orientation.GetColumn(2);
    }

    public static partial class Interpolator
    {
        /// <summary>
        /// The circle through three points: its center, radius, the unit normal turning from p1 through p2 to p3,
        /// the unit vector from the center to p1, the angle swept from p1 to p3 (degrees) and the arc length.
        /// </summary>
        public static void ArcParametersFromThreePoints(Vector3 p1, Vector3 p2, Vector3 p3, out Vector3 center, out double radius, out Vector3 normal,
            out Vector3 startDirection, out double sweepAngle, out double length)
        {
            Vector3 a = p1 - p3, b = p2 - p3, axb = Matrix3X3.Cross(a, b);
            var d = 2 * Vector3.Dot(axb, axb);
            center = p3 + Scale(Matrix3X3.Cross(Scale(b, Vector3.Dot(a, a)) - Scale(a, Vector3.Dot(b, b)), axb), 1 / d);
            radius = (p1 - center).Length;
            normal = Unit(Matrix3X3.Cross(p2 - p1, p3 - p2));
            startDirection = Unit(p1 - center);
            var end = Unit(p3 - center);
            // Measured about the normal, so the sweep runs from 0 to 360 in the turning direction.
            var angle = System.Math.Atan2(Vector3.Dot(Matrix3X3.Cross(startDirection, end), normal), Vector3.Dot(startDirection, end)) * 180 / System.Math.PI;
            sweepAngle = angle < 0 ? angle + 360 : angle;
            length = radius * sweepAngle * System.Math.PI / 180;
        }

        static Vector3 Scale(Vector3 v, double s) => new Vector3(v.X * s, v.Y * s, v.Z * s);
        static Vector3 Unit(Vector3 v) => Scale(v, 1 / v.Length);
    }

    public static partial class GroupTheory
    {
        /// <summary>Angle between two vectors, in degrees.</summary>
        public static double AngleBetween(Vector3 a, Vector3 b) => Vector3.AngleBetween(a, b);
    }
}

namespace Raltevio.Math
{
    public static partial class ConvertRotationRepresentation
    {
        /// <summary>Intrinsic Z, Y', X'' angles in degrees (m = Rz * Ry * Rx), returned as the angles about X, Y and Z; about Z is zero in a singularity.</summary>
        public static Vector3 RotationMatrixToEuler(Matrix3X3 m, EulerConvention convention, FrameConvention frame, SecondAngleConvention secondAngle,
            SingularityOption singularity, double tolerance) =>
            new Rise.BaseClasses.Robot.RobotFormatter().MatrixToEuler(new Matrix4X4 { Orientation = m });
    }
}

namespace Raltevio.Math.Interpolator
{
    public static partial class MatrixInterpolator
    {
        /// <summary>The circle through three points, as <see cref="Algebra.Interpolator.ArcParametersFromThreePoints"/> gives it.</summary>
        public static void ArcThroughThreePointsInfo(Vector3 p1, Vector3 p2, Vector3 p3, out Vector3 center, out double radius, out Vector3 normal,
            out Vector3 startDirection, out double sweepAngle, out double length) =>
            Algebra.Interpolator.ArcParametersFromThreePoints(p1, p2, p3, out center, out radius, out normal, out startDirection, out sweepAngle, out length);
    }
}
