/*
 * Typed access to one integer value of an EMF test menu for a tree node, read through the external
 * menu manager and held in a class-wide cache. The getter fills the cache on first use per node,
 * the setter writes to the manager and then to the cache, and ClearCache empties it.
 */
namespace Raltevio.Processor.Common.Default.EmfTest
{
    using Raltevio.ComponentBasedTree;
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;

    internal static class EmfTestMenu_Cell
    {
        #region Static Members - CBT Value Cache

        private static readonly SmsValueCache Cache = new SmsValueCache();

        #endregion

        #region Static Members - CBT Structure

        internal static bool IsLoaded(CbtNode node) =>
            ExternalMenuManager.IsExternalMenuLoaded(
                "DM_EmfTestMenun_811E82CE", 
                node);

        internal static bool IsOverridden(CbtNode node) =>
            ExternalMenuManager.IsExternalMenuOverridden(
                "DM_EmfTestMenun_811E82CE",
                node);

        /// <summary>
        /// On a cache miss the manager's text is parsed with int.Parse, which throws for null or
        /// non-numeric text. The parsed int is cached, so repeat calls for that node skip the
        /// manager.
        /// </summary>
        internal static int GetNumParam1_cell(
            CbtNode node,
            bool    useCache = true)
        {
            if (useCache)
            {
                var ret = Cache.GetValueFromCache("{487A2AAC-03A0-4BE2-B046-D86A57A9F884}", node);
                if (ret != null)
                    return (int) ret;
                var val = int.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{487A2AAC-03A0-4BE2-B046-D86A57A9F884}", node));
                Cache.SetValueInCache("{487A2AAC-03A0-4BE2-B046-D86A57A9F884}", node, val);
                return val;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{487A2AAC-03A0-4BE2-B046-D86A57A9F884}", node));
        }
        /// <summary>
        /// Takes an int, so nothing is parsed here: 42 is written as "42" and cached as 42, which
        /// matches what the getter would parse back.
        /// </summary>
        internal static void SetNumParam1_cell(
            CbtNode node,
            int     value,
            bool    useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                "{487A2AAC-03A0-4BE2-B046-D86A57A9F884}",
                value.ToString());
            if (useCache)
                Cache.SetValueInCache("{487A2AAC-03A0-4BE2-B046-D86A57A9F884}", node, value);
        }

        #endregion
        
        internal static void ClearCache() => 
            Cache.Clear();
    }
}
