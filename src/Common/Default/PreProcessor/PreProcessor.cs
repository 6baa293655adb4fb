using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Robot;
using Raltevio.Rise.ProcessorPackage;
using Raltevio.Processor.MyProcessorPackage;
using NLog;

namespace Raltevio.Processor.Common.Default.PreProcessor
{
    /// <summary>
    /// Template for one operation: validate, edit once before the points, edit each point, then
    /// edit once after.
    /// </summary>
    public class PreProcessor
    {
        internal static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal virtual CbtNode OperationCbtRoot { get; set; }
        internal virtual CbtNode SceneCbtRoot { get; set; }
        internal virtual RobotFormatter RobotFormatter { get; set; }
        internal virtual MyProcessorPackageBehavior ProcessorPackageBehavior { get; set; }
        internal virtual CbtNode CellSettingsNode { get; set; }
        internal virtual CbtNode SetupNode { get; set; }
        internal virtual CbtNode ProgramNode { get; set; }
        internal virtual Process Process { get; set; }

        internal virtual void NotifyUser(string message, bool outputInLogger = false, bool autoDismiss = true)
        {
            // Sticky messages stay until dismissed; otherwise the message clears itself.
            ProcessorPackageBehavior.Broadcast(autoDismiss ? "DISPLAY_MESSAGE" : "DISPLAY_STICKY_MESSAGE", message);
            if (outputInLogger)
            {
                Logger.Info(message);
            }
        }

        internal virtual void Run(CbtNode operationNode)
        {
            // These nodes are filled before validation so overrides of every step can read them;
            // OperationCbtRoot must already be set.
            CellSettingsNode = CellManager.GetCellSettingsNode(OperationCbtRoot);
            SetupNode = OperationManager.GetSetupNode(operationNode);
            ProgramNode = OperationManager.GetProgramNode(operationNode);
            Process = SetupManager.GetConfiguration(SetupNode).Process;
            // When validation fails none of the edit steps run and the operation is left
            // untouched.
            if (IsProgramInputValid(operationNode))
            {
                EditOperationBeforeAllPointEdits(operationNode);
                EditAllPoints(operationNode);
                EditOperationAfterAllPointEdits(operationNode);
            }
        }

        internal virtual bool IsProgramInputValid(CbtNode operationNode)
        {
            // Can be overridden if a custom program validation function is required
            return true;
        }

        internal virtual void EditOperationBeforeAllPointEdits(CbtNode operationNode)
        {
            // Can be overridden to add custom processing that happens before all the individual points are processed.
        }

        internal virtual void EditOperationAfterAllPointEdits(CbtNode operationNode)
        {
            // Can be overridden to add custom processing that happens after all the individual points are processed.
        }

        internal virtual void EditAllPoints(CbtNode operationNode)
        {
            // The next point is taken from the one EditPoint returns, so an override may replace
            // or insert a point and the walk continues after it; returning null ends the walk
            // early.
            for (PathNode pathNode = OperationManager.GetFirstPoint(operationNode);
                    pathNode != null;
                    pathNode = EditPoint(operationNode, pathNode), pathNode = PointManager.NextPoint(pathNode, operationNode, 1))
            {
                // Keep editing points until there are no more points left in the operation.
            }
        }

        internal virtual PathNode EditPoint(CbtNode operationNode, PathNode point)
        {
            // Returns the original point. Can be overridden to add custom processing for every single individual point.
            return point;
        }
    }
}
