/*
 * Writes a robot program as three sections: GLOBAL for the point array size, PROGRAM MAIN for
 * motion commands, and DATA for TRANS frame lines and POINT pose lines. RunBeforeProgramOutput
 * creates the sections and writes every used tool and work frame. For each operation, a TOOL line
 * is written whenever the TCP changes. Each move then writes a command to the moves section and a
 * matching POINT line to the data section, both keyed by PointNumberInProgram.
 * RunAfterProgramOutput sizes the point array from that same counter.
 */
using Raltevio.Processor.Common.Default.PostProcessor;
using System.Collections.Generic;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.PathEngine;
using System;
using Raltevio.Math.Algebra;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Kinematics;

namespace Raltevio.Processor.Toshiba.Default.PostProcessor
{
    internal class PostProcessorToshiba : Common.Default.PostProcessor.PostProcessor
    {
        /// <summary>
        /// Index 1 is PROGRAM MAIN only because StartPostFile adds GLOBAL, PROGRAM MAIN and DATA in
        /// that order, so this must not be read before StartPostFile runs. Because the member is
        /// declared new rather than override, code calling through the base type still gets the
        /// base member.
        /// </summary>
        internal virtual new FileSection MovesSection
        {
            get { return CurrentPostFile.FileSection.SubFileSections[1]; }
        }

        /// <summary>
        /// Index 2 is DATA, under the same ordering rule as MovesSection.
        /// </summary>
        internal virtual new FileSection DataSection
        {
            get { return CurrentPostFile.FileSection.SubFileSections[2]; }
        }

        internal override void RunBeforeProgramOutput()
        {
            // First throws if the program has no operations, so an empty program cannot be output.
            var firstOperationNode = ProgramManager.GetOperationNodes(ProgramNode).First();
            var firstPointNode = OperationManager.GetFirstPoint(firstOperationNode);
            StartPostFile(CurrentPostFile, firstOperationNode, firstPointNode);
            OutputAllTcpFrames();
            OutputAllUserFrames();
        }

        internal virtual new void OutputAllTcpFrames()
        {
            // Keyed by TCP id so that each tool frame is written once; when several operations
            // share an id, the frame value of the first one wins.
            var usedTcpFrameRef = new Dictionary<int, Matrix4X4>();
            var operationNodes = ProgramManager.GetOperationNodes(ProgramNode);
            foreach (var operation in operationNodes)
            {
                var tcpNumber = OperationManager.GetTcpId(operation);
                if (!usedTcpFrameRef.ContainsKey(tcpNumber))
                {
                    var tcpVal = OperationManager.GetTcpFrameValue(operation);
                    if (EnableToolFrameExtraRotation)
                    {
                        tcpVal.Orientation = tcpVal.Orientation * ToolFrameExtraRotation;
                    }
                    usedTcpFrameRef.Add(tcpNumber, tcpVal);
                }
            }
            foreach (var usedTcpKeyVal in usedTcpFrameRef)
            {
                Matrix4X4 tcpVal = usedTcpKeyVal.Value;
                Vector3 tcpEuler = RobotFormatter.MatrixToEuler(tcpVal);
                // The custom format writes the key after the literal TRANS TL and pads it
                // left-aligned to 28 characters. Each value is right-aligned in 10 characters with
                // three decimals in invariant culture. For example, TCP 2 at X 100, Y 0, Z 250.5
                // gives TRANS TL2, padding, then =   100.000,     0.000,   250.500, followed by
                // the angles.
                var s0 = FormattableString.Invariant($"{usedTcpKeyVal.Key,-28:TRANS TL0}={tcpVal.Position.X,10:0.000},{tcpVal.Position.Y,10:0.000},{tcpVal.Position.Z,10:0.000},{tcpEuler.X,10:0.000},{tcpEuler.Y,10:0.000},{tcpEuler.Z,10:0.000}");
                DataSection.StreamWriter.WriteLine(s0);
            }
        }

