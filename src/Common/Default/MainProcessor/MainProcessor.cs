using System.Collections.Generic;
using System.Linq;
using NLog;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.BaseClasses.Operation;
using Raltevio.Rise.BaseClasses.Operation.Types;
using Raltevio.Rise.BaseClasses.Robot;
using Raltevio.Rise.BaseClasses.Setup;
using Raltevio.Rise.BaseClasses.Tool;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.Event;
using Raltevio.Rise.ProcessorPackage;
using Raltevio.Processor.Common.Default.DeviceMenus.ToolingActivationSettings;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.MyProcessorPackage;
using Raltevio.Math.Algebra;
using PathNode = Raltevio.PathEngine.PathNode;
using Raltevio.Device.Path;
using PathSetting = Raltevio.PathEngine.PathSetting;
using Raltevio.PathEngine.Core.Helpers;
using Raltevio.Rise.BaseClasses.Application;
using Raltevio.PathEngine;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Device;
using Ookii.Dialogs.Wpf;
using Raltevio.Device.Path.Types;
#pragma warning disable 1587

/// <summary>
/// The main processor
/// </summary>

namespace Raltevio.Processor.Common.Default.MainProcessor
{
    internal class MainProcessor
    {
        internal static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal virtual CbtNode OperationCbtRoot { get; set; }
        internal virtual CbtNode SceneCbtRoot { get; set; }
        internal virtual RobotFormatter RobotFormatter { get; set; }
        internal virtual MyProcessorPackageBehavior ProcessorPackageBehavior { get; set; }
        internal virtual Dictionary<string, int> JointFormat { get; set; }
        internal virtual CbtNode CellSettingsNode { get; set; }
        internal virtual CbtNode SetupNode { get; set; }
        internal virtual CbtNode ProgramNode { get; set; }
        internal virtual Process Process { get; set; }
        internal virtual Matrix3X3 ToolMountingOrientation { get; set; }
        internal virtual int ToolingActivationDeactivationCondition { get; set; }
        internal virtual string ToolingActivationMacro { get; set; } = "TOOLON";
        internal virtual string ToolingDeactivationMacro { get; set; } = "TOOLOFF";
        internal virtual bool IsOperationInMultiToolProgram { get; set; }
        internal virtual string ToolChangeMacro { get; set; } = "TOOLCHANGE";
        internal virtual bool IsToolChangeEventForced { get; set; } = false;
        internal virtual int ToolingActivationCondition { get; set; }
        internal virtual int ToolingDeactivationCondition { get; set; }
        internal virtual bool IsFirstToolChangeOutputBeforeHome { get; set; } = true;

        internal virtual void NotifyUser(string message, bool outputInLogger = false, bool autoDismiss = true)
        {
            // With autoDismiss false, the message stays on screen until the user closes it.
            ProcessorPackageBehavior.Broadcast(autoDismiss ? "DISPLAY_MESSAGE" : "DISPLAY_STICKY_MESSAGE", message);
            if (outputInLogger)
                Logger.Info(message);
        }

        /// <summary>
        /// Run the processor.
        /// </summary>
        /// <param name="operationNode">CBT node for the operation</param>
        internal virtual void Run(CbtNode operationNode)
        {
            CellSettingsNode = CellManager.GetCellSettingsNode(OperationCbtRoot);
            SetupNode = OperationManager.GetSetupNode(operationNode);
            ProgramNode = OperationManager.GetProgramNode(operationNode);
            Process = SetupManager.GetConfiguration(SetupNode).Process;
            JointFormat = SetupManager.GetJointFormat(SetupNode);
            ToolMountingOrientation = OperationManager.GetToolMountingOrientation(operationNode);
            // The flag is set when the program's operations use any number of distinct tools other
            // than one, which includes a program with no operations. It is only ever set to true
            // here, never reset.
            if (ProgramManager.GetOperationNodes(ProgramNode).Select(OperationManager.GetTool).Distinct().Count() != 1)
                IsOperationInMultiToolProgram = true;


            // The settings are read before validation and before any edit, so every Edit step sees
            // the menu values. When the menu is not loaded, the defaults stay: the macro names
            // above and 0 for every condition.
            ReadToolActivationMenu(operationNode);
            if (IsProgramInputValid(operationNode))
            {
                // The order matters. Operation-level events are added first, then per-point
                // events, and the after-edit hook runs on the edited path.
                EditOperationBeforeAllPointEdits(operationNode);
                EditAllPoints(operationNode);
                EditOperationAfterAllPointEdits(operationNode);
            }
        }

