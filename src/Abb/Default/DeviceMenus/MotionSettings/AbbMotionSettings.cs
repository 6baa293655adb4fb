/*
 * Reads and writes the per-node values of one external motion-settings menu. Each value has its
 * own fixed key string, and a typed copy of each value is kept in a single static cache shared by
 * every call. A getter with useCache true returns the cached object when there is one. Otherwise
 * it reads the menu string, parses it to int, double or bool or keeps it as a string, stores the
 * result and returns it. With useCache false a getter reads the menu and leaves the cache alone.
 * Each setter writes the menu string first and then, when useCache is true, stores the typed value
 * under the same key and node; ClearCache is the only shown way to drop cached values.
 */
using System;
using System.Globalization;
using Raltevio.ComponentBasedTree;

using Raltevio.Rise.ApplicationLayer.ExternalMenu;


namespace Raltevio.Processor.Abb.Default.DeviceMenus.MotionSettings
{
internal static class AbbMotionSettings
{
/// <summary>
/// Passes the menu identifier rather than a value key. The answer is not cached, so each call goes
/// to ExternalMenuManager.
/// </summary>
internal static bool IsLoaded(CbtNode node)
{
return ExternalMenuManager.IsExternalMenuLoaded("DM_AbbMotionSettings_3A6D5D77", node);
}
/// <summary>
/// Uses the same menu identifier as IsLoaded and is also uncached.
/// </summary>
internal static bool IsOverridden(CbtNode node)
{
return ExternalMenuManager.IsExternalMenuOverridden("DM_AbbMotionSettings_3A6D5D77", node);
}
/// <summary>
/// The same key string serves as both the menu key and the cache key. The getter and setter of one
/// setting must therefore keep identical strings, or cached reads will never see what the setter
/// stored.
/// </summary>
internal static int GetAbsoluteJointZoneType(CbtNode node, bool useCache = true)
{
if (useCache)
{
// A null result counts as a cache miss. Any other object is unboxed as int, which only works while
// every writer of this key stores a boxed int, as this getter and SetAbsoluteJointZoneType do.
var currentValue = Cache.GetValueFromCache("{C6FC0A91-A623-42C0-889C-BEB942A5FDF6}", node);
if (currentValue != null)
{
return (int)currentValue;
}
// int.Parse throws on a null, empty or non-numeric menu string and on numbers outside the int
// range. When it throws, nothing is cached, so the next cached read tries the menu again.
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{C6FC0A91-A623-42C0-889C-BEB942A5FDF6}", node));
// Stored only after a successful parse. For example, a menu string "3" becomes 3, is cached for
// this node, and every later cached read for the node returns 3 without reading the menu, even if
// the menu changes meanwhile.
Cache.SetValueInCache("{C6FC0A91-A623-42C0-889C-BEB942A5FDF6}", node, valueFromNode);
return valueFromNode;
}
else
{
// Reads and parses the menu on each call without touching the cache. A cached value for this node
// therefore stays as it was and keeps answering cached reads.
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{C6FC0A91-A623-42C0-889C-BEB942A5FDF6}", node));
}
}

/// <summary>
/// The value arrives as a string and is written to the menu unchanged. Only the cached copy is
/// converted to int.
/// </summary>
internal static void SetAbsoluteJointZoneType(CbtNode node, string value, bool useCache = true)
{
    // The menu is written before the conversion. If Convert.ToInt32 then throws on a string such
    // as "abc", the menu already holds "abc" and the cache keeps its previous entry: a cached read
    // returns the old number, while an uncached read fails in int.Parse.
    ExternalMenuManager.SetUserValueForProcessor(node, "{C6FC0A91-A623-42C0-889C-BEB942A5FDF6}", value);
    // With useCache false the cache entry is neither updated nor removed. An int cached earlier
    // for this node is still returned by cached getters after this write.
    if (useCache)
    {
        // Convert.ToInt32 returns 0 for a null string instead of throwing. A null value therefore
        // puts 0 in the cache while the menu receives null.
        var typedValue = Convert.ToInt32(value);
        // Storing the converted int, not the raw string, keeps the (int) cast in the getter valid.
        Cache.SetValueInCache("{C6FC0A91-A623-42C0-889C-BEB942A5FDF6}", node, typedValue);
    }
}
/// <summary>
/// Uses the same cached integer steps as GetAbsoluteJointZoneType, under its own key.
/// </summary>
internal static int GetAbsoluteJointSpeedType(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{80DEAA82-7D33-489A-8480-E12D352A7E1B}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{80DEAA82-7D33-489A-8480-E12D352A7E1B}", node));
Cache.SetValueInCache("{80DEAA82-7D33-489A-8480-E12D352A7E1B}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{80DEAA82-7D33-489A-8480-E12D352A7E1B}", node));
}
}

/// <summary>
/// Same write-then-convert order as SetAbsoluteJointZoneType: a non-numeric string reaches the menu
/// before the conversion throws.
/// </summary>
internal static void SetAbsoluteJointSpeedType(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{80DEAA82-7D33-489A-8480-E12D352A7E1B}", value);
    if (useCache)
    {
        var typedValue = Convert.ToInt32(value);
        Cache.SetValueInCache("{80DEAA82-7D33-489A-8480-E12D352A7E1B}", node, typedValue);
    }
}
/// <summary>
/// The int cast in this getter depends on SetCartesianJointZoneType caching the Convert.ToInt32
/// result rather than the string.
/// </summary>
internal static int GetCartesianJointZoneType(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{129055D2-DC25-4209-8F62-168F6D8CCA8C}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{129055D2-DC25-4209-8F62-168F6D8CCA8C}", node));
Cache.SetValueInCache("{129055D2-DC25-4209-8F62-168F6D8CCA8C}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{129055D2-DC25-4209-8F62-168F6D8CCA8C}", node));
}
}

