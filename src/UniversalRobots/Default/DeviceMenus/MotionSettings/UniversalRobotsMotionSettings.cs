/*
 * Reads and writes motion settings that ExternalMenuManager stores as strings per CbtNode under
 * fixed keys, turning them into double or bool values. With useCache true, a getter first asks the
 * shared static Cache for the key and node; only on a miss does it parse the stored string and
 * cache the result. With useCache false, it parses the stored string every time. A setter writes
 * the string form first and then, if asked, caches the same typed value. The view model exposes
 * these settings to a menu UI through named parameters and raises a change notification on every
 * set.
 */
using System.Globalization;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.ApplicationLayer.ExternalMenu.Model;

namespace Raltevio.Processor.UniversalRobots.Default.DeviceMenus.MotionSettings
{
  /// <summary>
  /// Each setting's getter and setter use one key string for both the stored value and the cache,
  /// so the two must keep the same key or reads will miss what writes stored.
  /// </summary>
  internal static class UniversalRobotsMotionSettings
  {
    /// <summary>
    /// Passes this menu's fixed id and the node to ExternalMenuManager and returns its answer
    /// unchanged; IsOverridden below does the same with the override check.
    /// </summary>
    internal static bool IsLoaded(CbtNode node)
    {
      return ExternalMenuManager.IsExternalMenuLoaded("DM_UniversalRobotsMotionSettings_B8FJE2VS", node);
    }

    internal static bool IsOverridden(CbtNode node)
    {
      return ExternalMenuManager.IsExternalMenuOverridden("DM_UniversalRobotsMotionSettings_B8FJE2VS", node);
    }

    /// <summary>
    /// One cache is shared by every node and every setting for as long as the type lives, and each
    /// call passes the setting key and the node. A hit is cast back with (double) or (bool), so
    /// each key may only be cached with one type. The setters and getters of a setting pass that
    /// same type.
    /// </summary>
    private static readonly SmsValueCache Cache = new SmsValueCache();

    internal static double GetJointSpeed(CbtNode node, bool useCache = true)
    {
      // On a hit the stored string is never parsed. On a miss (null) it is parsed once and cached:
      // a stored "1.5" is parsed on the first call, and later calls return 1.5 from the cache.
      if (useCache)
      {
        var value = Cache.GetValueFromCache("{A1BDCAF9-615B-4DFE-AC8C-A5884160E0D7}", node); if (value != null) { return (double)value; }
        // double.Parse uses the invariant culture and throws on null, empty or malformed text. A
        // string written by the setter, for example "0.5", gives the same number under any
        // culture.
        var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{A1BDCAF9-615B-4DFE-AC8C-A5884160E0D7}", node), CultureInfo.InvariantCulture);
        Cache.SetValueInCache("{A1BDCAF9-615B-4DFE-AC8C-A5884160E0D7}", node, result);
        return result;
      }
      // With the cache off, the stored string is parsed on every call, and the cache is neither
      // read nor updated.
      return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{A1BDCAF9-615B-4DFE-AC8C-A5884160E0D7}", node), CultureInfo.InvariantCulture);
    }

    internal static void SetJointSpeed(CbtNode node, double value, bool useCache = true)
    {
      // ToString uses the invariant culture, and its output must parse back with the matching
      // double.Parse in GetJointSpeed.
      ExternalMenuManager.SetUserValueForProcessor(node, "{A1BDCAF9-615B-4DFE-AC8C-A5884160E0D7}", value.ToString(CultureInfo.InvariantCulture));
      // The stored string is written before the cache. With useCache false the cache keeps
      // whatever it held before, so a later cached get can return that older value until
      // ClearCache runs.
      if (useCache)
      {
         Cache.SetValueInCache("{A1BDCAF9-615B-4DFE-AC8C-A5884160E0D7}", node, value);
      }
    }

    /// <summary>
    /// Same read order as GetJointSpeed under its own key. The stored text must be an
    /// invariant-culture number, or double.Parse throws before anything is cached.
    /// </summary>
    internal static double GetJointAcceleration(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        var value = Cache.GetValueFromCache("{A7889B55-1041-43FF-AE05-2125585AD193}", node); if (value != null) { return (double)value; }
        var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{A7889B55-1041-43FF-AE05-2125585AD193}", node), CultureInfo.InvariantCulture);
        Cache.SetValueInCache("{A7889B55-1041-43FF-AE05-2125585AD193}", node, result);
        return result;
      }
      return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{A7889B55-1041-43FF-AE05-2125585AD193}", node), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Setting 0.25 stores "0.25" and, with the cache on, caches 0.25, which the next cached
    /// GetJointAcceleration returns without parsing.
    /// </summary>
    internal static void SetJointAcceleration(CbtNode node, double value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{A7889B55-1041-43FF-AE05-2125585AD193}", value.ToString(CultureInfo.InvariantCulture));
      if (useCache)
      {
         Cache.SetValueInCache("{A7889B55-1041-43FF-AE05-2125585AD193}", node, value);
      }
    }

