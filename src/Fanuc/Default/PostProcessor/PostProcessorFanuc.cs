/*
 * Turns a robot program into Fanuc TP-style text, one operation and one point at a time, through
 * the hooks that the base post processor calls. Each output file has an ATTR header with a
 * LINE_COUNT placeholder, an MN section for numbered instructions and a POS section for the
 * matching position records, written through two shared writers. When a maximum line count per
 * file is set, a master file is created that only CALLs numbered sub files, and a new sub file is
 * opened whenever the current one is full. Two counters track the master's and the current file's
 * line numbers and fill the placeholders when each file ends. An optional spline mode caches, per
 * run of flagged points, whether the run is long enough to be written as S moves.
 */
using Raltevio.Device.Path.Types;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;
using Raltevio.Device.Component.Types;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Bootstrap;
using Raltevio.Math.Algebra;
using Raltevio.Processor.Fanuc.Default.DeviceMenus.MotionSettings;
using Raltevio.Processor.Fanuc.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Rise;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Settings;
using NLog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Raltevio.PathEngine;
using Raltevio.Math;
using Raltevio.Rise.ApplicationLayer;
using Raltevio.Rise.BaseClasses;
using System.Text.RegularExpressions;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Fanuc.Default.PostProcessor
{
    /// <summary>
    /// Every MN line is built as a left-padded line number, a colon and the instruction, and each
    /// such line increments LineNumberOfCurrentFile. The final count replaces the header
    /// placeholder in EndPostFile.
    /// </summary>
    internal class PostProcessorFanuc : Common.Default.PostProcessor.PostProcessor
    {
        /// <summary>
        /// These are 1-based positions into RobotJoints whose values become the three turn numbers
        /// in CONFIG. The default picks the first, fourth and sixth robot joints.
        /// RunBeforeProgramOutput can replace it from a comma-separated cell custom value.
        /// </summary>
        internal virtual int[] TurnNumberAxes { get; set; } = new [] { 1, 4, 6 };
        
        /// <summary>
        /// Counts CALL lines in the master file's MN section, and only while splitting is on.
        /// EndMainPostFile writes it into the master header and resets it to 0.
        /// </summary>
        internal virtual int LineNumberOfMasterFile { get; set; }
        /// <summary>
        /// Counts numbered MN lines in the file being written. EndPostFile writes it into that
        /// file's header and resets it to 0, so each sub file starts numbering again from 1.
        /// </summary>
        internal virtual int LineNumberOfCurrentFile { get; set; }

        /// <summary>
        /// Taken from the first robot joint's group number. All external axes with the same string
        /// value are written inside this group's POS block.
        /// </summary>
        internal virtual string RobotMotionGroupNumber { get; set; }
        /// <summary>
        /// Deferred LINQ queries over ExternalAxesJoints. They are re-evaluated each time they are
        /// enumerated, not stored as lists.
        /// </summary>
        internal virtual IEnumerable<Joint> ExternalAxesJointsInRobotMotionGroup { get; set; }
        internal virtual IEnumerable<Joint> ExternalAxesJointsOutOfRobotMotionGroup { get; set; }

        /// <summary>
        /// Index 0 is the MN section and index 1 is the POS section. This relies on StartPostFile
        /// or StartMainPostFile having added the two sub sections in that order before anything is
        /// written.
        /// </summary>
        internal virtual StreamWriter CurrentMoveSectionWriter => CurrentPostFile.FileSection.SubFileSections[0].StreamWriter;
        internal virtual StreamWriter CurrentPositionSectionWriter => CurrentPostFile.FileSection.SubFileSections[1].StreamWriter;

        /// <summary>
        /// Set only from the "_FEATURE_SplineMotion" cell custom value, and only when that value is
        /// exactly "true".
        /// </summary>
        internal virtual bool IsSplineMotionExperimentalFeatureEnabled { get; set; } = false;
        /// <summary>
        /// Computed once at the start point of a spline run and kept until that run's end point.
        /// OutputMove reads it for every linear or circular point in between.
        /// </summary>
        internal virtual bool IsCachedSplineMotionValid { get; set; } = false;

        /// <summary>
        /// Maps a device axis name to the code name taken from it, for example "GP2_E1" to "E1". It
        /// is filled by ValidateAndInitializeExternalAxesNames and read when writing external axis
        /// values. A name missing from the map makes the indexer throw.
        /// </summary>
        internal virtual Dictionary<string, string> ExternalAxesNameToRobotCodeNameDictionary { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Builds the header for the file that only holds CALL lines, adds its MN section and adds
        /// its POS section with the /END footer. The LINE_COUNT placeholder is replaced later by
        /// EndMainPostFile with LineNumberOfMasterFile.
        /// </summary>
        internal virtual void StartMainPostFile(PostFile mainPostFile, CbtNode operationNode, PathNode point)
        {
            // Start file section
            mainPostFile.FileSection.Header =
                $"/PROG  {mainPostFile.FileName}\r\n" +
                $"/ATTR\r\n" +
                $"OWNER           = MNEDITOR;\r\n" +
                $"COMMENT         = \"BY RALTEVIO\";\r\n" +
                $"PROG_SIZE       = 0;\r\n" +
                $"CREATE          = DATE {ProcessorDateTime.ToString("yy-MM-dd", CultureInfo.InvariantCulture)}  TIME {ProcessorDateTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture)};\r\n" +
                $"MODIFIED        = DATE {ProcessorDateTime.ToString("yy-MM-dd", CultureInfo.InvariantCulture)}  TIME {ProcessorDateTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture)};\r\n" +
                $"FILE_NAME       = ;\r\n" +
                $"VERSION         = 0;\r\n" +
                $"LINE_COUNT      = ###To_be_replaced_by_the_line_count###;\r\n" +
                $"MEMORY_SIZE     = 0;\r\n" +
                $"PROTECT         = READ_WRITE;\r\n" +
                $"TCD:  STACK_SIZE        = 0,\r\n" +
                $"      TASK_PRIORITY     = 50,\r\n" +
                $"      TIME_SLICE        = 0,\r\n" +
                $"      BUSY_LAMP_OFF     = 0,\r\n" +
                $"      ABORT_REQUEST     = 0,\r\n" +
                $"      PAUSE_REQUEST     = 0;\r\n" +
                $"{FormatDefaultGroup()}\r\n" +
                $"CONTROL_CODE = 00000000 00000000;\r\n";

            // MN section
            mainPostFile.FileSection.SubFileSections.Add(new Common.Default.PostProcessor.FileSection());
            // The MN section must be at index 0 and the POS section at index 1, because
            // CurrentMoveSectionWriter, CurrentPositionSectionWriter and CallPostFileIntoParent
            // access them by those indexes.
            mainPostFile.FileSection.SubFileSections[0].Header = "/MN\r\n";

            // POS section
            mainPostFile.FileSection.SubFileSections.Add(new Common.Default.PostProcessor.FileSection());
            mainPostFile.FileSection.SubFileSections[1].Header = "/POS\r\n";
            // The footer goes on the POS section because it is the last section of the file.
            mainPostFile.FileSection.SubFileSections[1].Footer = "/END\r\n";
        }

        /// <summary>
        /// Builds the same header and sections as StartMainPostFile for a file that receives moves.
        /// The two differ only in which counter later replaces LINE_COUNT, which here is
        /// LineNumberOfCurrentFile via EndPostFile.
        /// </summary>
        internal virtual void StartPostFile(PostFile postFile, CbtNode operationNode, PathNode point)
        {
            // Start file section
            postFile.FileSection.Header =
                $"/PROG  {postFile.FileName}\r\n" +
                $"/ATTR\r\n" +
                $"OWNER           = MNEDITOR;\r\n" +
                $"COMMENT         = \"BY RALTEVIO\";\r\n" +
                $"PROG_SIZE       = 0;\r\n" +
                $"CREATE          = DATE {ProcessorDateTime.ToString("yy-MM-dd", CultureInfo.InvariantCulture)}  TIME {ProcessorDateTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture)};\r\n" +
                $"MODIFIED        = DATE {ProcessorDateTime.ToString("yy-MM-dd", CultureInfo.InvariantCulture)}  TIME {ProcessorDateTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture)};\r\n" +
                $"FILE_NAME       = ;\r\n" +
                $"VERSION         = 0;\r\n" +
                $"LINE_COUNT      = ###To_be_replaced_by_the_line_count###;\r\n" +
                $"MEMORY_SIZE     = 0;\r\n" +
                $"PROTECT         = READ_WRITE;\r\n" +
                $"TCD:  STACK_SIZE        = 0,\r\n" +
                $"      TASK_PRIORITY     = 50,\r\n" +
                $"      TIME_SLICE        = 0,\r\n" +
                $"      BUSY_LAMP_OFF     = 0,\r\n" +
                $"      ABORT_REQUEST     = 0,\r\n" +
                $"      PAUSE_REQUEST     = 0;\r\n" +
                $"{FormatDefaultGroup()}\r\n" +
                $"CONTROL_CODE = 00000000 00000000;\r\n";

            // MN section
            postFile.FileSection.SubFileSections.Add(new Common.Default.PostProcessor.FileSection());
            postFile.FileSection.SubFileSections[0].Header = "/MN\r\n";

            // POS section
            postFile.FileSection.SubFileSections.Add(new Common.Default.PostProcessor.FileSection());
            postFile.FileSection.SubFileSections[1].Header = "/POS\r\n";
            postFile.FileSection.SubFileSections[1].Footer = "/END\r\n";
        }

        /// <summary>
        /// Writes "CALL &lt;name&gt;" into the parent's MN section and counts it on the master
        /// counter. The parent must already have been started so that its SubFileSections[0]
        /// exists.
        /// </summary>
        internal virtual void CallPostFileIntoParent(PostFile postFile, CbtNode operation, PathNode point)
        {
            // Uses prefix increment, so the first CALL is numbered 1.
            postFile.Parent.FileSection.SubFileSections[0].StreamWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfMasterFile)}: CALL {postFile.FileName} ;");
        }

        /// <summary>
        /// Must be called before the counter is reused for another file, because it both fills this
        /// file's header and resets the counter. A file with 100 numbered MN lines gets "LINE_COUNT
        /// = 100;".
        /// </summary>
        internal virtual void EndPostFile(PostFile postFile, CbtNode operation, PathNode point)
        {
            postFile.FileSection.Header =
                postFile.FileSection.Header.Replace("###To_be_replaced_by_the_line_count###", LineNumberOfCurrentFile.ToString());
            LineNumberOfCurrentFile = 0;
        }

        /// <summary>
        /// The master counterpart of EndPostFile. It fills LINE_COUNT with the number of CALL lines
        /// and resets the master counter.
        /// </summary>
        internal virtual void EndMainPostFile(PostFile mainPostFile, CbtNode operation, PathNode point)
        {
            mainPostFile.FileSection.Header =
                mainPostFile.FileSection.Header.Replace("###To_be_replaced_by_the_line_count###", LineNumberOfMasterFile.ToString());
            LineNumberOfMasterFile = 0;
        }

        /// <summary>
        /// Runs once before any operation is written. It reads the feature switches, then opens
        /// either one output file or a master file plus its first sub file, depending on the
        /// maximum line count setting.
        /// </summary>
        internal override void RunBeforeProgramOutput()
        {
           // A missing key leaves the feature off. Any value other than "true", compared
           // case-sensitively, also leaves it off.
           if (CellManager.GetCellCustomValues(CellSettingsNode).ContainsKey("_FEATURE_SplineMotion"))
           {
               if (CellManager.GetCellCustomValues(CellSettingsNode)["_FEATURE_SplineMotion"] == "true")
               {
                   IsSplineMotionExperimentalFeatureEnabled = true;
               }
           }

           string numberString;
            if (CellManager.GetCellCustomValues(CellSettingsNode).TryGetValue("_FEATURE_FanucTurnNumberAxes", out numberString))
            {
                // A value of "1,4,6" becomes {1, 4, 6}. int.Parse accepts surrounding spaces but
                // throws on any other non-numeric entry. FormatTurnBits reads only the first three
                // entries, so fewer than three makes it throw an index error.
                TurnNumberAxes = numberString.Split(',').Select(int.Parse).ToArray();
            }

            // First() throws if the program has no operations. The operation and point here are
            // only passed through to the Start/Call hooks.
            var firstOperation = ProgramManager.GetOperationNodes(ProgramNode).First();
            var firstPoint = OperationManager.GetFirstPoint(firstOperation);

            // A value of 0 or less means no splitting, so everything goes into one file named
            // after the program.
            if(FanucProcessorSwitches.GetMaximumLinePerFile(CellSettingsNode) <= 0)
            {
                // Spaces become underscores and the name is uppercased, so "Weld part 2" becomes
                // "WELD_PART_2".
                CurrentPostFile.FileName = ProgramName.Replace(" ", "_").ToUpper();
                CurrentPostFile.FileExtension = FormatManagerFanuc.MainProgramExtension;
                StartPostFile(CurrentPostFile, firstOperation, firstPoint);
            }
            
            else
            {

                // A parent is inserted above the current file to act as the master. It takes the
                // program name, and the current file becomes its first sub file.
                CurrentPostFile.InsertIntermediateParent();
                CurrentPostFile.Parent.FileName = ProgramName.Replace(" ", "_").ToUpper();
                CurrentPostFile.Parent.FileExtension = FormatManagerFanuc.MainProgramExtension;
                // The master must be started before the CALL below, because the CALL writes into
                // the master's MN section.
                StartMainPostFile(CurrentPostFile.Parent, firstOperation, firstPoint);

                // The parent's FileName is already set at this point, so the first sub file of
                // "WELD_PART_2" becomes "WELD_PART_2_1".
                CurrentPostFile.FileName = FindNextAvailableName(CurrentPostFile, firstOperation, firstPoint);
                CurrentPostFile.FileExtension = FormatManagerFanuc.MainProgramExtension;
                CallPostFileIntoParent(CurrentPostFile, firstOperation, firstPoint);
                StartPostFile(CurrentPostFile, firstOperation, firstPoint);
            }
            
        }

        /// <summary>
        /// Closes the files left open after the last point. With splitting on, it first closes the
        /// current sub file and then walks up the parent chain, filling each master header, until
        /// it reaches MainPostFile's parent.
        /// </summary>
        internal override void RunAfterProgramOutput()
        {
            base.RunAfterProgramOutput();

            var lastOperation = ProgramManager.GetOperationNodes(ProgramNode).Last();
            var lastPoint = OperationManager.GetLastPoint(lastOperation);

            // The same setting check as in RunBeforeProgramOutput, so the closing path matches the
            // way the files were opened.
            if (FanucProcessorSwitches.GetMaximumLinePerFile(CellSettingsNode) <= 0)
            {
                EndPostFile(CurrentPostFile, lastOperation, lastPoint);
            }

            else
            {
                EndPostFile(CurrentPostFile, lastOperation, lastPoint);

                var postFile = CurrentPostFile.Parent;

                // The loop stops at MainPostFile.Parent rather than at null, so only the parents
                // created above the main file are treated as master files.
                while (postFile != MainPostFile.Parent)
                {
                    EndMainPostFile(postFile, lastOperation, lastPoint);

                    postFile = postFile.Parent;
                }
            }
        }

        /// <summary>
        /// Writes the operation heading, then a user frame and a tool frame selection only when
        /// they differ from the previous operation in the program. The first operation, which has
        /// no previous operation, always gets both.
        /// </summary>
        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            base.RunBeforeOperationOutput(operation);

            var previousOperationInProgram = OperationManager.GetPreviousOperationNodeInProgram(operation);

            OutputOperationName(operation);

            // The comparisons use != on the values returned by OperationManager. A new selection
            // is written only when these compare unequal.
            if (previousOperationInProgram == null 
                || OperationManager.GetUserFrame(operation) != OperationManager.GetUserFrame(previousOperationInProgram))
            {
                OutputUserFrame(operation);
            }

            if (previousOperationInProgram == null 
                || OperationManager.GetTcpFrameValue(operation) != OperationManager.GetTcpFrameValue(previousOperationInProgram))
            {
                OutputToolFrame(operation);
            }
        }

        /// <summary>
        /// Writes a three-line MN comment block naming the operation. Operations inside a
        /// MacroGroup are flattened into one heading per group.
        /// </summary>
        internal virtual void OutputOperationName(CbtNode operation)
        {
            var group = operation.GetParent("MacroGroup");

            // A blank comment line, the operation name as a "!" comment, and another blank comment
            // line. Each line consumes one line number.
            if (group == null)
            {
                // Do not change the format of this :)

                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: ;");
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: ! {OperationManager.GetOperationName(operation)} ;");
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: ;");
            }

            else
            {
                // Flatten parent group
                var NextOperationInProgram = OperationManager.GetNextOperationNodeInProgram(operation);
                // Is null for the last operation of the program, which then never matches the
                // group below.
                var NextGroup = NextOperationInProgram?.GetParent("MacroGroup");

                // The group name is written only when the next operation is in the same group. The
                // group's last operation, including the only operation of a one-operation group,
                // writes no heading.
                if (group == NextGroup)
                {
                    string groupName = (string)group.GetComponent("GroupName");

                    CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: ;");
                    CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: ! {groupName} ;");
                    CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: ;");
                }
            }

                
            
        }

        /// <summary>
        /// Selects the operation's user frame in the MN section, either by number or by first
        /// loading a position register and copying it into the frame. Under RTCP the roles of the
        /// user and tool frames are swapped, so UTOOL and the tool register number are used
        /// instead.
        /// </summary>
        internal virtual void OutputUserFrame(CbtNode operation)
        {
            var userFrame = OperationManager.GetUserFrame(operation);
            var userFrameValue = UserFrameManager.GetInitialValuesInReferenceFrame(OperationManager.GetUserFrame(operation), SceneCbtRoot, OperationCbtRoot, null);
            var userFrameEulerValues = RobotFormatter.MatrixToEuler(userFrameValue);

            // Frame number 0 always takes the plain selection path, even when register output is
            // configured.
            if (userFrame.Number == 0 || FanucProcessorSwitches.GetUserFrameOutputType(CellSettingsNode) == UserFrameOutputType.Normal)
            {
                if (FanucProcessorSwitches.GetIsUserFrameOutputAsComment(CellSettingsNode))
                {
                    OutputUserFrameAsComment(operation);
                }

                // The optional comment block is written first, so the frame's values appear just
                // above the line that selects it.
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:{(IsRtcp ? "  UTOOL_NUM = " : "  UFRAME_NUM = ")}{userFrame.Number} ;");                
            }

            else if (FanucProcessorSwitches.GetUserFrameOutputType(CellSettingsNode) == UserFrameOutputType.Registers)
            {
                // Both register numbers are read because, under RTCP, the tool frame register
                // holds the user frame values.
                var userFrameRegisterNumber = FanucProcessorSwitches.GetUserFrameRegisterNumber(CellSettingsNode);
                var toolFrameRegisterNumber = FanucProcessorSwitches.GetToolFrameRegisterNumber(CellSettingsNode);

                // Components 1 to 3 of the register get X, Y and Z of the frame position, and 4 to
                // 6 get the three angles from MatrixToEuler. All are written with three decimals
                // in invariant culture, so the decimal separator is always a dot.
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  PR[{(IsRtcp ? toolFrameRegisterNumber : userFrameRegisterNumber)},1] = {userFrameValue.Position.X.ToString("0.000", CultureInfo.InvariantCulture)} ; ");
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  PR[{(IsRtcp ? toolFrameRegisterNumber : userFrameRegisterNumber)},2] = {userFrameValue.Position.Y.ToString("0.000", CultureInfo.InvariantCulture)} ; ");
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  PR[{(IsRtcp ? toolFrameRegisterNumber : userFrameRegisterNumber)},3] = {userFrameValue.Position.Z.ToString("0.000", CultureInfo.InvariantCulture)} ; ");
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  PR[{(IsRtcp ? toolFrameRegisterNumber : userFrameRegisterNumber)},4] = {userFrameEulerValues.X.ToString("0.000", CultureInfo.InvariantCulture)} ; ");
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  PR[{(IsRtcp ? toolFrameRegisterNumber : userFrameRegisterNumber)},5] = {userFrameEulerValues.Y.ToString("0.000", CultureInfo.InvariantCulture)} ; ");
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  PR[{(IsRtcp ? toolFrameRegisterNumber : userFrameRegisterNumber)},6] = {userFrameEulerValues.Z.ToString("0.000", CultureInfo.InvariantCulture)} ; ");  
                // After the register is loaded, it is copied into the numbered frame, and the next
                // line selects that frame.
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  {(IsRtcp ? "UTOOL" : "UFRAME")}[{userFrame.Number}] = PR[{(IsRtcp ? toolFrameRegisterNumber : userFrameRegisterNumber)}] ; ");
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  {(IsRtcp ? "UTOOL_NUM = " : "UFRAME_NUM = ")}{userFrame.Number} ;");
            }
        }

        /// <summary>
        /// The tool frame counterpart of OutputUserFrame, using the TCP frame and the TCP id as the
        /// frame number. Under RTCP it writes UFRAME and the user frame register instead.
        /// </summary>
        internal virtual void OutputToolFrame(CbtNode operation)
        {
            var toolFrameValue = OperationManager.GetTcpFrameValue(operation);

            // The extra rotation is applied to the orientation before the Euler conversion. The
            // same step is in OutputToolFrameAsComment, so the comment shows the values that are
            // actually loaded.
            if (EnableToolFrameExtraRotation)
            {
                toolFrameValue.Orientation *= ToolFrameExtraRotation;
            }

            var toolFrameEulerValues = RobotFormatter.MatrixToEuler(toolFrameValue);

            if (FanucProcessorSwitches.GetToolFrameOutputType(CellSettingsNode) == UserFrameOutputType.Normal)
            {
                if (FanucProcessorSwitches.GetIsToolFrameOutputAsComment(CellSettingsNode))
                {
                    OutputToolFrameAsComment(operation);
                }

                // In the plain case only the frame number is selected. The values come from the
                // controller's existing frame table.
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:{(IsRtcp ? "  UFRAME_NUM = " : "  UTOOL_NUM = ")}{OperationManager.GetTcpId(operation)} ;");
            }

            else if (FanucProcessorSwitches.GetToolFrameOutputType(CellSettingsNode) == UserFrameOutputType.Registers)
            {
                var toolFrameRegisterNumber = FanucProcessorSwitches.GetToolFrameRegisterNumber(CellSettingsNode);
                var userFrameRegisterNumber = FanucProcessorSwitches.GetUserFrameRegisterNumber(CellSettingsNode);

                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  PR[{(IsRtcp ? userFrameRegisterNumber : toolFrameRegisterNumber)},1] = {toolFrameValue.Position.X.ToString("0.000", CultureInfo.InvariantCulture)} ; ");
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  PR[{(IsRtcp ? userFrameRegisterNumber : toolFrameRegisterNumber)},2] = {toolFrameValue.Position.Y.ToString("0.000", CultureInfo.InvariantCulture)} ; "); 
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  PR[{(IsRtcp ? userFrameRegisterNumber : toolFrameRegisterNumber)},3] = {toolFrameValue.Position.Z.ToString("0.000", CultureInfo.InvariantCulture)} ; ");
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  PR[{(IsRtcp ? userFrameRegisterNumber : toolFrameRegisterNumber)},4] = {toolFrameEulerValues.X.ToString("0.000", CultureInfo.InvariantCulture)} ; "); 
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  PR[{(IsRtcp ? userFrameRegisterNumber : toolFrameRegisterNumber)},5] = {toolFrameEulerValues.Y.ToString("0.000", CultureInfo.InvariantCulture)} ; ");
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  PR[{(IsRtcp ? userFrameRegisterNumber : toolFrameRegisterNumber)},6] = {toolFrameEulerValues.Z.ToString("0.000", CultureInfo.InvariantCulture)} ; ");                
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  {(IsRtcp ? "UFRAME" : "UTOOL")}[{OperationManager.GetTcpId(operation)}] = PR[{(IsRtcp ? userFrameRegisterNumber : toolFrameRegisterNumber)}] ; ");
                CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  {(IsRtcp ? "UFRAME_NUM = " : "UTOOL_NUM = ")}{OperationManager.GetTcpId(operation)} ;");
            }

        }
       
        /// <summary>
        /// Writes the tool frame's X, Y, Z and W, P, R as "!" comment lines framed by blank
        /// comments, nine numbered lines in total. The FormattableString.Invariant calls keep a dot
        /// as the decimal separator.
        /// </summary>
        internal virtual void OutputToolFrameAsComment(CbtNode operation)
        {
            var toolFrameValue = OperationManager.GetTcpFrameValue(operation);

            if (EnableToolFrameExtraRotation)
            {
                toolFrameValue.Orientation *= ToolFrameExtraRotation;
            }

            var toolFrameEulerValues = RobotFormatter.MatrixToEuler(toolFrameValue);

            CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: ;");
            CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: ! TOOL FRAME {OperationManager.GetTcpId(operation)} ;");
            CurrentMoveSectionWriter.WriteLine(FormattableString.Invariant($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: !  X={toolFrameValue.Position.X:0.000} ;"));
            CurrentMoveSectionWriter.WriteLine(FormattableString.Invariant($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: !  Y={toolFrameValue.Position.Y:0.000} ;"));
            CurrentMoveSectionWriter.WriteLine(FormattableString.Invariant($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: !  Z={toolFrameValue.Position.Z:0.000} ;"));
            CurrentMoveSectionWriter.WriteLine(FormattableString.Invariant($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: !  W={toolFrameEulerValues.X:0.000} ;"));
            CurrentMoveSectionWriter.WriteLine(FormattableString.Invariant($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: !  P={toolFrameEulerValues.Y:0.000} ;"));
            CurrentMoveSectionWriter.WriteLine(FormattableString.Invariant($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: !  R={toolFrameEulerValues.Z:0.000} ;"));
            CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: ;");                    
        }

        /// <summary>
        /// Writes the user frame's position and angles as nine numbered comment lines, taken from
        /// the frame's initial values in the reference frame.
        /// </summary>
        internal virtual void OutputUserFrameAsComment(CbtNode operation)
        {
            var userFrame = OperationManager.GetUserFrame(operation);
            var userFrameValue = UserFrameManager.GetInitialValuesInReferenceFrame(OperationManager.GetUserFrame(operation), SceneCbtRoot, OperationCbtRoot, null);
            var userFrameEulerValues = RobotFormatter.MatrixToEuler(userFrameValue);

            CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: ;");
            CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: ! USER FRAME {userFrame.Number} ;");
            CurrentMoveSectionWriter.WriteLine(FormattableString.Invariant($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: !  X={userFrameValue.Position.X:0.000} ;"));
            CurrentMoveSectionWriter.WriteLine(FormattableString.Invariant($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: !  Y={userFrameValue.Position.Y:0.000} ;"));
            CurrentMoveSectionWriter.WriteLine(FormattableString.Invariant($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: !  Z={userFrameValue.Position.Z:0.000} ;"));
            CurrentMoveSectionWriter.WriteLine(FormattableString.Invariant($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: !  W={userFrameEulerValues.X:0.000} ;"));
            CurrentMoveSectionWriter.WriteLine(FormattableString.Invariant($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: !  P={userFrameEulerValues.Y:0.000} ;"));
            CurrentMoveSectionWriter.WriteLine(FormattableString.Invariant($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: !  R={userFrameEulerValues.Z:0.000} ;"));
            CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}: ;");            
        }

        /// <summary>
        /// Finds the first name of the form "&lt;parent name&gt;_&lt;n&gt;", with n counting up
        /// from 1, that no child of the current file's parent already has. If "PROG_1" and "PROG_2"
        /// exist, it returns "PROG_3".
        /// </summary>
        internal virtual string FindNextAvailableName(PostFile postFile, CbtNode operation, PathNode point)
        {
            var subPostFileNamePattern = $"{postFile.Parent.FileName}_";

            int maxIndex = 1;

            // This checks the children of CurrentPostFile.Parent, not postFile.Parent. The two are
            // the same object at both call sites, where postFile is CurrentPostFile.
            while (CurrentPostFile.Parent.Children.Any(pf => pf.FileName == subPostFileNamePattern + maxIndex.ToString()))
            {
                maxIndex++;
            }

            var subPostFileName = subPostFileNamePattern + maxIndex.ToString();

            return subPostFileName;
        }

        /// <summary>
        /// Runs before every point. At a spline start it caches whether the run qualifies, and when
        /// the current file has reached the line limit it switches output to a new sub file.
        /// </summary>
        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            // The validity of the run is decided once here, at its start point. The points after
            // it reuse IsCachedSplineMotionValid until RunAfterPointOutput clears it at the end
            // point.
            if (IsSplineMotionExperimentalFeatureEnabled && IsSplineMotionStart(operation, point, PointManager.NextPoint(point, operation)))
            {
                IsCachedSplineMotionValid = IsSplineMotionValid(operation, point);
            }

            // A split happens when the limit is positive and the count has reached it. Circular
            // points are excluded unless they are the arc middle point, so the two-line C
            // instruction is never split across files. With a limit of 500, a linear point
            // arriving at count 500 starts a new file.
            if (FanucProcessorSwitches.GetMaximumLinePerFile(CellSettingsNode)> 0 
                && LineNumberOfCurrentFile >= FanucProcessorSwitches.GetMaximumLinePerFile(CellSettingsNode)
                && (PointManager.MoveType(point) != MoveType.Circular || PointManager.IsArcMiddlePoint(point)))
            {
                // Closing first fills this file's LINE_COUNT and resets the counter, so the new
                // file numbers its lines from 1.
                EndPostFile(CurrentPostFile, operation, point);

                var newPostFile = new PostFile();
                CurrentPostFile.Parent.AddChild(newPostFile);

                CurrentPostFile = newPostFile;

                // The new file is already a child of the parent when its name is chosen, which is
                // why the next index is found from the parent's children.
                CurrentPostFile.FileName = FindNextAvailableName(CurrentPostFile, operation, point);
                CurrentPostFile.FileExtension = FormatManagerFanuc.MainProgramExtension;
                StartPostFile(CurrentPostFile, operation, point);

                // The CALL goes into the parent after each split, so the master calls the sub
                // files in the order they were created.
                CallPostFileIntoParent(CurrentPostFile, operation, point);
            }
        }
        /// <summary>
        /// Clears the cached spline validity at a run's end point, so that the next run is
        /// evaluated again at its own start.
        /// </summary>
        internal override void RunAfterPointOutput(PathNode point, CbtNode operation)
        {
            if (IsSplineMotionExperimentalFeatureEnabled && IsSplineMotionEnd(operation, point, PointManager.NextPoint(point, operation)))
            {
                IsCachedSplineMotionValid = false;
            }
        }

        /// <summary>
        /// Before-point and after-point events each take their own numbered MN line, with the
        /// event's code followed by " ;".
        /// </summary>
        internal override void OutputBeforePointEvent(Rise.Event.Event beforePointEvent, PathNode point, CbtNode operation)
        {
            CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  {beforePointEvent.ToCode()} ;");            
        }

        /// <summary>
        /// Inline events add no line number or line break. They are appended with a leading space
        /// to the motion line being built, which is why the move writers call them before writing
        /// the closing " ;".
        /// </summary>
        internal override void OutputInlineEvent(Rise.Event.Event inlineEvent, PathNode point, CbtNode operation)
        {
            CurrentMoveSectionWriter.Write($" {inlineEvent.ToCode()}");
        }

        internal override void OutputAfterPointEvent(Rise.Event.Event afterPointEvent, PathNode point, CbtNode operation)
        {
            CurrentMoveSectionWriter.WriteLine($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:  {afterPointEvent.ToCode()} ;");            
        }

        /// <summary>
        /// Chooses the writer from the point's path setting motion type. Linear and circular points
        /// go to the spline writer when the feature is on and the current run was found valid. The
        /// two on-the-fly cylindrical types choose by the point's own move type.
        /// </summary>
        internal override void OutputMove(PathNode point, CbtNode operation)
        {
            var deviceMotionType = PointManager.PathSetting(point).MotionType;
            switch (deviceMotionType)
            {
                case DeviceMotionType.JointSpace:
                    OutputJointSpaceMove(point, operation);
                    break;
                case DeviceMotionType.Joint:
                    OutputJointMove(point, operation);
                    break;
                case DeviceMotionType.Linear:                                      
                    // Both conditions are needed, because the cached flag is only meaningful when
                    // the feature has set it at a run start.
                    if (IsSplineMotionExperimentalFeatureEnabled && IsCachedSplineMotionValid)
                    {
                        OutputSplineMove(point, operation);
                    }
                    else
                    {
                        OutputLinearMove(point, operation);
                    }                    
                    break;
                case DeviceMotionType.Circular:
                    if (IsSplineMotionExperimentalFeatureEnabled && IsCachedSplineMotionValid)
                    {
                        OutputSplineMove(point, operation);
                    }
                    else
                    {
                        OutputCircularMove(point, operation);
                    }
                    break;
                case DeviceMotionType.OnTheFlyCylindricalJointSpace:
                case DeviceMotionType.OnTheFlyCylindricalCartesian:                   
                    // Only joint and linear move types are accepted for the on-the-fly types. A
                    // circular or other move type throws.
                    switch (PointManager.MoveType(point))
                    {
                        case MoveType.Joint:
                            OutputJointMove(point, operation);
                            break;
                        case MoveType.Linear:
                            OutputLinearMove(point, operation);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("Invalid motion type.");
                    }
                    break;
                default:
                    // Any motion type not listed stops output with an exception instead of writing
                    // nothing.
                    throw new ArgumentOutOfRangeException("Invalid motion type.");
            }
        }

        /// <summary>
        /// Writes one motion line to MN and one matching P[] record to POS, both using
        /// PointNumberInProgram. The MN line reads "n:L P[k]", followed by feed, termination, ACC,
        /// extra instructions, inline events and suffix, and ends with " ;".
        /// </summary>
        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.BeforeMoveLine);            

            // The prefix is written before the line number, so any text a subclass returns lands
            // at the start of the MN line.
            CurrentMoveSectionWriter.Write(FormatMoveLinePrefix(point, operation));            
            CurrentMoveSectionWriter.Write($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:");
            CurrentMoveSectionWriter.Write(FormatMotionType(point));
            CurrentMoveSectionWriter.Write($" {FormatPointNumber(PointNumberInProgram)}");
            CurrentMoveSectionWriter.Write(FormatFeed(point, operation));
            CurrentMoveSectionWriter.Write(FormatPositioningPath(point, operation));
            CurrentMoveSectionWriter.Write(FormatAcceleration(point, operation));
            CurrentMoveSectionWriter.Write(FormatExtraMotionInstructions(point, operation));            
            OutputAllSelectedEvents(point, operation, EventIndex.InMoveLine);
            CurrentMoveSectionWriter.Write(FormatMoveLineSuffix(point, operation));
            CurrentMoveSectionWriter.WriteLine($" ;");

            OutputAllSelectedEvents(point, operation, EventIndex.AfterMoveLine);

            // The POS record starts with "P[k]{", then the group header, then a UF/UT line with
            // CONFIG. The position, the orientation and the external axes follow, and the record
            // closes with "};".
            CurrentPositionSectionWriter.WriteLine($"{FormatPointNumber(PointNumberInProgram)}{{");
            CurrentPositionSectionWriter.WriteLine(FormatMotionGroupNumber(RobotMotionGroupNumber));
            CurrentPositionSectionWriter.WriteLine($"{FormatPositionUfAndUt(operation)},\t{FormatConfig(point)}");
            CurrentPositionSectionWriter.Write(FormatPosition(point, operation));
            CurrentPositionSectionWriter.Write(FormatOrientation(point, operation));
            CurrentPositionSectionWriter.Write(FormatExternalAxesValues(point, operation));
            CurrentPositionSectionWriter.WriteLine("\r\n};");
        }

        /// <summary>
        /// Fanuc circular moves span two MN lines. The arc middle point writes "n:C P[k]" and ends
        /// the line with no " ;". The end point then writes an indented, unnumbered continuation
        /// line with its own P number, feed and options. Both points still get their own POS
        /// record.
        /// </summary>
        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            // For the middle point, before and after events are both written ahead of the C line,
            // because no event line can be placed between the two halves of the instruction.
            if (PointManager.IsArcMiddlePoint(point))
            {
                OutputAllSelectedEvents(point, operation, EventIndex.BeforeMoveLine);
                OutputAllSelectedEvents(point, operation, EventIndex.AfterMoveLine);

                CurrentMoveSectionWriter.Write(FormatMoveLinePrefix(point, operation));
                CurrentMoveSectionWriter.Write($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:");
                CurrentMoveSectionWriter.Write(FormatMotionType(point));
                CurrentMoveSectionWriter.WriteLine($" {FormatPointNumber(PointNumberInProgram)}");
            }

            else
            {
                // Seven spaces line the continuation up under the numbered C line. No line number
                // is consumed here.
                CurrentMoveSectionWriter.Write($"       ");
                CurrentMoveSectionWriter.Write(FormatPointNumber(PointNumberInProgram));
                CurrentMoveSectionWriter.Write(FormatFeed(point, operation));
                CurrentMoveSectionWriter.Write(FormatPositioningPath(point, operation));
                CurrentMoveSectionWriter.Write(FormatAcceleration(point, operation));
                CurrentMoveSectionWriter.Write(FormatExtraMotionInstructions(point, operation));                
                // The previous point, which is the arc middle point, cannot put inline events on
                // its own half-line, so they are written here together with the end point's inline
                // events.
                OutputAllSelectedEvents(PointManager.PreviousPoint(point, operation), operation, EventIndex.InMoveLine);
                OutputAllSelectedEvents(point, operation, EventIndex.InMoveLine);
                CurrentMoveSectionWriter.Write(FormatMoveLineSuffix(point, operation));
                CurrentMoveSectionWriter.WriteLine($" ;");

                // The end point's before and after events come only after the full instruction is
                // finished.
                OutputAllSelectedEvents(point, operation, EventIndex.BeforeMoveLine);
                OutputAllSelectedEvents(point, operation, EventIndex.AfterMoveLine);
            }

            // Unlike the other move writers, circular POS records begin with a leading space.
            CurrentPositionSectionWriter.WriteLine($" {FormatPointNumber(PointNumberInProgram)}{{");
            CurrentPositionSectionWriter.WriteLine(FormatMotionGroupNumber(RobotMotionGroupNumber));
            CurrentPositionSectionWriter.WriteLine($"{FormatPositionUfAndUt(operation)},\t{FormatConfig(point)}");
            CurrentPositionSectionWriter.Write(FormatPosition(point, operation));
            CurrentPositionSectionWriter.Write(FormatOrientation(point, operation));
            CurrentPositionSectionWriter.Write(FormatExternalAxesValues(point, operation));
            CurrentPositionSectionWriter.WriteLine("\r\n};");
        }

        /// <summary>
        /// Has the same line layout as OutputLinearMove. The motion letter, feed, termination and
        /// ACC differ only through the Format* helpers, which branch on the motion type.
        /// </summary>
        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.BeforeMoveLine);

            CurrentMoveSectionWriter.Write(FormatMoveLinePrefix(point, operation));            
            CurrentMoveSectionWriter.Write($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:");
            CurrentMoveSectionWriter.Write(FormatMotionType(point));
            CurrentMoveSectionWriter.Write($" {FormatPointNumber(PointNumberInProgram)}");
            CurrentMoveSectionWriter.Write(FormatFeed(point, operation));
            CurrentMoveSectionWriter.Write(FormatPositioningPath(point, operation));
            CurrentMoveSectionWriter.Write(FormatAcceleration(point, operation));
            CurrentMoveSectionWriter.Write(FormatExtraMotionInstructions(point, operation));            
            OutputAllSelectedEvents(point, operation, EventIndex.InMoveLine);
            CurrentMoveSectionWriter.Write(FormatMoveLineSuffix(point, operation));
            CurrentMoveSectionWriter.WriteLine($" ;");

            OutputAllSelectedEvents(point, operation, EventIndex.AfterMoveLine);

            CurrentPositionSectionWriter.WriteLine($"{FormatPointNumber(PointNumberInProgram)}{{");
            CurrentPositionSectionWriter.WriteLine(FormatMotionGroupNumber(RobotMotionGroupNumber));
            CurrentPositionSectionWriter.WriteLine($"{FormatPositionUfAndUt(operation)},\t{FormatConfig(point)}");
            CurrentPositionSectionWriter.Write(FormatPosition(point, operation));
            CurrentPositionSectionWriter.Write(FormatOrientation(point, operation));
            CurrentPositionSectionWriter.Write(FormatExternalAxesValues(point, operation));
            CurrentPositionSectionWriter.WriteLine("\r\n};");
        }

        /// <summary>
        /// Writes the same MN layout, but its POS record holds joint values in place of a Cartesian
        /// pose. That is why the UF/UT line has no CONFIG.
        /// </summary>
        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.BeforeMoveLine);

            CurrentMoveSectionWriter.Write(FormatMoveLinePrefix(point, operation));           
            CurrentMoveSectionWriter.Write($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:");
            CurrentMoveSectionWriter.Write(FormatMotionType(point));           
            CurrentMoveSectionWriter.Write($" {FormatPointNumber(PointNumberInProgram)}"); 
            CurrentMoveSectionWriter.Write(FormatFeed(point, operation));
            CurrentMoveSectionWriter.Write(FormatPositioningPath(point, operation));
            CurrentMoveSectionWriter.Write(FormatAcceleration(point, operation));
            CurrentMoveSectionWriter.Write(FormatExtraMotionInstructions(point, operation));            
            OutputAllSelectedEvents(point, operation, EventIndex.InMoveLine);
            CurrentMoveSectionWriter.Write(FormatMoveLineSuffix(point, operation));
            CurrentMoveSectionWriter.WriteLine($" ;");

            OutputAllSelectedEvents(point, operation, EventIndex.AfterMoveLine);

            CurrentPositionSectionWriter.WriteLine($"{FormatPointNumber(PointNumberInProgram)}{{");
            CurrentPositionSectionWriter.WriteLine(FormatMotionGroupNumber(RobotMotionGroupNumber));
            CurrentPositionSectionWriter.WriteLine($"{FormatPositionUfAndUt(operation)},");            
            // The six robot joints are written with units, followed by any external axes.
            CurrentPositionSectionWriter.Write(FormatJointValues(point));
            CurrentPositionSectionWriter.Write(FormatExternalAxesValues(point, operation));
            CurrentPositionSectionWriter.WriteLine("\r\n};");            
        }

        /// <summary>
        /// Picks the spline writer by the point's position in the run. Start is tested first and
        /// end before middle, so a flagged point that ends the run is written as an end even though
        /// it also matches middle. A point that matches none of the three writes nothing.
        /// </summary>
        internal override void OutputSplineMove(PathNode point, CbtNode operation)
        {
            bool isFirstSplineMotion = IsSplineMotionStart(operation, point, PointManager.NextPoint(point, operation));
            bool isLastSplineMotion = IsSplineMotionEnd(operation, point, PointManager.NextPoint(point, operation));
            bool isMiddleSplineMotion = IsSplineMotionMiddle(operation, point, PointManager.NextPoint(point, operation));

            if (isFirstSplineMotion)
            {
                OutputSplineStartMove(point, operation);
            }

            else if (isLastSplineMotion)
            {
                OutputSplineEndMove(point, operation);
            }

            else if (isMiddleSplineMotion)
            {
                OutputSplineMiddleMove(point, operation);
            }
        }

        /// <summary>
        /// Writes the run's start point as a normal linear or circular move, which also gives it
        /// its POS record. It then writes a joint zero move and an S line to the same P number,
        /// with FINE termination and no suffix. Motion types other than linear and circular skip
        /// the normal move.
        /// </summary>
        internal virtual void OutputSplineStartMove(PathNode point, CbtNode operation)
        {
            switch (PointManager.PathSetting(point).MotionType)
            {
                case DeviceMotionType.Linear:
                    OutputLinearMove(point, operation);
                    break;
                case DeviceMotionType.Circular:
                    OutputCircularMove(point, operation);
                    break;                
            }

            // The zero move and the S line reuse PointNumberInProgram and add no new POS record,
            // so they point at the position just written.
            OutputAllSelectedEvents(point, operation, EventIndex.BeforeMoveLine);
            OutputSplineZeroMove(operation);

            CurrentMoveSectionWriter.Write(FormatMoveLinePrefix(point, operation));
            CurrentMoveSectionWriter.Write($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:");
            CurrentMoveSectionWriter.Write("S");
            CurrentMoveSectionWriter.Write($" {FormatPointNumber(PointNumberInProgram)}");
            CurrentMoveSectionWriter.Write(FormatFeed(point, operation));
            CurrentMoveSectionWriter.Write(" FINE");
            CurrentMoveSectionWriter.Write(FormatAcceleration(point, operation));
            CurrentMoveSectionWriter.Write(FormatExtraMotionInstructions(point, operation));           
            OutputAllSelectedEvents(point, operation, EventIndex.InMoveLine);
            CurrentMoveSectionWriter.WriteLine($" ;");

            OutputAllSelectedEvents(point, operation, EventIndex.AfterMoveLine);
        }

        /// <summary>
        /// Writes an S line with the point's own termination setting, followed by its POS record.
        /// It keeps the same event order as the linear writer.
        /// </summary>
        internal virtual void OutputSplineMiddleMove(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.BeforeMoveLine);

            CurrentMoveSectionWriter.Write(FormatMoveLinePrefix(point, operation));
            CurrentMoveSectionWriter.Write($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:");
            CurrentMoveSectionWriter.Write("S");
            CurrentMoveSectionWriter.Write($" {FormatPointNumber(PointNumberInProgram)}");
            CurrentMoveSectionWriter.Write(FormatFeed(point, operation));
            CurrentMoveSectionWriter.Write(FormatPositioningPath(point, operation));
            CurrentMoveSectionWriter.Write(FormatAcceleration(point, operation));
            CurrentMoveSectionWriter.Write(FormatExtraMotionInstructions(point, operation));         
            OutputAllSelectedEvents(point, operation, EventIndex.InMoveLine);
            CurrentMoveSectionWriter.Write(FormatMoveLineSuffix(point, operation));
            CurrentMoveSectionWriter.WriteLine($" ;");

            OutputAllSelectedEvents(point, operation, EventIndex.AfterMoveLine);

            CurrentPositionSectionWriter.WriteLine($"{FormatPointNumber(PointNumberInProgram)}{{");
            CurrentPositionSectionWriter.WriteLine(FormatMotionGroupNumber(RobotMotionGroupNumber));
            CurrentPositionSectionWriter.WriteLine($"{FormatPositionUfAndUt(operation)},\t{FormatConfig(point)}");
            CurrentPositionSectionWriter.Write(FormatPosition(point, operation));
            CurrentPositionSectionWriter.Write(FormatOrientation(point, operation));
            CurrentPositionSectionWriter.Write(FormatExternalAxesValues(point, operation));
            CurrentPositionSectionWriter.WriteLine("\r\n};");
        }

        /// <summary>
        /// Ends the run with an S line that always uses FINE, then a joint zero move to the same P
        /// number, then the after events and the POS record.
        /// </summary>
        internal virtual void OutputSplineEndMove(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.BeforeMoveLine);

            CurrentMoveSectionWriter.Write(FormatMoveLinePrefix(point, operation));
            CurrentMoveSectionWriter.Write($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:");
            CurrentMoveSectionWriter.Write("S");
            CurrentMoveSectionWriter.Write($" {FormatPointNumber(PointNumberInProgram)}");
            CurrentMoveSectionWriter.Write(FormatFeed(point, operation));
            CurrentMoveSectionWriter.Write(" FINE");
            CurrentMoveSectionWriter.Write(FormatAcceleration(point, operation));
            CurrentMoveSectionWriter.Write(FormatExtraMotionInstructions(point, operation));           
            OutputAllSelectedEvents(point, operation, EventIndex.InMoveLine);
            CurrentMoveSectionWriter.Write(FormatMoveLineSuffix(point, operation));
            CurrentMoveSectionWriter.WriteLine($" ;");

            OutputSplineZeroMove(operation);
            OutputAllSelectedEvents(point, operation, EventIndex.AfterMoveLine);

            CurrentPositionSectionWriter.WriteLine($"{FormatPointNumber(PointNumberInProgram)}{{");
            CurrentPositionSectionWriter.WriteLine(FormatMotionGroupNumber(RobotMotionGroupNumber));
            CurrentPositionSectionWriter.WriteLine($"{FormatPositionUfAndUt(operation)},\t{FormatConfig(point)}");
            CurrentPositionSectionWriter.Write(FormatPosition(point, operation));
            CurrentPositionSectionWriter.Write(FormatOrientation(point, operation));
            CurrentPositionSectionWriter.Write(FormatExternalAxesValues(point, operation));
            CurrentPositionSectionWriter.WriteLine("\r\n};");
        }

        /// <summary>
        /// Writes "J P[k] &lt;joint speed&gt; % FINE" with optional ACC and MROT. It moves to the
        /// current point with no new POS record, to surround a spline run with a joint stop.
        /// </summary>
        internal virtual void OutputSplineZeroMove(CbtNode operationNode)
        {
            CurrentMoveSectionWriter.Write($"{FormatManagerFanuc.WithLeftPadding(++LineNumberOfCurrentFile)}:");
            CurrentMoveSectionWriter.Write("J");
            CurrentMoveSectionWriter.Write($" {FormatPointNumber(PointNumberInProgram)}");
            // The joint speed comes from the operation's motion settings. How AsRegistry formats
            // it depends on the cell's feed output type switch.
            CurrentMoveSectionWriter.Write($" { FormatManagerFanuc.AsRegistry(FanucMotionSettings.GetJointSpeed(operationNode), FanucProcessorSwitches.GetFeedOutputType(CellSettingsNode))} %");
            CurrentMoveSectionWriter.Write(" FINE");
            CurrentMoveSectionWriter.Write(FanucMotionSettings.GetIsJointAccelerationDecelerationEnabled(operationNode) ? 
                $" ACC{FanucMotionSettings.GetJointAccelerationAndDecelerationForJointMotion(operationNode)}" : string.Empty);
            CurrentMoveSectionWriter.Write(FanucMotionSettings.GetIsMinimumRotationEnabled(operationNode) 
                ? " MROT" : string.Empty);            
            CurrentMoveSectionWriter.WriteLine($" ;");
        }

        /// <summary>
        /// Looks up each robot joint whose name contains "J1" to "J6". Single throws if no joint,
        /// or more than one joint, matches a given label. The values are laid out three per line.
        /// </summary>
        internal virtual string FormatJointValues(PathNode point)
        {
            return $"\tJ1 = {FormatJointValueWithUnit(point, RobotJoints.Single(j => j.Name.Contains("J1")))}" +
                   $",\tJ2 = {FormatJointValueWithUnit(point, RobotJoints.Single(j => j.Name.Contains("J2")))}" +
                   $",\tJ3 = {FormatJointValueWithUnit(point, RobotJoints.Single(j => j.Name.Contains("J3")))}" +
                   $",\r\n\tJ4 = {FormatJointValueWithUnit(point, RobotJoints.Single(j => j.Name.Contains("J4")))}" +
                   $",\tJ5 = {FormatJointValueWithUnit(point, RobotJoints.Single(j => j.Name.Contains("J5")))}" +
                   $",\tJ6 = {FormatJointValueWithUnit(point, RobotJoints.Single(j => j.Name.Contains("J6")))}";
        }

        /// <summary>
        /// The JointFormat entry for the joint's name decides how the stored value is read.
        /// Revolute joints get " deg" and all others get " mm".
        /// </summary>
        internal virtual string FormatJointValueWithUnit(PathNode point, Joint joint)
        {
            return FormatManagerFanuc.Formatted(PointManager.JointValue(point, JointFormat[joint.Name])) + 
                (joint.AxisType == AxisType.Revolute ? $" deg" : $" mm");
        }

        /// <summary>
        /// Produces "CONFIG : '&lt;wrist&gt; &lt;elbow&gt; &lt;base&gt;, t1, t2, t3',". The
        /// trailing comma joins it to the position lines that follow in the POS record.
        /// </summary>
        internal virtual string FormatConfig(PathNode point)
        {
            return $"CONFIG : '{FormatConfigBits(point)}, {FormatTurnBits(point)}',";
        }

        /// <summary>
        /// The bits come from CachedRobotConfig, not from the point argument, so they reflect
        /// whatever configuration is held in that value when this runs.
        /// </summary>
        internal virtual string FormatConfigBits(PathNode point)
        {
            return $"{FormatManagerFanuc.Formatted(CachedRobotConfig.WristConfiguration)} {FormatManagerFanuc.Formatted(CachedRobotConfig.ElbowConfiguration)} {FormatManagerFanuc.Formatted(CachedRobotConfig.BaseConfiguration)}";
        }

        /// <summary>
        /// Each turn number is the sign of the joint value times how many 360-degree turns it is
        /// away from the nearest multiple of 360. Only the joints named by TurnNumberAxes are used,
        /// indexed in RobotJoints order.
        /// </summary>
        internal virtual string FormatTurnBits(PathNode point)
        {
            var jointValues = RobotJoints.Select(joint => PointManager.JointValue(point, JointFormat[joint.Name])).ToList();
            
            // For example, 200 becomes sign 1 times (int)(380/360) = 1. A value of -170 becomes
            // (int)(350/360) = 0, which gives 0. A value of -190 becomes -1 times (int)(370/360) =
            // -1.
            return $"{System.Math.Sign(jointValues[TurnNumberAxes[0] - 1]) * (int)((System.Math.Abs(jointValues[TurnNumberAxes[0] - 1]) + 180) / 360)}, " +
                   $"{System.Math.Sign(jointValues[TurnNumberAxes[1] - 1]) * (int)((System.Math.Abs(jointValues[TurnNumberAxes[1] - 1]) + 180) / 360)}, " +
                   $"{System.Math.Sign(jointValues[TurnNumberAxes[2] - 1]) * (int)((System.Math.Abs(jointValues[TurnNumberAxes[2] - 1]) + 180) / 360)}";
        }

        /// <summary>
        /// Writes X, Y and Z of the point in its user frame. Under RTCP with inverse coordinates it
        /// writes the position of the inverted frame instead.
        /// </summary>
        internal virtual string FormatPosition(PathNode point, CbtNode operationNode)
        {
            var positionValue = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot).Position;

            // The extra rotation must be applied before inverting. The inverse's translation
            // depends on the orientation, so skipping it would change X, Y and Z as well.
            if(IsRtcp && IsInversePointCoordinates)
            {
                var rtcpValue = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);
                if (EnableToolFrameExtraRotation)
                {
                    rtcpValue.Orientation *= ToolFrameExtraRotation;
                }
                rtcpValue = rtcpValue.GetInverse();
                positionValue = rtcpValue.Position;
            }

            return $"\tX = {FormatManagerFanuc.WithLenghUnit(positionValue.X)},\tY = {FormatManagerFanuc.WithLenghUnit(positionValue.Y)},\tZ = {FormatManagerFanuc.WithLenghUnit(positionValue.Z)}";
        }

        /// <summary>
        /// Applies the same extra rotation and optional inversion as FormatPosition, so the angles
        /// belong to the same frame as the position. The string opens with ",\r\n" to continue the
        /// position line.
        /// </summary>
        internal virtual string FormatOrientation(PathNode point, CbtNode operationNode)
        {
            var userFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);

            if (EnableToolFrameExtraRotation)
            {
                userFrame.Orientation *= ToolFrameExtraRotation;
            }

            if (IsRtcp && IsInversePointCoordinates)
            {
                userFrame = userFrame.GetInverse();
            }

            var values = RobotFormatter.MatrixToEuler(userFrame);

            return $",\r\n\tW = {FormatManagerFanuc.WithAngularUnit(values[0])},\tP = {FormatManagerFanuc.WithAngularUnit(values[1])},\tR = {FormatManagerFanuc.WithAngularUnit(values[2])}";
        }

        /// <summary>
        /// After the base lists are built, the robot group becomes the group of the first robot
        /// joint, and First() throws if there are no robot joints. The external axes are then split
        /// into those sharing that group and those in other groups.
        /// </summary>
        internal override void InitalizeJointLists()
        {
            base.InitalizeJointLists();

            RobotMotionGroupNumber = RobotJoints.First().GroupNumber;
            ExternalAxesJointsInRobotMotionGroup = ExternalAxesJoints.Where(j => j.GroupNumber == RobotMotionGroupNumber);
            ExternalAxesJointsOutOfRobotMotionGroup = ExternalAxesJoints.Where(j => j.GroupNumber != RobotMotionGroupNumber);
        }

        /// <summary>
        /// Appends external axis values to a POS record. Axes in the robot's group go straight
        /// after the robot pose. Each other group gets its own "GPn:" header and UF/UT line, in
        /// ascending group order.
        /// </summary>
        internal virtual string FormatExternalAxesValues(PathNode point, CbtNode operationNode)
        {
            var sb = string.Empty;

            var count = 0;

            foreach (var joint in ExternalAxesJointsInRobotMotionGroup)
            {
                // A line break is added before the 1st, 4th, 7th and later axes, so axes E1 to E4
                // come out as ",\r\n\tE1 = ..,\tE2 = ..,\tE3 = ..,\r\n\tE4 = ..".
                sb += $",{(count++ % 3 == 0 ? "\r\n" : string.Empty)}" +
                      $"\t{ExternalAxesNameToRobotCodeNameDictionary[joint.Name]} = {FormatJointValueWithUnit(point, joint)}";
            }

            // The group numbers are strings, so OrderBy sorts them as text. ValidateGroupNumber
            // limits them to 1 to 5, which gives the same order as sorting them as numbers.
            foreach (var groupNumber in ExternalAxesJointsOutOfRobotMotionGroup.Select(gn => gn.GroupNumber).OrderBy(gn => gn).Distinct())
            {
                sb += $"\r\n{FormatMotionGroupNumber(groupNumber)}\r\n" +
                    FormatPositionUfAndUt(operationNode);

                // The counter restarts for each group, so the first axis of every group starts on
                // a new line.
                count = 0;

                // Inside these other groups the axes are sorted by name. The axes in the robot's
                // group keep their ExternalAxesJoints order.
                foreach (var joint in ExternalAxesJointsOutOfRobotMotionGroup.Where(j => j.GroupNumber == groupNumber).OrderBy(joint => joint.Name))
                {
                    sb += $",{(count++ % 3 == 0 ? "\r\n" : string.Empty)}" +
                          $"\t{ExternalAxesNameToRobotCodeNameDictionary[joint.Name]} = {FormatJointValueWithUnit(point, joint)}";
                }
            }

            return sb;
        }

        /// <summary>
        /// Normally UF is the user frame number and UT is the TCP id. Under RTCP the two values
        /// trade places, matching the swapped roles in OutputUserFrame and OutputToolFrame.
        /// </summary>
        internal virtual string FormatPositionUfAndUt(CbtNode operationNode)
        {
            return $"\tUF : {(!IsRtcp ? OperationManager.GetUserFrame(operationNode).Number : OperationManager.GetTcpId(operationNode))}, UT : {(!IsRtcp ? OperationManager.GetTcpId(operationNode) : OperationManager.GetUserFrame(operationNode).Number)}";
        }

        /// <summary>
        /// Returns "N" when the value taken modulo 360, divided by 180, truncates to 0, and "F"
        /// otherwise. So 90 gives N, 200 gives F, and -90 gives N, because -0.5 truncates to 0.
        /// </summary>
        internal virtual string FormatMultiturnJ5ConfigBit(double value)
        {
            if((int)((value % 360 )/ 180) + 1 == 1)
            {
                return "N";
            }
            return "F";
        }

        /// <summary>
        /// The leading spaces and the colon form the group header line used in each POS record.
        /// </summary>
        internal virtual string FormatMotionGroupNumber(string group)
        {
            return $"   GP{group}:";
        }

        /// <summary>
        /// Returns the TP motion letter: J for the joint types, L for linear and C for circular.
        /// The on-the-fly types give L only for linear moves and J for everything else. An unknown
        /// type gives an empty string.
        /// </summary>
        internal virtual string FormatMotionType(PathNode point)
        {
            switch (PointManager.PathSetting(point).MotionType)
            {
                case DeviceMotionType.JointSpace:
                    return "J";
                case DeviceMotionType.Joint:
                    return "J";
                case DeviceMotionType.Linear:
                    return "L";
                case DeviceMotionType.Circular:
                    return "C";
                case DeviceMotionType.OnTheFlyCylindricalJointSpace:
                case DeviceMotionType.OnTheFlyCylindricalCartesian:
                    if (PointManager.MoveType(point) != MoveType.Linear)
                    {
                        return "J";
                    }

                    else
                    {
                        return "L";
                    }
                default:
                    return string.Empty;
            }
        }

        internal virtual string FormatPointNumber(int pointNumber)
        {
            return $"P[{pointNumber}]";          
        }

        /// <summary>
        /// Returns the feed with a leading space. Joint moves use the operation's joint speed as "n
        /// %". Linear moves use the point's linear feedrate with speed units, unless inverse-time
        /// feed is on and coordinated motion is off, in which case a time is written.
        /// </summary>
        internal virtual string FormatFeed(PathNode point, CbtNode operationNode)
        {
            switch (PointManager.PathSetting(point).MotionType)
            {
                case DeviceMotionType.JointSpace:
                case DeviceMotionType.Joint:
                    return $" {FormatManagerFanuc.AsRegistry(FanucMotionSettings.GetJointSpeed(operationNode), FanucProcessorSwitches.GetFeedOutputType(CellSettingsNode))} %";
                case DeviceMotionType.Linear:
                    // Inverse-time feed is used only without coordinated motion. With COORD on,
                    // the normal speed form is always written.
                    if (FanucMotionSettings.GetIsInverseTimeFeedrateEnabled(operationNode) && !FanucMotionSettings.GetIsCoordinatedMotionEnabled(operationNode))
                    {
                        return $" {FormatTimeBasedFeed(point, operationNode)}";
                    }

                    else
                    {
                        return $" {FormatManagerFanuc.WithSpeedUnits(FormatManagerFanuc.AsRegistry(PointManager.Feedrate(point).LinearFeedrate, FanucProcessorSwitches.GetFeedOutputType(CellSettingsNode)))}";
                    }
                case DeviceMotionType.Circular:
                    if (FanucMotionSettings.GetIsInverseTimeFeedrateEnabled(operationNode) && !FanucMotionSettings.GetIsCoordinatedMotionEnabled(operationNode))
                    {
                        return $" {FormatTimeBasedFeed(point, operationNode)}";
                    }
                    else
                    {
                        return $" {FormatManagerFanuc.WithSpeedUnits(FormatManagerFanuc.AsRegistry(PointManager.Feedrate(point).LinearFeedrate, FanucProcessorSwitches.GetFeedOutputType(CellSettingsNode)))}";
                    }                   
                case DeviceMotionType.OnTheFlyCylindricalJointSpace:
                case DeviceMotionType.OnTheFlyCylindricalCartesian:
                    if (PointManager.MoveType(point) != MoveType.Linear)
                    {
                        return $" { FormatManagerFanuc.AsRegistry(FanucMotionSettings.GetJointSpeed(operationNode), FanucProcessorSwitches.GetFeedOutputType(CellSettingsNode))} %";
                    }

                    else
                    {
                        if(FanucMotionSettings.GetIsInverseTimeFeedrateEnabled(operationNode) && !FanucMotionSettings.GetIsCoordinatedMotionEnabled(operationNode))
                        {
                            return $" {FormatTimeBasedFeed(point, operationNode)}";
                        }

                        else
                        {
                            return $" {FormatManagerFanuc.WithSpeedUnits(FormatManagerFanuc.AsRegistry(PointManager.Feedrate(point).LinearFeedrate, FanucProcessorSwitches.GetFeedOutputType(CellSettingsNode)))}";
                        }
                    }
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts a move into the length of path that FormatTimeFromDistance turns into a time. A
        /// linear move from (0,0,0) to (3,4,0) gives 5. A circular move uses its share of the arc
        /// through the three points of the C instruction.
        /// </summary>
        internal virtual string FormatTimeBasedFeed(PathNode point, CbtNode operation)
        {
            var previousPoint = PointManager.PreviousPoint(point, operation);
            if(PointManager.MoveType(point) == MoveType.Linear)
            {
                // The straight-line distance to the previous point, computed from both points'
                // Position values.
                var distance = System.Math.Sqrt(System.Math.Pow(PointManager.Position(point).X - PointManager.Position(previousPoint).X, 2) +
                   System.Math.Pow(PointManager.Position(point).Y - PointManager.Position(previousPoint).Y, 2) +
                   System.Math.Pow(PointManager.Position(point).Z - PointManager.Position(previousPoint).Z, 2));

                return FormatTimeFromDistance(distance, point);
            }
            else if(PointManager.MoveType(point) == MoveType.Circular)
            {
                Vector3 startPoint;
                Vector3 throuPoint;
                Vector3 endPoint;
                // The three arc points depend on which half of the C instruction this point is. A
                // middle point uses previous, itself and next. An end point uses the point before
                // its middle point, the middle point and itself.
                if (PointManager.IsArcMiddlePoint(point))
                {
                    startPoint = PointManager.Position(previousPoint);
                    throuPoint = PointManager.Position(point);
                    endPoint = PointManager.Position(PointManager.NextPoint(point, operation));
                }
                else if (PointManager.IsArcMiddlePoint(previousPoint))
                {                    
                    startPoint = PointManager.Position(PointManager.PreviousPoint(previousPoint, operation));
                    throuPoint = PointManager.Position(previousPoint);
                    endPoint = PointManager.Position(point);
                }
                else
                {
                    // An arc with no middle point cannot be measured. It is logged and gets a
                    // speed of 0 instead of throwing.
                    Common.Default.PostProcessor.PostProcessor.Logger.Info("ERROR: Circular move is missing arc middle point.");
                    return FormatManagerFanuc.WithSpeedUnits("0");
                }

                // For radius 10, a swept angle of 3.1416 and a fraction of 0.5, the middle half
                // and the end half each get about 15.708.
                var isValid = Raltevio.Math.Interpolator.ArcParametersFromThreePoints(startPoint, throuPoint, endPoint, out var center, out var radius, out var axis, out var angle, out var direction, out var fraction);
                if (isValid)
                {
                    double timeBasedSpeed;
                    if (PointManager.IsArcMiddlePoint(point))
                    {
                        // The middle point uses fraction times the swept angle times radius. The
                        // end point uses the rest, (1 - fraction) times the swept angle times radius.
                        timeBasedSpeed = fraction * angle * radius;
                    }
                    else
                    {
                        timeBasedSpeed = (1 - fraction) * angle * radius;
                    }
                    return FormatTimeFromDistance(timeBasedSpeed, point);
                }
                else
                {
                    Common.Default.PostProcessor.PostProcessor.Logger.Info("ERROR: Arc parameters were not extracted.");
                    return FormatManagerFanuc.WithSpeedUnits("0");
                }
            }
            else
            {
                Common.Default.PostProcessor.PostProcessor.Logger.Info("ERROR: Point move type is neither linear nor circular.");
                return FormatManagerFanuc.WithSpeedUnits("0");
            }
        }

        /// <summary>
        /// Converts a length into a TP time: the length divided by the point's linear feedrate,
        /// then multiplied by 1000. Results from 1 to 32000 are written as whole milliseconds.
        /// Results above 32000 and up to 3,200,000 are written in seconds with one decimal.
        /// </summary>
        internal static string FormatTimeFromDistance(double distance, PathNode point)
        {
            // A zero feedrate gives infinity, or NaN for a zero distance. Both fall through to the
            // default case below.
            var time = distance / PointManager.Feedrate(point).LinearFeedrate;
            var timeInMilliseconds = time * 1000;

            const int min = 1;
            const int max = 32000;
            const int stopMax = 32 * 100000;

            switch (timeInMilliseconds)
            {
                // A length of 100 at feedrate 50 gives 2000, written as "2000" in millisecond
                // units. The cast truncates, so 1999.9 becomes 1999.
                case var expression when expression >= min && timeInMilliseconds <= max:
                    return FormatManagerFanuc.WithTimeInMilisecondsUnits(((int)timeInMilliseconds).ToString(CultureInfo.InvariantCulture));
                // A length of 100 at feedrate 1 gives 100000 ms, which is too large for
                // milliseconds and is written as "100.0" seconds.
                case var expression when timeInMilliseconds > max && timeInMilliseconds <= stopMax:
                    return FormatManagerFanuc.WithTimeInSecondsUnits(time.ToString("0.0", CultureInfo.InvariantCulture));
                // Values below 1 ms, including a zero-length move, and values above the upper
                // limit are logged and written as a speed of 0.
                default:
                    Common.Default.PostProcessor.PostProcessor.Logger.Info($"ERROR: The time based feed is outside the limits ({timeInMilliseconds}msec)");
                    return FormatManagerFanuc.WithSpeedUnits("0");
            }
        }

        /// <summary>
        /// Returns " ACCn" using the operation's setting for the motion type, or nothing when that
        /// motion type's ACC switch is off. Joint-space moves never get ACC. The on-the-fly types
        /// use the linear value only for linear moves with linear ACC enabled, and otherwise the
        /// joint switch decides.
        /// </summary>
        internal virtual string FormatAcceleration(PathNode point, CbtNode operationNode)
        {
            switch (PointManager.PathSetting(point).MotionType)
            {
                case DeviceMotionType.JointSpace:
                    return string.Empty;
                case DeviceMotionType.Joint:
                    return FanucMotionSettings.GetIsJointAccelerationDecelerationEnabled(operationNode) ?
                        $" ACC{FanucMotionSettings.GetJointAccelerationAndDecelerationForJointMotion(operationNode)}" : string.Empty;
                case DeviceMotionType.Linear:
                    return FanucMotionSettings.GetIsLinearAccelerationDecelerationEnabled(operationNode) ?
                        $" ACC{FanucMotionSettings.GetJointAccelerationAndDecelerationForLinearMotion(operationNode)}" : string.Empty;
                case DeviceMotionType.Circular:
                    return FanucMotionSettings.GetIsCircularAccelerationDecelerationEnabled(operationNode) ?
                        $" ACC{FanucMotionSettings.GetJointAccelerationAndDecelerationForCircularMotion(operationNode)}" : string.Empty;
                case DeviceMotionType.OnTheFlyCylindricalJointSpace:
                case DeviceMotionType.OnTheFlyCylindricalCartesian:
                    if (PointManager.MoveType(point) == MoveType.Linear && FanucMotionSettings.GetIsLinearAccelerationDecelerationEnabled(operationNode))
                    {
                       return $" ACC{FanucMotionSettings.GetJointAccelerationAndDecelerationForLinearMotion(operationNode)}";
                    }

                    else
                    {
                        return FanucMotionSettings.GetIsJointAccelerationDecelerationEnabled(operationNode) ?
                            $" ACC{FanucMotionSettings.GetJointAccelerationAndDecelerationForJointMotion(operationNode)}" : string.Empty;
                    }
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Joint-space moves always end with " FINE". The other types take their termination from
        /// the operation's joint, linear or circular setting, and the on-the-fly types choose by
        /// whether the move is linear.
        /// </summary>
        internal virtual string FormatPositioningPath(PathNode point, CbtNode operationNode)
        {
            switch (PointManager.PathSetting(point).MotionType)
            {
                case DeviceMotionType.JointSpace:
                    return " FINE";
                case DeviceMotionType.Joint:
                    return FormatPositioningPathAsJointMotion(operationNode);
                case DeviceMotionType.Linear:
                    return FormatPositioningPathAsLinearMotion(operationNode);
                case DeviceMotionType.Circular:
                    return FormatPositioningPathAsCircularMotion(operationNode);             
                case DeviceMotionType.OnTheFlyCylindricalJointSpace:
                case DeviceMotionType.OnTheFlyCylindricalCartesian:
                    if (PointManager.MoveType(point) != MoveType.Linear)
                    {
                        return FormatPositioningPathAsJointMotion(operationNode);
                    }

                    else
                    {
                        return FormatPositioningPathAsLinearMotion(operationNode);
                    }
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Each termination type maps to a fixed suffix. Continuous termination appends "CNT"
        /// followed by the operation's joint CNT value, and an unknown type adds nothing. The
        /// linear and circular versions below follow the same mapping with their own settings.
        /// </summary>
        internal virtual string FormatPositioningPathAsJointMotion(CbtNode operationNode)
        {
            switch (FanucMotionSettings.GetJointMotionTerminationType(operationNode))
            {
                case JointMotionTerminationType.FineTermination:
                    return string.Empty;
                case JointMotionTerminationType.FlyBy:
                    return " FINE";
                case JointMotionTerminationType.ContinuousTermination:
                    return $" CNT{FanucMotionSettings.GetCntJointPositioningPathValue(operationNode)}";
                default:
                    return string.Empty;
            }
        }

        internal virtual string FormatPositioningPathAsLinearMotion(CbtNode operationNode)
        {
            switch (FanucMotionSettings.GetLinearMotionTerminationType(operationNode))
            {
                case LinearMotionTerminationType.FineTermination:
                    return string.Empty;
                case LinearMotionTerminationType.FlyBy:
                    return " FINE";
                case LinearMotionTerminationType.ContinuousTermination:
                    return $" CNT{FanucMotionSettings.GetCntLinearPositioningPathValue(operationNode)}";
                default:
                    return string.Empty;
            }
        }

        internal virtual string FormatPositioningPathAsCircularMotion(CbtNode operationNode)
        {
            switch (FanucMotionSettings.GetCircularMotionTerminationType(operationNode))
            {
                case CircularMotionTerminationType.FineTermination:
                    return string.Empty;
                case CircularMotionTerminationType.FlyBy:
                    return " FINE";
                case CircularMotionTerminationType.ContinuousTermination:
                    return $" CNT{FanucMotionSettings.GetCntCircularPositioningPathValue(operationNode)}";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds the optional instruction words in a fixed order: MROT, then COORD, then RTCP.
        /// Each word has a leading space.
        /// </summary>
        internal virtual string FormatExtraMotionInstructions(PathNode point, CbtNode operationNode)
        {
            var sb = string.Empty;

            // MROT is tied to the path setting's Joint motion type, so joint-space and on-the-fly
            // joint moves never get it.
            if (FanucMotionSettings.GetIsMinimumRotationEnabled(operationNode) 
                && PointManager.PathSetting(point).MotionType == DeviceMotionType.Joint)
            {
                sb += " MROT";
            }
            
            // COORD needs coordinated motion enabled, at least one external axis, and a linear or
            // circular move type.
            if (FanucMotionSettings.GetIsCoordinatedMotionEnabled(operationNode) 
                && ExternalAxesJoints.Any() 
                && (PointManager.MoveType(point) == MoveType.Linear || PointManager.MoveType(point) == MoveType.Circular))
            {
                sb += " COORD";
            }

            // Every move type other than joint gets RTCP when RTCP is active.
            if (IsRtcp && PointManager.MoveType(point) != MoveType.Joint)
            {
                sb += " RTCP";
            }

            return sb;
        }

        /// <summary>
        /// Builds the DEFAULT_GROUP header line with five slots, where a slot is "1" if any robot
        /// or external axis uses that group number and "*" otherwise. Groups "1" and "3" give
        /// "DEFAULT_GROUP   = 1,*,1,*,*;".
        /// </summary>
        internal virtual string FormatDefaultGroup()
        {
            var allAxes = RobotJoints.Concat(ExternalAxesJoints);

            var allGroupNumbers = allAxes.Select(manipulator => manipulator.GroupNumber).Distinct();

            var sb = $"DEFAULT_GROUP   = ";

            // The slots match against i.ToString(), so only plain digit strings such as "2" count.
            // The last slot ends with ";" instead of ",".
            for (int i = 1; i <= 5; i++)
            {
                sb += $"{(allGroupNumbers.Contains(i.ToString()) ? "1" : "*")}{(i != 5 ? "," : ";")}";
            }

            return sb;
        }

        /// <summary>
        /// Returns an empty string here. Because it is virtual, a subclass can place text before
        /// the line number of each motion line.
        /// </summary>
        internal virtual string FormatMoveLinePrefix(PathNode point, CbtNode operationNode)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string here. Subclasses can add text after the inline events and before
        /// the closing " ;".
        /// </summary>
        internal virtual string FormatMoveLineSuffix(PathNode point, CbtNode operationNode)
        {
            return string.Empty;
        }

        /// <summary>
        /// Stops post-processing on the first problem found: it notifies the user with the message
        /// and returns false. Group numbers are checked before axis names, and the name check also
        /// fills the map that the POS records use.
        /// </summary>
        internal override bool IsProgramInputValid()
        {
            var isGroupNumberValid = ValidateGroupNumber();
            if (isGroupNumberValid != string.Empty)
            {
                NotifyUser(isGroupNumberValid, true, false);
                return false;
            }
            
            var isExternalAxesValid = ValidateAndInitializeExternalAxesNames();
            if (isExternalAxesValid != string.Empty)
            {
                NotifyUser(isExternalAxesValid, true, false);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Checks each external axis name and records its code name. It returns an error text on
        /// the first duplicate or non-matching name, and an empty string when all names pass. Names
        /// handled before an error stay in the map.
        /// </summary>
        internal virtual string ValidateAndInitializeExternalAxesNames()
        {
            // The pattern is an optional "GP<digit>_" followed by E or J and one or two digits. It
            // is anchored only at the start, so "E12X" matches and yields "E12".
            const string pattern = @"^(GP[0-9]_){0,1}([EJ][0-9]{1,2})";

            foreach (var axis in ExternalAxesJoints)
            {
                // A name already in the map counts as a duplicate. The map is checked before this
                // name is added.
                if (ExternalAxesNameToRobotCodeNameDictionary.ContainsKey(axis.Name))
                {
                    return "ERROR: The device rail/rotary axes names must be unique." + Environment.NewLine +
                           $"Please rename {axis.Name}. Post-processing will be stopped.";
                }

                if (Regex.IsMatch(axis.Name, pattern))
                {
                    // Group 2 holds the part without the GP prefix, so "GP3_J2" becomes "J2" and
                    // "E1" stays "E1".
                    string jointCodeName = Regex.Match(axis.Name, pattern).Groups[2].Value;
                    ExternalAxesNameToRobotCodeNameDictionary.Add(axis.Name, jointCodeName);
                }
                else
                {
                    return "ERROR: The device rail/rotary axes names must follow one of these naming patterns:" +
                           Environment.NewLine +
                           @"""E1"", ""E2"",... ""GP1_E1"", ""GP3_E2"", or ""GP1_J1"", ""GP3_J2"",..." +
                           Environment.NewLine +
                           $"Please rename {axis.Name}. Post-processing will be stopped.";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks the group number of every joint of every manipulator in the setup's
        /// configuration. It returns an error naming the first joint whose group is missing, is not
        /// all digits, or is outside 1 to 5, and an empty string otherwise.
        /// </summary>
        internal virtual string ValidateGroupNumber()
        {
            var selectedDevice = CellManager.GetManipulatorNodes(SetupManager.GetConfiguration(SetupNode));

            var allAxes = selectedDevice.SelectMany(CellManager.GetManipulatorJoints);

            // When the first test fails, for example on a null or empty value, the ||
            // short-circuits, so the int.Parse on the right runs only for digit-only values above
            // 0. For example, "0" and "6" are rejected, while "5" passes.
            var isGroupNumberMissingOrNotOneToFive =
                allAxes.Where(j => !(!string.IsNullOrEmpty(j.GroupNumber) && j.GroupNumber.All(char.IsDigit) &&
                                    int.Parse(j.GroupNumber) > 0)
                                    || !(int.Parse(j.GroupNumber) < 6));

            if (isGroupNumberMissingOrNotOneToFive.Any())
            {
                return $"ERROR: {isGroupNumberMissingOrNotOneToFive.First().Name} group number is invalid." + Environment.NewLine +
                       $"Please make sure the group numbers are defined and between 1 and 5. Post-processing will be stopped.";
            }

            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A run starts either at the Standard point just before the first flagged point, or at the
        /// first point of the operation when that point is already flagged. A null point is never a
        /// start.
        /// </summary>
        internal virtual bool IsSplineMotionStart(CbtNode operation, PathNode point, PathNode nextPoint)
        {

            return point != null &&
                    ((PointManager.PathFlag(point) == PathFlag.Standard && nextPoint != null && PointManager.PathFlag(nextPoint) != PathFlag.Standard)
                        ||
                    (PointManager.PreviousPoint(point, operation) == null && PointManager.PathFlag(point) != PathFlag.Standard));
                
        }
        /// <summary>
        /// A point counts as middle when it carries one of the three continuous flags, regardless
        /// of the next point.
        /// </summary>
        internal virtual bool IsSplineMotionMiddle(CbtNode operation, PathNode point, PathNode nextPoint)
        {

            return point != null && (PointManager.PathFlag(point) == PathFlag.ContinuousArcFlag
                                    || PointManager.PathFlag(point) == PathFlag.ContinuousArcWithZeroTransitionsFlag
                                    || PointManager.PathFlag(point) == PathFlag.ContinuousLinearFlag);

        }
        /// <summary>
        /// A run ends at a flagged point whose next point is missing or Standard.
        /// </summary>
        internal virtual bool IsSplineMotionEnd(CbtNode operation, PathNode point, PathNode nextPoint)
        {
            return point != null && (PointManager.PathFlag(point) != PathFlag.Standard)
                     && (nextPoint == null
                         || (PointManager.PathFlag(nextPoint) == PathFlag.Standard));

        }

        /// <summary>
        /// Looks ahead from the start point. The next two points must both be middle points, and
        /// the fourth point must be an end or a further middle point. Any run shorter than the
        /// start plus three flagged points is written as normal moves.
        /// </summary>
        internal virtual bool IsSplineMotionValid(CbtNode operation, PathNode point)
        {
            var point1 = point;
            var point2 = PointManager.NextPoint(point1, operation);
            var point3 = PointManager.NextPoint(point1, operation, 2);
            var point4 = PointManager.NextPoint(point1, operation, 3);

            if (IsSplineMotionStart(operation, point1, point2))
            {
                // Middle returns false for a null point, so a run cut short by the end of the
                // operation fails here instead of throwing.
                if (IsSplineMotionMiddle(operation, point2, point3) && IsSplineMotionMiddle(operation, point3, point4))
                {
                    if (IsSplineMotionEnd(operation, point4, PointManager.NextPoint(point4, operation)) ||
                        IsSplineMotionMiddle(operation, point4, PointManager.NextPoint(point4, operation)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
