using Raltevio.Behavior;
using Raltevio.Bootstrap;
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Cloos.Default.Processes.MenuFieldConsumers;
using Raltevio.Processor.Cloos.Default.Processes.Events;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Common.Default.Processes.ProcessMenus;
using Raltevio.Rise;
using Raltevio.Rise.ComponentBasedTree;
using Raltevio.Rise.ProcessorPackage;
using System.Runtime.Serialization;
using Raltevio.Rise.Views.Dialog.Menu;
using Raltevio.Rise.ApplicationLayer.Core.Menu.MenuContainerLocators;
using Raltevio.Rise.ApplicationLayer.Core.Menu;
using Raltevio.Rise.BaseClasses.Dialog.Types;
using Raltevio.Rise.UserCrashReport.Dialog;
using Raltevio.Rise.Utils;
using Raltevio.Rise.Views.Dialog.Types;
using Ookii.Dialogs.Wpf;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.WPF.View.Dialogs.Autoprogram;
using Raltevio.Rise.Views.Common;
using Raltevio.Rise.WPF.View.Dialogs.ErrorReporter;
using System.Windows;
using Raltevio.Rise.WPF.View.Dialogs.Information;
using Raltevio.Rise.ApplicationLayer.ProcessManager.File;
using Raltevio.Processor.Common.Kuka.Processes.Events;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Math;
using Raltevio.Processor.Common.Default.Processes.IBrandProcess;
using Raltevio.Rise.Enums;

namespace Raltevio.Processor.Cloos.Default.Processes
{
	/// <summary>
	/// The default Cloos process; its DataContract name and Id identify it in saved data, so
	/// changing either can break existing files.
	/// </summary>
	[DataContract(Name = "CloosDefaultProcess")]
	public class CloosDefaultProcess : PackageProcess, ICloosProcess
	{
		public CloosDefaultProcess()
		{
			Name = CloosRessources.CloosDefaultProcessName;
			Id = "CloosDefaultProcess";
			// Adds the shared tooling activation settings menu to this process.
			ProcessMenuFileNames.Add(nameof(CommonToolingActivationSettings));
			// Events
			AddEventToMet(typeof(Raltevio.Processor.Common.Default.Processes.Events.ToolOn));
			AddEventToMet(typeof(Raltevio.Processor.Common.Default.Processes.Events.ToolOff));
		}
	}
}
