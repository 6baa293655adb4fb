using System.Globalization;

namespace Raltevio.Processor.Denso.Default.PostProcessor
{
    internal static class FormatManagerDenso
    {
        /// <summary>
        /// Three decimals, invariant culture; a negative value that rounds to zero prints as 0.000.
        /// </summary>
        private const string NumFormat = "0.000;-0.000;0.000";

        internal static string FormatNumber(double val)
        {
            return val.ToString(NumFormat, CultureInfo.InvariantCulture);
        }
    }
}
