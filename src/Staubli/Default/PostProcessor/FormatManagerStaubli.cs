using System.Globalization;
using Raltevio.Kinematics;
using Raltevio.Math.Algebra;

namespace Raltevio.Processor.Staubli.Default.PostProcessor
{
    /// <summary>
    /// The Format Manager is the central place for the formats of the VAL3 and Lasman files.
    /// </summary>
    internal static class FormatManagerStaubli
    {
        /// <summary>
        /// At most three decimals, invariant culture: 12.34567 gives "12.346", 50 gives "50".
        /// </summary>
        internal static string Formatted(double value) => value.ToString("0.###", CultureInfo.InvariantCulture);

        /// <summary>
        /// VAL3 angles in degrees: the orientation is Rx(rx) * Ry(ry) * Rz(rz) (X, then Y', then Z'').
        /// </summary>
        internal static Vector3 ToEuler(Matrix3X3 m)
        {
            double ry = System.Math.Asin(System.Math.Max(-1.0, System.Math.Min(1.0, m.E13)));
            double rx, rz;
            if (System.Math.Abs(m.E13) < 1 - 1e-9)
            {
                rx = System.Math.Atan2(-m.E23, m.E33);
                rz = System.Math.Atan2(-m.E12, m.E11);
            }
            else
            {
                // Gimbal lock: rx and rz turn about the same axis, rz is taken as 0.
                rx = System.Math.Atan2(m.E32, m.E22);
                rz = 0;
            }

            return new Vector3(Degrees(rx), Degrees(ry), Degrees(rz));
        }

        private static double Degrees(double radians) => radians * 180.0 / System.Math.PI;

        internal static string BaseConfigFormatted(BaseConfig value) => value == BaseConfig.Lefty ? "lefty" : "righty";

        internal static string ElbowConfigFormatted(ElbowConfig value) => value == ElbowConfig.LowerElbow ? "enegative" : "epositive";

        internal static string WristConfigFormatted(WristConfig value) => value == WristConfig.Flip ? "wnegative" : "wpositive";
    }
}
