namespace Raltevio.Processor.Abb.Welding.AuxiliaryMenus.AbbTouchSensing
{
    using Raltevio.ComponentBasedTree;
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;

    /// <summary>
    /// Static accessors for the touch sensing auxiliary menu of a node, with one process-wide cache
    /// shared across nodes.
    /// </summary>
    internal static class AbbTouchSensingAuxiliaryMenu
    {
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Returns true if the external menu loaded, false otherwise.
        /// </summary>
        /// <param name="node">The cbtNode.</param>
        /// <returns>True if the external menu is loaded, false otherwise.</returns>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("AM_AbbTouchSensingAuxiliaryMenu_AC2E6FCC-CF6D-4C38-ACD3-FA31923D77FE", node);
        }

        /// <summary>
        /// Returns true if the external menu has been overridden from the user tab, false otherwise.
        /// </summary>
        /// <param name="node">The cbtNode.</param>
        /// <returns>True if the external menu is overridden, false otherwise.</returns>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("AM_AbbTouchSensingAuxiliaryMenu_AC2E6FCC-CF6D-4C38-ACD3-FA31923D77FE", node);
        }

        /// <summary>
        /// Gets the displacementFrameNumber.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">If true, the value will be read from the Cache if it is already defined and no reading will be done on the SMS box.
        /// If false, the value will be read through the global ExternalMenuManager</param>
        /// <returns>The displacementFrameNumber.</returns>
        internal static int GetDisplacementFrameNumber(this CbtNode node, bool useCache = true)
        {
            // A cached null is treated as a miss, and the value is read from the menu again.
            if (useCache)
            {
                var cachedObject = Cache.GetValueFromCache("{FE8C9043-6D26-4C59-906E-D604B8697430}", node);
                if (cachedObject != null)
                {
                    return (int)cachedObject;
                }
            }

            // int.Parse throws on empty, non-numeric or out-of-range menu text. In that case
            // nothing is cached and the exception reaches the caller.
            var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{FE8C9043-6D26-4C59-906E-D604B8697430}", node));
            if (useCache)
            {
                Cache.SetValueInCache("{FE8C9043-6D26-4C59-906E-D604B8697430}", node, value);
            }

            return value;
        }

        /// <summary>
        /// Sets the displacementFrameNumber.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The displacementFrameNumber.</param>
        /// <param name="useCache">If true, the value will be set to the Cache AND to the global ExternalMenuManager.
        /// If false, no update of the Cache will be done</param>
        internal static void SetDisplacementFrameNumber(this CbtNode node, int value, bool useCache = true)
        {
            // The number is written as text and read back with int.Parse in the getter.
            ExternalMenuManager.SetUserValueForProcessor(node, "{FE8C9043-6D26-4C59-906E-D604B8697430}", value.ToString());
            if (useCache)
            {
                // The parsed int is cached so the getter's cast to int succeeds.
                Cache.SetValueInCache("{FE8C9043-6D26-4C59-906E-D604B8697430}", node, value);
            }
        }

        /// <summary>
        /// Clears all the SMS values saved
        /// </summary>
        internal static void ClearCache()
        {
            // Clearing drops cached values for all nodes. Later reads go back to the menu.
            Cache.Clear();
        }
    }
}
