// Stand-in for the host's scene: reads a scene file into the tree the managers read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Device;
using Raltevio.Device.Component;
using Raltevio.Device.Component.Types;
using Raltevio.Device.Path.Types;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.BaseClasses.Operation;
using Raltevio.Rise.BaseClasses.Operation.Types;
using Raltevio.Rise.BaseClasses.Robot;
using Raltevio.Rise.BaseClasses.Setup;
using Raltevio.Rise.BaseClasses.Tool;
using Raltevio.Rise.Event;

namespace Raltevio.Host
{
    public partial class Scene
    {
        public static Scene Current { get; private set; }

        public XElement Xml { get; private set; }
        public CbtNode Root { get; } = new CbtNode("Scene");
        public CbtNode Cell { get; private set; }
        public RobotFormatter RobotFormatter { get; private set; }
        public List<CbtNode> Setups { get; } = new List<CbtNode>();
        public List<CbtNode> Programs { get; } = new List<CbtNode>();
        public List<CbtNode> Operations { get; } = new List<CbtNode>();
        /// <summary>The menu values the scene sets, by node: menu file name and its field values by field name.</summary>
        public List<(CbtNode Node, string Menu, Dictionary<string, string> Values)> MenuValues { get; } = new List<(CbtNode, string, Dictionary<string, string>)>();

        static string Attr(XElement e, string name, string fallback = null) => (string)e.Attribute(name) ?? fallback;

        static double[] Numbers(string text) =>
            string.IsNullOrWhiteSpace(text) ? new double[0] : text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();

        static Vector3 Vector(string text)
        {
            var n = Numbers(text);
            return n.Length == 3 ? new Vector3(n[0], n[1], n[2]) : default;
        }

        static T Enum<T>(XElement e, string name, T fallback) where T : struct =>
            e.Attribute(name) == null ? fallback : (T)System.Enum.Parse(typeof(T), (string)e.Attribute(name), !System.Enum.IsDefined(typeof(T), (string)e.Attribute(name)));

