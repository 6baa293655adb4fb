/*
 * Reads and writes a fixed set of processor settings held in an external menu for a tree node, and
 * keeps typed copies of them in one shared cache. Each setting is addressed by its own GUID
 * string. A cached get asks the cache first; on a miss it reads the menu text, parses it to int or
 * double or keeps it as a string, stores the result and returns it. A setter writes the menu text
 * first and then, if useCache is true, caches the typed value. Calls with useCache false touch
 * only the menu, and ClearCache drops every cached setting at once.
 */
using System;
using System.Globalization;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.ComponentBasedTree;

namespace Raltevio.Processor.Gcode.KukaCnc.ProcessorSwitches
{
  /// <summary>
  /// Each setting's GUID string is both the menu key and the cache key, and it is repeated in every
  /// call inside its getter and setter. A mismatch in any one copy makes the cached and uncached
  /// paths read different values, so all copies in a pair must stay identical.
  /// </summary>
  internal static class KukaCncProcessorSwitches
  {
    /// <summary>
    /// Reports whether the external menu named by this string is loaded for the node. The getters
    /// below do not consult it before reading.
    /// </summary>
    internal static bool IsLoaded(CbtNode node)
    {
      return ExternalMenuManager.IsExternalMenuLoaded("PM_ProcessorSwitchesKukaCnc_ABS52F3DB", node);
    }

    /// <summary>
    /// Uses the same menu name as IsLoaded, so both report on one menu for the given node.
    /// </summary>
    internal static bool IsOverridden(CbtNode node)
    {
      return ExternalMenuManager.IsExternalMenuOverridden("PM_ProcessorSwitchesKukaCnc_ABS52F3DB", node);
    }