internal static void SetCartesianJointZoneType(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{129055D2-DC25-4209-8F62-168F6D8CCA8C}", value);
    if (useCache)
    {
        var typedValue = Convert.ToInt32(value);
        Cache.SetValueInCache("{129055D2-DC25-4209-8F62-168F6D8CCA8C}", node, typedValue);
    }
}
/// <summary>
/// Only the first successful cached read per node reaches the menu. After that, the stored int is
/// returned until ClearCache runs or a cached setter replaces it.
/// </summary>
internal static int GetCartesianJointSpeedType(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{1C954804-BBD2-4264-8C0F-5E430BA8AB97}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{1C954804-BBD2-4264-8C0F-5E430BA8AB97}", node));
Cache.SetValueInCache("{1C954804-BBD2-4264-8C0F-5E430BA8AB97}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{1C954804-BBD2-4264-8C0F-5E430BA8AB97}", node));
}
}

/// <summary>
/// A call with useCache false only changes the menu. Follow it with ClearCache, or read with
/// useCache false, to see the new value.
/// </summary>
internal static void SetCartesianJointSpeedType(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{1C954804-BBD2-4264-8C0F-5E430BA8AB97}", value);
    if (useCache)
    {
        var typedValue = Convert.ToInt32(value);
        Cache.SetValueInCache("{1C954804-BBD2-4264-8C0F-5E430BA8AB97}", node, typedValue);
    }
}
/// <summary>
/// An uncached call does not refresh the cache. If a cached read stored 2 and the menu now says 4,
/// this returns 4 with useCache false and still 2 with useCache true.
/// </summary>
internal static int GetLinearZoneType(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{E1C8C12D-4E97-4B9F-9B52-9F4BB6F8F2BC}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E1C8C12D-4E97-4B9F-9B52-9F4BB6F8F2BC}", node));
Cache.SetValueInCache("{E1C8C12D-4E97-4B9F-9B52-9F4BB6F8F2BC}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E1C8C12D-4E97-4B9F-9B52-9F4BB6F8F2BC}", node));
}
}

/// <summary>
/// The string is passed to the menu untouched, so leading zeros or spacing the caller includes,
/// such as "02", stay in the menu even though the cache holds the int 2.
/// </summary>
internal static void SetLinearZoneType(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{E1C8C12D-4E97-4B9F-9B52-9F4BB6F8F2BC}", value);
    if (useCache)
    {
        var typedValue = Convert.ToInt32(value);
        Cache.SetValueInCache("{E1C8C12D-4E97-4B9F-9B52-9F4BB6F8F2BC}", node, typedValue);
    }
}
/// <summary>
/// A parse failure reaches the caller as an exception; no default value is returned.
/// </summary>
internal static int GetLinearSpeedType(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{07C2729B-546D-457C-8854-8763DC370936}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{07C2729B-546D-457C-8854-8763DC370936}", node));
Cache.SetValueInCache("{07C2729B-546D-457C-8854-8763DC370936}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{07C2729B-546D-457C-8854-8763DC370936}", node));
}
}

/// <summary>
/// Same string-in, int-cached pattern as the other type setters.
/// </summary>
internal static void SetLinearSpeedType(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{07C2729B-546D-457C-8854-8763DC370936}", value);
    if (useCache)
    {
        var typedValue = Convert.ToInt32(value);
        Cache.SetValueInCache("{07C2729B-546D-457C-8854-8763DC370936}", node, typedValue);
    }
}
/// <summary>
/// Circular zone type, read with the same cache-then-parse steps as the linear and joint types.
/// </summary>
internal static int GetCircularZoneType(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{02A8139C-E565-4210-A200-21F66377E043}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{02A8139C-E565-4210-A200-21F66377E043}", node));
Cache.SetValueInCache("{02A8139C-E565-4210-A200-21F66377E043}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{02A8139C-E565-4210-A200-21F66377E043}", node));
}
}

/// <summary>
/// Write order as in SetAbsoluteJointZoneType: menu first, then the Convert step and cache.
/// </summary>
internal static void SetCircularZoneType(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{02A8139C-E565-4210-A200-21F66377E043}", value);
    if (useCache)
    {
        var typedValue = Convert.ToInt32(value);
        Cache.SetValueInCache("{02A8139C-E565-4210-A200-21F66377E043}", node, typedValue);
    }
}
/// <summary>
/// Circular speed type; parse and cache behave as in GetAbsoluteJointZoneType.
/// </summary>
internal static int GetCircularSpeedType(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{95FCF498-C15F-449F-92CD-EEE6965E6107}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{95FCF498-C15F-449F-92CD-EEE6965E6107}", node));
Cache.SetValueInCache("{95FCF498-C15F-449F-92CD-EEE6965E6107}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{95FCF498-C15F-449F-92CD-EEE6965E6107}", node));
}
}

