/*
 * Holds the touch-sense positions of one group and measures how far a path point lies from their
 * centroid. GetDistanceFromAverage recomputes the centroid through GetAverageTouchSensePosition on
 * every call, then takes the Euclidean distance to the position PointManager gives for the point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Rise.ApplicationLayer.Managers;

namespace Raltevio.Processor.Common.Welding.MainProcessor
{
    class TouchSenseGroup
    {
        internal int WeldSectionIndex { get; set; } = -1;
        internal string Type { get; set; }
        internal int TouchCount { get; set; }
        internal List<Vector3> TouchSensePositions { get; set; } = new List<Vector3>();

        /// <summary>
        /// Averages each axis on its own; an empty TouchSensePositions list makes LINQ Average
        /// throw InvalidOperationException.
        /// </summary>
        internal Vector3 GetAverageTouchSensePosition()
        {
            return new Vector3(TouchSensePositions.Average(x => x.X), TouchSensePositions.Average(y => y.Y), TouchSensePositions.Average(z => z.Z));
        }
        internal double GetDistanceFromAverage(PathNode point)
        {
            Vector3 average = GetAverageTouchSensePosition();
            // Example: a centroid at (1, 1, 0) and a point at (4, 5, 0) give sqrt(9 + 16 + 0) = 5.
            return System.Math.Sqrt(System.Math.Pow((PointManager.Position(point).X - average.X), 2) + System.Math.Pow((PointManager.Position(point).Y - average.Y), 2) + System.Math.Pow((PointManager.Position(point).Z - average.Z), 2));
        }
    }
}
