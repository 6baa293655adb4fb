using System.IO;
using System.Linq;
using Xunit;

namespace Processor.Tests
{
    /// <summary>The TOSHIBA job: the program file with its GLOBAL, PROGRAM MAIN and DATA sections.</summary>
    public class ToshibaTests
    {
        [Fact]
        public void ThePostWritesTheMovesAndADataLineForEveryPoint()
        {
            var run = SceneRun.Run("Toshiba.xml");
            var lines = File.ReadAllText(Path.Combine(run.Folder, run.Result.Files.Single())).Replace("\r\n", "\n").Split('\n');

            Assert.Contains("process: ToshibaDefaultProcess (Toshiba)", run.Output);
            Assert.Equal(new[] { "GLOBAL", "DIM P(6) AS POINT", "PNUM = 6", "END", "PROGRAM MAIN", "TOOL = TL1", "MOVE P[1] WITH WORK = WK1",
                "MOVES P[2] WITH WORK = WK1", "MOVEC P[3] P[4] WITH WORK = WK1", "TOOL = TL2", "MOVE P[5] WITH WORK = WK2", "MOVES P[6] WITH WORK = WK2", "END", "DATA" }, lines.Take(14));
            Assert.Equal("TRANS TL2                   =     0.000,    10.000,   150.000,     0.000,     0.000,    90.000", lines[15]);
            Assert.Equal("TRANS WK2                   =     0.000,   400.000,   100.000,     0.000,     0.000,    90.000", lines[17]);
            // The arc's middle point P(3) has its line; J6 past 180 gives D, the other operation's configuration its letters.
            Assert.Equal(new[] { "POINT P(1)", "POINT P(2)", "POINT P(3)", "POINT P(4)", "POINT P(5)", "POINT P(6)" }, lines.Skip(18).Take(6).Select(l => l.Substring(0, 10)));
            Assert.Equal("POINT P(3)                  =    50.000,    50.000,     0.000,     0.000,     0.000,     0.000,     0.000,     0.000 / RANSS", lines[20]);
            Assert.EndsWith(" / RANSD", lines[18]);
            Assert.EndsWith(" / LBFDS", lines[22]);
        }
    }
}