internal static void SetCircularSpeedType(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{95FCF498-C15F-449F-92CD-EEE6965E6107}", value);
    if (useCache)
    {
        var typedValue = Convert.ToInt32(value);
        Cache.SetValueInCache("{95FCF498-C15F-449F-92CD-EEE6965E6107}", node, typedValue);
    }
}
/// <summary>
/// String setting with no parsing, so the menu string is returned as it stands, an empty string
/// included. A null from the menu is handed to the cache but still counts as a miss on the next
/// cached read, which then goes to the menu again.
/// </summary>
internal static string GetSpeedDataCustomVariableNameForAbsoluteJointMotion(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{8BC67C8E-7902-4F10-9558-D874F19FA12A}", node);
if (currentValue != null)
{
// The string cast holds while this getter and its setter are the only writers of this key, since
// both store strings.
return (string)currentValue;
}
var valueFromNode = ExternalMenuManager.GetUserValueForProcessor("{8BC67C8E-7902-4F10-9558-D874F19FA12A}", node);
Cache.SetValueInCache("{8BC67C8E-7902-4F10-9558-D874F19FA12A}", node, valueFromNode);
return valueFromNode;
}
else
{
return ExternalMenuManager.GetUserValueForProcessor("{8BC67C8E-7902-4F10-9558-D874F19FA12A}", node);
}
}

/// <summary>
/// The exact string written to the menu is also cached, with no conversion in between, so these two
/// stores cannot disagree.
/// </summary>
internal static void SetSpeedDataCustomVariableNameForAbsoluteJointMotion(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{8BC67C8E-7902-4F10-9558-D874F19FA12A}", value);
    if (useCache)
    {
        Cache.SetValueInCache("{8BC67C8E-7902-4F10-9558-D874F19FA12A}", node, value);
    }
}
/// <summary>
/// Same string pattern as GetSpeedDataCustomVariableNameForAbsoluteJointMotion, under its own key.
/// </summary>
internal static string GetSpeedDataCustomVariableNameForCartesianJointMotion(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{1F638E15-2D07-43FF-B764-D2AAD399220F}", node);
if (currentValue != null)
{
return (string)currentValue;
}
var valueFromNode = ExternalMenuManager.GetUserValueForProcessor("{1F638E15-2D07-43FF-B764-D2AAD399220F}", node);
Cache.SetValueInCache("{1F638E15-2D07-43FF-B764-D2AAD399220F}", node, valueFromNode);
return valueFromNode;
}
else
{
return ExternalMenuManager.GetUserValueForProcessor("{1F638E15-2D07-43FF-B764-D2AAD399220F}", node);
}
}

/// <summary>
/// With useCache false an earlier cached name for this node remains what cached reads return.
/// </summary>
internal static void SetSpeedDataCustomVariableNameForCartesianJointMotion(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{1F638E15-2D07-43FF-B764-D2AAD399220F}", value);
    if (useCache)
    {
        Cache.SetValueInCache("{1F638E15-2D07-43FF-B764-D2AAD399220F}", node, value);
    }
}
/// <summary>
/// String setting for linear moves; a null menu value is never served from the cache, as null
/// counts as a miss.
/// </summary>
internal static string GetSpeedDataCustomVariableNameForLinearMotion(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{E772EDBE-8C82-46E4-965D-5D968E2299E0}", node);
if (currentValue != null)
{
return (string)currentValue;
}
var valueFromNode = ExternalMenuManager.GetUserValueForProcessor("{E772EDBE-8C82-46E4-965D-5D968E2299E0}", node);
Cache.SetValueInCache("{E772EDBE-8C82-46E4-965D-5D968E2299E0}", node, valueFromNode);
return valueFromNode;
}
else
{
return ExternalMenuManager.GetUserValueForProcessor("{E772EDBE-8C82-46E4-965D-5D968E2299E0}", node);
}
}

internal static void SetSpeedDataCustomVariableNameForLinearMotion(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{E772EDBE-8C82-46E4-965D-5D968E2299E0}", value);
    if (useCache)
    {
        Cache.SetValueInCache("{E772EDBE-8C82-46E4-965D-5D968E2299E0}", node, value);
    }
}
/// <summary>
/// Same string read as the other speed-data variable names, under the circular key.
/// </summary>
internal static string GetSpeedDataCustomVariableNameForCircularMotion(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{564F51A2-4579-443C-A9C3-333AD0F7B087}", node);
if (currentValue != null)
{
return (string)currentValue;
}
var valueFromNode = ExternalMenuManager.GetUserValueForProcessor("{564F51A2-4579-443C-A9C3-333AD0F7B087}", node);
Cache.SetValueInCache("{564F51A2-4579-443C-A9C3-333AD0F7B087}", node, valueFromNode);
return valueFromNode;
}
else
{
return ExternalMenuManager.GetUserValueForProcessor("{564F51A2-4579-443C-A9C3-333AD0F7B087}", node);
}
}

