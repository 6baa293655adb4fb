using Raltevio.Processor.Kuka.Default.MainProcessor;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Operation.Types;
using Raltevio.Rise.Event;
using Raltevio.Processor.Kuka.WireArcAdditiveManufacturing.Processes.Events;
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;

namespace Raltevio.Processor.Kuka.WireArcAdditiveManufacturing.MainProcessor
{
	/// <summary>
	/// KUKA wire arc additive manufacturing processor.
	/// Switches the arc on at the first point of contact and off at the last point of contact of machining operations.
	/// </summary>
	internal class MainProcessorKukaWireArcAdditiveManufacturing : MainProcessorKuka
	{
        /// <summary>
        /// Runs once per operation at its first contact point; only machining operations get an
        /// arc-on event, so approach and other operation types pass through unchanged.
        /// </summary>
        internal override PathNode EditFirstPointOfContact(CbtNode operation, PathNode point)
        {
            if (OperationManager.GetOperationType(operation) == OperationType.Machine)
            {
                // The returned node replaces the input, so callers must use the return value
                // rather than the original point.
                point = PointManager.AddEventToPathPoint(new ArcOn(), EventIndex.PrimaryEventIndex, point, operation);
            }
            return point;
        }

        /// <summary>
        /// Mirrors the first-contact edit so each machining operation gets exactly one arc-on and
        /// one arc-off pair.
        /// </summary>
        internal override PathNode EditLastPointOfContact(CbtNode operation, PathNode point)
        {
            if (OperationManager.GetOperationType(operation) == OperationType.Machine)
            {
                point = PointManager.AddEventToPathPoint(new ArcOff(), EventIndex.PrimaryEventIndex, point, operation);
            }
            return point;
        }
    }
}
