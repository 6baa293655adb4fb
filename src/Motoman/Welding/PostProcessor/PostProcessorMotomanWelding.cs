/*
 * Adapts the Motoman post processor to welding programs that use touch sensing.
 * RunBeforeProgramOutput reads the process menu into shared properties: the ABC output flag, the
 * macro shift variable and the touch shift variable start. It then writes a zeroed user-type
 * position variable and loads it into LP000. While moves are written, points of touch-sensing
 * operations that carry argument events give only teaching positions, and the following
 * OneTouchMacro event is rewritten to reference the last three positions written. When ABC output
 * is on, point orientations and frame comments are given as yaw/body Euler angles mapped to A, 90
 * minus B and minus C.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;
using Raltevio.Device.Path.Types;
using Raltevio.Math;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Motoman.Default.PostProcessor;
using Raltevio.Processor.Motoman.Welding.Processes.Events;
using Raltevio.Processor.Motoman.Welding.Processes.ProcessMenus;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Motoman.Welding.PostProcessor {
    internal class PostProcessorMotomanWelding : Default.PostProcessor.PostProcessorMotoman {

        /// <summary>
        /// Position variable number read from the menu before output. It is zeroed in the
        /// position-variable section and loaded into LP000, and its elements 4 to 6 are reset after
        /// each one-touch macro. With the D4 format, a value of 5 prints as P0005.
        /// </summary>
        internal virtual int MacroShiftVariable {
            get;
            set;
        }

        /// <summary>
        /// Stays true until RunBeforeProgramOutput sets it from the menu's Euler convention, which
        /// must equal 1. When false, orientation and frame comments fall back to the base
        /// formatting.
        /// </summary>
        internal virtual bool EnableAbcEulerAngleOutput {
            get;
            set;
        } = true;

        /// <summary>
        /// First local variable reserved for touch shifts, read from the menu.
        /// NumberOfLocalVariables[5] starts one above it.
        /// </summary>
        internal virtual int TouchShiftVariable {
            get;
            set;
        }

        /// <summary>
        /// Raised by one each time a one-touch macro line is written.
        /// </summary>
        internal virtual int CurrentTouchCount {
            get;
            set;
        }

        internal override bool IsProgramInputValid() {
            // Starts from the base result, so a base failure keeps the program invalid even when
            // every touch-sensing reference is found.
            bool isValid = base.IsProgramInputValid();
            IEnumerable<CbtNode> operationNodes = ProgramManager.GetOperationNodes(ProgramNode);

            // Only welding operations can reference a touch-sensing operation; posting stops
            // at the first reference to one outside this program.
            foreach (CbtNode op in operationNodes.Where(op => OperationManager.GetApplicationType(op) == ApplicationType.Welding)) {
                CbtNode sensingOp = OperationManager.GetTouchSensingOperation(op, OperationCbtRoot);
                if ((sensingOp != null) && !operationNodes.Contains(sensingOp)) {
                    NotifyUser(
                        $"{OperationManager.GetOperationName(sensingOp)} referenced by {OperationManager.GetOperationName(op)} is not assigned to the {ProgramManager.GetProgramName(ProgramNode)}. Posting will be stopped.", false, true);
                    isValid = false;
                    break;
                }
            }

            return isValid;
        }

        internal override void RunBeforeProgramOutput() {
            base.RunBeforeProgramOutput();

            EnableAbcEulerAngleOutput =
                MotomanWeldingProcessMenu.GetEulerOutputConvention(ProgramNode, true) == 1;
            MacroShiftVariable = MotomanWeldingProcessMenu.GetMacroShiftVariable(ProgramNode, true);
            // With a start of 10, NumberOfLocalVariables[5] becomes 11, and two touch-sensing
            // operations later raise it to 13.
            TouchShiftVariable = MotomanWeldingProcessMenu.GetTouchOperationShiftVariableStart(ProgramNode, true);
            // Reserves local variables up to the touch shift start. Each touch-sensing or
            // welding-with-touch operation then claims one more in RunAfterOperationOutput.
            NumberOfLocalVariables[5] = TouchShiftVariable + 1;

            // Writes whatever CompareFormatPoseType returns when switching from the current pose
            // type to User. It then records User as current, so later variables are compared
            // against it. The counter at index 3 counts the variable written next.
            RobotAxisPositionVariables.StreamWriter.Write(CompareFormatPoseType(MotomanPostype.User, RobotAxisPositionVariableSpaceDataType));
            RobotAxisPositionVariableSpaceDataType = MotomanPostype.User;
            NumberOfPositionDataItems[3]++;
            RobotAxisPositionVariables.StreamWriter.WriteLine($"P{MacroShiftVariable:D4}=0,0,0,0,0,0");
            // Puts the zeroed shift variable into local LP000 at the start of the job body.
            Moves.WriteLine($"SET LP000 P{MacroShiftVariable:D4}");
        }

        internal override void RunAfterOperationOutput(CbtNode operation) {
            base.RunAfterOperationOutput(operation);
            // Touch-sensing and welding-with-touch operations each use one extra local variable, counted
            // after the operation is written.
            if (OperationManager.GetApplicationType(operation) == ApplicationType.TouchSensing || OperationManager.GetApplicationType(operation) == ApplicationType.WeldingWithTouchSensing) {
                NumberOfLocalVariables[5]++;
            }
        }

        internal override void OutputMove(PathNode point, CbtNode operation) {
            // In touch-sensing operations a point produces one of three outputs. With an
            // ArgumentPoint before-event it gives positions only. With the Touch flag it gives a
            // full move. Otherwise it writes nothing. All other application types use the base
            // move output.
            if (OperationManager.GetApplicationType(operation) == ApplicationType.TouchSensing) {
                // The null-conditional check covers points with no events or no before-list; the
                // second Events call relies on it.
                if (PointManager.Events(point)?.EventListBefore != null &&
                    PointManager.Events(point).EventListBefore.Any(x => x is ArgumentPoint)) {
                    OutputOnlyPosition(point, operation);
                } else if (PointManager.PathFlag(point) == PathFlag.Touch) {
                    base.OutputMove(point, operation);
                } else {
                    return;
                }
            } else {
                base.OutputMove(point, operation);
            }
        }

        /// <summary>
        /// Writes teaching positions with no motion instruction, so a later macro can refer to them
        /// by number. Rail and rotary station positions are written only when those axes exist,
        /// which keeps their counters in step with the robot counter.
        /// </summary>
        internal virtual void OutputOnlyPosition(PathNode point, CbtNode operationNode) {

            RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(point, operationNode));
            if (Rails.Any()) {
                BaseAxisTeachingPositions.StreamWriter.WriteLine(FormatBaseAxisTeachingPositionData(point, operationNode));
            }
            if (Rotaries.Any()) {
                StationAxisTeachingPositions.StreamWriter.WriteLine(FormatStationAxisTeachingPositionData(point, operationNode));
            }
        }

        internal override void OutputBeforePointEvent(Event beforePointEvent, PathNode point, CbtNode operation) {
            // Argument events write nothing here; their points are already written as position
            // data by OutputMove.
            if (beforePointEvent is ArgumentPoint) {
                return;
            } else {
                base.OutputBeforePointEvent(beforePointEvent, point, operation);
            }
        }

        internal override void OutputAfterPointEvent(Event afterPointEvent, PathNode point, CbtNode operation) {
            if (OperationManager.GetApplicationType(operation) == ApplicationType.TouchSensing) {
                if (afterPointEvent is OneTouchMacro macro) {
                    // NumberOfPositionDataItems[0] counts robot teaching positions, so the last
                    // three written fill odd arguments 1, 3 and 5. With a count of 12, positions
                    // 9, 10 and 11 are used.
                    macro.Arguments[1] = $"C{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[0] - 3)}";
                    macro.Arguments[3] = $"C{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[0] - 2)}";
                    macro.Arguments[5] = $"C{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[0] - 1)}";
                    // Rotary station references fill even arguments 2, 4 and 6 from counter 2. If
                    // rails also exist, the block below overwrites them with rail references from
                    // counter 1, so rails take precedence.
                    if (Rotaries.Any()) {
                        macro.Arguments[2] = $"EC{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[2] - 3)}";
                        macro.Arguments[4] = $"EC{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[2] - 2)}";
                        macro.Arguments[6] = $"EC{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[2] - 1)}";
                    }
                    if (Rails.Any()) {
                        macro.Arguments[2] = $"BC{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[1] - 3)}";
                        macro.Arguments[4] = $"BC{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[1] - 2)}";
                        macro.Arguments[6] = $"BC{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[1] - 1)}";
                    }

                    Moves.WriteLine(macro.ToMotomanCode());
                    CurrentTouchCount++;
                    // Clears elements 4 to 6 of the macro shift variable after each macro.
                    Moves.WriteLine($"SETE P{MacroShiftVariable:D4} (4) 0");
                    Moves.WriteLine($"SETE P{MacroShiftVariable:D4} (5) 0");
                    Moves.WriteLine($"SETE P{MacroShiftVariable:D4} (6) 0");
                    // Returning here keeps the base handler from writing the macro a second time.
                    return;
                }
            }

            // All other events, including macros outside touch-sensing operations, go to the base
            // handler.
            base.OutputAfterPointEvent(afterPointEvent, point, operation);
        }

        /// <summary>
        /// Builds the point frame in the user frame and adds the optional extra tool rotation.
        /// Under RTCP with inverse point coordinates the frame is inverted. It is then converted to
        /// yaw/body Euler angles and printed as first, 90 minus second, and negated third. Angles
        /// of 10, 30 and 20 give 10, 60 and -20 before number formatting.
        /// </summary>
        internal override string FormatOrientation(PathNode point, CbtNode operation) {
            if (!EnableAbcEulerAngleOutput) {
                return base.FormatOrientation(point, operation);
            }

            Matrix4X4 pointFrame = PointManager.PathPointFrameInUserFrame(point, operation, SceneCbtRoot);
            if (EnableToolFrameExtraRotation) {
                // Applied before any inversion, so the inverse under RTCP also includes this
                // rotation.
                pointFrame.Orientation *= ToolFrameExtraRotation;
            }
            if (IsRtcp && IsInversePointCoordinates) {
                pointFrame = pointFrame.GetInverse();
            }
            Vector3 orientationEuler = ConvertRotationRepresentation.RotationMatrixToEuler(pointFrame.Orientation, EulerConvention.Yaw, FrameConvention.Body);
            return $"{FormatManagerMotoman.Formatted(orientationEuler[0])},{FormatManagerMotoman.Formatted(90 - orientationEuler[1])},{FormatManagerMotoman.Formatted(-orientationEuler[2])}";
        }

        /// <summary>
        /// Uses the TCP frame with the optional extra rotation and the same angle mapping as
        /// FormatOrientation. The lines are joined by CRLF, each starting with an apostrophe. Under
        /// RTCP the heading shows the user frame number instead of the TCP id.
        /// </summary>
        internal override string FormatToolFrameAsComment(CbtNode operation) {
            if (EnableAbcEulerAngleOutput) {
                Matrix4X4 tcpValue = OperationManager.GetTcpFrameValue(operation);
                if (EnableToolFrameExtraRotation) {
                    tcpValue.Orientation *= ToolFrameExtraRotation;
                }

                Vector3 tcpOrientationEuler =
                    ConvertRotationRepresentation.RotationMatrixToEuler(tcpValue.Orientation, EulerConvention.Yaw,
                        FrameConvention.Body);
                return
                    $"'TOOL FRAME {(IsRtcp ? OperationManager.GetUserFrame(operation).Number : OperationManager.GetTcpId(operation))}\r\n' X={FormatManagerMotoman.Formatted(tcpValue.Position.X)}\r\n' Y={FormatManagerMotoman.Formatted(tcpValue.Position.Y)}\r\n' Z={FormatManagerMotoman.Formatted(tcpValue.Position.Z)}\r\n' A={FormatManagerMotoman.Formatted(tcpOrientationEuler[0])}\r\n' B={FormatManagerMotoman.Formatted(90 - tcpOrientationEuler[1])}\r\n' C={FormatManagerMotoman.Formatted(-tcpOrientationEuler[2])}";
            } else {
                return base.FormatToolFrameAsComment(operation);
            }
        }

        /// <summary>
        /// Uses the user frame's initial values in the reference frame, with no extra tool
        /// rotation. Under RTCP the heading shows the TCP id rather than the frame number, the
        /// reverse of the tool frame comment.
        /// </summary>
        internal override string FormatUserFrameAsComment(CbtNode operation) {
            if (EnableAbcEulerAngleOutput) {
                Matrix4X4 value = UserFrameManager.GetInitialValuesInReferenceFrame(OperationManager.GetUserFrame(operation), SceneCbtRoot, OperationCbtRoot);
                Vector3 orientationEuler = ConvertRotationRepresentation.RotationMatrixToEuler(value.Orientation, EulerConvention.Yaw, FrameConvention.Body);
                return
                    $"'USER FRAME {(IsRtcp ? OperationManager.GetTcpId(operation) : OperationManager.GetUserFrame(operation).Number)}\r\n' X={FormatManagerMotoman.Formatted(value.Position.X)}\r\n' Y={FormatManagerMotoman.Formatted(value.Position.Y)}\r\n' Z={FormatManagerMotoman.Formatted(value.Position.Z)}\r\n' A={FormatManagerMotoman.Formatted(orientationEuler[0])}\r\n' B={FormatManagerMotoman.Formatted(90 - orientationEuler[1])}\r\n' C={FormatManagerMotoman.Formatted(-orientationEuler[2])}";
            } else {
                return base.FormatUserFrameAsComment(operation);
            }
        }
    }
}
