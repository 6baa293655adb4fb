using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.MainProcessor;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Staubli.Lasman.Processes;
using Raltevio.Processor.Staubli.Lasman.Processes.Events;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Operation.Types;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Staubli.Lasman.MainProcessor
{
    internal class MainProcessorStaubliLasman : Common.Default.MainProcessor.MainProcessor
    {
        internal override void EditOperationAfterAllPointEdits(CbtNode operation)
        {
            base.EditOperationAfterAllPointEdits(operation);

            //Check if last operation is reconfiguration operation
            var processOperations = ProgramManager.GetOperationNodes(ProgramNode).ToArray();
            // The splitting runs once, on the call for the last operation, so every operation has
            // finished its own point edits before any split event is placed.
            if (operation != processOperations.Last()) return;

            //Split operation logics (weld on & off)
            for (var operationIndex = 0; operationIndex < processOperations.Length; operationIndex++)
            {
                var pointCountBeforeExtra = 0; //variable used for counting number of points in operations before the current operation which doesn't contain any event (weld on/off).
                var pointCountAfterExtra = 0; //variable used for counting number of points in operations after the current operation which doesn't contain any event (weld on/off).

                var currentOperationNode = processOperations[operationIndex];
                var referencePoint = OperationManager.GetFirstPoint(currentOperationNode); //variable used for adding event (logic operation split) to the first point of an operation from 'lasmanGroupStart' to 'lasmanGroupEnd' (both are inclusive)
                var referenceOperationNode = currentOperationNode;
                var referencePointEventIndex = EventIndex.Before;
                // Only PrimingOffJobType operations get a logic split. Every other operation is
                // reached only by the backward and forward scans of a neighbouring
                // PrimingOffJobType operation.
                if (OperationManager.GetOperationType(currentOperationNode) == OperationType.PrimingOffJobType)
                {
                    // This walks back to the previous PrimingOffJobType operation and adds up the
                    // points of every operation in between. Each step overwrites the reference, so
                    // the earliest operation in the run supplies it.
                    for (var operationBefore = operationIndex - 1;
                        operationBefore >= 0;
                        operationBefore--)
                    {
                        if (OperationManager.GetOperationType(processOperations[operationBefore]) !=
                            OperationType.PrimingOffJobType)
                        {
                            pointCountBeforeExtra +=
                                OperationManager.GetPointCount(processOperations[operationBefore]);
                        }
                        else
                        {
                            break;
                        }

                        // A PrimingOnJobType operation cannot hold the split itself. The event
                        // goes after the last point of the operation just before it, at
                        // operationBefore - 1. When there is none, the reference stays as it was.
                        if (OperationManager.GetOperationType(processOperations[operationBefore]) ==
                            OperationType.PrimingOnJobType)
                        {
                            if (operationBefore == 0) continue;
                            referenceOperationNode = processOperations[operationBefore - 1];
                            referencePoint = OperationManager.GetLastPoint(referenceOperationNode);
                            referencePointEventIndex = EventIndex.After;
                        }
                        else
                        {
                            referenceOperationNode = processOperations[operationBefore];
                            referencePoint = OperationManager.GetFirstPoint(referenceOperationNode);
                            referencePointEventIndex = EventIndex.Before;
                        }
                    }

                    // Only the last PrimingOffJobType operation takes in the points of the
                    // trailing operations that follow it. Earlier ones leave those points to the
                    // next PrimingOffJobType operation's backward scan.
                    if (currentOperationNode == processOperations.Last(op =>
                            OperationManager.GetOperationType(op) == OperationType.PrimingOffJobType))
                    {
                        for (var operationAfter = operationIndex + 1;
                            operationAfter < processOperations.Length;
                            operationAfter++)
                        {
                            if (OperationManager.GetOperationType(processOperations[operationAfter]) !=
                                OperationType.PrimingOffJobType)
                            {
                                pointCountAfterExtra +=
                                    OperationManager.GetPointCount(processOperations[operationAfter]);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    // The split is placed at the reference, which can lie in an earlier operation.
                    // The points are still counted only within currentOperationNode.
                    ProcessLasmanLogicSplitting(currentOperationNode, referenceOperationNode, referencePoint,
                        referencePointEventIndex, pointCountBeforeExtra, pointCountAfterExtra);
                }
            }
        }

        /// <summary>
        /// This splits one operation into segments, each holding the points before, between and
        /// after a ToolOn/ToolOff pair. For example, P1, P2 (ToolOn), P3, P4 (ToolOff), P5 gives
        /// before 1, between 2, after 2. The extras are added to the first segment's before count
        /// and the last segment's after count.
        /// </summary>
        internal virtual void ProcessLasmanLogicSplitting(CbtNode operationNode, CbtNode referenceOperationNode,
            PathNode referencePoint, EventIndex referencePointEventIndex, int pointCountBeforeExtra,
            int pointCountAfterExtra)
        {
            //current counter just for ToolOn/ToolOff transition (because this is the only move which contains lasman logic inside)            
            var pointCountBefore = 0; //variable used for counting number of points in current operation before a weld-on point
            var pointCountBetween = 0; //variable used for counting number of points in current operation between a weld-on point and a weld-off point
            var pointCountAfter = 0; //variable used for counting number of points in current operation after a weld-off point

            #region Add event (logic operation split) to each point of current operation (including point before/after operation for initialization)

            var weldOn = false;
            var weldOnReset = false;
            for (var point = OperationManager.GetFirstPoint(operationNode);
                point != null;
                point = PointManager.NextPoint(point, operationNode, 1))
            {
                // A ToolOn counts whether it sits before this point or after the previous point,
                // since both mark the same transition.
                if (PointManager.Events(point)?.EventListBefore?.FirstOrDefault(e => e.GetType() == typeof(ToolOn)) !=
                    null || PointManager.PreviousPoint(point, operationNode, -1)?.Events()?.EventListAfter
                        ?.FirstOrDefault(e => e.GetType() == typeof(ToolOn)) != null)
                {
                    //weld on
                    weldOn = true;

                    // The first ToolOn only opens the first segment. Each later ToolOn closes the
                    // segment before it and writes its split event.
                    if (!weldOnReset)
                    {
                        weldOnReset = true;
                    }
                    else
                    {
                        //add operation cut point (logic operation split)
                        if (referencePoint != null)
                        {
                            // The extra points of earlier operations belong only to the first
                            // segment. They are cleared below so later segments don't count them
                            // again.
                            pointCountBefore += pointCountBeforeExtra;
                            // The point just before this ToolOn starts the next segment, where it
                            // is counted as before = 1, so it is taken off this segment's after
                            // count.
                            pointCountAfter--;
                            referencePoint = PointManager.AddEventToPathPoint(new StaubliLasmanLogicOperationSplit
                            {
                                PointCountBefore = pointCountBefore,
                                PointCountBetween = pointCountBetween,
                                PointCountAfter = pointCountAfter
                            }, referencePointEventIndex, referencePoint, referenceOperationNode);
                        }

                        // The next split event goes before the point just before this ToolOn, in
                        // the current operation.
                        referencePoint = PointManager.PreviousPoint(point, operationNode, -1);
                        referenceOperationNode = operationNode;
                        referencePointEventIndex = EventIndex.Before;
                        //store pervious points count as a new operation cut point (because now starting a new operation)
                        pointCountBefore = 1;
                        pointCountBeforeExtra = 0;
                        pointCountBetween = 0;
                        pointCountAfter = 0;
                    }

                    // The ToolOn point itself counts as welding.
                    pointCountBetween++;
                }
                else if (PointManager.Events(point)?.EventListBefore?.FirstOrDefault(e => e.GetType() == typeof(ToolOff)) !=
                         null || PointManager.PreviousPoint(point, operationNode, -1)?.Events()?.EventListAfter
                             ?.FirstOrDefault(e => e.GetType() == typeof(ToolOff)) != null)
                {
                    //weld off
                    weldOn = false;
                    // The ToolOff point counts toward after, not between.
                    pointCountAfter++;
                }
                else
                {
                    if (weldOn)
                    {
                        pointCountBetween++;
                    }
                    else if (weldOnReset)
                    {
                        // Once a weld has started, non-welding points count as after, even when a
                        // later ToolOn follows. That ToolOn then moves one of them into its own
                        // before count.
                        pointCountAfter++;
                    }
                    else
                    {
                        // These points come before the first ToolOn.
                        pointCountBefore++;
                    }
                }
            }

            //add operation cut point (logic operation split)
            if (referencePoint != null)
            {
                // The last segment also takes the points of the trailing operations, when the
                // caller passed any.
                pointCountBefore += pointCountBeforeExtra;
                pointCountAfter += pointCountAfterExtra;
                referencePoint = PointManager.AddEventToPathPoint(new StaubliLasmanLogicOperationSplit
                {
                    PointCountBefore = pointCountBefore,
                    PointCountBetween = pointCountBetween,
                    PointCountAfter = pointCountAfter
                }, referencePointEventIndex, referencePoint, referenceOperationNode);
            }

            #endregion
        }
    }
}
