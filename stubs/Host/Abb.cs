// Stand-in for the host members the Abb part calls: tool and user frames, touch sensing references, event look-ups,
// and the events a user places on points (scene <Event> elements).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Rise.Event;

namespace Raltevio.Rise.BaseClasses.Tool
{
    public partial class Tool
    {
        /// <summary>The TCP frame in the flange frame.</summary>
        public Matrix4X4 Frame { get; set; } = new Matrix4X4();
    }
}

namespace Raltevio.Rise.BaseClasses.Operation
{
    public partial class OperationData
    {
        public int UserFrameNumber { get; set; }
        /// <summary>The name of the touch sensing operation a weld refers to, if any.</summary>
        public string TouchSensingOperation { get; set; }
    }
}

namespace Raltevio.Rise.BaseClasses.Settings
{
    /// <summary>A user frame of the cell: its number and its frame in the cell.</summary>
    public partial class UserFrame
    {
        public int Number { get; set; }
        public Matrix4X4 Frame { get; set; } = new Matrix4X4();
    }
}

namespace Raltevio.PathEngine
{
    public partial class PathNode
    {
        /// <summary>The events the scene places on the point, added once the processes are known.</summary>
        public List<XElement> PlacedEvents { get; set; } = new List<XElement>();
    }
}

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    using Raltevio.Rise.BaseClasses.Operation;

    public static partial class OperationManager
    {
        /// <summary>The user frame the operation names; a number the cell doesn't define is the cell frame.</summary>
        public static UserFrame GetUserFrame(CbtNode op)
        {
            var number = op.Get<OperationData>("Operation").UserFrameNumber;
            var frames = CellManager.GetCellSettingsNode(Host.Scene.Current.Root).Get<Dictionary<int, Matrix4X4>>("UserFrames");
            return new UserFrame { Number = number, Frame = frames.TryGetValue(number, out var frame) ? frame.Clone() : new Matrix4X4() };
        }

        public static Matrix4X4 GetTcpFrameValue(CbtNode op) => GetTool(op)?.Frame.Clone() ?? new Matrix4X4();

        /// <summary>The operation of the same program that the weld names as its touch sensing operation, else null.</summary>
        public static CbtNode GetTouchSensingOperation(CbtNode op, CbtNode root)
        {
            var name = op.Get<OperationData>("Operation").TouchSensingOperation;
            return name == null ? null : ProgramManager.GetOperationNodes(op.Parent).FirstOrDefault(o => o.Name == name);
        }
    }

    public static partial class OperationNodeExtensions
    {
        public static string GetOperationName(this CbtNode op) => OperationManager.GetOperationName(op);
        public static PathNode GetFirstPoint(this CbtNode op) => OperationManager.GetFirstPoint(op);
        public static PathNode GetLastPoint(this CbtNode op) => OperationManager.GetLastPoint(op);
    }

    public static partial class SetupManager
    {
        public static IEnumerable<CbtNode> GetOperationNodes(CbtNode setup) =>
            setup.Children.Where(c => c.HasComponent("Program")).SelectMany(ProgramManager.GetOperationNodes).ToList();
    }

    public static partial class UserFrameManager
    {
        /// <summary>The stand-in's user frames are all given in the cell frame, the reference of every setup.</summary>
        public static Matrix4X4 GetInitialValuesInReferenceFrame(UserFrame userFrame, CbtNode scene, CbtNode root, CbtNode referenceFrameNode) =>
            userFrame.Frame.Clone();
    }

    public static partial class PointManager
    {
        /// <summary>Whether the point's list at that index holds an event of type T.</summary>
        public static bool HasEvent<T>(PathNode point, EventIndex eventIndex) where T : Rise.Event.Event =>
            (eventIndex == EventIndex.BEFORE_POINT ? point.EventListBefore : eventIndex == EventIndex.AFTER_POINT ? point.EventListAfter : point.EventListInline).OfType<T>().Any();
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
        /// Adds the events the scene places on points: &lt;Event type="NAME" at="BEFORE_POINT|INLINE|AFTER_POINT" PROPERTY="VALUE" /&gt;,
        /// the type being one the setup's process offers (its MET events).
        /// </summary>
        public void PlaceEvents()
        {
            foreach (var operation in Operations)
            {
                var process = SetupManager.GetConfiguration(OperationManager.GetSetupNode(operation)).Process;
                foreach (var point in OperationManager.GetPathEngine(operation).Points)
                    foreach (var e in point.PlacedEvents)
                    {
                        var name = (string)e.Attribute("type");
                        var type = process.MetEvents.FirstOrDefault(t => t.Name == name)
                            ?? throw new InvalidOperationException($"{operation.Name}: the process {process.Id} offers no event {name}");
                        var ev = (Event)Activator.CreateInstance(type);
                        foreach (var a in e.Attributes().Where(a => a.Name != "type" && a.Name != "at"))
                        {
                            var property = type.GetProperty(a.Name.LocalName);
                            property.SetValue(ev, Convert.ChangeType(a.Value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
                        }
                        PointManager.AddEventToPathPoint(ev, (EventIndex)System.Enum.Parse(typeof(EventIndex), (string)e.Attribute("at") ?? "BEFORE_POINT"), point, operation);
                    }
            }
        }
    }
}

namespace Raltevio.Rise.ApplicationLayer.ExternalMenu.Model
{
    public partial class BooleanParameter
    {
        public bool UserValue { get; set; }
    }

    public partial class IntegerParameter
    {
        public int UserValue { get; set; }
    }

    public partial class DoubleParameter
    {
        public double UserValue { get; set; }
    }
}
