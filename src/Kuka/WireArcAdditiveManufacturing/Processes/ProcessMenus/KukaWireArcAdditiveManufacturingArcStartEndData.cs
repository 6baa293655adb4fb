/*
 * Reads and writes the arc start and arc end settings of an external process menu for a tree node,
 * and keeps the values in a static cache keyed by setting key and node. A getter returns a cached
 * entry if there is one. Otherwise it asks ExternalMenuManager for the stored text, parses numeric
 * settings with the invariant culture and caches the result. A setter writes the menu first and
 * then, by default, writes the same value to the cache. Because the cache lasts for the whole
 * process, a menu change made outside these setters is seen only after ClearCache or with useCache
 * false.
 */
using System.Globalization;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Kuka.WireArcAdditiveManufacturing.Processes.ProcessMenus
{
    internal static class KukaWireArcAdditiveManufacturingArcStartEndData
    {
        /// <summary>
        /// Static, so one instance serves every caller and node for the life of the process;
        /// entries are stored and read by the pair of setting key and node passed to it.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Asks ExternalMenuManager whether this class's menu is loaded for the node, using the
        /// same menu name that IsOverridden uses.
        /// </summary>
        internal static bool IsLoaded(Raltevio.ComponentBasedTree.CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("PM_KukaWireArcAdditiveManufacturingArcStartEndData_SB6JF8LW", node);
        }

        /// <summary>
        /// Checks the same menu for an override on the node; neither this nor IsLoaded reads or
        /// touches the cache.
        /// </summary>
        internal static bool IsOverridden(Raltevio.ComponentBasedTree.CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("PM_KukaWireArcAdditiveManufacturingArcStartEndData_SB6JF8LW", node);
        }

        /// <summary>
        /// Text setting, returned as stored with no parsing, so null or empty text comes back
        /// unchanged instead of throwing.
        /// </summary>
        internal static string GetArcStartDataTypeCommand(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // The as-string cast turns a non-string entry into null, and any null here counts
                // as a miss, so a setting cached as null is read from the menu again on each call.
                var cacheValue = Cache.GetValueFromCache("{591C96A0-3258-4150-B37B-9C568A1D5EED}", node) as string;
                if (cacheValue != null)
                {
                    return cacheValue;
                }
                var value = ExternalMenuManager.GetUserValueForProcessor("{591C96A0-3258-4150-B37B-9C568A1D5EED}", node) as string;
                // Caches what the menu returned, even null, before returning it, so later cached
                // calls skip ExternalMenuManager while the value is non-null.
                Cache.SetValueInCache("{591C96A0-3258-4150-B37B-9C568A1D5EED}", node, value);
                return value;
            }
            else
            {
                // With useCache false the cache is neither read nor written, so this returns the
                // menu's current value and leaves any cached entry as it was.
                return ExternalMenuManager.GetUserValueForProcessor("{591C96A0-3258-4150-B37B-9C568A1D5EED}", node) as string;
            }
        }

        internal static void SetArcStartDataTypeCommand(Raltevio.ComponentBasedTree.CbtNode node, string value, bool useCache = true)
        {
            // The menu is written before the cache, so if the menu write throws, the cache keeps
            // its earlier entry and does not get ahead of the menu.
            ExternalMenuManager.SetUserValueForProcessor(node, "{591C96A0-3258-4150-B37B-9C568A1D5EED}", value);
            // With useCache false only the menu changes; an entry already cached for this key and
            // node stays until ClearCache, so a later cached read returns the older value.
            if (useCache)
            {
                Cache.SetValueInCache("{591C96A0-3258-4150-B37B-9C568A1D5EED}", node, value);
            }
        }

        /// <summary>
        /// The menu stores text; it is parsed with the invariant culture, so "12.5" reads as 12.5
        /// under any current culture. Empty or null text throws.
        /// </summary>
        internal static double GetArcStartWeldVoltage(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            // Same cached-read pattern as the text getter, but the cache holds the parsed double
            // rather than the menu text, so a cache hit needs no parsing.
            if (useCache)
            {
                var cacheValue = Cache.GetValueFromCache("{AAA56503-580C-4F90-ABD0-686FE6FE4783}", node);
                if (cacheValue != null)
                {
                    // Unboxes the entry, which must be a boxed double; that is what this getter
                    // and SetArcStartWeldVoltage store under this key.
                    return (double)cacheValue;
                }
                // Default double.Parse styles allow group separators, and the invariant group
                // separator is a comma, so menu text such as "1,5" reads as 15 rather than 1.5.
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{AAA56503-580C-4F90-ABD0-686FE6FE4783}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{AAA56503-580C-4F90-ABD0-686FE6FE4783}", node, value);
                return value;
            }
            else
            {
                // Parses fresh menu text on every call and caches nothing.
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{AAA56503-580C-4F90-ABD0-686FE6FE4783}", node), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// ToString uses the invariant culture, matching the parse in the getter even when the
        /// culture changes between write and read.
        /// </summary>
        internal static void SetArcStartWeldVoltage(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{AAA56503-580C-4F90-ABD0-686FE6FE4783}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                // The double itself is cached, not the text written to the menu, so the next
                // cached read returns it without a trip through a string.
                Cache.SetValueInCache("{AAA56503-580C-4F90-ABD0-686FE6FE4783}", node, value);
            }
        }

        /// <summary>
        /// Same pattern as GetArcStartWeldVoltage under its own key; the parsed value is returned
        /// with no range check, so zero or negative text passes through.
        /// </summary>
        internal static double GetArcStartWireVelocity(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cacheValue = Cache.GetValueFromCache("{BB7BA7E5-BAF3-4A94-84DA-34D42B7F147D}", node);
                if (cacheValue != null)
                {
                    return (double)cacheValue;
                }
                // For example, menu text "8.5" parses to 8.5, which is cached and returned; text
                // "abc" throws FormatException before anything is cached.
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{BB7BA7E5-BAF3-4A94-84DA-34D42B7F147D}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{BB7BA7E5-BAF3-4A94-84DA-34D42B7F147D}", node, value);
                return value;
            }
            else
            {
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{BB7BA7E5-BAF3-4A94-84DA-34D42B7F147D}", node), CultureInfo.InvariantCulture);
            }
        }

        internal static void SetArcStartWireVelocity(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            // A value of 8.5 is written as the text "8.5" whatever the current culture, so the
            // invariant parse in the getter reads it back as 8.5.
            ExternalMenuManager.SetUserValueForProcessor(node, "{BB7BA7E5-BAF3-4A94-84DA-34D42B7F147D}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{BB7BA7E5-BAF3-4A94-84DA-34D42B7F147D}", node, value);
            }
        }

        /// <summary>
        /// Returns the menu number as it is, with no unit conversion or scaling, so callers get the
        /// same figure the menu holds.
        /// </summary>
        internal static double GetArcStartTime(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cacheValue = Cache.GetValueFromCache("{CC0CA769-0787-4B1C-8025-6C09459B4417}", node);
                if (cacheValue != null)
                {
                    return (double)cacheValue;
                }
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{CC0CA769-0787-4B1C-8025-6C09459B4417}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{CC0CA769-0787-4B1C-8025-6C09459B4417}", node, value);
                return value;
            }
            else
            {
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{CC0CA769-0787-4B1C-8025-6C09459B4417}", node), CultureInfo.InvariantCulture);
            }
        }

        internal static void SetArcStartTime(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{CC0CA769-0787-4B1C-8025-6C09459B4417}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{CC0CA769-0787-4B1C-8025-6C09459B4417}", node, value);
            }
        }

        /// <summary>
        /// Uses the same cached-parse pattern; its entry is separate from the other settings
        /// because each setting has its own key.
        /// </summary>
        internal static double GetArcStartPreGasTime(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cacheValue = Cache.GetValueFromCache("{DD33B1EA-6CD0-42B3-859F-2A39AADA8D7E}", node);
                if (cacheValue != null)
                {
                    return (double)cacheValue;
                }
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{DD33B1EA-6CD0-42B3-859F-2A39AADA8D7E}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{DD33B1EA-6CD0-42B3-859F-2A39AADA8D7E}", node, value);
                return value;
            }
            else
            {
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{DD33B1EA-6CD0-42B3-859F-2A39AADA8D7E}", node), CultureInfo.InvariantCulture);
            }
        }

        internal static void SetArcStartPreGasTime(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{DD33B1EA-6CD0-42B3-859F-2A39AADA8D7E}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{DD33B1EA-6CD0-42B3-859F-2A39AADA8D7E}", node, value);
            }
        }

        /// <summary>
        /// Arc end counterpart of GetArcStartDataTypeCommand, read and cached under a different
        /// key, so start and end values are stored separately.
        /// </summary>
        internal static string GetArcEndDataTypeCommand(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cacheValue = Cache.GetValueFromCache("{416AA2B6-CE82-4281-8609-74C4775B7292}", node) as string;
                if (cacheValue != null)
                {
                    return cacheValue;
                }
                var value = ExternalMenuManager.GetUserValueForProcessor("{416AA2B6-CE82-4281-8609-74C4775B7292}", node) as string;
                Cache.SetValueInCache("{416AA2B6-CE82-4281-8609-74C4775B7292}", node, value);
                return value;
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor("{416AA2B6-CE82-4281-8609-74C4775B7292}", node) as string;
            }
        }

        internal static void SetArcEndDataTypeCommand(Raltevio.ComponentBasedTree.CbtNode node, string value, bool useCache = true)
        {
            // A null value is passed to the menu and cached as it is; a cached read then treats
            // that null as a miss and asks the menu again.
            ExternalMenuManager.SetUserValueForProcessor(node, "{416AA2B6-CE82-4281-8609-74C4775B7292}", value);
            if (useCache)
            {
                Cache.SetValueInCache("{416AA2B6-CE82-4281-8609-74C4775B7292}", node, value);
            }
        }

        /// <summary>
        /// Mirrors GetArcStartWeldVoltage for the arc end setting; the start and end voltages are
        /// independent, and nothing here checks one against the other.
        /// </summary>
        internal static double GetArcEndWeldVoltage(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cacheValue = Cache.GetValueFromCache("{EE4931ED-593B-459B-8A4E-CD38A6DECA4A}", node);
                if (cacheValue != null)
                {
                    return (double)cacheValue;
                }
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{EE4931ED-593B-459B-8A4E-CD38A6DECA4A}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{EE4931ED-593B-459B-8A4E-CD38A6DECA4A}", node, value);
                return value;
            }
            else
            {
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{EE4931ED-593B-459B-8A4E-CD38A6DECA4A}", node), CultureInfo.InvariantCulture);
            }
        }

        internal static void SetArcEndWeldVoltage(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{EE4931ED-593B-459B-8A4E-CD38A6DECA4A}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{EE4931ED-593B-459B-8A4E-CD38A6DECA4A}", node, value);
            }
        }

        internal static double GetArcEndWireVelocity(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cacheValue = Cache.GetValueFromCache("{FF54A06D-4870-405D-8130-B6C09A6784AC}", node);
                if (cacheValue != null)
                {
                    return (double)cacheValue;
                }
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{FF54A06D-4870-405D-8130-B6C09A6784AC}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{FF54A06D-4870-405D-8130-B6C09A6784AC}", node, value);
                return value;
            }
            else
            {
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{FF54A06D-4870-405D-8130-B6C09A6784AC}", node), CultureInfo.InvariantCulture);
            }
        }

        internal static void SetArcEndWireVelocity(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{FF54A06D-4870-405D-8130-B6C09A6784AC}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{FF54A06D-4870-405D-8130-B6C09A6784AC}", node, value);
            }
        }

        /// <summary>
        /// Cached reads keep returning the first value seen for the node until SetArcEndTime with
        /// useCache, or ClearCache, replaces the entry.
        /// </summary>
        internal static double GetArcEndTime(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cacheValue = Cache.GetValueFromCache("{GG0CD738-40AE-40AD-818D-6272B3A4D686}", node);
                if (cacheValue != null)
                {
                    return (double)cacheValue;
                }
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{GG0CD738-40AE-40AD-818D-6272B3A4D686}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{GG0CD738-40AE-40AD-818D-6272B3A4D686}", node, value);
                return value;
            }
            else
            {
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{GG0CD738-40AE-40AD-818D-6272B3A4D686}", node), CultureInfo.InvariantCulture);
            }
        }

        internal static void SetArcEndTime(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{GG0CD738-40AE-40AD-818D-6272B3A4D686}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{GG0CD738-40AE-40AD-818D-6272B3A4D686}", node, value);
            }
        }

        /// <summary>
        /// Burnback time uses the same cached-parse pattern; once a value is cached, a change made
        /// directly in the menu is not seen by cached reads.
        /// </summary>
        internal static double GetArcEndBurnbackTime(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cacheValue = Cache.GetValueFromCache("{HH0D30D5-FCE7-42DD-80B5-60D243DAF4BC}", node);
                if (cacheValue != null)
                {
                    return (double)cacheValue;
                }
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{HH0D30D5-FCE7-42DD-80B5-60D243DAF4BC}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{HH0D30D5-FCE7-42DD-80B5-60D243DAF4BC}", node, value);
                return value;
            }
            else
            {
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{HH0D30D5-FCE7-42DD-80B5-60D243DAF4BC}", node), CultureInfo.InvariantCulture);
            }
        }

        internal static void SetArcEndBurnbackTime(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{HH0D30D5-FCE7-42DD-80B5-60D243DAF4BC}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{HH0D30D5-FCE7-42DD-80B5-60D243DAF4BC}", node, value);
            }
        }

        /// <summary>
        /// Empties only this class's cache; the arc weld settings use a separate instance and keep
        /// their entries. Call this after menu values change outside the setters so that cached
        /// getters read the menu again.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
