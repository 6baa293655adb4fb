/*
 * Declares the Hiwin main processor, which adds nothing to the common main processor.
 */
using NLog;

namespace Raltevio.Processor.Hiwin.Default.MainProcessor
{
    class MainProcessorHiwin : Common.Default.MainProcessor.MainProcessor
    {
    }
}
