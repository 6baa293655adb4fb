// Stand-in for the host's processor package API: processes, auxiliary menus, the package behavior and the robot formatter.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Raltevio.ComponentBasedTree;
using Raltevio.Math.Algebra;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.BaseClasses.Robot;

namespace Raltevio.Rise.BaseClasses.Robot
{
    public partial class RobotFormatter
    {
        public string Brand { get; set; }
        public string BrandSubType { get; set; }

        /// <summary>Fixed-axis X, Y, Z angles in degrees (orientation = Rz * Ry * Rx).</summary>
        public Vector3 MatrixToEuler(Matrix4X4 frame)
        {
            var m = frame.Orientation;
            var ry = System.Math.Asin(System.Math.Max(-1, System.Math.Min(1, -m.E31)));
            double rx, rz;
            if (System.Math.Abs(m.E31) < 1 - 1e-12) { rx = System.Math.Atan2(m.E32, m.E33); rz = System.Math.Atan2(m.E21, m.E11); }
            else { rx = System.Math.Atan2(-m.E23, m.E22); rz = 0; }
            const double deg = 180 / System.Math.PI;
            // A KUKA formatter gives the angles as KUKA writes them: A about Z, B about Y, C about X.
            return Brand?.ToUpper() == "KUKA" ? new Vector3(rz * deg, ry * deg, rx * deg) : new Vector3(rx * deg, ry * deg, rz * deg);
        }
    }
}

namespace Raltevio.Rise.ProcessorPackage
{
    [DataContract(Name = "Process")]
    public partial class Process
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public List<string> ProcessMenuFileNames { get; } = new List<string>();
        public List<Type> MetEvents { get; } = new List<Type>();

        public void AddEventToMet(Type eventType) => MetEvents.Add(eventType);
    }

    [DataContract(Name = "AuxiliaryMenu")]
    public partial class AuxiliaryMenu
    {
        public string Name { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public string AuxiliaryMenuFileName { get; set; }
    }

    /// <summary>What a package registers when it is plugged.</summary>
    public partial class ProcessorPackageDefinition
    {
        public Action<CbtNode> PreProcessorDelegate { get; set; }
        public Action<Process, CbtNode> MainProcessorDelegate { get; set; }
        public Action<CbtNode> SimulationProcessorDelegate { get; set; }
        public Action<IEnumerable<CbtNode>> PostProcessorDelegate { get; set; }
        public List<string> DeviceMenus { get; } = new List<string>();
        public List<Type> Processes { get; } = new List<Type>();
        public List<Type> AuxiliaryMenus { get; } = new List<Type>();

        public void AddDeviceMenu(string menuFileName) => DeviceMenus.Add(menuFileName);
        public void AddProcess(Type processType) => Processes.Add(processType);
        public void AddAuxiliaryMenu(Type auxiliaryMenuType) => AuxiliaryMenus.Add(auxiliaryMenuType);
    }

    public partial class ProcessorPackageBehavior : Behavior.Behavior
    {
        public ProcessorPackageDefinition ProcessorPackage { get; } = new ProcessorPackageDefinition();
        public CbtNode OperationCbtRoot { get; set; }
        public CbtNode SceneCbtRoot { get; set; }
        public RobotFormatter RobotFormatter { get; set; }
    }
}
