/*
 * Reads and writes Denso motion settings held by ExternalMenuManager for a given CbtNode, with one
 * fixed key string per setting, grouped into joint, linear and circular motion. Each getter
 * fetches the stored text and parses it with int.Parse or bool.Parse, and by default keeps the
 * typed result in one static SmsValueCache shared by every setting and node. Each setter writes
 * the text first. When useCache is true, it then puts the typed value into that same cache, so
 * later cached reads skip the store. Writes made with useCache false leave any entry already
 * cached for that key and node as it was, and only ClearCache empties the cache.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Denso.Default.DeviceMenus.MotionSettings
{
    /// <summary>
    /// Static class to access Denso TP Processor Motion Settings values in SMS.
    /// </summary>
    internal static class DensoMotionSettings
    {
        /// <summary>
        /// Static, so cached entries persist across calls until ClearCache runs. Every getter and
        /// setter passes both its setting key and the node to it.
        /// </summary>
        static readonly SmsValueCache Cache = new SmsValueCache();

        #region [General Controls]

		/// <summary>
		/// Asks ExternalMenuManager whether the menu with this fixed id is loaded for the node. The
		/// answer is fetched on every call and never goes through the cache.
		/// </summary>
		internal static bool IsLoaded(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuLoaded("DM_DensoMotionSettings_6FE073CF", node);
		}

		/// <summary>
		/// Uses the same menu id as IsLoaded and, like it, bypasses the cache entirely.
		/// </summary>
		internal static bool IsOverridden(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuOverridden("DM_DensoMotionSettings_6FE073CF", node);
		}
		#endregion

		#region [Joint Motion]
		/// <summary>
		/// Returns the cached int when present. Otherwise it parses the stored text and caches the
		/// result. With useCache false it parses the store every time and leaves the cache alone.
		/// Example: stored text "2" yields 2, and 2 is cached for this node.
		/// </summary>
		internal static int GetJointMotionTerminationType(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{E3984E90-7EC5-447A-8F14-3764E8944BF4}", node);
				// A null result is treated as a miss. Any non-null entry is unboxed directly, so
				// an entry that is not an int would throw InvalidCastException.
				if (value != null)
				{
					return (int)value;
				}
				else
				{
					// int.Parse throws on null, non-numeric or out-of-range text. In that case
					// nothing is cached, and the next call reads the store again.
					var valueP = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E3984E90-7EC5-447A-8F14-3764E8944BF4}", node));
					Cache.SetValueInCache("{E3984E90-7EC5-447A-8F14-3764E8944BF4}", node, valueP);
					return valueP;
				}
			}
			else
			{
				// Uncached path: the cache is neither read nor updated, so later cached calls may
				// still return an entry set earlier.
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E3984E90-7EC5-447A-8F14-3764E8944BF4}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetJointMotionTerminationType.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetJointMotionTerminationType(CbtNode node, string value, bool useCache = true)
		{
			// The text is stored unchanged before any conversion. A non-numeric string is
			// therefore already saved when Convert.ToInt32 throws FormatException, and the cache
			// keeps its previous entry.
			ExternalMenuManager.SetUserValueForProcessor(node, "{E3984E90-7EC5-447A-8F14-3764E8944BF4}", value);
			if (useCache)
			{
				// Convert.ToInt32 maps a null string to 0, and 0 is then what cached reads return.
				var valueConvertedToRelevantType = System.Convert.ToInt32(value);
				Cache.SetValueInCache("{E3984E90-7EC5-447A-8F14-3764E8944BF4}", node, valueConvertedToRelevantType);
			}
		}
		/// <summary>
		/// Same cache-then-store pattern as the termination type, under its own key, but its setter
		/// takes an int rather than text.
		/// </summary>
		internal static int GetCntJointPositioningPathValue(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{591356D7-1BBE-462C-98A0-245326A01AC5}", node);
				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var valueP = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{591356D7-1BBE-462C-98A0-245326A01AC5}", node));
					Cache.SetValueInCache("{591356D7-1BBE-462C-98A0-245326A01AC5}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{591356D7-1BBE-462C-98A0-245326A01AC5}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetCntJointPositioningPathValue.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetCntJointPositioningPathValue(CbtNode node, int value, bool useCache = true)
		{
			// value.ToString() produces the text the getter later reads back with int.Parse. For
			// example, 150 is stored as "150" and read as 150.
			ExternalMenuManager.SetUserValueForProcessor(node, "{591356D7-1BBE-462C-98A0-245326A01AC5}", value.ToString());
			if (useCache)
			{
				// The int is cached as passed, so the cache matches the text just written without
				// a re-read.
				Cache.SetValueInCache("{591356D7-1BBE-462C-98A0-245326A01AC5}", node, value);
			}
		}
		/// <summary>
		/// No range check happens here or in the setter, so whatever integer the store holds is
		/// returned as is.
		/// </summary>
		internal static int GetJointAccelerationAndDecelerationForJointMotion(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{816194ED-0298-4F42-BA6D-ED6E91C2038B}", node);
				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var valueP = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{816194ED-0298-4F42-BA6D-ED6E91C2038B}", node));
					Cache.SetValueInCache("{816194ED-0298-4F42-BA6D-ED6E91C2038B}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{816194ED-0298-4F42-BA6D-ED6E91C2038B}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetJointAccelerationAndDecelerationForJointMotion.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetJointAccelerationAndDecelerationForJointMotion(CbtNode node, int value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "{816194ED-0298-4F42-BA6D-ED6E91C2038B}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{816194ED-0298-4F42-BA6D-ED6E91C2038B}", node, value);
			}
		}
		/// <summary>
		/// On a node, the first cached call costs one store read. Later calls return the cached int
		/// until ClearCache runs or a cached set replaces it.
		/// </summary>
		internal static int GetJointSpeed(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{21414370-1C25-4EA5-A727-BFEB4A6E5E4A}", node);
				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var valueP = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{21414370-1C25-4EA5-A727-BFEB4A6E5E4A}", node));
					Cache.SetValueInCache("{21414370-1C25-4EA5-A727-BFEB4A6E5E4A}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{21414370-1C25-4EA5-A727-BFEB4A6E5E4A}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetJointSpeed.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetJointSpeed(CbtNode node, int value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "{21414370-1C25-4EA5-A727-BFEB4A6E5E4A}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{21414370-1C25-4EA5-A727-BFEB4A6E5E4A}", node, value);
			}
		}
		/// <summary>
		/// Boolean variant: bool.Parse accepts "True" or "False" in any letter case, with
		/// surrounding white space. It throws on anything else, such as "1" or an empty string.
		/// </summary>
		internal static bool GetIsJointAccelerationDecelerationEnabled(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{7457E4CE-A2C3-4869-BFED-A9355F060F99}", node);
				if (value != null)
				{
					// The unboxing cast needs a bool entry, and the matching setter caches a bool,
					// so the two stay consistent.
					return (bool)value;
				}
				else
				{
					var valueP = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{7457E4CE-A2C3-4869-BFED-A9355F060F99}", node));
					Cache.SetValueInCache("{7457E4CE-A2C3-4869-BFED-A9355F060F99}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{7457E4CE-A2C3-4869-BFED-A9355F060F99}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetIsJointAccelerationDecelerationEnabled.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetIsJointAccelerationDecelerationEnabled(CbtNode node, bool value, bool useCache = true)
		{
			// bool.ToString writes "True" or "False", which the getter's bool.Parse reads back. A
			// stored false therefore round-trips as false.
			ExternalMenuManager.SetUserValueForProcessor(node, "{7457E4CE-A2C3-4869-BFED-A9355F060F99}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{7457E4CE-A2C3-4869-BFED-A9355F060F99}", node, value);
			}
		}
		#endregion

		#region [Linear Motion]
		/// <summary>
		/// The linear group repeats the joint group with its own keys. The termination type again
		/// returns an int even though its setter takes text.
		/// </summary>
		internal static int GetLinearMotionTerminationType(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{FC24FAE8-1AC4-459E-A142-C05599083081}", node);
				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var valueP = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{FC24FAE8-1AC4-459E-A142-C05599083081}", node));
					Cache.SetValueInCache("{FC24FAE8-1AC4-459E-A142-C05599083081}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{FC24FAE8-1AC4-459E-A142-C05599083081}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetLinearMotionTerminationType.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetLinearMotionTerminationType(CbtNode node, string value, bool useCache = true)
		{
			// Same order as the joint termination setter: store first, conversion second. After a
			// FormatException the store holds the new text while the cache keeps its previous
			// entry.
			ExternalMenuManager.SetUserValueForProcessor(node, "{FC24FAE8-1AC4-459E-A142-C05599083081}", value);
			if (useCache)
			{
				var valueConvertedToRelevantType = System.Convert.ToInt32(value);
				Cache.SetValueInCache("{FC24FAE8-1AC4-459E-A142-C05599083081}", node, valueConvertedToRelevantType);
			}
		}
		/// <summary>
		/// A parse failure on a cache miss propagates to the caller without caching anything for
		/// this node.
		/// </summary>
		internal static int GetCntLinearPositioningPathValue(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{B115B0CA-4337-4958-9E48-3C779B93114D}", node);
				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var valueP = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{B115B0CA-4337-4958-9E48-3C779B93114D}", node));
					Cache.SetValueInCache("{B115B0CA-4337-4958-9E48-3C779B93114D}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{B115B0CA-4337-4958-9E48-3C779B93114D}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetCntLinearPositioningPathValue.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetCntLinearPositioningPathValue(CbtNode node, int value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "{B115B0CA-4337-4958-9E48-3C779B93114D}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{B115B0CA-4337-4958-9E48-3C779B93114D}", node, value);
			}
		}
		/// <summary>
		/// Has its own key, separate from the joint-motion and circular-motion variants, so each
		/// motion type keeps its own value per node.
		/// </summary>
		internal static int GetJointAccelerationAndDecelerationForLinearMotion(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{5A52DFD3-E5B1-49CB-8FD6-6FEB9362558E}", node);
				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var valueP = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{5A52DFD3-E5B1-49CB-8FD6-6FEB9362558E}", node));
					Cache.SetValueInCache("{5A52DFD3-E5B1-49CB-8FD6-6FEB9362558E}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{5A52DFD3-E5B1-49CB-8FD6-6FEB9362558E}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetJointAccelerationAndDecelerationForLinearMotion.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetJointAccelerationAndDecelerationForLinearMotion(CbtNode node, int value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "{5A52DFD3-E5B1-49CB-8FD6-6FEB9362558E}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{5A52DFD3-E5B1-49CB-8FD6-6FEB9362558E}", node, value);
			}
		}
		/// <summary>
		/// Linear counterpart of the joint enable flag. With useCache false, the store is read and
		/// parsed on every call.
		/// </summary>
		internal static bool GetIsLinearAccelerationDecelerationEnabled(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{9D25C214-CB6A-4F92-8B99-C76C4A333884}", node);
				if (value != null)
				{
					return (bool)value;
				}
				else
				{
					var valueP = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{9D25C214-CB6A-4F92-8B99-C76C4A333884}", node));
					Cache.SetValueInCache("{9D25C214-CB6A-4F92-8B99-C76C4A333884}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{9D25C214-CB6A-4F92-8B99-C76C4A333884}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetIsLinearAccelerationDecelerationEnabled.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetIsLinearAccelerationDecelerationEnabled(CbtNode node, bool value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "{9D25C214-CB6A-4F92-8B99-C76C4A333884}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{9D25C214-CB6A-4F92-8B99-C76C4A333884}", node, value);
			}
		}
		#endregion

		#region [Circular Motion]
		/// <summary>
		/// Circular group, with the same structure as joint and linear. On a cache miss it returns
		/// the int parsed from the store.
		/// </summary>
		internal static int GetCircularMotionTerminationType(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{416F4CB7-B969-4AB5-9E2A-0D2D7C67FEFE}", node);
				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var valueP = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{416F4CB7-B969-4AB5-9E2A-0D2D7C67FEFE}", node));
					Cache.SetValueInCache("{416F4CB7-B969-4AB5-9E2A-0D2D7C67FEFE}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{416F4CB7-B969-4AB5-9E2A-0D2D7C67FEFE}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetCircularMotionTerminationType.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetCircularMotionTerminationType(CbtNode node, string value, bool useCache = true)
		{
			// Written exactly as received. The cache is updated only afterwards, and only when
			// useCache is true.
			ExternalMenuManager.SetUserValueForProcessor(node, "{416F4CB7-B969-4AB5-9E2A-0D2D7C67FEFE}", value);
			if (useCache)
			{
				var valueConvertedToRelevantType = System.Convert.ToInt32(value);
				Cache.SetValueInCache("{416F4CB7-B969-4AB5-9E2A-0D2D7C67FEFE}", node, valueConvertedToRelevantType);
			}
		}
		internal static int GetCntCircularPositioningPathValue(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{4A97F12C-5EED-4C3A-94FF-EAC0D782E925}", node);
				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var valueP = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{4A97F12C-5EED-4C3A-94FF-EAC0D782E925}", node));
					Cache.SetValueInCache("{4A97F12C-5EED-4C3A-94FF-EAC0D782E925}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{4A97F12C-5EED-4C3A-94FF-EAC0D782E925}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetCntCircularPositioningPathValue.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetCntCircularPositioningPathValue(CbtNode node, int value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "{4A97F12C-5EED-4C3A-94FF-EAC0D782E925}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{4A97F12C-5EED-4C3A-94FF-EAC0D782E925}", node, value);
			}
		}
		/// <summary>
		/// Circular variant of the acceleration value, stored and cached under a key distinct from
		/// the other two motion types.
		/// </summary>
		internal static int GetJointAccelerationAndDecelerationForCircularMotion(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{57B40926-7E76-48C4-AE8C-690B5586673C}", node);
				if (value != null)
				{
					return (int)value;
				}
				else
				{
					var valueP = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{57B40926-7E76-48C4-AE8C-690B5586673C}", node));
					Cache.SetValueInCache("{57B40926-7E76-48C4-AE8C-690B5586673C}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{57B40926-7E76-48C4-AE8C-690B5586673C}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetJointAccelerationAndDecelerationForCircularMotion.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetJointAccelerationAndDecelerationForCircularMotion(CbtNode node, int value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "{57B40926-7E76-48C4-AE8C-690B5586673C}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{57B40926-7E76-48C4-AE8C-690B5586673C}", node, value);
			}
		}
		/// <summary>
		/// On a miss, the flag is parsed with bool.Parse and cached as a bool for this node.
		/// </summary>
		internal static bool GetIsCircularAccelerationDecelerationEnabled(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var value = Cache.GetValueFromCache("{AC735B39-DB7F-48FC-862F-7EDCD9B01C83}", node);
				if (value != null)
				{
					return (bool)value;
				}
				else
				{
					var valueP = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{AC735B39-DB7F-48FC-862F-7EDCD9B01C83}", node));
					Cache.SetValueInCache("{AC735B39-DB7F-48FC-862F-7EDCD9B01C83}", node, valueP);
					return valueP;
				}
			}
			else
			{
				return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{AC735B39-DB7F-48FC-862F-7EDCD9B01C83}", node));
			}
		}
		/// <summary>
		/// Sets the value for GetIsCircularAccelerationDecelerationEnabled.
		/// </summary>
		/// <param name="node">The <see cref="CbtNode"/>.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="useCache">if set to <c>true</c> [use cache].</param>
		internal static void SetIsCircularAccelerationDecelerationEnabled(CbtNode node, bool value, bool useCache = true)
		{
			// With useCache false only the store changes. A bool cached earlier for this key and
			// node is still returned by cached reads until ClearCache.
			ExternalMenuManager.SetUserValueForProcessor(node, "{AC735B39-DB7F-48FC-862F-7EDCD9B01C83}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{AC735B39-DB7F-48FC-862F-7EDCD9B01C83}", node, value);
			}
		}
		#endregion

		#region [Cache]
		/// <summary>
		/// Clears the SMS value cache.
		/// </summary>
		internal static void ClearCache()
		{
			// Drops every cached entry for all settings and nodes of this class at once, so the
			// next cached read of each setting goes back to the store. DensoProcessorSwitches has
			// its own static cache, which this does not touch.
			Cache.Clear();
		}
		#endregion
    }
}
