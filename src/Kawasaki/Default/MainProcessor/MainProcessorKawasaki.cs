namespace Raltevio.Processor.Kawasaki.Default.MainProcessor
{
    /// <summary>
    /// Uses the common main processor unchanged; the welding main processor derives from it.
    /// </summary>
    internal class MainProcessorKawasaki : Common.Default.MainProcessor.MainProcessor
    {
    }
}