    /// <summary>
    /// bool.Parse accepts "True" or "False" in any letter case, with surrounding white space
    /// trimmed. It throws on null or on any other text, such as "1" or "yes", so nothing gets
    /// cached in that case.
    /// </summary>
    internal static bool GetIsJointMotionBlendingEnabled(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        var value = Cache.GetValueFromCache("{7FF1FF6C-71BB-427C-8D39-EBF3B7CDAF1D}", node); if (value != null) { return (bool)value; }
        var result = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{7FF1FF6C-71BB-427C-8D39-EBF3B7CDAF1D}", node));
        Cache.SetValueInCache("{7FF1FF6C-71BB-427C-8D39-EBF3B7CDAF1D}", node, result);
        return result;
      }
      return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{7FF1FF6C-71BB-427C-8D39-EBF3B7CDAF1D}", node));
    }

    internal static void SetIsJointMotionBlendingEnabled(CbtNode node, bool value, bool useCache = true)
    {
      // bool.ToString writes "True" or "False", which the matching getter's bool.Parse reads back;
      // no culture is involved for bool values.
      ExternalMenuManager.SetUserValueForProcessor(node, "{7FF1FF6C-71BB-427C-8D39-EBF3B7CDAF1D}", value.ToString());
      if (useCache)
      {
         Cache.SetValueInCache("{7FF1FF6C-71BB-427C-8D39-EBF3B7CDAF1D}", node, value);
      }
    }

