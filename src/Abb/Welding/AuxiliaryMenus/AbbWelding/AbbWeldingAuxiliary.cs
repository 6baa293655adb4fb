/*
 * Declares an auxiliary menu that is serialized by data contract under a fixed name. Its
 * constructor sets the display name, sets the application type to arc welding and names its menu
 * file.
 */
namespace Raltevio.Processor.Abb.Welding.AuxiliaryMenus.AbbWelding
{
	using Common.Default.Processes;
	using Rise.BaseClasses.Application.Types;
	using Rise.ProcessorPackage;
	using System.Runtime.Serialization;

	/// <summary>
	///     Class to manage the Abb Welding auxiliary commands.
	/// </summary>
	[DataContract(Name = "AbbWeldingAuxiliary")]
	public class AbbWeldingAuxiliary : AuxiliaryMenu, IBrandProcess.IAbbProcess
	{
		public AbbWeldingAuxiliary()
		{
			this.Name = "Abb Welding";
            this.ApplicationType = ApplicationType.ArcWelding;
			this.AuxiliaryMenuFileName = "AbbWeldingAuxiliaryMenu";
		}
	}
}
