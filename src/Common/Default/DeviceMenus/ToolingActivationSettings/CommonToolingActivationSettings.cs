/*
 * Reads and writes the tooling activation settings that the external menu manager stores for a
 * tree node, with a class-wide cache in front of the manager. Each setting has its own fixed id
 * string. Getters check the cache first; on a miss they read the manager's text, convert it to int
 * for numeric settings, and cache the result. Setters write to the manager first and then refresh
 * the cache. ClearCache drops every entry.
 */
namespace Raltevio.Processor.Common.Default.DeviceMenus.ToolingActivationSettings
{
    using System;
    using Raltevio.ComponentBasedTree;
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;

    internal static class CommonToolingActivationSettings
    {
        #region Static Members - CBT Value Cache

        /// <summary>
        /// Shared by all getters and setters below. Entries are looked up by setting id and node,
        /// so one setting cached for two nodes keeps two separate values.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();
        
        #endregion

        #region Static Members - CBT Structure

        /// <summary>
        /// Passes the same menu id as IsOverridden below, so both checks refer to one menu.
        /// </summary>
        internal static bool IsLoaded(CbtNode node) =>
            ExternalMenuManager.IsExternalMenuLoaded(
                "PM_CommonToolingActivationSettings_0F839D5E", 
                node);

        internal static bool IsOverridden(CbtNode node) =>
            ExternalMenuManager.IsExternalMenuOverridden(
                "PM_CommonToolingActivationSettings_0F839D5E",
                node);

        /// <summary>
        /// With useCache, a cache hit returns at once. On a miss, the manager's text is parsed,
        /// cached and returned, so "2" becomes 2 and later calls for that node skip the manager.
        /// With useCache false, the manager is read and parsed on every call, and the cache is
        /// neither read nor written.
        /// </summary>
        internal static int GetToolingActivationDeactivationCondition(
            CbtNode node,
            bool    useCache = true)
        {
            if (useCache)
            {
                var ret = Cache.GetValueFromCache("{888E31B5-1CB5-4DB0-8EAB-711D9CA0E292}", node);
                // A null cache result counts as a miss. A non-null entry is unboxed as int, so
                // only int values may be stored under this id.
                if (ret != null)
                    return (int) ret;
                // int.Parse throws on null, empty or non-numeric text, and nothing is cached in
                // that case.
                var val = int.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{888E31B5-1CB5-4DB0-8EAB-711D9CA0E292}", node));
                Cache.SetValueInCache("{888E31B5-1CB5-4DB0-8EAB-711D9CA0E292}", node, val);
                return val;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{888E31B5-1CB5-4DB0-8EAB-711D9CA0E292}", node));
        }

        /// <summary>
        /// Writes the string to the manager unchanged. With useCache, it then caches the int form,
        /// e.g. "1" is cached as 1.
        /// </summary>
        internal static void SetToolingActivationDeactivationCondition(
            CbtNode node,
            string  value,
            bool    useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                "{888E31B5-1CB5-4DB0-8EAB-711D9CA0E292}",
                value);
            // Without useCache the cache is not touched, so a cached read can still return the
            // value held before this call until ClearCache runs.
            if (useCache)
            {
                // The conversion runs after the manager write. A non-numeric value is therefore
                // already stored when this throws, and the cache keeps its previous entry; a null
                // value converts to 0.
                var val = Convert.ToInt32(value);
                Cache.SetValueInCache("{888E31B5-1CB5-4DB0-8EAB-711D9CA0E292}", node, val);
            }
        }

        internal static int GetToolingActivationCondition(
            CbtNode node,
            bool    useCache = true)
        {
            if (useCache)
            {
                var ret = Cache.GetValueFromCache("{31F5B834-54E1-4D25-AD32-9636FCB2A0A0}", node);
                if (ret != null)
                    return (int) ret;
                var val = int.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{31F5B834-54E1-4D25-AD32-9636FCB2A0A0}", node));
                Cache.SetValueInCache("{31F5B834-54E1-4D25-AD32-9636FCB2A0A0}", node, val);
                return val;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{31F5B834-54E1-4D25-AD32-9636FCB2A0A0}", node));
        }

        internal static void SetToolingActivationCondition(
            CbtNode node,
            string  value,
            bool    useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                "{31F5B834-54E1-4D25-AD32-9636FCB2A0A0}",
                value);
            if (useCache)
            {
                var val = Convert.ToInt32(value);
                Cache.SetValueInCache("{31F5B834-54E1-4D25-AD32-9636FCB2A0A0}", node, val);
            }
        }

