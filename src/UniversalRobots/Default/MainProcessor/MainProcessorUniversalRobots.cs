/*
 * Extends the common main processor so that a Blend event is attached before the target point of
 * plunge moves, and of the point preceding each retract move, when Universal Robots motion
 * settings are loaded and plunge/retract blending is disabled. The flag gating this is computed
 * per operation before point edits run.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.UniversalRobots.Default.DeviceMenus.MotionSettings;
using Raltevio.Processor.UniversalRobots.Default.Processes.Events;
using Raltevio.Rise.ApplicationLayer.Managers;

namespace Raltevio.Processor.UniversalRobots.Default.MainProcessor
{
    internal class MainProcessorUniversalRobots : Common.Default.MainProcessor.MainProcessor
    {
        internal virtual bool OutputBlendEvent { get; set; }

        internal override PathNode EditPlungeMove(CbtNode operation, PathNode point)
        {
            // The Blend event is added before the base plunge edit, so the base class receives the
            // point with the event attached.
            point = AddBlendEvent(operation, point);
            point = base.EditPlungeMove(operation, point);
            return point;
        }

        internal override PathNode EditRetractMove(CbtNode operation, PathNode point)
        {
            // The event goes on the point before the retract, not on the retract point itself.
            PathNode previousPoint = PointManager.PreviousPoint(point, operation, -1);
            if (previousPoint != null)
            {
                previousPoint = AddBlendEvent(operation, previousPoint);
            }
            point = base.EditRetractMove(operation, point);
            return point;
        }

        internal override void EditOperationBeforeAllPointEdits(CbtNode operation)
        {
            // False when the motion settings are not loaded, so no Blend events are added.
            OutputBlendEvent = UniversalRobotsMotionSettings.IsLoaded(operation) &&
                                    !UniversalRobotsMotionSettings.GetIsMotionBlendingForPlungeRetractMovesEnabled(operation, true);

            base.EditOperationBeforeAllPointEdits(operation);
        }

        internal virtual PathNode AddBlendEvent(CbtNode operationNode, PathNode point)
        {
            // When the flag is false, the point is returned unchanged.
            if (OutputBlendEvent)
            {
                point = PointManager.AddEventToPathPoint(new Processes.Events.Blend(), Rise.Event.EventIndex.BeforeTargetPoint, point, operationNode);
            }

            return point;
        }
    }
}