        /// <summary>
        /// Read tool activation menu.
        /// </summary>
        /// <param name="operation"></param>
        internal virtual void ReadToolActivationMenu(CbtNode operation)
        {
            // When the menu is not loaded, no field is changed, so values already set on this
            // instance are kept.
            if (CommonToolingActivationSettings.IsLoaded(operation))
            {
                ToolingActivationDeactivationCondition = CommonToolingActivationSettings.GetToolingActivationDeactivationCondition(operation, true);
                ToolingActivationMacro = CommonToolingActivationSettings.GetToolingActivationMacro(operation, true);
                ToolingDeactivationMacro = CommonToolingActivationSettings.GetToolingDeactivationMacro(operation, true);
                ToolingActivationCondition = CommonToolingActivationSettings.GetToolingActivationCondition(operation, true);
                ToolingDeactivationCondition = CommonToolingActivationSettings.GetToolingDeactivationCondition(operation, true);
            }
        }

        /// <summary>
        /// Edit operation before all point edits.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        internal virtual void EditOperationBeforeAllPointEdits(CbtNode operation)
        {
            // The First and Last calls with a predicate throw InvalidOperationException when no
            // operation matches. A program must therefore contain at least one non-home operation
            // and at least one Task operation before this runs.
            var operations = ProgramManager.GetOperationNodes(ProgramNode).ToArray();

            // First operation of the program 
            if (operation == operations.First())
                EditFirstOperation(operation);

            // First operation with a motion
            if (operation == operations.First(op => OperationManager.GetOperationType(op) != OperationType.HomeUserFrame))
                EditFirstNoneHomeOperation(operation);

            // First task operation
            if (operation == operations.First(op => OperationManager.GetOperationType(op) == OperationType.Task))
                EditFirstTaskOperation(operation);

            // The first operation that is performed after a tool change

            var previousOperation = OperationManager.GetPreviousOperationNodeInProgram(operation);
            // A tool change is detected by comparing this operation's tool with the previous
            // operation's tool using !=. The first operation has no previous operation and is
            // handled by EditFirstOperation or EditFirstTaskOperation instead.
            if (previousOperation != null && OperationManager.GetTool(operation) != OperationManager.GetTool(previousOperation))
                EditFirstOperationAfterToolChange(operation);

            // The last task operation
            if (operation == operations.Last(op => OperationManager.GetOperationType(op) == OperationType.Task))
                EditLastTaskOperation(operation);

            // Last operation with a motion
            if (operation == operations.Last(op => OperationManager.GetOperationType(op) != OperationType.HomeUserFrame))
                EditLastNoneHomeOperation(operation);

            // Last operation
            if (operation == operations.Last())
                EditLastOperation(operation);
        }

        internal virtual void EditFirstOperation(CbtNode operation)
        {
            // Exactly one of this method and EditFirstTaskOperation emits the initial tool change,
            // chosen by IsFirstToolChangeOutputBeforeHome. Forcing the event also covers
            // single-tool programs.
            if (IsFirstToolChangeOutputBeforeHome && (IsOperationInMultiToolProgram || IsToolChangeEventForced))
            {
                // The TOOL(...) command overwrites ToolChangeMacro, so the value left behind is
                // the one from the most recent tool change.
                ToolChangeMacro = "TOOL(" + OperationManager.GetTcpId(operation) + ")";
                PathNode firstPoint = OperationManager.GetFirstPoint(operation);
                AddToolChangeMacroEvent(operation, firstPoint);
            }
            
        }

        /// <summary>
        /// Edit the first operation with a motion.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        internal virtual void EditFirstNoneHomeOperation(CbtNode operation)
        {
            // Condition 1 ties activation to the first operation with motion and deactivation to
            // the last one. Only the first matching point in the last path stage gets the event.
            if (ToolingActivationDeactivationCondition == 1)
            {
                PathEngine.PathEngine pathEngine = OperationManager.GetPathEngine(operation);
                string lastStageKey = PathStageOrder.GetLastValidExistingStageKey(PathStageKeys.Edit, pathEngine);
                IEnumerable<PathNode> points = pathEngine.GetNodes(lastStageKey).ToIEnumerable();
                // Activation searches use the last valid path stage at or before Edit, so events
                // land on the path that will be output.
                PathNode activationPoint = points.FirstOrDefault(firstPoint => IsToolActivationMove(operation, firstPoint));
                if (activationPoint != null)
                    EditToolingActivationPoint(operation, activationPoint);
            }
        }

        /// <summary>
        /// Edit the first task operation in a program.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        internal virtual void EditFirstTaskOperation(CbtNode operation)
        {
            // This is the other half of the IsFirstToolChangeOutputBeforeHome switch. Here the
            // initial tool change is placed on the first task operation rather than on the first
            // operation.
            if (!IsFirstToolChangeOutputBeforeHome && (IsOperationInMultiToolProgram || IsToolChangeEventForced))
            {
                ToolChangeMacro = "TOOL(" + OperationManager.GetTcpId(operation) + ")";
                PathNode firstPoint = OperationManager.GetFirstPoint(operation);
                AddToolChangeMacroEvent(operation, firstPoint);
            }

            // Condition 2 switches tooling per task operation. Activation goes on the first task
            // operation. Deactivation goes on the last one, and also around each tool change.
            if (ToolingActivationDeactivationCondition == 2)
            {
                PathEngine.PathEngine pathEngine = OperationManager.GetPathEngine(operation);
                string lastStageKey = PathStageOrder.GetLastValidExistingStageKey(PathStageKeys.Edit, pathEngine);
                IEnumerable<PathNode> points = pathEngine.GetNodes(lastStageKey).ToIEnumerable();
                PathNode activationPoint = points.FirstOrDefault(firstPoint => IsToolActivationMove(operation, firstPoint));
                if (activationPoint != null)
                    EditToolingActivationPoint(operation, activationPoint);
            }
        }