        internal virtual new void OutputAllUserFrames()
        {
            var operationNodes = ProgramManager.GetOperationNodes(ProgramNode);
            // Distinct relies on the user frame type's own equality, so frames are merged only
            // when that equality treats them as the same.
            var userFrames = operationNodes.Select(op => OperationManager.GetUserFrame(op)).Distinct();
            foreach (var userFrame in userFrames)
            {
                var userFrameVal = UserFrameManager.GetInitialValuesInReferenceFrame(userFrame, SceneCbtRoot,
                    OperationCbtRoot);
                var userFrameEuler = RobotFormatter.MatrixToEuler(userFrameVal);
                var s0 = FormattableString.Invariant($"{userFrame.Number,-28:TRANS WK0}={userFrameVal.Position.X,10:0.000},{userFrameVal.Position.Y,10:0.000},{userFrameVal.Position.Z,10:0.000},{userFrameEuler.X,10:0.000},{userFrameEuler.Y,10:0.000},{userFrameEuler.Z,10:0.000}");
                DataSection.StreamWriter.WriteLine(s0);
            }
        }

        internal virtual void StartPostFile(PostFile postFile, CbtNode operationNode, PathNode pointNode)
        {
            postFile.FileName = ProgramName;

            // The order of these three Add calls fixes the indices 0, 1 and 2 that the section
            // accessors and RunAfterProgramOutput read.
            var globalSection = new FileSection() { Header = "GLOBAL\r\n", Footer = "END\r\n" };
            postFile.FileSection.SubFileSections.Add(globalSection);
            var movesSection = new FileSection() { Header = "PROGRAM MAIN\r\n", Footer = "END\r\n" };
            postFile.FileSection.SubFileSections.Add(movesSection);
            var dataSection = new FileSection() { Header = "DATA\r\n", Footer = "END\r\n" };
            postFile.FileSection.SubFileSections.Add(dataSection);
        }

        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            var previousOp = OperationManager.GetPreviousOperationNodeInProgram(operation);
            int newTcpNumber = OperationManager.GetTcpId(operation);
            // A TOOL line is written for the first operation and whenever the TCP id differs from
            // the previous operation's. For TCP ids 1, 1, 2 this writes TOOL = TL1 before the
            // first operation and TOOL = TL2 before the third.
            if (previousOp == null || newTcpNumber != OperationManager.GetTcpId(previousOp))
            {
                MovesSection.StreamWriter.WriteLine("TOOL = TL" + newTcpNumber);
            }

        }


        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            // The command and the POINT line below use the same PointNumberInProgram, which ties
            // each move to its pose in the data section.
            MovesSection.StreamWriter.WriteLine("MOVES P[" + PointNumberInProgram + "] WITH WORK = WK" + OperationManager.GetUserFrame(operation).Number);

            Matrix4X4 poseMatrix = PointManager.PathPointFrameInUserFrame(point, operation, SceneCbtRoot);

            if (EnableToolFrameExtraRotation)
            {
                poseMatrix.Orientation = poseMatrix.Orientation * ToolFrameExtraRotation;
            }

            Vector3 euler = RobotFormatter.MatrixToEuler(poseMatrix);

            // Point 5 gives POINT P(5) padded to 28 characters, then X, Y, Z, three Euler angles,
            // two fixed zero fields and, after a slash, the configuration code.
            string s0 = FormattableString.Invariant($"{PointNumberInProgram,-28:POINT P(0)}={poseMatrix.Position.X,10:0.000},{poseMatrix.Position.Y,10:0.000},{poseMatrix.Position.Z,10:0.000},{euler.X,10:0.000},{euler.Y,10:0.000},{euler.Z,10:0.000},{0,10:0.000},{0,10:0.000} / {FormatRobotConfiguration(point, operation)}");

