/*
 * Runs the Panasonic.xml scene through SceneRun and checks the .csr text it writes. It covers the
 * description header, the [Pose] and [Command] tables, the split into numbered sub-files under a
 * point limit, and the refusal of a second user frame. Lines reads one written file by its bare
 * name and normalises CRLF to LF. From then cuts out one table, from the line after its bracketed
 * heading up to the first blank line.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Processor.Tests
{
    /// <summary>The PANASONIC job: the .csr post with its pose and command tables, split into numbered sub-files.</summary>
    public class PanasonicTests
    {
        /// <summary>
        /// Single throws unless exactly one written file has this name. Replacing CRLF before
        /// splitting on '\n' keeps a stray '\r' off the end of every line.
        /// </summary>
        static string[] Lines(SceneRun run, string file) =>
            File.ReadAllText(Path.Combine(run.Folder, run.Result.Files.Single(f => Path.GetFileName(f) == file))).Replace("\r\n", "\n").Split('\n');

        /// <summary>
        /// If the heading is absent, SkipWhile consumes every line and the result is empty. The
        /// blank line, or the empty string after a final newline, ends the table.
        /// </summary>
        static string[] From(string[] lines, string section) => lines.SkipWhile(l => l != section).Skip(1).TakeWhile(l => l != "").ToArray();

        [Fact]
        public void ThePostWritesTheDescriptionPosesAndCommands()
        {
            var run = SceneRun.Run("Panasonic.xml");
            var lines = Lines(run, "WELD PART.csr");

            // The process the package registered is printed to the captured console output, not
            // written to a file.
            Assert.Contains("process: PanasonicDefaultProcess (Panasonic)", run.Output);
            Assert.Equal(new[] { "[Description]", "Robot            , Robotname" }, lines.Take(2));
            Assert.Contains("User coordinates , 1:USER01", lines);
            // In this scene the AJ rows, P001 and P005, are the points the [Command] table below
            // moves to with MOVEP. The AU rows are reached with MOVEL or MOVEC.
            Assert.Equal(new[] { "P001, AJ, 10.000, 20.000, 30.000, 0.000, -90.000, 0.000", "P002, AU, 0.000, 0.000, 0.000, 0.000, 0.000, 90.000",
                "P003, AU, 50.000, 50.000, 0.000, 0.000, 0.000, 0.000", "P004, AU, 100.000, 0.000, 0.000, 0.000, 0.000, 0.000",
                "P005, AJ, 20.000, 20.000, 30.000, 0.000, -90.000, 0.000", "P006, AU, 200.000, 0.000, 0.000, 0.000, 0.000, 0.000" }, From(lines, "[Pose]"));
            // A TOOL line comes before each run of moves on one tool. P006 carries its own speed,
            // 12.50, where the other linear and arc moves use 10.00.
            Assert.Equal(new[] { "TOOL, 1:TOOL1", "MOVEP, P001, 50, %, N", "MOVEL, P002, 10.00, m/min, 0, N", "MOVEC, P003, 10.00, m/min, 0, N",
                "MOVEC, P004, 10.00, m/min, 0, N", "TOOL, 2:TOOL2", "MOVEP, P005, 50, %, N", "MOVEL, P006, 12.50, m/min, 0, N" }, From(lines, "[Command]"));
        }

        [Fact]
        public void WithAPointLimitEachSubFileStartsAtP001AndHoldsThatManyPoints()
        {
            // The limit is set through a Menu element added to the cell. With 2 points per file,
            // the six poses of the first test fill three sub-files, and the main file keeps only
            // the CALLs.
            var run = SceneRun.Run("Panasonic.xml", xml => xml.Element("Cell").Add(new XElement("Menu", new XAttribute("name", "PanasonicProcessorSwitches"), new XAttribute("MaxPointsPerFile", "2"))));

            Assert.Equal(new[] { "CALL, WELD_PART001", "CALL, WELD_PART002", "CALL, WELD_PART003" }, From(Lines(run, "WELD_PART.csr"), "[Command]"));
            // Substring(0, 8) keeps just the pose number and type, for example "P001, AJ".
            // Numbering restarts at P001 in every sub-file.
            Assert.Equal(new[] { "P001, AJ", "P002, AU" }, From(Lines(run, "WELD_PART.001"), "[Pose]").Select(l => l.Substring(0, 8)));
            // Sub-file 002 holds the former P003 and P004 as P001 and P002. The tool change comes
            // last in it because the next point, the old P005, opens sub-file 003.
            Assert.Equal(new[] { "MOVEC, P001, 10.00, m/min, 0, N", "MOVEC, P002, 10.00, m/min, 0, N", "TOOL, 2:TOOL2" }, From(Lines(run, "WELD_PART.002"), "[Command]"));
            // Sub-file 003 starts with the old P005, so its first pose is again AJ.
            Assert.Equal(new[] { "P001, AJ", "P002, AU" }, From(Lines(run, "WELD_PART.003"), "[Pose]").Select(l => l.Substring(0, 8)));
        }

        [Fact]
        public void AProgramWithTwoUserFramesIsRefused()
        {
            var run = SceneRun.Run("Panasonic.xml", xml =>
            {
                // A second user frame, number 2, is added to the cell, and the last operation is
                // moved onto it, so the program uses two frames.
                xml.Element("Cell").Add(new XElement("UserFrame", new XAttribute("number", "2"), new XAttribute("pos", "0,500,0")));
                xml.Descendants("Operation").Last().SetAttributeValue("userFrame", "2");
            });

            // The refusal stops posting before any file is written. The message is read from the
            // host's message list rather than from the console.
            Assert.Empty(run.Result.Files);
            Assert.Contains("ERROR: The Panasonic post processor only supports 1 user frame per program. Posting will be stopped.", run.Result.Host.Messages);
        }
    }
}
