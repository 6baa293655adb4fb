/*
 * Extension methods that turn numbers into the text written to KUKA output files, plus the main
 * program extension. Numbers get one of three fixed patterns: four decimals for general values, at
 * most one decimal for feeds and speeds, and two to four decimals for path velocities, mostly
 * formatted with the invariant culture so '.' is the separator. A deprecated helper parses "a=b"
 * pairs into a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Raltevio.Processor.Kuka.Default.PostProcessor
{
    public static class FormatManagerKuka
    {
        public const double Tolerance = 0.00001;

        public static string MainProgramExtension => ".SRC";

        /// <summary>
        /// Appends ".SRC", e.g. "PROG" gives "PROG.SRC".
        /// </summary>
        public static string WithProgramExtension(this string value)
        {
            return value + MainProgramExtension;
        }

        /// <summary>
        /// At most one decimal, with the trailing zero dropped: 12.34 gives "12.3" and 12.0 gives
        /// "12".
        /// </summary>
        private static string feedFormat = "{0:0.#}";
        /// <summary>
        /// At least two and at most four decimals: 1.5 gives "1.50" and 0.123456 gives "0.1235".
        /// </summary>
        private static string velcpFormat = "{0:0.00##}";
        /// <summary>
        /// string.Format uses the invariant culture, so the decimal separator is always '.'. Version
        /// 0 CSV fields are ';'-separated, which avoids a clash.
        /// </summary>
        private static string genericFormat = "{0:0.0000}";

        public static string Formatted(this int value)
        {
            return string.Format(CultureInfo.InvariantCulture, genericFormat, value);
        }

        public static string Formatted(this double value)
        {
            return string.Format(CultureInfo.InvariantCulture, genericFormat, value);
        }

        public static string Formatted(this float value)
        {
            return string.Format(CultureInfo.InvariantCulture, genericFormat, value);
        }

        public static string FeedFormatted(this int value)
        {
            return string.Format(feedFormat, value);
        }

        public static string FeedFormatted(this double value)
        {
            return string.Format(CultureInfo.InvariantCulture, feedFormat, value);
        }

        public static string FeedFormatted(this float value)
        {
            return string.Format(CultureInfo.InvariantCulture, feedFormat, value);
        }

        public static string VelCpFormatted(this int value)
        {
            return string.Format(CultureInfo.InvariantCulture, velcpFormat, value);
        }

        public static string VelCpFormatted(this double value)
        {
            return string.Format(CultureInfo.InvariantCulture, velcpFormat, value);
        }

        /// <summary>
        /// Only this overload divides by 1000 before formatting, so 1500f gives "1.50".
        /// </summary>
        public static string VelCpFormatted(this float value)
        {
            return string.Format(CultureInfo.InvariantCulture, velcpFormat, value / 1000.0f);
        }

        public static string WithSpeedUnits(this int value)
        {
            return value.FeedFormatted() + "mm/s";
        }

        public static string WithSpeedUnits(this double value)
        {
            // A speed of 250.0 gives "250mm/s".
            return value.FeedFormatted() + "mm/s";
        }

        public static string WithSpeedUnits(this float value)
        {
            return value.FeedFormatted() + "mm/s";
        }
        

        [Obsolete("ParseInversedConnectionStringToDictionary is deprecated.")]
        public static Dictionary<string, string> ParseInversedConnectionStringToDictionary(string inversedConnectionString)
        {
            // Text before '=' becomes the dictionary value and text after it becomes the key, so
            // "a=b;c=d" gives key b with value a and key d with value c.
            MatchCollection matchCollection =
                Regex.Matches(inversedConnectionString, @"\s*(?<value>[^\s*;=\s*]+)\s*=\s*((?<key>[^\s*;]*))");

            IEnumerable<Match> matches = matchCollection.Cast<Match>();
            Dictionary<string, string> matchDictionary = new Dictionary<string, string>();
            foreach (Match match in matches)
            {
                // The first pair for a key wins and later duplicates are skipped, so Add never
                // throws on a repeated key.
                if (!matchDictionary.Keys.Contains(match.Groups["key"].Value))
                {
                    matchDictionary.Add(match.Groups["key"].Value, match.Groups["value"].Value);
                }
            }

            return matchDictionary;
        }
    }
}
