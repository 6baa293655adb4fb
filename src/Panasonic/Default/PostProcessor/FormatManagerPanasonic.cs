/*
 * Extension helpers that turn numbers and names into the fixed text forms used in Panasonic post
 * output; each one is a pure string transformation.
 */
using System;
using System.Globalization;


namespace Raltevio.Processor.Panasonic.Default.PostProcessor
{
    internal static class FormatManagerPanasonic
    {
        #region Extension Static Methods

        public const string CsrExt = ".csr";
        /// <summary>
        /// The three sections are positive, negative and zero. -0.0001 rounds to zero and so takes
        /// the third section, giving "0.000" rather than "-0.000". Invariant culture keeps the dot
        /// as the decimal separator.
        /// </summary>
        private const string NumFormat = "0.000;-0.000;0.000";
        private const string CounterFormat = "D3";
        private const string FrameFormat = "D2";
        internal static string FormatNumber(this double val)
        {
            return val.ToString(NumFormat, CultureInfo.InvariantCulture); 
        }        
        internal static string FormatPointCounter(this int val)
        {
            // 7 gives "P007". D3 only pads, so 1234 gives "P1234".
            return "P" + val.ToString(CounterFormat);
        }
        internal static string FormatUserFrameNumber(this int val)
        {
            // 3 gives "3:USER03"; only the second copy is padded.
            return string.Format("{0}:USER{1}", val,val.ToString(FrameFormat));
        }
        internal static string FormatToolFrameId(this int val)
        {
            return string.Format("TOOL, {0}:TOOL{0}", val);
        }
        internal static string FormatPostFileCall(this string name, int val)
        {
            // "main prog" with 5 gives "MAIN_PROG005". Only spaces are replaced before
            // uppercasing.
            return string.Format("{0}{1:D3}", name.Replace(" ", "_"), val).ToUpper();
        }
        internal static string FormatPostFileName(this string name)
        {
            return name.Replace(" ", "_").ToUpper();
        }
        #endregion

    }

}
