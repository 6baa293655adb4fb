/*
 * Reads and writes three user values of the touch sensing menu: the first and last touch-offset
 * register numbers and a search schedule. Each value is keyed per node by a fixed GUID string
 * through ExternalMenuManager. A static SmsValueCache sits in front of the manager. Getters with
 * useCache consult the cache first and fill it on a miss. Setters write the user value and then
 * update the cache only when useCache is true. Values changed by other means are not seen by
 * cached reads until ClearCache empties the cache.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Fanuc.Welding.AuxiliaryMenus.FanucTouchSensing
{
    internal static class FanucTouchSensingAuxiliaryMenu
    {       
        private const string AuxiliaryMenuGuid = "AM_FanucTouchSensingAuxiliaryMenu_3CA8F605";
        private const string valueFirstTouchOffsetRegistryNumberGuid = "{2F260558-4686-4D82-9126-33348CC8E4ED}";
        private const string valueLastTouchOffsetRegistryNumberGuid = "{F00F1CE4-A29E-4208-B6A5-D0EEE166A66A}";
        private const string valueSearchScheduleGuid = "{8C518F56-5FA6-42AB-B36A-373933F258C2}";

        /// <summary>
        /// Both checks use the menu-level GUID, not one of the per-value GUIDs.
        /// </summary>
        internal static bool IsLoaded(CbtNode node) => ExternalMenuManager.IsExternalMenuLoaded(AuxiliaryMenuGuid, node);
        internal static bool IsOverridden(CbtNode node) => ExternalMenuManager.IsExternalMenuOverridden(AuxiliaryMenuGuid, node);

        /// <summary>
        /// One cache instance is shared by every node and every call, with entries keyed by value
        /// GUID and node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();
        
        internal static int GetFirstTouchOffsetRegistryNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // The "as int?" cast gives null when there is no entry or the entry is not an int.
                // That case falls through to a fresh read.
                var value = Cache.GetValueFromCache(valueFirstTouchOffsetRegistryNumberGuid, node) as int?;
                if (value is not null)
                    return value.Value;
                // int.Parse throws on empty or non-numeric text, and in that case nothing is
                // cached.
                var newValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(valueFirstTouchOffsetRegistryNumberGuid, node));
                Cache.SetValueInCache(valueFirstTouchOffsetRegistryNumberGuid, node, newValue);
                return newValue;
            }
            // This uncached read never updates the cache, so a later cached read may still return
            // an older number.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(valueFirstTouchOffsetRegistryNumberGuid, node));
        }
        internal static void SetFirstTouchOffsetRegistryNumber(CbtNode node, int value, bool useCache = true)
        {
            // The number is stored in the menu as text and parsed back by the getters.
            ExternalMenuManager.SetUserValueForProcessor(node, valueFirstTouchOffsetRegistryNumberGuid, value.ToString());
            // With useCache false, the cached entry keeps its previous value, and cached reads
            // return that value until ClearCache.
            if (useCache)
                Cache.SetValueInCache(valueFirstTouchOffsetRegistryNumberGuid, node, value);
        }

        internal static int GetLastTouchOffsetRegistryNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(valueLastTouchOffsetRegistryNumberGuid, node) as int?;
                if (value is not null)
                    return value.Value;
                var newValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(valueLastTouchOffsetRegistryNumberGuid, node));
                Cache.SetValueInCache(valueLastTouchOffsetRegistryNumberGuid, node, newValue);
                return newValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(valueLastTouchOffsetRegistryNumberGuid, node));
        }
        internal static void SetLastTouchOffsetRegistryNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, valueLastTouchOffsetRegistryNumberGuid, value.ToString());
            if (useCache)
                Cache.SetValueInCache(valueLastTouchOffsetRegistryNumberGuid, node, value);
        }

        internal static string GetSearchSchedule(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // No parsing happens here; the manager's text is cached and returned as is.
                var value = Cache.GetValueFromCache(valueSearchScheduleGuid, node) as string;
                if (value is not null)
                    return value;
                var newValue = ExternalMenuManager.GetUserValueForProcessor(valueSearchScheduleGuid, node);
                Cache.SetValueInCache(valueSearchScheduleGuid, node, newValue);
                return newValue;
            }
            return ExternalMenuManager.GetUserValueForProcessor(valueSearchScheduleGuid, node);
        }
        internal static void SetSearchSchedule(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, valueSearchScheduleGuid, value);
            if (useCache)
                Cache.SetValueInCache(valueSearchScheduleGuid, node, value);
        }

        /// <summary>
        /// Drops all three values for every node at once.
        /// </summary>
        internal static void ClearCache() => Cache.Clear();
    }
}
