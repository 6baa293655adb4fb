/*
 * Extends Process with four internal Type properties, each null until set; without DataMember
 * attributes they stay out of DataContract serialization.
 */
using Raltevio.Rise.BaseClasses.Application;
using Raltevio.Rise.ProcessorPackage;
using System;
using System.Runtime.Serialization;

namespace Raltevio.Processor.Common.Default.Processes
{
    [DataContract(Name = "PackageProcess")]
    public class PackageProcess : Process
    {
        internal Type PreProcessorType { get; set; } = null;
        internal Type MainProcessorType { get; set; } = null;
        internal Type SimulationProcessorType { get; set; } = null;
        internal Type PostProcessorType { get; set; } = null;
    }
}
