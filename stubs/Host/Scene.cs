// Stand-in for the host's scene: reads a scene file into the tree the managers read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;
using Raltevio.Device.Component.Types;
using Raltevio.Device.Path.Types;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.BaseClasses.Operation;
using Raltevio.Rise.BaseClasses.Operation.Types;
using Raltevio.Rise.BaseClasses.Robot;
using Raltevio.Rise.BaseClasses.Setup;
using Raltevio.Rise.BaseClasses.Tool;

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
            e.Attribute(name) == null ? fallback : (T)System.Enum.Parse(typeof(T), (string)e.Attribute(name), true);

        /// <summary>A frame from an element's pos and rot (degrees, fixed X, Y, Z).</summary>
        static Matrix4X4 Frame(XElement e)
        {
            var rotation = Numbers(Attr(e, "rot", "0,0,0"));
            return new Matrix4X4 { Position = Vector(Attr(e, "pos", "0,0,0")), Orientation = Matrix3X3.FromEuler(rotation[0], rotation[1], rotation[2]) };
        }

        public static Scene Load(string path)
        {
            var scene = new Scene { Xml = XElement.Load(path) };
            var xml = scene.Xml;
            scene.RobotFormatter = new RobotFormatter { Brand = Attr(xml, "brand", ""), BrandSubType = Attr(xml, "subtype") };

            var cellXml = xml.Element("Cell") ?? new XElement("Cell");
            var cell = scene.Cell = scene.Root.AddChild(new CbtNode("Cell"));
            cell.Components["Cell"] = cellXml.Elements("CustomValue").ToDictionary(c => Attr(c, "name"), c => Attr(c, "value"));
            var tools = cellXml.Elements("Tool").Select(t => new Tool { Number = int.Parse(Attr(t, "number")), Name = Attr(t, "name"), Frame = Frame(t) }).ToDictionary(t => t.Number);
            var userFrames = cellXml.Elements("UserFrame").Select(u => new Rise.BaseClasses.Settings.UserFrame { Number = int.Parse(Attr(u, "number")), Frame = Frame(u), IsDynamic = Attr(u, "dynamic") == "true" }).ToDictionary(u => u.Number);
            if (!userFrames.ContainsKey(0)) userFrames[0] = new Rise.BaseClasses.Settings.UserFrame(); // one reference frame, shared
            foreach (var m in cellXml.Elements("Manipulator"))
            {
                var manipulator = cell.AddChild(new CbtNode(Attr(m, "name")));
                manipulator.Components["Manipulator"] = m.Elements("Joint").Select(j => new Joint
                {
                    Name = Attr(j, "name"),
                    AxisType = Enum(j, "axis", AxisType.ROTARY),
                    Group = int.Parse(Attr(j, "group", "1")),
                }).ToList();
                if (Attr(m, "robot") == "true") manipulator.Components["Robot"] = true;
                manipulator.Components["Frame"] = Frame(m);
            }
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
                            UserFrame = userFrames.TryGetValue(int.Parse(Attr(o, "userFrame", "0")), out var userFrame) ? userFrame : new Rise.BaseClasses.Settings.UserFrame { Number = int.Parse(Attr(o, "userFrame", "0")) },
                        };
                        operation.Components["Operation"] = data;
                        scene.Operations.Add(operation);
                        scene.ReadTouchData(o, operation);
                        scene.ReadMenus(o, operation);
                        scene.ReadPoints(o, data.PathEngine);
                    }
                }
            }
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
                    IsTouchSensingPoint = Attr(p, "touch") == "true",
                };
                // The direction of the move that reaches the point, unless the scene gives it.
                var move = previous == null ? default : point.Frame.Position - previous.Frame.Position;
                point.Direction = p.Attribute("dir") != null ? Vector(Attr(p, "dir")) : move == default ? default : new Vector3(move.X / move.Length, move.Y / move.Length, move.Z / move.Length);
                previous = engine.Add(point);
            }
        }
    }
}
