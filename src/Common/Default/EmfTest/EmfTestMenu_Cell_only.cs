/*
 * Typed access to three values of an EMF test menu for a tree node: two integers and one string,
 * each under its own id. All go through the external menu manager behind one class-wide cache.
 * Getters fill the cache on a miss, and setters refresh it after writing unless useCache is false.
 * The two integer setters differ: one takes an int and writes its text, the other takes a string
 * and converts it for the cache.
 */
namespace Raltevio.Processor.Common.Default.EmfTest
{
    using System;
    using Raltevio.ComponentBasedTree;
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;

    internal static class EmfTestMenu_Cell_only
    {
        #region Static Members - CBT Value Cache

        /// <summary>
        /// One cache holds entries of both kinds. Integer ids must hold boxed ints and the text id
        /// must hold strings, because each getter casts by id.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        #endregion

        #region Static Members - CBT Structure

        internal static bool IsLoaded(CbtNode node) =>
            ExternalMenuManager.IsExternalMenuLoaded(
                "DM_EmfTestMenun_7D851154", 
                node);

        internal static bool IsOverridden(CbtNode node) =>
            ExternalMenuManager.IsExternalMenuOverridden(
                "DM_EmfTestMenun_7D851154",
                node);

        /// <summary>
        /// A cache hit returns directly; otherwise the manager's value is parsed, cached and
        /// returned. With useCache false the manager's value is parsed again on every call.
        /// </summary>
        internal static int GetNumParam1_cell_only(
            CbtNode node,
            bool    useCache = true)
        {
            if (useCache)
            {
                var ret = Cache.GetValueFromCache("{99F38F9F-3482-41AB-8404-77B682FB47B4}", node);
                if (ret != null)
                    return (int) ret;
                var val = int.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{99F38F9F-3482-41AB-8404-77B682FB47B4}", node));
                Cache.SetValueInCache("{99F38F9F-3482-41AB-8404-77B682FB47B4}", node, val);
                return val;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{99F38F9F-3482-41AB-8404-77B682FB47B4}", node));
        }
        /// <summary>
        /// Writes value.ToString(), so the stored text parses back to the same int, and caches the
        /// int itself.
        /// </summary>
        internal static void SetNumParam1_cell_only(
            CbtNode node,
            int     value,
            bool    useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                "{99F38F9F-3482-41AB-8404-77B682FB47B4}",
                value.ToString());
            if (useCache)
                Cache.SetValueInCache("{99F38F9F-3482-41AB-8404-77B682FB47B4}", node, value);
        }

        /// <summary>
        /// Text is returned without conversion. A null value is cached but reads as a miss, so the
        /// next call goes back to the manager.
        /// </summary>
        internal static string GetTxtParam1(
            CbtNode node,
            bool    useCache = true)
        {
            if (useCache)
            {
                var ret = Cache.GetValueFromCache("{11FF976D-B308-491D-8F78-662C7DDC260D}", node);
                if (ret != null)
                    return (string) ret;
                var val = ExternalMenuManager.GetUserValueForProcessor("{11FF976D-B308-491D-8F78-662C7DDC260D}", node);
                Cache.SetValueInCache("{11FF976D-B308-491D-8F78-662C7DDC260D}", node, val);
                return val;
            }
            return ExternalMenuManager.GetUserValueForProcessor("{11FF976D-B308-491D-8F78-662C7DDC260D}", node);
        }
        internal static void SetTxtParam1(
            CbtNode node,
            string  value,
            bool    useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                "{11FF976D-B308-491D-8F78-662C7DDC260D}",
                value);
            if (useCache)
                Cache.SetValueInCache("{11FF976D-B308-491D-8F78-662C7DDC260D}", node, value);
        }

        /// <summary>
        /// Parsed like the numeric value above, so the text stored for this setting has to be an
        /// integer string, or reads throw.
        /// </summary>
        internal static int GetListParam1(
            CbtNode node,
            bool    useCache = true)
        {
            if (useCache)
            {
                var ret = Cache.GetValueFromCache("{5B8E712F-1362-437A-B9C7-46AD14139A34}", node);
                if (ret != null)
                    return (int) ret;
                var val = int.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{5B8E712F-1362-437A-B9C7-46AD14139A34}", node));
                Cache.SetValueInCache("{5B8E712F-1362-437A-B9C7-46AD14139A34}", node, val);
                return val;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{5B8E712F-1362-437A-B9C7-46AD14139A34}", node));
        }
        /// <summary>
        /// Accepts a string and writes it as given. Only with useCache is it converted with
        /// Convert.ToInt32, after the write: "7" is cached as 7, while a non-numeric string throws
        /// once it is already stored.
        /// </summary>
        internal static void SetListParam1(
            CbtNode node,
            string  value,
            bool    useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                "{5B8E712F-1362-437A-B9C7-46AD14139A34}",
                value);
            if (useCache)
            {
                var val = Convert.ToInt32(value);
                Cache.SetValueInCache("{5B8E712F-1362-437A-B9C7-46AD14139A34}", node, val);
            }
        }

        #endregion
		
        /// <summary>
        /// Drops the cached entries of all three settings at once.
        /// </summary>
        internal static void ClearCache() => 
            Cache.Clear();
    }
}
