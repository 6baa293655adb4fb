namespace Raltevio.Processor.Abb.Welding.AuxiliaryMenus.AbbWelding
{
    using Raltevio.ComponentBasedTree;
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;

    /// <summary>
    /// Static accessors for the welding auxiliary menu values of a node. Each value is keyed by a
    /// fixed identifier string, and one process-wide cache is shared by every node.
    /// </summary>
    internal static class AbbWeldingAuxiliaryMenu
    {
        /// <summary>
        /// A single cache is shared across all nodes and calls. Entries stay until ClearCache is
        /// called, so a value changed in the menu is not seen by cached reads until then.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Returns true if the external menu loaded, false otherwise.
        /// </summary>
        /// <param name="node">The cbtNode.</param>
        /// <returns>True if the external menu is loaded, false otherwise.</returns>
        internal static bool IsLoaded(CbtNode node)
        {
            // The menu identifier must match the one used by IsOverridden; the two methods check
            // the same menu.
            return ExternalMenuManager.IsExternalMenuLoaded("AM_AbbWeldingAuxiliaryMenu_82C184DC-2A98-448D-A738-4C00E44E7960", node);
        }

        /// <summary>
        /// Returns true if the external menu has been overridden from the user tab, false otherwise.
        /// </summary>
        /// <param name="node">The cbtNode.</param>
        /// <returns>True if the external menu is overridden, false otherwise.</returns>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("AM_AbbWeldingAuxiliaryMenu_82C184DC-2A98-448D-A738-4C00E44E7960", node);
        }

        /// <summary>
        /// Gets the seamdataTemplate.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">If true, the value will be read from the Cache if it is already defined and no reading will be done on the SMS box.
        /// If false, the value will be read through the global ExternalMenuManager</param>
        /// <returns>The seamdataTemplate.</returns>
        internal static string GetSeamdataTemplate(this CbtNode node, bool useCache = true)
        {
            // A cached null counts as a miss, so a null value from the menu is read again on every
            // call.
            if (useCache)
            {
                var cachedObject = Cache.GetValueFromCache("{D300BFF5-9CF2-4F41-8BC8-50B2E981F4F9}", node);
                if (cachedObject != null)
                {
                    // The cache stores the value already converted to the return type, so this
                    // cast matches what the read path below stores.
                    return (string)cachedObject;
                }
            }

            var value = ExternalMenuManager.GetUserValueForProcessor("{D300BFF5-9CF2-4F41-8BC8-50B2E981F4F9}", node);
            if (useCache)
            {
                // Caching only when useCache is true means an uncached read never replaces a value
                // other callers are served.
                Cache.SetValueInCache("{D300BFF5-9CF2-4F41-8BC8-50B2E981F4F9}", node, value);
            }

            return value;
        }

        /// <summary>
        /// Sets the seamdataTemplate.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The seamdataTemplate.</param>
        /// <param name="useCache">If true, the value will be set to the Cache AND to the global ExternalMenuManager.
        /// If false, no update of the Cache will be done</param>
        internal static void SetSeamdataTemplate(CbtNode node, string value, bool useCache = true)
        {
            // The menu is written first and the cache afterwards. If the menu write throws, the
            // cache keeps its previous value.
            ExternalMenuManager.SetUserValueForProcessor(node, "{D300BFF5-9CF2-4F41-8BC8-50B2E981F4F9}", value);
            if (useCache)
            {
                // The cache is updated here so a cached Get returns the new value without a
                // further menu read.
                Cache.SetValueInCache("{D300BFF5-9CF2-4F41-8BC8-50B2E981F4F9}", node, value);
            }
        }

        /// <summary>
        /// Gets the welddataTemplate.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">If true, the value will be read from the Cache if it is already defined and no reading will be done on the SMS box.
        /// If false, the value will be read through the global ExternalMenuManager</param>
        /// <returns>The welddataTemplate.</returns>
        internal static string GetWelddataTemplate(this CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedObject = Cache.GetValueFromCache("{91D9C50B-9E56-49D5-AFEE-070AB78D0B7E}", node);
                if (cachedObject != null)
                {
                    return (string)cachedObject;
                }
            }

            var value = ExternalMenuManager.GetUserValueForProcessor("{91D9C50B-9E56-49D5-AFEE-070AB78D0B7E}", node);
            if (useCache)
            {
                Cache.SetValueInCache("{91D9C50B-9E56-49D5-AFEE-070AB78D0B7E}", node, value);
            }

            return value;
        }

        /// <summary>
        /// Sets the welddataTemplate.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The welddataTemplate.</param>
        /// <param name="useCache">If true, the value will be set to the Cache AND to the global ExternalMenuManager.
        /// If false, no update of the Cache will be done</param>
        internal static void SetWelddataTemplate(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{91D9C50B-9E56-49D5-AFEE-070AB78D0B7E}", value);
            if (useCache)
            {
                Cache.SetValueInCache("{91D9C50B-9E56-49D5-AFEE-070AB78D0B7E}", node, value);
            }
        }

        /// <summary>
        /// Gets the isWeavingEnabled.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">If true, the value will be read from the Cache if it is already defined and no reading will be done on the SMS box.
        /// If false, the value will be read through the global ExternalMenuManager</param>
        /// <returns>The isWeavingEnabled.</returns>
        internal static bool GetIsWeavingEnabled(this CbtNode node, bool useCache = true)
        {
            // Reads and writes for this flag use the same key, so a value set here is what the
            // getter returns.
            if (useCache)
            {
                var cachedObject = Cache.GetValueFromCache("{6F765DCC-F50C-42CE-A8B3-1E8EF5B55328}", node);
                if (cachedObject != null)
                {
                    // The cache holds the parsed bool, not the menu string.
                    return (bool)cachedObject;
                }
            }

            // bool.Parse accepts only "True" or "False", ignoring case and surrounding whitespace.
            // Any other menu text, or an empty string, throws, and nothing is cached.
            var value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{6F765DCC-F50C-42CE-A8B3-1E8EF5B55328}", node));
            if (useCache)
            {
                Cache.SetValueInCache("{6F765DCC-F50C-42CE-A8B3-1E8EF5B55328}", node, value);
            }

            return value;
        }

        /// <summary>
        /// Sets the isWeavingEnabled.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The isWeavingEnabled.</param>
        /// <param name="useCache">If true, the value will be set to the Cache AND to the global ExternalMenuManager.
        /// If false, no update of the Cache will be done</param>
        internal static void SetIsWeavingEnabled(CbtNode node, bool value, bool useCache = true)
        {
            // bool.ToString gives "True" or "False", which bool.Parse reads back in the getter.
            ExternalMenuManager.SetUserValueForProcessor(node, "{6F765DCC-F50C-42CE-A8B3-1E8EF5B55328}", value.ToString());
            if (useCache)
            {
                // The bool itself is cached, not its string form, to match the cast in the getter.
                Cache.SetValueInCache("{6F765DCC-F50C-42CE-A8B3-1E8EF5B55328}", node, value);
            }
        }

        /// <summary>
        /// Gets the weavedataTemplate.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">If true, the value will be read from the Cache if it is already defined and no reading will be done on the SMS box.
        /// If false, the value will be read through the global ExternalMenuManager</param>
        /// <returns>The weavedataTemplate.</returns>
        internal static string GetWeavedataTemplate(this CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedObject = Cache.GetValueFromCache("{23025B1A-C9C6-4350-9EC5-8D1CEEC54FA1}", node);
                if (cachedObject != null)
                {
                    return (string)cachedObject;
                }
            }

            var value = ExternalMenuManager.GetUserValueForProcessor("{23025B1A-C9C6-4350-9EC5-8D1CEEC54FA1}", node);
            if (useCache)
            {
                Cache.SetValueInCache("{23025B1A-C9C6-4350-9EC5-8D1CEEC54FA1}", node, value);
            }

            return value;
        }

        /// <summary>
        /// Sets the weavedataTemplate.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The weavedataTemplate.</param>
        /// <param name="useCache">If true, the value will be set to the Cache AND to the global ExternalMenuManager.
        /// If false, no update of the Cache will be done</param>
        internal static void SetWeavedataTemplate(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{23025B1A-C9C6-4350-9EC5-8D1CEEC54FA1}", value);
            if (useCache)
            {
                Cache.SetValueInCache("{23025B1A-C9C6-4350-9EC5-8D1CEEC54FA1}", node, value);
            }
        }

        /// <summary>
        /// Gets the isTrackingEnabled.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">If true, the value will be read from the Cache if it is already defined and no reading will be done on the SMS box.
        /// If false, the value will be read through the global ExternalMenuManager</param>
        /// <returns>The isTrackingEnabled.</returns>
        internal static bool GetIsTrackingEnabled(this CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedObject = Cache.GetValueFromCache("{9B2E4797-F0FA-4AA9-B628-D98B932609D6}", node);
                if (cachedObject != null)
                {
                    return (bool)cachedObject;
                }
            }

            // The same parsing rule as the weaving flag applies. Text other than True or False
            // throws before anything is cached.
            var value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{9B2E4797-F0FA-4AA9-B628-D98B932609D6}", node));
            if (useCache)
            {
                Cache.SetValueInCache("{9B2E4797-F0FA-4AA9-B628-D98B932609D6}", node, value);
            }

            return value;
        }

        /// <summary>
        /// Sets the isTrackingEnabled.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The isTrackingEnabled.</param>
        /// <param name="useCache">If true, the value will be set to the Cache AND to the global ExternalMenuManager.
        /// If false, no update of the Cache will be done</param>
        internal static void SetIsTrackingEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{9B2E4797-F0FA-4AA9-B628-D98B932609D6}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{9B2E4797-F0FA-4AA9-B628-D98B932609D6}", node, value);
            }
        }

        /// <summary>
        /// Gets the trackdataTemplate.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">If true, the value will be read from the Cache if it is already defined and no reading will be done on the SMS box.
        /// If false, the value will be read through the global ExternalMenuManager</param>
        /// <returns>The trackdataTemplate.</returns>
        internal static string GetTrackdataTemplate(this CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedObject = Cache.GetValueFromCache("{B17355D1-8C9C-47AD-BFC9-B10EC471C59A}", node);
                if (cachedObject != null)
                {
                    return (string)cachedObject;
                }
            }

            var value = ExternalMenuManager.GetUserValueForProcessor("{B17355D1-8C9C-47AD-BFC9-B10EC471C59A}", node);
            if (useCache)
            {
                Cache.SetValueInCache("{B17355D1-8C9C-47AD-BFC9-B10EC471C59A}", node, value);
            }

            return value;
        }

        /// <summary>
        /// Sets the trackdataTemplate.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The trackdataTemplate.</param>
        /// <param name="useCache">If true, the value will be set to the Cache AND to the global ExternalMenuManager.
        /// If false, no update of the Cache will be done</param>
        internal static void SetTrackdataTemplate(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{B17355D1-8C9C-47AD-BFC9-B10EC471C59A}", value);
            if (useCache)
            {
                Cache.SetValueInCache("{B17355D1-8C9C-47AD-BFC9-B10EC471C59A}", node, value);
            }
        }

        /// <summary>
        /// Clears all the SMS values saved
        /// </summary>
        internal static void ClearCache()
        {
            // This empties the cache for every node at once, and the next read of each value goes
            // back to the menu.
            Cache.Clear();
        }
    }
}
