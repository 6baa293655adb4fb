/*
 * Reads and writes seven integer motion settings held as strings in an external device menu for
 * each tree node: joint speed, acceleration, deceleration and PL, plus linear acceleration,
 * deceleration and PL. Each getter and setter pairs a fixed setting id with ExternalMenuManager
 * and, by default, a shared static SmsValueCache addressed by setting id and node. A cached get
 * reads the menu only on a miss and stores the parsed number. A set always writes the menu first
 * and then refreshes the cache unless told not to. ClearCache empties the cache for all settings
 * and nodes.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Crp.Default.DeviceMenus.MotionSettings
{
    static class CrpMotionSettings
    {
        /// <summary>
        /// Used only for the loaded and overridden checks; the value getters and setters address
        /// settings by their own ids.
        /// </summary>
        const string MenuId = "DM_CrpMotionSettings_37778adc";
        const string JointSpeedId = "{6f41e784-37cc-4098-8c7e-ae4f84df25f9}";
        const string JointAccId = "{f6fb0f64-9664-4680-8693-0fec6e9458ea}";
        const string JointDecId = "{ea551d25-b985-4e78-a180-9b236a6f1425}";
        const string JointPlId = "{421997d2-e4fb-4df6-8f62-dd670f814ea1}";
        const string LinAccId = "{4890a484-f127-45aa-8ea8-b1ccfd27eb8e}";
        const string LinDecId = "{75320615-54d9-4a96-b93f-e6c7361fc911}";
        const string LinPlId = "{24dbe4e2-e7af-4fd0-a8df-9febf0bb80df}";

        /// <summary>
        /// One static cache serves all seven settings and every node, so stored values persist
        /// across calls until ClearCache.
        /// </summary>
        static readonly SmsValueCache Cache = new SmsValueCache();

        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded(MenuId, node);
        }

        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden(MenuId, node);
        }

        /// <summary>
        /// With useCache true, a hit returns the stored number without reading the menu, and a miss
        /// parses the menu string and stores it. Example: the menu holds "50", so the first call
        /// returns 50 and caches it. Later calls return 50 from the cache even if the menu value
        /// changes elsewhere.
        /// </summary>
        internal static int GetCrpJointSpeed(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(JointSpeedId, node);
                // A null from the cache means a miss; the stored object is unboxed as int, the
                // type this class stores.
                if (value != null) return (int)value;

                // int.Parse throws on text that is not a whole number, such as "12.5" or an empty
                // value, and nothing is cached then.
                var newValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(JointSpeedId, node));
                Cache.SetValueInCache(JointSpeedId, node, newValue);
                return newValue;
            }
            // Bypasses the cache entirely: it neither reads nor updates the stored value.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(JointSpeedId, node));
        }

        /// <summary>
        /// The menu receives the number as text. With useCache false the cache keeps any older
        /// value, so a later cached get still returns that older number until ClearCache.
        /// </summary>
        internal static void SetCrpJointSpeed(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, JointSpeedId, value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(JointSpeedId, node, value);
            }
        }

        /// <summary>
        /// Same cached read pattern as GetCrpJointSpeed, for the joint acceleration id.
        /// </summary>
        internal static int GetCrpJointAcc(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(JointAccId, node);
                if (value != null) return (int)value;

                var newValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(JointAccId, node));
                Cache.SetValueInCache(JointAccId, node, newValue);
                return newValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(JointAccId, node));
        }

        /// <summary>
        /// Writes the menu before the cache, as every setter here does.
        /// </summary>
        internal static void SetCrpJointAcc(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, JointAccId, value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(JointAccId, node, value);
            }
        }

        /// <summary>
        /// Same cached read pattern, for the joint deceleration id.
        /// </summary>
        internal static int GetCrpJointDec(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(JointDecId, node);
                if (value != null) return (int)value;

                var newValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(JointDecId, node));
                Cache.SetValueInCache(JointDecId, node, newValue);
                return newValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(JointDecId, node));
        }

        internal static void SetCrpJointDec(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, JointDecId, value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(JointDecId, node, value);
            }
        }

        /// <summary>
        /// Same cached read pattern, for the joint PL id; PostProcessorCrp uses it in MOVJ lines.
        /// </summary>
        internal static int GetCrpJointPL(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(JointPlId, node);
                if (value != null) return (int)value;

                var newValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(JointPlId, node));
                Cache.SetValueInCache(JointPlId, node, newValue);
                return newValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(JointPlId, node));
        }

        internal static void SetCrpJointPL(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, JointPlId, value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(JointPlId, node, value);
            }
        }

        /// <summary>
        /// The linear getters follow the same pattern. PostProcessorCrp reads LinPL, LinAcc and
        /// LinDec for every MOVL line, so the cache saves a menu read per point.
        /// </summary>
        internal static int GetCrpLinAcc(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(LinAccId, node);
                if (value != null) return (int)value;

                var newValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(LinAccId, node));
                Cache.SetValueInCache(LinAccId, node, newValue);
                return newValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(LinAccId, node));
        }

        internal static void SetCrpLinAcc(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, LinAccId, value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(LinAccId, node, value);
            }
        }

        internal static int GetCrpLinDec(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(LinDecId, node);
                if (value != null) return (int)value;

                var newValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(LinDecId, node));
                Cache.SetValueInCache(LinDecId, node, newValue);
                return newValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(LinDecId, node));
        }

        internal static void SetCrpLinDec(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, LinDecId, value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(LinDecId, node, value);
            }
        }

        internal static int GetCrpLinPL(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(LinPlId, node);
                if (value != null) return (int)value;

                var newValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(LinPlId, node));
                Cache.SetValueInCache(LinPlId, node, newValue);
                return newValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(LinPlId, node));
        }

        internal static void SetCrpLinPL(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, LinPlId, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(LinPlId, node, value);
            }
        }

        /// <summary>
        /// Drops cached values for every setting and node, so the next cached get reads the menu
        /// again.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }

}
