/*
 * Gives static access to three values of the CLOOS welding parameter menu identified by PM_ID: the
 * seam-tracking setting and the lateral and vertical correction speeds. Each getter either returns
 * a value from a shared cache, keyed by parameter id and node, or reads the menu's user value as
 * text and parses it to int. It stores the parsed result when caching is on. Each setter writes
 * the menu first and then the cache, so cached reads match what was set.
 */
namespace Raltevio.Processor.Cloos.Welding.Processes.ProcessMenus
{
    using Raltevio.ComponentBasedTree;
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;
    using System;

    internal static class CloosWeldingParameters
    {
        internal const string PM_ID = "PM_CloosWeldingParameters_VIJ3LT1D";
        /// <summary>
        /// A single cache serves all three parameters and all nodes; entries are told apart by
        /// parameter id and node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// IsLoaded and IsOverridden ask ExternalMenuManager about this menu, by PM_ID, for the
        /// given node.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded(PM_ID, node);
        }

        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden(PM_ID, node);
        }

        // Parameter IDs and Getter/Setter methods for the welding parameters
        internal const string PMParam_UseSeamTracking_Id = "{26248142-4121-45A6-9A0D-E7750B15B74F}";
        /// <summary>
        /// With useCache, a hit returns the stored boxed int, and a miss reads and parses the menu
        /// value and then stores it. Without useCache, the menu is read every time and the cache is
        /// neither read nor updated. int.Parse throws if the stored text is not an integer.
        /// </summary>
        internal static int GetUseSeamTracking(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object cachedValue = Cache.GetValueFromCache(PMParam_UseSeamTracking_Id, node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(PMParam_UseSeamTracking_Id, node));
                    Cache.SetValueInCache(PMParam_UseSeamTracking_Id, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(PMParam_UseSeamTracking_Id, node));
            }
        }
        /// <summary>
        /// The text goes to the menu unchanged; only when caching is on is it converted with
        /// Convert.ToInt32, so '1' is cached as 1.
        /// </summary>
        internal static void SetUseSeamTracking(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, PMParam_UseSeamTracking_Id, value);

            if (useCache)
            {
                int valueInt = Convert.ToInt32(value);
                Cache.SetValueInCache(PMParam_UseSeamTracking_Id, node, valueInt);
            }
        }

        internal const string PMParam_LateralCorrectionSpeed_Id = "{EF394AC8-3802-4F62-8E59-D64A34C92041}";
        /// <summary>
        /// Same cache-then-menu lookup as GetUseSeamTracking, for the lateral speed.
        /// </summary>
        internal static int GetLateralCorrectionSpeed(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object cachedValue = Cache.GetValueFromCache(PMParam_LateralCorrectionSpeed_Id, node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(PMParam_LateralCorrectionSpeed_Id, node));
                    Cache.SetValueInCache(PMParam_LateralCorrectionSpeed_Id, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(PMParam_LateralCorrectionSpeed_Id, node));
            }
        }
        /// <summary>
        /// The menu stores the decimal string of the int, 12 as '12', while the cache keeps the int
        /// itself.
        /// </summary>
        internal static void SetLateralCorrectionSpeed(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, PMParam_LateralCorrectionSpeed_Id, value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(PMParam_LateralCorrectionSpeed_Id, node, value);
            }
        }

        internal const string PMParam_VerticalCorrectionSpeed_Id = "{FD9E3378-D169-4B9E-8F39-03F2D59A884C}";
        /// <summary>
        /// Same cache-then-menu lookup as GetUseSeamTracking, for the vertical speed.
        /// </summary>
        internal static int GetVerticalCorrectionSpeed(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object cachedValue = Cache.GetValueFromCache(PMParam_VerticalCorrectionSpeed_Id, node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(PMParam_VerticalCorrectionSpeed_Id, node));
                    Cache.SetValueInCache(PMParam_VerticalCorrectionSpeed_Id, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(PMParam_VerticalCorrectionSpeed_Id, node));
            }
        }
        internal static void SetVerticalCorrectionSpeed(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, PMParam_VerticalCorrectionSpeed_Id, value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(PMParam_VerticalCorrectionSpeed_Id, node, value);
            }
        }

        // Clears the SmsValueCache
        internal static void ClearCache()
        {
            // Cached gets keep returning the stored values until this is called, even if the menu
            // values have changed by other means; afterwards the next reads go back to the menu.
            Cache.Clear();
        }
    }
}
