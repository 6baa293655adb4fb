/*
 * Reads and writes the motion settings held in one external menu, with a getter and setter pair
 * per setting, each addressed by a constant GUID string. Values are stored in the menu as text and
 * parsed on read: integers with int.Parse, flags with bool.Parse and the distance with
 * ParseDistance. One static cache, shared by all nodes and calls, holds parsed values so repeated
 * reads skip the menu lookup and parsing; ClearCache empties it. A setter writes the menu first
 * and then the cache, so a later getter with useCache true sees the new value without reparsing.
 */
using System;
using System.Globalization;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.ComponentBasedTree;

namespace Raltevio.Processor.Motoman.Default.DeviceMenus.MotionSettings
{
    internal static class MotomanMotionSettings
    {
        /// <summary>
        /// Id of the whole menu, used only by IsLoaded and IsOverridden; the GUID constants below
        /// address single values inside it.
        /// </summary>
        private const string MotionSettingsMenuId = "DM_MotomanMotionSettings_3A6D5D77";
        /// <summary>
        /// Each GUID constant is passed both to the menu manager and, together with the node, to
        /// the cache.
        /// </summary>
        private const string JointSpeedId = "{238AA2CF-596A-4B6A-BD07-922D4F024B81}";
        private const string IsJointPositionLevelEnabledId = "{A1EEC006-65E5-4C01-AA17-F99FD466C9D1}";
        private const string JointPositionLevelId = "{951B6F13-3C24-43E7-A7E9-E9F35C7E8CBD}";
        private const string LinearPositionLevelValueId = "{8375EDCB-14BA-4A2B-9619-E2D77492A32D}";
        private const string IsCircularPositionLevelEnabledId = "{8FEE5D17-60B4-4593-ACB6-DBDBAE087859}";
        private const string CircularPositionLevelValueId = "{C1D5F66F-7527-481B-AEA3-671947EF5BB4}";
        private const string IsPositionAngularSpeedEnabledId = "{CFA4D8DB-15A0-415E-B8D6-E84CA8DAF4ED}";
        private const string PositionAngularSpeedId = "{4DBA84E3-CF0B-422C-B54E-8172E37D267C}";
        private const string OutputMotionParametersOnlyWhenValuesChangeId = "{C4FC20E0-3AF6-4014-9C76-71C188DC3D99}";
        private const string LinearMotionApproximationId = "{414C2BB7-41D0-4993-881E-4A8296F41867}";
        private const string LinearPositionDistanceId = "{03BCAA70-CCD0-444D-93EB-22D1F007BB35}";

        /// <summary>
        /// Static, so it lives as long as the program and is shared by every node; entries are
        /// looked up by setting id and node and stay until ClearCache runs.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Asks the menu manager whether this menu is loaded for the node; the cache is not
        /// involved.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded(MotionSettingsMenuId, node);
        }

