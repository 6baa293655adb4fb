/*
 * Turns a program node into post files by walking its operations and points in order and handing
 * each point to a motion-specific output method that a derived class supplies. Run copies the
 * program, setup and cell data into properties, builds the joint lists, reads cell custom values
 * and creates the first PostFile. It then calls OutputAllPoints, the overwrite check and file
 * generation, in that order. During the walk, cache methods update counters and previous-point
 * references around each move, and empty hook methods let subclasses add output at program,
 * operation, point and event boundaries. OperationCbtRoot, SceneCbtRoot, ProgramFolderPath and
 * ProcessorPackageBehavior are read but never assigned here, so they must be set before Run.
 */
namespace Raltevio.Processor.Common.Default.PostProcessor {
    #region

    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Rise.BaseClasses.Robot;
    using Rise.BaseClasses.Settings;
    using ComponentBasedTree;
    using Device;
    using Device.Component;
    using Device.Component.Types;
    using Device.Path.Types;
    using Rise.Event;
    using Math.Algebra;
    using MyProcessorPackage;
    using NLog;
    using PathEngine;
    using Processor.Properties;
    using Rise.ApplicationLayer.Managers;
    using Wpf.Controls;
    using System;
    using Raltevio.Rise.BaseClasses.Tool;
    #endregion

    /// <summary>
    /// Base for a post processor: derived classes implement the four move outputs and override
    /// hooks, while Run drives the whole sequence and shares state through the properties below.
    /// </summary>
    internal abstract class PostProcessor
    {
        #region Properties
        /// <summary>
        /// Pointer to the root post file
        /// </summary>
        private PostFile RootPostFile { get; } = new PostFile();
        #endregion

        #region Methods

        #region Virtual Methods

        #region Abstract Methods
        /// <summary>
        /// Reached through OutputMove for LINEAR points and for spline points whose MoveType is
        /// LINEAR.
        /// </summary>
        internal abstract void OutputLinearMove(PathNode point, CbtNode operation);
        /// <summary>
        /// Reached through OutputMove only for CIRCULAR motion; a spline point with a circular
        /// MoveType throws instead of arriving here.
        /// </summary>
        internal abstract void OutputCircularMove(PathNode point, CbtNode operation);
        /// <summary>
        /// Reached through OutputMove for JOINT points and for spline points whose MoveType is
        /// JOINT.
        /// </summary>
        internal abstract void OutputJointMove(PathNode point, CbtNode operation);
        /// <summary>
        /// Reached through OutputMove only for JOINT_SPACE motion.
        /// </summary>
        internal abstract void OutputJointSpaceMove(PathNode point, CbtNode operation);
        #endregion

        /// <summary>
        /// FileName and FileExtension are joined with no separator, so any dot must already be part
        /// of one of them. MainPostFile reads the first child of the root, so this throws if read
        /// before Run has added a file.
        /// </summary>
        internal virtual string FullPath => Path.Combine(ProgramFolderPath, MainPostFile.FileName + MainPostFile.FileExtension);

        /// <summary>
        /// When the setting is off, DateTime.MinValue is returned so a timestamp written from it
        /// does not change between runs.
        /// </summary>
        internal virtual DateTime ProcessorDateTime => Settings.Default.UseActualDateTime ? DateTime.Now : DateTime.MinValue;

        /// <summary>
        /// Filled by Run from OperationCbtRoot; ReadCustomValues depends on it.
        /// </summary>
        internal virtual CbtNode CellSettingsNode { get; set; }

        /// <summary>
        /// Filled by Run from ProgramNode and used for RTCP, configuration and the joint format.
        /// </summary>
        internal virtual CbtNode SetupNode { get; set; }

        internal virtual CbtNode ProgramNode { get; set; }

        internal virtual string ProgramName { get; set; }

        /// <summary>
        /// Target folder for the existence check and for GenerateFiles; Run does not set it.
        /// </summary>
        internal virtual string ProgramFolderPath { get; set; }

        /// <summary>
        /// Pointer to the main postfile
        /// </summary>
        internal virtual PostFile MainPostFile => RootPostFile.Children.First();

        /// <summary>
        /// Pointer to the current postfile in progress
        /// </summary>
        internal virtual PostFile CurrentPostFile { get; set; }

        /// <summary>
        /// Reference to the CbtNode structure
        /// </summary>
        internal virtual CbtNode OperationCbtRoot { get; set; }

