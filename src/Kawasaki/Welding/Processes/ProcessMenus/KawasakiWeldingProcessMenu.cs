/*
 * Reads and writes the welding parameters kept in an external menu on a tree node, turning the
 * menu's stored strings into doubles and back. Each parameter has its own identifier constant, a
 * getter and a setter, and all of them share one static cache keyed by identifier and node. On a
 * cached read, a parsed value is stored so later reads for the same node skip the menu and the
 * parsing. The Kawasaki welding post-processor calls the getters to fill the W1SET and W2SET lines
 * of each new weld condition. ClearCache drops every stored value at once.
 */
using System.Globalization;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise;

namespace Raltevio.Processor.Kawasaki.Welding.Processes.ProcessMenus
{
	/// <summary>
	/// All members are static, so the cached values persist across operations and programs until
	/// ClearCache runs.
	/// </summary>
	internal static class KawasakiWeldingProcessMenu
	{
		/// <summary>
		/// One instance serves every parameter and every node. Within this class, every value put
		/// into it is a double, which is what lets the getters unbox hits with a plain cast.
		/// </summary>
		private static readonly SmsValueCache Cache = new SmsValueCache();

		/*
		 Welding Speed Constants
		*/
		private const string WeldingSpeedIdentifier = "{399377B4-115D-46EA-83A2-38A99E32108C}";

		/// <summary>
		/// Asks ExternalMenuManager whether the menu with this name is loaded on the node.
		/// IsOverridden uses the same name string, so the two must be changed together.
		/// </summary>
		internal static bool IsLoaded(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuLoaded("PM_ProcessMenusKawasakiWelding_MOF24M5U", node);
		}

		/// <summary>
		/// Same menu name as IsLoaded; only the question asked of ExternalMenuManager differs.
		/// </summary>
		internal static bool IsOverridden(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuOverridden("PM_ProcessMenusKawasakiWelding_MOF24M5U", node);
		}

		/// <summary>
		/// With useCache true, a hit returns at once and a miss reads the user's string, parses it
		/// and stores the result. With false, the menu is read and parsed on every call and the
		/// cache is neither read nor written. If Parse throws on a malformed string, nothing is
		/// cached and the exception reaches the caller.
		/// </summary>
		internal static double GetWeldingSpeed(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				// A null result means no entry. A stored 0.0 is a non-null boxed value, so a zero
				// speed still counts as a hit.
				object value = Cache.GetValueFromCache(WeldingSpeedIdentifier, node);
				if (value != null) return (double)value;
				// Parsing uses the invariant culture, so "1.5" reads the same whatever the regional
				// settings are.
				double result = double.Parse(ExternalMenuManager.GetUserValueForProcessor(WeldingSpeedIdentifier, node), CultureInfo.InvariantCulture);
				// Storing only after a successful parse means a failed read never leaves a partial
				// entry behind.
				Cache.SetValueInCache(WeldingSpeedIdentifier, node, result);
				return result;
			}
			// This uncached read does not refresh the cache, so later cached calls can still
			// return an older stored value.
			return double.Parse(ExternalMenuManager.GetUserValueForProcessor(WeldingSpeedIdentifier, node), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The menu is written before the cache. With useCache false, an earlier cached value is
		/// kept, and cached getters keep returning it until ClearCache runs.
		/// </summary>
		internal static void SetWeldingSpeed(CbtNode node, double value, bool useCache = true)
		{
			// Written with the invariant culture's ToString, matching the invariant-culture Parse
			// in the getter.
			ExternalMenuManager.SetUserValueForProcessor(node, WeldingSpeedIdentifier, value.ToString(CultureInfo.InvariantCulture));
			if (useCache) Cache.SetValueInCache(WeldingSpeedIdentifier, node, value);
		}

		/*
		 Welding Current Constants
		*/
		private const string WeldingCurrentIdentifier = "{C170984A-909E-4A89-9406-E8FF4625A5F2}";

		/// <summary>
		/// Same read, parse and cache order as GetWeldingSpeed, keyed by WeldingCurrentIdentifier.
		/// The post-processor places it in slot {2} of the W1SET line.
		/// </summary>
		internal static double GetWeldingCurrent(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache(WeldingCurrentIdentifier, node);
				if (value != null) return (double)value;
				double result = double.Parse(ExternalMenuManager.GetUserValueForProcessor(WeldingCurrentIdentifier, node), CultureInfo.InvariantCulture);
				Cache.SetValueInCache(WeldingCurrentIdentifier, node, result);
				return result;
			}
			return double.Parse(ExternalMenuManager.GetUserValueForProcessor(WeldingCurrentIdentifier, node), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Mirrors SetWeldingSpeed: an invariant-culture string goes to the menu, then the double
		/// goes to the cache when useCache is true.
		/// </summary>
		internal static void SetWeldingCurrent(CbtNode node, double value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, WeldingCurrentIdentifier, value.ToString(CultureInfo.InvariantCulture));
			if (useCache) Cache.SetValueInCache(WeldingCurrentIdentifier, node, value);
		}

		/*
		 Welding Voltage Constants
		*/
		private const string WeldingVoltageIdentifier = "{D8852E03-7A87-442B-BC26-2595EF5D5841}";

		/// <summary>
		/// Same pattern as the other getters. Its value fills slot {3} of the W1SET line.
		/// </summary>
		internal static double GetWeldingVoltage(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache(WeldingVoltageIdentifier, node);
				if (value != null) return (double)value;
				double result = double.Parse(ExternalMenuManager.GetUserValueForProcessor(WeldingVoltageIdentifier, node), CultureInfo.InvariantCulture);
				Cache.SetValueInCache(WeldingVoltageIdentifier, node, result);
				return result;
			}
			return double.Parse(ExternalMenuManager.GetUserValueForProcessor(WeldingVoltageIdentifier, node), CultureInfo.InvariantCulture);
		}

