using System;
using System.Globalization;
using System.Linq;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Motoman.Welding.AuxiliaryMenus
{
    /// <summary>
    /// Class provides static methods allowing to access values set in MotomanWeldingWithTouchSensing auxiliary menu.
    /// </summary>
    internal static class MotomanWeldingWithTouchSensingAuxiliaryMenu
    {
        /// <summary>
        /// Returns true if MotomanWeldingWithTouchSensing auxiliary menu is loaded for the node.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        internal static bool IsLoaded(Raltevio.ComponentBasedTree.CbtNode node)
        {

            // The menu identifier string must match the one the external menu is registered under,
            // or this check reports the menu as not loaded.
            return ExternalMenuManager.IsExternalMenuLoaded("AM_MotomanWeldingWithTouchSensingAuxiliaryMenu_325AC020", node);
        }

        /// <summary>
        /// Returns true if MotomanWeldingWithTouchSensing auxiliary menu is overridden for the node.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        internal static bool IsOverridden(Raltevio.ComponentBasedTree.CbtNode node)
        {

            // Uses the same menu identifier as IsLoaded, so both checks refer to the same menu.
            return ExternalMenuManager.IsExternalMenuOverridden("AM_MotomanWeldingWithTouchSensingAuxiliaryMenu_325AC020", node);
        }

        /// <summary>
        /// Returns Weld Type for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Weld Type</returns>
        internal static int GetWeldingType(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            // With the cache on, the first read for a node parses the stored text once. Later
            // reads return the boxed int until ClearCache runs or a setter replaces it.
            if (useCache)
            {
                // Retrieve value from the cache.
                var cachedValue = Cache.GetValueFromCache("{DE9141F5-A652-4229-A6A0-97D41C52E1DE}", node);

                // A null result means this key was never cached for this node. A stored zero is a
                // boxed value, not null, so it is still returned from the cache.
                if (cachedValue != null)
                {
                    // If value is available in the cache, return it.
                    return (int)cachedValue;
                }
                else
                {
                    // If the value isn't available in the cache, retrieve the value.
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{DE9141F5-A652-4229-A6A0-97D41C52E1DE}", node));
                    // Set value in cache.
                    Cache.SetValueInCache("{DE9141F5-A652-4229-A6A0-97D41C52E1DE}", node, value);
                    // Return value.
                    return value;
                }
            }
            else
            {
                // Just return the value from the node.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{DE9141F5-A652-4229-A6A0-97D41C52E1DE}", node));
            }
        }

        /// <summary>
        /// Sets Weld Type for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Weld Type</returns>
        internal static void SetWeldingType(Raltevio.ComponentBasedTree.CbtNode node, string value, bool useCache = true)
        {
            // The stored text is written before the cache is touched. If the conversion below
            // throws, the node already holds the new text while the cache keeps the old int.
            ExternalMenuManager.SetUserValueForProcessor(node, "{DE9141F5-A652-4229-A6A0-97D41C52E1DE}", value);

            // Skipping the cache here leaves any earlier cached int in place, so cached reads keep
            // returning the old value until ClearCache runs.
            if (useCache)
            {
                // Convert.ToInt32 returns 0 for a null string and throws on text that is not an
                // integer. The getter's int.Parse throws on null instead.
                int int_value = Convert.ToInt32(value);
                Cache.SetValueInCache("{DE9141F5-A652-4229-A6A0-97D41C52E1DE}", node, int_value);
            }
        }
        /// <summary>
        /// Returns Arc On Method for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Arc On Method</returns>
        internal static int GetArcOnMethod(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            // Follows the same cache-first rule as GetWeldingType, with its own key.
            if (useCache)
            {
                // Retrieve value from the cache.
                var cachedValue = Cache.GetValueFromCache("{78CBFC80-20B3-4EE1-B402-8A2927C7C998}", node);

                // A null result means a cache miss. Any cached int, including zero, is returned
                // directly.
                if (cachedValue != null)
                {
                    // If value is available in the cache, return it.
                    return (int)cachedValue;
                }
                else
                {
                    // If the value isn't available in the cache, retrieve the value.
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{78CBFC80-20B3-4EE1-B402-8A2927C7C998}", node));
                    // Set value in cache.
                    Cache.SetValueInCache("{78CBFC80-20B3-4EE1-B402-8A2927C7C998}", node, value);
                    // Return value.
                    return value;
                }
            }
            else
            {
                // Just return the value from the node.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{78CBFC80-20B3-4EE1-B402-8A2927C7C998}", node));
            }
        }

        /// <summary>
        /// Sets Arc On Method for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Arc On Method</returns>
        internal static void SetArcOnMethod(Raltevio.ComponentBasedTree.CbtNode node, string value, bool useCache = true)
        {
            // The text is stored first, so a failed conversion below leaves the node and the cache
            // out of step.
            ExternalMenuManager.SetUserValueForProcessor(node, "{78CBFC80-20B3-4EE1-B402-8A2927C7C998}", value);

            // If the cache is skipped, a value cached earlier stays stale until ClearCache runs.
            if (useCache)
            {
                // A null string becomes 0 here, but the getter's int.Parse throws on null when it
                // reads it back.
                int int_value = Convert.ToInt32(value);
                Cache.SetValueInCache("{78CBFC80-20B3-4EE1-B402-8A2927C7C998}", node, int_value);
            }
        }
        /// <summary>
        /// Returns Arc Off Method for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Arc Off Method</returns>
        internal static int GetArcOffMethod(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            // Follows the same cache-first rule as the other getters, keyed by this setting's
            // identifier.
            if (useCache)
            {
                // Retrieve value from the cache.
                var cachedValue = Cache.GetValueFromCache("{E2CB2449-B43E-4DB7-A613-24D6B8ECCEB7}", node);

                // A null result means a cache miss, and the stored text is parsed then. A parse
                // failure throws and caches nothing.
                if (cachedValue != null)
                {
                    // If value is available in the cache, return it.
                    return (int)cachedValue;
                }
                else
                {
                    // If the value isn't available in the cache, retrieve the value.
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E2CB2449-B43E-4DB7-A613-24D6B8ECCEB7}", node));
                    // Set value in cache.
                    Cache.SetValueInCache("{E2CB2449-B43E-4DB7-A613-24D6B8ECCEB7}", node, value);
                    // Return value.
                    return value;
                }
            }
            else
            {
                // Just return the value from the node.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E2CB2449-B43E-4DB7-A613-24D6B8ECCEB7}", node));
            }
        }

        /// <summary>
        /// Sets Arc Off Method for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Arc Off Method</returns>
        internal static void SetArcOffMethod(Raltevio.ComponentBasedTree.CbtNode node, string value, bool useCache = true)
        {
            // The text is stored before it is converted, so invalid text is persisted even when
            // the conversion throws.
            ExternalMenuManager.SetUserValueForProcessor(node, "{E2CB2449-B43E-4DB7-A613-24D6B8ECCEB7}", value);

            // If the cache is skipped, any cached int for this node stays unchanged.
            if (useCache)
            {
                // A null string becomes 0 here, which differs from how the getter parses the
                // stored text.
                int int_value = Convert.ToInt32(value);
                Cache.SetValueInCache("{E2CB2449-B43E-4DB7-A613-24D6B8ECCEB7}", node, int_value);
            }
        }
        /// <summary>
        /// Returns Arc On Strategy File Number for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Arc On Strategy File Number.</returns>
        internal static int GetArcOnFileNumber(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            // The cached value is a boxed int, and the cast below requires the setter to have
            // cached an int.
            if (useCache)
            {
                // Retrieve value from the cache.
                var cachedValue = Cache.GetValueFromCache("{53034633-A333-4EF2-ABE4-FCC5B7FFF738}", node);

                // A null result means a cache miss, and the stored text is then parsed with
                // int.Parse.
                if (cachedValue != null)
                {
                    // If value is available in the cache, return it.
                    return (int)cachedValue;
                }
                else
                {
                    // If the value isn't available in the cache, retrieve the value.
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{53034633-A333-4EF2-ABE4-FCC5B7FFF738}", node));
                    // Set value in cache.
                    Cache.SetValueInCache("{53034633-A333-4EF2-ABE4-FCC5B7FFF738}", node, value);
                    // Return value.
                    return value;
                }
            }
            else
            {
                // Just return the value from the node.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{53034633-A333-4EF2-ABE4-FCC5B7FFF738}", node));
            }
        }

        /// <summary>
        /// Sets Arc On Strategy File Number for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Arc On Strategy File Number</returns>
        internal static void SetArcOnFileNumber(Raltevio.ComponentBasedTree.CbtNode node, int value, bool useCache = true)
        {
            // The int is stored as its current-culture text, and the getter parses it back with
            // int.Parse.
            ExternalMenuManager.SetUserValueForProcessor(node, "{53034633-A333-4EF2-ABE4-FCC5B7FFF738}", value.ToString());

            // If the cache is skipped, an earlier cached value for this node remains in use.
            if (useCache)
            {
                // The int is cached as it is, so no parse is needed on the next cached read.
                Cache.SetValueInCache("{53034633-A333-4EF2-ABE4-FCC5B7FFF738}", node, value);
            }
        }
        /// <summary>
        /// Returns Arc Off Strategy File Number for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Arc Off Strategy File Number.</returns>
        internal static int GetArcOffFileNumber(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            // Cached reads return the int set by the setter or parsed on the first miss.
            if (useCache)
            {
                // Retrieve value from the cache.
                var cachedValue = Cache.GetValueFromCache("{994B964D-1550-4C4F-8C27-35E5B253F9BC}", node);

                // A null result means a cache miss, and the stored text is parsed then.
                if (cachedValue != null)
                {
                    // If value is available in the cache, return it.
                    return (int)cachedValue;
                }
                else
                {
                    // If the value isn't available in the cache, retrieve the value.
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{994B964D-1550-4C4F-8C27-35E5B253F9BC}", node));
                    // Set value in cache.
                    Cache.SetValueInCache("{994B964D-1550-4C4F-8C27-35E5B253F9BC}", node, value);
                    // Return value.
                    return value;
                }
            }
            else
            {
                // Just return the value from the node.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{994B964D-1550-4C4F-8C27-35E5B253F9BC}", node));
            }
        }

        /// <summary>
        /// Sets Arc Off Strategy File Number for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Arc Off Strategy File Number</returns>
        internal static void SetArcOffFileNumber(Raltevio.ComponentBasedTree.CbtNode node, int value, bool useCache = true)
        {
            // The int is written as text, and the getter reverses this with int.Parse.
            ExternalMenuManager.SetUserValueForProcessor(node, "{994B964D-1550-4C4F-8C27-35E5B253F9BC}", value.ToString());

            // If the cache is skipped, a stale cached value survives until ClearCache runs.
            if (useCache)
            {
                Cache.SetValueInCache("{994B964D-1550-4C4F-8C27-35E5B253F9BC}", node, value);
            }
        }
        /// <summary>
        /// Returns Weld On Timer  for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Welding On Timer .</returns>
        internal static double GetWeldOnTimer(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            // The cached object must be a boxed double, because the unboxing cast below throws for
            // any other type.
            if (useCache)
            {
                // Retrieve value from the cache.
                var cachedValue = Cache.GetValueFromCache("{3AA36E2D-4447-4075-AD33-37C51EE0A270}", node);

                // A null result means a cache miss, and the stored text is parsed with
                // double.Parse.
                if (cachedValue != null)
                {
                    // If value is available in the cache, return it.
                    return (double)cachedValue;
                }
                else
                {
                    // If the value isn't available in the cache, retrieve the value.
                    double value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{3AA36E2D-4447-4075-AD33-37C51EE0A270}", node), CultureInfo.InvariantCulture);
                    // Set value in cache.
                    Cache.SetValueInCache("{3AA36E2D-4447-4075-AD33-37C51EE0A270}", node, value);
                    // Return value.
                    return value;
                }
            }
            else
            {
                // Just return the value from the node.
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{3AA36E2D-4447-4075-AD33-37C51EE0A270}", node), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Sets Weld On Timer for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Weld On Timer </returns>
        internal static void SetWeldOnTimer(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            // double.ToString uses the invariant culture, matching the getter's double.Parse under
            // any culture.
            ExternalMenuManager.SetUserValueForProcessor(node, "{3AA36E2D-4447-4075-AD33-37C51EE0A270}", value.ToString(CultureInfo.InvariantCulture));

            // If the cache is skipped, any cached double for this node is left as it was.
            if (useCache)
            {
                Cache.SetValueInCache("{3AA36E2D-4447-4075-AD33-37C51EE0A270}", node, value);
            }
        }
        /// <summary>
        /// Returns Weld Off Timer  for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Welding Off Timer .</returns>
        internal static double GetWeldOffTimer(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            // Follows the same cache rule as GetWeldOnTimer. The cached value must be a boxed
            // double.
            if (useCache)
            {
                // Retrieve value from the cache.
                var cachedValue = Cache.GetValueFromCache("{B7F6F2F0-BD69-4EB1-AB77-2658BCB2E877}", node);

                // A null result means a cache miss, and the stored text is parsed with the
                // invariant culture.
                if (cachedValue != null)
                {
                    // If value is available in the cache, return it.
                    return (double)cachedValue;
                }
                else
                {
                    // If the value isn't available in the cache, retrieve the value.
                    double value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{B7F6F2F0-BD69-4EB1-AB77-2658BCB2E877}", node), CultureInfo.InvariantCulture);
                    // Set value in cache.
                    Cache.SetValueInCache("{B7F6F2F0-BD69-4EB1-AB77-2658BCB2E877}", node, value);
                    // Return value.
                    return value;
                }
            }
            else
            {
                // Just return the value from the node.
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{B7F6F2F0-BD69-4EB1-AB77-2658BCB2E877}", node), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Sets Weld Off Timer for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Weld Off Timer </returns>
        internal static void SetWeldOffTimer(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            // The value is written in invariant-culture format, and the getter reads it back the
            // same way.
            ExternalMenuManager.SetUserValueForProcessor(node, "{B7F6F2F0-BD69-4EB1-AB77-2658BCB2E877}", value.ToString(CultureInfo.InvariantCulture));

            // If the cache is skipped, the previously cached double stays until ClearCache runs.
            if (useCache)
            {
                Cache.SetValueInCache("{B7F6F2F0-BD69-4EB1-AB77-2658BCB2E877}", node, value);
            }
        }
        /// <summary>
        /// Returns Arc On Position Level  for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Arc On Position Level .</returns>
        internal static int GetArcOnPositionLevel(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            // Cached reads return the int set by the setter or parsed on the first miss.
            if (useCache)
            {
                // Retrieve value from the cache.
                var cachedValue = Cache.GetValueFromCache("{BFBC77BC-FDE5-44E0-B028-E33B9D648D65}", node);

                // A null result means a cache miss, and the stored text is parsed with int.Parse.
                if (cachedValue != null)
                {
                    // If value is available in the cache, return it.
                    return (int)cachedValue;
                }
                else
                {
                    // If the value isn't available in the cache, retrieve the value.
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{BFBC77BC-FDE5-44E0-B028-E33B9D648D65}", node));
                    // Set value in cache.
                    Cache.SetValueInCache("{BFBC77BC-FDE5-44E0-B028-E33B9D648D65}", node, value);
                    // Return value.
                    return value;
                }
            }
            else
            {
                // Just return the value from the node.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{BFBC77BC-FDE5-44E0-B028-E33B9D648D65}", node));
            }
        }

        /// <summary>
        /// Sets Arc On Position Level for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Arc On Position Level </returns>
        internal static void SetArcOnPositionLevel(Raltevio.ComponentBasedTree.CbtNode node, string value, bool useCache = true)
        {
            // The raw text is stored as given, before any validation, so non-integer text is
            // persisted even if the conversion below throws.
            ExternalMenuManager.SetUserValueForProcessor(node, "{BFBC77BC-FDE5-44E0-B028-E33B9D648D65}", value);

            // If the cache is skipped, a stale cached int for this node remains.
            if (useCache)
            {
                // A null string becomes 0 in the cache, while a later uncached read of that null
                // would throw.
                int int_value = Convert.ToInt32(value);
                Cache.SetValueInCache("{BFBC77BC-FDE5-44E0-B028-E33B9D648D65}", node, int_value);
            }
        }
        /// <summary>
        /// Returns Weave On File Number.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Weave On File Number.</returns>
        internal static int GetWeaveOnFileNumber(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Retrieve value from the cache.
                var cachedValue = Cache.GetValueFromCache("{0C6B4B86-1F7A-4657-B8EB-5861213BA305}", node);

                // A null result means a cache miss, and the stored text is parsed with int.Parse.
                if (cachedValue != null)
                {
                    // If value is available in the cache, return it.
                    return (int)cachedValue;
                }
                else
                {
                    // If the value isn't available in the cache, retrieve the value.
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{0C6B4B86-1F7A-4657-B8EB-5861213BA305}", node));
                    // Set value in cache.
                    Cache.SetValueInCache("{0C6B4B86-1F7A-4657-B8EB-5861213BA305}", node, value);
                    // Return value.
                    return value;
                }
            }
            else
            {
                // Just return the value from the node.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{0C6B4B86-1F7A-4657-B8EB-5861213BA305}", node));
            }
        }

        /// <summary>
        /// Sets Weave On File Number for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Weave On File Number</returns>
        internal static void SetWeaveOnFileNumber(Raltevio.ComponentBasedTree.CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{0C6B4B86-1F7A-4657-B8EB-5861213BA305}", value.ToString());

            // If the cache is skipped, the cached int stays as it was.
            if (useCache)
            {
                Cache.SetValueInCache("{0C6B4B86-1F7A-4657-B8EB-5861213BA305}", node, value);
            }
        }
        /// <summary>
        /// Returns UD Sensing Condition for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>UD Sensing Condition</returns>
        internal static double GetUdSensingCondition(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            // The cached value must be a boxed double, matching what the setter caches.
            if (useCache)
            {
                // Retrieve value from the cache.
                var cachedValue = Cache.GetValueFromCache("{01FD9A25-3007-4DEC-911C-F34386E4D96A}", node);

                // A null result means a cache miss, and the stored text is parsed with the
                // invariant culture.
                if (cachedValue != null)
                {
                    // If value is available in the cache, return it.
                    return (double)cachedValue;
                }
                else
                {
                    // If the value isn't available in the cache, retrieve the value.
                    double value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{01FD9A25-3007-4DEC-911C-F34386E4D96A}", node), CultureInfo.InvariantCulture);
                    // Set value in cache.
                    Cache.SetValueInCache("{01FD9A25-3007-4DEC-911C-F34386E4D96A}", node, value);
                    // Return value.
                    return value;
                }
            }
            else
            {
                // Just return the value from the node.
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{01FD9A25-3007-4DEC-911C-F34386E4D96A}", node), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Sets UD Sensing Condition for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>UD Sensing Condition</returns>
        internal static void SetUdSensingCondition(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            // The value is written as invariant-culture text, so it reads back the same under any
            // culture.
            ExternalMenuManager.SetUserValueForProcessor(node, "{01FD9A25-3007-4DEC-911C-F34386E4D96A}", value.ToString(CultureInfo.InvariantCulture));

            // If the cache is skipped, a stale cached double remains until ClearCache runs.
            if (useCache)
            {
                Cache.SetValueInCache("{01FD9A25-3007-4DEC-911C-F34386E4D96A}", node, value);
            }
        }
        /// <summary>
        /// Returns LR Sensing Condition for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>LR Sensing Condition</returns>
        internal static double GetLrSensingCondition(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            // Follows the same cache-first rule as GetUdSensingCondition, with its own key.
            if (useCache)
            {
                // Retrieve value from the cache.
                var cachedValue = Cache.GetValueFromCache("{B17B6DBB-73F0-4DF8-B64D-64E37DD7474F}", node);

                // A null result means a cache miss. The stored text is then parsed with
                // double.Parse.
                if (cachedValue != null)
                {
                    // If value is available in the cache, return it.
                    return (double)cachedValue;
                }
                else
                {
                    // If the value isn't available in the cache, retrieve the value.
                    double value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{B17B6DBB-73F0-4DF8-B64D-64E37DD7474F}", node), CultureInfo.InvariantCulture);
                    // Set value in cache.
                    Cache.SetValueInCache("{B17B6DBB-73F0-4DF8-B64D-64E37DD7474F}", node, value);
                    // Return value.
                    return value;
                }
            }
            else
            {
                // Just return the value from the node.
                return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{B17B6DBB-73F0-4DF8-B64D-64E37DD7474F}", node), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Sets LR Sensing Condition for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>LR Sensing Condition</returns>
        internal static void SetLrSensingCondition(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
        {
            // The value is written in invariant-culture format, matching the getter's parse.
            ExternalMenuManager.SetUserValueForProcessor(node, "{B17B6DBB-73F0-4DF8-B64D-64E37DD7474F}", value.ToString(CultureInfo.InvariantCulture));

            // If the cache is skipped, an earlier cached double stays in use.
            if (useCache)
            {
                Cache.SetValueInCache("{B17B6DBB-73F0-4DF8-B64D-64E37DD7474F}", node, value);
            }
        }
        /// <summary>
        /// Returns Touch Shift Variable for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Touch Shift Variable</returns>
        internal static int GetTouchShiftVariable(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
        {
            // The cached value is a boxed int, set either by the setter or by the first parse.
            if (useCache)
            {
                // Retrieve value from the cache.
                var cachedValue = Cache.GetValueFromCache("{5E38A6FE-0AD5-452A-82C5-5A46FCD381DD}", node);

                // A null result means a cache miss, and int.Parse then throws on empty or
                // non-integer text.
                if (cachedValue != null)
                {
                    // If value is available in the cache, return it.
                    return (int)cachedValue;
                }
                else
                {
                    // If the value isn't available in the cache, retrieve the value.
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{5E38A6FE-0AD5-452A-82C5-5A46FCD381DD}", node));
                    // Set value in cache.
                    Cache.SetValueInCache("{5E38A6FE-0AD5-452A-82C5-5A46FCD381DD}", node, value);
                    // Return value.
                    return value;
                }
            }
            else
            {
                // Just return the value from the node.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{5E38A6FE-0AD5-452A-82C5-5A46FCD381DD}", node));
            }
        }

        /// <summary>
        /// Sets Touch Shift Variable for the node.
        /// </summary>
        /// <param name="node">CBT node where the value set in MotomanWeldingWithTouchSensing auxiliary menu should be returned.</param>
        /// <param name="useCache">Cache is used for the calculation of this property. The cache can be reset with ClearCache(). Not using the cache is at your own risk.</param>
        /// <returns>Touch Shift Variable </returns>
        internal static void SetTouchShiftVariable(Raltevio.ComponentBasedTree.CbtNode node, int value, bool useCache = true)
        {
            // The int is stored as text, and the getter parses it back with int.Parse.
            ExternalMenuManager.SetUserValueForProcessor(node, "{5E38A6FE-0AD5-452A-82C5-5A46FCD381DD}", value.ToString());

            // If the cache is skipped, any cached value for this node is not refreshed.
            if (useCache)
            {
                Cache.SetValueInCache("{5E38A6FE-0AD5-452A-82C5-5A46FCD381DD}", node, value);
            }
        }
        /// <summary>
        /// Clear the cache.
        /// </summary>
        internal static void ClearCache()
        {
            // This drops every cached setting for every node at once. Call it after values change
            // outside these setters.
            Cache.Clear();
        }

        /// <summary>
        /// One cache is shared by all nodes and all settings in this class, with entries keyed by
        /// both the setting identifier and the node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();
    }
}
