// Stand-in for the host members the Hanwha, Hiwin, Igm and Crp parts call: dynamic user frames, the rotation
// entries of a frame, each read from the scene or computed.
using Raltevio.ComponentBasedTree;
using Raltevio.Math.Algebra;
using Raltevio.Rise.BaseClasses.Settings;

namespace Raltevio.Rise.BaseClasses.Settings
{
    public partial class UserFrame
    {
        /// <summary>A frame that moves with a manipulator (the scene's dynamic="true").</summary>
        public bool IsDynamic { get; set; }
    }
}

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    public static partial class UserFrameManager
    {
        public static bool IsDynamicUserFrame(UserFrame userFrame, CbtNode operationRoot) => userFrame.IsDynamic;
    }
}

namespace Raltevio.Math.Algebra
{
    /// <summary>The rotation entries of a frame, by row and column.</summary>
    public partial class Matrix4X4
    {
        public double E11 => orientation.E11; public double E12 => orientation.E12; public double E13 => orientation.E13;
        public double E21 => orientation.E21; public double E22 => orientation.E22; public double E23 => orientation.E23;
        public double E31 => orientation.E31; public double E32 => orientation.E32; public double E33 => orientation.E33;
    }
}
