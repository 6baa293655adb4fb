using Ookii.Dialogs.Wpf;
using Raltevio.Bootstrap;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Path.Types;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.MainProcessor;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Panasonic.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Settings;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Raltevio.Math.Algebra;

namespace Raltevio.Processor.Panasonic.Default.PostProcessor
{
    /// <summary>
    /// A post-processor.
    /// </summary>
    internal class PostProcessorPanasonic : Common.Default.PostProcessor.PostProcessor
    {
        #region Properties
        /// <summary>
        /// Streamwriter for the .cmp files where the poses are described.
        /// </summary>
        internal virtual StreamWriter PoseMoves
        {
            // Index 0 is always the pose section, because AddFileSections adds it first;
            // reordering those adds would swap pose and command output.
            get { return CurrentPostFile.FileSection.SubFileSections[0].StreamWriter; }
        }

        /// <summary>
        /// Streamwriter for the .cnd files where the commands are described.
        /// </summary>
        internal virtual StreamWriter CommandMoves
        {
            // Index 1 is the command section, added second in AddFileSections. This getter is only
            // valid after the current file has been started.
            get { return CurrentPostFile.FileSection.SubFileSections[1].StreamWriter; }
        }

        #endregion

        #region Methods

        #region Formatting methods.

        /// <summary>
        /// Formats the point's motion type into a Panasonic motion type (AJ for joint, AU for linear).
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        internal virtual string FormatPoseMotionType(PathNode point)
        {
            // Linear and circular both map to AU in the pose table. The command table tells them
            // apart as MOVEL and MOVEC.
            switch (PointManager.PathSetting(point).MotionType)
            {
                case DeviceMotionType.Linear:
                    return "AU";
                case DeviceMotionType.Circular:
                    return "AU";
                case DeviceMotionType.Joint:
                case DeviceMotionType.Rapid:
                    return "AJ";
                case DeviceMotionType.JointSpace:
                case DeviceMotionType.Fly:
                    // JointSpace and Fly points have no fixed type, so the point's own move type
                    // decides. Only Linear gives AU; everything else falls back to joint.
                    return PointManager.MoveType(point) == MoveType.Linear ? "AU" : "AJ";
                default:
                    // An unknown motion type yields an empty field rather than an exception, so
                    // the line is still written.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Formats the point's motion type into a Panasonic command type
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        internal virtual string FormatCommandMotionType(PathNode point)
        {
            switch (PointManager.PathSetting(point).MotionType)
            {
                case DeviceMotionType.Joint:
                case DeviceMotionType.Rapid:
                    return "MOVEP";
                case DeviceMotionType.Linear:
                    return "MOVEL";
                case DeviceMotionType.Circular:
                    return "MOVEC";
                case DeviceMotionType.JointSpace:
                case DeviceMotionType.Fly:
                    // This must stay consistent with FormatPoseMotionType. A point written as AU
                    // in the pose section should be MOVEL here.
                    return PointManager.MoveType(point) == MoveType.Linear ? "MOVEL" : "MOVEP";
                default:
                    return string.Empty; ;
            }
        }

        /// <summary>
        /// Formats the point's position into Panasonic position syntax.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="operationNode"></param>
        /// <returns></returns>
        internal virtual string FormatPosition(PathNode point, CbtNode operationNode)
        {
            Matrix4X4 pointFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);

            if (EnableToolFrameExtraRotation)
            {
                pointFrame.Orientation = pointFrame.Orientation * ToolFrameExtraRotation;
            }

            // Inversion only happens when both RTCP and inverse coordinates are on. Otherwise the
            // frame is written as seen from the user frame.
            if (IsRtcp && IsInversePointCoordinates)
            {
                pointFrame = pointFrame.GetInverse();
            }

            return FormatManagerPanasonic.FormatNumber(pointFrame.Position.X) + ", " + 
                   FormatManagerPanasonic.FormatNumber(pointFrame.Position.Y) + ", " +
                   FormatManagerPanasonic.FormatNumber(pointFrame.Position.Z);
        }

        /// <summary>
        /// Formats the point's orientation into Panasonic position syntax.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="operationNode"></param>
        /// <returns></returns>
        internal virtual string FormatOrientation(PathNode point, CbtNode operationNode)
        {
            Matrix4X4 pointFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);
            
            // The extra tool rotation is applied before any RTCP inversion, so the inverse
            // includes it. Changing the order changes the written angles.
            if (EnableToolFrameExtraRotation)
            {
                pointFrame.Orientation = pointFrame.Orientation * ToolFrameExtraRotation;
            }

            if (IsRtcp && IsInversePointCoordinates)
            {
                pointFrame = pointFrame.GetInverse();
            }

            // The Euler angles come from the same frame as the position, including the extra
            // tool rotation.
            Vector3 eulers = RobotFormatter.MatrixToEuler(pointFrame);
            return FormatManagerPanasonic.FormatNumber(eulers[0]) + ", " +
                   FormatManagerPanasonic.FormatNumber(eulers[1]) + ", " + 
                   FormatManagerPanasonic.FormatNumber(eulers[2]);
        }

