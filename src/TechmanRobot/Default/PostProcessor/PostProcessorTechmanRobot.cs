/*
 * Turns a program's toolpath points into a robot controller project made of XML point and base
 * data (.dat), XML tool configuration, numbered XML path files and a JSON flow file.
 * RunBeforeProgramOutput resets every document, list and counter, and RunBeforeOperationOutput
 * records each operation's base and tool frames. Each supported move goes to OutputMotionCommands.
 * It either adds a standalone point node, or, after a plunge is detected with path nodes enabled,
 * appends points to the current path document until a rapid or retract move closes it.
 * RunAfterProgramOutput chains the flow nodes and writes the collected frames, and GenerateFiles
 * saves everything into a timestamped folder tree that can be zipped.
 */
using Newtonsoft.Json;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;
using Raltevio.Device.Path.Types;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.TechmanRobot.Default.DeviceMenus.MotionSettings;
using Raltevio.Processor.TechmanRobot.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Settings;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Raltevio.Processor.TechmanRobot.Default.PostProcessor
{
    /// <summary>
    /// Holds the state shared across one posting run. All collections are created in
    /// RunBeforeProgramOutput, so no other member may run before it.
    /// </summary>
    internal class PostProcessorTechmanRobot : Raltevio.Processor.Common.Default.PostProcessor.PostProcessor
    {
        /// <summary>
        /// Point and base data under a "Root" element. OutputMotionCommands adds RobotPoints
        /// entries, RunAfterProgramOutput adds RobotBases entries, and GenerateFiles saves it as
        /// the .dat file.
        /// </summary>
        internal virtual XDocument DatXDocument { get; set; }

        /// <summary>
        /// Tool configuration with a "TCPConfig" list. It starts with a NOTOOL entry at order 0,
        /// and RunAfterProgramOutput appends the collected tool frames at orders 1 and up.
        /// </summary>
        internal virtual XDocument ConfigDataXDocument { get; set; }

        /// <summary>
        /// The path document that points are currently appended to. DefinePathXDocument sets it to
        /// the newest entry of PathXDocumentList.
        /// </summary>
        internal virtual XDocument PathXDocument { get; set; }

        /// <summary>
        /// One document per detected plunge, in creation order. Its Count also numbers the flow
        /// node "rmPathN" and the saved file "PathN.path", so both names stay in step.
        /// </summary>
        internal virtual List<XDocument> PathXDocumentList { get; set; }

        internal virtual FlowObject Flow { get; set; }

        internal virtual PostFile FlowPostFile { get; set; }

        /// <summary>
        /// Flow nodes in emission order. Their parent and child links are filled in only after all
        /// output, in RunAfterProgramOutput.
        /// </summary>
        internal virtual List<BaseObject> BaseObjectList { get; set; }

        internal virtual PostFile ProgPostFile { get; set; }

        /// <summary>
        /// Read once per operation from the processor switch in RunBeforeOperationOutput. Plunge
        /// and retract detection only happens while this is true.
        /// </summary>
        internal virtual bool UsePathNodes { get; set; }

        /// <summary>
        /// True while points are written into PathXDocument instead of as standalone flow points. A
        /// plunge sets it and a rapid or retract move clears it.
        /// </summary>
        internal virtual bool OutputPathNodes { get; set; }

        /// <summary>
        /// One-shot flag. Only the first point after a plunge adds the Path node to the flow, then
        /// the flag is cleared.
        /// </summary>
        internal virtual bool OutputPathNodeInFlowFile { get; set; }

        /// <summary>
        /// Each entry is { frame id, position Vector3, Euler Vector3 } and ids are unique, so the
        /// first matrix recorded for an id is kept for the whole run.
        /// </summary>
        internal virtual List<object[]> BaseFrameList { get; set; }

        /// <summary>
        /// Frame id of the current operation, used to build names like "rmBase3" and to look up
        /// entries in BaseFrameList.
        /// </summary>
        internal virtual int CachedBaseFrameId { get; set; }

        /// <summary>
        /// Same entry layout and uniqueness rule as BaseFrameList, used for the tool frames written
        /// to ConfigData and to path documents.
        /// </summary>
        internal virtual List<object[]> ToolFrameList { get; set; }

        internal virtual int CachedToolFrameId { get; set; }

        /// <summary>
        /// Number used in "Pn" and "rmPn" names of standalone points. It counts only points, not
        /// path nodes.
        /// </summary>
        internal virtual int PointCounter { get; set; }

        /// <summary>
        /// Zero-based Index of the next point in the current path document. It is reset by
        /// DefinePathXDocument and, when the path closes, written out as its PointCount.
        /// </summary>
        internal virtual int PathPointCounter { get; set; }

        /// <summary>
        /// NodeID for the flow. It is shared by point and path nodes, so it goes up for both.
        /// </summary>
        internal virtual int NodeCounter { get; set; }

        /// <summary>
        /// Column and row of the flow editor layout grid. Both are advanced before each node is
        /// added, so a node's screen position depends on how many nodes came before it.
        /// </summary>
        internal virtual int ColumnCounter { get; set; }

        internal virtual int RowCounter { get; set; }

        /// <summary>
        /// Must run before any operation output, because the move handlers and
        /// RunAfterProgramOutput dereference every object created here.
        /// </summary>
        internal override void RunBeforeProgramOutput()
        {
            DatXDocument = new XDocument { Declaration = new XDeclaration("1.0", "UTF-8", "no") };
            InitializeDatXDocument();

            ConfigDataXDocument = new XDocument { Declaration = new XDeclaration("1.0", "UTF-8", string.Empty) };
            InitializeConfigDataXDocument();

            PathXDocumentList = new List<XDocument>();

            OutputPathNodes = false;

            OutputPathNodeInFlowFile = false;

            // Spaces in the program name become underscores. The .prog and .flow files, and the
            // folders derived from FlowPostFile.FileName in GenerateFiles, share this name.
            ProgPostFile = new PostFile { FileName = ProgramName.Replace(" ", "_"), FileExtension = ".prog" };

            FlowPostFile = new PostFile { FileName = ProgramName.Replace(" ", "_"), FileExtension = ".flow" };
            // Flow gets its fixed Start node here. Its node list is replaced with BaseObjectList
            // after output.
            InitializeFlowObject();

            BaseObjectList = new List<BaseObject>();

            BaseFrameList = new List<object[]>();

            ToolFrameList = new List<object[]>();

            // Starts at 1 so the first standalone point is named "rmP1", the child that
            // InitializeFlowObject gives to the Start node.
            PointCounter = 1;

            PathPointCounter = 0;

            NodeCounter = 1;

            // The row starts at 0 but is incremented before the first node is placed, so the first
            // node lands at row 1, at (100, 200).
            ColumnCounter = 0;

            RowCounter = 0;
        }

        /// <summary>
        /// Runs after every operation has produced its points. It turns the ordered BaseObjectList
        /// into a linked chain and writes the frames gathered by ProcessBaseAndToolFrames.
        /// </summary>
        internal override void RunAfterProgramOutput()
        {
            for (var i = 0; i < BaseObjectList.Count; i++)
            {
                var baseObject = BaseObjectList[i];

                // Links each node to its neighbours. For example, with rmP1, rmPath1 and rmP2,
                // rmP1 gets Start → rmPath1, rmPath1 gets rmP1 → rmP2, and rmP2 gets rmPath1 →
                // empty. A single node gets Start → empty.
                if (i == 0)
                {
                    baseObject.ParentNode = "Start";
                    baseObject.ChildNode = BaseObjectList.Count > 1 ? BaseObjectList[i + 1].Name : string.Empty;
                }
                else if (i == BaseObjectList.Count - 1)
                {
                    baseObject.ParentNode = BaseObjectList[i - 1].Name;
                    baseObject.ChildNode = string.Empty;
                }
                else
                {
                    baseObject.ParentNode = BaseObjectList[i - 1].Name;
                    baseObject.ChildNode = BaseObjectList[i + 1].Name;
                }
            }

            // Replaces the empty list set in InitializeFlowObject, so the serialized flow holds
            // the linked nodes.
            Flow.BaseObjectSingle = BaseObjectList;

            var datRoot = DatXDocument?.Element("Root")?.Element("RobotBases");

            // The fixed robot base always comes first with number 0. Collected bases are numbered
            // from 1 in list order, while their names use the frame id.
            datRoot?.Add(new XElement("Base", new XAttribute("name", "RobotBase"), new XAttribute("basedata", "0,0,0,0,0,0"), new XAttribute("type", "R"), new XAttribute("number", 0)));

            // Base data is written as six values with three decimals and invariant culture: X, Y,
            // Z followed by the three Euler angles.
            for (var i = 0; i < BaseFrameList.Count; i++)
            {
                var baseData = BaseFrameList[i];
                var basePosition = (Vector3)baseData[1];
                var baseOrientation = (Vector3)baseData[2];
                datRoot.Add(new XElement("Base", new XAttribute("name", "rmBase" + Convert.ToInt32(baseData[0])), new XAttribute("basedata", string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000},{2:0.000},{3:0.000},{4:0.000},{5:0.000}", basePosition.X, basePosition.Y, basePosition.Z, baseOrientation.X, baseOrientation.Y, baseOrientation.Z)), new XAttribute("type", "C"), new XAttribute("number", i + 1)));
            }

            // The loop starts at 1 so the order values continue after the NOTOOL entry, which has
            // order 0. Only that initial entry is marked default.
            for (var i = 1; i <= ToolFrameList.Count; i++)
            {
                var toolData = ToolFrameList[i - 1];
                var toolPosition = (Vector3)toolData[1];
                var toolOrientation = (Vector3)toolData[2];
                var configTcpConfig = ConfigDataXDocument?.Element("Configuration")?.Element("TCPConfig");
                configTcpConfig?.Add(new XElement("EndEffector", new XAttribute("order", i), new XAttribute("default", "false"), new XElement("Name", "rmTool" + Convert.ToInt32(toolData[0])), new XElement("Description"), new XElement("GPTFF", new XElement("X", string.Format(CultureInfo.InvariantCulture, "{0:0.000}", toolPosition.X)), new XElement("Y", string.Format(CultureInfo.InvariantCulture, "{0:0.000}", toolPosition.Y)), new XElement("Z", string.Format(CultureInfo.InvariantCulture, "{0:0.000}", toolPosition.Z)), new XElement("W", string.Format(CultureInfo.InvariantCulture, "{0:0.000}", toolOrientation.X)), new XElement("V", string.Format(CultureInfo.InvariantCulture, "{0:0.000}", toolOrientation.Y)), new XElement("U", string.Format(CultureInfo.InvariantCulture, "{0:0.000}", toolOrientation.Z))), new XElement("Mass", "1.0"), new XElement("MassCenter", new XElement("X", "0"), new XElement("Y", "0"), new XElement("Z", "0"), new XElement("W", "0"), new XElement("V", "0"), new XElement("U", "0")), new XElement("Inertia", new XElement("Ixx", "0"), new XElement("Iyy", "0"), new XElement("Izz", "0")), new XElement("GPTCF", new XElement("X", "0"), new XElement("Y", "0"), new XElement("Z", "0"), new XElement("W", "0"), new XElement("V", "0"), new XElement("U", "0"))));
            }
        }

        /// <summary>
        /// Called once per operation before its moves. It fixes the path-node switch and the cached
        /// frame ids that the move output uses for names and lookups.
        /// </summary>
        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            // The switch is an integer setting, and only a value of 1 turns path nodes on.
            UsePathNodes = TechmanRobotProcessorSwitches.GetUsePathNodes(ProgramNode, true) == 1;

            ProcessBaseAndToolFrames(operation, SetupManager.GetConfiguration(SetupNode).UserFrameReferenceNode);
        }

        /// <summary>
        /// Records the operation's user frame and TCP frame once per id and caches which ids the
        /// following points refer to. In non-RTCP mode the user frame, evaluated in the reference
        /// frame, becomes a base and the TCP frame becomes a tool. In RTCP mode the roles swap: the
        /// user frame is stored as a tool under its user frame number, and the TCP frame is stored
        /// as a base under the TCP id.
        /// </summary>
        internal virtual void ProcessBaseAndToolFrames(CbtNode operationNode, CbtNode referenceFrameNode)
        {
            var userFrame = OperationManager.GetUserFrame(operationNode);

            var toolFrameId = OperationManager.GetTcpId(operationNode);

            if (IsRtcp == false)
            {
                // FindIndex returns -1 when the id has not been seen. A repeated id, even with a
                // different matrix, adds nothing.
                if (BaseFrameList.FindIndex(a => Convert.ToInt32(a[0]) == userFrame.Number) == -1)
                {
                    var baseMatrix = UserFrameManager.GetInitialValuesInReferenceFrame(userFrame, SceneCbtRoot, OperationCbtRoot, referenceFrameNode);
                    BaseFrameList.Add(new object[] { userFrame.Number, baseMatrix.Position, RobotFormatter.MatrixToEuler(baseMatrix) });
                }

                if (ToolFrameList.FindIndex(a => Convert.ToInt32(a[0]) == toolFrameId) == -1)
                {
                    var toolMatrix = OperationManager.GetTcpFrameValue(operationNode);
                    ToolFrameList.Add(new object[] { toolFrameId, toolMatrix.Position, RobotFormatter.MatrixToEuler(toolMatrix) });
                }

                // These cached ids are what point names, path headers and DefinePathXDocument
                // lookups use until the next operation.
                CachedBaseFrameId = userFrame.Number;
                CachedToolFrameId = toolFrameId;
            }
            else
            {
                if (ToolFrameList.FindIndex(a => Convert.ToInt32(a[0]) == userFrame.Number) == -1)
                {
                    var toolMatrix = UserFrameManager.GetInitialValuesInReferenceFrame(userFrame, SceneCbtRoot, OperationCbtRoot, referenceFrameNode);
                    ToolFrameList.Add(new object[] { userFrame.Number, toolMatrix.Position, RobotFormatter.MatrixToEuler(toolMatrix) });
                }

                if (BaseFrameList.FindIndex(a => Convert.ToInt32(a[0]) == toolFrameId) == -1)
                {
                    var baseMatrix = OperationManager.GetTcpFrameValue(operationNode);
                    BaseFrameList.Add(new object[] { toolFrameId, baseMatrix.Position, RobotFormatter.MatrixToEuler(baseMatrix) });
                }

                CachedToolFrameId = userFrame.Number;
                CachedBaseFrameId = toolFrameId;
            }
        }

        /// <summary>
        /// Builds the fixed skeleton of the .dat document. Later code only adds children to
        /// RobotPoints and RobotBases, which it finds by element name, so those names must stay as
        /// they are.
        /// </summary>
        internal virtual void InitializeDatXDocument()
        {
            DatXDocument.Add(new XElement("Root", new XElement("RobotPoints"), new XElement("RobotBases"), new XElement("VirtualTCP"), new XElement("Network"), new XElement("FTSensor"), new XElement("FineTuneVariable"), new XElement("Conveyor"), new XElement("DisplayMgr", new XElement("Pwd", new XAttribute("pwd", string.Empty))), new XElement("SafetySpace", new XAttribute("Profile", "All Full Speed Space"), new XAttribute("Base", string.Empty), new XAttribute("BaseData", string.Empty), new XAttribute("StopDistance", "0"), new XAttribute("SafetyDistance", "0")), new XElement("MaxBaseNumber", new XElement("Custom", new XAttribute("max", "0")), new XElement("Vision", new XAttribute("max", "0"))), new XElement("ModbusDevice", new XElement("Device", new XAttribute("DeviceName", "localhost"), new XAttribute("Type", "TCP"), new XAttribute("IP", "127.0.0.1"), new XAttribute("Port", "502"), new XAttribute("ID", "1"), new XAttribute("Timeout", "10000"))), new XElement("DisableSmartSafetySpeed", new XAttribute("value", "false")), new XElement("RefreshDILPeriod", new XAttribute("value", "300")), new XElement("RunStopSetting"), new XElement("RunErrorSetting")));
        }

        /// <summary>
        /// Builds the configuration root with its default NOTOOL tool. RunAfterProgramOutput finds
        /// TCPConfig by name to append the collected tools.
        /// </summary>
        internal virtual void InitializeConfigDataXDocument()
        {
            ConfigDataXDocument.Add(new XElement("Configuration", new XAttribute("Language", "TW-th"), new XElement("TCPConfig", new XElement("EndEffector", new XAttribute("order", 0), new XAttribute("default", "true"), new XElement("Name", "NOTOOL"), new XElement("Description"), new XElement("GPTFF", new XElement("X", "0"), new XElement("Y", "0"), new XElement("Z", "0"), new XElement("W", "0"), new XElement("V", "0"), new XElement("U", "0")), new XElement("Mass", "0"), new XElement("MassCenter", new XElement("X", "0"), new XElement("Y", "0"), new XElement("Z", "0"), new XElement("W", "0"), new XElement("V", "0"), new XElement("U", "0")), new XElement("Inertia", new XElement("Ixx", "0"), new XElement("Iyy", "0"), new XElement("Izz", "0")), new XElement("GPTCF", new XElement("X", "0"), new XElement("Y", "0"), new XElement("Z", "0"), new XElement("W", "0"), new XElement("V", "0"), new XElement("U", "0"))))));
        }

        /// <summary>
        /// Opens a new path document headed by the current base and tool. It requires that
        /// ProcessBaseAndToolFrames has already recorded both cached ids; otherwise FindIndex
        /// returns -1 and the list indexer throws.
        /// </summary>
        internal virtual void DefinePathXDocument()
        {
            var basePosition = (Vector3)BaseFrameList[BaseFrameList.FindIndex(a => Convert.ToInt32(a[0]) == CachedBaseFrameId)][1];
            var baseOrientation = (Vector3)BaseFrameList[BaseFrameList.FindIndex(a => Convert.ToInt32(a[0]) == CachedBaseFrameId)][2];
            var toolPosition = (Vector3)ToolFrameList[ToolFrameList.FindIndex(a => Convert.ToInt32(a[0]) == CachedToolFrameId)][1];
            var toolOrientation = (Vector3)ToolFrameList[ToolFrameList.FindIndex(a => Convert.ToInt32(a[0]) == CachedToolFrameId)][2];

            // The new document is appended rather than replacing the current one, so every path
            // from this run is kept for GenerateFiles.
            PathXDocumentList.Add(new XDocument { Declaration = new XDeclaration("1.0", "UTF-8", "no") });

            PathXDocument = PathXDocumentList.Last();

            // PointCount starts as a placeholder text. OutputMotionCommands replaces it with
            // PathPointCounter when a rapid or retract move closes this path.
            PathXDocument.Add(new XElement("Root", new XAttribute("PointCount", "Error"), new XAttribute("TaskCount", "0"), new XElement("Version", "1.0"), new XElement("Base", new XElement("Name", "rmBase" + CachedBaseFrameId), new XElement("Data", string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000},{2:0.000},{3:0.000},{4:0.000},{5:0.000}", basePosition.X, basePosition.Y, basePosition.Z, baseOrientation.X, baseOrientation.Y, baseOrientation.Z)), new XElement("Type", "C")), new XElement("TCP", new XElement("Name", "rmTool" + CachedToolFrameId), new XElement("Description"), new XElement("GPTFF", new XElement("X", string.Format(CultureInfo.InvariantCulture, "{0:0.000}", toolPosition.X)), new XElement("Y", string.Format(CultureInfo.InvariantCulture, "{0:0.000}", toolPosition.Y)), new XElement("Z", string.Format(CultureInfo.InvariantCulture, "{0:0.000}", toolPosition.Z)), new XElement("W", string.Format(CultureInfo.InvariantCulture, "{0:0.000}", toolOrientation.X)), new XElement("V", string.Format(CultureInfo.InvariantCulture, "{0:0.000}", toolOrientation.Y)), new XElement("U", string.Format(CultureInfo.InvariantCulture, "{0:0.000}", toolOrientation.Z))), new XElement("Mass", "1.0"), new XElement("MassCenter", new XElement("X", "0"), new XElement("Y", "0"), new XElement("Z", "0"), new XElement("W", "0"), new XElement("V", "0"), new XElement("U", "0")), new XElement("Inertia", new XElement("Ixx", "0"), new XElement("Iyy", "0"), new XElement("Izz", "0")), new XElement("GPTFF", new XElement("X", "0"), new XElement("Y", "0"), new XElement("Z", "0"), new XElement("W", "0"), new XElement("V", "0"), new XElement("U", "0")))));

            // Reset so the first point written to this path gets Index 0.
            PathPointCounter = 0;
        }

        /// <summary>
        /// Sets up the JSON flow root and its Start node, which is the parent of the first node in
        /// RunAfterProgramOutput.
        /// </summary>
        internal virtual void InitializeFlowObject()
        {
            Flow = new FlowObject
            {
                FlowFile = new FlowFile { Version = "-1.11" },

                BaseMathDefine = null,

                BaseStart = new BaseStart
                {
                    Name = "Start",
                    ParentNode = string.Empty,
                    ChildNode = "rmP1",
                    ReplaceName = "Start",
                    InitValue = "YES",
                    NodeType = "Start",
                    StickSpeed = "10",
                    Trialed = "False",
                    UpdateFlag = string.Empty,

                    ObjectNode = new StartObjectNode
                    {
                        ProfileName = "All Full Speed Space",
                        BindingSpace = string.Empty,
                        BindingBase = "RobotBase"
                    },

                    SubFlowName = string.Empty,
                    ThreadName = string.Empty,
                    CompileOption = null,
                    Version = "1.65.1600.19705",
                    NonPauseFlag = false,
                    NoIOInitial = false,
                    Tag = string.Empty,
                    Attribute = 0
                },

                BaseObjectSingle = new List<BaseObject>(),

                BaseObjectMulti = null,

                SubFlowStart = new List<object>(),

                MultiThreadStart = null
            };
        }

        /// <summary>
        /// Linear, joint and joint-space moves all go through OutputMotionCommands and use the
        /// setup's user frame reference node.
        /// </summary>
        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            OutputMotionCommands(point, operation, SetupManager.GetConfiguration(SetupNode).UserFrameReferenceNode);
        }

        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            // Circular moves are not supported
        }

        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            OutputMotionCommands(point, operation, SetupManager.GetConfiguration(SetupNode).UserFrameReferenceNode);
        }

        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            OutputMotionCommands(point, operation, SetupManager.GetConfiguration(SetupNode).UserFrameReferenceNode);
        }

        /// <summary>
        /// Writes one path point, either as a standalone flow point with a .dat entry or as a point
        /// in the current path document. It also switches path mode on and off. The close check
        /// runs before output, so a rapid or retract point is written as a standalone point. The
        /// plunge check runs after output, so the plunge point is standalone and the path begins
        /// with the next point. For example, with A rapid, B plunge, C and D, then E retract: A and
        /// B become P1 and P2, C and D become path indexes 0 and 1, and E becomes P3.
        /// </summary>
        internal virtual void OutputMotionCommands(PathNode point, CbtNode operationNode, CbtNode referenceFrameNode)
        {
            // May be null for an operation's first point. The plunge and retract tests then return
            // false.
            var previousPoint = PointManager.PreviousPoint(point, operationNode, -1);

            var pointMatrix = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);

            // In RTCP mode the inverse of the point frame is written, matching the swapped base
            // and tool roles in ProcessBaseAndToolFrames. This value goes to the "tool_mode"
            // field.
            var pointPosition = IsRtcp == false
                ? pointMatrix.Position
                : pointMatrix.GetInverse().Position;

            var pointOrientation = IsRtcp == false
                ? RobotFormatter.MatrixToEuler(pointMatrix)
                : RobotFormatter.MatrixToEuler(pointMatrix.GetInverse());

            // This is the same frame that ProcessBaseAndToolFrames stored as the tool for this
            // mode, so removing it below yields the pose without the tool.
            var toolMatrix = IsRtcp == false
                ? OperationManager.GetTcpFrameValue(operationNode)
                : UserFrameManager.GetInitialValuesInReferenceFrame(OperationManager.GetUserFrame(operationNode), SceneCbtRoot, OperationCbtRoot, referenceFrameNode);

            // Multiplying by the inverse tool frame gives the pose used for the "coordinate"
            // field. In RTCP mode it is inverted again below, in the same way as the point pose.
            var robotMatrix = pointMatrix * toolMatrix.GetInverse();

            var robotPosition = IsRtcp == false
                ? robotMatrix.Position
                : robotMatrix.GetInverse().Position;

            var robotOrientation = IsRtcp == false
                ? RobotFormatter.MatrixToEuler(robotMatrix)
                : RobotFormatter.MatrixToEuler(robotMatrix.GetInverse());

            // A rapid move or a retract ends path mode and writes the final point count of the
            // open path document. The current point then falls through to the standalone branch.
            if (UsePathNodes && (PointManager.MoveType(point) == MoveType.Rapid || IsRetractMove(point, previousPoint, OperationManager.GetToolMountingOrientation(operationNode))))
            {
                OutputPathNodes = false;

                var pathNodesRoot = PathXDocument?.Element("Root");
                pathNodesRoot?.Attribute("PointCount")?.SetValue(PathPointCounter);
            }

            if (OutputPathNodes == false)
            {
                // Layout step. Rows run up to 5, and on reaching 6 the row resets to 0 and the
                // column advances. For example, the 6th node goes to (250, 100) and the 7th to
                // (250, 200).
                RowCounter++;

                if (RowCounter >= 6)
                {
                    RowCounter = 0;
                    ColumnCounter++;
                }

                // Settings depend on the move type. A rapid becomes PTP and uses the PTP blend
                // settings with zero linear velocity. A linear move becomes LINE, uses the linear
                // blend settings and the point's feedrate. Any other type gets an empty MotionCMD.
                // A termination type of 0 means no blending.
                BaseObjectList.Add(new BaseObject
                {
                    Name = "rmP" + PointCounter,
                    NodeID = NodeCounter,
                    ParentNode = string.Empty,
                    ChildNode = string.Empty,
                    ReplaceName = "P" + PointCounter,
                    HMIFlowPoint = new List<int> { 100 + (ColumnCounter * 150), 100 + (RowCounter * 100) },
                    NodeType = "Point",
                    NodeIcon = string.Empty,
                    GroupName = null,
                    ThreadName = string.Empty,
                    SubFlowName = string.Empty,
                    InitValue = "YES",
                    UpdateFlag = string.Empty,
                    ObjectNode = new PointObjectNode
                    {
                        Speed = "100",
                        MotionCMD = (PointManager.MoveType(point) == MoveType.Rapid) ? "PTP" : (PointManager.MoveType(point) == MoveType.Linear) ? "LINE" : string.Empty,
                        Blend = (PointManager.MoveType(point) == MoveType.Rapid) ? TechmanRobotMotionSettings.GetPtpTerminationType(operationNode, true) == 0 ? "NO" : "YES" : TechmanRobotMotionSettings.GetLinearCircularTerminationType(operationNode, true) == 0 ? "NO" : "YES",
                        BlendValue = (PointManager.MoveType(point) == MoveType.Rapid) ? TechmanRobotMotionSettings.GetPtpBlendValue(operationNode, true) : TechmanRobotMotionSettings.GetLinearCircularBlendValue(operationNode, true),
                        PSPercentage = TechmanRobotMotionSettings.GetPtpVelocity(operationNode, true),
                        PSTTTS = 200,
                        PSTTTSOF = (PointManager.MoveType(point) == MoveType.Rapid) ? "ON" : "OFF",
                        LineABS = (PointManager.MoveType(point) == MoveType.Rapid) ? "OFF" : "ON",
                        LSPercentage = 100,
                        LSAVelocity = (PointManager.MoveType(point) == MoveType.Rapid) ? 0 : Convert.ToInt32(PointManager.Feedrate(point).LinearFeedrate),
                        LSTTTS = 500,
                        BaseName = "rmBase" + CachedBaseFrameId,

                        TCPName = "rmTool" + CachedToolFrameId,
                        LoadValue = 0,
                        WayPointHP = 50,
                        WayPointSpeed = 100,
                        IsKeepPose = true,
                        DisablePrecisePositioning = false
                    },
                    Attribute = 0
                });

                // The point's name, base and tool here match the flow node added above, which is
                // how the flow node refers to this point.
                var datPoints = DatXDocument.Element("Root")?.Element("RobotPoints");
                // Single requires exactly one robot joint whose name contains each of "J1" to
                // "J6"; otherwise it throws. Joint values are looked up through JointFormat by
                // that joint's name.
                datPoints?.Add(new XElement("Point", new XAttribute("name", $"P{PointCounter}"), new XAttribute("coordinate", string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000},{2:0.000},{3:0.000},{4:0.000},{5:0.000}", robotPosition.X, robotPosition.Y, robotPosition.Z, robotOrientation.X, robotOrientation.Y, robotOrientation.Z)), new XAttribute("joint_angle", string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000},{2:0.000},{3:0.000},{4:0.000},{5:0.000}", PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J1")).Name]), PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J2")).Name]), PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J3")).Name]), PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J4")).Name]), PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J5")).Name]), PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J6")).Name]))), new XAttribute("tool_mode", string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000},{2:0.000},{3:0.000},{4:0.000},{5:0.000}", pointPosition.X, pointPosition.Y, pointPosition.Z, pointOrientation.X, pointOrientation.Y, pointOrientation.Z)), new XAttribute("base", $"rmBase{CachedBaseFrameId}"), new XAttribute("tcp", $"rmTool{CachedToolFrameId}"), new XAttribute("type", "R")));

                PointCounter++;
                NodeCounter++;
            }
            else
            {
                // Only the first point after a plunge adds the Path flow node. Its number is the
                // current count of path documents, which matches the file name that GenerateFiles
                // assigns.
                if (OutputPathNodeInFlowFile)
                {
                    OutputPathNodeInFlowFile = false;

                    RowCounter++;

                    if (RowCounter >= 6)
                    {
                        RowCounter = 0;
                        ColumnCounter++;
                    }

                    BaseObjectList.Add(new BaseObject
                    {
                        Name = "rmPath" + PathXDocumentList.Count,
                        NodeID = NodeCounter,
                        ParentNode = string.Empty,
                        ChildNode = string.Empty,
                        ReplaceName = "Path" + PathXDocumentList.Count,
                        HMIFlowPoint = new List<int> { 100 + (ColumnCounter * 150), 100 + (RowCounter * 100) },
                        NodeType = "Path",
                        NodeIcon = string.Empty,
                        GroupName = null,
                        ThreadName = string.Empty,
                        SubFlowName = string.Empty,
                        InitValue = "YES",
                        UpdateFlag = string.Empty,
                        ObjectNode = new PathObjectNode
                        {
                            FileName = "Path" + PathXDocumentList.Count,
                            PathSpeed = "100",
                            InitialPointMotion = "PLine",
                            InitialPointBlend = TechmanRobotMotionSettings.GetLinearCircularTerminationType(operationNode, true) == 0 ? "NO" : "YES",
                            InitialPointBlendValue = TechmanRobotMotionSettings.GetLinearCircularBlendValue(operationNode, true),
                            PSPercentage = TechmanRobotMotionSettings.GetPtpVelocity(operationNode, true),
                            PSTTTS = 200,
                            PSTTTSOF = "OFF",
                            LineABS = "ON",
                            LSPercentage = 100,
                            LSAVelocity = Convert.ToInt32(PointManager.Feedrate(point).LinearFeedrate),
                            LSTTTS = 500,
                            PLSAVelocity = Convert.ToInt32(PointManager.Feedrate(point).LinearFeedrate),
                            PLSTTTS = 500,
                            BaseName = "rmBase" + CachedBaseFrameId,
                            TCPName = "rmTool" + CachedToolFrameId,
                            LoadValue = 0,
                            IsKeepPose = true,
                            DisablePrecisePositioning = false
                        },
                        Attribute = 0
                    });

                    // PointCounter is not advanced for path nodes, so standalone point numbers
                    // stay consecutive across paths.
                    NodeCounter++;
                }

                var pathPoint = PathXDocument.Element("Root");
                // Path points always use PLine motion with the linear blend settings and the
                // feedrate formatted with no decimals. The speed and timing fields use fixed
                // values.
                pathPoint?.Add(new XElement("Point", new XAttribute("Index", PathPointCounter), new XElement("Motion", "PLine"), new XElement("coordinate", string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000},{2:0.000},{3:0.000},{4:0.000},{5:0.000}", robotPosition.X, robotPosition.Y, robotPosition.Z, robotOrientation.X, robotOrientation.Y, robotOrientation.Z)), new XElement("joint_angle", string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000},{2:0.000},{3:0.000},{4:0.000},{5:0.000}", PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J1")).Name]), PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J2")).Name]), PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J3")).Name]), PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J4")).Name]), PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J5")).Name]), PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J6")).Name]))), new XElement("tool_mode", string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000},{2:0.000},{3:0.000},{4:0.000},{5:0.000}", pointPosition.X, pointPosition.Y, pointPosition.Z, pointOrientation.X, pointOrientation.Y, pointOrientation.Z)), new XElement("Blend", TechmanRobotMotionSettings.GetLinearCircularTerminationType(operationNode, true) == 0 ? "NO" : "YES"), new XElement("BlendValue", TechmanRobotMotionSettings.GetLinearCircularBlendValue(operationNode, true)), new XElement("LineABS", "ON"), new XElement("LSAVelocity", $"{PointManager.Feedrate(point).LinearFeedrate:0}"), new XElement("LSTTTS", 100), new XElement("LSPercentage", 100), new XElement("PLSAVelocity", $"{PointManager.Feedrate(point).LinearFeedrate:0}"), new XElement("PLSTTTS", 100), new XElement("PSTTTSOF", "OFF"), new XElement("PSTTTS", 100), new XElement("PSPercentage", 100), new XElement("Config", 135)));

                PathPointCounter++;
            }

            // Uses the same previous point as the close check. When a plunge is detected, the next
            // point starts a new path document and a new Path flow node.
            if (UsePathNodes && IsPlungeMove(point, previousPoint, OperationManager.GetToolMountingOrientation(operationNode)))
            {
                DefinePathXDocument();

                OutputPathNodes = true;

                OutputPathNodeInFlowFile = true;
            }
        }

        /// <summary>
        /// Aborts posting if the program name has characters outside letters, digits, underscore
        /// and space, or if any operation contains a circular move. Otherwise the base class checks
        /// decide.
        /// </summary>
        internal override bool IsProgramOutputValid()
        {
            // The + quantifier means an empty name also fails the match.
            var programNameRegex = new Regex(@"^[\w ]+$");
            var programNameMatch = programNameRegex.Match(ProgramManager.GetProgramName(ProgramNode));

            if (programNameMatch.Success == false)
            {
                NotifyUser("ERROR: Program name contains invalid characters. Posting will be aborted.", false, true);
                return false;
            }

            var operationNodes = ProgramManager.GetOperationNodes(ProgramNode);
            foreach (var operationNode in operationNodes)
            {
                // Walks every point of every operation, so one arc anywhere is enough to stop
                // posting before any output is made.
                for (var point = OperationManager.GetFirstPoint(operationNode); point != null; point = PointManager.NextPoint(point, operationNode, 1))
                {
                    if (PointManager.MoveType(point) == MoveType.Circular)
                    {
                        NotifyUser("ERROR: Arc motion is not supported. Posting will be aborted.", false, true);
                        return false;
                    }
                }
            }

            return base.IsProgramOutputValid();
        }

        /// <summary>
        /// Builds &lt;ProgramFolderPath&gt;/&lt;date&gt;_&lt;time&gt;-&lt;Name&gt; with a TCP
        /// folder and Projects/&lt;Name&gt;/Projects/&lt;Name&gt; below it. The flow, prog, dat and
        /// path files go into the innermost folder, and ConfigData.xml is saved twice.
        /// </summary>
        internal override void GenerateFiles()
        {
            // Date and time come from ProcessorDateTime and are formatted with invariant culture,
            // so every run writes to its own folder name.
            var folderName = ProcessorDateTime.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) + "_" + ProcessorDateTime.ToString("HHmmss", System.Globalization.CultureInfo.InvariantCulture) + "-" + FlowPostFile.FileName;
            var programFolder = Path.Combine(ProgramFolderPath, folderName);
            var projectsFolder = Path.Combine(programFolder, "Projects");
            var flowFolder = Path.Combine(projectsFolder, FlowPostFile.FileName);
            var projectFolder = Path.Combine(flowFolder, "Projects");
            var robotTcpFolder = Path.Combine(projectFolder, FlowPostFile.FileName);
            var tcpFolder = Path.Combine(programFolder, "TCP");

            if (Directory.Exists(programFolder) == false)
            {
                Directory.CreateDirectory(programFolder);
            }

            if (Directory.Exists(projectsFolder) == false)
            {
                Directory.CreateDirectory(projectsFolder);
            }

            if (Directory.Exists(flowFolder) == false)
            {
                Directory.CreateDirectory(flowFolder);
            }

            if (Directory.Exists(projectFolder) == false)
            {
                Directory.CreateDirectory(projectFolder);
            }

            if (Directory.Exists(robotTcpFolder) == false)
            {
                Directory.CreateDirectory(robotTcpFolder);
            }

            if (Directory.Exists(tcpFolder) == false)
            {
                Directory.CreateDirectory(tcpFolder);
            }

            DatXDocument.Save(Path.Combine(robotTcpFolder, FlowPostFile.FileName + ".dat"));

            // An XML declaration line is put into the .prog section before PostFile.GenerateFiles
            // writes that file into robotTcpFolder.
            ProgPostFile.FileSection.StreamWriter.WriteLine(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""no""?>");
            ProgPostFile.GenerateFiles(robotTcpFolder);

            // The whole Flow object, including the node list linked in RunAfterProgramOutput, is
            // written as indented JSON.
            FlowPostFile.FileSection.StreamWriter.WriteLine(JsonConvert.SerializeObject(Flow, Formatting.Indented));
            FlowPostFile.GenerateFiles(robotTcpFolder);

            ConfigDataXDocument.Save(Path.Combine(tcpFolder, "ConfigData.xml"));
            ConfigDataXDocument.Save(Path.Combine(flowFolder, "ConfigData.xml"));

            // Files are numbered from 1 in creation order, which matches the "PathN" names given
            // to the flow nodes.
            var count = 1;
            foreach (var pathXDocument in PathXDocumentList)
            {
                pathXDocument.Save(Path.Combine(robotTcpFolder, "Path" + count + ".path"));
                count++;
            }

            // Zipping happens only when the switch is 1. Each folder is zipped first and then
            // deleted recursively, so only the archives remain. The flow archive goes into the
            // Projects folder next to where its folder was.
            if (TechmanRobotProcessorSwitches.GetZipOutputFiles(ProgramNode, true) == 1)
            {
                ZipFile.CreateFromDirectory(tcpFolder, Path.Combine(programFolder, "TCP.zip"));
                var directoryInfo = new DirectoryInfo(tcpFolder);
                directoryInfo.Delete(true);

                ZipFile.CreateFromDirectory(flowFolder, Path.Combine(projectsFolder, FlowPostFile.FileName + ".zip"));
                var directoryInfoTwo = new DirectoryInfo(flowFolder);
                directoryInfoTwo.Delete(true);
            }
        }

        /// <summary>
        /// Detects the start of a tool-axis plunge. The previous point's path direction must lie
        /// within 0.1 of the previous point's tool axis, and the current direction must differ from
        /// the previous direction by more than 5. For example, a move straight down the tool axis
        /// followed by a sideways cut returns true at the sideways point.
        /// </summary>
        internal virtual bool IsPlungeMove(PathNode point, PathNode previousPoint, Matrix3X3 toolMountingOrientation)
        {
            if (previousPoint == null)
            {
                return false;
            }

            var pathDirection = PointManager.PathSetting(previousPoint).PathDirection;

            // The tool axis is the third column of the TCP orientation, mapped through the
            // transpose of the tool mounting orientation.
            var toolDirection = Matrix3X3.TransposeAndMultiply(toolMountingOrientation, PointManager.TcpOrientation(previousPoint).GetColumn(2));

            var currentPathDirection = PointManager.PathSetting(point).PathDirection;

            // A zero vector means there is no direction, so any zero direction or axis gives false
            // rather than an angle.
            return (pathDirection != default(Vector3) && toolDirection != default(Vector3) && currentPathDirection != default(Vector3)) && (Vector3.AngleBetween(pathDirection, toolDirection) < 0.1 && Vector3.AngleBetween(pathDirection, currentPathDirection) > 5);
        }

        /// <summary>
        /// Detects a retract. The current path direction must point opposite the current point's
        /// tool axis, within 0.1, and must turn by more than 5 from the previous point's direction.
        /// </summary>
        internal virtual bool IsRetractMove(PathNode point, PathNode previousPoint, Matrix3X3 toolMountingOrientation)
        {
            if (previousPoint == null)
            {
                return false;
            }

            var pathDirection = PointManager.PathSetting(previousPoint).PathDirection;

            var currentPathDirection = PointManager.PathSetting(point).PathDirection;

            var toolDirection = Matrix3X3.TransposeAndMultiply(toolMountingOrientation, PointManager.TcpOrientation(point).GetColumn(2));

            // Only the two path directions are checked for zero here. The tool axis is used as it
            // comes.
            return (pathDirection != default(Vector3) && currentPathDirection != default(Vector3)) && (Vector3.AngleBetween(-currentPathDirection, toolDirection) < 0.1 && Vector3.AngleBetween(currentPathDirection, pathDirection) > 5);
        }
    }
}
