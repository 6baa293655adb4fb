/*
 * Builds a list of TouchSenseGroup entries from application data stored as nested dictionaries.
 * The constructor reads the touchSensingData dictionary and takes the major and minor version
 * numbers. Only for major version 1 does it turn each touchGroups entry into a group with its type
 * and touch count.
 */
using Raltevio.Rise.BaseClasses.Application.Data;
using System;
using System.Collections.Generic;

namespace Raltevio.Processor.Common.Welding.MainProcessor
{
    class WeldingWithTouchSensingData
    {
        protected List<TouchSenseGroup> TouchGroupsData { get; set; } = new List<TouchSenseGroup>();
        internal int VersionMajor { get; set; }
        internal int VersionMinor { get; set; }

        public WeldingWithTouchSensingData(WeldingWithTouchSensingApplicationData applicationData)
        {
            // The outer casts throw if Data is not a string-keyed dictionary or lacks the
            // touchSensingData key; a value of another type yields null through the as cast.
            Dictionary<string, object> touchSensingData = ((Dictionary<string, object>)((ApplicationData)applicationData).Data)["touchSensingData"] as Dictionary<string, object>;

            // With touchSensingData null, the null-conditional index gives null and
            // Convert.ToInt32 turns it into 0, so both versions read as 0 and no groups load.
            VersionMajor = Convert.ToInt32(touchSensingData?["versionMajor"]);
            VersionMinor = Convert.ToInt32(touchSensingData?["versionMinor"]);

            if (VersionMajor == 1)
            {
                List<object> touchGroupList = touchSensingData?["touchGroups"] as List<object>;

                if (touchGroupList != null)
                {

                    foreach (object group in touchGroupList)
                    {
                        // Only Type and TouchCount are set here; WeldSectionIndex stays -1 and
                        // TouchSensePositions stays empty. A non-dictionary entry still adds a
                        // group, with TouchCount 0.
                        Dictionary<string, object> groupData = group as Dictionary<string, object>;
                        TouchGroupsData.Add(new TouchSenseGroup()
                        {
                            Type = Convert.ToString(groupData?["type"]),
                            TouchCount = Convert.ToInt32(groupData?["touchCount"])
                        });
                    }
                }
            }
        }
    }
}
