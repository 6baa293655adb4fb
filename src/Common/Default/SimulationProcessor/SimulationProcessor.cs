/*
 * Declares SimulationProcessor as a public class with no fields or methods.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;

namespace Raltevio.Processor.Common.Default.SimulationProcessor
{
    public class SimulationProcessor
    {
    }
}
