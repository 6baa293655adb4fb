/*
 * Reads and writes three processor-switch values of an external menu (a library name, a station
 * name and a sub-station number) through ExternalMenuManager, for a given CbtNode, with a static
 * cache in front. With useCache true, each getter checks the cache first; on a miss it fetches the
 * menu value and stores it. Each setter writes the menu first and then, with useCache true, the
 * cache. IsLoaded and IsOverridden query the menu by its identifier and never touch the cache.
 * ClearCache empties the cache, so later cached reads go back to the menu.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Igm.Default.DeviceMenus.ProcessorSwitches
{
	internal static class IgmProcessorSwitches
	{
		/// <summary>
		/// One cache for this class, shared by every getter and setter; each entry is looked up by
		/// the value identifier together with the node passed in.
		/// </summary>
		private static readonly SmsValueCache Cache = new SmsValueCache();

		/// <summary>
		/// File name: IgmProcessorSwitches
		/// Unique Id: M7JU3LV3
		/// </summary>
		internal static bool IsLoaded(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuLoaded("DM_IgmProcessorSwitches_M7JU3LV3", node);
		}
		
		/// <summary>
		/// File name: IgmProcessorSwitches
		/// Unique Id: M7JU3LV3
		/// </summary>
		internal static bool IsOverridden(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuOverridden("DM_IgmProcessorSwitches_M7JU3LV3", node);
		}
		
		/// <summary>
		/// Name: Library name
		/// Type: Text
		/// </summary>
		internal static string GetLibraryName(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var cachedValue = Cache.GetValueFromCache("{FA9D7357-1F89-43A5-A397-A549A177320F}", node);
				// A null entry counts as a miss, so a value the menu returns as null is fetched
				// again on every cached read.
				if (cachedValue != null)
					return (string)cachedValue;
				
				var returnValue = ExternalMenuManager.GetUserValueForProcessor("{FA9D7357-1F89-43A5-A397-A549A177320F}", node);
				Cache.SetValueInCache("{FA9D7357-1F89-43A5-A397-A549A177320F}", node, returnValue);
				return returnValue;
			}
			return ExternalMenuManager.GetUserValueForProcessor("{FA9D7357-1F89-43A5-A397-A549A177320F}", node);
		}
		
		/// <summary>
		/// Name: Library name
		/// Type: Text
		/// </summary>
		internal static void SetLibraryName(CbtNode node, string value, bool useCache = true)
		{
			// The menu is written before the cache, so if this call throws, the cached entry keeps
			// its earlier value.
			ExternalMenuManager.SetUserValueForProcessor(node, "{FA9D7357-1F89-43A5-A397-A549A177320F}", value);
			if (useCache)
				Cache.SetValueInCache("{FA9D7357-1F89-43A5-A397-A549A177320F}", node, value);
		}
		
		/// <summary>
		/// Name: Station name
		/// Type: Text
		/// </summary>
		internal static string GetRobotStationName(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var cachedValue = Cache.GetValueFromCache("{392954E5-DD20-423E-AD35-4DE2D9B9B2BC}", node);
				if (cachedValue != null)
					return (string)cachedValue;
				
				var returnValue = ExternalMenuManager.GetUserValueForProcessor("{392954E5-DD20-423E-AD35-4DE2D9B9B2BC}", node);
				Cache.SetValueInCache("{392954E5-DD20-423E-AD35-4DE2D9B9B2BC}", node, returnValue);
				return returnValue;
			}
			return ExternalMenuManager.GetUserValueForProcessor("{392954E5-DD20-423E-AD35-4DE2D9B9B2BC}", node);
		}
		
		/// <summary>
		/// Name: Station name
		/// Type: Text
		/// </summary>
		internal static void SetRobotStationName(CbtNode node, string value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "{392954E5-DD20-423E-AD35-4DE2D9B9B2BC}", value);
			if (useCache)
				Cache.SetValueInCache("{392954E5-DD20-423E-AD35-4DE2D9B9B2BC}", node, value);
		}
		
		/// <summary>
		/// Name: Sub station number
		/// Type: Integer
		/// </summary>
		internal static System.Int32 GetSubStationNumber(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var cachedValue = Cache.GetValueFromCache("{31C617D0-F657-41F7-AC7E-157B30A8CC6B}", node);
				// Only this class's own getter and setter put a value under this key, and both
				// store the Int32 itself, so the unboxing cast matches.
				if (cachedValue != null)
					return (System.Int32)cachedValue;
				
				// Int32.Parse throws if the menu text is null or not a whole number; nothing is
				// cached in that case, so the next call tries again.
				var returnValue = System.Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{31C617D0-F657-41F7-AC7E-157B30A8CC6B}", node));
				Cache.SetValueInCache("{31C617D0-F657-41F7-AC7E-157B30A8CC6B}", node, returnValue);
				return returnValue;
			}
			return System.Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{31C617D0-F657-41F7-AC7E-157B30A8CC6B}", node));
		}
		
		/// <summary>
		/// Name: Sub station number
		/// Type: Integer
		/// </summary>
		internal static void SetSubStationNumber(CbtNode node, System.Int32 value, bool useCache = true)
		{
			// The menu holds the number as text, but the cache holds the Int32, so the cached
			// getter can return it without parsing.
			ExternalMenuManager.SetUserValueForProcessor(node, "{31C617D0-F657-41F7-AC7E-157B30A8CC6B}", value.ToString());
			if (useCache)
				Cache.SetValueInCache("{31C617D0-F657-41F7-AC7E-157B30A8CC6B}", node, value);
		}
		
		/// <summary>
		/// Clears the cached values.
		/// </summary>
		internal static void ClearCache()
		{
			// Clear takes no node or key, so the whole cache of this class is emptied at once.
			Cache.Clear();
		}
	}
}
