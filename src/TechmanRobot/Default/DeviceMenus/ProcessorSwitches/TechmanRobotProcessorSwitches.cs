/*
 * Reads two Techman Robot processor switches for a tree node as ints parsed from the external
 * menu's text. Each getter has the same cached and uncached paths. A cached call returns a
 * non-null cached value, or parses, stores and returns the menu value. An uncached call parses
 * without touching the cache.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.TechmanRobot.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Static accessors for the Techman Robot processor switches menu values of a node.
    /// </summary>
    internal static class TechmanRobotProcessorSwitches
    {
        /// <summary>
        /// This is a separate cache object from the motion settings one, and its entries are keyed
        /// by switch id and node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// 1: the points between a plunge and a retract go to Path files.
        /// </summary>
        internal static int GetUsePathNodes(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{43940B25-8C3F-4F43-83E4-6BABA0078287}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                // Switch text that is not a whole number throws FormatException before anything is
                // cached.
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{43940B25-8C3F-4F43-83E4-6BABA0078287}", node));
                Cache.SetValueInCache("{43940B25-8C3F-4F43-83E4-6BABA0078287}", node, value);
                return value;
            }
            // This path never updates the cache, so a later cached call still returns what was
            // stored earlier.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{43940B25-8C3F-4F43-83E4-6BABA0078287}", node));
        }

        /// <summary>
        /// 1: the TCP and project folders are zipped.
        /// </summary>
        internal static int GetZipOutputFiles(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{BAFA0389-4EA9-4716-9EE4-70E0A3707BF3}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{BAFA0389-4EA9-4716-9EE4-70E0A3707BF3}", node));
                Cache.SetValueInCache("{BAFA0389-4EA9-4716-9EE4-70E0A3707BF3}", node, value);
                return value;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{BAFA0389-4EA9-4716-9EE4-70E0A3707BF3}", node));
        }
    }
}
