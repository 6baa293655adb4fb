/*
 * Turns a robot program's operations and path points into controller job text. Pose records go
 * into six position sections: C, BC and EC teaching positions, and P, BP and EX position
 * variables. Move lines such as MOVL or MOVC go into a separate moves section and refer back to
 * those records by number. The hooks run in order: RunBeforeProgramOutput names and opens the
 * first job, RunBeforeOperationOutput writes frame changes, RunBeforePointOutput may start a new
 * called sub-job once a point limit is passed, the Output*Move methods write each point, and
 * RunAfterProgramOutput finalizes. The six-slot NumberOfPositionDataItems array ties them
 * together: each Format*Data call takes a number and increments it, and each Format*Move call
 * reads that number minus one.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Raltevio.Processor.Motoman.Default.DeviceMenus.MotionSettings;
using Raltevio.Processor.Motoman.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;
using Raltevio.Device.Component.Types;
using Raltevio.Device.Path.Types;
using Raltevio.FrameHierarchy;
using Raltevio.Kinematics;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.Event;
using Raltevio.Wpf.Controls;
using System;

namespace Raltevio.Processor.Motoman.Default.PostProcessor
{
    /// <summary>
    /// Specializes the common post processor by overriding its program, operation, point and event
    /// hooks. Nearly every member is internal virtual, so a derived processor can replace one
    /// formatting step without copying the output sequence around it.
    /// </summary>
    internal class PostProcessorMotoman : Common.Default.PostProcessor.PostProcessor
    {
        #region Multitasking features
        /// <summary>
        /// Set as a side effect of FormatControlGroups to true when every rotary joint has the
        /// robot's group number, which includes the case with no rotaries because All on an empty
        /// sequence is true. It decides whether station data rides inside the robot move (MOVL/MOVC
        /// with a plain EC or EX) or follows as a separate "+MOVJ" part with SMOVL/SMOVC. It must
        /// therefore be set before the first move is formatted; StartPostFile and StartMainPostFile
        /// do that when they write the GROUP lines.
        /// </summary>
        internal virtual bool IsExternalRotaryInRobotGroup { get; set; } = false;
        #endregion


        #region Cached (UI Modified) variables

        /// <summary>
        /// The Cached* values hold the last speed, level or distance written. When the operation
        /// asks for motion parameters only on change, FormatPlaySpeed, FormatPositionLevel and
        /// FormatPositionDistance compare against them and skip repeats. The -1 start makes the
        /// first real value differ from the cache and be written.
        /// </summary>
        internal virtual float CachedJointSpeed { get; set; } = -1.0f;
        /// <summary>
        /// Compared with GetPositionAngularSpeed using a 0.001 tolerance before a VR= tag is
        /// emitted; it is updated only on linear or circular moves while angular speed is enabled.
        /// </summary>
        internal virtual float CachedPositionAngularSpeed { get; set; } = -1.0f;
        /// <summary>
        /// Holds the point's own feedrate, not an operation setting, for V= output. EndPostFile
        /// leaves all of these caches untouched, so their values carry over from one sub-job to the
        /// next.
        /// </summary>
        internal virtual float CachedLinearFeedrate { get; set; } = -1.0f;
        /// <summary>
        /// One cache is shared by joint, linear and circular PL output, so changing move type can
        /// force a new PL even when each type's own setting is unchanged. Example: joint level 3 is
        /// cached, and the next linear point has level 1; 1 differs from 3, so " PL=1" is written.
        /// </summary>
        internal virtual int CachedPositionLevel { get; set; } = -1;
        /// <summary>
        /// Uses a 0.1 tolerance instead of the 0.001 used for speeds. Example: with 2.0 cached, a
        /// new distance of 2.05 writes nothing.
        /// </summary>
        internal virtual double CachedPositionDistance { get; set; } = -1.0f;
        #endregion


        #region File sections and FileSection Properties
        /// <summary>
        /// Wraps the current job's root section header; because the setter replaces the text,
        /// callers such as EndPostFile append with += so earlier header lines survive.
        /// </summary>
        internal virtual string CurrentPostFileHeader
        {
            get => CurrentPostFile.FileSection.Header;
            set => CurrentPostFile.FileSection.Header = value;
        }
        /// <summary>
        /// Receives the lone END line that StartPostFile appends, so END closes the job after all
        /// sections.
        /// </summary>
        internal virtual string CurrentPostFileFooter
        {
            get => CurrentPostFile.FileSection.Footer;
            set => CurrentPostFile.FileSection.Footer = value;
        }
        /// <summary>
        /// These six accessors index fixed slots under SubFileSections[0]. StartPostFile creates
        /// them in the same order: robot, base and station teaching positions, then robot, base and
        /// station position variables. That order matches the six counters in
        /// NumberOfPositionDataItems and the six ///NPOS values. All of them depend on
        /// StartPostFile having built the sections for the current CurrentPostFile.
        /// </summary>
        internal virtual FileSection RobotAxisTeachingPositions => CurrentPostFile.FileSection.SubFileSections[0].SubFileSections[0];
        internal virtual FileSection BaseAxisTeachingPositions => CurrentPostFile.FileSection.SubFileSections[0].SubFileSections[1];
        internal virtual FileSection StationAxisTeachingPositions => CurrentPostFile.FileSection.SubFileSections[0].SubFileSections[2];
        internal virtual FileSection RobotAxisPositionVariables => CurrentPostFile.FileSection.SubFileSections[0].SubFileSections[3];
        internal virtual FileSection BaseAxisPositionVariables => CurrentPostFile.FileSection.SubFileSections[0].SubFileSections[4];
        internal virtual FileSection StationAxisPositionVariables => CurrentPostFile.FileSection.SubFileSections[0].SubFileSections[5];
        /// <summary>
        /// The moves section is SubFileSections[1]. Its header collects the //INST block from
        /// StartPostFile and, in EndPostFile, the ///LVARS and NOP lines; its writer receives the
        /// move lines.
        /// </summary>
        internal virtual string MovesHeader
        {
            get => CurrentPostFile.FileSection.SubFileSections[1].Header;
            set => CurrentPostFile.FileSection.SubFileSections[1].Header = value;
        }
        /// <summary>
        /// Each move line is built from several Write calls and closed by one WriteLine, so
        /// anything written between them, such as inline events, lands on the same job line.
        /// </summary>
        internal virtual StreamWriter Moves => CurrentPostFile.FileSection.SubFileSections[1].StreamWriter;


        /// <summary>
        /// Pseudo-instruction tokens shared by StartMainPostFile and StartPostFile so both job
        /// kinds open with the same /JOB, //POS and //INST layout.
        /// </summary>
        internal static string JobPseudoInstruction { get; } = "/JOB";
        internal static string PosPseudoInstruction { get; } = "//POS";
        internal static string InstPseudoInstruction { get; } = "//INST";
        internal static string NopPseudoInstruction { get; } = "NOP";
        /// <summary>
        /// Appended only in OutputCircularMove condition 3, on controller type 2 with
        /// GetIsCircularMoveTechnologyUsingFpt on. There a single MOVC line replaces the three-line
        /// arc joint.
        /// </summary>
        internal static string ArcEndPointTag { get; } = "FPT";
        #endregion
        #region Methods that format file data
        /// <summary>
        /// Uses FileName only, without the extension. Example: "PGM_12_1" gives "//NAME PGM_12_1".
        /// </summary>
        internal virtual string FormatJobName(PostFile postfile)
        {
            return $"//NAME {postfile.FileName}";
        }
        /// <summary>
        /// Writes the counters as ///NPOS in the order C, BC, EC, P, BP, EX. Teaching counters
        /// start at 0, so they already equal the count written. Position variable counters start at
        /// the user-set starting location, so that location is subtracted. Example: P starts at 10
        /// and four P variables push the counter to 14, so the value written is 4.
        /// </summary>
        internal virtual string FormatNumberOfPositionDataItems()
        {
            // item is the same array as NumberOfPositionDataItems, so the subtractions also lower
            // the live P, BP and EX counters. Both callers restore them afterwards: EndPostFile
            // calls ResetNumberOfPositionDataItems, and RunBeforeProgramOutput resets after
            // StartMainPostFile.
            var item = NumberOfPositionDataItems;
            item[3] -= MotomanProcessorSwitches.GetRobotAxisPositionVariableStartingLocation(CellSettingsNode);
            item[4] -= MotomanProcessorSwitches.GetBaseAxisPositionVariableStartingLocation(CellSettingsNode);
            item[5] -= MotomanProcessorSwitches.GetExternalAxisPositionVariableStartingLocation(CellSettingsNode);
            return $"///NPOS {string.Join(",", item)}";
        }
        /// <summary>
        /// Under RTCP the roles of user frame and tool swap: ///USER takes the TCP id, and
        /// FormatToolNumber takes the user frame number. Example: user frame 3 and TCP 5 give
        /// "///USER 3" normally and "///USER 5" with IsRtcp.
        /// </summary>
        internal virtual string FormatUserCoordinateSystemNumber(CbtNode operation)
        {
            return $"///USER {(!IsRtcp ? OperationManager.GetUserFrame(operation).Number : OperationManager.GetTcpId(operation))}";
        }
        /// <summary>
        /// Mirror of FormatUserCoordinateSystemNumber, so a USER/TOOL pair always uses the two ids
        /// in opposite roles.
        /// </summary>
        internal virtual string FormatToolNumber(CbtNode operation)
        {
            return $"///TOOL {(!IsRtcp ? OperationManager.GetTcpId(operation) : OperationManager.GetUserFrame(operation).Number)}";
        }
        /// <summary>
        /// Maps the robot output format and reference frame switches onto the POSTYPE keyword of
        /// the robot teaching-position section. GetRobotPostype makes the same choice as an enum
        /// for the in-stream pose type changes.
        /// </summary>
        internal virtual string FormatRobotPositionDataType()
        {
            if (MotomanProcessorSwitches.GetRobotOutputFormat(CellSettingsNode) == 0)//0 = Cartesian Space (RECTAN)
            {
                switch (MotomanProcessorSwitches.GetReferenceFrameOfRobot(CellSettingsNode))
                {
                    case 0: //Base (World)
                        return @"///POSTYPE BASE";
                    case 1: //Robot's Frame
                        return @"///POSTYPE ROBOT";
                    case 2: //User Frame
                        return @"///POSTYPE USER";
                    // An unknown reference frame only notifies the user and still returns a bare
                    // "///POSTYPE", so posting goes on.
                    default: //Error
                        NotifyUser(@"Robot position data type is invalid.");
                        return @"///POSTYPE";
                }
            }
            else //1 = Joint Space (PULSE)
            {
                return @"///POSTYPE PULSE";
            }
        }
        /// <summary>
        /// Same mapping as FormatRobotPositionDataType, driven by the base (rail) switches, used
        /// for the BC section header.
        /// </summary>
        internal virtual string FormatBasePositionDataType()
        {
            if (MotomanProcessorSwitches.GetBaseOutputFormat(CellSettingsNode) == 0)//0 = Cartesian Space (RECTAN)
            {
                switch (MotomanProcessorSwitches.GetReferenceFrameOfBase(CellSettingsNode))
                {
                    case 0: //Base (World)
                        return @"///POSTYPE BASE";
                    case 1: //Robot's Frame
                        return @"///POSTYPE ROBOT";
                    case 2: //User Frame
                        return @"///POSTYPE USER";
                    default: //Error
                        NotifyUser(@"External base (rail) axis position data type is invalid.");
                        return @"///POSTYPE";
                }
            }
            else //1 = Joint Space (PULSE)
            {
                return @"///POSTYPE PULSE";
            }
        }
        /// <summary>
        /// Station axes have only two forms: ANGLE when the station output format is 0, and PULSE
        /// for any other value.
        /// </summary>
        internal virtual string FormatStationPositionDataType()
        {
            return (MotomanProcessorSwitches.GetStationOutputFormat(CellSettingsNode) == 0)
                ? @"///POSTYPE ANGLE"
                : @"///POSTYPE PULSE";
        }
        /// <summary>
        /// Returns a ///RCONF line with its newline, or empty. Nothing is written for PULSE robot
        /// output, or before a previous point has been cached. Otherwise the line is written when
        /// the previous point moved in joint space or when its status and turn bits differ from
        /// this point's. Controller types other than 0 take eight values, so ",0,0" is added.
        /// Example: bits "1,0,1" and "0,0,0" on type 1 give "///RCONF 1,0,1,0,0,0,0,0".
        /// </summary>
        internal virtual string FormatRobotConfiguration(PathNode point)
        {
            if (MotomanProcessorSwitches.GetRobotOutputFormat(CellSettingsNode) == 1 || CachedPreviousPoint == null)
            {
                // Robot Data is not using format RECTAN, so the robot configuration is not defined
                return string.Empty;
            }

            // Six flags: StatusBits gives sta_w, sta_e and sta_s, then TurnBits gives the joint 4,
            // joint 6 and joint 1 turn flags. Comparing the joined strings detects any single-flag
            // change.
            var statusBits = $@"{StatusBits(point)},{TurnBits(point)}";
            var previousStatusBits = $@"{StatusBits(CachedPreviousPoint)},{TurnBits(CachedPreviousPoint)}";

            // If not, output configuration if in JointSpace
            return (PointManager.MoveSpace(CachedPreviousPoint) == MoveSpace.JointSpace || statusBits != previousStatusBits)
                    ? $@"///RCONF {statusBits}{(MotomanProcessorSwitches.GetControllerType(CellSettingsNode) != 0 ? ",0,0" : string.Empty)}" + Environment.NewLine
                    : string.Empty;
        }
        /// <summary>
        /// Formats ProcessorDateTime with the invariant culture, so the layout is yyyy/MM/dd HH:mm
        /// whatever the machine locale.
        /// </summary>
        internal virtual string FormatDate()
        {
            return $"///DATE {ProcessorDateTime.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture)} {ProcessorDateTime.ToString("HH:mm", CultureInfo.InvariantCulture)}";
        }
        /// <summary>
        /// A blank or whitespace-only job comment falls back to a fixed default text. Longer
        /// comments are cut to their first 31 characters, so a 40-character comment keeps
        /// characters 0 to 30.
        /// </summary>
        internal virtual string FormatJobComment()
        {
            return $@"///COMM {(string.IsNullOrWhiteSpace(MotomanProcessorSwitches.GetJobComment(CellSettingsNode))
                ? @"BY-RALTEVIO"
                : MotomanProcessorSwitches.GetJobComment(CellSettingsNode).Substring(0, System.Math.Min(MotomanProcessorSwitches.GetJobComment(CellSettingsNode).Length, 31)))}";
        }
        /// <summary>
        /// Builds ///ATTR from the optional JD, DD and SC flags, each followed by a comma, then the
        /// permission, then ",RJ" for RECTAN robot output. Example: JD and SC on, permission 2,
        /// RECTAN output gives "///ATTR JD,SC,RW,RJ". Only switch values 0, 1 and 2 add a
        /// permission.
        /// </summary>
        internal virtual string FormatJobAttribute()
        {
            var permission = string.Empty;
            switch (MotomanProcessorSwitches.GetJobFilePermissionAttribute(CellSettingsNode))
            {
                case 0:
                    permission = @"RO";
                    break;
                case 1:
                    permission = @"WO";
                    break;
                case 2:
                    permission = @"RW";
                    break;
            }
            return $@"///ATTR {(MotomanProcessorSwitches.GetIsJobDestroyAttributeEnabled(CellSettingsNode) ? @"JD," : string.Empty)}{
                (MotomanProcessorSwitches.GetIsDirectoryDestroyAttributeEnabled(CellSettingsNode) ? @"DD," : string.Empty)}{
                    (MotomanProcessorSwitches.GetIsSaveCompleteAttributeEnabled(CellSettingsNode) ? @"SC," : string.Empty)}{permission}{
                        (MotomanProcessorSwitches.GetRobotOutputFormat(CellSettingsNode) == 0 ? @",RJ" : string.Empty)}";

        }
        /// <summary>
        /// The ////FRAME line has four slashes and is only requested by StartPostFile for RECTAN
        /// output. With a user frame it uses the same RTCP swap as ///USER, for example "////FRAME
        /// USER 3". A reference value outside 0 to 2 leaves nothing after FRAME.
        /// </summary>
        internal virtual string FormatRelativeJobTeachingCoordinateSystem(CbtNode operation)
        {
            var relativeJobTeachingCoordinateSystem = string.Empty;
            switch (MotomanProcessorSwitches.GetReferenceFrameOfRobot(CellSettingsNode))
            {
                case 0: //Base (World)
                    relativeJobTeachingCoordinateSystem = @"BASE";
                    break;
                case 1: //Robot's Frame
                    relativeJobTeachingCoordinateSystem = @"ROBOT";
                    break;
                case 2: //User Frame
                    relativeJobTeachingCoordinateSystem = @"USER " + (!IsRtcp ? OperationManager.GetUserFrame(operation).Number : OperationManager.GetTcpId(operation));
                    break;
            }
            return $@"////FRAME {relativeJobTeachingCoordinateSystem}";
        }
        /// <summary>
        /// Builds ///GROUP1 and, when any external joint has a group number other than the robot's,
        /// ///GROUP2. The robot group is the group of the first robot joint. External joints in
        /// that group follow the robot on GROUP1; the others go on GROUP2. Each unit tag is the
        /// first three characters of a joint name, linear before rotary, sorted and deduplicated.
        /// Example: rails BS1_E1 and BS1_E2 in the robot group, rotaries ST1_R1 and ST1_R2
        /// elsewhere: "///GROUP1 RB1,BS1" and "///GROUP2 ST1".
        /// </summary>
        internal virtual string FormatControlGroups()
        {
            var manipulators = CellManager.GetManipulatorNodes(SetupManager.GetConfiguration(SetupNode));
            var joints = manipulators.SelectMany(CellManager.GetManipulatorJoints);

            // RobotJoints.First() needs at least one robot joint. Group numbers are compared as
            // strings, which IsGroupNumberValid has checked to be non-empty digits.
            var robotGroup = RobotJoints.First().GroupNumber;
            var baseAxesJointList = ExternalAxesJoints.Where(j => j.GroupNumber == robotGroup);
            var stationAxesJointList = ExternalAxesJoints.Where(j => j.GroupNumber != robotGroup);

            // The rotary is in the robot group only if all rotary axes belong to the robot group.
            this.IsExternalRotaryInRobotGroup = Rotaries.All(j => j.GroupNumber == robotGroup);

            string formattedControlGroups = string.Empty;
            formattedControlGroups += "///GROUP1 ";

            // Only the first digit after a leading "RB" is captured. A robot joint name starting
            // "RB2" gives RB2; a name without the prefix falls back to RB1.
            string pattern = @"^RB([0-9])";
            if (System.Text.RegularExpressions.Regex.IsMatch(RobotJoints.First().Name, pattern))
            {
                string RB = System.Text.RegularExpressions.Regex.Match(RobotJoints.First().Name, pattern).Groups[1].Value;
                formattedControlGroups += @"RB" + RB;
            }
            else
            {
                formattedControlGroups += @"RB1";
            }

            if (baseAxesJointList.Any())
            {
                formattedControlGroups += ",";

                // A local function scoped to this if block; the GROUP2 block declares its own copy
                // with the same body. Both append to the captured formattedControlGroups. A comma
                // goes before the rotary tags only when linear tags were appended first.
                void FormatControlGroups(IEnumerable<Raltevio.Device.Component.Joint> jointList)
                {
                    if (jointList.Where(x => x != null).Where(x => x.AxisType == AxisType.Linear).Any())
                    {
                        // Substring(0, 3) needs names of at least three characters, which the rail
                        // and rotary name checks in IsProgramInputValid ensure. Example: "BS2_E1"
                        // gives "BS2". Distinct merges the several axes of one unit into one tag.
                        var groupNumbers = jointList.Where(x => x != null).Where(x => x.AxisType == AxisType.Linear).Select(k => k.Name.Substring(0, 3)).OrderBy(num => num).Distinct().ToList();
                        formattedControlGroups += string.Join(",", groupNumbers);
                    }
                    if (jointList.Where(x => x != null).Where(x => x.AxisType == AxisType.Rotary).Any())
                    {
                        var groupNumbers = jointList.Where(x => x != null).Where(x => x.AxisType == AxisType.Rotary).Select(k => k.Name.Substring(0, 3)).OrderBy(num => num).Distinct().ToList();
                        formattedControlGroups += (jointList.Any(x => x != null && x.AxisType == AxisType.Linear) ? "," : string.Empty) + string.Join(",", groupNumbers);
                    }
                }

                FormatControlGroups(baseAxesJointList);
            }

            // Station joints outside the robot group get their own control group line.
            if (stationAxesJointList.Any())
            {
                formattedControlGroups += "\r\n";
                formattedControlGroups += "///GROUP2 ";

                void FormatControlGroups(IEnumerable<Raltevio.Device.Component.Joint> jointList)
                {
                    if (jointList.Where(x => x != null).Where(x => x.AxisType == AxisType.Linear).Any())
                    {
                        var groupNumbers = jointList.Where(x => x != null).Where(x => x.AxisType == AxisType.Linear).Select(k => k.Name.Substring(0,3)).OrderBy(num => num).Distinct().ToList();
                        formattedControlGroups += string.Join(",", groupNumbers);
                    }
                    if (jointList.Where(x => x != null).Where(x => x.AxisType == AxisType.Rotary).Any())
                    {
                        var groupNumbers = jointList.Where(x => x != null).Where(x => x.AxisType == AxisType.Rotary).Select(k => k.Name.Substring(0, 3)).OrderBy(num => num).Distinct().ToList();
                        formattedControlGroups += (jointList.Any(x => x != null && x.AxisType == AxisType.Linear) ? "," : string.Empty) + string.Join(",", groupNumbers);
                    }
                }

                FormatControlGroups(stationAxesJointList);
            }

            return formattedControlGroups;
        }
        /// <summary>
        /// Prints ///LVARS from a copy of NumberOfLocalVariables. Controller type 0 drops the fifth
        /// entry (index 4), giving seven values instead of eight, while the shared array keeps its
        /// full length.
        /// </summary>
        internal virtual string FormatNumberOfLocalVariables()
        {
            var item = NumberOfLocalVariables.ToList(); // Clone the 'NumberOfLocalVariables' to remove items of the clone
            if (MotomanProcessorSwitches.GetControllerType(CellSettingsNode) == 0)
            {
                item.RemoveAt(4);
            }
            return $"///LVARS {string.Join(",", item)}";
        }
        #endregion
        #region Methods that manage post files
        /// <summary>
        /// Opens the parent job used when output is split by a point limit. It gets only header
        /// lines and END; its body later receives CALL JOB lines from CallPostFileIntoParent. NPOS
        /// is computed here right after RunBeforeProgramOutput set the P, BP and EX counters to
        /// their starting locations, so it normally reads all zeros. The parent holds no position
        /// data.
        /// </summary>
        internal virtual void StartMainPostFile(PostFile mainPostFile, CbtNode operation, PathNode point)
        {
            // First part of header data
            mainPostFile.FileSection.Header +=
        /* JOB */       $@"{JobPseudoInstruction}" + Environment.NewLine +
        /* NAME */      $@"{FormatJobName(mainPostFile)}" + Environment.NewLine +
                        $@"{PosPseudoInstruction}" + Environment.NewLine;
            // Next part directly written to the file
            mainPostFile.FileSection.StreamWriter.Write(
        /* NPOS (must be written at the end of all position data items) */
                        FormatNumberOfPositionDataItems() + Environment.NewLine
                        );
            // Next part of the header data
            if (MotomanProcessorSwitches.GetRobotOutputFormat(CellSettingsNode) == 0)//0 = Cartesian Space (RECTAN)
            {
                // ///USER is only meaningful for RECTAN output relative to a user frame; ///TOOL
                // follows in every case.
                if (MotomanProcessorSwitches.GetReferenceFrameOfRobot(CellSettingsNode) == 2)//2 = User frame
                {
                    mainPostFile.FileSection.StreamWriter.Write(
                        $@"{FormatUserCoordinateSystemNumber(operation)}" + Environment.NewLine
                        );
                }
            }
            mainPostFile.FileSection.StreamWriter.Write(
                /* TOOL */      $@"{FormatToolNumber(operation)}" + Environment.NewLine
            );
            // Last part of the header data
            mainPostFile.FileSection.StreamWriter.Write(
            /* INST */      $@"{InstPseudoInstruction}" + Environment.NewLine +
            /* DATE */      $@"{FormatDate()}" + Environment.NewLine +
            /* COMM */      $@"{FormatJobComment()}" + Environment.NewLine +
            /* ATTR */      $@"{FormatJobAttribute()}" + Environment.NewLine +
        /* GROUP1 etc. */   $@"{FormatControlGroups()}" + Environment.NewLine +
        /* NOP */           $@"{NopPseudoInstruction}" + Environment.NewLine
            );
            // Job evilness: the  "END" statement is all by itself at the end of the job
            mainPostFile.FileSection.Footer = @"END" + Environment.NewLine;
        }
        /// <summary>
        /// Builds the section tree a job needs and writes the header text known at its start.
        /// SubFileSections[0] holds position data with six children and [1] holds moves; the
        /// section accessors rely on this order. ///NPOS and ///LVARS are left to EndPostFile
        /// because they depend on final counts.
        /// </summary>
        internal virtual void StartPostFile(PostFile postFile, CbtNode operation, PathNode point)
        {
            // Create section for the header data of each subfile
            postFile.FileSection.SubFileSections.Add(new FileSection());

            // Create section for the move data
            postFile.FileSection.SubFileSections.Add(new FileSection());

            // Create sections for position data of each subfile (6)
            for (int i = 0; i < 6; i++)
            {
                // Six children in the order robot, base, station teaching positions, then robot,
                // base, station position variables, matching the counter indexes 0 to 5.
                postFile.FileSection.SubFileSections[0].SubFileSections.Add(new FileSection());
            }

            // Header data
            postFile.FileSection.Header +=
        /* JOB */       $@"{JobPseudoInstruction}" + Environment.NewLine +
        /* NAME */      $@"{FormatJobName(postFile)}" + Environment.NewLine +
                        $@"{PosPseudoInstruction}" + Environment.NewLine;

            // Header data of section for robot axis teaching positions
            postFile.FileSection.SubFileSections[0].SubFileSections[0].Header +=
        /* PC/RC */     $@"{FormatRobotPositionDataType()}" + Environment.NewLine +
        /* RECTAN,PULSE */     $@"{(MotomanProcessorSwitches.GetRobotOutputFormat(CellSettingsNode) == 0 ? @"///RECTAN" : @"///PULSE")}" + Environment.NewLine +
                /* RCONF */ $@"{FormatRobotConfiguration(point)}";

            // Header data of section for base axis teaching positions
            if (Rails.Any())
            {
                // Added only when rails exist. Its ///RCONF line holds zeros: eight values for
                // controller types other than 0, six for type 0.
                postFile.FileSection.SubFileSections[0].SubFileSections[1].Header +=
            /* BC */        $@"{FormatBasePositionDataType()}" + Environment.NewLine +
                            $@"{(MotomanProcessorSwitches.GetBaseOutputFormat(CellSettingsNode) == 0 ? @"///RECTAN": @"///PULSE")}" + Environment.NewLine +
            /* RCONF, etc. */   $@"{(MotomanProcessorSwitches.GetControllerType(CellSettingsNode) != 0 ? "///RCONF 0,0,0,0,0,0,0,0" : "///RCONF 0,0,0,0,0,0")}" + Environment.NewLine;
            }

            // Header data of section for external axis teaching positions
            if (Rotaries.Any())
            {
                // Added only when rotaries exist; station data carries no RCONF.
                postFile.FileSection.SubFileSections[0].SubFileSections[2].Header +=
            /* EC */        $@"{FormatStationPositionDataType()}" + Environment.NewLine +
            /* ANGLE,PULSE */   $@"{(MotomanProcessorSwitches.GetStationOutputFormat(CellSettingsNode) == 0 ? @"///ANGLE" : @"///PULSE")}" + Environment.NewLine;
            }

            // Header data of moves section
            postFile.FileSection.SubFileSections[1].Header +=
        /* INST */      $@"{InstPseudoInstruction}" + Environment.NewLine +
        /* DATE */      $@"{FormatDate()}" + Environment.NewLine +
        /* COMM */      $@"{FormatJobComment()}" + Environment.NewLine +
        /* ATTR */      $@"{FormatJobAttribute()}" + Environment.NewLine;
            // ////FRAME goes into the moves header only for RECTAN robot output; PULSE output has
            // no teaching frame.
            if (MotomanProcessorSwitches.GetRobotOutputFormat(CellSettingsNode) == 0)//0 = Cartesian Space (RECTAN)
            {
                postFile.FileSection.SubFileSections[1].Header +=
                    $@"{FormatRelativeJobTeachingCoordinateSystem(operation)}" + Environment.NewLine;
            }
            // FormatControlGroups also sets IsExternalRotaryInRobotGroup, which every move written
            // after this depends on.
            postFile.FileSection.SubFileSections[1].Header +=
            /* GROUP1 etc. */$@"{FormatControlGroups()}" + Environment.NewLine;

            // Add current user frame and tool to relative job tracking when output in Joint Space
            if (MotomanProcessorSwitches.GetJointSpaceMoveOutputVariables(CellSettingsNode) == 1)
            {
                // With joint space moves output as teaching positions (switch value 1), the robot
                // section starts with USER (RECTAN relative to a user frame only) and TOOL lines.
                // A reference point for the job's first point follows, taking the next C number
                // and writing a REFP line into the moves section.
                if (MotomanProcessorSwitches.GetRobotOutputFormat(CellSettingsNode) == 0)//0 = Cartesian Space (RECTAN)
                {
                    if (MotomanProcessorSwitches.GetReferenceFrameOfRobot(CellSettingsNode) == 2)//2 = User frame
                    {
                        postFile.FileSection.SubFileSections[0].SubFileSections[0].StreamWriter.WriteLine(FormatUserCoordinateSystemNumber(operation));
                    }
                }
                postFile.FileSection.SubFileSections[0].SubFileSections[0].StreamWriter.WriteLine(FormatToolNumber(operation));
                // OutputReferencePoint consumes one number from the C counter and, when rails or
                // rotaries exist, from BC or EC too.
                OutputReferencePoint(point, operation, 1);
            }

            // Job evilness: the  "END" statement is all by itself at the end of the job
            postFile.FileSection.Footer += $@"END" + Environment.NewLine;
        }
        /// <summary>
        /// Appends "CALL JOB:&lt;name&gt;" to the parent's body. RECTAN output adds " UF#(n)" using
        /// the same RTCP swap as ///USER, e.g. "CALL JOB:PGM_12_2 UF#(3)".
        /// </summary>
        internal virtual void CallPostFileIntoParent(PostFile postFile, CbtNode operation, PathNode point)
        {
            postFile.Parent.FileSection.StreamWriter.Write($@"CALL JOB:{postFile.FileName}");
            if (MotomanProcessorSwitches.GetRobotOutputFormat(CellSettingsNode) == 0)//0 = Cartesian Space (RECTAN)
            {
                postFile.Parent.FileSection.StreamWriter.Write($@" UF#({(!IsRtcp ? OperationManager.GetUserFrame(operation).Number : OperationManager.GetTcpId(operation))})");
            }
            postFile.Parent.FileSection.StreamWriter.WriteLine();
        }
        /// <summary>
        /// Finishes the current job's headers once its counters are final, then resets per-job
        /// state for the next job. BP and EX sections get a POSTYPE header only when their counter
        /// passed its starting location, meaning at least one variable was written. Example: base
        /// start 0 and counter 3 gives 3 &gt; 0, so the header is added. Robot P variables need no
        /// header here because OutputJointSpaceMove writes their POSTYPE lines into the stream.
        /// </summary>
        internal virtual void EndPostFile(PostFile postFile, CbtNode operation, PathNode point)
        {
            // Footer data
            if (NumberOfPositionDataItems[4] > MotomanProcessorSwitches.GetBaseAxisPositionVariableStartingLocation(CellSettingsNode))
            {
                BaseAxisPositionVariables.Header += (MotomanProcessorSwitches.GetBaseOutputFormat(CellSettingsNode) == 0)
                    ? $"///POSTYPE BASE" + Environment.NewLine +
                    $@"///RECTAN" + Environment.NewLine
                    : $"///POSTYPE PULSE" + Environment.NewLine +
                    $@"///PULSE" + Environment.NewLine;
            }
            if (NumberOfPositionDataItems[5] > MotomanProcessorSwitches.GetExternalAxisPositionVariableStartingLocation(CellSettingsNode))
            {
                StationAxisPositionVariables.Header += (MotomanProcessorSwitches.GetStationOutputFormat(CellSettingsNode) == 0)
                    ? $@"///POSTYPE ANGLE" + Environment.NewLine +
                      $@"///ANGLE" + Environment.NewLine
                    : $@"///POSTYPE PULSE" + Environment.NewLine +
                      $@"///PULSE" + Environment.NewLine;
            }
            // NPOS is read from the counters before the reset at the end of this method.
            CurrentPostFileHeader += FormatNumberOfPositionDataItems() + Environment.NewLine;
            // ///LVARS and NOP close the moves header after the //INST, DATE, COMM, ATTR, FRAME
            // and GROUP lines from StartPostFile.
            MovesHeader += FormatNumberOfLocalVariables() + Environment.NewLine +
            $@"{NopPseudoInstruction}" + Environment.NewLine;
            // Reset the next output's PostType to 'Undefined' for robot and external axes
            RobotAxisTeachingPositionsDataType = MotomanPostype.Undefined;
            // Back at Undefined, the next move differs from the cached type, so
            // CompareFormatPoseType writes fresh POSTYPE lines at the top of the next job.
            RobotAxisPositionVariableSpaceDataType = MotomanPostype.Undefined;

            // Reset row count of NumberOfLocalVariables
            Array.Clear(NumberOfLocalVariables, 0, 0);

            // Reset index counter of PositionDataItems and Position Variables
            ResetNumberOfPositionDataItems();
        }
        /// <summary>
        /// For parents of split jobs only the counters are reset; their header lines and END were
        /// already written in StartMainPostFile.
        /// </summary>
        internal virtual void EndMainPostFile(PostFile postFile, CbtNode operation, PathNode point)
        {
            // Reset row count of NumberOfLocalVariables
            Array.Clear(NumberOfLocalVariables, 0, 0);

            // Reset index counter of PositionDataItems and Position Variables
            ResetNumberOfPositionDataItems();
        }
        /// <summary>
        /// Returns the parent's name plus "_" plus the smallest index from 1 up that no sibling
        /// uses. Example: parent "PGM_12" with children "PGM_12_1" and "PGM_12_2" gives "PGM_12_3".
        /// The prefix comes from postFile.Parent while the search walks CurrentPostFile.Parent, so
        /// callers pass CurrentPostFile after attaching it to its parent.
        /// </summary>
        internal virtual string FindNextAvailableName(PostFile postFile, CbtNode operation, PathNode point)
        {
            string subPostFileNamePattern = $@"{postFile.Parent.FileName}_";
            int maxIndex = 1;
            while (CurrentPostFile.Parent.Children.Any(pf => pf.FileName == subPostFileNamePattern + maxIndex))
            {
                ++maxIndex;
            }
            return subPostFileNamePattern + maxIndex;
        }
        #endregion
        /// <summary>
        /// Runs before each operation's points. It writes the operation name as a ' comment line,
        /// skipping names of 32 or more characters, then frame changes. A frame line is written for
        /// the first operation and whenever the number differs from the previous operation's. Under
        /// RTCP the user frame and TCP id swap roles, as in FormatUserCoordinateSystemNumber.
        /// </summary>
        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            var previousOperationNode = OperationManager.GetPreviousOperationNodeInProgram(operation);
            if (OperationManager.GetOperationName(operation).Length < 32)
            {
                Moves.WriteLine($"'{OperationManager.GetOperationName(operation)}");
            }
            // UFRAME
            if (previousOperationNode == null ||
                (!IsRtcp && OperationManager.GetUserFrame(previousOperationNode).Number != OperationManager.GetUserFrame(operation).Number) ||
                (IsRtcp && OperationManager.GetTcpId(previousOperationNode) != OperationManager.GetTcpId(operation)))
            {
                // User frame lines and comments apply only to RECTAN robot output, because PULSE
                // positions are not expressed in a frame.
                if (MotomanProcessorSwitches.GetRobotOutputFormat(CellSettingsNode) == 0)//0 = Cartesian Space (RECTAN)
                {
                    if (MotomanProcessorSwitches.GetIsUserFrameOutputAsComment(CellSettingsNode))
                    {
                        Moves.WriteLine(FormatUserFrameAsComment(operation));
                    }

                    if (MotomanProcessorSwitches.GetReferenceFrameOfRobot(CellSettingsNode) == 2)//2 = User frame
                    {
                        RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatUserCoordinateSystemNumber(operation));
                    }
                    // The base section gets its own USER line only when rails exist, base output
                    // is RECTAN, and the base reference is a user frame.
                    if (Rails.Any() && MotomanProcessorSwitches.GetBaseOutputFormat(CellSettingsNode) == 0 && MotomanProcessorSwitches.GetReferenceFrameOfBase(CellSettingsNode) == 2)//2 = User frame
                    {
                        BaseAxisTeachingPositions.StreamWriter.WriteLine(FormatUserCoordinateSystemNumber(operation));
                    }

                }
            }
            // TFRAME
            if (previousOperationNode == null ||
                (!IsRtcp && OperationManager.GetTcpId(previousOperationNode) != OperationManager.GetTcpId(operation)) ||
                (IsRtcp && OperationManager.GetUserFrame(previousOperationNode).Number != OperationManager.GetUserFrame(operation).Number))
            {
                // Tool changes are written whatever the output format. TOOL goes into the robot
                // teaching-position section and, with rails, into the base section, ahead of the
                // next positions.
                if (MotomanProcessorSwitches.GetIsToolFrameOutputAsComment(CellSettingsNode))
                {
                    Moves.WriteLine(FormatToolFrameAsComment(operation));
                }
                RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatToolNumber(operation));
                if (Rails.Any())
                {
                    BaseAxisTeachingPositions.StreamWriter.WriteLine(FormatToolNumber(operation));
                }
            }
        }

        /// <summary>
        /// Runs once before any point. It maps base and station axes, sets the variable counters to
        /// their starting locations, then names and opens the job. Without a point limit the
        /// current file becomes the single job. With a limit, an intermediate parent is inserted to
        /// hold CALL JOB lines, and the current file becomes its first sub-job.
        /// </summary>
        internal override void RunBeforeProgramOutput()
        {
            // Find station axes, which are not necessarily ordered (e.g. R2, R3, R4),
            // and store them in stationAxes list.
            if (Rotaries.Any())
            {
                // JointFormat maps joint names to the index passed to PointManager.JointValue.
                // Each slot takes the first name containing "_R1" to "_R4" anywhere, so "ST1_R2"
                // lands in StationAxes[1]. A missing axis leaves the default pair, which the
                // Format*Data methods skip as an absent field.
                StationAxes[0] = JointFormat.FirstOrDefault(label => Regex.Match(label.Key, "_R1").Success);
                StationAxes[1] = JointFormat.FirstOrDefault(label => Regex.Match(label.Key, "_R2").Success);
                StationAxes[2] = JointFormat.FirstOrDefault(label => Regex.Match(label.Key, "_R3").Success);
                StationAxes[3] = JointFormat.FirstOrDefault(label => Regex.Match(label.Key, "_R4").Success);
            }

            // Find base axes, which are not necessarily ordered (e.g. E2, E3, E4),
            // and store them in baseAxesList.
            if (Rails.Any())
            {
                // Same lookup for rail axes "_E1" to "_E3" into BaseAxes; slot order sets the
                // order of the BC and BP values.
                BaseAxes[0] = JointFormat.FirstOrDefault(label => Regex.Match(label.Key, "_E1").Success);
                BaseAxes[1] = JointFormat.FirstOrDefault(label => Regex.Match(label.Key, "_E2").Success);
                BaseAxes[2] = JointFormat.FirstOrDefault(label => Regex.Match(label.Key, "_E3").Success);
            }

            // Position data items counter, for program start, indicate where is
            // the first position variable (its starting location is set by the user)
            NumberOfPositionDataItems[3] = MotomanProcessorSwitches.GetRobotAxisPositionVariableStartingLocation(CellSettingsNode);
            NumberOfPositionDataItems[4] = MotomanProcessorSwitches.GetBaseAxisPositionVariableStartingLocation(CellSettingsNode);
            NumberOfPositionDataItems[5] = MotomanProcessorSwitches.GetExternalAxisPositionVariableStartingLocation(CellSettingsNode);

            // Read first operation node and first path node
            CbtNode firstOperationNode = ProgramManager.GetOperationNodes(ProgramNode).First();
            // The first operation's first point feeds the header RCONF and the reference point;
            // ProgramManager must return at least one operation for First() to succeed.
            PathNode firstPathNode = OperationManager.GetFirstPoint(firstOperationNode);

            // A maximum of zero or less means no split. Naming rule in both branches: unless the
            // controller type is 2, names longer than 8 characters have "Program" shortened to
            // "PGM"; spaces always become underscores. Example: "Program 12" (10 characters) gives
            // "PGM_12", and "Weld A" gives "Weld_A".
            if (MotomanProcessorSwitches.GetMaximumNumberOfPointsPerFile(CellSettingsNode) <= 0)// No maximum points per file
            {
                // Rename current post file
                if (MotomanProcessorSwitches.GetControllerType(CellSettingsNode) != 2 && ProgramName.Length > 8)
                {
                    // Rename current post file
                    CurrentPostFile.FileName = ProgramName.Replace("Program", "PGM").Replace(" ", "_");
                }
                else
                {
                    // Post file is named as the program name
                    CurrentPostFile.FileName = ProgramName.Replace(" ","_");
                }
                CurrentPostFile.FileExtension = FormatManagerMotoman.MainProgramExtension;

                // Write header data for root post file
                StartPostFile(CurrentPostFile, firstOperationNode, firstPathNode);

            }
            else// There is a maximum points per file
            {
                // Insert an intermediate post file to organize all the future subfiles
                CurrentPostFile.InsertIntermediateParent();

                // Update names of all post files
                if (MotomanProcessorSwitches.GetControllerType(CellSettingsNode) != 2 && ProgramName.Length > 8)
                {
                    // Rename parent post file
                    CurrentPostFile.Parent.FileName = ProgramName.Replace("Program", "PGM").Replace(" ", "_");
                }
                else
                {
                    // Post file is named as the program name
                    CurrentPostFile.Parent.FileName = ProgramName.Replace(" ", "_");
                }
                // The parent takes the program name and is fully opened by StartMainPostFile
                // before the first sub-job is named.
                CurrentPostFile.Parent.FileExtension = FormatManagerMotoman.MainProgramExtension;

                // Write header data for parent post file
                StartMainPostFile(CurrentPostFile.Parent, firstOperationNode, firstPathNode);

                // Create a post file for moves
                CurrentPostFile.FileName = FindNextAvailableName(CurrentPostFile, firstOperationNode, firstPathNode);
                // The child's name comes from FindNextAvailableName, e.g. "PGM_12_1". The counter
                // reset that follows undoes the side effect of FormatNumberOfPositionDataItems
                // inside StartMainPostFile before the child's numbering starts.
                CurrentPostFile.FileExtension = FormatManagerMotoman.MainProgramExtension; // We need to both call it as a program and open it

                // Write call job for new post file
                CallPostFileIntoParent(CurrentPostFile, firstOperationNode, firstPathNode);

                // Reset index counter of PositionDataItems and Position Variables
                ResetNumberOfPositionDataItems();

                // Write header data for new post file
                StartPostFile(CurrentPostFile, firstOperationNode, firstPathNode);
            }
        }
        /// <summary>
        /// Before each point, when a point limit is set, closes the current sub-job and starts
        /// another once the C counter exceeds the limit. The split is held back on circular points
        /// that are not arc middles, so it lands only before a linear or joint point or an arc
        /// middle point. Example: with limit 100, the check first passes after C numbers 0 to 100
        /// (101 positions) are in the job. Before-point events are written after any split, so they
        /// go into the new job.
        /// </summary>
        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            if (MotomanProcessorSwitches.GetMaximumNumberOfPointsPerFile(CellSettingsNode) > 0) // There is a maximum number of points per file
            {
                if (NumberOfPositionDataItems[0] > MotomanProcessorSwitches.GetMaximumNumberOfPointsPerFile(CellSettingsNode) && (
                PointManager.MoveType(point) != MoveType.Circular || PointManager.IsArcMiddlePoint(point)))
                {
                    // EndPostFile must run first: it writes this job's NPOS from its counters and
                    // resets them, so the new job numbers from 0.
                    EndPostFile(CurrentPostFile, operation, point);

                    // Create a post file for moves
                    PostFile postFile = new PostFile();
                    // The new file is attached to the same parent and made current before naming,
                    // because FindNextAvailableName searches CurrentPostFile.Parent's children.
                    CurrentPostFile.Parent.AddChild(postFile);
                    CurrentPostFile = postFile;

                    CurrentPostFile.FileName = FindNextAvailableName(CurrentPostFile, operation, point);
                    CurrentPostFile.FileExtension = FormatManagerMotoman.MainProgramExtension;

                    // Write header data for new post file
                    StartPostFile(CurrentPostFile, operation, point);

                    // Force output of robot configuration on first point, also for new user/tool frame
                    RobotAxisTeachingPositions.Header += $@"///RCONF {StatusBits(point)},{TurnBits(point)}{(MotomanProcessorSwitches
                        .GetControllerType(CellSettingsNode) != 0 ? @",0,0" : string.Empty)}" + Environment.NewLine;

                    // Force output of user coordinate system on first point, if required
                    if (MotomanProcessorSwitches.GetRobotOutputFormat(CellSettingsNode) == 0)//0 = Cartesian Space (RECTAN)
                    {
                        if (MotomanProcessorSwitches.GetReferenceFrameOfRobot(CellSettingsNode) == 2)//2 = User frame
                        {
                            RobotAxisTeachingPositions.Header += $@"{FormatUserCoordinateSystemNumber(operation)}" + Environment.NewLine;
                        }
                    }

                    // Force output of tool frame on first point, if required
                    RobotAxisTeachingPositions.Header+= $@"{FormatToolNumber(operation)}" + Environment.NewLine;
                    // With rails, the base section repeats USER (RECTAN base relative to a user
                    // frame) and TOOL, as RunBeforeOperationOutput does at frame changes. This
                    // lets the new job start without relying on the previous one.
                    if (Rails.Any())
                    {
                        if (MotomanProcessorSwitches.GetBaseOutputFormat(CellSettingsNode) == 0 && MotomanProcessorSwitches.GetReferenceFrameOfBase(CellSettingsNode) == 2)//2 = User frame
                        {
                            BaseAxisTeachingPositions.Header += $@"{FormatUserCoordinateSystemNumber(operation)}" + Environment.NewLine;
                        }
                        BaseAxisTeachingPositions.Header += $@"{FormatToolNumber(operation)}" + Environment.NewLine;
                    }

                    // Call the new post file in the parent post file
                    CallPostFileIntoParent(CurrentPostFile, operation, point);
                }
            }

            // Routed through the virtual OutputBeforePointEvent, which gives each event its own
            // line ahead of the move.
            OutputAllSelectedEvents(point, operation, EventIndex.BeforePoint);
        }
        internal override void OutputBeforePointEvent(Event beforePointEvent, PathNode point, CbtNode operation)
        {
            // Before-point events are full lines, so they come before the move line is opened.
            Moves.WriteLine(beforePointEvent.ToCode()); // New line required
        }
        internal override void OutputInlineEvent(Event inlineEvent, PathNode point, CbtNode operation)
        {
            // Inline events are appended after a space to the still-open move line, ahead of
            // FormatMoveLineSuffix and the closing WriteLine.
            Moves.Write(@" " + inlineEvent.ToCode());
        }
        internal override void OutputAfterPointEvent(Event afterPointEvent, PathNode point, CbtNode operation)
        {
            Moves.WriteLine(afterPointEvent.ToCode()); // New line required
        }
        /// <summary>
        /// Writes one linear move. First the robot pose type change (teaching-position mode only),
        /// RCONF and the C data line. Then one move line: interpolation and C number, in-group
        /// BC/EC, speed, PL or PD, out-of-group "+MOVJ EC", inline events, suffix. The data lines
        /// must come first because the move text reads each counter minus one.
        /// </summary>
        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            #region Cartesian DATA
            // #### SUB FILE #### Update robot pose type if required (points ***P \ ***C / ***F)
            if (MotomanProcessorSwitches.GetJointSpaceMoveOutputVariables(CellSettingsNode) == 1)//1 = Output EXTERNAL Axis Teaching Positions
            {
                // An invalid reference frame gives Undefined. CompareFormatPoseType then throws
                // unless the cached type is also Undefined.
                MotomanPostype newPostType = GetRobotPostype();
                RobotAxisTeachingPositions.StreamWriter.Write(CompareFormatPoseType(newPostType, RobotAxisTeachingPositionsDataType));
                RobotAxisTeachingPositionsDataType = newPostType;
            }

            // #### SUB FILE #### Update Robot Configuration for current point, if any (points ***P / ***C / ***F)
            RobotAxisTeachingPositions.StreamWriter.Write(FormatRobotConfiguration(point));

            // #### SUB FILE #### Output External Axis Teaching Positions (points *Pnnnn and *EC/*BC)
            RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(point, operation));

            // #### MAIN FILE #### Open Move Line Tag (points NOP / MOV / MOV / NOP )
            Moves.Write(FormatMoveLinePrefix(point, operation));

            // #### MAIN FILE #### Output Robot And External Axis Teaching Positions Move (points MOVL Cnnnnn [Speed] / BCnnnnn / ECnnnnn)

            Moves.Write(FormatRobotAxisTeachingPositionMove(point, operation));
            // Rail BC and in-group station EC are appended here so they follow the robot C number
            // on the same move line.
            OutputAxesInRobotGroupAsTeachingPosition(point, operation);

            // #### MAIN FILE #### Output Speed (point MOV)
            Moves.Write(FormatPlaySpeed(point, operation));

            // #### MAIN FILE #### Output Position Levels/Distances (point MOV)
            Moves.Write(FormatLinearMotionApproximation(point, operation));

            // Stations outside the robot group are appended as "+MOVJ EC..." after speed and
            // approximation.
            OutputAxesOutsideRobotGroupAsTeachingPosition(point, operation);

            // #### MAIN FILE #### Output Events (points MOV \ NOP / MOV \ NOP)
            OutputAllSelectedEvents(point, operation, EventIndex.Inline);

            // #### MAIN FILE #### Close Move Line Tag (points NOP / MOV / MOV / NOP )
            Moves.Write(FormatMoveLineSuffix(point, operation));

            Moves.WriteLine(); // End of move line after all data are out
            #endregion
        }

        /// <summary>
        /// Handles circular points by their role in the arc. Case 1, a middle point after a
        /// non-circular point, writes the start point twice (MOVL, then MOVC) and then the middle
        /// as MOVC. Case 2, the last circular point, writes MOVC then MOVL at the same point. Case
        /// 3 joins two arcs. Case 4 is a middle point between circular points and writes one MOVC.
        /// A circular point matching none writes only pose type and RCONF.
        /// </summary>
        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            PathNode previousPathNode, nextPathNode;

            #region Joint DATA
            // #### SUB FILE #### Update robot pose type if required (points ***P \ ***C / ***F)
            if (MotomanProcessorSwitches.GetJointSpaceMoveOutputVariables(CellSettingsNode) == 1)//1 = Output EXTERNAL Axis Teaching Positions
            {
                MotomanPostype newPostType = GetRobotPostype();
                RobotAxisTeachingPositions.StreamWriter.Write(CompareFormatPoseType(newPostType, RobotAxisTeachingPositionsDataType));
                RobotAxisTeachingPositionsDataType = newPostType;
            }

            // #### SUB FILE #### Update Robot Configuration for current point, if any (points ***P / ***C / ***F)
            RobotAxisTeachingPositions.StreamWriter.Write(FormatRobotConfiguration(point));

            // #### SUB FILE #### Output Position Data For Current Point (points ... *Pnnnn and *EC... / *BC...)
            previousPathNode = PointManager.PreviousPoint(point, operation);
            // The previous or next point may be null at the ends of an operation; conditions 1, 2
            // and 4 test for null before reading MoveType.
            nextPathNode = PointManager.NextPoint(point, operation);

            // Condition 1 : Current Point Is At The Middle Of The Arc
            if (PointManager.IsArcMiddlePoint(point) && (previousPathNode == null || PointManager.MoveType(previousPathNode) != MoveType.Circular))
            {
                // #### SUB FILE #### First Arc Point
                RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(previousPathNode, operation));

                // #### MAIN FILE #### Open Move Line Tag 
                Moves.Write(FormatMoveLinePrefix(point, operation));

                // #### MAIN FILE #### Output Robot Teaching Positions Move
                Moves.Write($@"{FormatInterpolationType(MoveType.Linear)}"
                    + FormatUserCoordinateNumberInTeachingPositionMove(point, operation)
                    + $@" C{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[0] - 1)}");

                // External axes for the repeated start point come from previousPathNode, matching
                // the robot data just written. Example: with the C counter at 10, this line uses C
                // number 10, the next copy 11 and the middle point 12.
                OutputAxesInRobotGroupAsTeachingPosition(previousPathNode, operation);

                // #### MAIN FILE #### Output Speed Data
                Moves.Write(FormatPlaySpeed(previousPathNode, operation));

                // #### MAIN FILE #### Output External Axis Teaching Position Move
                OutputAxesOutsideRobotGroupAsTeachingPosition(previousPathNode, operation);

                Moves.WriteLine(); // End of move line after all data are out

                // #### SUB FILE #### Second Arc Point
                RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(previousPathNode, operation));

                // #### MAIN FILE #### Output Robot Teaching Positions Move
                Moves.Write($@"{FormatInterpolationType(MoveType.Circular)}"
                    + FormatUserCoordinateNumberInTeachingPositionMove(point, operation)
                    + $@" C{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[0] - 1)}");

                // Second copy of the start point, now with MOVC and its own C, BC and EC numbers,
                // so the arc has three recorded points.
                OutputAxesInRobotGroupAsTeachingPosition(previousPathNode, operation);

                // #### MAIN FILE #### Output Speed Data
                Moves.Write(FormatPlaySpeed(previousPathNode, operation));

                // #### MAIN FILE #### Output External Axis Teaching Position Move
                OutputAxesOutsideRobotGroupAsTeachingPosition(previousPathNode, operation);

                Moves.WriteLine(); // End of move line after all data are out

                // #### SUB FILE #### Third Arc Point
                RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(point, operation));

                // #### MAIN FILE #### Output Robot Teaching Positions Move
                Moves.Write(FormatRobotAxisTeachingPositionMove(point, operation));

                // The middle point itself, with PL; cases 1, 3 and 4 write no inline events or
                // suffix on their lines.
                OutputAxesInRobotGroupAsTeachingPosition(point, operation);

                // #### MAIN FILE #### Output Speed Data
                Moves.Write(FormatPlaySpeed(point, operation));
                // #### MAIN FILE #### Output Position Level Data
                Moves.Write(FormatPositionLevel(point, operation));

                // #### MAIN FILE #### Output External Axis Teaching Position Move
                OutputAxesOutsideRobotGroupAsTeachingPosition(point, operation);

                Moves.WriteLine(); // End of move line after all data are out
            }
            // Condition 2 : It's the last point of the program or the next point is not circular
            else if (nextPathNode == null || PointManager.MoveType(nextPathNode) != MoveType.Circular)
            {
                // #### SUB FILE #### First Arc Point
                RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(point, operation));

                // #### MAIN FILE #### Output Robot Teaching Positions Move
                Moves.Write(FormatRobotAxisTeachingPositionMove(point, operation));

                // First line reaches the arc end with MOVC, taken from the point's own move type.
                OutputAxesInRobotGroupAsTeachingPosition(point, operation);

                // #### MAIN FILE #### Output Speed Data
                Moves.Write(FormatPlaySpeed(point, operation));
                // #### MAIN FILE #### Output Position Level Data
                Moves.Write(FormatPositionLevel(point, operation));

                // #### MAIN FILE #### Output External Axis Teaching Position Move
                OutputAxesOutsideRobotGroupAsTeachingPosition(point, operation);

                Moves.WriteLine(); // End of move line after all data are out

                // #### SUB FILE #### Second Arc Point
                RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(point, operation));

                // #### MAIN FILE #### Output Robot Teaching Positions Move
                Moves.Write($@"{FormatInterpolationType(MoveType.Linear)}"
                    + FormatUserCoordinateNumberInTeachingPositionMove(point, operation)
                    + $@" C{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[0] - 1)}");

                // Second copy of the end point as MOVL, with a fresh C number. Only this line
                // carries inline events and the suffix.
                OutputAxesInRobotGroupAsTeachingPosition(point, operation);

                // #### MAIN FILE #### Output Speed Data
                Moves.Write(FormatPlaySpeed(point, operation));

                // #### MAIN FILE #### Output External Axis Teaching Position Move
                OutputAxesOutsideRobotGroupAsTeachingPosition(point, operation);

                // #### MAIN FILE #### Output Events (points MOV \ NOP / MOV \ NOP)
                OutputAllSelectedEvents(point, operation, EventIndex.Inline);

                // #### MAIN FILE #### Close Move Line Tag
                Moves.Write(FormatMoveLineSuffix(point, operation));

                Moves.WriteLine(); // End of move line after all data are out
            }
            // Condition 3 : Previous and next points are arc middle points (consecutive arcs)
            else if (PointManager.IsArcMiddlePoint(previousPathNode) && PointManager.IsArcMiddlePoint(nextPathNode))
            {
                // The controller type decides whether the joint between two arcs needs three lines
                // or one tagged line. Types other than 0 to 2 match no case and write nothing
                // here.
                switch (MotomanProcessorSwitches.GetControllerType(CellSettingsNode))
                {
                    // Types 0 and 1, and type 2 without FPT, write three lines at the joining
                    // point, each with a fresh C number: MOVC ends the first arc, MOVL follows,
                    // and MOVC starts the next.
                    case 0:
                    case 1:
                    case 2 when (!MotomanProcessorSwitches.GetIsCircularMoveTechnologyUsingFpt(CellSettingsNode)):
                        // #### SUB FILE #### First Arc Point (duplicate of the current point)
                        RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(point, operation));

                        // #### MAIN FILE #### Output Robot Teaching Positions Move
                        Moves.Write(FormatRobotAxisTeachingPositionMove(point, operation));

                        OutputAxesInRobotGroupAsTeachingPosition(point, operation);

                        // #### MAIN FILE #### Output Speed Data
                        Moves.Write(FormatPlaySpeed(point, operation));
                        // #### MAIN FILE #### Output Position Level Data
                        Moves.Write(FormatPositionLevel(point, operation));

                        // #### MAIN FILE #### Output External Axis Teaching Position Move
                        OutputAxesOutsideRobotGroupAsTeachingPosition(point, operation);

                        Moves.WriteLine(); // End of move line after all data are out

                        // #### SUB FILE #### Second Arc Point (same as current point)
                        RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(point, operation));

                        // #### MAIN FILE #### Output Robot Teaching Positions Move
                        Moves.Write($@"{FormatInterpolationType(MoveType.Linear)}"
                            + FormatUserCoordinateNumberInTeachingPositionMove(point, operation)
                            + $@" C{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[0] - 1)}");

                        OutputAxesInRobotGroupAsTeachingPosition(point, operation);

                        // #### MAIN FILE #### Output Speed Data
                        Moves.Write(FormatPlaySpeed(point, operation));

                        // #### MAIN FILE #### Output External Axis Teaching Position Move
                        OutputAxesOutsideRobotGroupAsTeachingPosition(point, operation);

                        // #### MAIN FILE #### Close Move Line Tag
                        Moves.Write(FormatMoveLineSuffix(point, operation));

                        Moves.WriteLine(); // End of move line after all data are out

                        // #### SUB FILE #### Third Arc Point (same as current point)
                        RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(point, operation));

                        // #### MAIN FILE #### Output Robot Teaching Positions Move
                        Moves.Write(FormatRobotAxisTeachingPositionMove(point, operation));

                        OutputAxesInRobotGroupAsTeachingPosition(point, operation);

                        // #### MAIN FILE #### Output Speed Data
                        Moves.Write(FormatPlaySpeed(point, operation));
                        // #### MAIN FILE #### Output Position Level Data
                        Moves.Write(FormatPositionLevel(point, operation));

                        // #### MAIN FILE #### Output External Axis Teaching Position Move
                        OutputAxesOutsideRobotGroupAsTeachingPosition(point, operation);

                        Moves.WriteLine(); // End of move line after all data are out
                        break;

                    // Type 2 with FPT replaces the three lines with a single MOVC tagged with
                    // ArcEndPointTag, using one C number.
                    case 2 when (MotomanProcessorSwitches.GetIsCircularMoveTechnologyUsingFpt(CellSettingsNode)):
                        // #### SUB FILE #### Second Arc Point
                        RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(point, operation));

                        // #### MAIN FILE #### Output Robot Teaching Positions Move
                        Moves.Write(FormatInterpolationType(MoveType.Circular)
                            + FormatUserCoordinateNumberInTeachingPositionMove(point, operation)
                            + $@" C{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[0] - 1)}");

                        OutputAxesInRobotGroupAsTeachingPosition(point, operation);

                        // #### MAIN FILE #### Output Speed Data
                        Moves.Write(FormatPlaySpeed(point, operation));

                        // #### MAIN FILE #### Output Position Level Data
                        Moves.Write(FormatPositionLevel(point, operation));

                        // #### MAIN FILE #### Output Arc End Point Tag
                        Moves.Write($@" {ArcEndPointTag}");

                        // #### MAIN FILE #### Output External Axis Teaching Position Move
                        OutputAxesOutsideRobotGroupAsTeachingPosition(point, operation);

                        Moves.WriteLine(); // End of move line after all data are out
                        break;

                }
            }
            // Condition 4 : Current point is the middle of the arc, previous and next points are circular
            else if (PointManager.IsArcMiddlePoint(point) && previousPathNode != null && PointManager.MoveType(previousPathNode) == MoveType.Circular && nextPathNode != null && PointManager.MoveType(nextPathNode) == MoveType.Circular)
            {
                // #### SUB FILE #### First Arc Point (duplicate of the current point)
                RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(point, operation));

                // #### MAIN FILE #### Output Robot Teaching Positions Move
                Moves.Write(FormatRobotAxisTeachingPositionMove(point, operation));

                // A middle point between two circular neighbours needs only one MOVC line, since
                // the surrounding points already supply the arc's ends.
                OutputAxesInRobotGroupAsTeachingPosition(point, operation);

                // #### MAIN FILE #### Output Speed Data
                Moves.Write(FormatPlaySpeed(point, operation));

                // #### MAIN FILE #### Output Position Level Data
                Moves.Write(FormatPositionLevel(point, operation));

                // #### MAIN FILE #### Output External Axis Teaching Position Move
                OutputAxesOutsideRobotGroupAsTeachingPosition(point, operation);

                Moves.WriteLine(); // End of move line after all data are out
            }
            #endregion
        }

        /// <summary>
        /// Same sequence as OutputLinearMove. It always uses FormatPositionLevel, so joint moves
        /// can carry PL but never PD.
        /// </summary>
        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            #region Joint DATA
            // #### SUB FILE #### Update robot pose type if required (points ***P \ ***C / ***F)
            if (MotomanProcessorSwitches.GetJointSpaceMoveOutputVariables(CellSettingsNode) == 1)//1 = Output EXTERNAL Axis Teaching Positions
            {
                MotomanPostype newPostType = GetRobotPostype();
                RobotAxisTeachingPositions.StreamWriter.Write(CompareFormatPoseType(newPostType, RobotAxisTeachingPositionsDataType));
                RobotAxisTeachingPositionsDataType = newPostType;
            }

            // #### SUB FILE #### Update Robot Configuration for current point, if any (points ***P / ***C / ***F)
            RobotAxisTeachingPositions.StreamWriter.Write(FormatRobotConfiguration(point));

            // #### SUB FILE #### Output Position Data For Current Point (points ... *Pnnnn and *EC... / *BC...)
            RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(point, operation));

            // #### MAIN FILE #### Open Move Line Tag (points NOP / MOV / MOV / NOP )
            Moves.Write(FormatMoveLinePrefix(point, operation));

            // #### MAIN FILE #### Output Robot Teaching Positions Move
            Moves.Write(FormatRobotAxisTeachingPositionMove(point, operation));

            OutputAxesInRobotGroupAsTeachingPosition(point, operation);

            // #### MAIN FILE #### Output Speed Data
            Moves.Write(FormatPlaySpeed(point, operation));

            // #### MAIN FILE #### Output Position Level Data
            Moves.Write(FormatPositionLevel(point, operation));

            OutputAxesOutsideRobotGroupAsTeachingPosition(point, operation);

            // #### MAIN FILE #### Output Events (points MOV \ NOP / MOV \ NOP)
            OutputAllSelectedEvents(point, operation, EventIndex.Inline);

            // #### MAIN FILE #### Close Move Line Tag (points NOP / MOV / MOV / NOP )
            Moves.Write(FormatMoveLineSuffix(point, operation));

            Moves.WriteLine(); // End of move line after all data are out
            #endregion
        }
        /// <summary>
        /// Joint space moves branch on GetJointSpaceMoveOutputVariables. Value 0 writes a P
        /// variable (with BP and EX) in PULSE; any other value writes a C teaching position in
        /// PULSE. Both branches then add inline events and the suffix and close the line.
        /// </summary>
        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            //If output in Joint Space Variables
            if (MotomanProcessorSwitches.GetJointSpaceMoveOutputVariables(CellSettingsNode) == 0)//0 = Output EXTERNAL Axis Position Variables
            {
                #region Joint Position Variable DATA
                // #### SUB FILE ####  Update external axis teaching positions pose type if required (points PC/PU/**E)
                RobotAxisPositionVariables.StreamWriter.Write(CompareFormatPoseType(MotomanPostype.Pulse, RobotAxisPositionVariableSpaceDataType));
                // The P section tracks its own pose type, always PULSE here. POSTYPE PULSE lines
                // therefore appear once per job, after EndPostFile has reset the type to
                // Undefined.
                RobotAxisPositionVariableSpaceDataType = MotomanPostype.Pulse;

                // #### SUB FILE #### Output Joint position data (points Pnnnn=Jn+n.nnn ... and [*EX...=Jn+n.nnn BX...=Jn+n.nnn])
                RobotAxisPositionVariables.StreamWriter.WriteLine(FormatRobotAxisPositionVariableData(point, operation));

                // #### MAIN FILE #### Open Move Line Tag (points NOP / MOV / MOV / NOP )
                Moves.Write(FormatMoveLinePrefix(point, operation));

                // #### MAIN FILE #### Output Robot Teaching Positions Move
                Moves.Write(FormatRobotAxisPositionVariableMove(point, operation));

                // Rail BP and in-group station EX go on the same line as the P number.
                OutputExternalAxesInRobotGroupAsPositionVariable(point, operation);

                // #### MAIN FILE #### Output Speed Data
                Moves.Write(FormatPlaySpeed(point, operation));

                // #### MAIN FILE #### Output Position Level Data
                Moves.Write(FormatPositionLevel(point, operation));

                // #### MAIN FILE #### Output External Axis Position Variable Move
                OutputExternalAxesOutsideRobotGroupAsPositionVariable(point, operation);
                #endregion
            }
            //If output in Joint Space Teaching Positions
            else
            {
                #region Joint Teaching Position DATA
                // #### SUB FILE #### Update robot axis teaching positions pose type if required (points PC/PU/PJ/**P)
                RobotAxisTeachingPositions.StreamWriter.Write(CompareFormatPoseType(MotomanPostype.Pulse, RobotAxisTeachingPositionsDataType));

                // The teaching-position type is shared with the linear, circular and joint move
                // methods. Switching between a RECTAN move and a joint space move therefore writes
                // a new POSTYPE pair each time.
                RobotAxisTeachingPositionsDataType = MotomanPostype.Pulse;
                // #### SUB FILE #### Output Joint position data (points Pnnnn=+nnnn, ... and [*EC.../*BC...=Jn+n.nnn])
                RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(point, operation));

                // #### MAIN FILE #### Open Move Line Tag (points NOP / MOV / MOV / NOP )
                Moves.Write(FormatMoveLinePrefix(point, operation));

                // #### SUB FILE #### Output Robot Teaching Positions Move
                Moves.Write(FormatRobotAxisTeachingPositionMove(point, operation));
                OutputAxesInRobotGroupAsTeachingPosition(point, operation);

                // #### MAIN FILE #### Output Speed Data
                Moves.Write(FormatPlaySpeed(point, operation));

                // #### MAIN FILE #### Output Position Level Data
                Moves.Write(FormatPositionLevel(point, operation));

                // #### MAIN FILE #### Output External Axis Teaching Position Move
                OutputAxesOutsideRobotGroupAsTeachingPosition(point, operation);

                #endregion
            }
            // #### MAIN FILE #### Output Events (points MOV \ NOP / MOV \ NOP)
            OutputAllSelectedEvents(point, operation, EventIndex.Inline);

            // #### MAIN FILE #### Close Move Line Tag (points NOP / MOV / MOV / NOP )
            Moves.Write(FormatMoveLineSuffix(point, operation));

            Moves.WriteLine(); // End of move line after all data are out

        }
        /// <summary>
        /// After-point events get their own line after the move line closed by the Output*Move
        /// method.
        /// </summary>
        internal override void RunAfterPointOutput(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.AfterPoint);
        }
        /// <summary>
        /// Closes jobs after the last point. EndPostFile handles the current job or last sub-job.
        /// In split mode, EndMainPostFile then runs for each ancestor from its parent up to, but
        /// not including, MainPostFile.Parent.
        /// </summary>
        internal override void RunAfterProgramOutput()
        {
            // Read last operation node and last path node
            CbtNode lastOperationNode = ProgramManager.GetOperationNodes(ProgramNode).Last();
            PathNode lastPathNode = OperationManager.GetLastPoint(lastOperationNode);

            if (MotomanProcessorSwitches.GetMaximumNumberOfPointsPerFile(CellSettingsNode) <= 0) // No maximum points per file
            {
                EndPostFile(CurrentPostFile, lastOperationNode, lastPathNode);
            }
            else // There is a maximum points per file
            {
                EndPostFile(CurrentPostFile, lastOperationNode, lastPathNode);

                // Write footer data for main post file
                for (PostFile currentParent = CurrentPostFile.Parent; currentParent != MainPostFile.Parent; currentParent = currentParent.Parent)
                {
                    // With one intermediate parent, the loop usually runs once, for the file named
                    // after the program.
                    EndMainPostFile(currentParent, lastOperationNode, lastPathNode);
                }
            }
        }

        #region Methods that format position data and position variable

        #region Methods with calls to post processor switches and user fields

        /// <summary>
        /// Converts the six robot joint angles to pulses: zero pulse plus angle times the
        /// degree-to-pulse factor, per joint. Joints are found by a name containing "J1" to "J6".
        /// Example: J2 at 30 degrees with factor 100 and zero pulse 0 gives 3000 before
        /// PulseFormatted. Single throws unless exactly one robot joint name contains each tag.
        /// </summary>
        internal virtual string FormatJointSpaceValues(PathNode point)
        {
            return FormatManagerMotoman.PulseFormatted(MotomanProcessorSwitches.GetJ1ZeroPulseValue(CellSettingsNode)
                + PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J1")).Name])
                * MotomanProcessorSwitches.GetJ1DegToPulseFactor(CellSettingsNode)) + @"," +
                FormatManagerMotoman.PulseFormatted(MotomanProcessorSwitches.GetJ2ZeroPulseValue(CellSettingsNode)
                + PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J2")).Name])
                * MotomanProcessorSwitches.GetJ2DegToPulseFactor(CellSettingsNode)) + @"," +
                FormatManagerMotoman.PulseFormatted(MotomanProcessorSwitches.GetJ3ZeroPulseValue(CellSettingsNode)
                + PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J3")).Name])
                * MotomanProcessorSwitches.GetJ3DegToPulseFactor(CellSettingsNode)) + @"," +
                FormatManagerMotoman.PulseFormatted(MotomanProcessorSwitches.GetJ4ZeroPulseValue(CellSettingsNode)
                + PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J4")).Name])
                * MotomanProcessorSwitches.GetJ4DegToPulseFactor(CellSettingsNode)) + @"," +
                FormatManagerMotoman.PulseFormatted(MotomanProcessorSwitches.GetJ5ZeroPulseValue(CellSettingsNode)
                + PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J5")).Name])
                * MotomanProcessorSwitches.GetJ5DegToPulseFactor(CellSettingsNode)) + @"," +
                FormatManagerMotoman.PulseFormatted(MotomanProcessorSwitches.GetJ6ZeroPulseValue(CellSettingsNode)
                + PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J6")).Name])
                * MotomanProcessorSwitches.GetJ6DegToPulseFactor(CellSettingsNode));
        }
        /// <summary>
        /// Returns "sta_w,sta_e,sta_s". sta_s and sta_e come from CachedRobotConfig, not from the
        /// point argument: 1 for RIGHTY and for BELOW. Only the wrist bit on controller types other
        /// than 2 reads the point's own J4 angle.
        /// </summary>
        internal virtual string StatusBits(PathNode point)
        {
            var sta_s = CachedRobotConfig.BaseConfiguration == @BaseConfig.RIGHTY ? 1 : 0;
            var sta_e = CachedRobotConfig.ElbowConfiguration == @ElbowConfig.BELOW ? 1 : 0;

            //Status bit 4 depends on the controller type:
            //for some controllers it is set by joint 4 angle,
            //for others it depends on the wrist configuration of UP/DOWN
            var currentControllerType = MotomanProcessorSwitches.GetControllerType(CellSettingsNode);
            int sta_w = 0;
            if (currentControllerType == 2)
            {
                sta_w = CachedRobotConfig.WristConfiguration == @WristConfig.DOWN ? 1 : 0;
            }
            else
            {
                double j4Angle = PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J4")).Name]);
                // The wrist bit is 1 when J4 is in (90, 270] or (-270, -90]. Example: 120 and -100
                // give 1; 90 and 45 give 0.
                sta_w = ((j4Angle > 90.0f && j4Angle <= 270.0f) || (j4Angle > -270.0f && j4Angle <= -90.0f) ? 1 : 0);
            }
            return $@"{sta_w},{sta_e},{sta_s}";
        }
        /// <summary>
        /// Each turn bit is 0 when the angle is in (-180, 180] and 1 otherwise, returned in the
        /// order J4, J6, J1. Example: J6 at 200 gives 1, J1 at -180 gives 1, J4 at 180 gives 0.
        /// </summary>
        internal virtual string TurnBits(PathNode point)
        {
            var turn_1 = (PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J1")).Name]) > -180.0f && PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J1")).Name]) <= 180.0f ? 0 : 1);
            var turn_4 = (PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J4")).Name]) > -180.0f && PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J4")).Name]) <= 180.0f ? 0 : 1);
            var turn_6 = (PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J6")).Name]) > -180.0f && PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains(@"J6")).Name]) <= 180.0f ? 0 : 1);
            return $@"{turn_4},{turn_6},{turn_1}";
        }
        /// <summary>
        /// Takes the path point frame expressed in the user frame. Under RTCP with inverse
        /// coordinates, the frame, after the optional extra tool rotation, is inverted and the
        /// inverse's translation is written. Example: a frame only translated by (10, 0, 0) is
        /// written as -10, 0, 0.
        /// </summary>
        internal virtual string FormatPosition(PathNode point, CbtNode operation)
        {
            Matrix4X4 toolFrameInUserFrame = PointManager.PathPointFrameInUserFrame(point, operation, SceneCbtRoot);
            var position = toolFrameInUserFrame.Position;

            if (IsRtcp && IsInversePointCoordinates)
            {
                if (EnableToolFrameExtraRotation)
                {
                    toolFrameInUserFrame.Orientation *= ToolFrameExtraRotation;
                }
                toolFrameInUserFrame = toolFrameInUserFrame.GetInverse();
                position = toolFrameInUserFrame.Position;
            }

            return FormatManagerMotoman.Formatted(position.X) + "," + FormatManagerMotoman.Formatted(position.Y) + "," + FormatManagerMotoman.Formatted(position.Z);
        }
        /// <summary>
        /// The extra tool rotation applies whenever enabled, while FormatPosition applies it only
        /// in the inverse branch. Under RTCP with inverse coordinates the frame is then inverted.
        /// RobotFormatter.MatrixToEuler gives the three angles written after the position.
        /// </summary>
        internal virtual string FormatOrientation(PathNode point, CbtNode operation)
        {
            Matrix4X4 toolFrameInUserFrame = PointManager.PathPointFrameInUserFrame(point, operation, SceneCbtRoot);

            if (EnableToolFrameExtraRotation)
            {
                toolFrameInUserFrame.Orientation *= ToolFrameExtraRotation;
            }

            if (IsRtcp && IsInversePointCoordinates)
            {
                toolFrameInUserFrame = toolFrameInUserFrame.GetInverse();
            }

            Vector3 eulerAngles = RobotFormatter.MatrixToEuler(toolFrameInUserFrame);
            return FormatManagerMotoman.Formatted(eulerAngles[0]) + "," + FormatManagerMotoman.Formatted(eulerAngles[1]) + "," + FormatManagerMotoman.Formatted(eulerAngles[2]);
        }
        /// <summary>
        /// Linear and circular moves with rotaries use MOVL/MOVC when the rotary is in the robot
        /// group and SMOVL/SMOVC otherwise. Without rotaries, RTCP gives EIMOVL/EIMOVC. Joint moves
        /// are always MOVJ; any other move type gives an empty string.
        /// </summary>
        internal virtual string FormatInterpolationType(MoveType moveType)
        {
            switch (moveType)
            {
                case MoveType.Joint:
                    return $@"MOVJ";
                case MoveType.Linear:
                    if (Rotaries.Any())
                    {
                        return IsExternalRotaryInRobotGroup ? $@"MOVL" : $@"SMOVL";
                    }
                    else
                    {
                        return (!IsRtcp) ? $@"MOVL" : $@"EIMOVL";
                    }
                case MoveType.Circular:
                    if (Rotaries.Any())
                    {
                        return IsExternalRotaryInRobotGroup ? $@"MOVC" : $@"SMOVC";
                    }
                    else
                    {
                        return (!IsRtcp) ? $@"MOVC" : $@"EIMOVC";
                    }
                default:
                    return string.Empty;
            }
        }
        #endregion

        #region Methods to format data
        /// <summary>
        /// Writes a RECTAN pose only when robot output is RECTAN and the point's motion type is not
        /// Joint; otherwise it writes six pulses. The post-increment returns the current number and
        /// then advances the counter. Example: counter 7 writes number 7 and becomes 8, and
        /// FormatRobotAxisTeachingPositionMove then refers to 8 - 1 = 7.
        /// </summary>
        internal virtual string FormatRobotAxisTeachingPositionData(PathNode point, CbtNode operation)
        {
            return $@"C{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[0]++)}=" +
                ((MotomanProcessorSwitches.GetRobotOutputFormat(CellSettingsNode) == 0 && PointManager.PathSetting(point).MotionType != DeviceMotionType.Joint)//0 = Cartesian Space (RECTAN) 
                ? FormatPosition(point, operation) + @"," +
                FormatOrientation(point, operation)
                : FormatJointSpaceValues(point));
        }

        /// <summary>
        /// Up to three rail values. Base format 1 gives pulses as angle times factor plus zero
        /// pulse; other formats give the plain joint value. Empty slots are dropped before joining,
        /// so with only E1 and E3 mapped the line holds two values.
        /// </summary>
        internal virtual string FormatBaseAxisTeachingPositionData(PathNode point, CbtNode operation)
        {
            var fields = new string[3];
            fields[0] = BaseAxes[0].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : (MotomanProcessorSwitches.GetBaseOutputFormat(CellSettingsNode) == 1  //1 = Joint space (PULSE)
                        ? FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, BaseAxes[0].Value) * MotomanProcessorSwitches.GetBase1DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetBase1ZeroPulseValue(CellSettingsNode))
                        : FormatManagerMotoman.Formatted(PointManager.JointValue(point, BaseAxes[0].Value)));

            fields[1] = BaseAxes[1].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : (MotomanProcessorSwitches.GetBaseOutputFormat(CellSettingsNode) == 1  //1 = Joint space (PULSE)
                        ? FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, BaseAxes[1].Value) * MotomanProcessorSwitches.GetBase2DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetBase2ZeroPulseValue(CellSettingsNode))
                        : FormatManagerMotoman.Formatted(PointManager.JointValue(point, BaseAxes[1].Value)));

            fields[2] = BaseAxes[2].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : (MotomanProcessorSwitches.GetBaseOutputFormat(CellSettingsNode) == 1  //1 = Joint space (PULSE)
                        ? FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, BaseAxes[2].Value) * MotomanProcessorSwitches.GetBase3DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetBase3ZeroPulseValue(CellSettingsNode))
                        : FormatManagerMotoman.Formatted(PointManager.JointValue(point, BaseAxes[2].Value)));

            return $@"BC{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[1]++)}=" + String.Join(",", fields.Where(s => !String.IsNullOrEmpty(s)));
        }

        /// <summary>
        /// Up to four station values: plain angles for station format 0, pulses (angle times factor
        /// plus zero pulse) otherwise. Unmapped slots are left out of the list.
        /// </summary>
        internal virtual string FormatStationAxisTeachingPositionData(PathNode point, CbtNode operation)
        {
            var fields = new string[4];
            if (MotomanProcessorSwitches.GetStationOutputFormat(CellSettingsNode) == 0)//0 = ANGLE
            {
                fields[0] = StationAxes[0].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.Formatted(PointManager.JointValue(point, StationAxes[0].Value));
                fields[1] = StationAxes[1].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.Formatted(PointManager.JointValue(point, StationAxes[1].Value));
                fields[2] = StationAxes[2].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.Formatted(PointManager.JointValue(point, StationAxes[2].Value));
                fields[3] = StationAxes[3].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.Formatted(PointManager.JointValue(point, StationAxes[3].Value));
            }
            else//1 = Joint space (PULSE)
            {
                fields[0] = StationAxes[0].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, StationAxes[0].Value) * MotomanProcessorSwitches.GetStation1DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetStation1ZeroPulseValue(CellSettingsNode));
                fields[1] = StationAxes[1].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, StationAxes[1].Value) * MotomanProcessorSwitches.GetStation2DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetStation2ZeroPulseValue(CellSettingsNode));
                fields[2] = StationAxes[2].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, StationAxes[2].Value) * MotomanProcessorSwitches.GetStation3DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetStation3ZeroPulseValue(CellSettingsNode));
                fields[3] = StationAxes[3].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, StationAxes[3].Value) * MotomanProcessorSwitches.GetStation4DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetStation4ZeroPulseValue(CellSettingsNode));
            }
            return $@"EC{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[2]++)}=" + String.Join(",", fields.Where(s => !String.IsNullOrEmpty(s)));


        }

        /// <summary>
        /// Same pose choice as FormatRobotAxisTeachingPositionData, numbered from the P counter,
        /// which starts at the user's starting location instead of 0.
        /// </summary>
        internal virtual string FormatRobotAxisPositionVariableData(PathNode point, CbtNode operation)
        {
            return $@"P{FormatManagerMotoman.PositionVariableNumberFormatted(NumberOfPositionDataItems[3]++)}=" +
                ((MotomanProcessorSwitches.GetRobotOutputFormat(CellSettingsNode) == 0 && PointManager.PathSetting(point).MotionType != DeviceMotionType.Joint)//0 = Cartesian Space (RECTAN) 
                ? FormatPosition(point, operation) + @"," +
                FormatOrientation(point, operation)
                : FormatJointSpaceValues(point));
        }
        /// <summary>
        /// BP counterpart of FormatBaseAxisTeachingPositionData, with the same per-slot conversion,
        /// numbered from counter 4.
        /// </summary>
        internal virtual string FormatBaseAxisPositionVariableData(PathNode point, CbtNode operation)
        {
            var fields = new string[3];
            fields[0] = BaseAxes[0].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : (MotomanProcessorSwitches.GetBaseOutputFormat(CellSettingsNode) == 1  //1 = Joint space (PULSE)
                        ? FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, BaseAxes[0].Value) * MotomanProcessorSwitches.GetBase1DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetBase1ZeroPulseValue(CellSettingsNode))
                        : FormatManagerMotoman.Formatted(PointManager.JointValue(point, BaseAxes[0].Value)));

            fields[1] = BaseAxes[1].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : (MotomanProcessorSwitches.GetBaseOutputFormat(CellSettingsNode) == 1  //1 = Joint space (PULSE)
                        ? FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, BaseAxes[1].Value) * MotomanProcessorSwitches.GetBase2DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetBase2ZeroPulseValue(CellSettingsNode))
                        : FormatManagerMotoman.Formatted(PointManager.JointValue(point, BaseAxes[1].Value)));

            fields[2] = BaseAxes[2].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : (MotomanProcessorSwitches.GetBaseOutputFormat(CellSettingsNode) == 1  //1 = Joint space (PULSE)
                        ? FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, BaseAxes[2].Value) * MotomanProcessorSwitches.GetBase3DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetBase3ZeroPulseValue(CellSettingsNode))
                        : FormatManagerMotoman.Formatted(PointManager.JointValue(point, BaseAxes[2].Value)));

            return $@"BP{FormatManagerMotoman.PositionVariableNumberFormatted(NumberOfPositionDataItems[4]++)}=" + String.Join(",", fields.Where(s => !String.IsNullOrEmpty(s)));

        }
        /// <summary>
        /// EX counterpart of FormatStationAxisTeachingPositionData, numbered from counter 5.
        /// </summary>
        internal virtual string FormatStationAxisPositionVariableData(PathNode point, CbtNode operation)
        {
            var fields = new string[4];
            if (MotomanProcessorSwitches.GetStationOutputFormat(CellSettingsNode) == 0)//0 = ANGLE
            {
                fields[0] = StationAxes[0].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.Formatted(PointManager.JointValue(point, StationAxes[0].Value));
                fields[1] = StationAxes[1].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.Formatted(PointManager.JointValue(point, StationAxes[1].Value));
                fields[2] = StationAxes[2].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.Formatted(PointManager.JointValue(point, StationAxes[2].Value));
                fields[3] = StationAxes[3].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.Formatted(PointManager.JointValue(point, StationAxes[3].Value));
            }
            else//1 = Joint space (PULSE)
            {
                fields[0] = StationAxes[0].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, StationAxes[0].Value) * MotomanProcessorSwitches.GetStation1DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetStation1ZeroPulseValue(CellSettingsNode));
                fields[1] = StationAxes[1].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, StationAxes[1].Value) * MotomanProcessorSwitches.GetStation2DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetStation2ZeroPulseValue(CellSettingsNode));
                fields[2] = StationAxes[2].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, StationAxes[2].Value) * MotomanProcessorSwitches.GetStation3DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetStation3ZeroPulseValue(CellSettingsNode));
                fields[3] = StationAxes[3].Equals(default(KeyValuePair<string, int>))
                    ? string.Empty
                    : FormatManagerMotoman.PulseFormatted(PointManager.JointValue(point, StationAxes[3].Value) * MotomanProcessorSwitches.GetStation4DegreeToPulseFactor(CellSettingsNode) + MotomanProcessorSwitches.GetStation4ZeroPulseValue(CellSettingsNode));
            }

            return $@"EX{FormatManagerMotoman.PositionVariableNumberFormatted(NumberOfPositionDataItems[5]++)}=" + String.Join(",", fields.Where(s => !String.IsNullOrEmpty(s)));

        }
        #endregion

        #endregion
        #region Methods that format axis groups
        /// <summary>
        /// Rails always join the robot's move line. Rotaries join here only when
        /// IsExternalRotaryInRobotGroup is true; otherwise the Outside variant handles them after
        /// speed and level.
        /// </summary>
        internal virtual void OutputExternalAxesInRobotGroupAsPositionVariable(PathNode point, CbtNode operation)
        {
            if (ExternalAxesJoints.Any())
            {
                if (Rails.Any())
                {
                    BaseAxisPositionVariables.StreamWriter.WriteLine(FormatBaseAxisPositionVariableData(point, operation));
                    Moves.Write(FormatBaseAxisPositionVariableMove(point, operation));     // " BP(n)"                 
                }
                if (Rotaries.Any() && IsExternalRotaryInRobotGroup)
                {
                    StationAxisPositionVariables.StreamWriter.WriteLine(FormatStationAxisPositionVariableData(point, operation));
                    Moves.Write(FormatStationAxisPositionVariableMove(point, operation));   // " EX(n)"
                }
            }
        }
        /// <summary>
        /// Only rotaries outside the robot group are written here, so each station axis is output
        /// exactly once per point across the In and Outside variants.
        /// </summary>
        internal virtual void OutputExternalAxesOutsideRobotGroupAsPositionVariable(PathNode point, CbtNode operation)
        {
            if (ExternalAxesJoints.Any())
            {
                if (Rotaries.Any() && !IsExternalRotaryInRobotGroup)
                {
                    StationAxisPositionVariables.StreamWriter.WriteLine(FormatStationAxisPositionVariableData(point, operation));
                    Moves.Write(FormatStationAxisPositionVariableMove(point, operation));   // " EX(n)"
                }
            }
        }
        /// <summary>
        /// Teaching-position version of OutputExternalAxesInRobotGroupAsPositionVariable: each data
        /// line is written before its move text, which reads the counter minus one.
        /// </summary>
        internal virtual void OutputAxesInRobotGroupAsTeachingPosition(PathNode point, CbtNode operation)
        {
            if (ExternalAxesJoints.Any())
            {
                if (Rails.Any())
                {
                    BaseAxisTeachingPositions.StreamWriter.WriteLine(FormatBaseAxisTeachingPositionData(point, operation));
                    Moves.Write(FormatBaseAxisTeachingPositionMove(point, operation));     // " BC(n)"
                }
                if (Rotaries.Any() && IsExternalRotaryInRobotGroup)
                {
                    StationAxisTeachingPositions.StreamWriter.WriteLine(FormatStationAxisTeachingPositionData(point, operation));
                    Moves.Write(FormatStationAxisTeachingPositionMove(point, operation));   // " EC(n)"
                }
            }
        }
        /// <summary>
        /// Teaching-position version for stations outside the robot group, written after speed and
        /// level as "+MOVJ EC...".
        /// </summary>
        internal virtual void OutputAxesOutsideRobotGroupAsTeachingPosition(PathNode point, CbtNode operation)
        {
            if (ExternalAxesJoints.Any())
            {
                if (Rotaries.Any() && !IsExternalRotaryInRobotGroup)
                {
                    StationAxisTeachingPositions.StreamWriter.WriteLine(FormatStationAxisTeachingPositionData(point, operation));
                    Moves.Write(FormatStationAxisTeachingPositionMove(point, operation));   // " EC(n)"
                }
            }
        }
        #endregion
        #region Methods that format move data
        /// <summary>
        /// Combines interpolation, an optional UF# part and the last C number. It must follow
        /// FormatRobotAxisTeachingPositionData for the same point, or it points at the previous
        /// record.
        /// </summary>
        internal virtual string FormatRobotAxisTeachingPositionMove(PathNode point, CbtNode operation)
        {
            return
            FormatInterpolationType(PointManager.MoveType(point))
            + FormatUserCoordinateNumberInTeachingPositionMove(point, operation)
            + $@" C{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[0] - 1)}";
        }
        /// <summary>
        /// " UF#(n)" with the TCP id is added only for non-joint moves under RTCP; otherwise the
        /// user frame comes from the USER lines.
        /// </summary>
        internal virtual string FormatUserCoordinateNumberInTeachingPositionMove(PathNode point, CbtNode operation)
        {
            return (PointManager.MoveType(point) != MoveType.Joint && IsRtcp)
                ? $@" UF#({OperationManager.GetTcpId(operation)})"
                : $@"";
        }
        internal virtual string FormatBaseAxisTeachingPositionMove(PathNode point, CbtNode operation)
        {
            return $@" BC{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[1] - 1)}";
        }
        /// <summary>
        /// Example: counter 4 gives " EC" with number 3; a rotary outside the robot group turns it
        /// into " +MOVJ EC" with number 3.
        /// </summary>
        internal virtual string FormatStationAxisTeachingPositionMove(PathNode point, CbtNode operation)
        {
            return $@" {(IsExternalRotaryInRobotGroup ? string.Empty : $@"+MOVJ ")}EC{FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[2] - 1)}";
        }

        /// <summary>
        /// CachedIsHomeOutput is a nullable bool. Only false prefixes "'", turning the move into a
        /// comment line as used for operation names; null and true leave the move active.
        /// </summary>
        internal virtual string FormatRobotAxisPositionVariableMove(PathNode point, CbtNode operation)
        {
            var commentPrefix = string.Empty;
            if (CachedIsHomeOutput != null)
            {
                if (CachedIsHomeOutput == false)
                {
                    commentPrefix = @"'"; // Place the '
                }
            }
            return $@"{commentPrefix}{FormatInterpolationType(PointManager.MoveType(point))} P{FormatManagerMotoman.PositionVariableNumberFormatted(NumberOfPositionDataItems[3] - 1)}";
        }

        internal virtual string FormatBaseAxisPositionVariableMove(PathNode point, CbtNode operation)
        {
            return $@" BP{FormatManagerMotoman.PositionVariableNumberFormatted(NumberOfPositionDataItems[4] - 1)}";
        }
        internal virtual string FormatStationAxisPositionVariableMove(PathNode point, CbtNode operation)
        {
            return $@" {(IsExternalRotaryInRobotGroup ? string.Empty : $@"+MOVJ ")}EX{FormatManagerMotoman.PositionVariableNumberFormatted(NumberOfPositionDataItems[5] - 1)}";
        }
        /// <summary>
        /// Joint moves write VJ from the operation's joint speed. Linear and circular moves write
        /// VR when angular speed is enabled, otherwise V from the point feedrate. With "only when
        /// values change" on, a value within 0.001 of its cache gives an empty string. Example:
        /// cached V 100 and feedrate 100.0005 write nothing.
        /// </summary>
        internal virtual string FormatPlaySpeed(PathNode point, CbtNode operation)
        {
            bool onlyOutputWhenValueChangesIsActivated = MotomanMotionSettings.GetOutputMotionParametersOnlyWhenValuesChange(operation);
            switch (PointManager.MoveType(point))
            {
                case MoveType.Joint:
                    if (!onlyOutputWhenValueChangesIsActivated || System.Math.Abs(MotomanMotionSettings.GetJointSpeed(operation) - CachedJointSpeed) > 0.001)
                    {
                        CachedJointSpeed = MotomanMotionSettings.GetJointSpeed(operation);
                        return $@" VJ={FormatManagerMotoman.FeedFormatted(CachedJointSpeed)}";
                    }
                    break;
                case MoveType.Linear:
                case MoveType.Circular:
                    if (MotomanMotionSettings.GetIsPositionAngularSpeedEnabled(operation))
                    {
                        //VR is angular speed around orientation norm.
                        if (!onlyOutputWhenValueChangesIsActivated || System.Math.Abs(MotomanMotionSettings.GetPositionAngularSpeed(operation) - CachedPositionAngularSpeed) > 0.001)
                        {
                            CachedPositionAngularSpeed = MotomanMotionSettings.GetPositionAngularSpeed(operation);
                            return $@" VR={FormatManagerMotoman.FeedFormatted(CachedPositionAngularSpeed)}";
                        }
                    }
                    else
                    {
                        if (!onlyOutputWhenValueChangesIsActivated || System.Math.Abs(PointManager.Feedrate(point).LinearFeedrate - CachedLinearFeedrate) > 0.001)
                        {
                            CachedLinearFeedrate = PointManager.Feedrate(point).LinearFeedrate;
                            return $@" V={FormatManagerMotoman.FeedFormatted(CachedLinearFeedrate)}";
                        }
                    }
                    break;
            }
            return string.Empty; //Do not cache output return string, we want to output speed at each point for its generation to always be up to date.
        }
        /// <summary>
        /// Switch value 0 or any unknown value writes nothing, 1 writes PL and 2 writes PD. Only
        /// linear moves call this, which is why PD never appears on joint or circular lines.
        /// </summary>
        internal virtual string FormatLinearMotionApproximation(PathNode point, CbtNode operation)
        {
            switch (MotomanMotionSettings.GetLinearMotionApproximation(operation))
            {
                case 0://0 = Disabled
                    return string.Empty;

                case 1://1 = Position Level
                    return FormatPositionLevel(point, operation);

                case 2://2 = Position Distance
                    return FormatPositionDistance(point, operation);

                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Each move type has its own enable switch and level value but shares CachedPositionLevel.
        /// Levels are compared exactly because they are integers, e.g. " PL=3".
        /// </summary>
        internal virtual string FormatPositionLevel(PathNode point, CbtNode operation)
        {
            bool onlyOutputWhenValueChangesIsActivated = MotomanMotionSettings.GetOutputMotionParametersOnlyWhenValuesChange(operation);

            //PL #### available in all move types
            if (PointManager.MoveType(point) == MoveType.Joint && MotomanMotionSettings.GetIsJointPositionLevelEnabled(operation))
            {
                if (!onlyOutputWhenValueChangesIsActivated || MotomanMotionSettings.GetJointPositionLevel(operation) != CachedPositionLevel)
                {
                    CachedPositionLevel = MotomanMotionSettings.GetJointPositionLevel(operation);

                    return $@" PL={CachedPositionLevel}";
                }
            }
            else if (PointManager.MoveType(point) == MoveType.Linear && MotomanMotionSettings.GetLinearMotionApproximation(operation) == 1)//1 = Position Level
            {
                if (!onlyOutputWhenValueChangesIsActivated || MotomanMotionSettings.GetLinearPositionLevelValue(operation) != CachedPositionLevel)
                {
                    CachedPositionLevel = MotomanMotionSettings.GetLinearPositionLevelValue(operation);

                    return $@" PL={CachedPositionLevel}";
                }
            }
            else if (PointManager.MoveType(point) == MoveType.Circular && MotomanMotionSettings.GetIsCircularPositionLevelEnabled(operation))
            {
                if (!onlyOutputWhenValueChangesIsActivated || MotomanMotionSettings.GetCircularPositionLevelValue(operation) != CachedPositionLevel)
                {
                    CachedPositionLevel = MotomanMotionSettings.GetCircularPositionLevelValue(operation);

                    return $@" PL={CachedPositionLevel}";
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Writes PD with one decimal in the invariant culture, so 2 becomes " PD=2.0" whatever the
        /// locale.
        /// </summary>
        internal virtual string FormatPositionDistance(PathNode point, CbtNode operation)
        {
            //PD #### is only available in Linear move

            if (PointManager.MoveType(point) == MoveType.Linear && MotomanMotionSettings.GetLinearMotionApproximation(operation) == 2)//2 = Position Distance
            {
                if (!MotomanMotionSettings.GetOutputMotionParametersOnlyWhenValuesChange(operation) || System.Math.Abs(MotomanMotionSettings.GetLinearPositionDistance(operation) - CachedPositionDistance) > 0.1)
                {
                    CachedPositionDistance = MotomanMotionSettings.GetLinearPositionDistance(operation);

                    return $@" PD={(FormattableString.Invariant($@"{MotomanMotionSettings.GetLinearPositionDistance(operation):0.0}"))}";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Empty hooks that open and close each main move line; a derived processor can override
        /// them to wrap the line without changing the output order.
        /// </summary>
        internal virtual string FormatMoveLinePrefix(PathNode point, CbtNode operation)
        {
            return string.Empty;
        }

        internal virtual string FormatMoveLineSuffix(PathNode point, CbtNode operation)
        {
            return string.Empty;
        }

        /// <summary>
        /// Teaching positions restart at 0 for each job, while the P, BP and EX counters restart at
        /// the user starting locations, matching what FormatNumberOfPositionDataItems subtracts.
        /// </summary>
        internal virtual void ResetNumberOfPositionDataItems()
        {
            // Teaching positions restart at zero, position variables at their user-defined starting location
            NumberOfPositionDataItems[0] = 0;
            NumberOfPositionDataItems[1] = 0;
            NumberOfPositionDataItems[2] = 0;
            NumberOfPositionDataItems[3] = MotomanProcessorSwitches.GetRobotAxisPositionVariableStartingLocation(CellSettingsNode);
            NumberOfPositionDataItems[4] = MotomanProcessorSwitches.GetBaseAxisPositionVariableStartingLocation(CellSettingsNode);
            NumberOfPositionDataItems[5] = MotomanProcessorSwitches.GetExternalAxisPositionVariableStartingLocation(CellSettingsNode);
        }
        #endregion
        #region Ad hoc methods used to output FileSection data
        /// <summary>
        /// Enum form of FormatRobotPositionDataType's choice, compared against the cached type to
        /// decide when POSTYPE lines are needed.
        /// </summary>
        internal virtual MotomanPostype GetRobotPostype()
        {
            if (MotomanProcessorSwitches.GetRobotOutputFormat(CellSettingsNode) == 0)//0 = Cartesian Space (RECTAN)
            {
                switch (MotomanProcessorSwitches.GetReferenceFrameOfRobot(CellSettingsNode))
                {
                    case 0: //Base (World)
                        return MotomanPostype.Base;
                    case 1: //Robot's Frame
                        return MotomanPostype.Robot;
                    case 2: //User Frame
                        return MotomanPostype.User;
                    default: //Error
                        return MotomanPostype.Undefined;
                }
            }
            //1 = Joint Space (PULSE)
            return MotomanPostype.Pulse;
        }

        /// <summary>
        /// Returns the POSTYPE and RECTAN/PULSE line pair only when the requested type differs from
        /// the current one; callers then store the requested type. Undefined or Angle requested
        /// while the current type differs notifies, logs and throws ArgumentOutOfRangeException.
        /// Equal types return an empty string even when both are Undefined.
        /// </summary>
        internal virtual string CompareFormatPoseType(MotomanPostype requestedPosType, MotomanPostype currentPostType)
        {
            // Update pose type if required
            if (requestedPosType != currentPostType)
            {
                switch (requestedPosType)
                {
                    case MotomanPostype.Base:
                        return $@"///POSTYPE BASE" + Environment.NewLine +
                               $@"///RECTAN" + Environment.NewLine;
                    case MotomanPostype.Robot:
                        return $@"///POSTYPE ROBOT" + Environment.NewLine +
                               $@"///RECTAN" + Environment.NewLine;
                    case MotomanPostype.User:
                        return $@"///POSTYPE USER" + Environment.NewLine +
                               $@"///RECTAN" + Environment.NewLine;
                    case MotomanPostype.Pulse:
                        return $@"///POSTYPE PULSE" + Environment.NewLine +
                               $@"///PULSE" + Environment.NewLine;
                    case MotomanPostype.Undefined:
                    case MotomanPostype.Angle:
                    default:
                        NotifyUser(@"ERROR: The position data type is invalid.");
                        Logger.Info(@"ERROR: The position data type is invalid.");
                        throw new ArgumentOutOfRangeException(nameof(requestedPosType), requestedPosType, null);
                }
            }
            return string.Empty;
        }
        #endregion
        /// <summary>
        /// Writes RCONF and a C record for the point, then a "REFP n C..." move, prefixed with S
        /// when rotaries exist. Rails add a BC record and number. Rotaries add an EC record and
        /// "+REFP EC", whatever their group. Each part uses the counter minus one right after its
        /// data line.
        /// </summary>
        internal virtual void OutputReferencePoint(PathNode point, CbtNode operation, int referenceNumber)
        {
            // #### SUB FILE #### Output external robot Position Data For 1st Point
            RobotAxisTeachingPositions.StreamWriter.Write(FormatRobotConfiguration(point));
            RobotAxisTeachingPositions.StreamWriter.WriteLine(FormatRobotAxisTeachingPositionData(point, operation));


            #region Robot Move
            // #### MAIN FILE #### Output REFERENCE POINT (point P000 and C001)
            //#Reference position deck. {X = 0, Y = 0, Z = 0, W = 0, P = 0, R = 0}
            //REFP 1 C00001
            Moves.Write($@"{(Rotaries.Any() ? @"S" : string.Empty)}"
                + $@"REFP {referenceNumber} C" + FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[0] - 1));
            #endregion
            #region Base and Station Move
            if (ExternalAxesJoints.Any())
            {
                if (Rails.Any())
                {
                    BaseAxisTeachingPositions.StreamWriter.WriteLine(FormatBaseAxisTeachingPositionData(point, operation));
                    Moves.Write(FormatBaseAxisTeachingPositionMove(point, operation));
                }
                if (Rotaries.Any())
                {
                    StationAxisTeachingPositions.StreamWriter.WriteLine(FormatStationAxisTeachingPositionData(point, operation));
                    Moves.Write($@" +REFP EC" + FormatManagerMotoman.TeachingPositionNumberFormatted(NumberOfPositionDataItems[2] - 1));
                }
            }
            #endregion
            Moves.WriteLine();
        }


        #region Checks Done Before Posting Starts
        /// <summary>
        /// Runs the checks in order and stops at the first failure: single user frame, numeric
        /// group numbers, rail names, station names, then reference frames. The job name length
        /// check only warns and never blocks posting.
        /// </summary>
        internal override bool IsProgramInputValid()
        {
            // Ensure there's no multi user frame in same program (multi user frame cannot have same "number" in post processor)
            if (IsMultiUserFrameProgram())
            {
                NotifyUser(@"ERROR: Multi-user frame in a single job not supported, please contact your Raltevio reseller. Posting will be stopped.", true, false);
                return false;
            }

            // Ensure that group numbers are set before to post processing
            if (!IsGroupNumberValid())
            {
                NotifyUser(@"ERROR: The ""Group Numbers"" used in the cell are not valid. Posting will be stopped.", true, false);
                return false;
            }

            // Ensure that all external axes joint names are named with Motoman naming convention
            if (!this.AllBaseAxesLabelsValid())
            {
                NotifyUser(@"ERROR: The base (rail) axes name used in the cell are not valid. The ID must follow Motoman convention: BS1_E1, BS1_E2, ..., BS3_E3. Posting will be stopped.", true, false);
                return false;
            }
            if (!this.AllStationAxesLabelsValid())
            {
                NotifyUser(@"ERROR: The station (rotary) axes name used in the cell are not valid. The ID must follow Motoman convention: ST1_R1, ST1_R2, ..., ST4_R4. Posting will be stopped.", true, false);
                return false;
            }

            if (!IsReferenceFrameValid()) return false;

            NotifyInvalidJobName();

            // Verification successful
            return true;
        }
        /// <summary>
        /// Example: "BS1_E2" passes and "BS4_E1" fails; a cell without rails passes because All on
        /// an empty set is true.
        /// </summary>
        internal virtual bool AllBaseAxesLabelsValid()
        {
            return Rails.All(x => Regex.IsMatch(x.Name, @"^BS+([1-3])_E([1-3])$"));
        }
        /// <summary>
        /// Example: "ST2_R4" passes and "ST5_R1" fails; these names also feed the three-character
        /// group tags in FormatControlGroups.
        /// </summary>
        internal virtual bool AllStationAxesLabelsValid()
        {
            return Rotaries.All(x => Regex.IsMatch(x.Name, @"^ST+([1-4])_R([1-4])$"));
        }
        /// <summary>
        /// Checks every manipulator joint, robot joints included. Example: "1" passes, while "" or
        /// "G1" fails, because FormatControlGroups compares these strings.
        /// </summary>
        internal virtual bool IsGroupNumberValid()
        {
            var manipulators = CellManager.GetManipulatorNodes(SetupManager.GetConfiguration(SetupNode));
            var joints = manipulators.SelectMany(CellManager.GetManipulatorJoints);

            return joints.All(x => !string.IsNullOrEmpty(x.GroupNumber) && x.GroupNumber.All(char.IsDigit));
        }
        /// <summary>
        /// Compares every operation's user frame number with the first operation's, so a program
        /// mixing frames 1 and 2 is rejected.
        /// </summary>
        internal virtual bool IsMultiUserFrameProgram()
        {
            IEnumerable<CbtNode> operations = ProgramManager.GetOperationNodes(ProgramNode);
            var firstOperationNode = operations.First();
            return operations.Any(op => OperationManager.GetUserFrame(op).Number != OperationManager.GetUserFrame(firstOperationNode).Number);
        }
        /// <summary>
        /// Applies only when the robot reference is base (0) or robot root (1). Each operation's
        /// user frame is compared with the world matrix or the robot root transform. A mismatch
        /// asks the user whether to post anyway, and Cancel stops. A match only warns. The user
        /// frame reference returns true at once.
        /// </summary>
        internal virtual bool IsReferenceFrameValid()
        {
            //When the reference frame is not a user frame, check whether operations use the default base (W.C.S) or robot frame.
            IEnumerable<CbtNode> operations = ProgramManager.GetOperationNodes(ProgramNode);

            if (MotomanProcessorSwitches.GetReferenceFrameOfRobot(CellSettingsNode) != 2)//2 = User frame
            {
                bool robotFrameContainsOtherFrameThanBase = false,
                     robotFrameContainsOtherFrameThanRobot = false,
                     robotFrameContainsBase = false,
                     robotFrameContainsRobot = false;
                foreach (var operationCbtNode in operations)
                {
                    //Ensure all operations use the default WCS or the defined robot frame
                    Matrix4X4 userFrameValueInReferenceFrame = UserFrameManager.GetInitialValuesInReferenceFrame(OperationManager.GetUserFrame(operationCbtNode), SceneCbtRoot, OperationCbtRoot);
                    if (MotomanProcessorSwitches.GetReferenceFrameOfRobot(CellSettingsNode) == 0)//0 = Base (World)
                    {
                        Matrix4X4 defaultWorldMatrix = FrameManager.GetWorldMatrix(SceneCbtRoot);
                        if (defaultWorldMatrix != userFrameValueInReferenceFrame)
                        {
                            robotFrameContainsOtherFrameThanBase = true;
                        }
                        else
                        {
                            robotFrameContainsBase = true;
                        }
                    }
                    if (MotomanProcessorSwitches.GetReferenceFrameOfRobot(CellSettingsNode) == 1)//1 = Robot's frame
                    {
                        // Takes the first scene child named "Robot"; the multi-robot check below
                        // then rejects scenes with more than one.
                        var scene = SceneCbtRoot.GetChildren(@"Robot").First();

                        // Rails and multi-robot scenes with the robot root reference are rejected
                        // on the first operation examined, before any frame comparison.
                        if (Rails.Any())
                        {
                            NotifyUser(@"ERROR: Some operations are output with respect to the robot frame (robot root) while the robot is mounted on a rail. We do not support this configuration at the moment.", true, false);
                            return false;
                        }
                        if (SceneCbtRoot.GetChildren(@"Robot").Count() > 1)
                        {
                            NotifyUser(@"ERROR: Some operations are output with respect to the robot frame (robot root) with a multi-robot program. We do not support this configuration at the moment.", true, false);
                            return false;
                        }

                        Matrix4X4 defaultRobotRootMatrix = FrameManager.GetTransformationMatrix(SceneCbtRoot, scene);
                        if (defaultRobotRootMatrix != userFrameValueInReferenceFrame)
                        {
                            robotFrameContainsOtherFrameThanRobot = true;
                        }
                        else
                        {
                            robotFrameContainsRobot = true;
                        }
                    }
                }

                //Post process rules warnings/interruption depending on the output format and the Base frame used
                if (MotomanProcessorSwitches.GetReferenceFrameOfRobot(CellSettingsNode) == 0)//0 = Base (World)
                {
                    if (robotFrameContainsOtherFrameThanBase)
                    {
                        Logger.Info(@"WARNING: Some operations are output with respect to a base frame (W.C.S) that is not equivalent to the default one defined in Raltevio.");
                        // MessageWindow offers a "Post anyway" choice; only a Cancel result stops
                        // posting, and any other result continues.
                        if (MessageWindow.Show(@"WARNING: Some operations are output with respect to a base frame (W.C.S) that is not equivalent to the default one defined in Raltevio.", @"Post anyway") ==
                            MessageWindowResult.Cancel)
                        {
                            return false;
                        }
                    }
                    if (robotFrameContainsBase)
                    {
                        NotifyUser(@"WARNING: Some operations are output with respect to the base (W.C.S).", true);
                    }
                }
                else
                {
                    if (robotFrameContainsOtherFrameThanRobot)
                    {
                        Logger.Info(@"WARNING: Some operations are output with respect to a robot frame (robot root) that is not equivalent to the default one defined in Raltevio.");
                        if (MessageWindow.Show(@"WARNING: Some operations are output with respect to a robot frame (robot root) that is not equivalent to the default one defined in Raltevio.", @"Post anyway") ==
                            MessageWindowResult.Cancel)
                        {
                            return false;
                        }
                    }
                    if (robotFrameContainsRobot)
                    {
                        NotifyUser(@"WARNING: Some operations are output with respect to the robot frame (robot root).", true);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the tool as seven ' comment lines: the RTCP-swapped number, X, Y, Z, then Euler
        /// angles. The extra tool rotation is included when enabled, as for point orientation.
        /// </summary>
        internal virtual string FormatToolFrameAsComment(CbtNode operation)
        {
            Matrix4X4 toolValue = OperationManager.GetTcpFrameValue(operation);

            if (EnableToolFrameExtraRotation)
            {
                toolValue.Orientation *= ToolFrameExtraRotation;
            }

            Vector3 orientationEulerAngle = RobotFormatter.MatrixToEuler(toolValue);

            return $@"'TOOL FRAME {(!IsRtcp ? OperationManager.GetTcpId(operation) : OperationManager.GetUserFrame(operation).Number)}" + Environment.NewLine +
                $@"' X={FormatManagerMotoman.Formatted(toolValue.Position.X)}" + Environment.NewLine +
                $@"' Y={FormatManagerMotoman.Formatted(toolValue.Position.Y)}" + Environment.NewLine +
                $@"' Z={FormatManagerMotoman.Formatted(toolValue.Position.Z)}" + Environment.NewLine +
                $@"' Rx={FormatManagerMotoman.Formatted(orientationEulerAngle.X)}" + Environment.NewLine +
                $@"' Ry={FormatManagerMotoman.Formatted(orientationEulerAngle.Y)}" + Environment.NewLine +
                $@"' Rz={FormatManagerMotoman.Formatted(orientationEulerAngle.Z)}";
        }

        /// <summary>
        /// Same comment layout for the user frame, using its initial value in the reference frame,
        /// with the number swapped under RTCP.
        /// </summary>
        internal virtual string FormatUserFrameAsComment(CbtNode operation)
        {
            Matrix4X4 userFrameValueInReferenceFrame = UserFrameManager.GetInitialValuesInReferenceFrame(OperationManager.GetUserFrame(operation), SceneCbtRoot, OperationCbtRoot);
            Vector3 userFrameOrientationEulerAngle = RobotFormatter.MatrixToEuler(userFrameValueInReferenceFrame);

            return $@"'USER FRAME {(!IsRtcp ? OperationManager.GetUserFrame(operation).Number : OperationManager.GetTcpId(operation))}" + Environment.NewLine +
                $@"' X={FormatManagerMotoman.Formatted(userFrameValueInReferenceFrame.Position.X)}" + Environment.NewLine +
                $@"' Y={FormatManagerMotoman.Formatted(userFrameValueInReferenceFrame.Position.Y)}" + Environment.NewLine +
                $@"' Z={FormatManagerMotoman.Formatted(userFrameValueInReferenceFrame.Position.Z)}" + Environment.NewLine +
                $@"' Rx={FormatManagerMotoman.Formatted(userFrameOrientationEulerAngle.X)}" + Environment.NewLine +
                $@"' Ry={FormatManagerMotoman.Formatted(userFrameOrientationEulerAngle.Y)}" + Environment.NewLine +
                $@"' Rz={FormatManagerMotoman.Formatted(userFrameOrientationEulerAngle.Z)}";
        }
        /// <summary>
        /// Only warns. Controller type 2 allows 32 characters and others 8, the same split that
        /// decides whether RunBeforeProgramOutput shortens "Program" to "PGM".
        /// </summary>
        internal virtual void NotifyInvalidJobName()
        {
            if (MotomanProcessorSwitches.GetControllerType(CellSettingsNode) == 2)
            {
                if (ProgramName.Length > 32)
                {
                    NotifyUser($@"WARNING: A maximum of 32 characters can be used for a job name.", true, false);
                }
            }
            else if (ProgramName.Length > 8)
            {
                NotifyUser($@"WARNING: A maximum of 8 characters can be used for a job name.", true, false);
            }
        }
        #endregion

        #region Fields
        //          ------------------ Fields ------------------
        internal virtual MotomanPostype RobotAxisTeachingPositionsDataType { get; set; } = MotomanPostype.Undefined;
        /// <summary>
        /// Current POSTYPE of the robot teaching-position and position-variable streams.
        /// CompareFormatPoseType compares against these, and EndPostFile resets them to Undefined.
        /// </summary>
        internal virtual MotomanPostype RobotAxisPositionVariableSpaceDataType { get; set; } = MotomanPostype.Undefined;

        /// <summary>
        /// Counter slots: 0 C, 1 BC, 2 EC teaching positions, 3 P, 4 BP, 5 EX position variables.
        /// Each holds the next number to assign, which is also the order of the six position
        /// sections and the NPOS values.
        /// </summary>
        internal virtual int[] NumberOfPositionDataItems { get; set; } = new int[6];
        /// <summary>
        /// Printed by FormatNumberOfLocalVariables as ///LVARS, with the fifth entry left out for
        /// controller type 0.
        /// </summary>
        internal virtual int[] NumberOfLocalVariables { get; set; } = new int[8];

        /// <summary>
        /// Filled by RunBeforeProgramOutput from JointFormat. A default pair marks an absent axis
        /// and is skipped when station or base values are formatted.
        /// </summary>
        internal virtual KeyValuePair<string, int>[] StationAxes { get; set; } = new KeyValuePair<string, int>[4];
        internal virtual KeyValuePair<string, int>[] BaseAxes { get; set; } = new KeyValuePair<string, int>[3];
        /// <summary>
        /// Angle is never produced by GetRobotPostype and is rejected by CompareFormatPoseType.
        /// Station ANGLE headers are written as plain text elsewhere.
        /// </summary>
        internal enum MotomanPostype
        {
            Undefined,
            Angle,
            Pulse,
            Base,
            Robot,
            User
        }
        #endregion
    }
}
