using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.ComponentBasedTree;

using Raltevio.Processor.Nachi.Default.PostProcessor;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Processor.Slim.Default.PostProcessor;

namespace Raltevio.Processor.Nachi.Welding.PostProcessor
{
    /// <summary>
    /// Process post processor class.
    /// </summary>
    internal class PostProcessorNachiWelding : PostProcessorNachi
    {
        #region New methods
        #endregion
    }
}
