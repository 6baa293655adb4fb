// Stand-in for the host members the Staubli part calls: the events of a point, reached from the point.
using Raltevio.PathEngine;

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    public static partial class PathNodeExtensions
    {
        public static PathNode Events(this PathNode point) => PointManager.Events(point);
    }
}
