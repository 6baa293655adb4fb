/*
 * Runs Cloos scene files through SceneRun and checks what each run produces: the USR program
 * lines, the ALPHA position lines, the console output and the host messages. Every test goes
 * through Post. Post replaces all the scene's Options settings with a single SharedDir that points
 * at the Scenes folder beside the test binaries. It then applies the test's optional edit and
 * reads the one .USR file and the one .ALPHA file as line arrays. The edit runs after SharedDir is
 * added, so a test can add further settings or change operations on top of it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Processor.Tests
{
    /// <summary>CLOOS: the default post (USR program and ALPHA positions), the main processor with tooling, and welding.</summary>
    public class CloosTests
    {
        /// <summary>
        /// Folder next to the test assembly. Post passes it as SharedDir, so the welding list
        /// catalogue is read from the test data shipped with the tests.
        /// </summary>
        static readonly string Catalogue = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scenes");

        /// <summary>Runs a Cloos scene with the welding list catalogue of the test data; returns the run and the USR and ALPHA lines.</summary>
        static (SceneRun Run, string[] Usr, string[] Alpha) Post(string scene, Action<XElement> edit = null)
        {
            var run = SceneRun.Run(scene, xml =>
            {
                // Every existing Setting is removed first, so the run sees SharedDir plus only
                // what the edit adds.
                xml.Element("Options").Elements("Setting").Remove();
                xml.Element("Options").Add(new XElement("Setting", new XAttribute("name", "SharedDir"), new XAttribute("value", Catalogue)));
                // The edit runs last, so it sees the scene with SharedDir already in place.
                edit?.Invoke(xml);
            });
            // Single throws unless exactly one result file ends with the extension. TrimEnd stops
            // a trailing line break from adding an empty last element. The split accepts LF or
            // CRLF endings, and blank lines inside the file are kept, as the "" entry in the
            // welding test shows.
            string[] Lines(string extension) => Regex.Split(File.ReadAllText(Path.Combine(run.Folder, run.Result.Files.Single(f => f.EndsWith(extension)))).TrimEnd(), "\r?\n");
            return (run, Lines(".USR"), Lines(".ALPHA"));
        }

        [Fact]
        public void DefaultPostWritesTheUsrProgramAndItsAlphaPositions()
        {
            var (_, usr, alpha) = Post("Cloos.xml");

            // Positions 4 and 99 appear in the program but are not checked in the ALPHA file
            // below.
            Assert.Equal(new[]
            {
                "! P1", "! Home", "$ (99)", "GP (1)", "! A", "GP (2)", "TOOLON", "GC (3,5)", "TOOLOFF", "GP (6)",
                "! B", "TOOLON", "GC (7)", "ARC (7,8,9)", "TOOLOFF", "GP (10)", "END",
            }, usr);
            // ALPHA lines come in pairs: a coordinate line, then an index line whose first field
            // is the position number. The 22 lines are eleven pairs. Elements 0–1 are position 1,
            // elements 4–5 are position 3, and the last pair, whose index starts with 09000,
            // closes the file.
            Assert.Equal(22, alpha.Length);
            Assert.Equal(new[] { "0.000,10.000,20.000,0.000,60.000,0.000,80,1,5", "00001,00100,00000,00001" }, alpha.Take(2));
            Assert.Equal(new[] { "500.000,0.000,100.000,180.000,0.000,180.000,2,10,3", "00003,00100,00000,00001" }, alpha.Skip(4).Take(2));
            Assert.Equal(new[] { "2,4711", "09000,00100,00000,00001" }, alpha.Skip(20));
        }

        [Fact]
        public void MainProcessorAddsTheDefaultProcessToolingEvents()
        {
            // Only the console output is used; the program files written by this run are ignored.
            var (run, _, _) = Post("Cloos.xml");

            // Output lines are trimmed, which also strips a trailing carriage return. Only lines
            // containing " point " are compared, so other console text can change without breaking
            // this test.
            Assert.Equal(new[]
            {
                "A point 2: before [ToolOn(TOOLON)] inline [] after []", "A point 4: before [] inline [] after [ToolOff(TOOLOFF)]",
                "B point 1: before [ToolOn(TOOLON)] inline [] after []", "B point 3: before [] inline [] after [ToolOff(TOOLOFF)]",
            }, run.Output.Split('\n').Select(l => l.Trim()).Where(l => l.Contains(" point ")));
        }

        [Fact]
        public void WeldingPostWritesArcsSeamTrackingFillerPassesSensingAndTheWeldingList()
        {
            var (_, usr, alpha) = Post("CloosWelding.xml");

            // Take(50) stops just after "PROC SENS", and the tail is checked separately through
            // the last five lines. This leaves the length of the sensing procedure between them
            // unpinned.
            Assert.Equal(new[]
            {
                "! W", "! W1", "$ (99)", "GP (1)", "GC (2)", "! Arc On: 5", "$ (5)", "SSPD (3,2)", "GC (3,4)", "! Arc Off", "SSPD (0,0)", "$ (99)", "GP (5)",
                "! W2", "! PASS ON: 2/20/200", "GP (6)", "ROOTON(1)", "GC (7)", "! Arc On: 6", "$ (6)", "GC (8)", "GC (9)", "! Arc Off", "ROOTOFF(1)", "$ (99)", "GP (10)",
                "! PASS OFF", "FILL(1,1,20,200)", "GP (6)", "GC (200)", "! Arc On: 6", "$ (6)", "GC (201)", "GC (202)", "! Arc Off", "$ (99)", "GP (10)",
                "FILL(1,2,21,203)", "GP (6)", "GC (203)", "! Arc On: 6", "$ (6)", "GC (204)", "GC (205)", "! Arc Off", "$ (99)", "GP (10)", "END",
                "", "PROC SENS",
            }, usr.Take(50));
            // The last two lines are one comment per welding list the program uses (5 and 6), with
            // values taken from the catalogue under SharedDir.
            Assert.Equal(new[] { "STORPOS (STP+1000,100,1,0)", "ENDP", "", "! Welding list 5: 180 A, 22 V", "! Welding list 6: 200 A, 24 V" }, usr.Skip(usr.Length - 5));
            // Position 7, where the reference pass starts, copied as reference positions 20 and 21 before the closing entry.
            Assert.Equal(new[]
            {
                "500.000,200.000,100.000,180.000,0.000,180.000,0,0,0", "00020,00100,00000,00001",
                "500.000,200.000,100.000,180.000,0.000,180.000,0,0,0", "00021,00100,00000,00001", "0,0", "09000,00100,00000,00001",
            }, alpha.Skip(20));
        }

        [Fact]
        public void CloosRegistersItsMenusWithTheirFiles()
        {
            var (run, _, _) = Post("CloosWelding.xml");

            var registered = run.Result.Package.ProcessorPackage;
            // Device menus are compared as an exact, ordered list. Process and auxiliary menu
            // registrations are only looked for in the console output.
            Assert.Equal(new[] { "CloosProcessorSwitches", "CloosMotionSettings" }, registered.DeviceMenus);
            Assert.Contains("process: CloosDefaultProcess (Cloos interface)", run.Output);
            Assert.Contains("process: CloosWeldingProcess (Cloos Welding)", run.Output);
            Assert.Contains("auxiliary menu: Cloos Welding for Welding", run.Output);
            Assert.Contains("auxiliary menu: Cloos Welding with Touch Sensing for WeldingWithTouchSensing", run.Output);
            Assert.DoesNotContain("no menu file", run.Output);
        }

        [Theory]
        // A touch sensing weld takes its list from its own menu.
        [InlineData("WeldingWithTouchSensing", "1", "! Arc On: 9", "$ (9)", "SSPD (3,2)")]
        // Seam tracking off: no SSPD.
        [InlineData("Welding", "0", "! Arc On: 5", "$ (5)", "GC (3,4)")]
        public void WeldingListAndSeamTrackingFollowTheMenus(string application, string seamTracking, params string[] expected)
        {
            // Both cases edit the first operation. Each sets its application, adds a touch sensing
            // menu with welding list 9, and sets UseSeamTracking on its CloosWeldingParameters
            // menu. Single throws if that menu is missing.
            var (_, usr, _) = Post("CloosWelding.xml", xml =>
            {
                var operation = xml.Descendants("Operation").First();
                operation.SetAttributeValue("application", application);
                operation.Add(new XElement("Menu", new XAttribute("name", "CloosWeldingWithTouchSensingAuxiliaryMenu"), new XAttribute("WeldingListNumber", "9")));
                operation.Elements("Menu").Single(m => (string)m.Attribute("name") == "CloosWeldingParameters").SetAttributeValue("UseSeamTracking", seamTracking);
            });

            // Skip(5) passes "! W", "! W1", "$ (99)", "GP (1)" and "GC (2)", landing on the first
            // arc start. With "Welding" the added menu is ignored and list 5 stays; with seam
            // tracking at 0, "GC (3,4)" directly follows "$ (5)".
            Assert.Equal(expected, usr.Skip(5).Take(3));
        }

        [Fact]
        public void AFillerWeldWithASecondWeldingPassIsNotExpanded()
        {
            // Adding a point to the last operation gives it a second welding pass.
            var (run, usr, alpha) = Post("CloosWelding.xml", xml =>
                xml.Descendants("Operation").Last().Add(new XElement("Point", new XAttribute("pos", "800,200,300"), new XAttribute("rot", "0,180,0"))));

            Assert.Contains("Error: CLOOS multi-layer only supports one welding pass per operation", run.Result.Host.Messages);
            Assert.DoesNotContain(usr, l => l.StartsWith("FILL"));
            // The pair before the closing one is position 11, so no reference copies such as 20
            // and 21 were written.
            Assert.Equal("00011,00100,00000,00001", alpha[alpha.Length - 3]);
        }

        [Fact]
        public void WithoutTheCatalogueFileTheUsrEndsWithTheSensingProcedure()
        {
            // CatalogueDirName "None" is added next to SharedDir. Without the catalogue no welding
            // list comments are appended, so ENDP of the sensing procedure is the last line.
            var (_, usr, _) = Post("CloosWelding.xml", xml => xml.Element("Options").Add(new XElement("Setting", new XAttribute("name", "CatalogueDirName"), new XAttribute("value", "None"))));

            Assert.Equal("ENDP", usr.Last());
        }
    }
}
