/*
 * Registers the wire arc additive manufacturing process. The constructor sets a display name from
 * resources and a fixed id, names the post processor and main processor types, and lists the
 * process menus. The class is a data contract and implements IBrandProcess.IKukaInlineProcess.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Kuka.WireArcAdditiveManufacturing;
using Raltevio.Processor.Kuka.WireArcAdditiveManufacturing.MainProcessor;
using Raltevio.Processor.Kuka.WireArcAdditiveManufacturing.PostProcessor;
using Raltevio.Processor.Kuka.WireArcAdditiveManufacturing.Processes.ProcessMenus;

namespace Raltevio.Processor.Kuka.WireArcAdditiveManufacturingProcess.Processes
{
    /// <summary>
    /// KukaWireArcAdditiveManufacturingProcess class.
    /// </summary>
    [DataContract(Name = "KukaWireArcAdditiveManufacturingProcess")]
    internal class KukaWireArcAdditiveManufacturingProcess : PackageProcess, IBrandProcess.IKukaInlineProcess
    {
        /// <summary>
        /// Instantiate a new <see cref="KukaWireArcAdditiveManufacturingProcess"/>.
        /// </summary>
        public KukaWireArcAdditiveManufacturingProcess()
        {
            Name = KukaWireArcAdditiveManufacturingResources.KukaWireArcAdditiveManufacturingProcessName;
            // The id is a fixed literal equal to the DataContract name, while Name comes from
            // resources.
            Id = "KukaWireArcAdditiveManufacturingProcess";

            PostProcessorType = typeof(PostProcessorKukaWireArcAdditiveManufacturing);

            MainProcessorType = typeof(MainProcessorKukaWireArcAdditiveManufacturing);

            // Menu file names without an extension: the two menus the post reads.
            ProcessMenuFileNames.Add(nameof(KukaWireArcAdditiveManufacturingArcStartEndData));
            ProcessMenuFileNames.Add(nameof(KukaWireArcAdditiveManufacturingArcWeldData));
        }
    }
}
