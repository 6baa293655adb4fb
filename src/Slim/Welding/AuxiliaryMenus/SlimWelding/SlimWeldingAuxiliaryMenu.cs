using System;
using System.Linq;
using System.Windows;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.ComponentBasedTree;


namespace Raltevio.Processor.Slim.Welding.AuxiliaryMenus.SlimWelding
{
    #region Methods for interacting with the Welding Auxiliary Menu

    /// <summary>
    /// Encapsulates the initialization and public methods of the Post Processor Auxiliary Menu: Welding
    /// </summary>
    internal static class SlimWeldingAuxiliaryMenu
    {
        /// <summary>
        /// Determines if the Post Processor Auxiliary Menu: Welding has been loaded for a given node
        /// </summary>
        /// <param name="node">The node to query whether or not the Post Processor Auxiliary Menu: Welding has been loaded</param>
        /// <returns>True if the auxiliary menu has been loaded, false otherwise</returns>
        internal static bool IsLoaded(CbtNode node)
        {
            // The menu is identified by this fixed id string, so the same id must be used in
            // IsOverridden and wherever the menu is defined.
            return ExternalMenuManager.IsExternalMenuLoaded("AM_SlimWeldingAuxiliaryMenu_06B49706", node);
        }

        /// <summary>
        /// Determines if the Post Processor Auxiliary Menu: Welding has been overriden for a given node
        /// </summary>
        /// <param name="node">The node to query whether or not the Post Processor Auxiliary Menu: Welding has been overridden</param>
        /// <returns>True if the auxiliary menu has been overridden, false otherwise</returns>
        internal static bool IsOverridden(CbtNode node)
        {
            // Uses the same menu id as IsLoaded; the two queries must stay in step if the id
            // changes.
            return ExternalMenuManager.IsExternalMenuOverridden("AM_SlimWeldingAuxiliaryMenu_06B49706", node);
        }

        /// <summary>
        /// Gets the value of the arc start power supply number External Variable
        /// </summary>
        /// <param name="node">Node to query for the value of the arc start power supply number External Variable</param>
        /// <param name="useCache">By default, the cache is used to retrieve the value for performance purposes. If useCache is set to false, the XML is queried.</param>
        /// <returns>The value of the arc start power supply number External Variable, as a string</returns>
        internal static string GetArcStartPowerSupplyNumber(CbtNode node, bool useCache = true)
        {
            // Try to retrieve the value from the ValueCache
            if (useCache)
            {
                // Each setting is cached per node under its GUID key, and the same key is used in
                // the XML lookup. Get and Set must use identical keys or they will read and write
                // different entries.
                object value = Cache.GetValueFromCache("{47C41C67-2286-4A3A-B393-7E1BDA37DDD5}", node);
                if (value != null)
                {
                    // The cache stores this key as a string, so the setter must cache a string too
                    // or this cast throws.
                    return ((string)value);
                }
                else
                {
                    // Get the value from the XML, then set the value in the cache
                    string external = ExternalMenuManager.GetUserValueForProcessor("{47C41C67-2286-4A3A-B393-7E1BDA37DDD5}", node);
                    // This fills the cache on a miss, so later reads for this node skip the XML
                    // until ClearCache runs.
                    Cache.SetValueInCache("{47C41C67-2286-4A3A-B393-7E1BDA37DDD5}", node, external);
                    return external;
                }
            }
            else
            {
                // Bypassing the cache reads the XML directly and leaves the cached entry
                // untouched, so a later cached read can still return an older value.
                return ExternalMenuManager.GetUserValueForProcessor("{47C41C67-2286-4A3A-B393-7E1BDA37DDD5}", node);
            }
        }

