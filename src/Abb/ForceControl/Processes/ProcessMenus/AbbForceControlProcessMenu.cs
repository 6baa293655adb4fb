namespace Raltevio.Processor.Abb.ForceControl.Processes.ProcessMenus
{
    using Raltevio.ComponentBasedTree;
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;

    /// <summary>
    /// Static accessors for the force control values of an operation node. The post processor reads
    /// these values while writing force control moves.
    /// </summary>
    internal static class AbbForceControlProcessMenu
    {
        /// <summary>
        /// One cache is shared by all operation nodes. Values stay cached until ClearCache is
        /// called.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Returns true if the external menu loaded, false otherwise.
        /// </summary>
        /// <param name="node">The cbtNode.</param>
        /// <returns>True if the external menu is loaded, false otherwise.</returns>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("PM_ProcessMenusAbbWelding_46B24B2C-64E0-4323-81F9-79E2AA634DCE", node);
        }

        /// <summary>
        /// Returns true if the external menu has been overridden from the user tab, false otherwise.
        /// </summary>
        /// <param name="node">The cbtNode.</param>
        /// <returns>True if the external menu is overridden, false otherwise.</returns>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("PM_ProcessMenusAbbWelding_46B24B2C-64E0-4323-81F9-79E2AA634DCE", node);
        }

        /// <summary>
        /// Gets the forceX.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">If true, the value will be read from the Cache if it is already defined and no reading will be done on the SMS box.
        /// If false, the value will be read through the global ExternalMenuManager</param>
        /// <returns>The forceX.</returns>
        internal static int GetForceX(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // A cached null is a miss. Otherwise the parsed int stored by an earlier read or
                // set is returned.
                var cachedObject = Cache.GetValueFromCache("{791A8852-3D63-473A-BD24-61CBCD8A1E5D}", node);
                if (cachedObject != null)
                {
                    return (int)cachedObject;
                }
            }

            // int.Parse throws on empty or non-numeric menu text, and nothing is cached then. A
            // zero component is valid and means the axis is left out of the output.
            var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{791A8852-3D63-473A-BD24-61CBCD8A1E5D}", node));
            if (useCache)
            {
                Cache.SetValueInCache("{791A8852-3D63-473A-BD24-61CBCD8A1E5D}", node, value);
            }

            return value;
        }

        /// <summary>
        /// Sets the forceX.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The forceX.</param>
        /// <param name="useCache">If true, the value will be set to the Cache AND to the global ExternalMenuManager.
        /// If false, no update of the Cache will be done</param>
        internal static void SetForceX(CbtNode node, int value, bool useCache = true)
        {
            // Stored as text so the getter's int.Parse reads it back.
            ExternalMenuManager.SetUserValueForProcessor(node, "{791A8852-3D63-473A-BD24-61CBCD8A1E5D}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{791A8852-3D63-473A-BD24-61CBCD8A1E5D}", node, value);
            }
        }

        /// <summary>
        /// Gets the forceY.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">If true, the value will be read from the Cache if it is already defined and no reading will be done on the SMS box.
        /// If false, the value will be read through the global ExternalMenuManager</param>
        /// <returns>The forceY.</returns>
        internal static int GetForceY(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedObject = Cache.GetValueFromCache("{15B900DE-FD22-41EF-A91E-E36095A3606B}", node);
                if (cachedObject != null)
                {
                    return (int)cachedObject;
                }
            }

            var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{15B900DE-FD22-41EF-A91E-E36095A3606B}", node));
            if (useCache)
            {
                Cache.SetValueInCache("{15B900DE-FD22-41EF-A91E-E36095A3606B}", node, value);
            }

            return value;
        }

        /// <summary>
        /// Sets the forceY.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The forceY.</param>
        /// <param name="useCache">If true, the value will be set to the Cache AND to the global ExternalMenuManager.
        /// If false, no update of the Cache will be done</param>
        internal static void SetForceY(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{15B900DE-FD22-41EF-A91E-E36095A3606B}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{15B900DE-FD22-41EF-A91E-E36095A3606B}", node, value);
            }
        }

        /// <summary>
        /// Gets the forceZ.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">If true, the value will be read from the Cache if it is already defined and no reading will be done on the SMS box.
        /// If false, the value will be read through the global ExternalMenuManager</param>
        /// <returns>The forceZ.</returns>
        internal static int GetForceZ(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedObject = Cache.GetValueFromCache("{E60E91EA-9F34-42CD-833B-05C6633A7206}", node);
                if (cachedObject != null)
                {
                    return (int)cachedObject;
                }
            }

            var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E60E91EA-9F34-42CD-833B-05C6633A7206}", node));
            if (useCache)
            {
                Cache.SetValueInCache("{E60E91EA-9F34-42CD-833B-05C6633A7206}", node, value);
            }

            return value;
        }

        /// <summary>
        /// Sets the forceZ.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The forceZ.</param>
        /// <param name="useCache">If true, the value will be set to the Cache AND to the global ExternalMenuManager.
        /// If false, no update of the Cache will be done</param>
        internal static void SetForceZ(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{E60E91EA-9F34-42CD-833B-05C6633A7206}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{E60E91EA-9F34-42CD-833B-05C6633A7206}", node, value);
            }
        }

        /// <summary>
        /// Gets the forceThreshold.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">If true, the value will be read from the Cache if it is already defined and no reading will be done on the SMS box.
        /// If false, the value will be read through the global ExternalMenuManager</param>
        /// <returns>The forceThreshold.</returns>
        internal static int GetForceThreshold(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedObject = Cache.GetValueFromCache("{F2037075-9CB3-4E8A-91E4-0B08A6BD2486}", node);
                if (cachedObject != null)
                {
                    return (int)cachedObject;
                }
            }

            // The threshold is written out as-is, with no range check here.
            var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{F2037075-9CB3-4E8A-91E4-0B08A6BD2486}", node));
            if (useCache)
            {
                Cache.SetValueInCache("{F2037075-9CB3-4E8A-91E4-0B08A6BD2486}", node, value);
            }

            return value;
        }

        /// <summary>
        /// Sets the forceThreshold.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The forceThreshold.</param>
        /// <param name="useCache">If true, the value will be set to the Cache AND to the global ExternalMenuManager.
        /// If false, no update of the Cache will be done</param>
        internal static void SetForceThreshold(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{F2037075-9CB3-4E8A-91E4-0B08A6BD2486}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{F2037075-9CB3-4E8A-91E4-0B08A6BD2486}", node, value);
            }
        }

        /// <summary>
        /// Clears all the SMS values saved
        /// </summary>
        internal static void ClearCache()
        {
            // Clears values for every node. Call this when menu values may have changed between
            // runs.
            Cache.Clear();
        }
    }
}
