/*
 * Defines the serializable OTC Daihen welding process. Its constructor names it, pairs it with the
 * welding post- and main-processor types, registers four weld and weave events, and adds one
 * process menu file.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.OsakaTransformerCompanyDaihen.Welding.MainProcessor;

using Raltevio.Processor.OsakaTransformerCompanyDaihen.Welding.PostProcessor;

using Raltevio.Processor.Slim.Welding.Events;

namespace Raltevio.Processor.OsakaTransformerCompanyDaihen.Welding.Processes
{
    /// <summary>
    /// The DataContract name is fixed here, so serialized data uses this name rather than the
    /// class's full type name.
    /// </summary>
    [DataContract(Name = "OtcWeldingProcess")]
    public class OtcWeldingProcess : PackageProcess, IBrandProcess.IOtcDaihenProcess
    {
        public OtcWeldingProcess()
        {
            Name = OtcDaihenWeldingResources.OtcDaihenWeldingProcessName;
            Id = "OtcDaihenWeldingProcess";
            PostProcessorType = typeof(PostProcessorOtcDaihenWelding);
            MainProcessorType = typeof(MainProcessorOtcDaihenWelding);

            AddEventToMet(typeof(WeldOn));
            AddEventToMet(typeof(WeldOff));
            AddEventToMet(typeof(WeaveOn));
            AddEventToMet(typeof(WeaveOff));
            ProcessMenuFileNames.Add("SlimWeldingProcessMenu");
        }
    }
}
