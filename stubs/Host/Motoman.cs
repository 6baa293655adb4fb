// Stand-in for the host members the Motoman part calls: robots in the scene, frames in the world, Euler angles, a two-argument message window.
using System.Collections.Generic;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Math;
using Raltevio.Math.Algebra;

namespace Raltevio.ComponentBasedTree
{
    public partial class CbtNode
    {
        /// <summary>The nodes below this one, at any depth, that hold the component.</summary>
        public IEnumerable<CbtNode> GetChildren(string component) =>
            Children.SelectMany(c => (c.HasComponent(component) ? new[] { c } : new CbtNode[0]).Concat(c.GetChildren(component))).ToList();
    }
}

namespace Raltevio.FrameHierarchy
{
    public static partial class FrameManager
    {
        /// <summary>The world frame, in the world.</summary>
        public static Matrix4X4 GetWorldMatrix(CbtNode scene) => new Matrix4X4();

        /// <summary>The node's frame in the world, as the scene places it.</summary>
        public static Matrix4X4 GetTransformationMatrix(CbtNode scene, CbtNode node) => (node.Get<Matrix4X4>("Frame") ?? new Matrix4X4()).Clone();
    }
}

namespace Raltevio.Math
{
    public static partial class ConvertRotationRepresentation
    {
        /// <summary>Yaw first, about the body's axes (the one convention the package asks for): the angles of the one-argument form.</summary>
        public static Vector3 RotationMatrixToEuler(Matrix3X3 m, EulerConvention convention, FrameConvention frame) => RotationMatrixToEuler(m);
    }
}

namespace Raltevio.Wpf.Controls
{
    public static partial class MessageWindow
    {
        public static MessageWindowResult Show(string message, string caption) => Show(message, caption, false);
    }
}