internal static void SetSpeedDataCustomVariableNameForCircularMotion(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{564F51A2-4579-443C-A9C3-333AD0F7B087}", value);
    if (useCache)
    {
        Cache.SetValueInCache("{564F51A2-4579-443C-A9C3-333AD0F7B087}", node, value);
    }
}
/// <summary>
/// String zone-data variable name, cached and read like the speed-data names.
/// </summary>
internal static string GetZoneDataCustomVariableName(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{DE577044-24B3-475F-82B6-078BB4BEA3F9}", node);
if (currentValue != null)
{
return (string)currentValue;
}
var valueFromNode = ExternalMenuManager.GetUserValueForProcessor("{DE577044-24B3-475F-82B6-078BB4BEA3F9}", node);
Cache.SetValueInCache("{DE577044-24B3-475F-82B6-078BB4BEA3F9}", node, valueFromNode);
return valueFromNode;
}
else
{
return ExternalMenuManager.GetUserValueForProcessor("{DE577044-24B3-475F-82B6-078BB4BEA3F9}", node);
}
}

/// <summary>
/// Writes menu and cache with the same string, as the other name setters do.
/// </summary>
internal static void SetZoneDataCustomVariableName(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{DE577044-24B3-475F-82B6-078BB4BEA3F9}", value);
    if (useCache)
    {
        Cache.SetValueInCache("{DE577044-24B3-475F-82B6-078BB4BEA3F9}", node, value);
    }
}
/// <summary>
/// Cached double setting. The cast below expects a boxed double, which both the parse here and
/// SetZoneDataCustomTcpPathSize store.
/// </summary>
internal static double GetZoneDataCustomTcpPathSize(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{77388DF1-FCC5-471A-8350-8E80ADD634B1}", node);
if (currentValue != null)
{
return (double)currentValue;
}
// double.Parse uses the invariant culture. A string written by the setter, such as "2.5", parses
// the same under a culture whose decimal separator is a comma as under one that expects a period.
var valueFromNode = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{77388DF1-FCC5-471A-8350-8E80ADD634B1}", node), CultureInfo.InvariantCulture);
// Cached only after double.Parse succeeds; on null or unparseable input it throws and the cache
// stays unchanged.
Cache.SetValueInCache("{77388DF1-FCC5-471A-8350-8E80ADD634B1}", node, valueFromNode);
return valueFromNode;
}
else
{
// Under the invariant culture a comma is a group separator, which double.Parse accepts by default.
// A menu string such as "1,5" therefore parses as 15, not 1.5.
return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{77388DF1-FCC5-471A-8350-8E80ADD634B1}", node), CultureInfo.InvariantCulture);
}
}

/// <summary>
/// Takes a double rather than a string, so no conversion step sits between the menu write and the
/// cache write.
/// </summary>
internal static void SetZoneDataCustomTcpPathSize(CbtNode node, double value, bool useCache = true)
{
    // value.ToString also formats with the invariant culture, so the menu string round-trips
    // through the getter whatever culture the reading and writing run under. For example, 2.5 is
    // written as "2.5" under German settings too. The cache stores the double itself.
    ExternalMenuManager.SetUserValueForProcessor(node, "{77388DF1-FCC5-471A-8350-8E80ADD634B1}", value.ToString(CultureInfo.InvariantCulture));
    if (useCache)
    {
        // The cache holds the exact double passed in. A cached read returns it without a string
        // round trip, while an uncached read returns whatever the menu string parses to.
        Cache.SetValueInCache("{77388DF1-FCC5-471A-8350-8E80ADD634B1}", node, value);
    }
}
/// <summary>
/// Double setting read with the same cache-then-invariant-parse steps as the TCP path size.
/// </summary>
internal static double GetZoneDataCustomReorientationPathSize(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{4B6DFDB1-23C5-4499-B7D9-274CB766126E}", node);
if (currentValue != null)
{
return (double)currentValue;
}
// This follows the same invariant-culture double parse as GetZoneDataCustomTcpPathSize.
var valueFromNode = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{4B6DFDB1-23C5-4499-B7D9-274CB766126E}", node), CultureInfo.InvariantCulture);
Cache.SetValueInCache("{4B6DFDB1-23C5-4499-B7D9-274CB766126E}", node, valueFromNode);
return valueFromNode;
}
else
{
return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{4B6DFDB1-23C5-4499-B7D9-274CB766126E}", node), CultureInfo.InvariantCulture);
}
}

/// <summary>
/// Stores the same double in the cache that it formats for the menu.
/// </summary>
internal static void SetZoneDataCustomReorientationPathSize(CbtNode node, double value, bool useCache = true)
{
    // The value is formatted with the invariant culture, as in SetZoneDataCustomTcpPathSize.
    ExternalMenuManager.SetUserValueForProcessor(node, "{4B6DFDB1-23C5-4499-B7D9-274CB766126E}", value.ToString(CultureInfo.InvariantCulture));
    if (useCache)
    {
        Cache.SetValueInCache("{4B6DFDB1-23C5-4499-B7D9-274CB766126E}", node, value);
    }
}
/// <summary>
/// Another cached double; a cached entry here must be a boxed double for the cast to succeed.
/// </summary>
internal static double GetZoneDataCustomExternalAxesPathSize(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{F794F859-293C-4B9C-AA5D-B71FFEB01316}", node);
if (currentValue != null)
{
return (double)currentValue;
}
// This follows the same invariant-culture double parse as GetZoneDataCustomTcpPathSize.
var valueFromNode = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{F794F859-293C-4B9C-AA5D-B71FFEB01316}", node), CultureInfo.InvariantCulture);
Cache.SetValueInCache("{F794F859-293C-4B9C-AA5D-B71FFEB01316}", node, valueFromNode);
return valueFromNode;
}
else
{
return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{F794F859-293C-4B9C-AA5D-B71FFEB01316}", node), CultureInfo.InvariantCulture);
}
}

