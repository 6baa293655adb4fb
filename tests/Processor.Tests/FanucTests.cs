/*
 * Runs the Fanuc, FanucWelding and FanucWaam scenes and checks the written .LS programs: header
 * fields, the numbered /MN motion section and the /POS position records. Lines reads one result
 * file by name and normalises CRLF. Menu builds a scene edit that finds a menu on the Cell or on a
 * named operation, creates it if absent, and sets field/value pairs on it. Most checks look for
 * lines by their /MN number prefix, so any line added or removed earlier in a program shifts what
 * they find.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Processor.Tests
{
    /// <summary>The FANUC jobs: the .LS post, its main processor, the default, welding and wire arc additive manufacturing processes.</summary>
    public class FanucTests
    {
        /// <summary>
        /// Single on the bare file name throws unless exactly one result file has it.
        /// </summary>
        static string[] Lines(SceneRun run, string file) =>
            File.ReadAllText(Path.Combine(run.Folder, run.Result.Files.Single(f => Path.GetFileName(f) == file))).Replace("\r\n", "\n").Split('\n');

        static Action<XElement> Menu(string element, string menu, params string[] fieldsAndValues) => xml =>
        {
            // Any element other than "Cell" is treated as an operation name; First throws if no
            // operation has it.
            var node = element == "Cell" ? xml.Element("Cell") : xml.Descendants("Operation").First(o => (string)o.Attribute("name") == element);
            var m = node.Elements("Menu").FirstOrDefault(e => (string)e.Attribute("name") == menu);
            // A created menu is placed before the node's other children.
            if (m == null) node.AddFirst(m = new XElement("Menu", new XAttribute("name", menu)));
            // Arguments alternate field and value; an odd count throws on the missing last value.
            for (var i = 0; i < fieldsAndValues.Length; i += 2) m.SetAttributeValue(fieldsAndValues[i], fieldsAndValues[i + 1]);
        };

        [Fact]
        public void ThePostWritesTheProgramWithItsHeaderMovesAndPositions()
        {
            var lines = Lines(SceneRun.Run("Fanuc.xml"), "WELD_PART.LS");

            Assert.Equal("/PROG  WELD_PART", lines[0]);
            // LINE_COUNT is the number of numbered /MN lines: 30 here, and 2 for a master holding
            // two CALL lines.
            Assert.Contains("LINE_COUNT      = 30;", lines);
            Assert.Contains("DEFAULT_GROUP   = 1,*,*,*,*;", lines);
            // Runs from /MN up to, but not including, /POS.
            var mn = lines.SkipWhile(l => l != "/MN").TakeWhile(l => l != "/POS").ToArray();
            Assert.Equal(new[] { "/MN", "   1: ;", "   2: ! Home ;", "   3: ;", "   4:  UFRAME_NUM = 0 ;", "   5:  UTOOL_NUM = 1 ;" }, mn.Take(6));
            // The first move is a joint move at 50 % with FINE termination.
            Assert.Contains("   7:J P[1] 50 % FINE ;", mn);
            Assert.Contains("  11:  UFRAME_NUM = 1 ;", mn);
            Assert.Contains("  14:L P[3] 10 mm/sec CNT100 ;", mn);
            Assert.Equal(new[] { "  17:C P[5]", "       P[6] 10 mm/sec FINE ;" }, mn.SkipWhile(l => !l.StartsWith("  17:")).Take(2));
            // B changes the tool frame only: the user frame stays.
            Assert.Equal(new[] { "  21: ;", "  22: ! B ;", "  23: ;", "  24:  UTOOL_NUM = 2 ;" }, mn.SkipWhile(l => !l.StartsWith("  21:")).Take(4));
            // Seven lines for P[2]: its group, frames and configuration, position, orientation,
            // and the extended axis E1.
            var p2 = lines.SkipWhile(l => l != "P[2]{").Take(7).ToArray();
            Assert.Equal(new[] { "P[2]{", "   GP1:", "\tUF : 1, UT : 1,\tCONFIG : 'N U B, 0, 1, 0',",
                "\tX =     0.000  mm,\tY =     0.000  mm,\tZ =   100.000  mm,", "\tW =     0.000 deg,\tP =     0.000 deg,\tR =     0.000 deg,",
                "\tE1 =   100.000 mm", "};" }, p2);
            // A record written as joint values rather than a Cartesian pose.
            Assert.Contains("\tJ4 =     0.000 deg,\tJ5 =   -90.000 deg,\tJ6 =     0.000 deg,", lines);
            // /END is the second-last element, so the split leaves one more element after it.
            Assert.Equal("/END", lines[lines.Length - 2]);
        }

        [Fact]
        public void TheMainProcessorCallsTheToolAndTheToolingMacros()
        {
            var lines = Lines(SceneRun.Run("Fanuc.xml"), "WELD_PART.LS");

            // TORCH_A is called before the first move and TORCH_B before B's moves, each followed
            // by TOOLON where the tool starts.
            Assert.Contains("   6:  CALL TORCH_A ;", lines);
            Assert.Equal(new[] { "  25:  CALL TORCH_B ;", "  26:  CALL TOOLON ;", "  27:J P[8] 50 % ;" }, lines.SkipWhile(l => !l.StartsWith("  25:")).Take(3));
            // EndsWith counts the TOOLOFF calls whatever their line numbers are.
            Assert.Equal(2, lines.Count(l => l.EndsWith(":  CALL TOOLOFF ;")));
        }

        [Fact]
        public void TheDefaultProcessEventsReachTheirLines()
        {
            var lines = Lines(SceneRun.Run("Fanuc.xml"), "WELD_PART.LS");

            // TOOLON comes before P[3], and a comment event whose text appears cut short comes
            // right after that move.
            Assert.Equal(new[] { "  13:  CALL TOOLON ;", "  14:L P[3] 10 mm/sec CNT100 ;", "  15:  !root pass of the long seam at th ;", "  16:L P[4] 10 mm/sec CNT100 ;" },
                lines.SkipWhile(l => !l.StartsWith("  13:")).Take(4));
            // After the arc, a one-second wait precedes TOOLOFF.
            Assert.Equal(new[] { "  18:  WAIT 1.00(sec) ;", "  19:  CALL TOOLOFF ;" }, lines.SkipWhile(l => !l.StartsWith("  18:")).Take(2));
        }

        [Fact]
        public void WeldingSearchesOffsetsWeldsWeavesAndTracks()
        {
            var lines = Lines(SceneRun.Run("FanucWelding.xml"), "SEAMS.LS");

            Assert.Equal(new[] { "/APPL", "  ARC Welding Equipment;", "/MN" }, lines.SkipWhile(l => l != "/APPL").Take(3));
            // Substring(5) drops the five-character number prefix, for example "   1:", so the
            // expected lines do not depend on numbering.
            var mn = lines.SkipWhile(l => l != "/MN").Skip(1).TakeWhile(l => l != "/POS").Select(l => l.Substring(5)).ToArray();
            // Touch searches between Search Start and Search End. Weld applies the offset from
            // PR[2] and wraps its WELD_SPEED moves in weave and track, then closes the offset
            // after its retreat. Embedded searches and welds within one operation using PR[3].
            Assert.Equal(new[]
            {
                " ;", " ! Touch ;", " ;", "  UFRAME_NUM = 0 ;", "  Search Start[1,1] PR[2] ;", "L P[1] 0 mm/sec ;", "  Search[-Z] ;", "L P[2] 0 mm/sec ;",
                "L P[3] 0 mm/sec ;", "  Search End ;",
                " ;", " ! Weld ;", " ;", "  Touch Offset PR[2] ;", "L P[4] 20 mm/sec ;", "  Weld Start[1,1] ;", "  Weave Circle[2] ;",
                "  Track TAST[1] RPM[10] ;", "L P[5] WELD_SPEED ;", "L P[6] WELD_SPEED ;", "  Weld End[1,1] ;", "  Weave End ;", "  Track End ;",
                "L P[7] 20 mm/sec ;", "  Touch Offset End ;",
                " ;", " ! Embedded ;", " ;", "  Search Start[1,1] PR[3] ;", "L P[8] 0 mm/sec ;", "  Search[-Y] ;", "L P[9] 0 mm/sec ;",
                "L P[10] 0 mm/sec ;", "  Search End ;", "  Touch Offset PR[3] ;", "L P[11] 20 mm/sec ;", "  Weld Start[1,1] ;",
                "L P[12] WELD_SPEED ;", "L P[13] WELD_SPEED ;", "  Weld End[1,1] ;", "L P[14] 20 mm/sec ;", "  Touch Offset End ;",
            }, mn);
        }

        [Fact]
        public void WireArcAdditiveManufacturingWeldsEachContouringLayer()
        {
            var lines = Lines(SceneRun.Run("FanucWaam.xml"), "WALL.LS");

            Assert.Equal(new[] { "/APPL", "  WAAM1;", "/MN" }, lines.SkipWhile(l => l != "/APPL").Take(3));
            // A layer's weld runs from Weld Start through its WELD_SPEED moves to Weld End before
            // the retreat.
            Assert.Equal(new[] { "   9:L P[2] 20 mm/sec ;", "  10:  Weld Start[2,1] ;", "  11:L P[3] WELD_SPEED ;", "  12:L P[4] WELD_SPEED ;",
                "  13:  Weld End[1,1] ;", "  14:L P[5] 20 mm/sec ;" }, lines.SkipWhile(l => !l.StartsWith("   9:")).Take(6));
            // Two Weld Start[2,1] lines mean two layers are welded.
            Assert.Equal(2, lines.Count(l => l.EndsWith("Weld Start[2,1] ;")));
            Assert.Contains("   5:J P[1] 0 % ;", lines);
        }

        [Theory]
        [InlineData("FanucProcessorSwitches", "UserFrameOutputType", "1", "UserFrameRegisterNumber", "7", "  11:  PR[7,1] = 1000.000 ; |  15:  PR[7,5] = 0.000 ; |  16:  PR[7,6] = 90.000 ; |  17:  UFRAME[1] = PR[7] ; |  18:  UFRAME_NUM = 1 ;")]
        [InlineData("FanucProcessorSwitches", "IsToolFrameOutputAsComment", "True", "ToolFrameRegisterNumber", "0", "   6: ! TOOL FRAME 1 ; |   9: !  Z=100.000 ; |  14:  UTOOL_NUM = 1 ;")]
        [InlineData("FanucProcessorSwitches", "FeedOutputType", "1", "MinimumToolNumber", "0", "   7:J P[1]  R[50] % FINE ; |  14:L P[3]  R[10] mm/sec CNT100 ;")]
        [InlineData("FanucMotionSettings", "IsLinearAccelerationDecelerationEnabled", "True", "JointAccelerationAndDecelerationForLinearMotion", "80", "  14:L P[3] 10 mm/sec CNT100 ACC80 ;")]
        [InlineData("FanucMotionSettings", "IsMinimumRotationEnabled", "True", "IsCoordinatedMotionEnabled", "True", "  12:J P[2] 50 % MROT ; |  14:L P[3] 10 mm/sec CNT100 COORD ;")]
        public void TheSettingsMenusReachTheOutput(string menu, string field1, string value1, string field2, string value2, string expected)
        {
            // Each case sets two fields on a Cell menu. expected holds several lines separated by
            // "|", and each must be found, with trailing spaces trimmed on both sides. For
            // example, FeedOutputType 1 writes the speed as a register R[...] instead of a number.
            var lines = Lines(SceneRun.Run("Fanuc.xml", Menu("Cell", menu, field1, value1, field2, value2)), "WELD_PART.LS");

            foreach (var line in expected.Split('|')) Assert.Contains(line.TrimEnd(' '), lines.Select(l => l.TrimEnd(' ')));
        }

        [Fact]
        public void AnOperationsOwnInverseTimeFeedIsUsed()
        {
            // Only operation B gets the menu, so B's moves switch to msec while A's P[3] keeps 10
            // mm/sec.
            var lines = Lines(SceneRun.Run("Fanuc.xml", Menu("B", "FanucMotionSettings", "IsInverseTimeFeedrateEnabled", "True")), "WELD_PART.LS");

            // 100 mm at 10 mm/sec takes 10000 msec; A keeps its speed.
            Assert.Contains("  28:L P[9] 10000 msec CNT100 ;", lines);
            // P[10] takes 5000 msec, half of P[9]'s time at the same feed, so its move is 50 mm.
            Assert.Contains("  30:L P[10] 5000 msec CNT100 ;", lines);
            Assert.Contains("  14:L P[3] 10 mm/sec CNT100 ;", lines);
        }

        [Fact]
        public void AnArcsInverseTimeFeedTakesTheLengthOfEachHalf()
        {
            var lines = Lines(SceneRun.Run("Fanuc.xml", Menu("A", "FanucMotionSettings", "IsInverseTimeFeedrateEnabled", "True")), "WELD_PART.LS");

            // The half circle of radius 50 is 157.08 mm long: 78.54 mm at 10 mm/sec to its end.
            Assert.Equal(new[] { "  17:C P[5]", "       P[6] 7853 msec FINE ;" }, lines.SkipWhile(l => !l.StartsWith("  17:")).Take(2));
        }

        [Fact]
        public void ALineLimitSplitsTheProgramUnderAMasterThatCallsEachPart()
        {
            // MaximumLinePerFile 17 splits the program into a master and two numbered parts.
            var run = SceneRun.Run("Fanuc.xml", Menu("Cell", "FanucProcessorSwitches", "MaximumLinePerFile", "17"));

            // The master is listed first, then the parts in order.
            Assert.Equal(new[] { "WELD_PART.LS", "WELD_PART_1.LS", "WELD_PART_2.LS" }, run.Result.Files.Select(Path.GetFileName));
            var master = Lines(run, "WELD_PART.LS");
            Assert.Contains("LINE_COUNT      = 2;", master);
            Assert.Equal(new[] { "/MN", "   1: CALL WELD_PART_1 ;", "   2: CALL WELD_PART_2 ;", "/POS", "/END" }, master.SkipWhile(l => l != "/MN").Take(5));
            // The limit is reached on the circle's middle line: its end line and events stay in the first part.
            var first = Lines(run, "WELD_PART_1.LS");
            // Part 1 runs to 19 lines, past the limit of 17, because the arc's end line, the wait
            // and TOOLOFF are kept with it.
            Assert.Contains("LINE_COUNT      = 19;", first);
            Assert.Equal(new[] { "       P[6] 10 mm/sec FINE ;", "  18:  WAIT 1.00(sec) ;", "  19:  CALL TOOLOFF ;", "/POS" }, first.SkipWhile(l => !l.Contains("P[6] 10")).Take(4));
            var second = Lines(run, "WELD_PART_2.LS");
            // Part 2 restarts line numbering at 1 but keeps position numbers, starting at P[7].
            Assert.Equal(new[] { "/MN", "   1:L P[7] 20 mm/sec CNT100 ;" }, second.SkipWhile(l => l != "/MN").Take(2));
            // 19 + 11 = 30 lines, the same count as the unsplit program.
            Assert.Contains("LINE_COUNT      = 11;", second);
        }

        [Theory]
        [InlineData("group", "7", "ERROR: J1 group number is invalid.")]
        [InlineData("name", "Rail1", "ERROR: The device rail/rotary axes names must follow one of these naming patterns:")]
        public void InvalidAxesStopThePost(string attribute, string value, string message)
        {
            var run = SceneRun.Run("Fanuc.xml", xml =>
            {
                // Group 7 goes on the first joint; the name Rail1 goes on the last one.
                var joint = attribute == "group" ? xml.Descendants("Joint").First() : xml.Descendants("Joint").Last();
                joint.SetAttributeValue(attribute, value);
                // Both cases add Rail1 to the joint format so the renamed or regrouped axis is
                // taken into account.
                xml.Element("Setup").SetAttributeValue("jointFormat", "J1:0,J2:1,J3:2,J4:3,J5:4,J6:5,Rail1:6");
            });

            Assert.StartsWith(message, run.Result.Host.Messages.Single());
            // The error stops the post before any file is written.
            Assert.Empty(run.Result.Files);
        }

        [Fact]
        public void AWeldWithoutItsTouchDataOrWithAWrongReferenceIsReported()
        {
            var run = SceneRun.Run("FanucWelding.xml", xml =>
            {
                // Removing touchGroups from the last operation leaves no touch data. Weld is then
                // pointed at Embedded as its touch operation.
                xml.Descendants("Operation").Last().Attribute("touchGroups").Remove();
                xml.Descendants("Operation").First(o => (string)o.Attribute("name") == "Weld").SetAttributeValue("touchOperation", "Embedded");
            });

            Assert.Contains("ERROR: Touch sensing data is missing. Please force Embedded regeneration in the task pane.", run.Result.Host.Messages);
            // No " point " lines appear in the console output.
            Assert.DoesNotContain(" point ", run.Output);
            // The lines are concatenated into one string so DoesNotContain checks for the text
            // anywhere in SEAMS.LS.
            Assert.DoesNotContain("Search Start", Lines(run, "SEAMS.LS").Aggregate((a, b) => a + b));
        }
    }
}
