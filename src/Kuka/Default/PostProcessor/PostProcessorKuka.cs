using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Kuka.Default.DeviceMenus.MotionSettings;
using Raltevio.Processor.Kuka.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Processor.Kuka.Default.Processes.Robots;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Kuka.Default.PostProcessor
{
    /// <summary>
    /// KRL post-processor: writes &lt;program&gt;.SRC (DEF ... END) and, when DatFileOutput is Always,
    /// &lt;program&gt;.DAT (DEFDAT ... ENDDAT), where the points are declared as XPn and the moves name
    /// them. A program longer than MaximumPointPerFile points goes on in &lt;program&gt;_2.SRC, called
    /// at the end of the file before it.
    /// </summary>
    internal class PostProcessorKuka : Common.Default.PostProcessor.PostProcessor
    {
        /// <summary>
        /// The SRC file holds the file properties and the DEF line in its header, the declarations
        /// and INI part in sub-section 0, the moves in sub-section 1 and END in its footer.
        /// </summary>
        internal virtual StreamWriter Moves => CurrentPostFile.FileSection.SubFileSections[1].StreamWriter;

        /// <summary>
        /// The .DAT file of the current SRC file; null when DatFileOutput does not ask for one.
        /// </summary>
        internal virtual PostFile DatPostFile { get; set; }

        internal virtual StreamWriter DatOut => DatPostFile?.FileSection.StreamWriter;

        /// <summary>
        /// Number of the current SRC file; the first one is 1 and carries the program name alone.
        /// </summary>
        internal virtual int FileNumber { get; set; } = 1;

        /// <summary>
        /// Suffix of the last point declared in the .DAT files (XP1, XP2...).
        /// </summary>
        internal virtual int DatPointNumber { get; set; }

        internal virtual int ToolChangeOutputType { get; set; }

        /// <summary>
        /// True until the first PTP move of the program has written its status and turn.
        /// </summary>
        internal virtual bool IsStatusAndTurnOutputPending { get; set; } = true;

        /// <summary>
        /// Last CP velocity written, in m/s; empty so that the first path move writes its velocity.
        /// </summary>
        internal virtual string CachedVelocity { get; set; } = string.Empty;

        internal override void RunBeforeProgramOutput()
        {
            VerifyExternalAxesId();
            InitializeToolChangeOutputParameters();
            var firstOperation = ProgramManager.GetOperationNodes(ProgramNode).FirstOrDefault();
            // Spaces are replaced, since KRL names can't hold them.
            CurrentPostFile.FileName = ProgramName.Replace(" ", "_");
            CurrentPostFile.FileExtension = FormatManagerKuka.MainProgramExtension;
            StartPostFile(CurrentPostFile, firstOperation, firstOperation == null ? null : OperationManager.GetFirstPoint(firstOperation));
        }

        /// <summary>
        /// KUKA names its external axes E1 to E6; another name is reported, once per kind of axis,
        /// and posting goes on.
        /// </summary>
        internal virtual void VerifyExternalAxesId()
        {
            var names = new[] { "E1", "E2", "E3", "E4", "E5", "E6" };
            foreach (var (joints, kind) in new[] { (Rails, "Rail"), (Rotaries, "Rotary") })
            {
                var joint = joints.FirstOrDefault(j => !names.Contains(j.Name, StringComparer.OrdinalIgnoreCase));
                if (joint != null)
                {
                    NotifyUser($"ERROR: {kind} axis ID not valid: {joint.Name}. The ID must follow Kuka convention: E1, E2, E3, E4, E5, E6.", true, false);
                }
            }
        }

        internal virtual void InitializeToolChangeOutputParameters()
        {
            ToolChangeOutputType = KukaProcessorSwitches.GetToolChangeOutputType(CellSettingsNode);
        }

        /// <summary>
        /// Lays out an SRC file: header, declarations and INI, moves, END; and its .DAT file as its
        /// first child when DatFileOutput is Always (1).
        /// </summary>
        internal virtual void StartPostFile(PostFile postFile, CbtNode operation, PathNode currentPoint)
        {
            postFile.FileSection.Header =
                (KukaProcessorSwitches.GetIsOutputFilePropertiesEnabled(CellSettingsNode) ? FormatFileProperties() : string.Empty) +
                $"DEF {postFile.FileName}( )\r\n";
            postFile.FileSection.SubFileSections.Add(new FileSection
            {
                Header = FormatBasInitialization() + "\r\n" +
                         $"$ADVANCE={KukaProcessorSwitches.GetAdvanceLookAheadValue(CellSettingsNode)}\r\n"
            });
            postFile.FileSection.SubFileSections.Add(new FileSection());
            postFile.FileSection.Footer = "END\r\n";

            DatPostFile = null;
            if (KukaProcessorSwitches.GetDatFileOutput(CellSettingsNode) == 1)
            {
                DatPostFile = new PostFile { FileName = postFile.FileName, FileExtension = ".DAT" };
                postFile.AddChild(DatPostFile);
                DatPostFile.FileSection.Header = $"DEFDAT {postFile.FileName}\r\n" + FormatDatFileTemplate();
                DatPostFile.FileSection.Footer = "ENDDAT\r\n";
            }
        }

        internal virtual string FormatFileProperties()
        {
            return "&ACCESS RVP\r\n&REL 1\r\n&COMMENT GENERATED BY RALTEVIO\r\n";
        }

        /// <summary>
        /// The BAS initialization, inside an INI fold when the switch asks for it.
        /// </summary>
        internal virtual string FormatBasInitialization()
        {
            return KukaProcessorSwitches.GetIsOutputBasInitMoveInsideFoldSectionEnabled(CellSettingsNode)
                ? ";FOLD INI\r\nBAS (#INITMOV,0 )\r\n;ENDFOLD (INI)"
                : "BAS (#INITMOV,0 )";
        }

        internal virtual string FormatDatFileTemplate()
        {
            return string.Empty;
        }

        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            var previousOperation = OperationManager.GetPreviousOperationNodeInProgram(operation);
            OutputToolChange(operation);
            OutputFrames(operation, previousOperation);
            OutputMotionSettingsBlocks(operation, previousOperation);
        }

        /// <summary>
        /// The tool change the main processor put on the operation's first point, unless the
        /// switch disables tool changes (1).
        /// </summary>
        internal virtual void OutputToolChange(CbtNode operation)
        {
            var toolChange = PointManager.Events(OperationManager.GetFirstPoint(operation))?.EventListBefore.FirstOrDefault(e => e is ToolChange);
            if (toolChange != null && ToolChangeOutputType != 1)
            {
                Moves.WriteLine(toolChange.ToCode());
            }
        }

        /// <summary>
        /// $BASE and $TOOL, at the first operation of a file and where the user frame or the TCP
        /// changes.
        /// </summary>
        internal virtual void OutputFrames(CbtNode operation, CbtNode previousOperation)
        {
            var userFrame = OperationManager.GetUserFrame(operation);
            if (previousOperation == null || OperationManager.GetUserFrame(previousOperation).Number != userFrame.Number)
            {
                switch (KukaProcessorSwitches.GetBaseOutputType(CellSettingsNode))
                {
                    case 0:
                        if (KukaProcessorSwitches.GetIsBaseFrameOutputAsComment(CellSettingsNode))
                            Moves.WriteLine(";$BASE=" + FormatFrame(userFrame.Frame));
                        break;
                    case 1:
                        Moves.WriteLine($"$BASE=BASE_DATA[{userFrame.Number}]");
                        break;
                    case 2:
                        Moves.WriteLine("$BASE=" + FormatFrame(userFrame.Frame));
                        break;
                    case 3:
                        var machine = KukaProcessorSwitches.GetMachineDefinitionNumber(CellSettingsNode);
                        Moves.WriteLine($"$ACT_EX_AX={KukaProcessorSwitches.GetExternalBaseKinematicSystemNumber(CellSettingsNode)}");
                        Moves.WriteLine($"$BASE=EK(MACHINE_DEF[{machine}].ROOT,MACHINE_DEF[{machine}].MECH_TYPE,BASE_DATA[{userFrame.Number}])");
                        break;
                    case 4:
                        Moves.WriteLine($"BAS (#BASE,{userFrame.Number})");
                        break;
                }
            }

            var tcp = OperationManager.GetTcpId(operation);
            if (previousOperation == null || OperationManager.GetTcpId(previousOperation) != tcp)
            {
                var toolFrame = OperationManager.GetTool(operation)?.Frame ?? new Matrix4X4();
                switch (KukaProcessorSwitches.GetToolOutputType(CellSettingsNode))
                {
                    case 0:
                        if (KukaProcessorSwitches.GetIsToolFrameOutputAsComment(CellSettingsNode))
                            Moves.WriteLine(";$TOOL=" + FormatFrame(toolFrame));
                        break;
                    case 1:
                        Moves.WriteLine($"$TOOL=TOOL_DATA[{tcp}]");
                        break;
                    case 2:
                        Moves.WriteLine("$TOOL=" + FormatFrame(toolFrame));
                        break;
                }
            }
        }

        /// <summary>
        /// The motion settings of the operation, at the first operation of a file and where the
        /// settings are set on this operation or were set on the one before.
        /// </summary>
        internal virtual void OutputMotionSettingsBlocks(CbtNode operation, CbtNode previousOperation)
        {
            if (previousOperation != null && !KukaMotionSettings.IsOverridden(operation) && !KukaMotionSettings.IsOverridden(previousOperation))
            {
                return;
            }

            var useBas = KukaProcessorSwitches.GetFeedOutputType(CellSettingsNode) == 2;
            if (KukaMotionSettings.GetIsJointVelocityAndAccelerationEnabled(operation))
            {
                var velocity = KukaMotionSettings.GetJointAxisVelocity(operation);
                var acceleration = KukaMotionSettings.GetJointAxisAcceleration(operation);
                if (useBas)
                {
                    Moves.WriteLine($"BAS (#VEL_PTP,{velocity})");
                    Moves.WriteLine($"BAS (#ACC_PTP,{acceleration})");
                }
                else
                {
                    for (var axis = 1; axis <= RobotJoints.Count(); axis++)
                    {
                        Moves.WriteLine($"$VEL_AXIS[{axis}]={velocity}");
                        Moves.WriteLine($"$ACC_AXIS[{axis}]={acceleration}");
                    }
                }
            }

            if (KukaMotionSettings.GetIsContinuousPathParametersEnabled(operation))
            {
                Moves.WriteLine("$ACC.CP=" + Invariant(KukaMotionSettings.GetTcpPathAcceleration(operation)));
                Moves.WriteLine("$VEL.ORI1=" + Invariant(KukaMotionSettings.GetTcpSwivelVelocity(operation)));
                Moves.WriteLine("$VEL.ORI2=" + Invariant(KukaMotionSettings.GetTcpRotationalVelocity(operation)));
                Moves.WriteLine("$ACC.ORI1=" + Invariant(KukaMotionSettings.GetTcpSwivelAcceleration(operation)));
                Moves.WriteLine("$ACC.ORI2=" + Invariant(KukaMotionSettings.GetTcpRotationalAcceleration(operation)));
            }

            // Off leaves the controller's orientation control as it is.
            switch ((OrientationType)KukaMotionSettings.GetOrientationControlType(operation))
            {
                case OrientationType.Variable:
                    Moves.WriteLine("$ORI_TYPE=#VAR");
                    break;
                case OrientationType.Joint:
                    Moves.WriteLine("$ORI_TYPE=#JOINT");
                    break;
            }

            if (KukaMotionSettings.GetIsApproximationEnabled(operation))
            {
                Moves.WriteLine("$APO.CDIS=" + Invariant(KukaMotionSettings.GetApproximationDistanceParameter(operation)));
                Moves.WriteLine("$APO.CORI=" + Invariant(KukaMotionSettings.GetApproximationOrientationParameter(operation)));
                Moves.WriteLine("$APO.CVEL=" + Invariant(KukaMotionSettings.GetApproximationVelocityParameter(operation)));
                Moves.WriteLine("$APO.CPTP=" + KukaMotionSettings.GetApproximationDistanceForPtpMotionParameter(operation));
            }
        }

        /// <summary>
        /// Splits the program at MaximumPointPerFile points (0: no split), then writes the events
        /// before the point.
        /// </summary>
        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            StartNextPostFileIfFull(point, operation);
            OutputAllSelectedEvents(point, operation, EventIndex.BeforePoint);
        }

        /// <summary>
        /// Past MaximumPointPerFile points (0: no limit) the program goes on in the next SRC file.
        /// </summary>
        internal virtual void StartNextPostFileIfFull(PathNode point, CbtNode operation)
        {
            var maximum = KukaProcessorSwitches.GetMaximumPointPerFile(CellSettingsNode);
            if (maximum > 0 && PointNumberInPostFile > maximum)
            {
                FileNumber++;
                var postFile = new PostFile { FileName = MainPostFile.FileName + "_" + FileNumber, FileExtension = FormatManagerKuka.MainProgramExtension };
                Moves.WriteLine(postFile.FileName + "( )");
                MainPostFile.AddChild(postFile);
                CurrentPostFile = postFile;
                StartPostFile(postFile, operation, point);
                PointNumberInPostFile = 1;
                // The new file starts with BAS (#INITMOV), so frames, settings and velocity are
                // written again.
                CachedVelocity = string.Empty;
                OutputFrames(operation, null);
                OutputMotionSettingsBlocks(operation, null);
            }
        }

        internal override void RunAfterPointOutput(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.AfterPoint);
        }

        /// <summary>
        /// Tool changes are written with the operation's frames (OutputToolChange), so they are
        /// skipped here.
        /// </summary>
        internal override void OutputBeforePointEvent(Event beforePointEvent, PathNode point, CbtNode operation)
        {
            if (!(beforePointEvent is ToolChange))
            {
                Moves.WriteLine(beforePointEvent.ToCode());
            }
        }

        internal override void OutputAfterPointEvent(Event afterPointEvent, PathNode point, CbtNode operation)
        {
            Moves.WriteLine(afterPointEvent.ToCode());
        }

        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            var target = FormatTarget("E6POS", $"{{{FormatPosition(point, operation)},{FormatOrientation(point, operation)}" +
                                               $"{(ExternalAxesJoints.Any() ? "," + FormatExternalAxesValues(point) : string.Empty)}" +
                                               $"{FormatStatusAndTurnBits(point, operation)}}}");
            Moves.WriteLine(FormatMoveLinePrefix(point, operation) + "PTP " + target +
                            (KukaMotionSettings.GetJointPositioningType(operation) == (int)PositioningType.Continuous ? " C_PTP" : string.Empty) +
                            FormatMoveLineSuffix(point, operation));
        }

        /// <summary>
        /// A joint space point of a home operation that is not to be output writes nothing.
        /// </summary>
        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            if (CachedIsHomeOutput == false)
            {
                return;
            }

            var target = FormatTarget("E6AXIS", $"{{{FormatJointValues(point)}" +
                                                $"{(ExternalAxesJoints.Any() ? "," + FormatExternalAxesValues(point) : string.Empty)}}}");
            Moves.WriteLine(FormatMoveLinePrefix(point, operation) + "PTP " + target +
                            (KukaMotionSettings.GetJointPositioningType(operation) == (int)PositioningType.Continuous ? " C_PTP" : string.Empty) +
                            FormatMoveLineSuffix(point, operation));
        }

        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            OutputVelocity(point);
            Moves.WriteLine(FormatMoveLinePrefix(point, operation) + "LIN " + FormatCartesianTarget(point, operation) +
                            FormatApproximation(KukaMotionSettings.GetLinearPositioningType(operation), KukaMotionSettings.GetLinearPositioningCriterionType(operation)) +
                            FormatMoveLineSuffix(point, operation));
        }

        /// <summary>
        /// The arc middle point writes nothing; the end point writes CIRC through the point before
        /// it.
        /// </summary>
        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            if (PointManager.IsArcMiddlePoint(point))
            {
                return;
            }

            OutputVelocity(point);
            var auxiliary = FormatCartesianTarget(PointManager.PreviousPoint(point, operation), operation);
            Moves.WriteLine(FormatMoveLinePrefix(point, operation) + "CIRC " + auxiliary + "," + FormatCartesianTarget(point, operation) +
                            FormatApproximation(KukaMotionSettings.GetCircularPositioningType(operation), KukaMotionSettings.GetCircularPositioningCriterionType(operation)) +
                            FormatMoveLineSuffix(point, operation));
        }

        /// <summary>
        /// The CP velocity in m/s, where it changes: $VEL.CP (1) or BAS (#VEL_CP) (2); 0 writes
        /// none.
        /// </summary>
        internal virtual void OutputVelocity(PathNode point)
        {
            var velocity = FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate);
            if (velocity == CachedVelocity)
            {
                return;
            }

            switch (KukaProcessorSwitches.GetFeedOutputType(CellSettingsNode))
            {
                case 1:
                    Moves.WriteLine("$VEL.CP=" + velocity);
                    break;
                case 2:
                    Moves.WriteLine($"BAS (#VEL_CP,{velocity})");
                    break;
            }

            CachedVelocity = velocity;
        }

        /// <summary>
        /// C_DIS, C_ORI or C_VEL by the criterion when the positioning is continuous.
        /// </summary>
        internal virtual string FormatApproximation(int positioningType, int criterionType)
        {
            if (positioningType != (int)PositioningType.Continuous)
            {
                return string.Empty;
            }

            switch ((CriterionType)criterionType)
            {
                case CriterionType.Orientation:
                    return " C_ORI";
                case CriterionType.Velocity:
                    return " C_VEL";
                default:
                    return " C_DIS";
            }
        }

        internal virtual string FormatCartesianTarget(PathNode point, CbtNode operation)
        {
            return FormatTarget("E6POS", $"{{{FormatPosition(point, operation)},{FormatOrientation(point, operation)}" +
                                         $"{(ExternalAxesJoints.Any() ? "," + FormatExternalAxesValues(point) : string.Empty)}}}");
        }

        /// <summary>
        /// With a .DAT file the value is declared there as XPn and the move names XPn; else the
        /// move holds the value.
        /// </summary>
        internal virtual string FormatTarget(string type, string value)
        {
            if (DatOut == null)
            {
                return value;
            }

            DatOut.WriteLine($"DECL {type} XP{++DatPointNumber}={value}");
            return "XP" + DatPointNumber;
        }

        /// <summary>
        /// With RTCP and inverse coordinates the inverse of the point frame is written.
        /// </summary>
        internal virtual string FormatPosition(PathNode point, CbtNode operation)
        {
            var frame = PointManager.PathPointFrameInUserFrame(point, operation, SceneCbtRoot);
            if (EnableToolFrameExtraRotation)
            {
                frame.Orientation = frame.Orientation * ToolFrameExtraRotation;
            }

            if (IsRtcp && IsInversePointCoordinates)
            {
                frame = frame.GetInverse();
            }

            return $"X {frame.Position.X.Formatted()},Y {frame.Position.Y.Formatted()},Z {frame.Position.Z.Formatted()}";
        }

        internal virtual string FormatOrientation(PathNode point, CbtNode operation)
        {
            var frame = PointManager.PathPointFrameInUserFrame(point, operation, SceneCbtRoot);
            if (EnableToolFrameExtraRotation)
            {
                frame.Orientation = frame.Orientation * ToolFrameExtraRotation;
            }

            if (IsRtcp && IsInversePointCoordinates)
            {
                frame = frame.GetInverse();
            }

            var euler = RobotFormatter.MatrixToEuler(frame);
            return $"A {euler[0].Formatted()},B {euler[1].Formatted()},C {euler[2].Formatted()}";
        }

        internal virtual string FormatFrame(Matrix4X4 frame)
        {
            var euler = RobotFormatter.MatrixToEuler(frame);
            return $"{{X {frame.Position.X.Formatted()},Y {frame.Position.Y.Formatted()},Z {frame.Position.Z.Formatted()}," +
                   $"A {euler[0].Formatted()},B {euler[1].Formatted()},C {euler[2].Formatted()}}}";
        }

        /// <summary>
        /// The external axes E1 to E6 the joint format maps, e.g. "E1 90.0000".
        /// </summary>
        internal virtual string FormatExternalAxesValues(PathNode point)
        {
            return string.Join(",", ExternalAxesJoints
                .Where(joint => JointFormat.ContainsKey(joint.Name))
                .Select(joint => $"{joint.Name.ToUpper()} {PointManager.JointValue(point, JointFormat[joint.Name]).Formatted()}"));
        }

        /// <summary>
        /// The robot axes A1, A2... in the order of the robot joints.
        /// </summary>
        internal virtual string FormatJointValues(PathNode point)
        {
            return string.Join(",", RobotJoints.Select((joint, i) => $"A{i + 1} {PointManager.JointValue(point, JointFormat[joint.Name]).Formatted()}"));
        }

        /// <summary>
        /// ",S ...,T ..." for a PTP target: on every PTP move when the switch asks for it, else on
        /// the first one only. S is the status the point's configuration gives; bit i of T is set
        /// when axis i+1 is negative. Binary (0) writes S 'B010',T 'B000011'; decimal (1) S 2,T 3.
        /// </summary>
        internal virtual string FormatStatusAndTurnBits(PathNode point, CbtNode operation)
        {
            if (!IsStatusAndTurnOutputPending && !KukaProcessorSwitches.GetIsOutputStatusAndTurnsOnEveryPtpMoveEnabled(CellSettingsNode))
            {
                return string.Empty;
            }

            IsStatusAndTurnOutputPending = false;
            int.TryParse(OperationManager.GetRobotConfiguration(point, operation)?.ToString(), out var status);
            var turn = RobotJoints.Select((joint, i) => PointManager.JointValue(point, JointFormat[joint.Name]) < 0 ? 1 << i : 0).Sum();
            return KukaProcessorSwitches.GetStatusAndTurnsOutputFormat(CellSettingsNode) == 0
                ? $",S 'B{Convert.ToString(status, 2).PadLeft(3, '0')}',T 'B{Convert.ToString(turn, 2).PadLeft(6, '0')}'"
                : $",S {status},T {turn}";
        }

        internal virtual string FormatMoveLinePrefix(PathNode point, CbtNode operation)
        {
            return string.Empty;
        }

        internal virtual string FormatMoveLineSuffix(PathNode point, CbtNode operation)
        {
            return string.Empty;
        }

        private static string Invariant(double value) => value.ToString("0.###", CultureInfo.InvariantCulture);
    }
}
