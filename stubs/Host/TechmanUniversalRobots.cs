// Stand-in for the host members the Techman Robot and Universal Robots parts call: the TCP orientation
// of a point, the transposed product, the axis-angle form of a rotation and the event's visibility.
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;

namespace Raltevio.Math.Algebra
{
    public struct Vector4
    {
        public Vector4(double x, double y, double z, double w) { X = x; Y = y; Z = z; W = w; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double W { get; set; }
    }

    public partial class Matrix3X3
    {
        /// <summary>The transpose of m times v (for a rotation: v in m's axes).</summary>
        public static Vector3 TransposeAndMultiply(Matrix3X3 m, Vector3 v) => m.Transpose() * v;
    }
}

namespace Raltevio.Math
{
    public static partial class ConvertRotationRepresentation
    {
        /// <summary>The rotation as an angle and a unit axis: X the angle in degrees, Y, Z, W the axis ((0, 0, 1) for no rotation).</summary>
        public static Vector4 RotationMatrixtoLinearInvariants(Matrix3X3 m)
        {
            var angle = System.Math.Acos(System.Math.Max(-1, System.Math.Min(1, (m.E11 + m.E22 + m.E33 - 1) / 2)));
            Vector3 axis;
            if (angle < 1e-9) axis = new Vector3(0, 0, 1);
            else if (System.Math.PI - angle > 1e-6) axis = new Vector3(m.E32 - m.E23, m.E13 - m.E31, m.E21 - m.E12);
            else
            {
                // Half a turn: m + I = 2 axis axisT, so its longest column is along the axis.
                var best = new Vector3();
                for (var i = 0; i < 3; i++)
                {
                    var c = m.GetColumn(i);
                    c[i] += 1;
                    if (c.Length > best.Length) best = c;
                }
                axis = best;
            }
            var length = axis.Length;
            return new Vector4(angle * 180 / System.Math.PI, axis.X / length, axis.Y / length, axis.Z / length);
        }
    }
}

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    public static partial class PointManager
    {
        public static Matrix3X3 TcpOrientation(PathNode point) => point.TcpOrientation();
    }
}

namespace Raltevio.Rise.Event
{
    public partial class Event
    {
        public bool IsVisible { get; set; } = true;
    }
}