/// <summary>
/// As with the other double setters, useCache false leaves any earlier cached value in place.
/// </summary>
internal static void SetZoneDataCustomExternalAxesPathSize(CbtNode node, double value, bool useCache = true)
{
    // The value is formatted with the invariant culture, as in SetZoneDataCustomTcpPathSize.
    ExternalMenuManager.SetUserValueForProcessor(node, "{F794F859-293C-4B9C-AA5D-B71FFEB01316}", value.ToString(CultureInfo.InvariantCulture));
    if (useCache)
    {
        Cache.SetValueInCache("{F794F859-293C-4B9C-AA5D-B71FFEB01316}", node, value);
    }
}
/// <summary>
/// Double setting with its own key; otherwise identical steps to GetZoneDataCustomTcpPathSize.
/// </summary>
internal static double GetZoneDataCustomReorientationSize(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{4B3E738A-C241-44FB-B756-627B11DABB82}", node);
if (currentValue != null)
{
return (double)currentValue;
}
// This follows the same invariant-culture double parse as GetZoneDataCustomTcpPathSize.
var valueFromNode = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{4B3E738A-C241-44FB-B756-627B11DABB82}", node), CultureInfo.InvariantCulture);
Cache.SetValueInCache("{4B3E738A-C241-44FB-B756-627B11DABB82}", node, valueFromNode);
return valueFromNode;
}
else
{
return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{4B3E738A-C241-44FB-B756-627B11DABB82}", node), CultureInfo.InvariantCulture);
}
}

internal static void SetZoneDataCustomReorientationSize(CbtNode node, double value, bool useCache = true)
{
    // The value is formatted with the invariant culture, as in SetZoneDataCustomTcpPathSize.
    ExternalMenuManager.SetUserValueForProcessor(node, "{4B3E738A-C241-44FB-B756-627B11DABB82}", value.ToString(CultureInfo.InvariantCulture));
    if (useCache)
    {
        Cache.SetValueInCache("{4B3E738A-C241-44FB-B756-627B11DABB82}", node, value);
    }
}
/// <summary>
/// Same cached double read, for the linear external-axes size key.
/// </summary>
internal static double GetZoneDataCustomLinearExternalAxesSize(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{83D77CFA-024C-4C70-974A-99E7B14D1BF1}", node);
if (currentValue != null)
{
return (double)currentValue;
}
// This follows the same invariant-culture double parse as GetZoneDataCustomTcpPathSize.
var valueFromNode = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{83D77CFA-024C-4C70-974A-99E7B14D1BF1}", node), CultureInfo.InvariantCulture);
Cache.SetValueInCache("{83D77CFA-024C-4C70-974A-99E7B14D1BF1}", node, valueFromNode);
return valueFromNode;
}
else
{
return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{83D77CFA-024C-4C70-974A-99E7B14D1BF1}", node), CultureInfo.InvariantCulture);
}
}

internal static void SetZoneDataCustomLinearExternalAxesSize(CbtNode node, double value, bool useCache = true)
{
    // The value is formatted with the invariant culture, as in SetZoneDataCustomTcpPathSize.
    ExternalMenuManager.SetUserValueForProcessor(node, "{83D77CFA-024C-4C70-974A-99E7B14D1BF1}", value.ToString(CultureInfo.InvariantCulture));
    if (useCache)
    {
        Cache.SetValueInCache("{83D77CFA-024C-4C70-974A-99E7B14D1BF1}", node, value);
    }
}
/// <summary>
/// Same cached double read, for the rotary external-axes size key.
/// </summary>
internal static double GetZoneDataCustomRotaryExternalAxesSize(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{240E3EFF-5004-4C8B-B03D-EA25AB85A10B}", node);
if (currentValue != null)
{
return (double)currentValue;
}
// This follows the same invariant-culture double parse as GetZoneDataCustomTcpPathSize.
var valueFromNode = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{240E3EFF-5004-4C8B-B03D-EA25AB85A10B}", node), CultureInfo.InvariantCulture);
Cache.SetValueInCache("{240E3EFF-5004-4C8B-B03D-EA25AB85A10B}", node, valueFromNode);
return valueFromNode;
}
else
{
return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{240E3EFF-5004-4C8B-B03D-EA25AB85A10B}", node), CultureInfo.InvariantCulture);
}
}

/// <summary>
/// Writes the invariant string to the menu, then caches the double when useCache is true.
/// </summary>
internal static void SetZoneDataCustomRotaryExternalAxesSize(CbtNode node, double value, bool useCache = true)
{
    // The value is formatted with the invariant culture, as in SetZoneDataCustomTcpPathSize.
    ExternalMenuManager.SetUserValueForProcessor(node, "{240E3EFF-5004-4C8B-B03D-EA25AB85A10B}", value.ToString(CultureInfo.InvariantCulture));
    if (useCache)
    {
        Cache.SetValueInCache("{240E3EFF-5004-4C8B-B03D-EA25AB85A10B}", node, value);
    }
}
/// <summary>
/// Integer setting whose setter takes an int. int.Parse reads back what value.ToString() writes;
/// for example 150 is written as "150" and read as 150.
/// </summary>
internal static int GetSpeedDataCustomTcpReorientationVelocity(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{25F36576-C9B0-43DD-A118-DDB43580C4B8}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{25F36576-C9B0-43DD-A118-DDB43580C4B8}", node));
Cache.SetValueInCache("{25F36576-C9B0-43DD-A118-DDB43580C4B8}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{25F36576-C9B0-43DD-A118-DDB43580C4B8}", node));
}
}

