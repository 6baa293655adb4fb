/*
 * Builds Motoman-specific macro strings on top of the shared main-processor handling, prefixing
 * each macro name with "CALL JOB:". Tool activation keeps the base behaviour, then overrides both
 * macros when activation settings are loaded.
 */
namespace Raltevio.Processor.Motoman.Default.MainProcessor
{
    using Raltevio.ComponentBasedTree;
    using Raltevio.PathEngine;
    using Raltevio.Processor.Common.Default.DeviceMenus.ToolingActivationSettings;
    using Raltevio.Processor.Common.Default.MainProcessor;
    using Raltevio.Rise.ApplicationLayer.Managers;

    internal class MainProcessorMotoman : MainProcessor
    {
        /// <inheritdoc />
        internal override void ReadToolActivationMenu(CbtNode operation)
        {
            base.ReadToolActivationMenu(operation);

            // When no activation settings are loaded, the values left by the base call stay
            // unchanged.
            if (CommonToolingActivationSettings.IsLoaded(operation))
            {
                ToolingActivationMacro = "CALL JOB:" + CommonToolingActivationSettings.GetToolingActivationMacro(operation, true);
                ToolingDeactivationMacro = "CALL JOB:" + CommonToolingActivationSettings.GetToolingDeactivationMacro(operation, true);
            }
        }

        /// <inheritdoc />
        internal override PathNode AddToolChangeMacroEvent(CbtNode operation, PathNode point)
        {
            // Spaces are stripped and the name is upper-cased, so a tool named "Drill 6mm" gives
            // "CALL JOB:DRILL6MM"; this is assigned before the base call runs.
            ToolChangeMacro = "CALL JOB:" + OperationManager.GetTool(operation).Name.Replace(" ", string.Empty).ToUpper();

            return base.AddToolChangeMacroEvent(operation, point);
        }
    }
}
