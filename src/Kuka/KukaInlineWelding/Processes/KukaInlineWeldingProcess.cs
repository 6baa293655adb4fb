/*
 * Configures the KUKA inline welding process in its constructor. It sets a display name and id,
 * the post and main processor types it runs, the two process menus it loads by name and the five
 * weld events it adds.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Kuka.KukaInlineWelding.MainProcessor;
using Raltevio.Processor.Kuka.KukaInlineWelding.PostProcessor;
using Raltevio.Processor.Kuka.KukaInlineWelding.Processes.Events;
using Raltevio.Processor.Kuka.KukaInlineWelding.Processes.ProcessMenus;

namespace Raltevio.Processor.Kuka.KukaInlineWelding.Processes
{
    /// <summary>
    /// KUKA inline arc welding (ArcTech, TouchSense): the process that starts its main and post processor.
    /// </summary>
    [DataContract(Name = "KukaInlineWeldingProcess")]
    internal class KukaInlineWeldingProcess : PackageProcess, IBrandProcess.IKukaInlineProcess
    {
        public KukaInlineWeldingProcess()
        {
            // Id repeats the DataContract name above.
            Name = "Kuka Inline Welding";
            Id = "KukaInlineWeldingProcess";
            PostProcessorType = typeof(PostProcessorKukaInlineWelding);
            MainProcessorType = typeof(MainProcessorKukaInlineWelding);
            // The menu file names are the menu class names taken with nameof, so renaming either
            // class changes the string added here.
            ProcessMenuFileNames.Add(nameof(KukaInlineWeldingArcStartEndData));
            ProcessMenuFileNames.Add(nameof(KukaInlineWeldingArcWeldData));
            AddEventToMet(typeof(ArcOn));
            AddEventToMet(typeof(ArcOff));
            AddEventToMet(typeof(Correction));
            AddEventToMet(typeof(CorrectionOff));
            AddEventToMet(typeof(TouchSearch));
        }
    }
}
