// Stand-in for the host members the Fanuc part calls: configuration words, tool frames, arcs, touch sensing data and the events a user places.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Kinematics;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Rise.BaseClasses.Application.Data;
using Raltevio.Rise.BaseClasses.Operation;
using Raltevio.Rise.BaseClasses.Settings;

namespace Raltevio.Device
{
    /// <summary>The elbow and base configurations named by the second and third words of the configuration (after the wrist's).</summary>
    public partial class RobotConfiguration
    {
        string Word(int i) => (Value ?? "").Split(' ').ElementAtOrDefault(i);
        public ElbowConfig ElbowConfiguration => System.Enum.TryParse<ElbowConfig>(Word(1), true, out var elbow) ? elbow : default;
        public BaseConfig BaseConfiguration => System.Enum.TryParse<BaseConfig>(Word(2), true, out var b) ? b : default;
    }
}

namespace Raltevio.Rise.Core.PathEngine.PointDatum
{
    public static partial class PathFlagDefinition
    {
        public const Device.Path.Types.PathFlag None = Device.Path.Types.PathFlag.None;
    }
}

namespace Raltevio.Rise.BaseClasses.Operation
{
    public partial class OperationData
    {
        /// <summary>The name of the touch sensing operation a weld refers to.</summary>
        public string TouchSensingOperation { get; set; }
    }
}

namespace Raltevio.ComponentBasedTree
{
    public partial class CbtNode
    {
        public object GetComponent(string name) => Components.TryGetValue(name, out var c) ? c : null;
        /// <summary>The nearest ancestor that holds the component, else null.</summary>
        public CbtNode GetParent(string component) => Parent?.FindUp(component);
    }
}

namespace Raltevio.Device.Component
{
    public partial class Joint
    {
        public string GroupNumber => Group.ToString(CultureInfo.InvariantCulture);
    }
}

namespace Raltevio.Math.Algebra
{
    /// <summary>Frames compare by value.</summary>
    public partial class Matrix4X4
    {
        public static bool operator ==(Matrix4X4 a, Matrix4X4 b) =>
            ReferenceEquals(a, b) || !(a is null) && !(b is null) && a.Position == b.Position &&
            Enumerable.Range(0, 9).All(i => a.orientation[i / 3, i % 3] == b.orientation[i / 3, i % 3]);
        public static bool operator !=(Matrix4X4 a, Matrix4X4 b) => !(a == b);
        public override bool Equals(object obj) => obj is Matrix4X4 m && m == this;
        public override int GetHashCode() => Position.GetHashCode();
    }
}

namespace Raltevio.Math
{
    public static partial class Interpolator
    {
        /// <summary>
        /// The circle through three points: its center, radius, axis (the turn from start through middle to end),
        /// total angle in radians, direction (1) and the share of the angle from start to middle; false when the points are on a line.
        /// </summary>
        public static bool ArcParametersFromThreePoints(Vector3 start, Vector3 middle, Vector3 end, out Vector3 center, out double radius,
            out Vector3 axis, out double angle, out int direction, out double fraction)
        {
            Vector3 a = start - end, b = middle - end, n = Matrix3X3.Cross(a, b);
            center = default; radius = angle = fraction = 0; axis = default; direction = 1;
            var n2 = Vector3.Dot(n, n);
            if (n2 < 1e-12) return false;
            var u = Scale(b, Vector3.Dot(a, a)) - Scale(a, Vector3.Dot(b, b));
            center = end + Scale(Matrix3X3.Cross(u, n), 1 / (2 * n2));
            radius = (start - center).Length;
            axis = Scale(Matrix3X3.Cross(middle - start, end - middle), 1 / Matrix3X3.Cross(middle - start, end - middle).Length);
            var c = center; var k = axis;
            double Turn(Vector3 p)
            {
                Vector3 v0 = start - c, v = p - c;
                var t = System.Math.Atan2(Vector3.Dot(k, Matrix3X3.Cross(v0, v)), Vector3.Dot(v0, v));
                return t < 0 ? t + 2 * System.Math.PI : t;
            }
            angle = Turn(end);
            fraction = Turn(middle) / angle;
            return true;
        }