        /// <summary>
        /// Sets the value of the arc start power supply number External Variable
        /// </summary>
        /// <param name="node">Node to set the value of the arc start power supply number External Variable</param>
        /// <param name="value">Value to set the arc start power supply number External Variable to</param>
        /// <param name="useCache">If True, the cache is also set along with the XML. If False, only the XML is set.</param>
        internal static void SetArcStartPowerSupplyNumber(CbtNode node, string value, bool useCache = true)
        {
            // Set the node's External Variable
            ExternalMenuManager.SetUserValueForProcessor(node, "{47C41C67-2286-4A3A-B393-7E1BDA37DDD5}", value);
            // When useCache is false only the XML changes. Any value already cached for this node
            // is then returned by later cached reads instead of the new one.
            if (useCache)
                Cache.SetValueInCache("{47C41C67-2286-4A3A-B393-7E1BDA37DDD5}", node, value);
        }

        /// <summary>
        /// Gets the value of the arc start command file number External Variable
        /// </summary>
        /// <param name="node">Node to query for the value of the arc start command file number External Variable</param>
        /// <param name="useCache">By default, the cache is used to retrieve the value for performance purposes. If useCache is set to false, the XML is queried.</param>
        /// <returns>The value of the arc start command file number External Variable, as a string</returns>
        internal static string GetArcStartCommandFileNumber(CbtNode node, bool useCache = true)
        {
            // Try to retrieve the value from the ValueCache
            if (useCache)
            {
                // Follows the same cache-then-XML pattern as the arc start power supply number,
                // under its own key.
                object value = Cache.GetValueFromCache("{A0F2AE8C-DAFA-45ED-B405-0C05E3DDBB63}", node);
                if (value != null)
                {
                    return ((string)value);
                }
                else
                {
                    // Get the value from the XML, then set the value in the cache
                    string external = ExternalMenuManager.GetUserValueForProcessor("{A0F2AE8C-DAFA-45ED-B405-0C05E3DDBB63}", node);
                    // This fills the cache on a miss, so later cached reads for this node skip the
                    // XML.
                    Cache.SetValueInCache("{A0F2AE8C-DAFA-45ED-B405-0C05E3DDBB63}", node, external);
                    return external;
                }
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor("{A0F2AE8C-DAFA-45ED-B405-0C05E3DDBB63}", node);
            }
        }

        /// <summary>
        /// Sets the value of the arc start command file number External Variable
        /// </summary>
        /// <param name="node">Node to set the value of the arc start command file number External Variable</param>
        /// <param name="value">Value to set the arc start command file number External Variable to</param>
        /// <param name="useCache">If True, the cache is also set along with the XML. If False, only the XML is set.</param>
        internal static void SetArcStartCommandFileNumber(CbtNode node, string value, bool useCache = true)
        {
            // Set the node's External Variable
            ExternalMenuManager.SetUserValueForProcessor(node, "{A0F2AE8C-DAFA-45ED-B405-0C05E3DDBB63}", value);
            // With useCache false, any cached value for this node is left as it was.
            if (useCache)
                Cache.SetValueInCache("{A0F2AE8C-DAFA-45ED-B405-0C05E3DDBB63}", node, value);
        }


        /// <summary>
        /// Gets the value of the arc end power supply number External Variable
        /// </summary>
        /// <param name="node">Node to query for the value of the arc end power supply number External Variable</param>
        /// <param name="useCache">By default, the cache is used to retrieve the value for performance purposes. If useCache is set to false, the XML is queried.</param>
        /// <returns>The value of the arc end power supply number External Variable, as a string</returns>
        internal static string GetArcEndPowerSupplyNumber(CbtNode node, bool useCache = true)
        {
            // Try to retrieve the value from the ValueCache
            if (useCache)
            {
                // Follows the same cache-then-XML pattern, keyed by the arc end power supply GUID.
                object value = Cache.GetValueFromCache("{89C24976-CE79-4641-9E79-CEE5FA1FADE6}", node);
                if (value != null)
                {
                    return ((string)value);
                }
                else
                {
                    // Get the value from the XML, then set the value in the cache
                    string external = ExternalMenuManager.GetUserValueForProcessor("{89C24976-CE79-4641-9E79-CEE5FA1FADE6}", node);
                    // This fills the cache on a miss for later cached reads.
                    Cache.SetValueInCache("{89C24976-CE79-4641-9E79-CEE5FA1FADE6}", node, external);
                    return external;
                }
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor("{89C24976-CE79-4641-9E79-CEE5FA1FADE6}", node);
            }
        }

