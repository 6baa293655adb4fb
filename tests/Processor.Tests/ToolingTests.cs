using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Processor.Tests
{
    /// <summary>Where the generic main processor puts tool changes and tooling, by activation mode and condition.</summary>
    public class ToolingTests
    {
        static string[] Events(string mode, string activation, string deactivation, System.Action<XElement> edit = null)
        {
            var run = SceneRun.Run("Tooling.xml", xml =>
            {
                var menu = xml.Element("Setup").Element("Menu");
                menu.SetAttributeValue("ToolingActivationDeactivationCondition", mode);
                menu.SetAttributeValue("ToolingActivationCondition", activation);
                menu.SetAttributeValue("ToolingDeactivationCondition", deactivation);
                edit?.Invoke(xml);
            });
            return run.Output.Split('\n').Select(l => l.Trim()).Where(l => l.Contains(" point ")).ToArray();
        }

        const string HomeToolChange = "Home point 1: before [ToolChange(TOOL(1))] inline [] after []";

        [Theory]
        // No tooling: the tool changes alone.
        [InlineData("0", "0", "0", HomeToolChange, "B point 1: before [ToolChange(TOOL(2))] inline [] after []")]
        // At the start and end of the file: on at the first operation with motion, off at the last.
        [InlineData("1", "6", "7", HomeToolChange, "A point 1: before [ToolOn(TOOLON)] inline [] after []",
            "B point 1: before [ToolChange(TOOL(2))] inline [] after []", "B point 6: before [] inline [] after [ToolOff(TOOLOFF)]")]
        // With the tool call: off before each tool change and on after it.
        [InlineData("2", "6", "7", HomeToolChange, "A point 1: before [ToolOn(TOOLON)] inline [] after []",
            "A point 6: before [] inline [] after [ToolOff(TOOLOFF)]", "B point 1: before [ToolChange(TOOL(2)) ToolOn(TOOLON)] inline [] after []",
            "B point 6: before [] inline [] after [ToolOff(TOOLOFF)]")]
        // At every path, around the contact points.
        [InlineData("3", "2", "3", HomeToolChange, "A point 3: before [ToolOn(TOOLON)] inline [] after []",
            "A point 5: before [] inline [] after [ToolOff(TOOLOFF)]", "B point 1: before [ToolChange(TOOL(2))] inline [] after []",
            "B point 3: before [ToolOn(TOOLON)] inline [] after []", "B point 5: before [] inline [] after [ToolOff(TOOLOFF)]")]
        // At every path, around the moves that are not rapid.
        [InlineData("3", "4", "5", HomeToolChange, "A point 2: before [ToolOn(TOOLON)] inline [] after []",
            "A point 6: before [] inline [] after [ToolOff(TOOLOFF)]", "B point 1: before [ToolChange(TOOL(2))] inline [] after []",
            "B point 2: before [ToolOn(TOOLON)] inline [] after []", "B point 6: before [] inline [] after [ToolOff(TOOLOFF)]")]
        public void ModesAndConditionsPlaceTheEvents(string mode, string activation, string deactivation, params string[] expected)
        {
            Assert.Equal(expected, Events(mode, activation, deactivation));
        }

        [Fact]
        public void ASingleToolProgramHasNoToolChangeAndTheMenuMacrosAreUsed()
        {
            var events = Events("3", "0", "1", xml =>
            {
                xml.Descendants("Operation").Last().SetAttributeValue("tool", "1");
                xml.Element("Setup").Element("Program").Add(new XElement("Menu", new XAttribute("name", "CommonToolingActivationSettings"), new XAttribute("ToolingActivationMacro", "SPINDLE ON")));
            });

            Assert.Equal(new[]
            {
                "A point 4: before [ToolOn(SPINDLE ON)] inline [] after []", "A point 6: before [] inline [] after [ToolOff(TOOLOFF)]",
                "B point 4: before [ToolOn(SPINDLE ON)] inline [] after []", "B point 6: before [] inline [] after [ToolOff(TOOLOFF)]",
            }, events);
        }
    }
}
