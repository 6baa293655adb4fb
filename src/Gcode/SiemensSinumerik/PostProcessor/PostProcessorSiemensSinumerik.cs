/*
 * Turns a program's operations and path points into G-code text for a controller, writing move and
 * event blocks to the current post file's stream writer and building each file's header and footer
 * as strings. When the maximum-blocks-per-file switch is zero or less, everything goes into one
 * .MPF main program. Otherwise the main .MPF holds only calls, and the moves are split across
 * numbered .SPF subprograms, each ending in M17. BlockNumber numbers the blocks of the file being
 * written, and CachedMainProgramBlockNumber keeps numbering the main program's blocks across those
 * switches. Cached previous position, orientation and feed rate let modal output leave out values
 * that have not changed. IsProgramInputValid rejects arcs that are not in the XY, XZ or YZ plane
 * when radius-based circles are selected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;
using Raltevio.Device.Path.Types;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Gcode.SiemensSinumerik.DeviceMenus.ProcessorSwitches;
using Raltevio.Rise.ApplicationLayer.Managers;

namespace Raltevio.Processor.Gcode.SiemensSinumerik.PostProcessor
{
    internal class PostProcessorSiemensSinumerik : Common.Default.PostProcessor.PostProcessor
    {
        #region Private properties

        /// <summary>
        /// Holds the position written for the last point by FormatPosition or FormatModalPosition.
        /// FormatModalPosition compares against it axis by axis, so until one of them has run it
        /// compares against the property's initial value.
        /// </summary>
        internal virtual Vector3 CachedPreviousPointPositionInUserFrame { get; set; }

        /// <summary>
        /// Holds the Euler angles, indexed 0 to 2, written by FormatOrientation or
        /// FormatModalOrientation. Modal orientation output compares against it.
        /// </summary>
        internal virtual Vector3 CachedPreviousPointOrientationInUserFrame { get; set; }

        /// <summary>
        /// Every move and event line goes through this writer. Reassigning CurrentPostFile, as
        /// RunBeforePointOutput does when it starts a new subprogram, therefore sends all later
        /// lines to the new file.
        /// </summary>
        internal virtual StreamWriter Moves => CurrentPostFile.FileSection.StreamWriter;

        /// <summary>
        /// Numbers the blocks of the file currently being written. It is reset to 0 before each new
        /// subprogram's header is built, so that file's first block is N1.
        /// </summary>
        internal virtual int BlockNumber { get; set; }

        /// <summary>
        /// Numbers only the blocks written into the main program: the subprogram calls and the
        /// closing M30. This lets main-program numbering continue while BlockNumber restarts in
        /// each subprogram.
        /// </summary>
        internal virtual int CachedMainProgramBlockNumber { get; set; }

        /// <summary>
        /// Starts at -1 so the first modal comparison never suppresses a feed rate. For example, a
        /// first feed of 0 gives a difference of exactly 1, which passes both the "&lt; 1" test and
        /// the "&lt;= 0.01" test in FormatFeedrateOutput.
        /// </summary>
        internal virtual double CachedFeedRate { get; set; } = -1.0;

        /// <summary>
        /// Undefined means the arc's plane normal is not within tolerance of a user-frame axis.
        /// IsProgramInputValid aborts posting on it.
        /// </summary>
        internal enum WorkingPlane { XyPlane, XzPlane, YzPlane, Undefined }

        internal enum CircularInterpolationDirection { Cw, Ccw, Undefined }

        #endregion Private properties

        #region Private methods

        /// <summary>
        /// Pre-increments, so the first call after a reset yields N1. Every call consumes a number,
        /// which is why callers call it only for blocks they actually write.
        /// </summary>
        internal virtual string FormatBlockNumberAddress() => $@"N{++BlockNumber}";

        /// <summary>
        /// Maps the plane to G17, G18 or G19. Undefined falls through and returns an empty string.
        /// </summary>
        internal virtual string FormatWorkingPlane(WorkingPlane workingPlane)
        {
            var result = string.Empty;
            switch (workingPlane)
            {
                case WorkingPlane.XyPlane:
                    result = @"G17";
                    break;
                case WorkingPlane.XzPlane:
                    result = @"G18";
                    break;
                case WorkingPlane.YzPlane:
                    result = @"G19";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Cw maps to G02 and Ccw maps to G03. Undefined returns an empty string.
        /// </summary>
        internal virtual string FormatCircularInterpolationDirection(CircularInterpolationDirection circularInterpolationDirection)
        {
            var result = string.Empty;
            switch (circularInterpolationDirection)
            {
                case CircularInterpolationDirection.Cw:
                    result = @"G02";
                    break;
                case CircularInterpolationDirection.Ccw:
                    result = @"G03";
                    break;
            }
            return result;
        }

        /// <summary>
        /// User frame number 0 selects orientation in machine coordinates (ORIMKS). Any other
        /// number selects workpiece coordinates (ORIWKS).
        /// </summary>
        internal virtual string FormatToolOrientationReferenceToTheCoordinateSystem(CbtNode operationNode) => OperationManager.GetUserFrame(operationNode).Number == 0 ? @"ORIMKS ; Tool orientation in the machine coordinate system" : @"ORIWKS ; Tool orientation in the workpiece coordinate system";

        #endregion Private methods

        #region Public methods

        /// <summary>
        /// Sets up the file layout before any output. Without splitting, the current file becomes
        /// the main program, for example "My Prog" becomes My_Prog.MPF. With splitting, a new
        /// parent is inserted to act as the .MPF, and the current file becomes its first .SPF
        /// child.
        /// </summary>
        internal override void RunBeforeProgramOutput()
        {
            // First throws if the program has no operations.
            var firstOperationNode = ProgramManager.GetOperationNodes(ProgramNode).First();
            var firstPoint = OperationManager.GetFirstPoint(firstOperationNode);

            // A limit of zero or less disables splitting; the same test appears in
            // RunBeforePointOutput and RunAfterProgramOutput.
            if (SiemensSinumerikProcessorSwitches.GetMaximumNumberOfBlocksPerFile(CellSettingsNode, true) <= 0)
            {
                CurrentPostFile.FileName = ProgramName.Replace(@" ", @"_");
                CurrentPostFile.FileExtension = @".MPF";
                StartPostFile(CurrentPostFile, firstOperationNode, firstPoint);
            }
            else
            {
                CurrentPostFile.InsertIntermediateParent();
                // From here on, CurrentPostFile.Parent is the main program, and
                // FindNextAvailableName derives the subprogram name from it.
                CurrentPostFile.Parent.FileName =ProgramName.Replace(@" ", @"_");
                CurrentPostFile.Parent.FileExtension = @".MPF";
                StartPostFile(CurrentPostFile.Parent, firstOperationNode, firstPoint);
                CurrentPostFile.FileName=FindNextAvailableName(CurrentPostFile,firstOperationNode,firstPoint);
                CurrentPostFile.FileExtension = @".SPF";
                // The main header has just consumed block numbers from BlockNumber. Copying it
                // here lets the call into the main program continue that numbering before
                // BlockNumber is reset for the subprogram.
                CachedMainProgramBlockNumber = BlockNumber;
                CallPostFileIntoParent(CurrentPostFile,firstOperationNode,firstPoint);
                // Must come after the call is written and before StartPostFile, so the
                // subprogram's own G90 block is N1.
                BlockNumber = 0;
                StartPostFile(CurrentPostFile,firstOperationNode,firstPoint);
            }
        }

        /// <summary>
        /// For the first operation, writes both the user frame block group and the tool frame block
        /// group. For later operations, each group is written only when its value differs from the
        /// previous operation's. The marker comment reflects the workpiece coordinate system output
        /// type: 0 for disabled, 1 for by reference, and any other value for by value.
        /// </summary>
        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            var previousOperation = OperationManager.GetPreviousOperationNodeInProgram(operation);
            if (previousOperation == null)
            {
                Moves.WriteLine(@";START OF USER FRAME ACTIVATION" + 
                                (SiemensSinumerikProcessorSwitches.GetWorkpieceCoordinateSystemOutputType(CellSettingsNode, true) == 0
                                    ? @" DISABLED"
                                    : SiemensSinumerikProcessorSwitches.GetWorkpieceCoordinateSystemOutputType(CellSettingsNode, true) == 1
                                        ? @" BY REFERENCE"
                                        : @" BY VALUE"
                                 ));
                Moves.WriteLine(FormatUserFrame(operation));
                Moves.WriteLine(@";END OF USER FRAME ACTIVATION");
                Moves.WriteLine();

                Moves.WriteLine(@";START OF TOOL FRAME ACTIVATION BY REFERENCE");
                Moves.WriteLine(FormatToolFrame(operation));
                Moves.WriteLine(@";END OF TOOL FRAME ACTIVATION");
                Moves.WriteLine();
            }
            else
            {
                // A user frame change is detected by comparing the frames returned for this
                // operation and for the previous one.
                var cachedUserFrameTag = OperationManager.GetUserFrame(operation);
                var previousUserFrameTag = OperationManager.GetUserFrame(previousOperation);
                if (cachedUserFrameTag != previousUserFrameTag)
                {
                    Moves.WriteLine(@";START USER FRAME ACTIVATION" + 
                                    (SiemensSinumerikProcessorSwitches.GetWorkpieceCoordinateSystemOutputType(CellSettingsNode, true) == 0
                                        ? @" DISABLED"
                                        : SiemensSinumerikProcessorSwitches.GetWorkpieceCoordinateSystemOutputType(CellSettingsNode, true) == 1
                                            ? @" BY REFERENCE"
                                            : @" BY VALUE"
                                     ));
                    Moves.WriteLine(FormatUserFrame(operation));
                    Moves.WriteLine(@";END OF USER FRAME ACTIVATION");
                    Moves.WriteLine();
                }

                // The tool frame group, including the tool change, is written again only when the
                // TCP id differs from the previous operation's.
                var cachedToolId = OperationManager.GetTcpId(operation);
                var previousToolId = OperationManager.GetTcpId(previousOperation);
                if (cachedToolId != previousToolId)
                {
                    Moves.WriteLine(@";START OF TOOL FRAME ACTIVATION BY REFERENCE");
                    Moves.WriteLine(FormatToolFrame(operation));
                    Moves.WriteLine(@";END OF TOOL FRAME ACTIVATION");
                    Moves.WriteLine();
                }
            }

            Moves.WriteLine($@";START OF OPERATION #{OperationNumber} ({OperationManager.GetOperationName(operation)})");
        }

        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            // Splits once BlockNumber reaches the limit minus one. For example, with a limit of
            // 100 the split happens when BlockNumber is 99, so the M17 footer takes N100 and each
            // subprogram ends on block N{limit}.
            if (SiemensSinumerikProcessorSwitches.GetMaximumNumberOfBlocksPerFile(CellSettingsNode, true) > 0 && BlockNumber >= SiemensSinumerikProcessorSwitches.GetMaximumNumberOfBlocksPerFile(CellSettingsNode, true) - 1)
            {
                // For arc points, the split happens only at the middle point, the one at which
                // OutputCircularMove writes the whole arc block. Other arc points write nothing
                // there.
                if (PointManager.MoveType(point) != MoveType.Arc || PointManager.IsArcMiddlePoint(point))
                {
                    // The footer goes on the file being closed, before CurrentPostFile is
                    // switched.
                    CurrentPostFile.FileSection.Footer += FormatBlockNumberAddress() + @" M17 ; End of subprogram" + "\r\n";
                    BlockNumber = 0;

                    // The new file is added as a sibling under the same main program, so
                    // FindNextAvailableName sees the earlier subprograms and picks the next free
                    // index.
                    var subPostFile = new PostFile();
                    CurrentPostFile.Parent.AddChild(subPostFile);
                    CurrentPostFile = subPostFile;
                    CurrentPostFile.FileName = FindNextAvailableName(CurrentPostFile,operation,point);
                    CurrentPostFile.FileExtension = @".SPF";
                    StartPostFile(CurrentPostFile,operation,point);
                    // The call block is numbered from CachedMainProgramBlockNumber and written to
                    // the main program's writer, not to the new subprogram.
                    CallPostFileIntoParent(CurrentPostFile,operation,point);
                }
            }
            // Events are written after any split, so they land in the file that receives this
            // point's move.
            OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.BEFORE_POINT);
        }

        internal override void RunAfterPointOutput(PathNode point, CbtNode operation) => OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.AFTER_POINT);

        /// <summary>
        /// Each event becomes one numbered block holding the event's ToCode text.
        /// </summary>
        internal override void OutputBeforePointEvent(Rise.Event.Event beforePointEvent, PathNode point, CbtNode operation) => Moves.WriteLine(FormatBlockNumberAddress() + @" " + beforePointEvent.ToCode());

        internal override void OutputAfterPointEvent(Rise.Event.Event afterPointEvent, PathNode point, CbtNode operation) => Moves.WriteLine(FormatBlockNumberAddress() + @" " + afterPointEvent.ToCode());

        internal override void RunAfterOperationOutput(CbtNode operation)
        {
            Moves.WriteLine($@";END OF OPERATION #{OperationNumber} ({OperationManager.GetOperationName(operation)})");
            Moves.WriteLine();
        }

        /// <summary>
        /// Without splitting, closes the single main file with M30. With splitting, closes the last
        /// subprogram with M17 and then walks up through its ancestors. Each ancestor below
        /// MainPostFile.Parent gets an M30 block numbered from the main-program counter.
        /// </summary>
        internal override void RunAfterProgramOutput()
        {
            if (SiemensSinumerikProcessorSwitches.GetMaximumNumberOfBlocksPerFile(CellSettingsNode, true) <= 0)
            {
                CurrentPostFile.FileSection.Footer += FormatBlockNumberAddress() + @" M30 ; End of main program (last block)" + "\r\n";
            }
            else
            {
                CurrentPostFile.FileSection.Footer += FormatBlockNumberAddress() + @" M17 ; End of subprogram" + "\r\n";

                var parentPostFile = CurrentPostFile.Parent;
                while (parentPostFile != MainPostFile.Parent)
                {
                    parentPostFile.FileSection.Footer += $@"N{++CachedMainProgramBlockNumber} M30 ; End of main program (last block)" + "\r\n";

                    parentPostFile = parentPostFile.Parent;
                }
            }
        }

        /// <summary>
        /// Adds to the file's header: a ";%" name line, a generator comment, a PROC line for
        /// subprograms, and a numbered G90 block. A file whose parent equals MainPostFile.Parent
        /// counts as the main program. Only the main program gets the F1-digit machine-data line
        /// and, for output type 2, the $P_UIFR initialisation. The header uses BlockNumber, so
        /// callers set that counter first.
        /// </summary>
        internal virtual void StartPostFile(PostFile postFile,CbtNode operationNode, PathNode point)
        {
            postFile.FileSection.Header +=  @";%" + postFile.FileName + "\r\n" +
                                            @";Generated by Raltevio" + "\r\n" + "\r\n";
            
            if (postFile.Parent != MainPostFile.Parent)
            {
                postFile.FileSection.Header += @"PROC " + postFile.FileName + @" ; Subprogram definition" + "\r\n\r\n";
            }

            postFile.FileSection.Header += FormatBlockNumberAddress() + @" G90 ; Absolute programming" + "\r\n\r\n";

            if (postFile.Parent == MainPostFile.Parent)
            {
                // Feedrate output type 0 enables the F1-digit function, matching the integer F
                // words that FormatFeedrateOutput writes for that type.
                postFile.FileSection.Header += SiemensSinumerikProcessorSwitches.GetFeedrateOutputType(CellSettingsNode, true) == 0
                    ? @"$MC_FIXED_FEEDRATE_F1_F9_ACTIV = TRUE ; F1-digit function enabled" + "\r\n\r\n"
                    : @"$MC_FIXED_FEEDRATE_F1_F9_ACTIV = FALSE ; F1-digit function disabled" + "\r\n\r\n";

                if (SiemensSinumerikProcessorSwitches.GetWorkpieceCoordinateSystemOutputType(CellSettingsNode, true) == 2)
                {
                    // liste collects frame numbers already initialised, so each distinct user
                    // frame number gets one $P_UIFR line, in the order operations first use it.
                    var liste = new List<int>();

                    postFile.FileSection.Header += @";START OF USER FRAME INITIALIZATION" + "\r\n";
                    foreach (var operation in ProgramManager.GetOperationNodes(ProgramNode))
                    {
                        if (liste.Contains(OperationManager.GetUserFrame(operation).Number))
                            continue;

                        var offset = UserFrameManager.GetInitialValuesInReferenceFrame(
                            OperationManager.GetUserFrame(operation), SceneCbtRoot, OperationCbtRoot, null);

                        // The frame's position fills CTRANS and its Euler angles fill CTOR. Values
                        // use four decimals with invariant culture, so the decimal separator is
                        // always a point.
                        var call = RobotFormatter.MatrixToEuler(offset);

                        postFile.FileSection.Header += @"$P_UIFR[" + OperationManager
                                                           .GetUserFrame(operation).Number
                                                       + @"]=CTRANS(X," +
                                                       FormattableString.Invariant($"{offset.Position.X:0.0000}") +
                                                       @",Y," + FormattableString.Invariant($"{offset.Position.Y:0.0000}") + @",Z," +
                                                       FormattableString.Invariant($"{offset.Position.Z:0.0000}") + @"):CTOR(X," +
                                                       FormattableString.Invariant($"{call.X:0.0000}") + @",Y," +
                                                       FormattableString.Invariant($"{call.Y:0.0000}") + @",Z," +
                                                       FormattableString.Invariant($"{call.Z:0.0000}") + @")" + "\r\n";

                        liste.Add(OperationManager.GetUserFrame(operation).Number);
                    }

                    postFile.FileSection.Header += @";END OF USER FRAME INITIALIZATION" + "\r\n\r\n";
                }
            }
        }

        /// <summary>
        /// Returns SUB_&lt;main name&gt;_&lt;n&gt; using the smallest n from 1 upward that no child
        /// of CurrentPostFile.Parent already has. For example, with children SUB_My_Prog_1 and
        /// SUB_My_Prog_2 it returns SUB_My_Prog_3. It reads CurrentPostFile.Parent rather than its
        /// postFile argument.
        /// </summary>
        internal virtual string FindNextAvailableName(PostFile postFile, CbtNode operationNode, PathNode point)
        {
            var subPostFileNamePattern = @"SUB_" + CurrentPostFile.Parent.FileName + @"_";

            var maxIndex = 1;
            while (CurrentPostFile.Parent.Children.Any(pf => pf.FileName == subPostFileNamePattern + maxIndex))
            {
                maxIndex++;
            }

            return subPostFileNamePattern + maxIndex;
        }

        /// <summary>
        /// Writes a comment and a block calling the subprogram by its bare name into the parent's
        /// stream writer. The block is numbered from the main-program counter.
        /// </summary>
        internal virtual void CallPostFileIntoParent(PostFile postFile, CbtNode operationNode,PathNode currentPoint)
        {
            postFile.Parent.FileSection.StreamWriter.WriteLine(@";LOAD AND EXECUTE SUBPROGRAM (" + postFile.FileName + postFile.FileExtension + @")");
            postFile.Parent.FileSection.StreamWriter.WriteLine($@"N{++CachedMainProgramBlockNumber} " + postFile.FileName);
            postFile.Parent.FileSection.StreamWriter.WriteLine();
        }

        /// <summary>
        /// When the previous point was a joint-space move, TRAORI and the user frame command are
        /// written first to turn the transformation back on.
        /// </summary>
        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            if (PointManager.MoveSpace(CachedPreviousPoint) == MoveSpace.Joint)
            {
                Moves.WriteLine(FormatBlockNumberAddress() + @" TRAORI ; Activates the first configured orientation transformation");
                Moves.WriteLine(FormatBlockNumberAddress() + @" " + FormatUserFrameCommand(operation));
            }

            // The modal branch needs a previous Cartesian point. After a joint-space move the
            // cached position and orientation are not updated, so the full branch writes every
            // value again instead.
            if (SiemensSinumerikProcessorSwitches.GetIsModalOutput(CellSettingsNode, true) && CachedPreviousPoint != null && PointManager.MoveSpace(CachedPreviousPoint) != MoveSpace.Joint)
            {
                var modalPosition = FormatModalPosition(point,operation);
                var modalOrientation = FormatModalOrientation(point,operation);
                var modalExternalAxes = FormatModalExternalAxesValues(point);
                var feedrateOutput = FormatFeedrateOutput(point);

                // The block is dropped entirely when nothing changed. For example, if only X
                // changed the line is "N12 G01 X10.0000", with no orientation, axes or feed.
                if (modalPosition != string.Empty || modalOrientation != string.Empty || modalExternalAxes != string.Empty || feedrateOutput != string.Empty)
                {
                    modalPosition = modalPosition != string.Empty ? @" " + modalPosition : string.Empty;
                    modalOrientation = modalOrientation != string.Empty ? @" " + modalOrientation : string.Empty;
                    modalExternalAxes = modalExternalAxes != string.Empty ? @" " + modalExternalAxes : string.Empty;
                    feedrateOutput = feedrateOutput != string.Empty ? @" " + feedrateOutput : string.Empty;

                    Moves.WriteLine(FormatBlockNumberAddress() + @" G01" + modalPosition + modalOrientation + modalExternalAxes + feedrateOutput);
                }
            }
            else
            {
                // The full form always writes position, orientation, external axes and feed. It
                // also refreshes the position, orientation and feed caches used by later modal
                // blocks.
                Moves.WriteLine(FormatBlockNumberAddress() + @" G01 " + FormatPosition(point,operation) + @" " + FormatOrientation(point,operation) + @" " + FormatExternalAxesValues(point) + @" " + FormatFeedrateOutput(point));
            }
        }

        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            // Only the arc's middle point writes output; the block covers the whole arc up to the
            // next point. External axis values are taken from that end point.
            if (PointManager.IsArcMiddlePoint(point))
            {
                // Technology 0 writes a CIP circle through the intermediate point. Any other value
                // writes a plane, a direction and a radius CR.
                if (SiemensSinumerikProcessorSwitches.GetCircularInterpolationTechnology(CellSettingsNode, true) == 0)
                {
                    Moves.WriteLine(FormatBlockNumberAddress() + @" " + FormatCircularInterpolationThroughIntermediatePoint(point,operation) + @" " + FormatExternalAxesValues(PointManager.NextPoint(point, operation, 1)) + FormatFeedrateOutput(point));
                }
                else
                {
                    Moves.WriteLine(FormatBlockNumberAddress() + @" " + FormatCircularInterpolationUsingCircleRadius(point,operation) + @" " + FormatExternalAxesValues(PointManager.NextPoint(point, operation, 1)) + FormatFeedrateOutput(point));
                }
            }
        }

        /// <summary>
        /// Follows OutputLinearMove, but writes G00 with no feed word. The modal block is skipped
        /// when position, orientation and axes are all unchanged.
        /// </summary>
        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            if (PointManager.MoveSpace(CachedPreviousPoint) == MoveSpace.Joint)
            {
                Moves.WriteLine(FormatBlockNumberAddress() + @" TRAORI ; Activates the first configured orientation transformation");
                Moves.WriteLine(FormatBlockNumberAddress() + @" " + FormatUserFrameCommand(operation));
            }

            if (SiemensSinumerikProcessorSwitches.GetIsModalOutput(CellSettingsNode, true) && CachedPreviousPoint != null && PointManager.MoveSpace(CachedPreviousPoint) != MoveSpace.Joint)
            {
                var modalPosition = FormatModalPosition(point, operation);
                var modalOrientation = FormatModalOrientation(point, operation);
                var modalExternalAxes = FormatModalExternalAxesValues(point);

                if (modalPosition != string.Empty || modalOrientation != string.Empty || modalExternalAxes != string.Empty)
                {
                    modalPosition = modalPosition != string.Empty ? @" " + modalPosition : string.Empty;
                    modalOrientation = modalOrientation != string.Empty ? @" " + modalOrientation : string.Empty;
                    modalExternalAxes = modalExternalAxes != string.Empty ? @" " + modalExternalAxes : string.Empty;

                    Moves.WriteLine(FormatBlockNumberAddress() + @" G00" + modalPosition + modalOrientation + modalExternalAxes);
                }
            }
            else
            {
                Moves.WriteLine(FormatBlockNumberAddress() + @" G00 " + FormatPosition(point, operation) + @" " + FormatOrientation(point, operation) + @" " + FormatExternalAxesValues(point));
            }
        }

        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            // TRAFOOF is written only when entering joint space, or when there is no previous
            // point. Consecutive joint-space moves share one TRAFOOF.
            if (CachedPreviousPoint == null || PointManager.MoveSpace(CachedPreviousPoint) != MoveSpace.Joint)
            {
                Moves.WriteLine(FormatBlockNumberAddress() + @" TRAFOOF ; Deactivate all active transformations and frames to program in machine axis coordinate system");
            }
            Moves.WriteLine(FormatBlockNumberAddress() + @" G00 " + FormatJointValues(point) + @" " + FormatExternalAxesValues(point));
        }

        /// <summary>
        /// Single throws unless exactly one robot joint name contains each of the texts J1 to J6.
        /// Joints that are not visible are left out. J6 gets no trailing space, so the caller's
        /// separator follows it directly.
        /// </summary>
        internal virtual string FormatJointValues(PathNode point)
        {
            var j1 = RobotJoints.Single(j => j.Name.Contains(@"J1"));
            var j2 = RobotJoints.Single(j => j.Name.Contains(@"J2"));
            var j3 = RobotJoints.Single(j => j.Name.Contains(@"J3"));
            var j4 = RobotJoints.Single(j => j.Name.Contains(@"J4"));
            var j5 = RobotJoints.Single(j => j.Name.Contains(@"J5"));
            var j6 = RobotJoints.Single(j => j.Name.Contains(@"J6"));

            return
                (j1.IsVisible ? j1.Name + @"=" + PointManager.JointValue(point, JointFormat[j1.Name]).ToString(@"0.0000", CultureInfo.InvariantCulture) + @" " : string.Empty) +
                (j2.IsVisible ? j2.Name + @"=" + PointManager.JointValue(point, JointFormat[j2.Name]).ToString(@"0.0000", CultureInfo.InvariantCulture) + @" " : string.Empty) +
                (j3.IsVisible ? j3.Name + @"=" + PointManager.JointValue(point, JointFormat[j3.Name]).ToString(@"0.0000", CultureInfo.InvariantCulture) + @" " : string.Empty) +
                (j4.IsVisible ? j4.Name + @"=" + PointManager.JointValue(point, JointFormat[j4.Name]).ToString(@"0.0000", CultureInfo.InvariantCulture) + @" " : string.Empty) +
                (j5.IsVisible ? j5.Name + @"=" + PointManager.JointValue(point, JointFormat[j5.Name]).ToString(@"0.0000", CultureInfo.InvariantCulture) + @" " : string.Empty) +
                (j6.IsVisible ? j6.Name + @"=" + PointManager.JointValue(point, JointFormat[j6.Name]).ToString(@"0.0000", CultureInfo.InvariantCulture) : string.Empty);
        }

        /// <summary>
        /// Takes the point's frame in its user frame. With RTCP and inverse point coordinates, it
        /// applies the optional extra tool rotation, inverts the frame, and uses the inverse's
        /// translation instead. The result is cached for the next modal comparison.
        /// </summary>
        internal virtual string FormatPosition(PathNode point, CbtNode operationNode)
        {
            var toolPathFrameInCurrentUserFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);

            var position = toolPathFrameInCurrentUserFrame.Position;

            if (IsRtcp && IsInversePointCoordinates)
            {
                toolPathFrameInCurrentUserFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);
                if (EnableToolFrameExtraRotation)
                {
                    toolPathFrameInCurrentUserFrame.Orientation *= ToolFrameExtraRotation;
                }
                toolPathFrameInCurrentUserFrame = toolPathFrameInCurrentUserFrame.GetInverse();
                position = toolPathFrameInCurrentUserFrame.Position;
            }

            CachedPreviousPointPositionInUserFrame = position;

            return FormattableString.Invariant($@"X{position.X:0.0000} Y{position.Y:0.0000} Z{position.Z:0.0000}");
        }

        /// <summary>
        /// Each axis is written only if it differs from the cached position by at least 0.0001. For
        /// example, a cached X of 10.0000 and a new X of 10.00005 differ by 0.00005, so X is left
        /// out. The cache is updated even when nothing is written, and an empty string means no
        /// axis changed.
        /// </summary>
        internal virtual string FormatModalPosition(PathNode point, CbtNode operationNode)
        {
            var toolPathFrameInCurrentUserFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);

            var position = toolPathFrameInCurrentUserFrame.Position;
            if (IsRtcp && IsInversePointCoordinates)
            {
                toolPathFrameInCurrentUserFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);
                if (EnableToolFrameExtraRotation)
                {
                    toolPathFrameInCurrentUserFrame.Orientation *= ToolFrameExtraRotation;
                }
                toolPathFrameInCurrentUserFrame = toolPathFrameInCurrentUserFrame.GetInverse();
                position = toolPathFrameInCurrentUserFrame.Position;
            }

            var data = new[]
            {
                System.Math.Abs(CachedPreviousPointPositionInUserFrame.X - position.X) >= 0.0001 ? FormattableString.Invariant($@"X{position.X:0.0000}") : string.Empty,
                System.Math.Abs(CachedPreviousPointPositionInUserFrame.Y - position.Y) >= 0.0001 ? FormattableString.Invariant($@"Y{position.Y:0.0000}") : string.Empty,
                System.Math.Abs(CachedPreviousPointPositionInUserFrame.Z - position.Z) >= 0.0001 ? FormattableString.Invariant($@"Z{position.Z:0.0000}") : string.Empty
            };

            CachedPreviousPointPositionInUserFrame = position;

            return string.Join(@" ", data.Where(x => x != string.Empty));
        }

        /// <summary>
        /// Unlike FormatPosition, the extra tool rotation is applied whenever it is enabled, not
        /// only in the RTCP inverse case. The angles are written as A, B and C from Euler indices
        /// 0, 1 and 2.
        /// </summary>
        internal virtual string FormatOrientation(PathNode point, CbtNode operationNode)
        {
            var toolPathFrameInCurrentUserFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);

            if (EnableToolFrameExtraRotation)
            {
                toolPathFrameInCurrentUserFrame.Orientation *= ToolFrameExtraRotation;
            }

            if (IsRtcp && IsInversePointCoordinates)
            {
                toolPathFrameInCurrentUserFrame = toolPathFrameInCurrentUserFrame.GetInverse();
            }

            var a = RobotFormatter.MatrixToEuler(toolPathFrameInCurrentUserFrame);

            CachedPreviousPointOrientationInUserFrame = a;

            return FormattableString.Invariant($@"A={a[0]:0.0000} B={a[1]:0.0000} C={a[2]:0.0000}");
        }

        /// <summary>
        /// Uses the same 0.0001 threshold as FormatModalPosition. Each entry already carries a
        /// leading space before A=, B= or C=, and the cache is updated whether or not anything is
        /// written.
        /// </summary>
        internal virtual string FormatModalOrientation(PathNode point, CbtNode operationNode)
        {
            var toolPathFrameInCurrentUserFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);

            if (EnableToolFrameExtraRotation)
            {
                toolPathFrameInCurrentUserFrame.Orientation *= ToolFrameExtraRotation;
            }

            if (IsRtcp && IsInversePointCoordinates)
            {
                toolPathFrameInCurrentUserFrame = toolPathFrameInCurrentUserFrame.GetInverse();
            }

            var a = RobotFormatter.MatrixToEuler(toolPathFrameInCurrentUserFrame);
            
            var data = new[]
            {
                System.Math.Abs(CachedPreviousPointOrientationInUserFrame[0] - a[0]) >= 0.0001 ? FormattableString.Invariant($@" A={a[0]:0.0000}") : string.Empty,
                System.Math.Abs(CachedPreviousPointOrientationInUserFrame[1] - a[1]) >= 0.0001 ? FormattableString.Invariant($@" B={a[1]:0.0000}") : string.Empty,
                System.Math.Abs(CachedPreviousPointOrientationInUserFrame[2] - a[2]) >= 0.0001 ? FormattableString.Invariant($@" C={a[2]:0.0000}") : string.Empty
            };

            CachedPreviousPointOrientationInUserFrame = a;

            return string.Join(@" ", data.Where(x => x != string.Empty));
        }

        /// <summary>
        /// Writes "Name=value " for each external axis, with a trailing space. Returns an empty
        /// string when there are none.
        /// </summary>
        internal virtual string FormatExternalAxesValues(PathNode point)
        {
            if ( ExternalAxesJoints.Any() ) return string.Concat(ExternalAxesJoints.Select(j => FormattableString.Invariant($@"{j.Name}={PointManager.JointValue(point, JointFormat[j.Name]):0.0000} ")));


            return string.Empty;
        }

        /// <summary>
        /// Writes every external axis on each call, exactly as FormatExternalAxesValues does. Modal
        /// output does not filter the axes.
        /// </summary>
        internal virtual string FormatModalExternalAxesValues(PathNode point)
        {
            if ( ExternalAxesJoints.Any() ) return string.Concat(ExternalAxesJoints.Select(j => FormattableString.Invariant($@"{j.Name}={PointManager.JointValue(point, JointFormat[j.Name]):0.0000} ")));

            return string.Empty;
        }

        /// <summary>
        /// The end point's absolute position comes from FormatPosition, which also updates the
        /// position cache to the arc's end. The middle point is given as offsets from the start
        /// point, the previous point. For example, a start of (0,0,0) and a middle of (5,5,0) give
        /// I1=IC(5.0000) J1=IC(5.0000) K1=IC(0.0000).
        /// </summary>
        internal virtual string FormatCircularInterpolationThroughIntermediatePoint(PathNode point, CbtNode operationNode)
        {
            var point1InCurrentUserFrame= PointManager.PathPointFrameInUserFrame(PointManager.PreviousPoint(point, operationNode, -1),operationNode,SceneCbtRoot);

            var point2InCurrentUserFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);

            return @"CIP " + FormatPosition(PointManager.NextPoint(point, operationNode, 1),operationNode) + @" " + FormattableString.Invariant($@"I1=IC({point2InCurrentUserFrame.Position.X - point1InCurrentUserFrame.Position.X:0.0000}) J1=IC({point2InCurrentUserFrame.Position.Y - point1InCurrentUserFrame.Position.Y:0.0000}) K1=IC({point2InCurrentUserFrame.Position.Z - point1InCurrentUserFrame.Position.Z:0.0000})");
        }

        /// <summary>
        /// Writes, for example, "G17 G03 X.. Y.. Z.. CR=12.5000". An Undefined plane or direction
        /// contributes an empty string.
        /// </summary>
        internal virtual string FormatCircularInterpolationUsingCircleRadius(PathNode point, CbtNode operationNode)
        {
            ProcessCircularInterpolationUsingCircleRadius(point, operationNode, out var workingPlane, out var circularInterpolationDirection, out var circleRadius);

            return FormatWorkingPlane(workingPlane) + @" " + 
                   FormatCircularInterpolationDirection(circularInterpolationDirection) + @" " + 
                   FormatPosition(PointManager.NextPoint(point, operationNode, 1),operationNode) + @" " + 
                   FormattableString.Invariant($@"CR={circleRadius:0.0000}");
        }

        internal virtual void ProcessCircularInterpolationUsingCircleRadius(PathNode point, CbtNode operationNode,
            out WorkingPlane workingPlane,
            out CircularInterpolationDirection circularInterpolationDirection,
            out double circleRadius)
        {
            // Fits a circle through the previous, middle and next points in user-frame
            // coordinates. Only the radius and the plane normal are used.
            MatrixInterpolator.ArcThroughThreePointsInfo(PointManager.PathPointFrameInUserFrame(PointManager.PreviousPoint(point, operationNode, -1),operationNode, SceneCbtRoot).Position, 
                PointManager.PathPointFrameInUserFrame(point,operationNode,SceneCbtRoot).Position, 
                PointManager.PathPointFrameInUserFrame(PointManager.NextPoint(point, operationNode, 1),operationNode,SceneCbtRoot).Position, out var arcOrigin, out var radius, out var planeNormalVector, out _, out _, out _);

            circleRadius = radius;

            // The tests run in order X, Y, Z and the first match wins. A normal within 0.01 of an
            // axis means counterclockwise, and one within 0.01 of 180 degrees from it means
            // clockwise. For example, a normal of (0,0,1) gives XY and Ccw, written as G17 G03.
            if (System.Math.Abs(GroupTheory.AngleBetween(planeNormalVector, new Vector3(1, 0, 0))) < 0.01) // Angle = 0
            {
                workingPlane = WorkingPlane.YzPlane;
                circularInterpolationDirection = CircularInterpolationDirection.Ccw;
            }
            else if (System.Math.Abs(GroupTheory.AngleBetween(planeNormalVector, new Vector3(1, 0, 0)) - 180) < 0.01) // Angle = +/-180 degrees
            {
                workingPlane = WorkingPlane.YzPlane;
                circularInterpolationDirection = CircularInterpolationDirection.Cw;
            }
            else if (System.Math.Abs(GroupTheory.AngleBetween(planeNormalVector, new Vector3(0, 1, 0))) < 0.01) // Angle = 0
            {
                workingPlane = WorkingPlane.XzPlane;
                circularInterpolationDirection = CircularInterpolationDirection.Ccw;
            }
            else if (System.Math.Abs(GroupTheory.AngleBetween(planeNormalVector, new Vector3(0, 1, 0)) - 180) < 0.01) // Angle = +/-180 degrees
            {
                workingPlane = WorkingPlane.XzPlane;
                circularInterpolationDirection = CircularInterpolationDirection.Cw;
            }
            else if (System.Math.Abs(GroupTheory.AngleBetween(planeNormalVector, new Vector3(0, 0, 1))) < 0.01) // Angle = 0
            {
                workingPlane = WorkingPlane.XyPlane;
                circularInterpolationDirection = CircularInterpolationDirection.Ccw;
            }
            else if (System.Math.Abs(GroupTheory.AngleBetween(planeNormalVector, new Vector3(0, 0, 1)) - 180) < 0.01) // Angle = +/-180 degrees
            {
                workingPlane = WorkingPlane.XyPlane;
                circularInterpolationDirection = CircularInterpolationDirection.Cw;
            }
            else
            {
                workingPlane = WorkingPlane.Undefined;
                circularInterpolationDirection = CircularInterpolationDirection.Undefined;
            }
        }

        /// <summary>
        /// Writes four numbered blocks: TRAFOOF, the tool change, TRAORI and the user frame
        /// command. Tool output type 1 selects the tool by quoted name, as T="name"; otherwise it
        /// uses the number, as T5. The caller's WriteLine ends the last block.
        /// </summary>
        internal virtual string FormatToolFrame(CbtNode operationNode)
        {
            var toolNumberAddress = SiemensSinumerikProcessorSwitches.GetToolOutputType(CellSettingsNode, true) == 1 ? @"T=""" + OperationManager.GetTool(operationNode).Name + @"""" : $@"T{OperationManager.GetTool(operationNode).Number}";
            return FormatBlockNumberAddress() + @" TRAFOOF ; Deactivate all active transformations and frames to program in machine axis coordinate system" + "\r\n" +
                   FormatBlockNumberAddress() + @" " + toolNumberAddress + @" M6 ; Load tool (machine dependent)" + "\r\n" +
                   FormatBlockNumberAddress() +  @" TRAORI ; Activates the first configured orientation transformation" + "\r\n" +
                   FormatBlockNumberAddress() +  @" " +
                   FormatUserFrameCommand(operationNode);
        }

        internal virtual string FormatUserFrame(CbtNode operationNode)
        {
            var cachedOffset = UserFrameManager.GetInitialValuesInReferenceFrame(OperationManager.GetUserFrame(operationNode), SceneCbtRoot, OperationCbtRoot, null);

            var angle = RobotFormatter.MatrixToEuler(cachedOffset);

            // With output type 0 the frame command block is left out and its block number is not
            // consumed. Only the ORIMKS or ORIWKS block is written.
            return (SiemensSinumerikProcessorSwitches.GetWorkpieceCoordinateSystemOutputType(CellSettingsNode, true) != 0 
                ? FormatBlockNumberAddress() + @" " + FormatUserFrameCommand(operationNode) + "\r\n" 
                : string.Empty)
                +
                   FormatBlockNumberAddress() + @" " +
                   FormatToolOrientationReferenceToTheCoordinateSystem(operationNode);
        }

        /// <summary>
        /// Frame 0 maps to G500. Frames 1 to 4 map to G54 to G57, since 1 + 53 = 54. Frames 5 to 99
        /// map to G505 to G599. Any other number still gets a G code, for example 100 gives G600 or
        /// -1 gives G499, followed by an error comment.
        /// </summary>
        internal string FormatUserFrameCommand(CbtNode operationNode)
        {
            switch (OperationManager.GetUserFrame(operationNode).Number)
            {
                case 0:
                    return @"G500 ; Deactivates the current settable frame and activates frame $P_UIFR[0] if value exists, otherwise, activates base coordinate system (default settings)";
				case int n when (n >=1 && n<=4):
                    return $"G{OperationManager.GetUserFrame(operationNode).Number + 53} ; Activate work offset (workpiece coordinate system)";
                case int n when (n >=5 && n<=99):
                    return $"G{OperationManager.GetUserFrame(operationNode).Number + 500} ; Activate work offset (workpiece coordinate system)";
                default:
                    return $"G{OperationManager.GetUserFrame(operationNode).Number + 500} ; Error: User frame number must be between 0 and 99.";
            }
        }

        internal virtual string FormatFeedrateOutput(PathNode point)
        {
            // Output type 0 keeps the linear feed as it is, and any other type multiplies it by
            // 60. For example, a linear feed of 25 becomes 1500.
            var feedRate = PointManager.Feedrate(point).LinearFeedrate * (SiemensSinumerikProcessorSwitches.GetFeedrateOutputType(CellSettingsNode, true) == 0 ? 1 : 60);

            // Type 0 writes a floored whole number and, in modal mode, suppresses changes under 1.
            // For example, 12.7 is written as F12, and a later 12.9 is suppressed because it
            // differs from the cached 12 by 0.9. Without modal mode the feed is written every
            // time.
            if (SiemensSinumerikProcessorSwitches.GetFeedrateOutputType(CellSettingsNode, true) == 0)
            {
                if (SiemensSinumerikProcessorSwitches.GetIsModalOutput(CellSettingsNode, true))
                {
                    if (System.Math.Abs(CachedFeedRate - feedRate) < 1)
                    {
                        return string.Empty;
                    }
                }

                CachedFeedRate = System.Math.Floor(feedRate);

                return FormattableString.Invariant($@"F{CachedFeedRate}");
            }
            else
            {
                // Other types keep the full value with one or two decimals, so 1500 is written as
                // F1500.0. In modal mode they suppress changes of 0.01 or less.
                if (SiemensSinumerikProcessorSwitches.GetIsModalOutput(CellSettingsNode, true))
                {
                    if (System.Math.Abs(CachedFeedRate - feedRate) <= 0.01)
                    {
                        return string.Empty;
                    }
                }

                CachedFeedRate = feedRate;

                return FormattableString.Invariant($@"F{CachedFeedRate:0.0#}");
            }
        }

        /// <summary>
        /// Checks arcs only when radius-based circles are selected, since CIP output needs no
        /// plane. It walks each operation's points and computes the plane for every arc middle
        /// point that has both neighbours. The first Undefined plane notifies the user and returns
        /// false, and all other cases return true.
        /// </summary>
        internal override bool IsProgramInputValid()
        {
            if (SiemensSinumerikProcessorSwitches.GetCircularInterpolationTechnology(CellSettingsNode, true) == 1)
            {
                foreach (var operationNode in ProgramManager.GetOperationNodes(ProgramNode))
                {
                    var point = OperationManager.GetFirstPoint(operationNode);
                    while (point != null)
                    {
                        if (PointManager.MoveType(point) == MoveType.Arc && PointManager.IsArcMiddlePoint(point))
                        {
                            var previousPoint = PointManager.PreviousPoint(point, operationNode, -1);
                            var nextPoint = PointManager.NextPoint(point, operationNode, 1);

                            if (previousPoint != null && nextPoint != null)
                            {
                                ProcessCircularInterpolationUsingCircleRadius(point, operationNode, out var workingPlane, out var circularInterpolationDirection, out var circleRadius);

                                if (workingPlane == WorkingPlane.Undefined)
                                {
                                    NotifyUser($@"ERROR: Circular arcs are only supported on the XY-, XZ- and YZ- 2D planes. Posting will be aborted.", true, false);
                                    return false;
                                }
                            }
                        }

                        point = PointManager.NextPoint(point, operationNode, 1);
                    }
                }
            }

            return true;
        }

        #endregion Public methods
    }
}
