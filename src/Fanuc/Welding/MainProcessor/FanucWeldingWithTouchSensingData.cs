/*
 * Wraps the touch-sensing welding data so that each touch group built by the base class gets a
 * matching Fanuc group with an extra Register number. The constructor copies type, weld section
 * index, touch count and positions across; Register is never set here, so it stays 0.
 */
using Raltevio.Processor.Common.Welding.MainProcessor;

using Raltevio.Rise.BaseClasses.Application.Data;

using System.Collections.Generic;

namespace Raltevio.Processor.Fanuc.Welding.MainProcessor
{
    internal class FanucTouchSenseGroup : TouchSenseGroup
    {
        internal int Register { get; set; }
    }
    internal class FanucWeldingWithTouchSensingData : WeldingWithTouchSensingData
    {
        /// <summary>
        /// Filled in the enumeration order of TouchGroupsData, so the same index refers to the same
        /// group in both collections.
        /// </summary>
        internal List<FanucTouchSenseGroup> FanucTouchGroupsData { get; set; } = new List<FanucTouchSenseGroup>();
        public FanucWeldingWithTouchSensingData(WeldingWithTouchSensingApplicationData applicationData)
            : base(applicationData)
        {
            foreach (TouchSenseGroup touchGroup in this.TouchGroupsData)
            {
                FanucTouchGroupsData.Add(new FanucTouchSenseGroup { Type = touchGroup.Type, WeldSectionIndex = touchGroup.WeldSectionIndex, TouchCount = touchGroup.TouchCount, TouchSensePositions = touchGroup.TouchSensePositions });
            }
        }
    }
}
