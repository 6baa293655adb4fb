/*
 * Adds this device's steps on top of the common MainProcessor: renaming the program to four
 * digits, choosing whether tool change events are forced, inserting the tool change macro events
 * and warning about points with large J4 or J6 values. Each step reads its switches from
 * SlimProcessorSwitches for ProgramNode with caching on. Run and EditOperationBeforeAllPointEdits
 * call the base implementation and then add their own work, while AddToolChangeMacroEvent does not
 * call the base version.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.MainProcessor;
using Raltevio.Processor.Slim.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Processor.Slim.Default.Processes.Events;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Slim.Default.MainProcessor
{
    /// <summary>
    /// This should be the bulk of this device's processor at a low level.
    /// The main processor should take the information in the ProgramNode and turn it into the appropriate device program.
    /// </summary>
    internal abstract class MainProcessorSlim : Common.Default.MainProcessor.MainProcessor
    {
        /// <summary>
        /// Perform the steps needed to create the processor file.
        /// </summary>
        internal override void Run(CbtNode operationNode)
        {
            base.Run(operationNode);

            // Only the first operation node of the program triggers the rename, so it happens once
            // per program. The trailing digit run is formatted to at least four digits: "PRG12"
            // gives "12", then 12, then "0012". Likewise "A007" gives "0007" and "12345" stays
            // "12345". A name with no trailing digits, or with digits too large for int, is left
            // unchanged. First() throws if the program has no operation nodes.
            if (operationNode == ProgramManager.GetOperationNodes(ProgramNode).First())
            {
                var numbersRegex = new Regex(@"\d+$");
                var programNameMatch = numbersRegex.Match(ProgramManager.GetProgramName(ProgramNode));
                if (programNameMatch.Success)
                {
                    if (int.TryParse(programNameMatch.Value, out var programNumber))
                    {
                        ProgramNode.UpdateComponent("ProgramName", programNumber.ToString("0000"), true);
                    }
                }
            }
        }

        /*--------------------------------------General Functions--------------------------------------*/
        /// <summary>
        /// Perform the needed pre-steps for editing points.
        /// </summary>
        internal override void EditOperationBeforeAllPointEdits(CbtNode operation)
        {
            // Output type 2 forces tool change events, and the first-tool-change-before-home flag
            // is cleared. Both are assigned before the base call runs, and the joint check runs
            // after it, on the edited points.
            IsToolChangeEventForced = SlimProcessorSwitches.GetToolChangeOutputType(ProgramNode) == 2;
            IsFirstToolChangeOutputBeforeHome = false;
            base.EditOperationBeforeAllPointEdits(operation);
            CheckForMultiTurnMoves(operation);
        }

        /// <summary>
        /// Adds a tool change macro event to the point
        /// </summary>
        internal override PathNode AddToolChangeMacroEvent(CbtNode operation, PathNode point)
        {
            // Type 1 skips both events and returns the point unchanged. For any other type, a
            // Letvi event with the global variable number and the operation's tool id is added,
            // then a CallP event with the macro program number, both at PreMotion. Each call's
            // returned point is reassigned, so the second event is added to the point the first
            // call returned.
            if (SlimProcessorSwitches.GetToolChangeOutputType(ProgramNode) != 1)//"Disable")
            {
                point = PointManager.AddEventToPathPoint(new Letvi()
                { ToolChangeGlobalVariableNumber = SlimProcessorSwitches.GetToolChangeGlobalVariableNumber(ProgramNode), ToolNumber = OperationManager.GetTcpId(operation) }, EventIndex.PreMotion, point, operation);
                point = PointManager.AddEventToPathPoint(new CallP()
                {
                    ProgramNumber = SlimProcessorSwitches.GetToolChangeProgramNumber(ProgramNode), ForceCoordOutput = true
                }, EventIndex.PreMotion, point, operation);
                
            }

            return point;
        }    

        internal virtual void CheckForMultiTurnMoves(CbtNode operationNode)
        {
            // Walks the points from the first until NextPoint returns null and stops at the first
            // point whose J4 or J6 magnitude is 180 or more, so each operation gets at most one
            // warning. E.g. J6 = -181 gives 181 and warns, exactly 180 also warns, and 179.9 does
            // not.
            for (PathNode currPoint = OperationManager.GetFirstPoint(operationNode); currPoint != null; currPoint = PointManager.NextPoint(currPoint, operationNode))
            {
                if (System.Math.Abs(PointManager.JointValue(currPoint, JointFormat["J4"])) >= 180 ||
                    System.Math.Abs(PointManager.JointValue(currPoint, JointFormat["J6"])) >= 180)
                {
                    NotifyUser("Warning in " + OperationManager.GetOperationName(operationNode) + ": at least one point has J4 or J6 beyond the +/- 180º range.", true);
                    return;
                }
            }
        }
    }
}
