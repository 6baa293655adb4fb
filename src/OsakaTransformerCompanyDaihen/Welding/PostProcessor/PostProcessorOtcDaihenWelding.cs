using Raltevio.Device.Component.Physical;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Math.Algebra;
using Raltevio.Processor.Common.Default.MainProcessor;
using Raltevio.Processor.OsakaTransformerCompanyDaihen.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Processor.Slim.Welding.Processes.ArcData;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.AuxiliaryComponents;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Path.Types;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.Processes.RobotMovement;
using Raltevio.Processor.OtcDaihen.Welding.Processes;
using Raltevio.Processor.Slim.Welding.Processes.ArcData.Default.Profibus;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Processor.Common.Default.Processes.Output;
using Raltevio.Processor.Common.Default.Processes.Events;
using Raltevio.Processor.Slim.Welding.Processes.Voltage;
using Raltevio.Processor.Slim.Welding.Processes.OperatingMode;
using Raltevio.Rise.ApplicationLayer.Utilities;
using Raltevio.Processor.OsakaTransformerCompanyDaihen.Default.OperatingMode;
using Raltevio.Processor.OsakaTransformerCompanyDaihen.Welding.Profibus;
using System.CodeDom;
using System.ComponentModel.Design;
using Raltevio.Rise.ApplicationLayer.BaseClasses;
using Raltevio.Processor.Panasonic.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Rise.ApplicationLayer.Enums;
using Raltevio.Processor.Common.Default.Processes.Output.Files.Syntax;
using Raltevio.Processor.Common.Default.Processes.Parallel;
using Raltevio.Processor.Slim.Welding.Profibus.Weaving;
using Raltevio.Processor.Slim.Processes.ArcData.Weaving.Sinestat;

namespace Raltevio.Processor.OsakaTransformerCompanyDaihen.Welding.PostProcessor
{
    /// <summary>
    /// All output behaviour is inherited from PostProcessorOtcDaihen. This type exists so that
    /// OtcWeldingProcess can reference a welding-specific post-processor type, and members can be
    /// overridden here for welding without changing the base.
    /// </summary>
    internal class PostProcessorOtcDaihenWelding : Default.PostProcessor.PostProcessorOtcDaihen
    {
    }
}
