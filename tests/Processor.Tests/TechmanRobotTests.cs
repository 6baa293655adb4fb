/*
 * Runs the Techman.xml scene through SceneRun, sometimes editing its XML first through a callback,
 * then checks the files the run reports, the host's messages or the console output. File turns a
 * reported name into a full path under run.Folder by matching the part after "-Pick_part/", with
 * backslashes normalised so either separator matches. Switch builds one such edit, setting a
 * single attribute on the cell's TechmanRobotProcessorSwitches menu. Each test starts from a fresh
 * run, so no state passes between them.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Processor.Tests
{
    /// <summary>The TECHMAN job: the project folder of the post, the main processor's warnings and the process.</summary>
    public class TechmanRobotTests
    {
        /// <summary>
        /// Prefix for the dat, path, flow and prog files; TCP/ConfigData.xml and the project-level
        /// ConfigData.xml sit outside it.
        /// </summary>
        const string Project = "Projects/Pick_part/Projects/Pick_part/";

        /// <summary>A file written, by its path under the dated program folder.</summary>
        static string File(SceneRun run, string path) =>
            Path.Combine(run.Folder, run.Result.Files.Single(f => f.Replace('\\', '/').EndsWith("-Pick_part/" + path)));

        /// <summary>
        /// Single throws if the menu is missing or appears twice, so a scene without it fails the
        /// test instead of quietly leaving the switch unset.
        /// </summary>
        static Action<XElement> Switch(string field, string value) =>
            xml => xml.Element("Cell").Elements("Menu").Single(m => (string)m.Attribute("name") == "TechmanRobotProcessorSwitches").SetAttributeValue(field, value);

        [Fact]
        public void ThePostWritesTheProjectFolder()
        {
            var run = SceneRun.Run("Techman.xml");

            // The six files are the dat, path, flow and prog files plus the two ConfigData.xml
            // files checked at the end.
            Assert.Equal(6, run.Result.Files.Count);
            var dat = XElement.Load(File(run, Project + "Pick_part.dat"));
            var points = dat.Element("RobotPoints").Elements("Point").ToArray();
            // The plunge's first point closes the P nodes; the path's two points go to Path1; the retract is P4.
            Assert.Equal(new[] { "P1", "P2", "P3", "P4", "P5", "P6" }, points.Select(p => (string)p.Attribute("name")));
            // points[0] is P1: coordinate and tool_mode differ only in Z, 200 against 100.
            Assert.Equal("0.000,0.000,200.000,180.000,0.000,0.000", (string)points[0].Attribute("coordinate"));
            Assert.Equal("0.000,0.000,100.000,180.000,0.000,0.000", (string)points[0].Attribute("tool_mode"));
            Assert.Equal("10.000,20.000,30.000,40.000,50.000,60.000", (string)points[0].Attribute("joint_angle"));
            Assert.Equal("rmBase2", (string)points[4].Attribute("base"));
            // Each base reads as name|basedata|number: RobotBase comes first as number 0 with
            // all-zero data, then the scene's bases numbered 1 and 2.
            Assert.Equal(new[] { "RobotBase|0,0,0,0,0,0|0", "rmBase1|400.000,0.000,200.000,0.000,0.000,90.000|1", "rmBase2|0.000,500.000,200.000,0.000,0.000,0.000|2" },
                dat.Element("RobotBases").Elements("Base").Select(b => $"{b.Attribute("name").Value}|{b.Attribute("basedata").Value}|{b.Attribute("number").Value}"));

            // Only the two points sent to Path1 appear here, each as a coordinate element.
            var path = XElement.Load(File(run, Project + "Path1.path"));
            Assert.Equal("2", (string)path.Attribute("PointCount"));
            Assert.Equal(new[] { "50.000,50.000,100.000,180.000,0.000,0.000", "0.000,50.000,100.000,180.000,0.000,0.000" }, path.Elements("Point").Select(p => (string)p.Element("coordinate")));

            var flow = JObject.Parse(System.IO.File.ReadAllText(File(run, Project + "Pick_part.flow")));
            var nodes = flow["BaseObjectSingle"].ToArray();
            // Each node reads as parent>name>child; the chain opens from Start, and the last node
            // has no child, so its string ends in ">".
            Assert.Equal(new[] { "Start>rmP1>rmP2", "rmP1>rmP2>rmP3", "rmP2>rmP3>rmPath1", "rmP3>rmPath1>rmP4", "rmPath1>rmP4>rmP5", "rmP4>rmP5>rmP6", "rmP5>rmP6>" },
                nodes.Select(n => $"{n["ParentNode"]}>{n["Name"]}>{n["ChildNode"]}"));
            // Rapid moves are PTP with the PTP blend; B's own menu turns the linear blend off.
            Assert.Equal(new[] { "PTP YES 50", "LINE YES 20", "LINE YES 20", "Path1 YES 20", "LINE YES 20", "PTP YES 50", "LINE NO 20" },
                nodes.Select(n => n["ObjectNode"]).Select(o => $"{o["MotionCMD"] ?? o["FileName"]} {o["Blend"] ?? o["InitialPointBlend"]} {o["BlendValue"] ?? o["InitialPointBlendValue"]}"));
            // HMIFlowPoint is an x,y pair: the first node sits at 100,200 and the sixth at
            // 250,100.
            Assert.Equal(new[] { 100, 200 }, nodes[0]["HMIFlowPoint"].Select(v => (int)v));
            Assert.Equal(new[] { 250, 100 }, nodes[5]["HMIFlowPoint"].Select(v => (int)v));

            // The prog file holds only the XML declaration line.
            Assert.Equal(new[] { "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?>" }, System.IO.File.ReadAllLines(File(run, Project + "Pick_part.prog")));
            var tools = XElement.Load(File(run, "TCP/ConfigData.xml")).Element("TCPConfig").Elements("EndEffector").ToArray();
            Assert.Equal(new[] { "NOTOOL", "rmTool1", "rmTool2" }, tools.Select(t => (string)t.Element("Name")));
            // tools[2] is rmTool2; its GPTFF children are joined in document order.
            Assert.Equal("0.000 10.000 50.000 0.000 0.000 90.000", string.Join(" ", tools[2].Element("GPTFF").Elements().Select(e => e.Value)));
            Assert.True(System.IO.File.Exists(File(run, "Projects/Pick_part/ConfigData.xml")));
        }

        [Fact]
        public void WithoutPathNodesEveryPointIsAPointNode()
        {
            // Without path nodes, Path1's node becomes its two points, so seven nodes turn into
            // eight.
            var run = SceneRun.Run("Techman.xml", Switch("UsePathNodes", "0"));

            Assert.DoesNotContain(run.Result.Files, f => f.EndsWith(".path"));
            var flow = JObject.Parse(System.IO.File.ReadAllText(File(run, Project + "Pick_part.flow")));
            Assert.Equal(8, flow["BaseObjectSingle"].Count());
            Assert.All(flow["BaseObjectSingle"], n => Assert.Equal("Point", (string)n["NodeType"]));
        }

        [Fact]
        public void ZippingLeavesTheTwoArchives()
        {
            var run = SceneRun.Run("Techman.xml", Switch("ZipOutputFiles", "1"));

            // Zipping replaces every loose file; splitting on "-Pick_part/" keeps just the path
            // below the dated folder.
            Assert.Equal(new[] { "Projects/Pick_part.zip", "TCP.zip" }, run.Result.Files.Select(f => f.Replace('\\', '/').Split(new[] { "-Pick_part/" }, StringSplitOptions.None)[1]));
            using (var zip = ZipFile.OpenRead(File(run, "Projects/Pick_part.zip")))
                Assert.Equal(new[] { "ConfigData.xml", "Path1.path", "Pick_part.dat", "Pick_part.flow", "Pick_part.prog" }, zip.Entries.Select(e => e.Name).OrderBy(n => n, StringComparer.Ordinal));
            using (var zip = ZipFile.OpenRead(File(run, "TCP.zip")))
                Assert.Equal("ConfigData.xml", zip.Entries.Single().Name);
        }

        [Theory]
        [InlineData("Pick-part", "WARNING: Program name contains invalid characters in Pick-part", "ERROR: Program name contains invalid characters. Posting will be aborted.")]
        [InlineData("", "WARNING: Arc motion is not supported in A", "ERROR: Arc motion is not supported. Posting will be aborted.")]
        public void ThePostRefusesBadNamesAndArcs(string name, string warning, string error)
        {
            var run = SceneRun.Run("Techman.xml", xml =>
            {
                // An empty name selects the arc case: the fourth Point (index 3) becomes CIRCULAR.
                // In either case the warning comes first, then the error, and no file is written.
                if (name != "") xml.Descendants("Program").Single().SetAttributeValue("name", name);
                else xml.Descendants("Point").ElementAt(3).SetAttributeValue("move", "CIRCULAR");
            });

            Assert.Equal(new[] { warning, error }, run.Result.Host.Messages);
            Assert.Empty(run.Result.Files);
        }

        [Fact]
        public void TheProcessIsOfferedUnderFanucWithTheTechmanSubtype()
        {
            // The FANUC brand with the Techman Robot subtype must still select the Techman process
            // and its motion menu.
            var run = SceneRun.Run("Techman.xml", xml => { xml.SetAttributeValue("brand", "FANUC"); xml.SetAttributeValue("subtype", "Techman Robot"); });

            Assert.Contains("process: TechmanRobotDefaultProcess (Techman Robot Default)", run.Output);
            Assert.Contains("device menu: TechmanRobotMotionSettings", run.Output);
        }
    }
}
