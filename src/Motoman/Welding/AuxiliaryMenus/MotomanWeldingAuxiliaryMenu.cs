/*
 * Reads and writes a fixed set of per-node welding settings held by the external menu manager,
 * each stored as text under its own key string, and keeps the parsed numbers in one static cache
 * shared by every caller. With caching on, a getter returns the cached number when there is one;
 * otherwise it parses the stored text, caches the result and returns it. Each setter writes text
 * to the store first and then, when caching is on, caches the matching number. A write made with
 * caching off leaves older cached numbers in place until ClearCache runs.
 */
using System;
using System.Globalization;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.ComponentBasedTree;

namespace Raltevio.Processor.Motoman.Welding.AuxiliaryMenus
{
    internal static class MotomanWeldingAuxiliaryMenu
    {
        /// <summary>
        /// Holds entries for every key and node used in this class; getters unbox with an exact
        /// cast, so each key must only ever be given an int or only a double, as the setters here
        /// do.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Asks the manager whether the menu named by this identifier is loaded for the node;
        /// IsOverridden passes the same identifier, so the two strings must change together.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("AM_MotomanWeldingAuxiliaryMenu_465244A0-A92F-42D8-9F01-CC9C2888B2FA", node);
        }

        /// <summary>
        /// Same identifier as IsLoaded, asking instead whether the menu is overridden for the node.
        /// </summary>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("AM_MotomanWeldingAuxiliaryMenu_465244A0-A92F-42D8-9F01-CC9C2888B2FA", node);
        }

        /// <summary>
        /// Example: after SetWeldingType(node, "3"), a cached call returns the int 3 without
        /// touching the store, while a call with useCache false parses the stored "3" again.
        /// </summary>
        internal static int GetWeldingType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // A null result counts as a miss; the setters and getters here only ever cache a
                // boxed int or double, never null.
                object cachedValue = Cache.GetValueFromCache("{DE9141F5-A652-4229-A6A0-97D41C52E1DE}", node);
                if (cachedValue != null)
                {
                    // This unboxes, so it throws InvalidCastException if an entry under this key
                    // were ever stored as another type, such as a long or a double.
                    return (int)cachedValue;
                }
                else
                {
                    // Int32.Parse uses the current culture and throws on null, empty, non-numeric
                    // or out-of-range text; in that case nothing is cached, so the next call reads
                    // the store again.
                    int value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{DE9141F5-A652-4229-A6A0-97D41C52E1DE}", node));
                    Cache.SetValueInCache("{DE9141F5-A652-4229-A6A0-97D41C52E1DE}", node, value);
                    return value;
                }
            }
            // Uncached path: reads the store every time and never updates the cache, so it can
            // disagree with a cached read after a write made with caching off.
            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{DE9141F5-A652-4229-A6A0-97D41C52E1DE}", node));
        }

        internal static void SetWeldingType(CbtNode node, string value, bool useCache = true)
        {
            // The string goes to the store as given, before any conversion, so text that
            // Convert.ToInt32 then rejects is already stored while the cache keeps whatever it
            // held before.
            ExternalMenuManager.SetUserValueForProcessor(node, "{DE9141F5-A652-4229-A6A0-97D41C52E1DE}", value);
            if (useCache)
            {
                // Convert.ToInt32 turns a null string into 0, so a null value caches 0 even though
                // null was passed to the store.
                int intValue = System.Convert.ToInt32(value);
                Cache.SetValueInCache("{DE9141F5-A652-4229-A6A0-97D41C52E1DE}", node, intValue);
            }
        }

        /// <summary>
        /// Same read-through pattern as GetWeldingType under its own key; the key string must match
        /// the one in SetArcOnMethod, or reads and writes would address different values.
        /// </summary>
        internal static int GetArcOnMethod(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object cachedValue = Cache.GetValueFromCache("{78CBFC80-20B3-4EE1-B402-8A2927C7C998}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    int value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{78CBFC80-20B3-4EE1-B402-8A2927C7C998}", node));
                    Cache.SetValueInCache("{78CBFC80-20B3-4EE1-B402-8A2927C7C998}", node, value);
                    return value;
                }
            }
            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{78CBFC80-20B3-4EE1-B402-8A2927C7C998}", node));
        }

        /// <summary>
        /// Takes text like SetWeldingType; the cached int is only produced after the store write
        /// has already happened.
        /// </summary>
        internal static void SetArcOnMethod(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{78CBFC80-20B3-4EE1-B402-8A2927C7C998}", value);
            if (useCache)
            {
                int intValue = System.Convert.ToInt32(value);
                Cache.SetValueInCache("{78CBFC80-20B3-4EE1-B402-8A2927C7C998}", node, intValue);
            }
        }

        internal static int GetArcOffMethod(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object cachedValue = Cache.GetValueFromCache("{E2CB2449-B43E-4DB7-A613-24D6B8ECCEB7}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    int value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{E2CB2449-B43E-4DB7-A613-24D6B8ECCEB7}", node));
                    Cache.SetValueInCache("{E2CB2449-B43E-4DB7-A613-24D6B8ECCEB7}", node, value);
                    return value;
                }
            }
            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{E2CB2449-B43E-4DB7-A613-24D6B8ECCEB7}", node));
        }

        /// <summary>
        /// With useCache false only the store changes, so a later cached GetArcOffMethod can still
        /// return the previous number until ClearCache runs.
        /// </summary>
        internal static void SetArcOffMethod(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{E2CB2449-B43E-4DB7-A613-24D6B8ECCEB7}", value);
            if (useCache)
            {
                int intValue = System.Convert.ToInt32(value);
                Cache.SetValueInCache("{E2CB2449-B43E-4DB7-A613-24D6B8ECCEB7}", node, intValue);
            }
        }

        /// <summary>
        /// Read-through getter like the others; its setter takes an int rather than text, so
        /// nothing needs converting before caching.
        /// </summary>
        internal static int GetArcOnFileNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object cachedValue = Cache.GetValueFromCache("{53034633-A333-4EF2-ABE4-FCC5B7FFF738}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    int value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{53034633-A333-4EF2-ABE4-FCC5B7FFF738}", node));
                    Cache.SetValueInCache("{53034633-A333-4EF2-ABE4-FCC5B7FFF738}", node, value);
                    return value;
                }
            }
            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{53034633-A333-4EF2-ABE4-FCC5B7FFF738}", node));
        }

        internal static void SetArcOnFileNumber(CbtNode node, int value, bool useCache = true)
        {
            // The int is formatted with the current culture and cached as the same boxed int, so a
            // later cached read returns exactly the value passed in.
            ExternalMenuManager.SetUserValueForProcessor(node, "{53034633-A333-4EF2-ABE4-FCC5B7FFF738}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{53034633-A333-4EF2-ABE4-FCC5B7FFF738}", node, value);
            }
        }

        /// <summary>
        /// Pairs with SetArcOffFileNumber under the same key; both must keep the value an int for
        /// the unboxing cast to succeed.
        /// </summary>
        internal static int GetArcOffFileNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object cachedValue = Cache.GetValueFromCache("{994B964D-1550-4C4F-8C27-35E5B253F9BC}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    int value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{994B964D-1550-4C4F-8C27-35E5B253F9BC}", node));
                    Cache.SetValueInCache("{994B964D-1550-4C4F-8C27-35E5B253F9BC}", node, value);
                    return value;
                }
            }
            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{994B964D-1550-4C4F-8C27-35E5B253F9BC}", node));
        }

        /// <summary>
        /// Writing with useCache false leaves the cached entry for this node unchanged.
        /// </summary>
        internal static void SetArcOffFileNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{994B964D-1550-4C4F-8C27-35E5B253F9BC}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{994B964D-1550-4C4F-8C27-35E5B253F9BC}", node, value);
            }
        }

        /// <summary>
        /// The timers are stored as text. Double.Parse uses the invariant culture, so a value
        /// written as "1.5" reads the same under any culture.
        /// </summary>
        internal static double GetWeldOnTimer(CbtNode node, bool useCache = true)
        {
            // Example: after SetWeldOnTimer(node, 1.5) the store holds "1.5" and the cache holds
            // the boxed double 1.5, which the cast below returns.
            if (useCache)
            {
                object cachedValue = Cache.GetValueFromCache("{3AA36E2D-4447-4075-AD33-37C51EE0A270}", node);
                if (cachedValue != null)
                {
                    // This must stay a double cast, because the setter caches a double and
                    // unboxing to any other type throws.
                    return (double)cachedValue;
                }
                else
                {
                    double value = Double.Parse(ExternalMenuManager.GetUserValueForProcessor("{3AA36E2D-4447-4075-AD33-37C51EE0A270}", node), CultureInfo.InvariantCulture);
                    Cache.SetValueInCache("{3AA36E2D-4447-4075-AD33-37C51EE0A270}", node, value);
                    return value;
                }
            }
            return Double.Parse(ExternalMenuManager.GetUserValueForProcessor("{3AA36E2D-4447-4075-AD33-37C51EE0A270}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Caches the double itself rather than reparsing the text it just wrote.
        /// </summary>
        internal static void SetWeldOnTimer(CbtNode node, double value, bool useCache = true)
        {
            // value.ToString uses the invariant culture, and the getter parses it back with the
            // same culture rule, so the round trip holds under any current culture.
            ExternalMenuManager.SetUserValueForProcessor(node, "{3AA36E2D-4447-4075-AD33-37C51EE0A270}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{3AA36E2D-4447-4075-AD33-37C51EE0A270}", node, value);
            }
        }

        /// <summary>
        /// Same pattern as GetWeldOnTimer under a separate key, with culture-invariant text in both
        /// directions.
        /// </summary>
        internal static double GetWeldOffTimer(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object cachedValue = Cache.GetValueFromCache("{B7F6F2F0-BD69-4EB1-AB77-2658BCB2E877}", node);
                if (cachedValue != null)
                {
                    return (double)cachedValue;
                }
                else
                {
                    double value = Double.Parse(ExternalMenuManager.GetUserValueForProcessor("{B7F6F2F0-BD69-4EB1-AB77-2658BCB2E877}", node), CultureInfo.InvariantCulture);
                    Cache.SetValueInCache("{B7F6F2F0-BD69-4EB1-AB77-2658BCB2E877}", node, value);
                    return value;
                }
            }
            return Double.Parse(ExternalMenuManager.GetUserValueForProcessor("{B7F6F2F0-BD69-4EB1-AB77-2658BCB2E877}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// As with the other setters, a write with caching off does not refresh the cached timer.
        /// </summary>
        internal static void SetWeldOffTimer(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{B7F6F2F0-BD69-4EB1-AB77-2658BCB2E877}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{B7F6F2F0-BD69-4EB1-AB77-2658BCB2E877}", node, value);
            }
        }

        /// <summary>
        /// Returns an int although SetArcOnPositionLevel accepts text and converts it with
        /// Convert.ToInt32 before caching.
        /// </summary>
        internal static int GetArcOnPositionLevel(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object cachedValue = Cache.GetValueFromCache("{BFBC77BC-FDE5-44E0-B028-E33B9D648D65}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    int value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{BFBC77BC-FDE5-44E0-B028-E33B9D648D65}", node));
                    Cache.SetValueInCache("{BFBC77BC-FDE5-44E0-B028-E33B9D648D65}", node, value);
                    return value;
                }
            }
            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{BFBC77BC-FDE5-44E0-B028-E33B9D648D65}", node));
        }

        internal static void SetArcOnPositionLevel(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{BFBC77BC-FDE5-44E0-B028-E33B9D648D65}", value);
            if (useCache)
            {
                int intValue = System.Convert.ToInt32(value);
                Cache.SetValueInCache("{BFBC77BC-FDE5-44E0-B028-E33B9D648D65}", node, intValue);
            }
        }

        /// <summary>
        /// Integer read-through getter paired with an int setter, like the file numbers above.
        /// </summary>
        internal static int GetWeaveOnFileNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object cachedValue = Cache.GetValueFromCache("{0C6B4B86-1F7A-4657-B8EB-5861213BA305}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    int value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{0C6B4B86-1F7A-4657-B8EB-5861213BA305}", node));
                    Cache.SetValueInCache("{0C6B4B86-1F7A-4657-B8EB-5861213BA305}", node, value);
                    return value;
                }
            }
            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{0C6B4B86-1F7A-4657-B8EB-5861213BA305}", node));
        }

        internal static void SetWeaveOnFileNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{0C6B4B86-1F7A-4657-B8EB-5861213BA305}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{0C6B4B86-1F7A-4657-B8EB-5861213BA305}", node, value);
            }
        }

        /// <summary>
        /// Parses a double with the invariant culture like the timers, and caches the boxed double
        /// that SetUdSensingCondition also stores.
        /// </summary>
        internal static double GetUdSensingCondition(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object cachedValue = Cache.GetValueFromCache("{01FD9A25-3007-4DEC-911C-F34386E4D96A}", node);
                if (cachedValue != null)
                {
                    return (double)cachedValue;
                }
                else
                {
                    double value = Double.Parse(ExternalMenuManager.GetUserValueForProcessor("{01FD9A25-3007-4DEC-911C-F34386E4D96A}", node), CultureInfo.InvariantCulture);
                    Cache.SetValueInCache("{01FD9A25-3007-4DEC-911C-F34386E4D96A}", node, value);
                    return value;
                }
            }
            return Double.Parse(ExternalMenuManager.GetUserValueForProcessor("{01FD9A25-3007-4DEC-911C-F34386E4D96A}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes invariant-culture text, matching the parse in GetUdSensingCondition.
        /// </summary>
        internal static void SetUdSensingCondition(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{01FD9A25-3007-4DEC-911C-F34386E4D96A}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{01FD9A25-3007-4DEC-911C-F34386E4D96A}", node, value);
            }
        }

        /// <summary>
        /// Same double read-through pattern as GetUdSensingCondition under its own key.
        /// </summary>
        internal static double GetLrSensingCondition(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object cachedValue = Cache.GetValueFromCache("{B17B6DBB-73F0-4DF8-B64D-64E37DD7474F}", node);
                if (cachedValue != null)
                {
                    return (double)cachedValue;
                }
                else
                {
                    double value = Double.Parse(ExternalMenuManager.GetUserValueForProcessor("{B17B6DBB-73F0-4DF8-B64D-64E37DD7474F}", node), CultureInfo.InvariantCulture);
                    Cache.SetValueInCache("{B17B6DBB-73F0-4DF8-B64D-64E37DD7474F}", node, value);
                    return value;
                }
            }
            return Double.Parse(ExternalMenuManager.GetUserValueForProcessor("{B17B6DBB-73F0-4DF8-B64D-64E37DD7474F}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Caches the double directly; with useCache false the cached entry keeps its old value.
        /// </summary>
        internal static void SetLrSensingCondition(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{B17B6DBB-73F0-4DF8-B64D-64E37DD7474F}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{B17B6DBB-73F0-4DF8-B64D-64E37DD7474F}", node, value);
            }
        }

        /// <summary>
        /// Drops the cached numbers for every key and node at once; needed after writes made with
        /// caching off or outside these setters, since cached getters otherwise never go back to
        /// the store.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
