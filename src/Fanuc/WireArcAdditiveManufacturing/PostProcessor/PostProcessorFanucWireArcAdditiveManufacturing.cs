/*
 * Adjusts Fanuc program output for wire arc additive manufacturing. When the process menu holds an
 * application name, both the main post file and the other post files get an application block
 * appended to their header. This happens after the base method has written its own header part.
 * Feed formatting replaces the numeric feed with WELD_SPEED on flagged contouring points and
 * leaves every other point to the base Fanuc formatter.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Fanuc.Default.PostProcessor;
using Raltevio.Processor.Fanuc.WireArcAdditiveManufacturing.Processes.ProcessMenus;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Application.Types;
using System;

namespace Raltevio.Processor.Fanuc.WireArcAdditiveManufacturing.PostProcessor
{
  internal class PostProcessorFanucWireArcAdditiveManufacturing : PostProcessorFanuc
  {
    internal override void StartMainPostFile(PostFile postFile, CbtNode operationNode, PathNode point)
    {
      base.StartMainPostFile(postFile, operationNode, point);
      // Skipped when the name is null or empty, so no empty /APPL block is written; with the
      // default cached lookup, the second read of the name comes from the menu cache.
      if (!string.IsNullOrEmpty(FanucWireArcAdditiveManufacturingProcessMenu.GetApplicationName(this.ProgramNode)))
      {
        // For an application name N, this appends "/APPL" and a newline, then two spaces, "N;" and
        // a newline.
        postFile.FileSection.Header += "/APPL" + Environment.NewLine +
          "  " + FanucWireArcAdditiveManufacturingProcessMenu.GetApplicationName(this.ProgramNode) + ";" + Environment.NewLine;
      }
    }

    internal override void StartPostFile(PostFile postFile, CbtNode operationNode, PathNode point)
    {
      base.StartPostFile(postFile, operationNode, point);
      if (!string.IsNullOrEmpty(FanucWireArcAdditiveManufacturingProcessMenu.GetApplicationName(this.ProgramNode)))
      {
        postFile.FileSection.Header += "/APPL" + Environment.NewLine +
          "  " + FanucWireArcAdditiveManufacturingProcessMenu.GetApplicationName(this.ProgramNode) + ";" + Environment.NewLine;
      }
    }

    internal override string FormatFeed(PathNode point, CbtNode operationNode)
    {
      ApplicationType applicationType = OperationManager.GetApplicationType(operationNode);

      // Applies only to contouring moves whose path flag is non-zero; the cast to uint makes any
      // set bit count.
      if (OperationManager.GetOperationType(operationNode) == Raltevio.Rise.BaseClasses.Operation.Types.OperationType.Contouring && (uint)PointManager.PathFlag(point) != 0)
      {
        return " WELD_SPEED";
      }
      else
      {
        // Unflagged points and non-contouring operations keep the base Fanuc feed text.
        return base.FormatFeed(point, operationNode);
      }
    }
  }
}
