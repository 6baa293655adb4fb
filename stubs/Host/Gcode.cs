// Stand-in for the host members the G-code part (KUKA CNC, Siemens Sinumerik) calls: the tool axis of a frame,
// arcs through three points and Euler angles.
using Raltevio.Math.Algebra;

namespace Raltevio.Math.Algebra
{
    public partial class Matrix4X4
    {
        /// <summary>The approach (tool axis) column: the frame's Z axis.</summary>
        public Vector3 GetAColumn() => Orientation.GetColumn(2);
    }

    /// <summary>Here rather than in a namespace Raltevio.Math.Interpolator, which the class Raltevio.Math.Interpolator rules out.</summary>
    public static partial class MatrixInterpolator
    {
        /// <summary>The circle through three points, as <see cref="Math.Interpolator.ArcParametersFromThreePoints"/> gives it.</summary>
        public static bool ArcThroughThreePointsInfo(Vector3 start, Vector3 middle, Vector3 end, out Vector3 center, out double radius, out Vector3 axis,
            out double angle, out int direction, out double fraction) =>
            Math.Interpolator.ArcParametersFromThreePoints(start, middle, end, out center, out radius, out axis, out angle, out direction, out fraction);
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
