using Raltevio.ComponentBasedTree;
using Raltevio.Device.Path.Types;
using Raltevio.PathEngine;
using Raltevio.Processor.Kawasaki.Welding.Processes.Events;
using ProcessMenus = Raltevio.Processor.Kawasaki.Welding.Processes.ProcessMenus;
using Raltevio.Rise.ApplicationLayer.Managers;
using System.Collections.Generic;
using System.Globalization;

namespace Raltevio.Processor.Kawasaki.Welding.PostProcessor
{
	internal class PostProcessorKawasakiWelding : Default.PostProcessor.PostProcessorKawasaki
	{
		/// <summary>
		/// Condition numbers already written this program, so each condition set is output only
		/// once.
		/// </summary>
		internal virtual List<int> UsedWeldConditionNumbersList { get; set; } = new List<int>();
		internal virtual int CachedWeldConditionNumber { get; set; }
		internal virtual PathFlag WeldState { get; set; }
		internal virtual string WeldConditions
		{
			get
			{
				// The third sub-file section holds the weld conditions; this throws if the file
				// has fewer than three sections.
				return CurrentPostFile.FileSection.SubFileSections[2].Header;
			}

			set
			{
				CurrentPostFile.FileSection.SubFileSections[2].Header = value;
			}
		}

		internal override void RunBeforeProgramOutput()
		{
			base.RunBeforeProgramOutput();
			// Reset for every program so that condition sets and the weld state do not carry over
			// from a previous program.
			UsedWeldConditionNumbersList.Clear();
			WeldState = PathFlag.None;
		}

		/// <summary>
		/// The PostProcessor is run before the point is output.
		/// This function will scan adjacent points to check for Weld Start and Weld End events, and then change the output to indicate that the current point is a weld start or end point.
		/// This function will also add new weld condition lines to the x80welds subfile based on the MOF's external menu.
		/// </summary>
		/// <param name="point">The point in the tool path data.</param>
		/// <param name="operation">The operation node in the MOC tree.</param>
		internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
		{
			// The previous point is checked first so that a start or end on it sets the state the
			// current point moves with.
			var previousPoint = Raltevio.Rise.ApplicationLayer.Managers.PointManager.PreviousPoint(point, operation);
			// Check if previous point has weld events
			if (previousPoint?.Events()?.EventListAfter is not null)
			{
				foreach (var pointEvent in previousPoint.Events().EventListAfter)
				{
					if (pointEvent is WeldStart)
					{
						// The point after a weld start is welded as a continuation.
						WeldState = PathFlag.WeldContinued;
					}
					else if (pointEvent is WeldEnd)
					{
						WeldState = PathFlag.None;
					}
				}
			}

			// Check if this point has weld events
			if (point?.Events()?.EventListAfter is not null)
			{
				foreach (var pointEvent in point.Events().EventListAfter)
				{
					if (pointEvent is WeldStart pointEventAsWeldStart)
					{
						WeldState = PathFlag.WeldStart;

						CachedWeldConditionNumber = pointEventAsWeldStart.WeldConditionNumber;
						// When a condition number repeats, only the first operation that uses it
						// defines its values.
						if (!UsedWeldConditionNumbersList.Contains(CachedWeldConditionNumber))
						{
							UsedWeldConditionNumbersList.Add(CachedWeldConditionNumber);
							OutputWeldCondition(operation, CachedWeldConditionNumber);
						}
					}
					else if (pointEvent is WeldEnd)
					{
						WeldState = PathFlag.WeldComplete;
					}
				}
			}

			// Let default behavior run
			base.RunBeforePointOutput(point, operation);
		}

		internal override void OutputBeforePointEvent(Raltevio.Rise.Event.Event beforePointEvent, PathNode point, CbtNode operation)
		{
			// Do not output weld start or end events (they must be output on the next line)
			if (beforePointEvent is not WeldStart && beforePointEvent is not WeldEnd)
			{
				base.OutputBeforePointEvent(beforePointEvent, point, operation);
			}
		}

		internal override void OutputAfterPointEvent(Raltevio.Rise.Event.Event afterPointEvent, PathNode point, CbtNode operation)
		{
			// Do not output weld start or end events (they must be output on the next line)
			if (afterPointEvent is not WeldStart && afterPointEvent is not WeldEnd)
			{
				base.OutputAfterPointEvent(afterPointEvent, point, operation);
			}
		}

