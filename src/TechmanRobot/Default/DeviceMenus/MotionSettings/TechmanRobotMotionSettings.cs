/*
 * Reads five Techman Robot motion settings for a tree node, each as an int parsed from the
 * external menu's text. Point-to-point moves have a termination type, blend value and velocity;
 * linear and circular moves have a termination type and blend value. Every getter repeats one
 * pattern with its own parameter id. A cached call returns a non-null cached value, or reads,
 * parses and stores it. With useCache false, the getter reads and parses without touching the
 * cache.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.TechmanRobot.Default.DeviceMenus.MotionSettings
{
    /// <summary>
    /// Static accessors for the Techman Robot motion settings menu values of a node, as the post reads them.
    /// </summary>
    internal static class TechmanRobotMotionSettings
    {
        /// <summary>
        /// All five getters share this cache, and its entries are kept apart by parameter id and
        /// node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// 0: no blend; any other value: blend.
        /// </summary>
        internal static int GetPtpTerminationType(CbtNode node, bool useCache = true)
        {
            // The cached branch stores only after a successful parse, so text that int.Parse
            // rejects throws FormatException and leaves nothing in the cache.
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{D1920897-E66E-4B47-B50C-24BFE55F20BE}", node);
                if (cachedValue != null)
                {
                    // The cast expects the entry to hold a boxed int, as this getter stores. An
                    // entry of another type at this id and node would throw InvalidCastException.
                    return (int)cachedValue;
                }
                // int.Parse uses the current culture and accepts whole numbers only: "25" reads as
                // 25, while "25.0" throws.
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D1920897-E66E-4B47-B50C-24BFE55F20BE}", node));
                Cache.SetValueInCache("{D1920897-E66E-4B47-B50C-24BFE55F20BE}", node, value);
                return value;
            }
            // On the uncached read the value is parsed anew and the cache is left untouched, so a
            // later cached call can still return an older value.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D1920897-E66E-4B47-B50C-24BFE55F20BE}", node));
        }

        /// <summary>
        /// Same read, parse and cache pattern, with this setting's own id.
        /// </summary>
        internal static int GetPtpBlendValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{474A17ED-AB4C-4D86-A0E8-45A55000C206}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{474A17ED-AB4C-4D86-A0E8-45A55000C206}", node));
                Cache.SetValueInCache("{474A17ED-AB4C-4D86-A0E8-45A55000C206}", node, value);
                return value;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{474A17ED-AB4C-4D86-A0E8-45A55000C206}", node));
        }

        /// <summary>
        /// Parsed as int, so a velocity with a fractional part in the menu text throws rather than
        /// rounds.
        /// </summary>
        internal static int GetPtpVelocity(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{A1BC8B88-AAC8-4889-BD1C-76D20B0F9154}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{A1BC8B88-AAC8-4889-BD1C-76D20B0F9154}", node));
                Cache.SetValueInCache("{A1BC8B88-AAC8-4889-BD1C-76D20B0F9154}", node, value);
                return value;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{A1BC8B88-AAC8-4889-BD1C-76D20B0F9154}", node));
        }

        /// <summary>
        /// 0: no blend; any other value: blend.
        /// </summary>
        internal static int GetLinearCircularTerminationType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{DABA31D8-805A-4918-B228-05F34A852C00}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{DABA31D8-805A-4918-B228-05F34A852C00}", node));
                Cache.SetValueInCache("{DABA31D8-805A-4918-B228-05F34A852C00}", node, value);
                return value;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{DABA31D8-805A-4918-B228-05F34A852C00}", node));
        }

        internal static int GetLinearCircularBlendValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{F57EFAF8-4D0E-4626-B8F3-D01A6AD8D5B4}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{F57EFAF8-4D0E-4626-B8F3-D01A6AD8D5B4}", node));
                Cache.SetValueInCache("{F57EFAF8-4D0E-4626-B8F3-D01A6AD8D5B4}", node, value);
                return value;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{F57EFAF8-4D0E-4626-B8F3-D01A6AD8D5B4}", node));
        }
    }
}