        internal static int GetToolingDeactivationCondition(
            CbtNode node,
            bool    useCache = true)
        {
            if (useCache)
            {
                var ret = Cache.GetValueFromCache("{FBD15146-A3DC-408C-BA65-791902F9D70C}", node);
                if (ret != null)
                    return (int) ret;
                var val = int.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{FBD15146-A3DC-408C-BA65-791902F9D70C}", node));
                Cache.SetValueInCache("{FBD15146-A3DC-408C-BA65-791902F9D70C}", node, val);
                return val;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{FBD15146-A3DC-408C-BA65-791902F9D70C}", node));
        }

        internal static void SetToolingDeactivationCondition(
            CbtNode node,
            string  value,
            bool    useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                "{FBD15146-A3DC-408C-BA65-791902F9D70C}",
                value);
            if (useCache)
            {
                var val = Convert.ToInt32(value);
                Cache.SetValueInCache("{FBD15146-A3DC-408C-BA65-791902F9D70C}", node, val);
            }
        }

        /// <summary>
        /// String settings skip conversion: the manager's text is returned and cached as it is.
        /// </summary>
        internal static string GetToolingActivationMacro(
            CbtNode node,
            bool    useCache = true)
        {
            if (useCache)
            {
                var ret = Cache.GetValueFromCache("{9F37002E-0E13-4F0E-9B4F-C3141F80BB76}", node);
                // A null value from the manager is cached but reads back as a miss, so it is
                // fetched again on every call.
                if (ret != null)
                    return (string) ret;
                var val = ExternalMenuManager.GetUserValueForProcessor("{9F37002E-0E13-4F0E-9B4F-C3141F80BB76}", node);
                Cache.SetValueInCache("{9F37002E-0E13-4F0E-9B4F-C3141F80BB76}", node, val);
                return val;
            }
            return ExternalMenuManager.GetUserValueForProcessor("{9F37002E-0E13-4F0E-9B4F-C3141F80BB76}", node);
        }

        internal static void SetToolingActivationMacro(
            CbtNode node,
            string  value,
            bool    useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                "{9F37002E-0E13-4F0E-9B4F-C3141F80BB76}",
                value);
            if (useCache)
                Cache.SetValueInCache("{9F37002E-0E13-4F0E-9B4F-C3141F80BB76}", node, value);
        }

        internal static string GetToolingDeactivationMacro(
            CbtNode node,
            bool    useCache = true)
        {
            if (useCache)
            {
                var ret = Cache.GetValueFromCache("{181A3F7F-0933-4CC6-95BE-235E199D65E8}", node);
                if (ret != null)
                    return (string) ret;
                var val = ExternalMenuManager.GetUserValueForProcessor("{181A3F7F-0933-4CC6-95BE-235E199D65E8}", node);
                Cache.SetValueInCache("{181A3F7F-0933-4CC6-95BE-235E199D65E8}", node, val);
                return val;
            }
            return ExternalMenuManager.GetUserValueForProcessor("{181A3F7F-0933-4CC6-95BE-235E199D65E8}", node);
        }

        internal static void SetToolingDeactivationMacro(
            CbtNode node,
            string  value,
            bool    useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                "{181A3F7F-0933-4CC6-95BE-235E199D65E8}",
                value);
            if (useCache)
                Cache.SetValueInCache("{181A3F7F-0933-4CC6-95BE-235E199D65E8}", node, value);
        }

        #endregion
        
        /// <summary>
        /// After this, the next cached read of each setting goes back to the manager. This picks up
        /// values written without useCache or outside this class.
        /// </summary>
        internal static void ClearCache() => 
            Cache.Clear();
    }
}
