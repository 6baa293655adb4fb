/*
 * Event holding user-set lateral and vertical correction speeds for seam tracking. Its code is
 * 'SSPD (lateral,vertical)', for example 'SSPD (5,0)'. Its display text reads On when either speed
 * is above zero and Off otherwise, so speeds 0,0 show '! Seam Tracking Off: 0,0'.
 */
using System.Runtime.Serialization;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Cloos.Welding.Processes.Events
{
    [DataContract(Name = "CloosSeamTracking")]
    public class SeamTracking : Rise.Event.Event
    {
        #region Properties

        // Lateral correction speed used by seam tracking.
        [DataMember(Name = "LateralCorrectionSpeed")]
        [MetEventProperty(isUserProperty: true)]
        public virtual int LateralCorrectionSpeed { get; set; } = 0;

        // Vertical correction speed used by seam tracking.
        [DataMember(Name = "VerticalCorrectionSpeed")]
        [MetEventProperty(isUserProperty: true)]
        public virtual int VerticalCorrectionSpeed { get; set; } = 0;

        #endregion Properties

        public SeamTracking()
        {
            EventCalculationType = EventCalculationType.Operation;
            ValidEventIndexes = EventIndex.Default | EventIndex.Extra;
        }

        public override string ToString()
        {
            return $"! Seam Tracking {(LateralCorrectionSpeed > 0 || VerticalCorrectionSpeed > 0 ? "On" : "Off")}: {LateralCorrectionSpeed},{VerticalCorrectionSpeed}";
        }

        public override string ToCode()
        {
            return $"SSPD ({LateralCorrectionSpeed},{VerticalCorrectionSpeed})";
        }
    }
}
