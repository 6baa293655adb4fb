/*
 * Reads and writes the user values of one external process menu for a tree node, with each value
 * addressed by a fixed key string. Parsed results are kept in one shared static cache. Each getter
 * checks the cache first; on a miss it fetches the stored string, parses it where the value is
 * numeric, and caches the result. Each setter writes the string to the menu and then, if asked,
 * caches the typed value. Getters cast cached objects back to int or string, so each setter must
 * cache the type its getter expects.
 */
using System.Runtime.CompilerServices;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Abb.Welding.Processes.ProcessMenus
{
    internal static class AbbWeldingProcessMenu
    {
        /// <summary>
        /// Every method here shares this one cache, and each lookup passes both the key and the
        /// node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// IsLoaded and IsOverridden pass this menu's identifier to the menu manager and return its
        /// answer as is.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
            => ExternalMenuManager.IsExternalMenuLoaded("PM_ProcessMenusAbbWelding_BCBE8B16-FCB1-437D-A6B0-5FDDE0C074B0", node);

        internal static bool IsOverridden(CbtNode node)
            => ExternalMenuManager.IsExternalMenuOverridden("PM_ProcessMenusAbbWelding_BCBE8B16-FCB1-437D-A6B0-5FDDE0C074B0", node);
        
        /// <summary>
        /// This getter is an extension method on the node. With useCache false, the stored string
        /// is read and parsed on every call, and the cache is neither read nor filled.
        /// </summary>
        internal static int GetDisplacementFrameNumberingMethod(this CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{ADA4F53D-1588-4B62-8430-4C63CC296A7C}", node);
                // A null result from the cache means a miss.
                if (value != null)
                {
                    return (int) value;
                }

                // int.Parse throws if the stored string is null or not an integer; for example,
                // "abc" gives a FormatException. In that case nothing is cached.
                var intValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{ADA4F53D-1588-4B62-8430-4C63CC296A7C}", node));
                Cache.SetValueInCache("{ADA4F53D-1588-4B62-8430-4C63CC296A7C}", node, intValue);
                return intValue;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{ADA4F53D-1588-4B62-8430-4C63CC296A7C}", node));
        }

        /// <summary>
        /// The menu is written first, and the value is cached only afterwards. With useCache false,
        /// any value cached earlier for this key and node is left as it was.
        /// </summary>
        internal static void SetDisplacementFrameNumberingMethod(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{ADA4F53D-1588-4B62-8430-4C63CC296A7C}", value);
            if (useCache)
            {
                // The value is converted to int so that the getter's (int) cast succeeds; "3" is
                // cached as 3. A non-numeric string throws here, after the menu value has already
                // been written.
                var intValue = System.Convert.ToInt32(value);
                Cache.SetValueInCache("{ADA4F53D-1588-4B62-8430-4C63CC296A7C}", node, intValue);
            }
        }

        /// <summary>
        /// The prefix is text, so it is cached and returned as the raw string with no parsing.
        /// </summary>
        internal static string GetDisplacementFramePrefix(this CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{5F971EC3-5633-42BE-BB8B-87E92BE4EE35}", node);
                if (value != null)
                {
                    return (string) value;
                }

                // In spite of its name, intValue holds the unparsed string.
                var intValue = ExternalMenuManager.GetUserValueForProcessor("{5F971EC3-5633-42BE-BB8B-87E92BE4EE35}", node);
                Cache.SetValueInCache("{5F971EC3-5633-42BE-BB8B-87E92BE4EE35}", node, intValue);
                return intValue;
            }

            return ExternalMenuManager.GetUserValueForProcessor("{5F971EC3-5633-42BE-BB8B-87E92BE4EE35}", node);
        }

        /// <summary>
        /// The string is cached exactly as passed, which matches the getter's (string) cast.
        /// </summary>
        internal static void SetDisplacementFramePrefix(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{5F971EC3-5633-42BE-BB8B-87E92BE4EE35}", value);
            if (useCache)
            {
                Cache.SetValueInCache("{5F971EC3-5633-42BE-BB8B-87E92BE4EE35}", node, value);
            }
        }

        internal static int GetDisplacementFrameStartNumber(this CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{FF7F1F1D-9A27-4BF6-951A-2FD4B4221A22}", node);
                if (value != null)
                {
                    return (int) value;
                }

                var intValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{FF7F1F1D-9A27-4BF6-951A-2FD4B4221A22}", node));
                Cache.SetValueInCache("{FF7F1F1D-9A27-4BF6-951A-2FD4B4221A22}", node, intValue);
                return intValue;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{FF7F1F1D-9A27-4BF6-951A-2FD4B4221A22}", node));
        }

        /// <summary>
        /// This setter takes an int and writes its ToString form. For example, 10 is written as
        /// "10" and cached as 10, so no conversion is needed.
        /// </summary>
        internal static void SetDisplacementFrameStartNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{FF7F1F1D-9A27-4BF6-951A-2FD4B4221A22}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{FF7F1F1D-9A27-4BF6-951A-2FD4B4221A22}", node, value);
            }
        }

        internal static int GetDisplacementFrameDeclaration(this CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{E151A13B-43AF-4962-B96F-38F10A5986D2}", node);
                if (value != null)
                {
                    return (int) value;
                }

                var intValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E151A13B-43AF-4962-B96F-38F10A5986D2}", node));
                Cache.SetValueInCache("{E151A13B-43AF-4962-B96F-38F10A5986D2}", node, intValue);
                return intValue;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E151A13B-43AF-4962-B96F-38F10A5986D2}", node));
        }

        /// <summary>
        /// As with the numbering method setter, the string is converted to int before caching so
        /// that later cached reads can cast it.
        /// </summary>
        internal static void SetDisplacementFrameDeclaration(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{E151A13B-43AF-4962-B96F-38F10A5986D2}", value);
            if (useCache)
            {
                var intValue = System.Convert.ToInt32(value);
                Cache.SetValueInCache("{E151A13B-43AF-4962-B96F-38F10A5986D2}", node, intValue);
            }
        }

        /// <summary>
        /// Empties the shared cache, so the next cached read of each value goes back to the menu.
        /// </summary>
        internal static void ClearCache() => Cache.Clear();
    }
}
