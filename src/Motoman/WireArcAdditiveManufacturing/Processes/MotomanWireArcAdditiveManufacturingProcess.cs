/*
 * Describes one packaged process. Its constructor fills in the display name, a fixed Id, a menu
 * file and four event types. It also sets the main- and post-processor types, which the package
 * behavior then creates by reflection instead of looking them up by brand.
 */
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.IBrandProcess;
using Raltevio.Processor.Motoman.Default.Processes.Events;
using Raltevio.Processor.Motoman.WireArcAdditiveManufacturing.Processes.Events;
using Raltevio.Processor.Motoman.WireArcAdditiveManufacturing.MainProcessor;
using Raltevio.Processor.Motoman.WireArcAdditiveManufacturing.PostProcessor;

using System.Runtime.Serialization;

namespace Raltevio.Processor.Motoman.WireArcAdditiveManufacturing.Processes
{
    [DataContract(Name = "MotomanWireArcAdditiveManufacturingProcess")]
    public class MotomanWireArcAdditiveManufacturingProcess : PackageProcess, IMotomanProcess
    {
        public MotomanWireArcAdditiveManufacturingProcess()
        {
            Name = MotomanWireArcAdditiveManufacturingResources.MotomanWireArcAdditiveManufacturingProcessName;
            Id = "MotomanWireArcAdditiveManufacturingProcess";
            PostProcessorType = typeof(PostProcessorMotomanWireArcAdditiveManufacturing);
            MainProcessorType = typeof(MainProcessorMotomanWireArcAdditiveManufacturing);
            ProcessMenuFileNames.Add("MotomanWireArcAdditiveManufacturingProcessMenu");
            AddEventToMet(typeof(ArcOff));
            AddEventToMet(typeof(ArcOn));
            AddEventToMet(typeof(Comment));
            AddEventToMet(typeof(Command));
        }
    }
}