        internal virtual void EditFirstOperationAfterToolChange(CbtNode operation)
        {
            if (IsOperationInMultiToolProgram)
            {
                // Unlike the first-operation cases, IsToolChangeEventForced is not checked here,
                // so later tool changes are emitted only in multi-tool programs.
                ToolChangeMacro = "TOOL(" + OperationManager.GetTcpId(operation) + ")";
                PathNode firstPoint = OperationManager.GetFirstPoint(operation);
                AddToolChangeMacroEvent(operation, firstPoint);
            }

            if (ToolingActivationDeactivationCondition == 2)
            {
                // Add tool deactivation signal at the previous task motion before the operation which start with a tool change
                CbtNode previousTaskOperation = GetPreviousTaskOperation(operation, ProgramNode);

                if (previousTaskOperation != null)
                {
                    PathEngine.PathEngine pathEngine = OperationManager.GetPathEngine(previousTaskOperation);
                    string lastStageKey = PathStageOrder.GetLastValidExistingStageKey(PathStageKeys.Edit, pathEngine);
                    // Every deactivation search passes true as the second argument to GetNodes,
                    // and no activation search does.
                    IEnumerable<PathNode> points = pathEngine.GetNodes(lastStageKey, true).ToIEnumerable();
                    PathNode deactivationPoint = points.FirstOrDefault(lastPoint => IsToolDeactivationMove(previousTaskOperation, lastPoint));
                    if (deactivationPoint != null)
                        EditToolingDeactivationPoint(previousTaskOperation, deactivationPoint);
                }

                // Add tool activation signal at the operation which start with a tool change

                CbtNode targetOperation = OperationManager.GetOperationType(operation) == OperationType.Task ? operation : GetNextTaskOperation(operation, ProgramNode);
                if (targetOperation != null)
                {
                    PathEngine.PathEngine pathEngine = OperationManager.GetPathEngine(targetOperation);
                    string lastStageKey = PathStageOrder.GetLastValidExistingStageKey(PathStageKeys.Edit, pathEngine);
                    IEnumerable<PathNode> points = pathEngine.GetNodes(lastStageKey).ToIEnumerable();
                    PathNode activationPoint = points.FirstOrDefault(firstPoint => IsToolActivationMove(targetOperation, firstPoint));
                    if (activationPoint != null)
                        EditToolingActivationPoint(targetOperation, activationPoint);

                }
            }

        }

        /// <summary>
        /// Edit the last task operation in a program.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        internal virtual void EditLastTaskOperation(CbtNode operation)
        {
            // Closes the tooling at the end of the last task operation under condition 2.
            if (ToolingActivationDeactivationCondition == 2)
            {
                PathEngine.PathEngine pathEngine = OperationManager.GetPathEngine(operation);

                string lastStageKey = PathStageOrder.GetLastValidExistingStageKey(PathStageKeys.Edit, pathEngine);

                IEnumerable<PathNode> points = pathEngine.GetNodes(lastStageKey, true).ToIEnumerable();

                PathNode deactivationPoint = points.FirstOrDefault(lastPoint => IsToolDeactivationMove(operation, lastPoint));

                if (deactivationPoint != null)
                    EditToolingDeactivationPoint(operation, deactivationPoint);
            }
        }

        /// <summary>
        /// Edit the last operation with a motion.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        internal virtual void EditLastNoneHomeOperation(CbtNode operation)
        {
            // Closes the tooling on the last operation with motion under condition 1.
            if (ToolingActivationDeactivationCondition == 1)
            {
                PathEngine.PathEngine pathEngine = OperationManager.GetPathEngine(operation);
                string lastStageKey = PathStageOrder.GetLastValidExistingStageKey(PathStageKeys.Edit, pathEngine);
                IEnumerable<PathNode> points = pathEngine.GetNodes(lastStageKey, true).ToIEnumerable();
                PathNode deactivationPoint = points.FirstOrDefault(lastPoint => IsToolDeactivationMove(operation, lastPoint));
                if (deactivationPoint != null)
                    EditToolingDeactivationPoint(operation, deactivationPoint);
            }
        }

        /// <summary>
        /// Edit the last operation of the program.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        internal virtual void EditLastOperation(CbtNode operation)
        {
        }

        /// <summary>
        /// Edit operation after all point edits.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        internal virtual void EditOperationAfterAllPointEdits(CbtNode operation)
        {
        }

