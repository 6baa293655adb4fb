// Stand-in for the host members the Abb part calls: event look-ups on a point and the extension forms of the operation manager.
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Rise.Event;

namespace Raltevio.Rise.ApplicationLayer.Managers
{
    public static partial class PointManager
    {
        /// <summary>Whether the point's list at that index holds an event of type T.</summary>
        public static bool HasEvent<T>(PathNode point, EventIndex eventIndex) where T : Rise.Event.Event =>
            EventList(point, eventIndex).OfType<T>().Any();
    }

    public static partial class OperationNodeExtensions
    {
        public static string GetOperationName(this CbtNode op) => OperationManager.GetOperationName(op);
        public static PathNode GetFirstPoint(this CbtNode op) => OperationManager.GetFirstPoint(op);
        public static PathNode GetLastPoint(this CbtNode op) => OperationManager.GetLastPoint(op);
    }
}
