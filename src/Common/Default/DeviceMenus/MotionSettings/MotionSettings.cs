namespace Raltevio.Processor.Common.Default.DeviceMenus.MotionSettings
{
    /// <summary>
    /// Values the motion settings menus store for their termination type lists; the Get*TerminationType
    /// accessors return them as ints.
    /// </summary>
    internal static class MotionSettings
    {
        internal static class TerminationType
        {
            internal const int Fine = 0;
            internal const int Continuous = 1;
        }
    }
}
