namespace Raltevio.Processor.Staubli.Default.PostProcessor
{
    /// <summary>
    /// One VAL3 motion descriptor (mdesc): accel, vel, decel (%), tmax, rmax, blend, leave, reach.
    /// </summary>
    internal class MovementParameters
    {
        internal double Acceleration { get; set; }
        internal double Velocity { get; set; }
        internal double Deceleration { get; set; }
        internal double MaximumTranslationalSpeedOfTcp { get; set; }
        internal double MaximumRotationalSpeedOfTool { get; set; }
        internal bool IsJointBlending { get; set; }
        internal double Leave { get; set; }
        internal double Reach { get; set; }
    }
}
