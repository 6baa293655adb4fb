/*
 * Defines a Kawasaki welding process whose constructor fills inherited fields: a display name from
 * resources, a fixed Id, the post- and main-processor types, and one menu file name.
 */
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Kawasaki.Welding.MainProcessor;
using Raltevio.Processor.Kawasaki.Welding.PostProcessor;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Kawasaki.Welding.Processes
{
    [DataContract(Name = "KawasakiWeldingProcess")]
    public class KawasakiWeldingProcess : PackageProcess, IBrandProcess.IKawasakiProcess
    {
        public KawasakiWeldingProcess()
        {
            Name = KawasakiWeldingResources.KawasakiWeldingProcessName;
            // The Id string is the same as the DataContract name on the class.
            Id = "KawasakiWeldingProcess";
            PostProcessorType = typeof(PostProcessorKawasakiWelding);
            MainProcessorType = typeof(MainProcessorKawasakiWelding);
            ProcessMenuFileNames.Add("KawasakiWeldingProcessMenu");
        }
    }
}
