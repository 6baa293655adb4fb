/*
 * Reads and writes the Panasonic processor switch values of a tree node through
 * ExternalMenuManager, with each value addressed by a fixed key string. When useCache is true, a
 * getter looks in one shared static cache first and, on a miss, reads the menu and stores the
 * result. When useCache is false, a getter reads the menu and leaves the cache untouched. Setters
 * write the menu first and update the cache only when useCache is true. ClearCache empties the
 * cache for every node and key.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Panasonic.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Provides static methods to access the post-processor menu's settings.
    /// </summary>
    internal static class PanasonicProcessorSwitches
    {
        /// <summary>
        /// Shared by all nodes and all three settings; entries are stored and looked up by key
        /// together with the node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("DM_PanasonicProcessorSwitches_F68F6", node);
        }

        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("DM_PanasonicProcessorSwitches_F68F6", node);
        }

        #region Panasonic Mechanism Name

        internal static string GetPanasonicMechanismName(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{7E75D065-1DC7-4318-A3AB-A150B3D74EBF}", node);
                if (cachedValue != null)
                {
                    // The cast expects a string, which holds while only this getter and setter
                    // store values under this key.
                    return (string)cachedValue;
                }
                var value = ExternalMenuManager.GetUserValueForProcessor("{7E75D065-1DC7-4318-A3AB-A150B3D74EBF}", node);
                Cache.SetValueInCache("{7E75D065-1DC7-4318-A3AB-A150B3D74EBF}", node, value);
                return value;
            }

            // On the uncached path the menu is read on every call, and the cache is neither read
            // nor filled.
            return ExternalMenuManager.GetUserValueForProcessor("{7E75D065-1DC7-4318-A3AB-A150B3D74EBF}", node);
        }

        internal static void SetPanasonicMechanismName(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{7E75D065-1DC7-4318-A3AB-A150B3D74EBF}", value);
            // With useCache false, the cache keeps any earlier value, so later cached reads return
            // that value until it is overwritten or ClearCache runs.
            if (useCache)
            {
                Cache.SetValueInCache("{7E75D065-1DC7-4318-A3AB-A150B3D74EBF}", node, value);
            }
        }

        #endregion

        #region Panasonic Tawers Number

        internal static int GetPanasonicTawersNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{D17A5A5A-FCB6-4D4B-8729-1F49062D985E}", node);
                if (cachedValue != null)
                {
                    // Unboxing needs an int, and both the getter and the setter store the parsed
                    // or given int rather than the menu text.
                    return (int)cachedValue;
                }
                // The menu holds text. int.Parse uses the current culture and throws on null,
                // empty or non-numeric text, so nothing is cached in that case.
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D17A5A5A-FCB6-4D4B-8729-1F49062D985E}", node));
                Cache.SetValueInCache("{D17A5A5A-FCB6-4D4B-8729-1F49062D985E}", node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D17A5A5A-FCB6-4D4B-8729-1F49062D985E}", node));
        }

        internal static void SetPanasonicTawersNumber(CbtNode node, int value, bool useCache = true)
        {
            // The value is stored as text so that the getter's int.Parse can read it back; for
            // example, 250 is written as "250".
            ExternalMenuManager.SetUserValueForProcessor(node, "{D17A5A5A-FCB6-4D4B-8729-1F49062D985E}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{D17A5A5A-FCB6-4D4B-8729-1F49062D985E}", node, value);
            }
        }

        #endregion

        #region Max Points Per File

        internal static int GetMaxPointsPerFile(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache("{ED1EE699-5564-417E-8A1F-80A180C33AED}", node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{ED1EE699-5564-417E-8A1F-80A180C33AED}", node));
                Cache.SetValueInCache("{ED1EE699-5564-417E-8A1F-80A180C33AED}", node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{ED1EE699-5564-417E-8A1F-80A180C33AED}", node));
        }

        internal static void SetMaxPointsPerFile(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{ED1EE699-5564-417E-8A1F-80A180C33AED}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{ED1EE699-5564-417E-8A1F-80A180C33AED}", node, value);
            }
        }

        #endregion

        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
