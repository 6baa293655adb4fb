/*
 * Writes point text for this robot family: the orientation as three Euler angles of the point's
 * frame in the user frame, and the wrist configuration as FLIP or NONFLIP from the sign of joint
 * J5. Both override PostProcessorSlim members and use its inherited settings and managers.
 */
using Raltevio.Math;
using Raltevio.Math.Algebra;
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Slim.Default.PostProcessor;
using Raltevio.Rise.ApplicationLayer.Managers;



namespace Raltevio.Processor.Nachi.Default.PostProcessor
{
    /// <summary>
    /// Process post processor class.
    /// </summary>
    internal class PostProcessorNachi : PostProcessorSlim
    {
        #region New methods

        #endregion
        #region Generate data

        /// <summary>
        /// Formats the orientation.
        /// </summary>
        /// <param name="point">the point</param>
        /// <param name="operationNode">the operation node</param>
        /// <returns>the formatted orientation</returns>
        internal override string FormatOrientation(PathNode point, CbtNode operationNode)
        {
            Matrix4X4 frame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);

            // The extra tool rotation is applied before any inversion, so an inverted frame
            // includes it.
            if (EnableToolFrameExtraRotation)
            {
                frame.Orientation *= ToolFrameExtraRotation;
            }

            // Inverts only when RTCP and inverse point coordinates are both enabled; either one
            // alone keeps the frame as it is.
            if (IsRtcp && IsInversePointCoordinates)
            {
                frame = frame.GetInverse();
            }

            Vector3 euler = ConvertRotationRepresentation.RotationMatrixToEuler(frame.Orientation);

            // Each angle goes through FormatManagerSlim.Formatted, and the three are joined by
            // commas with no spaces.
            return FormatManagerSlim.Formatted(euler.X) + "," + FormatManagerSlim.Formatted(euler.Y) + "," + FormatManagerSlim.Formatted(euler.Z);
        }

        /// <summary>
        /// Formats the wrist configuration.
        /// </summary>
        /// <param name="point">the point</param>
        /// <returns>the formatted wrist configuration</returns>
        internal override string FormatWristConfiguration(PathNode point)
        {
            double jVal = PointManager.JointValue(point, JointFormat["J5"]);

            // Zero counts as NONFLIP: J5 = 0 or 35 gives NONFLIP, and J5 = -0.1 gives FLIP.
            return jVal >= 0 ? "NONFLIP" : "FLIP";
        }

        #endregion
    }
}