        /// <summary>
        /// Called after EditOperationBeforeAllPointEdits.
        /// Edit all the points in the operation.
        /// All stage's points of the operation will go through EditPoint.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        internal virtual void EditAllPoints(CbtNode operation)
        {
            // EditPoint may hand back a different node than it received, since event insertion can
            // return a new node. The walk continues from the returned node, so a point that has
            // already been edited is not visited again.
            for (PathNode point = OperationManager.GetFirstPoint(operation); point != null; point = EditPoint(operation, point), point = point.NextPoint(operation, 1))
            {
            }
        }

        /// <summary>
        /// Edit the point base on point and operation.
        /// Default implement of EditPoint will check IsPlungeMove (and call EditPlunge), IsFirstPointOfContact, IsLastPointOfContact (and call EditLastPointOfContact), IsRetractMove (and call EditRetractMove), and IsFirstOrLastNoneRapidMove (and call EditFirstOrLastNoneRapidMove) in order.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Current point</param>
        internal virtual PathNode EditPoint(CbtNode operation, PathNode point)
        {
            // The neighbours are taken once, before any edit. Every check below sees the original
            // neighbours, even after an edit has replaced point.
            PathNode previousPoint = point.PreviousPoint(operation, -1);
            PathNode nextPoint = point.NextPoint(operation, 1);

            // The checks run in path order of intent: tool-on cases first, then contact cases,
            // then tool-off cases. Each receives the node returned by the previous edit, so a
            // point matching several checks can receive several events.
            if (IsFirstNoneRapidMove(operation, point, previousPoint, nextPoint))
                point = EditFirstNoneRapidMove(operation, point);

            if (IsPlungeMove(operation, point, previousPoint, nextPoint, ToolMountingOrientation))
                point = EditPlungeMove(operation, point);

            if (IsFirstPointOfContact(operation, point, previousPoint, nextPoint))
                point = EditFirstPointOfContact(operation, point);

            if (IsLastPointOfContact(operation, point, previousPoint, nextPoint))
                point = EditLastPointOfContact(operation, point);

            if (IsRetractMove(operation, point, previousPoint, nextPoint, ToolMountingOrientation))
                point = EditRetractMove(operation, point);


            if (IsLastNoneRapidMove(operation, point, previousPoint, nextPoint))
                point = EditLastNoneRapidMove(operation, point);

            return point;
        }

        /// <summary>
        /// If editing a plunge move, is automatic and based on a condition in UI is selected,
        /// insert a tool-on before a plunge move.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Current point</param>
        internal virtual PathNode EditPlungeMove(CbtNode operation, PathNode point)
        {
            // Conditions 0 and 1 under automatic mode (3) put the tool-on at plunge moves. The two
            // differ only in the event index chosen in EditToolingActivationPoint.
            if (ToolingActivationDeactivationCondition == 3 && (ToolingActivationCondition == 0 || ToolingActivationCondition == 1))
                point = EditToolingActivationPoint(operation, point);
            return point;
        }

        /// <summary>
        /// If editing a retract move, is automatic and based on a condition in UI is selected,
        /// insert a tool-off after a retract move.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Current point</param>
        internal virtual PathNode EditRetractMove(CbtNode operation, PathNode point)
        {
            // Conditions 0 and 1 under automatic mode put the tool-off at retract moves.
            if (ToolingActivationDeactivationCondition == 3 && (ToolingDeactivationCondition == 0 || ToolingDeactivationCondition == 1))
                point = EditToolingDeactivationPoint(operation, point);
            return point;
        }

        /// <summary>
        /// If editing a first point of countact, is automatic and based on a condition in UI is selected,
        /// insert a tool-on before the first point of contact.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Current point</param>
        internal virtual PathNode EditFirstPointOfContact(CbtNode operation, PathNode point)
        {
            // Conditions 2 and 3 under automatic mode put the tool-on at the first point of
            // contact.
            if (ToolingActivationDeactivationCondition == 3 && (ToolingActivationCondition == 2 || ToolingActivationCondition == 3))
                point = EditToolingActivationPoint(operation, point);
            return point;
        }

        /// <summary>
        /// If editing a last point of countact, is automatic and based on a condition in UI is selected,
        /// insert a tool-off after the last point of contact.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Current point</param>
        internal virtual PathNode EditLastPointOfContact(CbtNode operation, PathNode point)
        {
            // Conditions 2 and 3 under automatic mode put the tool-off at the last point of
            // contact.
            if (ToolingActivationDeactivationCondition == 3 && (ToolingDeactivationCondition == 2 || ToolingDeactivationCondition == 3))
                point = EditToolingDeactivationPoint(operation, point);
            return point;
        }

        /// <summary>
        /// If editing a first none rapid move, is automatic and based on a condition in UI is selected,
        /// insert a tool-on before any first none rapid move(approach or last).
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Current point</param>
        internal virtual PathNode EditFirstNoneRapidMove(CbtNode operation, PathNode point)
        {
            // Conditions 4 and 5 under automatic mode put the tool-on at the start of each
            // non-rapid stretch.
            if (ToolingActivationDeactivationCondition == 3 && (ToolingActivationCondition == 4 || ToolingActivationCondition == 5))
                point = EditToolingActivationPoint(operation, point);
            return point;
        }

