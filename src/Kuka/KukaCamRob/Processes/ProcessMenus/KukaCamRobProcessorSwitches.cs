/*
 * Reads and writes per-node processor settings that ExternalMenuManager keeps as strings under
 * fixed key strings, and converts them to int, double or string. When useCache is true, each
 * getter first checks the shared static SmsValueCache and fills it on a miss. When useCache is
 * true, each setter writes the string to the manager and then caches the converted value. The
 * cache and the manager can differ after a write made with useCache false, or after a change made
 * outside these setters, until ClearCache runs or a cached setter overwrites the entry. IsLoaded
 * and IsOverridden ask the manager about the menu itself for a node.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.BaseClasses.Settings;
using System;
using System.Globalization;
using Raltevio.Rise.Event;
using System.Linq.Expressions;

namespace Raltevio.Processor.Kuka.KukaCamRob.Processes.ProcessMenus
{
	internal static class KukaCamRobProcessorSwitches
	{
		/// <summary>
		/// Both checks pass the same menu identifier string to the manager and neither reads nor
		/// touches the value cache.
		/// </summary>
		internal static bool IsLoaded(Raltevio.ComponentBasedTree.CbtNode node) => Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.IsExternalMenuLoaded("PM_ProcessorSwitchesKukaCamRob_DCC5D4F5", node);

		internal static bool IsOverridden(Raltevio.ComponentBasedTree.CbtNode node) => Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.IsExternalMenuOverridden("PM_ProcessorSwitchesKukaCamRob_DCC5D4F5", node);


		/// <summary>
		/// On a cache miss the stored string is parsed with int.Parse under the current culture. A
		/// null string raises ArgumentNullException and non-numeric text raises FormatException,
		/// and in both cases nothing is cached. A successful parse is cached so later cached calls
		/// skip the manager.
		/// </summary>
		internal static int GetCrIUserParamsVersion(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache("{AAF7C680-1C1E-4B66-9D6A-283DCBEC9C80}", node);

				if (value != null)
				{
					// The unboxing cast needs a boxed int under this key, which holds because this
					// getter and its setter both cache int values.
					return (int)value;
				}
				else
				{
					var result = int.Parse(Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{AAF7C680-1C1E-4B66-9D6A-283DCBEC9C80}", node));
					Cache.SetValueInCache("{AAF7C680-1C1E-4B66-9D6A-283DCBEC9C80}", node, result);
					return result;
				}

			}

			// Without the cache the value is read and parsed on every call, and the cache is
			// neither read nor filled, so any older cached entry stays as it was.
			return int.Parse(Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{AAF7C680-1C1E-4B66-9D6A-283DCBEC9C80}", node));
		}

		/// <summary>
		/// The manager receives the raw string first and the cache is updated afterwards. With
		/// useCache false the cache keeps its old entry, so a later cached read can return the
		/// previous value.
		/// </summary>
		internal static void SetCrIUserParamsVersion(Raltevio.ComponentBasedTree.CbtNode node, string value, bool useCache = true)
		{
			Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.SetUserValueForProcessor(node, "{AAF7C680-1C1E-4B66-9D6A-283DCBEC9C80}", value);

			if (useCache)
			{
				// Convert.ToInt32 runs after the write, so text it rejects is already stored in
				// the manager when the FormatException is raised, and the cache keeps its previous
				// entry.
				var val = System.Convert.ToInt32(value);
				Cache.SetValueInCache("{AAF7C680-1C1E-4B66-9D6A-283DCBEC9C80}", node, val);
			}
		}


		internal static int GetFileFormat(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache("{6FB35E18-5A6B-4FA1-9E09-EE9BFBE174B3}", node);

				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var result = int.Parse(Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{6FB35E18-5A6B-4FA1-9E09-EE9BFBE174B3}", node));
					Cache.SetValueInCache("{6FB35E18-5A6B-4FA1-9E09-EE9BFBE174B3}", node, result);
					return result;
				}

			}

			return int.Parse(Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{6FB35E18-5A6B-4FA1-9E09-EE9BFBE174B3}", node));
		}

		/// <summary>
		/// Uses the same write-then-cache order as the other int setters, with its own key.
		/// </summary>
		internal static void SetFileFormat(Raltevio.ComponentBasedTree.CbtNode node, string value, bool useCache = true)
		{
			Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.SetUserValueForProcessor(node, "{6FB35E18-5A6B-4FA1-9E09-EE9BFBE174B3}", value);

			if (useCache)
			{
				var val = System.Convert.ToInt32(value);
				Cache.SetValueInCache("{6FB35E18-5A6B-4FA1-9E09-EE9BFBE174B3}", node, val);
			}
		}

		/// <summary>
		/// The stored string is returned as is, without parsing. Because a null cache result counts
		/// as a miss, a null value from the manager is fetched again on every cached call.
		/// </summary>
		internal static string GetChecksum(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache("{70695B79-1652-4506-83CF-A987E92DD408}", node);

				if (value != null)
				{
					return (string)value;
				}
				else
				{
					var result = Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{70695B79-1652-4506-83CF-A987E92DD408}", node);
					Cache.SetValueInCache("{70695B79-1652-4506-83CF-A987E92DD408}", node, result);
					return result;
				}

			}

			return Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{70695B79-1652-4506-83CF-A987E92DD408}", node);
		}

		internal static void SetChecksum(Raltevio.ComponentBasedTree.CbtNode node, string value, bool useCache = true)
		{
			Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.SetUserValueForProcessor(node, "{70695B79-1652-4506-83CF-A987E92DD408}", value);

			if (useCache)
			{
				Cache.SetValueInCache("{70695B79-1652-4506-83CF-A987E92DD408}", node, value);
			}
		}

		/// <summary>
		/// Follows the same cached int pattern, so int.Parse uses the current culture here, unlike
		/// the spindle speed getter.
		/// </summary>
		internal static int GetSpindleState(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache("{85D04AE2-74D4-4E68-B7D1-C46923796BBB}", node);

				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var result = int.Parse(Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{85D04AE2-74D4-4E68-B7D1-C46923796BBB}", node));
					Cache.SetValueInCache("{85D04AE2-74D4-4E68-B7D1-C46923796BBB}", node, result);
					return result;
				}

			}

			return int.Parse(Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{85D04AE2-74D4-4E68-B7D1-C46923796BBB}", node));
		}

		internal static void SetSpindleState(Raltevio.ComponentBasedTree.CbtNode node, string value, bool useCache = true)
		{
			Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.SetUserValueForProcessor(node, "{85D04AE2-74D4-4E68-B7D1-C46923796BBB}", value);

			if (useCache)
			{
				var val = System.Convert.ToInt32(value);
				Cache.SetValueInCache("{85D04AE2-74D4-4E68-B7D1-C46923796BBB}", node, val);
			}
		}

		internal static double GetSpindleSpeedInRpm(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache("{2B983104-8324-472E-835E-1F9460253E39}", node);

				if (value != null)
				{
					return (double)value;
				}
				else
				{
					// double.Parse uses the invariant culture, as does value.ToString in the
					// setter, so the value survives the round trip whatever culture the write and
					// the read run under.
					var result = double.Parse(Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{2B983104-8324-472E-835E-1F9460253E39}", node), CultureInfo.InvariantCulture);
					Cache.SetValueInCache("{2B983104-8324-472E-835E-1F9460253E39}", node, result);
					return result;
				}

			}

			return double.Parse(Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{2B983104-8324-472E-835E-1F9460253E39}", node), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// This setter takes a double rather than a string. For example, 1500.5 is written as
		/// "1500.5" and cached as the double 1500.5, so both cached and uncached reads return
		/// 1500.5.
		/// </summary>
		internal static void SetSpindleSpeedInRpm(Raltevio.ComponentBasedTree.CbtNode node, double value, bool useCache = true)
		{
			Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.SetUserValueForProcessor(node, "{2B983104-8324-472E-835E-1F9460253E39}", value.ToString(CultureInfo.InvariantCulture));

			if (useCache)
			{
				Cache.SetValueInCache("{2B983104-8324-472E-835E-1F9460253E39}", node, value);
			}
		}

		internal static int GetCoolantState(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache("{B2873B18-1954-424D-8AA4-424DE7632ADF}", node);

				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var result = int.Parse(Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{B2873B18-1954-424D-8AA4-424DE7632ADF}", node));
					Cache.SetValueInCache("{B2873B18-1954-424D-8AA4-424DE7632ADF}", node, result);
					return result;
				}

			}

			return int.Parse(Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{B2873B18-1954-424D-8AA4-424DE7632ADF}", node));
		}

		internal static void SetCoolantState(Raltevio.ComponentBasedTree.CbtNode node, string value, bool useCache = true)
		{
			Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.SetUserValueForProcessor(node, "{B2873B18-1954-424D-8AA4-424DE7632ADF}", value);

			if (useCache)
			{
				var val = System.Convert.ToInt32(value);
				Cache.SetValueInCache("{B2873B18-1954-424D-8AA4-424DE7632ADF}", node, val);
			}
		}

		internal static int GetCustomEndEffectTool(Raltevio.ComponentBasedTree.CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache("{A6A2663D-745D-48EB-AB48-4CEDA9220960}", node);

				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var result = int.Parse(Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{A6A2663D-745D-48EB-AB48-4CEDA9220960}", node));
					Cache.SetValueInCache("{A6A2663D-745D-48EB-AB48-4CEDA9220960}", node, result);
					return result;
				}

			}

			return int.Parse(Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{A6A2663D-745D-48EB-AB48-4CEDA9220960}", node));
		}

		internal static void SetCustomEndEffectTool(Raltevio.ComponentBasedTree.CbtNode node, string value, bool useCache = true)
		{
			Raltevio.Rise.ApplicationLayer.ExternalMenu.ExternalMenuManager.SetUserValueForProcessor(node, "{A6A2663D-745D-48EB-AB48-4CEDA9220960}", value);

			if (useCache)
			{
				var val = System.Convert.ToInt32(value);
				Cache.SetValueInCache("{A6A2663D-745D-48EB-AB48-4CEDA9220960}", node, val);
			}
		}

		/// <summary>
		/// Empties the cache for every node and key at once, so the next cached read of each
		/// setting goes back to the manager.
		/// </summary>
		internal static void ClearCache()
		{
			Cache.Clear();
		}

		/// <summary>
		/// Static, so a single cache instance serves all nodes and calls, with entries told apart
		/// by key string and node.
		/// </summary>
		private static readonly Raltevio.Rise.ApplicationLayer.ExternalMenu.SmsValueCache Cache = new Raltevio.Rise.ApplicationLayer.ExternalMenu.SmsValueCache();
	}
}
