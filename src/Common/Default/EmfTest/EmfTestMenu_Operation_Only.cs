/*
 * Wraps one integer setting of an EMF test menu for a tree node. Reads and writes go to the
 * external menu manager. A class-wide cache is filled by the getter on first read and refreshed by
 * the setter, and ClearCache resets it.
 */
namespace Raltevio.Processor.Common.Default.EmfTest
{
    using Raltevio.ComponentBasedTree;
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;

    internal static class EmfTestMenu_Operation_Only
    {
        #region Static Members - CBT Value Cache

        private static readonly SmsValueCache Cache = new SmsValueCache();

        #endregion

        #region Static Members - CBT Structure

        internal static bool IsLoaded(CbtNode node) =>
            ExternalMenuManager.IsExternalMenuLoaded(
                "DM_EmfTestMenun_86C1F00C", 
                node);

        internal static bool IsOverridden(CbtNode node) =>
            ExternalMenuManager.IsExternalMenuOverridden(
                "DM_EmfTestMenun_86C1F00C",
                node);

        /// <summary>
        /// With useCache true, returns the cached int if present; otherwise it parses the manager's
        /// text, caches it and returns it. With useCache false, it parses the manager's text every
        /// time, and int.Parse throws if that text is not an integer.
        /// </summary>
        internal static int GetNumParam1_Operation_Only(
            CbtNode node,
            bool    useCache = true)
        {
            if (useCache)
            {
                var ret = Cache.GetValueFromCache("{68BB3F45-7CEA-4A52-832E-2A8E3AF00129}", node);
                if (ret != null)
                    return (int) ret;
                var val = int.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{68BB3F45-7CEA-4A52-832E-2A8E3AF00129}", node));
                Cache.SetValueInCache("{68BB3F45-7CEA-4A52-832E-2A8E3AF00129}", node, val);
                return val;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{68BB3F45-7CEA-4A52-832E-2A8E3AF00129}", node));
        }
        /// <summary>
        /// Writes the int's text, e.g. -5 as "-5", and caches the int unchanged, so cached and
        /// uncached reads agree.
        /// </summary>
        internal static void SetNumParam1_Operation_Only(
            CbtNode node,
            int     value,
            bool    useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                "{68BB3F45-7CEA-4A52-832E-2A8E3AF00129}",
                value.ToString());
            if (useCache)
                Cache.SetValueInCache("{68BB3F45-7CEA-4A52-832E-2A8E3AF00129}", node, value);
        }

        #endregion
        
        internal static void ClearCache() => 
            Cache.Clear();
    }
}
