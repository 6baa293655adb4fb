/*
 * Exposes the ABB processor-switch settings kept in an external menu as typed getters and setters
 * bound to a tree node. Each setting has its own entry id. A getter with useCache set checks the
 * shared static Cache first. On a miss it reads the menu's text for that node, turns it into an
 * int, bool or double or keeps it as a string, caches the result and returns it. Setters write the
 * text form to the menu first and then, when useCache is set, cache the typed value so later
 * cached reads agree with what was stored. Passing useCache as false skips the cache on both
 * sides, and ClearCache empties it so cached reads go back to the menu.
 */
using System;
using System.Globalization;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Abb.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Every accessor is static and works through the node it is given; the only state kept between
    /// calls is the Cache field.
    /// </summary>
    internal static class AbbProcessorSwitches
    {
        /// <summary>
        /// Menu id handed to ExternalMenuManager by IsLoaded and IsOverridden; the per-setting
        /// calls use the entry ids below instead.
        /// </summary>
        private const string AbbProcessorSwitchesId = "DM_ProcessorSwitchesAbb_C23T6789";
        /// <summary>
        /// Each entry id below names one setting. It is passed to ExternalMenuManager to read or
        /// write the setting, and to the Cache together with the node, so a getter and setter pair
        /// must use the same constant or the cached and stored values come apart.
        /// </summary>
        private const string MaximumNumberOfPointsPerFileValueEntryGuid = "{EB434F5A-62E2-44B6-BAD1-9A81952B78AE}";
        private const string MultiFileDirectoryValueEntryGuid = "{54A735EF-796F-4109-8D86-60892E2AD2C3}";
        private const string SubprogramSuffixValueEntryGuid = "{D403AD13-AC2E-496D-93D6-3135C06B30EB}";
        private const string WorkObjectDataOutputTypeValueEntryGuid = "{BF5F2B8B-7935-4D6C-B5FB-1C7235B2505A}";
        private const string IsWorkObjectDataOutputAsCommentValueEntryGuid = "{2C0B2A93-0CBE-4C20-80ED-209E9755EDFB}";
        private const string WorkObjectDataNameValueEntryGuid = "{A7E0E13D-1B9D-41E8-9A67-5B3EB4A1AA22}";
        private const string IsAppendProgramNameToWorkObjectEnabledValueEntryGuid = "{5D318077-AF71-4431-9233-E78697053307}";
        private const string ToolDataOutputTypeValueEntryGuid = "{8286816F-FB42-4E3D-A477-5EFAD022C0F4}";
        private const string IsToolDataOutputAsCommentValueEntryGuid = "{698E0F99-9F67-4528-B1D6-4C9A12517491}";
        private const string ToolDataNameValueEntryGuid = "{71E4384B-A719-46EE-AB20-FF5278A6F981}";
        private const string IsAppendProgramNameToToolDataEnabledValueEntryGuid = "{C4AC8CC3-C659-4647-85C8-FF65ED3DE787}";
        private const string ToolDataLoadWeightValueEntryGuid = "{DC3EF853-8BDC-4243-9039-9B25F9D034C8}";
        private const string ToolDataCenterOfGravityValueEntryGuid = "{8B58C2AE-4614-45CD-900D-D86527A3AA27}";
        private const string ToolDataAxesOfMomentValueEntryGuid = "{501AE2D6-A3F7-4AB2-82EA-6158EC9A04B7}";
        private const string ToolDataMomentsOfInertiaValueEntryGuid = "{D003ADEA-1C60-4F7A-84C8-C9988C1252EB}";

        /// <summary>
        /// Static and shared by all nodes and calls, so a value cached for a node stays until it is
        /// overwritten or ClearCache runs. Getters unbox its results as int?, bool?, double? or
        /// string, so each entry must hold the type its getter expects, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Asks the manager about this menu id for the node on every call; nothing is cached.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded(AbbProcessorSwitchesId, node);
        }

        /// <summary>
        /// Same direct manager query as IsLoaded, here for whether the menu is overridden on the
        /// node.
        /// </summary>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden(AbbProcessorSwitchesId, node);
        }
        
        /// <summary>
        /// Declared with this, so it can be called as node.GetMaximumNumberOfPointsPerFile(); the
        /// other accessors take the node as a plain argument.
        /// </summary>
        internal static int GetMaximumNumberOfPointsPerFile(this CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // A null from the cache unboxes to a null int? and counts as a miss; a boxed int
                // comes back as its value.
                var value = (int?)Cache.GetValueFromCache(MaximumNumberOfPointsPerFileValueEntryGuid, node);

                if (value != null)
                {
                    return (int)value;
                }

                // int.Parse reads the menu text with the current culture, so "500" gives 500;
                // null, non-numeric or out-of-range text throws before anything is cached.
                var projectValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(MaximumNumberOfPointsPerFileValueEntryGuid, node));
                Cache.SetValueInCache(MaximumNumberOfPointsPerFileValueEntryGuid, node, projectValue);

                return projectValue;
            }

            // Uncached reads parse the menu text on every call and leave any cached entry as it
            // was.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(MaximumNumberOfPointsPerFileValueEntryGuid, node));
        }

        internal static void SetMaximumNumberOfPointsPerFile(CbtNode node, int value, bool useCache = true)
        {
            // The menu is written before the cache; value.ToString() gives, for example, "500",
            // which int.Parse in the getter reads back as 500.
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                MaximumNumberOfPointsPerFileValueEntryGuid,
                value.ToString());

            // With useCache false the cache is not updated, so a later cached read can still
            // return a value cached before this call.
            if (useCache)
            {
                Cache.SetValueInCache(MaximumNumberOfPointsPerFileValueEntryGuid, node, value);
            }
        }

        /// <summary>
        /// String settings pass the menu text through unchanged, with no parsing or format check.
        /// </summary>
        internal static string GetMultiFileDirectory(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(MultiFileDirectoryValueEntryGuid, node);

                // A null result counts as a miss, so a null menu value is never served from the
                // cache and is fetched from the menu again on each cached call.
                if (value != null)
                {
                    return (string)value;
                }

                var projectValue = ExternalMenuManager.GetUserValueForProcessor(MultiFileDirectoryValueEntryGuid, node);
                Cache.SetValueInCache(MultiFileDirectoryValueEntryGuid, node, projectValue);

                return projectValue;
            }

            return ExternalMenuManager.GetUserValueForProcessor(MultiFileDirectoryValueEntryGuid, node);
        }

        internal static void SetMultiFileDirectory(CbtNode node, string value, bool useCache = true)
        {
            // The string is stored as given, and the same reference is handed to the cache when
            // useCache is set.
            ExternalMenuManager.SetUserValueForProcessor( node, MultiFileDirectoryValueEntryGuid, value);

            if (useCache)
            {
                Cache.SetValueInCache(MultiFileDirectoryValueEntryGuid, node, value);
            }
        }

        /// <summary>
        /// Same cache-then-menu lookup as GetMultiFileDirectory, for the subprogram suffix entry.
        /// </summary>
        internal static string GetSubprogramSuffix(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(SubprogramSuffixValueEntryGuid, node);

                if (value != null)
                {
                    return (string) value;
                }

                // Whatever text the menu returns is passed to the cache, null included, without
                // trimming or checking.
                var projectValue = ExternalMenuManager.GetUserValueForProcessor(SubprogramSuffixValueEntryGuid, node);
                Cache.SetValueInCache(SubprogramSuffixValueEntryGuid, node, projectValue);

                return projectValue;
            }

            return ExternalMenuManager.GetUserValueForProcessor(SubprogramSuffixValueEntryGuid, node);
        }

        /// <summary>
        /// No check is made on the suffix text; an empty string is stored and cached as is.
        /// </summary>
        internal static void SetSubprogramSuffix(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                SubprogramSuffixValueEntryGuid,
                value);

            if (useCache)
            {
                Cache.SetValueInCache(SubprogramSuffixValueEntryGuid, node, value);
            }
        }

        /// <summary>
        /// Read back as an int, although its setter takes a string.
        /// </summary>
        internal static int GetWorkObjectDataOutputType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = (int?)Cache.GetValueFromCache(
                    WorkObjectDataOutputTypeValueEntryGuid, node);

                if (value != null)
                {
                    return (int)value;
                }

                // Same parse rules as GetMaximumNumberOfPointsPerFile: current-culture int.Parse,
                // which throws on text that is not a whole number in int range.
                var projectValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    WorkObjectDataOutputTypeValueEntryGuid, node));
                Cache.SetValueInCache(
                    WorkObjectDataOutputTypeValueEntryGuid, node, projectValue);

                return projectValue;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                WorkObjectDataOutputTypeValueEntryGuid, node));
        }

        /// <summary>
        /// Takes the output type as text and stores it verbatim, then caches its int form so the
        /// getter's int? cast succeeds on a later cached read.
        /// </summary>
        internal static void SetWorkObjectDataOutputType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                WorkObjectDataOutputTypeValueEntryGuid,
                value);

            if (useCache)
            {
                // Runs only when caching, after the menu already holds the text. "3" caches 3 and
                // null caches 0. Non-numeric text throws FormatException, leaving the cache's
                // earlier entry in place.
                var intValue = Convert.ToInt32(value);
                Cache.SetValueInCache(
                    WorkObjectDataOutputTypeValueEntryGuid, node, intValue);
            }
        }

        /// <summary>
        /// Bool settings are stored as "True" or "False" text and parsed back on a miss.
        /// </summary>
        internal static bool GetIsWorkObjectDataOutputAsComment(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = (bool?)Cache.GetValueFromCache(
                    IsWorkObjectDataOutputAsCommentValueEntryGuid, node);

                if (value != null)
                {
                    return (bool)value;
                }

                // bool.Parse accepts "True" or "False" in any letter case, with surrounding
                // whitespace; any other text, or null, throws and nothing is cached.
                var projectValue = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    IsWorkObjectDataOutputAsCommentValueEntryGuid, node));
                Cache.SetValueInCache(
                    IsWorkObjectDataOutputAsCommentValueEntryGuid, node, projectValue);

                return projectValue;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(
                IsWorkObjectDataOutputAsCommentValueEntryGuid, node));
        }

        internal static void SetIsWorkObjectDataOutputAsComment(CbtNode node, bool value, bool useCache = true)
        {
            // bool.ToString writes "True" or "False", which bool.Parse in the getter accepts.
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                IsWorkObjectDataOutputAsCommentValueEntryGuid,
                value.ToString());

            if (useCache)
            {
                // The bool itself is cached, matching the getter's bool? cast.
                Cache.SetValueInCache(
                    IsWorkObjectDataOutputAsCommentValueEntryGuid, node, value);
            }
        }

        internal static string GetWorkObjectDataName(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(
                    WorkObjectDataNameValueEntryGuid, node);

                if (value != null)
                {
                    return (string)value;
                }

                var projectValue = ExternalMenuManager.GetUserValueForProcessor(
                    WorkObjectDataNameValueEntryGuid, node);
                Cache.SetValueInCache(
                    WorkObjectDataNameValueEntryGuid, node, projectValue);

                return projectValue;
            }

            return ExternalMenuManager.GetUserValueForProcessor(
                WorkObjectDataNameValueEntryGuid, node);
        }

        internal static void SetWorkObjectDataName(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                WorkObjectDataNameValueEntryGuid,
                value);

            if (useCache)
            {
                Cache.SetValueInCache(
                    WorkObjectDataNameValueEntryGuid, node, value);
            }
        }

        /// <summary>
        /// Same pattern as GetIsWorkObjectDataOutputAsComment, applied to a separate flag entry for
        /// work object data.
        /// </summary>
        internal static bool GetIsAppendProgramNameToWorkObjectEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = (bool?)Cache.GetValueFromCache(
                    IsAppendProgramNameToWorkObjectEnabledValueEntryGuid, node);

                if (value != null)
                {
                    return (bool)value;
                }

                // Parsing happens before SetValueInCache, so unparsable text leaves no cache entry
                // and the next cached call reads the menu again.
                var projectValue = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    IsAppendProgramNameToWorkObjectEnabledValueEntryGuid, node));
                Cache.SetValueInCache(
                    IsAppendProgramNameToWorkObjectEnabledValueEntryGuid, 
                    node, projectValue);

                return projectValue;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(
                IsAppendProgramNameToWorkObjectEnabledValueEntryGuid, node));
        }

        internal static void SetIsAppendProgramNameToWorkObjectEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                IsAppendProgramNameToWorkObjectEnabledValueEntryGuid,
                value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(
                    IsAppendProgramNameToWorkObjectEnabledValueEntryGuid, node, value);
            }
        }

        /// <summary>
        /// Mirrors GetWorkObjectDataOutputType for the tool data entry, including the int parse and
        /// its exceptions.
        /// </summary>
        internal static int GetToolDataOutputType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = (int?)Cache.GetValueFromCache(
                    ToolDataOutputTypeValueEntryGuid, node);

                if (value != null)
                {
                    return (int)value;
                }

                // The tool output type comes back as an int; text such as "2" gives 2.
                var projectValue = int.Parse(
                    ExternalMenuManager.GetUserValueForProcessor(
                        ToolDataOutputTypeValueEntryGuid, node));
                Cache.SetValueInCache(ToolDataOutputTypeValueEntryGuid,
                    node, projectValue);

                return projectValue;
            }

            return int.Parse(
                ExternalMenuManager.GetUserValueForProcessor(
                    ToolDataOutputTypeValueEntryGuid, node));
        }

        /// <summary>
        /// As in SetWorkObjectDataOutputType, the text is stored first and only its int conversion
        /// goes into the cache.
        /// </summary>
        internal static void SetToolDataOutputType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                ToolDataOutputTypeValueEntryGuid,
                value);

            if (useCache)
            {
                // Convert.ToInt32 maps null to 0 and throws on non-numeric text after the store
                // has already happened.
                var intValue = Convert.ToInt32(value);
                Cache.SetValueInCache(
                    ToolDataOutputTypeValueEntryGuid, node, intValue);
            }
        }

        internal static bool GetIsToolDataOutputAsComment(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = (bool?)Cache.GetValueFromCache(
                    IsToolDataOutputAsCommentValueEntryGuid, node);

                if (value != null)
                {
                    return (bool)value;
                }

                // Same bool parsing rules as the work object flag; a failure throws before
                // caching.
                var projectValue = bool.Parse(
                    ExternalMenuManager.GetUserValueForProcessor(
                        IsToolDataOutputAsCommentValueEntryGuid, node));
                Cache.SetValueInCache(
                    IsToolDataOutputAsCommentValueEntryGuid, node, projectValue);

                return projectValue;
            }

            return bool.Parse(
                ExternalMenuManager.GetUserValueForProcessor(
                    IsToolDataOutputAsCommentValueEntryGuid, node));
        }

        /// <summary>
        /// Writes "True" or "False", then caches the bool when useCache is set.
        /// </summary>
        internal static void SetIsToolDataOutputAsComment(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                IsToolDataOutputAsCommentValueEntryGuid,
                value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(
                    IsToolDataOutputAsCommentValueEntryGuid, node, value);
            }
        }

        internal static string GetToolDataName(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(
                    ToolDataNameValueEntryGuid, node);

                if (value != null)
                {
                    return (string)value;
                }

                // On a miss the menu text is cached as is, even if empty.
                var projectValue = ExternalMenuManager.GetUserValueForProcessor(
                    ToolDataNameValueEntryGuid, node);
                Cache.SetValueInCache(
                    ToolDataNameValueEntryGuid, node, projectValue);

                return projectValue;
            }

            return ExternalMenuManager.GetUserValueForProcessor(
                ToolDataNameValueEntryGuid, node);
        }

        internal static void SetToolDataName(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                ToolDataNameValueEntryGuid,
                value);

            if (useCache)
            {
                Cache.SetValueInCache(
                    ToolDataNameValueEntryGuid, node, value);
            }
        }

        /// <summary>
        /// Uses the same bool text round trip as the other flags: "True" or "False" in the menu, a
        /// bool in the cache.
        /// </summary>
        internal static bool GetIsAppendProgramNameToToolDataEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = (bool?)Cache.GetValueFromCache(
                    IsAppendProgramNameToToolDataEnabledValueEntryGuid, node);

                if (value != null)
                {
                    return (bool)value;
                }

                var projectValue = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    IsAppendProgramNameToToolDataEnabledValueEntryGuid, node));
                Cache.SetValueInCache(
                    IsAppendProgramNameToToolDataEnabledValueEntryGuid, node, 
                    projectValue);

                return projectValue;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor(
                IsAppendProgramNameToToolDataEnabledValueEntryGuid, node));
        }

        /// <summary>
        /// Like the other flag setters, the menu receives bool text and the cache receives the
        /// bool.
        /// </summary>
        internal static void SetIsAppendProgramNameToToolDataEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                IsAppendProgramNameToToolDataEnabledValueEntryGuid,
                value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(
                    IsAppendProgramNameToToolDataEnabledValueEntryGuid, node, value);
            }
        }

        /// <summary>
        /// The stored value is read as invariant text, falling back to the current culture for
        /// values that were written with it.
        /// </summary>
        internal static double GetToolDataLoadWeight(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // The cache holds a boxed double from a setter or an earlier parse, so the double?
                // cast matches.
                var value = (double?)Cache.GetValueFromCache(
                    ToolDataLoadWeightValueEntryGuid, node);

                if (value != null)
                {
                    return (double)value;
                }

                var projectValue = ParseLoadWeight(ExternalMenuManager.GetUserValueForProcessor(
                    ToolDataLoadWeightValueEntryGuid, node));
                Cache.SetValueInCache(
                    ToolDataLoadWeightValueEntryGuid, node, projectValue);

                return projectValue;
            }

            return ParseLoadWeight(ExternalMenuManager.GetUserValueForProcessor(
                ToolDataLoadWeightValueEntryGuid, node));
        }

        /// <summary>
        /// For example, "2.5" parses under the invariant culture to 2.5. "2,5" fails there, since
        /// NumberStyles.Float allows no group separator, so double.Parse tries the current culture,
        /// which gives 2.5 under a comma-decimal culture. Text that neither culture accepts throws
        /// FormatException, and null throws ArgumentNullException from the fallback.
        /// </summary>
        private static double ParseLoadWeight(string text)
        {
            double parsed;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)
                ? parsed
                : double.Parse(text);
        }

        /// <summary>
        /// The value is written as invariant text, so it reads back the same under any culture.
        /// </summary>
        internal static void SetToolDataLoadWeight(CbtNode node, double value, bool useCache = true)
        {
            // Invariant formatting gives, for example, "2.5" for 2.5, which the invariant TryParse
            // in ParseLoadWeight reads back directly.
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                ToolDataLoadWeightValueEntryGuid,
                value.ToString(CultureInfo.InvariantCulture));

            if (useCache)
            {
                // The double itself is cached, not its text.
                Cache.SetValueInCache(
                    ToolDataLoadWeightValueEntryGuid, node, value);
            }
        }

        /// <summary>
        /// The centre of gravity is kept as raw text; this class neither parses nor validates its
        /// contents.
        /// </summary>
        internal static string GetToolDataCenterOfGravity(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(
                    ToolDataCenterOfGravityValueEntryGuid, node);

                if (value != null)
                {
                    return (string)value;
                }

                var projectValue = ExternalMenuManager.GetUserValueForProcessor(
                    ToolDataCenterOfGravityValueEntryGuid, node);
                Cache.SetValueInCache(
                    ToolDataCenterOfGravityValueEntryGuid, node, projectValue);

                return projectValue;
            }

            return ExternalMenuManager.GetUserValueForProcessor(
                ToolDataCenterOfGravityValueEntryGuid, node);
        }

        /// <summary>
        /// The caller's text is stored and cached without any parsing or check.
        /// </summary>
        internal static void SetToolDataCenterOfGravity(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                ToolDataCenterOfGravityValueEntryGuid,
                value);

            if (useCache)
            {
                Cache.SetValueInCache(
                    ToolDataCenterOfGravityValueEntryGuid, node, value);
            }
        }

        /// <summary>
        /// Same string lookup as GetToolDataCenterOfGravity, for the axes-of-moment entry.
        /// </summary>
        internal static string GetToolDataAxesOfMoment(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(
                    ToolDataAxesOfMomentValueEntryGuid, node);

                if (value != null)
                {
                    return (string)value;
                }

                var projectValue = ExternalMenuManager.GetUserValueForProcessor(
                    ToolDataAxesOfMomentValueEntryGuid, node);
                Cache.SetValueInCache(
                    ToolDataAxesOfMomentValueEntryGuid, node, projectValue);

                return projectValue;
            }

            return ExternalMenuManager.GetUserValueForProcessor(
                ToolDataAxesOfMomentValueEntryGuid, node);
        }

        internal static void SetToolDataAxesOfMoment(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                ToolDataAxesOfMomentValueEntryGuid,
                value);

            if (useCache)
            {
                Cache.SetValueInCache(
                    ToolDataAxesOfMomentValueEntryGuid, node, value);
            }
        }

        /// <summary>
        /// Same string pattern; any structure inside the text is left to the caller.
        /// </summary>
        internal static string GetToolDataMomentsOfInertia(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache(
                    ToolDataMomentsOfInertiaValueEntryGuid, node);

                if (value != null)
                {
                    return (string)value;
                }

                var projectValue = ExternalMenuManager.GetUserValueForProcessor(
                    ToolDataMomentsOfInertiaValueEntryGuid, node);
                Cache.SetValueInCache(
                    ToolDataMomentsOfInertiaValueEntryGuid, node, projectValue);

                return projectValue;
            }

            return ExternalMenuManager.GetUserValueForProcessor(
                ToolDataMomentsOfInertiaValueEntryGuid, node);
        }

        internal static void SetToolDataMomentsOfInertia(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(
                node,
                ToolDataMomentsOfInertiaValueEntryGuid,
                value);

            if (useCache)
            {
                Cache.SetValueInCache(
                    ToolDataMomentsOfInertiaValueEntryGuid, node, value);
            }
        }

        /// <summary>
        /// Clears the shared Cache used by every cached getter and setter here. Cached reads of
        /// entries it no longer holds go back to the menu, which also picks up values written with
        /// useCache false.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
