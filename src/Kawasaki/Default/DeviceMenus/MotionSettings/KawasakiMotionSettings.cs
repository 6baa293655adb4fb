/*
 * Gives processor code typed access to the user values of one external menu for a given tree node,
 * and checks whether that menu is loaded or overridden there. Each setting has a fixed key string.
 * Getters fetch its stored string from ExternalMenuManager and parse it to double, int or bool,
 * and setters write the string form back. By default both sides go through one static cache keyed
 * by setting and node, so repeated reads skip the menu. Only ClearCache empties that cache, so a
 * cached read sees a value changed any other way only after clearing. Parse errors propagate as
 * exceptions and leave the cache unchanged.
 */
using System;
using System.Globalization;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using System.Linq;
using Raltevio.ComponentBasedTree;
using System.Windows;
using Raltevio.Wpf;

namespace Raltevio.Processor.Kawasaki.Default.DeviceMenus.MotionSettings
{
    /// <summary>
    /// Methods to call from Processor to access external menu values
    /// </summary>
    internal static class KawasakiMotionSettings
    {
        /// <summary>
        /// Single static cache used by every accessor here for every node, so entries outlive any
        /// one node's processing until ClearCache runs. Each getter treats a null lookup result as
        /// a miss and falls back to the menu.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        #region IsLoaded / IsOverriden

        /// <summary>
        /// Check if the ExternalMenu is loaded/activated for the given node
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            // Asks the manager about the whole menu by its ID, not about any single setting; none
            // of the value accessors below call this check themselves.
            return ExternalMenuManager.IsExternalMenuLoaded("DM_KawasakiMotionSettings_H3CS9L4V", node);
        }