        /// <summary>
        /// The root node of the scene data
        /// </summary>
        internal virtual CbtNode SceneCbtRoot { get; set; }

        /// <summary>
        /// Reference to the in-use processor behavior
        /// </summary>
        internal virtual MyProcessorPackageBehavior ProcessorPackageBehavior { get; set; }

        /// <summary>
        /// Rise formatter of the main robot in the scene
        /// </summary>
        internal virtual RobotFormatter RobotFormatter { get; set; }

        /// <summary>
        /// The mapping of each joint to the index in the program (A1:0)
        /// </summary>
        internal virtual Dictionary<string, int> JointFormat { get; set; }

        /// <summary>
        /// This list contains all the movable joints on the manipulator (for utilisation in external axis outputs)
        /// </summary>
        internal virtual IEnumerable<Joint> ExternalAxesJoints { get; set; }

        /// <summary>
        /// This list contains the rotary external axes joints
        /// </summary>
        internal virtual IEnumerable<Joint> Rotaries { get; set; }

        /// <summary>
        /// This list contains the rail external axes joints
        /// </summary>
        internal virtual IEnumerable<Joint> Rails { get; set; }

        /// <summary>
        /// This list contains the axes of the main robot
        /// </summary>
        internal virtual IEnumerable<Joint> RobotJoints { get; set; }

        /// <summary>
        /// The home position data
        /// </summary>
        internal virtual HomePositionData HomePositionData { get; set; }

        /// <summary>
        /// Boolean to indicate if the program is a multi tool program or not (Only 1 Tool used in the program)
        /// </summary>
        internal virtual bool IsMultiToolProgram { get; set; }

        /// <summary>
        /// Boolean to indicate if we need to add an extra rotation to the tool frame
        /// </summary>
        internal virtual bool EnableToolFrameExtraRotation { get; set; }

        /// <summary>
        /// The extra rotation matrix
        /// </summary>
        internal virtual Matrix3X3 ToolFrameExtraRotation { get; set; }

        #region PostingStates
        /// <summary>
        /// Becomes true only after GenerateFiles returns; it stays false when the user cancels the
        /// overwrite prompt.
        /// </summary>
        internal bool IsPostProcessingCompleted { get; set; }
        /// <summary>
        /// Both flags are copied from the setup at the start of Run, before any point is output.
        /// </summary>
        internal bool IsRtcp { get; set; }
        internal bool IsInversePointCoordinates { get; set; }
        #endregion
        #endregion

        /// <summary>
        /// With autoDismiss false the sticky broadcast key is sent, so the message stays until the
        /// user closes it; logging happens only when requested.
        /// </summary>
        internal virtual void NotifyUser(string message, bool outputInLogger = false, bool autoDismiss = true)
        {
            ProcessorPackageBehavior.Broadcast(autoDismiss ? "DISPLAY_MESSAGE" : "DISPLAY_STICKY_MESSAGE", message);
            if (outputInLogger)
            {
                Logger.Info(message);
            }
        }

        /// <summary>
        /// Method that contains the main loop and steps to generate the post files
        /// </summary>
        internal virtual void Run(CbtNode programNode)
        {
            // Storing the information in the class
            ProgramNode = programNode;
            // Requires OperationCbtRoot to be assigned beforehand, otherwise the cell settings
            // lookup has nothing to search.
            CellSettingsNode = CellManager.GetCellSettingsNode(OperationCbtRoot);
            SetupNode = ProgramManager.GetSetupNode(ProgramNode);
            ProgramName = ProgramManager.GetProgramName(ProgramNode);
            IsRtcp = SetupManager.IsRtcp(SetupNode);
            IsInversePointCoordinates = SetupManager.GetConfiguration(SetupNode).InversePointCoordinates;

            // Detect if this is a multi tool program
            if (ProgramManager.GetOperationNodes(ProgramNode)
                .Select(op => OperationManager.GetTool(op))
                .Distinct()
                .Count() != 1)
                IsMultiToolProgram = true;

            // Initialize joint format
            InitalizeJointLists();
            // Loaded after the joint lists and before custom values; nothing in this class reads
            // it, so it is there for derived output methods.
            HomePositionData = EntitySettingManager.GetSettingObject<HomePositionData>(ProgramNode);

            // Reading cell settings
            ReadCustomValues();

            /// <summary>
            /// Set the first post file
            /// </summary>
            var postFile = new PostFile();
            // The first child added to the root becomes MainPostFile, and it is also where output
            // starts through CurrentPostFile.
            RootPostFile.AddChild(postFile);
            CurrentPostFile = postFile;

            // NOTE: This functions doesnt actually do anything usefull
            if (IsProgramInputValid())
            {
                // THIS FUNCTION WRITES THE PROG CONTENT
                OutputAllPoints();

                // Runs after all points are output, so the whole content is built in memory before
                // the user is asked about overwriting; cancelling there writes nothing.
                if (IsProgramOutputValid())
                {
                    GenerateFiles();
                    IsPostProcessingCompleted = true;
                }
            }
        }

