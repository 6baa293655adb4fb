using System;
using Raltevio.Behavior;
using Raltevio.Bootstrap;
using Raltevio.PathEngine;
using System.Windows.Controls;
using Raltevio.ComponentBasedTree;
using Raltevio.Math;
using Raltevio.Processor.Cloos.Default.MainProcessor;
using Raltevio.Processor.Cloos.Welding.AuxiliaryMenus.CloosWelding;
using Raltevio.Processor.Cloos.Welding.AuxiliaryMenus.CloosWeldingWithTouchSensing;
using Raltevio.Processor.Cloos.Welding.Processes.Events;
using Raltevio.Processor.Cloos.Welding.Processes.ProcessMenus;
using Raltevio.Rise;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Rise.Event;
using Raltevio.Rise.ProcessorPackage;
using NLog;

namespace Raltevio.Processor.Cloos.Welding.MainProcessor
{
	/// <summary>
	/// Welding processor for Cloos robots; it adds arc, seam tracking and multi-pass filler seam
	/// events to the path of welding operations and leaves every other application type untouched.
	/// </summary>
	internal class MainProcessorCloosWelding : MainProcessorCloos
	{
		/// <summary>
		/// Called for the first contact point of an operation; returns the point to keep using,
		/// which may be a new node.
		/// </summary>
		internal override PathNode EditFirstPointOfContact(CbtNode operation, PathNode point)
		{
			var applicationType = OperationManager.GetApplicationType(operation);
			var isWeldingOperation = applicationType == ApplicationType.Welding;
			// A touch sensing operation only gets arc events on points that implement
			// IWeldingWithTouchSensing and are not touch sensing points; a point that does not
			// implement the interface gives null, which is not equal to false, so it is skipped
			// too.
			var isWeldingWithTouchSensingOperation = applicationType == ApplicationType.WeldingWithTouchSensing && (point as IWeldingWithTouchSensing)?.IsTouchSensingPoint == false;

			if (isWeldingOperation || isWeldingWithTouchSensingOperation)
			{
				// Only one of the two flags can be true, so exactly one menu below supplies the
				// list number; the zero is never passed on.
				var weldingListNumber = 0;

				if (isWeldingOperation)
				{
					weldingListNumber = CloosWeldingAuxiliaryMenu.GetWeldingListNumber(operation);
				}

				if (isWeldingWithTouchSensingOperation)
				{
					weldingListNumber = CloosWeldingWithTouchSensingAuxiliaryMenu.GetWeldingListNumber(operation);
				}

				// Each Add method may hand back a different node, so the result must be reassigned
				// before the next event is added to it.
				point = AddArcOnEvent(operation, point, EventIndex.Event3, weldingListNumber);

				// The seam tracking flag is compared with 1, so any other stored value leaves seam
				// tracking off.
				if (CloosWeldingParameters.GetUseSeamTracking(operation) == 1)
				{
					// Seam tracking is added after arc on, at the same event index, with the
					// speeds the user entered for the operation.
					point = AddSeamTrackingEvent(operation, point, EventIndex.Event3, CloosWeldingParameters.GetLateralCorrectionSpeed(operation), CloosWeldingParameters.GetVerticalCorrectionSpeed(operation));
				}
			}

			return point;
		}

		/// <summary>
		/// Called for the last contact point; mirrors EditFirstPointOfContact with arc off instead
		/// of arc on.
		/// </summary>
		internal override PathNode EditLastPointOfContact(CbtNode operation, PathNode point)
		{
			var applicationType = OperationManager.GetApplicationType(operation);
			var isWeldingOperation = applicationType == ApplicationType.Welding;
			var isWeldingWithTouchSensingOperation = applicationType == ApplicationType.WeldingWithTouchSensing && (point as IWeldingWithTouchSensing)?.IsTouchSensingPoint == false;

			if (isWeldingOperation || isWeldingWithTouchSensingOperation)
			{
				point = AddArcOffEvent(operation, point, EventIndex.Event3);

				if (CloosWeldingParameters.GetUseSeamTracking(operation) == 1)
				{
					// Both correction speeds are sent as 0 on the last contact point, while the
					// first point sends the user's speeds.
					point = AddSeamTrackingEvent(operation, point, EventIndex.Event3, 0, 0);
				}
			}

			return point;
		}

