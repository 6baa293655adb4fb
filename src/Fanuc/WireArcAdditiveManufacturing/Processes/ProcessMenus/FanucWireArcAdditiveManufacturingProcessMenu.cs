/*
 * Reads and writes the WAAM process menu values for a tree node: application name, weld on
 * command, weld off command, and weld start and end schedule processes, each under its own fixed
 * key. Getters ask ExternalMenuManager and keep the result in one static cache that all nodes
 * share, keyed by value key and node. Setters write through to the manager and, by default,
 * refresh the cache. The processors call the getters with the program node while they build points
 * and headers, so repeated lookups are served from the cache. ClearCache drops every entry, so the
 * next reads go back to the manager.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using System;

namespace Raltevio.Processor.Fanuc.WireArcAdditiveManufacturing.Processes.ProcessMenus
{
  internal static class FanucWireArcAdditiveManufacturingProcessMenu
  {
    #region Attributes

    /// <summary>
    /// Static, so one cache is shared by every caller; entries stay until ClearCache empties it.
    /// </summary>
    static readonly SmsValueCache Cache = new SmsValueCache();

    #endregion // Attributes

    #region Methods

    /// <summary>
    /// IsLoaded and IsOverridden query the menu by its menu identifier, not by any of the value
    /// keys used below.
    /// </summary>
    internal static Boolean IsLoaded(CbtNode node)
    {
      return ExternalMenuManager.IsExternalMenuLoaded("PM_WireArcAdditiveManufacturingProcessMenu_204F0FB7", node);
    }

    internal static Boolean IsOverridden(CbtNode node)
    {
      return ExternalMenuManager.IsExternalMenuOverridden("PM_WireArcAdditiveManufacturingProcessMenu_204F0FB7", node);
    }

    internal static String GetApplicationName(CbtNode node, Boolean useCache = true)
    {
      // With useCache false, the manager is asked directly and the cache is neither read nor
      // filled.
      if (!useCache)
      {
        return ExternalMenuManager.GetUserValueForProcessor("{0FC16A8A-1F57-48D0-97EA-947D3EEBB880}", node);
      }

      Object cachedValue = Cache.GetValueFromCache("{0FC16A8A-1F57-48D0-97EA-947D3EEBB880}", node);
      // A null from the cache counts as a miss, so a value that is itself null is fetched from the
      // manager again on every call.
      if (cachedValue != null)
      {
        return (String)cachedValue;
      }

      // On a miss, the manager's value is stored and then returned; the next cached call for the
      // same key and node returns it without asking the manager.
      String userValue = ExternalMenuManager.GetUserValueForProcessor("{0FC16A8A-1F57-48D0-97EA-947D3EEBB880}", node);
      Cache.SetValueInCache("{0FC16A8A-1F57-48D0-97EA-947D3EEBB880}", node, userValue);
      return userValue;
    }

    /// <summary>
    /// The manager is always written, but the cache only when useCache is true; after a set with
    /// useCache false, a cached get can still return the previous value until ClearCache or a
    /// cached set.
    /// </summary>
    internal static void SetApplicationName(CbtNode node, String value, Boolean useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{0FC16A8A-1F57-48D0-97EA-947D3EEBB880}", value);
      if (useCache)
      {
        Cache.SetValueInCache("{0FC16A8A-1F57-48D0-97EA-947D3EEBB880}", node, value);
      }
    }

    /// <summary>
    /// Same cached read pattern as GetApplicationName, under the weld on command key; the WAAM main
    /// processor puts the result into WeldOn.
    /// </summary>
    internal static String GetWeldOnCommand(CbtNode node, Boolean useCache = true)
    {
      if (!useCache)
      {
        return ExternalMenuManager.GetUserValueForProcessor("{5DB77162-860D-42B0-969D-085D513E414E}", node);
      }

      Object cachedValue = Cache.GetValueFromCache("{5DB77162-860D-42B0-969D-085D513E414E}", node);
      if (cachedValue != null)
      {
        return (String)cachedValue;
      }

      String userValue = ExternalMenuManager.GetUserValueForProcessor("{5DB77162-860D-42B0-969D-085D513E414E}", node);
      Cache.SetValueInCache("{5DB77162-860D-42B0-969D-085D513E414E}", node, userValue);
      return userValue;
    }

    internal static void SetWeldOnCommand(CbtNode node, String value, Boolean useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{5DB77162-860D-42B0-969D-085D513E414E}", value);
      if (useCache)
      {
        Cache.SetValueInCache("{5DB77162-860D-42B0-969D-085D513E414E}", node, value);
      }
    }

    /// <summary>
    /// Same pattern under the weld off command key; the result goes into WeldOff.
    /// </summary>
    internal static String GetWeldOffCommand(CbtNode node, Boolean useCache = true)
    {
      if (!useCache)
      {
        return ExternalMenuManager.GetUserValueForProcessor("{EBAC83E1-2E51-4388-AB94-1A6612E8F812}", node);
      }

      Object cachedValue = Cache.GetValueFromCache("{EBAC83E1-2E51-4388-AB94-1A6612E8F812}", node);
      if (cachedValue != null)
      {
        return (String)cachedValue;
      }

      String userValue = ExternalMenuManager.GetUserValueForProcessor("{EBAC83E1-2E51-4388-AB94-1A6612E8F812}", node);
      Cache.SetValueInCache("{EBAC83E1-2E51-4388-AB94-1A6612E8F812}", node, userValue);
      return userValue;
    }

    internal static void SetWeldOffCommand(CbtNode node, String value, Boolean useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{EBAC83E1-2E51-4388-AB94-1A6612E8F812}", value);
      if (useCache)
      {
        Cache.SetValueInCache("{EBAC83E1-2E51-4388-AB94-1A6612E8F812}", node, value);
      }
    }

    /// <summary>
    /// Same pattern under the weld start schedule key; it supplies the WeldOn schedule process.
    /// </summary>
    internal static String GetWeldStartScheduleProcess(CbtNode node, Boolean useCache = true)
    {
      if (!useCache)
      {
        return ExternalMenuManager.GetUserValueForProcessor("{5015BA05-E969-4136-8CCF-22BF2DD0FD85}", node);
      }

      Object cachedValue = Cache.GetValueFromCache("{5015BA05-E969-4136-8CCF-22BF2DD0FD85}", node);
      if (cachedValue != null)
      {
        return (String)cachedValue;
      }

      String userValue = ExternalMenuManager.GetUserValueForProcessor("{5015BA05-E969-4136-8CCF-22BF2DD0FD85}", node);
      Cache.SetValueInCache("{5015BA05-E969-4136-8CCF-22BF2DD0FD85}", node, userValue);
      return userValue;
    }

    internal static void SetWeldStartScheduleProcess(CbtNode node, String value, Boolean useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{5015BA05-E969-4136-8CCF-22BF2DD0FD85}", value);
      if (useCache)
      {
        Cache.SetValueInCache("{5015BA05-E969-4136-8CCF-22BF2DD0FD85}", node, value);
      }
    }

    /// <summary>
    /// Same pattern under the weld end schedule key; it supplies the WeldOff schedule process.
    /// </summary>
    internal static String GetWeldEndScheduleProcess(CbtNode node, Boolean useCache = true)
    {
      if (!useCache)
      {
        return ExternalMenuManager.GetUserValueForProcessor("{BA3FA8B3-B40B-4EC1-AF08-F167F15B182B}", node);
      }

      Object cachedValue = Cache.GetValueFromCache("{BA3FA8B3-B40B-4EC1-AF08-F167F15B182B}", node);
      if (cachedValue != null)
      {
        return (String)cachedValue;
      }

      String userValue = ExternalMenuManager.GetUserValueForProcessor("{BA3FA8B3-B40B-4EC1-AF08-F167F15B182B}", node);
      Cache.SetValueInCache("{BA3FA8B3-B40B-4EC1-AF08-F167F15B182B}", node, userValue);
      return userValue;
    }

    internal static void SetWeldEndScheduleProcess(CbtNode node, String value, Boolean useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{BA3FA8B3-B40B-4EC1-AF08-F167F15B182B}", value);
      if (useCache)
      {
        Cache.SetValueInCache("{BA3FA8B3-B40B-4EC1-AF08-F167F15B182B}", node, value);
      }
    }

    /// <summary>
    /// Empties the cache for every key and node at once; there is no per-node or per-key removal.
    /// </summary>
    internal static void ClearCache()
    {
      Cache.Clear();
    }

    #endregion // Methods
  }
}
