// Stand-in for the host members the Fanuc part calls: robot configuration bits, frames, touch sensing data and menu parameters.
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
using Raltevio.Rise.BaseClasses.UserFrame;

namespace Raltevio.Kinematics
{
    public enum BaseConfig { Front, Back }
    public enum ElbowConfig { UpperElbow, LowerElbow }
    public enum WristConfig { NonFlip, Flip }
}

namespace Raltevio.Device
{
    /// <summary>The configuration letters of the scene's config text (for example "NUT 0 0 0": wrist N/F, elbow U/D, base T/B).</summary>
    public partial class RobotConfiguration
    {
        string Letters => (Value ?? "").Split(' ')[0].ToUpperInvariant();
        public WristConfig WristConfiguration => Letters.Contains('F') ? WristConfig.Flip : WristConfig.NonFlip;
        public ElbowConfig ElbowConfiguration => Letters.Contains('D') ? ElbowConfig.LowerElbow : ElbowConfig.UpperElbow;
        public BaseConfig BaseConfiguration => Letters.Contains('B') ? BaseConfig.Front : BaseConfig.Back;
    }
}

namespace Raltevio.Rise.ApplicationLayer.ExternalMenu.Model
{
    public partial class IntegerParameter
    {
        public int UserValue { get; set; }
    }

    public partial class BooleanParameter
    {
        public bool UserValue { get; set; }
    }
}

namespace Raltevio.Rise.Core.PathEngine.PointDatum
{
    public static partial class PathFlagDefinition
    {
        public const Device.Path.Types.PathFlag None = Device.Path.Types.PathFlag.None;
    }
}

namespace Raltevio.Rise.BaseClasses.UserFrame
{
    /// <summary>A user frame of the cell: its number and its frame in the reference frame. One instance per number.</summary>
    public partial class UserFrame
    {
        public int Number { get; set; }
        public Matrix4X4 Value { get; set; } = new Matrix4X4();
    }
}

namespace Raltevio.Rise.BaseClasses.Operation
{
    public partial class OperationData
    {
        public UserFrame.UserFrame UserFrame { get; set; }
        public Matrix4X4 TcpFrame { get; set; } = new Matrix4X4();
        /// <summary>The name of the touch sensing operation a weld refers to.</summary>
        public string TouchSensingOperation { get; set; }
    }
}

namespace Raltevio.ComponentBasedTree
{
    public partial class CbtNode
    {
        public object GetComponent(string name) => Components.TryGetValue(name, out var c) ? c : null;
        public T GetComponent<T>() where T : class => Components.Values.OfType<T>().FirstOrDefault();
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

        static Vector3 Scale(Vector3 v, double s) => new Vector3(v.X * s, v.Y * s, v.Z * s);
    }
}

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    public static partial class OperationManager
    {
        public static UserFrame GetUserFrame(CbtNode op) => op.Get<OperationData>("Operation").UserFrame;
        public static Matrix4X4 GetTcpFrameValue(CbtNode op) => op.Get<OperationData>("Operation").TcpFrame.Clone();

        /// <summary>The operation of the program that the weld names as its touch sensing operation, else null.</summary>
        public static CbtNode GetTouchSensingOperation(CbtNode op, CbtNode root)
        {
            var name = op.Get<OperationData>("Operation").TouchSensingOperation;
            return name == null ? null : ProgramManager.GetOperationNodes(op.Parent).FirstOrDefault(o => o.Name == name);
        }
    }

    public static partial class UserFrameManager
    {
        /// <summary>The scene gives each user frame in the reference frame already.</summary>
        public static Matrix4X4 GetInitialValuesInReferenceFrame(UserFrame frame, CbtNode scene, CbtNode operationRoot, CbtNode reference = null) => frame.Value.Clone();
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

        readonly Dictionary<int, UserFrame> userFrames = new Dictionary<int, UserFrame>();

        static Matrix4X4 Frame(XElement e)
        {
            var r = Numbers(Attr(e, "rot", "0,0,0"));
            return new Matrix4X4 { Position = Vector(Attr(e, "pos", "0,0,0")), Orientation = Matrix3X3.FromEuler(r[0], r[1], r[2]) };
        }

        /// <summary>
        /// The operation's user frame (cell UserFrame by number, one instance each; 0 is the reference frame), its TCP frame
        /// (cell Tcp by id), the touch sensing operation it refers to and its touch groups (touch count of each).
        /// </summary>
        void ReadFrames(XElement cell, XElement o, CbtNode operation)
        {
            var data = operation.Get<OperationData>("Operation");
            var number = int.Parse(Attr(o, "userFrame", "0"));
            if (!userFrames.TryGetValue(number, out var frame))
            {
                var xml = cell.Elements("UserFrame").FirstOrDefault(f => Attr(f, "number") == number.ToString());
                frame = userFrames[number] = new UserFrame { Number = number, Value = xml == null ? new Matrix4X4() : Frame(xml) };
            }
            data.UserFrame = frame;
            var tcp = cell.Elements("Tcp").FirstOrDefault(t => Attr(t, "id") == data.TcpId.ToString());
            if (tcp != null) data.TcpFrame = Frame(tcp);
            data.TouchSensingOperation = Attr(o, "touchOperation");
            if (o.Attribute("touchGroups") == null) return;
            var groups = Attr(o, "touchGroups").Split(',').Select(c => (object)new Dictionary<string, object> { ["type"] = "", ["touchCount"] = int.Parse(c) }).ToList();
            var touchData = new Dictionary<string, object> { ["versionMajor"] = 1, ["versionMinor"] = 0, ["touchGroups"] = groups };
            operation.Components["TouchSensingData"] = new WeldingWithTouchSensingApplicationData { Data = new Dictionary<string, object> { ["touchSensingData"] = touchData } };
        }
    }
}
