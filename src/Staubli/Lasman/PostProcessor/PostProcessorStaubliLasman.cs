/*
 * Turns a robot program into a Stäubli Lasman text file made of a header section and a body
 * section. RunBeforeProgramOutput must run before anything is written, because it adds the two
 * sub-sections that the header and body writers index. The header gets the product, tool and home
 * lines first, and then the element count and frame lines once the body is done. The body is split
 * into numbered BEGIN/END blocks whenever a split event arrives, and move lines are written
 * between them. Two pieces of shared state steer the output: LasmanOperationCounter numbers the
 * blocks, and LasmanToolOnFlag decides whether moves carry process fields.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;
using Raltevio.Math.Algebra;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Staubli.Default.DeviceMenus.MotionSettings;
using Raltevio.Processor.Staubli.Default.PostProcessor;
using Raltevio.Processor.Staubli.Lasman.Processes.Events;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses;
using Raltevio.Rise.BaseClasses.Operation.Types;
using Event = Raltevio.Rise.Event.Event;
using EventIndex = Raltevio.Rise.Event.EventIndex;

namespace Raltevio.Processor.Staubli.Lasman.PostProcessor
{
    /// <summary>
    /// Overrides the common post-processor hooks so that each point's events and moves land in the
    /// body writer, while program-level data goes to the header writer.
    /// </summary>
    internal class PostProcessorStaubliLasman : Common.Default.PostProcessor.PostProcessor
    {
        /// <summary>
        /// The first section of the document with all the headers and physical description of the robot system
        /// </summary>
        internal virtual StreamWriter LasmanHeaderStreamWriter => CurrentPostFile.FileSection.SubFileSections[0].StreamWriter;

        /// <summary>
        /// The second section of the document with all the programs
        /// </summary>
        internal virtual StreamWriter LasmanBodyStreamWriter => CurrentPostFile.FileSection.SubFileSections[1].StreamWriter;

        /// <summary>
        /// Lasman flag to know if the tool applied is ON
        /// </summary>
        internal virtual bool LasmanToolOnFlag { get; set; }

        /// <summary>
        /// Holds the first operation of type RoboticArmTool, or null when there is none, and is set
        /// once per program in RunBeforeProgramOutput.
        /// </summary>
        internal virtual CbtNode FirstTaskNode { get; set; }

        /// <summary>
        /// Counts the blocks opened so far, where 0 means none yet. The same value names each
        /// block, as in NAME_3, and becomes TOTALELEMENTS.
        /// </summary>
        internal virtual int LasmanOperationCounter { get; set; }


        internal override void RunBeforeProgramOutput()
        {
            // First() throws when the program has no operations, so an empty program fails here
            // before any section exists.
            CbtNode firstCbtNode = ProgramManager.GetOperationNodes(ProgramNode).First();
            FirstTaskNode = ProgramManager.GetOperationNodes(ProgramNode)
                .FirstOrDefault(operation =>
                    OperationManager.GetOperationType(operation) == OperationType.RoboticArmTool);
            // The upper-cased name serves as the PRODUCT value and as the block name prefix; a
            // program named "cut" gives "CUT" and blocks "CUT_1", "CUT_2".
            CurrentPostFile.FileName = ProgramName.ToUpper();
            CurrentPostFile.FileExtension = ".txt";
            // The first section added becomes index 0, the header, and the second becomes index 1,
            // the body. Both writer properties rely on this order and on these sections existing
            // before any write.
            CurrentPostFile.FileSection.SubFileSections.Add(new FileSection());
            CurrentPostFile.FileSection.SubFileSections.Add(new FileSection());

            LasmanHeaderStreamWriter.WriteLine("PRODUCT=" + CurrentPostFile.FileName);
            // The tool frame is taken from the first operation only, which holds because
            // validation allows a single tool frame per program.
            LasmanHeaderStreamWriter.WriteLine(FormatToolFrameLasman(firstCbtNode));

            // HOME is built from the joint values of the first point of the first operation.
            LasmanHeaderStreamWriter.WriteLine(FormatHomePositionLasman(OperationManager.GetFirstPoint(firstCbtNode)));

            // Init the lasman Operation counter
            LasmanOperationCounter = 0;

            // Init the Tool ON flag
            LasmanToolOnFlag = false;
        }

        internal override void RunAfterProgramOutput()
        {
            // Closes the last open block with the final counter value. If no split event ever
            // arrived, the counter is still 0 and this line reads END=NAME_0.
            FormatAfterOperationLasman();
            CbtNode firstCbtNode = ProgramManager.GetOperationNodes(ProgramNode).First();
            // This runs after the body is written, so the count covers every block opened, even
            // though the header section comes first in the file.
            LasmanHeaderStreamWriter.WriteLine("TOTALELEMENTS=" + LasmanOperationCounter);
            // The user frame is read from the first operation; validation checks that all
            // operations share one user frame number.
            LasmanHeaderStreamWriter.WriteLine(FormatUserFrameLasman(firstCbtNode));
            LasmanHeaderStreamWriter.WriteLine("OFFSET=0,0,0,0,0,0");
            LasmanHeaderStreamWriter.WriteLine("PRESET=StaubliPreset");
        }



        /// <summary>
        /// Checks that the external axes follow the Stäubli naming and that the program uses a single tool frame and a single user frame
        /// </summary>
        internal override bool IsProgramInputValid()
        {
            // Only a bad external-axis name sets the result to false. The tool-frame and
            // user-frame checks below notify the user but leave the result unchanged.
            var ret = true;
            if (!IsExternalAxesNameValid())
            {
                NotifyUser("ERROR: The rail/rotary axes names in the cell are not valid. The ID must follow Stäubli convention: R1, R2, E1, E2, E3. Posting will be stopped.", true);
                ret = false;
            }

            if (IsMultiToolProgram)
            {
                NotifyUser("ERROR: A Lasman program can only contain one Tool Frame");
            }
            // Counts distinct user frame numbers across operations. For example, frames 1, 1 and 2
            // give a count of 2 and the message is shown.
            if (ProgramManager.GetOperationNodes(ProgramNode).Select(op => OperationManager.GetUserFrame(op).Number).Distinct().Count() != 1)
            {
                NotifyUser("ERROR: A Lasman program can only contain one User Frame");
            }
            return ret;
        }

        internal virtual bool IsExternalAxesNameValid()
        {
            var externalAxes = new List<string>
            {
                "R1",
                "R2",
                "E1",
                "E2",
                "E3"
            };
            // Returns true when every rail and rotary name is in the list, and empty collections
            // pass. For example, rail "E1" with rotary "R3" returns false.
            return ((!Rails.Any() || !Rails.Any(x => !externalAxes.Contains(x.Name))) &&
                     (!Rotaries.Any() || !Rotaries.Any(x => !externalAxes.Contains(x.Name))));
        }

        internal override void RunBeforePointOutput(PathEngine.PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.BeforePointOutput);
        }

        internal override void RunAfterPointOutput(PathEngine.PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.AfterPointOutput);
        }

        internal override void OutputBeforePointEvent(Event beforePointEvent, PathEngine.PathNode point, CbtNode operation)
        {
            // ToolOn and ToolOff only switch the flag and are still written through ToCode. The
            // flag then adds "/1,0" and the leave-distance field to later linear and circular
            // moves.
            if (beforePointEvent is Common.Default.Processes.Events.ToolOn)
            {
                LasmanToolOnFlag = true;
            }
            else if (beforePointEvent is Common.Default.Processes.Events.ToolOff)
            {
                LasmanToolOnFlag = false;
            }
            else if (beforePointEvent is StaubliLasmanLogicOperationSplit myOperationSplitEvent)
            {
                OutputLasmanLogicOperationSplitEvent(operation,myOperationSplitEvent);
            }

            // Split events produce no ToCode line; they are turned into block boundaries by
            // OutputLasmanLogicOperationSplitEvent instead.
            if (!(beforePointEvent is StaubliLasmanLogicOperationSplit))
            {
                LasmanBodyStreamWriter.WriteLine(beforePointEvent.ToCode());
            }
        }

        internal override void OutputAfterPointEvent(Event afterPointEvent, PathEngine.PathNode point, CbtNode operation)
        {
            // Uses the same handling as OutputBeforePointEvent, so the tool flag and block splits
            // behave the same whichever slot the event sits in.
            if (afterPointEvent is Common.Default.Processes.Events.ToolOn)
            {
                LasmanToolOnFlag = true;
            }
            else if (afterPointEvent is Common.Default.Processes.Events.ToolOff)
            {
                LasmanToolOnFlag = false;
            }
            else if (afterPointEvent is StaubliLasmanLogicOperationSplit myOperationSplitEvent)
            {
                OutputLasmanLogicOperationSplitEvent(operation, myOperationSplitEvent);
            }

            if (!(afterPointEvent is StaubliLasmanLogicOperationSplit))
            {
                LasmanBodyStreamWriter.WriteLine(afterPointEvent.ToCode());
            }
        }

        internal virtual void OutputLasmanLogicOperationSplitEvent(CbtNode operationNode,
            StaubliLasmanLogicOperationSplit myOperationSplitEvent)
        {
            // The first split only opens block 1. Each later split first closes the current block,
            // so the second split writes END=NAME_1 and then BEGIN=NAME_2, and
            // RunAfterProgramOutput closes the last one.
            if (LasmanOperationCounter != 0)
            {
                FormatAfterOperationLasman();
            }
            LasmanOperationCounter++;
            // The split event's string form is written as a line of the block header, the one
            // passed in as pointCount.
            FormatBeforeOperationLasman(operationNode, myOperationSplitEvent.ToString());
        }

        internal virtual void FormatBeforeOperationLasman(CbtNode operationNode, string pointCount)
        {
            // The blank line separates consecutive blocks in the body.
            LasmanBodyStreamWriter.WriteLine(string.Empty);
            LasmanBodyStreamWriter.WriteLine("BEGIN=" + CurrentPostFile.FileName + "_" + LasmanOperationCounter);
            LasmanBodyStreamWriter.WriteLine("BYPASS=FALSE");
            // CUTTYPE is 10 when the cell has no external axis joints and 20 when it has any.
            LasmanBodyStreamWriter.WriteLine(!ExternalAxesJoints.Any() ? "CUTTYPE=10" : "CUTTYPE=20");
            LasmanBodyStreamWriter.WriteLine("ARRAY=0,0,0,0,0,0");
            LasmanBodyStreamWriter.WriteLine(pointCount);
            LasmanBodyStreamWriter.WriteLine("FRAME=0,0,0,0,0,0");
            LasmanBodyStreamWriter.WriteLine("OFFSET=0,0,0,0,0,0");
            LasmanBodyStreamWriter.WriteLine("DOWNLEAD=0,0,0,0,0,0");
            LasmanBodyStreamWriter.WriteLine("WORKPLACE=0,0,0,0,0,0");
        }

        internal virtual void FormatAfterOperationLasman()
        {
            LasmanBodyStreamWriter.WriteLine(
                "END=" + CurrentPostFile.FileName + "_" + LasmanOperationCounter);
        }

        internal override void OutputLinearMove(PathEngine.PathNode point, CbtNode operation)
        {
            LasmanBodyStreamWriter.WriteLine(FormatLinearMoveLasman(point, operation));
        }

        internal override void OutputCircularMove(PathEngine.PathNode point, CbtNode operation)
        {
            // Write is used instead of WriteLine because the arc's middle point returns text with
            // no line end. The end point appends its fields and "\r\n", so one arc becomes a
            // single MOVEC=mid/end line.
            LasmanBodyStreamWriter.Write(FormatCircularMoveLasman(point, operation));
        }

        internal override void OutputJointMove(PathEngine.PathNode point, CbtNode operation)
        {
            LasmanBodyStreamWriter.WriteLine(FormatJointMoveLasman(point, operation));
        }

        /// <summary>
        /// Joint-space moves use the same MOVEJ format as joint moves.
        /// </summary>
        internal override void OutputJointSpaceMove(PathEngine.PathNode point, CbtNode operation)
        {
            LasmanBodyStreamWriter.WriteLine(FormatJointMoveLasman(point, operation));
        }

        internal virtual string FormatToolFrameLasman(CbtNode operationNode)
        {
            Matrix4X4 matrix = OperationManager.GetTcpFrameValue(operationNode);
            // The extra rotation is right-multiplied onto the TCP orientation before the Euler
            // angles are taken, matching what linear and circular moves do to each point.
            if (EnableToolFrameExtraRotation)
            {
                // ReSharper disable once PossibleNullReferenceException
                matrix.Orientation *= ToolFrameExtraRotation;
            }
            var position = matrix.Position;
            // The result is written as TOOL=x,y,z,rx,ry,rz, with the angles from
            // FormatManagerStaubli.ToEuler.
            var rotation = FormatManagerStaubli.ToEuler(matrix.Orientation);
            return $"TOOL={FormatManagerStaubli.Formatted(position.X)},{FormatManagerStaubli.Formatted(position.Y)},{FormatManagerStaubli.Formatted(position.Z)},{FormatManagerStaubli.Formatted(rotation.X)},{FormatManagerStaubli.Formatted(rotation.Y)},{FormatManagerStaubli.Formatted(rotation.Z)}";
        }

        internal virtual string FormatUserFrameLasman(CbtNode operationNode)
        {
            var ufId = OperationManager.GetUserFrame(operationNode);
            var setupConfiguration = SetupManager.GetConfiguration(SetupNode);
            var origin = setupConfiguration.UserFrameReferenceNode;

            // Gives the user frame's initial values relative to the reference node set in the
            // setup configuration, which becomes the FRAME line.
            Matrix4X4 matrix = UserFrameManager.GetInitialValuesInReferenceFrame(ufId, SceneCbtRoot,OperationCbtRoot,origin);

            var position = matrix.Position;
            var rotation = FormatManagerStaubli.ToEuler(matrix.Orientation);

            return $"FRAME={FormatManagerStaubli.Formatted(position.X)},{FormatManagerStaubli.Formatted(position.Y)},{FormatManagerStaubli.Formatted(position.Z)},{FormatManagerStaubli.Formatted(rotation.X)},{FormatManagerStaubli.Formatted(rotation.Y)},{FormatManagerStaubli.Formatted(rotation.Z)}";
        }

        internal virtual string FormatJointMoveLasman(PathEngine.PathNode point, CbtNode operationNode)
        {
            // Produces the six joints, then "/speed,acceleration" rounded to whole numbers by the
            // "0" format, so 75.4 becomes 75. An "/external axes" part follows only when external
            // axis joints exist.
            return $"MOVEJ={FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat["J1"]))},{FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat["J2"]))},{FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat["J3"]))},{FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat["J4"]))},{FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat["J5"]))},{FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat["J6"]))}/{StaubliMotionSettings.GetJointMotionMaximumSpeed(operationNode, true):0},{StaubliMotionSettings.GetJointMotionAcceleration(operationNode, true):0}{(ExternalAxesJoints.Any() ? "/" + FormatExternalAxesLasman(point) : string.Empty)}";
        }

        internal virtual string FormatHomePositionLasman(PathEngine.PathNode point)
        {
            // Produces the same six joints as MOVEJ, with no speed, acceleration or external axes.
            return $"HOME={FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat["J1"]))},{FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat["J2"]))},{FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat["J3"]))},{FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat["J4"]))},{FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat["J5"]))},{FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat["J6"]))}";
        }

        internal virtual string FormatLinearMoveLasman(PathEngine.PathNode point, CbtNode operationNode)
        {
            // The point pose is taken in the operation's user frame, so move coordinates are
            // relative to the frame written in the header.
            var pointFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);

            if (EnableToolFrameExtraRotation)
            {
                // ReSharper disable once PossibleNullReferenceException
                pointFrame.Orientation *= ToolFrameExtraRotation;
            }
            var position = pointFrame.Position;
            var rotation = FormatManagerStaubli.ToEuler(pointFrame.Orientation);

            // With the tool off the line reads MOVEL=x,y,z,rx,ry,rz/feed,acc. With the tool on it
            // reads MOVEL=x,y,z,rx,ry,rz/1,0/feed,acc,leave. The leave value is the blending leave
            // distance, or 0 when blending is off, and invariant culture keeps its decimal point a
            // dot.
            return
                $"MOVEL={FormatManagerStaubli.Formatted(position.X)},{FormatManagerStaubli.Formatted(position.Y)},{FormatManagerStaubli.Formatted(position.Z)},{FormatManagerStaubli.Formatted(rotation.X)},{FormatManagerStaubli.Formatted(rotation.Y)},{FormatManagerStaubli.Formatted(rotation.Z)}{(LasmanToolOnFlag ? "/1,0" : string.Empty)}/{PointManager.Feedrate(point).LinearFeedrate:0},{StaubliMotionSettings.GetLinearMotionJointAcceleration(operationNode, true):0}{(LasmanToolOnFlag ? "," + (StaubliMotionSettings.GetIsLinearMotionBlendingEnabled(operationNode, true) ? StaubliMotionSettings.GetLinearMotionLeaveDistance(operationNode, true) : 0.0).ToString(CultureInfo.InvariantCulture) : string.Empty)}{(ExternalAxesJoints.Any() ? "/" + FormatExternalAxesLasman(point) : string.Empty)}";
        }



        internal virtual string FormatCircularMoveLasman(PathEngine.PathNode point, CbtNode operationNode)
        {
            var pointFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);

            if (EnableToolFrameExtraRotation)
            {
                // ReSharper disable once PossibleNullReferenceException
                pointFrame.Orientation *= ToolFrameExtraRotation;
            }
            var position = pointFrame.Position;
            var rotation = FormatManagerStaubli.ToEuler(pointFrame.Orientation);

            // The middle point opens the line with MOVEC= and the pose only. The end point starts
            // with "/" and carries the tool, speed and external-axis fields, so both halves join
            // into one line.
            return PointManager.IsArcMiddlePoint(point)
                ? $"MOVEC={FormatManagerStaubli.Formatted(position.X)},{FormatManagerStaubli.Formatted(position.Y)},{FormatManagerStaubli.Formatted(position.Z)},{FormatManagerStaubli.Formatted(rotation.X)},{FormatManagerStaubli.Formatted(rotation.Y)},{FormatManagerStaubli.Formatted(rotation.Z)}"
                : $"/{FormatManagerStaubli.Formatted(position.X)},{FormatManagerStaubli.Formatted(position.Y)},{FormatManagerStaubli.Formatted(position.Z)},{FormatManagerStaubli.Formatted(rotation.X)},{FormatManagerStaubli.Formatted(rotation.Y)},{FormatManagerStaubli.Formatted(rotation.Z)}{(LasmanToolOnFlag ? "/1,0" : string.Empty)}/{PointManager.Feedrate(point).LinearFeedrate:0},{StaubliMotionSettings.GetCircularMotionJointAcceleration(operationNode, true):0}{(LasmanToolOnFlag ? "," + (StaubliMotionSettings.GetIsCircularMotionBlendingEnabled(operationNode, true) ? StaubliMotionSettings.GetCircularMotionLeaveDistance(operationNode, true) : 0.0).ToString(CultureInfo.InvariantCulture) : string.Empty)}{(ExternalAxesJoints.Any() ? "/" + FormatExternalAxesLasman(point) : string.Empty)}\r\n";
        }

        internal virtual string FormatExternalAxesLasman(PathEngine.PathNode point)
        {
            // Rails are written before rotaries, and a comma goes before every value except the
            // first.
            var externalAxesValues = string.Empty;
            var traverseCounter = 0;
            var rotateCounter = 0;

            // Rails (E1, E2, E3) and rotaries (R1, R2) are looked up by their own names in
            // JointFormat. A name missing from JointFormat leaves an empty value, but its comma is
            // still written, so the field count stays the same. For example, one rail and one
            // rotary give "e1,r1".
            foreach (Joint rail in Rails)
            {
                externalAxesValues +=
                    $"{(traverseCounter > 0 ? "," : string.Empty)}{(JointFormat.TryGetValue(rail.Name, out var jointIndex) ? FormatManagerStaubli.Formatted(PointManager.JointValue(point, jointIndex)) : string.Empty)}";
                traverseCounter++;
            }

            foreach (Joint rotary in Rotaries)
            {
                // The comma check looks at both counters, so the first rotary gets a comma
                // whenever a rail came before it. With no rails and two rotaries the result is
                // "r1,r2".
                externalAxesValues +=
                    $"{(traverseCounter > 0 || rotateCounter > 0 ? "," : string.Empty)}{(JointFormat.TryGetValue(rotary.Name, out var jointIndex) ? FormatManagerStaubli.Formatted(PointManager.JointValue(point, jointIndex)) : string.Empty)}";
                rotateCounter++;
            }

            return externalAxesValues;
        }
    }
}