        /// <summary>
        /// This function initalize joint lists
        /// </summary>
        internal virtual void InitalizeJointLists()
        {
            // JointFormat maps joint names to their index in the program, for example A1 to 0.
            JointFormat = SetupManager.GetJointFormat(SetupNode);

            //get main robot joints
            var manipulatorNodes = CellManager.GetManipulatorNodes(
                SetupManager.GetConfiguration(SetupNode));

            // Each manipulator lands in exactly one of the two groups, depending on whether it has
            // the Robot component.
            var robotManipulators = manipulatorNodes.Where(m => m.HasComponent("Robot"));
            var externalAxesManipulators = manipulatorNodes.Where(m => !m.HasComponent("Robot"));
            // Robot joints absent from JointFormat are dropped. Names are sorted as strings, so
            // A10 comes before A2. These LINQ queries are deferred and rerun on every enumeration.
            RobotJoints = robotManipulators
                .SelectMany(CellManager.GetManipulatorJoints)
                .Where(joint => JointFormat.ContainsKey(joint.Name))
                .OrderBy(joint => joint.Name);


            // External axes are not filtered by JointFormat, so they include joints that have no
            // program index.
            ExternalAxesJoints = externalAxesManipulators
                .SelectMany(CellManager.GetManipulatorJoints)
                .OrderBy(joint => joint.Name);

            /// <summary>
            /// SET BOTH ROTARY/RAIL
            /// </summary>
            Rotaries = ExternalAxesJoints.Where(x => x != null).Where(x => x.AxisType == AxisType.ROTARY);
            // Joints whose AxisType is neither ROTARY nor RAIL belong to neither list but stay in
            // ExternalAxesJoints.
            Rails = ExternalAxesJoints.Where(x => x != null).Where(x => x.AxisType == AxisType.RAIL);

        }

        /// <summary>
        /// Read and format If there are some custom values defined in the program
        /// </summary>
        internal virtual void ReadCustomValues()
        {
            // With no custom values the method returns early, leaving EnableToolFrameExtraRotation
            // false and ToolFrameExtraRotation at its default.
            var cellCustomValues = CellManager.GetCellCustomValues(CellSettingsNode);
            if (cellCustomValues == null)
            {
                return;
            }

            // Custom value to rotate the tool frame
            var valueName = "_FEATURE_ToolFrameExtraRotationMatrix3X3";
            // The value is expected as nine comma-separated numbers in row order, E11 through E33.
            if (cellCustomValues.TryGetValue(valueName, out var valueData))
            {
                // This Matrix not necessary needs to be orthonormal but give me an error if I try to create from double array
                var extraRotation = Matrix3X3.Identity;
                var extraRotationData = new double[9];

                try
                {
                    // For example, "1,0,0,0,0,-1,0,1,0" gives E11=1, E23=-1 and E32=1, with zeros
                    // elsewhere.
                    var valueDataSplit = valueData.Split(',');
                    if (valueDataSplit.Length == 9)
                    {
                        for (int i = 0; i < 9; i++)
                        {
                            // Invariant culture means "0.5" parses the same on every locale; a
                            // comma used as a decimal mark would split into extra fields and fail
                            // the length check.
                            extraRotationData[i] = double.Parse(valueDataSplit[i], CultureInfo.InvariantCulture);
                        }

                        extraRotation.E11 = extraRotationData[0];
                        extraRotation.E12 = extraRotationData[1];
                        extraRotation.E13 = extraRotationData[2];
                        extraRotation.E21 = extraRotationData[3];
                        extraRotation.E22 = extraRotationData[4];
                        extraRotation.E23 = extraRotationData[5];
                        extraRotation.E31 = extraRotationData[6];
                        extraRotation.E32 = extraRotationData[7];
                        extraRotation.E33 = extraRotationData[8];

                        Matrix3X3.Orthonormalize(extraRotation);

                        // Both properties are assigned only after all nine entries parse, so a bad
                        // entry leaves the earlier state unchanged.
                        ToolFrameExtraRotation = extraRotation;
                        EnableToolFrameExtraRotation = true;
                    }
                    else
                    {
                        // A wrong count is only logged, and the feature stays disabled.
                        Logger.Info($"ERROR: The custom value {valueName} does not have the proper length.");
                    }
                }
                catch (Exception)
                {
                    // Any parse failure is caught and logged, so a malformed value never stops
                    // Run.
                    Logger.Info($"ERROR: Unable to parse {valueName} custom value.");
                }
            }
        }

