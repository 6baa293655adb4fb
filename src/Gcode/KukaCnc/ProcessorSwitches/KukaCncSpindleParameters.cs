/*
 * Reads and writes two spindle settings of an external menu for a tree node: an int state and a
 * double speed. It uses the same cache-first pattern as the processor switches. A cached get
 * returns the stored typed value, or else parses the menu text and stores it, and a setter writes
 * the menu before caching. The class owns its own static cache, so this ClearCache and the
 * switches' ClearCache act independently.
 */
using System;
using System.Globalization;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.ComponentBasedTree;

namespace Raltevio.Processor.Gcode.KukaCnc.ProcessorSwitches
{
  internal static class KukaCncSpindleParameters
  {
    internal static bool IsLoaded(CbtNode node)
    {
      return ExternalMenuManager.IsExternalMenuLoaded("PM_SpindleParametersKukaCnc_DCBEF32FS", node);
    }

    internal static bool IsOverridden(CbtNode node)
    {
      return ExternalMenuManager.IsExternalMenuOverridden("PM_SpindleParametersKukaCnc_DCBEF32FS", node);
    }

    /// <summary>
    /// int.Parse throws on non-integer or null menu text, and in that case nothing is cached.
    /// </summary>
    internal static int GetSpindleState(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{97C8ADC5-7708-4919-981E-A77822119D9D}", node);
        if (cachedValue != null)
          return (int)cachedValue;
        int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{97C8ADC5-7708-4919-981E-A77822119D9D}", node));
        Cache.SetValueInCache("{97C8ADC5-7708-4919-981E-A77822119D9D}", node, value);
        return value;
      }
      else
        return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{97C8ADC5-7708-4919-981E-A77822119D9D}", node));
    }

    /// <summary>
    /// Caches Convert.ToInt32 of the text so that the getter's (int) cast accepts the entry; for
    /// example, "1" becomes 1 in the cache.
    /// </summary>
    internal static void SetSpindleState(CbtNode node, string value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{97C8ADC5-7708-4919-981E-A77822119D9D}", value);
      if (useCache)
      {
        var conversion = Convert.ToInt32(value);
        Cache.SetValueInCache("{97C8ADC5-7708-4919-981E-A77822119D9D}", node, conversion);
      }
    }

    /// <summary>
    /// The speed is parsed with the invariant culture, like the tolerance getters, matching the
    /// format written by SetSpindleSpeedInRpm.
    /// </summary>
    internal static double GetSpindleSpeedInRpm(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{F3E72DFC-8582-476A-896B-7464A2E5249C}", node);
        // Entries under this key come only from this class and are always boxed doubles, matching
        // the cast.
        if (cachedValue != null)
          return (double)cachedValue;
        double value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{F3E72DFC-8582-476A-896B-7464A2E5249C}", node), CultureInfo.InvariantCulture);
        Cache.SetValueInCache("{F3E72DFC-8582-476A-896B-7464A2E5249C}", node, value);
        return value;
      }
      else
        return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{F3E72DFC-8582-476A-896B-7464A2E5249C}", node), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The menu receives the invariant-culture text, while the cache keeps the exact double.
    /// </summary>
    internal static void SetSpindleSpeedInRpm(CbtNode node, double value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{F3E72DFC-8582-476A-896B-7464A2E5249C}", value.ToString(CultureInfo.InvariantCulture));
      if (useCache)
      {
        Cache.SetValueInCache("{F3E72DFC-8582-476A-896B-7464A2E5249C}", node, value);
      }
    }

    /// <summary>
    /// Only this class's entries are dropped; the next cached get of each setting reads the menu
    /// again.
    /// </summary>
    internal static void ClearCache()
    {
      Cache.Clear();
    }

    /// <summary>
    /// One static instance serves both settings until ClearCache empties it.
    /// </summary>
    private static readonly SmsValueCache Cache = new SmsValueCache();
  }
}
