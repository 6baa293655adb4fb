/*
 * Reads and writes the welding parameter text of an IGM welding auxiliary menu through
 * ExternalMenuManager, with a static cache in front. With useCache true, the getter returns a
 * cached non-null value, or else fetches the menu value and caches it. The setter writes the menu
 * first and then the cache. IsLoaded and IsOverridden query the menu by its identifier without the
 * cache, and ClearCache empties it.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Igm.Welding.AuxiliaryMenus.IgmWelding
{
	internal static class IgmWeldingAuxiliaryMenu
	{
		/// <summary>
		/// This cache is a separate instance from those of the other menu classes, so clearing it
		/// leaves theirs untouched.
		/// </summary>
		private static readonly SmsValueCache Cache = new SmsValueCache();

		/// <summary>
		/// File name: IgmWeldingAuxiliaryMenu
		/// Unique Id: V8J2LTA9
		/// </summary>
		internal static bool IsLoaded(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuLoaded("AM_IgmWeldingAuxiliaryMenu_V8J2LTA9", node);
		}
		
		/// <summary>
		/// File name: IgmWeldingAuxiliaryMenu
		/// Unique Id: V8J2LTA9
		/// </summary>
		internal static bool IsOverridden(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuOverridden("AM_IgmWeldingAuxiliaryMenu_V8J2LTA9", node);
		}
		
		/// <summary>
		/// Name: Welding parameter
		/// Type: Text
		/// </summary>
		internal static string GetWeldingParameter(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var cachedValue = Cache.GetValueFromCache("{2806FE7D-199A-4CF3-BE57-359C14B71EC0}", node);
				// A null entry counts as a miss, so a null menu value is fetched again on every
				// cached read.
				if (cachedValue != null)
					return (string)cachedValue;
				
				var returnValue = ExternalMenuManager.GetUserValueForProcessor("{2806FE7D-199A-4CF3-BE57-359C14B71EC0}", node);
				Cache.SetValueInCache("{2806FE7D-199A-4CF3-BE57-359C14B71EC0}", node, returnValue);
				return returnValue;
			}
			return ExternalMenuManager.GetUserValueForProcessor("{2806FE7D-199A-4CF3-BE57-359C14B71EC0}", node);
		}
		
		/// <summary>
		/// Name: Welding parameter
		/// Type: Text
		/// </summary>
		internal static void SetWeldingParameter(CbtNode node, string value, bool useCache = true)
		{
			// If this write throws, the cache is not updated.
			ExternalMenuManager.SetUserValueForProcessor(node, "{2806FE7D-199A-4CF3-BE57-359C14B71EC0}", value);
			if (useCache)
				Cache.SetValueInCache("{2806FE7D-199A-4CF3-BE57-359C14B71EC0}", node, value);
		}
		
		/// <summary>
		/// Clears the cached values.
		/// </summary>
		internal static void ClearCache()
		{
			Cache.Clear();
		}
	}
}
