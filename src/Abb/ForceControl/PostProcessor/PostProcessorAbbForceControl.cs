/*
 * A post processor that turns the path points between a force-control start event and an end event
 * into force-controlled press moves, and hands all other moves to the base ABB output.
 * RunBeforePointOutput sets or clears IsInsideForceControl from the point's before-point events,
 * and the flag persists from one point to the next. FormatMotionType and the two move writers read
 * the same events and flag to choose the instruction keyword and its arguments. The force values
 * come from the operation's process menu, which caches them per node.
 */
namespace Raltevio.Processor.Abb.ForceControl.PostProcessor
{
    using System;
    using System.Globalization;
    using Raltevio.ComponentBasedTree;
    using Raltevio.Math.Algebra;
    using Raltevio.PathEngine;
    using Raltevio.Processor.Abb.Default.PostProcessor;
    using Raltevio.Processor.Abb.ForceControl.Processes.Events;
    using Raltevio.Processor.Abb.ForceControl.Processes.ProcessMenus;
    using Raltevio.Rise.ApplicationLayer.Managers;

    /// <summary>
    /// PostProcessorAbbForceControl.
    /// </summary>
    internal class PostProcessorAbbForceControl : PostProcessorAbb
    {
        /// <summary>
        /// Gets or sets a value indicating whether the robot is inside the Force Control.
        /// </summary>
        protected bool IsInsideForceControl { get; set; }

        /// <inheritdoc/>
        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            // The base output runs first, so the flag is updated only after the base state for
            // this point.
            base.RunBeforePointOutput(point, operation);

            // The start event is tested before the end event, so a point that carries both sets
            // the flag to true.
            if (PointManager.HasEvent<FCPress1LStart>(point, Rise.Event.EventIndex.BeforePoint))
            {
                this.IsInsideForceControl = true;
            }
            else if (PointManager.HasEvent<FCPressEnd>(point, Rise.Event.EventIndex.BeforePoint))
            {
                // A point with neither event leaves the flag unchanged, which keeps later points
                // inside force control until an end event arrives.
                this.IsInsideForceControl = false;
            }
        }
        
        /// <inheritdoc/>
        internal override string FormatMotionType(PathNode point)
        {
            // The events are tested before the flag because the flag is already true on the start
            // point and the start point needs its own keyword.
            if (PointManager.HasEvent<FCPress1LStart>(point, Rise.Event.EventIndex.BeforePoint))
            {
                return "    FCPress1LStart ";
            }
            else if (PointManager.HasEvent<FCPressEnd>(point, Rise.Event.EventIndex.BeforePoint))
            {
                return "    FCPressEnd ";
            }
            else if (this.IsInsideForceControl && PointManager.MoveType(point) == Device.Path.Types.MoveType.Linear)
            {
                // Only linear and circular moves get press keywords inside force control; other
                // move types fall through to the base keyword.
                return "    FCPressL ";
            }
            else if (this.IsInsideForceControl && PointManager.MoveType(point) == Device.Path.Types.MoveType.Circular)
            {
                return "    FCPressC ";
            }

            return base.FormatMotionType(point);
        }

