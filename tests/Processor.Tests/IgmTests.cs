/*
 * Checks the Igm post and its refusals by running the Igm.xml and IgmWelding.xml scenes through
 * SceneRun, sometimes after an edit to the scene XML, then comparing the written program lines,
 * host messages and printed output against fixed expectations. Each check filters the output file
 * down to the line kinds it cares about, so lines outside those prefixes can change without
 * failing it. The refusal theory shares one scene and applies the single edit named by its first
 * argument. It expects exactly one host message and no written files.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Processor.Tests
{
    /// <summary>The Igm post (Start block, WRKCOO per user frame, JOG / WORK steps) and Igm welding.</summary>
    public class IgmTests
    {
        [Fact]
        public void PostWritesTheStartBlockCoordinateSystemsAndSteps()
        {
            var run = SceneRun.Run("Igm.xml");

            // FileLines reads the written file back by name, so every check below works on the
            // post's real output.
            var lines = run.FileLines("WELD_PART.ipa");
            Assert.Equal(new[] { "; Program Name: \"WELD_PART\"", "; PROGRAMMED USING RALTEVIO", "Start {" }, lines.Take(3));
            // The TCP of the first operation that is not a TCP preparation.
            Assert.Equal(new[] { " Library WELDLIB", " Station ST1", " SubStNum 2", " TorchNum 3" }, lines.Skip(6).Where(l => l.StartsWith(" ") && !l.Contains(" Yes")).Take(4));
            // Skip(15) passes the header and Start block. The filter then keeps step headers, tool
            // switches, the X and PSI lines of the #1.1.0 and #1.2.0 entries, and the motion
            // fields. Each group of steps appears after its entry, with a WC number (1, then 2)
            // matching that entry, bracketed by TOOLON and TOOLOFF. For example, the joint step
            // runs at V 80.00 and the next step at V 0.50.
            Assert.Equal(new[]
            {
                "#1.1.0", " X 1000.000", " PSI 90.000000", "TOOLON",
                // Joint step: pass point clamped to 50; J1 past 180 and J6 past -180 flagged.
                "#2.0.0", " P NLP", " V 80.00", " PP 50.00", "  WC 1", "  XYZ 0.000 0.000 300.000 180.000 0.000 0.000", "  FL B D U + 0 0 -", "  A1 100.000",
                "#3.0.0", " P LPP", " V 0.50", " PP 10.00", "  WC 1", "  XYZ 0.000 0.000 100.000 180.000 0.000 0.000", "  FL B D U 0 0 0 0", "  A1 100.000", "TOOLOFF",
                "#1.2.0", " X 0.000", " PSI 0.000000", "TOOLON",
                "#4.0.0", " P LPP", " V 1.00", " PP 10.00", "  WC 2", "  XYZ 0.000 0.000 50.000 180.000 0.000 0.000", "  FL F U U 0 0 0 0", "  A1 200.000",
                "#5.0.0", " P LPP", " V 1.00", " PP 10.00", "  WC 2", "  XYZ 20.000 0.000 50.000 180.000 0.000 0.000", "  FL F U U 0 0 0 0", "  A1 200.000", "TOOLOFF",
            }, lines.Skip(15).Where(l => l.StartsWith("#") || l.StartsWith("TOOL") || l.StartsWith(" X") || l.StartsWith(" PSI") || l.StartsWith(" P ") || l.StartsWith(" V") || l.StartsWith(" PP") || l.StartsWith("  ")));
        }

        /// <summary>
        /// Each case makes the scene hold one thing the post refuses: a joint renamed E1 (outside
        /// A1 to A5), a tool change, a dynamic user frame, or a circular move.
        /// </summary>
        [Theory]
        [InlineData("axis", "ERROR: The rail/rotary axes name are not valid. They must follow IGM convention: A1, A2, A3, A4, A5. Posting will be stopped.")]
        [InlineData("tool", "ERROR: Igm does not support tool changes inside a program. Posting will be stopped.")]
        [InlineData("dynamic", "ERROR: Igm does not support dynamic User Frames. Please set the User Frame to Cell Fixed instead. Posting will be stopped.")]
        [InlineData("arc", "ERROR: Igm only supports Arc moves in WORK (welding) steps. Posting will be stopped.")]
        public void WhatIgmCannotRunStopsPosting(string edit, string message)
        {
            var run = SceneRun.Run("Igm.xml", xml =>
            {
                if (edit == "axis") xml.Descendants("Joint").Last().SetAttributeValue("name", "E1");
                if (edit == "tool")
                {
                    // The tool change goes on the first operation's first point, which the preparation lacks.
                    xml.Descendants("Operation").First().Remove();
                    xml.Descendants("Operation").Last().SetAttributeValue("tool", "2");
                }
                if (edit == "dynamic") xml.Element("Cell").Elements("UserFrame").Last().SetAttributeValue("dynamic", "true");
                // Changes the scene's last point to a circular move, which the post then refuses.
                if (edit == "arc") xml.Descendants("Point").Last().SetAttributeValue("move", "CIRCULAR");
            });

            // Equal on the whole message list means the error is the only message. Empty Files
            // means posting stopped before any file was written.
            Assert.Equal(new[] { message }, run.Result.Host.Messages);
            Assert.Empty(run.Result.Files);
        }

        [Fact]
        public void WeldingSwitchesTheArcAtPlungeAndRetractAndWeldsInWorkSteps()
        {
            var run = SceneRun.Run("IgmWelding.xml");

            // Both welding processes appear in the auxiliary menu output.
            Assert.Contains("auxiliary menu: Igm Welding for Welding", run.Output);
            Assert.Contains("auxiliary menu: Igm Welding with Touch Sensing for Welding", run.Output);
            // Point lines print the events attached to each point. Arc on carries the schedule
            // number: 5 for the weld operation and 7 for the sensed one. Arc off sits before the
            // point that leaves the seam.
            Assert.Contains("Weld point 3: before [ArcOn(; Arc On: 5)] inline [] after []", run.Output);
            Assert.Contains("Weld point 6: before [ArcOff(; Arc Off)] inline [] after []", run.Output);
            Assert.Contains("Sensed point 3: before [ArcOn(; Arc On: 7)] inline [] after []", run.Output);
            Assert.Contains("Sensed point 4: before [ArcOff(; Arc Off)] inline [] after []", run.Output);
            var lines = run.FileLines("SEAM.ipa");
            // Arc On comes before the first WORK step and Arc Off after the last one. Each WORK
            // step carries the WSC of its operation (N 5, then N 7). The P A moves occur only
            // inside WORK blocks, and every other step is a JOG.
            Assert.Equal(new[]
            {
                "JOG {", " P NL", "JOG {", " P L", "; Arc On",
                "WORK {", " P L", " WSC { N 5 F 0 T 999 }", "WORK {", " P A", " WSC { N 5 F 0 T 999 }", "WORK {", " P A", " WSC { N 5 F 0 T 999 }", "; Arc Off",
                "JOG {", " P L", "JOG {", " P L", "JOG {", " P L", "; Arc On",
                "WORK {", " P L", " WSC { N 7 F 0 T 999 }", "; Arc Off",
                "JOG {", " P L",
            }, lines.Where(l => l.StartsWith("JOG") || l.StartsWith("WORK") || l.StartsWith(" P ") || l.StartsWith(" WSC") || l.StartsWith("; Arc")));
            // Counts exact matches, so four steps carry P7 0.00 wherever they are in the file.
            Assert.Equal(4, lines.Count(l => l == " P7 0.00"));
        }
    }
}
