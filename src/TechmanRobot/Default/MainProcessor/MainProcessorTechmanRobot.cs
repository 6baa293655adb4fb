/*
 * Checks a program for limits of this robot target before the shared main processor edits it,
 * warning the user instead of stopping. On the first operation it tests the program name, and
 * before point edits it scans each operation's points for arc moves. Both overrides then call the
 * base method, so normal editing always continues.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Device;
using Raltevio.Device.Path.Types;
using Raltevio.PathEngine;
using Ookii.Dialogs.Wpf;
using Raltevio.Processor.Common.Default.MainProcessor;
using Raltevio.Rise.ApplicationLayer.Managers;
using System;
using System.Text.RegularExpressions;

namespace Raltevio.Processor.TechmanRobot.Default.MainProcessor
{
    internal class MainProcessorTechmanRobot : Common.Default.MainProcessor.MainProcessor
    {
        #region Operation / Point
        internal override void EditFirstOperation(CbtNode operation)
        {
            string programName = ProgramManager.GetProgramName(ProgramNode);
            // The name must have at least one character, all of them word characters or spaces:
            // "Weld 1" passes, while "Weld-1" or an empty name warns.
            Regex validCharactersRegex = new Regex(@"^[\w ]+$");
            Match match = validCharactersRegex.Match(programName);
            if (!match.Success)
            {
                NotifyUser("WARNING: Program name contains invalid characters in " + programName);
            }
            base.EditFirstOperation(operation);
        }
        internal override void EditOperationBeforeAllPointEdits(CbtNode operation)
        {
            for (var point = OperationManager.GetFirstPoint(operation); point != null; point = PointManager.NextPoint(point, operation))
            {
                if (PointManager.MoveType(point) == MoveType.Arc)
                {
                    NotifyUser("WARNING: Arc motion is not supported in " + OperationManager.GetOperationName(operation));
                    // Stopping at the first arc gives one warning per operation, however many arc
                    // points it has.
                    break;
                }
            }
            base.EditOperationBeforeAllPointEdits(operation);
        }
        #endregion Operation / Point

        #region Start Object

        #endregion Start Object
    }
}
