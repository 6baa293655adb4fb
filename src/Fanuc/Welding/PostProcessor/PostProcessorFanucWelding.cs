/*
 * Adapts the Fanuc post processor to welding. Main and secondary output files get an /APPL header
 * block naming the application chosen in the welding process menu. Linear moves that belong to a
 * weld path print WELD_SPEED instead of the feed the base class would format.
 */
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Fanuc.Default.PostProcessor;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Application.Data;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Rise.Core.PathEngine.PointDatum;
using Raltevio.Processor.Fanuc.Welding.Processes.ProcessMenus;
using Raltevio.Rise.Event;
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Math;


namespace Raltevio.Processor.Fanuc.Welding.PostProcessor
{
    internal class PostProcessorFanucWelding : PostProcessorFanuc
    {
        /// <summary>
        /// Write headers to the output files
        /// </summary>
        internal override void StartMainPostFile(PostFile postFile, CbtNode operationNode, PathNode point)
        {
            // The base header is written first so the /APPL block is appended after it.
            base.StartMainPostFile(postFile, operationNode, point);
            // A null or empty application name writes no /APPL block. The name is read twice; with
            // the menu's default caching the second read comes from the cache. Example: name ARC
            // appends "/APPL", CRLF, "  ARC;", CRLF.
            if (!string.IsNullOrEmpty(FanucWeldingProcessMenu.GetApplicationName(ProgramNode)))
            {
                postFile.FileSection.Header += $"/APPL\r\n  {FanucWeldingProcessMenu.GetApplicationName(ProgramNode)};\r\n";
            }
        }
        /// <summary>
        /// Same /APPL rule as StartMainPostFile, applied to the other output files.
        /// </summary>
        internal override void StartPostFile(PostFile postFile, CbtNode operationNode, PathNode point)
        {
            base.StartPostFile(postFile, operationNode, point);
            if (!string.IsNullOrEmpty(FanucWeldingProcessMenu.GetApplicationName(ProgramNode)))
            {
                postFile.FileSection.Header += $"/APPL\r\n  {FanucWeldingProcessMenu.GetApplicationName(ProgramNode)};\r\n";
            }
        }

        //Method of writing a linear movement instruction.
        internal override string FormatFeed(PathNode point, CbtNode operationNode)
        {
            ApplicationType type = OperationManager.GetApplicationType(operationNode);
            bool isWelding = false;
            // && binds tighter than ||, so this is Welding, or embedded touch sensing on a point
            // that is not a touch-sensing point. A null point makes ?. yield null, and null ==
            // false is false, so no weld speed is used.
            if (type == ApplicationType.Welding || type == ApplicationType.WeldingWithEmbeddedTouchSensing && ((IWeldingWithTouchSensing)point)?.IsTouchSensingPoint == false)
            {
                // Any path flag other than None marks the move as a weld move.
                isWelding = PointManager.PathFlag(point) != PathFlagDefinition.None;
            }
            // Example: type Welding with flag None falls back to the base feed text.
            return isWelding ? " WELD_SPEED" : base.FormatFeed(point, operationNode);
        }
    }
}
