using Raltevio.ComponentBasedTree;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Slim.Default.MainProcessor;
using Raltevio.Rise.ApplicationLayer.Managers;
namespace Raltevio.Processor.Nachi.Default.MainProcessor
{
    /// <summary>
    /// Process main class.
    /// </summary>
    internal class MainProcessorNachi : MainProcessorSlim
    {

        #region Methods

        #endregion Methods
    }
}
