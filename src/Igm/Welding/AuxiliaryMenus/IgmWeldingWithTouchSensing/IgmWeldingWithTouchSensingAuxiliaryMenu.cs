/*
 * Reads and writes the welding parameter text of the IGM touch-sensing welding auxiliary menu
 * through ExternalMenuManager, with a static cache in front. With useCache true, the getter
 * returns a cached non-null value, or else fetches the menu value and stores it for the next call.
 * The setter writes the menu first and, with useCache true, the cache. IsLoaded and IsOverridden
 * ask the menu directly by its identifier, and ClearCache empties every entry.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Igm.Welding.AuxiliaryMenus.IgmWeldingWithTouchSensing
{
	internal static class IgmWeldingWithTouchSensingAuxiliaryMenu
	{
		/// <summary>
		/// This cache is a separate instance from that of IgmWeldingAuxiliaryMenu, and its value
		/// key differs too, so the two welding parameters never share an entry.
		/// </summary>
		private static readonly SmsValueCache Cache = new SmsValueCache();

		/// <summary>
		/// File name: IgmWeldingWithTouchSensingAuxiliaryMenu
		/// Unique Id: L3V8JT2F
		/// </summary>
		internal static bool IsLoaded(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuLoaded("AM_IgmWeldingWithTouchSensingAuxiliaryMenu_L3V8JT2F", node);
		}
		
		/// <summary>
		/// File name: IgmWeldingWithTouchSensingAuxiliaryMenu
		/// Unique Id: L3V8JT2F
		/// </summary>
		internal static bool IsOverridden(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuOverridden("AM_IgmWeldingWithTouchSensingAuxiliaryMenu_L3V8JT2F", node);
		}
		
		/// <summary>
		/// Name: Welding parameter
		/// Type: Text
		/// </summary>
		internal static string GetWeldingParameter(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var cachedValue = Cache.GetValueFromCache("{0D3DF50E-6906-4DA7-81B1-33F50DAEC95E}", node);
				// A null entry counts as a miss, so a null menu value is fetched again on every
				// cached read.
				if (cachedValue != null)
					return (string)cachedValue;
				
				var returnValue = ExternalMenuManager.GetUserValueForProcessor("{0D3DF50E-6906-4DA7-81B1-33F50DAEC95E}", node);
				Cache.SetValueInCache("{0D3DF50E-6906-4DA7-81B1-33F50DAEC95E}", node, returnValue);
				return returnValue;
			}
			return ExternalMenuManager.GetUserValueForProcessor("{0D3DF50E-6906-4DA7-81B1-33F50DAEC95E}", node);
		}
		
		/// <summary>
		/// Name: Welding parameter
		/// Type: Text
		/// </summary>
		internal static void SetWeldingParameter(CbtNode node, string value, bool useCache = true)
		{
			// The cache is updated only after this write returns, so a failed write leaves the
			// cached entry as it was.
			ExternalMenuManager.SetUserValueForProcessor(node, "{0D3DF50E-6906-4DA7-81B1-33F50DAEC95E}", value);
			if (useCache)
				Cache.SetValueInCache("{0D3DF50E-6906-4DA7-81B1-33F50DAEC95E}", node, value);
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