		internal static void SetWeldingVoltage(CbtNode node, double value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, WeldingVoltageIdentifier, value.ToString(CultureInfo.InvariantCulture));
			if (useCache) Cache.SetValueInCache(WeldingVoltageIdentifier, node, value);
		}

		/*
		 Weaving Width Constants
		*/
		private const string WeavingWidthIdentifier = "{3788CCC1-633C-45EA-990F-9A69F0B8AFDA}";

		/// <summary>
		/// Same pattern. It feeds slot {4} of W1SET, right after the voltage.
		/// </summary>
		internal static double GetWeavingWidth(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache(WeavingWidthIdentifier, node);
				if (value != null) return (double)value;
				double result = double.Parse(ExternalMenuManager.GetUserValueForProcessor(WeavingWidthIdentifier, node), CultureInfo.InvariantCulture);
				Cache.SetValueInCache(WeavingWidthIdentifier, node, result);
				return result;
			}
			return double.Parse(ExternalMenuManager.GetUserValueForProcessor(WeavingWidthIdentifier, node), CultureInfo.InvariantCulture);
		}

		internal static void SetWeavingWidth(CbtNode node, double value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, WeavingWidthIdentifier, value.ToString(CultureInfo.InvariantCulture));
			if (useCache) Cache.SetValueInCache(WeavingWidthIdentifier, node, value);
		}

		/*
		 Weaving Frequency Constants
		*/
		private const string WeavingFrequencyIdentifier = "{5DC65E89-A73A-4FA5-B2B8-CAA2C1D79F18}";

		/// <summary>
		/// Same pattern. It feeds slot {5} of W1SET.
		/// </summary>
		internal static double GetWeavingFrequency(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache(WeavingFrequencyIdentifier, node);
				if (value != null) return (double)value;
				double result = double.Parse(ExternalMenuManager.GetUserValueForProcessor(WeavingFrequencyIdentifier, node), CultureInfo.InvariantCulture);
				Cache.SetValueInCache(WeavingFrequencyIdentifier, node, result);
				return result;
			}
			return double.Parse(ExternalMenuManager.GetUserValueForProcessor(WeavingFrequencyIdentifier, node), CultureInfo.InvariantCulture);
		}

		internal static void SetWeavingFrequency(CbtNode node, double value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, WeavingFrequencyIdentifier, value.ToString(CultureInfo.InvariantCulture));
			if (useCache) Cache.SetValueInCache(WeavingFrequencyIdentifier, node, value);
		}

		/*
		 Pattern Number Constants
		*/
		private const string PatternNumberIdentifier = "{048B6A64-C10C-4B94-8D1A-ED1C68ED8B9B}";

		/// <summary>
		/// The value is returned as a double even though it is a count. The post-processor formats
		/// it with the invariant culture, so 2.0 prints as "2" but 2.5 prints as "2.5" in slot {6}
		/// of W1SET.
		/// </summary>
		internal static double GetPatternNumber(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache(PatternNumberIdentifier, node);
				if (value != null) return (double)value;
				double result = double.Parse(ExternalMenuManager.GetUserValueForProcessor(PatternNumberIdentifier, node), CultureInfo.InvariantCulture);
				Cache.SetValueInCache(PatternNumberIdentifier, node, result);
				return result;
			}
			return double.Parse(ExternalMenuManager.GetUserValueForProcessor(PatternNumberIdentifier, node), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Takes a double like the other setters, so a fractional value is stored and later printed
		/// as is.
		/// </summary>
		internal static void SetPatternNumber(CbtNode node, double value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, PatternNumberIdentifier, value.ToString(CultureInfo.InvariantCulture));
			if (useCache) Cache.SetValueInCache(PatternNumberIdentifier, node, value);
		}

		/*
		 Pole Ratio Constants
		*/
		private const string PoleRatioIdentifier = "{FFAA010A-E175-4491-B867-AF801E0029CD}";

		/// <summary>
		/// Same pattern. It fills slot {7}, the last value on the W1SET line.
		/// </summary>
		internal static double GetPoleRatio(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache(PoleRatioIdentifier, node);
				if (value != null) return (double)value;
				double result = double.Parse(ExternalMenuManager.GetUserValueForProcessor(PoleRatioIdentifier, node), CultureInfo.InvariantCulture);
				Cache.SetValueInCache(PoleRatioIdentifier, node, result);
				return result;
			}
			return double.Parse(ExternalMenuManager.GetUserValueForProcessor(PoleRatioIdentifier, node), CultureInfo.InvariantCulture);
		}

		internal static void SetPoleRatio(CbtNode node, double value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, PoleRatioIdentifier, value.ToString(CultureInfo.InvariantCulture));
			if (useCache) Cache.SetValueInCache(PoleRatioIdentifier, node, value);
		}

		/*
		 Arc Spot Time Constants
		*/
		private const string ArcSpotTimeIdentifier = "{D013B5C3-0126-4B11-8DB1-FFA7996B343F}";

		/// <summary>
		/// Same pattern. It fills slot {8}, the first value of the W2SET line.
		/// </summary>
		internal static double GetArcSpotTime(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache(ArcSpotTimeIdentifier, node);
				if (value != null) return (double)value;
				double result = double.Parse(ExternalMenuManager.GetUserValueForProcessor(ArcSpotTimeIdentifier, node), CultureInfo.InvariantCulture);
				Cache.SetValueInCache(ArcSpotTimeIdentifier, node, result);
				return result;
			}
			return double.Parse(ExternalMenuManager.GetUserValueForProcessor(ArcSpotTimeIdentifier, node), CultureInfo.InvariantCulture);
		}

		internal static void SetArcSpotTime(CbtNode node, double value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, ArcSpotTimeIdentifier, value.ToString(CultureInfo.InvariantCulture));
			if (useCache) Cache.SetValueInCache(ArcSpotTimeIdentifier, node, value);
		}

		/*
		 Arc Spot Welding Current Constants
		*/
		private const string ArcSpotWeldingCurrentIdentifier = "{20DFDE78-F33A-494E-A34C-B12EFA28FF5A}";

		/// <summary>
		/// Same pattern. It fills slot {9} of W2SET.
		/// </summary>
		internal static double GetArcSpotWeldingCurrent(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache(ArcSpotWeldingCurrentIdentifier, node);
				if (value != null) return (double)value;
				double result = double.Parse(ExternalMenuManager.GetUserValueForProcessor(ArcSpotWeldingCurrentIdentifier, node), CultureInfo.InvariantCulture);
				Cache.SetValueInCache(ArcSpotWeldingCurrentIdentifier, node, result);
				return result;
			}
			return double.Parse(ExternalMenuManager.GetUserValueForProcessor(ArcSpotWeldingCurrentIdentifier, node), CultureInfo.InvariantCulture);
		}

		internal static void SetArcSpotWeldingCurrent(CbtNode node, double value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, ArcSpotWeldingCurrentIdentifier, value.ToString(CultureInfo.InvariantCulture));
			if (useCache) Cache.SetValueInCache(ArcSpotWeldingCurrentIdentifier, node, value);
		}

		/*
		 Arc Spot Welding Voltage Constants
		*/
		private const string ArcSpotWeldingVoltageIdentifier = "{0728724D-16F7-4547-A2EB-D1CECD2777BA}";

		/// <summary>
		/// Same pattern. It fills slot {10} of W2SET.
		/// </summary>
		internal static double GetArcSpotWeldingVoltage(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache(ArcSpotWeldingVoltageIdentifier, node);
				if (value != null) return (double)value;
				double result = double.Parse(ExternalMenuManager.GetUserValueForProcessor(ArcSpotWeldingVoltageIdentifier, node), CultureInfo.InvariantCulture);
				Cache.SetValueInCache(ArcSpotWeldingVoltageIdentifier, node, result);
				return result;
			}
			return double.Parse(ExternalMenuManager.GetUserValueForProcessor(ArcSpotWeldingVoltageIdentifier, node), CultureInfo.InvariantCulture);
		}

		internal static void SetArcSpotWeldingVoltage(CbtNode node, double value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, ArcSpotWeldingVoltageIdentifier, value.ToString(CultureInfo.InvariantCulture));
			if (useCache) Cache.SetValueInCache(ArcSpotWeldingVoltageIdentifier, node, value);
		}

		/*
		 Arc Spot Pole Ratio Constants
		*/
		private const string ArcSpotPoleRatioIdentifier = "{644305A6-1354-406F-ADF7-BD76FB40ED62}";

		/// <summary>
		/// Same pattern. It fills slot {11}, the last value of W2SET.
		/// </summary>
		internal static double GetArcSpotPoleRatio(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				object value = Cache.GetValueFromCache(ArcSpotPoleRatioIdentifier, node);
				if (value != null) return (double)value;
				double result = double.Parse(ExternalMenuManager.GetUserValueForProcessor(ArcSpotPoleRatioIdentifier, node), CultureInfo.InvariantCulture);
				Cache.SetValueInCache(ArcSpotPoleRatioIdentifier, node, result);
				return result;
			}
			return double.Parse(ExternalMenuManager.GetUserValueForProcessor(ArcSpotPoleRatioIdentifier, node), CultureInfo.InvariantCulture);
		}

		internal static void SetArcSpotPoleRatio(CbtNode node, double value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, ArcSpotPoleRatioIdentifier, value.ToString(CultureInfo.InvariantCulture));
			if (useCache) Cache.SetValueInCache(ArcSpotPoleRatioIdentifier, node, value);
		}

		/// <summary>
		/// Removes the entries of every parameter for every node. Without it, cached getters keep
		/// returning values stored before a menu change made with useCache false or made outside
		/// this class.
		/// </summary>
		internal static void ClearCache()
		{
			Cache.Clear();
		}
	}
}
