/*
 * Turns the path points of a program's operations into text robot programs built from MOVEX
 * instructions, with pose, configuration, event and coordinate-system lines around them.
 * RunBeforeProgramOutput decides the file layout. When the maximum-points-per-file switch is not
 * above zero, everything goes into one standalone file; otherwise a main file is written whose
 * CALLP lines call numbered sub-files, and RunBeforePointOutput opens the next sub-file once the
 * point limit is reached. Each operation gets a section with two child streams: one for P-variable
 * definitions and CHGCOORD lines, one for configuration lines, events and move lines. The
 * counters, ProgramExtension, the cached configuration flags and the two writers are shared state
 * that every output method reads or updates.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;
using Raltevio.Device.Path.Types;
using Raltevio.Kinematics;
using Raltevio.PathEngine;
using Raltevio.Rise.ApplicationLayer.Framework;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Math.Algebra;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Slim.Default.DeviceMenus.MotionSettings;
using Raltevio.Processor.Slim.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Rise.Event;
using Raltevio.Processor.Slim.Default.Processes.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Raltevio.Processor.Slim.Default.PostProcessor
{
    internal abstract class PostProcessorSlim : Common.Default.PostProcessor.PostProcessor
    {
        #region Defaults
        /// <summary>
        /// Pieces of every move line: the instruction keyword (with its trailing space), the text
        /// written after the tool number, and the letter after the mechanism number, X for
        /// Cartesian poses and J for joint values and external-axis groups.
        /// </summary>
        internal virtual string MoveInstruction { get; set; } = "MOVEX ";
        internal virtual string SpeedMasterRobot { get; set; } = "MS";
        internal virtual string CartesianPoseType { get; set; } = "X";
        internal virtual string AngularPoseType { get; set; } = "J";
        #endregion

        /// <summary>
        /// Counts the points written to the current file. It is reset to 0 at program start and
        /// whenever a new sub-file opens, increased in RunAfterPointOutput, and compared with the
        /// per-file limit in RunBeforePointOutput.
        /// </summary>
        internal virtual int PointNumberOfCurrentFile { get; set; }
        /// <summary>
        /// When true, each Cartesian pose is written once as a "P&lt;n&gt;=(...)U" line in the pose
        /// section and the move line only references P&lt;n&gt;. When false, the pose is written
        /// inline in the move line.
        /// </summary>
        internal virtual bool SplitMotionInstructionsOutput { get; set; }
        /// <summary>
        /// Holds the program number parsed from the program name, raised by one for each sub-file.
        /// It feeds the file extension and the four-digit numbers in USE and CALLP lines, so 12
        /// gives "0012".
        /// </summary>
        internal virtual int ProgramExtension { get; set; } = 0;
        /// <summary>
        /// Set to "M" plus the group number of the first robot joint, for example "M1", and written
        /// before the pose type on every move line.
        /// </summary>
        internal virtual string RobotMechanismNumber { get; set; }
        /// <summary>
        /// Holds a deferred Where query over ExternalAxesJoints, so it is evaluated again each time
        /// it is enumerated.
        /// </summary>
        internal virtual IEnumerable<Joint> ExternalAxesOutOfRobotMechanism { get; set; }
        /// <summary>
        /// The three caches hold the configuration last written in this program. Null means nothing
        /// has been written yet, so the first point's J1 and J5 signs always differ from it and
        /// produce a line.
        /// </summary>
        internal bool? CachedIsJ1Positive { get; set; }
        internal ElbowConfig? CachedElbowConfig { get; set; }
        internal bool? CachedIsJ5Positive { get; set; }
        /// <summary>
        /// Writers of the current operation's two child sections. AddOperationSection replaces
        /// them, so they point into whichever file is current.
        /// </summary>
        internal virtual StreamWriter CurrentPoseSectionWriter { get; set; }
        internal virtual StreamWriter CurrentPositionAndMoveSectionWriter { get; set; }

        /// <summary>
        /// Implemented by subclasses. The result follows the position inside the pose parentheses,
        /// both in the pose section and in inline moves.
        /// </summary>
        internal abstract string FormatOrientation(PathNode point, CbtNode operationNode);
        /// <summary>
        /// Implemented by subclasses. The returned line is written only when the sign of J5
        /// changes, as FormatConfiguration decides.
        /// </summary>
        internal abstract string FormatWristConfiguration(PathNode point);

        /// <summary>
        /// Resets the counters and caches and sets ProgramExtension from the program name. In
        /// multi-file mode it builds the main file and the first sub-file. For program "10" with a
        /// limit of 50, the main file gets extension 10, the counter becomes 11, the main file
        /// receives "CALLP 0011", and the sub-file header gets "USE 0011".
        /// </summary>
        internal override void RunBeforeProgramOutput()
        {
            // First throws if the program has no operation node.
            var operationNode = ProgramManager.GetOperationNodes(ProgramNode).First();
            var firstPoint = OperationManager.GetFirstPoint(operationNode);

            CartesianPointNumberInProgram = 1;
            PointNumberOfCurrentFile = 0;
            SetSplitMotionInstructionVariable();
            CachedIsJ1Positive = null;
            CachedElbowConfig = null;
            CachedIsJ5Positive = null;

            // int.Parse needs the program name to be an integer, the same rule IsProgramInputValid
            // enforces.
            ProgramExtension = int.Parse(ProgramManager.GetProgramName(ProgramNode));

            if (!(SlimProcessorSwitches.GetMaximumNumberOfPointsPerFile(ProgramNode, true) > 0))
            {
                //Creating standalone job
                StartPostFile(CurrentPostFile, operationNode, firstPoint);
            }
            else
            {
                //Calling from main PROGRAM
                CurrentPostFile.InsertIntermediateParent();
                // The main file is started before the increment so it keeps the program's own
                // number. The CALLP line and the sub-file header come after it so they carry the
                // sub-file's number.
                StartMainPostFile(CurrentPostFile.Parent, operationNode, firstPoint);
                ++ProgramExtension;
                // The CALLP line goes to the parent's own stream, the main file created just
                // above.
                CallPostFileIntoParent(CurrentPostFile, operationNode, firstPoint);
                StartPostFile(CurrentPostFile, operationNode, firstPoint);
            }
        }

        /// <summary>
        /// Only the switch value 1 turns on split pose output; any other value writes poses inline.
        /// </summary>
        internal virtual void SetSplitMotionInstructionVariable()
        {
            SplitMotionInstructionsOutput = SlimProcessorSwitches.GetMotionInstructionsOutput(ProgramNode, true) == 1;
        }

        /// <summary>
        /// Appends a new operation section with two children at the end of the current file. Child
        /// 0 becomes the pose writer and child 1 the move writer, so the file must exist and be
        /// current before any point or event is written.
        /// </summary>
        internal virtual void AddOperationSection()
        {
            // Taking the count before Add makes postSectionId the index of the section appended
            // next.
            int postSectionId = CurrentPostFile.FileSection.SubFileSections.Count;
            CurrentPostFile.FileSection.SubFileSections.Add(new FileSection());
            CurrentPostFile.FileSection.SubFileSections[postSectionId].SubFileSections.Add(new FileSection());
            CurrentPostFile.FileSection.SubFileSections[postSectionId].SubFileSections.Add(new FileSection());
            CurrentPoseSectionWriter = CurrentPostFile.FileSection.SubFileSections[postSectionId].SubFileSections[0].StreamWriter;
            CurrentPositionAndMoveSectionWriter = CurrentPostFile.FileSection.SubFileSections[postSectionId].SubFileSections[1].StreamWriter;
        }

          /// <summary>
          /// Writes the operation name as a comment line, with the same leading apostrophe the
          /// headers use, then a CHGCOORD line if the user frame changes.
          /// </summary>
          internal override void RunBeforeOperationOutput(CbtNode operation)
          {
            AddOperationSection();
            CurrentPoseSectionWriter.WriteLine("'" + OperationManager.GetOperationName(operation));

            var previousOperationNode = OperationManager.GetPreviousOperationNodeInProgram(operation);

            // Frames are compared by number only, so two operations whose user frames share a
            // number produce a single CHGCOORD line.
            if (previousOperationNode == null || OperationManager.GetUserFrame(previousOperationNode).Number != OperationManager.GetUserFrame(operation).Number) //Only output if this is the first operation of the program or if the UserFrame has changed
            {
                CurrentPoseSectionWriter.WriteLine(FormatUserCoordinateSystemNumber(operation));
            }
        }

        /// <summary>
        /// Rolls over to a new sub-file when the limit is positive, the count has reached it, and
        /// the point is not an arc end point. An arc end point therefore stays in the same file as
        /// its middle point. With a limit of 3, after three points a linear point opens a new file,
        /// but an arc end point is written to the old one and the count reaches 4.
        /// </summary>
        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            //Open new file if max number of points has been reached
            if (SlimProcessorSwitches.GetMaximumNumberOfPointsPerFile(ProgramNode, true) > 0 && PointNumberOfCurrentFile >= SlimProcessorSwitches.GetMaximumNumberOfPointsPerFile(ProgramNode, true) &&
                (PointManager.MoveType(point) != MoveType.CircularMove || PointManager.IsArcMiddlePoint(point))) //Cannot process another arc on multiple files
            {
                PointNumberOfCurrentFile = 0;

                // The new file is added as a sibling under the same main file, so every sub-file
                // is called from one parent.
                var nextPostFile = new PostFile();
                CurrentPostFile.Parent.AddChild(nextPostFile);
                CurrentPostFile = nextPostFile;
                ++ProgramExtension;
                StartPostFile(CurrentPostFile, operation, point);
                // The new file has no sections yet, so an operation section must exist before the
                // CHGCOORD line and the point's own output are written.
                AddOperationSection();
                CallPostFileIntoParent(CurrentPostFile, operation, point);
                // The new sub-file starts without a coordinate system, so the operation's user
                // frame is written again even though it has not changed.
                CurrentPoseSectionWriter.WriteLine(FormatUserCoordinateSystemNumber(operation));
            }

            // Before-point events and then any configuration change go to the move section ahead
            // of the point's move line.
            OutputAllSelectedEvents(point, operation, EventIndex.BeforePointEvent);
            FormatConfiguration(point);
        }

        internal override void RunAfterPointOutput(PathNode point, CbtNode operation)
        {
            // The count rises only after the point has been written, so the next point's rollover
            // check sees it.
            ++PointNumberOfCurrentFile;
            OutputAllSelectedEvents(point, operation, EventIndex.AfterPointEvent);
        }

        /// <summary>
        /// Writes the event's code as its own line. A Letvi event adds a tool-change comment naming
        /// its ToolNumber. A CallP event with ForceCoordOutput is followed by the operation's
        /// CHGCOORD line.
        /// </summary>
        internal override void OutputBeforePointEvent(Event beforePointEvent, PathNode point, CbtNode operation)
        {
            CurrentPositionAndMoveSectionWriter.WriteLine(beforePointEvent.ToCode());

            if (beforePointEvent is Letvi)
                CurrentPositionAndMoveSectionWriter.WriteLine($"'Changing Tool to Tool# {((Letvi)beforePointEvent).ToolNumber}");
            else if (beforePointEvent is CallP && ((CallP)beforePointEvent).ForceCoordOutput)
            {
                CurrentPositionAndMoveSectionWriter.WriteLine(FormatUserCoordinateSystemNumber(operation));
            }
        }

        internal override void OutputInlineEvent(Event inlineEvent, PathNode point, CbtNode operation)
        {
            // Inline events are appended to the move line still being built, each with a leading
            // space and no line break. The Output*Move methods end that line afterwards.
            CurrentPositionAndMoveSectionWriter.Write(" " + inlineEvent.ToCode());
        }

        internal override void OutputAfterPointEvent(Event afterPointEvent, PathNode point, CbtNode operation)
        {
            // Mirrors OutputBeforePointEvent, writing after the point's move line.
            CurrentPositionAndMoveSectionWriter.WriteLine(afterPointEvent.ToCode());

            if (afterPointEvent is Letvi)
                CurrentPositionAndMoveSectionWriter.WriteLine($"'Changing Tool to Tool# {((Letvi)afterPointEvent).ToolNumber}");
            else if (afterPointEvent is CallP && ((CallP)afterPointEvent).ForceCoordOutput)
            {
                CurrentPositionAndMoveSectionWriter.WriteLine(FormatUserCoordinateSystemNumber(operation));
            }
        }

        internal virtual void CallPostFileIntoParent(PostFile postFile, CbtNode operationNode, PathNode point)
        {
            // The four-digit format pads the number, so extension 7 gives "CALLP 0007".
            postFile.Parent.FileSection.StreamWriter.WriteLine($"CALLP {ProgramExtension.ToString("0000")}");
        }

        /// <summary>
        /// The file name is the upper-cased machine unit name with spaces turned into underscores,
        /// plus "-A", so "arc cell" gives "ARC_CELL-A". In multi-file mode a non-empty sub-program
        /// name is used instead. Header and footer use +=, so starting the same file twice
        /// duplicates them.
        /// </summary>
        internal virtual void StartPostFile(PostFile postFile, CbtNode operationNode, PathNode point)
        {
            if (!(SlimProcessorSwitches.GetMaximumNumberOfPointsPerFile(ProgramNode, true) > 0))
            {
                postFile.FileName = SlimProcessorSwitches.GetMachineUnitName(ProgramNode, true).ToUpper().Replace(" ", "_") + "-A"; //using robot's name for program name
            }
            else
            {
                postFile.FileName = SlimProcessorSwitches.GetSubProgramName(ProgramNode, true) == string.Empty ?
                    SlimProcessorSwitches.GetMachineUnitName(ProgramNode, true).ToUpper().Replace(" ", "_") + "-A" :
                    SlimProcessorSwitches.GetSubProgramName(ProgramNode, true).ToUpper().Replace(" ", "_") + "-A";
            }
            postFile.FileExtension = FormatManagerSlim.FileExtensionFormatted(ProgramExtension);
            // In multi-file mode the program comment line gets "CALLP " before the name, and each
            // file declares its own number in a USE line.
            postFile.FileSection.Header += "'PROGRAM " + (SlimProcessorSwitches.GetMaximumNumberOfPointsPerFile(ProgramNode, true) > 0 ? "CALLP " : string.Empty) + postFile.FileName + postFile.FileExtension + "\r\n" +
                "'PROGRAMMED USING RALTEVIO\r\n" +
                "\r\n" +
                $"USE {ProgramExtension.ToString("0000")}\r\n" +
                "\r\n";
            // Every standalone or sub-file ends by resetting the coordinate system to 0 before
            // END.
            postFile.FileSection.Footer += $"CHGCOORD 0\r\n";
            postFile.FileSection.Footer += $"END\r\n";
        }

        /// <summary>
        /// The main file gets its name from MainProgramNameFormatted and the extension of the
        /// current, not yet raised, ProgramExtension. It has no USE or CHGCOORD lines; its body is
        /// the CALLP lines.
        /// </summary>
        internal virtual void StartMainPostFile(PostFile mainPostFile, CbtNode operationNode, PathNode point)
        {
            mainPostFile.FileName = FormatManagerSlim.MainProgramNameFormatted(SlimProcessorSwitches.GetMachineUnitName(ProgramNode, true).ToUpper().Replace(" ", "_"));
            mainPostFile.FileExtension = FormatManagerSlim.FileExtensionFormatted(ProgramExtension);
            mainPostFile.FileSection.Header += "'PROGRAM " + mainPostFile.FileName + mainPostFile.FileExtension + "\r\n" +
                "'PROGRAMMED USING RALTEVIO\r\n";
            mainPostFile.FileSection.Footer += $"END\r\n";
        }

        /// <summary>
        /// Writes a linear move. With split output and point 5, the pose section gets
        /// "P5=(x,y,z,&lt;orientation&gt;)U" and the move line reads "MOVEX
        /// &lt;parameters&gt;,M1X,L,P5,&lt;speed&gt;,H=&lt;tool&gt;,MS", followed by external-axis
        /// groups and inline events. Without split output, "P5" is replaced by the inline
        /// "(x,y,z,&lt;orientation&gt;)U".
        /// </summary>
        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            if (SplitMotionInstructionsOutput)
            {
                CurrentPoseSectionWriter.Write($"P{CartesianPointNumberInProgram}=({FormatPosition(point, operation)},{FormatOrientation(point, operation)}");
                // External-axis values are added inside the pose parentheses so that the groups
                // referencing P<n> in the move line find their values there.
                if (ExternalAxesJoints.Any())
                {
                    CurrentPoseSectionWriter.Write($",{FormatExternalAxesOutputInPoseSection(point, operation)}");
                }
                CurrentPoseSectionWriter.Write(")U\r\n");
            }

            CurrentPositionAndMoveSectionWriter.Write(MoveInstruction);
            CurrentPositionAndMoveSectionWriter.Write($"{FormatMotionParameters(point, operation)},");
            CurrentPositionAndMoveSectionWriter.Write($"{RobotMechanismNumber}{CartesianPoseType},");
            CurrentPositionAndMoveSectionWriter.Write($"{FormatInterpolationType(point, operation)},");

            if (SplitMotionInstructionsOutput)
            {
                CurrentPositionAndMoveSectionWriter.Write($"P{CartesianPointNumberInProgram},");
            }
            else
            {
                CurrentPositionAndMoveSectionWriter.Write($"({FormatPosition(point, operation)},");
                CurrentPositionAndMoveSectionWriter.Write($"{FormatOrientation(point, operation)})U,");
            }

            CurrentPositionAndMoveSectionWriter.Write($"{FormatMotionSpeed(point, operation)},");
            CurrentPositionAndMoveSectionWriter.Write($"{FormatToolNumber(operation)},{SpeedMasterRobot}");
            if (ExternalAxesJoints.Any())
            {
                CurrentPositionAndMoveSectionWriter.Write(FormatExternalAxesOutputInMoveSection(point, operation));
            }
            OutputAllSelectedEvents(point, operation, EventIndex.InlineEvents);
            CurrentPositionAndMoveSectionWriter.WriteLine();
        }

        /// <summary>
        /// Same layout as the linear move, except that 1 or 2 follows the interpolation letter with
        /// no comma between them, giving "C1," for the arc middle point and "C2," for the end
        /// point.
        /// </summary>
        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            if (SplitMotionInstructionsOutput)
            {
                CurrentPoseSectionWriter.Write($"P{CartesianPointNumberInProgram}=({FormatPosition(point, operation)},{FormatOrientation(point, operation)}");
                if (ExternalAxesJoints.Any())
                {
                    CurrentPoseSectionWriter.Write($",{FormatExternalAxesOutputInPoseSection(point, operation)}");
                }
                CurrentPoseSectionWriter.Write(")U\r\n");
            }

            CurrentPositionAndMoveSectionWriter.Write(MoveInstruction);
            CurrentPositionAndMoveSectionWriter.Write($"{FormatMotionParameters(point, operation)},");
            CurrentPositionAndMoveSectionWriter.Write($"{RobotMechanismNumber}{CartesianPoseType},");
            CurrentPositionAndMoveSectionWriter.Write($"{FormatInterpolationType(point, operation)}");
            CurrentPositionAndMoveSectionWriter.Write(PointManager.IsArcMiddlePoint(point) ? $"1," : $"2,"); //Circ middle point is 1, Circ end point is 2

            if (SplitMotionInstructionsOutput)
            {
                CurrentPositionAndMoveSectionWriter.Write($"P{CartesianPointNumberInProgram},");
            }
            else
            {
                CurrentPositionAndMoveSectionWriter.Write($"({FormatPosition(point, operation)},");
                CurrentPositionAndMoveSectionWriter.Write($"{FormatOrientation(point, operation)})U,");
            }

            CurrentPositionAndMoveSectionWriter.Write($"{FormatMotionSpeed(point, operation)},");
            CurrentPositionAndMoveSectionWriter.Write($"{FormatToolNumber(operation)},{SpeedMasterRobot}");
            if (ExternalAxesJoints.Any())
            {
                CurrentPositionAndMoveSectionWriter.Write(FormatExternalAxesOutputInMoveSection(point, operation));
            }
            OutputAllSelectedEvents(point, operation, EventIndex.InlineEvents);
            CurrentPositionAndMoveSectionWriter.WriteLine();
        }

        /// <summary>
        /// Same layout as the linear move with interpolation "P". The target is still a Cartesian
        /// pose, so the pose type stays X.
        /// </summary>
        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            if (SplitMotionInstructionsOutput)
            {
                CurrentPoseSectionWriter.Write($"P{CartesianPointNumberInProgram}=({FormatPosition(point, operation)},{FormatOrientation(point, operation)}");
                if (ExternalAxesJoints.Any())
                {
                    CurrentPoseSectionWriter.Write($",{FormatExternalAxesOutputInPoseSection(point, operation)}");
                }
                CurrentPoseSectionWriter.Write(")U\r\n");
            }

            CurrentPositionAndMoveSectionWriter.Write(MoveInstruction);
            CurrentPositionAndMoveSectionWriter.Write($"{FormatMotionParameters(point, operation)},");
            CurrentPositionAndMoveSectionWriter.Write($"{RobotMechanismNumber}{CartesianPoseType},");
            CurrentPositionAndMoveSectionWriter.Write($"{FormatInterpolationType(point, operation)},");

            if (SplitMotionInstructionsOutput)
            {
                CurrentPositionAndMoveSectionWriter.Write($"P{CartesianPointNumberInProgram},");
            }
            else
            {
                CurrentPositionAndMoveSectionWriter.Write($"({FormatPosition(point, operation)},");
                CurrentPositionAndMoveSectionWriter.Write($"{FormatOrientation(point, operation)})U,");
            }

            CurrentPositionAndMoveSectionWriter.Write($"{FormatMotionSpeed(point, operation)},");
            CurrentPositionAndMoveSectionWriter.Write($"{FormatToolNumber(operation)},{SpeedMasterRobot}");
            if (ExternalAxesJoints.Any())
            {
                CurrentPositionAndMoveSectionWriter.Write(FormatExternalAxesOutputInMoveSection(point, operation));
            }
            OutputAllSelectedEvents(point, operation, EventIndex.InlineEvents);
            CurrentPositionAndMoveSectionWriter.WriteLine();
        }

        /// <summary>
        /// Writes the point's six joint values inline with pose type J. No P-variable is written,
        /// and FormatExternalAxesOutputInMoveSection also writes inline values for this move space
        /// even when split output is on.
        /// </summary>
        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            //Always use point's value
            CurrentPositionAndMoveSectionWriter.Write(MoveInstruction);
            CurrentPositionAndMoveSectionWriter.Write($"{FormatMotionParameters(point, operation)},");
            CurrentPositionAndMoveSectionWriter.Write($"{RobotMechanismNumber}{AngularPoseType},");
            CurrentPositionAndMoveSectionWriter.Write($"{FormatInterpolationType(point, operation)},");
            CurrentPositionAndMoveSectionWriter.Write($"({FormatJointSpaceValues(point)})");
            CurrentPositionAndMoveSectionWriter.Write($",{FormatMotionSpeed(point, operation)},");
            CurrentPositionAndMoveSectionWriter.Write($"{FormatToolNumber(operation)},{SpeedMasterRobot}");
            if (ExternalAxesJoints.Any())
            {
                CurrentPositionAndMoveSectionWriter.Write(FormatExternalAxesOutputInMoveSection(point, operation));
            }
            OutputAllSelectedEvents(point, operation, EventIndex.InlineEvents);
            CurrentPositionAndMoveSectionWriter.WriteLine();
        }

        /// <summary>
        /// For each of J1 to J6 it finds the robot joint whose name contains that label and formats
        /// the point's value for it. Single throws unless exactly one robot joint name matches each
        /// label.
        /// </summary>
        internal virtual string FormatJointSpaceValues(PathNode point)
        {
            return
                $"{FormatManagerSlim.Formatted(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J1")).Name]))}," +
                    $"{FormatManagerSlim.Formatted(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J2")).Name]))}," +
                    $"{FormatManagerSlim.Formatted(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J3")).Name]))}," +
                    $"{FormatManagerSlim.Formatted(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J4")).Name]))}," +
                    $"{FormatManagerSlim.Formatted(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J5")).Name]))}," +
                    $"{FormatManagerSlim.Formatted(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J6")).Name]))}";
        }

        /// <summary>
        /// Takes the point frame in the operation's user frame, optionally applies the extra tool
        /// rotation, and inverts it for RTCP when requested. It returns "x,y,z". The extra rotation
        /// changes the position only when the inversion follows, because the inverse's position
        /// depends on the orientation.
        /// </summary>
        internal virtual string FormatPosition(PathNode point, CbtNode operationNode)
        {
            var transformation = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);
            if (EnableToolFrameExtraRotation)
            {
                transformation.Orientation *= ToolFrameExtraRotation;
            }

            if (IsRtcp && IsInversePointCoordinates)
            {
                transformation = transformation.GetInverse(); //Because RTCP's POINTINFOS is defined as Base TO Path, inverting it to output Path from Base.
                //User in fact uses POINTS manually so we output them in the way user will expect them
            }

            return FormatManagerSlim.Formatted(transformation.Position.X) + "," + FormatManagerSlim.Formatted(transformation.Position.Y) + "," + FormatManagerSlim.Formatted(transformation.Position.Z);
        }

        /// <summary>
        /// Needs the base lists filled first, and First throws if there are no robot joints.
        /// External axes in the robot's own group are left out of ExternalAxesOutOfRobotMechanism.
        /// </summary>
        internal override void InitalizeJointLists()
        {
            base.InitalizeJointLists();

            //Simplest way to initialize external axes: anything that is not a robot joint
            RobotMechanismNumber = $"M{RobotJoints.First().GroupNumber}";
            ExternalAxesOutOfRobotMechanism = ExternalAxesJoints.Where(j => $"M{j.GroupNumber}" != RobotMechanismNumber);
        }

        /// <summary>
        /// For each distinct external group, in string order (so "10" comes before "2"), it appends
        /// ",M&lt;g&gt;J,P," and then the target, joint speed and tool. With split output and point
        /// 5, groups 2 and 3 give ",M2J,P,P5,R=..,H=..,M3J,P,P5,R=..,H=..". If ExternalAxesJoints
        /// has axes but all share the robot's group, the result is empty.
        /// </summary>
        internal virtual string FormatExternalAxesOutputInMoveSection(PathNode point, CbtNode operationNode)
        {
            string returnedString = string.Empty;
            foreach (string groupNumber in ExternalAxesOutOfRobotMechanism.Select(j => j.GroupNumber).OrderBy(gn => gn).Distinct())
            {
                returnedString += $",M{groupNumber}{AngularPoseType},P,";

                // With split output, a Cartesian move references the same P<n> whose pose line
                // already carries the group values. A joint-space move has no such P<n>, so its
                // values are written inline.
                if (SplitMotionInstructionsOutput && PointManager.MoveSpace(point) != MoveSpaceType.JointSpaceMove) 
                {
                    returnedString += "P" + CartesianPointNumberInProgram.ToString();
                }
                else
                {
                    var currentMechanismAxes = ExternalAxesOutOfRobotMechanism.Where(j => j.GroupNumber == groupNumber).OrderBy(joint => joint.Name).ToList();
                    returnedString += $"({FormatExternalAxesValues(point, currentMechanismAxes)})";
                }

                // The external groups use the operation's joint speed, not the point's feedrate.
                returnedString += $",R={FormatManagerSlim.FeedFormatted(SlimMotionSettings.GetJointSpeed(operationNode, true))},{FormatToolNumber(operationNode)}";
            }

            return returnedString;
        }

        /// <summary>
        /// Joins the values of all external groups with commas, in the same group and joint-name
        /// order as the move section, so they line up with the P&lt;n&gt; references.
        /// </summary>
        internal virtual string FormatExternalAxesOutputInPoseSection(PathNode point, CbtNode operationNode)
        {
            string returnedString = string.Empty;
            foreach (string groupNumber in ExternalAxesOutOfRobotMechanism.Select(j => j.GroupNumber).OrderBy(gn => gn).Distinct())
            {
                var currentMechanismAxes = ExternalAxesOutOfRobotMechanism.Where(j => j.GroupNumber == groupNumber).OrderBy(joint => joint.Name).ToList();
                // Groups are separated by a comma, like the values within a group.
                returnedString += (returnedString == string.Empty ? string.Empty : ",") + $"{FormatExternalAxesValues(point, currentMechanismAxes)}";
            }
            return returnedString;
        }

        //Formatted "as is" as described on user manual example 6-3
        internal virtual string FormatExternalAxesValues(PathNode point, List<Joint> currentMechanismAxes)
        {
            string returnedString = string.Empty;
            for (int i = 0; i < currentMechanismAxes.Count; ++i)
            {
                returnedString += $"{FormatManagerSlim.Formatted(PointManager.JointValue(point, JointFormat[currentMechanismAxes[i].Name]))}";
                if (i != currentMechanismAxes.Count - 1)
                {
                    returnedString += ",";
                }
            }
            return returnedString;
        }

        /// <summary>
        /// Any other move type gives an empty field, leaving the following comma in place in the
        /// move line.
        /// </summary>
        internal virtual string FormatInterpolationType(PathNode point, CbtNode operationNode)
        {
            switch (PointManager.MoveType(point))
            {
                case MoveType.JointMove:
                    return "P";
                case MoveType.LinearMove:
                    return "L";
                case MoveType.CircularMove:
                    return "C";
                default:
                    return string.Empty;
            }
        }

        internal virtual string FormatToolNumber(CbtNode operationNode)
        {
            return $"H={OperationManager.GetTcpId(operationNode).ToString()}";
        }
        
        /// <summary>
        /// Only the user frame number is written; the frame's transformation never appears in the
        /// file.
        /// </summary>
        internal virtual string FormatUserCoordinateSystemNumber(CbtNode operationNode)
        {
            return $"CHGCOORD {OperationManager.GetUserFrame(operationNode).Number.ToString()}";
        }

        /// <summary>
        /// Starts from null and appends with +=, which C# treats as appending to an empty string.
        /// With in-position check and fine output on, a joint move gives something like
        /// "A=3P,AC=2,SM=4,F". For an unknown move type with synchro-motion off, it returns null,
        /// which the interpolated move line prints as nothing.
        /// </summary>
        internal virtual string FormatMotionParameters(PathNode point, CbtNode operationNode)
        {
            //KSS default not formatted
            string motionParameters = null;
            switch (PointManager.MoveType(point))
            {
                case MoveType.JointMove:
                    motionParameters += $"A={SlimMotionSettings.GetJointMotionAccuracy(operationNode,true).ToString()}" +
                         (SlimMotionSettings.GetIsOutputOfInPositionCheckForJointMotionEnabled(operationNode, true) ? "P" : string.Empty) +
                         $",AC={SlimMotionSettings.GetJointAccelerationAndDecelerationForJointMotion(operationNode, true).ToString()}" +
                         $",SM={SlimMotionSettings.GetJointMotionSmoothness(operationNode, true).ToString()}" +
                         $"{(SlimMotionSettings.GetIsOutputOfFineJointMotionEnabled(operationNode, true) ? $",F" : string.Empty)}";
                    break;
                case MoveType.LinearMove:
                    motionParameters += $"A={SlimMotionSettings.GetLinearMotionAccuracy(operationNode, true).ToString()}" +
                         (SlimMotionSettings.GetIsOutputOfInPositionCheckForLinearMotionEnabled(operationNode, true) ? "P" : string.Empty) +
                         $",AC={SlimMotionSettings.GetJointAccelerationAndDecelerationForLinearMotion(operationNode, true).ToString()}" +
                         $",SM={SlimMotionSettings.GetLinearMotionSmoothness(operationNode, true).ToString()}" +
                         $"{(SlimMotionSettings.GetIsOutputOfFineLinearMotionEnabled(operationNode, true) ? $",F" : string.Empty)}";
                    break;
                case MoveType.CircularMove:
                    motionParameters += $"A={SlimMotionSettings.GetCircularMotionAccuracy(operationNode, true).ToString()}" +
                         (SlimMotionSettings.GetIsOutputOfInPositionCheckForCircularMotionEnabled(operationNode, true) ? "P" : string.Empty) +
                         $",AC={SlimMotionSettings.GetJointAccelerationAndDecelerationForCircularMotion(operationNode, true).ToString()}" +
                         $",SM={SlimMotionSettings.GetCircularMotionSmoothness(operationNode, true).ToString()}" +
                         $"{(SlimMotionSettings.GetIsOutputOfFineCircularMotionEnabled(operationNode, true) ? $",F" : string.Empty)}";
                    break;
                default:
                    motionParameters += string.Empty;
                    break;
            }

            // HM is added whenever the setting is on and any external axis exists, including axes
            // in the robot's own group.
            if (SlimMotionSettings.GetIsUseSynchromotionEnabled(operationNode, true) && ExternalAxesJoints.Any())
            {
                //Defined in KSS compound motion mode mannual p.323
                //"HM" = use synchro-motion: when coordinate is R-JOINT+BREP, use this instruction to set robot to Synchro-Motion
                motionParameters += $",HM";
            }

            return motionParameters;
        }

        /// <summary>
        /// Joint moves take the operation's joint speed as "R=". Linear and circular moves take the
        /// point's own linear feedrate as "S=".
        /// </summary>
        internal virtual string FormatMotionSpeed(PathNode point, CbtNode operationNode)
        {
            switch (PointManager.MoveType(point))
            {
                case MoveType.JointMove:
                    return $"R={FormatManagerSlim.FeedFormatted(SlimMotionSettings.GetJointSpeed(operationNode, true))}";
                case MoveType.LinearMove:
                case MoveType.CircularMove:
                    return $"S={FormatManagerSlim.FeedFormatted(PointManager.Feedrate(point).LinearFeedrate)}";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Writes a configuration line only when it differs from the cached one. J1 at or above
        /// zero, including 0, gives LEFTY and below zero gives RIGHTY. The elbow comes from
        /// CachedRobotConfig, not from the point, and a change in J5's sign triggers the subclass
        /// wrist line. The caches carry over from one sub-file to the next.
        /// </summary>
        internal virtual void FormatConfiguration(PathNode point)
        {
            // LEFTY or RIGHTY
            bool isJ1PositiveInPoint = PointManager.JointValue(point, JointFormat["J1"]) >= 0;
            if (isJ1PositiveInPoint != CachedIsJ1Positive)
            {
                CachedIsJ1Positive = isJ1PositiveInPoint;
                CurrentPositionAndMoveSectionWriter.WriteLine(CachedIsJ1Positive == true ? $"LEFTY" : $"RIGHTY");
            }

            // Elbow ABOVE or BELOW
            if (CachedRobotConfig.ElbowConfiguration != CachedElbowConfig)
            {
                CachedElbowConfig = CachedRobotConfig.ElbowConfiguration;
                CurrentPositionAndMoveSectionWriter.WriteLine(CachedElbowConfig == ElbowConfig.Above ? $"ABOVE" : $"BELOW");
            }

            // Wrist configuration
            var isJ5PositiveInPoint = PointManager.JointValue(point, JointFormat["J5"]) >= 0;
            if (isJ5PositiveInPoint != CachedIsJ5Positive)
            {
                CachedIsJ5Positive = isJ5PositiveInPoint;
                CurrentPositionAndMoveSectionWriter.WriteLine(FormatWristConfiguration(point));
            }
              
        }

        /// <summary>
        /// Accepts only program names that parse as integers from 0 to 9999, the range that fits
        /// the four-digit USE and CALLP numbers. Otherwise it notifies the user and returns false
        /// so posting stops.
        /// </summary>
        internal override bool IsProgramInputValid()
        {
            string programName = ProgramManager.GetProgramName(ProgramNode);
            int result;
            
            if (!int.TryParse(programName, out result) || result < 0 || result > 9999)
            {
                NotifyUser($"Error in {programName}: program number should be an integer number between 0 and 9999. Posting will be aborted.", false, false);
                return false;
            }

            return true;
        }
    }
}
