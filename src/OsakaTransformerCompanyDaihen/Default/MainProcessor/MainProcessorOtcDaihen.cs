using Raltevio.ComponentBasedTree;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Slim.Default.MainProcessor;
using Raltevio.Rise.ApplicationLayer.Managers;

namespace Raltevio.Processor.OsakaTransformerCompanyDaihen.Default.MainProcessor
{
    /// <summary>
    /// Process main class.
    /// </summary>
    internal class MainProcessorOtcDaihen : MainProcessorSlim
    {
    }
}