        static Vector3 Scale(Vector3 v, double s) => Matrix3X3.Scale(v, s);
    }
}

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    public static partial class OperationManager
    {
        /// <summary>The frame of the operation's tool.</summary>
        public static Matrix4X4 GetTcpFrameValue(CbtNode op) => GetTool(op)?.Frame.Clone() ?? new Matrix4X4();

        /// <summary>The operation of the scene that the weld names as its touch sensing operation, else null.</summary>
        public static CbtNode GetTouchSensingOperation(CbtNode op, CbtNode root)
        {
            var name = op.Get<OperationData>("Operation").TouchSensingOperation;
            return name == null ? null : Host.Scene.Current.Operations.FirstOrDefault(o => o.Name == name);
        }
    }

    public static partial class UserFrameManager
    {
        /// <summary>The scene gives each user frame in the reference frame already.</summary>
        public static Matrix4X4 GetInitialValuesInReferenceFrame(UserFrame frame, CbtNode scene, CbtNode operationRoot, CbtNode reference = null) => frame.Frame.Clone();
    }

    public static partial class SetupManager
    {
        public static IEnumerable<CbtNode> GetOperationNodes(CbtNode setup) => setup.Children.SelectMany(ProgramManager.GetOperationNodes).ToList();
    }

    public static partial class PointManager
    {
        public static Device.Path.Types.PathFlag PathFlag(PathNode point) => point.Flag;
    }
}

namespace Raltevio.Host
{
    public partial class Scene
    {
        /// <summary>
        /// Places the events the scene sets on its points (Event: type, the name of an event the setup's process offers;
        /// index, an EventIndex name; the other attributes, its properties), as a user does.
        /// </summary>
        public void PlaceEvents(CbtNode setup, Rise.ProcessorPackage.Process process)
        {
            var setupXml = Xml.Elements("Setup").First(s => Attr(s, "name") == setup.Name);
            foreach (var programXml in setupXml.Elements("Program"))
                foreach (var o in programXml.Elements("Operation"))
                {
                    var operation = Operations.First(op => op.Name == Attr(o, "name") && op.Parent.Name == Attr(programXml, "name") && op.Parent.Parent == setup);
                    var points = operation.Get<OperationData>("Operation").PathEngine.Points;
                    foreach (var (p, i) in o.Elements("Point").Select((p, i) => (p, i)))
                        foreach (var e in p.Elements("Event"))
                        {
                            var type = process.MetEvents.First(t => t.Name == Attr(e, "type"));
                            var placed = (Rise.Event.Event)System.Activator.CreateInstance(type);
                            foreach (var a in e.Attributes().Where(a => a.Name != "type" && a.Name != "index"))
                            {
                                var property = type.GetProperty(a.Name.LocalName);
                                property.SetValue(placed, System.Convert.ChangeType(a.Value, property.PropertyType, CultureInfo.InvariantCulture));
                            }
                            Rise.ApplicationLayer.Managers.PointManager.AddEventToPathPoint(placed, Enum(e, "index", Rise.Event.EventIndex.BEFORE_POINT), points[i], operation);
                        }
                }
        }

        /// <summary>The touch sensing operation a weld refers to and its touch groups (the touch count of each).</summary>
        void ReadTouchData(XElement o, CbtNode operation)
        {
            var data = operation.Get<OperationData>("Operation");
            data.TouchSensingOperation = Attr(o, "touchOperation");
            if (o.Attribute("touchGroups") == null) return;
            var groups = Attr(o, "touchGroups").Split(',').Select(c => (object)new Dictionary<string, object> { ["type"] = "", ["touchCount"] = int.Parse(c) }).ToList();
            var touchData = new Dictionary<string, object> { ["versionMajor"] = 1, ["versionMinor"] = 0, ["touchGroups"] = groups };
            operation.Components["TouchSensingData"] = new WeldingWithTouchSensingApplicationData { Data = new Dictionary<string, object> { ["touchSensingData"] = touchData } };
        }
    }
}
