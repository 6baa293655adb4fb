namespace Raltevio.Processor.Fanuc.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Values of the user and tool frame output type lists (FanucProcessorSwitchesViewModel order):
    /// disable, by register, by value.
    /// </summary>
    internal static class UserFrameOutputType
    {
        internal const int Disable = 0;
        internal const int Registers = 1;
        internal const int Normal = 2;
    }
}
