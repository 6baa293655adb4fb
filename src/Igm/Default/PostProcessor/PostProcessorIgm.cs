/*
 * Writes an IGM program file with the .ipa extension from a program's operations and path points,
 * by overriding the shared post processor's output steps. RunBeforeProgramOutput names the file,
 * creates two sub-sections (a header with library, station and torch data, and a moves section)
 * and resets the per-program state. Before each operation, a work-coordinate-system block is
 * written when the user frame changes; UsedCoordinateSystemsList limits each frame number to one
 * block per file. Each move point becomes a numbered step block with position, Euler angles, arm
 * flags and external axes, and events are written as code lines around it. IsProgramInputValid
 * rejects programs this format cannot carry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Path;
using Raltevio.Device.Path.Types;
using Raltevio.Kinematics;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Igm.Default.DeviceMenus.MotionSettings;
using Raltevio.Processor.Igm.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Igm.Default.PostProcessor
{
    internal class PostProcessorIgm : Common.Default.PostProcessor.PostProcessor
    {
        #region Properties/Variables
        /// <summary>
        /// Indices 0 and 1 are the two sections that StartPostFile adds, so neither property can be
        /// used until it has run for the current file.
        /// </summary>
        internal virtual StreamWriter FileHeader => CurrentPostFile.FileSection.SubFileSections[0].StreamWriter;
        internal virtual StreamWriter Moves => CurrentPostFile.FileSection.SubFileSections[1].StreamWriter;

        /// <summary>
        /// User frame numbers whose WRKCOO block is already in the current file.
        /// </summary>
        internal virtual List<int> UsedCoordinateSystemsList { get; } = new List<int>();
        /// <summary>
        /// Extra text placed in each step block after the speed and pass-point lines; it is reset
        /// to empty per program and not set anywhere else in this class.
        /// </summary>
        internal virtual string AdditionalPointData { get; set; }
        /// <summary>
        /// Number of the next step block. It starts at 2 per program, since the coordinate-system
        /// blocks use #1.n.0 labels.
        /// </summary>
        internal virtual int StepCounter { get; set; }
        /// <summary>
        /// When true, points are written as WORK steps with the feedrate unscaled and no pass
        /// point; it is reset per program and not set elsewhere in this class.
        /// </summary>
        internal virtual bool IsWorkStep { get; set; }
        #endregion

        #region General
        internal override void RunBeforeProgramOutput()
        {
            // Spaces become underscores and letters become upper case, so a program named "Weld
            // part 2" gives WELD_PART_2.ipa.
            CurrentPostFile.FileName = ProgramName.Replace(" ", "_").ToUpper();
            CurrentPostFile.FileExtension = ".ipa";
            
            // Must run before anything is written to FileHeader or Moves, because it creates their
            // sections.
            StartPostFile(CurrentPostFile);

            AdditionalPointData = string.Empty;
            StepCounter = 2;
            IsWorkStep = false;

            // Cleared per program, so each file gets its own coordinate-system blocks even for
            // frames an earlier program already used.
            UsedCoordinateSystemsList.Clear();
        }

        internal virtual void StartPostFile(PostFile postFile)
        {
            postFile.FileSection.SubFileSections.Add(new FileSection());
            postFile.FileSection.SubFileSections.Add(new FileSection());
            
            postFile.FileSection.Header =  "; Program Name: \"" + postFile.FileName + "\"\r\n";
            postFile.FileSection.Header += "; PROGRAMMED USING RALTEVIO\r\n";            
            // Braces are doubled because this is a format string. TorchNum is the TCP id of the
            // first operation that is not a TCP preparation; First throws
            // InvalidOperationException if no such operation exists. GetSubStationNumber throws if
            // the stored text is not a number.
            FileHeader.WriteLine("Start {{\r\n Version 1.49\r\n Robot RT3xx\r\n Global CART\r\n Library {0}\r\n IsK5Program Yes\r\n Station {1}\r\n SubStNum {2}\r\n TorchNum {3}\r\n PwrSrcNum 1\r\n MediumNum 255\r\n NrGlobal 3\r\n}}",
                IgmProcessorSwitches.GetLibraryName(CellSettingsNode, true),
                IgmProcessorSwitches.GetRobotStationName(CellSettingsNode, true),
                IgmProcessorSwitches.GetSubStationNumber(CellSettingsNode, true), 
                OperationManager.GetTcpId(ProgramManager.GetOperationNodes(ProgramNode).First(op => OperationManager.GetOperationType(op) != Rise.BaseClasses.Operation.Types.OperationType.TcpPreparation)));
        }

        #endregion

        #region Before Operation Output

        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            // Switch Coordinate system 
            {
                CbtNode previousOperation = OperationManager.GetPreviousOperationNodeInProgram(operation);
                // A block is requested for the first operation and whenever the user frame number
                // differs from the previous operation's. FormatCoordinateSystem returns empty text
                // for a frame already written, so frames 1, 2, 1 give blocks for 1 and 2 only.
                if (previousOperation == null || OperationManager.GetUserFrame(previousOperation).Number != OperationManager.GetUserFrame(operation).Number)
                {
                    Moves.Write(FormatCoordinateSystem(operation, SetupManager.GetConfiguration(SetupNode).UserFrameReferenceNode));
                }
            }
        }

        #endregion

        #region Point Output

        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            // The EventIndex value chooses before-point or after-point events. The three event
            // overrides below write every event kind the same way: the event's code on one line of
            // Moves.
            OutputAllSelectedEvents(point, operation, EventIndex.BeforePoint);
        }

        internal override void RunAfterPointOutput(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.AfterPoint);
        }

        internal override void OutputBeforePointEvent(Event beforePointEvent, PathNode point, CbtNode operation)
        {
            Moves.WriteLine(beforePointEvent.ToCode());
        }

        internal override void OutputInlineEvent(Event inlineEvent, PathNode point, CbtNode operation)
        {
            Moves.WriteLine(inlineEvent.ToCode());
        }

        internal override void OutputAfterPointEvent(Event afterPointEvent, PathNode point, CbtNode operation)
        {
            Moves.WriteLine(afterPointEvent.ToCode());
        }

        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            // Linear, circular, joint and joint-space moves all share FormatPointOutput, which
            // reads the move type itself to choose the move letter.
            Moves.WriteLine(FormatPointOutput(point, operation));
        }

        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            Moves.WriteLine(FormatPointOutput(point, operation));
        }

        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            Moves.WriteLine(FormatPointOutput(point, operation));
        }

        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            Moves.WriteLine(FormatPointOutput(point, operation));
        }

        internal virtual string FormatPointOutput(PathNode point, CbtNode operationNode)
        {
            // Joint gives NL, CircularVia gives A, and any other type gives L. A non-zero pass
            // point appends P to joint moves and PP to the others, e.g. NLP or LPP, and adds a
            // line such as " PP 30.00". Speed V is the non-linear maximum speed for joint moves,
            // the linear feedrate for WORK steps, and the feedrate divided by 100 for JOG steps,
            // so 500 becomes V 5.00. The COO block holds the frame number, XYZ and angles, arm
            // flags and external axes.
            string pointData = string.Format(CultureInfo.InvariantCulture, "#{0}.0.0\r\n{1} {{\r\n P {2}{3}\r\n V {4:0.00}\r\n{5}{6} COO {{\r\n  WC {7}\r\n  XYZ {8}\r\n{9}\r\n{10} }}\r\n}}",
                StepCounter,
                IsWorkStep ? "WORK" : "JOG",
                PointManager.MoveType(point) == MoveType.Joint ? "NL" : PointManager.MoveType(point) == MoveType.CircularVia ? "A" : "L",
                GetPasspoint(point, operationNode) != 0 ? PointManager.MoveType(point) == MoveType.Joint ? "P" : "PP": string.Empty,
                PointManager.MoveType(point) == MoveType.Joint ? IgmMotionSettings.GetNonLinearMaximumSpeed(operationNode, true) : IsWorkStep ? PointManager.Feedrate(point).LinearFeedrate : PointManager.Feedrate(point).LinearFeedrate / 100,
                GetPasspoint(point, operationNode) != 0 ? string.Format(CultureInfo.InvariantCulture, " PP {0:0.00}\r\n", GetPasspoint(point, operationNode)) : string.Empty,
                AdditionalPointData,
                OperationManager.GetUserFrame(operationNode).Number,
                FormatCartesianPointValues(point, operationNode),
                FormatRobotArmFlags(point, operationNode),
                FormatExternalAxes(point));
            // Each call uses up one step number, so formatting a point without writing it would
            // leave a gap in the numbering.
            StepCounter++;
			
            return pointData;
        }
        
        internal virtual int GetPasspoint(PathNode point, CbtNode operationNode)
        {
            // WORK steps never get a pass point.
            if (IsWorkStep)
                return 0;
            
            if (PointManager.MoveType(point) == MoveType.Joint)
            {
                // Applies only when the use flag is exactly 1. The value is clamped to 0..50, so
                // 70 gives 50, -5 gives 0, and 30 stays 30.
                if (IgmMotionSettings.GetNonLinearUsePasspoint(operationNode, true) == 1)
                    return IgmMotionSettings.GetNonLinearPasspointValue(operationNode, true) > 50 ? 50 :  
                        IgmMotionSettings.GetNonLinearPasspointValue(operationNode, true) < 0 ? 0 : IgmMotionSettings.GetNonLinearPasspointValue(operationNode, true);
                return 0;
            }
            
            // Every move type other than Joint uses the linear/circular settings, with the same
            // flag check and clamp.
            if (IgmMotionSettings.GetLinearCircularUsePasspoint(operationNode, true) == 1)
                return IgmMotionSettings.GetLinearCircularPasspointValue(operationNode, true) > 50 ? 50 :
                    IgmMotionSettings.GetLinearCircularPasspointValue(operationNode, true) < 0 ? 0 : IgmMotionSettings.GetLinearCircularPasspointValue(operationNode, true);
            return 0;
        }

        internal virtual string FormatCartesianPointValues(PathNode point, CbtNode operationNode)
        {
            // Get coordinates and Euler angles for orientation.
            Matrix4X4 pathPointFrameInFrameNumber = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);
            
            // Applied after the point is expressed in the user frame, so the written angles
            // include this rotation.
            if (EnableToolFrameExtraRotation)
            {
                pathPointFrameInFrameNumber.Orientation = pathPointFrameInFrameNumber.Orientation * ToolFrameExtraRotation;
            }
            
            Vector3 xyz = pathPointFrameInFrameNumber.Position;
            // Position and angles are written with three decimals in invariant culture, so the
            // decimal separator is a point whatever the machine's locale.
            Vector3 eulerAngles = RobotFormatter.MatrixToEuler(pathPointFrameInFrameNumber);

            // Return formatted string.
            string pointValues = string.Format(CultureInfo.InvariantCulture, "{0:0.000} {1:0.000} {2:0.000} {3:0.000} {4:0.000} {5:0.000}", xyz.X, xyz.Y, xyz.Z, eulerAngles.X, eulerAngles.Y, eulerAngles.Z);

            return pointValues;
        }

        internal virtual string FormatExternalAxes(PathNode point)
        {
            string externalAxes = string.Empty;

            // Only the names A1 to A5 are looked up, and a name missing from JointFormat adds
            // nothing. Without external axes the result is empty; otherwise it has one "  A<n>
            // value" line per axis found, each ending in CRLF.
            for (int i = 1; i <= 5; i++)
            {
                externalAxes += JointFormat.TryGetValue(string.Format("A{0}", i), out int index) ? string.Format(CultureInfo.InvariantCulture, "  A{0} {1:0.000}", i, PointManager.JointValue(point, index)) + "\r\n" : string.Empty;
            }

            return externalAxes;
        }

        internal virtual string FormatRobotArmFlags(PathNode point, CbtNode operationNode)
        {
            // JointFormat must contain J1, J4, J5 and J6, because these are read by indexer rather
            // than TryGetValue.
            double j1Value = PointManager.JointValue(point, JointFormat["J1"]);
            double j4Value = PointManager.JointValue(point, JointFormat["J4"]);
            double j5Value = PointManager.JointValue(point, JointFormat["J5"]);
            double j6Value = PointManager.JointValue(point, JointFormat["J6"]);
            
            // The first three flags come from CachedRobotConfig, not from the point, and a
            // positive wrist is written as U. Each joint flag is + at 180 or more, - below -180,
            // and 0 otherwise, so the bounds are asymmetric: 180 gives +, -180 gives 0, and -181
            // gives -.
            string robotArmFlags = string.Format("  FL {0} {1} {2} {3} {4} {5} {6}", 
                CachedRobotConfig.BaseConfiguration == BaseConfig.Front ? "F" : "B", 
                CachedRobotConfig.ElbowConfiguration == ElbowConfig.Up ? "U" : "D",
                CachedRobotConfig.WristConfiguration == WristConfig.Positive ? "U" : "D",
                j1Value >= 180 ? "+" : j1Value < -180 ? "-" : "0",
                j4Value >= 180 ? "+" : j4Value < -180 ? "-" : "0",
                j5Value >= 180 ? "+" : j5Value < -180 ? "-" : "0",
                j6Value >= 180 ? "+" : j6Value < -180 ? "-" : "0");

            return robotArmFlags;
        }

        internal virtual string FormatCoordinateSystem(CbtNode operationNode, CbtNode referenceFrameNode)
        {
            UserFrame operationUserFrame = OperationManager.GetUserFrame(operationNode);
            
            // Check if coordinate system was outputted before
            if (UsedCoordinateSystemsList.FindIndex(a => a == operationUserFrame.Number) != -1)
                return string.Empty;
            
            UsedCoordinateSystemsList.Add(operationUserFrame.Number);
            
            // Output coordinate system
            Matrix4X4 frameMatrix = UserFrameManager.GetInitialValuesInReferenceFrame(operationUserFrame, SceneCbtRoot, OperationCbtRoot, referenceFrameNode);
            Vector3 eulerAngles = RobotFormatter.MatrixToEuler(frameMatrix);
            // For frame number n the block is labelled #1.n.0 and named WRKCOOn; positions get
            // three decimals, and the PHI, Theta and PSI angles get six.
            return string.Format("#1.{0}.0", operationUserFrame.Number) + "\r\nWRKCOO {\r\n" +
                   string.Format(" Name WRKCOO{0}", operationUserFrame.Number) + "\r\n Type 16\r\n ConnTo -1\r\n" +
                   string.Format(CultureInfo.InvariantCulture, " X {0:0.000}", frameMatrix.Position.X) + "\r\n" +
                   string.Format(CultureInfo.InvariantCulture, " Y {0:0.000}", frameMatrix.Position.Y) + "\r\n" +
                   string.Format(CultureInfo.InvariantCulture, " Z {0:0.000}", frameMatrix.Position.Z) + "\r\n" +
                   string.Format(CultureInfo.InvariantCulture, " PHI {0:0.000000}", eulerAngles.X) + "\r\n" +
                   string.Format(CultureInfo.InvariantCulture, " Theta {0:0.000000}", eulerAngles.Y) + "\r\n" +
                   string.Format(CultureInfo.InvariantCulture, " PSI {0:0.000000}", eulerAngles.Z) + "\r\n}\r\n";
        }
        #endregion

        #region Program Input Validation

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure, after notifying the user:
        /// axis names, a single tool, then for each operation a non-dynamic user frame and, when no
        /// process is loaded, no CircularVia points.
        /// </summary>
        internal override bool IsProgramInputValid()
        {
            if (!IsExternalAxesNameValid())
            {
                NotifyUser("ERROR: The rail/rotary axes name are not valid. They must follow IGM convention: A1, A2, A3, A4, A5. Posting will be stopped.", true, false);
                return false;
            }
            
            if (IsMultiToolProgram)
            {
                NotifyUser("ERROR: Igm does not support tool changes inside a program. Posting will be stopped.", true, false);
                return false;
            }

            foreach (CbtNode operation in ProgramManager.GetOperationNodes(ProgramNode))
            {
                if (UserFrameManager.IsDynamicUserFrame(OperationManager.GetUserFrame(operation), OperationCbtRoot))
                {
                    NotifyUser("ERROR: Igm does not support dynamic User Frames. Please set the User Frame to Cell Fixed instead. Posting will be stopped.", true, false);
                    return false;
                }
                // Arc moves are rejected only while IsProcessLoaded is false, its default; nothing
                // in this class sets it.
                if (!IsProcessLoaded)
                {
                    // Walks the operation's points from the first until NextPoint returns null.
                    for (PathNode point = OperationManager.GetFirstPoint(operation); point != null; point = PointManager.NextPoint(point, operation))
                    {
                        if (PointManager.MoveType(point) == MoveType.CircularVia)
                        {
                            NotifyUser("ERROR: Igm only supports Arc moves in WORK (welding) steps. Posting will be stopped.", true, false);
                            return false;
                        }
                    }
                }
            }
            
            return true;
        }

        internal virtual bool IsExternalAxesNameValid()
        {
            List<string> externalAxes = new List<string>() { "A1", "A2", "A3", "A4", "A5" };
            // Empty rail and rotary lists pass. Otherwise every name must be one of A1 to A5, the
            // same names FormatExternalAxes looks up.
            return (!Rails.Any() || !Rails.Any(x => !externalAxes.Contains(x.Name)))
                   && (!Rotaries.Any() || !Rotaries.Any(x => !externalAxes.Contains(x.Name)));
        }
        internal virtual bool IsProcessLoaded { get; set; } = false;

        #endregion
    }
}
