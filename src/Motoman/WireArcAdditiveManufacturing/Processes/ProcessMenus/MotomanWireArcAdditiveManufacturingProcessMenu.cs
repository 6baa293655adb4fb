/*
 * Reads and writes the wire arc additive manufacturing menu values for a tree node through
 * ExternalMenuManager, backed by one static cache that is looked up by value id and node. By
 * default a getter checks the cache first; on a miss it fetches the stored value, caches it and
 * returns it. Passing useCache false skips the cache completely, neither reading nor updating it.
 * Setters always write to the menu but update the cache only when useCache is true, so a write
 * with useCache false can leave an older cached value in place until ClearCache runs. The Euler
 * convention is stored as a string but cached as an int.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Motoman.WireArcAdditiveManufacturing.Processes.ProcessMenus
{
    static class MotomanWireArcAdditiveManufacturingProcessMenu
    {
        const string PackageId = "PM_MotomanWireArcAdditiveManufacturingProcessMenu_199F0FB7";
        const string WeldOnCommand = "{93C362EF-C4D4-43DE-885D-FA03839DD389}";
        const string WeldOffCommand = "{D326AC22-8CD0-4FD2-80B3-F36AEB9242B4}";
        const string EulerOutputConvention = "{FEB038FD-0D10-4E2C-B3D9-D9CFCC9B92BE}";

        /// <summary>
        /// One cache serves every caller in the process. Entries are looked up by the value id
        /// together with the node.
        /// </summary>
        static readonly SmsValueCache Cache = new SmsValueCache();

        internal static bool IsLoaded(CbtNode node)
            => ExternalMenuManager.IsExternalMenuLoaded(PackageId, node);

        internal static bool IsOverridden(CbtNode node)
            => ExternalMenuManager.IsExternalMenuOverridden(PackageId, node);

        internal static string GetWeldOnCommand(CbtNode node, bool useCache = true)
        {
            if (!useCache)
                return ExternalMenuManager.GetUserValueForProcessor(WeldOnCommand, node);

            var cachedWeldOnCommand = Cache.GetValueFromCache(WeldOnCommand, node);
            // A null result counts as a miss, so a null menu value is fetched again on every call.
            if (cachedWeldOnCommand != null)
                return (string)cachedWeldOnCommand;

            var weldOnCommand = ExternalMenuManager.GetUserValueForProcessor(WeldOnCommand, node);
            Cache.SetValueInCache(WeldOnCommand, node, weldOnCommand);

            return weldOnCommand;
        }

        internal static void SetWeldOnCommand(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, WeldOnCommand, value);
            // The written value goes straight into the cache, so the next cached get returns it
            // without reading the menu.
            if (useCache)
                Cache.SetValueInCache(WeldOnCommand, node, value);
        }

        internal static string GetWeldOffCommand(CbtNode node, bool useCache = true)
        {
            if (!useCache)
                return ExternalMenuManager.GetUserValueForProcessor(WeldOffCommand, node);

            var cachedWeldOffCommand = Cache.GetValueFromCache(WeldOffCommand, node);
            if (cachedWeldOffCommand != null)
                return (string)cachedWeldOffCommand;

            var weldOffCommand = ExternalMenuManager.GetUserValueForProcessor(WeldOffCommand, node);
            Cache.SetValueInCache(WeldOffCommand, node, weldOffCommand);

            return weldOffCommand;
        }

        internal static void SetWeldOffCommand(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, WeldOffCommand, value);
            if (useCache)
                Cache.SetValueInCache(WeldOffCommand, node, value);
        }

        internal static int GetEulerOutputConvention(CbtNode node, bool useCache = true)
        {
            if (!useCache)
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(EulerOutputConvention, node));

            var cachedEulerConvention = Cache.GetValueFromCache(EulerOutputConvention, node);
            if (cachedEulerConvention != null)
                return (int)cachedEulerConvention;

            var eulerConvention = int.Parse(ExternalMenuManager.GetUserValueForProcessor(EulerOutputConvention, node));
            Cache.SetValueInCache(EulerOutputConvention, node, eulerConvention);

            return eulerConvention;
        }

        internal static void SetEulerOutputConvention(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, EulerOutputConvention, value);
            if (useCache)
            {
                // Convert.ToInt32 turns null into 0 and throws on non-numeric text. Caching the
                // int means later cached reads need no parsing.
                var convert = System.Convert.ToInt32(value);
                Cache.SetValueInCache(EulerOutputConvention, node, convert);
            }
        }

        /// <summary>
        /// Empties the shared cache, so the next cached get of each value reads the menu again.
        /// </summary>
        internal static void ClearCache()
            => Cache.Clear();
    }
}