        /// <summary>
        /// If editing a last none rapid move, is automatic and based on a condition in UI is selected,
        /// insert a tool-off after any final none rapid move(start or retract).
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Current point</param>
        internal virtual PathNode EditLastNoneRapidMove(CbtNode operation, PathNode point)
        {
            // Conditions 4 and 5 under automatic mode put the tool-off at the end of each
            // non-rapid stretch.
            if (ToolingActivationDeactivationCondition == 3 && (ToolingDeactivationCondition == 4 || ToolingDeactivationCondition == 5))
                point = EditToolingDeactivationPoint(operation, point);
            return point;
        }

        /// <summary>
        /// Check if program input is valid.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        internal virtual bool IsProgramInputValid(CbtNode operation)
        {
            return true;
        }

        /// <summary>
        /// Check if point is a tool activation move.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        internal virtual bool IsToolActivationMove(CbtNode operation, PathNode point)
        {
            PathNode previousPoint = point.PreviousPoint(operation, -1);
            PathNode nextPoint = point.NextPoint(operation, 1);

            return IsToolActivationMove(operation, point, previousPoint, nextPoint);
        }

        /// <summary>
        /// Check if point is a tool activation move.
        /// Default implement of CheckIfToolActivateMove will check IsPlungeMove, IsFirstPointOfContact,
        /// IsFirstOrLastNoneRapidMove, first point or last point of operation based on condition CONDITION in UI.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        /// <param name="previousPoint">Previous point</param>
        /// <param name="nextPoint">Next point</param>
        internal virtual bool IsToolActivationMove(CbtNode operation, PathNode point, PathNode previousPoint, PathNode nextPoint)
        {
            // Conditions come in pairs that detect the same point: 0/1, 2/3, 4/5 and 6/7. The pair
            // members differ only in the event index picked in EditToolingActivationPoint. Any
            // value outside 0 to 7 never matches.
            switch (ToolingActivationCondition)
            {
                case 0: return IsPlungeMove(operation, point, previousPoint, nextPoint, ToolMountingOrientation); //"first plunge move"
                case 1: return IsPlungeMove(operation, point, previousPoint, nextPoint, ToolMountingOrientation); //"last plunge move"
                case 2: return IsFirstPointOfContact(operation, point, previousPoint, nextPoint); //"first point of contact"
                case 3: return IsFirstPointOfContact(operation, point, previousPoint, nextPoint); //"last point of contact"
                case 4: return IsFirstNoneRapidMove(operation, point, previousPoint, nextPoint); //"first none rapid motion"
                case 5: return IsFirstNoneRapidMove(operation, point, previousPoint, nextPoint); //"last none rapid motion"
                case 6: return OperationManager.GetFirstPoint(operation) == point; //"first point"
                case 7: return OperationManager.GetFirstPoint(operation) == point; //"last point"
                default: return false;
            }
        }

        /// <summary>
        /// Check if point is a tool deactivation move.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        internal virtual bool IsToolDeactivationMove(CbtNode operation, PathNode point)
        {
            PathNode previousPoint = point.PreviousPoint(operation, -1);
            PathNode nextPoint = point.NextPoint(operation, 1);

            return IsToolDeactivationMove(operation, point, previousPoint, nextPoint);
        }

        /// <summary>
        /// Check if point is a tool deactivation move.
        /// Default implement of CheckIfToolActivateMove will check IsPlungeMove, IsFirstPointOfContact,
        /// IsFirstOrLastNoneRapidMove, first point or last point of operation based on condition CONDITION in UI.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        /// <param name="previousPoint">Previous point</param>
        /// <param name="nextPoint">Next point</param>
        internal virtual bool IsToolDeactivationMove(CbtNode operation, PathNode point, PathNode previousPoint, PathNode nextPoint)
        {
            // The pairs mirror activation: retract for 0/1, last contact for 2/3, last non-rapid
            // for 4/5, and the operation's last point for 6/7.
            switch (ToolingDeactivationCondition)
            {
                case 0: return IsRetractMove(operation, point, previousPoint, nextPoint, ToolMountingOrientation); //"first plunge move"
                case 1: return IsRetractMove(operation, point, previousPoint, nextPoint, ToolMountingOrientation); //"last plunge move"
                case 2: return IsLastPointOfContact(operation, point, previousPoint, nextPoint); //"first point of contact"
                case 3: return IsLastPointOfContact(operation, point, previousPoint, nextPoint); //"last point of contact"
                case 4: return IsLastNoneRapidMove(operation, point, previousPoint, nextPoint); //"first none rapid motion"
                case 5: return IsLastNoneRapidMove(operation, point, previousPoint, nextPoint); //"last none rapid motion"
                case 6: return OperationManager.GetLastPoint(operation) == point; //"first point"
                case 7: return OperationManager.GetLastPoint(operation) == point; //"last point"
                default: return false;
            }
        }

