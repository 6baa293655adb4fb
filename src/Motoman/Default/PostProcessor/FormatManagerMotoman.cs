using System.Globalization;

namespace Raltevio.Processor.Motoman.Default.PostProcessor
{
    /// <summary>
    /// The Format Manager is the central place for formats which are going to be used in the job files.
    /// All values are written with the invariant culture, so the decimal separator is always a point.
    /// </summary>
    internal static class FormatManagerMotoman
    {
        private const string GenericFormat = "0.000";   // positions, angles and joint values, 3 decimals
        private const string FeedFormat = "0.0";        // speeds, 1 decimal
        private const string PulseFormat = "0";         // pulses are whole counts
        private const string TeachingPositionNumberFormat = "00000";   // C00005
        private const string PositionVariableNumberFormat = "0000";    // P0120

        internal static string MainProgramExtension => ".JBI";

        internal static string Formatted(double value) => value.ToString(GenericFormat, CultureInfo.InvariantCulture);
        internal static string FeedFormatted(float value) => value.ToString(FeedFormat, CultureInfo.InvariantCulture);
        internal static string PulseFormatted(double value) => value.ToString(PulseFormat, CultureInfo.InvariantCulture);
        internal static string TeachingPositionNumberFormatted(int value) => value.ToString(TeachingPositionNumberFormat, CultureInfo.InvariantCulture);
        internal static string PositionVariableNumberFormatted(int value) => value.ToString(PositionVariableNumberFormat, CultureInfo.InvariantCulture);
    }
}
