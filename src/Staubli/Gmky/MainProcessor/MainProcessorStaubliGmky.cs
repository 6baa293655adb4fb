using Raltevio.Processor.Staubli.Default.MainProcessor;

namespace Raltevio.Processor.Staubli.Gmky.MainProcessor
{
    /// <summary>
    /// The Gmky process adds no events of its own, so its main processor is the Staubli one.
    /// </summary>
    internal class MainProcessorStaubliGmky : MainProcessorStaubli
    {
    }
}