        public static Scene Load(string path)
        {
            var scene = new Scene { Xml = XElement.Load(path) };
            var xml = scene.Xml;
            scene.RobotFormatter = new RobotFormatter { Brand = Attr(xml, "brand", ""), BrandSubType = Attr(xml, "subtype") };

            var cellXml = xml.Element("Cell") ?? new XElement("Cell");
            var cell = scene.Cell = scene.Root.AddChild(new CbtNode("Cell"));
            cell.Components["Cell"] = cellXml.Elements("CustomValue").ToDictionary(c => Attr(c, "name"), c => Attr(c, "value"));
            var tools = cellXml.Elements("Tool").Select(t => new Tool { Number = int.Parse(Attr(t, "number")), Name = Attr(t, "name") }).ToDictionary(t => t.Number);
            foreach (var m in cellXml.Elements("Manipulator"))
            {
                var manipulator = cell.AddChild(new CbtNode(Attr(m, "name")));
                manipulator.Components["Manipulator"] = m.Elements("Joint").Select(j => new Joint
                {
                    Name = Attr(j, "name"),
                    AxisType = Enum(j, "axis", AxisType.ROTARY),
                    Group = int.TryParse(Attr(j, "group", "1"), out var group) ? group : 0,
                    GroupNumber = Attr(j, "group", "1"),
                }).ToList();
                if (Attr(m, "robot") == "true") manipulator.Components["Robot"] = true;
                manipulator.Components["Frame"] = Frame(m);
            }
            var userFrames = cellXml.Elements("UserFrame").ToDictionary(u => int.Parse(Attr(u, "number")), u => new UserFrame { Number = int.Parse(Attr(u, "number")), Frame = Frame(u) });
            var tcpFrames = cellXml.Elements("Tcp").ToDictionary(t => int.Parse(Attr(t, "id")), Frame);
            scene.ReadMenus(cellXml, cell);

            foreach (var s in xml.Elements("Setup"))
            {
                var setup = scene.Root.AddChild(new CbtNode(Attr(s, "name")));
                setup.Components["Setup"] = new SetupConfiguration
                {
                    IsRtcp = Attr(s, "rtcp") == "true",
                    InversePointCoordinates = Attr(s, "inverse") == "true",
                    JointFormat = Attr(s, "jointFormat", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(p => p.Split(':')).ToDictionary(p => p[0], p => int.Parse(p[1])),
                };
                scene.Setups.Add(setup);
                scene.ReadMenus(s, setup);
                foreach (var p in s.Elements("Program"))
                {
                    var program = setup.AddChild(new CbtNode(Attr(p, "name")));
                    program.Components["Program"] = true;
                    scene.Programs.Add(program);
                    scene.ReadMenus(p, program);
                    foreach (var o in p.Elements("Operation"))
                    {
                        var operation = program.AddChild(new CbtNode(Attr(o, "name")));
                        var data = new OperationData
                        {
                            Type = Enum(o, "type", OperationType.Task),
                            ApplicationType = Enum(o, "application", ApplicationType.None),
                            Tool = tools.TryGetValue(int.Parse(Attr(o, "tool", "0")), out var tool) ? tool : null,
                            TcpId = int.Parse(Attr(o, "tcp", "0")),
                        };
                        // A user frame the cell doesn't place sits at the world origin.
                        var number = int.Parse(Attr(o, "userFrame", "0"));
                        data.UserFrame = userFrames.TryGetValue(number, out var userFrame) ? userFrame : userFrames[number] = new UserFrame { Number = number };
                        data.TcpFrame = tcpFrames.TryGetValue(data.TcpId, out var tcpFrame) ? tcpFrame : new Matrix4X4();
                        operation.Components["Operation"] = data;
                        scene.Operations.Add(operation);
                        scene.ReadMenus(o, operation);
                        scene.ReadPoints(o, data.PathEngine);
                    }
                }
            }
            // Touch sensing references, by operation name, once every operation is read.
            foreach (var o in xml.Descendants("Operation").Where(o => o.Attribute("touch") != null))
                scene.Operations.First(op => op.Name == Attr(o, "name")).Get<OperationData>("Operation").TouchSensingOperation = scene.Operations.First(op => op.Name == Attr(o, "touch"));
            return Current = scene;
        }

        void ReadMenus(XElement e, CbtNode node)
        {
            foreach (var m in e.Elements("Menu"))
                MenuValues.Add((node, Attr(m, "name"), m.Attributes().Where(a => a.Name != "name").ToDictionary(a => a.Name.LocalName, a => a.Value)));
        }

        void ReadPoints(XElement operation, PathEngine.PathEngine engine)
        {
            PathNode previous = null;
            foreach (var p in operation.Elements("Point"))
            {
                var point = new PathNode
                {
                    Move = Enum(p, "move", MoveType.LINEAR),
                    Motion = Enum(p, "motion", DeviceMotionType.LINEAR),
                    Space = Enum(p, "space", MoveSpace.CARTESIAN),
                    Frame = Frame(p),
                    Joints = Numbers(Attr(p, "joints")),
                    Feed = double.Parse(Attr(p, "feed", "0"), CultureInfo.InvariantCulture),
                    Configuration = Attr(p, "config"),
                    Flag = Enum(p, "flag", PathFlag.None),
                    ArcMiddle = Attr(p, "arcMiddle") == "true",
                    IsTouchSensingPoint = Attr(p, "touchSensing") == "true",
                };
                // The direction of the move that reaches the point, unless the scene gives it.
                var move = previous == null ? default : point.Frame.Position - previous.Frame.Position;
                point.Direction = p.Attribute("dir") != null ? Vector(Attr(p, "dir")) : move == default ? default : new Vector3(move.X / move.Length, move.Y / move.Length, move.Z / move.Length);
                previous = engine.Add(point);
                foreach (var e in p.Elements("Event")) AddEvent(e, point);
            }
        }

        /// <summary>A frame from pos and rot (degrees about the fixed X, Y, Z axes).</summary>
        static Matrix4X4 Frame(XElement e)
        {
            var rotation = Numbers(Attr(e, "rot", "0,0,0"));
            return new Matrix4X4 { Position = Vector(Attr(e, "pos", "0,0,0")), Orientation = Matrix3X3.FromEuler(rotation[0], rotation[1], rotation[2]) };
        }

        /// <summary>A user's event on the point: its type by full name, its properties by name, filed at its index (else where it is valid).</summary>
        static void AddEvent(XElement e, PathNode point)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(Attr(e, "type"))).First(t => t != null);
            var created = (Event)Activator.CreateInstance(type);
            foreach (var a in e.Attributes().Where(a => a.Name != "type" && a.Name != "index"))
            {
                var property = type.GetProperty(a.Name.LocalName);
                property.SetValue(created, property.PropertyType.IsEnum ? System.Enum.Parse(property.PropertyType, a.Value) : Convert.ChangeType(a.Value, property.PropertyType, CultureInfo.InvariantCulture));
            }
            PointManager.AddEventToPathPoint(created, Enum(e, "index", created.ValidEventIndexes), point, null);
        }
    }
}
