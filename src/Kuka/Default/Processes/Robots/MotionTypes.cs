namespace Raltevio.Processor.Kuka.Default.Processes.Robots
{
    /// <summary>
    /// Positioning of a motion: exact stop, or continuous (approximated). The value is the index in
    /// the motion settings list.
    /// </summary>
    public enum PositioningType
    {
        Exact,
        Continuous
    }

    /// <summary>
    /// Orientation control of a path motion ($ORI_TYPE), by list index.
    /// </summary>
    public enum OrientationType
    {
        Off,
        Variable,
        Joint
    }

    /// <summary>
    /// Approximation criterion of a continuous path motion: C_DIS, C_ORI or C_VEL, by list index.
    /// </summary>
    public enum CriterionType
    {
        Distance,
        Orientation,
        Velocity
    }
}
