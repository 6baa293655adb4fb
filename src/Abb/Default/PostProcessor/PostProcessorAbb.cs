/*
 * Turns a program's operations and points into ABB RAPID text and spreads it over one module or a
 * main module with sub-modules. RunBeforeProgramOutput opens the file or files and writes the
 * program-level motion settings. The operation hook writes a comment line and settings, and
 * gathers tooldata and wobjdata declarations. The point hook may start a new sub-module, and the
 * move methods append lines to Moves of CurrentPostFile. RunAfterProgramOutput flushes the
 * gathered declarations into a declaration section and closes every open file. The initializer
 * lists and the cached AccSet are shared across all files, and StartPostFile must run on a file
 * before Moves is used for it.
 */
namespace Raltevio.Processor.Abb.Default.PostProcessor
{
    #region Imports

    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Common.Default.PostProcessor;
    using ComponentBasedTree;
    using DeviceMenus.MotionSettings;
    using DeviceMenus.ProcessorSwitches;
    using Device.Path.Types;
    using Math.Algebra;
    using PathEngine;
    using Rise.ApplicationLayer.Managers;
    using Rise.Event;

    #endregion

    /// <summary>
    /// Writes a program as a RAPID module: the module header holds the gathered declarations
    /// (tooldata, wobjdata, custom zonedata) and the PROC holds the moves and events. With a
    /// maximum number of points per file, the moves go into sub-modules that the main module's
    /// PROC calls in turn.
    /// </summary>
    internal class PostProcessorAbb : Common.Default.PostProcessor.PostProcessor
    {
        #region Properties

        /// <summary>
        /// The PROC body of the current file. Index 0 of the sections holds the declarations and
        /// index 1 the PROC, whose header opens it.
        /// </summary>
        internal virtual StreamWriter Moves => CurrentPostFile.FileSection.SubFileSections[1].StreamWriter;

        /// <summary>
        /// Custom zonedata declarations, already indented, added by FormatZoneData only when the
        /// exact text is new; FlushInitializerList moves them into a declaration section and
        /// empties the list.
        /// </summary>
        internal virtual List<string> CustomZoneInitializerList { get; set; } = new List<string>();

        /// <summary>
        /// Indented wobjdata lines, or "! " comment lines, built by AddDeclaration and kept free of
        /// exact duplicates.
        /// </summary>
        internal virtual List<string> WorkObjectInitializerList { get; set; } = new List<string>();

        /// <summary>
        /// Indented tooldata lines, or "! " comment lines, built the same way as the work object
        /// list.
        /// </summary>
        internal virtual List<string> ToolFrameInitializerList { get; set; } = new List<string>();

        /// <summary>
        /// The last AccSet written, so that it is only written again when it changes.
        /// </summary>
        internal virtual string CachedAccelerationAndDeceleration { get; set; } = string.Empty;

        #endregion

        #region Files

        /// <summary>
        /// The two sections are appended with Add, so indexes 0 and 1 mean declarations and PROC
        /// only when the file starts with no sub-sections.
        /// </summary>
        internal virtual void StartPostFile(PostFile postFile, CbtNode operation, PathNode point)
        {
            // The module takes the file name, so the name must already be final when this runs;
            // StartSubPostFile sets it first.
            postFile.FileSection.Header = $"MODULE {postFile.FileName}\r\n";

            // Declarations
            postFile.FileSection.SubFileSections.Add(new FileSection());

            // PROC
            postFile.FileSection.SubFileSections.Add(new FileSection());
            // The PROC has the file's name, and CallPostFileIntoParent writes that same name as
            // the call in the parent's PROC.
            postFile.FileSection.SubFileSections[1].Header = $"\r\n  PROC {postFile.FileName}()\r\n";
            // WriteLine on Moves then ends lines with "\r\n", matching the headers and footers
            // built here.
            postFile.FileSection.SubFileSections[1].StreamWriter.NewLine = "\r\n";
        }

        /// <summary>
        /// Closes the PROC and the module. The footers are assigned, so a file ended twice is
        /// ended once.
        /// </summary>
        internal virtual void EndPostFile(PostFile postFile, CbtNode operation, PathNode currentPoint)
        {
            postFile.FileSection.SubFileSections[1].Footer = "  ENDPROC\r\n";
            postFile.FileSection.Footer = "ENDMODULE\r\n";
        }

