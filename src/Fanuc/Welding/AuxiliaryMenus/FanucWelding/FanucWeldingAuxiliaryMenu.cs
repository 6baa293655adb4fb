/*
 * Reads and writes the per-node values of one external auxiliary menu through ExternalMenuManager,
 * which keeps each value as text under a fixed key. With useCache true, the default, each getter
 * first looks in a static cache by that key and the node. On a miss it fetches the text, parses it
 * to the type the caller expects, caches the parsed value and returns it. Each setter writes the
 * text first and then, if caching is on, puts the typed value in the cache, so a following cached
 * get skips both the fetch and the parse. ClearCache empties the cache for all nodes and keys at
 * once.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using System;
using System.Globalization;

namespace Raltevio.Processor.Fanuc.Welding.AuxiliaryMenus.FanucWelding
{
    internal static class FanucWeldingAuxiliaryMenu
    {
        /// <summary>
        /// Keys under which ExternalMenuManager keeps each value as text; the same strings also key
        /// the cache. The touch-sensing menu reuses all of these keys except the weld end schedule
        /// key.
        /// </summary>
        private const string WeldStartScheduleProcessUuid = "{E97293AE-8644-474D-AE40-BB672F18E30E}";
        private const string WeldEndScheduleProcessUuid = "{ACF539E4-0475-4D64-8692-891683FC173F}";
        private const string WeavingStatusUuid = "{21B1F577-8D58-4E85-9E03-06CD94DB8FE8}";
        private const string WeaveScheduleUuid = "{80351250-E7BE-4C9C-99BF-2275ADE8CE43}";
        private const string WeavePatternUuid = "{4FF66405-C48C-4A94-B445-BBFF784935C7}";
        private const string SeamTrackingStatusUuid = "{9FC1C4CD-D195-49DE-B5CA-86706B2974C2}";
        private const string SeamTrackingNumberUuid = "{F9E3A925-1D32-43B0-9000-3A425A4CD4BA}";
        private const string RootPassMemorizationRegistryNumberUuid = "{EB6DC1C6-B240-423B-97AD-32F4706939F6}";
        /// <summary>
        /// Identifies the whole menu rather than a single value; only IsLoaded and IsOverridden use
        /// it.
        /// </summary>
        private const string AuxiliaryMenuUid = "AM_FanucWeldingAuxiliaryMenu_06B37706";

        /// <summary>
        /// Asks ExternalMenuManager whether this menu is loaded for the given node; the answer is
        /// not cached, so every call goes to the manager.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded(AuxiliaryMenuUid, node);
        }

        /// <summary>
        /// The same uncached query as IsLoaded, but for whether the menu is overridden for the
        /// given node.
        /// </summary>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden(AuxiliaryMenuUid, node);
        }

        /// <summary>
        /// One instance shared by every caller and node for the life of the process; this class
        /// removes entries only through ClearCache. Values are stored boxed in the type their
        /// getter casts to: string, int or double.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// A non-null cached entry is returned without asking the manager. A null from the manager
        /// is passed to the cache, but a null lookup counts as a miss, so it is fetched again on
        /// the next call. With useCache false the fetched text is returned and the cache is left as
        /// it was, so it may still hold an older entry.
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
        /// Writes to the manager before the cache, so if the write throws, the cache keeps its
        /// previous entry. With useCache false the cache is not touched, and a later cached get can
        /// still return the value held before this write.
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
        /// Same read-through pattern as the weld start getter, on the weld end key.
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
        /// Mirrors the weld start setter for the weld end key.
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
        /// The text is parsed with int.Parse in the current culture; null, non-numeric or
        /// out-of-range text throws before anything is cached. Example: stored "1" is parsed to 1
        /// and cached, and the next cached call returns 1 without a fetch.
        /// </summary>
        internal static int GetWeavingStatus(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache(WeavingStatusUuid, node);
                if (cachedValue != null)
                {
                    // This is an unboxing cast, so the cache entry must be a boxed int. That holds
                    // because both this getter and SetWeavingStatus store an int under this key.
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
        /// Takes text but caches an int: the text is written unchanged, then Convert.ToInt32 turns
        /// it into the cached value, so "2" is read back from the cache as 2. Convert.ToInt32 maps
        /// null to 0 and throws on non-numeric text, and it runs only after the write and only when
        /// caching.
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
        /// Parses like GetWeavingStatus. Example: stored "3" becomes 3 and is cached; after
        /// SetWeaveSchedule(node, 5, false) a cached call still finds the cached 3.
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
        /// Takes an int, writes it as text with ToString in the current culture and caches the int
        /// itself, so the cached entry needs no parse.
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
        /// Same int read-through pattern, keyed by the weave pattern.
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
        /// Like SetWeavingStatus: text goes to the manager and its Convert.ToInt32 result goes to
        /// the cache.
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
        /// Same int read-through pattern for the seam tracking status.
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
        /// Text is written, then converted to an int for the cache, as in SetWeavingStatus.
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
        /// Same int read-through pattern for the seam tracking number.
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
        /// An int comes in, is stored as text and is cached as an int, as in SetWeaveSchedule.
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
        /// The cache entry for this key must be a boxed double. The miss branch and the setter both
        /// store one, so the unboxing cast holds.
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
                    // double.Parse and the setter's ToString both use the invariant culture, so the
                    // text reads back the same whatever decimal separator the current culture uses.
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
        /// The cache gets the double passed in, not the parse of its text. A cached get therefore
        /// returns the argument itself, while an uncached get returns whatever the stored text
        /// parses back to.
        /// </summary>
        internal static void SetRootPassMemorizationRegistryNumber(CbtNode node, double value, bool useCache = true)
        { 

            // ToString here uses the invariant culture, so 1.5 is written as "1.5" even where the
            // comma is the decimal separator.
            ExternalMenuManager.SetUserValueForProcessor(node,RootPassMemorizationRegistryNumberUuid,value.ToString(CultureInfo.InvariantCulture));

            if (useCache)
            {

                Cache.SetValueInCache(RootPassMemorizationRegistryNumberUuid,node,value);
            }
        }
        /// <summary>
        /// Empties only this class's cache, for every node and key. The touch-sensing menu holds
        /// its own separate cache under mostly the same keys, and that cache is left untouched.
        /// After this, the first cached get of each key fetches from the manager again.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