/// <summary>
/// The cached entry is the int argument itself, so no Convert step is needed before caching.
/// </summary>
internal static void SetSpeedDataCustomTcpReorientationVelocity(CbtNode node, int value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{25F36576-C9B0-43DD-A118-DDB43580C4B8}", value.ToString());
    if (useCache)
    {
        Cache.SetValueInCache("{25F36576-C9B0-43DD-A118-DDB43580C4B8}", node, value);
    }
}
/// <summary>
/// Same integer read as GetSpeedDataCustomTcpReorientationVelocity, under its own key.
/// </summary>
internal static int GetSpeedDataCustomExternalAxesLinearVelocity(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{49F39513-64FE-45A9-9E99-759EAD6CA3EC}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{49F39513-64FE-45A9-9E99-759EAD6CA3EC}", node));
Cache.SetValueInCache("{49F39513-64FE-45A9-9E99-759EAD6CA3EC}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{49F39513-64FE-45A9-9E99-759EAD6CA3EC}", node));
}
}

internal static void SetSpeedDataCustomExternalAxesLinearVelocity(CbtNode node, int value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{49F39513-64FE-45A9-9E99-759EAD6CA3EC}", value.ToString());
    if (useCache)
    {
        Cache.SetValueInCache("{49F39513-64FE-45A9-9E99-759EAD6CA3EC}", node, value);
    }
}
/// <summary>
/// Integer velocity setting read with the same cache-then-parse steps.
/// </summary>
internal static int GetSpeedDataCustomExternalAxesRotationalVelocity(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{F51DB162-F24A-483D-BD33-AA14AF2DD50C}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{F51DB162-F24A-483D-BD33-AA14AF2DD50C}", node));
Cache.SetValueInCache("{F51DB162-F24A-483D-BD33-AA14AF2DD50C}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{F51DB162-F24A-483D-BD33-AA14AF2DD50C}", node));
}
}

internal static void SetSpeedDataCustomExternalAxesRotationalVelocity(CbtNode node, int value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{F51DB162-F24A-483D-BD33-AA14AF2DD50C}", value.ToString());
    if (useCache)
    {
        Cache.SetValueInCache("{F51DB162-F24A-483D-BD33-AA14AF2DD50C}", node, value);
    }
}
/// <summary>
/// Boolean setting. bool.Parse accepts "True" or "False" in any letter case and throws on anything
/// else, such as "1" or an empty string; nothing is cached then.
/// </summary>
internal static bool GetIsSingularityAvoidanceControlEnabled(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{32289A34-28FA-4C1E-B43B-27B2D3D14299}", node);
if (currentValue != null)
{
// Unboxing requires a cached bool, which both this getter and its setter store.
return (bool)currentValue;
}
var valueFromNode = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{32289A34-28FA-4C1E-B43B-27B2D3D14299}", node));
Cache.SetValueInCache("{32289A34-28FA-4C1E-B43B-27B2D3D14299}", node, valueFromNode);
return valueFromNode;
}
else
{
return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{32289A34-28FA-4C1E-B43B-27B2D3D14299}", node));
}
}

/// <summary>
/// bool.ToString writes "True" or "False", which bool.Parse in the getter reads back, so values
/// written here also survive uncached reads.
/// </summary>
internal static void SetIsSingularityAvoidanceControlEnabled(CbtNode node, bool value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{32289A34-28FA-4C1E-B43B-27B2D3D14299}", value.ToString());
    if (useCache)
    {
        Cache.SetValueInCache("{32289A34-28FA-4C1E-B43B-27B2D3D14299}", node, value);
    }
}
/// <summary>
/// Integer type setting whose setter takes a string, like the zone and speed types.
/// </summary>
internal static int GetSingularityAvoidanceControlType(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{1D54D4CC-554A-4D23-9DF6-84EBD08AC75F}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{1D54D4CC-554A-4D23-9DF6-84EBD08AC75F}", node));
Cache.SetValueInCache("{1D54D4CC-554A-4D23-9DF6-84EBD08AC75F}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{1D54D4CC-554A-4D23-9DF6-84EBD08AC75F}", node));
}
}

/// <summary>
/// A non-numeric string reaches the menu before Convert.ToInt32 throws, and null caches 0.
/// </summary>
internal static void SetSingularityAvoidanceControlType(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{1D54D4CC-554A-4D23-9DF6-84EBD08AC75F}", value);
    if (useCache)
    {
        var typedValue = Convert.ToInt32(value);
        Cache.SetValueInCache("{1D54D4CC-554A-4D23-9DF6-84EBD08AC75F}", node, typedValue);
    }
}
/// <summary>
/// Boolean read with the same parse and cache rules as GetIsSingularityAvoidanceControlEnabled.
/// </summary>
internal static bool GetIsJointConfigurationMonitoringEnabled(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{18534DF4-692B-4181-AFC2-02159ABFA89F}", node);
if (currentValue != null)
{
return (bool)currentValue;
}
var valueFromNode = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{18534DF4-692B-4181-AFC2-02159ABFA89F}", node));
Cache.SetValueInCache("{18534DF4-692B-4181-AFC2-02159ABFA89F}", node, valueFromNode);
return valueFromNode;
}
else
{
return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{18534DF4-692B-4181-AFC2-02159ABFA89F}", node));
}
}

