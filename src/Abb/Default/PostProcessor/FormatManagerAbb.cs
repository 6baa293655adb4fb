/*
 * Extension methods turn floats and doubles into text for generated programs using the invariant
 * culture, so the decimal separator is a period on any machine locale. Generic values and feeds
 * round to two decimals, and quaternion components keep up to seven.
 */
namespace Raltevio.Processor.Abb.Default.PostProcessor
{
    using System.Globalization;

    internal static class FormatManagerAbb
    {
        #region Fields

        /// <summary>
        /// Two decimals for feeds, so 12.345 becomes "12.35" (formatted with the invariant culture).
        /// </summary>
        private static string feedFormat = "{0:0.00}";
        private static string genericFormat = "{0:0.00}";
        /// <summary>
        /// Up to seven optional decimals with trailing zeros dropped: 0.70710678 becomes
        /// "0.7071068" and 1.0 becomes "1".
        /// </summary>
        private static string quaternionsOutputFormat = "{0:0.#######}";

        #endregion Fields

        #region Properties

        internal static string MainProgramExtension => ".MOD";

        #endregion Properties

        #region Methods

        internal static string Formatted(this float value) => string.Format(CultureInfo.InvariantCulture, genericFormat, value);

        internal static string Formatted(this double value) => string.Format(CultureInfo.InvariantCulture, genericFormat, value);

        internal static string FeedFormatted(this double value) => string.Format(CultureInfo.InvariantCulture, feedFormat, value);

        internal static string QuaternionsFormatted(this double value) => string.Format(CultureInfo.InvariantCulture, quaternionsOutputFormat, value);

        #endregion Methods
    }
}
