/*
 * Overrides the hook run on an operation before its point edits: it sets ToolingActivationMacro
 * from the common tooling activation settings for that operation node, then runs the base
 * MainProcessor's version.
 */
using Raltevio.ComponentBasedTree;

namespace Raltevio.Processor.Crp.Default.MainProcessor
{
    class MainProcessorCrp : Common.Default.MainProcessor.MainProcessor
    {
        override internal void EditOperationBeforeAllPointEdits(CbtNode operationNode)
        {
            ToolingActivationMacro = Common.Default.DeviceMenus.ToolingActivationSettings.CommonToolingActivationSettings.GetToolingActivationMacro(node: operationNode);

            ToolingActivationMacro = Common.Default.DeviceMenus.ToolingActivationSettings.CommonToolingActivationSettings.GetToolingActivationMacro(node: operationNode);


            base.EditOperationBeforeAllPointEdits(operationNode);
        }
    }
}
