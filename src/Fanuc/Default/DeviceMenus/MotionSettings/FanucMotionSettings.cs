/*
 * Reads and writes per-node motion settings through ExternalMenuManager, with one static cache in
 * front of the store. Each setting has its own fixed key string, used by exactly one Get/Set pair.
 * Getters return an int or a bool parsed from the stored string. When useCache is true, a getter
 * returns a non-null cached entry for that key and node if there is one; otherwise it parses the
 * store's value and caches it. Setters write the store first and then, if caching, refresh the
 * entry. ClearCache empties the single cache that every member shares.
 */
using System;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.ComponentBasedTree;

namespace Raltevio.Processor.Fanuc.Default.DeviceMenus.MotionSettings
{
    internal static class FanucMotionSettings
    {
        /// <summary>
        /// IsLoaded and IsOverridden pass the same menu identifier string and the node to
        /// ExternalMenuManager and return its answer as is. Neither one reads or changes the cache.
        /// </summary>
        internal static bool IsLoaded(CbtNode node) => ExternalMenuManager.IsExternalMenuLoaded("DM_FanucMotionSettings_3A6D5D77", node);
        internal static bool IsOverridden(CbtNode node) => ExternalMenuManager.IsExternalMenuOverridden("DM_FanucMotionSettings_3A6D5D77", node);