        /// <summary>
        /// Checks if the input data is valid
        /// </summary>
        internal virtual bool IsProgramInputValid()
        {
            // The base accepts every program; a derived class can override this to stop Run before
            // anything is output.
            return true;
        }

        /// <summary>
        /// Walks through every operation and point of the program and outputs the moves
        /// </summary>
        internal virtual void OutputAllPoints()
        {
            // Program-level caching happens before the first hook, so overrides of
            // RunBeforeProgramOutput can read the cached data.
            CacheProgramData(ProgramNode);
            RunBeforeProgramOutput();

            foreach (var operation in ProgramManager.GetOperationNodes(ProgramNode))
            {
                // The scene layer is switched per operation before its data is cached and its
                // points are output.
                SceneManager.SetLayer(operation, SceneCbtRoot);
                CacheOperationData(operation);
                RunBeforeOperationOutput(operation);

                // Starts at the operation's first point and steps one point at a time until
                // NextPoint returns null; an operation with no points produces only its before and
                // after hooks.
                for (var point = OperationManager.GetFirstPoint(operation);
                     !(point is null);
                     point = PointManager.NextPoint(point, operation, 1))
                {
                    // Counters increase before the hooks, so during RunBeforePointOutput and
                    // OutputMove the first point of an operation has PointNumberInOperation 1.
                    CachePointDataBeforeOutput(point, operation);
                    RunBeforePointOutput(point, operation);
                    OutputMove(point, operation);
                    // Previous-point caches are updated only after the move, so inside OutputMove
                    // CachedPreviousPoint still holds the prior point, or null at the start of the
                    // program.
                    CachePointDataAfterOutput(point, operation);
                    RunAfterPointOutput(point, operation);
                }

                RunAfterOperationOutput(operation);
            }

            RunAfterProgramOutput();
        }

        /// <summary>
        /// Check file overwritting before generating anything (No file writting)
        /// </summary>
        internal virtual bool IsProgramOutputValid()
        {
            // Returns false only when the user cancels the overwrite prompt.
            var isFileOverwritable = ShouldAnyFileBeOverwritten();
            return isFileOverwritable;
        }

