namespace Raltevio.Processor.Gcode.KukaCnc.PostProcessor
{
    /// <summary>
    /// Stores cnc-specific formatting settings.
    /// </summary>
    internal static class FormatManagerKukaCnc
    {
        #region file settings

        /// <summary>
        /// The extension that gets appended to main program files.
        /// </summary>
        internal static string MainProgramExtension => ".NC";

        #endregion
    }
}