        /// <summary>
        /// The main (or a parent) module gets the declarations gathered for all its sub-modules.
        /// </summary>
        internal virtual void EndMainPostFile(PostFile postFile, CbtNode operation, PathNode currentPoint)
        {
            // Header text is appended with +=, so the declaration section lists zonedata first,
            // then wobjdata, then tooldata.
            FormatCustomZoneInitializerList(postFile);
            FormatWorkObjectInitializerList(postFile);
            FormatToolFrameInitializerList(postFile);
            EndPostFile(postFile, operation, currentPoint);
        }

        internal virtual void CallPostFileIntoParent(PostFile postFile)
        {
            // Writes into the parent's PROC section, so the parent must have been started with
            // StartPostFile before this call.
            postFile.Parent.FileSection.SubFileSections[1].StreamWriter.WriteLine($"    {postFile.FileName};");
        }

        /// <summary>
        /// The parent's name, the subprogram suffix and the lowest free index, e.g. PROG_1.
        /// </summary>
        internal virtual string FindNextAvailableName(PostFile postFile)
        {
            // For example, with parent "PROG" and suffix "_", the candidates are PROG_1, PROG_2
            // and so on.
            var pattern = postFile.Parent.FileName + AbbProcessorSwitches.GetSubprogramSuffix(CellSettingsNode);
            var index = 1;
            // Tries indexes from 1 upward and stops at the first unused name, so gaps are reused:
            // with children PROG_1 and PROG_3, the result is PROG_2.
            while (postFile.Parent.Children.Any(pf => pf.FileName == pattern + index))
            {
                index++;
            }

            return pattern + index;
        }

        internal virtual void StartSubPostFile(PostFile postFile, CbtNode operation, PathNode point)
        {
            // The name is set before StartPostFile because the MODULE and PROC headers are built
            // from it.
            postFile.FileName = FindNextAvailableName(postFile);
            postFile.FileExtension = FormatManagerAbb.MainProgramExtension;
            // When the switch gives null, the file stays in the output root.
            postFile.RelativePath = AbbProcessorSwitches.GetMultiFileDirectory(CellSettingsNode) ?? string.Empty;
            StartPostFile(postFile, operation, point);
            // Runs last, so the parent's PROC gets the call only once the sub-module has its final
            // name.
            CallPostFileIntoParent(postFile);
        }

        internal virtual void FormatCustomZoneInitializerList(PostFile postFile)
        {
            FlushInitializerList(CustomZoneInitializerList, postFile);
        }

        internal virtual void FormatWorkObjectInitializerList(PostFile postFile)
        {
            FlushInitializerList(WorkObjectInitializerList, postFile);
        }

        internal virtual void FormatToolFrameInitializerList(PostFile postFile)
        {
            FlushInitializerList(ToolFrameInitializerList, postFile);
        }

        /// <summary>
        /// Writes the declarations into the file's declaration section and clears the list, so a
        /// file closed again gets nothing twice.
        /// </summary>
        private static void FlushInitializerList(List<string> initializerList, PostFile postFile)
        {
            // An empty list leaves the header untouched.
            if (initializerList.Any())
            {
                // Lines are joined with "\r\n" and one more is appended, so the next flush starts
                // on a new line.
                postFile.FileSection.SubFileSections[0].Header += string.Join("\r\n", initializerList) + "\r\n";
                initializerList.Clear();
            }
        }

        #endregion

        #region Program, operation and point hooks

        internal override void RunBeforeProgramOutput()
        {
            base.RunBeforeProgramOutput();

            // Expects at least one operation; First throws on an empty sequence.
            var firstOperation = ProgramManager.GetOperationNodes(ProgramNode).First();
            var firstPoint = OperationManager.GetFirstPoint(firstOperation);
            // The same space-to-underscore replacement is used for the tool and work object name
            // suffixes.
            var programFileName = ProgramName.Replace(" ", "_");

            // Zero or a negative maximum turns file splitting off.
            if (CellSettingsNode.GetMaximumNumberOfPointsPerFile() <= 0)
            {
                CurrentPostFile.FileName = programFileName;
                CurrentPostFile.FileExtension = FormatManagerAbb.MainProgramExtension;
                StartPostFile(CurrentPostFile, firstOperation, firstPoint);
            }
            else
            {
                // The main module is inserted above the first sub-module and calls each one.
                CurrentPostFile.InsertIntermediateParent();
                // The program name goes to the inserted main module; the current file becomes its
                // first sub-module.
                CurrentPostFile.Parent.FileName = programFileName;
                CurrentPostFile.Parent.FileExtension = FormatManagerAbb.MainProgramExtension;
                // The parent is started before the sub-module, because StartSubPostFile writes the
                // call into the parent's PROC section.
                StartPostFile(CurrentPostFile.Parent, firstOperation, firstPoint);
                StartSubPostFile(CurrentPostFile, firstOperation, firstPoint);
            }

            // Moves follows CurrentPostFile, so when splitting, the program-start settings land in
            // the first sub-module's PROC, not in the main module.
            OutputMotionSettings(firstOperation, 0);
        }

