using Raltevio.ComponentBasedTree;
using Raltevio.ComponentBasedTree.Extensions;
using Raltevio.Math.Algebra;
using Raltevio.Math.Geometry;
using Raltevio.PathEngine;
using Raltevio.PathEngine.Algorithms.CoordinatesComputation;
using Raltevio.PathEngine.Algorithms.CoordinatesComputation.CoordinatesComputationManager;
using Raltevio.Processor.Slim.Default.MainProcessor;
using Raltevio.Processor.Slim.Default.ModelFormatter;
using Raltevio.Processor.Slim.Default.PathPointTree;
using Raltevio.Processor.Slim.Default.ProcessorCommunicationLayer;
using Raltevio.Processor.Slim.Default.ProcessorInstructions;
using Raltevio.Rise.ApplicationLayer.Global.Enumerations;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Processor.Slim.Default.UnitConversionLayer;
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
