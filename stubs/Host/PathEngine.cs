// Stand-in for the host's path engine: the points of one operation, as the scene loader put them.
using System.Collections.Generic;
using System.Linq;
using Raltevio.Device.Path.Types;
using Raltevio.Math.Algebra;
using Raltevio.Rise.Event;

namespace Raltevio.PathEngine
{
    /// <summary>One path point: its frame in the user frame, joints, move and the three event lists.</summary>
    public partial class PathNode : Rise.BaseClasses.Settings.IWeldingWithTouchSensing
    {
        internal PathEngine Engine { get; set; }
        public MoveType Move { get; set; } = MoveType.LINEAR;
        public DeviceMotionType Motion { get; set; } = DeviceMotionType.LINEAR;
        public MoveSpace Space { get; set; } = MoveSpace.CARTESIAN;
        public Matrix4X4 Frame { get; set; } = new Matrix4X4();
        public Vector3 Direction { get; set; }
        public double[] Joints { get; set; } = new double[0];
        public double Feed { get; set; }
        public string Configuration { get; set; }
        public PathFlag Flag { get; set; }
        public bool ArcMiddle { get; set; }
        public bool IsTouchSensingPoint { get; set; }
        public List<Event> EventListBefore { get; } = new List<Event>();
        public List<Event> EventListInline { get; } = new List<Event>();
        public List<Event> EventListAfter { get; } = new List<Event>();

        /// <summary>The point offset places away in the same operation (negative: before), else null.</summary>
        public PathNode Offset(int offset)
        {
            var i = Engine.Points.IndexOf(this) + offset;
            return i >= 0 && i < Engine.Points.Count ? Engine.Points[i] : null;
        }
    }

    public partial class PathSetting
    {
        public Vector3 PathDirection { get; set; }
        public DeviceMotionType MotionType { get; set; }
    }

    public partial class Feedrate
    {
        public float LinearFeedrate { get; set; }
    }

    public partial class PathEngine
    {
        public List<PathNode> Points { get; } = new List<PathNode>();

        public PathNode Add(PathNode point)
        {
            point.Engine = this;
            Points.Add(point);
            return point;
        }

        /// <summary>The points of a stage, last first when reversed.</summary>
        public IEnumerable<PathNode> GetNodes(string stageKey, bool reversed = false) =>
            reversed ? Enumerable.Reverse(Points) : Points;
    }
}

namespace Raltevio.PathEngine.Core.Helpers
{
    public static partial class PathNodeEnumerableExtensions
    {
        public static IEnumerable<PathNode> ToIEnumerable(this IEnumerable<PathNode> nodes) => nodes.ToList();
    }
}

namespace Raltevio.Device.Path
{
    public static partial class PathStageKeys
    {
        public const string Edit = "Edit";
    }

    public static partial class PathStageOrder
    {
        /// <summary>The scene holds one stage, so the last valid stage at or before the one asked is that one.</summary>
        public static string GetLastValidExistingStageKey(string stageKey, PathEngine.PathEngine pathEngine) => stageKey;
    }
}
