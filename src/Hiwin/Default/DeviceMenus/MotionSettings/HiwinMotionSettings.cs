/*
 * Static accessors for a Hiwin motion settings external menu, split into PTP and linear/circular
 * settings. Each setting lives in ExternalMenuManager as text under its own fixed key per node,
 * and a parsed int or bool copy is held in one shared static SmsValueCache. A getter called with
 * useCache true returns the cached copy on a hit, and on a miss it parses the stored text and
 * caches the result. With useCache false the getter reads and parses every time, never touching
 * the cache. Each setter writes the text first and updates the cache only when useCache is true,
 * so a setter called with false leaves any earlier cached entry unchanged until ClearCache runs.
 */
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using System;
using System.Collections.Concurrent;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;

namespace Raltevio.Processor.Hiwin.Default.DeviceMenus.MotionSettings
{
    internal static class HiwinMotionSettings
    {
        /// <summary>
        /// The single cache shared by all settings. Every call passes both the setting key and the
        /// node, so lookups and stores are made per key-and-node pair.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        #region IsLoaded
        /// <summary>
        /// Asks ExternalMenuManager whether the motion settings menu, named by its menu id, is
        /// loaded for this node. The cache is not involved.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("DM_HiwinMotionSettings_VIJ4M2D8", node);
        }

