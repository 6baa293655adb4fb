/*
 * Static extension helpers that turn numbers, strings and configuration enums into text fragments
 * for Fanuc .LS program lines. They add register wrappers, unit suffixes, fixed-width decimals,
 * padded line numbers and single-letter configuration codes. Most numeric overloads format with
 * the invariant culture, so decimals use a dot whatever the machine locale. A regex-based parser
 * also splits a key=value connection string into a dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using Raltevio.Kinematics;

namespace Raltevio.Processor.Fanuc.Default.PostProcessor
{
    internal static class FormatManagerFanuc
    {
        /// <summary>
        /// Right-aligns in 9 characters with three decimals, so 12.5 becomes "   12.500".
        /// </summary>
        private const string LengthOutputFormat = "{0,9:###0.000}";

        private const string GenericFormat = "{0,9:###0.000}";

        private const string JointValueOutputFormat = "{0,9:###0.000}";
        /// <summary>
        /// Line numbers are left-padded to this width, so 7 becomes "   7".
        /// </summary>
        private const int LineNumberPaddingWidth = 4;

        internal static string MainProgramExtension => ".LS";

        /// <summary>
        /// Only enable == 1 gives the register form with a leading space, so 5 becomes " R[5]". Any
        /// other enable value returns the bare number.
        /// </summary>
        internal static string AsRegistry(this int value, int enable) => enable == 1 ? $" R[{value.ToString()}]" : value.ToString();
        /// <summary>
        /// Both the register form and the plain form use the invariant culture, so 1.5 becomes
        /// " R[1.5]" or "1.5" on every culture.
        /// </summary>
        internal static string AsRegistry(this double value, int enable) => enable == 1 ? $" R[{value.ToString(CultureInfo.InvariantCulture)}]" : value.ToString(CultureInfo.InvariantCulture);
        internal static string AsRegistry(this float value, int enable) => enable == 1 ? $" R[{value.ToString(CultureInfo.InvariantCulture)}]" : value.ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// The string is placed inside the brackets unchanged, with no number formatting.
        /// </summary>
        internal static string AsRegistry(this string value, int enable) => enable == 1 ? $" R[{value}]" : value;

        internal static string WithTimeInSecondsUnits(this string value) => value + " sec";
        internal static string WithTimeInMilisecondsUnits(this string value) => value + " msec";
        internal static string WithSpeedUnits(this int value) => value + " mm/sec";
        /// <summary>
        /// 2.5 becomes "2.5 mm/sec"; there is no fixed width here, unlike the length helpers.
        /// </summary>
        internal static string WithSpeedUnits(this double value) => value.ToString(CultureInfo.InvariantCulture) + " mm/sec";
        internal static string WithSpeedUnits(this float value) => value.ToString(CultureInfo.InvariantCulture) + " mm/sec";
        internal static string WithSpeedUnits(this string value) => value + " mm/sec";
        /// <summary>
        /// Two spaces precede the unit, so 1.5 becomes "    1.500  mm".
        /// </summary>
        internal static string WithLenghUnit(this int value) => string.Format(CultureInfo.InvariantCulture, LengthOutputFormat, value) + "  mm";
        internal static string WithLenghUnit(this double value) => string.Format(CultureInfo.InvariantCulture, LengthOutputFormat, value) + "  mm";
        internal static string WithLenghUnit(this float value) => string.Format(CultureInfo.InvariantCulture, LengthOutputFormat, value) + "  mm";
        /// <summary>
        /// A string is not IFormattable, so the numeric pattern is ignored and only the 9-wide
        /// alignment applies. "12" becomes "       12  mm".
        /// </summary>
        internal static string WithLenghUnit(this string value) => string.Format(LengthOutputFormat, value) + "  mm";
        /// <summary>
        /// Reuses the length pattern with a single space before the unit, so 90 becomes "   90.000
        /// deg".
        /// </summary>
        internal static string WithAngularUnit(this int value) => string.Format(CultureInfo.InvariantCulture, LengthOutputFormat, value) + " deg";
        internal static string WithAngularUnit(this double value) => string.Format(CultureInfo.InvariantCulture, LengthOutputFormat, value) + " deg";
        internal static string WithAngularUnit(this float value) => string.Format(CultureInfo.InvariantCulture, LengthOutputFormat, value) + " deg";
        internal static string WithLeftPadding(this int value) => value.ToString().PadLeft(LineNumberPaddingWidth);
        internal static string Formatted(this int value) => string.Format(CultureInfo.InvariantCulture, JointValueOutputFormat, value);
        internal static string Formatted(this double value) => string.Format(CultureInfo.InvariantCulture, JointValueOutputFormat, value);
        internal static string Formatted(this float value) => string.Format(CultureInfo.InvariantCulture, JointValueOutputFormat, value);
        /// <summary>
        /// Front maps to "T" and Back maps to "B". Any other value yields an empty string; the
        /// wrist and elbow overloads follow the same pattern.
        /// </summary>
        internal static string Formatted(this BaseConfig value) => value == BaseConfig.Front ? "T" : (value == BaseConfig.Back ? "B" : string.Empty);
        internal static string Formatted(this WristConfig value) => value == WristConfig.NonFlip ? "N" : (value == WristConfig.Flip ? "F" : string.Empty);
        internal static string Formatted(this ElbowConfig value) => value == ElbowConfig.LowerElbow ? "D" : (value == ElbowConfig.UpperElbow ? "U" : string.Empty);


        /// <summary>
        /// A key is a run of characters other than whitespace, '*', ';' and '='. Its value runs up
        /// to whitespace, '*' or ';', and may be empty. "Host = a; Port=5" gives {Host: a, Port:
        /// 5}. A repeated key makes ToDictionary throw.
        /// </summary>
        internal static Dictionary<string, string> ParseConnectionStringToDictionary(string connectionString) =>
            Regex.Matches(connectionString, @"\s*(?<key>[^\s*;=\s*]+)\s*=\s*((?<value>[^\s*;]*))")
                .Cast<Match>()
                .ToDictionary(match => match.Groups["key"].Value, match => match.Groups["value"].Value);
    }
}
