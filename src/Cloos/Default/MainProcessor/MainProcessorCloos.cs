using Raltevio.Processor.Common.Default.MainProcessor;

namespace Raltevio.Processor.Cloos.Default.MainProcessor
{
    /// <summary>
    /// Empty subclass: the Cloos main processor takes all of its behaviour from the shared
    /// MainProcessor base.
    /// </summary>
    internal class MainProcessorCloos : MainProcessor
    {
        public MainProcessorCloos()
        {
        }
    }
}