internal static void SetIsJointConfigurationMonitoringEnabled(CbtNode node, bool value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{18534DF4-692B-4181-AFC2-02159ABFA89F}", value.ToString());
    if (useCache)
    {
        Cache.SetValueInCache("{18534DF4-692B-4181-AFC2-02159ABFA89F}", node, value);
    }
}
/// <summary>
/// Integer status setting; the setter takes a string and caches its Convert.ToInt32 result.
/// </summary>
internal static int GetJointConfigurationMonitoringStatus(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{91A5B977-CF90-4630-B4AC-058E3AEC98D3}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{91A5B977-CF90-4630-B4AC-058E3AEC98D3}", node));
Cache.SetValueInCache("{91A5B977-CF90-4630-B4AC-058E3AEC98D3}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{91A5B977-CF90-4630-B4AC-058E3AEC98D3}", node));
}
}

internal static void SetJointConfigurationMonitoringStatus(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{91A5B977-CF90-4630-B4AC-058E3AEC98D3}", value);
    if (useCache)
    {
        var typedValue = Convert.ToInt32(value);
        Cache.SetValueInCache("{91A5B977-CF90-4630-B4AC-058E3AEC98D3}", node, typedValue);
    }
}
/// <summary>
/// Integer location setting with the same string-setter pattern.
/// </summary>
internal static int GetJointConfigurationMonitoringLocation(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{D7D07A41-D000-41AE-876D-595710616FDB}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D7D07A41-D000-41AE-876D-595710616FDB}", node));
Cache.SetValueInCache("{D7D07A41-D000-41AE-876D-595710616FDB}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D7D07A41-D000-41AE-876D-595710616FDB}", node));
}
}

internal static void SetJointConfigurationMonitoringLocation(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{D7D07A41-D000-41AE-876D-595710616FDB}", value);
    if (useCache)
    {
        var typedValue = Convert.ToInt32(value);
        Cache.SetValueInCache("{D7D07A41-D000-41AE-876D-595710616FDB}", node, typedValue);
    }
}
/// <summary>
/// Boolean read for linear configuration monitoring, cached per node like the joint one.
/// </summary>
internal static bool GetIsLinearConfigurationMonitoringEnabled(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{29A1FF9B-C101-4E30-8091-1D2D90019DA2}", node);
if (currentValue != null)
{
return (bool)currentValue;
}
var valueFromNode = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{29A1FF9B-C101-4E30-8091-1D2D90019DA2}", node));
Cache.SetValueInCache("{29A1FF9B-C101-4E30-8091-1D2D90019DA2}", node, valueFromNode);
return valueFromNode;
}
else
{
return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{29A1FF9B-C101-4E30-8091-1D2D90019DA2}", node));
}
}

internal static void SetIsLinearConfigurationMonitoringEnabled(CbtNode node, bool value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{29A1FF9B-C101-4E30-8091-1D2D90019DA2}", value.ToString());
    if (useCache)
    {
        Cache.SetValueInCache("{29A1FF9B-C101-4E30-8091-1D2D90019DA2}", node, value);
    }
}
/// <summary>
/// Integer status for linear configuration monitoring, parsed with int.Parse.
/// </summary>
internal static int GetLinearConfigurationMonitoringStatus(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{3613A197-4116-492D-B995-4E818CDF19E2}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{3613A197-4116-492D-B995-4E818CDF19E2}", node));
Cache.SetValueInCache("{3613A197-4116-492D-B995-4E818CDF19E2}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{3613A197-4116-492D-B995-4E818CDF19E2}", node));
}
}

internal static void SetLinearConfigurationMonitoringStatus(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{3613A197-4116-492D-B995-4E818CDF19E2}", value);
    if (useCache)
    {
        var typedValue = Convert.ToInt32(value);
        Cache.SetValueInCache("{3613A197-4116-492D-B995-4E818CDF19E2}", node, typedValue);
    }
}
/// <summary>
/// Integer location for linear monitoring; the cast requires a boxed int in the cache.
/// </summary>
internal static int GetLinearConfigurationMonitoringLocation(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{C1BEC6A3-84F8-4034-AF39-CE4915AADDB6}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{C1BEC6A3-84F8-4034-AF39-CE4915AADDB6}", node));
Cache.SetValueInCache("{C1BEC6A3-84F8-4034-AF39-CE4915AADDB6}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{C1BEC6A3-84F8-4034-AF39-CE4915AADDB6}", node));
}
}

