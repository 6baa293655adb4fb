using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Denso.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Static class to access Denso TP Processor Switches values in SMS.
    /// </summary>
    internal static class DensoProcessorSwitches
    {
        /// <summary>
        /// One cache per class, shared by all nodes; entries are keyed by setting id and node, so
        /// values from different nodes do not mix.
        /// </summary>
        static readonly SmsValueCache Cache = new SmsValueCache();

        #region [General Controls]

		/// <summary>
		/// True when the processor switches menu is loaded for this node; the menu id must match
		/// the one the menu is registered under.
		/// </summary>
		internal static bool IsLoaded(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuLoaded("DM_DensoProcessorSwitches_A9F6ED82", node);
		}

		internal static bool IsOverridden(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuOverridden("DM_DensoProcessorSwitches_A9F6ED82", node);
		}
		#endregion

		#region [Processor Switches - Default values]
		/// <summary>
		/// With useCache, the first read parses the stored string and caches the int; later reads
		/// return the cached value even if the stored string was changed elsewhere, until
		/// ClearCache. A non-numeric stored string makes int.Parse throw.
		/// </summary>
		internal static int GetControllerType(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{7A1AF1BF-6E1E-4AFB-8A9A-C98C9BD75898}", node);
				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var valueP = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7A1AF1BF-6E1E-4AFB-8A9A-C98C9BD75898}", node));
					Cache.SetValueInCache("{7A1AF1BF-6E1E-4AFB-8A9A-C98C9BD75898}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7A1AF1BF-6E1E-4AFB-8A9A-C98C9BD75898}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetControllerType.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetControllerType(CbtNode node, string value, bool useCache = true)
		{
			// The string is stored before it is converted, so a value that is not a valid integer
			// is already saved when Convert.ToInt32 throws and the cache is left unchanged.
			ExternalMenuManager.SetUserValueForProcessor(node, "{7A1AF1BF-6E1E-4AFB-8A9A-C98C9BD75898}", value);
			if (useCache)
			{
				var valueConvertedToRelevantType = System.Convert.ToInt32(value);
				Cache.SetValueInCache("{7A1AF1BF-6E1E-4AFB-8A9A-C98C9BD75898}", node, valueConvertedToRelevantType);
			}
		}
		/// <summary>
		/// Same read pattern as GetControllerType: cached int first, else parse the stored string
		/// and cache it.
		/// </summary>
		internal static int GetMaximumNumberOfPointsPerFile(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{67588878-5391-4381-8A76-34898B747F93}", node);
				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var valueP = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{67588878-5391-4381-8A76-34898B747F93}", node));
					Cache.SetValueInCache("{67588878-5391-4381-8A76-34898B747F93}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{67588878-5391-4381-8A76-34898B747F93}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetMaximumNumberOfPointsPerFile.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetMaximumNumberOfPointsPerFile(CbtNode node, int value, bool useCache = true)
		{
			// Stored as text with int.ToString, so the matching get can parse it back with
			// int.Parse.
			ExternalMenuManager.SetUserValueForProcessor(node, "{67588878-5391-4381-8A76-34898B747F93}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{67588878-5391-4381-8A76-34898B747F93}", node, value);
			}
		}
		#endregion

		#region [Cache]
		/// <summary>
		/// Clears the SMS value cache.
		/// </summary>
		internal static void ClearCache()
		{
			Cache.Clear();
		}
		#endregion
    }
}
