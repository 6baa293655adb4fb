/*
 * Gives access to one integer setting of an EMF test menu for a tree node. The external menu
 * manager stores it as text, and a static cache holds it per node. Getter reads fill the cache,
 * setter writes update it, and ClearCache empties it.
 */
namespace Raltevio.Processor.Common.Default.EmfTest
{
    using Raltevio.ComponentBasedTree;
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;

    internal static class EmfTestMenu_Program_Only
    {
        #region Static Members - CBT Value Cache

        private static readonly SmsValueCache Cache = new SmsValueCache();

        #endregion

        #region Static Members - CBT Structure

        internal static bool IsLoaded(CbtNode node) =>
            ExternalMenuManager.IsExternalMenuLoaded(
                "DM_EmfTestMenun_833796A5", 
                node);

        internal static bool IsOverridden(CbtNode node) =>
            ExternalMenuManager.IsExternalMenuOverridden(
                "DM_EmfTestMenun_833796A5",
                node);

        /// <summary>
        /// A non-null cache entry is unboxed to int. Otherwise the manager's text is parsed, cached
        /// under this id and node, and returned. With useCache false, nothing is cached.
        /// </summary>
        internal static int GetNumParam1_Program_Only(
            CbtNode node,
            bool    useCache = true)
        {
            if (useCache)
            {
                var ret = Cache.GetValueFromCache("{668A69A4-2BCF-440C-936B-9C89D80EC42D}", node);
                if (ret != null)
                    return (int) ret;
                var val = int.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{668A69A4-2BCF-440C-936B-9C89D80EC42D}", node));
                Cache.SetValueInCache("{668A69A4-2BCF-440C-936B-9C89D80EC42D}", node, val);
                return val;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{668A69A4-2BCF-440C-936B-9C89D80EC42D}", node));
        }
        /// <summary>
        /// Stores the int's text in the manager and then, with useCache, caches the int, so 3
        /// becomes "3" in the manager and 3 in the cache.
        /// </summary>
        internal static void SetNumParam1_Program_Only(
            CbtNode node,
            int     value,
            bool    useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                "{668A69A4-2BCF-440C-936B-9C89D80EC42D}",
                value.ToString());
            if (useCache)
                Cache.SetValueInCache("{668A69A4-2BCF-440C-936B-9C89D80EC42D}", node, value);
        }

        #endregion
        
        internal static void ClearCache() => 
            Cache.Clear();
    }
}
