/*
 * Defines the Fanuc welding process package. Its constructor links the welding main processor and
 * post processor types and registers, through AddEventToMet, the weld, weave, seam tracking,
 * search, search direction and touch offset events, plus Comment and Command. It also adds the
 * name of the process menu file the package uses.
 */
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Fanuc.Default.Processes.Events;
using Raltevio.Processor.Fanuc.Welding.MainProcessor;
using Raltevio.Processor.Fanuc.Welding.PostProcessor;
using Raltevio.Processor.Fanuc.Welding.Processes.Events;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Fanuc.Welding.Processes
{
  [DataContract(Name = "FanucWeldingProcess")]
  public class FanucWeldingProcess : PackageProcess, IBrandProcess.IFanucProcess
  {
    #region Constructors

    public FanucWeldingProcess() : base()
    {
      Name = FanucWeldingResources.FanucWeldingProcessName;
      // Id is the class name, "FanucWeldingProcess", the same text as the DataContract name above.
      Id = nameof(FanucWeldingProcess);

      PostProcessorType = typeof(PostProcessorFanucWelding);
      MainProcessorType = typeof(MainProcessorFanucWelding);

      AddEventToMet(typeof(WeldOn));
      AddEventToMet(typeof(WeldOff));
      AddEventToMet(typeof(WeaveOn));
      AddEventToMet(typeof(WeaveOff));
      AddEventToMet(typeof(SeamTrackingOn));
      AddEventToMet(typeof(SeamTrackingOff));
      AddEventToMet(typeof(SearchOn));
      AddEventToMet(typeof(SearchOff));
      AddEventToMet(typeof(SearchDirection));
      AddEventToMet(typeof(TouchOffsetOn));
      AddEventToMet(typeof(TouchOffsetOff));

      AddEventToMet(typeof(Comment));
      AddEventToMet(typeof(Command));

      // The menu file name is a literal here, so renaming the menu class does not update this
      // entry.
      ProcessMenuFileNames.Add("FanucWeldingProcessMenu");
    }

    #endregion // Constructors
  }
}
