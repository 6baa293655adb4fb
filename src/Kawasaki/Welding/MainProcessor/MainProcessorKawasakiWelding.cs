/*
 * Adds weld start and end events to the Kawasaki main processor's contact points for welding and
 * spot welding operations. Before an operation's point edits, it counts the overridden weld
 * operations up to and including that operation and keeps the result in
 * HighestUsedWeldConditionNumber. The first contact point then gets a WeldStart carrying that
 * number, or 1 when the operation is not overridden. The last contact point gets a WeldEnd.
 * EditOperationBeforeAllPointEdits must therefore run before EditFirstPointOfContact for the same
 * operation.
 */
using CBTNode = Raltevio.ComponentBasedTree.CbtNode;
using PathNode = Raltevio.PathEngine.PathNode;
using IWeldingWithTouchSensing = Raltevio.Rise.BaseClasses.Settings.IWeldingWithTouchSensing;
using KawasakiMainProcessor = Raltevio.Processor.Kawasaki.Default.MainProcessor.MainProcessorKawasaki;
using Kawasaki_ProcessMenu = Raltevio.Processor.Kawasaki.Welding.Processes.ProcessMenus.KawasakiWeldingProcessMenu;
using OperationManager = Raltevio.Rise.ApplicationLayer.Managers.OperationManager;
using PointManager = Raltevio.Rise.ApplicationLayer.Managers.PointManager;
using ProgramManager = Raltevio.Rise.ApplicationLayer.Managers.ProgramManager;
using WeldStart = Raltevio.Processor.Kawasaki.Welding.Processes.Events.WeldStart;
using WeldEnd = Raltevio.Processor.Kawasaki.Welding.Processes.Events.WeldEnd;


using ApplicationType = Raltevio.Rise.BaseClasses.Application.Types.ApplicationType;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Kawasaki.Welding.MainProcessor
{
    class MainProcessorKawasakiWelding : KawasakiMainProcessor
    {
        /// <summary>
        /// Shared state between the per-operation setup and the first-contact edit; reset to 1 for
        /// every operation and then raised once per overridden weld operation.
        /// </summary>
        internal virtual int HighestUsedWeldConditionNumber { get; set; }

        internal override void EditOperationBeforeAllPointEdits(CBTNode operation)
        {
            // Reset
            HighestUsedWeldConditionNumber = 1;

            var operationNodes = ProgramManager.GetOperationNodes(ProgramNode);

            // For example, with operations A (welding, overridden), B (welding, not overridden)
            // and C (spot, overridden), and C as the current operation, the value goes 1, 2, 2, 3.
            foreach(var op in operationNodes)
            {
                var type = OperationManager.GetApplicationType(op);
                var isWeldType = type == ApplicationType.Welding;
                var isSpotWeldType = type == ApplicationType.WeldingSpot;

                if(isWeldType || isSpotWeldType)
                {
                    if(Kawasaki_ProcessMenu.IsOverridden(op))
                    {
                        HighestUsedWeldConditionNumber++;
                    }
                }

                // Once the desired operation is reached, there is no need to go further
                if (ReferenceEquals(operation, op))
                {
                    break;
                }
            }

            base.EditOperationBeforeAllPointEdits(operation);
        }

        internal override PathNode EditFirstPointOfContact(CBTNode operation, PathNode point)
        {
            var type = OperationManager.GetApplicationType(operation);
            var isWeldType = type == ApplicationType.Welding;
            // A spot weld qualifies only when the point is not a touch-sensing point. A null point
            // yields null, which ?? turns into false.
            var isSpotWeldType = type == ApplicationType.WeldingSpot && (!((IWeldingWithTouchSensing)point)?.IsTouchSensingPoint ?? false);

            if (isWeldType || isSpotWeldType)
            {
                // Overridden operations use the counted condition number; all others use condition
                // 1.
                if (Kawasaki_ProcessMenu.IsOverridden(operation))
                {
                    point = AddWeldStartEvent(operation, point, EventIndex.First, HighestUsedWeldConditionNumber);
                }
                else
                {
                    point = AddWeldStartEvent(operation, point, EventIndex.First, 1);
                }
            }

            return point;
        }

        internal override PathNode EditLastPointOfContact(CBTNode operation, PathNode point)
        {
            var type = OperationManager.GetApplicationType(operation);
            var isWeldType = type == ApplicationType.Welding;
            var isSpotWeldType = type == ApplicationType.WeldingSpot && (!((IWeldingWithTouchSensing)point)?.IsTouchSensingPoint ?? false);

            if (isWeldType || isSpotWeldType)
            {
                // WeldEnd carries no condition number.
                point = AddWeldEndEvent(operation, point, EventIndex.First);
            }

            return point;
        }

        /// <summary>
        /// The node returned by PointManager replaces the caller's point, so callers reassign their
        /// point from the result.
        /// </summary>
        internal virtual PathNode AddWeldStartEvent(CBTNode operationNode, PathNode point, EventIndex eventIndex, int weldConditionNumber)
        {
            point = PointManager.AddEventToPathPoint(new WeldStart() { WeldConditionNumber = weldConditionNumber }, eventIndex, point, operationNode);
            return point;
        }

        internal virtual PathNode AddWeldEndEvent(CBTNode operationNode, PathNode point, EventIndex eventIndex)
        {
            point = PointManager.AddEventToPathPoint(new WeldEnd(), eventIndex, point, operationNode);
            return point;
        }
    }
}