        internal virtual PathNode AddToolChangeMacroEvent(CbtNode operation, PathNode point)
        {
            // The tool change fires when the point position is reached, using whatever
            // ToolChangeMacro holds at call time.
            point = PointManager.AddEventToPathPoint(new ToolChange
            {
                ProcessActivationCommand = ToolChangeMacro,
            }, EventIndex.InterruptPointPositionReached, point, operation);
            return point;
        }

        /// <summary>
        /// Edit the tool activation point.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        internal virtual PathNode EditToolingActivationPoint(CbtNode operation, PathNode point)
        {
            // Only Task operations ever receive tool-on events, so home and other operation types
            // pass through unchanged.
            if (OperationManager.GetOperationType(operation) != OperationType.Task)
                return point;

            // Even conditions fire when the point position is reached, and odd ones when the point
            // comes into proximity. Values outside 0 to 7 add nothing.
            switch (ToolingActivationCondition)
            {
                case 0: //"first plunge move"
                    point = AddToolingActivationEvent(operation, point, EventIndex.InterruptPointPositionReached);
                    break;
                case 1: //"last plunge move"
                    point = AddToolingActivationEvent(operation, point, EventIndex.InterruptPointInProximityReached);
                    break;
                case 2: //"first point of contact"
                    point = AddToolingActivationEvent(operation, point, EventIndex.InterruptPointPositionReached);
                    break;
                case 3: //"last point of contact"
                    point = AddToolingActivationEvent(operation, point, EventIndex.InterruptPointInProximityReached);
                    break;
                case 4: //"first none rapid motion"
                    point = AddToolingActivationEvent(operation, point, EventIndex.InterruptPointPositionReached);
                    break;
                case 5: //"last none rapid motion"
                    point = AddToolingActivationEvent(operation, point, EventIndex.InterruptPointInProximityReached);
                    break;
                case 6: //"first point"
                    point = AddToolingActivationEvent(operation, point, EventIndex.InterruptPointPositionReached);
                    break;
                case 7: //"last point"
                    point = AddToolingActivationEvent(operation, point, EventIndex.InterruptPointInProximityReached);
                    break;
            }
            return point;
        }

        /// <summary>
        /// Add the tool activation event.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        /// <param name="eventIndex">Event index (InterruptPointPositionReached or InterruptPointInProximityReached) where it activate tooling</param>
        internal virtual PathNode AddToolingActivationEvent(CbtNode operation, PathNode point, EventIndex eventIndex)
        {
            // For special arc next do not add event on the middle point but modify event to previous point
            PathNode previousPoint = point.PreviousPoint(operation, -1);
            PathNode nextPoint = point.NextPoint(operation, 1);
            // On an ArcNext point whose predecessor is an arc middle point, a position-reached
            // event goes on that middle point instead. In this branch and the next, the returned
            // node is the input point, because the result of the insertion is not kept.
            if (eventIndex == EventIndex.InterruptPointPositionReached && point.MoveType() == MoveType.ArcNext && previousPoint != null && previousPoint.IsArcMiddlePoint())
                PointManager.AddEventToPathPoint(new ToolOn
                {
                    ProcessActivationCommand = ToolingActivationMacro,
                }, eventIndex, previousPoint, operation);

            // For special arc next do not add event on the middle point but modify event to next point
            else if (eventIndex == EventIndex.InterruptPointInProximityReached && point.MoveType() == MoveType.ArcNext && point.IsArcMiddlePoint() && nextPoint != null)
                PointManager.AddEventToPathPoint(new ToolOn
                {
                    ProcessActivationCommand = ToolingActivationMacro,
                }, eventIndex, nextPoint, operation);
            else
                point = PointManager.AddEventToPathPoint(new ToolOn
                {
                    ProcessActivationCommand = ToolingActivationMacro,
                }, eventIndex, point, operation);

            return point;
        }

        /// <summary>
        /// Edit the tool deactivation point.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        internal virtual PathNode EditToolingDeactivationPoint(CbtNode operation, PathNode point)
        {
            // Only Task operations ever receive tool-off events.
            if (OperationManager.GetOperationType(operation) != OperationType.Task)
                return point;
            // As for activation, even conditions use position reached and odd conditions use
            // in-proximity. Any other value adds nothing.
            switch (ToolingDeactivationCondition)
            {
                case 0: //"first plunge move"
                    point = AddToolingDeactivationEvent(operation, point, EventIndex.InterruptPointPositionReached);
                    break;
                case 1: //"last plunge move"
                    point = AddToolingDeactivationEvent(operation, point, EventIndex.InterruptPointInProximityReached);
                    break;
                case 2: //"first point of contact"
                    point = AddToolingDeactivationEvent(operation, point, EventIndex.InterruptPointPositionReached);
                    break;
                case 3: //"last point of contact"
                    point = AddToolingDeactivationEvent(operation, point, EventIndex.InterruptPointInProximityReached);
                    break;
                case 4: //"first none rapid motion"
                    point = AddToolingDeactivationEvent(operation, point, EventIndex.InterruptPointPositionReached);
                    break;
                case 5: //"last none rapid motion"
                    point = AddToolingDeactivationEvent(operation, point, EventIndex.InterruptPointInProximityReached);
                    break;
                case 6: //"first point"
                    point = AddToolingDeactivationEvent(operation, point, EventIndex.InterruptPointPositionReached);
                    break;
                case 7: //"last point"
                    point = AddToolingDeactivationEvent(operation, point, EventIndex.InterruptPointInProximityReached);
                    break;
            }
            return point;
        }