        /// <summary>
        /// Uses the same menu id as IsLoaded, but reports whether that menu is overridden for the
        /// node.
        /// </summary>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("DM_HiwinMotionSettings_VIJ4M2D8", node);
        }
        #endregion IsLoaded

        #region Ptp
        #region PtpVelocity
        /// <summary>
        /// On a cache miss, int.Parse converts the stored text and the result is cached before it
        /// is returned. Text that is empty or not numeric makes int.Parse throw, and nothing is
        /// cached in that case.
        /// </summary>
        internal static int GetPtpVelocity(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{FFB931FB-0168-4DD9-8630-0F6D1AEB8FB7}", node);
                // A null from the cache means a miss. A hit is unboxed as int, which is the type
                // the setter stores under this key.
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{FFB931FB-0168-4DD9-8630-0F6D1AEB8FB7}", node));
                Cache.SetValueInCache("{FFB931FB-0168-4DD9-8630-0F6D1AEB8FB7}", node, value);
                return value;
            }
            // Bypass path: the value is read and parsed on every call, and the cache is neither
            // read nor filled.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{FFB931FB-0168-4DD9-8630-0F6D1AEB8FB7}", node));
        }

        /// <summary>
        /// The value is stored as text through ToString, and the getter parses it back. For
        /// example, 50 is written as "50" and read back as 50. The cache is updated only after the
        /// menu write returns.
        /// </summary>
        internal static void SetPtpVelocity(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{FFB931FB-0168-4DD9-8630-0F6D1AEB8FB7}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{FFB931FB-0168-4DD9-8630-0F6D1AEB8FB7}", node, value);
            }
        }
        #endregion PtpVelocity

        #region PtpIsAccelerationOutput
        /// <summary>
        /// The stored text is parsed with bool.Parse, which ignores case. This matches what
        /// bool.ToString writes in the setter: true is stored as "True" and parses back to true.
        /// </summary>
        internal static bool GetPtpIsAccelerationOutput(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{B939E0F7-3BC3-4019-914B-80F2DFFF6806}", node);
                if (cachedValue != null)
                {
                    // The unboxing cast has to match the stored type. The matching setter always
                    // caches a bool here.
                    return (bool)cachedValue;
                }
                var value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{B939E0F7-3BC3-4019-914B-80F2DFFF6806}", node));
                Cache.SetValueInCache("{B939E0F7-3BC3-4019-914B-80F2DFFF6806}", node, value);
                return value;
            }
            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{B939E0F7-3BC3-4019-914B-80F2DFFF6806}", node));
        }

        /// <summary>
        /// Writes "True" or "False" to the menu, then mirrors the bool into the cache when useCache
        /// is true.
        /// </summary>
        internal static void SetPtpIsAccelerationOutput(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{B939E0F7-3BC3-4019-914B-80F2DFFF6806}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{B939E0F7-3BC3-4019-914B-80F2DFFF6806}", node, value);
            }
        }
        #endregion PtpIsAccelerationOutput

        #region PtpAcceleration
        /// <summary>
        /// Follows the same cache-then-parse pattern as GetPtpVelocity, under the PTP acceleration
        /// key.
        /// </summary>
        internal static int GetPtpAcceleration(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{6D6CA5C6-ABEB-4749-B28C-FE15C4B9AC7B}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{6D6CA5C6-ABEB-4749-B28C-FE15C4B9AC7B}", node));
                Cache.SetValueInCache("{6D6CA5C6-ABEB-4749-B28C-FE15C4B9AC7B}", node, value);
                return value;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{6D6CA5C6-ABEB-4749-B28C-FE15C4B9AC7B}", node));
        }

        /// <summary>
        /// The int is stored as text and, when useCache is true, cached as an int, so the cached
        /// getter can unbox it.
        /// </summary>
        internal static void SetPtpAcceleration(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{6D6CA5C6-ABEB-4749-B28C-FE15C4B9AC7B}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{6D6CA5C6-ABEB-4749-B28C-FE15C4B9AC7B}", node, value);
            }
        }
        #endregion PtpAcceleration

        #region PtpTerminationType
        /// <summary>
        /// The value is read as an int, even though its setter takes a string.
        /// </summary>
        internal static int GetPtpTerminationType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{3D3FABD1-7AF3-438D-BB2F-33EB4C0E9113}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{3D3FABD1-7AF3-438D-BB2F-33EB4C0E9113}", node));
                Cache.SetValueInCache("{3D3FABD1-7AF3-438D-BB2F-33EB4C0E9113}", node, value);
                return value;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{3D3FABD1-7AF3-438D-BB2F-33EB4C0E9113}", node));
        }

        /// <summary>
        /// Unlike the other setters, this one takes text and passes it to the menu unchanged. Only
        /// the cached copy is converted to int.
        /// </summary>
        internal static void SetPtpTerminationType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{3D3FABD1-7AF3-438D-BB2F-33EB4C0E9113}", value);
            if (useCache)
            {
                // The conversion runs after the menu write and only when useCache is true. For
                // example, "2" is stored as "2" and cached as 2. A non-numeric string has already
                // been written when Convert.ToInt32 throws, and a null string converts to 0.
                int terminationType = Convert.ToInt32(value);
                Cache.SetValueInCache("{3D3FABD1-7AF3-438D-BB2F-33EB4C0E9113}", node, terminationType);
            }
        }
        #endregion PtpTerminationType

        #region PtpContinuousMotionValue
        /// <summary>
        /// Same cache-then-parse pattern as GetPtpVelocity, under the PTP continuous motion key.
        /// </summary>
        internal static int GetPtpContinuousMotionValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{8C2F3F83-1B18-45C1-ABD8-A1555C73B8B0}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{8C2F3F83-1B18-45C1-ABD8-A1555C73B8B0}", node));
                Cache.SetValueInCache("{8C2F3F83-1B18-45C1-ABD8-A1555C73B8B0}", node, value);
                return value;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{8C2F3F83-1B18-45C1-ABD8-A1555C73B8B0}", node));
        }

        /// <summary>
        /// Stores the int as text, and caches it as an int only when useCache is true.
        /// </summary>
        internal static void SetPtpContinuousMotionValue(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{8C2F3F83-1B18-45C1-ABD8-A1555C73B8B0}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{8C2F3F83-1B18-45C1-ABD8-A1555C73B8B0}", node, value);
            }
        }
        #endregion PtpContinuousMotionValue
        #endregion Ptp

        #region LinearCircular
        #region LinearCircularIsAccelerationOutput
        /// <summary>
        /// Same as GetPtpIsAccelerationOutput but under its own key, so the PTP and linear/circular
        /// flags are stored and cached separately.
        /// </summary>
        internal static bool GetLinearCircularIsAccelerationOutput(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{716AB218-B9D8-4A23-B4BB-10B860CD2083}", node);
                if (cachedValue != null)
                {
                    return (bool)cachedValue;
                }
                var value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{716AB218-B9D8-4A23-B4BB-10B860CD2083}", node));
                Cache.SetValueInCache("{716AB218-B9D8-4A23-B4BB-10B860CD2083}", node, value);
                return value;
            }
            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{716AB218-B9D8-4A23-B4BB-10B860CD2083}", node));
        }

        /// <summary>
        /// Writes bool.ToString text, then caches the bool only when useCache is true.
        /// </summary>
        internal static void SetLinearCircularIsAccelerationOutput(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{716AB218-B9D8-4A23-B4BB-10B860CD2083}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{716AB218-B9D8-4A23-B4BB-10B860CD2083}", node, value);
            }
        }
        #endregion LinearCircularIsAccelerationOutput

        #region LinearCircularAcceleration
        /// <summary>
        /// Same cache-then-parse int pattern, under the linear/circular acceleration key.
        /// </summary>
        internal static int GetLinearCircularAcceleration(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{4F5F9AB6-1E4E-4615-8EF2-72D3D37D9BE1}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{4F5F9AB6-1E4E-4615-8EF2-72D3D37D9BE1}", node));
                Cache.SetValueInCache("{4F5F9AB6-1E4E-4615-8EF2-72D3D37D9BE1}", node, value);
                return value;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{4F5F9AB6-1E4E-4615-8EF2-72D3D37D9BE1}", node));
        }

        /// <summary>
        /// The menu write comes before the cache update, so a throwing write leaves the cache as it
        /// was.
        /// </summary>
        internal static void SetLinearCircularAcceleration(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{4F5F9AB6-1E4E-4615-8EF2-72D3D37D9BE1}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{4F5F9AB6-1E4E-4615-8EF2-72D3D37D9BE1}", node, value);
            }
        }
        #endregion LinearCircularAcceleration

        #region LinearCircularTerminationType
        /// <summary>
        /// Returns an int parsed from text that its setter stores as a string, without conversion.
        /// </summary>
        internal static int GetLinearCircularTerminationType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{0F40000D-78EF-438F-90BC-DCAF60E6DEEC}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{0F40000D-78EF-438F-90BC-DCAF60E6DEEC}", node));
                Cache.SetValueInCache("{0F40000D-78EF-438F-90BC-DCAF60E6DEEC}", node, value);
                return value;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{0F40000D-78EF-438F-90BC-DCAF60E6DEEC}", node));
        }

        /// <summary>
        /// Stores the caller's text unchanged. The int conversion applies only to the cached copy.
        /// </summary>
        internal static void SetLinearCircularTerminationType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{0F40000D-78EF-438F-90BC-DCAF60E6DEEC}", value);
            if (useCache)
            {
                // Convert.ToInt32 runs only on the cached path, after the text is already stored.
                // For example, "1" is cached as 1, so the getter's int unboxing succeeds.
                int terminationType = Convert.ToInt32(value);
                Cache.SetValueInCache("{0F40000D-78EF-438F-90BC-DCAF60E6DEEC}", node, terminationType);
            }
        }
        #endregion LinearCircularTerminationType

        #region LinearCircularContinuousMotionValue
        /// <summary>
        /// Same cache-then-parse int pattern, under the linear/circular continuous motion key.
        /// </summary>
        internal static int GetLinearCircularContinuousMotionValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{CD34675C-9F63-4AB8-B2DD-2BA5C6DA004F}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{CD34675C-9F63-4AB8-B2DD-2BA5C6DA004F}", node));
                Cache.SetValueInCache("{CD34675C-9F63-4AB8-B2DD-2BA5C6DA004F}", node, value);
                return value;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{CD34675C-9F63-4AB8-B2DD-2BA5C6DA004F}", node));
        }

        /// <summary>
        /// Stores the int as text, and caches it as an int only when useCache is true.
        /// </summary>
        internal static void SetLinearCircularContinuousMotionValue(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{CD34675C-9F63-4AB8-B2DD-2BA5C6DA004F}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{CD34675C-9F63-4AB8-B2DD-2BA5C6DA004F}", node, value);
            }
        }
        #endregion LinearCircularContinuousMotionValue
        #endregion LinearCircular

        /// <summary>
        /// Clears the one cache that every getter and setter here shares, so later cached reads
        /// have to fetch the values from ExternalMenuManager again.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
