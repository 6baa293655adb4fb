/*
 * Changes how orientations are written for Motoman wire arc additive manufacturing. When the
 * menu's Euler convention is 1, point orientations and the tool-frame and user-frame comment
 * blocks are written as three angles taken from the rotation matrix; otherwise every formatter
 * falls back to the base. RunBeforeProgramOutput must run before any formatting, because it reads
 * the convention into EnableAbcEulerAngleOutput. All three outputs map the angles the same way: A
 * is the first angle, B is 90 minus the second and C is the negated third.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Math;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Motoman.WireArcAdditiveManufacturing.Processes.ProcessMenus;
using Raltevio.Processor.Motoman.Default.PostProcessor;
using Raltevio.Rise.ApplicationLayer.Managers;

namespace Raltevio.Processor.Motoman.WireArcAdditiveManufacturing.PostProcessor
{
    class PostProcessorMotomanWireArcAdditiveManufacturing : Default.PostProcessor.PostProcessorMotoman
    {
        /// <summary>
        /// Defaults to true, so formatting done before RunBeforeProgramOutput takes the Euler path.
        /// </summary>
        internal virtual bool EnableAbcEulerAngleOutput { get; set; } = true;

        internal override void RunBeforeProgramOutput()
        {
            base.RunBeforeProgramOutput();
            // Any convention other than 1 selects base formatting, and a menu value that is not a
            // number makes the int parse inside the getter throw.
            EnableAbcEulerAngleOutput = MotomanWireArcAdditiveManufacturingProcessMenu.GetEulerOutputConvention(ProgramNode) == 1;
        }

        internal override string FormatOrientation(PathNode point, CbtNode operation)
        {
            if (EnableAbcEulerAngleOutput)
            {
                Matrix4X4 frameInUserFrame = PointManager.PathPointFrameInUserFrame(point, operation, SceneCbtRoot);

                // Post-multiplying applies the extra rotation about the point frame's own axes.
                if (EnableToolFrameExtraRotation)
                {
                    //point frame * tool frame extra rotation
                    frameInUserFrame.Orientation *= ToolFrameExtraRotation;
                }

                // With RTCP and inverted coordinates the whole frame, position included, is
                // inverted before the angles are taken, so they describe the inverse orientation.
                if (IsRtcp && IsInversePointCoordinates)
                    frameInUserFrame = frameInUserFrame.GetInverse();

                var eulerAngles = ConvertRotationRepresentation.RotationMatrixToEuler(frameInUserFrame.Orientation);
                // Example: angles (10, 30, 45) are written as 10,60,-45, each value passed through
                // the Motoman number formatter.
                return FormatManagerMotoman.Formatted(eulerAngles[0]) + "," + 
                       FormatManagerMotoman.Formatted(90 - eulerAngles[1]) + "," + 
                       FormatManagerMotoman.Formatted(- eulerAngles[2]);
            }

            return base.FormatOrientation(point, operation);
        }

        internal override string FormatToolFrameAsComment(CbtNode operation)
        {
            if (EnableAbcEulerAngleOutput)
            {
                // The TCP frame gets the same extra rotation as point frames but never the RTCP
                // inversion.
                var toolFrameReferenceInTool = OperationManager.GetTcpFrameValue(operation);

                if (EnableToolFrameExtraRotation)
                    toolFrameReferenceInTool.Orientation *= ToolFrameExtraRotation;

                var eulerAngles = ConvertRotationRepresentation.RotationMatrixToEuler(toolFrameReferenceInTool.Orientation);

                // Every line after the first starts with a quote, so the block stays a run of
                // comment lines. The header number is the TCP id without RTCP and the user frame
                // number with RTCP.
                return string.Format(
                       "'TOOL FRAME {0}" + "\r\n' " +
                       "X={1}" + "\r\n' " +
                       "Y={2}" + "\r\n' " +
                       "Z={3}" + "\r\n' " +
                       "A={4}" + "\r\n' " +
                       "B={5}" + "\r\n' " +
                       "C={6}",
                           !IsRtcp ?
                               OperationManager.GetTcpId(operation) :
                               OperationManager.GetUserFrame(operation).Number,
                           FormatManagerMotoman.Formatted(toolFrameReferenceInTool.Position.X),
                           FormatManagerMotoman.Formatted(toolFrameReferenceInTool.Position.Y),
                           FormatManagerMotoman.Formatted(toolFrameReferenceInTool.Position.Z),
                           FormatManagerMotoman.Formatted(eulerAngles[0]),
                           FormatManagerMotoman.Formatted(90 - eulerAngles[1]),
                           FormatManagerMotoman.Formatted(- eulerAngles[2]));
            }

            return base.FormatToolFrameAsComment(operation);
        }

        internal override string FormatUserFrameAsComment(CbtNode operation)
        {
            if (EnableAbcEulerAngleOutput)
            {
                // The user frame's initial values are taken in the reference frame given by the
                // scene and operation roots, and no extra tool rotation is applied.
                var userFrame = UserFrameManager.GetInitialValuesInReferenceFrame(
                    OperationManager.GetUserFrame(operation), SceneCbtRoot, OperationCbtRoot);

                var eulerAngles = ConvertRotationRepresentation.RotationMatrixToEuler(userFrame.Orientation);

                // The header number is chosen the opposite way from the tool-frame block: the user
                // frame number without RTCP and the TCP id with RTCP.
                return string.Format(
                       "'USER FRAME {0}" + "\r\n' " +
                       "X={1}" + "\r\n' " +
                       "Y={2}" + "\r\n' " +
                       "Z={3}" + "\r\n' " +
                       "A={4}" + "\r\n' " +
                       "B={5}" + "\r\n' " +
                       "C={6}",
                           !IsRtcp ?
                               OperationManager.GetUserFrame(operation).Number :
                               OperationManager.GetTcpId(operation),
                           FormatManagerMotoman.Formatted(userFrame.Position.X),
                           FormatManagerMotoman.Formatted(userFrame.Position.Y),
                           FormatManagerMotoman.Formatted(userFrame.Position.Z),
                           FormatManagerMotoman.Formatted(eulerAngles[0]),
                           FormatManagerMotoman.Formatted(90 - eulerAngles[1]),
                           FormatManagerMotoman.Formatted(- eulerAngles[2]));
            }

            return base.FormatUserFrameAsComment(operation);
        }
    }
}