    /// <summary>
    /// The blend radius is stored and cached separately from the blending flag read by
    /// GetIsJointMotionBlendingEnabled; reading one never loads or checks the other.
    /// </summary>
    internal static double GetMotionBlendRadiusForJointMove(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        var value = Cache.GetValueFromCache("{3C61D616-0236-4667-B810-84E1ACB5E79F}", node); if (value != null) { return (double)value; }
        var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{3C61D616-0236-4667-B810-84E1ACB5E79F}", node), CultureInfo.InvariantCulture);
        Cache.SetValueInCache("{3C61D616-0236-4667-B810-84E1ACB5E79F}", node, result);
        return result;
      }
      return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{3C61D616-0236-4667-B810-84E1ACB5E79F}", node), CultureInfo.InvariantCulture);
    }

    internal static void SetMotionBlendRadiusForJointMove(CbtNode node, double value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{3C61D616-0236-4667-B810-84E1ACB5E79F}", value.ToString(CultureInfo.InvariantCulture));
      if (useCache)
      {
         Cache.SetValueInCache("{3C61D616-0236-4667-B810-84E1ACB5E79F}", node, value);
      }
    }

    /// <summary>
    /// Same cached bool read as the joint blending flag, but under its own key, so the two flags
    /// are cached and cleared independently.
    /// </summary>
    internal static bool GetIsLinearAndCircularMotionBlendingEnabled(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        var value = Cache.GetValueFromCache("{249C53BD-FB41-4AD5-802E-B45EA7CA0D9D}", node); if (value != null) { return (bool)value; }
        var result = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{249C53BD-FB41-4AD5-802E-B45EA7CA0D9D}", node));
        Cache.SetValueInCache("{249C53BD-FB41-4AD5-802E-B45EA7CA0D9D}", node, result);
        return result;
      }
      return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{249C53BD-FB41-4AD5-802E-B45EA7CA0D9D}", node));
    }

    internal static void SetIsLinearAndCircularMotionBlendingEnabled(CbtNode node, bool value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{249C53BD-FB41-4AD5-802E-B45EA7CA0D9D}", value.ToString());
      if (useCache)
      {
         Cache.SetValueInCache("{249C53BD-FB41-4AD5-802E-B45EA7CA0D9D}", node, value);
      }
    }

    /// <summary>
    /// Double setting kept under a key distinct from the joint-move radius, so setting one radius
    /// leaves the other's stored and cached values as they were.
    /// </summary>
    internal static double GetMotionBlendRadiusForLinearAndCircularMove(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        var value = Cache.GetValueFromCache("{14505791-EE4A-4A47-A57B-E2FB84BC926C}", node); if (value != null) { return (double)value; }
        var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{14505791-EE4A-4A47-A57B-E2FB84BC926C}", node), CultureInfo.InvariantCulture);
        Cache.SetValueInCache("{14505791-EE4A-4A47-A57B-E2FB84BC926C}", node, result);
        return result;
      }
      return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{14505791-EE4A-4A47-A57B-E2FB84BC926C}", node), CultureInfo.InvariantCulture);
    }

    internal static void SetMotionBlendRadiusForLinearAndCircularMove(CbtNode node, double value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{14505791-EE4A-4A47-A57B-E2FB84BC926C}", value.ToString(CultureInfo.InvariantCulture));
      if (useCache)
      {
         Cache.SetValueInCache("{14505791-EE4A-4A47-A57B-E2FB84BC926C}", node, value);
      }
    }

    /// <summary>
    /// Same cache-then-parse order as the other double settings; a malformed stored string throws
    /// on each call until a valid value is written.
    /// </summary>
    internal static double GetTcpPathAcceleration(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        var value = Cache.GetValueFromCache("{AB6BCDD6-5676-4EC6-AB0A-27FC5FAE2AD5}", node); if (value != null) { return (double)value; }
        var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{AB6BCDD6-5676-4EC6-AB0A-27FC5FAE2AD5}", node), CultureInfo.InvariantCulture);
        Cache.SetValueInCache("{AB6BCDD6-5676-4EC6-AB0A-27FC5FAE2AD5}", node, result);
        return result;
      }
      return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{AB6BCDD6-5676-4EC6-AB0A-27FC5FAE2AD5}", node), CultureInfo.InvariantCulture);
    }

    internal static void SetTcpPathAcceleration(CbtNode node, double value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{AB6BCDD6-5676-4EC6-AB0A-27FC5FAE2AD5}", value.ToString(CultureInfo.InvariantCulture));
      if (useCache)
      {
         Cache.SetValueInCache("{AB6BCDD6-5676-4EC6-AB0A-27FC5FAE2AD5}", node, value);
      }
    }

    /// <summary>
    /// Bool read with the same cached pattern; the stored text must be "True" or "False" in any
    /// letter case.
    /// </summary>
    internal static bool GetIsMotionBlendingForPlungeRetractMovesEnabled(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        var value = Cache.GetValueFromCache("{4C5689AE-2E14-44E2-A2EA-9B6DA540B6BD}", node); if (value != null) { return (bool)value; }
        var result = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{4C5689AE-2E14-44E2-A2EA-9B6DA540B6BD}", node));
        Cache.SetValueInCache("{4C5689AE-2E14-44E2-A2EA-9B6DA540B6BD}", node, result);
        return result;
      }
      return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{4C5689AE-2E14-44E2-A2EA-9B6DA540B6BD}", node));
    }

    internal static void SetIsMotionBlendingForPlungeRetractMovesEnabled(CbtNode node, bool value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{4C5689AE-2E14-44E2-A2EA-9B6DA540B6BD}", value.ToString());
      if (useCache)
      {
         Cache.SetValueInCache("{4C5689AE-2E14-44E2-A2EA-9B6DA540B6BD}", node, value);
      }
    }

    /// <summary>
    /// A cached hit returns the value without calling ExternalMenuManager, so a change made to the
    /// stored string elsewhere is not seen until ClearCache runs or a setter with the cache on
    /// replaces the entry.
    /// </summary>
    internal static bool GetUseMoveProcessCommand(CbtNode node, bool useCache = true)
    {
      if (useCache)
      {
        var value = Cache.GetValueFromCache("{B9BCC5DE-22AA-4940-A70E-239E11E6B76B}", node); if (value != null) { return (bool)value; }
        var result = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{B9BCC5DE-22AA-4940-A70E-239E11E6B76B}", node));
        Cache.SetValueInCache("{B9BCC5DE-22AA-4940-A70E-239E11E6B76B}", node, result);
        return result;
      }
      return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{B9BCC5DE-22AA-4940-A70E-239E11E6B76B}", node));
    }

    internal static void SetUseMoveProcessCommand(CbtNode node, bool value, bool useCache = true)
    {
      ExternalMenuManager.SetUserValueForProcessor(node, "{B9BCC5DE-22AA-4940-A70E-239E11E6B76B}", value.ToString());
      if (useCache)
      {
         Cache.SetValueInCache("{B9BCC5DE-22AA-4940-A70E-239E11E6B76B}", node, value);
      }
    }

    /// <summary>
    /// Empties every entry for all nodes and keys at once. The next cached get of each setting
    /// re-reads and re-parses its stored string.
    /// </summary>
    internal static void ClearCache()
    {
  	  Cache.Clear();
    }
  }

  internal class UniversalRobotsMotionSettingsBehavior : ExternalMenuUiHandlerBehavior
  {
    private UniversalRobotsMotionSettingsViewModel ViewModel { get; set; }

    /// <summary>
    /// Overrides the base setup with an empty body, so this behavior adds no view-model setup of
    /// its own.
    /// </summary>
    protected override void SetupViewModel()
    {
    }
  }

  /// <summary>
  /// Each property looks up the parameter whose post variable name is given, on every get and set,
  /// so the values live in those parameters rather than in the view model. The name passed to
  /// OnPropertyChanged must equal the property name for listeners keyed on that name to react.
  /// </summary>
  public class UniversalRobotsMotionSettingsViewModel : ExternalMenuUiHandlerViewModel
  {
    public double JointSpeed
    {
      get { return GetParameterByPostVariable<DoubleParameter>("JointSpeed").UserValue; }
      // The parameter is updated before the notification is raised, so a handler that reads
      // JointSpeed during the notification sees the new value.
      set { GetParameterByPostVariable<DoubleParameter>("JointSpeed").UserValue = value; OnPropertyChanged("JointSpeed"); }
    }

    public double JointAcceleration
    {
      get { return GetParameterByPostVariable<DoubleParameter>("JointAcceleration").UserValue; }
      set { GetParameterByPostVariable<DoubleParameter>("JointAcceleration").UserValue = value; OnPropertyChanged("JointAcceleration"); }
    }

    public double MotionBlendRadiusForJointMove
    {
      get { return GetParameterByPostVariable<DoubleParameter>("MotionBlendRadiusForJointMove").UserValue; }
      set { GetParameterByPostVariable<DoubleParameter>("MotionBlendRadiusForJointMove").UserValue = value; OnPropertyChanged("MotionBlendRadiusForJointMove"); }
    }

    public double MotionBlendRadiusForLinearAndCircularMove
    {
      get { return GetParameterByPostVariable<DoubleParameter>("MotionBlendRadiusForLinearAndCircularMove").UserValue; }
      set { GetParameterByPostVariable<DoubleParameter>("MotionBlendRadiusForLinearAndCircularMove").UserValue = value; OnPropertyChanged("MotionBlendRadiusForLinearAndCircularMove"); }
    }

    public double TcpPathAcceleration
    {
      get { return GetParameterByPostVariable<DoubleParameter>("TcpPathAcceleration").UserValue; }
      set { GetParameterByPostVariable<DoubleParameter>("TcpPathAcceleration").UserValue = value; OnPropertyChanged("TcpPathAcceleration"); }
    }

    /// <summary>
    /// Bool settings go through BooleanParameter with the same lookup, assign, then notify order as
    /// the double ones.
    /// </summary>
    public bool IsJointMotionBlendingEnabled
    {
      get { return GetParameterByPostVariable<BooleanParameter>("IsJointMotionBlendingEnabled").UserValue; }
      set { GetParameterByPostVariable<BooleanParameter>("IsJointMotionBlendingEnabled").UserValue = value; OnPropertyChanged("IsJointMotionBlendingEnabled"); }
    }

    public bool IsLinearAndCircularMotionBlendingEnabled
    {
      get { return GetParameterByPostVariable<BooleanParameter>("IsLinearAndCircularMotionBlendingEnabled").UserValue; }
      set { GetParameterByPostVariable<BooleanParameter>("IsLinearAndCircularMotionBlendingEnabled").UserValue = value; OnPropertyChanged("IsLinearAndCircularMotionBlendingEnabled"); }
    }

    public bool IsMotionBlendingForPlungeRetractMovesEnabled
    {
      get { return GetParameterByPostVariable<BooleanParameter>("IsMotionBlendingForPlungeRetractMovesEnabled").UserValue; }
      set { GetParameterByPostVariable<BooleanParameter>("IsMotionBlendingForPlungeRetractMovesEnabled").UserValue = value; OnPropertyChanged("IsMotionBlendingForPlungeRetractMovesEnabled"); }
    }

    public bool UseMoveProcessCommand
    {
      get { return GetParameterByPostVariable<BooleanParameter>("UseMoveProcessCommand").UserValue; }
      set { GetParameterByPostVariable<BooleanParameter>("UseMoveProcessCommand").UserValue = value; OnPropertyChanged("UseMoveProcessCommand"); }
    }

	/// <summary>
	/// Static, so one value is shared by every instance of this view model. Setting
	/// IsExpandable1Checked on one instance changes what all instances return, but only the
	/// instance whose setter ran raises the notification.
	/// </summary>
	private static bool expandable1 = false;

    public bool IsExpandable1Checked
    {
      get { return expandable1; }
      set { expandable1 = value; OnPropertyChanged("IsExpandable1Checked"); }
    }
	/// <summary>
	/// Shared across all instances in the same way as expandable1, for the second toggle.
	/// </summary>
	private static bool expandable2 = false;

    public bool IsExpandable2Checked
    {
      get { return expandable2; }
      set { expandable2 = value; OnPropertyChanged("IsExpandable2Checked"); }
    }
	/// <summary>
	/// Shared across all instances in the same way as expandable1, for the third toggle; it starts
	/// false for every instance until some setter changes it.
	/// </summary>
	private static bool expandable3 = false;

    public bool IsExpandable3Checked
    {
      get { return expandable3; }
      set { expandable3 = value; OnPropertyChanged("IsExpandable3Checked"); }
    }
  }
}
