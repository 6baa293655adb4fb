/*
 * Posts a Hiwin robot program as one .HRB file made of two top-level sections: a point block, and
 * a program block holding base, tool, joint-space and move subsections. RunBeforeProgramOutput
 * names the file, builds this section tree through StartPostFile and resets the per-program state.
 * The StreamWriter properties depend on that tree existing, because they reach the sections by
 * fixed index. For every operation, the operation name is written and its base and tool frames are
 * declared the first time each number appears. Each point then writes a move line into the moves
 * section and a matching declaration into the point or joint-space section. Events are written
 * into the moves section too, except ToolChange events that come before a point.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Device;
using Raltevio.Device.Component;
using Raltevio.Device.Path.Types;
using Raltevio.Math;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.DeviceMenus.MotionSettings;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Hiwin.Default.DeviceMenus.MotionSettings;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Rise.Event;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Raltevio.Processor.Hiwin.Default.PostProcessor
{
    class PostProcessorHiwin : Common.Default.PostProcessor.PostProcessor
    {
        /// <summary>
        /// Base frame numbers already declared in the current program; cleared in
        /// RunBeforeProgramOutput so that every program declares its own frames.
        /// </summary>
        internal virtual List<int> UsedBaseNumbersList { get; set; } = new List<int>();
        /// <summary>
        /// Tool frame numbers already declared in the current program, cleared together with the
        /// base list.
        /// </summary>
        internal virtual List<int> UsedToolNumbersList { get; set; } = new List<int>();

        #region Files and Sections

        /// <summary>
        /// Index 0 of the root sections is the point block and index 1 the program block; both are
        /// only valid once StartPostFile has added them.
        /// </summary>
        internal virtual Common.Default.PostProcessor.FileSection PointFileSection =>
            CurrentPostFile.FileSection.SubFileSections[0];
        internal virtual Common.Default.PostProcessor.FileSection ProgramFileSection =>
            CurrentPostFile.FileSection.SubFileSections[1];

        /// <summary>
        /// The program block's children are indexed base 0, tool 1, joint-space 2 and moves 3,
        /// matching the order in which StartPostFile adds them.
        /// </summary>
        internal virtual StreamWriter PointDeclarations => PointFileSection.StreamWriter;
        internal virtual StreamWriter BaseDeclarations => ProgramFileSection.SubFileSections[0].StreamWriter;
        internal virtual StreamWriter ToolDeclarations => ProgramFileSection.SubFileSections[1].StreamWriter;
        internal virtual StreamWriter JointSpaceDeclarations => ProgramFileSection.SubFileSections[2].StreamWriter;
        internal virtual StreamWriter Moves => ProgramFileSection.SubFileSections[3].StreamWriter;

        #endregion

        #region Program OutPut

        internal override void RunBeforeProgramOutput()
        {
            // Spaces become underscores and the name is upper-cased, so "My Part 2" becomes the
            // file MY_PART_2.HRB.
            CurrentPostFile.FileName = ProgramName.Replace(" ", "_").ToUpper();
            CurrentPostFile.FileExtension = ".HRB";
            // The sections must exist before any writer property is used; the point counter
            // restarts at -1 for the new program.
            StartPostFile(CurrentPostFile);
            UsedBaseNumbersList.Clear();
            UsedToolNumbersList.Clear();
            PointNumberInProgram = -1;
        }

        // Structure of the motion program file
        internal virtual void StartPostFile(Common.Default.PostProcessor.PostFile postFile)
        {
            // The two top-level sections come first, then four children under index 1, which the
            // accessor properties above reach by position.
            postFile.FileSection.SubFileSections.Add(new Common.Default.PostProcessor.FileSection());
            postFile.FileSection.SubFileSections.Add(new Common.Default.PostProcessor.FileSection());
            postFile.FileSection.SubFileSections[1].SubFileSections.Add(new Common.Default.PostProcessor.FileSection());
            postFile.FileSection.SubFileSections[1].SubFileSections.Add(new Common.Default.PostProcessor.FileSection());
            postFile.FileSection.SubFileSections[1].SubFileSections.Add(new Common.Default.PostProcessor.FileSection());
            postFile.FileSection.SubFileSections[1].SubFileSections.Add(new Common.Default.PostProcessor.FileSection());

            // The point block is wrapped between the ;[Point&S] and ;[Point&E] marker lines.
            PointFileSection.Header +=
                ";Version:320\r\n" +
                ";[Point&S]\r\n";

            PointFileSection.Footer +=
                ";[Point&E]\r\n";

            var now = ProcessorDateTime;

            // The creation stamp pads the year to four digits and the other fields to two.
            ProgramFileSection.Header +=
                 ";[Program&SV2]\r\n" +
                ";\r\n" +
                "; Generated by Raltevio for HIWIN 3.20\r\n" +
                $"; Creation date: {now.Year:0000}/{now.Month:00}/{now.Day:00} {now.Hour:00}:{now.Minute:00}:{now.Second:00}\r\n" +
                 ";\r\n";

            ProgramFileSection.Footer +=
                ";[Program&E]\r\n";

            // Hiwin requires a Base and Tool section
            BaseDeclarations.WriteLine("; SET BASE FRAMES");
            // Each section gets its heading line once, here; frame declarations are appended below
            // it later by OutputBaseFrame and OutputToolFrame.
            ToolDeclarations.WriteLine("; SET TOOL FRAMES");
        }

        // Outputs at every ComponentOperation node
        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            // The operation name is written as a comment line ahead of that operation's moves.
            Moves.WriteLine("; " + OperationManager.GetOperationName(operation));
            // Populate empty TCP and UserFrame sections; if there are parent operations with the same one, don't repeatedly declare it
            CbtNode precedentOperationNode = OperationManager.GetPreviousOperationNodeInProgram(operation);

            // The base frame is expressed relative to the setup configuration's
            // UserFrameReferenceNode; both calls write nothing when their frame number was already
            // declared.
            OutputBaseFrame(operation, SetupManager.GetConfiguration(SetupNode).UserFrameReferenceNode);
            OutputToolFrame(operation);
        }

        // Outputs the base frame only if it hasn't already been defined in this program
        internal virtual void OutputBaseFrame(CbtNode operationNode, CbtNode referenceFrameNode)
        {
            UserFrame userFrame = OperationManager.GetUserFrame(operationNode);
            // Frames are deduplicated by number alone, so a later user frame that reuses a number
            // already in the list is not written.
            if (UsedBaseNumbersList.Contains(userFrame.Number)) return;

            BaseDeclarations.WriteLine(FormatBaseFrame(userFrame, referenceFrameNode));
            UsedBaseNumbersList.Add(userFrame.Number);
        }

        // Format base declaration output
        internal virtual string FormatBaseFrame(UserFrame userFrame, CbtNode referenceFrameNode)
        {
            // The frame's pose is taken relative to the reference node, and the Euler components
            // are reversed so that A, B and C receive Z, Y and X.
            Matrix4X4 userFrameInReferenceFrame = UserFrameManager.GetInitialValuesInReferenceFrame(userFrame,
                SceneCbtRoot, OperationCbtRoot, referenceFrameNode);
            Vector3 angles = RobotFormatter.MatrixToEuler(userFrameInReferenceFrame);
            Vector3 anglesReordered = new Vector3(angles.Z, angles.Y, angles.X);

            // Each coordinate line uses invariant culture with three decimals, for example
            // rmBASE_2.X = 100.000, followed by SET_BASE with the number and then with the frame
            // variable.
            return $"FRAME rmBASE_{userFrame.Number}\r\n" +
                   FormattableString.Invariant($"rmBASE_{userFrame.Number}.X = {userFrameInReferenceFrame.Position.X:0.000}\r\n") +
                   FormattableString.Invariant($"rmBASE_{userFrame.Number}.Y = {userFrameInReferenceFrame.Position.Y:0.000}\r\n") +
                   FormattableString.Invariant($"rmBASE_{userFrame.Number}.Z = {userFrameInReferenceFrame.Position.Z:0.000}\r\n") +
                   FormattableString.Invariant($"rmBASE_{userFrame.Number}.A = {anglesReordered.X:0.000}\r\n") +
                   FormattableString.Invariant($"rmBASE_{userFrame.Number}.B = {anglesReordered.Y:0.000}\r\n") +
                   FormattableString.Invariant($"rmBASE_{userFrame.Number}.C = {anglesReordered.Z:0.000}\r\n") +
                   $"SET_BASE {userFrame.Number}\r\n" +
                   $"SET_BASE rmBASE_{userFrame.Number}";
        }

        // Outputs the tool frame only if it hasn't already been defined in this program
        internal virtual void OutputToolFrame(CbtNode operationNode)
        {
            // The TCP id serves as the tool number and is deduplicated the same way as base
            // numbers.
            int toolFrameNumber = OperationManager.GetTcpId(operationNode);
            if (UsedToolNumbersList.Contains(toolFrameNumber)) return;

            ToolDeclarations.WriteLine(FormatToolFrame(operationNode, toolFrameNumber));
            UsedToolNumbersList.Add(toolFrameNumber);
        }

        // Format tool declaration output
        internal virtual string FormatToolFrame(CbtNode operationNode, int toolFrameNumber)
        {
            // The tool pose comes from GetTcpFrameValue and its angles are reordered just as for
            // base frames.
            Matrix4X4 toolInUserFrame = OperationManager.GetTcpFrameValue(operationNode);
            Vector3 angles = RobotFormatter.MatrixToEuler(toolInUserFrame);
            Vector3 anglesReordered = new Vector3(angles.Z, angles.Y, angles.X);

            return $"FRAME rmTOOL_{toolFrameNumber}\r\n" +
                   FormattableString.Invariant($"rmTOOL_{toolFrameNumber}.X = {toolInUserFrame.Position.X:0.000}\r\n") +
                   FormattableString.Invariant($"rmTOOL_{toolFrameNumber}.Y = {toolInUserFrame.Position.Y:0.000}\r\n") +
                   FormattableString.Invariant($"rmTOOL_{toolFrameNumber}.Z = {toolInUserFrame.Position.Z:0.000}\r\n") +
                   FormattableString.Invariant($"rmTOOL_{toolFrameNumber}.A = {anglesReordered.X:0.000}\r\n") +
                   FormattableString.Invariant($"rmTOOL_{toolFrameNumber}.B = {anglesReordered.Y:0.000}\r\n") +
                   FormattableString.Invariant($"rmTOOL_{toolFrameNumber}.C = {anglesReordered.Z:0.000}\r\n") +
                   $"SET_TOOL {toolFrameNumber}\r\n" +
                   $"SET_TOOL rmTOOL_{toolFrameNumber}";
        }

        #endregion

        #region PointBlock Output

        // Calls function to process (run all the before point events) for each PathNode
        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            // Delegates to the inherited OutputAllSelectedEvents, which calls the per-event
            // overrides below.
            OutputAllSelectedEvents(point, operation, EventIndex.BeforePoint);
        }

        // Calls function to process (run all after point events)
        internal override void RunAfterPointOutput(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.AfterPoint);
        }

        // Write out the event output, except for toolchanges
        internal override void OutputBeforePointEvent(Event beforePointEvent, PathNode point, CbtNode operation)
        {
            // This is an exact type comparison, so only events whose runtime type is ToolChange
            // itself are skipped; every other before-point event is written to the moves section.
            if (beforePointEvent.GetType() == typeof(ToolChange))
                return;

            Moves.WriteLine(beforePointEvent.ToCode());
        }

        internal override void OutputInlineEvent(Event inlineEvent, PathNode point, CbtNode operation)
        {
            // Inline and after-point events are written unfiltered as their ToCode text.
            Moves.WriteLine(inlineEvent.ToCode());
        }

        internal override void OutputAfterPointEvent(Event afterPointEvent, PathNode point, CbtNode operation)
        {
            Moves.WriteLine(afterPointEvent.ToCode());
        }

        // Move methods
        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            // The move line and the declaration both use the current PointNumberInProgram, so the
            // P name in the move matches the declared point.
            Moves.WriteLine(FormatMoveOutput(point, operation));
            PointDeclarations.WriteLine(FormatPointDeclaration(point, operation));
        }

        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            // For arcs, the move line is written only at the middle point and names that point's
            // number and the next one; every arc point still gets a declaration.
            if (PointManager.IsArcMiddlePoint(point))
            {
                Moves.WriteLine(FormatMoveOutput(point, operation));
            }
            PointDeclarations.WriteLine(FormatPointDeclaration(point, operation));
        }

        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            // Joint (PTP) moves to Cartesian points are declared in the point block as E6POINT,
            // just like linear moves.
            Moves.WriteLine(FormatMoveOutput(point, operation));
            PointDeclarations.WriteLine(FormatPointDeclaration(point, operation));
        }

        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            // Joint-space points go to the joint-space subsection as E6AXIS values instead of the
            // point block.
            Moves.WriteLine(FormatMoveOutput(point, operation));
            JointSpaceDeclarations.WriteLine(FormatJointSpaceDeclaration(point, operation));
        }

        // Points defined once in declaration section and called in the main file
        internal virtual string FormatPointDeclaration(PathNode point, CbtNode operationNode)
        {
            // The point's pose in its user frame is split into position and intrinsic ZYX Euler
            // angles, which are written in reverse as A, B and C.
            Matrix4X4 pointInUserFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);
            Vector3 position = pointInUserFrame.Position;
            Vector3 angles = ConvertRotationRepresentation.RotationMatrixToEuler(pointInUserFrame.Orientation,
                EulerConvention.ZYX, FrameConvention.IntrinsicLocal, SecondAngleConvention.WhateverItTakes,
                SingularityOption.NoneSpecial, 0);

            // Each axis A1–A6 is found as the robot joint whose name contains "J1" through "J6";
            // Single throws when no joint matches or when several do, for example J1 and J10.
            // Doubled braces produce literal braces, and a second line records the tool and base
            // numbers.
            return FormattableString.Invariant($@"DECL E6POINT P{PointNumberInProgram}={{A1 {PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J1")).Name]):0.000}, A2 {PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J2")).Name]):0.000}, A3 {PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J3")).Name]):0.000}, A4 {PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J4")).Name]):0.000}, A5 {PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J5")).Name]):0.000}, A6 {PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J6")).Name]):0.000}, X {position.X:0.000}, Y {position.Y:0.000}, Z {position.Z:0.000}, A {angles.Z:0.000}, B {angles.Y:0.000}, C {angles.X:0.000}{FormatExternalAxesValues(point)}}}
;NULL; Tool={OperationManager.GetTcpId(operationNode)}; Base={OperationManager.GetUserFrame(operationNode).Number}");
        }

        // Values can be directly declared in a PTP or LIN command
        internal virtual string FormatJointSpaceDeclaration(PathNode point, CbtNode operationNode)
        {
            // Holds only A1–A6 and the external axes, with no Cartesian part.
            return FormattableString.Invariant($@"E6AXIS P{PointNumberInProgram:0}={{A1 {PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J1")).Name]):0.000}, A2 {PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J2")).Name]):0.000}, A3 {PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J3")).Name]):0.000}, A4 {PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J4")).Name]):0.000}, A5 {PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J5")).Name]):0.000}, A6 {PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J6")).Name]):0.000}{FormatExternalAxesValues(point)}}}");
        }

        internal virtual string FormatMoveOutput(PathNode point, CbtNode operationNode)
        {
            int acceleration;
            int continuousMotionNumber;
            float feedrate;

            // Linear and circular moves read the linear/circular settings and the point's own
            // linear feedrate.
            if (PointManager.MoveType(point) == MoveType.Linear || PointManager.MoveType(point) == MoveType.Circular)
            {
                // Acceleration becomes 0 when its output is disabled, and the continuous value
                // becomes -1 when termination is not continuous; both values act as sentinels
                // below.
                acceleration = HiwinMotionSettings.GetLinearCircularIsAccelerationOutput(operationNode, true) ? HiwinMotionSettings.GetLinearCircularAcceleration(operationNode, true) : 0;
                continuousMotionNumber = HiwinMotionSettings.GetLinearCircularTerminationType(operationNode, true) ==
                                         MotionSettings.TerminationType.Continuous
                    ? HiwinMotionSettings.GetLinearCircularContinuousMotionValue(operationNode, true)
                    : -1;
                feedrate = PointManager.Feedrate(point).LinearFeedrate;
            }
            else
            {
                // All other moves read the PTP settings, and their speed is the PTP velocity
                // setting rather than the point's feedrate.
                acceleration = HiwinMotionSettings.GetPtpIsAccelerationOutput(operationNode, true) ? HiwinMotionSettings.GetPtpAcceleration(operationNode, true) : 0;
                continuousMotionNumber = HiwinMotionSettings.GetPtpTerminationType(operationNode, true) ==
                          MotionSettings.TerminationType.Continuous ? HiwinMotionSettings.GetPtpContinuousMotionValue(operationNode, true) : -1;
                feedrate = HiwinMotionSettings.GetPtpVelocity(operationNode, true);
            }

            // Any move type other than Linear, Circular or Joint gets "Error" as its command word.
            string motionType = PointManager.MoveType(point) == MoveType.Linear ? "LIN" :
                PointManager.MoveType(point) == MoveType.Circular ? "CIRC" : PointManager.MoveType(point) == MoveType.Joint ? "PTP" : "Error";

            // If circular, generate two points, otherwise generate one
            string pointsToOutput = PointManager.MoveType(point) == MoveType.Circular
                ? $"P{PointNumberInProgram} P{PointNumberInProgram + 1}"
                : $"P{PointNumberInProgram}";

            // A negative value gives FINE; otherwise, for example 50 gives CONT=50%, and 0 gives
            // CONT=0%.
            string termType = continuousMotionNumber < 0 ? "FINE" : $"CONT={continuousMotionNumber}%";

            // Joint moves express speed as a percentage and other moves in mm/s, written with
            // invariant culture, for example 12.5mm/s.
            string feedType = PointManager.MoveType(point) == MoveType.Joint ? FormattableString.Invariant($"{feedrate}%") : FormattableString.Invariant($"{feedrate}mm/s");

            // The Acc field is left out both when the setting is disabled and when it is zero or
            // below.
            string accOutput = acceleration <= 0 ? String.Empty : $" Acc={acceleration}%";

            // The result looks like "LIN P3 CONT=50% Vel=100mm/s Acc=80% TOOL[1] BASE[2]".
            return $"{motionType} {pointsToOutput} {termType} Vel={feedType}{accOutput} TOOL[{OperationManager.GetTcpId(operationNode)}] BASE[{OperationManager.GetUserFrame(operationNode).Number}]";
        }

        internal virtual string FormatExternalAxesValues(PathNode point)
        {
            string formattedJoints = string.Empty;
            // Only the names E1 to E5 are looked up in JointFormat; with E1 and E3 present, the
            // result is ", E1 x, E3 y" appended after the main values.
            for (int i = 1; i <= 5; i++)
            {
                formattedJoints += JointFormat.TryGetValue($"E{i}", out int axis)
                                       ? FormattableString.Invariant($", E{i} {PointManager.JointValue(point, axis):0.000}")
                                       : string.Empty;
            }
            return formattedJoints;
        }

        #endregion

        #region Utilities

        internal override bool IsProgramInputValid()
        {
            // Posting stops with an error notification when any rail or rotary name breaks the
            // E1–E5 convention.
            if (!IsExternalAxesNameValid())
            {
                NotifyUser(
                    "ERROR: The rail/rotary axes name are not valid. They must follow Hiwin convention: E1, E2, E3, E4, E5. Posting will be stopped.",
                    true, false);
                return false;
            }

            return true;
        }

        internal virtual bool IsExternalAxesNameValid()
        {
            // Every rail and rotary name must exactly match one of these strings, with case
            // counted; empty rail or rotary collections pass.
            var externalAxes = new List<string> { "E1", "E2", "E3", "E4", "E5" };

            return (!Rails.Any() || !Rails.Any(x => !externalAxes.Contains(x.Name))) && (!Rotaries.Any() || !Rotaries.Any(x => !externalAxes.Contains(x.Name)));
        }
        #endregion
    }
}
