/*
 * Posts Motoman scenes through SceneRun and checks the INFORM job files written to output/ for the
 * default, welding and wire arc additive processes. A test may edit the scene XML first, through
 * Menu to add menu attributes, RailAndTable to add external axes, or direct element edits, then
 * reads a job with Job, which drops the ///DATE line, and usually narrows it with Moves to the
 * instructions after NOP. Inputs the post rejects are checked through the host messages and the
 * list of written files instead of job lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.BaseClasses.Application.Types;
using Xunit;

namespace Processor.Tests
{
    /// <summary>Motoman: the INFORM jobs of the default, welding and wire arc additive manufacturing processes.</summary>
    public class MotomanTests
    {
        /// <summary>The lines of a job written to output/, the date left out.</summary>
        static string[] Job(SceneRun run, string name) =>
            File.ReadAllLines(Path.Combine(run.Folder, "output", name)).Where(l => !l.StartsWith("///DATE")).ToArray();

        /// <summary>The lines from the first operation comment to END.</summary>
        static string[] Moves(string[] job) => job.SkipWhile(l => l != "NOP").Skip(1).SkipWhile(l => l.StartsWith("SET LP000 ")).ToArray();

        /// <summary>Sets menu values ("Field=value;Field=value") at the cell or at the element of that name.</summary>
        static Action<XElement> Menu(string at, string menu, string values) => xml =>
        {
            // "Cell" selects the cell element; any other value selects the first descendant whose
            // name attribute matches, such as an operation or a setup, and First throws if none
            // does.
            var node = at == "Cell" ? xml.Element("Cell") : xml.Descendants().First(e => (string)e.Attribute("name") == at);
            // For "A=1;B=2" the new Menu gets the attributes A="1" and B="2"; a field named twice
            // makes XElement throw for the duplicate attribute.
            node.Add(new XElement("Menu", new XAttribute("name", menu),
                values.Split(';').Select(v => new XAttribute(v.Split('=')[0], v.Split('=')[1]))));
        };

        /// <summary>
        /// First throws when no operation has that name, so a misspelled name fails inside the
        /// scene edit.
        /// </summary>
        static XElement Operation(XElement xml, string name) => xml.Descendants("Operation").First(o => (string)o.Attribute("name") == name);

        /// <summary>
        /// Builds a manipulator with one joint; the group defaults to "1".
        /// </summary>
        static XElement Manipulator(string name, string joint, string axis, string group = "1") =>
            new XElement("Manipulator", new XAttribute("name", name), new XElement("Joint", new XAttribute("name", joint), new XAttribute("axis", axis), new XAttribute("group", group)));

        /// <summary>Adds a rail and a rotary table (its group given) to the cell and to the joint format.</summary>
        static Action<XElement> RailAndTable(string tableGroup) => xml =>
        {
            // The rail joint BS1_E1 and the table joint ST1_R1 are added as a linear and a rotary
            // manipulator; only the table takes the given group.
            xml.Element("Cell").Add(Manipulator("Rail", "BS1_E1", "Linear"), Manipulator("Table", "ST1_R1", "Rotary", tableGroup));
            var setup = xml.Element("Setup");
            // The two joints are mapped to indexes 6 and 7, after the robot's six.
            setup.SetAttributeValue("jointFormat", (string)setup.Attribute("jointFormat") + ",BS1_E1:6,ST1_R1:7");
            // Every point gets 1000 for the rail and 45 for the table, in joint-format order; the
            // tests later find them as BC00002=1000.000 and EC00002=45.000.
            foreach (var point in xml.Descendants("Point")) point.SetAttributeValue("joints", (string)point.Attribute("joints") + ",1000,45");
        };

        [Fact]
        public void TheDefaultPostWritesTheJobHeaderAndPositions()
        {
            var job = Job(SceneRun.Run("Motoman.xml"), "Job1.JBI");

            // The header is everything before the first operation comment 'Home: eleven positions
            // C00000 to C00010, Cartesian values with three decimals, and a second ///TOOL line
            // with RCONF before C00009.
            Assert.Equal(new[]
            {
                "/JOB", "//NAME Job1", "//POS", "///NPOS 11,0,0,0,0,0", "///POSTYPE BASE", "///RECTAN", "///TOOL 1",
                "C00000=0,0,0,0,0,0",
                "C00001=0,0,0,0,0,0",
                "C00002=500.000,0.000,100.000,180.000,0.000,0.000",
                "C00003=500.000,0.000,100.000,180.000,0.000,0.000",
                "C00004=500.000,0.000,100.000,180.000,0.000,0.000",
                "C00005=550.000,50.000,100.000,180.000,0.000,0.000",
                "C00006=600.000,0.000,100.000,180.000,0.000,0.000",
                "C00007=600.000,0.000,100.000,180.000,0.000,0.000",
                "C00008=600.000,0.000,300.000,180.000,0.000,0.000",
                "///TOOL 2", "///RCONF 1,1,1,1,0,0",
                "C00009=0,0,0,0,0,0",
                "C00010=800.000,100.000,300.000,180.000,0.000,0.000",
                "//INST", "///COMM BY-RALTEVIO", "///ATTR RO,RJ", "////FRAME BASE", "///GROUP1 RB1", "///LVARS 0,0,0,0,0,0,0", "NOP",
            }, job.TakeWhile(l => l != "'Home"));
        }

        [Fact]
        public void TheMainProcessorsEventsBecomeJobLines()
        {
            var job = Job(SceneRun.Run("Motoman.xml"), "Job1.JBI");

            // Each operation starts with its name as a comment line; tool calls such as TORCHA and
            // TORCHB come before the operation's first move, and events become CALL JOB, TIMER,
            // PAUSE and DOUT lines between the moves.
            Assert.Equal(new[]
            {
                "'Home", "CALL JOB:TORCHA", "MOVJ C00000 VJ=0.0",
                "'A", "CALL JOB:TOOLON", "MOVJ C00001 VJ=0.0", "MOVL C00002 V=50.0", "'start",
                "MOVL C00003 V=50.0", "MOVC C00004 V=50.0", "MOVC C00005 V=50.0", "MOVC C00006 V=50.0", "MOVL C00007 V=50.0",
                "MOVL C00008 V=100.0", "TIMER T=0.50", "PAUSE",
                "'B", "CALL JOB:TORCHB", "MOVJ C00009 VJ=0.0", "MOVL C00010 V=50.0",
                "CALL JOB:GRIP", "DOUT OT#(1) ON", "CALL JOB:TOOLOFF", "END",
            }, Moves(job));
        }

        [Fact]
        public void AMaximumOfPointsPerFileSplitsTheJobIntoCalledSubJobs()
        {
            // With at most four points per file the job is split into two sub-jobs, and Job1 only
            // calls them in order.
            var run = SceneRun.Run("Motoman.xml", Menu("Cell", "MotomanProcessorSwitches", "MaximumNumberOfPointsPerFile=4"));

            Assert.Equal(new[] { "Job1.JBI", "Job1_1.JBI", "Job1_2.JBI" }, run.Result.Files.Select(Path.GetFileName));
            Assert.Equal(new[] { "CALL JOB:Job1_1 UF#(0)", "CALL JOB:Job1_2 UF#(0)", "END" }, Moves(Job(run, "Job1.JBI")));
            var first = Job(run, "Job1_1.JBI");
            // The sub-jobs hold eight and three positions, the eleven of the unsplit job, and the
            // first one ends with MOVL C00007.
            Assert.Contains("///NPOS 8,0,0,0,0,0", first);
            Assert.Equal(new[] { "MOVL C00007 V=50.0", "END" }, Moves(first).Skip(Moves(first).Length - 2));
            var second = Job(run, "Job1_2.JBI");
            // Each sub-job writes its own header, named after its file.
            Assert.Equal(new[] { "/JOB", "//NAME Job1_2", "//POS", "///NPOS 3,0,0,0,0,0" }, second.Take(4));
            // The second sub-job numbers its positions again from C00000; its first move, at
            // V=100.0, is the unsplit job's MOVL C00008.
            Assert.Equal("MOVL C00000 V=100.0", Moves(second)[0]);
        }

        [Theory]
        [InlineData("user frames", "ERROR: Multi-user frame in a single job not supported")]
        [InlineData("rail", "ERROR: The base (rail) axes name used in the cell are not valid.")]
        [InlineData("rotary", "ERROR: The station (rotary) axes name used in the cell are not valid.")]
        [InlineData("robots", "with a multi-robot program. We do not support this configuration")]
        public void InvalidInputStopsPosting(string fault, string message)
        {
            // Each case breaks the scene in one way; the post must report the message and write no
            // file.
            var run = SceneRun.Run("Motoman.xml", xml =>
            {
                var cell = xml.Element("Cell");
                switch (fault)
                {
                    // Only operation B gets user frame 1.
                    case "user frames": Operation(xml, "B").SetAttributeValue("userFrame", "1"); break;
                    // The joint name RAIL1 lacks the BS prefix that RailAndTable's BS1_E1 has.
                    case "rail": cell.Add(Manipulator("Rail", "RAIL1", "Linear")); break;
                    // The joint name TABLE1 lacks the ST prefix that RailAndTable's ST1_R1 has.
                    case "rotary": cell.Add(Manipulator("Table", "TABLE1", "Rotary")); break;
                    case "robots":
                        cell.Add(new XElement("Manipulator", new XAttribute("name", "Robot2"), new XAttribute("robot", "true")));
                        // The second robot is added together with ReferenceFrameOfRobot=1.
                        Menu("Cell", "MotomanProcessorSwitches", "ReferenceFrameOfRobot=1")(xml);
                        break;
                }
            });

            // Messages are matched by substring, so only the fragment in the row must appear.
            Assert.Contains(run.Result.Host.Messages, m => m.Contains(message));
            Assert.Empty(run.Result.Files);
        }

        [Theory]
        [InlineData("0", "PGM_12.JBI", true)]
        [InlineData("2", "Program_12.JBI", false)]
        public void LongJobNamesAreShortenedAndWarnedAboutByControllerType(string controllerType, string file, bool warns)
        {
            var run = SceneRun.Run("Motoman.xml", xml =>
            {
                // "Program 12" has ten characters and a space; both expected file names replace
                // the space with an underscore, type 0 also shortens the name to PGM_12 and warns
                // about the eight-character limit, and type 2 keeps Program_12 without warning.
                xml.Descendants("Program").First().SetAttributeValue("name", "Program 12");
                Menu("Cell", "MotomanProcessorSwitches", "ControllerType=" + controllerType)(xml);
            });

            Assert.Equal(file, Path.GetFileName(run.Result.Files.Single()));
            Assert.Equal(warns, run.Result.Host.Messages.Contains("WARNING: A maximum of 8 characters can be used for a job name."));
        }

        /// <summary>
        /// In the OutputMotionParametersOnlyWhenValuesChange row, C00002 keeps V=50.0 and C00003,
        /// at the same speed, is written without it.
        /// </summary>
        [Theory]
        [InlineData("Cell", "MotomanProcessorSwitches", "RobotOutputFormat=1;J1DegToPulseFactor=100;J1ZeroPulseValue=5", "///POSTYPE PULSE", "C00001=1005,0,0,0,0,0")]
        [InlineData("Cell", "MotomanProcessorSwitches", "ReferenceFrameOfRobot=2", "///POSTYPE USER", "///USER 0", "////FRAME USER 0")]
        [InlineData("Cell", "MotomanProcessorSwitches", "JobComment=WELD CELL 3;JobFilePermissionAttribute=2;IsJobDestroyAttributeEnabled=True", "///COMM WELD CELL 3", "///ATTR JD,RW,RJ")]
        [InlineData("Cell", "MotomanProcessorSwitches", "ControllerType=1", "///RCONF 1,1,1,1,0,0,0,0", "///LVARS 0,0,0,0,0,0,0,0")]
        [InlineData("Cell", "MotomanProcessorSwitches", "IsToolFrameOutputAsComment=True", "'TOOL FRAME 2", "' X=0.000")]
        [InlineData("Cell", "MotomanMotionSettings", "JointSpeed=25;IsJointPositionLevelEnabled=True;JointPositionLevel=3", "MOVJ C00000 VJ=25.0 PL=3")]
        [InlineData("Cell", "MotomanMotionSettings", "LinearMotionApproximation=1;LinearPositionLevelValue=2", "MOVL C00002 V=50.0 PL=2")]
        [InlineData("Cell", "MotomanMotionSettings", "LinearMotionApproximation=2;LinearPositionDistance=1.5", "MOVL C00002 V=50.0 PD=1.5")]
        [InlineData("Cell", "MotomanMotionSettings", "IsPositionAngularSpeedEnabled=True;PositionAngularSpeed=30", "MOVL C00002 VR=30.0")]
        [InlineData("Cell", "MotomanMotionSettings", "OutputMotionParametersOnlyWhenValuesChange=True", "MOVL C00002 V=50.0", "MOVL C00003")]
        // An operation's own approximation wins over the cell's.
        [InlineData("A", "MotomanMotionSettings", "LinearMotionApproximation=1;LinearPositionLevelValue=4", "MOVL C00002 V=50.0 PL=4")]
        public void MenuValuesReachTheLines(string at, string menu, string values, params string[] lines)
        {
            var job = Job(SceneRun.Run("Motoman.xml", Menu(at, menu, values)), "Job1.JBI");

            // Lines are looked for anywhere in the job, so a row proves presence, not position or
            // order.
            foreach (var line in lines) Assert.Contains(line, job);
        }

        [Theory]
        [InlineData("1", "///GROUP1 RB2,BS1,ST1", "MOVL C00002 BC00002 EC00002 V=50.0")]
        [InlineData("2", "///GROUP2 ST1", "SMOVL C00002 BC00002 V=50.0 +MOVJ EC00002")]
        public void RobotNumberRailsAndTablesFormTheControlGroups(string tableGroup, string group, string move)
        {
            var job = Job(SceneRun.Run("Motoman.xml", xml =>
            {
                // Prefixing every cell joint with RB2_ and rewriting the joint format to match
                // makes the job's robot group RB2.
                foreach (var joint in xml.Element("Cell").Descendants("Joint")) joint.SetAttributeValue("name", "RB2_" + (string)joint.Attribute("name"));
                xml.Element("Setup").SetAttributeValue("jointFormat", "RB2_J1:0,RB2_J2:1,RB2_J3:2,RB2_J4:3,RB2_J5:4,RB2_J6:5");
                RailAndTable(tableGroup)(xml);
            }), "Job1.JBI");

            // Table group 1 puts rail and table in GROUP1 with the robot, so one MOVL carries C,
            // BC and EC positions; group 2 gives the table its own GROUP2, and the move becomes
            // SMOVL with a +MOVJ for the table.
            Assert.Contains(group, job);
            // 1000 and 45 are the values RailAndTable appended to every point, written here for
            // the third position with three decimals.
            Assert.Contains("BC00002=1000.000", job);
            Assert.Contains("EC00002=45.000", job);
            Assert.Contains(move, job);
        }

        [Fact]
        public void TheWeldingPostWritesTouchSensingArcWeavingAndShift()
        {
            var job = Job(SceneRun.Run("MotomanWelding.xml"), "Weld1.JBI");

            Assert.Contains("///NPOS 8,0,0,1,0,0", job);
            Assert.Contains("P0200=0,0,0,0,0,0", job);
            Assert.Contains("///LVARS 0,0,0,0,12,0,0", job);
            // The touch operation T1 calls MACRO1 with its three search positions, zeroes elements
            // 4 to 6 of P0200, and adds the result through LP0001 to LP0000 and copies it into
            // LP0010; the weld W1 applies LP0010 with SFTON and ends it with SFTOF after its last
            // move.
            Assert.Equal(new[]
            {
                "'T1", "MACRO1 MJ#(5) ARGF1 ARGFC00000 ARGFC00001 ARGFC00002 ARGF1 ARGF2",
                "SETE P0200 (4) 0", "SETE P0200 (5) 0", "SETE P0200 (6) 0", "SET LP0001 P0200", "ADD LP0000 LP0001", "SET LP0010 LP0000",
                "'W1", "SFTON LP0010", "MOVJ C00003 VJ=0.0", "TIMER T=0.50", "MOVL C00004 V=20.0", "ARCON ASF#(3)", "WVON WEV#(2)",
                "MOVL C00005 V=10.0", "MOVL C00006 V=10.0", "WVOF", "ARCOF", "MOVL C00007 V=20.0", "SFTOF", "END",
            }, Moves(job));
            // Moves skips the SET LP000 line after NOP, so it is checked here on its own as the
            // first instruction after NOP.
            Assert.Equal("SET LP000 P0200", job[Array.IndexOf(job, "NOP") + 1]);
        }

        /// <summary>
        /// WeldingType=2 wraps the weld in COMARCON and COMARCOF, and WeldOffTimer=1 adds TIMER
        /// T=1.00 after ARCOF; ShiftOutputType 2 writes SSFTON, while 0 writes no shift line.
        /// </summary>
        [Theory]
        [InlineData("W1", "MotomanWeldingAuxiliaryMenu", "WeldingType=2;ArcOnMethod=0;WeldOnTimer=0;WeldOffTimer=1", "MOVJ C00003 VJ=0.0", "MOVL C00004 V=20.0", "ARCON",
            "COMARCON WEV#(2) U/D=240 L/R=1", "MOVL C00005 V=10.0", "MOVL C00006 V=10.0", "COMARCOF", "ARCOF", "TIMER T=1.00", "MOVL C00007 V=20.0")]
        [InlineData("Setup1", "MotomanWeldingProcessMenu", "ShiftOutputType=2", "'W1", "SSFTON LP0010", "MOVJ C00003 VJ=0.0")]
        [InlineData("Setup1", "MotomanWeldingProcessMenu", "ShiftOutputType=0", "'W1", "MOVJ C00003 VJ=0.0")]
        [InlineData("Setup1", "MotomanWeldingProcessMenu", "EulerOutputConvention=1", "C00000=500.000,0.000,120.000,0.000,90.000,-180.000")]
        public void WeldingMenusShapeTheWeld(string at, string menu, string values, params string[] lines)
        {
            var job = Job(SceneRun.Run("MotomanWelding.xml", Menu(at, menu, values)), "Weld1.JBI");

            // The lines are compared as one block starting at the first occurrence of lines[0]; if
            // lines[0] is missing, IndexOf returns -1, Skip(-1) starts at the top of the job and
            // the block does not match.
            Assert.Equal(lines, job.Skip(Array.IndexOf(job, lines[0])).Take(lines.Length));
        }

        [Fact]
        public void AWeldWithTouchSensingCountsItsTouchRegisterAndLendsItsShift()
        {
            // Marking T1 as WeldingWithTouchSensing leaves LVARS at 12, and the shift is taken
            // from LP0000 instead of LP0010.
            var job = Job(SceneRun.Run("MotomanWelding.xml", xml => Operation(xml, "T1").SetAttributeValue("application", "WeldingWithTouchSensing")), "Weld1.JBI");

            Assert.Contains("///LVARS 0,0,0,0,12,0,0", job);
            Assert.Contains("SFTON LP0000", job);
        }

        [Fact]
        public void TouchMacroArgumentsNameTheBasePositionsWithARail()
        {
            var job = Job(SceneRun.Run("MotomanWelding.xml", RailAndTable("1")), "Weld1.JBI");

            // With a rail, each search position argument ARGFC0000n is followed by its base
            // position ARGFBC0000n.
            Assert.Contains("MACRO1 MJ#(5) ARGF1 ARGFC00000 ARGFBC00000 ARGFC00001 ARGFBC00001 ARGFC00002 ARGFBC00002 ARGF1 ARGF2", job);
        }

        [Fact]
        public void AWeldReferencingATouchOperationOfAnotherProgramStopsPosting()
        {
            var run = SceneRun.Run("MotomanWelding.xml", xml =>
            {
                var program = xml.Descendants("Program").First();
                var touch = Operation(xml, "T1");
                touch.Remove();
                // T1 is moved into a new program Touch1 placed before the welding program, so W1
                // refers to a touch operation of another program; Touch1.JBI is still written, the
                // weld job is not.
                program.AddBeforeSelf(new XElement("Program", new XAttribute("name", "Touch1"), touch));
            });

            Assert.Contains("T1 referenced by W1 is not assigned to the Weld1. Posting will be stopped.", run.Result.Host.Messages);
            Assert.Equal(new[] { "Touch1.JBI" }, run.Result.Files.Select(Path.GetFileName));
        }

        [Fact]
        public void TheAdditivePostSwitchesTheArcOnAdditiveOperationsWithAbcAngles()
        {
            var job = Job(SceneRun.Run("MotomanWaam.xml"), "Part1.JBI");

            // Under the ABC convention this point reads 30, 90, -180, while the test without the
            // convention below expects 180, 0, 30 for the same point.
            Assert.Contains("C00001=650.000,0.000,100.000,30.000,90.000,-180.000", job);
            // Each layer gets ARCON after its first move and ARCOF after its last deposition move,
            // and the plain Move operation gets neither.
            Assert.Equal(new[]
            {
                "'L1", "MOVL C00000 V=20.0", "ARCON", "MOVL C00001 V=10.0", "MOVL C00002 V=10.0", "ARCOF", "MOVL C00003 V=20.0",
                "'L2", "MOVL C00004 V=20.0", "ARCON", "MOVL C00005 V=10.0", "ARCOF", "MOVL C00006 V=20.0",
                "'Move", "MOVL C00007 V=20.0", "MOVL C00008 V=20.0", "END",
            }, Moves(job));
        }

        [Fact]
        public void AUserPlacesTheAdditiveProcessArcOnEvent()
        {
            // The event sits on the last point of Move with index Enter.
            var job = Job(SceneRun.Run("MotomanWaam.xml", xml => Operation(xml, "Move").Elements("Point").Last().Add(
                new XElement("Event", new XAttribute("type", "ArcOn"), new XAttribute("index", "Enter"), new XAttribute("ArcOnCommand", "ARCON ASF#(2)")))), "Part1.JBI");

            // The event's command is written after that point's move, just before END.
            Assert.Equal(new[] { "'Move", "MOVL C00007 V=20.0", "MOVL C00008 V=20.0", "ARCON ASF#(2)", "END" }, Moves(job).SkipWhile(l => l != "'Move"));
        }

        [Fact]
        public void WithoutTheAbcConventionTheAdditivePostWritesTheBaseAngles()
        {
            var job = Job(SceneRun.Run("MotomanWaam.xml", Menu("Setup1", "MotomanWireArcAdditiveManufacturingProcessMenu", "EulerOutputConvention=0")), "Part1.JBI");

            Assert.Contains("C00001=650.000,0.000,100.000,180.000,0.000,30.000", job);
        }

        [Fact]
        public void TheAuxiliaryMenusRegisterForTheirApplicationTypes()
        {
            var run = SceneRun.Run("MotomanWelding.xml");

            // TouchSensing is printed by the first name of its value, Weld.
            Assert.Contains("auxiliary menu: Motoman Touch Sensing for Weld", run.Output);
            Assert.Contains("auxiliary menu: Motoman Welding for Welding", run.Output);
            Assert.Contains("auxiliary menu: Motoman Welding With Touch Sensing for WeldingWithTouchSensing", run.Output);
            // The text "no menu file" may not appear anywhere in the output.
            Assert.DoesNotContain("no menu file", run.Output);
        }
    }
}
