/*
 * Adds weld start and stop events to contouring operations for Fanuc wire arc additive
 * manufacturing. A WeldOn event goes on the first point of contact and a WeldOff event on the
 * last. Each event gets the command and schedule process that the process menu holds for the
 * program node. Other operation types pass through: the first point comes back unchanged, and the
 * last point gets only the base Fanuc handling.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.MainProcessor;
using Raltevio.Processor.Fanuc.Default.MainProcessor;
using Raltevio.Processor.Fanuc.Welding.Processes.Events;
using Raltevio.Processor.Fanuc.WireArcAdditiveManufacturing.Processes.ProcessMenus;
using Raltevio.Rise.ApplicationLayer.Managers;
using System;

namespace Raltevio.Processor.Fanuc.WireArcAdditiveManufacturing.MainProcessor
{
  internal class MainProcessorFanucWireArcAdditiveManufacturing : MainProcessorFanuc
  {
    internal override PathNode EditFirstPointOfContact(CbtNode operation, PathNode point)
    {
      // Only contouring operations get the weld event; any other type gets the point back as
      // given, without a call to the base method.
      if (OperationManager.GetOperationType(operation) == Raltevio.Rise.BaseClasses.Operation.Types.OperationType.Contouring)
      {
        String weldScheduleProcess = FanucWireArcAdditiveManufacturingProcessMenu.GetWeldStartScheduleProcess(this.ProgramNode);
        // AddEventToPathPoint returns the node to continue with, so its result replaces point and
        // is what the caller receives.
        point = PointManager.AddEventToPathPoint(
          new WeldOn()
          {
            WeldOnCommand = FanucWireArcAdditiveManufacturingProcessMenu.GetWeldOnCommand(this.ProgramNode),
            WeldScheduleProcess = weldScheduleProcess
          }, Raltevio.Rise.Event.EventIndex.PostLastPoint, point, operation);
      }
      return point;
    }

    internal override PathNode EditLastPointOfContact(CbtNode operation, PathNode point)
    {
      // The base Fanuc edits run first, so WeldOff is attached to the point they return rather
      // than to the incoming one.
      point = base.EditLastPointOfContact(operation, point);

      if (OperationManager.GetOperationType(operation) == Raltevio.Rise.BaseClasses.Operation.Types.OperationType.Contouring)
      {
        String weldScheduleProcess = FanucWireArcAdditiveManufacturingProcessMenu.GetWeldEndScheduleProcess(this.ProgramNode);
        point = PointManager.AddEventToPathPoint(
          new WeldOff()
          {
            WeldOffCommand = FanucWireArcAdditiveManufacturingProcessMenu.GetWeldOffCommand(this.ProgramNode),
            WeldScheduleProcess = weldScheduleProcess
          }, Raltevio.Rise.Event.EventIndex.PostLastPoint, point, operation);
      }
      return point;
    }
  }
}
