/*
 * Reads the Slim welding process menu's text values for a tree node. Each public getter passes its
 * parameter id to GetText. GetText returns a cached value, or asks the external menu manager and
 * stores the answer. All five parameters share one cache, keyed by id and node.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Slim.Welding.ProcessMenus
{
    /// <summary>
    /// Access to the Slim welding process menu: the arc and weave commands and the power supply
    /// name (menu PM_SlimWeldingProcessMenu_8ADA4B50). Values are cached per parameter and node.
    /// </summary>
    internal static class SlimWeldingProcessMenu
    {
        private const string WeldOnCommandParameterStringId = "{82367E42-3CB2-4289-A2FB-C8C7EA14C9A2}";
        private const string WeldOffCommandParameterStringId = "{A07C6862-8857-4239-986C-80B3D6364AEE}";
        private const string PowerSupplyNameParameterStringId = "{0EE089FC-F74E-49C8-8F4F-1ABA944EADA7}";
        private const string WeaveOnCommandParameterStringId = "{BE82D746-C382-41F6-BB3A-BD53A928DB48}";
        private const string WeaveOffCommandParameterStringId = "{5CA25AE7-8EB1-42FA-805B-EE41E9E7CEDA}";

        /// <summary>
        /// There is one cache for the class, and its entries are told apart by parameter id and
        /// node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        internal static string GetWeldOnCommand(CbtNode node, bool useCache = true) => GetText(WeldOnCommandParameterStringId, node, useCache);

        internal static string GetWeldOffCommand(CbtNode node, bool useCache = true) => GetText(WeldOffCommandParameterStringId, node, useCache);

        internal static string GetPowerSupplyName(CbtNode node, bool useCache = true) => GetText(PowerSupplyNameParameterStringId, node, useCache);

        internal static string GetWeaveOnCommand(CbtNode node, bool useCache = true) => GetText(WeaveOnCommandParameterStringId, node, useCache);

        internal static string GetWeavelOffCommand(CbtNode node, bool useCache = true) => GetText(WeaveOffCommandParameterStringId, node, useCache);

        private static string GetText(string parameterStringId, CbtNode node, bool useCache)
        {
            // With useCache false the cache is neither read nor written, so a fresh menu value
            // does not replace a stale cached one.
            if (useCache)
            {
                var valueInCache = Cache.GetValueFromCache(parameterStringId, node);
                // Null counts as a miss, so a null menu value is looked up again on every cached
                // call.
                if (valueInCache != null)
                {
                    return (string)valueInCache;
                }

                var value = ExternalMenuManager.GetUserValueForProcessor(parameterStringId, node);
                Cache.SetValueInCache(parameterStringId, node, value);
                return value;
            }

            return ExternalMenuManager.GetUserValueForProcessor(parameterStringId, node);
        }
    }
}
