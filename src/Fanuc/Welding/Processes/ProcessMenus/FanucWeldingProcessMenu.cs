/*
 * Gives typed get and set access to the welding process-menu values stored per tree node, with one
 * shared static cache in front of the external menu manager. Each value has its own fixed key
 * string. Getters try the cache first; on a miss they read from the manager, cache the result and
 * return it. Setters write to the manager first and then update the cache. Most values are cached
 * as strings; the two touch-offset numbers are parsed and cached as int.
 */
using System;

using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Settings;

namespace Raltevio.Processor.Fanuc.Welding.Processes.ProcessMenus
{
    /// <summary>
    /// Static, so the cache and every value it holds are shared by all callers.
    /// </summary>
    internal static class FanucWeldingProcessMenu
    {
        /// <summary>
        /// Entries are keyed by value key and node together, as the calls below show. A key's
        /// getter casts the cached object, so each key must always be cached with one type.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// IsLoaded and IsOverridden pass the same menu identifier to the manager.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("PM_ProcessMenusFanucWelding_7588CC57", node);
        }

        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("PM_ProcessMenusFanucWelding_7588CC57", node);
        }

        /// <summary>
        /// Returns the application name used in the /APPL headers. With useCache false the cache is
        /// neither read nor updated, so a value read that way does not replace an older cached one.
        /// </summary>
        internal static string GetApplicationName(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{21D0062C-38E2-4A24-8D4E-172D3A2357BE}", node);
                // Null counts as a miss, so a key whose stored value is null goes to the manager
                // on every call.
                if (cachedValue != null)
                    return (string)cachedValue;

                var updatedValue = ExternalMenuManager.GetUserValueForProcessor("{21D0062C-38E2-4A24-8D4E-172D3A2357BE}", node);
                // Caching before returning lets later cached reads skip the manager until the
                // entry is overwritten or cleared.
                Cache.SetValueInCache("{21D0062C-38E2-4A24-8D4E-172D3A2357BE}", node, updatedValue);
                return updatedValue;
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor("{21D0062C-38E2-4A24-8D4E-172D3A2357BE}", node);
            }
        }

        /// <summary>
        /// Writes to the manager first. With useCache false the cache keeps its old entry, so a
        /// later cached get can still return the previous value.
        /// </summary>
        internal static void SetApplicationName(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{21D0062C-38E2-4A24-8D4E-172D3A2357BE}", value);

            if (useCache)
            {
                Cache.SetValueInCache("{21D0062C-38E2-4A24-8D4E-172D3A2357BE}", node, value);
            }
        }

        /// <summary>
        /// Same cache-then-manager read as GetApplicationName, under the weld-on key.
        /// </summary>
        internal static string GetWeldOnCommand(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{CFCB1E99-38CB-48F6-94EA-E344EC2398E9}", node);
                if (cachedValue != null)
                    return (string)cachedValue;

                var updatedValue = ExternalMenuManager.GetUserValueForProcessor("{CFCB1E99-38CB-48F6-94EA-E344EC2398E9}", node);
                Cache.SetValueInCache("{CFCB1E99-38CB-48F6-94EA-E344EC2398E9}", node, updatedValue);
                return updatedValue;
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor("{CFCB1E99-38CB-48F6-94EA-E344EC2398E9}", node);
            }
        }

        /// <summary>
        /// Same write order as SetApplicationName: manager first, then the cache if requested.
        /// </summary>
        internal static void SetWeldOnCommand(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{CFCB1E99-38CB-48F6-94EA-E344EC2398E9}", value);

            if (useCache)
            {
                Cache.SetValueInCache("{CFCB1E99-38CB-48F6-94EA-E344EC2398E9}", node, value);
            }
        }

        /// <summary>
        /// Cached read for the weld-off command text.
        /// </summary>
        internal static string GetWeldOffCommand(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{595FC434-ABB0-48E9-9E2E-028A4CAA7A38}", node);
                if (cachedValue != null)
                    return (string)cachedValue;

                var updatedValue = ExternalMenuManager.GetUserValueForProcessor("{595FC434-ABB0-48E9-9E2E-028A4CAA7A38}", node);
                Cache.SetValueInCache("{595FC434-ABB0-48E9-9E2E-028A4CAA7A38}", node, updatedValue);
                return updatedValue;
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor("{595FC434-ABB0-48E9-9E2E-028A4CAA7A38}", node);
            }
        }

        /// <summary>
        /// Stores the weld-off text, then refreshes the cache when useCache is true.
        /// </summary>
        internal static void SetWeldOffCommand(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{595FC434-ABB0-48E9-9E2E-028A4CAA7A38}", value);

            if (useCache)
            {
                Cache.SetValueInCache("{595FC434-ABB0-48E9-9E2E-028A4CAA7A38}", node, value);
            }
        }

        /// <summary>
        /// Cached read for the weave-on command text.
        /// </summary>
        internal static string GetWeaveOnCommand(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{9EB420E6-85AE-46E3-9B5B-680D646EAC49}", node);
                if (cachedValue != null)
                    return (string)cachedValue;

                var updatedValue = ExternalMenuManager.GetUserValueForProcessor("{9EB420E6-85AE-46E3-9B5B-680D646EAC49}", node);
                Cache.SetValueInCache("{9EB420E6-85AE-46E3-9B5B-680D646EAC49}", node, updatedValue);
                return updatedValue;
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor("{9EB420E6-85AE-46E3-9B5B-680D646EAC49}", node);
            }
        }

        /// <summary>
        /// Stores the weave-on text, then refreshes the cache when useCache is true.
        /// </summary>
        internal static void SetWeaveOnCommand(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{9EB420E6-85AE-46E3-9B5B-680D646EAC49}", value);

            if (useCache)
            {
                Cache.SetValueInCache("{9EB420E6-85AE-46E3-9B5B-680D646EAC49}", node, value);
            }
        }

        /// <summary>
        /// Cached read for the weave-off command text.
        /// </summary>
        internal static string GetWeaveOffCommand(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{83200D96-0C8B-4FEA-B125-E03B49368157}", node);
                if (cachedValue != null)
                    return (string)cachedValue;

                var updatedValue = ExternalMenuManager.GetUserValueForProcessor("{83200D96-0C8B-4FEA-B125-E03B49368157}", node);
                Cache.SetValueInCache("{83200D96-0C8B-4FEA-B125-E03B49368157}", node, updatedValue);
                return updatedValue;
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor("{83200D96-0C8B-4FEA-B125-E03B49368157}", node);
            }
        }

        /// <summary>
        /// Stores the weave-off text, then refreshes the cache when useCache is true.
        /// </summary>
        internal static void SetWeaveOffCommand(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{83200D96-0C8B-4FEA-B125-E03B49368157}", value);

            if (useCache)
            {
                Cache.SetValueInCache("{83200D96-0C8B-4FEA-B125-E03B49368157}", node, value);
            }
        }

        /// <summary>
        /// Cached read for the seam-tracking-on command text.
        /// </summary>
        internal static string GetSeamTrackingOnCommand(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{BDC47373-41BB-41DA-A472-755FA11D192C}", node);
                if (cachedValue != null)
                    return (string)cachedValue;

                var updatedValue = ExternalMenuManager.GetUserValueForProcessor("{BDC47373-41BB-41DA-A472-755FA11D192C}", node);
                Cache.SetValueInCache("{BDC47373-41BB-41DA-A472-755FA11D192C}", node, updatedValue);
                return updatedValue;
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor("{BDC47373-41BB-41DA-A472-755FA11D192C}", node);
            }
        }

        /// <summary>
        /// Stores the seam-tracking-on text, then refreshes the cache when useCache is true.
        /// </summary>
        internal static void SetSeamTrackingOnCommand(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{BDC47373-41BB-41DA-A472-755FA11D192C}", value);

            if (useCache)
            {
                Cache.SetValueInCache("{BDC47373-41BB-41DA-A472-755FA11D192C}", node, value);
            }
        }

        /// <summary>
        /// Cached read for the seam-tracking-off command text.
        /// </summary>
        internal static string GetSeamTrackingOffCommand(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{02E3AD0E-834F-49DE-8715-253A5834F0EB}", node);
                if (cachedValue != null)
                    return (string)cachedValue;

                var updatedValue = ExternalMenuManager.GetUserValueForProcessor("{02E3AD0E-834F-49DE-8715-253A5834F0EB}", node);
                Cache.SetValueInCache("{02E3AD0E-834F-49DE-8715-253A5834F0EB}", node, updatedValue);
                return updatedValue;
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor("{02E3AD0E-834F-49DE-8715-253A5834F0EB}", node);
            }
        }

        /// <summary>
        /// Stores the seam-tracking-off text, then refreshes the cache when useCache is true.
        /// </summary>
        internal static void SetSeamTrackingOffCommand(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{02E3AD0E-834F-49DE-8715-253A5834F0EB}", value);

            if (useCache)
            {
                Cache.SetValueInCache("{02E3AD0E-834F-49DE-8715-253A5834F0EB}", node, value);
            }
        }

        /// <summary>
        /// Cached read for the root-pass memorization command text.
        /// </summary>
        internal static string GetRootPassMemorizationCommand(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{FFBD9A2E-667F-46F9-A9F1-CD1449C16659}", node);
                if (cachedValue != null)
                    return (string)cachedValue;

                var updatedValue = ExternalMenuManager.GetUserValueForProcessor("{FFBD9A2E-667F-46F9-A9F1-CD1449C16659}", node);
                Cache.SetValueInCache("{FFBD9A2E-667F-46F9-A9F1-CD1449C16659}", node, updatedValue);
                return updatedValue;
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor("{FFBD9A2E-667F-46F9-A9F1-CD1449C16659}", node);
            }
        }

        /// <summary>
        /// Stores the root-pass memorization text, then refreshes the cache when useCache is true.
        /// </summary>
        internal static void SetRootPassMemorizationCommand(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{FFBD9A2E-667F-46F9-A9F1-CD1449C16659}", value);

            if (useCache)
            {
                Cache.SetValueInCache("{FFBD9A2E-667F-46F9-A9F1-CD1449C16659}", node, value);
            }
        }

        /// <summary>
        /// The manager stores this value as text, but the cache holds the parsed int, which the
        /// (int) unboxing below relies on.
        /// </summary>
        internal static int GetTouchOffsetNumberingMethod(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{8041C64D-09E9-4808-8886-3F207389BDC6}", node);
                if (cachedValue != null)
                    return (int)cachedValue;

                // int.Parse throws on null or on text that is not an integer, such as an empty
                // string. Nothing here catches the exception, and a failed parse leaves the cache
                // unchanged.
                var updatedValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{8041C64D-09E9-4808-8886-3F207389BDC6}", node));
                Cache.SetValueInCache("{8041C64D-09E9-4808-8886-3F207389BDC6}", node, updatedValue);
                return updatedValue;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{8041C64D-09E9-4808-8886-3F207389BDC6}", node));
            }
        }

        /// <summary>
        /// Accepts text and stores it in the manager unchanged; only the cached copy is converted.
        /// Example: "3" is stored as "3" and cached as int 3.
        /// </summary>
        internal static void SetTouchOffsetNumberingMethod(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{8041C64D-09E9-4808-8886-3F207389BDC6}", value);

            if (useCache)
            {
                // Convert.ToInt32 maps null to 0 and throws on non-numeric text. A throw here
                // happens after the manager already holds the new text.
                var parsedValue = Convert.ToInt32(value);
                Cache.SetValueInCache("{8041C64D-09E9-4808-8886-3F207389BDC6}", node, parsedValue);
            }
        }

        /// <summary>
        /// Same parse-and-cache path as GetTouchOffsetNumberingMethod, under the registry starting
        /// number key.
        /// </summary>
        internal static int GetTouchOffsetRegistryStartingNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{2F260558-4686-4D82-9126-33348CC8E4ED}", node);
                if (cachedValue != null)
                    return (int)cachedValue;

                var updatedValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{2F260558-4686-4D82-9126-33348CC8E4ED}", node));
                Cache.SetValueInCache("{2F260558-4686-4D82-9126-33348CC8E4ED}", node, updatedValue);
                return updatedValue;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{2F260558-4686-4D82-9126-33348CC8E4ED}", node));
            }
        }

        /// <summary>
        /// Takes an int, unlike SetTouchOffsetNumberingMethod. The manager gets value.ToString()
        /// and the cache gets the int itself, e.g. 12 is stored as "12" and cached as 12.
        /// </summary>
        internal static void SetTouchOffsetRegistryStartingNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{2F260558-4686-4D82-9126-33348CC8E4ED}", value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache("{2F260558-4686-4D82-9126-33348CC8E4ED}", node, value);
            }
        }

        /// <summary>
        /// Forwards to the shared cache's Clear. It is the only member here that does not overwrite
        /// single entries, which makes it the way to drop values left stale by writes made with
        /// useCache false.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
