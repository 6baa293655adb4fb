/*
 * Defines the Fanuc wire arc additive manufacturing process package. Its constructor links the
 * WAAM main and post processor types and registers the process menu by its class name. It then
 * registers WeldOn, WeldOff, Comment and Command through AddEventToMet. The weld events are the
 * types from the welding package, so both packages use the same WeldOn and WeldOff classes.
 */
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Fanuc.Default.Processes.Events;
using Raltevio.Processor.Fanuc.Welding.Processes.Events;
using Raltevio.Processor.Fanuc.WireArcAdditiveManufacturing.MainProcessor;
using Raltevio.Processor.Fanuc.WireArcAdditiveManufacturing.PostProcessor;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.WireArcAdditiveManufacturing.Processes
{
  [DataContract(Name = "FanucWireArcAdditiveManufacturingProcess")]
  public class FanucWireArcAdditiveManufacturingProcess : PackageProcess, IBrandProcess.IFanucProcess
  {
    #region Constructors

    public FanucWireArcAdditiveManufacturingProcess() : base()
    {
      Name = FanucWireArcAdditiveManufacturingResources.FanucWireArcAdditiveManufacturingProcessName;
      // Id is the class name, "FanucWireArcAdditiveManufacturingProcess", the same text as the
      // DataContract name.
      Id = nameof(FanucWireArcAdditiveManufacturingProcess);

      PostProcessorType = typeof(PostProcessorFanucWireArcAdditiveManufacturing);
      MainProcessorType = typeof(MainProcessorFanucWireArcAdditiveManufacturing);

      // nameof yields "FanucWireArcAdditiveManufacturingProcessMenu", so this entry follows a
      // rename of the menu class.
      ProcessMenuFileNames.Add(nameof(ProcessMenus.FanucWireArcAdditiveManufacturingProcessMenu));

      AddEventToMet(typeof(WeldOn));
      AddEventToMet(typeof(WeldOff));

      AddEventToMet(typeof(Comment));
      AddEventToMet(typeof(Command));
    }

    #endregion // Constructors    
  }
}
