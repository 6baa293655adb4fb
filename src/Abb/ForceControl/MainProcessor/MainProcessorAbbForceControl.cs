/*
 * Extends the ABB main processor so that force-controlled operations mark where contact starts and
 * ends. Each edit warns the user when the contact point is not a linear move, runs the base edit,
 * and then attaches a force-control event at the second event index. The first contact point gets
 * a start event carrying the operation's X, Y and Z force values and its threshold, and the last
 * contact point gets an end event.
 */
namespace Raltevio.Processor.Abb.ForceControl.MainProcessor
{
    using Raltevio.ComponentBasedTree;
    using Raltevio.PathEngine;
    using Raltevio.Processor.Abb.ForceControl.Processes.ProcessMenus;
    using Raltevio.Rise.ApplicationLayer.Managers;
    using Raltevio.Processor.Abb.Default.MainProcessor;
    using Raltevio.Processor.Abb.ForceControl.Processes.Events;
    using Raltevio.Device.Path.Types;

    internal class MainProcessorAbbForceControl : MainProcessorAbb
    {
        #region Menu editing for first and last point of contact.

        internal override PathNode EditFirstPointOfContact(CbtNode operation, PathNode point)
        {
            // The check only produces a warning: execution goes on afterwards, so a non-linear
            // point still receives the start event.
            if (PointManager.MoveType(point) != MoveType.Linear)
            {
                NotifyUser(
                    $"Warning in {OperationManager.GetOperationName(operation)}: first point of contact must" +
                    " be a linear move.",
                    false,
                    true);
            }

            base.EditFirstPointOfContact(operation, point);

            // The start event carries the operation's force components and threshold.
            point = PointManager.AddEventToPathPoint(
                ev: new FCPress1LStart()
                {
                    FxValue = AbbForceControlProcessMenu.GetForceX(operation),

                    FyValue = AbbForceControlProcessMenu.GetForceY(operation),

                    FzValue = AbbForceControlProcessMenu.GetForceZ(operation),

                    ForceThreshold = AbbForceControlProcessMenu.GetForceThreshold(operation),
                }, 
                eventIndex: Rise.Event.EventIndex.Second,
                point: point,
                operation: operation);

            // Returns the node that AddEventToPathPoint produced, not the point reference passed
            // in.
            return point;
        }

        internal override PathNode EditLastPointOfContact(CbtNode operation, PathNode point)
        {
            if (PointManager.MoveType(point) != MoveType.Linear)
            {
                NotifyUser(
                    $"Warning in {OperationManager.GetOperationName(operation)}: last point of contact must" +
                    " be a linear move.",
                    false,
                    true);
            }

            base.EditLastPointOfContact(operation, point);

            // The end event takes no parameters; it is placed at the same second index as the
            // start event added to the first contact point.
            point = PointManager.AddEventToPathPoint(
                ev: new FCPressEnd(),
                eventIndex: Rise.Event.EventIndex.Second,
                point: point,
                operation: operation);

            return point;
        }

        #endregion Menu editing for first and last point of contact.
    }
}
