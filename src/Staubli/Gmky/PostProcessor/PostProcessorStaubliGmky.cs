/*
 * Extends the Staubli VAL3 post. After the base pre-output step, it adds one num array declaration
 * per Gmky process setting to the .dtx data document. Each array gets its value at key 0, read
 * from the program node's menu.
 */
using System;
using System.Xml.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Processor.Staubli.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Processor.Staubli.Default.PostProcessor;
using Raltevio.Processor.Staubli.Gmky.Processes.ProcessMenus;

namespace Raltevio.Processor.Staubli.Gmky.PostProcessor
{
    /// <summary>
    /// The VAL3 application of the Staubli post, with the Gmky process settings declared as num
    /// data in the .dtx, one entry each (nGmkyPower[0] ...), for the cell's programs to read.
    /// </summary>
    internal class PostProcessorStaubliGmky : PostProcessorStaubli
    {
        internal override void RunBeforeProgramOutput()
        {
            // The base step runs first, so the Gmky entries are added to whatever it left in
            // DtxXDocument.
            base.RunBeforeProgramOutput();
            // Each pair links a VAL3 data name to the menu getter that fills it. All nine getters
            // return int and are called with the cache on.
            var settings = new (string Name, Func<CbtNode, bool, int> Value)[]
            {
                ("nGmkyPower", StaubliGmkyProcessSettings.GetGmkyPower),
                ("nGmkyFrequency", StaubliGmkyProcessSettings.GetGmkyFrequency),
                ("nGmkyDutyRatio", StaubliGmkyProcessSettings.GetGmkyDutyRatio),
                ("nGmkyJobNum", StaubliGmkyProcessSettings.GetGmkyJobNum),
                ("nGmkyPressure", StaubliGmkyProcessSettings.GetGmkyPressure),
                ("nGmkyCurveNum", StaubliGmkyProcessSettings.GetGmkyCurveNum),
                ("nGmkyGapDis", StaubliGmkyProcessSettings.GetGmkyGapDis),
                ("nGmkyPosition", StaubliGmkyProcessSettings.GetGmkyPosition),
                ("nGmkyAuto", StaubliGmkyProcessSettings.GetGmkyAuto),
            };
            foreach (var setting in settings)
            {
                // The access attribute follows the processor switch: 0 gives "private" and any
                // other value gives "public".
                var xElemData = new XElement(NameSpaceDtx + "Data",
                    new XAttribute("name", setting.Name),
                    new XAttribute("access", StaubliProcessorSwitches.GetAccessAttributeValue(ProgramNode) == 0 ? "private" : "public"),
                    new XAttribute(NameSpaceXsi + "type", "array"),
                    new XAttribute("type", "num"),
                    new XAttribute("size", "0"));
                // The null-conditional calls mean nothing is added when the document has no root
                // or no Datas element.
                DtxXDocument.Root?.Element(NameSpaceDtx + "Datas")?.Add(xElemData);
                AddXElementWithSizeUpdate(DtxXDocument, NameSpaceDtx + "Data", "name", setting.Name,
                    new XElement(NameSpaceDtx + "Value", new XAttribute("key", "0"), new XAttribute("value", setting.Value(ProgramNode, true))));
            }
        }
    }
}