		/// <summary>
		/// Adds the pass markers that frame a multi-pass weld; only plain welding operations have
		/// filler seam settings, so touch sensing operations get none.
		/// </summary>
		internal override void EditOperationBeforeAllPointEdits(CbtNode operation)
		{
			// The base edits run before the pass events are added.
			base.EditOperationBeforeAllPointEdits(operation);

			var applicationType = OperationManager.GetApplicationType(operation);
			var isWeldingOperation = applicationType == ApplicationType.Welding;

			if (isWeldingOperation)
			{
				var numberOfFillerSeams = CloosWeldingAuxiliaryMenu.GetNumberOfFillerSeams(operation);

				// Zero filler seams means a single-pass weld, so no pass or root events are
				// written.
				if (numberOfFillerSeams > 0)
				{
					var indexOfReferencePoint = CloosWeldingAuxiliaryMenu.GetIndexOfReferencePoint(operation);
					var indexOfStartingPoint = CloosWeldingAuxiliaryMenu.GetIndexOfStartingPointOfFillerSeam(operation);
					var firstPoint = OperationManager.GetFirstPoint(operation);
					var lastPoint = OperationManager.GetLastPoint(operation);
					// Pass on goes on the first point of the operation at Event0 and pass off on
					// the last point at Event3; the returned nodes are not stored anywhere else.
					firstPoint = AddPassOnEvent(operation, firstPoint, EventIndex.Event0, numberOfFillerSeams, indexOfReferencePoint, indexOfStartingPoint);
					lastPoint = AddPassOffEvent(operation, lastPoint, EventIndex.Event3);
				}
			}
		}

		/// <summary>
		/// Marks the start of the root pass when the weld has filler seams; uses the same filler
		/// seam test as EditOperationBeforeAllPointEdits.
		/// </summary>
		internal override PathNode EditFirstNoneRapidMove(CbtNode operation, PathNode point)
		{
			var applicationType = OperationManager.GetApplicationType(operation);
			var isWeldingOperation = applicationType == ApplicationType.Welding;

			if (isWeldingOperation)
			{
				var numberOfFillerSeams = CloosWeldingAuxiliaryMenu.GetNumberOfFillerSeams(operation);

				if (numberOfFillerSeams > 0)
				{
					point = AddRootOnEvent(operation, point, EventIndex.Event0);
				}
			}
			return point;
		}

		/// <summary>
		/// Marks the end of the root pass at Event3, paired with the root on added by
		/// EditFirstNoneRapidMove.
		/// </summary>
		internal override PathNode EditLastNoneRapidMove(CbtNode operation, PathNode point)
		{
			var applicationType = OperationManager.GetApplicationType(operation);
			var isWeldingOperation = applicationType == ApplicationType.Welding;

			if (isWeldingOperation)
			{
				var numberOfFillerSeams = CloosWeldingAuxiliaryMenu.GetNumberOfFillerSeams(operation);

				if (numberOfFillerSeams > 0)
				{
					point = AddRootOffEvent(operation, point, EventIndex.Event3);
				}
			}

			return point;
		}


		#region Virtual Methods


		/// <summary>
		/// Function that handles the ArcOnEvent.
		/// </summary>
		/// <param name="operationNode"> The operation.</param>
		/// <param name="point"> The point to add the event to. Add nothing if null.</param>
		/// <param name="eventIndex"> The index of the event on the point.</param>
		/// <param name="weldingList"> The welding list number to set or null if none.</param>
		/// <returns>The modified point (can be the same as before).</returns>
		internal virtual PathNode AddArcOnEvent(CbtNode operationNode, PathNode point, EventIndex eventIndex, int weldingList)
		{
			point = PointManager.AddEventToPathPoint(new ArcOn
			{
				WeldingList = weldingList
			}, eventIndex, point, operationNode);
			return point;
		}

		/// <summary>
		/// Function that handles the ArcOffEvent.
		/// </summary>
		/// <param name="operationNode"> The operation.</param>
		/// <param name="point"> The point to add the event to. Add nothing if null.</param>
		/// <param name="eventIndex"> The index of the event on the point.</param>
		/// <returns>The modified point (can be the same as before).</returns>
		internal virtual PathNode AddArcOffEvent(CbtNode operationNode, PathNode point, EventIndex eventIndex)
		{
			point = PointManager.AddEventToPathPoint(new ArcOff(), eventIndex, point, operationNode);
			return point;
		}