        /// <inheritdoc/>
        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            // The branch order matches FormatMotionType, so the keyword and the argument layout
            // written here always agree.
            if (PointManager.HasEvent<FCPress1LStart>(point, Rise.Event.EventIndex.BeforePoint))
            {
                this.Moves.Write(this.FormatAccelerationAndDeceleration(point, operation));
                // No comma is written before the force components, because each component carries
                // its own leading backslash switch, for example "\Fz:=20". The threshold and the
                // zone data follow them.
                this.Moves.WriteLine(this.FormatMotionType(point) + "[" + this.FormatPosition(point, operation) + "," + this.FormatOrientation(point, operation) + "," + this.TurnsAndConfig(point) + "," + this.FormatExternalAxesValues(point) + "]," + this.FormatSpeedData(point, operation) + this.FormatForceComponents(operation) + "," + this.FormatForceThreshold(operation) + "," + this.FormatZoneData(point, operation) + "," + this.FormatToolFrameName(operation) + @"\Wobj:=" + this.FormatWorkObjectName(operation) + ";");
            }
            else if (PointManager.HasEvent<FCPressEnd>(point, Rise.Event.EventIndex.BeforePoint))
            {
                this.Moves.Write(this.FormatAccelerationAndDeceleration(point, operation));
                // The end line carries speed data but no force and no zone data.
                this.Moves.WriteLine(this.FormatMotionType(point) + "[" + this.FormatPosition(point, operation) + "," + this.FormatOrientation(point, operation) + "," + this.TurnsAndConfig(point) + "," + this.FormatExternalAxesValues(point) + "]," + this.FormatSpeedData(point, operation) + "," + this.FormatToolFrameName(operation) + @"\Wobj:=" + this.FormatWorkObjectName(operation) + ";");
            }
            else if (this.IsInsideForceControl)
            {
                this.Moves.Write(this.FormatAccelerationAndDeceleration(point, operation));
                // Between the start and end points, the single force magnitude from FormatForce
                // goes between the speed data and the zone data.
                this.Moves.WriteLine(this.FormatMotionType(point) + "[" + this.FormatPosition(point, operation) + "," + this.FormatOrientation(point, operation) + "," + this.TurnsAndConfig(point) + "," + this.FormatExternalAxesValues(point) + "]," + this.FormatSpeedData(point, operation) + "," + this.FormatForce(operation) + "," + this.FormatZoneData(point, operation) + "," + this.FormatToolFrameName(operation) + @"\Wobj:=" + this.FormatWorkObjectName(operation) + ";");
            }
            else
            {
                base.OutputLinearMove(point, operation);
            }
        }

        /// <inheritdoc/>
        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            // Only the flag decides this, so an arc inside force control never reaches the base
            // circular output.
            if (this.IsInsideForceControl)
            {
                if (PointManager.IsArcMiddlePoint(point))
                {
                    this.Moves.Write(this.FormatAccelerationAndDeceleration(point, operation));
                    // Write is used instead of WriteLine, and the text ends with a comma, so the
                    // arc's middle point stays open on the same line.
                    this.Moves.Write(this.FormatMotionType(point) + "[" + this.FormatPosition(point, operation) + "," + this.FormatOrientation(point, operation) + "," + this.TurnsAndConfig(point) + "," + this.FormatExternalAxesValues(point) + "],");
                }
                else
                {
                    // The arc end point has no keyword because it completes the line that the
                    // middle point left open, so the middle point must be written first.
                    this.Moves.WriteLine("[" + this.FormatPosition(point, operation) + "," + this.FormatOrientation(point, operation) + "," + this.TurnsAndConfig(point) + "," + this.FormatExternalAxesValues(point) + "]," + this.FormatSpeedData(point, operation) + "," + this.FormatForce(operation) + "," + this.FormatZoneData(point, operation) + "," + this.FormatToolFrameName(operation) + @"\Wobj:=" + this.FormatWorkObjectName(operation) + ";");
                }
            }
            else
            {
                base.OutputCircularMove(point, operation);
            }
        }

        /// <summary>
        /// Formats the force components.
        /// </summary>
        /// <param name="operationNode">The operation node.</param>
        /// <returns>The formatted force components.</returns>
        internal virtual string FormatForceComponents(CbtNode operationNode)
        {
            // Starting from an empty string means zero components add nothing.
            var forceComponents = string.Empty;
            var forceX = AbbForceControlProcessMenu.GetForceX(operationNode);
            var forceY = AbbForceControlProcessMenu.GetForceY(operationNode);
            var forceZ = AbbForceControlProcessMenu.GetForceZ(operationNode);

            // Only nonzero axes are written. For example, Fx 0, Fy 0 and Fz -20 give "\Fz:=-20".
            // If all three are zero the result is empty, and the speed data is then followed
            // directly by the comma before the threshold.
            forceComponents += Math.Abs(forceX) > 0 ? @"\Fx:=" + forceX.ToString() : string.Empty;
            forceComponents += Math.Abs(forceY) > 0 ? @"\Fy:=" + forceY.ToString() : string.Empty;
            forceComponents += Math.Abs(forceZ) > 0 ? @"\Fz:=" + forceZ.ToString() : string.Empty;

            return forceComponents;
        }

        /// <summary>
        /// Formats the force threshold.
        /// </summary>
        /// <param name="operationNode">The operation node.</param>
        /// <returns>The formatted force threshold.</returns>
        internal virtual string FormatForceThreshold(CbtNode operationNode)
        {
            var forceThreshold = AbbForceControlProcessMenu.GetForceThreshold(operationNode);
            return forceThreshold.ToString();
        }

        /// <summary>
        /// Formats the force.
        /// </summary>
        /// <param name="operationNode">The operation node.</param>
        /// <returns>The formatted force value.</returns>
        internal virtual string FormatForce(CbtNode operationNode)
        {
            // The three integer menu forces form one vector, and only its length is written, so
            // the direction of the force is lost here.
            var forceComponents = new Vector3(AbbForceControlProcessMenu.GetForceX(operationNode), AbbForceControlProcessMenu.GetForceY(operationNode), AbbForceControlProcessMenu.GetForceZ(operationNode));
            // Up to two decimals are kept and trailing zeros are dropped. For example, 3, 4, 0
            // give "5", and 1, 1, 1 give "1.73". The format always uses a point as the decimal
            // separator.
            return forceComponents.Length.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
