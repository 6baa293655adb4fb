namespace Raltevio.Processor.UniversalRobots.Default.PostProcessor
{
  using System;


  using Raltevio.Processor.UniversalRobots.Default.Processes;
  using Raltevio.Processor.UniversalRobots.Default.Processes.Events;
  using Raltevio.Processor.Common.Default;
  using Raltevio.Processor.Common.Default.PostProcessor;
  using Raltevio.Processor.Common.Default.Processes.Events;
  using Raltevio.Math.Geometry;
  using Raltevio.PathEngine.Element.Motion;
  using Raltevio.DevicePart;
  using Raltevio.Kinematics;
  using Raltevio.Kinematics.MotionSystem;
  using Raltevio.PathEngine.Element;
  using Raltevio.Processor.Common;
  using Raltevio.Rise.Device;
  using Raltevio.Processor.Common.Default.PostProcessor.Util;

  using Raltevio.Processor.UniversalRobots;
  using Raltevio.Kinematics.Kinematic;
  using Raltevio.Rise;
  using Raltevio.Rise.Target.TargetElement;
  using Target = Raltevio.Rise.Target;
  using Raltevio.Processor.Common.PostProcessor.Util;
  using Raltevio.DevicePart.Joint;
  using Raltevio.PathEngine.Element.Motion.Cartesian;
  using Raltevio.PathEngine.Element.Motion.Pseudo;
  using Version = Raltevio.Rise.Version;
  using Processor.Common.PostProcessor;
  using Raltevio.DevicePart.Joint.JointModel.Revolute;
  using Raltevio.Processor.Common.PostProcessor;
  using Raltevio.PathEngine.Element.Motion.Joint;
  using Raltevio.Processor.Common.PostProcessor.Action;
  using Raltevio.Processor.Common.Default.PostProcessor.Action.CNC;
  using Raltevio.Processor.Common.Default.PostProcessor.Action;
  using Raltevio.Rise.Knowledge;

  /// <summary>
  /// Holds fixed format values for the generated Universal Robots output.
  /// </summary>
  internal static class FormatManagerUniversalRobots
  {
		/// <summary>
		/// MainProgramExtension property for the <see cref="FormatManagerUniversalRobots"/>.
		/// </summary>
		internal static string MainProgramExtension
		{
			// The leading dot is part of the value, so callers append it to a file name directly,
			// with no separator of their own. For example, a program named "Main" becomes
			// "Main.urp".
			get { return ".urp"; }
		}
	}
}