internal static void SetLinearConfigurationMonitoringLocation(CbtNode node, string value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{C1BEC6A3-84F8-4034-AF39-CE4915AADDB6}", value);
    if (useCache)
    {
        var typedValue = Convert.ToInt32(value);
        Cache.SetValueInCache("{C1BEC6A3-84F8-4034-AF39-CE4915AADDB6}", node, typedValue);
    }
}
/// <summary>
/// Boolean override flag, parsed and cached like the other enabled flags.
/// </summary>
internal static bool GetIsAccelerationAndDecelerationOverrideEnabled(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{4A1C872C-68A8-4C38-B204-860CBCE68DA6}", node);
if (currentValue != null)
{
return (bool)currentValue;
}
var valueFromNode = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{4A1C872C-68A8-4C38-B204-860CBCE68DA6}", node));
Cache.SetValueInCache("{4A1C872C-68A8-4C38-B204-860CBCE68DA6}", node, valueFromNode);
return valueFromNode;
}
else
{
return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{4A1C872C-68A8-4C38-B204-860CBCE68DA6}", node));
}
}

internal static void SetIsAccelerationAndDecelerationOverrideEnabled(CbtNode node, bool value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{4A1C872C-68A8-4C38-B204-860CBCE68DA6}", value.ToString());
    if (useCache)
    {
        Cache.SetValueInCache("{4A1C872C-68A8-4C38-B204-860CBCE68DA6}", node, value);
    }
}
/// <summary>
/// Integer setting whose setter takes an int, as with the velocity settings.
/// </summary>
internal static int GetAccelerationAndDecelerationForJointMove(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{C26D4E00-73E1-4501-9B40-9F8441590646}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{C26D4E00-73E1-4501-9B40-9F8441590646}", node));
Cache.SetValueInCache("{C26D4E00-73E1-4501-9B40-9F8441590646}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{C26D4E00-73E1-4501-9B40-9F8441590646}", node));
}
}

internal static void SetAccelerationAndDecelerationForJointMove(CbtNode node, int value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{C26D4E00-73E1-4501-9B40-9F8441590646}", value.ToString());
    if (useCache)
    {
        Cache.SetValueInCache("{C26D4E00-73E1-4501-9B40-9F8441590646}", node, value);
    }
}
/// <summary>
/// Same integer read for the joint-move ramp key.
/// </summary>
internal static int GetAccelerationAndDecelerationRampForJointMove(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{B303CF06-2F26-4B64-BA36-2C7174796DC0}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{B303CF06-2F26-4B64-BA36-2C7174796DC0}", node));
Cache.SetValueInCache("{B303CF06-2F26-4B64-BA36-2C7174796DC0}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{B303CF06-2F26-4B64-BA36-2C7174796DC0}", node));
}
}

internal static void SetAccelerationAndDecelerationRampForJointMove(CbtNode node, int value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{B303CF06-2F26-4B64-BA36-2C7174796DC0}", value.ToString());
    if (useCache)
    {
        Cache.SetValueInCache("{B303CF06-2F26-4B64-BA36-2C7174796DC0}", node, value);
    }
}
/// <summary>
/// Integer read shared by linear and circular moves, under one key.
/// </summary>
internal static int GetAccelerationAndDecelerationForLinearAndCircularMove(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{B05D5A56-1734-4036-9A3B-120D772050C9}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{B05D5A56-1734-4036-9A3B-120D772050C9}", node));
Cache.SetValueInCache("{B05D5A56-1734-4036-9A3B-120D772050C9}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{B05D5A56-1734-4036-9A3B-120D772050C9}", node));
}
}

internal static void SetAccelerationAndDecelerationForLinearAndCircularMove(CbtNode node, int value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{B05D5A56-1734-4036-9A3B-120D772050C9}", value.ToString());
    if (useCache)
    {
        Cache.SetValueInCache("{B05D5A56-1734-4036-9A3B-120D772050C9}", node, value);
    }
}
/// <summary>
/// Ramp value for linear and circular moves, read with the same integer steps.
/// </summary>
internal static int GetAccelerationAndDecelerationRampForLinearAndCircularMove(CbtNode node, bool useCache = true)
{
if (useCache)
{
var currentValue = Cache.GetValueFromCache("{D5E34C95-C219-4DFE-BFDB-99DA3ECD0A76}", node);
if (currentValue != null)
{
return (int)currentValue;
}
var valueFromNode = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D5E34C95-C219-4DFE-BFDB-99DA3ECD0A76}", node));
Cache.SetValueInCache("{D5E34C95-C219-4DFE-BFDB-99DA3ECD0A76}", node, valueFromNode);
return valueFromNode;
}
else
{
return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D5E34C95-C219-4DFE-BFDB-99DA3ECD0A76}", node));
}
}

/// <summary>
/// Caches the int argument directly after writing its string form to the menu.
/// </summary>
internal static void SetAccelerationAndDecelerationRampForLinearAndCircularMove(CbtNode node, int value, bool useCache = true)
{
    ExternalMenuManager.SetUserValueForProcessor(node, "{D5E34C95-C219-4DFE-BFDB-99DA3ECD0A76}", value.ToString());
    if (useCache)
    {
        Cache.SetValueInCache("{D5E34C95-C219-4DFE-BFDB-99DA3ECD0A76}", node, value);
    }
}
/// <summary>
/// Empties the shared cache for every key and node at once, so each cached getter reads and parses
/// its menu string again on its next call. This is how values changed outside these setters, or
/// written with useCache false, become visible to cached reads.
/// </summary>
internal static void ClearCache()
{
    Cache.Clear();
}
/// <summary>
/// Static and shared by every method and every node. Each key must only ever hold the type its
/// getter casts to, or that getter throws InvalidCastException on a cache hit.
/// </summary>
private static readonly SmsValueCache Cache = new SmsValueCache();
}
}
