// Stand-in for the host members the KUKA part calls: user frames, tool frames, point counts, typed components,
// the wrist configuration and the menu parameters of its view models.
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Math.Algebra;
using Raltevio.Rise.BaseClasses.Operation;
using Raltevio.Rise.BaseClasses.Settings;

namespace Raltevio.Rise.BaseClasses.Settings
{
    /// <summary>A user frame of the cell: its number and its frame, as the scene gives them.</summary>
    public partial class UserFrame
    {
        private Matrix4X4 frame = new Matrix4X4();

        public int Number { get; set; }

        /// <summary>Copied in and out, so a frame changed after it was read does not change the scene.</summary>
        public Matrix4X4 Frame { get => frame.Clone(); set => frame = value.Clone(); }
    }
}

namespace Raltevio.Rise.BaseClasses.Tool
{
    public partial class Tool
    {
        private Matrix4X4 frame = new Matrix4X4();

        /// <summary>The tool's TCP frame on the flange, as the scene gives it; copied in and out.</summary>
        public Matrix4X4 Frame { get => frame.Clone(); set => frame = value.Clone(); }
    }
}

namespace Raltevio.Rise.BaseClasses.Operation
{
    public partial class OperationData
    {
        public UserFrame UserFrame { get; set; } = new UserFrame();
    }
}

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    public static partial class OperationManager
    {
        public static UserFrame GetUserFrame(CbtNode op) => op.Get<OperationData>("Operation").UserFrame;
        public static int GetPointCount(CbtNode op) => op.Get<OperationData>("Operation").PathEngine.Points.Count;
    }
}

namespace Raltevio.ComponentBasedTree
{
    public partial class CbtNode
    {
        /// <summary>The first component of type T, or the first value of type T its components hold.</summary>
        public T GetComponent<T>()
        {
            foreach (var component in Components.Values)
            {
                if (component is T value) return value;
                var property = component.GetType().GetProperties().FirstOrDefault(p => p.PropertyType == typeof(T));
                if (property != null) return (T)property.GetValue(component);
            }
            return default;
        }
    }
}

namespace Raltevio.Device
{
    public partial class RobotConfiguration
    {
        /// <summary>The wrist configuration named by the first word of the configuration, else the first value.</summary>
        public Kinematics.WristConfig WristConfiguration =>
            System.Enum.TryParse<Kinematics.WristConfig>(Value?.Split(' ')[0], true, out var wrist) ? wrist : default;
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

    public partial class DoubleParameter
    {
        public double UserValue { get; set; }
    }
}
