// Stand-in for the host members the Staubli part calls: arm configuration, user and TCP frames, point count, the point's events; the scene's frames and events.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Kinematics;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Rise.BaseClasses.Operation;
using Raltevio.Rise.BaseClasses.UserFrame;

namespace Raltevio.Device
{
    /// <summary>The arm configuration letters of the scene's config text (for example "LDF 0 0 0": L lefty, D elbow down, F wrist flip; else righty, up, no flip).</summary>
    public partial class RobotConfiguration
    {
        string ConfigLetters => (Value ?? "").Split(' ')[0].ToUpperInvariant();
        public BaseConfig BaseConfiguration => ConfigLetters.Contains("L") ? BaseConfig.Lefty : BaseConfig.Righty;
        public ElbowConfig ElbowConfiguration => ConfigLetters.Contains("D") ? ElbowConfig.Down : ElbowConfig.Up;
        public WristConfig WristConfiguration => ConfigLetters.Contains("F") ? WristConfig.Flip : WristConfig.NonFlip;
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
    }
}

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    public static partial class OperationManager
    {
        public static UserFrame GetUserFrame(CbtNode op) => op.Get<OperationData>("Operation").UserFrame;
        public static Matrix4X4 GetTcpFrameValue(CbtNode op) => op.Get<OperationData>("Operation").TcpFrame.Clone();
        public static int GetPointCount(CbtNode op) => op.Get<OperationData>("Operation").PathEngine.Points.Count;
    }

    public static partial class UserFrameManager
    {
        /// <summary>The scene gives each user frame in the reference frame already.</summary>
        public static Matrix4X4 GetInitialValuesInReferenceFrame(UserFrame frame, CbtNode scene, CbtNode operationRoot, CbtNode reference = null) => frame.Value.Clone();
    }

    public static partial class PathNodeExtensions
    {
        public static PathNode Events(this PathNode point) => PointManager.Events(point);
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

        /// <summary>The operation's user frame (cell UserFrame by number, one instance each; 0 is the reference frame) and its TCP frame (cell Tcp by id).</summary>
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
        }
    }
}