        /// <summary>
        /// Sets the value of the arc end power supply number External Variable
        /// </summary>
        /// <param name="node">Node to set the value of the arc end power supply number External Variable</param>
        /// <param name="value">Value to set the arc end power supply number External Variable to</param>
        /// <param name="useCache">If True, the cache is also set along with the XML. If False, only the XML is set.</param>
        internal static void SetArcEndPowerSupplyNumber(CbtNode node, string value, bool useCache = true)
        {
            // Set the node's External Variable
            ExternalMenuManager.SetUserValueForProcessor(node, "{89C24976-CE79-4641-9E79-CEE5FA1FADE6}", value);
            // With useCache false, any cached value for this node is left as it was.
            if (useCache)
                Cache.SetValueInCache("{89C24976-CE79-4641-9E79-CEE5FA1FADE6}", node, value);
        }

        /// <summary>
        /// Gets the value of the arc end command file number External Variable
        /// </summary>
        /// <param name="node">Node to query for the value of the arc end command file number External Variable</param>
        /// <param name="useCache">By default, the cache is used to retrieve the value for performance purposes. If useCache is set to false, the XML is queried.</param>
        /// <returns>The value of the arc end command file number External Variable, as a string</returns>
        internal static string GetArcEndCommandFileNumber(CbtNode node, bool useCache = true)
        {
            // Try to retrieve the value from the ValueCache
            if (useCache)
            {
                // Follows the same cache-then-XML pattern, keyed by the arc end command file GUID.
                object value = Cache.GetValueFromCache("{98E910CF-2509-443F-A23C-C84BA93FF5B0}", node);
                if (value != null)
                {
                    return ((string)value);
                }
                else
                {
                    // Get the value from the XML, then set the value in the cache
                    string external = ExternalMenuManager.GetUserValueForProcessor("{98E910CF-2509-443F-A23C-C84BA93FF5B0}", node);
                    // This fills the cache on a miss for later cached reads.
                    Cache.SetValueInCache("{98E910CF-2509-443F-A23C-C84BA93FF5B0}", node, external);
                    return external;
                }
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor("{98E910CF-2509-443F-A23C-C84BA93FF5B0}", node);
            }
        }

        /// <summary>
        /// Sets the value of the arc end command file number External Variable
        /// </summary>
        /// <param name="node">Node to set the value of the arc end command file number External Variable</param>
        /// <param name="value">Value to set the arc end command file number External Variable to</param>
        /// <param name="useCache">If True, the cache is also set along with the XML. If False, only the XML is set.</param>
        internal static void SetArcEndCommandFileNumber(CbtNode node, string value, bool useCache = true)
        {
            // Set the node's External Variable
            ExternalMenuManager.SetUserValueForProcessor(node, "{98E910CF-2509-443F-A23C-C84BA93FF5B0}", value);
            // With useCache false, any cached value for this node is left as it was.
            if (useCache)
                Cache.SetValueInCache("{98E910CF-2509-443F-A23C-C84BA93FF5B0}", node, value);
        }

        /// <summary>
        /// Unlike the other settings, weaving status is stored as a string in the XML but cached
        /// and returned as an int. The stored text must parse as an integer, or int.Parse throws
        /// FormatException, or OverflowException when it is out of Int32 range.
        /// </summary>
        internal static int GetWeavingStatus(CbtNode node, bool useCache = true)
        {
            // Try to retrieve the value from the ValueCache
            if (useCache)
            {
                // The cache holds a boxed int under this key, so anything cached here must be an
                // int or the unbox below throws.
                object value = Cache.GetValueFromCache("{D73AC3DA-790C-469E-B367-256317196DD6}", node);
                if (value != null)
                    return (int)value;
                else
                {
                    // The value is parsed once on a miss and the int is cached, so later reads
                    // skip both the XML and the parse.
                    int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D73AC3DA-790C-469E-B367-256317196DD6}", node));
                    Cache.SetValueInCache("{D73AC3DA-790C-469E-B367-256317196DD6}", node, result);
                    return result;
                }
            }
            else
            {
                // An uncached read parses the XML text on every call.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D73AC3DA-790C-469E-B367-256317196DD6}", node));
            }
        }

