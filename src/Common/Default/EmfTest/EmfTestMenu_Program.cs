/*
 * Holds typed access to one integer of an EMF test menu per tree node, which the external menu
 * manager keeps as text. A static cache sits in front of the manager: the getter fills it on a
 * miss, and the setter updates it after writing.
 */
namespace Raltevio.Processor.Common.Default.EmfTest
{
    using Raltevio.ComponentBasedTree;
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;

    internal static class EmfTestMenu_Program
    {
        #region Static Members - CBT Value Cache

        private static readonly SmsValueCache Cache = new SmsValueCache();

        #endregion

        #region Static Members - CBT Structure

        internal static bool IsLoaded(CbtNode node) =>
            ExternalMenuManager.IsExternalMenuLoaded(
                "DM_EmfTestMenun_392629FD", 
                node);

        internal static bool IsOverridden(CbtNode node) =>
            ExternalMenuManager.IsExternalMenuOverridden(
                "DM_EmfTestMenun_392629FD",
                node);

        /// <summary>
        /// Cached reads avoid the manager after the first one per node. A miss, or useCache false,
        /// parses the stored string, which throws if it holds no integer.
        /// </summary>
        internal static int GetNumParam1_Program(
            CbtNode node,
            bool    useCache = true)
        {
            if (useCache)
            {
                var ret = Cache.GetValueFromCache("{8717E73E-F449-42B9-8F51-B5F9EB27D77A}", node);
                if (ret != null)
                    return (int) ret;
                var val = int.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{8717E73E-F449-42B9-8F51-B5F9EB27D77A}", node));
                Cache.SetValueInCache("{8717E73E-F449-42B9-8F51-B5F9EB27D77A}", node, val);
                return val;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{8717E73E-F449-42B9-8F51-B5F9EB27D77A}", node));
        }
        /// <summary>
        /// The manager write comes first. Caching the int afterwards lets the next cached read
        /// return it without parsing, e.g. 10 is stored as "10" and cached as 10.
        /// </summary>
        internal static void SetNumParam1_Program(
            CbtNode node,
            int     value,
            bool    useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                "{8717E73E-F449-42B9-8F51-B5F9EB27D77A}",
                value.ToString());
            if (useCache)
                Cache.SetValueInCache("{8717E73E-F449-42B9-8F51-B5F9EB27D77A}", node, value);
        }

        #endregion
        
        internal static void ClearCache() => 
            Cache.Clear();
    }
}
