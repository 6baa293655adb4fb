// Stand-in for the host's math library: vectors, rotation matrices and frames, computed for real.
using System;

namespace Raltevio.Math.Algebra
{
    public struct Vector3
    {
        public Vector3(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public double this[int i]
        {
            get => i == 0 ? X : i == 1 ? Y : i == 2 ? Z : throw new IndexOutOfRangeException();
            set { if (i == 0) X = value; else if (i == 1) Y = value; else if (i == 2) Z = value; else throw new IndexOutOfRangeException(); }
        }

        public double Length => System.Math.Sqrt(X * X + Y * Y + Z * Z);

        public static double Dot(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        /// <summary>Angle between two vectors, in degrees.</summary>
        public static double AngleBetween(Vector3 a, Vector3 b)
        {
            var cos = Dot(a, b) / (a.Length * b.Length);
            return System.Math.Acos(System.Math.Max(-1, System.Math.Min(1, cos))) * 180 / System.Math.PI;
        }

        public static Vector3 operator -(Vector3 a) => new Vector3(-a.X, -a.Y, -a.Z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static bool operator ==(Vector3 a, Vector3 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object obj) => obj is Vector3 v && v == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => $"{X},{Y},{Z}";
    }

    /// <summary>A 3x3 matrix, a reference type: Identity returns a new instance each time.</summary>
    public partial class Matrix3X3
    {
        public double E11 { get; set; } public double E12 { get; set; } public double E13 { get; set; }
        public double E21 { get; set; } public double E22 { get; set; } public double E23 { get; set; }
        public double E31 { get; set; } public double E32 { get; set; } public double E33 { get; set; }

        public static Matrix3X3 Identity => new Matrix3X3 { E11 = 1, E22 = 1, E33 = 1 };

        public double this[int row, int column]
        {
            get => GetRow(row)[column];
            set
            {
                switch (row * 3 + column)
                {
                    case 0: E11 = value; break; case 1: E12 = value; break; case 2: E13 = value; break;
                    case 3: E21 = value; break; case 4: E22 = value; break; case 5: E23 = value; break;
                    case 6: E31 = value; break; case 7: E32 = value; break; case 8: E33 = value; break;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        public Vector3 GetRow(int i) => i == 0 ? new Vector3(E11, E12, E13) : i == 1 ? new Vector3(E21, E22, E23) : i == 2 ? new Vector3(E31, E32, E33) : throw new IndexOutOfRangeException();

        public Vector3 GetColumn(int i) => i == 0 ? new Vector3(E11, E21, E31) : i == 1 ? new Vector3(E12, E22, E32) : i == 2 ? new Vector3(E13, E23, E33) : throw new IndexOutOfRangeException();

        public Matrix3X3 Clone() => (Matrix3X3)MemberwiseClone();

        public Matrix3X3 Transpose()
        {
            var t = new Matrix3X3();
            for (int r = 0; r < 3; r++) for (int c = 0; c < 3; c++) t[r, c] = this[c, r];
            return t;
        }

        /// <summary>Makes the matrix orthonormal in place (Gram-Schmidt on its columns) and returns it.</summary>
        public static Matrix3X3 Orthonormalize(Matrix3X3 m)
        {
            var x = Normalize(m.GetColumn(0));
            var y = m.GetColumn(1);
            y = Normalize(y - Scale(x, Vector3.Dot(x, y)));
            var z = Cross(x, y);
            for (int r = 0; r < 3; r++) { m[r, 0] = x[r]; m[r, 1] = y[r]; m[r, 2] = z[r]; }
            return m;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        internal static Vector3 Scale(Vector3 v, double s) => new Vector3(v.X * s, v.Y * s, v.Z * s);
        static Vector3 Normalize(Vector3 v) => Scale(v, 1 / v.Length);

        public static Matrix3X3 operator *(Matrix3X3 a, Matrix3X3 b)
        {
            var m = new Matrix3X3();
            for (int r = 0; r < 3; r++) for (int c = 0; c < 3; c++) m[r, c] = Vector3.Dot(a.GetRow(r), b.GetColumn(c));
            return m;
        }

        public static Vector3 operator *(Matrix3X3 a, Vector3 v) => new Vector3(Vector3.Dot(a.GetRow(0), v), Vector3.Dot(a.GetRow(1), v), Vector3.Dot(a.GetRow(2), v));

        /// <summary>Rotation from fixed-axis angles in degrees: Rz(rz) * Ry(ry) * Rx(rx).</summary>
        public static Matrix3X3 FromEuler(double rx, double ry, double rz)
        {
            double a = rx * System.Math.PI / 180, b = ry * System.Math.PI / 180, c = rz * System.Math.PI / 180;
            var mx = new Matrix3X3 { E11 = 1, E22 = System.Math.Cos(a), E23 = -System.Math.Sin(a), E32 = System.Math.Sin(a), E33 = System.Math.Cos(a) };
            var my = new Matrix3X3 { E22 = 1, E11 = System.Math.Cos(b), E13 = System.Math.Sin(b), E31 = -System.Math.Sin(b), E33 = System.Math.Cos(b) };
            var mz = new Matrix3X3 { E33 = 1, E11 = System.Math.Cos(c), E12 = -System.Math.Sin(c), E21 = System.Math.Sin(c), E22 = System.Math.Cos(c) };
            return mz * my * mx;
        }
    }

    /// <summary>A frame: orientation and position. Its parts are copied in and out, so a returned frame can be changed freely.</summary>
    public partial class Matrix4X4
    {
        private Matrix3X3 orientation = Matrix3X3.Identity;

        public Vector3 Position { get; set; }

        public Matrix3X3 Orientation
        {
            get => orientation.Clone();
            set => orientation = value.Clone();
        }

        public Matrix4X4 Clone() => new Matrix4X4 { Position = Position, Orientation = orientation };

        public Matrix4X4 GetInverse()
        {
            var rt = orientation.Transpose();
            return new Matrix4X4 { Orientation = rt, Position = -(rt * Position) };
        }

        public static Matrix4X4 operator *(Matrix4X4 a, Matrix4X4 b) =>
            new Matrix4X4 { Orientation = a.orientation * b.orientation, Position = a.orientation * b.Position + a.Position };
    }
}
