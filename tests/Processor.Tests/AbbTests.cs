/*
 * Runs ABB scenes through SceneRun.Run and checks the RAPID module files they write, line by line.
 * Post runs a scene, applying an optional edit to its XML first. It returns the run and a reader
 * that finds a written file by its bare name. Menu builds such an edit, which puts a Menu element
 * with name/value attributes into the scene, so one scene file can be tested under different
 * switches and motion settings. Most tests compare whole modules, or their heads and tails,
 * against the exact lines expected; the rest count or search for particular instructions and host
 * messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Processor.Tests
{
    /// <summary>ABB: RAPID modules for the default, arc welding and force control processes, and the menus that shape them.</summary>
    public class AbbTests
    {
        /// <summary>Runs the scene and gives the lines of each file written, by file name.</summary>
        static (SceneRun Run, Func<string, string[]> Lines) Post(string scene, Action<XElement> edit = null)
        {
            // The edit may be null. The reader uses Single, so it throws when no written file, or
            // more than one, has that bare name, whatever folder it is in. As the split test
            // shows, Result.Files holds paths relative to run.Folder, such as
            // output/subs/P1S1.MOD.
            var run = SceneRun.Run(scene, edit);
            return (run, name => File.ReadAllLines(Path.Combine(run.Folder, run.Result.Files.Single(f => Path.GetFileName(f) == name))));
        }

        /// <summary>
        /// Builds an edit rather than editing, so it can be passed to Post or called inside a
        /// larger edit, as the program-name test does.
        /// </summary>
        static Action<XElement> Menu(string element, string menu, params string[] fieldsAndValues) => xml =>
        {
            // Only the first descendant with that element name gets the menu, and First throws if
            // the scene has none.
            var node = xml.Descendants(element).First();
            var e = new XElement("Menu", new XAttribute("name", menu));
            // fieldsAndValues must alternate name and value, so its length must be even; an odd
            // count makes i + 1 run past the end on the last name. A name given twice keeps its
            // later value.
            for (var i = 0; i < fieldsAndValues.Length; i += 2) e.SetAttributeValue(fieldsAndValues[i], fieldsAndValues[i + 1]);
            node.AddFirst(e);
        };

        /// <summary>
        /// The external axes part of every robtarget and jointtarget: six 9E9 values, which RAPID
        /// reads as axes not in use.
        /// </summary>
        const string NoAxes = "[9E9,9E9,9E9,9E9,9E9,9E9]";

        /// <summary>
        /// The default scene has two operations, A in wobj1 and B in wobj0, each with its own tool,
        /// so TOOL(1) and TOOL(2) are written as the tool changes. The arc is one MoveC that holds
        /// both its circle point and its end point, and the WaitTime event follows it.
        /// </summary>
        [Fact]
        public void TheDefaultProcessWritesAModuleWithItsMovesToolingAndPlacedEvents()
        {
            var (run, lines) = Post("AbbDefault.xml");

            // Assert.Equal on the two sequences checks count and order, so any extra, missing or
            // moved line fails the test.
            Assert.Equal(new[]
            {
                "MODULE P1", "", "  PROC P1()", "    ! Home", "    TOOL(1)",
                $"    MoveAbsJ [[0.00,0.00,0.00,0.00,90.00,0.00],{NoAxes}],[100.00,500,5000,1000],fine,tool1\\Wobj:=wobj0;",
                "    ! A", "    ! approach",
                $"    MoveJ [[100.00,0.00,300.00],[0,0,1,0],[0,-2,2,1],{NoAxes}],[100.00,500,5000,1000],fine,tool1\\Wobj:=wobj1;",
                $"    MoveL [[100.00,0.00,100.00],[0,0,1,0],[0,0,0,1],{NoAxes}],[20.00,500,5000,1000],fine,tool1\\Wobj:=wobj1;",
                "    TOOLON",
                $"    MoveC [[150.00,50.00,100.00],[0,0,1,0],[0,0,0,1],{NoAxes}],[[200.00,0.00,100.00],[0,0,1,0],[0,0,0,1],{NoAxes}],[20.00,500,5000,1000],fine,tool1\\Wobj:=wobj1;",
                "    WaitTime 0.5;",
                $"    MoveL [[200.00,0.00,300.00],[0,0,1,0],[0,0,0,1],{NoAxes}],[20.00,500,5000,1000],fine,tool1\\Wobj:=wobj1;",
                "    TOOLOFF", "    ! B", "    TOOL(2)",
                $"    MoveJ [[800.00,0.00,300.00],[0,0,1,0],[0,0,0,0],{NoAxes}],[100.00,500,5000,1000],fine,tool2\\Wobj:=wobj0;",
                $"    MoveL [[800.00,0.00,100.00],[0,0,1,0],[0,0,0,0],{NoAxes}],[20.00,500,5000,1000],fine,tool2\\Wobj:=wobj0;",
                "    TOOLON",
                $"    MoveL [[800.00,0.00,300.00],[0,0,1,0],[0,0,0,0],{NoAxes}],[20.00,500,5000,1000],fine,tool2\\Wobj:=wobj0;",
                "    TOOLOFF", "  ENDPROC", "ENDMODULE",
            }, lines("P1.MOD"));
        }

        [Fact]
        public void ArcWeldingSearchesThenWeldsWithTrackingOverLinesAndArcsInTheDisplacementFrameFound()
        {
            var (run, lines) = Post("AbbWelding.xml");
            // Closes each robtarget after its position: orientation quaternion, confdata, external
            // axes, then the closing bracket.
            var target = "[0,0,1,0],[0,0,0,0]," + NoAxes + "]";
            // Shared by every arc instruction: speed, seam data, weld data with its weave, zone
            // fine, tool, work object and tracking.
            var weld = "[10.00,500,5000,1000],seam1,weld1\\Weave:=weave1,fine,tool1\\Wobj:=wobj0\\Track:=track1;";

            // pd1 is declared in the module head. Search_1D stores the offset found between its
            // two targets in pd1. PDispSet pd1 applies it before the weld starts, and PDispOff
            // drops it after the retract.
            Assert.Equal(new[]
            {
                "MODULE W1", "  PERS pose pd1:=[[0,0,0],[1,0,0,0]];", "", "  PROC W1()", "    ! Touch",
                $"    Search_1D pd1,[[500.00,0.00,120.00],{target},[[500.00,0.00,60.00],{target},[10.00,500,5000,1000],tool1\\Wobj:=wobj0;",
                $"    MoveL [[500.00,0.00,200.00],{target},[50.00,500,5000,1000],fine,tool1\\Wobj:=wobj0;",
                "    ! Weld", "    PDispSet pd1",
                $"    MoveJ [[500.00,0.00,200.00],{target},[100.00,500,5000,1000],fine,tool1\\Wobj:=wobj0;",
                $"    ArcLStart [[500.00,0.00,100.00],{target},{weld}",
                $"    ArcL [[600.00,0.00,100.00],{target},{weld}",
                $"    ArcC [[650.00,50.00,100.00],{target},[[700.00,0.00,100.00],{target},{weld}",
                $"    ArcLEnd [[800.00,0.00,100.00],{target},{weld}",
                $"    MoveL [[800.00,0.00,200.00],{target},[50.00,500,5000,1000],fine,tool1\\Wobj:=wobj0;",
                "    PDispOff",
                "  ENDPROC", "ENDMODULE",
            }, lines("W1.MOD"));
        }

        [Fact]
        public void ForceControlPressesBetweenTheContactPoints()
        {
            var (run, lines) = Post("AbbForceControl.xml");
            var target = "[0,0,1,0],[0,0,0,0]," + NoAxes + "]";

            // Only the start instruction carries the force components (Fx 3, Fz -4) and the
            // threshold 5; the following press moves repeat just the threshold, and FCPressEnd has
            // no zone. Each of the two operations opens and closes its own press.
            Assert.Equal(new[]
            {
                "MODULE F1", "", "  PROC F1()", "    ! Line",
                $"    MoveJ [[400.00,0.00,200.00],{target},[100.00,500,5000,1000],fine,tool1\\Wobj:=wobj0;",
                "    ! Force control start (Fx:3, Fz:-4, ForceThreshold:5)",
                $"    FCPress1LStart [[400.00,0.00,100.00],{target},[10.00,500,5000,1000]\\Fx:=3\\Fz:=-4,5,fine,tool1\\Wobj:=wobj0;",
                $"    FCPressL [[500.00,0.00,100.00],{target},[10.00,500,5000,1000],5,fine,tool1\\Wobj:=wobj0;",
                "    ! Force control end",
                $"    FCPressEnd [[600.00,0.00,100.00],{target},[10.00,500,5000,1000],tool1\\Wobj:=wobj0;",
                $"    MoveL [[600.00,0.00,200.00],{target},[50.00,500,5000,1000],fine,tool1\\Wobj:=wobj0;",
                "    ! Arc",
                "    ! Force control start (Fx:3, Fz:-4, ForceThreshold:5)",
                $"    FCPress1LStart [[400.00,200.00,100.00],{target},[10.00,500,5000,1000]\\Fx:=3\\Fz:=-4,5,fine,tool1\\Wobj:=wobj0;",
                $"    FCPressC [[450.00,250.00,100.00],{target},[[500.00,200.00,100.00],{target},[10.00,500,5000,1000],5,fine,tool1\\Wobj:=wobj0;",
                "    ! Force control end",
                $"    FCPressEnd [[600.00,200.00,100.00],{target},[10.00,500,5000,1000],tool1\\Wobj:=wobj0;",
                "  ENDPROC", "ENDMODULE",
            }, lines("F1.MOD"));
        }

        [Fact]
        public void AMaximumNumberOfPointsSplitsTheProgramIntoSubModulesThatTheMainModuleCalls()
        {
            // MaximumNumberOfPointsPerFile 3 over the nine points of the default program (MoveAbsJ
            // 1, MoveJ 1, MoveL 1, MoveC 2, MoveL 1, then B's 3) gives 3 + 3 + 3, so three
            // sub-modules are named P1 + S + 1..3. ToolDataOutputType 1 is what makes the main
            // module declare the tooldata.
            var (run, lines) = Post("AbbDefault.xml", Menu("Cell", "AbbProcessorSwitches", "MaximumNumberOfPointsPerFile", "3", "SubprogramSuffix", "S", "MultiFileDirectory", "subs", "ToolDataOutputType", "1"));

            // The sub-modules go into the multi-file directory of the output folder.
            Assert.Equal(new[] { "output/P1.MOD", "output/subs/P1S1.MOD", "output/subs/P1S2.MOD", "output/subs/P1S3.MOD" }, run.Result.Files.Select(f => f.Replace('\\', '/')));
            // The declarations gathered in the sub-modules go into the main module.
            Assert.Equal(new[]
            {
                "MODULE P1",
                "  PERS tooldata tool1:=[TRUE,[[0.00,0.00,150.00],[1,0,0,0]],[1.00,[0,0,0],[1,0,0,0],0,0,0]];",
                "  PERS tooldata tool2:=[TRUE,[[0.00,0.00,200.00],[0.9659258,0,0.258819,0]],[1.00,[0,0,0],[1,0,0,0],0,0,0]];",
                "", "  PROC P1()", "    P1S1;", "    P1S2;", "    P1S3;", "  ENDPROC", "ENDMODULE",
            }, lines("P1.MOD"));
            // Three points a file; the end point of the arc stays on the line of its middle point.
            var second = lines("P1S2.MOD");
            // The second file starts at TOOLON because the first took home, approach and the first
            // MoveL. Its first move is the MoveC, which carries both arc points.
            Assert.Equal(new[] { "MODULE P1S2", "", "  PROC P1S2()", "    TOOLON" }, second.Take(4));
            Assert.StartsWith("    MoveC [[150.00,50.00,100.00]", second[4]);
            // The arc's end point is checked on the same line as its middle point, so an arc is
            // never cut between two files.
            Assert.Contains("[[200.00,0.00,100.00]", second[4]);
            Assert.Equal(new[] { "  ENDPROC", "ENDMODULE" }, second.Skip(second.Length - 2));
        }

        [Fact]
        public void ASplitWeldingProgramEndsEachModuleOnceAndDeclaresItsFramesInTheMainModule()
        {
            // No suffix or directory is given here, and the expected names use an underscore. The
            // welding scene has ten points (Search_1D 2, MoveL 1, MoveJ 1, ArcLStart 1, ArcL 1,
            // ArcC 2, ArcLEnd 1, MoveL 1), which split 4 + 4 + 2 into three sub-modules. pd1 stays
            // declared in the main module.
            var (run, lines) = Post("AbbWelding.xml", Menu("Cell", "AbbProcessorSwitches", "MaximumNumberOfPointsPerFile", "4"));

            Assert.Equal(new[] { "W1.MOD", "W1_1.MOD", "W1_2.MOD", "W1_3.MOD" }, run.Result.Files.Select(Path.GetFileName));
            Assert.Equal(new[] { "MODULE W1", "  PERS pose pd1:=[[0,0,0],[1,0,0,0]];", "", "  PROC W1()", "    W1_1;", "    W1_2;", "    W1_3;", "  ENDPROC", "ENDMODULE" }, lines("W1.MOD"));
            foreach (var file in new[] { "W1_1.MOD", "W1_2.MOD", "W1_3.MOD" })
            {
                // lines reads the file afresh on each call. Each sub-module must hold exactly one
                // ENDPROC and end on ENDPROC, ENDMODULE.
                Assert.Single(lines(file), l => l == "  ENDPROC");
                Assert.Equal(new[] { "  ENDPROC", "ENDMODULE" }, lines(file).Skip(lines(file).Length - 2));
            }
        }

        [Fact]
        public void MotionSettingsGiveSpeedZoneAccelerationAndMonitoringLines()
        {
            var (run, lines) = Post("AbbDefault.xml", Menu("Cell", "AbbMotionSettings",
                "CircularSpeedType", "1", "SpeedDataCustomVariableNameForCircularMotion", "vArc",
                "LinearZoneType", "1", "ZoneDataCustomVariableName", "zLin", "ZoneDataCustomTcpPathSize", "5", "ZoneDataCustomReorientationSize", "2.5",
                "IsAccelerationAndDecelerationOverrideEnabled", "True", "AccelerationAndDecelerationForJointMove", "50", "AccelerationAndDecelerationRampForLinearAndCircularMove", "80",
                "IsSingularityAvoidanceControlEnabled", "True", "SingularityAvoidanceControlType", "2",
                "IsJointConfigurationMonitoringEnabled", "True", "IsLinearConfigurationMonitoringEnabled", "True", "LinearConfigurationMonitoringLocation", "1", "LinearConfigurationMonitoringStatus", "1"));
            var module = lines("P1.MOD");

            // The custom zonedata is declared once; AccSet is written where it changes only.
            Assert.Equal(new[] { "MODULE P1", "  PERS zonedata zLin:=[FALSE,5.00,0.00,0.00,2.50,0.00,0.00];", "", "  PROC P1()",
                "    SingArea \\Off;", "    ConfJ \\On;", "    ! Home", "    ConfL \\Off;", "    TOOL(1)", "    AccSet 50,100;" }, module.Take(10));
            // Traced over the default program: MoveAbsJ (joint) gives 50,100; MoveJ keeps it; the
            // first MoveL gives 100,80, kept through MoveC and MoveL; B's MoveJ gives 50,100
            // again, and its MoveL gives 100,80. That makes four lines.
            Assert.Equal(new[] { "    AccSet 50,100;", "    AccSet 100,80;", "    AccSet 50,100;", "    AccSet 100,80;" }, module.Where(l => l.Contains("AccSet")));
            Assert.Equal(3, module.Count(l => l.Contains("ConfL")));
            // The default program has exactly four MoveL (two in A, two in B), so each of them
            // must use the custom zone, while the joint moves keep fine.
            Assert.Equal(4, module.Count(l => l.StartsWith("    MoveL") && l.Contains(",zLin,")));
            // The circular speed name replaces the speeddata in the MoveC, while its zone stays
            // fine.
            Assert.Contains(module, l => l.StartsWith("    MoveC") && l.EndsWith("],vArc,fine,tool1\\Wobj:=wobj1;"));
        }

        /// <summary>
        /// declarations is params, so each case lists however many lines it expects: four in the
        /// first case and two in the second. In the second case the tool data type 0 writes no
        /// tooldata.
        /// </summary>
        [Theory]
        // By value, and by reference written as a comment.
        [InlineData("1", "False", "0", "True", "False", "tool1", "wobj1",
            "  ! PERS wobjdata wobj0:=[FALSE,TRUE,\"\",[[0.00,0.00,0.00],[1,0,0,0]],[[0,0,0],[1,0,0,0]]];",
            "  ! PERS wobjdata wobj1:=[FALSE,TRUE,\"\",[[800.00,0.00,0.00],[0.7071068,0,0,0.7071068]],[[0,0,0],[1,0,0,0]]];",
            "  PERS tooldata tool1:=[TRUE,[[0.00,0.00,150.00],[1,0,0,0]],[1.00,[0,0,0],[1,0,0,0],0,0,0]];",
            "  PERS tooldata tool2:=[TRUE,[[0.00,0.00,200.00],[0.9659258,0,0.258819,0]],[1.00,[0,0,0],[1,0,0,0],0,0,0]];")]
        // The program name appended to the names.
        [InlineData("0", "False", "1", "False", "True", "tool1_P1", "wobj1_P1",
            "  PERS wobjdata wobj0_P1:=[FALSE,TRUE,\"\",[[0.00,0.00,0.00],[1,0,0,0]],[[0,0,0],[1,0,0,0]]];",
            "  PERS wobjdata wobj1_P1:=[FALSE,TRUE,\"\",[[800.00,0.00,0.00],[0.7071068,0,0,0.7071068]],[[0,0,0],[1,0,0,0]]];")]
        public void ToolAndWorkObjectDataAreNamedAndDeclaredAsTheSwitchesSay(string toolType, string toolComment, string wobjType, string wobjComment, string append,
            string tool, string wobj, params string[] declarations)
        {
            var (run, lines) = Post("AbbDefault.xml", Menu("Cell", "AbbProcessorSwitches", "ToolDataOutputType", toolType, "IsToolDataOutputAsComment", toolComment,
                "WorkObjectDataOutputType", wobjType, "IsWorkObjectDataOutputAsComment", wobjComment,
                "IsAppendProgramNameToToolDataEnabled", append, "IsAppendProgramNameToWorkObjectEnabled", append));
            var module = lines("P1.MOD");

            // The declarations are the lines between the MODULE line and the first blank line, so
            // a module with no declarations compares as empty.
            Assert.Equal(declarations, module.Skip(1).TakeWhile(l => l != ""));
            // The MoveJ to the approach point at x 100 shows the names the moves use: tool1 and
            // wobj1, or tool1_P1 and wobj1_P1 when the program name is appended.
            Assert.EndsWith($",{tool}\\Wobj:={wobj};", module.Single(l => l.StartsWith("    MoveJ [[100.00")));
        }

        [Fact]
        public void AnAppendedProgramNameHasItsSpacesAsUnderscoresAsInTheModuleName()
        {
            var (run, lines) = Post("AbbDefault.xml", xml =>
            {
                // Single requires the scene to hold exactly one Program element.
                xml.Descendants("Program").Single().SetAttributeValue("name", "Door 2");
                Menu("Cell", "AbbProcessorSwitches", "IsAppendProgramNameToToolDataEnabled", "True", "IsAppendProgramNameToWorkObjectEnabled", "True")(xml);
            });
            var module = lines("Door_2.MOD");

            // Door 2 gives the file Door_2.MOD, the module name Door_2 and the suffix _Door_2.
            Assert.Equal("MODULE Door_2", module[0]);
            Assert.EndsWith(",tool1_Door_2\\Wobj:=wobj1_Door_2;", module.Single(l => l.StartsWith("    MoveJ [[100.00")));
        }

        [Fact]
        public void DisplacementFramesAreAssignedInTheProcAndAnInvalidReferenceTakesTheStartNumber()
        {
            var (run, lines) = Post("AbbWelding.xml", xml =>
            {
                // xml.Element("Setup") is the root's first Setup, and its first Menu must already
                // exist. Declaration 0 turns the PERS pose in the module head into an assignment
                // at the start of the PROC, and start number 7 names the frame pd7.
                xml.Element("Setup").Element("Menu").SetAttributeValue("DisplacementFrameDeclaration", "0");
                xml.Element("Setup").Element("Menu").SetAttributeValue("DisplacementFrameStartNumber", "7");
                // A second weld refers to a weld, not to a touch sensing operation.
                var weld = xml.Descendants("Operation").Last();
                // new XElement(weld) copies the last operation with all its children, so Weld2 has
                // the same points as Weld.
                weld.AddAfterSelf(new XElement(weld) { Name = "Operation" });
                var second = xml.Descendants("Operation").Last();
                second.SetAttributeValue("name", "Weld2");
                second.SetAttributeValue("touchOperation", "Weld");
            });
            var module = lines("W1.MOD");

            Assert.Equal(new[] { "MODULE W1", "", "  PROC W1()", "    pd7:=[[0,0,0],[1,0,0,0]];", "    ! Touch" }, module.Take(5));
            // Weld uses pd7, and Weld2, whose reference is not a touch sensing operation, falls
            // back to the start number and uses pd7 too. That makes two PDispSet pd7.
            Assert.Equal(2, module.Count(l => l == "    PDispSet pd7"));
            // Host.Messages collects the text of both plain and sticky display messages, so either
            // kind satisfies this check.
            Assert.Contains("WARNING: Weld2 references an invalid operation. Default offset registry will be applied", run.Result.Host.Messages);
        }
    }
}