        /// <summary>
        /// Without splitting, the declarations go into the one file before it is closed; with it,
        /// the current sub-module is closed, then each parent up to the main module.
        /// </summary>
        internal override void RunAfterProgramOutput()
        {
            base.RunAfterProgramOutput();

            // Last throws on an empty operation list, like First at program start.
            var lastOperation = ProgramManager.GetOperationNodes(ProgramNode).Last();
            var lastPoint = OperationManager.GetLastPoint(lastOperation);

            if (CellSettingsNode.GetMaximumNumberOfPointsPerFile() <= 0)
            {
                // Without splitting, the one file receives every gathered declaration.
                FormatCustomZoneInitializerList(CurrentPostFile);
                FormatWorkObjectInitializerList(CurrentPostFile);
                FormatToolFrameInitializerList(CurrentPostFile);
                EndPostFile(CurrentPostFile, lastOperation, lastPoint);
            }
            else
            {
                // The current sub-module gets no declarations of its own, only its ENDPROC and
                // ENDMODULE.
                EndPostFile(CurrentPostFile, lastOperation, lastPoint);
                // Walks up from the sub-module's parent and stops at MainPostFile.Parent, so
                // MainPostFile is the last file closed. The first parent closed flushes and clears
                // the lists, so any higher parent receives no declarations.
                for (var postFile = CurrentPostFile.Parent; postFile != MainPostFile.Parent; postFile = postFile.Parent)
                {
                    EndMainPostFile(postFile, lastOperation, lastPoint);
                }
            }
        }

        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            base.RunBeforeOperationOutput(operation);

            // The operation name becomes a RAPID comment line in the current PROC.
            Moves.WriteLine($"    ! {OperationManager.GetOperationName(operation)}");
            // Location 1 writes the ConfJ and ConfL settings chosen for the start of each
            // operation.
            OutputMotionSettings(operation, 1);
            // Declarations are gathered for every operation; repeats are dropped by exact text in
            // AddDeclaration.
            AddToolFrameToInitializerList(operation);
            AddWorkObjectToInitializerList(operation);
        }

        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            base.RunBeforePointOutput(point, operation);

            // The count includes this point. The end point of an arc stays in the file of its
            // middle point, because the two share one MoveC line.
            var maximumNumberOfPointsPerFile = CellSettingsNode.GetMaximumNumberOfPointsPerFile();
            // Example with a maximum of 2: points 1 and 2 stay in the file, and point 3 opens a
            // new sub-module with the counter at 1. An arc end point that comes over the limit is
            // kept, and the next point that is not an arc end triggers the split.
            if (maximumNumberOfPointsPerFile > 0
                && PointNumberInPostFile > maximumNumberOfPointsPerFile
                && (PointManager.PathSetting(point).MotionType != DeviceMotionType.CIRCULAR || PointManager.IsArcMiddlePoint(point)))
            {
                // The full file is closed first so its PROC and module footers are set before the
                // next one starts.
                EndPostFile(CurrentPostFile, operation, point);
                var newPostFile = new PostFile();
                // The new file becomes a sibling under the same parent, because StartSubPostFile
                // reads postFile.Parent for naming and for the call line.
                CurrentPostFile.Parent.AddChild(newPostFile);
                CurrentPostFile = newPostFile;
                StartSubPostFile(CurrentPostFile, operation, point);
                // Set to 1 because this point is the first one in the new file.
                PointNumberInPostFile = 1;
            }