		internal virtual void OutputWeldCondition(CbtNode operationNode, int weldConditionNumber)
		{
			// Appends to the section header and writes W1SET and W2SET lines, e.g. "W1SET 3  =
			// speed, current, ..." for condition number 3.
			WeldConditions +=
			string.Format(CultureInfo.InvariantCulture, "\r\n" +
				"  W1SET {0}  =  {1}, {2}, {3}, {4}, {5}, {6}, {7}\r\n" +
				"  W2SET {0}  =  {8}, {9}, {10}, {11}\r\n",
				weldConditionNumber,
				ProcessMenus.KawasakiWeldingProcessMenu.GetWeldingSpeed(operationNode),
				ProcessMenus.KawasakiWeldingProcessMenu.GetWeldingCurrent(operationNode),
				ProcessMenus.KawasakiWeldingProcessMenu.GetWeldingVoltage(operationNode),
				ProcessMenus.KawasakiWeldingProcessMenu.GetWeavingWidth(operationNode),
				ProcessMenus.KawasakiWeldingProcessMenu.GetWeavingFrequency(operationNode),
				ProcessMenus.KawasakiWeldingProcessMenu.GetPatternNumber(operationNode),
				ProcessMenus.KawasakiWeldingProcessMenu.GetPoleRatio(operationNode),
				ProcessMenus.KawasakiWeldingProcessMenu.GetArcSpotTime(operationNode),
				ProcessMenus.KawasakiWeldingProcessMenu.GetArcSpotWeldingCurrent(operationNode),
				ProcessMenus.KawasakiWeldingProcessMenu.GetArcSpotWeldingVoltage(operationNode),
				ProcessMenus.KawasakiWeldingProcessMenu.GetArcSpotPoleRatio(operationNode)
			   );
		}

		internal override void OutputLinearMovesSection(PathNode point, CbtNode operationNode)
		{
			// State maps to the move prefix: WeldStart to WS, WeldContinued to WC, WeldComplete to
			// WE and anything else to MOVE.
			string movement = WeldState == PathFlag.WeldStart ? "WS" : WeldState == PathFlag.WeldContinued ? "WC" : WeldState == PathFlag.WeldComplete ? "WE" : "MOVE";
			// WC gets the condition number once, and WE gets it twice, e.g. ",3,3"; WS and MOVE
			// get nothing appended.
			Moves.WriteLine(string.Format("  L{0} {1}[{2}]{3}",
				movement,
				FormatPointName(),
				CartesianPointCounter,
				(WeldState == PathFlag.WeldContinued ? "," + CachedWeldConditionNumber.ToString() : WeldState == PathFlag.WeldComplete ? "," + CachedWeldConditionNumber.ToString() + "," + CachedWeldConditionNumber.ToString() : string.Empty)));
		}

		/// <inheritdoc />
		/// <summary>
		///     This function outputs the circular motion.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <param name="operationNode">The operation node.</param>
		internal override void OutputCircularMovesSection(PathNode point, CbtNode operationNode)
		{
			// An arc has no WS form here, so an arc in the WeldStart state is written as a plain
			// MOVE.
			string movement1 = WeldState == PathFlag.WeldContinued ? "WC" : WeldState == PathFlag.WeldComplete ? "WC" : "MOVE";
			// On a completing arc, the middle point continues and only the end point ends the
			// weld.
			string movement2 = WeldState == PathFlag.WeldContinued ? "WC" : WeldState == PathFlag.WeldComplete ? "WE" : "MOVE";
			Moves.WriteLine(string.Format("  C1{0} {1}[{2}]{3}",
				movement1,
				FormatPointName(),
				CartesianPointCounter,
				(WeldState == PathFlag.WeldContinued || WeldState == PathFlag.WeldComplete ? "," + CachedWeldConditionNumber.ToString() : string.Empty)));
			Moves.WriteLine(string.Format("  C2{0} {1}[{2}]{3}",
				movement2,
				FormatPointName(),
				(CartesianPointCounter + 1),
				(WeldState == PathFlag.WeldContinued ? "," + CachedWeldConditionNumber.ToString() : WeldState == PathFlag.WeldComplete ? "," + CachedWeldConditionNumber.ToString() + "," + CachedWeldConditionNumber.ToString() : string.Empty)));
		}
	}
}
