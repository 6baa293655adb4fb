/*
 * Writes VAL3 output for the ValLaser variant. Before a program is written, it clears the record
 * of called macros and adds an "io" library entry to the project document. Each event placed
 * before or after a point writes a waitEndMove() line and then a call to the event's program into
 * the start data. It then adds that program to the project's Programs element, once per name.
 */
using Raltevio.Processor.Staubli.Default.PostProcessor;
using Raltevio.Rise.Event;
using System;
using System.Collections.Generic;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using System.Xml.Linq;

namespace Raltevio.Processor.Staubli.ValLaser.PostProcessor
{
    internal class PostProcessorStaubliValLaser : PostProcessorStaubli
    {
        internal override XNamespace NameSpacePjx { get; set; } = "http://www.staubli.com/robotics/VAL3/Project/3";

        /// <summary>
        /// List of previously called PJX macros
        /// </summary>
        internal virtual List<string> ListOfCalledPjxMacros { get; set; }

        internal override void RunBeforeProgramOutput()
        {
            base.RunBeforeProgramOutput();
            // CallMacroInPjx reads this list, so it must be created here before any point event is
            // output, or that call fails on null. Recreating it for each program makes the
            // duplicate check start from empty.
            ListOfCalledPjxMacros = new List<string>();
            // If the root or its Libraries element is missing, the null-conditional calls skip the
            // addition without an error.
            PjxXDocument.Root?.Element(NameSpacePjx + "Libraries")
                ?.Add(new XElement(NameSpacePjx + "Library",
                    new XAttribute("alias", "io"),
                    new XAttribute("path", @"Disk://io/io.pjx"),
                    new XAttribute("autoload", "true"),
                    new XAttribute("password", string.Empty)));
        }

        internal override void OutputBeforePointEvent(Event beforePointEvent, PathNode point,
            CbtNode operation)
        {
            StartXcDataStringBuilder.AppendLine("      waitEndMove()");
            StartXcDataStringBuilder.AppendLine("      call " + beforePointEvent + "()");
            CallMacroInPjx(beforePointEvent);
        }

        internal override void OutputAfterPointEvent(Event afterPointEvent, PathNode point,
            CbtNode operation)
        {
            StartXcDataStringBuilder.AppendLine("      waitEndMove()");
            StartXcDataStringBuilder.AppendLine("      call " + afterPointEvent.ToCode() + "()");
            CallMacroInPjx(afterPointEvent);
        }

        /// <summary>
        /// Call macro in pjx file for macro event
        /// </summary>
        internal virtual void CallMacroInPjx(Event macroEvent)
        {
            //add pgx in pjx
            if (ListOfCalledPjxMacros.Contains(macroEvent.ToString(),
                StringComparer.OrdinalIgnoreCase) == false)
            {
                // Names are compared ignoring case, so "Cut" and "cut" produce one .pgx entry. A
                // name is recorded even when the Programs element is missing, so later calls for
                // that name never try to add it again.
                ListOfCalledPjxMacros.Add(macroEvent.ToString());
                PjxXDocument.Root?.Element(NameSpacePjx + "Programs")
                    ?.Add(new XElement(NameSpacePjx + "Program", new XAttribute("file", macroEvent + ".pgx")));
            }
        }
    }
}