        /// <summary>
        /// Formats the point's joint move into Panasonic position syntax, where joint names are transformed.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="operationNode"></param>
        /// <returns></returns>
        internal virtual string FormatJointMove(PathNode point, CbtNode operationNode)
        {
            // Each axis is found by name containment, and Single throws unless exactly one robot
            // joint name contains "J1" (and likewise J2 to J6). A robot with joints named J1 and
            // J10, for example, would fail here. The found name is then mapped through
            // JointFormat.
            return FormatManagerPanasonic.FormatNumber(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J1")).Name])) + ", " +
                   FormatManagerPanasonic.FormatNumber(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J2")).Name])) + ", " +
                   FormatManagerPanasonic.FormatNumber(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J3")).Name])) + ", " +
                   FormatManagerPanasonic.FormatNumber(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J4")).Name])) + ", " +
                   FormatManagerPanasonic.FormatNumber(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J5")).Name])) + ", " +
                   FormatManagerPanasonic.FormatNumber(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J6")).Name]));

        }
        #endregion

        #region File flow

        /// <summary>
        /// Starts the main file with header.
        /// </summary>
        /// <param name="mainPostFile"></param>
        /// <param name="point"></param>
        /// <param name="operationNode"></param>
        internal virtual void StartMainPostFile(PostFile mainPostFile, PathNode point, CbtNode operationNode)
        {
            // The main file gets a formatted name and the .csr extension. Sub-files instead use
            // numbered extensions, set in StartPostFile.
            mainPostFile.FileName = FormatManagerPanasonic.FormatPostFileName(ProgramName);
            // The labels are padded to 17 characters so the values line up in a column. This
            // header is kept identical to the one in StartPostFile.
            mainPostFile.FileSection.Header = @"[Description]" + Environment.NewLine +
                                        @"Robot".PadRight(17) + @", Robotname" + Environment.NewLine +
                                        @"Comment".PadRight(17) + @", PROGRAMMED USING RALTEVIO" + Environment.NewLine +
                                        @"Mechanism".PadRight(17) + @", 1(0018)" + Environment.NewLine +
                                        @"Creator".PadRight(17) + @", robot" + Environment.NewLine +
                                        @"User coordinates".PadRight(17) + @", " + DeclareUserFrame(operationNode) + Environment.NewLine +
                                        string.Format(@"{0}, {1:yyyy,M,dd H,mm,ss}{2}", @"Create".PadRight(17), ProcessorDateTime, Environment.NewLine) +
                                        string.Format(@"{0}, {1:yyyy,M,dd H,mm,ss}{2}", @"Update".PadRight(17), ProcessorDateTime, Environment.NewLine) +
                                        @"Original".PadRight(17) + @", " + string.Empty + Environment.NewLine +
                                        @"Edit".PadRight(17) + @", 0 " + Environment.NewLine + Environment.NewLine;
            mainPostFile.FileExtension = ".csr";

            // The sections must exist before anything writes through PoseMoves or CommandMoves.
            AddFileSections(mainPostFile);
        }

        /// <summary>
        /// Starts post file with header. Sets name and extension.
        /// </summary>
        /// <param name="postFile"></param>
        /// <param name="point"></param>
        /// <param name="operationNode"></param>
        internal virtual void StartPostFile(PostFile postFile, PathNode point, CbtNode operationNode)
        {
            postFile.FileSection.Header = @"[Description]" + Environment.NewLine +
                                        @"Robot".PadRight(17) + @", Robotname" + Environment.NewLine +
                                        @"Comment".PadRight(17) + @", PROGRAMMED USING RALTEVIO" + Environment.NewLine +
                                        @"Mechanism".PadRight(17) + @", 1(0018)" + Environment.NewLine +
                                        @"Creator".PadRight(17) + @", robot" + Environment.NewLine +
                                        @"User coordinates".PadRight(17) + @", " + DeclareUserFrame(operationNode) + Environment.NewLine +
                                        string.Format(@"{0}, {1:yyyy,M,dd H,mm,ss}{2}", @"Create".PadRight(17), ProcessorDateTime, Environment.NewLine) +
                                        string.Format(@"{0}, {1:yyyy,M,dd H,mm,ss}{2}", @"Update".PadRight(17), ProcessorDateTime, Environment.NewLine) +
                                        @"Original".PadRight(17) + @", " + string.Empty + Environment.NewLine +
                                        @"Edit".PadRight(17) + @", 0 " + Environment.NewLine + Environment.NewLine;

            // A limit of zero or less means no splitting, so the single file is the .csr program
            // itself, named with the upper-cased program name.
            if (PanasonicProcessorSwitches.GetMaxPointsPerFile(CellSettingsNode) <= 0)
            {
                postFile.FileExtension = ".csr";
                postFile.FileName = ProgramName.ToUpper();
            }
            else
            {
                // The extension is the zero-padded count of children under the main file. This
                // runs after the new file is added, so the first sub-file is .001 and the tenth is
                // .010.
                postFile.FileExtension = string.Format(".{0:D3}", MainPostFile.Children.Count);
                postFile.FileName = FormatManagerPanasonic.FormatPostFileName(ProgramName);
            }

            AddFileSections(postFile);

        }

        /// <summary>
        /// Adds file sections to the post file: a pose section and a command section.
        /// </summary>
        /// <param name="postFile"></param>
        internal virtual void AddFileSections(PostFile postFile)
        {
            FileSection poseSection = new FileSection();
            postFile.FileSection.SubFileSections.Add(poseSection);
            poseSection.Header = @"[Pose]" + Environment.NewLine;

            FileSection commandSection = new FileSection();
            postFile.FileSection.SubFileSections.Add(commandSection);
            commandSection.Header = Environment.NewLine + @"[Command]" + Environment.NewLine;
        }

        /// <summary>
        /// Calls the post file in the parent.
        /// </summary>
        /// <param name="postFile"></param>
        internal virtual void CallPostFileIntoParent(PostFile postFile)
        {
            // The CALL line goes into the parent's command section (index 1). The number passed is
            // the current child count, which matches the extension chosen in StartPostFile as long
            // as no child is added in between.
            postFile.Parent.FileSection.SubFileSections[1].StreamWriter.WriteLine(
                @"CALL, " + FormatManagerPanasonic.FormatPostFileCall(postFile.FileName, MainPostFile.Children.Count));
        }

        /// <summary>
        /// Splits the file.
        /// </summary>
        /// <param name="postFile"></param>
        /// <param name="operationNode"></param>
        /// <param name="point"></param>
        internal virtual void SplitFile(PostFile postFile, CbtNode operationNode, PathNode point)
        {
            // The counter is reset before the new file starts, so point numbering restarts in each
            // sub-file; the base has already counted the current point, the new file's first.
            ResetPointNumberInPostFile();
            PointNumberInPostFile++;
            PostFile newPostFile = new PostFile();
            // The file must be added to the main file before StartPostFile, because its extension
            // comes from the child count.
            MainPostFile.AddChild(newPostFile);
            CurrentPostFile = newPostFile;
            StartPostFile(CurrentPostFile, point, operationNode);
            CallPostFileIntoParent(CurrentPostFile);
        }

        /// <summary>
        /// Resets the point number in the post file.
        /// </summary>
        internal virtual void ResetPointNumberInPostFile()
        {
            PointNumberInPostFile = 0;
        }
        #endregion

        #region Declarations.
        /// <summary>
        /// Outputs the user frame declaration in the post file.
        /// </summary>
        /// <param name="operationNode"></param>
        internal virtual string DeclareUserFrame(CbtNode operationNode)
        {
            return FormatManagerPanasonic.FormatUserFrameNumber(OperationManager.GetUserFrame(operationNode).Number);
        }

        /// <summary>
        /// Outputs the tool frame declaration in the post file.
        /// </summary>
        /// <param name="operationNode"></param>
        internal virtual string DeclareToolFrame(CbtNode operationNode)
        {
            return FormatManagerPanasonic.FormatToolFrameId(OperationManager.GetTcpId(operationNode)) + Environment.NewLine;
        }
        #endregion

        #region Output

        /// <summary>
        /// If the tool has changed, a "Tool" line is written in the command post file
        /// </summary>
        /// <param name="operation"></param>
        internal override void RunBeforeOperationOutput(CbtNode operation)
        {            
            CbtNode previousOperation = OperationManager.GetPreviousOperationNodeInProgram(operation);
            // A tool line is written at the start of the program and whenever the TCP id differs
            // from the previous operation's. Consecutive operations with the same tool get no
            // repeat line.
            if (previousOperation == null || OperationManager.GetTcpId(operation) != OperationManager.GetTcpId(previousOperation))
            {
                CommandMoves.Write(DeclareToolFrame(operation));
            }
        }

        /// <summary>
        /// Adds a call in the main file to the post file where the program is described.
        /// </summary>
        internal override void RunBeforeProgramOutput()
        {
            // Only the first operation supplies the header's user frame. IsProgramInputValid
            // rejects programs with more than one user frame, so that one frame covers all. First
            // throws on a program with no operations.
            CbtNode operationNode = ProgramManager.GetOperationNodes(ProgramNode).First();

            if (PanasonicProcessorSwitches.GetMaxPointsPerFile(CellSettingsNode) > 0)
            {
                // When splitting is on, an intermediate parent becomes the main .csr file. The
                // current file becomes its first numbered child, which the main file then calls.
                CurrentPostFile.InsertIntermediateParent();
                StartMainPostFile(CurrentPostFile.Parent, OperationManager.GetFirstPoint(operationNode), operationNode);
                StartPostFile(CurrentPostFile, OperationManager.GetFirstPoint(operationNode), operationNode);
                CallPostFileIntoParent(CurrentPostFile);
            }
            else
            {
                StartPostFile(CurrentPostFile, OperationManager.GetFirstPoint(operationNode), operationNode);
            }
        }

        /// <summary>
        /// Splits post file if needed.
        /// </summary>
        /// <param name="point"></param>
        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            if (PanasonicProcessorSwitches.GetMaxPointsPerFile(CellSettingsNode) > 0 &&
                PointNumberInPostFile > PanasonicProcessorSwitches.GetMaxPointsPerFile(CellSettingsNode) &&
                (PointManager.MoveType(point) != MoveType.Arc || PointManager.IsArcMiddlePoint(point)))
            {
                SplitFile(CurrentPostFile, operation, point);
            }
        }

        /// <summary>
        /// Writes a circular move in the post file.
        /// </summary>
        /// <param name="point"></param>
        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            PoseMoves.WriteLine(FormatManagerPanasonic.FormatPointCounter(PointNumberInPostFile) + @", " +
                                FormatPoseMotionType(point) + @", " +
                                FormatPosition(point, operation) + @", " +
                                FormatOrientation(point, operation));

            // Speed is written with two decimals in m/min.
            CommandMoves.WriteLine(string.Format(CultureInfo.InvariantCulture, @"{0}, {1}, {2:0.00}, m/min, 0, N",
                FormatCommandMotionType(point),
                FormatManagerPanasonic.FormatPointCounter(PointNumberInPostFile),
                PointManager.Feedrate(point).LinearFeedrate));
        }

        /// <summary>
        /// Writes a joint move in the post file.
        /// </summary>
        /// <param name="point"></param>
        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            PoseMoves.WriteLine(FormatManagerPanasonic.FormatPointCounter(PointNumberInPostFile) + @", " +
                                FormatPoseMotionType(point) + @", " +
                                FormatJointMove(point, operation));

            // Joint moves are always written at a fixed 50 %, without using the point's feedrate.
            CommandMoves.WriteLine(FormatCommandMotionType(point) + @", " +
                                   FormatManagerPanasonic.FormatPointCounter(PointNumberInPostFile) + @", 50, %, N");
        }

        /// <summary>
        /// Writes a jointspace move in the post file.
        /// </summary>
        /// <param name="point"></param>
        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            PoseMoves.WriteLine(FormatManagerPanasonic.FormatPointCounter(PointNumberInPostFile) + @", " +
                                FormatPoseMotionType(point) + @", " +
                                FormatJointMove(point, operation));

            CommandMoves.WriteLine(FormatCommandMotionType(point) + @", " +
                                   FormatManagerPanasonic.FormatPointCounter(PointNumberInPostFile) + @", 50, %, N");
        }

        /// <summary>
        /// Writes a linear move in the post file.
        /// </summary>
        /// <param name="point"></param>
        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            PoseMoves.WriteLine(FormatManagerPanasonic.FormatPointCounter(PointNumberInPostFile) + @", " +
                                FormatPoseMotionType(point) + @", " +
                                FormatPosition(point, operation) + @", " +
                                FormatOrientation(point, operation));

            CommandMoves.WriteLine(string.Format(CultureInfo.InvariantCulture, @"{0}, {1}, {2:0.00}, m/min, 0, N",
                FormatCommandMotionType(point),
                FormatManagerPanasonic.FormatPointCounter(PointNumberInPostFile),
                PointManager.Feedrate(point).LinearFeedrate));
        }

        #endregion

        #region Conditions and Notifications

        /// <summary>
        /// Returns true if the program has more than one user frame. Returns false otherwise.
        /// </summary>
        /// <returns></returns>
        internal virtual bool IsMultiUserFrame()
        {
            // Distinct compares the user-frame objects returned by GetUserFrame by their equality,
            // not by number.
            return ProgramManager.GetOperationNodes(ProgramNode).Select(node => OperationManager.GetUserFrame(node)).Distinct().Count() > 1;
        }

        /// <summary>
        /// Returns true if the program input is valid. Returns false otherwise, and notifies the user.
        /// </summary>
        /// <returns></returns>
        internal override bool IsProgramInputValid()
        {
            if (IsMultiUserFrame())
            {
                // The program is refused rather than written with a wrong frame, because the
                // header declares only one user frame.
                NotifyUser(@"ERROR: The Panasonic post processor only supports 1 user frame per program. Posting will be stopped.", true, false);
                return false;
            }

            return true;
        }

        #endregion

        #endregion

    }
}