        internal virtual bool ShouldAnyFileBeOverwritten()
        {
            // The existence check runs only when the warning setting is on; with it off, files are
            // generated without asking.
            if (Settings.Default.DisplayWarningOnFileOverride &&
                AnyOutputFileAlreadyExist())
            {
                var result = MessageWindow.Show("The destination already has file(s) with the same name(s)",
                     "Overwrite", false);
                // Only CANCEL aborts posting; any other result goes on to file generation.
                if (result == MessageWindowResult.CANCEL)
                {
                    NotifyUser("Posting canceled", false, true);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks if any of the output in a given post file already exist
        /// </summary>
        /// <returns></returns>
        internal virtual bool AnyOutputFileAlreadyExist()
        {
            // Checks the main file and, recursively, every file below it.
            return PostFileAlreadyExist(MainPostFile);
        }

        internal virtual void GenerateFiles()
        {
            // Generation starts from the main file into ProgramFolderPath.
            MainPostFile.GenerateFiles(ProgramFolderPath);
        }

        #region Empty Methods
        /// <summary>
        /// The hooks below do nothing in the base; OutputAllPoints calls them at fixed points so
        /// subclasses can add output.
        /// </summary>
        internal virtual void RunBeforeProgramOutput()
        {
        }

        internal virtual void RunAfterProgramOutput()
        {
        }

        internal virtual void RunBeforeOperationOutput(CbtNode operation)
        {

        }

        internal virtual void RunAfterOperationOutput(CbtNode operation)
        {
        }

        internal virtual void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
        }

        internal virtual void RunAfterPointOutput(PathNode point, CbtNode operation)
        {
        }

        /// <summary>
        /// This function checks if there is any events to outputs and delegate the output to the right function
        /// </summary>
        internal virtual void OutputAllSelectedEvents(PathNode point, CbtNode operation, EventIndex eventIndex)
        {
            // A point with no event data produces no event output.
            if (PointManager.Events(point) == null)
            {
                return;
            }
            // Only the list matching eventIndex is output, in list order; a null list is skipped.
            switch (eventIndex)
            {
                case EventIndex.BEFORE_POINT:
                    if (PointManager.Events(point).EventListBefore != null)
                    {
                        foreach (var e in PointManager.Events(point).EventListBefore)
                        {
                            OutputBeforePointEvent(e, point, operation);
                        }
                    }
                    break;
                case EventIndex.INLINE:
                    if (PointManager.Events(point).EventListInline != null)
                    {
                        foreach (var e in PointManager.Events(point).EventListInline)
                        {
                            OutputInlineEvent(e, point, operation);
                        }
                    }
                    break;
                case EventIndex.AFTER_POINT:
                    if (PointManager.Events(point).EventListAfter != null)
                    {
                        foreach (var e in PointManager.Events(point).EventListAfter)
                        {
                            OutputAfterPointEvent(e, point, operation);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// The event hooks are empty here; OutputAllSelectedEvents calls them with each event in
        /// turn.
        /// </summary>
        internal virtual void OutputBeforePointEvent(Rise.Event.Event beforePointEvent, PathNode point, CbtNode operation)
        {
        }

        internal virtual void OutputInlineEvent(Rise.Event.Event inlineEvent, PathNode point, CbtNode operation)
        {
        }

        internal virtual void OutputAfterPointEvent(Rise.Event.Event afterPointEvent, PathNode point, CbtNode operation)
        {
        }
        #endregion

        #region Output Functions

        /// <summary>
        /// Output the motion depending of the point type
        /// </summary>
        internal virtual void OutputMove(PathNode point, CbtNode operation)
        {
            // Motion type picks the output method; spline motions use the point's MoveType
            // instead, so a spline point with MoveType LINEAR goes to OutputLinearMove.
            switch (PointManager.PathSetting(point).MotionType)
            {
                case DeviceMotionType.JOINT_SPACE:
                    OutputJointSpaceMove(point, operation);
                    break;
                case DeviceMotionType.JOINT:
                    OutputJointMove(point, operation);
                    break;
                case DeviceMotionType.LINEAR:
                    OutputLinearMove(point, operation);
                    break;
                case DeviceMotionType.CIRCULAR:
                    OutputCircularMove(point, operation);
                    break;
                case DeviceMotionType.SPLINE:
                case DeviceMotionType.SPLINE_POINT:
                    switch (PointManager.MoveType(point))
                    {
                        case MoveType.JOINT:
                            OutputJointMove(point, operation);
                            break;
                        case MoveType.LINEAR:
                            OutputLinearMove(point, operation);
                            break;
                        default:
                            // A spline point whose MoveType is neither JOINT nor LINEAR stops
                            // posting with this exception.
                            throw new ArgumentOutOfRangeException("Invalid motion type.");
                    }
                    break;
                default:
                    // Motion types that are not listed stop posting instead of being skipped.
                    throw new ArgumentOutOfRangeException("Invalid motion type.");
            }
        }

        internal virtual void OutputSplineMove(PathNode point, CbtNode operation)
        {

        }

        #endregion
        #endregion

        /// <summary>
        /// Cached data
        /// </summary>
        internal virtual int OperationNumber { get; set; }
        /// <summary>
        /// Counts TASK operations only, while OperationNumber counts every operation.
        /// </summary>
        internal virtual int TaskOperationNumber { get; set; }
        /// <summary>
        /// The program, operation and post-file point counters each increase by one per point in
        /// CachePointDataBeforeOutput, starting from zero.
        /// </summary>
        internal virtual int PointNumberInProgram { get; set; }
        internal virtual int PointNumberInOperation { get; set; }
        internal virtual int PointNumberInPostFile { get; set; }
        /// <summary>
        /// Cartesian and joint-space counts together equal the points output so far, because every
        /// point adds to exactly one of them.
        /// </summary>
        internal virtual int CartesianPointNumberInProgram { get; set; }
        internal virtual int JointSpacePointNumberInProgram { get; set; }
        /// <summary>
        /// Taken from the operation's first point, and for MOVE_JCONF operations refreshed at every
        /// point.
        /// </summary>
        internal virtual RobotConfiguration CachedRobotConfig { get; set; }
        internal virtual CbtNode CachedPreviousOperation { get; set; }
        internal virtual PathNode CachedPreviousPoint { get; set; }
        /// <summary>
        /// Holds the last point whose MoveType was JOINT.
        /// </summary>
        internal virtual PathNode CachedPreviousRapidPoint { get; set; }
        internal virtual PathNode CachedPreviousLinearPoint { get; set; }
        internal virtual PathNode CachedPreviousCircularPoint { get; set; }
        /// <summary>
        /// Null for non-HOME operations; for HOME operations it holds whether the home operation
        /// should be output.
        /// </summary>
        internal virtual bool? CachedIsHomeOutput { get; set; }

        /// <summary>
        /// Empty in the base; OutputAllPoints calls it once, before the program hook.
        /// </summary>
        internal virtual void CacheProgramData(CbtNode program)
        {

        }

        internal virtual void CacheOperationData(CbtNode operation)
        {
            var operationType = OperationManager.GetOperationType(operation);
            if (operationType == Rise.BaseClasses.Operation.Types.OperationType.HOME)
            {
                CachedIsHomeOutput = HomePositionManager.ShouldOutputHomeOperation(operation,
                    OperationCbtRoot);
            }
            else
            {
                CachedIsHomeOutput = null;
            }

            if (operationType == Rise.BaseClasses.Operation.Types.OperationType.TASK)
            {
                // After operations MOVE, TASK, MOVE, TaskOperationNumber is 1 while
                // OperationNumber is 3.
                TaskOperationNumber++;
            }

            // Looked up before OperationNumber is incremented, so hooks for this operation can
            // compare it with the one before.
            CachedPreviousOperation = OperationManager.GetPreviousOperationNodeInProgram(operation);

            OperationNumber++;
            // Reset here so that each operation's points are numbered from 1.
            PointNumberInOperation = 0;

            var firstPointPathNode = OperationManager.GetFirstPoint(operation);
            // For operations other than MOVE_JCONF, this first-point configuration stays in place
            // for every point of the operation.
            CachedRobotConfig = OperationManager.GetRobotConfiguration(firstPointPathNode, operation);
        }

        internal virtual void CachePointDataBeforeOutput(PathNode point, CbtNode operation)
        {
            PointNumberInProgram++;
            PointNumberInOperation++;
            PointNumberInPostFile++;

            // MOVE_JCONF operations can change configuration per point, so it is read again before
            // each move.
            if (OperationManager.GetOperationType(operation) == Rise.BaseClasses.Operation.Types.OperationType.MOVE_JCONF)
            {
                CachedRobotConfig = OperationManager.GetRobotConfiguration(point, operation);
            }
        }

        internal virtual void CachePointDataAfterOutput(PathNode point, CbtNode operation)
        {
            // Move types other than these three leave all three typed caches unchanged.
            switch (PointManager.MoveType(point))
            {
                case MoveType.JOINT:
                    CachedPreviousRapidPoint = point;
                    break;
                case MoveType.LINEAR:
                    CachedPreviousLinearPoint = point;
                    break;
                case MoveType.CIRCULAR:
                    CachedPreviousCircularPoint = point;
                    break;
            }

            // Every non-Cartesian move space is counted as joint space.
            var pointMoveSpace = PointManager.MoveSpace(point);
            switch (pointMoveSpace)
            {
                case MoveSpace.CARTESIAN:
                    CartesianPointNumberInProgram++;
                    break;
                default:
                    JointSpacePointNumberInProgram++;
                    break;
            }

            // Set last, so it is only available to the after-point hook and to the next point.
            CachedPreviousPoint = point;
        }

        /// <summary>
        /// Check if the file p or any of its children already exist
        /// </summary>
        private bool PostFileAlreadyExist(PostFile p)
        {
            // Depth-first search that stops at the first file found on disk.
            if (p.Exist(ProgramFolderPath))
            {
                return true;
            }
            foreach (var child in p.Children)
            {
                if (PostFileAlreadyExist(child))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Protected so that only derived post processors can be created.
        /// </summary>
        protected PostProcessor()
        {
        }

        /// <summary>
        /// NLogger
        /// </summary>
        internal static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
