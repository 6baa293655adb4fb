using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Kuka.KukaInline.DeviceMenus.PocessorSwitches
{
    /// <summary>
    /// Values of KukaSystemSoftware, by list index (0 KRC 8.3.29, 1 KRC 8.5.58, 2 VKRC): the version
    /// the inline form folds are written for.
    /// </summary>
    internal static class KukaSystemSoftware
    {
        internal const int V_8_3_29 = 0;
        internal const int V_8_5_58 = 1;
    }

    /// <summary>
    /// Helper class for the KUKA inline form switches (device menu "KukaInlineProcessorSwitches").
    /// The menu also holds the KUKA processor switches, read through KukaProcessorSwitches.
    /// </summary>
    internal static class KukaInlineProcessorSwitches
    {
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// The controllers whose ArcTech programs the wire arc additive manufacturing post writes.
        /// </summary>
        internal static class KukaSystemSoftware
        {
            internal const int KrC = PocessorSwitches.KukaSystemSoftware.V_8_3_29;
            internal const int Vkrc = 2;
        }

        internal static int GetKukaSystemSoftware(CbtNode node, bool useCache = true)
        {
            const string guid = "{E90B064B-FF24-4A88-9C6C-D3A2A2BBBD40}";
            var cached = useCache ? Cache.GetValueFromCache(guid, node) : null;
            if (cached != null) return (int)cached;
            var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(guid, node));
            if (useCache) Cache.SetValueInCache(guid, node, value);
            return value;
        }
    }
}
