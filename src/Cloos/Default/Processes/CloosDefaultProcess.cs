/*
 * Sets up the default Cloos process as a data-contract package process. Its name comes from
 * resources and its id is fixed. It registers one process menu file and the ToolOn and ToolOff
 * events with the base class.
 */
using Raltevio.Behavior;
using Raltevio.Bootstrap;
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Common.Default.DeviceMenus.ToolingActivationSettings;
using Raltevio.Rise;
using Raltevio.Rise.ProcessorPackage;
using System.Runtime.Serialization;
using Ookii.Dialogs.Wpf;
using Raltevio.Rise.ApplicationLayer.Managers;
using System.Windows;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Math;
using Raltevio.Processor.Common.Default.Processes.IBrandProcess;

namespace Raltevio.Processor.Cloos.Default.Processes
{
	/// <summary>
	/// The contract name is given explicitly, so the serialized name stays fixed even if the class
	/// is renamed or moved.
	/// </summary>
	[DataContract(Name = "CloosDefaultProcess")]
	public class CloosDefaultProcess : PackageProcess, ICloosProcess
	{
		public CloosDefaultProcess()
		{
			Name = CloosRessources.CloosDefaultProcessName;
			// The id is a literal rather than the resource-based name, so it does not change with
			// the resource culture.
			Id = "CloosDefaultProcess";
			ProcessMenuFileNames.Add(nameof(CommonToolingActivationSettings));
			// Events
			AddEventToMet(typeof(Raltevio.Processor.Common.Default.Processes.Events.ToolOn));
			AddEventToMet(typeof(Raltevio.Processor.Common.Default.Processes.Events.ToolOff));
		}
	}
}