            DataSection.StreamWriter.WriteLine(s0);
        }

        internal override void RunAfterProgramOutput()
        {
            // Runs after every move is written, so DIM and PNUM use the final value of
            // PointNumberInProgram and are written to the GLOBAL section at index 0.
            CurrentPostFile.FileSection.SubFileSections[0].StreamWriter.WriteLine("DIM P(" + PointNumberInProgram + ") AS POINT");
            CurrentPostFile.FileSection.SubFileSections[0].StreamWriter.WriteLine("PNUM = " + PointNumberInProgram);
        }

        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            // A middle point writes MOVEC with no line break, and the next end point completes the
            // line. An arc through points 4 and 5 in work frame 1 therefore becomes MOVEC P[4]
            // P[5] WITH WORK = WK1, which requires each middle point to be output directly before
            // its end point.
            if (PointManager.IsArcMiddlePoint(point))
            {
                MovesSection.StreamWriter.Write("MOVEC P[" + PointNumberInProgram + "]");
            }
            else
            {
                MovesSection.StreamWriter.WriteLine(" P[" + PointNumberInProgram + "] WITH WORK = WK" + OperationManager.GetUserFrame(operation).Number);
            }

            // Both the middle point and the end point get their data line.
            Matrix4X4 poseMatrix = PointManager.PathPointFrameInUserFrame(point, operation, SceneCbtRoot);

            if (EnableToolFrameExtraRotation)
            {
                poseMatrix.Orientation = poseMatrix.Orientation * ToolFrameExtraRotation;
            }

            Vector3 euler = RobotFormatter.MatrixToEuler(poseMatrix);

            string s0 = FormattableString.Invariant($"{PointNumberInProgram,-28:POINT P(0)}={poseMatrix.Position.X,10:0.000},{poseMatrix.Position.Y,10:0.000},{poseMatrix.Position.Z,10:0.000},{euler.X,10:0.000},{euler.Y,10:0.000},{euler.Z,10:0.000},{0,10:0.000},{0,10:0.000} / {FormatRobotConfiguration(point, operation)}");

            DataSection.StreamWriter.WriteLine(s0);
        }

        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            MovesSection.StreamWriter.WriteLine("MOVE P[" + PointNumberInProgram + "] WITH WORK = WK" + OperationManager.GetUserFrame(operation).Number);

            Matrix4X4 poseMatrix = PointManager.PathPointFrameInUserFrame(point, operation, SceneCbtRoot);

            if (EnableToolFrameExtraRotation)
            {
                poseMatrix.Orientation = poseMatrix.Orientation * ToolFrameExtraRotation;
            }

            Vector3 euler = RobotFormatter.MatrixToEuler(poseMatrix);

            string s0 = FormattableString.Invariant($"{PointNumberInProgram,-28:POINT P(0)}={poseMatrix.Position.X,10:0.000},{poseMatrix.Position.Y,10:0.000},{poseMatrix.Position.Z,10:0.000},{euler.X,10:0.000},{euler.Y,10:0.000},{euler.Z,10:0.000},{0,10:0.000},{0,10:0.000} / {FormatRobotConfiguration(point, operation)}");

            DataSection.StreamWriter.WriteLine(s0);
        }

        /// <summary>
        /// Builds a five-letter code. The first three letters (base, elbow, wrist) come from the
        /// operation's robot configuration, with - for any other value. The last two are S or D for
        /// this point's J4 and J6, depending on whether the absolute angle is below 180. Righty,
        /// Above, NonFlip with J4 90 and J6 -200 gives RANSD; an angle of exactly 180 counts as D.
        /// </summary>
        internal virtual new string FormatRobotConfiguration(PathNode point, CbtNode operationNode)
        {
            string configuration = string.Empty;

            switch (OperationManager.GetRobotConfiguration(operationNode).BaseConfiguration)
            {
                case BaseConfig.Righty:
                    configuration += "R";
                    break;
                case BaseConfig.Lefty:
                    configuration += "L";
                    break;
                default:
                    configuration += "-";
                    break;
            }

            switch (OperationManager.GetRobotConfiguration(operationNode).ElbowConfiguration)
            {
                case ElbowConfig.Above:
                    configuration += "A";
                    break;
                case ElbowConfig.Below:
                    configuration += "B";
                    break;
                default:
                    configuration += "-";
                    break;
            }

            switch (OperationManager.GetRobotConfiguration(operationNode).WristConfiguration)
            {
                case WristConfig.Flip:
                    configuration += "F";
                    break;
                case WristConfig.NonFlip:
                    configuration += "N";
                    break;
                default:
                    configuration += "-";
                    break;
            }

            if (System.Math.Abs(PointManager.JointValue(point, JointFormat["J4"])) < 180)
            {
                configuration += "S";
            }
            else
            {
                configuration += "D";
            }

            if (System.Math.Abs(PointManager.JointValue(point, JointFormat["J6"])) < 180)
            {
                configuration += "S";
            }
            else
            {
                configuration += "D";
            }

            return configuration;
        }

        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            // No pose is computed here; each section instead gets a marker line carrying the point
            // number.
            MovesSection.StreamWriter.WriteLine("P[" + PointNumberInProgram + "] JJ MOVES NOT SUPPORTED");
            DataSection.StreamWriter.WriteLine("P[" + PointNumberInProgram + "] JJ MOVES NOT SUPPORTED");
        }
    }
}
