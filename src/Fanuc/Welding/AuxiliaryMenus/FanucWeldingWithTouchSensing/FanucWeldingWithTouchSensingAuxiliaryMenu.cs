/*
 * Gives typed, per-node access to the values of the touch-sensing welding menu, each kept by
 * ExternalMenuManager as text under one key. With caching on, the default, a getter returns a
 * cached value when one is present. Otherwise it fetches the text, parses it, caches the result
 * and returns it. A setter writes the text first and then caches the typed value. The welding keys
 * match those of the plain Fanuc welding menu except the weld end schedule, and three more keys
 * cover touch offsets and the search schedule.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using System;
using System.Globalization;

namespace Raltevio.Processor.Fanuc.Welding.AuxiliaryMenus.FanucWeldingWithTouchSensing
{
    internal static class FanucWeldingWithTouchSensingAuxiliaryMenu
    {
        /// <summary>
        /// Value keys for ExternalMenuManager and for this class's cache. Sharing a key with the
        /// plain welding menu does not share cached values: a write through that menu's setters
        /// changes the stored text but not this class's cache.
        /// </summary>
        private const string WeldStartScheduleProcessUuid = "{E97293AE-8644-474D-AE40-BB672F18E30E}";
        /// <summary>
        /// Differs from the plain welding menu's weld end key, so the two menus keep separate weld
        /// end values.
        /// </summary>
        private const string WeldEndScheduleProcessUuid = "{70D85CA5-1A36-4CEA-A240-7FBB341502AE}";
        private const string WeavingStatusUuid = "{21B1F577-8D58-4E85-9E03-06CD94DB8FE8}";
        private const string WeaveScheduleUuid = "{80351250-E7BE-4C9C-99BF-2275ADE8CE43}";
        private const string WeavePatternUuid = "{4FF66405-C48C-4A94-B445-BBFF784935C7}";
        private const string SeamTrackingStatusUuid = "{9FC1C4CD-D195-49DE-B5CA-86706B2974C2}";
        private const string SeamTrackingNumberUuid = "{F9E3A925-1D32-43B0-9000-3A425A4CD4BA}";
        private const string RootPassMemorizationRegistryNumberUuid = "{EB6DC1C6-B240-423B-97AD-32F4706939F6}";
        /// <summary>
        /// These three keys have no counterpart in the plain welding menu.
        /// </summary>
        private const string FirstTouchOffsetRegistryNumberUuid = "{2F260558-4686-4D82-9126-33348CC8E4ED}";
        private const string LastTouchOffsetRegistryNumberUuid = "{F00F1CE4-A29E-4208-B6A5-D0EEE166A66A}";
        private const string SearchScheduleUuid = "{8C518F56-5FA6-42AB-B36A-373933F258C2}";
        /// <summary>
        /// A menu-level identifier passed only by IsLoaded and IsOverridden; it is never used as a
        /// value key or a cache key.
        /// </summary>
        private const string AuxiliaryMenuUid = "AM_FanucWeldingWithTouchSensingAuxiliaryMenu_06X37743";

        /// <summary>
        /// An uncached query to ExternalMenuManager; every call reaches the manager.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded(AuxiliaryMenuUid, node);
        }

        /// <summary>
        /// The same uncached pattern as IsLoaded, asking whether the menu is overridden for the
        /// node.
        /// </summary>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden(AuxiliaryMenuUid, node);
        }

        /// <summary>
        /// Static, so it is shared across nodes and callers and is separate from the plain welding
        /// menu's cache. Its entries are boxed strings, ints and doubles that match each getter's
        /// cast.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// On a cache hit the manager is not asked. A null text from the manager fails the non-null
        /// test, so it is fetched again on every call.
        /// </summary>
        internal static string GetWeldStartScheduleProcess(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache(WeldStartScheduleProcessUuid, node);
                if (cachedValue != null)
                {
                    return (string)cachedValue;
                }
                else
                {
                    var value = ExternalMenuManager.GetUserValueForProcessor(WeldStartScheduleProcessUuid, node);
                    Cache.SetValueInCache(WeldStartScheduleProcessUuid, node, value);
                    return value;
                }
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor(WeldStartScheduleProcessUuid, node);
            }
        }

        /// <summary>
        /// Writes the store first, then the cache. With useCache false, any earlier cache entry
        /// stays in place.
        /// </summary>
        internal static void SetWeldStartScheduleProcess(CbtNode node, string value, bool useCache = true)
        { 
            ExternalMenuManager.SetUserValueForProcessor(node,WeldStartScheduleProcessUuid,value);
            if (useCache)
            {
                Cache.SetValueInCache(WeldStartScheduleProcessUuid,node,value);
            }
        }
        /// <summary>
        /// Reads the weld end value under this menu's own key, not the plain welding menu's.
        /// </summary>
        internal static string GetWeldEndScheduleProcess(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache(WeldEndScheduleProcessUuid, node);
                if (cachedValue != null)
                {
                    return (string)cachedValue;
                }
                else
                {
                    var value = ExternalMenuManager.GetUserValueForProcessor(WeldEndScheduleProcessUuid, node);
                    Cache.SetValueInCache(WeldEndScheduleProcessUuid, node, value);
                    return value;
                }
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor(WeldEndScheduleProcessUuid, node);
            }
        }

        /// <summary>
        /// Writes under the same key its getter reads, with the same store-then-cache order.
        /// </summary>
        internal static void SetWeldEndScheduleProcess(CbtNode node, string value, bool useCache = true)
        { 
            ExternalMenuManager.SetUserValueForProcessor(node,WeldEndScheduleProcessUuid,value);
            if (useCache)
            {
                Cache.SetValueInCache(WeldEndScheduleProcessUuid,node,value);
            }
        }
        /// <summary>
        /// int.Parse uses the current culture; null, non-numeric or overflowing text throws before
        /// anything is cached.
        /// </summary>
        internal static int GetWeavingStatus(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache(WeavingStatusUuid, node);
                if (cachedValue != null)
                {
                    // The unboxing needs an int in the cache. SetWeavingStatus converts its text
                    // with Convert.ToInt32 before caching, so that holds.
                    return (int)cachedValue;
                }
                else
                {
                    var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(WeavingStatusUuid, node));
                    Cache.SetValueInCache(WeavingStatusUuid, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(WeavingStatusUuid, node));
            }
        }

        /// <summary>
        /// The text goes to the manager unchanged, and the cache gets its Convert.ToInt32 result,
        /// so "4" is cached as 4. A null argument converts to 0 for the cache.
        /// </summary>
        internal static void SetWeavingStatus(CbtNode node, string value, bool useCache = true)
        { 
            ExternalMenuManager.SetUserValueForProcessor(node,WeavingStatusUuid,value);
            if (useCache)
            {
                int convertedValue = Convert.ToInt32(value);
                Cache.SetValueInCache(WeavingStatusUuid,node,convertedValue);
            }
        }
        /// <summary>
        /// Int read-through with the same parse rules as GetWeavingStatus.
        /// </summary>
        internal static int GetWeaveSchedule(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache(WeaveScheduleUuid, node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(WeaveScheduleUuid, node));
                    Cache.SetValueInCache(WeaveScheduleUuid, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(WeaveScheduleUuid, node));
            }
        }

        /// <summary>
        /// value.ToString() becomes the stored text and the int itself is cached. Example: 7 is
        /// stored as "7", and a cached read returns 7.
        /// </summary>
        internal static void SetWeaveSchedule(CbtNode node, int value, bool useCache = true)
        { 

            ExternalMenuManager.SetUserValueForProcessor(node,WeaveScheduleUuid,value.ToString());

            if (useCache)
            {

                Cache.SetValueInCache(WeaveScheduleUuid,node,value);
            }
        }
        /// <summary>
        /// Int read-through for the weave pattern key.
        /// </summary>
        internal static int GetWeavePattern(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache(WeavePatternUuid, node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(WeavePatternUuid, node));
                    Cache.SetValueInCache(WeavePatternUuid, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(WeavePatternUuid, node));
            }
        }

        /// <summary>
        /// Text is stored and its Convert.ToInt32 result is cached, as in SetWeavingStatus.
        /// </summary>
        internal static void SetWeavePattern(CbtNode node, string value, bool useCache = true)
        { 
            ExternalMenuManager.SetUserValueForProcessor(node,WeavePatternUuid,value);
            if (useCache)
            {
                int convertedValue = Convert.ToInt32(value);
                Cache.SetValueInCache(WeavePatternUuid,node,convertedValue);
            }
        }
        /// <summary>
        /// Int read-through for the seam tracking status key.
        /// </summary>
        internal static int GetSeamTrackingStatus(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache(SeamTrackingStatusUuid, node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(SeamTrackingStatusUuid, node));
                    Cache.SetValueInCache(SeamTrackingStatusUuid, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(SeamTrackingStatusUuid, node));
            }
        }

        /// <summary>
        /// Text is stored and its Convert.ToInt32 result is cached.
        /// </summary>
        internal static void SetSeamTrackingStatus(CbtNode node, string value, bool useCache = true)
        { 
            ExternalMenuManager.SetUserValueForProcessor(node,SeamTrackingStatusUuid,value);
            if (useCache)
            {
                int convertedValue = Convert.ToInt32(value);
                Cache.SetValueInCache(SeamTrackingStatusUuid,node,convertedValue);
            }
        }
        /// <summary>
        /// Int read-through for the seam tracking number key.
        /// </summary>
        internal static int GetSeamTrackingNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache(SeamTrackingNumberUuid, node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(SeamTrackingNumberUuid, node));
                    Cache.SetValueInCache(SeamTrackingNumberUuid, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(SeamTrackingNumberUuid, node));
            }
        }

        /// <summary>
        /// Int argument: stored as text and cached as the int.
        /// </summary>
        internal static void SetSeamTrackingNumber(CbtNode node, int value, bool useCache = true)
        { 

            ExternalMenuManager.SetUserValueForProcessor(node,SeamTrackingNumberUuid,value.ToString());

            if (useCache)
            {

                Cache.SetValueInCache(SeamTrackingNumberUuid,node,value);
            }
        }
        /// <summary>
        /// On a miss, or with useCache false, the text is parsed with the invariant culture to
        /// match the setter's formatting; a cache hit returns the stored double directly.
        /// </summary>
        internal static double GetRootPassMemorizationRegistryNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache(RootPassMemorizationRegistryNumberUuid, node);
                if (cachedValue != null)
                {
                    return (double)cachedValue;
                }
                else
                {
                    var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(RootPassMemorizationRegistryNumberUuid, node), CultureInfo.InvariantCulture);
                    Cache.SetValueInCache(RootPassMemorizationRegistryNumberUuid, node, value);
                    return value;
                }
            }
            else
            {
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor(RootPassMemorizationRegistryNumberUuid, node), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Caches the double argument itself, so cached reads skip the text round trip entirely.
        /// </summary>
        internal static void SetRootPassMemorizationRegistryNumber(CbtNode node, double value, bool useCache = true)
        { 

            // Invariant-culture formatting; it must stay consistent with the double.Parse in the
            // getter.
            ExternalMenuManager.SetUserValueForProcessor(node,RootPassMemorizationRegistryNumberUuid,value.ToString(CultureInfo.InvariantCulture));

            if (useCache)
            {

                Cache.SetValueInCache(RootPassMemorizationRegistryNumberUuid,node,value);
            }
        }
        /// <summary>
        /// Reads the first touch offset registry number as an int; text that int.Parse rejects
        /// throws and nothing is cached. Example: "12" yields 12, which is cached for later calls
        /// on the same node.
        /// </summary>
        internal static int GetFirstTouchOffsetRegistryNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache(FirstTouchOffsetRegistryNumberUuid, node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(FirstTouchOffsetRegistryNumberUuid, node));
                    Cache.SetValueInCache(FirstTouchOffsetRegistryNumberUuid, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(FirstTouchOffsetRegistryNumberUuid, node));
            }
        }

        /// <summary>
        /// Stores value.ToString() and, when useCache is true, caches the same int, so cached and
        /// stored forms agree.
        /// </summary>
        internal static void SetFirstTouchOffsetRegistryNumber(CbtNode node, int value, bool useCache = true)
        { 

            ExternalMenuManager.SetUserValueForProcessor(node,FirstTouchOffsetRegistryNumberUuid,value.ToString());

            if (useCache)
            {

                Cache.SetValueInCache(FirstTouchOffsetRegistryNumberUuid,node,value);
            }
        }
        /// <summary>
        /// Same pattern as the first touch offset getter, on the last touch offset key.
        /// </summary>
        internal static int GetLastTouchOffsetRegistryNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache(LastTouchOffsetRegistryNumberUuid, node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(LastTouchOffsetRegistryNumberUuid, node));
                    Cache.SetValueInCache(LastTouchOffsetRegistryNumberUuid, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(LastTouchOffsetRegistryNumberUuid, node));
            }
        }

        /// <summary>
        /// Mirrors the first touch offset setter for the last touch offset key.
        /// </summary>
        internal static void SetLastTouchOffsetRegistryNumber(CbtNode node, int value, bool useCache = true)
        { 

            ExternalMenuManager.SetUserValueForProcessor(node,LastTouchOffsetRegistryNumberUuid,value.ToString());

            if (useCache)
            {

                Cache.SetValueInCache(LastTouchOffsetRegistryNumberUuid,node,value);
            }
        }
        /// <summary>
        /// Returns the search schedule as raw text with no parsing. Any non-null string is cached
        /// as is, and only null counts as a miss.
        /// </summary>
        internal static string GetSearchSchedule(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache(SearchScheduleUuid, node);
                if (cachedValue != null)
                {
                    return (string)cachedValue;
                }
                else
                {
                    var value = ExternalMenuManager.GetUserValueForProcessor(SearchScheduleUuid, node);
                    Cache.SetValueInCache(SearchScheduleUuid, node, value);
                    return value;
                }
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor(SearchScheduleUuid, node);
            }
        }

        /// <summary>
        /// Caches the same string it writes, so cached and uncached reads agree until the value is
        /// changed through some other path.
        /// </summary>
        internal static void SetSearchSchedule(CbtNode node, string value, bool useCache = true)
        { 
            ExternalMenuManager.SetUserValueForProcessor(node,SearchScheduleUuid,value);
            if (useCache)
            {
                Cache.SetValueInCache(SearchScheduleUuid,node,value);
            }
        }
        /// <summary>
        /// Clears only this class's cache; the plain welding menu's cache is a separate instance
        /// and is left untouched, even for keys the two share.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
