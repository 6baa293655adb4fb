namespace Raltevio.Processor.Cloos.Default.PostProcessor
{
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Raltevio.ComponentBasedTree;
    using Raltevio.Device.Path.Types;
    using Raltevio.PathEngine;
    using Raltevio.Processor.Cloos.Default.DeviceMenus.MotionSettings;
    using Raltevio.Processor.Cloos.Default.DeviceMenus.ProcessorSwitches;
    using Raltevio.Processor.Common.Default.PostProcessor;
    using Raltevio.Rise.ApplicationLayer.Managers;
    using Raltevio.Rise.Event;

    /// <summary>
    /// CLOOS post processor. It writes the USR program (moves on numbered positions, welding list
    /// selections, events, then the sensing procedure and welding list sections) and its ALPHA
    /// positions file, the first child of the USR post file. Position n of the ALPHA file is the
    /// n-th point of the program, so GP / GC / ARC numbers match it.
    /// </summary>
    internal class PostProcessorCloos : Common.Default.PostProcessor.PostProcessor
    {
        /// <summary>
        /// The welding list selected before moves outside a weld.
        /// </summary>
        internal const int DummyWeldingListNumber = 99;

        /// <summary>
        /// When true, a run of consecutive positions with the same move becomes one statement,
        /// "GC (a,b)"; when false, every position gets its own "GC (n)" / "GP (n)" line.
        /// </summary>
        internal virtual bool GroupSequentialMoves { get; set; } = true;

        /// <summary>
        /// When true, "$ (99)" is written before the next move unless the dummy list is already
        /// selected.
        /// </summary>
        internal virtual bool AllowDummyWeldingListOutput { get; set; } = true;

        /// <summary>
        /// When set, the dummy list is written before the next allowed move even if it was selected
        /// before (an event may have selected another list since); it is reset once written.
        /// </summary>
        internal virtual bool ForceDummyWeldingListOutput { get; set; }

        internal virtual StreamWriter MainProgram { get; private set; }
        internal virtual StreamWriter SensingProcedure { get; private set; }
        internal virtual StreamWriter WeldingList { get; private set; }
        internal virtual StreamWriter Positions { get; private set; }

        private bool isDummyWeldingListSelected;
        private string pendingMove;
        private int pendingFirstPosition;
        private int pendingLastPosition;

        internal override void RunBeforeProgramOutput()
        {
            StartPostFiles(CurrentPostFile);
        }

        /// <summary>
        /// Names the USR file after the program, adds the ALPHA file as its first child and opens
        /// the USR sections: main program, sensing procedure, welding list.
        /// </summary>
        internal virtual void StartPostFiles(PostFile postFile)
        {
            postFile.FileName = ProgramName;
            postFile.FileExtension = ".USR";
            var alpha = new PostFile { FileName = ProgramName, FileExtension = ".ALPHA" };
            postFile.AddChild(alpha);

            MainProgram = AddSection(postFile);
            postFile.FileSection.SubFileSections[0].Header = $"! {ProgramName}\r\n";
            postFile.FileSection.SubFileSections[0].Footer = "END\r\n";
            SensingProcedure = AddSection(postFile);
            WeldingList = AddSection(postFile);

            // The 09000 entry closes the positions; its data line names the robot.
            Positions = alpha.FileSection.StreamWriter;
            Positions.NewLine = "\r\n";
            alpha.FileSection.Footer = $"{CloosProcessorSwitches.GetCloosRobotNumber(ProgramNode)},{CloosProcessorSwitches.GetCloosSerialNumber(ProgramNode)}\r\n" +
                                       "09000,00100,00000,00001\r\n";
        }

        private static StreamWriter AddSection(PostFile postFile)
        {
            var section = new FileSection();
            section.StreamWriter.NewLine = "\r\n";
            postFile.FileSection.SubFileSections.Add(section);
            return section.StreamWriter;
        }

        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            base.RunBeforeOperationOutput(operation);
            WriteLine($"! {OperationManager.GetOperationName(operation)}");
        }

        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.BEFORE_POINT);
        }

        internal override void RunAfterPointOutput(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.AFTER_POINT);
        }

        internal override void RunAfterProgramOutput()
        {
            FlushMoves();
        }

        internal override void OutputBeforePointEvent(Event beforePointEvent, PathNode point, CbtNode operation)
        {
            WriteLine(beforePointEvent.ToCode());
        }

        internal override void OutputAfterPointEvent(Event afterPointEvent, PathNode point, CbtNode operation)
        {
            WriteLine(afterPointEvent.ToCode());
        }

        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            OutputPosition(point, operation, true);
            OutputMoveStatement("GP");
        }

        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            OutputJointMove(point, operation);
        }

        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            OutputPosition(point, operation, false);
            OutputMoveStatement("GC");
        }

        /// <summary>
        /// The arc's middle point only gets its position; the end point writes "ARC (a,b,c)" from
        /// the position before the middle through the middle to the end.
        /// </summary>
        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            OutputPosition(point, operation, false);
            if (PointManager.IsArcMiddlePoint(point))
            {
                return;
            }

            OutputWeldingListSelection();
            WriteLine($"ARC ({PointNumberInProgram - 2},{PointNumberInProgram - 1},{PointNumberInProgram})");
        }

        /// <summary>
        /// Writes the point as ALPHA position n: a data line (X,Y,Z,A,B,C in the user frame, or the
        /// joint values in joint space, then the operation's motion settings for its move), then
        /// the marker line.
        /// </summary>
        internal virtual void OutputPosition(PathNode point, CbtNode operation, bool isPtp)
        {
            var values = PointManager.MoveSpace(point) == MoveSpace.CARTESIAN
                ? PositionValues(point, operation)
                : RobotJoints.Select(joint => PointManager.JointValue(point, JointFormat[joint.Name]));
            var settings = isPtp
                ? new[] { CloosMotionSettings.GetPtpMaximumSpeed(operation), CloosMotionSettings.GetPtpTerminationType(operation), CloosMotionSettings.GetPtpSmoothTransitionValue(operation) }
                : new[] { CloosMotionSettings.GetLinearCircularTerminationType(operation), CloosMotionSettings.GetLinearCircularAccelerationDistance(operation), CloosMotionSettings.GetLinearCircularInterpolationDistance(operation) };

            Positions.WriteLine(string.Join(",", values.Select(v => v.ToString("0.000", CultureInfo.InvariantCulture)).Concat(settings.Select(s => s.ToString(CultureInfo.InvariantCulture)))));
            Positions.WriteLine($"{PointNumberInProgram:00000},00100,00000,00001");
        }

        private double[] PositionValues(PathNode point, CbtNode operation)
        {
            var frame = PointManager.PathPointFrameInUserFrame(point, operation, SceneCbtRoot);
            var angles = RobotFormatter.MatrixToEuler(frame);
            return new[] { frame.Position.X, frame.Position.Y, frame.Position.Z, angles.X, angles.Y, angles.Z };
        }

        /// <summary>
        /// Outside a weld, selects the dummy welding list before a move, once, or again when forced.
        /// </summary>
        internal virtual void OutputWeldingListSelection()
        {
            if (AllowDummyWeldingListOutput && (ForceDummyWeldingListOutput || !isDummyWeldingListSelected))
            {
                WriteLine($"$ ({DummyWeldingListNumber})");
                isDummyWeldingListSelected = true;
                ForceDummyWeldingListOutput = false;
            }
        }

        /// <summary>
        /// Writes "GP (n)" / "GC (n)" for the current position, or extends the run held back when
        /// moves are grouped.
        /// </summary>
        internal virtual void OutputMoveStatement(string move)
        {
            OutputWeldingListSelection();
            if (pendingMove == move && pendingLastPosition + 1 == PointNumberInProgram)
            {
                pendingLastPosition = PointNumberInProgram;
            }
            else
            {
                FlushMoves();
                pendingMove = move;
                pendingFirstPosition = pendingLastPosition = PointNumberInProgram;
            }

            if (!GroupSequentialMoves)
            {
                FlushMoves();
            }
        }

        internal virtual void FlushMoves()
        {
            if (pendingMove != null)
            {
                MainProgram.WriteLine(pendingFirstPosition == pendingLastPosition
                    ? $"{pendingMove} ({pendingFirstPosition})"
                    : $"{pendingMove} ({pendingFirstPosition},{pendingLastPosition})");
                pendingMove = null;
            }
        }

        /// <summary>
        /// Writes a line to the main program after the moves held back, so the order holds.
        /// </summary>
        internal virtual void WriteLine(string line)
        {
            FlushMoves();
            MainProgram.WriteLine(line);
        }
    }
}