    /// <summary>
    /// Returns the setting as an int. Example: with useCache true and no cached entry, menu text
    /// "1" is parsed to 1, cached under this GUID with the node, and returned; the next cached call
    /// returns 1 without reading the menu. int.Parse throws FormatException when the text is not an
    /// integer and ArgumentNullException when it is null, and in both cases nothing is cached.
    /// </summary>
    internal static int GetFeedrateUnits(CbtNode node, bool useCache = true)
    {
      // With useCache false the cache is neither read nor updated, so the menu's current text is
      // always parsed, even when a cached value differs from it.
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{7C3948BC-5976-443C-A900-E342492A2A58}", node);
        // Null counts as a miss. Entries stored under this key by this class are always boxed
        // ints, which the unboxing cast below requires. An entry of any other type, such as a
        // string or a long, would make the cast throw InvalidCastException.
        if (cachedValue != null)
          return (int)cachedValue;
        // The parse runs before the store, so a failed parse leaves no entry behind and the next
        // call reads the menu again.
        int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7C3948BC-5976-443C-A900-E342492A2A58}", node));
        Cache.SetValueInCache("{7C3948BC-5976-443C-A900-E342492A2A58}", node, value);
        return value;
      }
      else
        return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7C3948BC-5976-443C-A900-E342492A2A58}", node));
    }

    /// <summary>
    /// Takes the value as text, writes it to the menu unchanged, and caches its int form. Example:
    /// "3" goes to the menu as the text "3" and to the cache as the int 3.
    /// </summary>
    internal static void SetFeedrateUnits(CbtNode node, string value, bool useCache = true)
    {
      // The menu write comes first, so the cache is touched only after that write has returned; an
      // exception from it leaves the cache as it was.
      ExternalMenuManager.SetUserValueForProcessor(node, "{7C3948BC-5976-443C-A900-E342492A2A58}", value);
      // With useCache false any earlier cached entry remains. A later cached get still returns
      // that older value until a cached set or ClearCache replaces it.
      if (useCache)
      {
        // Stored as an int, not as the string, because the getter unboxes with an (int) cast;
        // caching the raw text would make that cast throw.
        var conversion = Convert.ToInt32(value);
        Cache.SetValueInCache("{7C3948BC-5976-443C-A900-E342492A2A58}", node, conversion);
      }
    }

    /// <summary>
    /// Same cache-first int read as the feedrate getter, under this setting's own GUID.
    /// </summary>
    internal static int GetUserFrameOut(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{C6491DB4-B8CC-4726-8EF6-1FEBCC9261E9}", node);
        if (cachedValue != null)
          return (int)cachedValue;
        int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{C6491DB4-B8CC-4726-8EF6-1FEBCC9261E9}", node));
        Cache.SetValueInCache("{C6491DB4-B8CC-4726-8EF6-1FEBCC9261E9}", node, value);
        return value;
      }
      else
        return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{C6491DB4-B8CC-4726-8EF6-1FEBCC9261E9}", node));
    }

    /// <summary>
    /// Text-taking setter like SetFeedrateUnits: the menu gets the text, then the cache gets the
    /// Convert.ToInt32 result.
    /// </summary>
    internal static void SetUserFrameOut(CbtNode node, string value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{C6491DB4-B8CC-4726-8EF6-1FEBCC9261E9}", value);
      if (useCache)
      {
        var conversion = Convert.ToInt32(value);
        Cache.SetValueInCache("{C6491DB4-B8CC-4726-8EF6-1FEBCC9261E9}", node, conversion);
      }
    }

    /// <summary>
    /// Cache-first int read. int.Parse failures on non-integer or null menu text propagate to the
    /// caller and leave no cache entry.
    /// </summary>
    internal static int GetKukaCncG129(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{99A306FD-EF83-4AEC-8D2A-17B5782520D0}", node);
        if (cachedValue != null)
          return (int)cachedValue;
        int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{99A306FD-EF83-4AEC-8D2A-17B5782520D0}", node));
        Cache.SetValueInCache("{99A306FD-EF83-4AEC-8D2A-17B5782520D0}", node, value);
        return value;
      }
      else
        return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{99A306FD-EF83-4AEC-8D2A-17B5782520D0}", node));
    }

    /// <summary>
    /// This setter takes an int, so no conversion can fail. value.ToString uses the current
    /// culture, which for an int affects only the negative sign. The cache receives the int itself,
    /// matching the getter's cast.
    /// </summary>
    internal static void SetKukaCncG129(CbtNode node, int value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{99A306FD-EF83-4AEC-8D2A-17B5782520D0}", value.ToString());
      if (useCache)
      {
        Cache.SetValueInCache("{99A306FD-EF83-4AEC-8D2A-17B5782520D0}", node, value);
      }
    }

    /// <summary>
    /// Same int getter pattern as the G129 getter above; the cached and uncached branches parse
    /// identically.
    /// </summary>
    internal static int GetKukaCncG231(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{29289195-E013-4DE0-BCB0-C3E40A021A52}", node);
        if (cachedValue != null)
          return (int)cachedValue;
        int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{29289195-E013-4DE0-BCB0-C3E40A021A52}", node));
        Cache.SetValueInCache("{29289195-E013-4DE0-BCB0-C3E40A021A52}", node, value);
        return value;
      }
      else
        return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{29289195-E013-4DE0-BCB0-C3E40A021A52}", node));
    }

    /// <summary>
    /// Int-taking setter like the G129 setter: the menu gets the text form and the cache gets the
    /// same int.
    /// </summary>
    internal static void SetKukaCncG231(CbtNode node, int value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{29289195-E013-4DE0-BCB0-C3E40A021A52}", value.ToString());
      if (useCache)
      {
        Cache.SetValueInCache("{29289195-E013-4DE0-BCB0-C3E40A021A52}", node, value);
      }
    }

    /// <summary>
    /// Int read keyed by its own GUID; the first cached call pays for the parse, and later ones
    /// reuse the stored int.
    /// </summary>
    internal static int GetKukaCncG131(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{FB273C1F-1D13-45F2-A1C4-46F48553ECE3}", node);
        if (cachedValue != null)
          return (int)cachedValue;
        int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{FB273C1F-1D13-45F2-A1C4-46F48553ECE3}", node));
        Cache.SetValueInCache("{FB273C1F-1D13-45F2-A1C4-46F48553ECE3}", node, value);
        return value;
      }
      else
        return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{FB273C1F-1D13-45F2-A1C4-46F48553ECE3}", node));
    }

    internal static void SetKukaCncG131(CbtNode node, int value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{FB273C1F-1D13-45F2-A1C4-46F48553ECE3}", value.ToString());
      if (useCache)
      {
        Cache.SetValueInCache("{FB273C1F-1D13-45F2-A1C4-46F48553ECE3}", node, value);
      }
    }

    /// <summary>
    /// Same int pattern; a cached entry set by the matching setter is returned without consulting
    /// the menu.
    /// </summary>
    internal static int GetKukaCncG133(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{13F1B866-50D0-4AE7-B21E-D0E8D0555C5B}", node);
        if (cachedValue != null)
          return (int)cachedValue;
        int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{13F1B866-50D0-4AE7-B21E-D0E8D0555C5B}", node));
        Cache.SetValueInCache("{13F1B866-50D0-4AE7-B21E-D0E8D0555C5B}", node, value);
        return value;
      }
      else
        return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{13F1B866-50D0-4AE7-B21E-D0E8D0555C5B}", node));
    }

    internal static void SetKukaCncG133(CbtNode node, int value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{13F1B866-50D0-4AE7-B21E-D0E8D0555C5B}", value.ToString());
      if (useCache)
      {
        Cache.SetValueInCache("{13F1B866-50D0-4AE7-B21E-D0E8D0555C5B}", node, value);
      }
    }

    /// <summary>
    /// Same int pattern, under its own GUID.
    /// </summary>
    internal static int GetKukaCncG134(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{AC2CCBFE-C97C-466F-9504-9BF42C130FD1}", node);
        if (cachedValue != null)
          return (int)cachedValue;
        int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{AC2CCBFE-C97C-466F-9504-9BF42C130FD1}", node));
        Cache.SetValueInCache("{AC2CCBFE-C97C-466F-9504-9BF42C130FD1}", node, value);
        return value;
      }
      else
        return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{AC2CCBFE-C97C-466F-9504-9BF42C130FD1}", node));
    }

    internal static void SetKukaCncG134(CbtNode node, int value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{AC2CCBFE-C97C-466F-9504-9BF42C130FD1}", value.ToString());
      if (useCache)
      {
        Cache.SetValueInCache("{AC2CCBFE-C97C-466F-9504-9BF42C130FD1}", node, value);
      }
    }

    /// <summary>
    /// Returns the menu text as is, with no parsing step, so no format exception arises here. The
    /// cache holds that same string.
    /// </summary>
    internal static string GetKukaCncSRot1(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{7CEBDB01-2B10-42D3-8576-2BDAEABDD49A}", node);
        // Null counts as a miss in this check. If the menu returns null for this setting, every
        // cached call reads the menu again rather than reusing a stored null.
        if (cachedValue != null)
          return (string)cachedValue;
        string value = ExternalMenuManager.GetUserValueForProcessor("{7CEBDB01-2B10-42D3-8576-2BDAEABDD49A}", node);
        Cache.SetValueInCache("{7CEBDB01-2B10-42D3-8576-2BDAEABDD49A}", node, value);
        return value;
      }
      else
        return ExternalMenuManager.GetUserValueForProcessor("{7CEBDB01-2B10-42D3-8576-2BDAEABDD49A}", node);
    }

    /// <summary>
    /// String setter: the same text goes to the menu and, when useCache is true, to the cache, with
    /// no conversion step.
    /// </summary>
    internal static void SetKukaCncSRot1(CbtNode node, string value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{7CEBDB01-2B10-42D3-8576-2BDAEABDD49A}", value);
      if (useCache)
      {
        Cache.SetValueInCache("{7CEBDB01-2B10-42D3-8576-2BDAEABDD49A}", node, value);
      }
    }

    internal static string GetKukaCncSRot2(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{2FEAB75F-B574-45D1-81BF-CB5E153E6310}", node);
        if (cachedValue != null)
          return (string)cachedValue;
        string value = ExternalMenuManager.GetUserValueForProcessor("{2FEAB75F-B574-45D1-81BF-CB5E153E6310}", node);
        Cache.SetValueInCache("{2FEAB75F-B574-45D1-81BF-CB5E153E6310}", node, value);
        return value;
      }
      else
        return ExternalMenuManager.GetUserValueForProcessor("{2FEAB75F-B574-45D1-81BF-CB5E153E6310}", node);
    }

    internal static void SetKukaCncSRot2(CbtNode node, string value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{2FEAB75F-B574-45D1-81BF-CB5E153E6310}", value);
      if (useCache)
      {
        Cache.SetValueInCache("{2FEAB75F-B574-45D1-81BF-CB5E153E6310}", node, value);
      }
    }

    /// <summary>
    /// Same cache-first string read as the two rotation getters, under its own GUID.
    /// </summary>
    internal static string GetKukaCncSRail1(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{D37450C8-18AD-48C6-8B99-DD2DA82BC533}", node);
        if (cachedValue != null)
          return (string)cachedValue;
        string value = ExternalMenuManager.GetUserValueForProcessor("{D37450C8-18AD-48C6-8B99-DD2DA82BC533}", node);
        Cache.SetValueInCache("{D37450C8-18AD-48C6-8B99-DD2DA82BC533}", node, value);
        return value;
      }
      else
        return ExternalMenuManager.GetUserValueForProcessor("{D37450C8-18AD-48C6-8B99-DD2DA82BC533}", node);
    }

    internal static void SetKukaCncSRail1(CbtNode node, string value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{D37450C8-18AD-48C6-8B99-DD2DA82BC533}", value);
      if (useCache)
      {
        Cache.SetValueInCache("{D37450C8-18AD-48C6-8B99-DD2DA82BC533}", node, value);
      }
    }

    /// <summary>
    /// String read like the one above; whatever text the menu holds is returned and cached
    /// unchanged.
    /// </summary>
    internal static string GetKukaCncSRail2(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{58785049-5C98-4A6A-9B70-3E2C7A27BA5D}", node);
        if (cachedValue != null)
          return (string)cachedValue;
        string value = ExternalMenuManager.GetUserValueForProcessor("{58785049-5C98-4A6A-9B70-3E2C7A27BA5D}", node);
        Cache.SetValueInCache("{58785049-5C98-4A6A-9B70-3E2C7A27BA5D}", node, value);
        return value;
      }
      else
        return ExternalMenuManager.GetUserValueForProcessor("{58785049-5C98-4A6A-9B70-3E2C7A27BA5D}", node);
    }

    internal static void SetKukaCncSRail2(CbtNode node, string value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{58785049-5C98-4A6A-9B70-3E2C7A27BA5D}", value);
      if (useCache)
      {
        Cache.SetValueInCache("{58785049-5C98-4A6A-9B70-3E2C7A27BA5D}", node, value);
      }
    }

    /// <summary>
    /// Last of the string settings; the getter and setter share one GUID.
    /// </summary>
    internal static string GetKukaCncSRail3(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{8F3091EA-BFCE-4E11-8C1A-F84DB972199B}", node);
        if (cachedValue != null)
          return (string)cachedValue;
        string value = ExternalMenuManager.GetUserValueForProcessor("{8F3091EA-BFCE-4E11-8C1A-F84DB972199B}", node);
        Cache.SetValueInCache("{8F3091EA-BFCE-4E11-8C1A-F84DB972199B}", node, value);
        return value;
      }
      else
        return ExternalMenuManager.GetUserValueForProcessor("{8F3091EA-BFCE-4E11-8C1A-F84DB972199B}", node);
    }

    internal static void SetKukaCncSRail3(CbtNode node, string value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{8F3091EA-BFCE-4E11-8C1A-F84DB972199B}", value);
      if (useCache)
      {
        Cache.SetValueInCache("{8F3091EA-BFCE-4E11-8C1A-F84DB972199B}", node, value);
      }
    }

    /// <summary>
    /// Int getter paired with a text-taking setter. Both paths still leave a boxed int in the
    /// cache, so the cast here holds whichever one filled it.
    /// </summary>
    internal static int GetKukaCncMachineComp(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{93311D99-ECBD-4450-8AB7-F4FEAD596B0F}", node);
        if (cachedValue != null)
          return (int)cachedValue;
        int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{93311D99-ECBD-4450-8AB7-F4FEAD596B0F}", node));
        Cache.SetValueInCache("{93311D99-ECBD-4450-8AB7-F4FEAD596B0F}", node, value);
        return value;
      }
      else
        return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{93311D99-ECBD-4450-8AB7-F4FEAD596B0F}", node));
    }

    /// <summary>
    /// The caller's text goes to the menu unchanged, while only its Convert.ToInt32 form is cached.
    /// Example: "5" is stored as "5" and as 5.
    /// </summary>
    internal static void SetKukaCncMachineComp(CbtNode node, string value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{93311D99-ECBD-4450-8AB7-F4FEAD596B0F}", value);
      if (useCache)
      {
        var conversion = Convert.ToInt32(value);
        Cache.SetValueInCache("{93311D99-ECBD-4450-8AB7-F4FEAD596B0F}", node, conversion);
      }
    }

    internal static int GetKukaCncMachineCompEnable(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{88D28E68-7FE5-40DB-B35D-97DEC981599A}", node);
        if (cachedValue != null)
          return (int)cachedValue;
        int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{88D28E68-7FE5-40DB-B35D-97DEC981599A}", node));
        Cache.SetValueInCache("{88D28E68-7FE5-40DB-B35D-97DEC981599A}", node, value);
        return value;
      }
      else
        return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{88D28E68-7FE5-40DB-B35D-97DEC981599A}", node));
    }

    /// <summary>
    /// Same text-to-int caching as the other string-taking setters; a non-numeric value throws from
    /// Convert.ToInt32 after the menu write.
    /// </summary>
    internal static void SetKukaCncMachineCompEnable(CbtNode node, string value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{88D28E68-7FE5-40DB-B35D-97DEC981599A}", value);
      if (useCache)
      {
        var conversion = Convert.ToInt32(value);
        Cache.SetValueInCache("{88D28E68-7FE5-40DB-B35D-97DEC981599A}", node, conversion);
      }
    }

    /// <summary>
    /// Int getter whose setter takes an int directly, so cached entries always come from an int
    /// value.
    /// </summary>
    internal static int GetKukaCncMachineCompRealToMust(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{E68F7415-9B2F-47C9-848F-251242BA65F7}", node);
        if (cachedValue != null)
          return (int)cachedValue;
        int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E68F7415-9B2F-47C9-848F-251242BA65F7}", node));
        Cache.SetValueInCache("{E68F7415-9B2F-47C9-848F-251242BA65F7}", node, value);
        return value;
      }
      else
        return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E68F7415-9B2F-47C9-848F-251242BA65F7}", node));
    }

    /// <summary>
    /// The menu gets value.ToString(), and the cache gets the same int the getter would parse back.
    /// </summary>
    internal static void SetKukaCncMachineCompRealToMust(CbtNode node, int value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{E68F7415-9B2F-47C9-848F-251242BA65F7}", value.ToString());
      if (useCache)
      {
        Cache.SetValueInCache("{E68F7415-9B2F-47C9-848F-251242BA65F7}", node, value);
      }
    }

    /// <summary>
    /// Int getter under its own GUID; the uncached branch re-parses the menu text on every call.
    /// </summary>
    internal static int GetKukaCncMachineCompAngleArea(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{0EBAC454-EB59-4936-ABA9-08EC78430283}", node);
        if (cachedValue != null)
          return (int)cachedValue;
        int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{0EBAC454-EB59-4936-ABA9-08EC78430283}", node));
        Cache.SetValueInCache("{0EBAC454-EB59-4936-ABA9-08EC78430283}", node, value);
        return value;
      }
      else
        return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{0EBAC454-EB59-4936-ABA9-08EC78430283}", node));
    }

    /// <summary>
    /// Int setter following the same menu-first, cache-second order.
    /// </summary>
    internal static void SetKukaCncMachineCompAngleArea(CbtNode node, int value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{0EBAC454-EB59-4936-ABA9-08EC78430283}", value.ToString());
      if (useCache)
      {
        Cache.SetValueInCache("{0EBAC454-EB59-4936-ABA9-08EC78430283}", node, value);
      }
    }

    /// <summary>
    /// double.Parse uses the invariant culture, as does the setter's value.ToString, so the
    /// decimal separator is always a point; for example "0.05" parses the same under a culture
    /// that uses a comma.
    /// </summary>
    internal static double GetKukaCncToolpathPosTolerance(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{CE0F5CFF-9943-499E-9BFE-366EB11168F1}", node);
        // The (double) cast unboxes only a boxed double, which both this getter and its setter
        // store under this key.
        if (cachedValue != null)
          return (double)cachedValue;
        double value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{CE0F5CFF-9943-499E-9BFE-366EB11168F1}", node), CultureInfo.InvariantCulture);
        Cache.SetValueInCache("{CE0F5CFF-9943-499E-9BFE-366EB11168F1}", node, value);
        return value;
      }
      else
        return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{CE0F5CFF-9943-499E-9BFE-366EB11168F1}", node), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// value.ToString writes invariant-culture text and may round the value. The cache keeps the
    /// exact double, so a cached read can differ slightly from a later uncached parse of the menu
    /// text.
    /// </summary>
    internal static void SetKukaCncToolpathPosTolerance(CbtNode node, double value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{CE0F5CFF-9943-499E-9BFE-366EB11168F1}", value.ToString(CultureInfo.InvariantCulture));
      if (useCache)
      {
        Cache.SetValueInCache("{CE0F5CFF-9943-499E-9BFE-366EB11168F1}", node, value);
      }
    }

    /// <summary>
    /// Same invariant-culture double read as the position tolerance getter, under its own GUID. A
    /// cached hit returns the stored double without parsing.
    /// </summary>
    internal static double GetKukaCncToolpathOrientationTolerance(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        object cachedValue = Cache.GetValueFromCache("{FA56A580-8291-4DE2-8AE1-1316524242F4}", node);
        if (cachedValue != null)
          return (double)cachedValue;
        double value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{FA56A580-8291-4DE2-8AE1-1316524242F4}", node), CultureInfo.InvariantCulture);
        Cache.SetValueInCache("{FA56A580-8291-4DE2-8AE1-1316524242F4}", node, value);
        return value;
      }
      else
        return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{FA56A580-8291-4DE2-8AE1-1316524242F4}", node), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Writes invariant-culture text to the menu and caches the exact double, as the position
    /// tolerance setter does.
    /// </summary>
    internal static void SetKukaCncToolpathOrientationTolerance(CbtNode node, double value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{FA56A580-8291-4DE2-8AE1-1316524242F4}", value.ToString(CultureInfo.InvariantCulture));
      if (useCache)
      {
        Cache.SetValueInCache("{FA56A580-8291-4DE2-8AE1-1316524242F4}", node, value);
      }
    }

    /// <summary>
    /// Empties this class's cache only; the spindle parameters class holds a separate cache whose
    /// entries stay. Afterwards, each cached get reads and parses the menu again before caching
    /// anew.
    /// </summary>
    internal static void ClearCache()
    {
      Cache.Clear();
    }

    /// <summary>
    /// Created once and shared by every getter and setter of this class, for any node and any call.
    /// Because it is static, entries persist until ClearCache.
    /// </summary>
    private static readonly SmsValueCache Cache = new SmsValueCache();
  }
}
