/*
 * Declares the IGM main processor, which adds nothing to its base class.
 */
using Raltevio.Processor.Common.Default.MainProcessor;

namespace Raltevio.Processor.Igm.Default.MainProcessor
{
    internal class MainProcessorIgm : Common.Default.MainProcessor.MainProcessor
    {
    }
}
