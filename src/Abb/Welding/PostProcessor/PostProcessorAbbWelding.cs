namespace Raltevio.Processor.Abb.Welding.PostProcessor
{
    #region Imports

    using Rise.BaseClasses.Application.Types;
    using ComponentBasedTree;
    using Common.Default.PostProcessor;
    using Default.DeviceMenus.ProcessorSwitches;
    using Default.PostProcessor;
    using Welding.AuxiliaryMenus.AbbTouchSensing;
    using Welding.AuxiliaryMenus.AbbWelding;
    using Welding.Processes.ProcessMenus;
    using Welding.Processes.Events;
    using PathEngine;
    using Rise.ApplicationLayer.Managers;
    using Rise.Event;
    using Raltevio.Device.Path.Types;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    ///     Contains the <see cref="PostProcessorAbbWelding" />.
    /// </summary>
    internal class PostProcessorAbbWelding : PostProcessorAbb
    {
        #region Instance Properties

        /// <summary>
        ///     Gets or sets a value indicating whether the arc is inside a weld.
        /// </summary>
        protected bool IsInsideWelding { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether a Search_1D happened before the current point.
        /// </summary>
        protected bool IsSearch1DAccumulated { get; set; }

        #endregion

        #region Instance Methods

        #region Override

        /// <inheritdoc />
        internal override void EndMainPostFile(PostFile postFile, CbtNode operation, PathNode currentPoint)
        {
            // The base class writes the main file's end first; pending displacement frame
            // declarations are then flushed into its header or data section.
            base.EndMainPostFile(postFile, operation, currentPoint);
            this.FormatDisplacementFrameInitializerList(postFile);
        }

        /// <inheritdoc />
        internal override void RunAfterProgramOutput()
        {
            // Runs once after the whole program has been written, so the last operation and its
            // last point close every open file.
            base.RunAfterProgramOutput();

            // Operation node and Point node
            CbtNode lastOperationNode = ProgramManager.GetOperationNodes(this.ProgramNode).Last();
            PathNode lastPointNode = OperationManager.GetLastPoint(lastOperationNode);

            // A limit of zero or less means the program was never split, so all initializer lists
            // go into the single current file before it is closed.
            if (this.CellSettingsNode.GetMaximumNumberOfPointsPerFile() <= 0)
            {
                this.FormatCustomZoneInitializerList(this.CurrentPostFile);
                this.FormatWorkObjectInitializerList(this.CurrentPostFile);
                this.FormatToolFrameInitializerList(this.CurrentPostFile);
                this.FormatDisplacementFrameInitializerList(this.CurrentPostFile);

                this.EndPostFile(this.CurrentPostFile, lastOperationNode, lastPointNode);
            }
            else
            {
                // With splitting, the current child file is closed first, then each parent up to
                // and including the main file is closed in turn, walking outward.
                this.EndPostFile(this.CurrentPostFile, lastOperationNode, lastPointNode);
                for (var postFile = this.CurrentPostFile.Parent;
                    postFile != this.MainPostFile.Parent;
                    postFile = postFile.Parent)
                {
                    this.EndMainPostFile(postFile, lastOperationNode, lastPointNode);
                }
            }
        }

        /// <inheritdoc />
        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            base.RunBeforeOperationOutput(operation);

            // Each operation starts without an accumulated search, so its first Search_1D gets no
            // PrePDisp and later searches in the same operation build on it.
            this.IsSearch1DAccumulated = false;

            ApplicationType operationApplicationType = OperationManager.GetApplicationType(operation);
            bool isOperationThroughVisionTouchSensing = operationApplicationType == ApplicationType.VisionTouchSensing;
            if (isOperationThroughVisionTouchSensing)
            {
                // The declaration is queued here, before any point of the operation is written, so
                // it exists when the file's sections are completed.
                this.AddDisplacementFrameToDisplacementFrameInitializerList(operation);
            }
        }

        /// <inheritdoc />
        internal override void RunAfterPointOutput(PathNode point, CbtNode operation)
        {
            base.RunAfterPointOutput(point, operation);

            // End Of Weld
            if (this.HasEvent(point, typeof(ArcEnd)))
            {
                // Cleared after the point is written, so the ArcEnd line itself still gets seam,
                // weld and track data from the inside-weld state.
                this.IsInsideWelding = false;
            }
        }

        /// <inheritdoc />
        internal override string FormatMotionType(PathNode point)
        {
            // Setting the flag here, while the motion type is formatted, makes the seam, weld and
            // track fields of this same line see the weld as open.
            if (this.HasEvent(point, typeof(ArcStart)))
            {
                // Start of Weld (as ArcStart is assumed also to be ArcStartTouch)
                this.IsInsideWelding = true;
                return point.MoveType() == MoveType.Linear ? "    ArcLStart " : "    ArcCStart ";
            }

            // End of Weld (as ArcEnd is assumed also to be ArcEndTouch)
            if (point.Events()?.EventListInline != null && point.Events().EventListInline.Any(p => p is ArcEnd))
            {
                // Only the inline event list is checked here, unlike HasEvent, which also looks at
                // the before and after lists.
                return point.MoveType() == MoveType.Linear ? "    ArcLEnd " : "    ArcCEnd ";
            }

            // Between start and end every move becomes an arc move; pause and joint moves give no
            // instruction prefix while inside a weld.
            if (this.IsInsideWelding)
            {
                switch (point.MoveType())
                {
                    case MoveType.Linear:
                        return "    ArcL ";
                    case MoveType.Circular:
                        return "    ArcC ";
                    case MoveType.Pause:
                    case MoveType.Joint:
                        return string.Empty;
                    default:
                        return string.Empty;
                }
            }

            return base.FormatMotionType(point);
        }

        /// <inheritdoc />
        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            // Parameters are concatenated in RAPID argument order: target, speed, seam, weld with
            // weave, zone, tool, work object, then track; the seam and weld parts bring their own
            // trailing commas.
            this.Moves.Write(this.FormatAccelerationAndDeceleration(point, operation));
            this.Moves.WriteLine(
                this.FormatMotionType(point) + "[" + this.FormatPosition(point, operation) + "," +
                this.FormatOrientation(point, operation) + "," + this.TurnsAndConfig(point) + "," +
                this.FormatExternalAxesValues(point) + "]," + this.FormatSpeedData(point, operation) + "," +
                this.FormatSeamData(point, operation) + this.FormatWeldData(point, operation) +
                this.FormatZoneData(point, operation) + "," + this.FormatToolFrameName(operation) + "\\Wobj:=" +
                this.FormatWorkObjectName(operation) + this.FormatTrackData(point, operation) + ";");
        }

        /// <inheritdoc />
        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            this.Moves.Write(this.FormatAccelerationAndDeceleration(point, operation));
            // A circle's middle point writes only its target, without a newline, and takes the
            // instruction name from the following end point, so both targets share one ArcC line.
            if (point.IsArcMiddlePoint())
            {
                this.Moves.Write(
                    this.FormatMotionType(point.NextPoint(operation)) + "[" + this.FormatPosition(point, operation) +
                    "," + this.FormatOrientation(point, operation) + "," + this.TurnsAndConfig(point) + "," +
                    this.FormatExternalAxesValues(point) + "],");
            }
            else
            {
                // The end point of a circle completes the line the middle point started, so it
                // writes no motion type.
                this.Moves.WriteLine(
                    "[" + this.FormatPosition(point, operation) + "," + this.FormatOrientation(point, operation) + "," +
                    this.TurnsAndConfig(point) + "," + this.FormatExternalAxesValues(point) + "]," +
                    this.FormatSpeedData(point, operation) + "," + this.FormatSeamData(point, operation) +
                    this.FormatWeldData(point, operation) + this.FormatZoneData(point, operation) + "," +
                    this.FormatToolFrameName(operation) + "\\Wobj:=" + this.FormatWorkObjectName(operation) +
                    this.FormatTrackData(point, operation) + ";");
            }
        }

        /// <inheritdoc />
        internal override void OutputMove(PathNode point, CbtNode operation)
        {
            ApplicationType operationApplicationType = OperationManager.GetApplicationType(operation);
            bool isOperationThroughVisionTouchSensing = operationApplicationType == ApplicationType.VisionTouchSensing;
            if (isOperationThroughVisionTouchSensing)
            {
                if (this.HasEvent(point, typeof(Search1D)))
                {
                    // The search runs from this point to the next one, so acceleration is taken
                    // from the next point and both targets go into one Search_1D line.
                    this.Moves.Write(
                        this.FormatAccelerationAndDeceleration(point.NextPoint(operation), operation));
                    this.Moves.WriteLine(
                        "    Search_1D " + this.FormatDisplacementFrameName(operation) + ",[" +
                        this.FormatPosition(point, operation) + "," + this.FormatOrientation(point, operation) + "," +
                        this.TurnsAndConfig(point) + "," + this.FormatExternalAxesValues(point) + "],[" +
                        this.FormatPosition(point.NextPoint(operation), operation) + "," +
                        this.FormatOrientation(point.NextPoint(operation), operation) + "," +
                        this.TurnsAndConfig(point.NextPoint(operation)) + "," + this.FormatExternalAxesValues(point.NextPoint(operation)) + "],"
                        + this.FormatSpeedData(point, operation) + "," + this.FormatToolFrameName(operation) +
                        "\\Wobj:=" + this.FormatWorkObjectName(operation) + this.FormatAccumulatedSearch1D(operation) +
                        ";");
                    // Set after writing, so the first search of an operation has no PrePDisp and
                    // every later search refers to the same frame.
                    this.IsSearch1DAccumulated = true;
                    // Returning here keeps the start point of a search from being written again as
                    // an ordinary move.
                    return;
                }

                // Only sense and pause points of a touch sensing operation are written as ordinary
                // moves; others are dropped because the search line covers them.
                if (point.PathFlag() == PathFlag.Sense)
                {
                    base.OutputMove(point, operation);
                    return;
                }

                if (point.PathFlag() == PathFlag.Pause)
                {
                    base.OutputMove(point, operation);
                }
            }
            else
            {
                base.OutputMove(point, operation);
            }
        }

        // Welding formatting methods

        /// <summary>
        ///     Formats the seam data for the RAPID instruction.
        /// </summary>
        /// <param name="point">
        ///     The <see cref="PathNode" />.
        /// </param>
        /// <param name="operationNode">
        ///     The <see cref="CbtNode" />.
        /// </param>
        /// <returns>
        ///     The RAPID seam data template from the <see cref="CbtNode" />.
        /// </returns>
        internal virtual string FormatSeamData(PathNode point, CbtNode operationNode)
        {
            // The seam data ends in a comma so the weld data that follows can be appended
            // directly; outside a weld the field is left out completely.
            return this.IsInsideWelding ? operationNode.GetSeamdataTemplate() + "," : string.Empty;
        }

        /// <summary>
        ///     Formats the weld data for the RAPID instruction.
        /// </summary>
        /// <param name="point">
        ///     The <see cref="PathNode" />.
        /// </param>
        /// <param name="operationNode">
        ///     The <see cref="CbtNode" />.
        /// </param>
        /// <returns>
        ///     The RAPID weld data template from the <see cref="CbtNode" />.
        /// </returns>
        internal virtual string FormatWeldData(PathNode point, CbtNode operationNode)
        {
            return this.IsInsideWelding
                ? operationNode.GetWelddataTemplate() + this.FormatWeaveData(point, operationNode) + ","
                : string.Empty;
        }

        /// <summary>
        ///     Formats the weave data for the RAPID instruction.
        /// </summary>
        /// <param name="point">
        ///     The <see cref="PathNode" />.
        /// </param>
        /// <param name="operationNode">
        ///     The <see cref="CbtNode" />.
        /// </param>
        /// <returns>
        ///     The RAPID weave data template from the <see cref="CbtNode" />.
        /// </returns>
        internal virtual string FormatWeaveData(PathNode point, CbtNode operationNode)
        {
            // Weave is checked only through the operation setting; it is only added to the output
            // through FormatWeldData, which already requires the weld to be open.
            return operationNode.GetIsWeavingEnabled() ? "\\Weave:=" + operationNode.GetWeavedataTemplate() : string.Empty;
        }

        /// <summary>
        ///     Formats the track data for the RAPID instruction.
        /// </summary>
        /// <param name="point">
        ///     The <see cref="PathNode" />.
        /// </param>
        /// <param name="operationNode">
        ///     The <see cref="CbtNode" />.
        /// </param>
        /// <returns>
        ///     The RAPID track data template from the <see cref="CbtNode" />.
        /// </returns>
        internal virtual string FormatTrackData(PathNode point, CbtNode operationNode)
        {
            return this.IsInsideWelding && operationNode.GetIsTrackingEnabled()
                ? "\\Track:=" + operationNode.GetTrackdataTemplate()
                : string.Empty;
        }

        /// <summary>
        ///     Formats the zone data for the RAPID instruction.
        /// </summary>
        /// <param name="point">
        ///     The <see cref="PathNode" />.
        /// </param>
        /// <param name="operation">
        ///     The <see cref="CbtNode" />.
        /// </param>
        /// <returns>
        ///     The RAPID zone data string.
        /// </returns>
        internal override string FormatZoneData(PathNode point, CbtNode operation)
        {
            // Welding start and end need to be points with empty zone data.
            return (this.HasEvent(point, typeof(ArcStart)) || this.HasEvent(point, typeof(ArcEnd)))
                ? "fine"
                : base.FormatZoneData(point, operation);
        }

        // Search 1D Formatting template methods

        /// <summary>
        ///     Formats the RAPID program that needs the accumulated search.
        /// </summary>
        /// <param name="operationNode">
        ///     The <see cref="CbtNode" />.
        /// </param>
        /// <returns>
        ///     The RAPID program template for accumulated search displacements.
        /// </returns>
        internal virtual string FormatAccumulatedSearch1D(CbtNode operationNode)
        {
            // The frame name is the same one this search writes to, so each search adds to the
            // displacement found by the previous one.
            return this.IsSearch1DAccumulated ? "\\PrePDisp:=" + this.FormatDisplacementFrameName(operationNode) : string.Empty;
        }

        /// <summary>
        ///     Formats the name for the displacement frame used in Search_1D instructions.
        /// </summary>
        /// <param name="operationNode">
        ///     The <see cref="CbtNode" />.
        /// </param>
        /// <returns>
        ///     The name of the displacement frame in the RAPID program.
        /// </returns>
        internal virtual string FormatDisplacementFrameName(CbtNode operationNode)
        {
            // Example: prefix "pd" with frame number 3 gives "pd3".
            return this.ProgramNode.GetDisplacementFramePrefix() + operationNode.GetDisplacementFrameNumber();
        }

        /// <summary>
        ///     Formats the declaration of the displacement frame used in Search_1D instructions.
        ///     For PERS: formats the declaration of the offset registry used in Search_1D instructions.
        ///     For NOTHING: formats the declaration of the offset registry used in Search_1D instructions.
        /// </summary>
        /// <param name="operationNode">
        ///     The <see cref="CbtNode" />.
        /// </param>
        /// <returns>
        ///     The declaration of the displacement frame in the RAPID program.
        /// </returns>
        internal virtual string FormatDisplacementFramePoseDeclaration(CbtNode operationNode)
        {
            // Zero writes an assignment statement and 1 writes a PERS declaration; any other
            // setting gives an empty string.
            switch (this.ProgramNode.GetDisplacementFrameDeclaration())
            {
                case 0:
                    return "    " + this.FormatDisplacementFrameName(operationNode) + ":=[[0,0,0],[1,0,0,0]];";
                case 1:
                    return "  PERS pose " + this.FormatDisplacementFrameName(operationNode) + ":=[[0,0,0],[1,0,0,0]];";
            }

            return string.Empty;
        }

        /// <summary>
        ///     Gets or sets the list of pose initializations that are to be output into the RAPID program.
        /// </summary>
        internal virtual List<string> DisplacementFrameInitializerList { get; set; } = new List<string>();

        /// <summary>
        ///     Formats and outputs the list that contains the strings of displacement frame initializations subsection of a RAPID program.
        /// </summary>
        /// <param name="postFile">
        ///     The PostFile section of the RAPID program.
        /// </param>
        internal virtual void FormatDisplacementFrameInitializerList(PostFile postFile)
        {
            if ((this.DisplacementFrameInitializerList != null) && this.DisplacementFrameInitializerList.Any())
            {
                // A PERS declaration goes into the file header; plain assignments go into the
                // sub-section at index 1, which must exist.
                if (this.ProgramNode.GetDisplacementFrameDeclaration() == 1)
                {
                    postFile.FileSection.Header += string.Join("\r\n", this.DisplacementFrameInitializerList.ToArray()) + "\r\n";
                    // Clearing stops the same declarations from being written again when another
                    // file is closed.
                    this.DisplacementFrameInitializerList.Clear();
                }
                else
                {
                    postFile.FileSection.SubFileSections[1].Header +=
                         string.Join("\r\n", this.DisplacementFrameInitializerList.ToArray()) + "\r\n";
                    this.DisplacementFrameInitializerList.Clear();
                }
            }
        }

        /// <summary>
        ///     Adds the <see cref="CbtNode" /> reference frames from vision sensing operation to the vision sensing offset array.
        /// </summary>
        /// <param name="operationNode">
        ///     The <see cref="CbtNode" />.
        /// </param>
        internal virtual void AddDisplacementFrameToDisplacementFrameInitializerList(CbtNode operationNode)
        {
            // Operations that share a frame number would give the same line, so each frame is
            // declared only once.
            if (!this.DisplacementFrameInitializerList.Contains(this.FormatDisplacementFramePoseDeclaration(operationNode)))
            {
                this.DisplacementFrameInitializerList.Add(this.FormatDisplacementFramePoseDeclaration(operationNode));
            }
        }

        // Events section

        /// <summary>
        ///     Determines whether a an event exists and is correctly located in the point.
        /// </summary>
        /// <param name="point">
        ///     The 4k PathNode.
        /// </param>
        /// <param name="eventType">
        ///     The 4k event to search.
        /// </param>
        /// <param name="eventIndex">
        ///     The event index type to search.
        /// </param>
        /// <returns>
        ///     If the event exists: true; otherwise false.
        /// </returns>
        internal bool HasEvent(PathNode point, System.Type eventType, EventIndex eventIndex = EventIndex.AtPoint | EventIndex.Before | EventIndex.After)
        {
            // The lists are searched in the order after, inline, before; by default all three are
            // searched, and the first exact type match returns true, so subclasses never match.
            if (eventIndex.HasFlag(EventIndex.After))
            {
                var eventList = point.Events()?.EventListAfter;
                if (eventList != null)
                {
                    foreach (var e in eventList)
                    {
                        if (e.GetType() == eventType)
                        {
                            return true;
                        }
                    }
                }
            }

            if (eventIndex.HasFlag(EventIndex.AtPoint))
            {
                var eventList = point.Events()?.EventListInline;
                if (eventList != null)
                {
                    foreach (var e in eventList)
                    {
                        if (e.GetType() == eventType)
                        {
                            return true;
                        }
                    }
                }
            }

            if (eventIndex.HasFlag(EventIndex.Before))
            {
                var eventList = point.Events()?.EventListBefore;
                if (eventList != null)
                {
                    foreach (var e in eventList)
                    {
                        if (e.GetType() == eventType)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion

        #endregion
    }
}
