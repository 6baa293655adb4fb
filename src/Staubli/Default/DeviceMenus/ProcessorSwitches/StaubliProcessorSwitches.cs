using System;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.ComponentBasedTree;


namespace Raltevio.Processor.Staubli.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    ///  Provides method for Generated External Menu MEJGIF8T of menuType: ProcessorSwitches of Processor: Staubli
    /// </summary>
    internal static class StaubliProcessorSwitches
    {
        /// <summary>
        /// Represents the UUID of the "Val3 version" parameter
        /// </summary>
        private const string UUID_VAL3_VERSION = "{FE506AC3-88E3-4D8B-877E-FD807CBEC5D1}";

        /// <summary>
        /// Represents the UUID of the "Access attribute" parameter
        /// </summary>
        private const string UUID_ACCESS_ATTRIBUTE = "{0F631FBC-FE6B-4F3D-A169-638572C9DC52}";

        /// <summary>
        /// Represents a caching layer for the values of the menu
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Determines if the Generated External Menu has been loaded or not
        /// </summary>
        /// <param name="node">The node on which to check</param>
        /// <returns>True if the menu is loaded, false otherwise</returns>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("DM_StaubliProcessorSwitches_MEJGIF8T", node);
        }
		
        /// <summary>
        /// Determines if the Generated External Menu has been overridden or not
        /// </summary>
        /// <param name="node">The node on which to check</param>
        /// <returns>True if the menu is overridden, false otherwise</returns>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("DM_StaubliProcessorSwitches_MEJGIF8T", node);
        }
        /// <summary>
        /// Gets the user parameter value ("Val3 version") of the the menu "Staubli_ProcessorSwitches_MEJGIF8T" of menuType : "ProcessorSwitches" of Processor : "Staubli"
        /// </summary>
        /// <param name="node">Represents the node where the parameter will be taken</param>
        /// <param name="useCache">Represents if we use the cache or not</param>
        /// <returns>returns the user parameter value</returns>
        internal static int GetVal3Version(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // A cached value is boxed as an int, so a null result means no value is stored yet
                // for this parameter and node.
                object result = Cache.GetValueFromCache(UUID_VAL3_VERSION, node);
                if (result != null)
                {
                    return (int)result;
                }

                // int.Parse throws if the stored menu value is empty or not an integer, and
                // nothing is cached in that case.
                int val = int.Parse(ExternalMenuManager.GetUserValueForProcessor(UUID_VAL3_VERSION, node));
                Cache.SetValueInCache(UUID_VAL3_VERSION, node, val);
                return val;
            }

            // Bypasses the cache entirely, so a value cached earlier is neither read nor refreshed
            // here.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(UUID_VAL3_VERSION, node));
        }

        /// <summary>
        /// Sets the user parameter value ("Val3 version") of the the menu "Staubli_ProcessorSwitches_MEJGIF8T" of menuType : "ProcessorSwitches" of Processor : "Staubli"
        /// </summary>
        /// <param name="node">Represents the node where the parameter will be set</param>
        /// <param name="value">Represents the value to set the parameter</param>
        /// <param name="useCache">Represents if we use the cache or not</param>
        internal static void SetVal3Version(CbtNode node, string value, bool useCache = true)
        {
            // The literal matches UUID_VAL3_VERSION; both must stay equal or the getter reads a
            // different parameter than the setter writes.
            ExternalMenuManager.SetUserValueForProcessor(node, "{FE506AC3-88E3-4D8B-877E-FD807CBEC5D1}", value);
            // With useCache false the cache keeps its previous value, so a later cached get can
            // return the old version until ClearCache is called.
            if (useCache)
            {
                // The value is stored before conversion, so a non-numeric string is saved to the
                // menu and Convert.ToInt32 then throws, leaving the cache unchanged; a null value
                // converts to 0.
                var val = Convert.ToInt32(value);
                Cache.SetValueInCache(UUID_VAL3_VERSION, node, val);
            }
        }
	
        /// <summary>
        /// Gets the user parameter value ("Access attribute") of the the menu "Staubli_ProcessorSwitches_MEJGIF8T" of menuType : "ProcessorSwitches" of Processor : "Staubli"
        /// </summary>
        /// <param name="node">Represents the node where the parameter will be taken</param>
        /// <param name="useCache">Represents if we use the cache or not</param>
        /// <returns>returns the user parameter value</returns>
        internal static int GetAccessAttributeValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object result = Cache.GetValueFromCache(UUID_ACCESS_ATTRIBUTE, node);
                if (result != null)
                {
                    // Unboxing requires the cached object to be exactly an int, which holds
                    // because every write to the cache stores an int.
                    return (int)result;
                }

                int val = int.Parse(ExternalMenuManager.GetUserValueForProcessor(UUID_ACCESS_ATTRIBUTE, node));
                Cache.SetValueInCache(UUID_ACCESS_ATTRIBUTE, node, val);
                return val;
            }

            // Bypasses the cache entirely, so a value cached earlier is neither read nor refreshed
            // here.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(UUID_ACCESS_ATTRIBUTE, node));
        }

        /// <summary>
        /// Sets the user parameter value ("Access attribute") of the the menu "Staubli_ProcessorSwitches_MEJGIF8T" of menuType : "ProcessorSwitches" of Processor : "Staubli"
        /// </summary>
        /// <param name="node">Represents the node where the parameter will be set</param>
        /// <param name="value">Represents the value to set the parameter</param>
        /// <param name="useCache">Represents if we use the cache or not</param>
        internal static void SetAccessAttributeValue(CbtNode node, string value, bool useCache = true)
        {
            // The literal matches UUID_ACCESS_ATTRIBUTE; both must stay equal or the getter reads
            // a different parameter than the setter writes.
            ExternalMenuManager.SetUserValueForProcessor(node, "{0F631FBC-FE6B-4F3D-A169-638572C9DC52}", value);
            // With useCache false the cache keeps its previous value, so a later cached get can
            // return the old attribute until ClearCache is called.
            if (useCache)
            {
                var val = Convert.ToInt32(value);
                Cache.SetValueInCache(UUID_ACCESS_ATTRIBUTE, node, val);
            }
        }
	
        /// <summary>
        /// Clears the value cache of the external menu
        /// </summary>
        internal static void ClearCache()
        {
            // Drops cached values for both parameters on every node, so the next cached get reads
            // again from the menu.
            Cache.Clear();
        }
	}    
}
