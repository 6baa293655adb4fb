/*
 * Produces KUKA CamRob output: the main .SRC program gets a version line in its .DAT header, and
 * each trimming operation gets its own process file, into which every linear or circular point is
 * written as one ';'-separated record of position, orientation and user parameters. Per-operation
 * parameters are set in RunBeforeOperationOutput and per-point ones in RunBeforePointOutput, both
 * into the shared CrRparams array that FormatCrUserParams joins onto each record. RecordNumber,
 * CncLineNumber and IsPointOutputInProcessFile count within one operation and are reset in
 * RunAfterOperationOutput. StartPostFile must have added the child process files before
 * OutputLinearMove reaches them through ProcessOut.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;
using Raltevio.Device.Path.Types;
using Raltevio.Kinematics;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Kuka.Default.DeviceMenus.MotionSettings;
using Raltevio.Processor.Kuka.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Processor.Kuka.Default.PostProcessor;
using Raltevio.Processor.Kuka.KukaCamRob.Processes.ProcessMenus;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Operation.Types;

namespace Raltevio.Processor.Kuka.KukaCamRob.PostProcessor
{
    internal class PostProcessorKukaCamRob : PostProcessorKuka
    {
        /// <summary>
        /// Record counter within the current process file; it is pre-incremented in
        /// OutputLinearMove, so the first record is 1.
        /// </summary>
        internal virtual int RecordNumber { get; set; }
        /// <summary>
        /// Line counter stored in CrRparams[1]; it is pre-incremented per point, so the first point
        /// gets 1, and it is reset after each operation.
        /// </summary>
        internal virtual int CncLineNumber { get; set; }

        /// <summary>
        /// Set once the CR_PROCESS_FILE call for the current operation has been written, so that
        /// call is written at most once per operation.
        /// </summary>
        internal virtual bool IsPointOutputInProcessFile { get; set; }

        /// <summary>
        /// Index 0 is unused, because FormatCrUserParams always skips it. Values persist across
        /// points and operations until overwritten, and slots that no setter assigns stay null,
        /// which string.Join writes as empty fields.
        /// </summary>
        internal virtual string[] CrRparams { get; set; } = new string[27];


        public PostProcessorKukaCamRob() { }

        /// <summary>
        /// This function returns the StreamWriter of the child file corresponding to the given child number.
        /// </summary>
        /// <param name="childNum">Number of the process file in the PostFile.Children tree</param>
        /// <returns></returns>
        internal virtual StreamWriter ProcessOut(int childNum) => CurrentPostFile.Children[childNum - (KukaProcessorSwitches.GetDatFileOutput(CellSettingsNode) == 0 ? 1 : 0)].FileSection.StreamWriter;

        /// <summary>
        /// This function runs once, just before the beginning of the program.
        /// </summary>
        internal override void RunBeforeProgramOutput()
        {
            VerifyExternalAxesId();
            // First throws if the program has no operations, so at least one operation is
            // required.
            var firstOperation = ProgramManager.GetOperationNodes(ProgramNode).First();
            var firstpoint = OperationManager.GetFirstPoint(firstOperation);
            InitializeToolChangeOutputParameters();
            // Spaces become underscores, e.g. "Part A" gives "Part_A".
            CurrentPostFile.FileName = ProgramName.Replace(" ", "_");
            CurrentPostFile.FileExtension = FormatManagerKuka.MainProgramExtension;
            // This runs after the name and extension are set, because StartPostFile names the
            // child process files after postFile.FileName.
            StartPostFile(CurrentPostFile, firstOperation, firstpoint);
        }

        /// <summary>
        /// This function runs once per created operation in the CBTree.
        /// </summary>
        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            base.RunBeforeOperationOutput(operation);
            // Fills the operation-level CrRparams slots after the base step; each point later adds
            // its own slots.
            SetOperationCamRobUserParameters(operation);
        }

        /// <summary>
        /// This function runs once per path point in an operation.
        /// </summary>
        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            SetPointCamRobUserParameters(point);
            // Only the first circular point of an operation triggers the call; linear points never
            // do.
            if (IsPointOutputInProcessFile == false &&
                PointManager.MoveType(point) == MoveType.Circular)
            {
                // A format switch of 0 selects "CSV" and any other value selects "BIN"; the
                // checksum switch becomes the call's last argument.
                var fileFormat = KukaCamRobProcessorSwitches.GetFileFormat(SetupNode) == 0 ? "CSV" : "BIN";

                // When DatFileOutput is 0 the index is TaskOperationNumber - 1; otherwise the .DAT
                // file is the first child and it is one child further along, as in ProcessOut.
                Moves.WriteLine(
                    $"CR_PROCESS_FILE(\"{CurrentPostFile.Children[TaskOperationNumber - (KukaProcessorSwitches.GetDatFileOutput(CellSettingsNode) == 0 ? 1 : 0)].FileName}.{fileFormat}\", 1, -1, {KukaCamRobProcessorSwitches.GetChecksum(SetupNode)})");
                IsPointOutputInProcessFile = true;
            }
        }

        /// <summary>
        /// This function runs once per simulated operation.
        /// </summary>
        internal override void RunAfterOperationOutput(CbtNode operation)
        {
            // Clearing these here makes each operation's records and line numbers restart at 1,
            // and lets the next operation write its own CR_PROCESS_FILE call.
            RecordNumber = 0;
            CncLineNumber = 0;
            IsPointOutputInProcessFile = false;
        }

        /// <summary>
        /// This function is called once at the beginning of the program, and after each tool change.
        /// </summary>
        internal override void StartPostFile(PostFile postFile, CbtNode operation, PathNode currentPoint)
        {
            base.StartPostFile(postFile, operation, currentPoint);
            // Takes the first sub-section of the main file as the .DAT part, so the base call must
            // already have created it.
            var datFileSection = postFile.FileSection.SubFileSections[0];
            datFileSection.Header +=
                "; Set the version for the user param source files:\r\nCR_iUSER_PARAMS_VERSION = "
                + KukaCamRobProcessorSwitches.GetCrIUserParamsVersion(SetupNode).ToString()
                + "\r\n\r\n";
            // Only Trimming operations get a process file.
            var numberProcesses = ProgramManager.GetOperationNodes(ProgramNode)
                .Count(op => op.GetComponent<OperationType>() == OperationType.Trimming);
            // A single trimming operation shares the program's name, e.g. "PROG.CSV". Several are
            // numbered from 1, giving "PROG1.CSV", "PROG2.CSV" and so on. With none, no child is
            // added.
            if (numberProcesses == 1)
            {
                var processFile = new PostFile();
                postFile.AddChild(processFile);
                processFile.FileName = postFile.FileName;
                processFile.FileExtension = ".CSV";
            }
            else
            {
                for (var i = 1; i <= numberProcesses; i++)
                {
                    var processFile = new PostFile();
                    postFile.AddChild(processFile);
                    processFile.FileName = postFile.FileName + i;
                    processFile.FileExtension = ".CSV";
                }
            }
        }


        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            // Records are written only when the file format switch is 0 (CSV); with any other
            // value this method writes nothing.
            if (KukaCamRobProcessorSwitches.GetFileFormat(SetupNode) == 0)
            {
                // Write leaves the line open so that WriteLine can append the user parameters; a
                // record looks like "1;100.0000;0.0000;50.0000;0.0000;90.0000;0.0000;" followed by
                // the parameters.
                ProcessOut(TaskOperationNumber)
                    .Write(
                        (++RecordNumber) + ";"
                        + FormatPositionCamRobCsv(point, operation)
                        + FormatOrientationCamRobCsv(point, operation));
                ProcessOut(TaskOperationNumber).WriteLine(FormatCrUserParams());
            }
        }

        internal override void OutputCircularMove(PathNode currentPoint, CbtNode operation)
        {
            // Circular points are written as plain position records, the same as linear ones.
            OutputLinearMove(currentPoint, operation);
        }



        #region CamRob specific methods

        /// <summary>
        /// Formats the position of the given point in a CBTree operation node to the current user frame defined in the processor menus.
        /// </summary>
        /// <param name="point">Point to format</param>
        /// <param name="operationNode">Operation containing the point, used to obtain the operation user frame</param>
        /// <returns>Position string (x; y; z; )</returns>
        internal virtual string FormatPositionCamRobCsv(PathNode point, CbtNode operationNode)
        {
            var tcp = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);
            // Each value has four decimals and a trailing ';', so the orientation fields can
            // follow directly.
            return
                $"{FormatManagerKuka.Formatted(tcp.Position.X)};{FormatManagerKuka.Formatted(tcp.Position.Y)};{FormatManagerKuka.Formatted(tcp.Position.Z)};";
        }

        /// <summary>
        /// Formats the orientation of the given point, relative to the user frame of the given operation.
        /// </summary>
        /// <param name="point">Point to format</param>
        /// <param name="operationNode">Operation containing the point, used to obtain the operation user frame</param>
        /// <returns>Orientation string (z rotation; y rotation; x rotation;)</returns>
        internal virtual string FormatOrientationCamRobCsv(PathNode point, CbtNode operationNode)
        {
            var tcp = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);
            // When enabled, the extra rotation is post-multiplied onto the orientation before
            // conversion, so it acts in the tool's own frame.
            if (EnableToolFrameExtraRotation)
            {
                tcp.Orientation = tcp.Orientation * ToolFrameExtraRotation;
            }

            var euler = RobotFormatter.MatrixToEuler(tcp);
            return
                $"{FormatManagerKuka.Formatted(euler[0])};{FormatManagerKuka.Formatted(euler[1])};{FormatManagerKuka.Formatted(euler[2])};";
        }

        internal virtual void SetOperationCamRobUserParameters(CbtNode operationNode)
        {
            // Versions other than 0 and 1 assign nothing here.
            switch ((int) KukaCamRobProcessorSwitches.GetCrIUserParamsVersion(SetupNode))
            {
                case 0:
                    // Version 0 fills slots 3 to 13 per operation; slot 5 is always "0", and slot
                    // 10 is "1" only for the Shoulder wrist configuration.
                    CrRparams[3] = KukaCamRobProcessorSwitches.GetSpindleState(SetupNode).ToString();
                    CrRparams[4] = KukaCamRobProcessorSwitches.GetSpindleSpeedInRpm(SetupNode)
                        .ToString(CultureInfo.InvariantCulture);
                    CrRparams[5] = "0";
                    CrRparams[6] = KukaCamRobProcessorSwitches.GetCoolantState(SetupNode).ToString();
                    CrRparams[7] = OperationManager.GetTcpId(operationNode).ToString();
                    CrRparams[10] = CachedRobotConfig.WristConfiguration == WristConfig.Shoulder ? "1" : "0";
                    CrRparams[11] = OperationManager.GetUserFrame(operationNode).Number.ToString();
                    CrRparams[12] = KukaCamRobProcessorSwitches.GetCustomEndEffectTool(SetupNode).ToString();
                    CrRparams[13] = OperationManager.GetPointCount(operationNode).ToString();
                    break;
                case 1:
                    // Version 1 fills slots 3 to 8, with the path acceleration in slot 8 instead
                    // of an external axis value.
                    CrRparams[3] = KukaCamRobProcessorSwitches.GetSpindleState(SetupNode).ToString();
                    CrRparams[4] = KukaCamRobProcessorSwitches.GetSpindleSpeedInRpm(SetupNode)
                        .ToString(CultureInfo.InvariantCulture);
                    CrRparams[5] = "0";
                    CrRparams[6] = KukaCamRobProcessorSwitches.GetCoolantState(SetupNode).ToString();
                    CrRparams[7] = OperationManager.GetTcpId(operationNode).ToString();
                    CrRparams[8] = KukaMotionSettings.GetTcpPathAcceleration(operationNode)
                        .ToString(CultureInfo.InvariantCulture);
                    break;
            }
        }

        internal virtual void SetPointCamRobUserParameters(PathNode point)
        {
            switch ((int) KukaCamRobProcessorSwitches.GetCrIUserParamsVersion(SetupNode))
            {
                case 0:
                    // Version 0 per-point slots hold the line number, the velocity, and the E1 and
                    // E2 values in slots 8 and 9; a missing axis gives "0.0".
                    CrRparams[1] = (++CncLineNumber).ToString();
                    CrRparams[2] =
                        FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point)
                            .LinearFeedrate);
                    CrRparams[8] = JointFormat.TryGetValue("E1", out var e1Index)
                        ? FormatManagerKuka.Formatted(PointManager.JointValue(point, e1Index))
                        : "0.0";
                    CrRparams[9] = JointFormat.TryGetValue("E2", out var e2Index)
                        ? FormatManagerKuka.Formatted(PointManager.JointValue(point, e2Index))
                        : "0.0";
                    break;
                case 1:
                    // Version 1 puts E1 to E6 in slots 9 to 14, one slot later than version 0
                    // because slot 8 holds the acceleration.
                    CrRparams[1] = (++CncLineNumber).ToString();
                    CrRparams[2] =
                        FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point)
                            .LinearFeedrate);
                    CrRparams[9] = JointFormat.TryGetValue("E1", out var e1)
                        ? FormatManagerKuka.Formatted(PointManager.JointValue(point, e1))
                        : "0.0";
                    CrRparams[10] = JointFormat.TryGetValue("E2", out var e2)
                        ? FormatManagerKuka.Formatted(PointManager.JointValue(point, e2))
                        : "0.0";
                    CrRparams[11] = JointFormat.TryGetValue("E3", out var e3)
                        ? FormatManagerKuka.Formatted(PointManager.JointValue(point, e3))
                        : "0.0";
                    CrRparams[12] = JointFormat.TryGetValue("E4", out var e4)
                        ? FormatManagerKuka.Formatted(PointManager.JointValue(point, e4))
                        : "0.0";
                    CrRparams[13] = JointFormat.TryGetValue("E5", out var e5)
                        ? FormatManagerKuka.Formatted(PointManager.JointValue(point, e5))
                        : "0.0";
                    CrRparams[14] = JointFormat.TryGetValue("E6", out var e6)
                        ? FormatManagerKuka.Formatted(PointManager.JointValue(point, e6))
                        : "0.0";
                    break;
            }
        }


        internal virtual string FormatCrUserParams()
        {
            // The field count depends on the version: version 0 joins slots 1 to 13, giving 13
            // fields.
            switch ((int) KukaCamRobProcessorSwitches.GetCrIUserParamsVersion(SetupNode))
            {
                case 0:
                    return string.Join(";", CrRparams.Skip(1).Take(13));
                case 1:
                    // Version 1 joins slots 1 to 26 when ExternalAxesJoints has any entry, and
                    // otherwise only slots 1 to 8.
                    return ExternalAxesJoints.Any() ? string.Join(";", CrRparams.Skip(1)) : string.Join(";", CrRparams.Skip(1).Take(8));
            }

            // Unknown versions give an empty parameter string, so each record ends right after the
            // orientation.
            return string.Empty;
        }

        #endregion
    }
}
