/*
 * Reads and writes the weld-phase settings of an external process menu for a tree node: one text
 * command and three numbers. A getter returns a cached value or fetches the menu text, parses
 * numbers with the invariant culture and caches the result. A setter writes the menu and then the
 * cache. The cache is separate from the one for the arc start and end settings, so ClearCache here
 * affects only these four settings.
 */
using System.Globalization;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Kuka.WireArcAdditiveManufacturing.Processes.ProcessMenus
{
    internal static class KukaWireArcAdditiveManufacturingArcWeldData
    {
        /// <summary>
        /// Static, so one instance is shared by all callers and nodes for the life of the process;
        /// entries are looked up by setting key together with the node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Checks through ExternalMenuManager whether this class's menu is loaded for the node; it
        /// does not use the cache.
        /// </summary>
        internal static bool IsLoaded(Raltevio.ComponentBasedTree.CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("PM_KukaWireArcAdditiveManufacturingArcWeldData_N2CK3N6F", node);
        }

        /// <summary>
        /// Same menu name as IsLoaded, checked for an override on the node instead.
        /// </summary>
        internal static bool IsOverridden(Raltevio.ComponentBasedTree.CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("PM_KukaWireArcAdditiveManufacturingArcWeldData_N2CK3N6F", node);
        }

        /// <summary>
        /// Returns the stored text unparsed; a null from the cache, including a non-string entry
        /// after the cast, counts as a miss and goes to the menu.
        /// </summary>
        internal static string GetArcWeldDataTypeCommand(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cacheValue = Cache.GetValueFromCache("{4B60E2AC-1DFA-45D7-A5AE-BA7AB200F63B}", node) as string;
                if (cacheValue != null)
                {
                    return cacheValue;
                }
                var value = ExternalMenuManager.GetUserValueForProcessor("{4B60E2AC-1DFA-45D7-A5AE-BA7AB200F63B}", node) as string;
                Cache.SetValueInCache("{4B60E2AC-1DFA-45D7-A5AE-BA7AB200F63B}", node, value);
                return value;
            }
            else
            {
                // Reads the menu directly without reading or writing the cache.
                return ExternalMenuManager.GetUserValueForProcessor("{4B60E2AC-1DFA-45D7-A5AE-BA7AB200F63B}", node) as string;
            }
        }

        internal static void SetArcWeldDataTypeCommand(Raltevio.ComponentBasedTree.CbtNode node, string value, bool useCache = true)
        {
            // Menu first, then cache: if the menu write throws, the cached entry keeps its earlier
            // value.
            ExternalMenuManager.SetUserValueForProcessor(node, "{4B60E2AC-1DFA-45D7-A5AE-BA7AB200F63B}", value);
            // With useCache false only the menu is updated, and any text cached for this node
            // stays until ClearCache or a cached set.
            if (useCache)
            {
                Cache.SetValueInCache("{4B60E2AC-1DFA-45D7-A5AE-BA7AB200F63B}", node, value);
            }
        }

        /// <summary>
        /// The menu text is parsed with the invariant culture. Empty, null or non-numeric text
        /// throws, and failures are never cached.
        /// </summary>
        internal static double GetArcWeldVelocity(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cacheValue = Cache.GetValueFromCache("{IIC723F5-C8DA-4736-9678-913847395B85}", node);
                if (cacheValue != null)
                {
                    // Unboxes the entry; under this key it is only ever a double, stored by this
                    // getter or by SetArcWeldVelocity.
                    return (double)cacheValue;
                }
                // For example, menu text "3.75" gives 3.75, while "3,75" gives 375 because the
                // invariant culture reads the comma as a group separator.
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{IIC723F5-C8DA-4736-9678-913847395B85}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{IIC723F5-C8DA-4736-9678-913847395B85}", node, value);
                return value;
            }
            else
            {
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{IIC723F5-C8DA-4736-9678-913847395B85}", node), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// ToString and the getter's Parse both use the invariant culture, so the value round-trips
        /// under any culture.
        /// </summary>
        internal static void SetArcWeldVelocity(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{IIC723F5-C8DA-4736-9678-913847395B85}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                // The double is cached directly, so the next cached read skips parsing.
                Cache.SetValueInCache("{IIC723F5-C8DA-4736-9678-913847395B85}", node, value);
            }
        }

        /// <summary>
        /// Same pattern as GetArcWeldVelocity under a separate key; the number is returned as
        /// parsed, with no range check.
        /// </summary>
        internal static double GetArcWeldVoltage(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cacheValue = Cache.GetValueFromCache("{JJ37E39A-583F-47E9-9DCA-B40C398078F7}", node);
                if (cacheValue != null)
                {
                    return (double)cacheValue;
                }
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{JJ37E39A-583F-47E9-9DCA-B40C398078F7}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{JJ37E39A-583F-47E9-9DCA-B40C398078F7}", node, value);
                return value;
            }
            else
            {
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{JJ37E39A-583F-47E9-9DCA-B40C398078F7}", node), CultureInfo.InvariantCulture);
            }
        }

        internal static void SetArcWeldVoltage(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{JJ37E39A-583F-47E9-9DCA-B40C398078F7}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{JJ37E39A-583F-47E9-9DCA-B40C398078F7}", node, value);
            }
        }

        /// <summary>
        /// Cached separately from GetArcWeldVelocity under its own key, and nothing here checks one
        /// value against the other.
        /// </summary>
        internal static double GetArcWeldWireVelocity(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cacheValue = Cache.GetValueFromCache("{KK755CC6-B581-4513-A8ED-B6BAD813633C}", node);
                if (cacheValue != null)
                {
                    return (double)cacheValue;
                }
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{KK755CC6-B581-4513-A8ED-B6BAD813633C}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{KK755CC6-B581-4513-A8ED-B6BAD813633C}", node, value);
                return value;
            }
            else
            {
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{KK755CC6-B581-4513-A8ED-B6BAD813633C}", node), CultureInfo.InvariantCulture);
            }
        }

        internal static void SetArcWeldWireVelocity(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{KK755CC6-B581-4513-A8ED-B6BAD813633C}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{KK755CC6-B581-4513-A8ED-B6BAD813633C}", node, value);
            }
        }

        /// <summary>
        /// Clears only this class's entries; the arc start and end settings use a separate cache
        /// instance.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