        /// <summary>
        /// Asks the menu manager whether this menu is overridden for the node; like IsLoaded it
        /// reads nothing from the cache.
        /// </summary>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden(MotionSettingsMenuId, node);
        }

        /// <summary>
        /// With useCache true, a non-null cached entry is unboxed and returned; on a miss the menu
        /// text is parsed, stored and returned, so only the first read per id and node parses. With
        /// useCache false the cache is neither read nor filled. int.Parse uses the current culture
        /// and throws on null or non-numeric text, and nothing is cached then. Every getter below
        /// follows this pattern.
        /// </summary>
        internal static int GetJointSpeed(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object r = Cache.GetValueFromCache(JointSpeedId, node);

                if (r != null)
                {
                    // The cast needs the cached object to be a boxed int, which holds while only
                    // this getter and SetJointSpeed fill this id.
                    return (int) r;
                }
                else
                {
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(JointSpeedId, node));
                    Cache.SetValueInCache(JointSpeedId, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(JointSpeedId, node));
            }
        }

        /// <summary>
        /// Writes the menu before the cache, so an exception from the menu write leaves the cache
        /// unchanged. With useCache false only the menu changes, and a cached read of this id and
        /// node keeps returning the earlier cached value until ClearCache.
        /// </summary>
        internal static void SetJointSpeed(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, JointSpeedId, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(JointSpeedId, node, value);
            }
        }

        internal static bool GetIsJointPositionLevelEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object r = Cache.GetValueFromCache(IsJointPositionLevelEnabledId, node);

                if (r != null)
                {
                    return (bool)r;
                }
                else
                {
                    // bool.Parse accepts True or False in any letter case, with surrounding
                    // whitespace; the setter writes value.ToString(), which gives True or False,
                    // so written values parse back.
                    bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(IsJointPositionLevelEnabledId, node));
                    Cache.SetValueInCache(IsJointPositionLevelEnabledId, node, value);
                    return value;
                }
            }
            else
            {
                return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(IsJointPositionLevelEnabledId, node));
            }
        }

        internal static void SetIsJointPositionLevelEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, IsJointPositionLevelEnabledId, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(IsJointPositionLevelEnabledId, node, value);
            }
        }

        internal static int GetJointPositionLevel(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object r = Cache.GetValueFromCache(JointPositionLevelId, node);

                if (r != null)
                {
                    return (int)r;
                }
                else
                {
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(JointPositionLevelId, node));
                    Cache.SetValueInCache(JointPositionLevelId, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(JointPositionLevelId, node));
            }
        }

        internal static void SetJointPositionLevel(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, JointPositionLevelId, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(JointPositionLevelId, node, value);
            }
        }

        internal static int GetLinearPositionLevelValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object r = Cache.GetValueFromCache(LinearPositionLevelValueId, node);

                if (r != null)
                {
                    return (int)r;
                }
                else
                {
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(LinearPositionLevelValueId, node));
                    Cache.SetValueInCache(LinearPositionLevelValueId, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(LinearPositionLevelValueId, node));
            }
        }

        internal static void SetLinearPositionLevelValue(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, LinearPositionLevelValueId, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(LinearPositionLevelValueId, node, value);
            }
        }

        /// <summary>
        /// The flag and the value under CircularPositionLevelValueId are separate menu entries,
        /// read and cached independently, so neither getter looks at the other.
        /// </summary>
        internal static bool GetIsCircularPositionLevelEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object r = Cache.GetValueFromCache(IsCircularPositionLevelEnabledId, node);

                if (r != null)
                {
                    return (bool)r;
                }
                else
                {
                    bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(IsCircularPositionLevelEnabledId, node));
                    Cache.SetValueInCache(IsCircularPositionLevelEnabledId, node, value);
                    return value;
                }
            }
            else
            {
                return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(IsCircularPositionLevelEnabledId, node));
            }
        }

        internal static void SetIsCircularPositionLevelEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, IsCircularPositionLevelEnabledId, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(IsCircularPositionLevelEnabledId, node, value);
            }
        }

        internal static int GetCircularPositionLevelValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object r = Cache.GetValueFromCache(CircularPositionLevelValueId, node);

                if (r != null)
                {
                    return (int)r;
                }
                else
                {
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(CircularPositionLevelValueId, node));
                    Cache.SetValueInCache(CircularPositionLevelValueId, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(CircularPositionLevelValueId, node));
            }
        }

        internal static void SetCircularPositionLevelValue(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, CircularPositionLevelValueId, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(CircularPositionLevelValueId, node, value);
            }
        }

        /// <summary>
        /// The angular speed flag and PositionAngularSpeed are stored and cached separately;
        /// setting the flag to false here leaves the stored speed as it is.
        /// </summary>
        internal static bool GetIsPositionAngularSpeedEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object r = Cache.GetValueFromCache(IsPositionAngularSpeedEnabledId, node);

                if (r != null)
                {
                    return (bool)r;
                }
                else
                {
                    bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(IsPositionAngularSpeedEnabledId, node));
                    Cache.SetValueInCache(IsPositionAngularSpeedEnabledId, node, value);
                    return value;
                }
            }
            else
            {
                return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(IsPositionAngularSpeedEnabledId, node));
            }
        }

        internal static void SetIsPositionAngularSpeedEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, IsPositionAngularSpeedEnabledId, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(IsPositionAngularSpeedEnabledId, node, value);
            }
        }

        internal static int GetPositionAngularSpeed(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object r = Cache.GetValueFromCache(PositionAngularSpeedId, node);

                if (r != null)
                {
                    return (int)r;
                }
                else
                {
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(PositionAngularSpeedId, node));
                    Cache.SetValueInCache(PositionAngularSpeedId, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(PositionAngularSpeedId, node));
            }
        }

        internal static void SetPositionAngularSpeed(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, PositionAngularSpeedId, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(PositionAngularSpeedId, node, value);
            }
        }

        internal static bool GetOutputMotionParametersOnlyWhenValuesChange(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object r = Cache.GetValueFromCache(OutputMotionParametersOnlyWhenValuesChangeId, node);

                if (r != null)
                {
                    return (bool)r;
                }
                else
                {
                    bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(OutputMotionParametersOnlyWhenValuesChangeId, node));
                    Cache.SetValueInCache(OutputMotionParametersOnlyWhenValuesChangeId, node, value);
                    return value;
                }
            }
            else
            {
                return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(OutputMotionParametersOnlyWhenValuesChangeId, node));
            }
        }

        /// <summary>
        /// Writes True or False through bool.ToString, which is what bool.Parse in the getter
        /// expects.
        /// </summary>
        internal static void SetOutputMotionParametersOnlyWhenValuesChange(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, OutputMotionParametersOnlyWhenValuesChangeId, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(OutputMotionParametersOnlyWhenValuesChangeId, node, value);
            }
        }

        /// <summary>
        /// Parsed as an int like the others and cached as a boxed int, the same type
        /// SetLinearMotionApproximation puts in the cache.
        /// </summary>
        internal static int GetLinearMotionApproximation(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object r = Cache.GetValueFromCache(LinearMotionApproximationId, node);

                if (r != null)
                {
                    return (int)r;
                }
                else
                {
                    int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(LinearMotionApproximationId, node));
                    Cache.SetValueInCache(LinearMotionApproximationId, node, value);
                    return value;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(LinearMotionApproximationId, node));
            }
        }

        /// <summary>
        /// Unlike the other setters it takes text and writes it to the menu unchanged; only when
        /// useCache is true is it converted with Convert.ToInt32, so a later cached get can unbox
        /// an int. The conversion runs after the menu write, so non-integer text is already stored
        /// when the FormatException is thrown and the cache keeps its old entry; a null value is
        /// cached as 0.
        /// </summary>
        internal static void SetLinearMotionApproximation(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, LinearMotionApproximationId, value);
            if (useCache)
            {
                int parsedValue = Convert.ToInt32(value);
                Cache.SetValueInCache(LinearMotionApproximationId, node, parsedValue);
            }
        }


        /// <summary>
        /// Same caching pattern as the integer getters, but the stored text goes through
        /// ParseDistance and the cached object is a boxed double.
        /// </summary>
        internal static double GetLinearPositionDistance(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object r = Cache.GetValueFromCache(LinearPositionDistanceId, node);

                if (r != null)
                {
                    // Unboxing needs a double; SetLinearPositionDistance caches the double it was
                    // given, so both paths store the same type.
                    return (double)r;
                }
                else
                {
                    // The setter writes with the invariant culture; text that is not invariant
                    // is read with the current culture, as older values were written.
                    double value = ParseDistance(ExternalMenuManager.GetUserValueForProcessor(LinearPositionDistanceId, node));
                    Cache.SetValueInCache(LinearPositionDistanceId, node, value);
                    return value;
                }
            }
            else
            {
                return ParseDistance(ExternalMenuManager.GetUserValueForProcessor(LinearPositionDistanceId, node));
            }
        }

        /// <summary>
        /// Tries the invariant culture first with NumberStyles.Float, which allows a sign, a
        /// decimal point and an exponent but no group separators. Example: 2.5 parses here as 2.5;
        /// 2,5 fails the invariant try and goes to double.Parse with the current culture, giving
        /// 2.5 where the comma is the decimal separator and 25 where it is a group separator. If
        /// both fail, double.Parse throws.
        /// </summary>
        private static double ParseDistance(string text)
        {
            double parsed;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
            {
                return parsed;
            }
            return double.Parse(text);
        }

        /// <summary>
        /// Always writes invariant text, so 2.5 is stored as 2.5 whatever the current culture, and
        /// ParseDistance reads it on its first, invariant try.
        /// </summary>
        internal static void SetLinearPositionDistance(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, LinearPositionDistanceId, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
            {
                Cache.SetValueInCache(LinearPositionDistanceId, node, value);
            }
        }

        /// <summary>
        /// Clears the shared cache used by every setting of every node, so the next cached get of
        /// each setting parses the menu text again; use it after the menu changes outside these
        /// setters or through setters called with useCache false.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
