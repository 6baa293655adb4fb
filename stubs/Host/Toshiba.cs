// Stand-in for the host members the Toshiba part calls: the robot configuration of an operation.
using Raltevio.ComponentBasedTree;
using Raltevio.Device;

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    public static partial class OperationManager
    {
        /// <summary>The operation's configuration: the one its first point carries.</summary>
        public static RobotConfiguration GetRobotConfiguration(CbtNode op) => GetRobotConfiguration(GetFirstPoint(op), op);
    }
}
