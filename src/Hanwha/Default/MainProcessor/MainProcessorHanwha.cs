/*
 * Declares an internal Hanwha main processor with an empty body, so everything it does is
 * inherited from the shared MainProcessor base class.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.MainProcessor;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Hanwha.Default.Processes;
using Raltevio.Rise.ApplicationLayer.Managers;

namespace Raltevio.Processor.Hanwha.Default.MainProcessor
{
    internal class MainProcessorHanwha : Common.Default.MainProcessor.MainProcessor
    {
    }
}
