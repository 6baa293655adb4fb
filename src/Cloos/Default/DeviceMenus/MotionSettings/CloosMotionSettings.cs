/*
 * Reads and writes the user values of the Cloos motion settings device menu for a tree node, with
 * each value addressed by a fixed key string. All values are integers. Each getter returns a
 * cached int when one exists; otherwise it parses the stored string with int.Parse and caches the
 * result. Setters write to the menu first and then cache an int. Some setters take an int and
 * write its ToString form; others take the string itself and convert it before caching. The
 * getters here are plain static methods, not extensions.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Cloos.Default.DeviceMenus.MotionSettings
{
    internal static class CloosMotionSettings
    {
        /// <summary>
        /// One static cache serves all six values, and each entry is looked up by key and node
        /// together.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// IsLoaded and IsOverridden pass this menu's identifier to the menu manager and return its
        /// answer as is.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
            => ExternalMenuManager.IsExternalMenuLoaded("DM_CloosMotionSettings_M5JWJO82", node);

        internal static bool IsOverridden(CbtNode node)
            => ExternalMenuManager.IsExternalMenuOverridden("DM_CloosMotionSettings_M5JWJO82", node);
        
        /// <summary>
        /// With useCache true, a cached value is returned without reading the menu. With useCache
        /// false, the stored string is parsed on every call and the cache is ignored.
        /// </summary>
        internal static int GetPtpMaximumSpeed(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{05C9C1E4-C2BC-477D-9664-BAA408AC2B2D}", node);
                // A null result from the cache means a miss, so the menu is read and the parsed
                // value is stored for later calls.
                if (value != null)
                {
                    return (int) value;
                }

                // If the stored string is null or not an integer, int.Parse throws before anything
                // is cached.
                var intValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{05C9C1E4-C2BC-477D-9664-BAA408AC2B2D}", node));
                Cache.SetValueInCache("{05C9C1E4-C2BC-477D-9664-BAA408AC2B2D}", node, intValue);
                return intValue;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{05C9C1E4-C2BC-477D-9664-BAA408AC2B2D}", node));
        }

        /// <summary>
        /// Writes the number as text; for example, 100 is written as "100" and cached as the int
        /// 100. With useCache false, any earlier cached value for this key and node remains.
        /// </summary>
        internal static void SetPtpMaximumSpeed(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{05C9C1E4-C2BC-477D-9664-BAA408AC2B2D}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{05C9C1E4-C2BC-477D-9664-BAA408AC2B2D}", node, value);
            }
        }

        /// <summary>
        /// Same read pattern as the speed getter, under this value's own key.
        /// </summary>
        internal static int GetPtpTerminationType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{419C432D-3140-41FC-A998-D226A008A958}", node);
                if (value != null)
                {
                    return (int) value;
                }

                var intValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{419C432D-3140-41FC-A998-D226A008A958}", node));
                Cache.SetValueInCache("{419C432D-3140-41FC-A998-D226A008A958}", node, intValue);
                return intValue;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{419C432D-3140-41FC-A998-D226A008A958}", node));
        }

        /// <summary>
        /// Unlike the int setters, this one receives the string the menu stores.
        /// </summary>
        internal static void SetPtpTerminationType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{419C432D-3140-41FC-A998-D226A008A958}", value);
            if (useCache)
            {
                // The string is converted so that the getter's (int) cast on a cached value
                // succeeds. A non-numeric string throws here, after the menu value has already
                // been written.
                var intValue = System.Convert.ToInt32(value);
                Cache.SetValueInCache("{419C432D-3140-41FC-A998-D226A008A958}", node, intValue);
            }
        }

        /// <summary>
        /// Same cache-then-parse pattern, under its own key.
        /// </summary>
        internal static int GetPtpSmoothTransitionValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{07F73C28-27E8-4CC5-93D5-A902ECA8AD25}", node);
                if (value != null)
                {
                    return (int) value;
                }

                var intValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{07F73C28-27E8-4CC5-93D5-A902ECA8AD25}", node));
                Cache.SetValueInCache("{07F73C28-27E8-4CC5-93D5-A902ECA8AD25}", node, intValue);
                return intValue;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{07F73C28-27E8-4CC5-93D5-A902ECA8AD25}", node));
        }

        /// <summary>
        /// Takes an int, writes its text form, and caches the int unchanged.
        /// </summary>
        internal static void SetPtpSmoothTransitionValue(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{07F73C28-27E8-4CC5-93D5-A902ECA8AD25}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{07F73C28-27E8-4CC5-93D5-A902ECA8AD25}", node, value);
            }
        }

        /// <summary>
        /// Same cache-then-parse pattern, under its own key.
        /// </summary>
        internal static int GetLinearCircularTerminationType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{13ABA84B-827F-4193-B853-97BC22376693}", node);
                if (value != null)
                {
                    return (int) value;
                }

                var intValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{13ABA84B-827F-4193-B853-97BC22376693}", node));
                Cache.SetValueInCache("{13ABA84B-827F-4193-B853-97BC22376693}", node, intValue);
                return intValue;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{13ABA84B-827F-4193-B853-97BC22376693}", node));
        }

        /// <summary>
        /// Receives the stored string and converts it to int for the cache, as the other
        /// termination setter does.
        /// </summary>
        internal static void SetLinearCircularTerminationType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{13ABA84B-827F-4193-B853-97BC22376693}", value);
            if (useCache)
            {
                var intValue = System.Convert.ToInt32(value);
                Cache.SetValueInCache("{13ABA84B-827F-4193-B853-97BC22376693}", node, intValue);
            }
        }

        /// <summary>
        /// Same cache-then-parse pattern, under its own key.
        /// </summary>
        internal static int GetLinearCircularAccelerationDistance(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{0A6F1980-D9E5-4CA9-8A90-44182CAF241C}", node);
                if (value != null)
                {
                    return (int) value;
                }

                var intValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{0A6F1980-D9E5-4CA9-8A90-44182CAF241C}", node));
                Cache.SetValueInCache("{0A6F1980-D9E5-4CA9-8A90-44182CAF241C}", node, intValue);
                return intValue;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{0A6F1980-D9E5-4CA9-8A90-44182CAF241C}", node));
        }

        /// <summary>
        /// Takes an int, writes its text form, and caches the int unchanged.
        /// </summary>
        internal static void SetLinearCircularAccelerationDistance(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{0A6F1980-D9E5-4CA9-8A90-44182CAF241C}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{0A6F1980-D9E5-4CA9-8A90-44182CAF241C}", node, value);
            }
        }

        /// <summary>
        /// Same cache-then-parse pattern, under its own key.
        /// </summary>
        internal static int GetLinearCircularInterpolationDistance(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{6157A579-4EDC-41BB-B51E-05DF591DE12D}", node);
                if (value != null)
                {
                    return (int) value;
                }

                var intValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{6157A579-4EDC-41BB-B51E-05DF591DE12D}", node));
                Cache.SetValueInCache("{6157A579-4EDC-41BB-B51E-05DF591DE12D}", node, intValue);
                return intValue;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{6157A579-4EDC-41BB-B51E-05DF591DE12D}", node));
        }

        /// <summary>
        /// Takes an int, writes its text form, and caches the int unchanged.
        /// </summary>
        internal static void SetLinearCircularInterpolationDistance(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{6157A579-4EDC-41BB-B51E-05DF591DE12D}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{6157A579-4EDC-41BB-B51E-05DF591DE12D}", node, value);
            }
        }

        /// <summary>
        /// Empties the shared cache, so the next cached read of each value parses the menu's string
        /// again.
        /// </summary>
        internal static void ClearCache() => Cache.Clear();
    }
}