        /// <summary>
        /// One static instance serves every getter, every setter and every node. Each lookup passes
        /// both the setting key and the node. Nothing in this class removes entries except
        /// ClearCache, so a cached value can outlive changes made to the store by other code.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// With useCache false, every call reads and parses the store, and the cache is neither
        /// read nor filled. Otherwise, suppose the store holds "2": the first call misses, parses
        /// 2, caches a boxed 2 and returns it. Later calls return that cached 2 without reading the
        /// store.
        /// </summary>
        internal static int GetJointMotionTerminationType(CbtNode node, bool useCache = true)
        {
            var key = "{605C2499-87E6-4BA4-BBE6-D3D216335747}";

            if (!useCache)
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            // A null entry counts as a miss. The unboxing cast requires the entry to be a boxed
            // int. That holds because only this getter and its setter use this key, and both cache
            // ints.
            if (cacheValue != null)
                return (int)cacheValue;

            var smsValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            // The value is cached only after a successful parse. If the parse fails, no entry is
            // created and the next call reads the store again.
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        /// <summary>
        /// This setter takes the value as a string. The positioning-path, speed and acceleration
        /// setters take an int instead.
        /// </summary>
        internal static void SetJointMotionTerminationType(CbtNode node, string value, bool useCache = true)
        {
            // The store is written before anything else. With useCache false, the cache keeps any
            // older entry, so a later cached Get still returns the old value until ClearCache runs
            // or a cached Set replaces it.
            ExternalMenuManager.SetUserValueForProcessor(node, "{605C2499-87E6-4BA4-BBE6-D3D216335747}", value);

            if (!useCache)
                return;

            // The conversion runs after the store write. A non-numeric string such as "abc" is
            // therefore already stored when Convert.ToInt32 throws, and the cache is left
            // unchanged. For "3", the cache gets the int 3, the same value the getter would parse
            // from the store.
            var objectCache = Convert.ToInt32(value);
            Cache.SetValueInCache("{605C2499-87E6-4BA4-BBE6-D3D216335747}", node, objectCache);
        }

        /// <summary>
        /// This getter has the same read path as the joint termination getter but uses its own key.
        /// Its cache entry is separate from the joint and circular entries.
        /// </summary>
        internal static int GetLinearMotionTerminationType(CbtNode node, bool useCache = true)
        {
            var key = "{33C6DE18-80D3-4DAB-B1B5-BE94AF4A5A2E}";

            if (!useCache)
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (int)cacheValue;

            var smsValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetLinearMotionTerminationType(CbtNode node, string value, bool useCache = true)
        {
            // As with the joint setter, the store is written before the string is converted for
            // the cache.
            ExternalMenuManager.SetUserValueForProcessor(node, "{33C6DE18-80D3-4DAB-B1B5-BE94AF4A5A2E}", value);

            if (!useCache)
                return;

            var objectCache = Convert.ToInt32(value);
            Cache.SetValueInCache("{33C6DE18-80D3-4DAB-B1B5-BE94AF4A5A2E}", node, objectCache);
        }

        internal static int GetCircularMotionTerminationType(CbtNode node, bool useCache = true)
        {
            // The circular termination type is read the same way. A cached value is returned
            // without checking the store.
            var key = "{13AD4D98-8880-48BA-80D6-054AB6628572}";

            if (!useCache)
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (int)cacheValue;

            var smsValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetCircularMotionTerminationType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{13AD4D98-8880-48BA-80D6-054AB6628572}", value);

            if (!useCache)
                return;

            var objectCache = Convert.ToInt32(value);
            Cache.SetValueInCache("{13AD4D98-8880-48BA-80D6-054AB6628572}", node, objectCache);
        }


        /// <summary>
        /// The parsed int is returned with no range check. Any number held by the store, negative
        /// ones included, is passed through.
        /// </summary>
        internal static int GetCntJointPositioningPathValue(CbtNode node, bool useCache = true)
        {
            var key = "{8F7DA7A2-EADA-45BE-8BE2-E7AA2B726C67}";

            if (!useCache)
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (int)cacheValue;

            var smsValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        /// <summary>
        /// This setter takes an int. value.ToString() writes decimal text, so 100 becomes "100",
        /// which int.Parse in the getter reads back as 100.
        /// </summary>
        internal static void SetCntJointPositioningPathValue(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{8F7DA7A2-EADA-45BE-8BE2-E7AA2B726C67}", value.ToString());

            if (!useCache)
                return;

            // The int is cached directly, so no conversion can fail after the store write.
            Cache.SetValueInCache("{8F7DA7A2-EADA-45BE-8BE2-E7AA2B726C67}", node, value);
        }

        internal static int GetCntLinearPositioningPathValue(CbtNode node, bool useCache = true)
        {
            var key = "{BFEA76AF-E759-4A4E-9E43-B5F622125B1D}";

            if (!useCache)
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (int)cacheValue;

            var smsValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetCntLinearPositioningPathValue(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{BFEA76AF-E759-4A4E-9E43-B5F622125B1D}", value.ToString());

            if (!useCache)
                return;

            Cache.SetValueInCache("{BFEA76AF-E759-4A4E-9E43-B5F622125B1D}", node, value);
        }

        /// <summary>
        /// The circular positioning-path value uses the same per-key, per-node cache path as its
        /// linear and joint counterparts.
        /// </summary>
        internal static int GetCntCircularPositioningPathValue(CbtNode node, bool useCache = true)
        {
            var key = "{234DE74F-BF07-4E39-B132-9893C60CE6DD}";

            if (!useCache)
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (int)cacheValue;

            var smsValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetCntCircularPositioningPathValue(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{234DE74F-BF07-4E39-B132-9893C60CE6DD}", value.ToString());

            if (!useCache)
                return;

            Cache.SetValueInCache("{234DE74F-BF07-4E39-B132-9893C60CE6DD}", node, value);
        }

        /// <summary>
        /// After the first cached read for a node, repeated speed reads cost no store access until
        /// ClearCache runs.
        /// </summary>
        internal static int GetJointSpeed(CbtNode node, bool useCache = true)
        {
            var key = "{80623EDA-C1BD-49AF-A6E4-A7DF17356F14}";

            if (!useCache)
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (int)cacheValue;

            var smsValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetJointSpeed(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{80623EDA-C1BD-49AF-A6E4-A7DF17356F14}", value.ToString());

            if (!useCache)
                return;

            // A cached Set followed by a cached Get returns this same int without reading the
            // store.
            Cache.SetValueInCache("{80623EDA-C1BD-49AF-A6E4-A7DF17356F14}", node, value);
        }

        /// <summary>
        /// The three acceleration/deceleration getters for joint, linear and circular motion each
        /// use a separate key. Each caches its value independently for each node.
        /// </summary>
        internal static int GetJointAccelerationAndDecelerationForJointMotion(CbtNode node, bool useCache = true)
        {
            var key = "{3A9D5F1B-7DCF-467A-ABCC-D5E44D78AB22}";

            if (!useCache)
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (int)cacheValue;

            var smsValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetJointAccelerationAndDecelerationForJointMotion(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{3A9D5F1B-7DCF-467A-ABCC-D5E44D78AB22}", value.ToString());

            if (!useCache)
                return;

            // With useCache true, the cache always matches the value just written, because both
            // come from the same int.
            Cache.SetValueInCache("{3A9D5F1B-7DCF-467A-ABCC-D5E44D78AB22}", node, value);
        }

        internal static int GetJointAccelerationAndDecelerationForLinearMotion(CbtNode node, bool useCache = true)
        {
            var key = "{BF119FD2-94DE-4985-8CFC-D262A0358DF9}";

            if (!useCache)
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (int)cacheValue;

            var smsValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetJointAccelerationAndDecelerationForLinearMotion(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{BF119FD2-94DE-4985-8CFC-D262A0358DF9}", value.ToString());

            if (!useCache)
                return;

            Cache.SetValueInCache("{BF119FD2-94DE-4985-8CFC-D262A0358DF9}", node, value);
        }

        internal static int GetJointAccelerationAndDecelerationForCircularMotion(CbtNode node, bool useCache = true)
        {
            var key = "{FC7556FD-C681-405C-BE11-9C0CC843D72E}";

            if (!useCache)
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (int)cacheValue;

            var smsValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetJointAccelerationAndDecelerationForCircularMotion(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{FC7556FD-C681-405C-BE11-9C0CC843D72E}", value.ToString());

            if (!useCache)
                return;

            Cache.SetValueInCache("{FC7556FD-C681-405C-BE11-9C0CC843D72E}", node, value);
        }

        /// <summary>
        /// Flag settings follow the same cache path but parse with bool.Parse. It accepts "True" or
        /// "False" in any letter case, with surrounding white space. Anything else, including "1"
        /// or "0", throws FormatException.
        /// </summary>
        internal static bool GetIsJointAccelerationDecelerationEnabled(CbtNode node, bool useCache = true)
        {
            var key = "{B1DEEC7F-C7D2-477D-817B-C83C914BBA79}";

            if (!useCache)
                return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            // The unboxing cast requires a boxed bool for this key. The matching setter caches a
            // bool, so the type always agrees.
            if (cacheValue != null)
                return (bool)cacheValue;

            var smsValue = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetIsJointAccelerationDecelerationEnabled(CbtNode node, bool value, bool useCache = true)
        {
            // bool.ToString() writes "True" or "False", exactly the forms bool.Parse reads back. A
            // Set followed by an uncached Get therefore round-trips the flag.
            ExternalMenuManager.SetUserValueForProcessor(node, "{B1DEEC7F-C7D2-477D-817B-C83C914BBA79}", value.ToString());

            if (!useCache)
                return;

            Cache.SetValueInCache("{B1DEEC7F-C7D2-477D-817B-C83C914BBA79}", node, value);
        }

        /// <summary>
        /// The linear flag has its own key, so enabling it does not affect the joint or circular
        /// flag, either in the store or in the cache.
        /// </summary>
        internal static bool GetIsLinearAccelerationDecelerationEnabled(CbtNode node, bool useCache = true)
        {
            var key = "{3F7D65FC-F932-482A-9D5A-8E29C4D2193C}";

            if (!useCache)
                return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (bool)cacheValue;

            var smsValue = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetIsLinearAccelerationDecelerationEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{3F7D65FC-F932-482A-9D5A-8E29C4D2193C}", value.ToString());

            if (!useCache)
                return;

            Cache.SetValueInCache("{3F7D65FC-F932-482A-9D5A-8E29C4D2193C}", node, value);
        }

        internal static bool GetIsCircularAccelerationDecelerationEnabled(CbtNode node, bool useCache = true)
        {
            var key = "{DDD11470-88A3-489F-BBE4-AF714EED8AEC}";

            if (!useCache)
                return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (bool)cacheValue;

            var smsValue = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        /// <summary>
        /// With useCache false, only the store changes. Any cached circular flag for the node stays
        /// as it was.
        /// </summary>
        internal static void SetIsCircularAccelerationDecelerationEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{DDD11470-88A3-489F-BBE4-AF714EED8AEC}", value.ToString());

            if (!useCache)
                return;

            Cache.SetValueInCache("{DDD11470-88A3-489F-BBE4-AF714EED8AEC}", node, value);
        }

        /// <summary>
        /// A cached true or false is returned as is. Only a missing (null) entry leads to a store
        /// read.
        /// </summary>
        internal static bool GetIsPthMotionEnabled(CbtNode node, bool useCache = true)
        {
            var key = "{FE9C393A-7377-4A3E-B29C-043FA0E213D3}";

            if (!useCache)
                return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (bool)cacheValue;

            var smsValue = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetIsPthMotionEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{FE9C393A-7377-4A3E-B29C-043FA0E213D3}", value.ToString());

            if (!useCache)
                return;

            Cache.SetValueInCache("{FE9C393A-7377-4A3E-B29C-043FA0E213D3}", node, value);
        }


        /// <summary>
        /// This flag getter differs from the others only in its key string.
        /// </summary>
        internal static bool GetIsMinimumRotationEnabled(CbtNode node, bool useCache = true)
        {
            var key = "{2B7D9635-783C-4D15-B12B-0B90321746D0}";

            if (!useCache)
                return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (bool)cacheValue;

            var smsValue = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetIsMinimumRotationEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{2B7D9635-783C-4D15-B12B-0B90321746D0}", value.ToString());

            if (!useCache)
                return;

            Cache.SetValueInCache("{2B7D9635-783C-4D15-B12B-0B90321746D0}", node, value);
        }

        /// <summary>
        /// This is the same flag pattern. A store or parse failure leaves the cache untouched for
        /// this key.
        /// </summary>
        internal static bool GetIsCoordinatedMotionEnabled(CbtNode node, bool useCache = true)
        {
            var key = "{D53A7C2D-62D4-43B6-A70B-185622DBCC8B}";

            if (!useCache)
                return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (bool)cacheValue;

            var smsValue = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetIsCoordinatedMotionEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{D53A7C2D-62D4-43B6-A70B-185622DBCC8B}", value.ToString());

            if (!useCache)
                return;

            Cache.SetValueInCache("{D53A7C2D-62D4-43B6-A70B-185622DBCC8B}", node, value);
        }

        /// <summary>
        /// The key string is passed unchanged to both the store and the cache.
        /// </summary>
        internal static bool GetIsInverseTimeFeedrateEnabled(CbtNode node, bool useCache = true)
        {
            var key = "{T00V4C2D-33D4-43B6-A70X-185622DBCC8B}";

            if (!useCache)
                return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));

            var cacheValue = Cache.GetValueFromCache(key, node);
            if (cacheValue != null)
                return (bool)cacheValue;

            var smsValue = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(key, node));
            Cache.SetValueInCache(key, node, smsValue);
            return smsValue;
        }

        internal static void SetIsInverseTimeFeedrateEnabled(CbtNode node, bool value, bool useCache = true)
        {
            // The setter repeats the getter's key literal, not a shared variable. The pair stays
            // matched only while both literals are identical.
            ExternalMenuManager.SetUserValueForProcessor(node, "{T00V4C2D-33D4-43B6-A70X-185622DBCC8B}", value.ToString());

            if (!useCache)
                return;

            Cache.SetValueInCache("{T00V4C2D-33D4-43B6-A70X-185622DBCC8B}", node, value);
        }

        /// <summary>
        /// Calls Clear on the one shared cache. Because a single instance serves every setting and
        /// node, clearing affects all of them together. Getters whose entry is gone read the store
        /// again on their next cached call.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
