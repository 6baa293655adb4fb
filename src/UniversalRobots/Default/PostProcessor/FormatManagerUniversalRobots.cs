/*
 * Provides the file extension used for the main program produced by the Universal Robots
 * post-processor.
 */
namespace Raltevio.Processor.UniversalRobots.Default.PostProcessor
{
  using System;


  using Raltevio.Processor.UniversalRobots.Default.Processes;
  using Raltevio.Processor.UniversalRobots.Default.Processes.Events;
  using Raltevio.Processor.Common.Default;
  using Raltevio.Processor.Common.Default.PostProcessor;
  using Raltevio.Processor.Common.Default.Processes.Events;
  using Raltevio.Kinematics;
  using Raltevio.Processor.Common;

  using Raltevio.Processor.UniversalRobots;
  using Raltevio.Rise;

  internal static class FormatManagerUniversalRobots
  {
		/// <summary>
		/// MainProgramExtension property for the <see cref="FormatManagerUniversalRobots"/>.
		/// </summary>
		internal static string MainProgramExtension
		{
			// A constant that includes the leading dot, so appending it to a base name gives, for
			// example, "Main" + ".urp" = "Main.urp".
			get { return ".urp"; }
		}
	}
}
