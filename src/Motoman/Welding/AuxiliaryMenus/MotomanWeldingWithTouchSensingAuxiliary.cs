/*
 * Defines a serializable auxiliary-menu process type for touch-sensing welding on Motoman, whose
 * constructor sets its display name, application type and menu file name.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.ProcessorPackage;

namespace Raltevio.Processor.Motoman.Welding.AuxiliaryMenus
{
    /// <summary>
    /// The data contract name fixes the serialized type name, independent of the namespace.
    /// </summary>
    [DataContract(Name = "MotomanWeldingWithTouchSensingAuxiliary")]
    public class MotomanWeldingWithTouchSensingAuxiliary : AuxiliaryMenu, IBrandProcess.IMotomanProcess
    {
        public MotomanWeldingWithTouchSensingAuxiliary()
        {
            Name = "Motoman Welding With Touch Sensing";
            ApplicationType = ApplicationType.WeldingWithTouchSensing;
            AuxiliaryMenuFileName = "MotomanWeldingWithTouchSensingAuxiliaryMenu";
        }
    }
}
