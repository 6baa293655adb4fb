using Raltevio.Processor.Common.Default.Processes;
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes.Events;

using Raltevio.Processor.Kuka.KukaInline.Processes.Events;

namespace Raltevio.Processor.Kuka.KukaInline.Processes
{
	/// <summary>
	/// Default KukaProcess implementation. Only used to initialize the KukaProcess when a new KUKA processor is created.
	/// </summary>
	[DataContract (Name = "KukaInlineProcess")]
    public class KukaInlineDefaultProcess : PackageProcess, IBrandProcess.IKukaInlineProcess
    {
        #region Constructors

        /// <summary>
        /// Instantiates a KukaProcess as a new KUKA processor is being created.
        /// </summary>
        public KukaInlineDefaultProcess()
		{
            // The Id is a fixed string used to identify this default process; changing it may
            // break lookup of processes already saved.
            Name = KukaInlineResources.KukaInlineDefaultProcessName;
            Id = "KukaInlineDefaultProcess";

            // Pulls in the shared tooling activation settings menu for this process.
            ProcessMenuFileNames.Add("CommonToolingActivationSettings");

            // ToolOn and ToolOff are fully qualified because another namespace imported here also
            // provides events of these names.
            AddEventToMet(typeof(Raltevio.Processor.Common.Default.Processes.Events.ToolOn));
            AddEventToMet(typeof(Raltevio.Processor.Common.Default.Processes.Events.ToolOff));

            // These are the inline Command and Comment events of this package, not the common
            // defaults.
            AddEventToMet(typeof(Command));
            AddEventToMet(typeof(Comment));
        }

        #endregion
    }
}
