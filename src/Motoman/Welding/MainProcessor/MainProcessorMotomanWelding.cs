/*
 * Adds Motoman welding and touch sensing events to an operation's path points. Before any point is
 * edited, EditOperationBeforeAllPointEdits builds the joint lists, resets the per-operation
 * counters and reads the shift numbers. It then runs an edit chosen by the operation's application
 * type. After that, the point hooks insert timers, WeldOn and WeldOff, weave and seam tracking,
 * touch macros and shift events. A touch sensing operation stores its shift number through
 * MotomanTouchSensingAuxiliaryMenu, and a welding operation that references it reads that number
 * back to emit ShiftOn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;
using Raltevio.Device.Component.Types;
using Raltevio.Processor.Motoman.Default.MainProcessor;
using Raltevio.Processor.Motoman.Default.Processes.Events;
using Raltevio.PathEngine;
using Raltevio.Processor.Motoman.Welding.AuxiliaryMenus;
using Raltevio.Processor.Motoman.Welding.Processes.Events;
using Raltevio.Processor.Motoman.Welding.Processes.ProcessMenus;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Motoman.Welding.MainProcessor
{
    internal class MainProcessorMotomanWelding : MainProcessorMotoman
    {
        internal virtual int TouchShiftVariable { get; set; }
        internal virtual int MacroShiftVariable { get; set; }
        /// <summary>
        /// Reset to 0 before each operation's point edits and incremented once per touch in
        /// EditLastPointOfContact, so the touches write LP0001, LP0002 and so on.
        /// </summary>
        internal virtual int CurrentTouchCount { get; set; }
        /// <summary>
        /// These are deferred LINQ queries: they are re-evaluated each time they are enumerated,
        /// for example on every Rotaries.Any() call.
        /// </summary>
        internal virtual IEnumerable<Joint> ExternalAxesJoints { get; set; }
        /// <summary>
        /// Rotaries.Any() sets IsSynchronized on the weave and tracking events, so
        /// InitalizeJointLists must run before the contact hooks.
        /// </summary>
        internal virtual IEnumerable<Joint> Rotaries { get; set; }
        internal virtual IEnumerable<Joint> Rails { get; set; }

        #region Pre Point Edition

        internal override void EditOperationBeforeAllPointEdits(CbtNode operation)
        {
            base.EditOperationBeforeAllPointEdits(operation);

            // Must come before any point edit, because the weave and tracking events read
            // Rotaries.
            InitalizeJointLists();
            CurrentTouchCount = 0;
            MacroShiftVariable = MotomanWeldingProcessMenu.GetMacroShiftVariable(ProgramNode);
            TouchShiftVariable = MotomanWeldingProcessMenu.GetTouchOperationShiftVariableStart(ProgramNode);

            // Other application types, including WeldingWithTouchSensing, get no operation-level
            // edit here.
            switch (OperationManager.GetApplicationType(operation))
            {
                case ApplicationType.TouchSensing:
                    EditTouchSensingOperation(operation);
                    break;
                case ApplicationType.Welding:
                    EditWeldingOperation(operation);
                    break;
            }
        }

        internal virtual void InitalizeJointLists()
        {
            JointFormat = SetupManager.GetJointFormat(SetupNode);

            var manipulatorsNodes = CellManager.GetManipulatorNodes(SetupManager.GetConfiguration(SetupNode));
            // Any manipulator without a "Robot" component counts as an external axis. Its joints
            // are flattened and sorted by name.
            var externalAxisManipulators = manipulatorsNodes.Where(m => !m.HasComponent("Robot"));
            ExternalAxesJoints = externalAxisManipulators.SelectMany(CellManager.GetManipulatorJoints).OrderBy(joint => joint.Name);
            Rotaries = ExternalAxesJoints.Where(x => x != null).Where(x => x.AxisType == AxisType.Rotary);
            Rails = ExternalAxesJoints.Where(x => x != null).Where(x => x.AxisType == AxisType.Rail);
        }

        internal virtual void EditTouchSensingOperation(CbtNode operationNode)
        {
            var touchShiftVariable = MotomanWeldingProcessMenu.GetTouchOperationShiftVariableStart(ProgramNode);
            // With numbering mode 1, each touch operation gets its own number: the start value
            // plus the count of earlier TouchSensing or WeldingWithTouchSensing operations in
            // setup order. For example, a start of 10 with two earlier touch operations gives
            // LP0012. In any other mode, every operation uses the start value.
            if (MotomanWeldingProcessMenu.GetTouchShiftNumbering(ProgramNode) == 1)
            {
                // TakeWhile stops at this operation. If the operation is not in the list, every
                // operation is counted.
                var touchCounter = SetupManager.GetOperationNodes(SetupNode).TakeWhile(op => op != operationNode).Count(
                    op => OperationManager.GetApplicationType(op) == ApplicationType.TouchSensing || OperationManager.GetApplicationType(op) == ApplicationType.WeldingWithTouchSensing);
                touchShiftVariable = touchShiftVariable + touchCounter;
            }

            //Set shift variable from LP0000 in touch sensing operation
            PointManager.AddEventToPathPoint(
                new DataSet
                {
                    SourceData = $"LP0000",
                    DestinationData = $"LP{touchShiftVariable:D4}"
                },
                EventIndex.Post,
                OperationManager.GetLastPoint(operationNode),
                operationNode);

            // Stored so that a welding operation referencing this one reads the same number in
            // EditFirstNoneRapidMove.
            MotomanTouchSensingAuxiliaryMenu.SetTouchShiftVariable(operationNode, touchShiftVariable);
        }

        internal virtual void EditWeldingOperation(CbtNode operationNode)
        {
        }

        /// <summary>
        /// The base edit runs first, and only points that IsTouchPoint accepts get the extra marker
        /// event.
        /// </summary>
        internal override PathNode EditPoint(CbtNode operation, PathNode point)
        {
            point = base.EditPoint(operation, point);
            if (IsTouchPoint(operation, point))
            {
                point = EditTouchPoint(operation, point);
            }

            return point;
        }

        /// <summary>
        /// Adds "Macro reference point 2:", the marker between point 1 at first contact and point 3
        /// at last contact.
        /// </summary>
        internal virtual PathNode EditTouchPoint(CbtNode operationNode, PathNode point)
        {
            //Macro reference point for touch sensing macros 
            point = PointManager.AddEventToPathPoint(new ArgumentPoint { CommentText = "Macro reference point 2:" }, EventIndex.During, point, operationNode);

            return point;
        }

        #endregion

        #region Point Edition

        /// <summary>
        /// For Welding operations, events are added in this order: an optional timer, WeldOn, then
        /// weave start (type 1) or seam tracking start (type 2). Each call returns the point that
        /// the next call uses.
        /// </summary>
        internal override PathNode EditFirstPointOfContact(CbtNode operation, PathNode point)
        {
            point = base.EditFirstPointOfContact(operation, point);
            var appType = OperationManager.GetApplicationType(operation);
            if (appType == ApplicationType.Welding)
            {
                var weldOnTimer = MotomanWeldingAuxiliaryMenu.GetWeldOnTimer(operation);
                // A timer is added only for a positive value. Zero or a negative value adds none.
                if (weldOnTimer > 0)
                {
                    point = PointManager.AddEventToPathPoint(new Timer { Time = MotomanWeldingAuxiliaryMenu.GetWeldOnTimer(operation) },
                        EventIndex.During, point, operation);
                }

                // If the menu value does not match any WeldMethod member, arcOnMethod keeps the
                // enum's default value.
                Enum.TryParse(MotomanWeldingAuxiliaryMenu.GetArcOnMethod(operation).ToString(), out WeldMethod arcOnMethod);
                point = PointManager.AddEventToPathPoint(
                    new WeldOn
                    {
                        ArcOnCommand = MotomanWeldingProcessMenu.GetWeldOnCommand(ProgramNode),
                        ArcFileNumber = MotomanWeldingAuxiliaryMenu.GetArcOnFileNumber(operation),
                        ArcOnMethod = arcOnMethod
                    },
                    EventIndex.Post, point, operation);

                int weldingType = MotomanWeldingAuxiliaryMenu.GetWeldingType(operation);
                // Welding type values other than 1 and 2 add neither weave nor tracking.
                switch (weldingType)
                {
                    case 1:
                        {
                            point = PointManager.AddEventToPathPoint(
                                new WeaveOn
                                {
                                    IsSynchronized = Rotaries.Any(),
                                    WeaveOnCommand = MotomanWeldingProcessMenu.GetWeavingOnCommand(ProgramNode),
                                    WeaveOnFileNumber = MotomanWeldingAuxiliaryMenu.GetWeaveOnFileNumber(operation)
                                },
                                EventIndex.Post, point,
                                operation);

                            break;
                        }
                    case 2:
                        {
                            point = PointManager.AddEventToPathPoint(
                                new TrackOn
                                {
                                    IsSynchronized = Rotaries.Any(),
                                    SeamTrackingOnCommand = MotomanWeldingProcessMenu.GetSeamTrackingOnCommand(ProgramNode),
                                    WeaveOnFileNumber = MotomanWeldingAuxiliaryMenu.GetWeaveOnFileNumber(operation),
                                    UdSensingCondition = MotomanWeldingAuxiliaryMenu.GetUdSensingCondition(operation),
                                    LrSensingCondition = MotomanWeldingAuxiliaryMenu.GetLrSensingCondition(operation)
                                },
                                EventIndex.Post, point, operation);
                            break;
                        }
                }
            }

            // For WeldingWithTouchSensing, only points flagged as touch sensing get the marker.
            // The point must implement IWeldingWithTouchSensing, or the cast throws.
            if (appType == ApplicationType.TouchSensing || (appType == ApplicationType.WeldingWithTouchSensing &&
                                                            ((IWeldingWithTouchSensing)point).IsTouchSensingPoint))
            {
                //Macro reference point for touch sensing macros / tool reference point for welding w/touch sensing
                point = PointManager.AddEventToPathPoint(new ArgumentPoint { CommentText = "Macro reference point 1:" }, EventIndex.During, point, operation);
            }

            return point;
        }

        /// <summary>
        /// At last contact, a Welding operation first stops weave or tracking, then adds WeldOff
        /// and an optional timer. This is the reverse of the start order in
        /// EditFirstPointOfContact.
        /// </summary>
        internal override PathNode EditLastPointOfContact(CbtNode operation, PathNode point)
        {
            point = base.EditLastPointOfContact(operation, point);
            var appType = OperationManager.GetApplicationType(operation);
            if (appType == ApplicationType.Welding)
            {
                int weldingType = MotomanWeldingAuxiliaryMenu.GetWeldingType(operation);
                switch (weldingType)
                {
                    case 1:
                        {
                            point = PointManager.AddEventToPathPoint(
                                new WeaveOff
                                {
                                    IsSynchronized = Rotaries.Any(),
                                    WeaveOffCommand = MotomanWeldingProcessMenu.GetWeavingOffCommand(ProgramNode),
                                },
                                EventIndex.Post, point,
                                operation);

                            break;
                        }
                    case 2:
                        {
                            point = PointManager.AddEventToPathPoint(
                                new TrackOff
                                {
                                    IsSynchronized = Rotaries.Any(),
                                    SeamTrackingOffCommand = MotomanWeldingProcessMenu.GetSeamTrackingOffCommand(ProgramNode),
                                },
                                EventIndex.Post, point, operation);
                            break;
                        }
                }

                var arcOffMethod = MotomanWeldingAuxiliaryMenu.GetArcOffMethod(operation);
                // As with arc on, a value that does not match a WeldMethod member leaves the
                // enum's default.
                Enum.TryParse(arcOffMethod.ToString(), out WeldMethod arcOnMethod);
                point = PointManager.AddEventToPathPoint(
                    new WeldOff
                    {
                        ArcOffCommand = MotomanWeldingProcessMenu.GetWeldOffCommand(ProgramNode),
                        ArcFileNumber = MotomanWeldingAuxiliaryMenu.GetArcOffFileNumber(operation),
                        ArcOffMethod = arcOnMethod
                    },
                    EventIndex.Post, point, operation);

                // Only a positive off timer adds a Timer event.
                var weldOffTimer = MotomanWeldingAuxiliaryMenu.GetWeldOffTimer(operation);
                if (weldOffTimer > 0)
                {
                    point = PointManager.AddEventToPathPoint(new Timer { Time = weldOffTimer }, EventIndex.Post, point,
                        operation);
                }
            }

            // For each touch, this block adds marker 3, then the 1TCH macro writing to
            // P(MacroShiftVariable), then a copy of that result into LP(CurrentTouchCount), then
            // an add of that value into LP0000. The touch sensing operation's last point later
            // copies LP0000 into its own shift variable.
            if (appType == ApplicationType.TouchSensing || (appType == ApplicationType.WeldingWithTouchSensing &&
                                                            ((IWeldingWithTouchSensing)point).IsTouchSensingPoint))
            {
                //Macro reference point for touch sensing macros / tool reference point for welding w/touch sensing
                point = PointManager.AddEventToPathPoint(new ArgumentPoint { CommentText = "Macro reference point 3:" }, EventIndex.During, point, operation);

                // Every touch in the operation uses the same macro P variable. Only the LP
                // destination changes with the count.
                var macroShitVariable = MacroShiftVariable;
                // Incremented before use, so the first touch of an operation writes to LP0001.
                CurrentTouchCount = CurrentTouchCount + 1;
                var args = MotomanWeldingProcessMenu.GetTouchMacroArguments(ProgramNode).Split(',');
                // Sixteen slots: slot 0 is "1", slots 1 to 6 stay empty, and slots 7 to 15 take up
                // to nine comma-separated menu arguments. For example, "a,b" fills slots 7 and 8,
                // leaves 9 to 15 empty and ignores anything past a ninth argument.
                var eventArgs = new[]
                {
                    "1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                    string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty
                };
                for (int i = 0; i < 9; ++i)
                {
                    if (i < args.Length)
                    {
                        eventArgs[7 + i] = args[i];
                    }
                    else
                    {
                        eventArgs[7 + i] = string.Empty;
                    }
                }

                //1TCH macro
                point = PointManager.AddEventToPathPoint(
                    new OneTouchMacro
                    {
                        MacroName = "1TCH",
                        MacroId = MotomanWeldingProcessMenu.GetTouchMacroId(ProgramNode),
                        ShiftVariable = $"P{macroShitVariable:D4}",
                        Arguments = eventArgs
                    },
                EventIndex.Post, point, operation);

                //Shift register to LP variable after macro (need it for shift off registration)
                point = PointManager.AddEventToPathPoint(
                    new DataSet
                    {
                        SourceData = $"P{macroShitVariable:D4}",
                        DestinationData = $"LP{CurrentTouchCount:D4}"
                    },
                    EventIndex.Post, point, operation);

                //Add touch result offset value to LP0000
                point = PointManager.AddEventToPathPoint(
                    new DataAdd
                    {
                        DestinationData = $"LP0000",
                        SourceData = $"LP{CurrentTouchCount:D4}"
                    },
                    EventIndex.Post, point, operation);
            }

            return point;
        }
        
        /// <summary>
        /// Only a Welding operation that references a touch sensing operation gets a ShiftOn. It
        /// uses the number that the referenced operation stored, or the start value when the
        /// reference has another application type.
        /// </summary>
        internal override PathNode EditFirstNoneRapidMove(CbtNode operation, PathNode point)
        {
            point = base.EditFirstNoneRapidMove(operation, point);
            if (OperationManager.GetApplicationType(operation) == ApplicationType.Welding)
            {
                var referenceTouchSensingOperation = OperationManager.GetTouchSensingOperation(operation,
                    OperationCbtRoot);
                if (referenceTouchSensingOperation != null)
                {
                    int touchShiftVariable;
                    switch (OperationManager.GetApplicationType(referenceTouchSensingOperation))
                    {
                        case ApplicationType.TouchSensing:
                            {
                                touchShiftVariable =
                                    MotomanTouchSensingAuxiliaryMenu.GetTouchShiftVariable(
                                        referenceTouchSensingOperation);
                                break;
                            }
                        case ApplicationType.WeldingWithTouchSensing:
                            {
                                touchShiftVariable =
                                    MotomanWeldingWithTouchSensingAuxiliaryMenu.GetTouchShiftVariable(
                                        referenceTouchSensingOperation);
                                break;
                            }
                        // The user is notified and the program's start shift number is used
                        // instead.
                        default:
                            {
                                NotifyUser(
                                    OperationManager.GetOperationName(operation) +
                                    " references an invalid operation. Default offset registry will be applied",
                                    false, true);
                                touchShiftVariable = MotomanWeldingProcessMenu.GetTouchOperationShiftVariableStart(ProgramNode);
                                break;
                            }
                    }

                    //Shift on before first welding move
                    var shiftOutputType = MotomanWeldingProcessMenu.GetShiftOutputType(SetupNode);
                    // Shift output type 0 disables shifting, 2 makes it synchronized, and any
                    // other nonzero value makes it unsynchronized.
                    if (shiftOutputType != 0)
                    {
                        point = PointManager.AddEventToPathPoint(new ShiftOn
                        {
                            IsSynchronized = shiftOutputType == 2,
                            ShiftVariable = $"LP{touchShiftVariable:D4}"
                        }, EventIndex.During, point, operation);
                    }
                }
            }

            return point;
        }

        /// <summary>
        /// Adds ShiftOff after the last non-rapid move when the shift output type is nonzero and
        /// the operation's type is Welding. It uses the same synchronization rule as ShiftOn.
        /// </summary>
        internal override PathNode EditLastNoneRapidMove(CbtNode operation, PathNode point)
        {
            point = base.EditLastNoneRapidMove(operation, point);
            var shiftOutputType = MotomanWeldingProcessMenu.GetShiftOutputType(SetupNode);
            if (shiftOutputType != 0)
            {
                if (OperationManager.GetApplicationType(operation) == ApplicationType.Welding)
                {
                    //Shift off after last welding move
                    point = PointManager.AddEventToPathPoint(new ShiftOff
                    {
                        IsSynchronized = shiftOutputType == 2
                    }, EventIndex.Post, point, operation);
                }
            }

            return point;
        }

        #endregion
    }
}
