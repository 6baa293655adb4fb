/*
 * Runs the Staubli scenes through SceneRun and checks the VAL3 application files under the output
 * folder. It covers the .dtx data, the .pjx project, and the begin..end body of start.pgx. Further
 * cases cover the ValLaser, Lasman and Gmky processes, the Step subtype, VAL3 version refusal,
 * external axes, RTCP and the overwrite prompt. Lines trims the whole file and then every line,
 * and Code keeps the non-blank lines strictly between "begin" and "end". Process and ExternalAxes
 * build scene edits: the first picks a process, and the second adds a track manipulator with
 * values on every point.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Processor.Tests
{
    /// <summary>STAUBLI: the VAL3 application, ValLaser, Lasman and Gmky posts, and the Step subtype.</summary>
    public class StaubliTests
    {
        /// <summary>The trimmed lines of a file the run wrote.</summary>
        static string[] Lines(SceneRun run, string file) =>
            Regex.Split(File.ReadAllText(Path.Combine(run.Folder, "output", file)).Trim(), "\r?\n").Select(l => l.Trim()).ToArray();

        /// <summary>The code lines of start.pgx (between begin and end), blank lines left out.</summary>
        static string[] Code(SceneRun run)
        {
            // Blank lines are removed before searching for "begin", so IndexOf works on code lines
            // only.
            var lines = Lines(run, "start.pgx").Where(l => l.Length > 0).ToList();
            // If "begin" is missing, IndexOf gives -1 and Skip(0) keeps every line. Lines are
            // taken until the first "end".
            return lines.Skip(lines.IndexOf("begin") + 1).TakeWhile(l => l != "end").ToArray();
        }

        static Action<XElement> Process(string id) => xml =>
        {
            // The process attribute is set on Setup.
            var setup = xml.Element("Setup");
            setup.SetAttributeValue("process", id);
            // Setting the value to null removes the menus attribute altogether.
            setup.SetAttributeValue("menus", null);
        };

        /// <summary>Adds a track manipulator with the joints given (name:axis) and their values on every point.</summary>
        static Action<XElement> ExternalAxes(params string[] joints) => xml =>
        {
            // Each "name:axis" entry becomes one Joint of a manipulator named Track.
            xml.Element("Cell").Add(new XElement("Manipulator", new XAttribute("name", "Track"),
                joints.Select(j => new XElement("Joint", new XAttribute("name", j.Split(':')[0]), new XAttribute("axis", j.Split(':')[1])))));
            var setup = xml.Element("Setup");
            // The joints are mapped in order to values 6, 7 and so on. For example, ("E2:RAIL",
            // "R1:ROTARY") appends ",E2:6,R1:7".
            setup.SetAttributeValue("jointFormat", (string)setup.Attribute("jointFormat") + string.Concat(joints.Select((j, i) => $",{j.Split(':')[0]}:{6 + i}")));
            foreach (var point in xml.Descendants("Point"))
                point.SetAttributeValue("joints", ((string)point.Attribute("joints") ?? "0,0,0,0,0,0") + string.Concat(joints.Select((j, i) => $",{700 + i}")));
        };

        [Fact]
        public void PostWritesTheVal3Application()
        {
            var run = SceneRun.Run("Staubli.xml");

            // The file list is compared in full and in order, with paths relative to the run
            // folder.
            Assert.Equal(new[] { "output/Part.dtx", "output/Part.pjx", "output/start.pgx", "output/stop.pgx" }, run.Result.Files);
            // A home move on jtPoints[0] and waitEndMove come first. Each operation is then
            // wrapped in TOOLON and TOOLOFF, and the arc is one movec through two points using the
            // second line motion descriptor.
            Assert.Equal(new[]
            {
                "// move home", "movej(jtPoints[0],tTool[0],mdJointBlend[0])", "waitEndMove()",
                "TOOLON", "movej(ptRoutingPath[0],tTool[0],mdJointBlend[0])", "movel(ptRoutingPath[1],tTool[0],mdLineBlend[0])",
                "movel(ptRoutingPath[2],tTool[0],mdLineBlend[0])", "movej(ptRoutingPath[3],tTool[0],mdJointBlend[0])", "TOOLOFF",
                "TOOLON", "movej(ptRoutingPath[4],tTool[0],mdJointBlend[0])", "movec(ptRoutingPath[5],ptRoutingPath[6],tTool[0],mdLineBlend[1])", "TOOLOFF",
            }, Code(run));
            var dtx = Lines(run, "Part.dtx");
            // The user frame is a one-element frame array. Its value is hung on world, while the
            // tool's value is hung on flange and linked to valve1.
            Assert.Contains("<Data name=\"fUserFrame\" access=\"public\" xsi:type=\"array\" type=\"frame\" size=\"1\">", dtx);
            Assert.Contains("<Value key=\"0\" x=\"500\" y=\"0\" z=\"0\" rx=\"0\" ry=\"0\" rz=\"90\" fatherId=\"world[0]\" />", dtx);
            Assert.Contains("<Value key=\"0\" x=\"0\" y=\"0\" z=\"150\" rx=\"0\" ry=\"0\" rz=\"0\" fatherId=\"flange[0]\" ioLink=\"valve1\" />", dtx);
            // The home joints come from the first point, and the Cartesian points carry shoulder,
            // elbow and wrist configuration with fUserFrame as their parent.
            Assert.Contains("<Value key=\"0\" j1=\"0\" j2=\"10\" j3=\"20\" j4=\"0\" j5=\"60\" j6=\"0\" />", dtx);
            Assert.Contains("<Value key=\"2\" x=\"100\" y=\"0\" z=\"100\" rx=\"180\" ry=\"0\" rz=\"0\" shoulder=\"righty\" elbow=\"epositive\" wrist=\"wpositive\" fatherId=\"fUserFrame[0]\" />", dtx);
            Assert.Contains("<Value key=\"5\" x=\"250\" y=\"50\" z=\"100\" rx=\"180\" ry=\"0\" rz=\"0\" shoulder=\"lefty\" elbow=\"enegative\" wrist=\"wnegative\" fatherId=\"fUserFrame[0]\" />", dtx);
            // The motion settings menu: joint speed 60; lines accelerate at 80 and blend with leave 2; the arc keeps the defaults.
            Assert.Contains("<Value key=\"0\" accel=\"100\" vel=\"60\" decel=\"100\" tmax=\"99999\" rmax=\"99999\" blend=\"off\" leave=\"50\" reach=\"50\" />", dtx);
            // mdLineBlend[0] is the line descriptor with accel 80 and leave 2, and mdLineBlend[1]
            // is the arc's, with defaults apart from its tmax of 30.
            Assert.Contains("<Value key=\"0\" accel=\"80\" vel=\"100\" decel=\"100\" tmax=\"20\" rmax=\"9999\" blend=\"joint\" leave=\"2\" reach=\"50\" />", dtx);
            Assert.Contains("<Value key=\"1\" accel=\"100\" vel=\"100\" decel=\"100\" tmax=\"30\" rmax=\"9999\" blend=\"off\" leave=\"50\" reach=\"50\" />", dtx);
            // The project lists both programs, then the data file, and no libraries for the
            // default process.
            Assert.Equal(new[] { "<Program file=\"start.pgx\" />", "<Program file=\"stop.pgx\" />", "<Data file=\"Part.dtx\" />", "<Libraries />" },
                Lines(run, "Part.pjx").Where(l => l.StartsWith("<Program ") || l.StartsWith("<Data ") || l.StartsWith("<Libraries")));
            Assert.Contains("<Program name=\"start\" access=\"public\">", Lines(run, "start.pgx"));
            Assert.Contains("resetMotion()", Lines(run, "stop.pgx"));
        }

        [Fact]
        public void ValLaserCallsAnEventProgramPerEventAndListsItOnce()
        {
            // Only the process changes, to ValLaser, and its menus attribute is removed.
            var run = SceneRun.Run("Staubli.xml", Process("StaubliValLaserProcess"));

            var code = Code(run);
            // Skip(3) passes the home move comment, the movej and the waitEndMove, so the first
            // event call is checked just before the first path move.
            Assert.Equal(new[] { "waitEndMove()", "call TOOLON()", "movej(ptRoutingPath[0],tTool[0],mdJointBlend[0])" }, code.Skip(3).Take(3));
            // TOOLON is called once per operation, twice here, yet its program is listed only once
            // in the project below.
            Assert.Equal(2, code.Count(l => l == "call TOOLON()"));
            Assert.Equal(new[] { "<Program file=\"start.pgx\" />", "<Program file=\"stop.pgx\" />", "<Program file=\"TOOLON.pgx\" />", "<Program file=\"TOOLOFF.pgx\" />" },
                Lines(run, "Part.pjx").Where(l => l.StartsWith("<Program ")));
            // The io library is added for the event programs.
            Assert.Contains("<Library alias=\"io\" path=\"Disk://io/io.pjx\" autoload=\"true\" password=\"\" />", Lines(run, "Part.pjx"));
        }

        [Fact]
        public void LasmanWritesItsElementsSplitAroundTheTooling()
        {
            // The Lasman scene reports where each event was placed around a point, and those
            // reports are asserted on the console output.
            var run = SceneRun.Run("StaubliLasman.xml");

            // The split markers carry the POINTCOUNT of the element that starts there, matching
            // the POINTCOUNT lines in the file.
            Assert.Contains("Home point 1: before [StaubliLasmanLogicOperationSplit(POINTCOUNT=3,2,1)] inline [] after []", run.Output);
            Assert.Contains("Cut1 point 4: before [ToolOff(TOOLOFF)] inline [] after [StaubliLasmanLogicOperationSplit(POINTCOUNT=1,3,1)]", run.Output);
            Assert.Contains("Cut2 point 5: before [StaubliLasmanLogicOperationSplit(POINTCOUNT=1,1,1)] inline [] after []", run.Output);
            var lines = Lines(run, "PART.txt");
            // One header block is followed by one BEGIN..END block per element. The joint moves
            // carry joint values, and the linear moves carry Cartesian values with their motion
            // settings after the slashes.
            Assert.Equal(new[]
            {
                "PRODUCT=PART", "TOOL=0,0,150,0,0,0", "HOME=0,10,20,0,60,0", "TOTALELEMENTS=3", "FRAME=500,0,0,0,0,90", "OFFSET=0,0,0,0,0,0", "PRESET=StaubliPreset", "",
                "BEGIN=PART_1", "BYPASS=FALSE", "CUTTYPE=10", "ARRAY=0,0,0,0,0,0", "POINTCOUNT=3,2,1", "FRAME=0,0,0,0,0,0", "OFFSET=0,0,0,0,0,0", "DOWNLEAD=0,0,0,0,0,0", "WORKPLACE=0,0,0,0,0,0",
                "MOVEJ=0,10,20,0,60,0/60,100", "MOVEJ=1,11,21,0,61,0/60,100", "MOVEJ=1,11,21,0,61,0/60,100", "TOOLON",
                "MOVEL=0,0,100,180,0,0/1,0/20,80,2", "MOVEL=100,0,100,180,0,0/1,0/20,80,2", "TOOLOFF", "MOVEJ=2,12,22,0,62,0/60,100", "END=PART_1",
            }, lines.Take(26));
            // Skip(9) passes BEGIN=PART_2 and the eight lines of its element header, landing on
            // the first move.
            Assert.Equal(new[] { "MOVEJ=2,12,22,0,62,0/60,100", "TOOLON", "MOVEL=200,0,100,180,0,0/1,0/30,80,2", "MOVEC=250,50,100,180,0,0/300,0,100,180,0,0/1,0/30,100,0", "TOOLOFF", "MOVEL=300,0,150,180,0,0/30,80", "END=PART_2" },
                lines.SkipWhile(l => l != "BEGIN=PART_2").Skip(9).Take(7));
            // Lines holding six zeros (frame, offsets and the like) are dropped, leaving
            // POINTCOUNT and the moves.
            Assert.Equal(new[] { "POINTCOUNT=1,1,1", "MOVEL=400,0,150,180,0,0/30,80", "TOOLON", "MOVEL=400,0,100,180,0,0/1,0/30,80,2", "TOOLOFF", "MOVEL=500,0,100,180,0,0/30,80", "END=PART_3" },
                lines.SkipWhile(l => l != "BEGIN=PART_3").Skip(4).Where(l => !l.Contains("=0,0,0,0,0,0")));
        }

        [Fact]
        public void GmkyWritesItsProcessSettingsInTheData()
        {
            var run = SceneRun.Run("Staubli.xml", xml =>
            {
                // The Gmky process is applied first, then its settings menu is placed first in
                // Setup.
                Process("StaubliGmkyProcess")(xml);
                xml.Element("Setup").AddFirst(new XElement("Menu", new XAttribute("name", "StaubliGmkyProcessSettings"), new XAttribute("GmkyPower", "1500"), new XAttribute("GmkyAuto", "1")));
            });

            var dtx = Lines(run, "Part.dtx");
            // Lines are taken from the first nGmkyPower line onward, keeping only Data and Value
            // lines.
            var settings = dtx.SkipWhile(l => !l.Contains("nGmkyPower")).Where(l => l.StartsWith("<Data ") || l.StartsWith("<Value ")).ToArray();
            // 18 lines are nine Data and Value pairs. The first pair is the power and the last is
            // the auto flag, both taken from the menu.
            Assert.Equal(18, settings.Length);
            Assert.Equal(new[] { "<Data name=\"nGmkyPower\" access=\"public\" xsi:type=\"array\" type=\"num\" size=\"1\">", "<Value key=\"0\" value=\"1500\" />" }, settings.Take(2));
            Assert.Equal(new[] { "<Data name=\"nGmkyAuto\" access=\"public\" xsi:type=\"array\" type=\"num\" size=\"1\">", "<Value key=\"0\" value=\"1\" />" }, settings.Skip(16));
            // The process settings do not change the motion: the seven move lines of the default
            // post remain.
            Assert.Equal(7, Code(run).Count(l => l.StartsWith("move")));
        }

        [Fact]
        public void StepSubtypeRegistersItsMenuAndHasNoPost()
        {
            // With the Step subtype, the package registers only StepMotionSettings and writes no
            // file.
            var run = SceneRun.Run("Staubli.xml", xml => xml.SetAttributeValue("subtype", "Step"));

            Assert.Equal(new[] { "StepMotionSettings" }, run.Result.Package.ProcessorPackage.DeviceMenus);
            Assert.Contains("The code generation for this brand is not supported by the processor package currently loaded.", run.Output);
            Assert.Empty(run.Result.Files);
        }

        [Theory]
        [InlineData("7", false)]
        [InlineData("10", true)]
        public void AListedVal3VersionStopsPostingAndAnUnlistedOnePosts(string version, bool posts)
        {
            // The version is set on the first StaubliProcessorSwitches menu in the cell.
            var run = SceneRun.Run("Staubli.xml", xml => xml.Element("Cell").Elements("Menu").First(m => (string)m.Attribute("name") == "StaubliProcessorSwitches").SetAttributeValue("Val3Version", version));

            // Version 7 is refused and writes nothing, while version 10 posts the same four files
            // as the default test.
            Assert.Equal(!posts, run.Output.Contains("ERROR: The VAL3 version selected is not supported. Posting will be stopped."));
            Assert.Equal(posts ? new[] { "output/Part.dtx", "output/Part.pjx", "output/start.pgx", "output/stop.pgx" } : new string[0], run.Result.Files);
            if (posts) Assert.Contains("movec(ptRoutingPath[5],ptRoutingPath[6],tTool[0],mdLineBlend[1])", Code(run));
        }

        [Fact]
        public void ExternalAxesAreReadByNameAndLinkedBySetLink()
        {
            // One rail named E2 and one rotary R1: each is read under its own name. The arc's end has values of its own.
            var run = SceneRun.Run("Staubli.xml", xml =>
            {
                // The two axes receive 700 and 701 on every point.
                ExternalAxes("E2:RAIL", "R1:ROTARY")(xml);
                // The last point, the arc's end, is given 750 and 720 instead.
                xml.Descendants("Point").Last().SetAttributeValue("joints", "0,0,0,0,0,0,750,720");
            });

            // External axes add a setLink program that links the user frame to the cell, and it is
            // listed first in the project.
            Assert.Contains("output/setLink.pgx", run.Result.Files);
            Assert.Contains("link(fUserFrame,x_fCellule)", Lines(run, "setLink.pgx"));
            Assert.Equal(new[] { "<Program file=\"setLink.pgx\" />", "<Program file=\"start.pgx\" />", "<Program file=\"stop.pgx\" />" },
                Lines(run, "Part.pjx").Where(l => l.StartsWith("<Program ")));
            var code = Code(run);
            // The extended moves pass one value per external axis, taken from a per-point target
            // array named after the point's index.
            Assert.Contains("$Xmovej(jtPoints[0],nTargetJoint0[0],nTargetJoint0[1],tTool[0],mdJointBlend[0])", code);
            Assert.Contains("$Xmovel(ptRoutingPath[1],nTarget1[0],nTarget1[1],tTool[0],mdLineBlend[0])", code);
            // An arc's target takes the number after the one before it, and the values of the arc's end.
            Assert.Contains("$Xmovec(ptRoutingPath[5],ptRoutingPath[6],nTarget6[0],nTarget6[1],tTool[0],mdLineBlend[1])", code);
            var dtx = Lines(run, "Part.dtx");
            // The three lines after nTarget1's Data line are its two values, 700 and 701, written
            // with three decimals.
            Assert.Equal(new[] { "<Value key=\"0\" value=\"700.000\" />", "<Value key=\"1\" value=\"701.000\" />" },
                dtx.SkipWhile(l => !l.Contains("\"nTarget1\"")).Skip(1).Take(2));
            // nTarget6 holds the arc end's own 750 and 720.
            Assert.Equal(new[] { "<Value key=\"0\" value=\"750.000\" />", "<Value key=\"1\" value=\"720.000\" />" },
                dtx.SkipWhile(l => !l.Contains("\"nTarget6\"")).Skip(1).Take(2));
        }

        [Fact]
        public void AxisNamesOutsideTheStaubliConventionStopPosting()
        {
            // X1 does not follow the R1, R2, E1, E2, E3 naming, so posting stops with no files.
            var run = SceneRun.Run("Staubli.xml", ExternalAxes("X1:RAIL"));

            Assert.Contains("ERROR: The rail/rotary axes names in the cell are not valid. The ID must follow Stäubli convention: R1, R2, E1, E2, E3. Posting will be stopped.", run.Output);
            Assert.Empty(run.Result.Files);
        }

        [Fact]
        public void RtcpSwapsTheFramesAndSetsCartesianBlending()
        {
            // RTCP is switched on through the Setup attribute.
            var run = SceneRun.Run("Staubli.xml", xml => xml.Element("Setup").SetAttributeValue("rtcp", "true"));

            var code = Code(run);
            // Blending is switched to Cartesian for every motion descriptor before any move.
            Assert.Equal(new[] { "// Set the blending to Cartesian Mode", "mdJointBlend[0].blend=Cartesian", "mdLineBlend[0].blend=Cartesian", "mdLineBlend[1].blend=Cartesian" }, code.Take(4));
            // The joint move uses flange as its tool, and the arc uses tool points with ptTool.
            Assert.Contains("$movejp(jtPoints[0],flange[0],mdJointBlend[0])", code);
            Assert.Contains("$movecp(toolRoutingPath[5],toolRoutingPath[6],ptTool[0],mdLineBlend[1])", code);
            var dtx = Lines(run, "Part.dtx");
            Assert.Contains("<Data name=\"toolOrigin\" access=\"public\" xsi:type=\"array\" type=\"tool\" size=\"1\">", dtx);
            // A toolOrigin value hung on world is written to the data.
            Assert.Contains("<Value key=\"0\" x=\"0\" y=\"0\" z=\"150\" rx=\"0\" ry=\"0\" rz=\"0\" shoulder=\"righty\" elbow=\"epositive\" wrist=\"wpositive\" fatherId=\"world[0]\" />", dtx);
        }

        [Fact]
        public void AnExistingApplicationIsOnlyReplacedAfterTheOverwriteWarning()
        {
            // Both runs share one folder, so the second finds the first run's files.
            var folder = Path.Combine(Path.GetTempPath(), "processor-tests", Guid.NewGuid().ToString("N"));
            // Option replaces any option with this caption and adds it with the new value.
            var warn = SceneRun.Option("Display warning messages on file override", "True");
            SceneRun.Run("Staubli.xml", warn, folder);
            var again = SceneRun.Run("Staubli.xml", warn, folder);

            // The console shows the prompt answered with Overwrite, and the second run still
            // writes all four files.
            Assert.Contains("[window] The destination already has file(s) with the same name(s) [Overwrite] -> OK", again.Output);
            Assert.Equal(4, again.Result.Files.Count);
        }

        [Fact]
        public void LasmanSplitsACutThatOnlyAPrimingOperationGoesBefore()
        {
            var run = SceneRun.Run("StaubliLasman.xml", xml =>
            {
                // Prime, Cut2, then the approach as the program's task.
                var operations = xml.Descendants("Operation").ToArray();
                // The array keeps references to the removed elements, so operations[1] can be put
                // back after operations[4].
                operations.Take(3).Remove();
                operations[4].AddAfterSelf(operations[1]);
            });

            // When only the priming operation comes before it, the cut's first point gets the
            // TOOLON event and then a split marker.
            Assert.Contains("Cut2 point 1: before [ToolOn(TOOLON) StaubliLasmanLogicOperationSplit(POINTCOUNT=1,3,1)] inline [] after []", run.Output);
            Assert.Equal(new[] { "output/PART.txt" }, run.Result.Files);
        }

        [Fact]
        public void LasmanReportsASecondToolFrameOrUserFrameAndPostsOn()
        {
            var run = SceneRun.Run("StaubliLasman.xml", xml =>
            {
                // Tool 2 is added to the cell, and Cut2 is moved onto tool 2 and user frame 2.
                xml.Element("Cell").Add(new XElement("Tool", new XAttribute("number", "2"), new XAttribute("name", "Nozzle")));
                var cut2 = xml.Descendants("Operation").First(o => (string)o.Attribute("name") == "Cut2");
                cut2.SetAttributeValue("tool", "2");
                cut2.SetAttributeValue("userFrame", "2");
            });

            // Both errors are reported, yet posting goes on and PART.txt is still written.
            Assert.Contains("ERROR: A Lasman program can only contain one Tool Frame", run.Output);
            Assert.Contains("ERROR: A Lasman program can only contain one User Frame", run.Output);
            Assert.Equal(new[] { "output/PART.txt" }, run.Result.Files);
        }
    }
}
