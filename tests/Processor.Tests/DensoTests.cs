/*
 * Runs the Denso scene, with optional edits to its Cell menus, points or manipulators, and reads
 * the written programs by file name. Set returns an edit that sets one attribute on one named Cell
 * menu. Two Set results joined with + form a combined delegate that applies both edits in order,
 * so a run can change a controller type and a limit together. The default controller writes a
 * single .PCS program. Controller type 0 writes .PAC files and, with a point limit, splits them
 * under a master.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Processor.Tests
{
    /// <summary>The DENSO job: the PAC post (.PCS on RC8FD, .PAC on RC7M), split into a master with CALL lines.</summary>
    public class DensoTests
    {
        /// <summary>
        /// Matches on the bare file name; Single throws unless exactly one result file has it. CRLF
        /// is normalised so the split yields clean lines.
        /// </summary>
        static string[] Lines(SceneRun run, string file) =>
            File.ReadAllText(Path.Combine(run.Folder, run.Result.Files.Single(f => Path.GetFileName(f) == file))).Replace("\r\n", "\n").Split('\n');

        /// <summary>
        /// Single throws if the Cell has no menu with that name, or more than one.
        /// </summary>
        static Action<XElement> Set(string menu, string field, string value) => xml =>
            xml.Element("Cell").Elements("Menu").Single(m => (string)m.Attribute("name") == menu).SetAttributeValue(field, value);

        [Fact]
        public void ThePostWritesTheProgramWithFramesSettingsAndMoves()
        {
            var run = SceneRun.Run("Denso.xml");
            // Default settings write one .PCS file named after the program.
            var lines = Lines(run, "CUT_PART.PCS");

            Assert.Equal(new[] { "'!TITLE \"CUT_PART\"", "Sub CUT_PART", "'PROGRAM USING RALTEVIO", "TAKEARM 1",
                "WORK 1, (500.000,0.000,200.000,0.000,0.000,90.000)", "TOOL 1, (0.000,0.000,100.000,0.000,0.000,0.000)",
                "TOOL 2, (0.000,10.000,200.000,0.000,0.000,90.000)", "CHANGEWORK 1", "CHANGETOOL 1", "SPEED 50 ",
                "MOVE P, @P (0.000,0.000,100.000,0.000,0.000,0.000,21) ExA((100.000))", "SPEED 10 ", "ACCEL 40 ", "DECEL 40 ",
                "MOVE L, @30 (0.000,0.000,0.000,0.000,0.000,0.000,5) ExA((100.000))" }, lines.Take(15));
            // Same feed into the arc: no SPEED, ACCEL or DECEL before it; the termination follows the middle point.
            Assert.Equal(new[] { "MOVE L, @30 (50.000,0.000,0.000,0.000,0.000,0.000,5) ExA((150.000))",
                "MOVE C, (100.000,50.000,0.000,0.000,0.000,0.000,5) ExA((150.000)), @E (150.000,0.000,0.000,0.000,0.000,0.000,5) ExA((150.000))",
                "CHANGETOOL 2", "SPEED 50 ", "MOVE P, @P (200.000,0.000,100.000,0.000,0.000,0.000,2) ExA((200.000))" },
                lines.SkipWhile(l => !l.StartsWith("MOVE L, @30 (50")).Take(5));
            // The last element is End Sub, so nothing, not even an empty line, follows it.
            Assert.Equal("End Sub", lines.Last());
            Assert.Empty(run.Result.Host.Messages);
        }

        [Fact]
        public void WithAPointLimitAMasterCallsPartsThatHoldThatManyPointsAndKeepAnArcWhole()
        {
            // Controller type 0 with at most two points per file gives a .PAC master that only
            // holds three CALL lines.
            var run = SceneRun.Run("Denso.xml", Set("DensoProcessorSwitches", "ControllerType", "0") + Set("DensoProcessorSwitches", "MaximumNumberOfPointsPerFile", "2"));

            Assert.Equal(new[] { "'!TITLE \"CUT_PART\"", "PROGRAM CUT_PART", "'PROGRAM USING RALTEVIO", "CALL CUT_PART_1", "CALL CUT_PART_2", "CALL CUT_PART_3", "END" },
                Lines(run, "CUT_PART.PAC"));
            // Keeps only the MOVE lines, so headers and settings lines don't count toward the two
            // moves per part.
            string[] Moves(string file) => Lines(run, file).Where(l => l.StartsWith("MOVE")).ToArray();
            Assert.Equal(new[] { "MOVE P, @P (0.000,0.000,100.000,0.000,0.000,0.000,21)", "MOVE L, @30 (0.000,0.000,0.000,0.000,0.000,0.000,5)" }, Moves("CUT_PART_1.PAC"));
            Assert.Equal(2, Moves("CUT_PART_2.PAC").Length);
            // The arc is the second move of part 2, and its middle and end points sit on that one
            // MOVE C line, so the arc is not split.
            Assert.StartsWith("MOVE C, (100.000,50.000,0.000", Moves("CUT_PART_2.PAC")[1]);
            Assert.Equal(2, Moves("CUT_PART_3.PAC").Length);
            // After the three header lines, each part repeats TAKEARM and WORK, so it sets up its
            // own arm and frame.
            Assert.Equal(new[] { "TAKEARM 1", "WORK 1, (500.000,0.000,200.000,0.000,0.000,90.000)" }, Lines(run, "CUT_PART_3.PAC").Skip(3).Take(2));
            // The external axis warning is the only message; this is why the moves above have no
            // ExA part.
            Assert.Equal("WARNING: RC7M Denso controllers do not support external axes. Extra axes output will be skipped.", run.Result.Host.Messages.Single());
        }

        [Theory]
        [InlineData("1", "MOVE P, @E (0.000")]
        [InlineData("2", "MOVE P, @75 (0.000")]
        public void TheJointTerminationTypeGivesTheMoveOption(string type, string move)
        {
            // Type 1 writes the @E option and type 2 writes @ followed by
            // CntJointPositioningPathValue. Both settings are applied in one run with +.
            var run = SceneRun.Run("Denso.xml", Set("DensoMotionSettings", "JointMotionTerminationType", type) + Set("DensoMotionSettings", "CntJointPositioningPathValue", "75"));

            Assert.StartsWith(move, Lines(run, "CUT_PART.PCS").First(l => l.StartsWith("MOVE P")));
        }

        [Fact]
        public void AJointSpaceMoveWritesTheJointValues()
        {
            var run = SceneRun.Run("Denso.xml", xml =>
            {
                var p = xml.Descendants("Point").First();
                p.SetAttributeValue("move", "JointSpace");
                p.SetAttributeValue("motion", "JOINT_SPACE");
            });

            // In the default program element 9 is "SPEED 50 " before MOVE P. Here the joint move
            // itself is element 9, and its values are joint angles, not a pose.
            Assert.Equal("MOVE , (10.000,20.000,30.000,200.000,-90.000,0.000) ExA((100.000))", Lines(run, "CUT_PART.PCS")[9]);
        }

        [Theory]
        [InlineData("J9", "1", "WARNING: Denso external axes should be named J7 and J8. Misnamed axes output will be skipped.")]
        [InlineData("J8", "2", "WARNING: All the external axes should use the same group number (Arm Group). The first axis group number will be used.")]
        public void ExternalAxesOutsideTheRulesAreReported(string second, string group, string message)
        {
            // Adds a joint to the last manipulator. J9 breaks the J7/J8 naming rule, and group 2
            // puts the axes in different groups. Single requires exactly one message.
            var run = SceneRun.Run("Denso.xml", xml =>
                xml.Element("Cell").Elements("Manipulator").Last().Add(new XElement("Joint", new XAttribute("name", second), new XAttribute("axis", "RAIL"), new XAttribute("group", group))));

            Assert.Equal(message, run.Result.Host.Messages.Single());
        }
    }
}
