namespace Raltevio.Processor.Denso.Default.DeviceMenus.MotionSettings
{
    /// <summary>
    /// Values of the joint termination type list: FINE (@P), FINEEE (@E), CNT (@n).
    /// </summary>
    internal static class JointMotionTerminationType
    {
        internal const int FINE = 0;
        internal const int FINEEE = 1;
        internal const int CNT = 2;
    }

    /// <summary>
    /// Values of the linear termination type list, in the same order as the joint one.
    /// </summary>
    internal static class LinearMotionTerminationType
    {
        internal const int FINE = 0;
        internal const int FINEEE = 1;
        internal const int CNT = 2;
    }

    /// <summary>
    /// Values of the circular termination type list, in the same order as the joint one.
    /// </summary>
    internal static class CircularMotionTerminationType
    {
        internal const int FINE = 0;
        internal const int FINEEE = 1;
        internal const int CNT = 2;
    }
}
