// Stand-in for the host's static managers: each reads what the scene loader put in the tree.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Device;
using Raltevio.Device.Component;
using Raltevio.Device.Path.Types;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.BaseClasses.Operation.Types;
using Raltevio.Rise.BaseClasses.Setup;
using Raltevio.Rise.BaseClasses.Tool;
using Raltevio.Rise.Event;

namespace Raltevio.Rise.BaseClasses.Setup
{
    public partial class SetupConfiguration
    {
        public ProcessorPackage.Process Process { get; set; }
        public bool InversePointCoordinates { get; set; }
        public bool IsRtcp { get; set; }
        public CbtNode UserFrameReferenceNode { get; set; }
        public Dictionary<string, int> JointFormat { get; set; } = new Dictionary<string, int>();
    }
}

namespace Raltevio.Rise.BaseClasses.Operation
{
    public partial class OperationData
    {
        public OperationType Type { get; set; } = OperationType.Task;
        public ApplicationType ApplicationType { get; set; }
        public Tool.Tool Tool { get; set; }
        public int TcpId { get; set; }
        public Matrix3X3 ToolMountingOrientation { get; set; } = Matrix3X3.Identity;
        public PathEngine.PathEngine PathEngine { get; } = new PathEngine.PathEngine();
    }
}

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    using Raltevio.Rise.BaseClasses.Operation;

    public static partial class OperationManager
    {
        static OperationData Data(CbtNode op) => op.Get<OperationData>("Operation");
        public static CbtNode GetProgramNode(CbtNode op) => op.Parent;
        public static CbtNode GetSetupNode(CbtNode op) => op.FindUp("Setup");
        public static string GetOperationName(CbtNode op) => op.Name;
        public static OperationType GetOperationType(CbtNode op) => Data(op).Type;
        public static ApplicationType GetApplicationType(CbtNode op) => Data(op).ApplicationType;
        public static Tool GetTool(CbtNode op) => Data(op).Tool;
        public static int GetTcpId(CbtNode op) => Data(op).TcpId;
        public static Matrix3X3 GetToolMountingOrientation(CbtNode op) => Data(op).ToolMountingOrientation.Clone();
        public static PathEngine.PathEngine GetPathEngine(CbtNode op) => Data(op).PathEngine;
        public static PathNode GetFirstPoint(CbtNode op) => Data(op).PathEngine.Points.FirstOrDefault();
        public static PathNode GetLastPoint(CbtNode op) => Data(op).PathEngine.Points.LastOrDefault();
        public static RobotConfiguration GetRobotConfiguration(PathNode point, CbtNode op) =>
            point == null ? null : new RobotConfiguration { Value = point.Configuration };

        public static CbtNode GetPreviousOperationNodeInProgram(CbtNode op)
        {
            var i = op.Parent.Children.IndexOf(op);
            return i > 0 ? op.Parent.Children[i - 1] : null;
        }

        public static CbtNode GetNextOperationNodeInProgram(CbtNode op)
        {
            var i = op.Parent.Children.IndexOf(op);
            return i + 1 < op.Parent.Children.Count ? op.Parent.Children[i + 1] : null;
        }
    }

    public static partial class ProgramManager
    {
        public static IEnumerable<CbtNode> GetOperationNodes(CbtNode program) => program.Children.Where(c => c.HasComponent("Operation")).ToList();
        public static CbtNode GetSetupNode(CbtNode program) => program.FindUp("Setup");
        public static string GetProgramName(CbtNode program) => program.Get<string>("ProgramName") ?? program.Name;
    }

    public static partial class SetupManager
    {
        public static SetupConfiguration GetConfiguration(CbtNode setup) => setup.Get<SetupConfiguration>("Setup");
        public static Dictionary<string, int> GetJointFormat(CbtNode setup) => new Dictionary<string, int>(GetConfiguration(setup).JointFormat);
        public static bool IsRtcp(CbtNode setup) => GetConfiguration(setup).IsRtcp;
    }

    public static partial class CellManager
    {
        public static CbtNode GetCellSettingsNode(CbtNode root) => root.Children.First(c => c.HasComponent("Cell"));

        /// <summary>The cell's manipulators (robots and external axes).</summary>
        public static IEnumerable<CbtNode> GetManipulatorNodes(SetupConfiguration configuration) =>
            Host.Scene.Current.Cell.Children.Where(c => c.HasComponent("Manipulator")).ToList();

        public static IEnumerable<Joint> GetManipulatorJoints(CbtNode manipulator) => manipulator.Get<List<Joint>>("Manipulator");

        /// <summary>A copy of the cell's custom values, empty when it has none (the Fanuc post reads it unchecked).</summary>
        public static IDictionary<string, string> GetCellCustomValues(CbtNode cell) => new Dictionary<string, string>(cell.Get<Dictionary<string, string>>("Cell"));
    }

    public static partial class SceneManager
    {
        /// <summary>The stand-in holds one layer, so there is nothing to switch.</summary>
        public static void SetLayer(CbtNode operation, CbtNode scene) { }
    }

    public static partial class EntitySettingManager
    {
        public static T GetSettingObject<T>(CbtNode node) where T : class => node.FindUp(typeof(T).Name)?.Get<T>(typeof(T).Name);
    }

    public static partial class HomePositionManager
    {
        public static bool ShouldOutputHomeOperation(CbtNode operation, CbtNode root) =>
            EntitySettingManager.GetSettingObject<Rise.BaseClasses.Settings.HomePositionData>(operation)?.OutputHome ?? true;
    }

    public static partial class PointManager
    {
        /// <summary>Files the event in the point's list before it, inline, or after it, as the index says.</summary>
        public static PathNode AddEventToPathPoint(Rise.Event.Event ev, EventIndex eventIndex, PathNode point, CbtNode operation)
        {
            EventList(point, eventIndex).Add(ev);
            return point;
        }

        /// <summary>The point's list for the index: before, after, else inline.</summary>
        internal static List<Rise.Event.Event> EventList(PathNode point, EventIndex eventIndex) =>
            eventIndex == EventIndex.BEFORE_POINT ? point.EventListBefore : eventIndex == EventIndex.AFTER_POINT ? point.EventListAfter : point.EventListInline;

        public static PathNode Events(PathNode point) => point;
        public static PathNode NextPoint(PathNode point, CbtNode operation, int offset = 1) => point.Offset(System.Math.Abs(offset));
        public static PathNode PreviousPoint(PathNode point, CbtNode operation, int offset = -1) => point.Offset(-System.Math.Abs(offset));
        public static MoveType MoveType(PathNode point) => point.Move;
        public static MoveSpace MoveSpace(PathNode point) => point?.Space ?? Device.Path.Types.MoveSpace.CARTESIAN;
        public static PathSetting PathSetting(PathNode point) => new PathSetting { PathDirection = point.Direction, MotionType = point.Motion };
        public static bool IsArcMiddlePoint(PathNode point) => point.ArcMiddle;
        public static double JointValue(PathNode point, int index) => point.Joints[index];
        public static Matrix4X4 PathPointFrameInUserFrame(PathNode point, CbtNode operation, CbtNode scene) => point.Frame.Clone();
        public static Feedrate Feedrate(PathNode point) => new Feedrate { LinearFeedrate = (float)point.Feed };
        public static Vector3 Position(PathNode point) => point.Frame.Position;
    }

    public static partial class PathNodeExtensions
    {
        public static PathNode NextPoint(this PathNode point, CbtNode operation, int offset = 1) => PointManager.NextPoint(point, operation, offset);
        public static PathNode PreviousPoint(this PathNode point, CbtNode operation, int offset = -1) => PointManager.PreviousPoint(point, operation, offset);
        public static MoveType MoveType(this PathNode point) => PointManager.MoveType(point);
        public static bool IsArcMiddlePoint(this PathNode point) => PointManager.IsArcMiddlePoint(point);
        public static PathSetting PathSetting(this PathNode point) => PointManager.PathSetting(point);
        public static Matrix3X3 TcpOrientation(this PathNode point) => point.Frame.Orientation;
        public static PathFlag PathFlag(this PathNode point) => PointManager.PathFlag(point);
    }

    public static partial class PathImporter
    {
        /// <summary>Writes the operation's points, one line each: position then joints.</summary>
        public static void ExportPath(string fileName, int index, PathType pathType, PathEngine.PathEngine pathEngine) =>
            File.WriteAllLines(fileName, pathEngine.Points.Select(p => $"{p.Frame.Position} {string.Join(",", p.Joints)}"));
    }
}