        /// <summary>
        /// Add the tool deactivation event.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        /// <param name="eventIndex">Event index (InterruptPointPositionReached or InterruptPointInProximityReached) where it activate tooling</param>
        internal virtual PathNode AddToolingDeactivationEvent(CbtNode operation, PathNode point, EventIndex eventIndex)
        {
            // For special arc next do not add event on the middle point but modify event to previous point
            PathNode previousPoint = point.PreviousPoint(operation, -1);
            PathNode nextPoint = point.NextPoint(operation, 1);
            // Same arc-middle redirection as for tool-on: position-reached events move back to the
            // previous middle point, and proximity events move forward to the next point.
            if (eventIndex == EventIndex.InterruptPointPositionReached && point.MoveType() == MoveType.ArcNext && previousPoint != null && previousPoint.IsArcMiddlePoint())
                PointManager.AddEventToPathPoint(new ToolOff
                {
                    ProcessDeactivationCommand = ToolingDeactivationMacro,
                }, eventIndex, previousPoint, operation);

            // For special arc next do not add event on the middle point but modify event to next point
            else if (eventIndex == EventIndex.InterruptPointInProximityReached && point.MoveType() == MoveType.ArcNext && point.IsArcMiddlePoint() && nextPoint != null)
                PointManager.AddEventToPathPoint(new ToolOff
                {
                    ProcessDeactivationCommand = ToolingDeactivationMacro,
                }, eventIndex, nextPoint, operation);
            else
                point = PointManager.AddEventToPathPoint(new ToolOff
                {
                    ProcessDeactivationCommand = ToolingDeactivationMacro,
                }, eventIndex, point, operation);

            return point;
        }

        /// <summary>
        /// Check if point is the first none rapid motion.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        /// <param name="previousPoint">Previous point</param>
        /// <param name="nextPoint">Next point</param>
        internal virtual bool IsFirstNoneRapidMove(CbtNode operation, PathNode point, PathNode previousPoint, PathNode nextPoint)
        {
            // A point counts as the start of a non-rapid stretch when it is not a rapid joint move
            // and either follows a rapid joint move or has no predecessor.
            return
                point.MoveType() != MoveType.RapidJoint &&
                (previousPoint == null || previousPoint.MoveType() == MoveType.RapidJoint);
        }

        /// <summary>
        /// Check if point is the last none rapid motion.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        /// <param name="previousPoint">Previous point</param>
        /// <param name="nextPoint">Next point</param>
        internal virtual bool IsLastNoneRapidMove(CbtNode operation, PathNode point, PathNode previousPoint, PathNode nextPoint)
        {
            // A point counts as the end of a non-rapid stretch when it is not a rapid joint move
            // and either precedes a rapid joint move or has no successor.
            return
                point.MoveType() != MoveType.RapidJoint &&
                (nextPoint == null || nextPoint.MoveType() == MoveType.RapidJoint);
        }

        /// <summary>
        /// Check if point is a plunge move.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        /// <param name="previousPoint">Previous point</param>
        /// <param name="nextPoint">Next point</param>
        /// <param name="toolMountingOrientation">Orientation of the tool relative to the robot's wrist</param>
        internal virtual bool IsPlungeMove(CbtNode operation, PathNode point, PathNode previousPoint, PathNode nextPoint, Matrix3X3 toolMountingOrientation)
        {
            // The first point has no previous move direction, so it can never be a plunge.
            if (previousPoint == null)
                return false;

            Vector3
                previousMoveDirection = previousPoint.PathSetting().PathDirection,
                previousToolDirection = previousPoint.TcpOrientation() * toolMountingOrientation.GetRow(2),
                currentMoveDirection = point.PathSetting().PathDirection;

            // A plunge needs two things. The previous move must travel along the tool axis, within
            // 0.1 of the angle unit returned by Vector3.AngleBetween. The current move must then
            // turn by more than 5 from it. For example, a move along the tool axis followed by a
            // move 90 off it counts as a plunge, while one followed by a move 3 off it does not.
            // Any zero (default) direction makes the result false.
            if (previousMoveDirection != default && previousToolDirection != default && currentMoveDirection != default)
                return Vector3.AngleBetween(previousMoveDirection, previousToolDirection) < 0.1 && Vector3.AngleBetween(previousMoveDirection, currentMoveDirection) > 5;
            return false;
        }

