/*
 * Adds arc welding and vision touch sensing edits to the Abb main processor. Before point edits
 * run, each vision touch sensing operation gets a displacement frame number, which is stored on
 * its node. Each welding operation that references a touch sensing operation takes that frame
 * number, and PDispSet and PDispOff events are placed around its path. Point edits then attach
 * arc, weave and track start events to the first contact point and the matching end events to the
 * last one. The Search1D event on a vision operation's first point reads DisplacementFrameNumber,
 * so it depends on the earlier edit of the same operation having set that value.
 */
namespace Raltevio.Processor.Abb.Welding.MainProcessor
{
    #region Imports

    using Rise.BaseClasses.Application.Types;
    using Welding.AuxiliaryMenus.AbbWelding;
    using ComponentBasedTree;
    using Default.MainProcessor;
    using PathEngine;
    using Welding.Processes.Events;
    using Welding.AuxiliaryMenus.AbbTouchSensing;
    using Welding.Processes.ProcessMenus;
    using Rise.ApplicationLayer.Managers;
    using Rise.Event;
    using System.Linq;

    #endregion

    /// <summary>
    ///     Contains the <see cref="MainProcessorAbbWelding" />.
    /// </summary>
    internal class MainProcessorAbbWelding : MainProcessorAbb
    {
        /// <summary>
        /// This is shared state between the edit phases. It is overwritten for each touch sensing
        /// or referencing welding operation, so it always holds the value from the most recently
        /// edited one.
        /// </summary>
        internal virtual int DisplacementFrameNumber { get; set; }
        #region Instance Methods

        #region Override

        /// <inheritdoc />
        internal override void EditOperationBeforeAllPointEdits(CbtNode operation)
        {
            // The base edits run first, so the welding-specific edits are applied on top of them.
            base.EditOperationBeforeAllPointEdits(operation);
            // Any other application type gets only the base edits.
            switch (OperationManager.GetApplicationType(operation))
            {
                case ApplicationType.VisionTouchSensing:
                    this.EditTouchSensingOperation(operation);
                    break;
                case ApplicationType.ArcWelding:
                    this.EditWeldingWithReferencedTouchSensingOperation(operation);
                    break;
            }
        }

        /// <inheritdoc />
        internal override PathNode EditFirstPointOfContact(CbtNode operation, PathNode point)
        {
            // Both flags compare the same value, so at most one of them is true and at most one
            // event group is added.
            ApplicationType operationApplicationType = OperationManager.GetApplicationType(operation);
            bool isOperationThroughArcWelding = operationApplicationType == ApplicationType.ArcWelding;
            bool isOperationThroughVisionTouchSensing = operationApplicationType == ApplicationType.VisionTouchSensing;

            // Welding.
            if (isOperationThroughArcWelding)
            {
                // Welding Start.
                point = PointManager.AddEventToPathPoint(
                    new ArcStart
                    {
                        SeamdataTemplate = operation.GetSeamdataTemplate(), WelddataTemplate = operation.GetWelddataTemplate()
                    }, EventIndex.AtPoint, point, operation);

                // The weave and track events go onto the point returned by the previous call, so
                // they follow ArcStart on the same contact point.
                if (operation.GetIsWeavingEnabled())
                {
                    point = PointManager.AddEventToPathPoint(
                        new WeaveOn
                        {
                            WeaveOnTemplate = operation.GetWeavedataTemplate()
                        },
                        EventIndex.AtPoint, point, operation);
                }

                if (operation.GetIsTrackingEnabled())
                {
                    point = PointManager.AddEventToPathPoint(
                        new TrackOn
                        {
                            TrackOnTemplate = operation.GetTrackdataTemplate()
                        },
                        EventIndex.AtPoint, point, operation);
                }
            }

            // Vision touch sensing
            if (isOperationThroughVisionTouchSensing)
            {
                // This uses the frame number set by EditTouchSensingOperation for this operation,
                // so the number matches the one stored on the node.
                point = PointManager.AddEventToPathPoint(new Search1D
                {
                    Search1DDisplacementFrame = this.ProgramNode.GetDisplacementFramePrefix(),
                    Search1DDisplacementFrameNumber = this.DisplacementFrameNumber
                },
                    EventIndex.AtPoint, point, operation);
            }

            // For application types other than these two, the point is returned unchanged.
            return point;
        }
        /// <inheritdoc />
        internal override PathNode EditLastPointOfContact(CbtNode operation, PathNode point)
        {
            ApplicationType operationApplicationType = OperationManager.GetApplicationType(operation);
            bool isOperationThroughArcWelding = operationApplicationType == ApplicationType.ArcWelding;

            // Welding.
            if (isOperationThroughArcWelding)
            {
                // Welding End.
                point = PointManager.AddEventToPathPoint(new ArcEnd(), EventIndex.AtPoint, point, operation);

                // This mirrors EditFirstPointOfContact: ArcEnd comes first, and WeaveOff and
                // TrackOff are added only under the same enable flags as their start events. They
                // use the same templates.
                if (operation.GetIsWeavingEnabled())
                {
                    point = PointManager.AddEventToPathPoint(
                        new WeaveOff
                        {
                            WeaveOffTemplate = operation.GetWeavedataTemplate()
                        },
                        EventIndex.AtPoint, point, operation);
                }

                if (operation.GetIsTrackingEnabled())
                {
                    point = PointManager.AddEventToPathPoint(
                        new TrackOff
                        {
                            TrackOffTemplate = operation.GetTrackdataTemplate()
                        },
                        EventIndex.AtPoint, point, operation);
                }
            }

            return point;
        }

