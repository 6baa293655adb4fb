/*
 * Runs the Slim scenes through SceneRun as NACHI or OTC DAIHEN and compares the programs they
 * write line by line. The cases cover the header and footer, frames, tool changes, configuration
 * words, sub-file splitting, external axis groups, warnings and refusals, arc and weave events,
 * and menu registration. Scene edits are built as XElement actions: Menu sets one attribute on a
 * named menu, and OtcWelding switches a welding scene to the OTC DAIHEN brand and process. Files
 * pairs each result file's bare name with its lines, and Lines requires exactly one written file.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Processor.Tests
{
    /// <summary>The Slim family: NACHI and OTC DAIHEN posts, their main processors, processes and welding.</summary>
    public class SlimTests
    {
        /// <summary>Each file written, by name, with its lines.</summary>
        static (string Name, string[] Lines)[] Files(SceneRun run) =>
            run.Result.Files.Select(f => (Path.GetFileName(f), File.ReadAllLines(Path.Combine(run.Folder, f)))).ToArray();

        /// <summary>
        /// Single throws when the run wrote zero or several files, so tests that split into
        /// sub-files use Files instead.
        /// </summary>
        static string[] Lines(SceneRun run) => Files(run).Single().Lines;

        /// <summary>
        /// Single throws if the scene has no menu of this name or has more than one.
        /// </summary>
        static Action<XElement> Menu(string name, string field, string value) => xml =>
            xml.Descendants("Menu").Single(m => (string)m.Attribute("name") == name).SetAttributeValue(field, value);

        /// <summary>
        /// Both the root brand and the Setup process are changed, so the welding scene posts
        /// through the OTC DAIHEN welding process.
        /// </summary>
        static Action<XElement> OtcWelding = xml =>
        {
            xml.SetAttributeValue("brand", "OTC DAIHEN");
            xml.Element("Setup").SetAttributeValue("process", "OtcDaihenWeldingProcess");
        };

        [Fact]
        public void NachiPostWritesHeaderFramesConfigurationMovesAndFooter()
        {
            // The file name carries the program number as four digits, here 0012.
            var run = SceneRun.Run("SlimNachi.xml");

            Assert.Equal("ARC_CELL-A.0012", Files(run).Single().Name);
            // Each operation opens with its name as a quoted comment and a CHGCOORD for its frame.
            // A tool change writes LETVI V5% with the tool number, then CALLP 100. The
            // configuration words LEFTY, RIGHTY, ABOVE, BELOW, FLIP and NONFLIP appear only when
            // they change: operation B writes only BELOW. Poses are written inline in each MOVEX.
            Assert.Equal(new[]
            {
                "'PROGRAM ARC_CELL-A.0012", "'PROGRAMMED USING RALTEVIO", "", "USE 0012", "",
                "'A", "CHGCOORD 1", "TOOLON", "LETVI V5%,1", "'Changing Tool to Tool# 1", "CALLP 100", "CHGCOORD 1",
                "LEFTY", "ABOVE", "NONFLIP",
                "MOVEX A=3,AC=0,SM=0,M1X,P,(500.000,0.000,300.000,180.000,0.000,180.000)U,R=50.0,H=1,MS",
                "MOVEX A=1,AC=0,SM=0,F,M1X,L,(500.000,0.000,100.000,30.000,20.000,10.000)U,S=20.0,H=1,MS",
                "RIGHTY", "FLIP",
                "MOVEX A=1,AC=0,SM=0,F,M1X,L,(600.000,0.000,100.000,180.000,0.000,180.000)U,S=20.0,H=1,MS",
                "'B", "CHGCOORD 2", "LETVI V5%,2", "'Changing Tool to Tool# 2", "CALLP 100", "CHGCOORD 2", "BELOW",
                "MOVEX A=1,AC=0,SM=0,F,M1X,L,(600.000,0.000,100.000,180.000,0.000,180.000)U,S=20.0,H=2,MS",
                "MOVEX A=0,AC=0,SM=0,M1X,C1,(650.000,50.000,100.000,180.000,0.000,180.000)U,S=10.0,H=2,MS",
                "MOVEX A=0,AC=0,SM=0,M1X,C2,(700.000,0.000,100.000,180.000,0.000,180.000)U,S=10.0,H=2,MS",
                "TOOLOFF", "CHGCOORD 0", "END",
            }, Lines(run));
        }

        [Fact]
        public void OtcDaihenPostAlwaysSplitsPosesWithItsOwnAnglesAndFlip()
        {
            // The OTC DAIHEN form declares each operation's poses as Pn= lines before its moves,
            // and the MOVEX lines refer to them by name. Pose numbers continue across operations.
            var run = SceneRun.Run("SlimOtcDaihen.xml");

            Assert.Equal("OTC-A.0012", Files(run).Single().Name);
            // Against the NACHI expectation above, the second pose's three angles and the FLIP and
            // NONFLIP words appear in the other order.
            Assert.Equal(new[]
            {
                "'PROGRAM OTC-A.0012", "'PROGRAMMED USING RALTEVIO", "", "USE 0012", "",
                "'A", "CHGCOORD 1",
                "P1=(500.000,0.000,300.000,180.000,0.000,180.000)U",
                "P2=(500.000,0.000,100.000,10.000,20.000,30.000)U",
                "P3=(600.000,0.000,100.000,180.000,0.000,180.000)U",
                "TOOLON", "LETVI V5%,1", "'Changing Tool to Tool# 1", "CALLP 100", "CHGCOORD 1",
                "LEFTY", "ABOVE", "FLIP",
                "MOVEX A=3,AC=0,SM=0,M1X,P,P1,R=50.0,H=1,MS",
                "MOVEX A=1,AC=0,SM=0,F,M1X,L,P2,S=20.0,H=1,MS",
                "RIGHTY", "NONFLIP",
                "MOVEX A=1,AC=0,SM=0,F,M1X,L,P3,S=20.0,H=1,MS",
                "'B", "CHGCOORD 2",
                "P4=(600.000,0.000,100.000,180.000,0.000,180.000)U",
                "P5=(650.000,50.000,100.000,180.000,0.000,180.000)U",
                "P6=(700.000,0.000,100.000,180.000,0.000,180.000)U",
                "LETVI V5%,2", "'Changing Tool to Tool# 2", "CALLP 100", "CHGCOORD 2", "BELOW",
                "MOVEX A=1,AC=0,SM=0,F,M1X,L,P4,S=20.0,H=2,MS",
                "MOVEX A=0,AC=0,SM=0,M1X,C1,P5,S=10.0,H=2,MS",
                "MOVEX A=0,AC=0,SM=0,M1X,C2,P6,S=10.0,H=2,MS",
                "TOOLOFF", "CHGCOORD 0", "END",
            }, Lines(run));
        }

        [Fact]
        public void WithAMaximumOfPointsTheMainFileCallsNumberedSubFilesAndAnArcStaysInOneFile()
        {
            // The three switches are applied to the same scene in turn, limiting each file to 2
            // points and naming the sub-files "sub".
            var run = SceneRun.Run("SlimNachi.xml", xml =>
            {
                Menu("SlimProcessorSwitches", "MaximumNumberOfPointsPerFile", "2")(xml);
                Menu("SlimProcessorSwitches", "SubProgramName", "sub")(xml);
                Menu("SlimProcessorSwitches", "MotionInstructionsOutput", "1")(xml);
            });

            var files = Files(run);
            // The sub-files are numbered on from the main program, 0013 to 0015, and carry the
            // sub-program name in upper case.
            Assert.Equal(new[] { "ARC_CELL-A.0012", "SUB-A.0013", "SUB-A.0014", "SUB-A.0015" }, files.Select(f => f.Name));
            // With sub-files, the main file keeps only its comment header, one CALLP per sub-file,
            // and END.
            Assert.Equal(new[] { "'PROGRAM ARC_CELL-A.0012", "'PROGRAMMED USING RALTEVIO", "CALLP 0013", "CALLP 0014", "CALLP 0015", "END" }, files[0].Lines);
            // A sub-file sets its frame again before its first point.
            Assert.Equal(new[] { "'PROGRAM CALLP SUB-A.0014", "USE 0014", "CHGCOORD 1", "P3", "RIGHTY", "FLIP", "MOVEX", "'B", "CHGCOORD 2", "P4" },
                files[2].Lines.Where(l => l != "" && !l.StartsWith("'PROGRAMMED")).Take(10).Select(l => l.StartsWith("P") || l.StartsWith("MOVEX") ? l.Split('=', ' ')[0] : l));
            // Field 5 of a MOVEX split on commas is the pose reference, for example "P5" in "MOVEX
            // A=0,AC=0,SM=0,M1X,C1,P5,...". Both arc points land in the last sub-file.
            Assert.Equal(new[] { "P5", "P6" }, files[3].Lines.Where(l => l.StartsWith("MOVEX")).Select(l => l.Split(',')[5]));
        }

        [Fact]
        public void ExternalAxisGroupsOutOfTheRobotsAreWrittenAsMechanismsAndSeparatedInThePose()
        {
            var run = SceneRun.Run("SlimOtcDaihen.xml", xml =>
            {
                var cell = xml.Element("Cell");
                // Rail and Turn sit in groups 2 and 3, outside the robot's group, so each becomes
                // a mechanism of its own.
                cell.Add(new XElement("Manipulator", new XAttribute("name", "Rail"), new XElement("Joint", new XAttribute("name", "E1"), new XAttribute("axis", "RAIL"), new XAttribute("group", "2"))));
                cell.Add(new XElement("Manipulator", new XAttribute("name", "Turn"), new XElement("Joint", new XAttribute("name", "E2"), new XAttribute("group", "3"))));
                // An axis in the robot's own group is no mechanism of its own.
                cell.Add(new XElement("Manipulator", new XAttribute("name", "Own"), new XElement("Joint", new XAttribute("name", "E3"), new XAttribute("group", "1"))));
                var setup = xml.Element("Setup");
                // E1, E2 and E3 are mapped to joint values 6, 7 and 8, and every point gets 100,
                // 45 and 7 for them.
                setup.SetAttributeValue("jointFormat", (string)setup.Attribute("jointFormat") + ",E1:6,E2:7,E3:8");
                foreach (var p in xml.Descendants("Point")) p.SetAttributeValue("joints", (string)p.Attribute("joints") + ",100,45,7");
            });

            var lines = Lines(run);
            // The rail's 100 and the turn's 45 extend the pose. E3's 7 is left out because its
            // group is the robot's.
            Assert.Contains("P1=(500.000,0.000,300.000,180.000,0.000,180.000,100.000,45.000)U", lines);
            // Each extra group repeats the motion as M2J and M3J with the same pose reference,
            // after the robot's own M1X part.
            Assert.Contains("MOVEX A=3,AC=0,SM=0,M1X,P,P1,R=50.0,H=1,MS,M2J,P,P1,R=50.0,H=1,M3J,P,P1,R=50.0,H=1", lines);
        }

        [Theory]
        // Disable: no tool change at all.
        [InlineData("1", "SlimNachi.xml", new string[0])]
        // Enable: the tool change is forced, even in a program of one tool.
        [InlineData("2", "SlimWelding.xml", new[] { "LETVI V0%,1", "CALLP 0" })]
        public void ToolChangeOutputTypeDecidesTheLetviAndCallp(string type, string scene, string[] expected)
        {
            // Menu returns the edit action, which is passed straight to Run.
            var run = SceneRun.Run(scene, Menu("SlimProcessorSwitches", "ToolChangeOutputType", type));

            // Only the tool change lines are compared. Type 1 leaves none at all, and type 2
            // writes the change even in the single-tool welding scene.
            Assert.Equal(expected, Lines(run).Where(l => l.StartsWith("LETVI") || l.StartsWith("CALLP")));
        }

        [Fact]
        public void AJ4OrJ6At180WarnsOncePerOperation()
        {
            var run = SceneRun.Run("SlimNachi.xml", xml =>
            {
                // The first two points put J4 at -180, and the last one puts J6 at 180, so
                // operations A and B each have offending points.
                foreach (var p in xml.Descendants("Point").Take(2)) p.SetAttributeValue("joints", "10,0,0,-180,30,0");
                xml.Descendants("Point").Last().SetAttributeValue("joints", "-10,0,0,0,-30,180");
            });

            // Word index 2 of each warning is the operation name followed by a colon. A appears
            // once although two of its points reach the limit.
            Assert.Equal(new[] { "A", "B" }, run.Result.Host.Messages.Where(m => m.EndsWith("beyond the +/- 180º range.")).Select(m => m.Split(' ')[2].TrimEnd(':')));
        }

        [Theory]
        // No digits at the end: the name stays and is no number.
        [InlineData("Part")]
        // Renamed to 12345: more than four digits.
        [InlineData("Part12345")]
        public void AProgramThatIsNoFourDigitNumberIsNotPosted(string name)
        {
            // The program name is replaced, so no four-digit number can be taken from its end.
            var run = SceneRun.Run("SlimNachi.xml", xml => xml.Element("Setup").Element("Program").SetAttributeValue("name", name));

            // The check aborts before any file is written, and the reason is read from the host's
            // message list.
            Assert.Empty(run.Result.Files);
            Assert.Contains(run.Result.Host.Messages, m => m.EndsWith("program number should be an integer number between 0 and 9999. Posting will be aborted."));
        }

        [Fact]
        public void NachiWeldingSwitchesArcAndWeavingAroundTheContactPoints()
        {
            // The welding scene writes arc and weave events between moves. ARCON and WEAVEON come
            // after the move to the first contact point, and WEAVEOFF and ARCOFF come after the
            // last one. Operation B switches the arc with no weaving.
            var run = SceneRun.Run("SlimWelding.xml");

            Assert.Equal(new[]
            {
                "'PROGRAM WELD-A.0007", "'PROGRAMMED USING RALTEVIO", "", "USE 0007", "",
                "'A", "CHGCOORD 0", "LEFTY", "ABOVE", "NONFLIP",
                "MOVEX A=0,AC=0,SM=0,M1X,L,(500.000,0.000,100.000,180.000,0.000,180.000)U,S=20.0,H=1,MS",
                "ARCON PS1,2", "WEAVEON 4",
                "MOVEX A=0,AC=0,SM=0,M1X,L,(600.000,0.000,100.000,180.000,0.000,180.000)U,S=10.0,H=1,MS",
                "MOVEX A=0,AC=0,SM=0,M1X,L,(700.000,0.000,100.000,180.000,0.000,180.000)U,S=10.0,H=1,MS",
                "WEAVEOFF 4", "ARCOFF PS1,3",
                "MOVEX A=0,AC=0,SM=0,M1X,L,(700.000,0.000,200.000,180.000,0.000,180.000)U,S=20.0,H=1,MS",
                "'B",
                "MOVEX A=0,AC=0,SM=0,M1X,L,(500.000,100.000,100.000,180.000,0.000,180.000)U,S=20.0,H=1,MS",
                "ARCON PS2,5",
                "MOVEX A=0,AC=0,SM=0,M1X,L,(600.000,100.000,100.000,180.000,0.000,180.000)U,S=10.0,H=1,MS",
                "MOVEX A=0,AC=0,SM=0,M1X,L,(700.000,100.000,100.000,180.000,0.000,180.000)U,S=10.0,H=1,MS",
                "ARCOFF PS2,6",
                "MOVEX A=0,AC=0,SM=0,M1X,L,(700.000,100.000,200.000,180.000,0.000,180.000)U,S=20.0,H=1,MS",
                "CHGCOORD 0", "END",
            }, Lines(run));
        }

        [Fact]
        public void OtcDaihenWeldingWritesTheSameEventsAfterItsSplitMoves()
        {
            // The same welding scene, switched to OTC DAIHEN through OtcWelding.
            var lines = Lines(SceneRun.Run("SlimWelding.xml", OtcWelding));

            // From the first MOVEX up to operation B's label, moves are reduced to "MOVEX", so
            // only the order of events against moves is compared with the NACHI output.
            Assert.Equal(new[] { "MOVEX", "ARCON PS1,2", "WEAVEON 4", "MOVEX", "MOVEX", "WEAVEOFF 4", "ARCOFF PS1,3", "MOVEX" },
                lines.SkipWhile(l => !l.StartsWith("MOVEX")).TakeWhile(l => l != "'B").Select(l => l.StartsWith("MOVEX") ? "MOVEX" : l));
            // The split form still holds here: the weld move refers to its declared pose P2.
            Assert.Contains("MOVEX A=0,AC=0,SM=0,M1X,L,P2,S=10.0,H=1,MS", lines);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OnlyWeldOperationsGetWeldEvents(bool otc)
        {
            var run = SceneRun.Run("SlimWelding.xml", xml =>
            {
                if (otc) OtcWelding(xml);
                // Every operation is marked with application "None", so none of them counts as a
                // weld.
                foreach (var o in xml.Descendants("Operation")) o.SetAttributeValue("application", "None");
            });

            // Checked for both brands through the Theory's flag.
            Assert.DoesNotContain(Lines(run), l => l.StartsWith("ARC") || l.StartsWith("WEAVE"));
        }

        [Theory]
        [InlineData("NACHI", "NachiDefaultProcess", "NachiWeldingProcess")]
        [InlineData("OTC DAIHEN", "OtcDaihenDefaultProcess", "OtcDaihenWeldingProcess")]
        public void PluggingRegistersTheSlimMenusAndTheBrandsProcesses(string brand, string defaultProcess, string weldingProcess)
        {
            // Only the brand changes. The menus and processes registered are read from the console
            // output.
            var run = SceneRun.Run("SlimWelding.xml", xml => xml.SetAttributeValue("brand", brand));
            // Lines are trimmed so "\r" and indentation do not affect the matches.
            var output = run.Output.Split('\n').Select(l => l.Trim()).ToArray();

            Assert.Contains("device menu: SlimProcessorSwitches", output);
            Assert.Contains("device menu: SlimMotionSettings", output);
            Assert.Contains(output, l => l.StartsWith("auxiliary menu: Slim Welding for "));
            // Ordering by whether the name contains "Welding" puts false first, so the default
            // process comes before the welding one whatever order they were printed in.
            Assert.Equal(new[] { defaultProcess, weldingProcess }, output.Where(l => l.StartsWith("process: ")).Select(l => l.Split(' ')[1]).OrderBy(p => p.Contains("Welding")));
            // Every registered menu must have found its menu file.
            Assert.DoesNotContain(output, l => l.Contains("no menu file"));
        }
    }
}