        /// <summary>
        /// The status is taken as a string so it can be written to the XML unchanged, then
        /// converted for the cache.
        /// </summary>
        internal static void SetWeavingStatus(CbtNode node, string value, bool useCache = true)
        {
            // Set the node's External Variable
            ExternalMenuManager.SetUserValueForProcessor(node, "{D73AC3DA-790C-469E-B367-256317196DD6}", value);
            if (useCache)
            {
                // The XML is written before this conversion. Text that does not parse still
                // reaches the XML and then throws here, leaving the cache unchanged; with useCache
                // false, no conversion is attempted at all.
                int converted = Convert.ToInt32(value);
                Cache.SetValueInCache("{D73AC3DA-790C-469E-B367-256317196DD6}", node, converted);
            }
        }

        /// <summary>
        /// Gets the value of the weave start command file number External Variable
        /// </summary>
        /// <param name="node">Node to query for the value of the weave start command file number External Variable</param>
        /// <param name="useCache">By default, the cache is used to retrieve the value for performance purposes. If useCache is set to false, the XML is queried.</param>
        /// <returns>The value of the weave start command file number External Variable, as a string</returns>
        internal static string GetWeaveStartCommandFileNumber(CbtNode node, bool useCache = true)
        {
            // Try to retrieve the value from the ValueCache
            if (useCache)
            {
                // Follows the same cache-then-XML pattern, keyed by the weave start command file
                // GUID.
                object value = Cache.GetValueFromCache("{B4E914FF-AD76-4BBE-9F8A-195C634F67C2}", node);
                if (value != null)
                {
                    return ((string)value);
                }
                else
                {
                    // Get the value from the XML, then set the value in the cache
                    string external = ExternalMenuManager.GetUserValueForProcessor("{B4E914FF-AD76-4BBE-9F8A-195C634F67C2}", node);
                    // This fills the cache on a miss for later cached reads.
                    Cache.SetValueInCache("{B4E914FF-AD76-4BBE-9F8A-195C634F67C2}", node, external);
                    return external;
                }
            }
            else
            {
                return ExternalMenuManager.GetUserValueForProcessor("{B4E914FF-AD76-4BBE-9F8A-195C634F67C2}", node);
            }
        }

        /// <summary>
        /// Sets the value of the weave start command file number External Variable
        /// </summary>
        /// <param name="node">Node to set the value of the weave start command file number External Variable</param>
        /// <param name="value">Value to set the weave start command file number External Variable to</param>
        /// <param name="useCache">If True, the cache is also set along with the XML. If False, only the XML is set.</param>
        internal static void SetWeaveStartCommandFileNumber(CbtNode node, string value, bool useCache = true)
        {
            // Set the node's External Variable
            ExternalMenuManager.SetUserValueForProcessor(node, "{B4E914FF-AD76-4BBE-9F8A-195C634F67C2}", value);
            // With useCache false, any cached value for this node is left as it was.
            if (useCache)
                Cache.SetValueInCache("{B4E914FF-AD76-4BBE-9F8A-195C634F67C2}", node, value);
        }

        /// <summary>
        /// Clears cached external variable values from the Post Processor Auxiliary Menu: Welding
        /// </summary>
        internal static void ClearCache()
        {
            // This empties the single shared cache, dropping every setting for every node, so the
            // next reads go back to the XML.
            Cache.Clear();
        }

        /// <summary>
        /// One static cache is shared by all nodes and settings, with entries told apart by key and
        /// node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();
    }
    #endregion
}
