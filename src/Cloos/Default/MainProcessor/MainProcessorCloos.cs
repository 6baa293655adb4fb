/*
 * Adds nothing to the common main processor it derives from.
 */
namespace Raltevio.Processor.Cloos.Default.MainProcessor
{
    internal class MainProcessorCloos : Common.Default.MainProcessor.MainProcessor
    {
        public MainProcessorCloos()
        {
        }
    }
}
