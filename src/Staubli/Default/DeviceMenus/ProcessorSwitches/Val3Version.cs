namespace Raltevio.Processor.Staubli.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// The VAL3 versions the "Val3 version" switch names; compared with the int that StaubliProcessorSwitches.GetVal3Version returns.
    /// </summary>
    internal static class Val3Version
    {
        internal const int V4 = 4;
        internal const int V5 = 5;
        internal const int V6 = 6;
        internal const int V7 = 7;
        internal const int V9 = 9;
    }
}
