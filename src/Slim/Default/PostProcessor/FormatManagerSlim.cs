using System;
using System.Globalization;
using System.Linq;

using Raltevio.Kinematics;

namespace Raltevio.Processor.Slim.Default.PostProcessor
{
    /// <summary>
    /// The Format Manager is the central place for formats which are going to be used in the final tape.
    /// It can be called from pretty much anywhere in the Post Processor to get a value formatted properly.
    /// </summary>
    internal static class FormatManagerSlim
    {
        #region Formatting Fields

        /// <summary>
        /// Feed and generic values are formatted with the invariant culture, so the decimal separator
        /// is always a period.
        /// </summary>
        private const string FeedFormat = "{0:0.0}";      //for Feeds, use 1 decimal of precision.
        private const string GenericFormat = "{0:0.000}";   //use this to format regular values with 3 decimals of precision.
        /// <summary>
        /// Pads to at least four digits: 7 gives "0007", while 12345 keeps all five digits.
        /// </summary>
        private const string FileExtensionFormat = "{0:0000}";
        #endregion


        //========================================== MainFileNames ===========================================//

        #region MainFileNames
        internal static string MainProgramNameFormatted(string machineUnitName)
        {
            /*
             * File Type explanations:
             * -A: Main Program
             */
            return machineUnitName + "-A";
        }

        #endregion
        //=============================================== End ================================================//




        //========================================== Value Formats ===========================================//

        #region Value-Formats
        /// <summary>
        /// Use this Formatter if you want to round a number to 1 digit for a feedrate value.
        /// </summary>
        internal static string FeedFormatted(this int value)
        {
            // An int gains one decimal place, for example 100 gives "100.0".
            return string.Format(CultureInfo.InvariantCulture, FeedFormat, value);
        }
        /// <summary>
        /// Use this Formatter if you want to round a number to 1 digit for a feedrate value.
        /// </summary>
        internal static string FeedFormatted(this double value)
        {
            // This rounds to one decimal place, for example 12.34 gives "12.3".
            return string.Format(CultureInfo.InvariantCulture, FeedFormat, value);
        }
        /// <summary>
        /// Use this Formatter if you want to round a number to 1 digit for a feedrate value.
        /// </summary>
        internal static string FeedFormatted(this float value)
        {
            return string.Format(CultureInfo.InvariantCulture, FeedFormat, value);
        }

        /// <summary>
        /// Integers are printed with three decimals, for example 5 gives "5.000".
        /// </summary>
        internal static string Formatted(this int value)
        {
            return string.Format(CultureInfo.InvariantCulture, GenericFormat, value);
        }
        /// <summary>
        /// Call this Formatter if you want your values to be rounded to 3 digits of precision.
        /// </summary>
        internal static string Formatted(this double value)
        {
            // For example, 1.23456 gives "1.235".
            return string.Format(CultureInfo.InvariantCulture, GenericFormat, value);
        }
        /// <summary>
        /// Call this Formatter if you want your values to be rounded to 3 digits of precision.
        /// </summary>
        internal static string Formatted(this float value)
        {
            return string.Format(CultureInfo.InvariantCulture, GenericFormat, value);
        }
        /// <summary>
        /// Switch a number to a file extension format.
        /// </summary>
        internal static string FileExtensionFormatted(this int value)
        {
            // For example, 7 gives ".0007", and -3 gives ".-0003".
            return "." + string.Format(FileExtensionFormat, value);
        }
        
        /// <summary>
        /// These digit codes are written directly into the output. Any other BaseConfig value
        /// yields an empty string rather than an error.
        /// </summary>
        internal static string Formatted(this BaseConfig value)
        {
            switch (value)
            {
                case BaseConfig.Right:
                    return "3";
                case BaseConfig.Left:
                    return "2";
            }
            // An empty string is returned for values not listed above.
            return string.Empty;

        }
        internal static string Formatted(this WristConfig value)
        {
            switch (value)
            {
                // Here NonFlip maps to 1 and Flip to 0, the same pattern as Up/Down for the elbow.
                case WristConfig.NonFlip:
                    return "1";

                case WristConfig.Flip:
                    return "0";
            }
            // Values not listed above give an empty string.
            return string.Empty;
        }
        internal static string Formatted(this ElbowConfig value)
        {
            switch (value)
            {
                case ElbowConfig.Up:
                    return "1";

                case ElbowConfig.Down:
                    return "0";
            }
            // Values not listed above give an empty string.
            return string.Empty;
        }
        #endregion
        //=============================================== End ================================================//
    }
}
