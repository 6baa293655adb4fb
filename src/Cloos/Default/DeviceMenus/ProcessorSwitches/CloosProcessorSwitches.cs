/*
 * Reads and writes two integer user values of the Cloos processor switches device menu for a tree
 * node. A shared static cache holds the parsed ints. Each getter returns a cached int when one
 * exists, and otherwise parses the stored string and caches it. Each setter writes the int's text
 * form to the menu and then optionally caches the int.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Cloos.Default.DeviceMenus.ProcessorSwitches
{
    internal static class CloosProcessorSwitches
    {
        /// <summary>
        /// This cache is separate from the motion settings cache, so clearing one leaves the
        /// other's entries in place.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// IsLoaded and IsOverridden pass this menu's identifier to the menu manager and return its
        /// answer as is.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
            => ExternalMenuManager.IsExternalMenuLoaded("DM_CloosProcessorSwitches_K3VOJ7A3", node);

        internal static bool IsOverridden(CbtNode node)
            => ExternalMenuManager.IsExternalMenuOverridden("DM_CloosProcessorSwitches_K3VOJ7A3", node);
        
        /// <summary>
        /// With useCache true, a cache hit skips the menu read, and a miss parses the stored string
        /// and caches the result.
        /// </summary>
        internal static int GetCloosRobotNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{D2BD8AD0-6781-41C2-9902-718D94DE778F}", node);
                if (value != null)
                {
                    return (int) value;
                }

                // int.Parse throws on a null or non-numeric stored string, and in that case the
                // cache stays empty for this key and node.
                var intValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D2BD8AD0-6781-41C2-9902-718D94DE778F}", node));
                Cache.SetValueInCache("{D2BD8AD0-6781-41C2-9902-718D94DE778F}", node, intValue);
                return intValue;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D2BD8AD0-6781-41C2-9902-718D94DE778F}", node));
        }

        /// <summary>
        /// The menu is written before the cache; for example, 2 is written as "2" and cached as 2.
        /// </summary>
        internal static void SetCloosRobotNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{D2BD8AD0-6781-41C2-9902-718D94DE778F}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{D2BD8AD0-6781-41C2-9902-718D94DE778F}", node, value);
            }
        }

        /// <summary>
        /// Same cache-then-parse pattern as the robot number getter, under its own key.
        /// </summary>
        internal static int GetCloosSerialNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{887E136E-42DD-498C-B683-69E56B376B1B}", node);
                if (value != null)
                {
                    return (int) value;
                }

                var intValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{887E136E-42DD-498C-B683-69E56B376B1B}", node));
                Cache.SetValueInCache("{887E136E-42DD-498C-B683-69E56B376B1B}", node, intValue);
                return intValue;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{887E136E-42DD-498C-B683-69E56B376B1B}", node));
        }

        /// <summary>
        /// With useCache false, only the menu is written, and any earlier cached value for this key
        /// and node remains.
        /// </summary>
        internal static void SetCloosSerialNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{887E136E-42DD-498C-B683-69E56B376B1B}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{887E136E-42DD-498C-B683-69E56B376B1B}", node, value);
            }
        }

        /// <summary>
        /// Empties the cache, so the next cached get of either value reads the menu again.
        /// </summary>
        internal static void ClearCache() => Cache.Clear();
    }
}