		/// <summary>
		/// Function that handles the SeamTrackingEvent.
		/// </summary>
		/// <param name="operationNode"> The operation.</param>
		/// <param name="point"> The point to add the event to. Add nothing if null.</param>
		/// <param name="eventIndex"> The index of the event on the point.</param>
		/// <param name="lateralCorrectionSpeed"> The lateral correction speed to apply.</param>
		/// <param name="verticalCorrectionSpeed"> The vertical correction speed to apply.</param>
		/// <returns>The modified point (can be the same as before).</returns>
		internal virtual PathNode AddSeamTrackingEvent(CbtNode operationNode, PathNode point, EventIndex eventIndex, int lateralCorrectionSpeed, int verticalCorrectionSpeed)
		{
			point = PointManager.AddEventToPathPoint(new SeamTracking
			{
				LateralCorrectionSpeed = lateralCorrectionSpeed,
				VerticalCorrectionSpeed = verticalCorrectionSpeed
			}, eventIndex, point, operationNode);
			return point;
		}

		/// <summary>
		/// Function that handles the PassOnEvent.
		/// </summary>
		/// <param name="operationNode"> The operation.</param>
		/// <param name="point"> The point to add the event to. Add nothing if null.</param>
		/// <param name="eventIndex"> The index of the event on the point.</param>
		/// <param name="numberOfFillerSeams"> The number of filler seams the operation uses.</param>
		/// <param name="indexOfReferencePoint"> Index of point to use as reference if there are fillers.</param>
		/// <param name="indexOfStartingPoint"> Index of point to start as fillers</param>
		/// <returns>The modified point (can be the same as before).</returns>
		internal virtual PathNode AddPassOnEvent(CbtNode operationNode, PathNode point, EventIndex eventIndex, int numberOfFillerSeams, int indexOfReferencePoint, int indexOfStartingPoint)
		{
			point = PointManager.AddEventToPathPoint(new PassOn
			{
				NumberOfFillerSeams = numberOfFillerSeams,
				IndexOfReferencePoint = indexOfReferencePoint,
				IndexOfStartingPoint = indexOfStartingPoint
			}, eventIndex, point, operationNode);
			return point;
		}

		/// <summary>
		/// Function that handles the PassOffEvent.
		/// </summary>
		/// <param name="operationNode"> The operation.</param>
		/// <param name="point"> The point to add the event to. Add nothing if null.</param>
		/// <param name="eventIndex"> The index of the event on the point.</param>
		/// <returns>The modified point (can be the same as before).</returns>
		internal virtual PathNode AddPassOffEvent(CbtNode operationNode, PathNode point, EventIndex eventIndex)
		{
			point = PointManager.AddEventToPathPoint(new PassOff(), eventIndex, point, operationNode);
			return point;
		}

		/// <summary>
		/// Function that handles the RootOnEvent.
		/// </summary>
		/// <param name="operationNode"> The operation.</param>
		/// <param name="point"> The point to add the event to. Add nothing if null.</param>
		/// <param name="eventIndex"> The index of the event on the point.</param>
		/// <returns>The modified point (can be the same as before).</returns>
		internal virtual PathNode AddRootOnEvent(CbtNode operationNode, PathNode point, EventIndex eventIndex)
		{
			point = PointManager.AddEventToPathPoint(new RootOn
			{
			}, eventIndex, point, operationNode);
			return point;
		}

		/// <summary>
		/// Function that handles the RootOffEvent.
		/// </summary>
		/// <param name="operationNode"> The operation.</param>
		/// <param name="point"> The point to add the event to. Add nothing if null.</param>
		/// <param name="eventIndex"> The index of the event on the point.</param>
		/// <returns>The modified point (can be the same as before).</returns>
		internal virtual PathNode AddRootOffEvent(CbtNode operationNode, PathNode point, EventIndex eventIndex)
		{
			point = PointManager.AddEventToPathPoint(new RootOff(), eventIndex, point, operationNode);
			return point;
		}


		#endregion


	}
}
