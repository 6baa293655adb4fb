/*
 * Main processor for KUKA CNC G-code that adds tool change macros and spindle commands where
 * operations start. The first operation always gets a "T<n> M6" macro followed by a spindle event.
 * In multi-tool programs, the first operation after a tool change gets the same pair. Any other
 * operation gets a spindle event only when spindle parameters are overridden on it or on the
 * previous operation. IsSpindleSpeedOutput is cleared before the base per-operation edits and
 * checked after them. With tooling condition 2, the tool deactivation point of the previous
 * operation and the activation point of the current one are edited again on their last edited path
 * stage.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.PathEngine.Core.Helpers;
using Raltevio.Processor.Gcode.KukaCnc.Events;
using Raltevio.Processor.Gcode.KukaCnc.ProcessorSwitches;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Raltevio.Processor.Gcode.KukaCnc.MainProcessor
{
  internal class MainProcessorKukaCnc : Common.Default.MainProcessor.MainProcessor
  {
    #region Properties

    /// <summary>
    /// Set true where a tool change macro and spindle event are added; reset at the start of each
    /// operation's edits.
    /// </summary>
    internal virtual Boolean IsSpindleSpeedOutput { get; set; }

    #endregion // Properties

    #region Methods

    internal override void EditOperationBeforeAllPointEdits(CbtNode operation)
    {
      // Cleared before the base call, so the spindle event below is skipped only if the flag is
      // set true during that call.
      IsSpindleSpeedOutput = false;
      base.EditOperationBeforeAllPointEdits(operation);          

      // Null for the first operation in the program; the null check in the condition below covers
      // that case.
      CbtNode previousOperationNode = Rise.ApplicationLayer.Managers.OperationManager.GetPreviousOperationNodeInProgram(operation);

      // An override on the previous operation also triggers output, so the operation after an
      // overridden one states its own spindle command again.
      if ((KukaCncSpindleParameters.IsOverridden(operation) || (previousOperationNode != null && KukaCncSpindleParameters.IsOverridden(previousOperationNode))) && !IsSpindleSpeedOutput)
      {
        AddSpindleSpeedEvent(operation, Rise.ApplicationLayer.Managers.OperationManager.GetFirstPoint(operation));
      }
    }

    internal override void EditFirstOperation(CbtNode operation)
    {
      // Forces the tool change output type setting to "2" on the cell settings before the macro is
      // added.
      Kuka.Default.DeviceMenus.ProcessorSwitches.KukaProcessorSwitches.SetToolChangeOutputType(CellSettingsNode, "2", true);

      IsSpindleSpeedOutput = true;      

      // The macro is added before the spindle event, both at the operation's first point.
      AddToolChangeMacroEvent(operation, Rise.ApplicationLayer.Managers.OperationManager.GetFirstPoint(operation));
      AddSpindleSpeedEvent(operation, Rise.ApplicationLayer.Managers.OperationManager.GetFirstPoint(operation));           
    }

    internal override void EditFirstOperationAfterToolChange(CbtNode operation)
    {      
      // Only multi-tool programs repeat the macro and spindle command after a tool change.
      if (IsOperationInMultiToolProgram)
      {
        IsSpindleSpeedOutput = true;

        AddToolChangeMacroEvent(operation, Rise.ApplicationLayer.Managers.OperationManager.GetFirstPoint(operation));
        AddSpindleSpeedEvent(operation, Rise.ApplicationLayer.Managers.OperationManager.GetFirstPoint(operation));
      }

      // Condition 2 re-runs the tooling deactivation and activation edits on the edited path
      // stages.
      if (this.ToolingActivationDeactivationCondition == 2)
      {
        CbtNode previousOperation = Rise.ApplicationLayer.Managers.OperationManager.GetPreviousOperationNodeInProgram(operation);
        if (previousOperation != null)
        {
          // Get the last point of the last stage (edited stage) of the operation to get the last path points with the tool deactivation event
          PathEngine.PathEngine operationPath = Rise.ApplicationLayer.Managers.OperationManager.GetPathEngine(previousOperation);
          // Takes the last existing stage key up to the Edit stage, so the search runs on the most
          // processed path that exists.
          String pathStageExportKey = Device.Path.PathStageOrder.GetLastValidExistingStageKey(Device.Path.PathStageKeys.Edit, operationPath);
          // The previous operation is read with the flag true and the current one with false;
          // FirstOrDefault takes the first matching node in the order GetNodes returns.
          IEnumerable<PathNode> tempandScanPathPoints = operationPath.GetNodes(pathStageExportKey, true).ToIEnumerable();

          PathNode lastPoint = tempandScanPathPoints.FirstOrDefault(pathNode => this.IsToolDeactivationMove(previousOperation, pathNode));
          // If no deactivation move is found, the previous operation is left as it is.
          if (lastPoint != null)
          {
            this.EditToolingDeactivationPoint(previousOperation, lastPoint);
          }
        }

        // Get the first point of the last stage (edited stage) of the operation to get the first path points with the tool activation event
        PathNode firstPoint = null;
        // The activation edit runs even when there is no previous operation.
        PathEngine.PathEngine path = Rise.ApplicationLayer.Managers.OperationManager.GetPathEngine(operation);
        String tempandScanPathStageExportKey = Device.Path.PathStageOrder.GetLastValidExistingStageKey(Device.Path.PathStageKeys.Edit, path);
        IEnumerable<PathNode> tempandScanPathPoints2 = path.GetNodes(tempandScanPathStageExportKey, false).ToIEnumerable();

        firstPoint = tempandScanPathPoints2.FirstOrDefault(pathNode => this.IsToolActivationMove(operation, pathNode));
        if (firstPoint != null)
        {
          this.EditToolingActivationPoint(operation, firstPoint);
        }
      }
    }

    internal override Raltevio.PathEngine.PathNode AddToolChangeMacroEvent(Raltevio.ComponentBasedTree.CbtNode operation, Raltevio.PathEngine.PathNode point)
    {
      // Update the ToolChange macro
      ToolChangeMacro = "T" + Rise.ApplicationLayer.Managers.OperationManager.GetTool(operation).Number.ToString() + " M6";

      // ToolChangeMacro is updated just above, before this call, so anything the base method reads
      // from it sees this operation's tool; tool number 3 gives "T3 M6".
      return base.AddToolChangeMacroEvent(operation, point);
    }

    /// <summary>
    /// Builds the command from spindle state and signed speed: state 1 with 1200 rpm gives "M3
    /// S1200", with -800 gives "M4 S800", and with 0 gives "M5"; any other state gives "M5".
    /// </summary>
    internal virtual PathNode AddSpindleSpeedEvent(CbtNode operationNode, PathNode point)
    {
      Double spindleSpeed = KukaCncSpindleParameters.GetSpindleSpeedInRpm(operationNode);
      String spidleOnCommand = String.Empty;

      Int32 spindleState = KukaCncSpindleParameters.GetSpindleState(operationNode);
      if (spindleState == 1)
      {
        if(spindleSpeed > 0)
        {
          // InvariantCulture keeps a dot as the decimal separator, so 1500.5 gives "M3 S1500.5" in
          // any locale.
          spidleOnCommand = String.Format(CultureInfo.InvariantCulture, "M3 S{0}", System.Math.Abs(spindleSpeed));
        }
        else if (spindleSpeed < 0)
        {
          spidleOnCommand = String.Format(CultureInfo.InvariantCulture, "M4 S{0}", System.Math.Abs(spindleSpeed));
        }
        else if (System.Math.Abs(spindleSpeed) < 0.01)
        {
          // Only zero reaches this branch, because both signs are handled above; a NaN speed
          // matches no branch and leaves the command empty.
          spidleOnCommand = "M5";
        }
      }
      else
      {
        spidleOnCommand = "M5";
      }

      SpindleSpeed spindleSpeedEvent = new SpindleSpeed { SpindleSpeedCommand = spidleOnCommand };

      // Attached with EventIndex.During at the given point; the returned node replaces point and
      // goes back to the caller.
      point = Rise.ApplicationLayer.Managers.PointManager.AddEventToPathPoint(spindleSpeedEvent, Rise.Event.EventIndex.During, point, operationNode);

      return point;
    }
    #endregion // Methods
  }
}
