namespace Raltevio.Processor.Denso.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Values of the controller type switch; each is the index of its program extension (.PAC, .PCS).
    /// </summary>
    internal static class ControllerType
    {
        internal const int RC7M = 0;
        internal const int RC8FD = 1;
    }
}
