/*
 * Adds inline welding events to each operation's path: arc on and arc off at the contact points, a
 * touch search on the point before each touch point, and correction on and off around the arc.
 * EditOperationBeforeAllPointEdits resets the per-operation search state. EditPoint consumes
 * correction variables from that state as it finds touch points. EditOperationAfterAllPointEdits
 * then reads how many were used to choose the correction events. The state therefore relies on
 * these three steps running in that order for each operation.
 */
using System.Collections.Generic;
using System.Linq;
using Raltevio.Device.Path.Types;
using Raltevio.Processor.Kuka.Default.MainProcessor;
using Raltevio.Processor.Kuka.KukaInlineWelding.Processes;
using Raltevio.Processor.Kuka.KukaInlineWelding.Processes.Events;
using Raltevio.Rise;
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.BaseClasses;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Kuka.KukaInlineWelding.MainProcessor
{
    internal class MainProcessorKukaInlineWelding: MainProcessorKuka
    {
		#region - Touch Sensing Management -

		/// <summary>
		/// Index in OperationCorrectionVariables of the last variable given to a search. The value
		/// -1 means no search yet, and after three searches it is 2.
		/// </summary>
		internal virtual int CorrectionVariablesCount { get; set; }

		/// <summary>
		/// Number of searches in a row sharing the same search index. It is written into each
		/// TouchSearch event as TouchCount.
		/// </summary>
		internal virtual int CachedTouchCount { get; set; }

		internal virtual List<int> OperationCorrectionVariables { get; set; }

		/// <summary>
		/// The full variable list. A variable's position in it decides whether its search is a
		/// Start or an End search.
		/// </summary>
		internal virtual List<int> AllCorrectionVariables { get; set; }

		/// <summary>
		/// The lists stay empty for operations that are not touch sensing types, so EditSearchPoint
		/// adds no search events for them.
		/// </summary>
		internal override void EditOperationBeforeAllPointEdits(CbtNode operation)
		{
			base.EditOperationBeforeAllPointEdits(operation);

			CorrectionVariablesCount = -1;
			CachedTouchCount = 0;
			OperationCorrectionVariables = new List<int>();
			AllCorrectionVariables = new List<int>();

			if (Raltevio.Rise.ApplicationLayer.Managers.OperationManager.GetApplicationType(operation) == ApplicationType.TouchSensingTouchOnly || Raltevio.Rise.ApplicationLayer.Managers.OperationManager.GetApplicationType(operation) == ApplicationType.WeldingWithTouchSensing)
			{
				EditTouchSensingOperation(operation);
			}
		}

		internal override void EditOperationAfterAllPointEdits(CbtNode operation)
		{
			if (Raltevio.Rise.ApplicationLayer.Managers.OperationManager.GetApplicationType(operation) == ApplicationType.Welding || Raltevio.Rise.ApplicationLayer.Managers.OperationManager.GetApplicationType(operation) == ApplicationType.WeldingWithTouchSensing)
			{
				EditWeldingOperation(operation);
			}
		}

		/// <summary>
		/// In WeldingWithTouchSensing mode, a point that does not implement
		/// IWeldingWithTouchSensing gets no arc on event. Only points that implement it and are not
		/// touch points do.
		/// </summary>
		internal override PathNode EditFirstPointOfContact(CbtNode operation, PathNode point)
		{
			ApplicationType applicationType = Raltevio.Rise.ApplicationLayer.Managers.OperationManager.GetApplicationType(operation);
			var weldingWithTouchSensingPoint = (point as IWeldingWithTouchSensing);

			if (applicationType == ApplicationType.Welding 
				|| (applicationType == ApplicationType.WeldingWithTouchSensing && weldingWithTouchSensingPoint != null && weldingWithTouchSensingPoint.IsTouchSensingPoint == false))
			{
				// Add Arc On event
				point = PointManager.AddEventToPathPoint(new ArcOn(), EventIndex.Start, point, operation);
			}

			return point;
		}

		internal override PathNode EditLastPointOfContact(CbtNode operation, PathNode point)
		{
			ApplicationType applicationType = Raltevio.Rise.ApplicationLayer.Managers.OperationManager.GetApplicationType(operation);
			var weldingWithTouchSensingPoint = (point as IWeldingWithTouchSensing);

			if (applicationType == ApplicationType.Welding
				|| (applicationType == ApplicationType.WeldingWithTouchSensing && weldingWithTouchSensingPoint != null && weldingWithTouchSensingPoint.IsTouchSensingPoint == false))
			{
				// Add Arc Off event
				point = PointManager.AddEventToPathPoint(new ArcOff(), EventIndex.Start, point, operation);
			}

			return point;
		}

		/// <summary>
		/// The search event goes on the point before the touch point, not on the touch point
		/// itself.
		/// </summary>
		internal override PathNode EditPoint(CbtNode operation, PathNode point)
		{
			point = base.EditPoint(operation, point);

			if (IsTouchPoint(operation, point) || IsTouchPointWeldingWithTouchSensing(operation, point))
			{
				PathNode previousPoint = Raltevio.Rise.ApplicationLayer.Managers.PointManager.PreviousPoint(point, operation);
				EditSearchPoint(operation, previousPoint);
			}

			return point;
		}

		/// <summary>
		/// The searches take in turn the correction variables the data file declares (VCD1 to VCD8).
		/// </summary>
		internal virtual void EditTouchSensingOperation(CbtNode operationNode)
		{
			AllCorrectionVariables = Enumerable.Range(1, 8).ToList();
			OperationCorrectionVariables = new List<int>(AllCorrectionVariables);
		}

		/// <summary>
		/// The arc of an operation whose searches measured one variable is corrected 1D by it, after
		/// two or more 2D by the first two: the correction is sent with the arc on and switched off
		/// after the arc off move.
		/// </summary>
		internal virtual void EditWeldingOperation(CbtNode operationNode)
		{
			if (CorrectionVariablesCount < 0)
			{
				return;
			}

			for (var point = OperationManager.GetFirstPoint(operationNode); point != null; point = PointManager.NextPoint(point, operationNode))
			{
				if (PointManager.Events(point).EventListBefore.Any(e => e is ArcOn))
				{
					// The correction type follows the number of searches. For example, one search
					// leaves the count at 0 and gives a 1D correction with variable 1 and variable
					// 2 set to 0. Three searches leave the count at 2 and give a 2D correction
					// with variables 1 and 2.
					point = PointManager.AddEventToPathPoint(new Correction
					{
						CorrectionType = CorrectionVariablesCount == 0 ? KukaInlineWeldingCorrectionType.Correction1D : KukaInlineWeldingCorrectionType.Correction2D,
						CorrectionVariable1 = OperationCorrectionVariables[0],
						CorrectionVariable2 = CorrectionVariablesCount == 0 ? 0 : OperationCorrectionVariables[1],
					}, EventIndex.Before, point, operationNode);
				}

				if (PointManager.Events(point).EventListBefore.Any(e => e is ArcOff))
				{
					point = PointManager.AddEventToPathPoint(new CorrectionOff(), EventIndex.After, point, operationNode);
				}
			}
		}

		/// <summary>
		/// Returns true when the point lies between a first point of contact and a last point of
		/// contact. For example, in A, B, C with A first and C last, B counts. It returns false at
		/// either end of the path, where a neighbour is null.
		/// </summary>
		internal virtual bool IsTouchPointWeldingWithTouchSensing(CbtNode operationNode, PathNode point)
		{
			PathNode previousPoint = Raltevio.Rise.ApplicationLayer.Managers.PointManager.PreviousPoint(point, operationNode);
			PathNode nextPoint = Raltevio.Rise.ApplicationLayer.Managers.PointManager.NextPoint(point, operationNode);

			return previousPoint != null
				&& nextPoint != null
				&& IsFirstPointOfContact(operationNode, previousPoint, Raltevio.Rise.ApplicationLayer.Managers.PointManager.PreviousPoint(previousPoint, operationNode), Raltevio.Rise.ApplicationLayer.Managers.PointManager.NextPoint(previousPoint, operationNode))
				&& IsLastPointOfContact(operationNode, nextPoint, Raltevio.Rise.ApplicationLayer.Managers.PointManager.PreviousPoint(nextPoint, operationNode), Raltevio.Rise.ApplicationLayer.Managers.PointManager.NextPoint(nextPoint, operationNode));
		}

		internal virtual PathNode EditSearchPoint(CbtNode operationNode, PathNode point)
		{
			// Stops once every variable is used. With 8 variables the ninth search finds 7 + 1 > 7
			// and is skipped. With an empty list, -1 + 1 > -1 skips every search.
			if (point == null || CorrectionVariablesCount + 1 > OperationCorrectionVariables.Count - 1)
			{
				return point;
			}

			int correctionVariable = OperationCorrectionVariables[++CorrectionVariablesCount];
			CachedTouchCount++;

			int typeIndex = AllCorrectionVariables.IndexOf(correctionVariable);
			// With variables 1 to 8, variables 1 to 6 give Start and variables 7 and 8 give End.
			// The seventh search switches groups and resets the count, so TouchCount runs 1 to 6
			// and then 1, 2.
			var searchIndex = typeIndex < 6 ? KukaInlineWeldingSearchIndex.Start : KukaInlineWeldingSearchIndex.End;
			if (searchIndex != CachedTouchSearchCorrectionIndex)
			{
				CachedTouchSearchCorrectionIndex = searchIndex;
				CachedTouchCount = 1;
			}

			point = PointManager.AddEventToPathPoint(new TouchSearch() { TouchSearchVariable = correctionVariable, SearchIndex = searchIndex, TouchCount = CachedTouchCount }, EventIndex.Start, point, operationNode);

			// The event is still added when the move is not linear; the user only gets a warning.
			if (PointManager.MoveType(point) != MoveType.Linear)
			{
				NotifyUser($"Warning in {OperationManager.GetOperationName(operationNode)}: Touch Search point must be Linear", false, true);
			}

			return point;
		}

		/// <summary>
		/// Not reset per operation. Because CachedTouchCount starts at 0, the first search of each
		/// operation still gets TouchCount 1.
		/// </summary>
		internal virtual KukaInlineWeldingSearchIndex CachedTouchSearchCorrectionIndex { get; set; } = KukaInlineWeldingSearchIndex.Start;

		#endregion
    }
}
