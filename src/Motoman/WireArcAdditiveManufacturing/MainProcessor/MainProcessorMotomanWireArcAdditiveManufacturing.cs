/*
 * Adds arc start and stop events to the contact points of additive manufacturing operations in
 * Motoman programs. The first contact point gets an ArcOn event at Enter, carrying the weld-on
 * command from the process menu. The last point is first passed through the base processing, then
 * gets an ArcOff event at Enter with the weld-off command. Points of every other operation type
 * are returned as they came in.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Motoman.Default.MainProcessor;
using Raltevio.Processor.Motoman.WireArcAdditiveManufacturing.Processes.Events;
using Raltevio.Processor.Motoman.WireArcAdditiveManufacturing.Processes.ProcessMenus;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Operation.Types;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Motoman.WireArcAdditiveManufacturing.MainProcessor
{
    class MainProcessorMotomanWireArcAdditiveManufacturing : Default.MainProcessor.MainProcessorMotoman
    {
        internal override PathNode EditFirstPointOfContact(CbtNode operation, PathNode point)
        {
            // The base first-point edit is not called, so for any operation type this override
            // alone decides the result.
            if (OperationManager.GetOperationType(operation) == OperationType.AdditiveManufacturing)
                point = PointManager.AddEventToPathPoint(
                    new ArcOn
                    {
                        ArcOnCommand = MotomanWireArcAdditiveManufacturingProcessMenu.GetWeldOnCommand(ProgramNode)
                    }, EventIndex.Enter, point, operation);

            return point;
        }

        internal override PathNode EditLastPointOfContact(CbtNode operation, PathNode point)
        {
            // The base edits run first, so ArcOff is added to the point the base returns rather
            // than to the incoming one.
            point = base.EditLastPointOfContact(operation, point);

            if (OperationManager.GetOperationType(operation) == OperationType.AdditiveManufacturing)
                point = PointManager.AddEventToPathPoint(
                    new ArcOff
                    {
                        ArcOffCommand = MotomanWireArcAdditiveManufacturingProcessMenu.GetWeldOffCommand(ProgramNode)
                    }, EventIndex.Enter, point, operation);

            return point;
        }
    }
}
