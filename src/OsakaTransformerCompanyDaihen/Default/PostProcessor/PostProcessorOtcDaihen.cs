/*
 * Writes point text for this robot family: the orientation as three Euler angles, and the wrist
 * configuration from the sign of J5. It also turns on split motion instruction output. The
 * orientation steps match PostProcessorNachi except for the Euler conversion.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Slim.Default.PostProcessor;
using Raltevio.Rise.ApplicationLayer.Managers;

namespace Raltevio.Processor.OsakaTransformerCompanyDaihen.Default.PostProcessor
{
    /// <summary>
    /// Process post processor class.
    /// </summary>
    internal class PostProcessorOtcDaihen : PostProcessorSlim
    {
        /// <summary>
        /// Sets the flag to true unconditionally, replacing whatever the base method chooses.
        /// </summary>
        internal override void SetSplitMotionInstructionVariable()
        {
            SplitMotionInstructionsOutput = true;
        }
        #region New methods
        /// <summary>
        /// Formats the orientation.
        /// </summary>
        /// <param name="point">the point</param>
        /// <param name="operationNode">the operation node</param>
        /// <returns>the formatted orientation</returns>
        internal override string FormatOrientation(PathNode point, CbtNode operationNode)
        {
            Matrix4X4 frame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);

            if (EnableToolFrameExtraRotation)
            {
                frame.Orientation *= ToolFrameExtraRotation;
            }

            if (IsRtcp && IsInversePointCoordinates)
            {
                frame = frame.GetInverse();
            }

            // Passes the whole frame to RobotFormatter.MatrixToEuler, not only its orientation as
            // PostProcessorNachi does.
            Vector3 euler = RobotFormatter.MatrixToEuler(frame);

            return FormatManagerSlim.Formatted(euler.X) + "," + FormatManagerSlim.Formatted(euler.Y) + "," + FormatManagerSlim.Formatted(euler.Z);
        }

        #endregion

        internal override string FormatWristConfiguration(PathNode point)
        {
            double jVal = PointManager.JointValue(point, JointFormat["J5"]);

            // The mapping is the opposite of PostProcessorNachi's: J5 = 0 or 35 gives FLIP, and J5
            // = -0.1 gives NONFLIP.
            return jVal >= 0 ? "FLIP" : "NONFLIP";
        }
    }
}
