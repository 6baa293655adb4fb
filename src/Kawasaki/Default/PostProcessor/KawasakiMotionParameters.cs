using Raltevio.Device;
using Raltevio.Device.Path.Types;

namespace Raltevio.Processor.Kawasaki.Default.PostProcessor
{
    /// <summary>
    /// Holds the motion settings for one move.
    /// </summary>
    class KawasakiMotionParameters
    {
        // Motion type
        public MoveType MoveType { get; set; }

        // Joint speed
        public double JointSpeed { get; set; }

        // Feed rate 
        public double FeedRate { get; set; }

        // CP motion
        public bool CpMotion { get; set; }

        // Robot configuration
        public RobotConfiguration RobotConfiguration { get; set; } = null;

        // Accuracy
        // Set at -9999 to reset settings to values set in kcl file
        public double Accuracy { get; set; } = -9999;

        // Acceleration property
        // Set at -9999 to reset settings to values set in kcl file
        public double Acceleration { get; set; } = -9999;
        /// <summary>
        /// Also defaults to -9999, with the same reset meaning as Acceleration.
        /// </summary>
        public double Deceleration { get; set; } = -9999;
        public bool UseAcceleration { get; set; }
    }
}
