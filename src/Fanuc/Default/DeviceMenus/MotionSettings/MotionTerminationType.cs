namespace Raltevio.Processor.Fanuc.Default.DeviceMenus.MotionSettings
{
    /// <summary>
    /// Values of the joint termination type list (FanucMotionSettingsViewModel order).
    /// </summary>
    internal static class JointMotionTerminationType
    {
        internal const int FineTermination = 0;
        internal const int FlyBy = 1;
        internal const int ContinuousTermination = 2;
    }

    /// <summary>
    /// Values of the linear termination type list, in the same order as the joint one.
    /// </summary>
    internal static class LinearMotionTerminationType
    {
        internal const int FineTermination = 0;
        internal const int FlyBy = 1;
        internal const int ContinuousTermination = 2;
    }

    /// <summary>
    /// Values of the circular termination type list, in the same order as the joint one.
    /// </summary>
    internal static class CircularMotionTerminationType
    {
        internal const int FineTermination = 0;
        internal const int FlyBy = 1;
        internal const int ContinuousTermination = 2;
    }
}
