/*
 * Reads and writes a set of motion settings for one external device menu. The menu manager stores
 * each setting as text under a fixed identifier, and each getter and setter converts that text to
 * or from double, int or bool. Every accessor passes a node together with its setting's
 * identifier. One static cache, shared by all accessors, holds the converted values so repeated
 * reads skip both the manager call and the parse. Setters write to the manager first and refresh
 * the cache only afterwards. ClearCache drops every cached value at once.
 */
using System.Globalization;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Slim.Default.DeviceMenus.MotionSettings
{
    internal static class SlimMotionSettings
    {
        /// <summary>
        /// Static, so one instance serves every node and every setting. Lookups always pass the
        /// setting identifier together with the node. In this class the only way entries leave the
        /// cache is through ClearCache.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Forwards the menu identifier and node straight to the manager on each call. Neither this
        /// check nor IsOverridden consults or clears the cache.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("DM_SlimMotionSettings_3A6D5D85", node);
        }

        /// <summary>
        /// Uses the same menu identifier as IsLoaded, so both checks refer to the same menu.
        /// </summary>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("DM_SlimMotionSettings_3A6D5D85", node);
        }

        /// <summary>
        /// A non-null cache result counts as a hit and is returned after unboxing. Null means
        /// nothing is cached yet, so the manager's text is fetched, parsed and cached. With
        /// useCache false the cache is neither read nor written, so the value comes from the
        /// manager on every call.
        /// </summary>
        internal static double GetJointSpeed(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{2352B510-8BBF-4A60-A312-9EB475DF7778}", node);
                // Unboxing to double needs the cached object to be exactly a boxed double.
                // SetJointSpeed stores a double under this identifier, so the types match.
                if (fromCache != null)
                    return (double)fromCache;

                // double.Parse uses the invariant culture and throws on null, empty or malformed
                // text. Nothing is cached when it throws, so the next call retries the parse.
                double value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{2352B510-8BBF-4A60-A312-9EB475DF7778}", node), CultureInfo.InvariantCulture);
                // Caching only after a successful parse means a later call with useCache true
                // returns this value without contacting the manager.
                Cache.SetValueInCache("{2352B510-8BBF-4A60-A312-9EB475DF7778}", node, value);
                return value;
            }

            // Uncached path: the same parse runs, but the result is not stored and any existing
            // cache entry for this node stays as it was.
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{2352B510-8BBF-4A60-A312-9EB475DF7778}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The manager is written before the cache, so if that write throws, the cache keeps its
        /// previous value. With useCache false an earlier cached entry also stays, and cached reads
        /// keep returning it until ClearCache runs.
        /// </summary>
        internal static void SetJointSpeed(CbtNode node, double value, bool useCache = true)
        {
            // ToString formats with the invariant culture, and double.Parse in the getter reads it
            // back the same way, so "1.5" is written and read as 1.5 under any current culture.
            ExternalMenuManager.SetUserValueForProcessor(node, "{2352B510-8BBF-4A60-A312-9EB475DF7778}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{2352B510-8BBF-4A60-A312-9EB475DF7778}", node, value);
        }

        /// <summary>
        /// Same cache-then-parse shape as GetJointSpeed, but int.Parse here uses the current
        /// culture. It throws FormatException on malformed text, ArgumentNullException on null and
        /// OverflowException outside the Int32 range. Nothing is cached in any of those cases.
        /// </summary>
        internal static int GetJointAccelerationAndDecelerationForJointMotion(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{6FF604CD-6656-4C50-B55E-69E2A2CFE4DA}", node);
                if (fromCache != null)
                    return (int)fromCache;

                // Example: if the manager holds "3", the getter parses 3 and caches it boxed. A
                // second cached call then returns 3 without calling the manager.
                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{6FF604CD-6656-4C50-B55E-69E2A2CFE4DA}", node));
                Cache.SetValueInCache("{6FF604CD-6656-4C50-B55E-69E2A2CFE4DA}", node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{6FF604CD-6656-4C50-B55E-69E2A2CFE4DA}", node));
        }

        /// <summary>
        /// value.ToString() formats with the current culture, matching int.Parse in the getter. A
        /// value therefore round-trips when writer and reader run under the same culture, for
        /// example 7 stored as "7" and read back as 7.
        /// </summary>
        internal static void SetJointAccelerationAndDecelerationForJointMotion(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{6FF604CD-6656-4C50-B55E-69E2A2CFE4DA}", value.ToString());
            // The cached object is a boxed int, which is what the (int) unbox in the getter
            // requires.
            if (useCache)
                Cache.SetValueInCache("{6FF604CD-6656-4C50-B55E-69E2A2CFE4DA}", node, value);
        }

        /// <summary>
        /// Follows the int pattern above. Getter and setter share one identifier string, so a value
        /// set here is the value read back here.
        /// </summary>
        internal static int GetJointMotionSmoothness(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{303765BF-7A7D-4616-8789-9AEB56444915}", node);
                if (fromCache != null)
                    return (int)fromCache;

                // A parse failure throws before the cache call, leaving this key uncached for the
                // node.
                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{303765BF-7A7D-4616-8789-9AEB56444915}", node));
                Cache.SetValueInCache("{303765BF-7A7D-4616-8789-9AEB56444915}", node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{303765BF-7A7D-4616-8789-9AEB56444915}", node));
        }

        /// <summary>
        /// Writes the text form first and caches the int second, so after a successful write the
        /// cached and stored values agree.
        /// </summary>
        internal static void SetJointMotionSmoothness(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{303765BF-7A7D-4616-8789-9AEB56444915}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{303765BF-7A7D-4616-8789-9AEB56444915}", node, value);
        }

        /// <summary>
        /// bool.Parse accepts "True" or "False" in any letter case, ignoring surrounding white
        /// space. It throws FormatException for anything else, such as "1" or "yes", and
        /// ArgumentNullException for null.
        /// </summary>
        internal static bool GetIsOutputOfFineJointMotionEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{28EEDB95-C06A-450B-9E95-877C8D743391}", node);
                if (fromCache != null)
                    return (bool)fromCache;

                // Both true and false are cached as boxed bools. Only a null from the cache
                // triggers a reparse, so a cached false is still a hit.
                bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{28EEDB95-C06A-450B-9E95-877C8D743391}", node));
                Cache.SetValueInCache("{28EEDB95-C06A-450B-9E95-877C8D743391}", node, value);
                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{28EEDB95-C06A-450B-9E95-877C8D743391}", node));
        }

        /// <summary>
        /// bool.ToString() yields "True" or "False", and the getter's bool.Parse reads either one
        /// back.
        /// </summary>
        internal static void SetIsOutputOfFineJointMotionEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{28EEDB95-C06A-450B-9E95-877C8D743391}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{28EEDB95-C06A-450B-9E95-877C8D743391}", node, value);
        }

        /// <summary>
        /// Int setting with its own identifier. A cache hit returns the stored int, and a miss
        /// parses the manager's text under the current culture.
        /// </summary>
        internal static int GetJointMotionAccuracy(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{26779834-6F05-4A05-8C26-90210E88639A}", node);
                if (fromCache != null)
                    return (int)fromCache;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{26779834-6F05-4A05-8C26-90210E88639A}", node));
                Cache.SetValueInCache("{26779834-6F05-4A05-8C26-90210E88639A}", node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{26779834-6F05-4A05-8C26-90210E88639A}", node));
        }

        /// <summary>
        /// Stores the int as current-culture text. When useCache is true, the cache is refreshed
        /// only after the manager write returns.
        /// </summary>
        internal static void SetJointMotionAccuracy(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{26779834-6F05-4A05-8C26-90210E88639A}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{26779834-6F05-4A05-8C26-90210E88639A}", node, value);
        }

        /// <summary>
        /// Bool setting following the same read path as the other enabled flags, with an identifier
        /// separate from theirs.
        /// </summary>
        internal static bool GetIsOutputOfInPositionCheckForJointMotionEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{DD5F35D6-780E-4332-91EC-155580A51D3E}", node);
                if (fromCache != null)
                    return (bool)fromCache;

                bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{DD5F35D6-780E-4332-91EC-155580A51D3E}", node));
                Cache.SetValueInCache("{DD5F35D6-780E-4332-91EC-155580A51D3E}", node, value);
                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{DD5F35D6-780E-4332-91EC-155580A51D3E}", node));
        }

        /// <summary>
        /// Written as "True" or "False", which the matching getter parses back.
        /// </summary>
        internal static void SetIsOutputOfInPositionCheckForJointMotionEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{DD5F35D6-780E-4332-91EC-155580A51D3E}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{DD5F35D6-780E-4332-91EC-155580A51D3E}", node, value);
        }

        /// <summary>
        /// Stored under its own identifier, separate from the joint-motion acceleration value, so
        /// setting one leaves the other unchanged.
        /// </summary>
        internal static int GetJointAccelerationAndDecelerationForLinearMotion(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{BD39CF2B-F99D-4808-B5B4-486DFF146F24}", node);
                if (fromCache != null)
                    return (int)fromCache;

                // Parses with the current culture. An out-of-range number such as one above
                // Int32.MaxValue throws OverflowException rather than being cached.
                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{BD39CF2B-F99D-4808-B5B4-486DFF146F24}", node));
                Cache.SetValueInCache("{BD39CF2B-F99D-4808-B5B4-486DFF146F24}", node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{BD39CF2B-F99D-4808-B5B4-486DFF146F24}", node));
        }

        /// <summary>
        /// Writes first and caches second, like every other setter in this class.
        /// </summary>
        internal static void SetJointAccelerationAndDecelerationForLinearMotion(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{BD39CF2B-F99D-4808-B5B4-486DFF146F24}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{BD39CF2B-F99D-4808-B5B4-486DFF146F24}", node, value);
        }

        /// <summary>
        /// Linear smoothness uses a different identifier from joint smoothness, so the two are
        /// cached and stored independently per node.
        /// </summary>
        internal static int GetLinearMotionSmoothness(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{39A48BE2-5590-44C1-8437-21F898F03D3C}", node);
                if (fromCache != null)
                    return (int)fromCache;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{39A48BE2-5590-44C1-8437-21F898F03D3C}", node));
                Cache.SetValueInCache("{39A48BE2-5590-44C1-8437-21F898F03D3C}", node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{39A48BE2-5590-44C1-8437-21F898F03D3C}", node));
        }

        /// <summary>
        /// A setter called with useCache false leaves any cached value for this node in place.
        /// </summary>
        internal static void SetLinearMotionSmoothness(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{39A48BE2-5590-44C1-8437-21F898F03D3C}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{39A48BE2-5590-44C1-8437-21F898F03D3C}", node, value);
        }

        /// <summary>
        /// Bool read for fine linear motion. The cached boxed bool is returned directly on a hit.
        /// </summary>
        internal static bool GetIsOutputOfFineLinearMotionEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{8E2B327F-953D-4D60-A750-A93E2AF0C01C}", node);
                if (fromCache != null)
                    return (bool)fromCache;

                bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{8E2B327F-953D-4D60-A750-A93E2AF0C01C}", node));
                Cache.SetValueInCache("{8E2B327F-953D-4D60-A750-A93E2AF0C01C}", node, value);
                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{8E2B327F-953D-4D60-A750-A93E2AF0C01C}", node));
        }

        /// <summary>
        /// "True"/"False" text is what the manager receives for this flag.
        /// </summary>
        internal static void SetIsOutputOfFineLinearMotionEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{8E2B327F-953D-4D60-A750-A93E2AF0C01C}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{8E2B327F-953D-4D60-A750-A93E2AF0C01C}", node, value);
        }

        /// <summary>
        /// Int read with the same cache-miss and parse-failure rules as the joint and circular
        /// accuracy getters.
        /// </summary>
        internal static int GetLinearMotionAccuracy(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{4EE28CF1-9970-473C-B17B-1259E75FE2D8}", node);
                if (fromCache != null)
                    return (int)fromCache;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{4EE28CF1-9970-473C-B17B-1259E75FE2D8}", node));
                Cache.SetValueInCache("{4EE28CF1-9970-473C-B17B-1259E75FE2D8}", node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{4EE28CF1-9970-473C-B17B-1259E75FE2D8}", node));
        }

        /// <summary>
        /// After this call with useCache true, a cached get returns the value just passed in.
        /// </summary>
        internal static void SetLinearMotionAccuracy(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{4EE28CF1-9970-473C-B17B-1259E75FE2D8}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{4EE28CF1-9970-473C-B17B-1259E75FE2D8}", node, value);
        }

        /// <summary>
        /// Bool flag for in-position output on linear motion, kept under an identifier distinct
        /// from the joint and circular ones.
        /// </summary>
        internal static bool GetIsOutputOfInPositionCheckForLinearMotionEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{E60218AA-0370-4708-BE37-0744389DD4C5}", node);
                if (fromCache != null)
                    return (bool)fromCache;

                bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{E60218AA-0370-4708-BE37-0744389DD4C5}", node));
                Cache.SetValueInCache("{E60218AA-0370-4708-BE37-0744389DD4C5}", node, value);
                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{E60218AA-0370-4708-BE37-0744389DD4C5}", node));
        }

        /// <summary>
        /// Manager write precedes the cache update, so an exception from the write leaves the cache
        /// untouched.
        /// </summary>
        internal static void SetIsOutputOfInPositionCheckForLinearMotionEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{E60218AA-0370-4708-BE37-0744389DD4C5}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{E60218AA-0370-4708-BE37-0744389DD4C5}", node, value);
        }

        /// <summary>
        /// Acceleration setting stored under its own identifier, independent of the joint and
        /// linear acceleration values.
        /// </summary>
        internal static int GetJointAccelerationAndDecelerationForCircularMotion(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{A1CF3412-BF51-4868-A4AE-CB271E81D2AB}", node);
                if (fromCache != null)
                    return (int)fromCache;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{A1CF3412-BF51-4868-A4AE-CB271E81D2AB}", node));
                Cache.SetValueInCache("{A1CF3412-BF51-4868-A4AE-CB271E81D2AB}", node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{A1CF3412-BF51-4868-A4AE-CB271E81D2AB}", node));
        }

        /// <summary>
        /// Current-culture text goes to the manager. The cache receives the boxed int.
        /// </summary>
        internal static void SetJointAccelerationAndDecelerationForCircularMotion(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{A1CF3412-BF51-4868-A4AE-CB271E81D2AB}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{A1CF3412-BF51-4868-A4AE-CB271E81D2AB}", node, value);
        }

        /// <summary>
        /// Int read for circular smoothness. A null cache result sends it to the manager and the
        /// parse.
        /// </summary>
        internal static int GetCircularMotionSmoothness(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{395C6706-F3BA-4617-8B06-410C9ECF0AD7}", node);
                if (fromCache != null)
                    return (int)fromCache;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{395C6706-F3BA-4617-8B06-410C9ECF0AD7}", node));
                Cache.SetValueInCache("{395C6706-F3BA-4617-8B06-410C9ECF0AD7}", node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{395C6706-F3BA-4617-8B06-410C9ECF0AD7}", node));
        }

        /// <summary>
        /// Cache refresh is skipped when useCache is false.
        /// </summary>
        internal static void SetCircularMotionSmoothness(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{395C6706-F3BA-4617-8B06-410C9ECF0AD7}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{395C6706-F3BA-4617-8B06-410C9ECF0AD7}", node, value);
        }

        /// <summary>
        /// Bool flag for fine circular motion. bool.Parse rejects anything other than the two words
        /// "True" and "False", ignoring letter case and surrounding white space.
        /// </summary>
        internal static bool GetIsOutputOfFineCircularMotionEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{99E222FA-7F64-44DE-8A0E-3629EB1556D0}", node);
                if (fromCache != null)
                    return (bool)fromCache;

                bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{99E222FA-7F64-44DE-8A0E-3629EB1556D0}", node));
                Cache.SetValueInCache("{99E222FA-7F64-44DE-8A0E-3629EB1556D0}", node, value);
                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{99E222FA-7F64-44DE-8A0E-3629EB1556D0}", node));
        }

        /// <summary>
        /// Stores "True" or "False" for this flag.
        /// </summary>
        internal static void SetIsOutputOfFineCircularMotionEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{99E222FA-7F64-44DE-8A0E-3629EB1556D0}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{99E222FA-7F64-44DE-8A0E-3629EB1556D0}", node, value);
        }

        /// <summary>
        /// Int read for circular accuracy, keyed separately from the joint and linear accuracy
        /// settings.
        /// </summary>
        internal static int GetCircularMotionAccuracy(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{7C6C4237-8FD8-481C-96AC-CBE6C4A41E9B}", node);
                if (fromCache != null)
                    return (int)fromCache;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7C6C4237-8FD8-481C-96AC-CBE6C4A41E9B}", node));
                Cache.SetValueInCache("{7C6C4237-8FD8-481C-96AC-CBE6C4A41E9B}", node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7C6C4237-8FD8-481C-96AC-CBE6C4A41E9B}", node));
        }

        /// <summary>
        /// Writes current-culture text, then caches the int if requested.
        /// </summary>
        internal static void SetCircularMotionAccuracy(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{7C6C4237-8FD8-481C-96AC-CBE6C4A41E9B}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{7C6C4237-8FD8-481C-96AC-CBE6C4A41E9B}", node, value);
        }

        /// <summary>
        /// Bool flag for in-position output on circular motion. A cached false counts as a hit
        /// because only null is a miss.
        /// </summary>
        internal static bool GetIsOutputOfInPositionCheckForCircularMotionEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{B7E66BC2-8B4E-4411-9A11-1001EEABF80F}", node);
                if (fromCache != null)
                    return (bool)fromCache;

                bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{B7E66BC2-8B4E-4411-9A11-1001EEABF80F}", node));
                Cache.SetValueInCache("{B7E66BC2-8B4E-4411-9A11-1001EEABF80F}", node, value);
                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{B7E66BC2-8B4E-4411-9A11-1001EEABF80F}", node));
        }

        /// <summary>
        /// Same write-then-cache order as every other setter.
        /// </summary>
        internal static void SetIsOutputOfInPositionCheckForCircularMotionEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{B7E66BC2-8B4E-4411-9A11-1001EEABF80F}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{B7E66BC2-8B4E-4411-9A11-1001EEABF80F}", node, value);
        }

        /// <summary>
        /// Bool flag not tied to joint, linear or circular motion, following the same cached read
        /// path.
        /// </summary>
        internal static bool GetIsUseSynchromotionEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var fromCache = Cache.GetValueFromCache("{6FDF3F82-183B-4059-84D6-CDA15AB73795}", node);
                if (fromCache != null)
                    return (bool)fromCache;

                bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{6FDF3F82-183B-4059-84D6-CDA15AB73795}", node));
                Cache.SetValueInCache("{6FDF3F82-183B-4059-84D6-CDA15AB73795}", node, value);
                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{6FDF3F82-183B-4059-84D6-CDA15AB73795}", node));
        }

        /// <summary>
        /// "True" or "False" text goes to the manager. The boxed bool is cached when requested.
        /// </summary>
        internal static void SetIsUseSynchromotionEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{6FDF3F82-183B-4059-84D6-CDA15AB73795}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{6FDF3F82-183B-4059-84D6-CDA15AB73795}", node, value);
        }

        /// <summary>
        /// Empties the shared cache for every node and setting. The next cached get of each setting
        /// then rereads and reparses the manager's text. Values already written to the manager are
        /// unaffected.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
