/*
 * Adapts the shared main processor for KUKA output. Before point edits, it reads cell-level
 * switches to set the tool-change flags and appends empty parentheses to tooling activation and
 * deactivation macros that lack them. When a tool-change macro event is added, it builds the macro
 * call text from either the tool name or a custom name plus TCP id, then defers to the base class.
 */
using System;
using System.Text.RegularExpressions;
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Rise.ApplicationLayer.Managers;
using KukaProcessorSwitches = Raltevio.Processor.Kuka.Default.DeviceMenus.ProcessorSwitches.KukaProcessorSwitches;
using CommonToolingActivationSettings = Raltevio.Processor.Common.Default.DeviceMenus.ToolingActivationSettings.CommonToolingActivationSettings;

namespace Raltevio.Processor.Kuka.Default.MainProcessor
{
    internal class MainProcessorKuka : Common.Default.MainProcessor.MainProcessor
    {
        internal override void EditOperationBeforeAllPointEdits(CbtNode operation)
        {
            // The flags are assigned before the base call at the end of this method, so the base
            // edit sees the KUKA switch values.
            base.IsToolChangeEventForced = KukaProcessorSwitches.GetToolChangeOutputType(CellSettingsNode, true) == KukaProcessorSwitches.GetToolChangeOutputTypeEnum.KukaRobot;
            base.IsFirstToolChangeOutputBeforeHome = KukaProcessorSwitches.GetFirstToolChangeOutputCondition(CellSettingsNode, true) != KukaProcessorSwitches.GetFirstToolChangeOutputConditionEnum.AfterHomePositionAndAxisSpeed;
            AddParenthesesToToolActivationDeactivationMacroEvent(operation);

            base.EditOperationBeforeAllPointEdits(operation);
        }

        internal override PathNode AddToolChangeMacroEvent(CbtNode operation, PathNode point)
        {
            if (KukaProcessorSwitches.GetToolChangeMacroNameType(CellSettingsNode, true) == KukaProcessorSwitches.GetToolChangeMacroNameTypeEnum.ToolName)
            {
                // Spaces are stripped and the name is uppercased, so a tool named "End Mill 6"
                // gives "ENDMILL6()".
                ToolChangeMacro = OperationManager.GetTool(operation).Name.Replace(" ", string.Empty).ToUpper() + "()";
	        }
	        else
	        {
		        // With custom name "TC" and TCP id 3, this gives "TC(3)".
		        ToolChangeMacro = KukaProcessorSwitches.GetToolChangeMacroCustomName(CellSettingsNode, true) + "(" + OperationManager.GetTcpId(operation) + ")";
	        }
	
	        return base.AddToolChangeMacroEvent(operation, point);
        }

        internal virtual void AddParenthesesToToolActivationDeactivationMacroEvent(CbtNode operationNode)
        {
            if (CommonToolingActivationSettings.IsLoaded(operationNode))
            {
                // The pattern needs a parenthesised group at the very end, so "GRIP" becomes
                // "GRIP()" while "GRIP(1)" is left unassigned here.
                if (!Regex.IsMatch(CommonToolingActivationSettings.GetToolingActivationMacro(operationNode, true), @"\(.*?\)$"))
                {
                    ToolingActivationMacro = CommonToolingActivationSettings.GetToolingActivationMacro(operationNode, true) + "()";
                }

                if (!Regex.IsMatch(CommonToolingActivationSettings.GetToolingDeactivationMacro(operationNode, true), @"\(.*?\)$"))
                {
                    ToolingDeactivationMacro = CommonToolingActivationSettings.GetToolingDeactivationMacro(operationNode, true) + "()";
                }
            }
        }
    }
}