        /// <summary>
        /// Check if the ExternalMenu is overriden for the given node
        /// </summary>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("DM_KawasakiMotionSettings_H3CS9L4V", node);
        }

        #endregion


        #region Global Getter / Setter methods

        /// <summary>
        /// With useCache true, a hit returns the cached boxed double, and a miss parses the menu
        /// string and stores the result so later calls for the same node skip the menu. With
        /// useCache false the menu is read and parsed every time, and the cache is neither read nor
        /// updated.
        /// </summary>
        internal static double GetJointAxisVelocity(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{9A637E62-5520-4829-94EB-7E63D80F0748}", node);
                if (value == null)
                {
                    // Double.Parse uses the invariant culture, so a stored "0.5" reads the same
                    // even under a culture with a comma decimal separator; a null or non-numeric
                    // menu value throws here and nothing is cached.
                    double jointAxisVelocity = Double.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{9A637E62-5520-4829-94EB-7E63D80F0748}", node), CultureInfo.InvariantCulture);
                    Cache.SetValueInCache("{9A637E62-5520-4829-94EB-7E63D80F0748}", node, jointAxisVelocity);
                    return jointAxisVelocity;
                } 
                else
                {
                    // Unboxing needs the stored object to be exactly a double; both the miss
                    // branch and SetJointAxisVelocity cache a double for this key, so the cast
                    // holds.
                    return (double)value;
                }
            } 
            else
            {
                // Bypass path: an entry cached earlier stays as it is, so a later cached read can
                // still return it even when this read sees a newer menu value.
                return Double.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{9A637E62-5520-4829-94EB-7E63D80F0748}", node), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Writes the menu first, then the cache. With useCache false any older cache entry stays,
        /// and cached reads keep returning it until ClearCache or another cached set.
        /// </summary>
        internal static void SetJointAxisVelocity(CbtNode node, double value, bool useCache = true)
        {
            // ToString uses the invariant culture, which matches the culture used by Double.Parse
            // when reading back.
            ExternalMenuManager.SetUserValueForProcessor(node, "{9A637E62-5520-4829-94EB-7E63D80F0748}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{9A637E62-5520-4829-94EB-7E63D80F0748}", node, value);
            }
        }

        /// <summary>
        /// Read as an int although SetJointMotionTerminationType takes a string. Int32.Parse here
        /// uses the current culture and throws on null, non-numeric or out-of-range text; a stored
        /// "2" gives 2.
        /// </summary>
        internal static int GetJointMotionTerminationType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{ACDE0A5C-2AD6-4313-956F-5143C97EB47F}", node);
                if (value == null)
                {
                    var jointMotionTermination = Int32.Parse(
                        ExternalMenuManager.GetUserValueForProcessor("{ACDE0A5C-2AD6-4313-956F-5143C97EB47F}", node));
                    Cache.SetValueInCache("{ACDE0A5C-2AD6-4313-956F-5143C97EB47F}", node, jointMotionTermination);
                    return jointMotionTermination;
                }
                else
                {
                    // The int unboxing holds because both the miss branch and
                    // SetJointMotionTerminationType cache an int, never the raw string.
                    return (int)value;
                }
            }
            else
            {
                return Int32.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{ACDE0A5C-2AD6-4313-956F-5143C97EB47F}", node));
            }
        }

        /// <summary>
        /// Stores the string as given, then converts it so the cached entry is an int. Because the
        /// menu is written before the conversion, "abc" reaches the menu and then throws from
        /// Convert.ToInt32 with the cache untouched. A null value is also written, and the cache
        /// gets 0, since Convert.ToInt32 returns 0 for a null string.
        /// </summary>
        internal static void SetJointMotionTerminationType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{ACDE0A5C-2AD6-4313-956F-5143C97EB47F}", value);
            if (useCache)
            {
                    int jointMotionTermination = Convert.ToInt32(value);
                    Cache.SetValueInCache("{ACDE0A5C-2AD6-4313-956F-5143C97EB47F}", node, jointMotionTermination);
            }     

        }

        /// <summary>
        /// Same cached read pattern as GetJointAxisVelocity, under its own key and with the same
        /// invariant-culture parse.
        /// </summary>
        internal static double GetJointMotionAccuracy(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{BDCE6672-8678-4C91-95ED-8AC6607E9A72}", node);
                if (value == null)
                {
                    double jointMotionAccuracy = Double.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{BDCE6672-8678-4C91-95ED-8AC6607E9A72}", node), CultureInfo.InvariantCulture);
                    Cache.SetValueInCache("{BDCE6672-8678-4C91-95ED-8AC6607E9A72}", node, jointMotionAccuracy);
                    return jointMotionAccuracy;
                }
                else
                {
                    return (double)value;
                }
            }
            else
            {
                return Double.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{BDCE6672-8678-4C91-95ED-8AC6607E9A72}", node), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Invariant formatting writes 0.25 as "0.25", which GetJointMotionAccuracy parses back to
        /// 0.25 under any current culture.
        /// </summary>
        internal static void SetJointMotionAccuracy(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{BDCE6672-8678-4C91-95ED-8AC6607E9A72}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{BDCE6672-8678-4C91-95ED-8AC6607E9A72}", node, value);
            }
        }

        /// <summary>
        /// Boolean.Parse accepts "True" or "False" in any letter case, with surrounding white
        /// space, and throws on anything else, such as "1" or null.
        /// </summary>
        internal static bool GetIsJointAccelerationDecelerationEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{3299FF69-2624-4D61-958B-95B91D905201}", node);
                if (value == null)
                {
                    bool isJointAccelerationDecelerationEnabled = Boolean.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{3299FF69-2624-4D61-958B-95B91D905201}", node));
                    Cache.SetValueInCache("{3299FF69-2624-4D61-958B-95B91D905201}", node, isJointAccelerationDecelerationEnabled);
                    return isJointAccelerationDecelerationEnabled;
                }
                else
                {
                    return (bool)value;
                }
            }
            else
            {
                return Boolean.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{3299FF69-2624-4D61-958B-95B91D905201}", node));
            }
        }

        internal static void SetIsJointAccelerationDecelerationEnabled(CbtNode node, bool value, bool useCache = true)
        {
            // bool.ToString writes "True" or "False", which the getter's Boolean.Parse reads back
            // unchanged.
            ExternalMenuManager.SetUserValueForProcessor(node, "{3299FF69-2624-4D61-958B-95B91D905201}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{3299FF69-2624-4D61-958B-95B91D905201}", node, value);
            }
        }

        /// <summary>
        /// Integer setting: a stored "50" parses to 50, while "50.5" throws FormatException because
        /// the default integer style allows no decimal point.
        /// </summary>
        internal static int GetJointAxisAcceleration(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{C2258D64-712A-45A7-9306-2EADB105F720}", node);
                if (value == null)
                {
                    int jointAxisAcceleration = Int32.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{C2258D64-712A-45A7-9306-2EADB105F720}", node));
                    Cache.SetValueInCache("{C2258D64-712A-45A7-9306-2EADB105F720}", node, jointAxisAcceleration);
                    return jointAxisAcceleration;
                }
                else
                {
                    return (int)value;
                }
            }
            else
            {
                return Int32.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{C2258D64-712A-45A7-9306-2EADB105F720}", node));
            }
        }

        internal static void SetJointAxisAcceleration(CbtNode node, int value, bool useCache = true)
        {
            // Plain ToString and the getter's Int32.Parse both use the current culture, so the
            // written text parses back to the same int.
            ExternalMenuManager.SetUserValueForProcessor(node, "{C2258D64-712A-45A7-9306-2EADB105F720}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{C2258D64-712A-45A7-9306-2EADB105F720}", node, value);
            }
        }

        /// <summary>
        /// Same pattern as GetJointAxisAcceleration under a separate key; each key keeps its own
        /// cache entry per node.
        /// </summary>
        internal static int GetJointAxisDeceleration(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{B42F3F37-DF89-4660-B67B-41D04626411A}", node);
                if (value == null)
                {
                    int jointAxisDeceleration = Int32.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{B42F3F37-DF89-4660-B67B-41D04626411A}", node));
                    Cache.SetValueInCache("{B42F3F37-DF89-4660-B67B-41D04626411A}", node, jointAxisDeceleration);
                    return jointAxisDeceleration;
                }
                else
                {
                    return (int)value;
                }
            }
            else
            {
                return Int32.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{B42F3F37-DF89-4660-B67B-41D04626411A}", node));
            }
        }

        internal static void SetJointAxisDeceleration(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{B42F3F37-DF89-4660-B67B-41D04626411A}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{B42F3F37-DF89-4660-B67B-41D04626411A}", node, value);
            }
        }

        /// <summary>
        /// Mirrors GetJointMotionTerminationType under its own key; the cached int comes from here
        /// or from SetLinCircMotionTerminationType.
        /// </summary>
        internal static int GetLinCircMotionTerminationType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{CD6BD712-3988-43C4-89EE-F5DA918B83B1}", node);
                if (value == null)
                {
                    int jointMotionTermination = Int32.Parse(
                        ExternalMenuManager.GetUserValueForProcessor("{CD6BD712-3988-43C4-89EE-F5DA918B83B1}", node));
                    Cache.SetValueInCache("{CD6BD712-3988-43C4-89EE-F5DA918B83B1}", node, jointMotionTermination);
                    return jointMotionTermination;
                }
                else
                {
                    return (int)value;
                }
            }
            else
            {
                return Int32.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{CD6BD712-3988-43C4-89EE-F5DA918B83B1}", node));
            }
  
        }

        /// <summary>
        /// Same write-then-convert order as SetJointMotionTerminationType: the string reaches the
        /// menu even when Convert.ToInt32 then throws.
        /// </summary>
        internal static void SetLinCircMotionTerminationType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{CD6BD712-3988-43C4-89EE-F5DA918B83B1}", value);
            if (useCache)
            {
                int linCircMotionTermination = Convert.ToInt32(value);
                Cache.SetValueInCache("{CD6BD712-3988-43C4-89EE-F5DA918B83B1}", node, linCircMotionTermination);
            }
        }

        /// <summary>
        /// Parsed with the invariant culture, like the other double settings.
        /// </summary>
        internal static double GetLinCircMotionAccuracy(CbtNode node, bool useCache = true)
        {
            // Reading this key never fills or refreshes the joint accuracy entry, even though both
            // parse the same way; each key is cached separately.
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{1AE62BEB-580B-40B8-95D2-C7DA966E1415}", node);
                if (value == null)
                {
                    double linCircMotionAccuracy = Double.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{1AE62BEB-580B-40B8-95D2-C7DA966E1415}", node), CultureInfo.InvariantCulture);
                    Cache.SetValueInCache("{1AE62BEB-580B-40B8-95D2-C7DA966E1415}", node, linCircMotionAccuracy);
                    return linCircMotionAccuracy;
                }
                else
                {
                    return (double)value;
                }
            }
            else
            {
                return Double.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{1AE62BEB-580B-40B8-95D2-C7DA966E1415}", node), CultureInfo.InvariantCulture);
            }
        }

        internal static void SetLinCircMotionAccuracy(CbtNode node, double value, bool useCache = true)
        {
            // 0.1 is written as "0.1" in every culture, so a machine using a comma decimal
            // separator still stores text the invariant getter can parse.
            ExternalMenuManager.SetUserValueForProcessor(node, "{1AE62BEB-580B-40B8-95D2-C7DA966E1415}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache("{1AE62BEB-580B-40B8-95D2-C7DA966E1415}", node, value);
            }
        }

        /// <summary>
        /// Same bool read pattern as GetIsJointAccelerationDecelerationEnabled; a stored "false" in
        /// lower case also parses to false.
        /// </summary>
        internal static bool GetIsLinCircAccelerationEnabled(CbtNode node, bool useCache= true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{AAB81BAB-181D-4938-B0F4-1AAF5687016F}", node);
                if (value == null)
                {
                    bool isLinCircAccelerationEnabled = Boolean.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{AAB81BAB-181D-4938-B0F4-1AAF5687016F}", node));
                    Cache.SetValueInCache("{AAB81BAB-181D-4938-B0F4-1AAF5687016F}", node, isLinCircAccelerationEnabled);
                    return isLinCircAccelerationEnabled;
                }
                else
                {
                    return (bool)value;
                }
            }
            else
            {
                return Boolean.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{AAB81BAB-181D-4938-B0F4-1AAF5687016F}", node));
            }
        }

        /// <summary>
        /// Caches the bool itself, matching the bool unboxing in GetIsLinCircAccelerationEnabled.
        /// </summary>
        internal static void SetIsLinCircAccelerationEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{AAB81BAB-181D-4938-B0F4-1AAF5687016F}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{AAB81BAB-181D-4938-B0F4-1AAF5687016F}", node, value);
            }
        }

        /// <summary>
        /// Integer parse as in GetJointAxisAcceleration; " 30 " parses to 30 because surrounding
        /// white space is allowed, but an empty string throws.
        /// </summary>
        internal static int GetLinCircMotionAcceleration(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{2D8C1D6F-C175-4E48-9AE8-CF245E08F6FB}", node);
                if (value == null)
                {
                    int linCircAcceleration = Int32.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{2D8C1D6F-C175-4E48-9AE8-CF245E08F6FB}", node));
                    Cache.SetValueInCache("{2D8C1D6F-C175-4E48-9AE8-CF245E08F6FB}", node, linCircAcceleration);
                    return linCircAcceleration;
                }
                else
                {
                    return (int)value;
                }
            }
            else
            {
                return Int32.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{2D8C1D6F-C175-4E48-9AE8-CF245E08F6FB}", node));
            }
        }

        internal static void SetLinCircMotionAcceleration(CbtNode node, int value, bool useCache = true)
        {
            // The menu is written before the cache, so if the manager call throws, the cache keeps
            // its earlier entry for this node.
            ExternalMenuManager.SetUserValueForProcessor(node, "{2D8C1D6F-C175-4E48-9AE8-CF245E08F6FB}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{2D8C1D6F-C175-4E48-9AE8-CF245E08F6FB}", node, value);
            }
        }

        /// <summary>
        /// Deceleration counterpart of GetLinCircMotionAcceleration under its own key; text too
        /// large for Int32 throws OverflowException and nothing is cached.
        /// </summary>
        internal static int GetLinCircMotionDeceleration(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{D06DF721-FE57-4FA8-AF7E-AC3A1B9C44C5}", node);
                if (value == null)
                {
                    int linCircDeceleration = Int32.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{D06DF721-FE57-4FA8-AF7E-AC3A1B9C44C5}", node));
                    Cache.SetValueInCache("{D06DF721-FE57-4FA8-AF7E-AC3A1B9C44C5}", node, linCircDeceleration);
                    return linCircDeceleration;
                }
                else
                {
                    return (int)value;
                }
            }
            else
            {
                return Int32.Parse(
                    ExternalMenuManager.GetUserValueForProcessor("{D06DF721-FE57-4FA8-AF7E-AC3A1B9C44C5}", node));
            }
        }

        /// <summary>
        /// With useCache false only the menu changes, and any cached entry for this node stays
        /// until ClearCache.
        /// </summary>
        internal static void SetLinCircMotionDeceleration(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{D06DF721-FE57-4FA8-AF7E-AC3A1B9C44C5}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{D06DF721-FE57-4FA8-AF7E-AC3A1B9C44C5}", node, value);
            }
        }

        /// <summary>
        /// Drops cached entries for all keys and nodes, so the next cached get of each setting
        /// reads and parses the menu again.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }


  
        #endregion



    }

}
