/*
 * Runs the Crp scene unchanged and checks three things: only CrpMotionSettings is registered as a
 * device menu, the default process is reported in the console output, and the Part1 file matches
 * line for line.
 */
using Xunit;

namespace Processor.Tests
{
    /// <summary>The CRP post: dispatched for the brand, MOVJ / MOVL lines with the motion settings, tooling from the default process's menu.</summary>
    public class CrpTests
    {
        [Fact]
        public void PostWritesMovesWithTheMotionSettingsAndTheToolingMacros()
        {
            var run = SceneRun.Run("Crp.xml");

            Assert.Equal(new[] { "CrpMotionSettings" }, run.Result.Package.ProcessorPackage.DeviceMenus);
            Assert.Contains("process: CrpDefaultProcess (Crp Default Process)", run.Output);
            // Orientation text shared by the moves made with tool 1.
            const string down = "Nx=1.0000000 Ny=0.0000000 Nz=0.0000000 Ox=0.0000000 Oy=-1.0000000 Oz=0.0000000 Ax=0.0000000 Ay=0.0000000 Az=-1.0000000";
            // Linear motion settings shared by the moves N2 to N4.
            const string linear = "MOVL VL=50 PL=2 ACC=60 DEC=65 TOOL=1 BASE=0 USE=1";
            const string zeros = "COUNT=0 J1=0 J2=0 J3=0 J4=0 J5=0 J6=0 J7=0 J8=0";
            // POINT= appears from the second linear move on (2, then 3). Switching to tool 2 at N5
            // changes USE, the speed and the orientation. The DOUT lines before and after the
            // moves are the tooling from the default process's menu.
            Assert.Equal(new[]
            {
                "DOUT OT#(1) ON",
                "MOVJ VL=30 PL=1 ACC=40 DEC=45 TOOL=1 BASE=0 USE=1 COUNT=0 J1=0.00 J2=-10.00 J3=20.00 J4=0.00 J5=45.00 J6=90.00 J7=0 J8=0 " + down + " Px=0.000 Py=0.000 Pz=300.000  E=1.00000 N1",
                linear + " " + zeros + " " + down + " Px=0.000 Py=0.000 Pz=100.000  E=1.00000 N2",
                linear + " POINT=2 " + zeros + " " + down + " Px=50.000 Py=50.000 Pz=100.000  E=1.00000 N3",
                linear + " POINT=3 " + zeros + " " + down + " Px=100.000 Py=0.000 Pz=100.000  E=1.00000 N4",
                "MOVL VL=100 PL=2 ACC=60 DEC=65 TOOL=2 BASE=0 USE=2 " + zeros + " Nx=0.0000000 Ny=1.0000000 Nz=0.0000000 Ox=-1.0000000 Oy=0.0000000 Oz=0.0000000 Ax=0.0000000 Ay=0.0000000 Az=1.0000000 Px=0.000 Py=0.000 Pz=50.000  E=1.00000 N5",
                "MOVJ VL=30 PL=1 ACC=40 DEC=45 TOOL=2 BASE=0 USE=2 COUNT=0 J1 10.000 J2 0.000 J3 0.000 J4 0.000 J5 90.000 J6 0.000 J7=0 J8=0 Nx=0.0 Ny=0.0 Nz=0.0 Ox=0.0 Oy=0.0 Oz=0.0 Ax=0.0 Ay=0.0 Az=0.0 Px=0.0 Py=0.0 Pz=0.0  E=1.00000 N6",
                "DOUT OT#(1) OFF",
            }, run.FileLines("Part1"));
        }
    }
}
