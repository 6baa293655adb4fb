using System;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Gcode.SiemensSinumerik.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Typed access to the Sinumerik device menu switches, keyed by fixed identifier strings;
    /// getters parse stored text and may keep the parsed value in a static cache shared by all
    /// nodes.
    /// </summary>
    internal static class SiemensSinumerikProcessorSwitches
    {
        /// <summary>
        /// Static and shared for the process lifetime, so values stay cached until ClearCache is
        /// called, even if the menu is changed without going through these setters.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();
        /// <summary>
        /// True when the device menu with this identifier is loaded for the node; the switch
        /// getters read through the same manager.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded(
                "DM_SiemensSinumerikProcessorSwitches_R7JU3XX9", node);
        }

		/// <summary>
		/// Uses the same menu identifier as IsLoaded, so renaming it must change both.
		/// </summary>
		internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden(
                "DM_SiemensSinumerikProcessorSwitches_R7JU3XX9", node);
        }

		
        /// <summary>
        /// Throws if the stored text is not a valid integer, whether or not caching is on.
        /// </summary>
        internal static int GetMaximumNumberOfBlocksPerFile(CbtNode node, bool useCache = true)
        {
		    if (useCache)
		    {
                //If set in cache, return cached value. Type is checked implicitly with a cast.
				object value = Cache.GetValueFromCache("{9CEAF122-4200-4ADF-A2E5-F13A1C6D5E11}", node);
				// A null from the cache means a miss, so a cached value is never null here.
				if (value != null) return (int)value;
				
			    //If not set in cache, retrieve value, cache it, and return it.
				int userValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{9CEAF122-4200-4ADF-A2E5-F13A1C6D5E11}", node));
				// Only a successfully parsed value is cached; a parse failure throws before this
				// and leaves the cache untouched.
				Cache.SetValueInCache("{9CEAF122-4200-4ADF-A2E5-F13A1C6D5E11}", node, userValue);
				return userValue;
		    }

            //If caching off, retrieve value from device menus and cast it to the expected value type.
			var userValueToReturn = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{9CEAF122-4200-4ADF-A2E5-F13A1C6D5E11}", node));
			return userValueToReturn;
        }

        /// <summary>
        /// Writes the menu first, so a failing write never leaves the cache ahead of the stored
        /// value.
        /// </summary>
        internal static void SetMaximumNumberOfBlocksPerFile(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{9CEAF122-4200-4ADF-A2E5-F13A1C6D5E11}", value.ToString());
            // With useCache false the menu changes but any older cached value stays, and later
            // cached reads return that old value until ClearCache.
            if (useCache) Cache.SetValueInCache("{9CEAF122-4200-4ADF-A2E5-F13A1C6D5E11}", node, value);
        }
	

        internal static int GetCircularInterpolationTechnology(CbtNode node, bool useCache = true)
        {
		    if (useCache)
		    {
                //If set in cache, return cached value. Type is checked implicitly with a cast.
				object value = Cache.GetValueFromCache("{76A5799C-5F67-461B-AE0E-7E7E651F1261}", node);
				if (value != null) return (int)value;
				
			    //If not set in cache, retrieve value, cache it, and return it.
				int userValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{76A5799C-5F67-461B-AE0E-7E7E651F1261}", node));
				Cache.SetValueInCache("{76A5799C-5F67-461B-AE0E-7E7E651F1261}", node, userValue);
				return userValue;
		    }

            //If caching off, retrieve value from device menus and cast it to the expected value type.
			var userValueToReturn = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{76A5799C-5F67-461B-AE0E-7E7E651F1261}", node));
			return userValueToReturn;
        }

        /// <summary>
        /// Takes text, unlike the int setter, and stores it unchecked; the cache conversion can
        /// then throw after the menu has already been written.
        /// </summary>
        internal static void SetCircularInterpolationTechnology(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{76A5799C-5F67-461B-AE0E-7E7E651F1261}", value);
            // Convert.ToInt32 turns null into 0 while a later uncached int.Parse of the same text
            // would throw, so cached and uncached reads can differ.
            if (useCache) { var r = Convert.ToInt32(value);Cache.SetValueInCache("{76A5799C-5F67-461B-AE0E-7E7E651F1261}", node, r); }
        }
	

        internal static int GetWorkpieceCoordinateSystemOutputType(CbtNode node, bool useCache = true)
        {
		    if (useCache)
		    {
                //If set in cache, return cached value. Type is checked implicitly with a cast.
				object value = Cache.GetValueFromCache("{2C757E03-C7B5-4E1C-9AC1-80750802A0A8}", node);
				if (value != null) return (int)value;
				
			    //If not set in cache, retrieve value, cache it, and return it.
				int userValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{2C757E03-C7B5-4E1C-9AC1-80750802A0A8}", node));
				Cache.SetValueInCache("{2C757E03-C7B5-4E1C-9AC1-80750802A0A8}", node, userValue);
				return userValue;
		    }

            //If caching off, retrieve value from device menus and cast it to the expected value type.
			var userValueToReturn = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{2C757E03-C7B5-4E1C-9AC1-80750802A0A8}", node));
			return userValueToReturn;
        }

        internal static void SetWorkpieceCoordinateSystemOutputType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{2C757E03-C7B5-4E1C-9AC1-80750802A0A8}", value);
            // Same rule as the other text setters: non-numeric text is stored first, then throws
            // here.
            if (useCache) { var r = Convert.ToInt32(value);Cache.SetValueInCache("{2C757E03-C7B5-4E1C-9AC1-80750802A0A8}", node, r); }
        }
	

        internal static int GetToolOutputType(CbtNode node, bool useCache = true)
        {
		    if (useCache)
		    {
                //If set in cache, return cached value. Type is checked implicitly with a cast.
				object value = Cache.GetValueFromCache("{7C1191DB-0C88-4591-AD0D-2E7908868D6D}", node);
				if (value != null) return (int)value;
				
			    //If not set in cache, retrieve value, cache it, and return it.
				int userValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7C1191DB-0C88-4591-AD0D-2E7908868D6D}", node));
				Cache.SetValueInCache("{7C1191DB-0C88-4591-AD0D-2E7908868D6D}", node, userValue);
				return userValue;
		    }

            //If caching off, retrieve value from device menus and cast it to the expected value type.
			var userValueToReturn = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7C1191DB-0C88-4591-AD0D-2E7908868D6D}", node));
			return userValueToReturn;
        }

        internal static void SetToolOutputType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{7C1191DB-0C88-4591-AD0D-2E7908868D6D}", value);
            if (useCache) { var r = Convert.ToInt32(value);Cache.SetValueInCache("{7C1191DB-0C88-4591-AD0D-2E7908868D6D}", node, r); }
        }
	

        internal static int GetFeedrateOutputType(CbtNode node, bool useCache = true)
        {
		    if (useCache)
		    {
                //If set in cache, return cached value. Type is checked implicitly with a cast.
				object value = Cache.GetValueFromCache("{A41B540E-999F-4CBA-AF8E-3665141C0F56}", node);
				if (value != null) return (int)value;
				
			    //If not set in cache, retrieve value, cache it, and return it.
				int userValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{A41B540E-999F-4CBA-AF8E-3665141C0F56}", node));
				Cache.SetValueInCache("{A41B540E-999F-4CBA-AF8E-3665141C0F56}", node, userValue);
				return userValue;
		    }

            //If caching off, retrieve value from device menus and cast it to the expected value type.
			var userValueToReturn = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{A41B540E-999F-4CBA-AF8E-3665141C0F56}", node));
			return userValueToReturn;
        }

        internal static void SetFeedrateOutputType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{A41B540E-999F-4CBA-AF8E-3665141C0F56}", value);
            if (useCache) { var r = Convert.ToInt32(value);Cache.SetValueInCache("{A41B540E-999F-4CBA-AF8E-3665141C0F56}", node, r); }
        }
	

        /// <summary>
        /// bool.Parse accepts only "True" or "False" in any case, with surrounding spaces; anything
        /// else throws.
        /// </summary>
        internal static bool GetIsModalOutput(CbtNode node, bool useCache = true)
        {
		    if (useCache)
		    {
                //If set in cache, return cached value. Type is checked implicitly with a cast.
				object value = Cache.GetValueFromCache("{281F1831-11E6-4289-B418-4ACD5AEFA73B}", node);
				if (value != null) return (bool)value;
				
			    //If not set in cache, retrieve value, cache it, and return it.
				bool userValue = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{281F1831-11E6-4289-B418-4ACD5AEFA73B}", node));
				Cache.SetValueInCache("{281F1831-11E6-4289-B418-4ACD5AEFA73B}", node, userValue);
				return userValue;
		    }

            //If caching off, retrieve value from device menus and cast it to the expected value type.
			var userValueToReturn = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{281F1831-11E6-4289-B418-4ACD5AEFA73B}", node));
			return userValueToReturn;
        }

        internal static void SetIsModalOutput(CbtNode node, bool value, bool useCache = true)
        {
            // bool.ToString writes "True" or "False", which the getter's bool.Parse reads back.
            ExternalMenuManager.SetUserValueForProcessor(node, "{281F1831-11E6-4289-B418-4ACD5AEFA73B}", value.ToString());
            if (useCache) Cache.SetValueInCache("{281F1831-11E6-4289-B418-4ACD5AEFA73B}", node, value);
        }
	
        /// <summary>
        /// Empties the shared cache for every node at once; call it after the menus change outside
        /// these setters.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
