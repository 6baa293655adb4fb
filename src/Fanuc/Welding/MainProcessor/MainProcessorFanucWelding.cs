/*
 * Adds Fanuc welding and touch-sensing events to the path points of each operation, with the
 * behaviour chosen by the operation's application type. Before the point walk, touch offset
 * position registers are reserved and the touch group data is built. During the walk, search,
 * search-direction, touch offset, weld, weave and seam-tracking events are inserted. After the
 * walk, the last register used is recorded. For welding with embedded touch sensing, the counters
 * and current group kept in properties carry state from one point to the next, so points must be
 * visited in path order. Registers are numbered from a fixed start or continue after the previous
 * touch operation in the program.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Fanuc.Default.MainProcessor;
using Raltevio.Processor.Fanuc.Welding.AuxiliaryMenus;
using Raltevio.Processor.Fanuc.Welding.AuxiliaryMenus.FanucTouchSensing;
using Raltevio.Processor.Fanuc.Welding.AuxiliaryMenus.FanucWelding;
using Raltevio.Processor.Fanuc.Welding.AuxiliaryMenus.FanucWeldingWithTouchSensing;
using Raltevio.Processor.Fanuc.Welding.Processes.Events;
using Raltevio.Processor.Fanuc.Welding.Processes.ProcessMenus;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Application.Data;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Rise.Event;
using System;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace Raltevio.Processor.Fanuc.Welding.MainProcessor
{
    /// <summary>
    /// Main processor for Fanuc welding and touch sensing operations.
    /// </summary>
    internal class MainProcessorFanucWelding : MainProcessorFanuc
    {
        #region properties

        /// <summary>
        /// Group data for the current embedded-touch-sensing operation, built in
        /// EditWeldingWithEmbeddedTouchSensingOperation and filled while points are walked. It
        /// holds each group's register, touch positions, expected touch count and the weld section
        /// it belongs to.
        /// </summary>
        internal virtual FanucWeldingWithTouchSensingData FanucWeldingWithTouchSensingData { get; set; }
        /// <summary>
        /// Index of the touch group being recorded, which is also the number of groups finished so
        /// far. It is advanced when a group's retract point is reached, and used afterwards to work
        /// out the last register.
        /// </summary>
        internal virtual int CompletedTouchSenseGroupCount { get; set; }
        /// <summary>
        /// Number of weld sections finished so far. A group's WeldSectionIndex is compared with it
        /// to find which groups may offset the current weld section.
        /// </summary>
        internal virtual int CompletedWeldSectionCount { get; set; }
        /// <summary>
        /// Number of touch points recorded in the current group. It is reset to 0 when the group's
        /// search is closed, and a value of 0 marks the start of a new group.
        /// </summary>
        internal virtual int CompletedTouchSenseCount { get; set; }
        /// <summary>
        /// Group whose register drives the active touch offset. It is compared against the closest
        /// group at each weld point to detect when the offset must be switched.
        /// </summary>
        internal virtual FanucTouchSenseGroup CurrentClosestTouchSenseGroup { get; set; }

        #endregion // properties

        #region overriden methods

        internal override void EditOperationBeforeAllPointEdits(CbtNode operation)
        {
            // Base edits run first, then the application-specific setup adds its own events or
            // register numbers. Application types not listed here get only the base behaviour.
            base.EditOperationBeforeAllPointEdits(operation);
            // The setup differs by type. Touch sensing reserves one register. Welding reuses a
            // register from a referenced operation. Embedded touch sensing reserves a first
            // register and prepares group data for the point walk.
            switch (OperationManager.GetApplicationType(operation))
            {
                case ApplicationType.TouchSensing:
                    EditTouchSensingOperation(operation);
                    break;

                case ApplicationType.Welding:
                    EditWeldingOperation(operation);
                    break;

                case ApplicationType.WeldingWithEmbeddedTouchSensing:
                    EditWeldingWithEmbeddedTouchSensingOperation(operation);
                    break;
            }
        }

        /// <summary>
        /// Each case walks the points in path order through the application-specific edit, then the
        /// common EditPoint. Any other type falls back to the base walk.
        /// </summary>
        internal override void EditAllPoints(CbtNode operation)
        {
            var appType = OperationManager.GetApplicationType(operation);
            switch (appType)
            {
                case ApplicationType.TouchSensing:
                    // Each step may return a different node after events are added, so the next
                    // point is taken from the returned node rather than the original. The empty
                    // body is deliberate because all work happens in the iterator clause.
                    for (var point = OperationManager.GetFirstPoint(operation);
                        point != null;
                        point = EditTouchSensingOperationPoint(operation, point), 
                        point = EditPoint(operation, point), 
                        point = PointManager.NextPoint(point, operation))
                    { /* Explicitly empty. */ }
                    break;

                case ApplicationType.Welding:
                    // Same walk for plain welding. Its point edit returns the point unchanged, so
                    // only EditPoint alters these points.
                    for (var point = OperationManager.GetFirstPoint(operation);
                        point != null;
                        point = EditWeldingOperationPoint(operation, point),
                        point = EditPoint(operation, point),
                        point = PointManager.NextPoint(point, operation))
                    { /* Explicitly empty. */ }
                    break;

                case ApplicationType.WeldingWithEmbeddedTouchSensing:
                    // For embedded touch sensing, the point edit reads and updates the shared
                    // counters, so this walk must visit points strictly in order and only once per
                    // generation.
                    for (var point = OperationManager.GetFirstPoint(operation);
                        point != null;
                        point = EditWeldingWithTouchSensingOperationPoint(operation, point),
                        point = EditPoint(operation, point),
                        point = PointManager.NextPoint(point, operation))
                    { /* Explicitly empty. */ }
                    break;

                default:
                    base.EditAllPoints(operation);
                    break;
            }
        }

        #endregion // overriden methods

        #region methods

        internal virtual void EditTouchSensingOperation(CbtNode operationNode)
        {
            // A touch sensing operation uses a single register, so the first and last register
            // numbers are both set to the same index. GetNextAvailableTouchOffsetRegistry can then
            // continue after it for the next touch operation.
            var startOffsetRegistraryIndex = GetNextAvailableTouchOffsetRegistry(operationNode);

            FanucTouchSensingAuxiliaryMenu.SetFirstTouchOffsetRegistryNumber(operationNode, startOffsetRegistraryIndex);
            FanucTouchSensingAuxiliaryMenu.SetLastTouchOffsetRegistryNumber(operationNode, startOffsetRegistraryIndex);

            // The search is switched on before the first point and off after the last one. The
            // register number is formatted as a position register reference, for example 7 gives
            // PR[7].
            PointManager.AddEventToPathPoint(
                new SearchOn()
                {
                    SearchScheduleProcess = FanucTouchSensingAuxiliaryMenu.GetSearchSchedule(operationNode),
                    TouchSensingOffset = "PR[" + startOffsetRegistraryIndex + "]",
                },
                EventIndex.Pre, OperationManager.GetFirstPoint(operationNode), operationNode);

            PointManager.AddEventToPathPoint(
                new SearchOff(),
                EventIndex.Post, OperationManager.GetLastPoint(operationNode), operationNode);
        }

        internal virtual void EditWeldingOperation(CbtNode operationNode)
        {
            // A welding operation with no linked touch sensing operation gets no touch offset
            // events at all.
            var touchSensingOperationNode = OperationManager.GetTouchSensingOperation(operationNode, OperationCbtRoot);
            if (touchSensingOperationNode is null)
            {
                return;
            }

            // The register is read from whichever kind of operation performed the search. For any
            // other referenced type, the user is warned and the program's starting register number
            // is used instead.
            int touchOffsetRegistryNumber;
            switch (OperationManager.GetApplicationType(touchSensingOperationNode))
            {
                case ApplicationType.TouchSensing:
                    touchOffsetRegistryNumber =
                        FanucTouchSensingAuxiliaryMenu.GetFirstTouchOffsetRegistryNumber(touchSensingOperationNode);
                    break;

                case ApplicationType.WeldingWithEmbeddedTouchSensing:
                    touchOffsetRegistryNumber = FanucWeldingWithTouchSensingAuxiliaryMenu
                        .GetFirstTouchOffsetRegistryNumber(touchSensingOperationNode);
                    break;

                default:
                    NotifyUser($"WARNING: {OperationManager.GetOperationName(operationNode)} references an invalid operation. Default offset register will be applied.", 
                        true, true);
                    touchOffsetRegistryNumber = FanucWeldingProcessMenu.GetTouchOffsetRegistryStartingNumber(ProgramNode);
                    break;
            }

            // The touch offset stays active from before the first point until after the last point
            // of the welding operation.
            PointManager.AddEventToPathPoint(
                new TouchOffsetOn()
                {
                    TouchSensingOffset = "PR[" + touchOffsetRegistryNumber + "]",
                },
                EventIndex.Pre, OperationManager.GetFirstPoint(operationNode), operationNode);

            PointManager.AddEventToPathPoint(
                new TouchOffsetOff(),
                EventIndex.Post, OperationManager.GetLastPoint(operationNode), operationNode);
        }

        internal virtual void EditWeldingWithEmbeddedTouchSensingOperation(CbtNode operationNode)
        {
            // Only the first register is set here. The last one depends on how many touch groups
            // are found during the point walk, and is written in EditOperationAfterAllPointEdits.
            var nextAvailableTouchOffsetRegistry = GetNextAvailableTouchOffsetRegistry(operationNode);
            FanucWeldingWithTouchSensingAuxiliaryMenu.SetFirstTouchOffsetRegistryNumber(operationNode, nextAvailableTouchOffsetRegistry);

            // Fresh group data is built for each operation of this type, replacing that of any
            // earlier operation.
            FanucWeldingWithTouchSensingData = 
                new FanucWeldingWithTouchSensingData(operationNode.GetComponent<WeldingWithTouchSensingApplicationData>());
        }

        internal virtual PathNode EditTouchSensingOperationPoint(CbtNode operationNode, PathNode pathNode)
        {
            // Only touch points get a search-direction event. Approach and retract points pass
            // through unchanged.
            if (IsTouchPoint(operationNode, pathNode))
            {
                pathNode = EditTouchPoint(operationNode, pathNode);
            }

            return pathNode;
        }

        /// <summary>
        /// Plain welding needs no per-point change. Weld start and end are handled in
        /// EditFirstPointOfContact and EditLastPointOfContact.
        /// </summary>
        internal virtual PathNode EditWeldingOperationPoint(CbtNode operationNode, PathNode pathNode)
        {
            return pathNode;
        }

        internal virtual PathNode EditWeldingWithTouchSensingOperationPoint(CbtNode operationNode, PathNode point)
        {         
            // Touch-sensing points go through three checks in a fixed order: search start, touch,
            // and search retract. Any other point is treated as part of a weld section.
            if (point is IWeldingWithTouchSensing setting && setting.IsTouchSensingPoint)
            { 
                // if search on
                if (IsSearchStartPoint(operationNode, point) && CompletedTouchSenseCount == 0)
                {
                    // Each group gets its own register, counted from the operation's first
                    // register. For example, a first register of 20 with two groups already done
                    // gives PR[22]. The number is stored on the group so that weld points can
                    // later refer to it.
                    int touchOffsetRegistryNumber = FanucWeldingWithTouchSensingAuxiliaryMenu.
                        GetFirstTouchOffsetRegistryNumber(operationNode) + CompletedTouchSenseGroupCount;

                    FanucWeldingWithTouchSensingData.FanucTouchGroupsData[CompletedTouchSenseGroupCount]
                        .Register = touchOffsetRegistryNumber;

                    point = PointManager.AddEventToPathPoint(
                        new SearchOn()
                        {
                            SearchScheduleProcess =
                                FanucWeldingWithTouchSensingAuxiliaryMenu.GetSearchSchedule(operationNode),
                            TouchSensingOffset = "PR[" + touchOffsetRegistryNumber + "]",
                        },
                        EventIndex.Pre, point, operationNode);
                }

                // if touch point and touch sensing part
                if (IsTouchPoint(operationNode, point))
                {
                    // The search-direction event is added first, and the touch position is then
                    // recorded on the returned node.
                    point = EditTouchPoint(operationNode, point);
                    
                    // On the first touch of a group, positions left from an earlier run are
                    // cleared so that the list holds only this pass's touches.
                    if (FanucWeldingWithTouchSensingData.FanucTouchGroupsData[CompletedTouchSenseGroupCount]
                            .TouchSensePositions.Any() && CompletedTouchSenseCount == 0)
                    {
                        FanucWeldingWithTouchSensingData.FanucTouchGroupsData[CompletedTouchSenseGroupCount]
                            .TouchSensePositions.Clear();
                    }

                    FanucWeldingWithTouchSensingData.FanucTouchGroupsData[CompletedTouchSenseGroupCount]
                        .TouchSensePositions.Add(PointManager.Position(point));

                    ++CompletedTouchSenseCount;
                }

                // if search off (last point)
                if (IsSearchRetractPoint(operationNode, point) &&
                    CompletedTouchSenseCount ==
                    FanucWeldingWithTouchSensingData.FanucTouchGroupsData[CompletedTouchSenseGroupCount].TouchCount)
                {
                    point = PointManager.AddEventToPathPoint(
                        new SearchOff(),
                        EventIndex.Post, point, operationNode);

                    FanucWeldingWithTouchSensingData.FanucTouchGroupsData[CompletedTouchSenseGroupCount]
                        .WeldSectionIndex = CompletedWeldSectionCount;

                    ++CompletedTouchSenseGroupCount;
                    CompletedTouchSenseCount = 0;
                }
            }
            else
            {
                // For a weld point, the candidates are the groups tied to the current weld section
                // that have recorded positions. The one nearest this point by
                // GetDistanceFromAverage is chosen. With no candidate the point is returned
                // without a touch offset.
                var firstOrDefault = FanucWeldingWithTouchSensingData.FanucTouchGroupsData
                    .Where(group => group.WeldSectionIndex == CompletedWeldSectionCount)
                    .Where(group => group.TouchSensePositions.Any())
                    .OrderBy(group => group.GetDistanceFromAverage(point))
                    .FirstOrDefault();

                if (firstOrDefault == null)
                {
                    return point;
                }

                // A weld point that follows a touch-sensing point, or has no previous point,
                // starts a weld section. The offset is opened there with the nearest group's
                // register. Because the current group is set here, the switch check below does
                // nothing on the same point.
                if (PointManager.PreviousPoint(point, operationNode, -1) is IWeldingWithTouchSensing 
                        prevSetting && prevSetting.IsTouchSensingPoint
                    || PointManager.PreviousPoint(point, operationNode, -1) == null)
                {
                    CurrentClosestTouchSenseGroup = firstOrDefault;
                    point = PointManager.AddEventToPathPoint(
                        new TouchOffsetOn()
                        {
                            TouchSensingOffset = "PR[" + firstOrDefault.Register + "]",
                        },
                        EventIndex.Pre, point, operationNode);
                }

                // Inside a section, when a different group becomes nearest, the offset is closed
                // and reopened with the new group's register. Both events are added before the
                // point, in the order they are called.
                if (CurrentClosestTouchSenseGroup != firstOrDefault)
                {
                    CurrentClosestTouchSenseGroup = firstOrDefault;
                    point = PointManager.AddEventToPathPoint(
                        new TouchOffsetOff(),
                        EventIndex.Pre, point, operationNode);
                    point = PointManager.AddEventToPathPoint(
                        new TouchOffsetOn()
                        {
                            TouchSensingOffset = "PR[" + CurrentClosestTouchSenseGroup.Register + "]",
                        },
                        EventIndex.Pre, point, operationNode);
                }

                // A weld point followed by a touch-sensing point, or by nothing, ends the section.
                // The offset is closed after it, and the section count moves on, so later groups
                // match the next section.
                if (PointManager.NextPoint(point, operationNode)
                         is IWeldingWithTouchSensing nextSetting && nextSetting.IsTouchSensingPoint
                         || PointManager.NextPoint(point, operationNode) == null)
                {
                    point = PointManager.AddEventToPathPoint(
                        new TouchOffsetOff(),
                        EventIndex.Post, point, operationNode);
                    ++CompletedWeldSectionCount;
                }
            }

            return point;
        }

        internal override PathNode EditFirstPointOfContact(CbtNode operation, PathNode point)
        {
            // Only a Welding operation, or a non-touch point of an embedded-touch-sensing
            // operation, starts a weld here. The two flags select which auxiliary menu the weld
            // settings are read from.
            bool isTouchSensingPart = OperationManager.GetApplicationType(operation) == ApplicationType.Welding;
            bool isWeldingWithTouchSensingPart = OperationManager.GetApplicationType(operation) ==
                                                 ApplicationType.WeldingWithEmbeddedTouchSensing &&
                                                 point is IWeldingWithTouchSensing setting && 
                                                 !setting.IsTouchSensingPoint;

            if (isTouchSensingPart || isWeldingWithTouchSensingPart)
            {
                // These defaults apply only if neither flag is set, and that case never reaches
                // the event code.
                int seamTrackingStatus = 0;
                int seamTrackingNumber = 0;
                double rootPassMemorizationNumber = 0;
                string weldScheduleProcess = string.Empty;
                int weavingStatus = 0;
                WeaveType weavePattern = WeaveType.Circle;
                int weaveSchedule = 0;

                if (isTouchSensingPart)
                {
                    seamTrackingStatus = FanucWeldingAuxiliaryMenu.GetSeamTrackingStatus(operation);
                    seamTrackingNumber = FanucWeldingAuxiliaryMenu.GetSeamTrackingNumber(operation);
                    rootPassMemorizationNumber = FanucWeldingAuxiliaryMenu.GetRootPassMemorizationRegistryNumber(operation);
                    weldScheduleProcess = FanucWeldingAuxiliaryMenu.GetWeldStartScheduleProcess(operation);
                    weavingStatus = FanucWeldingAuxiliaryMenu.GetWeavingStatus(operation);
                    weavePattern = (WeaveType)FanucWeldingAuxiliaryMenu.GetWeavePattern(operation);
                    weaveSchedule = FanucWeldingAuxiliaryMenu.GetWeaveSchedule(operation);
                }

                if (isWeldingWithTouchSensingPart)
                {
                    seamTrackingStatus = FanucWeldingWithTouchSensingAuxiliaryMenu.GetSeamTrackingStatus(operation);
                    seamTrackingNumber = FanucWeldingWithTouchSensingAuxiliaryMenu.GetSeamTrackingNumber(operation);
                    rootPassMemorizationNumber = FanucWeldingWithTouchSensingAuxiliaryMenu.GetRootPassMemorizationRegistryNumber(operation);
                    weldScheduleProcess = FanucWeldingWithTouchSensingAuxiliaryMenu.GetWeldStartScheduleProcess(operation);
                    weavingStatus = FanucWeldingWithTouchSensingAuxiliaryMenu.GetWeavingStatus(operation);
                    weavePattern = (WeaveType)FanucWeldingWithTouchSensingAuxiliaryMenu.GetWeavePattern(operation);
                    weaveSchedule = FanucWeldingWithTouchSensingAuxiliaryMenu.GetWeaveSchedule(operation);
                }
                
                // The weld is always switched on after this point. Weaving and seam tracking are
                // added only when their status equals 1, each after the node returned by the
                // previous call.
                point = PointManager.AddEventToPathPoint(
                    new WeldOn()
                    {
                        WeldOnCommand = FanucWeldingProcessMenu.GetWeldOnCommand(ProgramNode),
                        WeldScheduleProcess = weldScheduleProcess,
                    },
                    EventIndex.Post, point, operation);

                if (weavingStatus == 1)
                {
                    point = PointManager.AddEventToPathPoint(
                        new WeaveOn()
                        {
                            WeaveOnCommand = FanucWeldingProcessMenu.GetWeaveOnCommand(ProgramNode), 
                            WeavePattern = weavePattern,
                            WeaveSchedule = weaveSchedule
                        },
                        EventIndex.Post, point, operation);
                }

                if (seamTrackingStatus == 1)
                {
                    point = PointManager.AddEventToPathPoint(
                        new SeamTrackingOn()
                        {
                            SeamTrackingOnCommand = FanucWeldingProcessMenu.GetSeamTrackingOnCommand(ProgramNode),
                            SeamTrackingNumber = seamTrackingNumber,
                            RootPassMemorizationCommand = FanucWeldingProcessMenu.GetRootPassMemorizationCommand(ProgramNode),
                            RootPassMemorizationNumber = rootPassMemorizationNumber,
                        },
                        EventIndex.Post, point, operation);
                }
            }

            return point;
        }

        internal override PathNode EditLastPointOfContact(CbtNode operation, PathNode point)
        {
            // Base edits run before the weld-off events are added.
            point = base.EditLastPointOfContact(operation, point);

            // The same selection as in EditFirstPointOfContact decides which menu supplies the end
            // settings.
            bool isTouchSensingPart = OperationManager.GetApplicationType(operation) == ApplicationType.Welding;
            bool isWeldingWithTouchSensingPart = OperationManager.GetApplicationType(operation) ==
                                                 ApplicationType.WeldingWithEmbeddedTouchSensing &&
                                                 point is IWeldingWithTouchSensing setting &&
                                                 !setting.IsTouchSensingPoint;

            if (isTouchSensingPart || isWeldingWithTouchSensingPart)
            {
                string weldScheduleProcess = string.Empty;
                int weavingStatus = 0;
                int seamTrackingStatus = 0;

                if (isTouchSensingPart)
                {
                    weavingStatus = FanucWeldingAuxiliaryMenu.GetWeavingStatus(operation);
                    weldScheduleProcess = FanucWeldingAuxiliaryMenu.GetWeldEndScheduleProcess(operation);
                    seamTrackingStatus = FanucWeldingAuxiliaryMenu.GetSeamTrackingStatus(operation);
                }

                if (isWeldingWithTouchSensingPart)
                {
                    weavingStatus = FanucWeldingWithTouchSensingAuxiliaryMenu.GetWeavingStatus(operation);
                    weldScheduleProcess = FanucWeldingWithTouchSensingAuxiliaryMenu.GetWeldEndScheduleProcess(operation);
                    seamTrackingStatus = FanucWeldingWithTouchSensingAuxiliaryMenu.GetSeamTrackingStatus(operation);
                }

                
                // Weld off is added first, then weave off and seam tracking off when their status
                // equals 1, each after the returned node.
                point = PointManager.AddEventToPathPoint(
                    new WeldOff()
                    {
                        WeldOffCommand = FanucWeldingProcessMenu.GetWeldOffCommand(ProgramNode),
                        WeldScheduleProcess = weldScheduleProcess,
                    },
                    EventIndex.Post, point, operation);

                if (weavingStatus == 1)
                {
                    point = PointManager.AddEventToPathPoint(
                        new WeaveOff()
                        {
                           WeaveOffCommand = FanucWeldingProcessMenu.GetWeaveOffCommand(ProgramNode)
                        },
                        EventIndex.Post, point, operation);
                }

                if (seamTrackingStatus == 1)
                {
                    point = PointManager.AddEventToPathPoint(
                        new SeamTrackingOff()
                        {
                            SeamTrackingOffCommand = FanucWeldingProcessMenu.GetSeamTrackingOffCommand(ProgramNode)
                        },
                        EventIndex.Post, point, operation);
                }
            }

            return point;
        }

        internal virtual PathNode EditTouchPoint(CbtNode operationNode, PathNode point)
        {
            // Pre2 is the event slot used for the search direction. The direction comes from the
            // move into this touch point from the point before it.
            point = PointManager.AddEventToPathPoint(
                new SearchDirection()
                {
                    SearchDirectionVector = SearchDirectionCalculation(operationNode, point)
                },
                EventIndex.Pre2, point, operationNode);

            return point;
        }

        internal override void EditOperationAfterAllPointEdits(CbtNode operation)
        {
            // After the walk, CompletedTouchSenseGroupCount gives the last register as first +
            // count - 1. For example, a first register of 5 with 3 groups gives 7. With no groups,
            // the last register is one less than the first.
            base.EditOperationAfterAllPointEdits(operation);

            switch (OperationManager.GetApplicationType(operation))
            {
                case ApplicationType.WeldingWithEmbeddedTouchSensing:
                    var offsetRegistryNumber = FanucWeldingWithTouchSensingAuxiliaryMenu.
                        GetFirstTouchOffsetRegistryNumber(operation);
                    FanucWeldingWithTouchSensingAuxiliaryMenu.
                        SetLastTouchOffsetRegistryNumber(operation, offsetRegistryNumber + 
                                                                    CompletedTouchSenseGroupCount - 1);
                    break;
            }
        }

        /// <summary>
        /// Returns the program's starting register by default. When the numbering method is 1,
        /// numbering continues after the last touch sensing or embedded-touch-sensing operation
        /// placed before this one.
        /// </summary>
        internal virtual int GetNextAvailableTouchOffsetRegistry(CbtNode operationNode)
        {
            int nextTouchSensingRegistry = FanucWeldingProcessMenu.
                GetTouchOffsetRegistryStartingNumber(ProgramNode);
            if (FanucWeldingProcessMenu.
                GetTouchOffsetNumberingMethod(ProgramNode) == 1)
            {
                // Only operations placed before this one are scanned. For example, with a start of
                // 10 and an earlier touch operation whose last register is 12, the result is 13.
                // If no such operation exists, the start is kept.
                var lastTouchOperation = ProgramManager.GetOperationNodes(ProgramNode).
                        TakeWhile(op => op != operationNode).
                        LastOrDefault(op => OperationManager.GetApplicationType(op) == ApplicationType.TouchSensing ||
                                            OperationManager.GetApplicationType(op) == ApplicationType.WeldingWithEmbeddedTouchSensing);
                if (lastTouchOperation != null)
                {
                    switch (OperationManager.GetApplicationType(lastTouchOperation))
                    {
                        case ApplicationType.TouchSensing:
                            nextTouchSensingRegistry =
                                FanucTouchSensingAuxiliaryMenu.GetLastTouchOffsetRegistryNumber(lastTouchOperation) + 1;
                            break;

                        case ApplicationType.WeldingWithEmbeddedTouchSensing:
                            nextTouchSensingRegistry =
                                FanucWeldingWithTouchSensingAuxiliaryMenu.GetLastTouchOffsetRegistryNumber(lastTouchOperation) + 1;
                            break;
                    }
                }
            }

            return nextTouchSensingRegistry;
        }

        /// <summary>
        /// A point counts as a search start when the next point is a touch point. A point with no
        /// next point never counts.
        /// </summary>
        internal virtual bool IsSearchStartPoint(CbtNode operationNode, PathNode point)
        {
            PathNode nextPoint = PointManager.NextPoint(point, operationNode);
            return nextPoint != null && IsTouchPoint(operationNode, nextPoint);
        }

        /// <summary>
        /// A point counts as a search retract when the previous point is a touch point. The first
        /// point never counts.
        /// </summary>
        internal virtual bool IsSearchRetractPoint(CbtNode operationNode, PathNode point)
        {
            PathNode previousPoint = PointManager.PreviousPoint(point, operationNode);
            return previousPoint != null && IsTouchPoint(operationNode, previousPoint);
        }

        internal override bool IsProgramInputValid(CbtNode operation)
        {
            // Group data is built for every embedded-touch-sensing operation in the program, to
            // check that its stored touch sensing data can be read. The result is discarded.
            foreach (var operationNode in ProgramManager.GetOperationNodes(ProgramNode))
            {
                if (OperationManager.GetApplicationType(operationNode) ==
                    ApplicationType.WeldingWithEmbeddedTouchSensing)
                {
                    try
                    {
                        new FanucWeldingWithTouchSensingData(
                            operationNode.GetComponent<WeldingWithTouchSensingApplicationData>());
                    }
                    catch (Exception e)
                    {
                        // The error is shown only while the first operation of the setup is
                        // checked, so the message is not repeated for each operation that calls
                        // this. False is returned either way.
                        if (operation == SetupManager.GetOperationNodes(SetupNode).First())
                        {
                            NotifyUser($"ERROR: Touch sensing data is missing. Please force {OperationManager.GetOperationName(operationNode)} regeneration in the task pane.", true, false);
                            Common.Default.MainProcessor.MainProcessor.Logger.Info(e.Source);
                        }

                        return false;
                    }
                }
            }

            return true;
        }

        // ReSharper disable once UnusedMember.Global
        protected internal string SearchDirectionCalculation(CbtNode operationNode, PathNode point)
        {
            // Gets the move vector from the previous point to this one, both expressed in the user
            // frame.
            Vector3 pointDirection = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot).Position
                                     - PointManager.PathPointFrameInUserFrame(PointManager.PreviousPoint(point, operationNode), operationNode, SceneCbtRoot).Position;

            // The axis with the largest absolute component becomes the direction, and its sign
            // picks plus or minus. For example, (1, -5, 2) has its largest absolute value on Y
            // with a negative sign, so the result is -Y.
            var array = (new double[]
                { System.Math.Abs(pointDirection.X), System.Math.Abs(pointDirection.Y), System.Math.Abs(pointDirection.Z) });
            // On a tie, IndexOf returns the first match, so X is preferred over Y and Y over Z. A
            // zero component is not greater than 0, so a zero vector gives -X.
            int maxIndex = Array.IndexOf(array, array.Max());
            switch (maxIndex)
            {
                case 0:
                    return pointDirection.X > 0 ? "X" : "-X";
                case 1:
                    return pointDirection.Y > 0 ? "Y" : "-Y";
                case 2:
                    return pointDirection.Z > 0 ? "Z" : "-Z";
            }

            return "X";
        }

        #endregion // methods
    }
}
