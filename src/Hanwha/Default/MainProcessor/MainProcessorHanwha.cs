using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.MainProcessor;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Common.Default.Settings;
using Raltevio.Processor.Hanwha.Default.Processes;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.ApplicationLayer.RobotSystem;

namespace Raltevio.Processor.Hanwha.Default.MainProcessor
{
    /// <summary>
    /// Uses the common main processor behaviour unchanged.
    /// </summary>
    internal class MainProcessorHanwha : Common.Default.MainProcessor.MainProcessor
    {
    }
}
