namespace Raltevio.Processor.Motoman.Welding.Processes.Events
{
    /// <summary>
    /// The arc on/off method; the values are the positions in the auxiliary menu's list.
    /// </summary>
    public enum WeldMethod
    {
        Unused,
        ArcFile
    }
}
