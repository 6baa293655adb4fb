/*
 * Checks jobs of the processor package itself rather than one brand's output. These are what
 * plugging registers, identical files under a comma decimal culture for each listed scene, the
 * generic main processor's tooling events, the message for a brand without a post, destination
 * folder handling, and how scene options reach the settings. Most checks read run.Result (package,
 * host messages, options, files) or the printed run.Output. Settings.Default is shared state: the
 * last check reloads it to see what was saved, then resets it.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Raltevio.Processor.Properties;
using Xunit;

namespace Processor.Tests
{
    /// <summary>The package's own jobs, each run from the start on a scene.</summary>
    public class PackageTests
    {
        [Fact]
        public void PluggingRegistersTheBrandMenusTheDelegatesAndTheOptions()
        {
            var run = SceneRun.Run("Fanuc.xml");

            var registered = run.Result.Package.ProcessorPackage;
            // The Fanuc scene registers its two device menus in this order.
            Assert.Equal(new[] { "FanucProcessorSwitches", "FanucMotionSettings" }, registered.DeviceMenus);
            Assert.DoesNotContain("no menu file", run.Output);
            Assert.Contains("delegates: pre True, main True, simulation True, post True", run.Output);
            var options = run.Result.Host.OptionList;
            // Five options, all in the Processor category, with their subcategories in the listed
            // order.
            Assert.Equal(5, options.Count);
            Assert.All(options, o => Assert.Equal("Processor", o.Category));
            Assert.Equal(new[] { "Post Processor", "Post Processor", "Editor", "Editor", "Warning" }, options.Select(o => o.SubCategory));
            Assert.Contains("option Processor/Post Processor/Always ask output file destination", run.Output);

            // A registered menu with no menu file is reported and stays unloaded.
            run = SceneRun.Run("Tooling.xml", xml => xml.SetAttributeValue("brand", "KAWASAKI"));
            Assert.Contains("menu KawasakiProcessorSwitches: no menu file, not loaded", run.Output);
            // Menus is read through the type itself, showing the unloaded menu was never added.
            Assert.False(Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.Menus.ContainsKey("KawasakiProcessorSwitches"));
        }

        [Theory]
        [InlineData("AbbDefault.xml")]
        [InlineData("AbbForceControl.xml")]
        [InlineData("AbbWelding.xml")]
        [InlineData("Crp.xml")]
        [InlineData("Fanuc.xml")]
        [InlineData("FanucWaam.xml")]
        [InlineData("FanucWelding.xml")]
        [InlineData("Hanwha.xml")]
        [InlineData("Hiwin.xml")]
        [InlineData("Igm.xml")]
        [InlineData("IgmWelding.xml")]
        [InlineData("KawasakiWelding.xml")]
        [InlineData("Kuka.xml")]
        [InlineData("KukaCamRob.xml")]
        [InlineData("KukaCnc.xml")]
        [InlineData("KukaInline.xml")]
        [InlineData("KukaInlineWelding.xml")]
        [InlineData("KukaWireArcAdditiveManufacturing.xml")]
        [InlineData("MotomanWelding.xml")]
        [InlineData("Panasonic.xml")]
        [InlineData("Sinumerik.xml")]
        [InlineData("SlimNachi.xml")]
        [InlineData("SlimOtcDaihen.xml")]
        [InlineData("SlimWelding.xml")]
        [InlineData("Toshiba.xml")]
        [InlineData("UniversalRobots.xml")]
        public void AMachineWithACommaAsItsDecimalMarkWritesTheSameFiles(string scene)
        {
            // Both runs stamp the same time: the package's own setting for that, off.
            Action<XElement> fixedTime = xml => xml.Element("Options").Add(new XElement("Setting", new XAttribute("name", "UseActualDateTime"), new XAttribute("value", "False")));
            // The same scene is run twice: once without a culture argument and once under de-DE,
            // whose decimal mark is a comma.
            var invariant = SceneRun.Run(scene, fixedTime);
            var comma = SceneRun.Run(scene, fixedTime, culture: "de-DE");

            // The file lists must match first, then each file is compared line by line.
            Assert.Equal(invariant.Result.Files, comma.Result.Files);
            foreach (var file in invariant.Result.Files)
                Assert.Equal(File.ReadAllLines(Path.Combine(invariant.Folder, file)), File.ReadAllLines(Path.Combine(comma.Folder, file)));
        }

        [Fact]
        public void GenericMainProcessorAddsToolChangesAndToolingAtEveryPath()
        {
            var run = SceneRun.Run("Tooling.xml");

            // Home and B each get a tool change before point 1, TOOL(1) and TOOL(2). A and B get
            // TOOLON before point 4 and TOOLOFF after point 6.
            Assert.Contains("Home point 1: before [ToolChange(TOOL(1))] inline [] after []", run.Output);
            Assert.Contains("A point 4: before [ToolOn(TOOLON)] inline [] after []", run.Output);
            Assert.Contains("A point 6: before [] inline [] after [ToolOff(TOOLOFF)]", run.Output);
            Assert.Contains("B point 1: before [ToolChange(TOOL(2))] inline [] after []", run.Output);
            Assert.Contains("B point 4: before [ToolOn(TOOLON)] inline [] after []", run.Output);
            Assert.Contains("B point 6: before [] inline [] after [ToolOff(TOOLOFF)]", run.Output);
        }

        [Fact]
        public void PostingForABrandWithoutPostProcessorWritesNothing()
        {
            var run = SceneRun.Run("Tooling.xml");

            // The unedited Tooling scene's brand has no post, so this message is the only one.
            Assert.Equal(new[] { "The code generation for this brand is not supported by the processor package currently loaded." }, run.Result.Host.Messages);
            Assert.Empty(run.Result.Files);
            // The output folder may exist, but it must hold no files.
            Assert.False(Directory.Exists(Path.Combine(run.Folder, "output")) && Directory.EnumerateFiles(Path.Combine(run.Folder, "output")).Any());
        }

        [Fact]
        public void AnInvalidDestinationFolderAsksForOneAndCancels()
        {
            // An empty destination folder is invalid, so the folder dialog opens, is answered with
            // cancel, and gives the two messages.
            var run = SceneRun.Run("Tooling.xml", SceneRun.Option("Destination folder", ""));

            Assert.Equal(new[] { "Invalid destination folder", "Posting canceled" }, run.Result.Host.Messages);
            Assert.Contains("[dialog] Select destination folder -> cancel", run.Output);
            Assert.Empty(run.Result.Files);

            // Always asking shows the dialog before any folder is tried.
            run = SceneRun.Run("Tooling.xml", SceneRun.Option("Always ask output file destination", "True"));
            // Only the cancel message appears, since no folder was tried before the dialog.
            Assert.Equal(new[] { "Posting canceled" }, run.Result.Host.Messages);
        }

        [Fact]
        public void SceneOptionsReachTheSettingsAndAreSaved()
        {
            var run = SceneRun.Run("Tooling.xml", xml =>
            {
                SceneRun.Option("Open editor", "True")(xml);
                SceneRun.Option("Display warning messages on file override", "False")(xml);
                xml.Element("Options").Add(new XElement("Setting", new XAttribute("name", "EditorApplication"), new XAttribute("value", "/bin/true")));
            });

            // Reload rereads the persisted values, so the asserts check what the run saved and not
            // just memory.
            Settings.Default.Reload();
            Assert.Equal("output", Settings.Default.DestinationFolder);
            Assert.False(Settings.Default.AlwaysAskOutputDestination);
            Assert.True(Settings.Default.OpenEditor);
            Assert.False(Settings.Default.DisplayWarningOnFileOverride);
            Assert.Equal("/bin/true", Settings.Default.EditorApplication);
            // Reset restores the defaults so later runs do not start from these saved values.
            Settings.Default.Reset();
        }
    }
}
