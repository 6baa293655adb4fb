namespace Raltevio.Processor.Fanuc.Welding.Processes.Events
{
    /// <summary>
    /// Weave patterns, in the order of the auxiliary menus' weave pattern list; WeaveOn prints the name.
    /// </summary>
    public enum WeaveType
    {
        Sine = 0,
        Circle = 1,
    }
}
