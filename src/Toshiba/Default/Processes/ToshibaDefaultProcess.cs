/*
 * Defines a serializable process whose constructor sets its display name from resources and a
 * fixed Id, adds one menu file name to ProcessMenuFileNames, and passes the ToolOn and ToolOff
 * event types to AddEventToMet.
 */
using System.Runtime.Serialization;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;

namespace Raltevio.Processor.Toshiba.Default.Processes
{
  /// <summary>
  /// The default Toshiba process
  /// </summary>
  [DataContract(Name = "ToshibaDefaultProcess")]
  public class ToshibaDefaultProcess : PackageProcess, Common.Default.Processes.IBrandProcess.IToshibaProcess
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public ToshibaDefaultProcess()
    {
      Name = ToshibaResources.ToshibaDefaultProcessName;
      Id = @"ToshibaDefaultProcess";
      ProcessMenuFileNames.Add("CommonToolingActivationSettings");
      AddEventToMet(typeof(ToolOn));
      AddEventToMet(typeof(ToolOff));
    }
  }
}
