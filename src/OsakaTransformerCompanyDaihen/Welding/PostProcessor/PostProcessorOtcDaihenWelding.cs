/*
 * Declares the OTC Daihen welding post-processor as a subclass that adds nothing, so all of its
 * output behaviour comes from the inherited PostProcessorOtcDaihen. OtcWeldingProcess uses this
 * type as its PostProcessorType.
 */
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Math.Algebra;
using Raltevio.Processor.Common.Default.MainProcessor;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Path.Types;
using Raltevio.PathEngine;
using Raltevio.Processor.OtcDaihen.Welding.Processes;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Processor.Common.Default.Processes.Events;
using System.CodeDom;
using System.ComponentModel.Design;

namespace Raltevio.Processor.OsakaTransformerCompanyDaihen.Welding.PostProcessor
{
    internal class PostProcessorOtcDaihenWelding : Default.PostProcessor.PostProcessorOtcDaihen
    {
    }
}
