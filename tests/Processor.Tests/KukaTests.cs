/*
 * Runs the Kuka and KukaCamRob scenes and checks the SRC, DAT and CSV files written. Usually a
 * Menu element with chosen field values is first added to the cell or to an operation. Lines looks
 * a file up among the run's reported files by name, so a check fails if the file was not reported
 * or was reported twice. Menu builds an edit from alternating field and value arguments. Many
 * assertions find lines by fixed index or by offset from an anchor such as $TOOL=TOOL_DATA[2], so
 * they depend on the exact order of the lines written before it.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Processor.Tests
{
    /// <summary>The KUKA main and post processors, the CamRob post and the KUKA family's menus.</summary>
    public class KukaTests
    {
        /// <summary>
        /// Shortens SceneRun.Run; a missing edit is passed on as null.
        /// </summary>
        static SceneRun Run(string scene, Action<XElement> edit = null) => SceneRun.Run(scene, edit);

        /// <summary>
        /// Single throws if none or several reported files have that name. Reported paths are
        /// relative to run.Folder.
        /// </summary>
        internal static string[] Lines(SceneRun run, string file) =>
            File.ReadAllLines(Path.Combine(run.Folder, run.Result.Files.Single(f => Path.GetFileName(f) == file)));

        /// <summary>Sets menu values on the scene's element (cell, operation...).</summary>
        internal static Action<XElement> Menu(Func<XElement, XElement> at, string menu, params string[] fieldsAndValues) => xml =>
        {
            var element = new XElement("Menu", new XAttribute("name", menu));
            // Arguments are read in pairs, so an odd count throws IndexOutOfRangeException on the
            // last name. A repeated field name keeps its last value, since SetAttributeValue
            // replaces.
            for (var i = 0; i < fieldsAndValues.Length; i += 2) element.SetAttributeValue(fieldsAndValues[i], fieldsAndValues[i + 1]);
            // Add appends the menu after any children the target already has.
            at(xml).Add(element);
        };

        internal static XElement Cell(XElement xml) => xml.Element("Cell");

        internal static XElement Operation(XElement xml, string name) => xml.Descendants("Operation").Single(o => (string)o.Attribute("name") == name);

        [Fact]
        public void TheKukaPostWritesTheProgramWithTheMainProcessorsToolChangeAndToolingMacros()
        {
            var run = Run("Kuka.xml");

            // The whole file is compared line by line. SPINDLE1() comes before the base and tool
            // lines, the home move is a joint PTP, and SPINDLE_ON() follows it. Only the first
            // Cartesian PTP carries S and T. The arc writes its middle and end points in one CIRC
            // line. B's tool change is $TOOL=TOOL_DATA[2], followed directly by its first PTP.
            Assert.Equal(new[]
            {
                "DEF Part_1( )",
                "BAS (#INITMOV,0 )",
                "$ADVANCE=3",
                "SPINDLE1()",
                "$BASE=BASE_DATA[1]",
                "$TOOL=TOOL_DATA[1]",
                "PTP {A1 0.0000,A2 -90.0000,A3 90.0000,A4 0.0000,A5 45.0000,A6 0.0000,E1 0.0000}",
                "SPINDLE_ON()",
                "PTP {X 500.0000,Y 0.0000,Z 300.0000,A 180.0000,B 0.0000,C 180.0000,E1 100.0000,S 'B010',T 'B010010'}",
                "$VEL.CP=0.02",
                "LIN {X 500.0000,Y 0.0000,Z 100.0000,A 180.0000,B 0.0000,C 180.0000,E1 100.0000}",
                "CIRC {X 550.0000,Y 50.0000,Z 100.0000,A 180.0000,B 0.0000,C 180.0000,E1 100.0000},{X 600.0000,Y 0.0000,Z 100.0000,A 180.0000,B 0.0000,C 180.0000,E1 100.0000}",
                "DRILL()",
                "$TOOL=TOOL_DATA[2]",
                "PTP {X 800.0000,Y 0.0000,Z 300.0000,A 180.0000,B 0.0000,C 180.0000,E1 200.0000}",
                ";Drill",
                "WAIT SEC 0.5",
                "$VEL.CP=0.05",
                "LIN {X 800.0000,Y 0.0000,Z 100.0000,A 180.0000,B 0.0000,C 180.0000,E1 200.0000}",
                "SPINDLE_OFF(1)",
                "END",
            }, Lines(run, "Part_1.SRC"));
            // With the default switches only the SRC file is written.
            Assert.Single(run.Result.Files);
        }

        [Fact]
        public void TheCamRobPostWritesOneCsvPerTrimmingOperationAndCallsItFromTheProgram()
        {
            var run = Run("KukaCamRob.xml");

            // The program reaches named points XP1 to XP3 and calls CR_PROCESS_FILE with each
            // trimming operation's CSV, after the point it moves to.
            Assert.Equal(new[]
            {
                "DEF Trim( )", "BAS (#INITMOV,0 )", "$ADVANCE=0", "; Set the version for the user param source files:", "CR_iUSER_PARAMS_VERSION = 0", "",
                "PTP XP1", "PTP XP2", "CR_PROCESS_FILE(\"Trim1.CSV\", 1, -1, 0)", "PTP XP3", "CR_PROCESS_FILE(\"Trim2.CSV\", 1, -1, 0)", "END",
            }, Lines(run, "Trim.SRC"));
            // Index 3 of the DAT holds XP3's declaration. Unlike the Kuka scene's positions, it
            // has no E1 value.
            Assert.Equal("DECL E6POS XP3={X 800.0000,Y 0.0000,Z 300.0000,A 180.0000,B 0.0000,C 180.0000}", Lines(run, "Trim.DAT")[3]);
            // With the .DAT file written, the rows still go to the files the calls name.
            Assert.Equal(new[]
            {
                "1;800.0000;0.0000;100.0000;180.0000;0.0000;180.0000;2;0.05;1;12000;0;0;1;0.0;0.0;0;1;0;4",
                "2;850.0000;50.0000;100.0000;180.0000;0.0000;180.0000;3;0.05;1;12000;0;0;1;0.0;0.0;0;1;0;4",
                "3;900.0000;0.0000;100.0000;180.0000;0.0000;180.0000;4;0.05;1;12000;0;0;1;0.0;0.0;0;1;0;4",
            }, Lines(run, "Trim2.CSV"));
        }

        [Theory]
        // Disabled base and tool frames written as comments.
        [InlineData("0", "0", "True", ";$BASE={X 1000.0000,Y 0.0000,Z 0.0000,A 0.0000,B 0.0000,C 0.0000}", ";$TOOL={X 0.0000,Y 0.0000,Z 200.0000,A 0.0000,B 0.0000,C 0.0000}")]
        [InlineData("0", "0", "False")]
        // By value.
        [InlineData("2", "2", "False", "$BASE={X 1000.0000,Y 0.0000,Z 0.0000,A 0.0000,B 0.0000,C 0.0000}", "$TOOL={X 0.0000,Y 0.0000,Z 200.0000,A 0.0000,B 0.0000,C 0.0000}")]
        // Synchronized base, and the basic package.
        [InlineData("3", "0", "False", "$ACT_EX_AX=2", "$BASE=EK(MACHINE_DEF[3].ROOT,MACHINE_DEF[3].MECH_TYPE,BASE_DATA[1])")]
        [InlineData("4", "0", "False", "BAS (#BASE,1)")]
        public void BaseAndToolAreWrittenAsTheOutputTypesSay(string baseType, string toolType, string asComment, params string[] expected)
        {
            // Both comment flags take the same value. The kinematic system number 2 and machine
            // definition 3 appear only in the synchronized-base case, as $ACT_EX_AX=2 and
            // MACHINE_DEF[3].
            var run = Run("Kuka.xml", Menu(Cell, "KukaProcessorSwitches", "BaseOutputType", baseType, "ToolOutputType", toolType,
                "IsBaseFrameOutputAsComment", asComment, "IsToolFrameOutputAsComment", asComment, "ExternalBaseKinematicSystemNumber", "2", "MachineDefinitionNumber", "3"));

            // Skip(4) passes DEF, BAS, $ADVANCE and SPINDLE1(), and TakeWhile stops at the home
            // PTP. What remains is exactly the base and tool lines, which is empty for type 0 when
            // they are not written as comments.
            Assert.Equal(expected, Lines(run, "Part_1.SRC").Skip(4).TakeWhile(l => !l.StartsWith("PTP")));
        }

        [Theory]
        [InlineData("0", "PTP {X 500")]
        [InlineData("2", "BAS (#VEL_CP,0.02)")]
        public void TheFeedIsWrittenAsTheFeedOutputTypeSays(string feedType, string beforeFirstLine)
        {
            // By default $VEL.CP=0.02 comes before the first LIN. Type 0 writes no feed line, so
            // the line before is the PTP to X 500, while type 2 writes a BAS call instead.
            var lines = Lines(Run("Kuka.xml", Menu(Cell, "KukaProcessorSwitches", "FeedOutputType", feedType)), "Part_1.SRC").ToList();

            Assert.StartsWith(beforeFirstLine, lines[lines.FindIndex(l => l.StartsWith("LIN")) - 1]);
        }

        [Fact]
        public void MotionSettingsSetOnAnOperationWriteTheirBlockAndTheApproximationOfItsMoves()
        {
            var run = Run("Kuka.xml", Menu(x => Operation(x, "B"), "KukaMotionSettings", "JointPositioningType", "1", "LinearPositioningType", "1",
                "LinearPositioningCriterionType", "1", "OrientationControlType", "1", "IsApproximationEnabled", "True", "ApproximationOrientationParameter", "2.5",
                "IsJointVelocityAndAccelerationEnabled", "True", "JointAxisVelocity", "30", "JointAxisAcceleration", "40"));

            var lines = Lines(run, "Part_1.SRC");
            // b is B's tool change, and the offsets count from it. The axis velocity and
            // acceleration come right after it, the five orientation and approximation lines start
            // at b+13, and b+18 is B's first PTP.
            var b = Array.IndexOf(lines, "$TOOL=TOOL_DATA[2]");
            Assert.Equal(new[] { "$VEL_AXIS[1]=30", "$ACC_AXIS[1]=40" }, lines.Skip(b + 1).Take(2));
            Assert.Equal(new[] { "$ORI_TYPE=#VAR", "$APO.CDIS=0", "$APO.CORI=2.5", "$APO.CVEL=0", "$APO.CPTP=0" }, lines.Skip(b + 13).Take(5));
            Assert.EndsWith("E1 200.0000} C_PTP", lines[b + 18]);
            // B's PTP ends with C_PTP and its LIN with C_ORI.
            Assert.EndsWith("E1 200.0000} C_ORI", lines.Single(l => l.StartsWith("LIN {X 800")));
            // Operation A keeps the cell's settings: exact stops.
            Assert.EndsWith("E1 100.0000}", lines.Single(l => l.StartsWith("LIN {X 500")));
        }

        [Fact]
        public void StatusAndTurnAreWrittenInDecimalOnEveryPtpMoveWhenTheSwitchesSaySo()
        {
            var lines = Lines(Run("Kuka.xml", Menu(Cell, "KukaProcessorSwitches", "StatusAndTurnsOutputFormat", "1", "IsOutputStatusAndTurnsOnEveryPtpMoveEnabled", "True")), "Part_1.SRC");

            // The decimal S 2 and T 18 are the binary 'B010' and 'B010010' of the default output.
            // They are now written on both Cartesian PTPs instead of the first only.
            Assert.Equal(new[] { "E1 100.0000,S 2,T 18}", "E1 200.0000,S 2,T 18}" }, lines.Where(l => l.StartsWith("PTP {X")).Select(l => l.Substring(l.IndexOf("E1"))));
        }

        [Theory]
        // Disabled tool changes write no macro.
        [InlineData("1", "1", "", "SPINDLE_ON()", "PTP {X 800")]
        // The custom name takes the TCP.
        [InlineData("0", "0", "TC", "TC(1)", "TC(2)")]
        public void ToolChangesFollowTheSwitches(string outputType, string nameType, string customName, string afterHome, string beforeB)
        {
            // FirstToolChangeOutputCondition is 1 in both cases. lines[6] is SPINDLE_ON() when no
            // tool change macro is written. With the custom name it is TC(1), using the TCP
            // number.
            var lines = Lines(Run("Kuka.xml", Menu(Cell, "KukaProcessorSwitches", "ToolChangeOutputType", outputType, "ToolChangeMacroNameType", nameType, "ToolChangeMacroCustomName", customName, "FirstToolChangeOutputCondition", "1")), "Part_1.SRC").ToList();

            Assert.Equal(afterHome, lines[6]);
            // With disabled tool changes, B's first PTP is the line after the $TOOL line.
            // Otherwise the line before it is TC(2).
            Assert.StartsWith(beforeB, lines[lines.IndexOf("$TOOL=TOOL_DATA[2]") + (outputType == "1" ? 1 : -1)]);
        }

        [Fact]
        public void EnabledToolChangesAfterHomePutTheFirstToolChangeOnTheFirstTaskOperationOfAOneToolProgram()
        {
            var lines = Lines(Run("Kuka.xml", xml =>
            {
                // Giving B tool 1 and TCP 1 makes the whole program use one tool.
                Operation(xml, "B").SetAttributeValue("tool", "1");
                Operation(xml, "B").SetAttributeValue("tcp", "1");
                Menu(Cell, "KukaProcessorSwitches", "ToolChangeOutputType", "2", "FirstToolChangeOutputCondition", "1")(xml);
            }), "Part_1.SRC");

            // Skip(3) starts after DEF, BAS and $ADVANCE. The base, tool and home lines now come
            // before SPINDLE1(), which Single shows is written only once.
            Assert.Equal(new[] { "$BASE=BASE_DATA[1]", "$TOOL=TOOL_DATA[1]", "PTP {A1 0.0000,A2 -90.0000,A3 90.0000,A4 0.0000,A5 45.0000,A6 0.0000,E1 0.0000}", "SPINDLE1()", "SPINDLE_ON()" }, lines.Skip(3).Take(5));
            Assert.Single(lines, "SPINDLE1()");
        }

        [Fact]
        public void AnExternalAxisNotNamedTheKukaWayIsReportedAndPostingGoesOn()
        {
            var run = Run("Kuka.xml", xml =>
            {
                xml.Descendants("Joint").Single(j => (string)j.Attribute("name") == "E1").SetAttributeValue("name", "Rail1");
                // The joint format is renamed to match, so only the name itself is wrong.
                xml.Element("Setup").SetAttributeValue("jointFormat", "A1:0,A2:1,A3:2,A4:3,A5:4,A6:5,Rail1:6");
            });

            Assert.Contains("ERROR: Rail axis ID not valid: Rail1. The ID must follow Kuka convention: E1, E2, E3, E4, E5, E6.", run.Output);
            // Unlike the Igm axis error, the message is only printed and the program file is still
            // written.
            Assert.Single(run.Result.Files);
        }

        [Fact]
        public void AProgramLongerThanTheMaximumGoesOnInAFileTheFirstOneCalls()
        {
            // Four points per file splits the program, and DatFileOutput 1 writes the points as XP
            // names declared in DAT files.
            var run = Run("Kuka.xml", Menu(Cell, "KukaProcessorSwitches", "MaximumPointPerFile", "4", "DatFileOutput", "1"));

            var first = Lines(run, "Part_1.SRC");
            var second = Lines(run, "Part_1_2.SRC");
            // The arc's end point is the fifth point: the arc goes on in the second file, through its middle point.
            Assert.Equal(new[] { "SPINDLE1()", "$BASE=BASE_DATA[1]", "$TOOL=TOOL_DATA[1]", "PTP XP1", "SPINDLE_ON()", "PTP XP2", "$VEL.CP=0.02", "LIN XP3", "Part_1_2( )", "END" }, first.Skip(3));
            // The second file repeats the base, tool and velocity before it continues the arc as
            // CIRC XP4,XP5. Point numbering carries on from the first file.
            Assert.Equal(new[] { "DEF Part_1_2( )", "BAS (#INITMOV,0 )", "$ADVANCE=3", "$BASE=BASE_DATA[1]", "$TOOL=TOOL_DATA[1]", "$VEL.CP=0.02", "CIRC XP4,XP5" }, second.Take(7));
            // XP4 is the arc's middle point, at X 550, Y 50, declared in the second file's DAT.
            Assert.Equal("DECL E6POS XP4={X 550.0000,Y 50.0000,Z 100.0000,A 180.0000,B 0.0000,C 180.0000,E1 100.0000}", Lines(run, "Part_1_2.DAT")[1]);
        }

        [Fact]
        public void TheSinsunSubtypeLoadsItsMotionSettingsMenuAndHasNoPostOfItsOwn()
        {
            var run = Run("Kuka.xml", xml =>
            {
                xml.SetAttributeValue("subtype", "Sinsun");
                // The KUKA process and its events are not offered for this subtype.
                xml.Descendants("Event").Remove();
            });

            // The subtype's menu loads without a missing-file report, but posting reports the
            // brand unsupported and writes nothing.
            Assert.Contains("device menu: SinsunMotionSettings", run.Output);
            Assert.DoesNotContain("no menu file", run.Output);
            Assert.Contains("The code generation for this brand is not supported by the processor package currently loaded.", run.Output);
            Assert.Empty(run.Result.Files);
        }
    }
}
