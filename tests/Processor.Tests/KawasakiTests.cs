/*
 * Runs the Kawasaki and KawasakiWelding scenes, sometimes with one operation edited, and checks
 * the AS program text the post writes. Lines reads the file straight from the run's output folder
 * and trims every line, so indentation does not affect comparisons; most checks also drop empty
 * lines. Operation finds one operation by name and throws if there is none or several. A renamed
 * operation therefore fails the edit instead of silently changing nothing. The checks cover the
 * TRANS and JOINTS sections, move and speed lines, weld condition numbering and the pose angles.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Processor.Tests
{
    /// <summary>KAWASAKI: the AS program of the default and the welding processes.</summary>
    public class KawasakiTests
    {
        /// <summary>
        /// Trimming the whole text first removes a trailing newline that would otherwise give an
        /// empty last element. Splitting on \r?\n handles both CRLF and LF files.
        /// </summary>
        static string[] Lines(SceneRun run, string file) =>
            Regex.Split(File.ReadAllText(Path.Combine(run.Folder, "output", file)).Trim(), "\r?\n").Select(l => l.Trim()).ToArray();

        static XElement Operation(XElement xml, string name) =>
            xml.Descendants("Operation").Single(o => (string)o.Attribute("name") == name);

        [Fact]
        public void DefaultPostWritesTheAsProgram()
        {
            var run = SceneRun.Run("Kawasaki.xml");

            // Exactly one file is written, named after the program.
            Assert.Equal(new[] { "output/part.as" }, run.Result.Files);
            // In this output, settings are repeated only where they differ. LMOVE p[3] adds just
            // SPEED 10, and TOOLOFF is written before the speed goes back to 20. The one joint
            // position #p[1] is moved to before p[1], and p[6] and p[7] form a C1MOVE/C2MOVE pair.
            Assert.Equal(new[]
            {
                ".TRANS",
                "p[1] 500.000 0.000 300.000 0.000 180.000 0.000",
                "p[2] 500.000 0.000 100.000 0.000 180.000 0.000",
                "p[3] 600.000 0.000 100.000 0.000 180.000 0.000",
                "p[4] 600.000 0.000 300.000 0.000 180.000 0.000",
                "p[5] 700.000 0.000 100.000 0.000 180.000 -90.000",
                "p[6] 750.000 50.000 100.000 0.000 180.000 -90.000",
                "p[7] 800.000 0.000 100.000 0.000 180.000 -90.000",
                ".END",
                ".JOINTS",
                "#p[1] 0.000 10.000 20.000 0.000 60.000 0.000",
                ".END",
                ".PROGRAM part()",
                "SPEED 50 ALWAYS", "ACCURACY 10 ALWAYS", "CP OFF", "JMOVE #p[1]",
                "JMOVE p[1]",
                "TOOLON", "SPEED 20 MM/S ALWAYS", "ACCURACY 1 ALWAYS", "CP ON", "LMOVE p[2]",
                "SPEED 10 MM/S ALWAYS", "LMOVE p[3]",
                "TOOLOFF", "SPEED 20 MM/S ALWAYS", "LMOVE p[4]",
                "CP OFF", "ACCEL 50 ALWAYS", "DECEL 40 ALWAYS", "LMOVE p[5]",
                "C1MOVE p[6]", "C2MOVE p[7]",
                ".END",
            }, Lines(run, "part.as").Where(l => l.Length > 0));
        }

        [Fact]
        public void AProgramNameWithSpacesNamesTheFileAndTheProgramWithUnderscores()
        {
            // Single requires the scene to hold exactly one Program element.
            var run = SceneRun.Run("Kawasaki.xml", xml => xml.Descendants("Program").Single().SetAttributeValue("name", "glue 1"));

            // The space becomes an underscore both in the file name and in the .PROGRAM line.
            Assert.Equal(new[] { "output/glue_1.as" }, run.Result.Files);
            Assert.Contains(".PROGRAM glue_1()", Lines(run, "glue_1.as"));
        }

        [Fact]
        public void WeldingPostWritesWeldMovesAndConditions()
        {
            var run = SceneRun.Run("KawasakiWelding.xml");

            var lines = Lines(run, "seams.as").Where(l => l.Length > 0).ToArray();
            Assert.DoesNotContain(".JOINTS", lines);
            // SkipWhile drops the TRANS section so the comparison starts at the program line. Each
            // condition is written once, as a W1SET/W2SET pair, before any move. Weld moves name
            // their condition after the point: LWS p[1] starts the first seam on condition 1, and
            // LWE p[4],1,1 closes it. The second seam uses condition 2 and ends on the C1WC/C2WE
            // arc pair.
            Assert.Equal(new[]
            {
                ".PROGRAM seams()",
                "W1SET 1  =  10, 180, 22, 2, 1.5, 1, 50", "W2SET 1  =  0.5, 150, 20, 40",
                "W1SET 2  =  10, 200, 22, 2, 1.5, 1, 50", "W2SET 2  =  0.5, 150, 20, 40",
                "SPEED 20 MM/S ALWAYS", "ACCURACY 0 ALWAYS", "CP ON", "LWS p[1]",
                "SPEED 10 MM/S ALWAYS", "LWC p[2],1", "LWC p[3],1", "LWE p[4],1,1",
                "SPEED 20 MM/S ALWAYS", "LMOVE p[5]",
                "LWS p[6]", "SPEED 10 MM/S ALWAYS", "LWC p[7],2", "C1WC p[8],2", "C2WE p[9],2,2",
                "SPEED 20 MM/S ALWAYS", "LMOVE p[10]",
                ".END",
            }, lines.SkipWhile(l => !l.StartsWith(".PROGRAM")));
        }

        /// <summary>
        /// Operations whose welding menu is not overridden share condition 1, written once; each
        /// overridden one gets the next number.
        /// </summary>
        [Theory]
        [InlineData(new string[0], "LWC p[2],1", "LWC p[7],1", new[] { "W1SET 1  =  10, 180, 22, 2, 1.5, 1, 50" })]
        [InlineData(new[] { "Seam", "Spot" }, "LWC p[2],2", "LWC p[7],3", new[] { "W1SET 2  =  10, 180, 22, 2, 1.5, 1, 50", "W1SET 3  =  10, 200, 22, 2, 1.5, 1, 50" })]
        public void WeldConditionNumbersFollowTheOverriddenMenus(string[] overridden, string seamMove, string spotMove, string[] conditions)
        {
            // Spot's own Menu is removed first, so with no names neither operation overrides the
            // menu. The loop then adds a menu with a different current to each named operation.
            // With both named, Seam takes condition 2 (current 180) and Spot condition 3 (current
            // 200), and no W1SET 1 is written.
            var run = SceneRun.Run("KawasakiWelding.xml", xml =>
            {
                Operation(xml, "Spot").Elements("Menu").Remove();
                foreach (var name in overridden)
                    Operation(xml, name).AddFirst(new XElement("Menu", new XAttribute("name", "KawasakiWeldingProcessMenu"),
                        new XAttribute("WeldingCurrent", name == "Seam" ? "180" : "200")));
            });

            var lines = Lines(run, "seams.as");
            Assert.Contains(seamMove, lines);
            Assert.Contains(spotMove, lines);
            // Equal on the W1SET lines checks both which conditions are written and their order.
            Assert.Equal(conditions, lines.Where(l => l.StartsWith("W1SET")));
        }

        [Fact]
        public void ATouchSensingSpotWeldPointGetsNoWeldStart()
        {
            // Marks Spot's first point, written as p[6], as touch sensing.
            var run = SceneRun.Run("KawasakiWelding.xml", xml =>
                Operation(xml, "Spot").Elements("Point").First().SetAttributeValue("touch", "true"));

            // No event line is printed for that point, its move stays a plain LMOVE instead of
            // LWS, and condition 2 is never written.
            Assert.DoesNotContain("Spot point 1:", run.Output);
            var lines = Lines(run, "seams.as");
            Assert.Contains("LMOVE p[6]", lines);
            Assert.DoesNotContain(lines, l => l.StartsWith("W1SET 2"));
        }

        [Fact]
        public void AccelerationSwitchedOffResetsAccelAndDecel()
        {
            // Moves operation B's menu onto A. In the default output that menu gives ACCEL 50 and
            // DECEL 40 before LMOVE p[5]; here B must reset both to 100.
            var run = SceneRun.Run("Kawasaki.xml", xml =>
            {
                var menu = Operation(xml, "B").Element("Menu");
                menu.Remove();
                Operation(xml, "A").AddFirst(menu);
            });

            var lines = Lines(run, "part.as");
            // reset is the index just after LMOVE p[4]. The lines are not filtered for blanks
            // here, so the offsets assume no empty line follows it.
            var reset = Array.IndexOf(lines, "LMOVE p[4]") + 1;
            Assert.Equal(new[] { "ACCEL 100 ALWAYS", "DECEL 100 ALWAYS", "LMOVE p[5]" }, lines.Skip(reset + 1).Take(3));
            Assert.Equal("CP ON", lines[reset]);
        }

        /// <summary>The pose's O, A, T are its Z-Y-Z angles, also where A is 0 or 180.</summary>
        [Theory]
        [InlineData("90,0,0", "-90.000 90.000 90.000")]
        [InlineData("0,0,30", "0.000 0.000 30.000")]
        public void PosesGiveTheOrientationAsOat(string rot, string oat)
        {
            // Replaces the rotation of A's first point, which is written as p[1]. For example,
            // 90,0,0 comes out as O -90, A 90, T 90.
            var run = SceneRun.Run("Kawasaki.xml", xml =>
                Operation(xml, "A").Elements("Point").First().SetAttributeValue("rot", rot));

            Assert.Contains("p[1] 500.000 0.000 300.000 " + oat, Lines(run, "part.as"));
        }
    }
}
