/*
 * Defines the KUKA CNC package process, whose constructor fills the inherited settings with a
 * display name, a fixed id, the post- and main-processor types, and three process menu file names.
 */
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Gcode.KukaCnc.PostProcessor;
using System.Runtime.Serialization;
using Raltevio.Processor.Gcode.KukaCnc.MainProcessor;

namespace Raltevio.Processor.Gcode.KukaCnc.Processes
{
    /// <summary>
    /// The contract name fixes the serialized type name, independent of the class name.
    /// </summary>
    [DataContract(Name = "KukaCncProcess")]
    public class KukaCncProcess : PackageProcess, IBrandProcess.IKukaProcess
    {
        public KukaCncProcess()
        {
            Name = KukaCncResources.KukaCncProcessName;
            Id = "KukaCncProcess";
            PostProcessorType = typeof(PostProcessorKukaCnc);
            MainProcessorType = typeof(MainProcessorKukaCnc);

            ProcessMenuFileNames.Add("KukaCncProcessorSwitches");
            ProcessMenuFileNames.Add("CommonToolingActivationSettings");
            ProcessMenuFileNames.Add("KukaCncSpindleParameters");
        }
    }
}
