/*
 * Attaches arc events while the main processor edits plunge and retract moves. A plunge point gets
 * an ArcOn event carrying the welding parameter read from the operation's auxiliary menu, and a
 * retract point gets an ArcOff event. Both edits apply to Welding operations and to
 * WeldingWithTouchSensing operations whose point is not a touch-sensing point; any other point is
 * returned unchanged. Events are attached through the virtual AddArcOnEvent and AddArcOffEvent, so
 * a subclass can change how they are attached.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;

using Raltevio.Rise.Event;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Rise.ApplicationLayer.Managers;

using Raltevio.Processor.Igm.Default.MainProcessor;
using Raltevio.Processor.Igm.Welding.Processes.Events;
using Raltevio.Processor.Igm.Welding.AuxiliaryMenus.IgmWelding;
using Raltevio.Processor.Igm.Welding.AuxiliaryMenus.IgmWeldingWithTouchSensing;
using Raltevio.Rise.BaseClasses.Application.Types;

namespace Raltevio.Processor.Igm.Welding.MainProcessor
{
    internal class MainProcessorIgmWelding : MainProcessorIgm
    {
        internal override PathNode EditPlungeMove(CbtNode operation, PathNode point)
        {
            var applicationType = OperationManager.GetApplicationType(operation);
            var isWelding = applicationType == ApplicationType.Welding;
            // For touch sensing, a point qualifies only if it implements IWeldingWithTouchSensing
            // and has IsTouchSensingPoint false. A touch-sensing point, or a point of another
            // type, gets no arc event.
            var isWeldingWithTouchSensing = applicationType == ApplicationType.WeldingWithTouchSensing && point is IWeldingWithTouchSensing weldingWithTouchSensingPoint && !weldingWithTouchSensingPoint.IsTouchSensingPoint;

            if (isWelding || isWeldingWithTouchSensing)
            {
                var weldingParameter = string.Empty;
                // The application type equals at most one of the two values, so only one branch
                // runs. The parameter comes from the menu that matches the operation's type.
                if (isWelding)
                {
                    weldingParameter = IgmWeldingAuxiliaryMenu.GetWeldingParameter(operation, true);
                }
                if (isWeldingWithTouchSensing)
                {
                    weldingParameter = IgmWeldingWithTouchSensingAuxiliaryMenu.GetWeldingParameter(operation, true);
                }

                // The returned node replaces point, so the caller receives the node that
                // AddEventToPathPoint handed back.
                point = AddArcOnEvent(operation, point, EventIndex.Plunge, weldingParameter);
            }

            return point;
        }

        internal override PathNode EditRetractMove(CbtNode operation, PathNode point)
        {
            var applicationType = OperationManager.GetApplicationType(operation);
            var isWelding = applicationType == ApplicationType.Welding;
            var isWeldingWithTouchSensing = applicationType == ApplicationType.WeldingWithTouchSensing && point is IWeldingWithTouchSensing weldingWithTouchSensingPpoint && !weldingWithTouchSensingPpoint.IsTouchSensingPoint;

            if (isWelding || isWeldingWithTouchSensing)
            {
                point = AddArcOffEvent(operation, point, EventIndex.Retract);
            }

            return point;
        }

        #region Virtual methods
        internal virtual PathNode AddArcOnEvent(CbtNode operationNode, PathNode point, EventIndex eventIndex, string weldingParameter)
        {
            point = PointManager.AddEventToPathPoint(new ArcOn() { WeldingParameter = weldingParameter }, eventIndex, point, operationNode);

            return point;
        }

        internal virtual PathNode AddArcOffEvent(CbtNode operationNode, PathNode point, EventIndex eventIndex)
        {
            point = PointManager.AddEventToPathPoint(new ArcOff(), eventIndex, point, operationNode);

            return point;
        }
        #endregion
    }
}
