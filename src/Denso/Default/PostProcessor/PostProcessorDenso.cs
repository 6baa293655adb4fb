/*
 * Turns a path program into Denso robot program text, writing move lines from its path points.
 * Each move file has three sub-sections, reached through FrameWriter (index 0, frame declarations
 * and frame selection), VariableWriter (index 1) and Moves (index 2). StartPostFile creates these
 * sub-sections, so it must run on CurrentPostFile before any writer property is read.
 * RunBeforeProgramOutput names and opens the first file. When a positive points-per-file limit is
 * set, it first inserts a parent file that CALLs each numbered child, and RunBeforePointOutput
 * opens further children each time the limit is passed. The Output*Move methods build each line
 * from the Format* helpers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;
using Raltevio.Device.Path.Types;
using Raltevio.Kinematics;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Denso.Default.DeviceMenus.MotionSettings;
using Raltevio.Processor.Denso.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Rise.ApplicationLayer.Managers;
using System;

namespace Raltevio.Processor.Denso.Default.PostProcessor
{
    internal class PostProcessorDenso : Common.Default.PostProcessor.PostProcessor
    {
        /// <summary>
        /// Reads the sub-section of whatever file is current, not of a file passed in, so it only
        /// works once StartPostFile has added the three sub-sections to CurrentPostFile.
        /// </summary>
        internal virtual StreamWriter Moves => CurrentPostFile.FileSection.SubFileSections[2].StreamWriter;

        internal virtual StreamWriter FrameWriter => CurrentPostFile.FileSection.SubFileSections[0].StreamWriter;

        internal virtual StreamWriter VariableWriter => CurrentPostFile.FileSection.SubFileSections[1].StreamWriter;

        /// <summary>
        /// Indexed by the integer value of the controller type, so the enum's numeric order must
        /// match this list. A new list is built on each access.
        /// </summary>
        internal List<string> ProgramExtensions => new List<string>()
        {
            ".PAC",
            ".PCS"
        };

        /// <summary>
        /// Only issues warnings and never rejects input itself; the verdict comes from the base
        /// check. RC7M with any external axes gets a single warning, and the other checks are
        /// skipped.
        /// </summary>
        internal override bool IsProgramInputValid()
        {
            if (ExternalAxesJoints.Any() && DensoProcessorSwitches.GetControllerType(CellSettingsNode) == ControllerType.RC7M)
            {
                NotifyUser("WARNING: RC7M Denso controllers do not support external axes. Extra axes output will be skipped.", false, false);
            }
            else
            {
                if (ExternalAxesJoints.Count() > 2)
                {
                    NotifyUser("WARNING: Denso controllers only support up to two external axes. Extra axes output will be skipped.", false, false);
                }

                // Warns only when the axis names are unique and at least one name is neither J7
                // nor J8. For example, J7 and J9 warn, while J7 and J7 do not, because the
                // distinct count 1 differs from the total 2.
                if (ExternalAxesJoints.Select(x => x.Name).Distinct().Count() == ExternalAxesJoints.Count() && !ExternalAxesJoints.All(x => new List<string>() { "J7", "J8" }.Contains(x.Name)))
                {
                    NotifyUser("WARNING: Denso external axes should be named J7 and J8. Misnamed axes output will be skipped.", false, false);
                }
                // Compares each axis against the first one, which is the group FormatTakeArm later
                // uses.
                if (ExternalAxesJoints.Any() && !ExternalAxesJoints.All(x => x.GroupNumber == ExternalAxesJoints.First().GroupNumber))
                {
                    NotifyUser("WARNING: All the external axes should use the same group number (Arm Group). The first axis group number will be used.", false, false);
                }
            }

            return base.IsProgramInputValid();
        }

        /// <summary>
        /// Yields "MOVE P", "MOVE L" or "MOVE C". Joint-space and unknown types get only "MOVE ",
        /// so OutputJointSpaceMove prints "MOVE ," before the joint values.
        /// </summary>
        internal virtual string FormatMotionType(PathNode point)
        {
            string motionFormat = "move ";

            switch (PointManager.MoveType(point))
            {
                case MoveType.Joint:
                    motionFormat += "P";
                    break;
                case MoveType.Linear:
                    motionFormat += "L";
                    break;
                case MoveType.Circular:
                    motionFormat += "C";
                    break;
                case MoveType.JointSpace:
                    motionFormat += string.Empty;
                    break;
                default:
                    motionFormat += string.Empty;
                    break;
            }

            return motionFormat.ToUpper();
        }

        internal virtual string FormatMotionSettings(PathNode point, CbtNode operationNode)
        {
            switch (PointManager.MoveType(point))
            {
                case MoveType.Joint:
                    switch (DensoMotionSettings.GetJointMotionTerminationType(operationNode))
                    {
                        case JointMotionTerminationType.FINE:
                            return " @P";
                        case JointMotionTerminationType.FINEEE:
                            return " @E";
                        case JointMotionTerminationType.CNT:
                            return $" @{DensoMotionSettings.GetCntJointPositioningPathValue(operationNode)}";
                        default:
                            return string.Empty;
                    }
                case MoveType.Linear:
                    switch (DensoMotionSettings.GetLinearMotionTerminationType(operationNode))
                    {
                        case LinearMotionTerminationType.FINE:
                            return " @P";
                        case LinearMotionTerminationType.FINEEE:
                            return " @E";
                        case LinearMotionTerminationType.CNT:
                            return $" @{DensoMotionSettings.GetCntLinearPositioningPathValue(operationNode)}";
                        default:
                            return string.Empty;
                    }
                case MoveType.Circular:
                    switch (DensoMotionSettings.GetCircularMotionTerminationType(operationNode))
                    {
                        case CircularMotionTerminationType.FINE:
                            return " @P";
                        case CircularMotionTerminationType.FINEEE:
                            return " @E";
                        case CircularMotionTerminationType.CNT:
                            return $" @{DensoMotionSettings.GetCntCircularPositioningPathValue(operationNode)}";
                        default:
                            return string.Empty;
                    }
                case MoveType.JointSpace:
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Emits a SPEED line only when the speed may have changed, so runs of similar moves share
        /// one command. PreviousPoint with -1 supplies the point before this one, or null at the
        /// start.
        /// </summary>
        internal virtual string FormatSpeed(PathNode point, CbtNode operationNode)
        {
            PathNode previousPoint = PointManager.PreviousPoint(point, operationNode, -1);

            switch (PointManager.MoveType(point))
            {
                case MoveType.Joint:
                    // A joint move prints the configured joint speed only on the first point or
                    // after a different move type. A joint move following a joint move prints
                    // nothing.
                    if (previousPoint == null || PointManager.MoveType(previousPoint) != PointManager.MoveType(point))
                    {
                        return $"SPEED {DensoMotionSettings.GetJointSpeed(operationNode)} {Environment.NewLine}";
                    }

                    break;

                case MoveType.Linear:
                case MoveType.Circular:
                    // Linear and circular moves share the linear feedrate. For example, linear at
                    // 100 then linear at 100 prints nothing, and a following point at 150 prints
                    // "SPEED 150". A change between linear and circular with the same feedrate
                    // prints nothing, because only a preceding joint move forces output.
                    // Joint-space moves never get a SPEED line.
                    if (previousPoint == null || PointManager.MoveType(previousPoint) == MoveType.Joint || PointManager.Feedrate(point).LinearFeedrate != PointManager.Feedrate(previousPoint).LinearFeedrate)
                    {
                        // Uses the invariant culture so the feedrate is written with a dot as the
                        // decimal separator, whatever the machine's culture.
                        return FormattableString.Invariant($"SPEED {PointManager.Feedrate(point).LinearFeedrate} {Environment.NewLine}");
                    }
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Follows the same change rules as FormatSpeed, except that linear and circular also
        /// re-emit after any move type change. Output also needs the per-type enable switch. ACCEL
        /// and DECEL are always written together with the same value.
        /// </summary>
        internal virtual string FormatAccelerationDeceleration(PathNode point, CbtNode operationNode)
        {
            PathNode previousPoint = PointManager.PreviousPoint(point, operationNode, -1);

            switch (PointManager.MoveType(point))
            {
                case MoveType.Joint:
                    if (previousPoint == null || PointManager.MoveType(previousPoint) != PointManager.MoveType(point))
                    {
                        if (DensoMotionSettings.GetIsJointAccelerationDecelerationEnabled(operationNode))
                        {
                            return $"ACCEL {DensoMotionSettings.GetJointAccelerationAndDecelerationForJointMotion(operationNode)} {Environment.NewLine}" +
                                   $"DECEL {DensoMotionSettings.GetJointAccelerationAndDecelerationForJointMotion(operationNode)} {Environment.NewLine}";
                        }
                    }

                    break;
                case MoveType.Linear:
                    if (previousPoint == null || PointManager.MoveType(previousPoint) != PointManager.MoveType(point) || PointManager.Feedrate(point).LinearFeedrate != PointManager.Feedrate(previousPoint).LinearFeedrate)
                    {
                        if (DensoMotionSettings.GetIsLinearAccelerationDecelerationEnabled(operationNode))
                        {
                            return $"ACCEL {DensoMotionSettings.GetJointAccelerationAndDecelerationForLinearMotion(operationNode)} {Environment.NewLine}" +
                                   $"DECEL {DensoMotionSettings.GetJointAccelerationAndDecelerationForLinearMotion(operationNode)} {Environment.NewLine}";
                        }
                    }

                    break;
                case MoveType.Circular:
                    if (previousPoint == null || PointManager.MoveType(previousPoint) != PointManager.MoveType(point) || PointManager.Feedrate(point).LinearFeedrate != PointManager.Feedrate(previousPoint).LinearFeedrate)
                    {
                        if (DensoMotionSettings.GetIsCircularAccelerationDecelerationEnabled(operationNode))
                        {
                            return $"ACCEL {DensoMotionSettings.GetJointAccelerationAndDecelerationForCircularMotion(operationNode)} {Environment.NewLine}" +
                                   $"DECEL {DensoMotionSettings.GetJointAccelerationAndDecelerationForCircularMotion(operationNode)} {Environment.NewLine}";
                        }
                    }

                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Produces, for example, "WORK 1, (x,y,z,rx,ry,rz)", where the Euler angles come from
        /// RobotFormatter. Only the command text is upper-cased.
        /// </summary>
        internal virtual string FormatFrame(string frameCommand, Matrix4X4 matrix)
        {
            Vector3 euler = RobotFormatter.MatrixToEuler(matrix);
            return frameCommand.ToUpper() + ", (" + FormatManagerDenso.FormatNumber(matrix.Position.X) + ","
                                                  + FormatManagerDenso.FormatNumber(matrix.Position.Y) + ","
                                                  + FormatManagerDenso.FormatNumber(matrix.Position.Z) + ","
                                                  + FormatManagerDenso.FormatNumber(euler.X) + ","
                                                  + FormatManagerDenso.FormatNumber(euler.Y) + ","
                                                  + FormatManagerDenso.FormatNumber(euler.Z) + ")";
        }

        /// <summary>
        /// FormatOrientation repeats this pose computation independently, so any change to how the
        /// pose is adjusted must be made in both methods or position and orientation will disagree.
        /// </summary>
        internal virtual string FormatPosition(PathNode point, CbtNode operationNode)
        {
            Matrix4X4 pointPoseInUserFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);
            if (EnableToolFrameExtraRotation)
            {
                // Applied before any inversion. Here it can change the printed position only when
                // the pose is then inverted, because inverting a rigid pose rotates its
                // translation by the inverse orientation.
                pointPoseInUserFrame.Orientation *= ToolFrameExtraRotation;
            }

            if (IsRtcp && IsInversePointCoordinates)
            {
                pointPoseInUserFrame = pointPoseInUserFrame.GetInverse();
            }

            return FormatManagerDenso.FormatNumber(pointPoseInUserFrame.Position.X) + ","
                   + FormatManagerDenso.FormatNumber(pointPoseInUserFrame.Position.Y) + ","
                   + FormatManagerDenso.FormatNumber(pointPoseInUserFrame.Position.Z);
        }

        internal virtual string FormatOrientation(PathNode point, CbtNode operationNode)
        {
            Matrix4X4 pointPoseInUserFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);
            if (EnableToolFrameExtraRotation)
            {
                pointPoseInUserFrame.Orientation *= ToolFrameExtraRotation;
            }

            if (IsRtcp && IsInversePointCoordinates)
            {
                pointPoseInUserFrame = pointPoseInUserFrame.GetInverse();
            }

            Vector3 euler = RobotFormatter.MatrixToEuler(pointPoseInUserFrame);

            return FormatManagerDenso.FormatNumber(euler[0]) + ","
                    + FormatManagerDenso.FormatNumber(euler[1]) + ","
                    + FormatManagerDenso.FormatNumber(euler[2]);
        }

        /// <summary>
        /// Builds the figure number as a sum of bits: 1 when the base configuration is the default,
        /// 2 when the elbow is not the default, 4 when the wrist is the default, 8 when |J6| &gt;
        /// 180 and 16 when |J4| &gt; 180. The three configuration bits come from CachedRobotConfig,
        /// not from the point. Example: default base and elbow, non-default wrist, J6 = 200 and J4
        /// = 10 give 1 + 8 = 9. Single throws unless exactly one robot joint name contains J6, and
        /// likewise for J4.
        /// </summary>
        internal virtual string FormatConfig(PathNode point)
        {
            return ((CachedRobotConfig.BaseConfiguration == default(BaseConfig) ? 1 : 0)
                    + (CachedRobotConfig.ElbowConfiguration == default(ElbowConfig) ? 0 : 2)
                    + (CachedRobotConfig.WristConfiguration == default(WristConfig) ? 4 : 0)
                    + (System.Math.Abs(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J6")).Name])) > 180 ? 8 : 0)
                    + (System.Math.Abs(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J4")).Name])) > 180 ? 16 : 0)).ToString();
        }

        /// <summary>
        /// Appends " ExA((...))" with the J7 value, then the J8 value, including only those present
        /// in JointFormat. With J7 alone the result is " ExA((&lt;J7&gt;))". RC7M controllers,
        /// programs without external axes, and axes not named J7 or J8 get nothing, matching the
        /// warnings in IsProgramInputValid.
        /// </summary>
        internal virtual string FormatExternalAxesPositions(PathNode point, CbtNode operationNode)
        {
            if (DensoProcessorSwitches.GetControllerType(CellSettingsNode) == ControllerType.RC7M)
            {
                return string.Empty;
            }

            List<string> jointPositionsList = new List<string>();

            if (ExternalAxesJoints.Any() && (JointFormat.ContainsKey("J7") || JointFormat.ContainsKey("J8")))
            {
                if (JointFormat.ContainsKey("J7"))
                {
                    jointPositionsList.Add(FormatManagerDenso.FormatNumber(PointManager.JointValue(point, JointFormat["J7"])));
                }

                if (JointFormat.ContainsKey("J8"))
                {
                    jointPositionsList.Add(FormatManagerDenso.FormatNumber(PointManager.JointValue(point, JointFormat["J8"])));
                }

                return " ExA((" + string.Join(",", jointPositionsList) + "))";
            }

            return string.Empty;
        }

        /// <summary>
        /// Writes one WORK declaration per distinct user frame number across all operations. The
        /// first operation using a number supplies its values. Because StartPostFile calls this,
        /// every split file repeats the full set of declarations.
        /// </summary>
        internal virtual void DeclareWorkFrames()
        {
            List<int> declaredWorks = new List<int>();

            foreach (CbtNode operationNode in ProgramManager.GetOperationNodes(ProgramNode))
            {
                int userFrameNumber = OperationManager.GetUserFrame(operationNode).Number;

                if (!declaredWorks.Contains(userFrameNumber))
                {
                    Matrix4X4 workFrameInReferenceFrame = UserFrameManager.GetInitialValuesInReferenceFrame(OperationManager.GetUserFrame(operationNode), SceneCbtRoot, OperationCbtRoot);
                    FrameWriter.WriteLine(FormatFrame($"work {userFrameNumber}", workFrameInReferenceFrame));

                    declaredWorks.Add(userFrameNumber);
                }
            }
        }

        /// <summary>
        /// Declares each distinct TCP id once, taking the frame of the first operation that uses
        /// it. Unlike work frames, the value is used as returned, with no reference-frame
        /// conversion.
        /// </summary>
        internal virtual void DeclareToolFrames()
        {
            List<int> declaredTools = new List<int>();

            foreach (CbtNode operationNode in ProgramManager.GetOperationNodes(ProgramNode))
            {
                int tcpId = OperationManager.GetTcpId(operationNode);

                if (!declaredTools.Contains(tcpId))
                {
                    Matrix4X4 toolFrame = OperationManager.GetTcpFrameValue(operationNode);
                    FrameWriter.WriteLine(FormatFrame($"tool {tcpId}", toolFrame));

                    declaredTools.Add(tcpId);
                }
            }
        }

        /// <summary>
        /// Gives "(j1,j2,j3,j4,j5,j6)" from the point's joint values. Each lookup with Single
        /// requires exactly one robot joint whose name contains that label.
        /// </summary>
        internal virtual string FormatJointValues(PathNode point)
        {
            return $"({FormatManagerDenso.FormatNumber(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J1")).Name]))},"
                   + $"{FormatManagerDenso.FormatNumber(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J2")).Name]))},"
                   + $"{FormatManagerDenso.FormatNumber(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J3")).Name]))},"
                   + $"{FormatManagerDenso.FormatNumber(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J4")).Name]))},"
                   + $"{FormatManagerDenso.FormatNumber(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J5")).Name]))},"
                   + $"{FormatManagerDenso.FormatNumber(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J6")).Name]))})";
        }

        /// <summary>
        /// Prefers the first external axis's group number, then the first robot joint's, and
        /// otherwise writes a bare TAKEARM. First requires at least one robot joint.
        /// </summary>
        internal virtual string FormatTakeArm()
        {
            if (ExternalAxesJoints.Any() && !string.IsNullOrWhiteSpace(ExternalAxesJoints.First().GroupNumber))
            {
                return $"TAKEARM {ExternalAxesJoints.First().GroupNumber}{Environment.NewLine}";
            }

            if (!string.IsNullOrWhiteSpace(RobotJoints.First().GroupNumber))
            {
                return $"TAKEARM {RobotJoints.First().GroupNumber}{Environment.NewLine}";
            }

            return $"TAKEARM{Environment.NewLine}";
        }

        /// <summary>
        /// Opens the parent file that only calls its children. It gets no TAKEARM and no frames,
        /// and its single sub-section receives the CALL lines written by CallPostFileIntoParent.
        /// </summary>
        internal virtual void StartMainPostFile(PostFile postFile, CbtNode operationNode, PathNode point)
        {
            postFile.FileSection.Header += $"'!TITLE \"{postFile.FileName}\"{Environment.NewLine}";

            switch (DensoProcessorSwitches.GetControllerType(CellSettingsNode))
            {
                case ControllerType.RC8FD:
                    postFile.FileSection.Header += $"Sub {postFile.FileName}{Environment.NewLine}";
                    postFile.FileSection.Footer = "End Sub";
                    break;
                case ControllerType.RC7M:
                default:
                    postFile.FileSection.Header += $"PROGRAM {postFile.FileName}{Environment.NewLine}";
                    postFile.FileSection.Footer = "END";
                    break;
            }

            postFile.FileSection.Header += $"'PROGRAM USING RALTEVIO{Environment.NewLine}";

            postFile.FileSection.SubFileSections.Add(new FileSection());
        }

        /// <summary>
        /// Frame declarations go through FrameWriter, which reads CurrentPostFile, so postFile must
        /// already be CurrentPostFile. The three sub-sections must be added in this order before
        /// anything is written.
        /// </summary>
        internal virtual void StartPostFile(PostFile postFile, CbtNode operationNode, PathNode point)
        {
            postFile.FileSection.Header += $"'!TITLE \"{postFile.FileName}\"{Environment.NewLine}";

            switch (DensoProcessorSwitches.GetControllerType(CellSettingsNode))
            {
                case ControllerType.RC8FD:
                    postFile.FileSection.Header += $"Sub {postFile.FileName}{Environment.NewLine}";
                    postFile.FileSection.Footer = "End Sub";
                    break;
                case ControllerType.RC7M:
                default:
                    postFile.FileSection.Header += $"PROGRAM {postFile.FileName}{Environment.NewLine}";
                    postFile.FileSection.Footer = "END";
                    break;
            }

            postFile.FileSection.Header += $"'PROGRAM USING RALTEVIO{Environment.NewLine}";

            // Each split file takes the arm on its own, since any of them may be called separately
            // by the parent.
            postFile.FileSection.Header += FormatTakeArm();

            postFile.FileSection.SubFileSections.Add(new FileSection());
            postFile.FileSection.SubFileSections.Add(new FileSection());
            postFile.FileSection.SubFileSections.Add(new FileSection());

            DeclareWorkFrames();
            DeclareToolFrames();

            // Selects the first operation's frames, so RunBeforeOperationOutput needs to emit
            // changes only between operations.
            FrameWriter.WriteLine(ChangeWorkFrameOutput(operationNode));
            FrameWriter.WriteLine(ChangeToolFrameOutput(operationNode));
        }

        /// <summary>
        /// Prints, for example, "CHANGEWORK 2" for user frame number 2. ChangeToolFrameOutput below
        /// does the same with the TCP id.
        /// </summary>
        internal virtual string ChangeWorkFrameOutput(CbtNode operationNode)
        {
            return $"CHANGEWORK {OperationManager.GetUserFrame(operationNode).Number}";
        }

        internal virtual string ChangeToolFrameOutput(CbtNode operationNode)
        {
            return $"CHANGETOOL {OperationManager.GetTcpId(operationNode)}";
        }

        /// <summary>
        /// First throws if the program has no operations. The name has spaces replaced and is
        /// upper-cased, so "my part" becomes "MY_PART".
        /// </summary>
        internal override void RunBeforeProgramOutput()
        {
            ProgramName = ProgramManager.GetProgramName(ProgramNode);
            CbtNode firstOperationNode = ProgramManager.GetOperationNodes(ProgramNode).First();
            PathNode firstPoint = OperationManager.GetFirstPoint(firstOperationNode);

            // A limit of zero or less means one file holds the whole program.
            if (DensoProcessorSwitches.GetMaximumNumberOfPointsPerFile(CellSettingsNode) <= 0)
            {
                CurrentPostFile.FileName = ProgramName.Replace(" ", "_").ToUpper();
                CurrentPostFile.FileExtension = ProgramExtensions[(int)DensoProcessorSwitches.GetControllerType(CellSettingsNode)];

                StartPostFile(CurrentPostFile, firstOperationNode, firstPoint);
            }
            else
            {
                // With splitting on, the program name moves to a new parent file. The first move
                // file becomes its child, named by FindNextAvailableName, for example "MY_PART_1",
                // and is called from the parent.
                CurrentPostFile.InsertIntermediateParent();

                CurrentPostFile.Parent.FileName = ProgramName.Replace(" ", "_").ToUpper();
                CurrentPostFile.Parent.FileExtension = ProgramExtensions[(int)DensoProcessorSwitches.GetControllerType(CellSettingsNode)];

                StartMainPostFile(CurrentPostFile.Parent, firstOperationNode, firstPoint);

                CurrentPostFile.FileName = FindNextAvailableName(CurrentPostFile, firstOperationNode, firstPoint);
                CurrentPostFile.FileExtension = ProgramExtensions[(int)DensoProcessorSwitches.GetControllerType(CellSettingsNode)];

                CallPostFileIntoParent(CurrentPostFile, firstOperationNode, firstPoint);
                StartPostFile(CurrentPostFile, firstOperationNode, firstPoint);
            }
        }

        /// <summary>
        /// The base step runs first. Only the file that is current at the end is closed here,
        /// because earlier split files were closed as each new one was opened.
        /// </summary>
        internal override void RunAfterProgramOutput()
        {
            base.RunAfterProgramOutput();

            CbtNode lastOperationNode = ProgramManager.GetOperationNodes(ProgramNode).Last();
            PathNode lastPoint = OperationManager.GetLastPoint(lastOperationNode);

            if (DensoProcessorSwitches.GetMaximumNumberOfPointsPerFile(CellSettingsNode) <= 0)
            {
                EndPostFile(CurrentPostFile, lastOperationNode, lastPoint);
            }
            else
            {
                EndPostFile(CurrentPostFile, lastOperationNode, lastPoint);

                // Visits each ancestor from the current file's parent up to, but not including,
                // MainPostFile's parent.
                for (PostFile postFile = CurrentPostFile.Parent; postFile != MainPostFile.Parent; postFile = postFile.Parent)
                {
                    EndMainPostFile(postFile, lastOperationNode, lastPoint);
                }
            }
        }

        /// <summary>
        /// Resetting the counter lets RunBeforePointOutput count the triggering point as 1 in the
        /// next file.
        /// </summary>
        internal virtual void EndPostFile(PostFile postFile, CbtNode operationNode, PathNode point)
        {
            PointNumberInPostFile = 0;
        }

        /// <summary>
        /// Left empty, so parent files get no extra lines at close.
        /// </summary>
        internal virtual void EndMainPostFile(PostFile mainPostFile, CbtNode operationNode, PathNode point)
        {
        }

        /// <summary>
        /// Writes "CALL &lt;name&gt;" into the parent's first sub-section. That sub-section exists
        /// only if StartMainPostFile has run on the parent.
        /// </summary>
        internal virtual void CallPostFileIntoParent(PostFile postFile, CbtNode operationNode, PathNode point)
        {
            postFile.Parent.FileSection.SubFileSections[0].StreamWriter.WriteLine($"CALL {postFile.FileName}");
        }

        /// <summary>
        /// Returns the parent's name, "_", and the smallest index from 1 not used by a sibling. For
        /// example, with MY_PART_1 and MY_PART_2 present, the result is MY_PART_3. The new file is
        /// already a child when this runs, but its own name is not yet set.
        /// </summary>
        internal virtual string FindNextAvailableName(PostFile postFile, CbtNode operationNode, PathNode point)
        {
            string subPostFileNamePattern = postFile.Parent.FileName + "_";

            int maxIndex = 1;

            while (CurrentPostFile.Parent.Children.Any(pf => pf.FileName == subPostFileNamePattern + maxIndex))
            {
                maxIndex++;
            }

            return subPostFileNamePattern + maxIndex;
        }

        /// <summary>
        /// The first operation is skipped because StartPostFile has already selected its frames.
        /// Changes go to Moves so they sit in sequence between the moves they separate.
        /// </summary>
        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            CbtNode previousOperationNode = OperationManager.GetPreviousOperationNodeInProgram(operation);

            if (previousOperationNode != null && OperationManager.GetUserFrame(previousOperationNode) != OperationManager.GetUserFrame(operation))
            {
                Moves.WriteLine(ChangeWorkFrameOutput(operation));
            }

            if (previousOperationNode != null && OperationManager.GetTcpId(operation) != OperationManager.GetTcpId(previousOperationNode))
            {
                Moves.WriteLine(ChangeToolFrameOutput(operation));
            }
        }

        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            base.RunBeforePointOutput(point, operation);

            int maximumNumberOfPointsPerFile = DensoProcessorSwitches.GetMaximumNumberOfPointsPerFile(CellSettingsNode);

            // The end point of an arc is never split off: a new file starts only at a non-circular
            // point or at an arc middle point, because the middle point and the end point of an
            // arc are written onto one shared line.
            // The base has already counted the current point: past the limit it opens the new
            // file and is that file's first point.
            if (maximumNumberOfPointsPerFile > 0 && PointNumberInPostFile > maximumNumberOfPointsPerFile)
            {
                // With a limit of 100, the 101st point makes the counter 101 and opens a new file
                // in which it is point 1. If that point is an arc end point, the split waits for
                // the next eligible point, so a file can hold more than the limit.
                if (PointManager.MoveType(point) != MoveType.Circular || PointManager.IsArcMiddlePoint(point))
                {
                    EndPostFile(CurrentPostFile, operation, point);
                    PointNumberInPostFile++;

                    PostFile newPostFile = new PostFile();
                    CurrentPostFile.Parent.AddChild(newPostFile);
                    // The new file is a sibling under the same parent. It must become current
                    // before StartPostFile runs, because the writers read CurrentPostFile.
                    CurrentPostFile = newPostFile;

                    CurrentPostFile.FileName = FindNextAvailableName(CurrentPostFile, operation, point);
                    CurrentPostFile.FileExtension = ProgramExtensions[(int)DensoProcessorSwitches.GetControllerType(CellSettingsNode)];

                    StartPostFile(CurrentPostFile, operation, point);
                    CallPostFileIntoParent(CurrentPostFile, operation, point);
                }
            }
        }

        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            Moves.Write(FormatSpeed(point, operation));
            Moves.Write(FormatAccelerationDeceleration(point, operation));

            Moves.Write($"{FormatMotionType(point)},"
                           + $"{FormatMotionSettings(point, operation)}"
                           + $" ({FormatPosition(point, operation)},"
                           + $"{FormatOrientation(point, operation)},"
                           + $"{FormatConfig(point)})"
                           + $"{FormatExternalAxesPositions(point, operation)}");

            Moves.WriteLine();
        }

        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            // The middle point writes "MOVE C, (pose,fig)" with no line end, along with any speed
            // and acceleration lines. The end point then appends ", @P (pose,fig)" and finishes
            // the line. Nothing else may be written between the two points.
            if (PointManager.IsArcMiddlePoint(point))
            {
                Moves.Write(FormatSpeed(point, operation));
                Moves.Write(FormatAccelerationDeceleration(point, operation));
                Moves.Write($"{FormatMotionType(point)}," + $" ({FormatPosition(point, operation)},"
                                                + $"{FormatOrientation(point, operation)},"
                                                + $"{FormatConfig(point)})"
                                                + $"{FormatExternalAxesPositions(point, operation)}");
            }
            else
            {
                Moves.Write($",{FormatMotionSettings(point, operation)}"
                         + $" ({FormatPosition(point, operation)},"
                         + $"{FormatOrientation(point, operation)},"
                         + $"{FormatConfig(point)})"
                         + $"{FormatExternalAxesPositions(point, operation)}");

                Moves.WriteLine();
            }
        }

        /// <summary>
        /// Same layout as a linear move, with "MOVE P" and the joint termination settings.
        /// </summary>
        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            Moves.Write(FormatSpeed(point, operation));
            Moves.Write(FormatAccelerationDeceleration(point, operation));

            Moves.Write($"{FormatMotionType(point)},"
                           + $"{FormatMotionSettings(point, operation)}"
                           + $" ({FormatPosition(point, operation)},"
                           + $"{FormatOrientation(point, operation)},"
                           + $"{FormatConfig(point)})"
                           + $"{FormatExternalAxesPositions(point, operation)}");

            Moves.WriteLine();
        }

        /// <summary>
        /// The speed, acceleration and settings helpers all return empty strings for joint-space
        /// moves, so the line is "MOVE , (j1,...,j6)" plus any external axes.
        /// </summary>
        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            Moves.Write(FormatSpeed(point, operation));
            Moves.Write(FormatAccelerationDeceleration(point, operation));

            Moves.Write($"{FormatMotionType(point)},"
                           + $"{FormatMotionSettings(point, operation)} "
                           + $"{FormatJointValues(point)}"
                           + $"{FormatExternalAxesPositions(point, operation)}");

            Moves.WriteLine();
        }
    }
}