        /// <summary>
        /// Check if point is a retract move.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        /// <param name="previousPoint">Previous point</param>
        /// <param name="nextPoint">Next point</param>
        /// <param name="toolMountingOrientation">Orientation of the tool relative to the robot's wrist</param>
        internal virtual bool IsRetractMove(CbtNode operation, PathNode point, PathNode previousPoint, PathNode nextPoint, Matrix3X3 toolMountingOrientation)
        {
            // The first point has no previous move direction, so it can never be a retract.
            if (previousPoint == null)
                return false;

            Vector3
                previousMoveDirection = previousPoint.PathSetting().PathDirection,
                currentMoveDirection = point.PathSetting().PathDirection,
                currentToolDirection = point.TcpOrientation() * toolMountingOrientation.GetRow(2);

            // A retract needs the current move to travel against the tool axis, within 0.1. Its
            // direction must also differ from the previous move by more than 5. Any zero (default)
            // direction makes the result false.
            if (previousMoveDirection != default && currentToolDirection != default && currentMoveDirection != default)
                return Vector3.AngleBetween(-currentMoveDirection, currentToolDirection) < 0.1 && Vector3.AngleBetween(currentMoveDirection, previousMoveDirection) > 5;
            return false;
        }

        /// <summary>
        /// Check if the point is the first point of contact.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        /// <param name="previousPoint">Previous point</param>
        /// <param name="nextPoint">Next point</param>
        internal virtual bool IsFirstPointOfContact(CbtNode operation, PathNode point, PathNode previousPoint, PathNode nextPoint)
        {
            // && binds tighter than ||. The result is true for an unflagged point followed by a
            // flagged one, or for a flagged point with no predecessor.
            return
                point.PathFlag() == PathFlag.None && (nextPoint != null && nextPoint.PathFlag() != PathFlag.None) ||
                previousPoint == null && point.PathFlag() != PathFlag.None;
        }

        /// <summary>
        /// Check if the point is the last point of contact.
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        /// <param name="previousPoint">Previous point</param>
        /// <param name="nextPoint">Next point</param>
        internal virtual bool IsLastPointOfContact(CbtNode operation, PathNode point, PathNode previousPoint, PathNode nextPoint)
        {
            // True for a flagged point that is followed by an unflagged point, or that has no
            // successor.
            return point.PathFlag() != PathFlag.None &&
                (nextPoint == null || nextPoint.PathFlag() == PathFlag.None);
        }


        /// <summary>
        /// Check if the point is a touch point for touch sensing
        /// </summary>
        /// <param name="operation">Operation to be edited</param>
        /// <param name="point">Check point</param>
        internal virtual bool IsTouchPoint(CbtNode operation, PathNode point)
        {
            ApplicationType applicationType = OperationManager.GetApplicationType(operation);
            // The cast is evaluated only for RemoteWeld, because of short-circuiting. It throws
            // InvalidCastException if the point does not implement IWeldingWithTouchSensing.
            if (applicationType == ApplicationType.Weld ||
                (applicationType == ApplicationType.RemoteWeld
                 && (((Raltevio.Rise.BaseClasses.Settings.IWeldingWithTouchSensing)point).IsTouchSensingPoint)))
            {
                PathNode previousPoint = point.PreviousPoint(operation, -1);
                // The touch point is the first flagged point after an unflagged one, or a flagged
                // first point.
                return (previousPoint == null || previousPoint.PathFlag() == PathFlag.None) && point.PathFlag() != PathFlag.None;
            }

            return false;
        }

        /// <summary>
        /// Get the last task operation before the given operation in the program.
        /// </summary>
        /// <param name="myOperation">Reference operation</param>
        /// <param name="program">Program holding the operation</param>
        internal static CbtNode GetPreviousTaskOperation(CbtNode myOperation, CbtNode program)
        {
            // If myOperation is not in the program, TakeWhile keeps every operation, so the last
            // task operation of the whole program is returned.
            IEnumerable<CbtNode> previousOperations = ProgramManager.GetOperationNodes(program).TakeWhile(op => op != myOperation);
            CbtNode previousTaskOperation = previousOperations.LastOrDefault(op => OperationManager.GetOperationType(op) == OperationType.Task);
            return previousTaskOperation;
        }

        /// <summary>
        /// Get the first task operation after the given operation in the program.
        /// </summary>
        /// <param name="myOperation">Reference operation</param>
        /// <param name="program">Program holding the operation</param>
        internal static CbtNode GetNextTaskOperation(CbtNode myOperation, CbtNode program)
        {
            // If myOperation is not in the program, nothing remains after SkipWhile and null is
            // returned.
            IEnumerable<CbtNode> nextOperations = ProgramManager.GetOperationNodes(program).SkipWhile(op => op != myOperation).Skip(1);
            CbtNode nextTaskOperation = nextOperations.FirstOrDefault(op => OperationManager.GetOperationType(op) == OperationType.Task);
            return nextTaskOperation;
        }
    }
}