            // Runs after a possible split, so the point's before-events go into the same file as
            // the point.
            OutputAllSelectedEvents(point, operation, EventIndex.BEFORE_POINT);
        }

        internal override void RunAfterPointOutput(PathNode point, CbtNode operation)
        {
            base.RunAfterPointOutput(point, operation);
            OutputAllSelectedEvents(point, operation, EventIndex.AFTER_POINT);
        }

        /// <summary>
        /// Events are written on their own line as their text says (a command verbatim, a comment
        /// with its "!"). Inline events are the ones the moves themselves format.
        /// </summary>
        internal override void OutputBeforePointEvent(Rise.Event.Event beforePointEvent, PathNode point, CbtNode operation)
        {
            // Writes the event's string form indented to match the moves.
            Moves.WriteLine("    " + beforePointEvent);
        }

        internal override void OutputAfterPointEvent(Rise.Event.Event afterPointEvent, PathNode point, CbtNode operation)
        {
            Moves.WriteLine("    " + afterPointEvent);
        }

        /// <summary>
        /// SingArea at the start of the program; ConfJ and ConfL where their location says
        /// (0: start of the program, 1: start of each operation).
        /// </summary>
        internal virtual void OutputMotionSettings(CbtNode operation, int location)
        {
            // SingArea is only written at location 0, the program start.
            if (location == 0 && AbbMotionSettings.GetIsSingularityAvoidanceControlEnabled(operation))
            {
                // The type indexes this array, so it must be 0, 1 or 2: 0 gives \Wrist, 1 gives
                // \LockAxis4 and 2 gives \Off.
                var singArea = new[] { "\\Wrist", "\\LockAxis4", "\\Off" };
                Moves.WriteLine($"    SingArea {singArea[AbbMotionSettings.GetSingularityAvoidanceControlType(operation)]};");
            }

            // ConfJ is written only at the location the setting names, so each call writes it at
            // most once.
            if (AbbMotionSettings.GetIsJointConfigurationMonitoringEnabled(operation)
                && AbbMotionSettings.GetJointConfigurationMonitoringLocation(operation) == location)
            {
                Moves.WriteLine($"    ConfJ {FormatConfigurationMonitoringStatus(AbbMotionSettings.GetJointConfigurationMonitoringStatus(operation))};");
            }

            if (AbbMotionSettings.GetIsLinearConfigurationMonitoringEnabled(operation)
                && AbbMotionSettings.GetLinearConfigurationMonitoringLocation(operation) == location)
            {
                Moves.WriteLine($"    ConfL {FormatConfigurationMonitoringStatus(AbbMotionSettings.GetLinearConfigurationMonitoringStatus(operation))};");
            }
        }

        /// <summary>
        /// Status 0 maps to \On; every other value maps to \Off.
        /// </summary>
        private static string FormatConfigurationMonitoringStatus(int status) => status == 0 ? "\\On" : "\\Off";

        #endregion

        #region Moves

        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            // The instruction name, MoveL or MoveJ, comes from FormatMotionType, so both move
            // kinds share this one formatter.
            OutputRobTargetMove(point, operation);
        }

        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            OutputRobTargetMove(point, operation);
        }

        internal virtual void OutputRobTargetMove(PathNode point, CbtNode operation)
        {
            // Writes either an empty string or a full AccSet line ending in "\r\n", ahead of the
            // move.
            Moves.Write(FormatAccelerationAndDeceleration(point, operation));
            // Example: "    MoveL
            // [[x,y,z],[q1,q2,q3,q4],[cf1,cf4,cf6,cfx],[e1..e6]],[v..],fine,tool1\Wobj:=wobj1;".
            Moves.WriteLine(FormatMotionType(point) + FormatRobTarget(point, operation) + "," + FormatSpeedData(point, operation) + "," +
                FormatZoneData(point, operation) + "," + FormatToolFrameName(operation) + "\\Wobj:=" + FormatWorkObjectName(operation) + ";");
        }

        /// <summary>
        /// The middle point writes the instruction and its target without a line break; the end
        /// point completes the line.
        /// </summary>
        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            // Both arc points are circular moves in one operation, so they build the same AccSet
            // text; the cache makes the end point's call return empty and the MoveC line stays
            // whole.
            Moves.Write(FormatAccelerationAndDeceleration(point, operation));
            if (PointManager.IsArcMiddlePoint(point))
            {
                // Ends with a comma and no line break; the end point's text continues this line.
                Moves.Write(FormatMotionType(point) + FormatRobTarget(point, operation) + ",");
            }
            else
            {
                // No instruction prefix here, because the middle point already wrote "MoveC".
                Moves.WriteLine(FormatRobTarget(point, operation) + "," + FormatSpeedData(point, operation) + "," +
                    FormatZoneData(point, operation) + "," + FormatToolFrameName(operation) + "\\Wobj:=" + FormatWorkObjectName(operation) + ";");
            }
        }

        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            // Joint values follow RobotJoints order, each converted through JointFormat.
            var jointValues = RobotJoints.Select(joint => PointManager.JointValue(point, JointFormat[joint.Name]).Formatted());
            Moves.Write(FormatAccelerationAndDeceleration(point, operation));
            // Builds a jointtarget [[j1,...],[e1,...,e6]] instead of a robtarget.
            Moves.WriteLine(FormatMotionType(point) + "[[" + string.Join(",", jointValues) + "]," + FormatExternalAxesValues(point) + "]," +
                FormatSpeedData(point, operation) + "," + FormatZoneData(point, operation) + "," + FormatToolFrameName(operation) +
                "\\Wobj:=" + FormatWorkObjectName(operation) + ";");
        }

        internal virtual string FormatMotionType(PathNode point)
        {
            // The path setting's motion type picks the instruction first; other types fall through
            // to the point's move type.
            switch (PointManager.PathSetting(point).MotionType)
            {
                case DeviceMotionType.JOINT_SPACE:
                    return "    MoveAbsJ ";
                case DeviceMotionType.JOINT:
                    return "    MoveJ ";
                case DeviceMotionType.CIRCULAR:
                    return "    MoveC ";
                default:
                    // A joint move type gives MoveJ; anything else gives MoveL.
                    return PointManager.MoveType(point) == MoveType.Joint ? "    MoveJ " : "    MoveL ";
            }
        }

        internal virtual string FormatRobTarget(PathNode point, CbtNode operation)
        {
            // The robtarget is built as [position, quaternion, configuration, external axes].
            return "[" + FormatPosition(point, operation) + "," + FormatOrientation(point, operation) + "," + TurnsAndConfig(point) + "," +
                FormatExternalAxesValues(point) + "]";
        }

        internal virtual Matrix4X4 PointFrame(PathNode point, CbtNode operation)
        {
            // The frame is expressed in the operation's user frame.
            var frame = PointManager.PathPointFrameInUserFrame(point, operation, SceneCbtRoot);
            if (EnableToolFrameExtraRotation)
            {
                // The extra rotation is multiplied on the right of the point's orientation.
                frame.Orientation *= ToolFrameExtraRotation;
            }

            // The inverse is only used when both RTCP and inverse point coordinates are on.
            return IsRtcp && IsInversePointCoordinates ? frame.GetInverse() : frame;
        }

        internal virtual string FormatPosition(PathNode point, CbtNode operation)
        {
            // Position and orientation each call PointFrame, so the frame is computed twice per
            // robtarget.
            return FormatVector(PointFrame(point, operation).Position);
        }

        internal virtual string FormatOrientation(PathNode point, CbtNode operation)
        {
            return FormatQuaternion(PointFrame(point, operation).Orientation);
        }

        internal static string FormatVector(Vector3 v) => $"[{v.X.Formatted()},{v.Y.Formatted()},{v.Z.Formatted()}]";

        /// <summary>
        /// The rotation as the quaternion [q1,q2,q3,q4], q1 the scalar part, q1 kept positive.
        /// </summary>
        internal static string FormatQuaternion(Matrix3X3 m)
        {
            // Picks the branch whose square root is largest (trace, or the largest diagonal
            // element), so s is not small when it is divided by.
            double w, x, y, z;
            var trace = m.E11 + m.E22 + m.E33;
            if (trace > 0)
            {
                // Here s equals 4w. Example: for the identity matrix, trace is 3 and s is 4,
                // giving [1,0,0,0].
                var s = System.Math.Sqrt(trace + 1) * 2;
                w = s / 4; x = (m.E32 - m.E23) / s; y = (m.E13 - m.E31) / s; z = (m.E21 - m.E12) / s;
            }
            else if (m.E11 > m.E22 && m.E11 > m.E33)
            {
                // Here s equals 4x, and w, y and z follow from the off-diagonal sums and
                // differences.
                var s = System.Math.Sqrt(1 + m.E11 - m.E22 - m.E33) * 2;
                w = (m.E32 - m.E23) / s; x = s / 4; y = (m.E12 + m.E21) / s; z = (m.E13 + m.E31) / s;
            }
            else if (m.E22 > m.E33)
            {
                var s = System.Math.Sqrt(1 + m.E22 - m.E11 - m.E33) * 2;
                w = (m.E13 - m.E31) / s; x = (m.E12 + m.E21) / s; y = s / 4; z = (m.E23 + m.E32) / s;
            }
            else
            {
                var s = System.Math.Sqrt(1 + m.E33 - m.E11 - m.E22) * 2;
                w = (m.E21 - m.E12) / s; x = (m.E13 + m.E31) / s; y = (m.E23 + m.E32) / s; z = s / 4;
            }

            // q and -q are the same rotation, so all four parts are negated when w is negative; w
            // equal to 0 keeps its sign.
            var sign = w < 0 ? -1 : 1;
            return $"[{(sign * w).QuaternionsFormatted()},{(sign * x).QuaternionsFormatted()},{(sign * y).QuaternionsFormatted()},{(sign * z).QuaternionsFormatted()}]";
        }

        /// <summary>
        /// [cf1,cf4,cf6,cfx]: the quadrants of axes 1, 4 and 6, and the configuration number the
        /// robot configuration gives (0 when it gives none).
        /// </summary>
        internal virtual string TurnsAndConfig(PathNode point)
        {
            // Joint values are read in RobotJoints order, so axis n is jointValues[n - 1].
            var jointValues = RobotJoints.Select(joint => PointManager.JointValue(point, JointFormat[joint.Name])).ToList();
            // Gives floor(value / 90), so 95 gives 1, 45 gives 0 and -10 gives -1; an axis past
            // the joint count gives 0.
            int Quadrant(int axis) => jointValues.Count >= axis ? (int)System.Math.Floor(jointValues[axis - 1] / 90) : 0;
            // When the cached configuration is null or its text is not an integer, TryParse leaves
            // cfx at 0.
            int.TryParse(CachedRobotConfig?.ToString(), out var cfx);
            return $"[{Quadrant(1)},{Quadrant(4)},{Quadrant(6)},{cfx}]";
        }

        /// <summary>
        /// [e1,...,e6]: the external axes in order, 9E9 for each axis not used.
        /// </summary>
        internal virtual string FormatExternalAxesValues(PathNode point)
        {
            // Joints with no JointFormat entry are skipped, and at most six values are kept.
            var values = ExternalAxesJoints
                .Where(joint => JointFormat.ContainsKey(joint.Name))
                .Take(6)
                .Select(joint => PointManager.JointValue(point, JointFormat[joint.Name]).Formatted())
                .ToList();
            // Pads to six fields; with two axes the result is [e1,e2,9E9,9E9,9E9,9E9].
            while (values.Count < 6)
            {
                values.Add("9E9");
            }

            return "[" + string.Join(",", values) + "]";
        }

        #endregion

        #region Motion data

        /// <summary>
        /// The speed type of the motion kind: 0 the point's feed as [v_tcp,v_ori,v_leax,v_reax],
        /// 1 the custom speeddata variable of the motion kind.
        /// </summary>
        internal virtual string FormatSpeedData(PathNode point, CbtNode operation)
        {
            int speedType;
            string customSpeedData;
            // The same motion type mapping as FormatMotionType picks the speed type and custom
            // name, with linear as the fallback.
            switch (PointManager.PathSetting(point).MotionType)
            {
                case DeviceMotionType.JOINT_SPACE:
                    speedType = AbbMotionSettings.GetAbsoluteJointSpeedType(operation);
                    customSpeedData = AbbMotionSettings.GetSpeedDataCustomVariableNameForAbsoluteJointMotion(operation);
                    break;
                case DeviceMotionType.JOINT:
                    speedType = AbbMotionSettings.GetCartesianJointSpeedType(operation);
                    customSpeedData = AbbMotionSettings.GetSpeedDataCustomVariableNameForCartesianJointMotion(operation);
                    break;
                case DeviceMotionType.CIRCULAR:
                    speedType = AbbMotionSettings.GetCircularSpeedType(operation);
                    customSpeedData = AbbMotionSettings.GetSpeedDataCustomVariableNameForCircularMotion(operation);
                    break;
                default:
                    speedType = AbbMotionSettings.GetLinearSpeedType(operation);
                    customSpeedData = AbbMotionSettings.GetSpeedDataCustomVariableNameForLinearMotion(operation);
                    break;
            }

            // Only type 1 uses the custom variable; any other value writes inline speeddata.
            if (speedType == 1)
            {
                return customSpeedData;
            }

            // Only the TCP speed comes from the point; the other three fields come from the
            // operation's settings as they are.
            return "[" + ((double)PointManager.Feedrate(point).LinearFeedrate).FeedFormatted() + "," +
                AbbMotionSettings.GetSpeedDataCustomTcpReorientationVelocity(operation) + "," +
                AbbMotionSettings.GetSpeedDataCustomExternalAxesLinearVelocity(operation) + "," +
                AbbMotionSettings.GetSpeedDataCustomExternalAxesRotationalVelocity(operation) + "]";
        }

        /// <summary>
        /// The zone type of the motion kind: 0 fine, 1 the custom zonedata, whose declaration is
        /// gathered for the module.
        /// </summary>
        internal virtual string FormatZoneData(PathNode point, CbtNode operation)
        {
            int zoneType;
            switch (PointManager.PathSetting(point).MotionType)
            {
                case DeviceMotionType.JOINT_SPACE:
                    zoneType = AbbMotionSettings.GetAbsoluteJointZoneType(operation);
                    break;
                case DeviceMotionType.JOINT:
                    zoneType = AbbMotionSettings.GetCartesianJointZoneType(operation);
                    break;
                case DeviceMotionType.CIRCULAR:
                    zoneType = AbbMotionSettings.GetCircularZoneType(operation);
                    break;
                default:
                    zoneType = AbbMotionSettings.GetLinearZoneType(operation);
                    break;
            }

            // Any zone type other than 1 writes fine.
            if (zoneType != 1)
            {
                return "fine";
            }

            // One custom zonedata name per operation serves all motion kinds.
            var name = AbbMotionSettings.GetZoneDataCustomVariableName(operation);
            // The fields are RAPID zonedata's finep, pzone_tcp, pzone_ori, pzone_eax, zone_ori,
            // zone_leax and zone_reax.
            var declaration = $"  PERS zonedata {name}:=[FALSE," +
                $"{AbbMotionSettings.GetZoneDataCustomTcpPathSize(operation).Formatted()}," +
                $"{AbbMotionSettings.GetZoneDataCustomReorientationPathSize(operation).Formatted()}," +
                $"{AbbMotionSettings.GetZoneDataCustomExternalAxesPathSize(operation).Formatted()}," +
                $"{AbbMotionSettings.GetZoneDataCustomReorientationSize(operation).Formatted()}," +
                $"{AbbMotionSettings.GetZoneDataCustomLinearExternalAxesSize(operation).Formatted()}," +
                $"{AbbMotionSettings.GetZoneDataCustomRotaryExternalAxesSize(operation).Formatted()}];";
            // Duplicates are caught by the whole declaration text, so the same name with other
            // sizes yields a second line.
            if (!CustomZoneInitializerList.Contains(declaration))
            {
                CustomZoneInitializerList.Add(declaration);
            }

            return name;
        }

        /// <summary>
        /// With the override on, "AccSet acc,ramp;" of joint moves or of linear and circular
        /// moves, written only when it differs from the last one written.
        /// </summary>
        internal virtual string FormatAccelerationAndDeceleration(PathNode point, CbtNode operation)
        {
            // With no point or with the override off, nothing is written and the cache stays as it
            // was.
            if (point == null || !AbbMotionSettings.GetIsAccelerationAndDecelerationOverrideEnabled(operation))
            {
                return string.Empty;
            }

            var motionType = PointManager.PathSetting(point).MotionType;
            // Joint-space and joint moves share one acceleration and ramp pair; every other kind
            // uses the linear and circular pair.
            var accSet = motionType == DeviceMotionType.JOINT_SPACE || motionType == DeviceMotionType.JOINT
                ? $"    AccSet {AbbMotionSettings.GetAccelerationAndDecelerationForJointMove(operation)},{AbbMotionSettings.GetAccelerationAndDecelerationRampForJointMove(operation)};\r\n"
                : $"    AccSet {AbbMotionSettings.GetAccelerationAndDecelerationForLinearAndCircularMove(operation)},{AbbMotionSettings.GetAccelerationAndDecelerationRampForLinearAndCircularMove(operation)};\r\n";
            // The full line, including its line break, is compared with the last one written.
            if (accSet == CachedAccelerationAndDeceleration)
            {
                return string.Empty;
            }

            // A later move with the same settings then returns empty until a different AccSet is
            // built.
            CachedAccelerationAndDeceleration = accSet;
            return accSet;
        }

        #endregion

        #region Tool and work object

        /// <summary>
        /// The tooldata name and the TCP number, with "_" and the program name when asked, e.g.
        /// tool1 or tool1_P1.
        /// </summary>
        internal virtual string FormatToolFrameName(CbtNode operation)
        {
            // Example: name "tool", TCP id 1 and program "My Prog" with appending on give
            // tool1_My_Prog.
            return AbbProcessorSwitches.GetToolDataName(operation) + OperationManager.GetTcpId(operation) +
                (AbbProcessorSwitches.GetIsAppendProgramNameToToolDataEnabled(operation) ? "_" + ProgramName.Replace(" ", "_") : string.Empty);
        }

        /// <summary>
        /// The wobjdata name and the user frame number, with "_" and the program name when asked.
        /// </summary>
        internal virtual string FormatWorkObjectName(CbtNode operation)
        {
            // Example: name "wobj", user frame 2 and appending off give wobj2.
            return AbbProcessorSwitches.GetWorkObjectDataName(operation) + OperationManager.GetUserFrame(operation).Number +
                (AbbProcessorSwitches.GetIsAppendProgramNameToWorkObjectEnabled(operation) ? "_" + ProgramName.Replace(" ", "_") : string.Empty);
        }

        /// <summary>
        /// Output type 1 (by value) declares the tooldata; by reference (0) the controller holds
        /// it, and the declaration is only written as a comment when asked.
        /// </summary>
        internal virtual void AddToolFrameToInitializerList(CbtNode operation)
        {
            var tcp = OperationManager.GetTcpFrameValue(operation);
            // Builds tooldata as [robhold TRUE, tframe [trans, rot], tload [mass, cog, aom,
            // inertia]]; the center of gravity, axes and moments strings are inserted as given.
            var declaration = $"PERS tooldata {FormatToolFrameName(operation)}:=[TRUE,[{FormatVector(tcp.Position)},{FormatQuaternion(tcp.Orientation)}]," +
                $"[{AbbProcessorSwitches.GetToolDataLoadWeight(operation).Formatted()},[{AbbProcessorSwitches.GetToolDataCenterOfGravity(operation)}]," +
                $"[{AbbProcessorSwitches.GetToolDataAxesOfMoment(operation)}],{AbbProcessorSwitches.GetToolDataMomentsOfInertia(operation)}]];";
            // The same declaration text is rebuilt for each operation, and AddDeclaration drops
            // exact repeats.
            AddDeclaration(ToolFrameInitializerList, declaration, AbbProcessorSwitches.GetToolDataOutputType(operation),
                AbbProcessorSwitches.GetIsToolDataOutputAsComment(operation));
        }

        internal virtual void AddWorkObjectToInitializerList(CbtNode operation)
        {
            // The user frame's start values are expressed in the configured reference node before
            // being written.
            var userFrame = UserFrameManager.GetInitialValuesInReferenceFrame(OperationManager.GetUserFrame(operation), SceneCbtRoot,
                OperationCbtRoot, SetupManager.GetConfiguration(SetupNode).UserFrameReferenceNode);
            // Builds wobjdata with robhold FALSE, ufprog TRUE, an empty ufmec, the user frame, and
            // an identity object frame.
            var declaration = $"PERS wobjdata {FormatWorkObjectName(operation)}:=[FALSE,TRUE,\"\",[{FormatVector(userFrame.Position)}," +
                $"{FormatQuaternion(userFrame.Orientation)}],[[0,0,0],[1,0,0,0]]];";
            AddDeclaration(WorkObjectInitializerList, declaration, AbbProcessorSwitches.GetWorkObjectDataOutputType(operation),
                AbbProcessorSwitches.GetIsWorkObjectDataOutputAsComment(operation));
        }

        private static void AddDeclaration(List<string> initializerList, string declaration, int outputType, bool isOutputAsComment)
        {
            // Type 1 gives an indented declaration, other types give a "! " comment line when
            // asked, and otherwise nothing is added.
            var line = outputType == 1 ? "  " + declaration : isOutputAsComment ? "  ! " + declaration : null;
            // An exact repeat of a line already in the list is dropped.
            if (line != null && !initializerList.Contains(line))
            {
                initializerList.Add(line);
            }
        }

        #endregion
    }
}
