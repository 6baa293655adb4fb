namespace Raltevio.Processor.Motoman.Default.Processes.Events
{
    /// <summary>
    /// The frame a shift refers to; Undefined writes no frame token.
    /// </summary>
    public enum CoordinateSystemsType
    {
        Undefined,
        BaseFrame,
        ToolFrame,
        UserFrame,
        TravelingAxis,
        ExternalAxis
    }
}
