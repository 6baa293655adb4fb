/*
 * Defines a serializable default Siemens Sinumerik process that, when constructed, takes its
 * display name from resources, sets a fixed id and appends one entry to the inherited process menu
 * file names.
 */
using System.Runtime.Serialization;

using Raltevio.Processor.Common.Default.Processes;

namespace Raltevio.Processor.Gcode.SiemensSinumerik.Processes
{
	[DataContract(Name = "SiemensSinumerikDefaultProcess")]
	public class SiemensSinumerikDefaultProcess : PackageProcess, IBrandProcess.ISiemensSinumerikProcess
	{
		public SiemensSinumerikDefaultProcess()
		{
			Name = SiemensSinumerikResources.SiemensSinumeriDefaultProcessName;
			Id = "SiemensSinumeriDefaultProcess";
            ProcessMenuFileNames.Add("CommonToolingActivationSettings");
        }
	}
}
