/*
 * Adapts the common main processor to Fanuc output by turning the tooling activation, deactivation
 * and tool change names into CALL statements before the base logic uses them.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.MainProcessor;
using Raltevio.Processor.Common.Default;
using Raltevio.Rise.ApplicationLayer.Managers;
using ToolingActivationSettings = Raltevio.Processor.Common.Default.DeviceMenus.ToolingActivationSettings;
using System;

namespace Raltevio.Processor.Fanuc.Default.MainProcessor
{
    class MainProcessorFanuc : global::Raltevio.Processor.Common.Default.MainProcessor.MainProcessor
    {
        internal override void ReadToolActivationMenu(CbtNode operation)
        {
            base.ReadToolActivationMenu(operation);

            // The base results are overwritten only when the tooling activation menu is loaded for
            // the operation, using cached menu values each prefixed with CALL.
            if (ToolingActivationSettings.CommonToolingActivationSettings.IsLoaded(operation))
            {
                ToolingActivationMacro = "CALL " + ToolingActivationSettings.CommonToolingActivationSettings.GetToolingActivationMacro(operation, true);
                ToolingDeactivationMacro = "CALL " + ToolingActivationSettings.CommonToolingActivationSettings.GetToolingDeactivationMacro(operation, true);
            }
        }

        internal override PathNode AddToolChangeMacroEvent(CbtNode operation, PathNode point)
        {
            // Set before the base call so it uses the new macro; a tool named "end mill 6" gives
            // "CALL END_MILL_6".
            ToolChangeMacro = "CALL " + OperationManager.GetTool(operation).Name.Replace(" ", "_").ToUpper();

            return base.AddToolChangeMacroEvent(operation, point);
        }

    }
}
