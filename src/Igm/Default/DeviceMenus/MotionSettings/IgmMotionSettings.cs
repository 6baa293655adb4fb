/*
 * Reads and writes integer motion settings of a node through ExternalMenuManager, with an optional
 * static cache in front. Each setting has a Get and Set pair tied to one fixed key string. Cached
 * Gets return a stored value when there is one; otherwise they parse the menu's string and store
 * the result. Sets write the menu first and then update the cache. The cache is shared by all
 * callers and nodes until ClearCache empties it.
 */
using System;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Igm.Default.DeviceMenus.MotionSettings
{
    internal static class IgmMotionSettings
    {
        /// <summary>
        /// Static, so cached values outlive any single call and are shared across nodes and
        /// settings; every lookup passes both the setting key and the node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("DM_IgmMotionSettings_V8JYC2FE", node);
        }

        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("DM_IgmMotionSettings_V8JYC2FE", node);
        }

        internal static int GetNonLinearMaximumSpeed(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // A null result counts as a miss, and the cast works because this class only ever
                // stores ints under these keys.
                object result = Cache.GetValueFromCache("{89C1ACAE-69DF-4D64-9156-26C424B686CE}", node);

                if (result != null)
                    return (int) result;

                // int.Parse throws if the menu returns null or non-numeric text, and nothing is
                // cached then, so the next cached call reads the menu again.
                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{89C1ACAE-69DF-4D64-9156-26C424B686CE}", node));

                Cache.SetValueInCache("{89C1ACAE-69DF-4D64-9156-26C424B686CE}", node, value);

                return value;
            }

            // With useCache false the menu is read on every call, and the cache is neither read
            // nor updated.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{89C1ACAE-69DF-4D64-9156-26C424B686CE}",node));
        }

        internal static void SetNonLinearMaximumSpeed(CbtNode node, int value, bool useCache = true)
        {
            // The menu is written before the cache, so a throwing write leaves the cached value as
            // it was. Example: Set(node, 500) followed by a cached Get(node) returns 500 from the
            // cache without parsing.
            ExternalMenuManager.SetUserValueForProcessor(node, "{89C1ACAE-69DF-4D64-9156-26C424B686CE}", value.ToString());

            // With useCache false any older cache entry is kept, so a later cached Get still
            // returns the previous value until ClearCache runs.
            if (useCache)
                Cache.SetValueInCache("{89C1ACAE-69DF-4D64-9156-26C424B686CE}", node, value);
        }

        internal static int GetNonLinearUsePasspoint(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object result = Cache.GetValueFromCache("{787CE24C-4A61-4135-8C54-2ADABD3C5F46}", node);

                if (result != null)
                    return (int) result;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{787CE24C-4A61-4135-8C54-2ADABD3C5F46}", node));

                Cache.SetValueInCache("{787CE24C-4A61-4135-8C54-2ADABD3C5F46}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{787CE24C-4A61-4135-8C54-2ADABD3C5F46}",node));
        }

        /// <summary>
        /// Takes the value as a string and writes it to the menu unchanged; only the cached copy is
        /// converted to int.
        /// </summary>
        internal static void SetNonLinearUsePasspoint(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{787CE24C-4A61-4135-8C54-2ADABD3C5F46}", value);

            if (useCache)
            {
                // Convert.ToInt32 turns a null string into 0 but throws on non-numeric text, and
                // this happens after the menu has already been written.
                int val = Convert.ToInt32(value);
                Cache.SetValueInCache("{787CE24C-4A61-4135-8C54-2ADABD3C5F46}", node, val);
            }
        }

        internal static int GetNonLinearPasspointValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object result = Cache.GetValueFromCache("{E50B07DF-85F6-449F-8113-947C55F498AA}", node);

                if (result != null)
                    return (int) result;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E50B07DF-85F6-449F-8113-947C55F498AA}", node));

                Cache.SetValueInCache("{E50B07DF-85F6-449F-8113-947C55F498AA}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E50B07DF-85F6-449F-8113-947C55F498AA}",node));
        }

        internal static void SetNonLinearPasspointValue(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{E50B07DF-85F6-449F-8113-947C55F498AA}", value.ToString());

            if (useCache)
                Cache.SetValueInCache("{E50B07DF-85F6-449F-8113-947C55F498AA}", node, value);
        }

        internal static int GetLinearCircularUsePasspoint(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object result = Cache.GetValueFromCache("{C68A2E6E-E669-4C11-90E4-FB3FF1732B43}", node);

                if (result != null)
                    return (int) result;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{C68A2E6E-E669-4C11-90E4-FB3FF1732B43}", node));

                Cache.SetValueInCache("{C68A2E6E-E669-4C11-90E4-FB3FF1732B43}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{C68A2E6E-E669-4C11-90E4-FB3FF1732B43}",node));
        }

        /// <summary>
        /// Mirrors SetNonLinearUsePasspoint for the linear and circular setting: the menu gets the
        /// string, and the cache gets the int.
        /// </summary>
        internal static void SetLinearCircularUsePasspoint(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node , "{C68A2E6E-E669-4C11-90E4-FB3FF1732B43}", value);

            if (useCache)
            {
                int val = Convert.ToInt32(value);
                Cache.SetValueInCache("{C68A2E6E-E669-4C11-90E4-FB3FF1732B43}", node, val);
            }
        }

        internal static int GetLinearCircularPasspointValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object result = Cache.GetValueFromCache("{EAA46601-D973-4D25-82B3-1FB04E1A158F}", node);

                if (result != null)
                    return (int) result;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{EAA46601-D973-4D25-82B3-1FB04E1A158F}", node));

                Cache.SetValueInCache("{EAA46601-D973-4D25-82B3-1FB04E1A158F}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{EAA46601-D973-4D25-82B3-1FB04E1A158F}",node));
        }

        internal static void SetLinearCircularPasspointValue(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{EAA46601-D973-4D25-82B3-1FB04E1A158F}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{EAA46601-D973-4D25-82B3-1FB04E1A158F}", node, value);
        }

        /// <summary>
        /// Empties every entry for all nodes and keys, so each following cached Get reads the menu
        /// again. This is needed after writes made with useCache false or made outside this class.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
