/*
 * Turns arc events into per-point output state for IGM welding code. ArcOn marks the following
 * output as a work step and fills AdditionalPointData with the welding block; ArcOff clears both.
 * Events are handled the same way whether they come before or after a point, and in both cases
 * after the base output has run.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Igm.Default.PostProcessor;
using Raltevio.Processor.Igm.Welding.Processes.Events;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Igm.Welding.PostProcessor
{
    internal class PostProcessorIgmWelding : PostProcessorIgm
    {
        #region Virtual members
        internal override void OutputBeforePointEvent(Event beforePointEvent, PathNode point, CbtNode operation)
        {
            base.OutputBeforePointEvent(beforePointEvent, point, operation);
            if (beforePointEvent is ArcOn arcOn)
            {
                IsWorkStep = true;

                SetAdditionalPointData(arcOn.WeldingParameter);
            }
            else if (beforePointEvent is ArcOff)
            {
                IsWorkStep = false;
                AdditionalPointData = string.Empty;
            }
        }

        internal override void OutputAfterPointEvent(Event afterPointEvent, PathNode point, CbtNode operation)
        {
            base.OutputAfterPointEvent(afterPointEvent, point, operation);
            if (afterPointEvent is ArcOn arcOn)
            {
                IsWorkStep = true;

                SetAdditionalPointData(arcOn.WeldingParameter);
            }
            else if (afterPointEvent is ArcOff)
            {
                IsWorkStep = false;
                AdditionalPointData = string.Empty;
            }
        }
        #endregion

        #region Virtual methods
        internal virtual void SetAdditionalPointData(string weldingParameter)
        {
            // With IsWorkStep true and a parameter of "3", this gives eight P lines of 0.00
            // followed by WSC { N 3 F 0 T 999 }, each ending in CRLF. The doubled braces in the
            // interpolated string produce single literal braces.
            AdditionalPointData = !IsWorkStep ? string.Empty : $" P0 0.00\r\n P1 0.00\r\n P2 0.00\r\n P3 0.00\r\n P4 0.00\r\n P5 0.00\r\n P6 0.00\r\n P7 0.00\r\n WSC {{ N {weldingParameter} F 0 T 999 }}\r\n";
        }
        #endregion

        internal override void Run(CbtNode programNode)
        {
            // The flag is set before base.Run, so it is already true for the whole base run.
            IsProcessLoaded = true;

            base.Run(programNode);
        }
    }
}
