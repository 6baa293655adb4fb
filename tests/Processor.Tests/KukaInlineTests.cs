/*
 * Runs the KUKA inline scenes through SceneRun and checks the SRC and DAT files they write, mostly
 * by filtering each SRC with Moves down to moves, data activations, comments, waits, arc calls,
 * correction folds and macro calls, then comparing them in order. Each test loads one scene file,
 * may edit its XML or menu values before the run, then asserts on the lines read back with Lines,
 * which, with Menu, Cell and Operation, comes from KukaTests through the static import. Expected
 * lists are exact sequences, so an added, dropped or reordered line fails the test.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;
using static Processor.Tests.KukaTests;

namespace Processor.Tests
{
    /// <summary>The KUKA inline form posts: KUKA INLINE, inline arc welding and wire arc additive manufacturing.</summary>
    public class KukaInlineTests
    {
        /// <summary>The moves, the data they activate, the events and the tool changes of an SRC file, in order.</summary>
        static string[] Moves(string[] src) =>
            src.Where(l => Regex.IsMatch(l, @"^(PTP|LIN|CIRC|H70\(3,|[LP]DAT_ACT|; |;[A-Z][a-z]|WAIT |A10\(#ARC|;FOLD CORR|[A-Z_]+\(\)$)")).Select(l => l.TrimEnd()).ToArray();

        [Fact]
        public void TheInlinePostDeclaresEachPointInTheDatFileAndMovesToItInAFold()
        {
            var run = SceneRun.Run("KukaInline.xml");

            // Every move is preceded by its own PDAT_ACT or LDAT_ACT line, even when the data
            // repeats: LCPDAT1 is activated again before CIRC XP4,XP5 although LIN XP3 already
            // used it.
            Assert.Equal(new[]
            {
                "TORCH()", "PDAT_ACT=PPDAT1", "PTP XP1",
                "PDAT_ACT=PPDAT1", "PTP XP2",
                ";Plunge", "LDAT_ACT=LCPDAT1", "LIN XP3",
                "LDAT_ACT=LCPDAT1", "CIRC XP4,XP5", "PEN()",
                "LDAT_ACT=LCPDAT2", "LIN XP6 C_DIS", "WAIT SEC 0.5",
                "LDAT_ACT=LCPDAT2", "LIN XP7 C_DIS",
            }, Moves(Lines(run, "Part_1.SRC")));
            // The circular move also gets a fold that names its points as P4 and P5, without the X
            // prefix, and repeats the speed 0.02 m/s that the DAT declares for LCPDAT1 as VEL
            // 0.02.
            Assert.Contains(";FOLD CIRC P4 P5 Vel=0.02 m/s CPDAT1 Tool[1] Base[1];%{PE}%R 5.5.31,%MKUKATPBASIS,%CMOVE,%VCIRC,%P 1:CIRC, 2:P4, 3:P5, 4:, 6:0.02, 8:CPDAT1", Lines(run, "Part_1.SRC"));
            // The DAT file is compared whole. Each operation opens with a blank line and a
            // ;-----name----- header, and each point declaration is followed by its FDAT, except
            // XP4, the circle's middle point, whose end point's FP5 names P5 as POINT2. Only XP2,
            // the first Cartesian point, carries S and T, and the tool change shows as TOOL_NO 2
            // from FP6 on.
            Assert.Equal(new[]
            {
                "DEFDAT Part_1", "", ";-----Home-----",
                "DECL E6AXIS XP1={A1 0.0000,A2 -90.0000,A3 90.0000,A4 0.0000,A5 45.0000,A6 0.0000}",
                "DECL FDAT FP1={TOOL_NO 1,BASE_NO 1,IPO_FRAME #BASE,POINT2[] \" \",TQ_STATE FALSE}",
                "DECL PDAT PPDAT1={VEL 100,ACC 50,APO_DIST 10}",
                "", ";-----A-----",
                "DECL E6POS XP2={X 500.0000,Y 0.0000,Z 300.0000,A 180.0000,B 0.0000,C 180.0000,S 'B010',T 'B010010'}",
                "DECL FDAT FP2={TOOL_NO 1,BASE_NO 1,IPO_FRAME #BASE,POINT2[] \" \",TQ_STATE FALSE}",
                "DECL E6POS XP3={X 500.0000,Y 0.0000,Z 100.0000,A 180.0000,B 0.0000,C 180.0000}",
                "DECL FDAT FP3={TOOL_NO 1,BASE_NO 1,IPO_FRAME #BASE,POINT2[] \" \",TQ_STATE FALSE}",
                "DECL LDAT LCPDAT1={VEL 0.02,ACC 100,APO_DIST 1.5,APO_FAC 50,ORI_TYP #VAR,CIRC_TYP #BASE,JERK_FAC 50.0}",
                "DECL E6POS XP4={X 550.0000,Y 50.0000,Z 100.0000,A 180.0000,B 0.0000,C 180.0000}",
                "DECL E6POS XP5={X 600.0000,Y 0.0000,Z 100.0000,A 180.0000,B 0.0000,C 180.0000}",
                "DECL FDAT FP5={TOOL_NO 1,BASE_NO 1,IPO_FRAME #BASE,POINT2[] \"P5\",TQ_STATE FALSE}",
                "", ";-----B-----",
                "DECL E6POS XP6={X 800.0000,Y 0.0000,Z 100.0000,A 180.0000,B 0.0000,C 180.0000}",
                "DECL FDAT FP6={TOOL_NO 2,BASE_NO 1,IPO_FRAME #BASE,POINT2[] \" \",TQ_STATE FALSE}",
                "DECL LDAT LCPDAT2={VEL 0.05,ACC 100,APO_DIST 1.5,APO_FAC 50,ORI_TYP #VAR,CIRC_TYP #BASE,JERK_FAC 50.0}",
                "DECL E6POS XP7={X 900.0000,Y 0.0000,Z 100.0000,A 180.0000,B 0.0000,C 180.0000}",
                "DECL FDAT FP7={TOOL_NO 2,BASE_NO 1,IPO_FRAME #BASE,POINT2[] \" \",TQ_STATE FALSE}",
                "ENDDAT",
            }, Lines(run, "Part_1.DAT"));
        }

        [Fact]
        public void TheInlineWeldingPostSearchesTheSeamThenWeldsItWithTheCorrectionTheSearchMeasured()
        {
            var run = SceneRun.Run("KukaInlineWelding.xml");

            var src = Lines(run, "Seam.SRC");
            // src[3] is the fourth line of the file; the template path is compared character for
            // character, backslashes included.
            Assert.Equal("&PARAM TEMPLATE = C:\\KRC\\TP\\ArcTechAnalog\\Template\\VORGABE_Arc", src[3]);
            // Skip(1) drops the first filtered line so the check starts at PTP XP1. The search
            // emits its H70 call after its LIN and turns correction off; the weld turns 1D
            // correction on with CD1 before Arc On and off again after the first Arc Off, so the
            // second bead from XP10 to XP12 is written without correction.
            Assert.Equal(new[]
            {
                "PTP XP1",
                "; Touch Search Start 1, Var. 1",
                "LDAT_ACT=LCPDAT1", "LIN XP2 C_DIS", "H70(3,VCD1,XP2,ZPA0)", ";FOLD CORR OFF CONT;%{PE}%R 1.1.5,%MKUKATPTOUCHSENSE,%CCORR,%VOFF,%P 2:1",
                "LDAT_ACT=LCPDAT1", "LIN XP4",
                "; Arc On", "; Correction 1D, Var. 1", ";FOLD CORR 1D CD1 CONT;%{PE}%R 1.1.5,%MKUKATPTOUCHSENSE,%CCORR,%V1DIM,%P 2:CD1, 3:1",
                "LDAT_ACT=LCPDAT2", "LIN XP5", "A10(#ARC_STRT)",
                "LDAT_ACT=LCPDAT2", "LIN XP6",
                "LDAT_ACT=LCPDAT2", "LIN XP7",
                "; Arc Off", "LDAT_ACT=LCPDAT2", "LIN XP8", "A10(#ARC_OFF)",
                ";FOLD CORR OFF CONT;%{PE}%R 1.1.5,%MKUKATPTOUCHSENSE,%CCORR,%VOFF,%P 2:1",
                "LDAT_ACT=LCPDAT2", "LIN XP9",
                "; Arc On", "LDAT_ACT=LCPDAT2", "LIN XP10", "A10(#ARC_STRT)",
                "LDAT_ACT=LCPDAT2", "LIN XP11",
                "; Arc Off", "LDAT_ACT=LCPDAT2", "LIN XP12", "A10(#ARC_OFF)",
                "LDAT_ACT=LCPDAT2", "LIN XP13",
            }, Moves(src).Skip(1));
            // The switch call references weld data A10WW10 and the pre-off call references A10WW11
            // with end data A10EE; only their presence is checked, not where they stand.
            Assert.Contains("A10(#PRE_ARC_SWI,A_S_PARA_ACT,A10WW10,A_E_PARA_ACT,1)", src);
            Assert.Contains("A10(#PRE_ARC_OFF,A_S_PARA_ACT,A10WW11,A10EE,1)", src);
            var dat = Lines(run, "Seam.DAT");
            // The welding scene's start data lists eight analog values, ANA1 to ANA8.
            Assert.Contains("DECL W_STRT_T A10BS={GAS_PRE_T 0.2,START_T 0.1,ANA1 20,ANA2 5,ANA3 0.0,ANA4 0.0,ANA5 0.0,ANA6 0.0,ANA7 0.0,ANA8 0.0}", dat);
            // The weld data is matched by prefix, and Assert.Single requires each of A10WW10 and
            // A10WW11 to be declared exactly once.
            Assert.Single(dat, l => l.StartsWith("DECL W_WELD_T A10WW10={VEL 0.5,ANA1 22,ANA2 6,"));
            Assert.Single(dat, l => l.StartsWith("DECL W_WELD_T A10WW11={VEL 0.5,ANA1 22,ANA2 6,"));
        }

        [Fact]
        public void AWeldOnTwoArcsLoadsItsStartDataAndEndsOnTheSecondArcsEnd()
        {
            var run = SceneRun.Run("KukaInlineWelding.xml", xml =>
            {
                // The arc on goes on the first arc's middle point, the arc off on the second arc's end point.
                var points = Operation(xml, "Weld").Elements("Point").ToArray();
                // Point 0 is moved to 600,20,100 so that it lies on the first arc.
                points[0].SetAttributeValue("pos", "600,20,100");
                // The new contact point becomes index 2, shifting the old point 2 to index 3.
                points[1].AddAfterSelf(new XElement("Point", new XAttribute("pos", "630,10,100"), new XAttribute("rot", "0,180,0"), new XAttribute("feed", "20"), new XAttribute("flag", "Contact")));
                // Take(4) covers indexes 0 to 3 after the insertion: the moved point, the old
                // point 1, the inserted point and the old point 2, which together make two arcs.
                foreach (var p in Operation(xml, "Weld").Elements("Point").Take(4)) { p.SetAttributeValue("move", "CIRCULAR"); p.SetAttributeValue("motion", "CIRCULAR"); }
                // The even indexes taken are 0 and 2, the moved point and the inserted point, the
                // middle points of the two arcs.
                foreach (var p in Operation(xml, "Weld").Elements("Point").Where((p, i) => i % 2 == 0).Take(2)) p.SetAttributeValue("arcMiddle", "true");
            });

            var src = Lines(run, "Seam.SRC");
            // Only the lines after LIN XP9 are compared, so just the edited weld is checked: each
            // arc is one CIRC with two points, XP10,XP11 ending in the arc on and XP12,XP13 in the
            // arc off, and the operation leaves by a plain LIN XP14.
            Assert.Equal(new[]
            {
                "; Arc On", "LDAT_ACT=LCPDAT2", "CIRC XP10,XP11", "A10(#ARC_STRT)",
                "; Arc Off", "LDAT_ACT=LCPDAT2", "CIRC XP12,XP13", "A10(#ARC_OFF)",
                "LDAT_ACT=LCPDAT2", "LIN XP14",
            }, Moves(src).SkipWhile(l => l != "LIN XP9").Skip(1));
            // The line just before the first CIRC must be the PRE_ARC_ON call loading start data
            // A10BS, where the linear weld of the previous test has PRE_ARC_SWI.
            Assert.Equal("A10(#PRE_ARC_ON,A10BS,A_W_PARA_ACT,A_E_PARA_ACT,1)", src[System.Array.IndexOf(src, "CIRC XP10,XP11") - 1]);
        }

        [Fact]
        public void TheWireArcAdditiveManufacturingPostDepositsEachLayerBetweenAnArcOnAndAnArcOff()
        {
            var run = SceneRun.Run("KukaWireArcAdditiveManufacturing.xml");

            // The data activations count up from LCPDAT1 to LCPDAT5 as the moves go on, and the
            // second layer's arc off is the CIRC XP6,XP7 that ends its bead.
            Assert.Equal(new[]
            {
                "; Arc On", "LDAT_ACT=LCPDAT1", "LIN XP1", "A10(#ARC_STRT)",
                "LDAT_ACT=LCPDAT2", "LIN XP2",
                "; Arc Off", "LDAT_ACT=LCPDAT2", "LIN XP3", "A10(#ARC_OFF)",
                "LDAT_ACT=LCPDAT3", "LIN XP4",
                "; Arc On", "LDAT_ACT=LCPDAT3", "LIN XP5", "A10(#ARC_STRT)",
                "; Arc Off", "LDAT_ACT=LCPDAT4", "CIRC XP6,XP7", "A10(#ARC_OFF)",
                "LDAT_ACT=LCPDAT5", "LIN XP8",
            }, Moves(Lines(run, "Wall.SRC")));
            var dat = Lines(run, "Wall.DAT");
            // The filter keeps lines containing A10B or A10E; exactly one start and one end
            // declaration may match, each with only two analog values, not the eight of the
            // welding scene.
            Assert.Equal(new[]
            {
                "DECL W_STRT_T A10BS={GAS_PRE_T 0.2,START_T 0.1,ANA1 20,ANA2 5}",
                "DECL W_END_T A10EE={END_TI 0.3,BURNBACK_T 0.05,GAS_POST_T 1.5,ANA1_E 18,ANA2_E 4}",
            }, dat.Where(l => l.Contains("A10B") || l.Contains("A10E")));
            // Two weld data sets are declared, as many as the Arc On sections in the SRC above.
            Assert.Equal(new[] { "DECL W_WELD_T A10WW10={VEL 0.5,ANA1 22,ANA2 6}", "DECL W_WELD_T A10WW11={VEL 0.5,ANA1 22,ANA2 6}" }, dat.Where(l => l.Contains("A10WW")));
        }

        [Fact]
        public void EachEventIsWrittenOnceAroundTheFoldOfItsPoint()
        {
            // The menu sets activation condition 6 and deactivation condition 7 with the macros
            // SPINDLE_ON and SPINDLE_OFF.
            var run = SceneRun.Run("KukaInline.xml", Menu(xml => xml.Element("Setup"), "CommonToolingActivationSettings",
                "ToolingActivationDeactivationCondition", "1", "ToolingActivationCondition", "6", "ToolingDeactivationCondition", "7",
                "ToolingActivationMacro", "SPINDLE_ON", "ToolingDeactivationMacro", "SPINDLE_OFF"));

            var moves = Moves(Lines(run, "Part_1.SRC"));
            // SPINDLE_ON() stands right after PTP XP1, before the data activation of the second
            // point.
            Assert.Equal(new[] { "TORCH()", "PDAT_ACT=PPDAT1", "PTP XP1", "SPINDLE_ON()", "PDAT_ACT=PPDAT1", "PTP XP2" }, moves.Take(6));
            // SPINDLE_OFF() is the last filtered line, right after the final move LIN XP7.
            Assert.Equal(new[] { "LIN XP7 C_DIS", "SPINDLE_OFF()" }, moves.Skip(moves.Length - 2));
            // The on macro must appear exactly once, not at every point or fold.
            Assert.Single(moves, "SPINDLE_ON()");
        }

        [Theory]
        [InlineData("1", "%R 8.3.40", "DECL LDAT LCPDAT1={VEL 0.02,ACC 100,APO_DIST 1.5,APO_FAC 50,AXIS_VEL 0,AXIS_ACC 0,ORI_TYP #VAR,CIRC_TYP #BASE,JERK_FAC 50.0,GEAR_JERK 50.0,EXAX_IGN 0}")]
        public void TheFoldsAndDataFollowTheSystemSoftware(string software, string release, string firstLdat)
        {
            // With software value 1 the folds carry release 8.3.40 and each LDAT gains AXIS_VEL,
            // AXIS_ACC, GEAR_JERK and EXAX_IGN fields.
            var run = SceneRun.Run("KukaInline.xml", Menu(Cell, "KukaInlineProcessorSwitches", "KukaSystemSoftware", software));

            var folds = Lines(run, "Part_1.SRC").Where(l => l.StartsWith(";FOLD")).ToArray();
            // Six folds are expected, as many as the moves the first test lists.
            Assert.Equal(6, folds.Length);
            Assert.All(folds, f => Assert.Contains(release, f));
            Assert.Contains(firstLdat, Lines(run, "Part_1.DAT"));
        }

        [Fact]
        public void AnUnlistedSystemSoftwareWritesTheDeclarationsButNoMove()
        {
            // With the unlisted value 2 the SRC keeps only the tool call, comment, PEN() and wait,
            // with no move or data activation, while the DAT still declares the last point XP7.
            var run = SceneRun.Run("KukaInline.xml", Menu(Cell, "KukaInlineProcessorSwitches", "KukaSystemSoftware", "2"));

            Assert.Equal(new[] { "TORCH()", ";Plunge", "PEN()", "WAIT SEC 0.5" }, Moves(Lines(run, "Part_1.SRC")));
            Assert.Contains("DECL E6POS XP7={X 900.0000,Y 0.0000,Z 100.0000,A 180.0000,B 0.0000,C 180.0000}", Lines(run, "Part_1.DAT"));
        }

        [Fact]
        public void ASecondSearchRunsCorrectedByTheFirstAndTheWeldIsCorrected2DByBoth()
        {
            var run = SceneRun.Run("KukaInlineWelding.xml", xml =>
            {
                var points = Operation(xml, "Search and weld").Elements("Point").ToArray();
                // Three touch points are inserted after the fourth point: a start at 510,0,120 and
                // two contact points, which make a second search.
                points[3].AddAfterSelf(
                    new XElement("Point", new XAttribute("pos", "510,0,120"), new XAttribute("rot", "0,180,0"), new XAttribute("feed", "10"), new XAttribute("touch", "true")),
                    new XElement("Point", new XAttribute("pos", "510,20,120"), new XAttribute("rot", "0,180,0"), new XAttribute("feed", "10"), new XAttribute("flag", "Contact"), new XAttribute("touch", "true")),
                    new XElement("Point", new XAttribute("pos", "510,0,120"), new XAttribute("rot", "0,180,0"), new XAttribute("feed", "10"), new XAttribute("flag", "Contact"), new XAttribute("touch", "true")));
            });

            // Only comments, folds and H70 calls are kept, so the order of searches and
            // corrections is checked without the moves between them.
            var moves = Moves(Lines(run, "Seam.SRC")).Where(l => l.StartsWith(";") || l.StartsWith("H70")).ToArray();
            // The second search runs under CD1, the correction the first search measured, and
            // stores its result in VCD2; the weld then corrects in 2D with both.
            Assert.Equal(new[]
            {
                "; Touch Search Start 1, Var. 1", "H70(3,VCD1,XP2,ZPA0)", ";FOLD CORR OFF CONT;%{PE}%R 1.1.5,%MKUKATPTOUCHSENSE,%CCORR,%VOFF,%P 2:1",
                "; Touch Search Start 2, Var. 2", ";FOLD CORR 1D CD1 CONT;%{PE}%R 1.1.5,%MKUKATPTOUCHSENSE,%CCORR,%V1DIM,%P 2:CD1, 3:1",
                "H70(3,VCD2,XP5,ZPA0)", ";FOLD CORR OFF CONT;%{PE}%R 1.1.5,%MKUKATPTOUCHSENSE,%CCORR,%VOFF,%P 2:1",
                "; Arc On", "; Correction 2D, Var. 1/2",
            }, moves.Take(9));
            // Only the start of the 2D fold is checked.
            Assert.StartsWith(";FOLD CORR 2D CD1 CD2 CONT;", moves[9]);
        }
    }
}
