/*
 * Registers the KukaCamRob process: the constructor sets its display name from resources, its
 * identifier from the class name and its post processor type, and adds the processor switches menu
 * to the process menu list.
 */
using resources = Raltevio.Processor.Kuka.KukaCamRob.KukaCamrobResources;
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.IBrandProcess;
using Raltevio.Processor.Kuka.KukaCamRob.PostProcessor;

namespace Raltevio.Processor.Kuka.KukaCamRob.Processes
{
	[DataContract(Name = "KukaCamRobProcess")]
    public class KukaCamRobProcess : PackageProcess, IKukaProcess
	{
		public KukaCamRobProcess()
			: base()
		{
			Name = resources.KukaCamRobProcessName;
			Id = nameof(KukaCamRobProcess);
			PostProcessorType = typeof(PostProcessorKukaCamRob);
			ProcessMenuFileNames.Add(nameof(ProcessMenus.KukaCamRobProcessorSwitches));
		}
	}
}
