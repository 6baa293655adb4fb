/*
 * Defines the Staubli main processor as a subclass of the common main processor; its only member
 * is an empty public constructor, so all behaviour comes from the base class.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.MainProcessor;
using Raltevio.Processor.Staubli.Default.DeviceMenus.ProcessorSwitches;

namespace Raltevio.Processor.Staubli.Default.MainProcessor
{
    internal class MainProcessorStaubli : Raltevio.Processor.Common.Default.MainProcessor.MainProcessor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MainProcessorStaubli()
        {
        }
    }
}
