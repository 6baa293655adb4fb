/*
 * Defines the default Hanwha process as a data-contract-serializable PackageProcess. Its
 * constructor sets the display name and a fixed id, adds one process menu file, and registers the
 * ToolOn and ToolOff events.
 */
using System.Runtime.Serialization;
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Hanwha.Default.Processes
{
    [DataContract(Name = "HanwhaDefaultProcess")]
    public class HanwhaDefaultProcess : PackageProcess, IBrandProcess.IHanwhaProcess
    {
        public HanwhaDefaultProcess()
        {
            Name = HanwhaResources.HanwhaDefaultProcessName;
            // The id is the same fixed string as the DataContract name on the class, so every
            // instance carries the same id.
            Id = "HanwhaDefaultProcess";
            ProcessMenuFileNames.Add("CommonToolingActivationSettings");
            AddEventToMet(typeof(ToolOn));
            AddEventToMet(typeof(ToolOff));
        }    
    }
}