        #region Operation Menu Section

        /// <summary>
        ///     Edits the touch sensing operation.
        /// </summary>
        /// <param name="operationNode">
        ///     The <see cref="CbtNode" />.
        /// </param>
        internal virtual void EditTouchSensingOperation(CbtNode operationNode)
        {
            // The number is also stored on the node, because welding operations that reference
            // this operation read it back from there.
            this.DisplacementFrameNumber = this.GetNextAvailableDisplacementFrameNumber(operationNode);
            operationNode.SetDisplacementFrameNumber(this.DisplacementFrameNumber);
        }

        /// <summary>
        ///     Edits the welding with referenced touch sensing operation.
        /// </summary>
        /// <param name="operationNode">
        ///     The operation node.
        /// </param>
        internal virtual void EditWeldingWithReferencedTouchSensingOperation(CbtNode operationNode)
        {
            // If no operation is referenced, nothing is added and DisplacementFrameNumber keeps
            // its previous value.
            CbtNode refTouchSenseOperation = OperationManager.GetTouchSensingOperation(operationNode, this.OperationCbtRoot);

            if (refTouchSenseOperation != null)
            {
                // If the referenced operation is not vision touch sensing, the user is warned and
                // the program's start number is used as a fallback frame.
                if (OperationManager.GetApplicationType(refTouchSenseOperation) != ApplicationType.VisionTouchSensing)
                {
                    // Then it is a normal Touch Sensing  
                    this.NotifyUser("WARNING: " + operationNode.GetOperationName() + " references an invalid operation. Default offset registry will be applied", true, true);
                    this.DisplacementFrameNumber = this.ProgramNode.GetDisplacementFrameStartNumber();
                }
                else
                {
                    // Then it is a Vision Touch Sensing
                    this.DisplacementFrameNumber = refTouchSenseOperation.GetDisplacementFrameNumber();
                }

                // PDispSet goes before the first point and PDispOff after the last point, so the
                // displacement covers the weld from start to end.
                PointManager.AddEventToPathPoint(
                  new PDispSet
                  {
                    PDispSetDisplacementFrame = this.ProgramNode.GetDisplacementFramePrefix(),
                    PDispSetDisplacementFrameNumber = this.DisplacementFrameNumber
                  },
                  EventIndex.Before,
                  operationNode.GetFirstPoint(),
                  operationNode);

                // The return values of these calls are discarded, unlike the chained point updates
                // above.
                PointManager.AddEventToPathPoint(new PDispOff(),
                  EventIndex.After,
                  operationNode.GetLastPoint(),
                  operationNode);

            }
        }

        /// <summary>
        ///     Gets the next available displacement frame number.
        /// </summary>
        /// <param name="operationNode">
        ///     The operation node.
        /// </param>
        /// <returns>
        ///     The next available displacement frame number.
        /// </returns>
        internal virtual int GetNextAvailableDisplacementFrameNumber(CbtNode operationNode)
        {
            // The start number is the frame number for the first vision operation. Under any
            // numbering method other than 1, every vision operation gets this same number.
            int returnedDisplacementFrameNumber = this.ProgramNode.GetDisplacementFrameStartNumber();
            if (this.ProgramNode.GetDisplacementFrameNumberingMethod() == 1)
            {
                // This counts the vision touch sensing operations that come before this one in
                // setup order. For example, with a start number of 5 and operations [Vision A,
                // Weld, Vision B], A gets 5 and B counts one earlier vision operation, so it gets
                // 6. If operationNode is not in the list, TakeWhile reads the whole list and every
                // vision operation is counted.
                int markCountOfPreviousOpsThatNeedRefFrame = SetupManager.GetOperationNodes(this.SetupNode).TakeWhile(op => op != operationNode).Count(op => OperationManager.GetApplicationType(op) == ApplicationType.VisionTouchSensing);
                returnedDisplacementFrameNumber += markCountOfPreviousOpsThatNeedRefFrame;
            }

            return returnedDisplacementFrameNumber;
        }

        #endregion

        #endregion

        #endregion
    }
}
