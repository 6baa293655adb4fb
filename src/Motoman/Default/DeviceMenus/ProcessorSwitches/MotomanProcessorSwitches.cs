/*
 * Reads and writes per-node processor settings for a device menu through ExternalMenuManager, with
 * a private cache in front of the reads. Each setting has a fixed key string. Every getter follows
 * one path: when useCache is true it asks the cache for that key and node and returns the entry if
 * it is non-null. Otherwise it fetches the stored string, parses it to int, bool or double (or
 * keeps it as a string), caches that value and returns it. Setters write the formatted string
 * first and then, if useCache is true, put the typed value in the cache. ClearCache empties the
 * cache, and the two status checks always go straight to the manager.
 */
namespace Raltevio.Processor.Motoman.Default.DeviceMenus.ProcessorSwitches
{
    using System;
    using System.Globalization;
    using Raltevio.ComponentBasedTree;
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;

    /// <summary>
    /// Its only state is the Cache field. Each setting is one Get/Set pair, and both methods must
    /// use the identical key string in every call: cache lookup, store read, cache write and store
    /// write. The cache and the store are both addressed by that key. If the key changes in only
    /// one of those places, the getter reads an entry the setter never writes and returns a stale
    /// or unparsable value.
    /// </summary>
    internal static class MotomanProcessorSwitches
    {
        /// <summary>
        /// Passes a fixed menu id and the node to the manager and returns its answer unchanged.
        /// Nothing is cached here, so every call goes to the manager and ClearCache has no effect
        /// on the result.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("DM_ProcessorSwitchesMotoman_3A6D5D77", node);
        }

        /// <summary>
        /// Like IsLoaded, this uses the same menu id, is never cached and returns the manager's
        /// answer directly. Callers that need both answers make two separate manager calls.
        /// </summary>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("DM_ProcessorSwitchesMotoman_3A6D5D77", node);
        }

        /// <summary>
        /// Returns the setting as an int. With useCache true, the first call for a node reads and
        /// parses the stored string. Later calls return the cached int until a setter with useCache
        /// true replaces it or ClearCache runs. With useCache false, the store is read and parsed
        /// on every call, and the cache is neither read nor written.
        /// </summary>
        internal static int GetMaximumNumberOfPointsPerFile(CbtNode node, bool useCache = true)
        {
            // The same key is used in the cached branch and in the uncached return below, so both
            // branches read one stored entry and differ only in whether the cache is consulted.
            if (useCache)
            {
                // A null from the cache is taken as "no entry for this key and node". The unboxing
                // cast in the return requires the entry to be a boxed int, and every write to this
                // key in this class stores an int.
                var cached = Cache.GetValueFromCache("{252AF770-17F5-40EE-A505-EFF339271A53}", node);
                if (cached != null)
                    return (int)cached;
                // int.Parse uses the current culture and throws in three cases: FormatException
                // for text such as "abc", OverflowException for text beyond the int range such as
                // "3000000000", and ArgumentNullException for null. In each case nothing is
                // cached, so the next call reads the store again.
                var result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{252AF770-17F5-40EE-A505-EFF339271A53}", node));
                // The value is cached only after a successful parse, so the cast in the cached
                // branch sees only ints written here or by the setter, never raw strings.
                Cache.SetValueInCache("{252AF770-17F5-40EE-A505-EFF339271A53}", node, result);
                return result;
            }
            // The uncached read has the same parse and the same exceptions. Any entry already in
            // the cache is left untouched, so a later cached call can still return an older value
            // than this one.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{252AF770-17F5-40EE-A505-EFF339271A53}", node));
        }

        /// <summary>
        /// The value arrives as an int, so nothing needs checking before the write. For example,
        /// 250 is stored as "250" and cached as 250, and GetMaximumNumberOfPointsPerFile(node) then
        /// returns 250 without reading the store.
        /// </summary>
        internal static void SetMaximumNumberOfPointsPerFile(CbtNode node, int value, bool useCache = true)
        {
            // ToString without a culture formats with the current culture, which matches the
            // culture int.Parse uses in the getter. A negative value is therefore read back under
            // the same culture it was written in.
            ExternalMenuManager.SetUserValueForProcessor(node, "{252AF770-17F5-40EE-A505-EFF339271A53}", value.ToString());
            // The store is written before the cache, so if the store call throws, the cache keeps
            // its previous value. With useCache false this method does not touch the cache, and
            // cached reads go on returning any earlier entry until ClearCache runs.
            if (useCache)
                Cache.SetValueInCache("{252AF770-17F5-40EE-A505-EFF339271A53}", node, value);
        }

        /// <summary>
        /// This is the cached int read used for every integer setting here, applied to the
        /// controller type key. The class does not check the number's range, so any value that
        /// int.Parse accepts is returned as it is.
        /// </summary>
        internal static int GetControllerType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // A cached entry wins over the store. A controller type written by another path
                // that bypasses this class is not seen here until the entry is replaced or
                // ClearCache runs.
                var cached = Cache.GetValueFromCache("{1B76B19E-637B-4187-A76D-040588AA76AB}", node);
                if (cached != null)
                    return (int)cached;
                // This is the first cached read for this node: parse the stored text, then
                // remember it. For example, stored text "2" yields 2, and later calls return 2
                // from the cache.
                var result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{1B76B19E-637B-4187-A76D-040588AA76AB}", node));
                Cache.SetValueInCache("{1B76B19E-637B-4187-A76D-040588AA76AB}", node, result);
                return result;
            }
            // This path never touches the cache, so it can be used to see the stored text's
            // current value even while an older cached entry exists.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{1B76B19E-637B-4187-A76D-040588AA76AB}", node));
        }

        /// <summary>
        /// Unlike the points-per-file setter, this one takes the value as a string and stores it
        /// unchanged. Whatever text the caller passes is exactly what the getter later parses. For
        /// example, "2" is stored as "2" and, with useCache true, cached as the int 2.
        /// </summary>
        internal static void SetControllerType(CbtNode node, string value, bool useCache = true)
        {
            // The text is not validated before it is stored. A string the getter cannot parse is
            // written anyway, and only a later uncached or first cached read throws.
            ExternalMenuManager.SetUserValueForProcessor(node, "{1B76B19E-637B-4187-A76D-040588AA76AB}", value);
            if (useCache)
            {
                // Convert.ToInt32 runs after the store write. Text it rejects, such as "x", throws
                // FormatException with the string already stored and the cache unchanged. For a
                // null string Convert.ToInt32 returns 0, so 0 is the value cached in that case.
                var converted = Convert.ToInt32(value);
                // The cache holds the converted int, not the string, so the getter's (int) cast
                // succeeds on the next cached read.
                Cache.SetValueInCache("{1B76B19E-637B-4187-A76D-040588AA76AB}", node, converted);
            }
        }

        /// <summary>
        /// The robot output format is read as an int by the same cache-then-store path as the
        /// controller type. A parse failure leaves the cache empty for this node.
        /// </summary>
        internal static int GetRobotOutputFormat(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{A79727B8-60E5-4C00-86A0-FB3030CADA3C}", node);
                if (cached != null)
                    return (int)cached;
                // On a cache miss the stored text is parsed with the current culture and cached.
                // For example, stored "1" becomes 1 and is served from the cache afterward.
                var result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{A79727B8-60E5-4C00-86A0-FB3030CADA3C}", node));
                Cache.SetValueInCache("{A79727B8-60E5-4C00-86A0-FB3030CADA3C}", node, result);
                return result;
            }
            // The uncached read reflects only the store and ignores any cached value for this
            // node.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{A79727B8-60E5-4C00-86A0-FB3030CADA3C}", node));
        }

        /// <summary>
        /// Takes string input like the controller type setter. The stored text is the caller's
        /// string and the cached value is its Convert.ToInt32 result, for example "0" stored and 0
        /// cached.
        /// </summary>
        internal static void SetRobotOutputFormat(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{A79727B8-60E5-4C00-86A0-FB3030CADA3C}", value);
            if (useCache)
            {
                // Conversion happens only when caching is requested. With useCache false, an
                // unparsable string is stored without any exception here.
                var converted = Convert.ToInt32(value);
                Cache.SetValueInCache("{A79727B8-60E5-4C00-86A0-FB3030CADA3C}", node, converted);
            }
        }

        /// <summary>
        /// The base output format is read as an int through the shared pattern. It has its own key,
        /// so its cache entry is independent of the robot and station formats.
        /// </summary>
        internal static int GetBaseOutputFormat(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{DFC4698D-C0C0-4CA3-8BB3-9D637BD27681}", node);
                if (cached != null)
                    return (int)cached;
                // For example, stored text "3" is parsed to 3 and cached for this node only.
                // Another node with the same key gets its own read and entry.
                var result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{DFC4698D-C0C0-4CA3-8BB3-9D637BD27681}", node));
                Cache.SetValueInCache("{DFC4698D-C0C0-4CA3-8BB3-9D637BD27681}", node, result);
                return result;
            }
            // The uncached branch re-parses on every call. The text is fetched and parsed each
            // time, so each call pays that cost.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{DFC4698D-C0C0-4CA3-8BB3-9D637BD27681}", node));
        }

        /// <summary>
        /// Stores the caller's text unchanged and, when caching, caches its int conversion. A
        /// whitespace-padded string such as " 3 " is accepted by Convert.ToInt32 and cached as 3,
        /// while the stored text keeps its spaces.
        /// </summary>
        internal static void SetBaseOutputFormat(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{DFC4698D-C0C0-4CA3-8BB3-9D637BD27681}", value);
            if (useCache)
            {
                // If this conversion throws, the string has already been stored, so the store and
                // cache can hold different values until the next successful write or ClearCache.
                var converted = Convert.ToInt32(value);
                Cache.SetValueInCache("{DFC4698D-C0C0-4CA3-8BB3-9D637BD27681}", node, converted);
            }
        }

        /// <summary>
        /// The station output format uses the same int read path as the other output formats, with
        /// its own key.
        /// </summary>
        internal static int GetStationOutputFormat(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{9982E51E-9533-4C74-B188-C021B1B65EB2}", node);
                if (cached != null)
                    return (int)cached;
                // Stored text "-1" parses to -1 under a culture whose negative sign is "-". The
                // class does not restrict the sign or range.
                var result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{9982E51E-9533-4C74-B188-C021B1B65EB2}", node));
                Cache.SetValueInCache("{9982E51E-9533-4C74-B188-C021B1B65EB2}", node, result);
                return result;
            }
            // This reads the store directly, and the cache is not updated by this call.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{9982E51E-9533-4C74-B188-C021B1B65EB2}", node));
        }

        /// <summary>
        /// Takes string input like the other format setters. The store receives the caller's text,
        /// and the cache receives its int conversion when useCache is true.
        /// </summary>
        internal static void SetStationOutputFormat(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{9982E51E-9533-4C74-B188-C021B1B65EB2}", value);
            if (useCache)
            {
                // This conversion is separate from the getter's int.Parse. Both use the current
                // culture for string-to-int, so text accepted here is also accepted by the getter.
                var converted = Convert.ToInt32(value);
                Cache.SetValueInCache("{9982E51E-9533-4C74-B188-C021B1B65EB2}", node, converted);
            }
        }

        /// <summary>
        /// The robot's reference frame is read as an int through the shared cached path. The number
        /// is returned without interpretation.
        /// </summary>
        internal static int GetReferenceFrameOfRobot(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{D6F8955E-8DC0-4B9E-B6B1-0A012BAC1585}", node);
                if (cached != null)
                    return (int)cached;
                // A stored value that is empty or non-numeric throws here on the first cached
                // read, and because nothing gets cached, it throws again on every later read.
                var result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D6F8955E-8DC0-4B9E-B6B1-0A012BAC1585}", node));
                Cache.SetValueInCache("{D6F8955E-8DC0-4B9E-B6B1-0A012BAC1585}", node, result);
                return result;
            }
            // The uncached variant has identical parsing, so it fails for the same inputs as the
            // cached branch.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D6F8955E-8DC0-4B9E-B6B1-0A012BAC1585}", node));
        }

        /// <summary>
        /// Stores the string first, then optionally caches its int value. For example, "4" is
        /// stored and 4 is cached, and the next cached read returns 4 without contacting the
        /// manager.
        /// </summary>
        internal static void SetReferenceFrameOfRobot(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{D6F8955E-8DC0-4B9E-B6B1-0A012BAC1585}", value);
            if (useCache)
            {
                // The cached type must be int to match the getter's cast, and Convert.ToInt32
                // guarantees that.
                var converted = Convert.ToInt32(value);
                Cache.SetValueInCache("{D6F8955E-8DC0-4B9E-B6B1-0A012BAC1585}", node, converted);
            }
        }

        /// <summary>
        /// The base's reference frame is read as an int through the shared pattern, with its own
        /// key that is separate from the robot frame above.
        /// </summary>
        internal static int GetReferenceFrameOfBase(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{46F1518A-2D1C-4888-A17F-72BD8C208942}", node);
                if (cached != null)
                    return (int)cached;
                // The parsed int is cached per node. Different nodes can hold different reference
                // frame values under the same key.
                var result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{46F1518A-2D1C-4888-A17F-72BD8C208942}", node));
                Cache.SetValueInCache("{46F1518A-2D1C-4888-A17F-72BD8C208942}", node, result);
                return result;
            }
            // This path does not read or write the cache.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{46F1518A-2D1C-4888-A17F-72BD8C208942}", node));
        }

        /// <summary>
        /// The string setter follows the same write-then-cache order as the robot frame setter. A
        /// conversion failure happens after the store write.
        /// </summary>
        internal static void SetReferenceFrameOfBase(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{46F1518A-2D1C-4888-A17F-72BD8C208942}", value);
            if (useCache)
            {
                // If useCache is false the value is never converted, so no exception from
                // Convert.ToInt32 can occur on that path.
                var converted = Convert.ToInt32(value);
                Cache.SetValueInCache("{46F1518A-2D1C-4888-A17F-72BD8C208942}", node, converted);
            }
        }

        /// <summary>
        /// Reads a boolean setting. bool.Parse accepts "True" or "False" in any letter case,
        /// ignoring surrounding white space, and throws FormatException for anything else,
        /// including "1", "yes" or an empty string.
        /// </summary>
        internal static bool GetIsCircularMoveTechnologyUsingFpt(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // The entry is unboxed as bool, and both the getter and setter for this key cache
                // bool values.
                var cached = Cache.GetValueFromCache("{D9123C4A-C4A6-48E0-AA86-F74BB5309E41}", node);
                if (cached != null)
                    return (bool)cached;
                // A successful parse is cached as a boxed bool. For example, stored "false"
                // becomes false, and later cached reads return false.
                var result = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{D9123C4A-C4A6-48E0-AA86-F74BB5309E41}", node));
                Cache.SetValueInCache("{D9123C4A-C4A6-48E0-AA86-F74BB5309E41}", node, result);
                return result;
            }
            // The uncached read parses the stored text every time and throws for null with
            // ArgumentNullException.
            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{D9123C4A-C4A6-48E0-AA86-F74BB5309E41}", node));
        }

        /// <summary>
        /// Takes a bool, so the stored text can only be one of the two strings bool.ToString
        /// produces.
        /// </summary>
        internal static void SetIsCircularMoveTechnologyUsingFpt(CbtNode node, bool value, bool useCache = true)
        {
            // bool.ToString yields "True" or "False", which bool.Parse in the getter reads back. A
            // value written here round-trips without depending on the culture.
            ExternalMenuManager.SetUserValueForProcessor(node, "{D9123C4A-C4A6-48E0-AA86-F74BB5309E41}", value.ToString());
            // The cache receives the bool itself, so no parsing happens on the next cached read.
            if (useCache)
                Cache.SetValueInCache("{D9123C4A-C4A6-48E0-AA86-F74BB5309E41}", node, value);
        }

        /// <summary>
        /// Another bool setting read through the same cache-then-parse path, with its own key.
        /// </summary>
        internal static bool GetIsUserFrameOutputAsComment(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{7F00DB8B-2DC8-4FCF-B58E-96E5E8BF9048}", node);
                if (cached != null)
                    return (bool)cached;
                // The first cached read for a node parses and caches. A parse failure caches
                // nothing, so every cached call retries the store.
                var result = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{7F00DB8B-2DC8-4FCF-B58E-96E5E8BF9048}", node));
                Cache.SetValueInCache("{7F00DB8B-2DC8-4FCF-B58E-96E5E8BF9048}", node, result);
                return result;
            }
            // Reads the store on every call and does not disturb any cached entry.
            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{7F00DB8B-2DC8-4FCF-B58E-96E5E8BF9048}", node));
        }

        /// <summary>
        /// Writes "True" or "False" and, when useCache is true, caches the same bool. For example,
        /// passing true stores "True" and caches true.
        /// </summary>
        internal static void SetIsUserFrameOutputAsComment(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{7F00DB8B-2DC8-4FCF-B58E-96E5E8BF9048}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{7F00DB8B-2DC8-4FCF-B58E-96E5E8BF9048}", node, value);
        }

        /// <summary>
        /// Same bool pattern as the user frame flag, kept under a separate key so the two flags
        /// never share a cache entry.
        /// </summary>
        internal static bool GetIsToolFrameOutputAsComment(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{6035F6F6-A4F5-4922-9D48-C5D363164833}", node);
                if (cached != null)
                    return (bool)cached;
                // For example, stored " TRUE " parses to true because bool.Parse trims white space
                // and ignores case.
                var result = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{6035F6F6-A4F5-4922-9D48-C5D363164833}", node));
                Cache.SetValueInCache("{6035F6F6-A4F5-4922-9D48-C5D363164833}", node, result);
                return result;
            }
            // The uncached path has the same parse rules and the same exceptions.
            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{6035F6F6-A4F5-4922-9D48-C5D363164833}", node));
        }

        /// <summary>
        /// The store write happens first. If it throws, the cached flag is not updated and keeps
        /// its earlier value.
        /// </summary>
        internal static void SetIsToolFrameOutputAsComment(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{6035F6F6-A4F5-4922-9D48-C5D363164833}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{6035F6F6-A4F5-4922-9D48-C5D363164833}", node, value);
        }

        /// <summary>
        /// Reads an int setting through the shared cached path. The returned number is not
        /// range-checked.
        /// </summary>
        internal static int GetRobotAxisPositionVariableStartingLocation(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{484CA28B-C8C0-4E53-A315-6C685B6B1CA3}", node);
                if (cached != null)
                    return (int)cached;
                // For example, stored "100" parses to 100, which is cached and returned on later
                // calls for this node.
                var result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{484CA28B-C8C0-4E53-A315-6C685B6B1CA3}", node));
                Cache.SetValueInCache("{484CA28B-C8C0-4E53-A315-6C685B6B1CA3}", node, result);
                return result;
            }
            // The uncached read ignores the cache in both directions.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{484CA28B-C8C0-4E53-A315-6C685B6B1CA3}", node));
        }

        /// <summary>
        /// Takes an int, like the points-per-file setter, so there is no conversion step and no
        /// exception from parsing on this path.
        /// </summary>
        internal static void SetRobotAxisPositionVariableStartingLocation(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{484CA28B-C8C0-4E53-A315-6C685B6B1CA3}", value.ToString());
            // The cached int is the argument itself. A cached read after this call returns exactly
            // the value passed in.
            if (useCache)
                Cache.SetValueInCache("{484CA28B-C8C0-4E53-A315-6C685B6B1CA3}", node, value);
        }

        /// <summary>
        /// Same int pattern as the robot axis setting, with its own key.
        /// </summary>
        internal static int GetBaseAxisPositionVariableStartingLocation(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{10C541DD-80E1-42D4-8B00-1F013DAF3E14}", node);
                if (cached != null)
                    return (int)cached;
                // A stored value outside the int range throws OverflowException, and nothing is
                // cached.
                var result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{10C541DD-80E1-42D4-8B00-1F013DAF3E14}", node));
                Cache.SetValueInCache("{10C541DD-80E1-42D4-8B00-1F013DAF3E14}", node, result);
                return result;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{10C541DD-80E1-42D4-8B00-1F013DAF3E14}", node));
        }

        /// <summary>
        /// Formats with the current culture through ToString and caches the int argument when
        /// useCache is true.
        /// </summary>
        internal static void SetBaseAxisPositionVariableStartingLocation(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{10C541DD-80E1-42D4-8B00-1F013DAF3E14}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{10C541DD-80E1-42D4-8B00-1F013DAF3E14}", node, value);
        }

        /// <summary>
        /// The external axis counterpart of the two settings above, using the same int read path
        /// and a separate key.
        /// </summary>
        internal static int GetExternalAxisPositionVariableStartingLocation(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{35FFF3AF-B85F-4761-B1D7-CC021585CA06}", node);
                if (cached != null)
                    return (int)cached;
                // The parsed value is cached per node after the first successful read.
                var result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{35FFF3AF-B85F-4761-B1D7-CC021585CA06}", node));
                Cache.SetValueInCache("{35FFF3AF-B85F-4761-B1D7-CC021585CA06}", node, result);
                return result;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{35FFF3AF-B85F-4761-B1D7-CC021585CA06}", node));
        }

        /// <summary>
        /// The int setter stores value.ToString() and optionally caches the int. For example, 0 is
        /// stored as "0" and cached as 0.
        /// </summary>
        internal static void SetExternalAxisPositionVariableStartingLocation(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{35FFF3AF-B85F-4761-B1D7-CC021585CA06}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{35FFF3AF-B85F-4761-B1D7-CC021585CA06}", node, value);
        }

        /// <summary>
        /// Reads a string setting with no parsing, so no format exception can arise. The stored
        /// text is returned as it is.
        /// </summary>
        internal static string GetJobComment(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{59F49833-F598-489C-B1DC-8122BDC2CADD}", node);
                // A null entry counts as a miss. If the stored value is itself null, this check
                // fails on every call and the store is read each time. An empty string is non-null
                // and is served from the cache like any other value.
                if (cached != null)
                    return (string)cached;
                // No conversion happens here. The fetched string is cached and returned as it is,
                // including any leading or trailing white space.
                var result = ExternalMenuManager.GetUserValueForProcessor("{59F49833-F598-489C-B1DC-8122BDC2CADD}", node);
                Cache.SetValueInCache("{59F49833-F598-489C-B1DC-8122BDC2CADD}", node, result);
                return result;
            }
            // The uncached read returns the stored string directly.
            return ExternalMenuManager.GetUserValueForProcessor("{59F49833-F598-489C-B1DC-8122BDC2CADD}", node);
        }

        /// <summary>
        /// Stores and, when useCache is true, caches the same string the caller passed. No
        /// trimming, length check or validation is done here.
        /// </summary>
        internal static void SetJobComment(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{59F49833-F598-489C-B1DC-8122BDC2CADD}", value);
            // The cached entry is the caller's string, so a cached read returns the same text that
            // was stored.
            if (useCache)
                Cache.SetValueInCache("{59F49833-F598-489C-B1DC-8122BDC2CADD}", node, value);
        }

        /// <summary>
        /// Reads an int through the shared cached path, with its own key.
        /// </summary>
        internal static int GetJointSpaceMoveOutputVariables(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{7D808D1E-4AF3-4309-A6EF-3F4F4EA1842F}", node);
                if (cached != null)
                    return (int)cached;
                // For example, stored "2" parses to 2, which is cached for this node.
                var result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7D808D1E-4AF3-4309-A6EF-3F4F4EA1842F}", node));
                Cache.SetValueInCache("{7D808D1E-4AF3-4309-A6EF-3F4F4EA1842F}", node, result);
                return result;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7D808D1E-4AF3-4309-A6EF-3F4F4EA1842F}", node));
        }

        /// <summary>
        /// Takes a string, stores it unchanged and caches its int conversion when useCache is true.
        /// An unparsable string is stored before the conversion throws.
        /// </summary>
        internal static void SetJointSpaceMoveOutputVariables(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{7D808D1E-4AF3-4309-A6EF-3F4F4EA1842F}", value);
            if (useCache)
            {
                // Convert.ToInt32 returns 0 for null, so a null value is cached as 0 while the
                // store receives the null.
                var converted = Convert.ToInt32(value);
                Cache.SetValueInCache("{7D808D1E-4AF3-4309-A6EF-3F4F4EA1842F}", node, converted);
            }
        }

        /// <summary>
        /// A bool setting read through the cached parse path.
        /// </summary>
        internal static bool GetIsJobDestroyAttributeEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{51C9979A-8871-4211-BF2F-049090C689A3}", node);
                if (cached != null)
                    return (bool)cached;
                // bool.Parse accepts only the two boolean words. Any other stored text throws, and
                // nothing is cached.
                var result = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{51C9979A-8871-4211-BF2F-049090C689A3}", node));
                Cache.SetValueInCache("{51C9979A-8871-4211-BF2F-049090C689A3}", node, result);
                return result;
            }
            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{51C9979A-8871-4211-BF2F-049090C689A3}", node));
        }

        /// <summary>
        /// Stores "True" or "False" and caches the bool when requested.
        /// </summary>
        internal static void SetIsJobDestroyAttributeEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{51C9979A-8871-4211-BF2F-049090C689A3}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{51C9979A-8871-4211-BF2F-049090C689A3}", node, value);
        }

        /// <summary>
        /// Same bool pattern as the job flag, with its own key.
        /// </summary>
        internal static bool GetIsDirectoryDestroyAttributeEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{16D2288A-9CD6-45F6-9118-D47A6E1A1DAB}", node);
                if (cached != null)
                    return (bool)cached;
                // The parsed bool is cached per node and returned on later calls until replaced or
                // cleared.
                var result = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{16D2288A-9CD6-45F6-9118-D47A6E1A1DAB}", node));
                Cache.SetValueInCache("{16D2288A-9CD6-45F6-9118-D47A6E1A1DAB}", node, result);
                return result;
            }
            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{16D2288A-9CD6-45F6-9118-D47A6E1A1DAB}", node));
        }

        /// <summary>
        /// Write-then-cache order: a failing store call leaves the cached flag as it was.
        /// </summary>
        internal static void SetIsDirectoryDestroyAttributeEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{16D2288A-9CD6-45F6-9118-D47A6E1A1DAB}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{16D2288A-9CD6-45F6-9118-D47A6E1A1DAB}", node, value);
        }

        /// <summary>
        /// A bool flag read through the same cache-then-parse path.
        /// </summary>
        internal static bool GetIsSaveCompleteAttributeEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{FCF6C96B-BFEA-4638-BB68-2F295CA56272}", node);
                if (cached != null)
                    return (bool)cached;
                // For example, stored "True" becomes true, which is cached and then served without
                // reading the store.
                var result = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{FCF6C96B-BFEA-4638-BB68-2F295CA56272}", node));
                Cache.SetValueInCache("{FCF6C96B-BFEA-4638-BB68-2F295CA56272}", node, result);
                return result;
            }
            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{FCF6C96B-BFEA-4638-BB68-2F295CA56272}", node));
        }

        /// <summary>
        /// Stores the bool's "True" or "False" text and optionally caches the bool itself.
        /// </summary>
        internal static void SetIsSaveCompleteAttributeEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{FCF6C96B-BFEA-4638-BB68-2F295CA56272}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{FCF6C96B-BFEA-4638-BB68-2F295CA56272}", node, value);
        }

        /// <summary>
        /// Reads an int setting with no range check. Whatever int the stored text parses to is
        /// returned.
        /// </summary>
        internal static int GetJobFilePermissionAttribute(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{DB442967-7CB2-41CB-8FF3-7C0F421C4322}", node);
                if (cached != null)
                    return (int)cached;
                // int.Parse uses the current culture. Text such as "1.0" throws FormatException
                // because the default integer style accepts no decimal point.
                var result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{DB442967-7CB2-41CB-8FF3-7C0F421C4322}", node));
                Cache.SetValueInCache("{DB442967-7CB2-41CB-8FF3-7C0F421C4322}", node, result);
                return result;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{DB442967-7CB2-41CB-8FF3-7C0F421C4322}", node));
        }

        /// <summary>
        /// Takes a string like the other format-style setters, stores it unchanged and caches its
        /// int conversion when useCache is true.
        /// </summary>
        internal static void SetJobFilePermissionAttribute(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{DB442967-7CB2-41CB-8FF3-7C0F421C4322}", value);
            if (useCache)
            {
                // If Convert.ToInt32 throws here, the stored text and the cache disagree until the
                // next successful write or ClearCache.
                var converted = Convert.ToInt32(value);
                Cache.SetValueInCache("{DB442967-7CB2-41CB-8FF3-7C0F421C4322}", node, converted);
            }
        }

        /// <summary>
        /// The per-axis calibration getters from here to the end all follow one pattern. Each
        /// parses a double with the invariant culture and caches the exact double that was parsed.
        /// </summary>
        internal static double GetJ1DegToPulseFactor(CbtNode node, bool useCache = true)
        {
            // When useCache is false, only the final uncached return runs, and the cache is not
            // consulted.
            if (useCache)
            {
                // Lookups and writes for this key always pass the node too, so each node keeps its
                // own factor.
                var cached = Cache.GetValueFromCache("{C3004115-B477-47B4-9EFB-060F61374A2F}", node);
                // The cast unboxes a double. The setter for this key caches the double argument
                // itself, not a reparsed string, so a cached read returns exactly the value last
                // set with caching.
                if (cached != null)
                    return (double)cached;
                // double.Parse uses the invariant culture, so a value stored as "1.5" is read the
                // same under any current culture, including one that uses a comma as the decimal
                // separator.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{C3004115-B477-47B4-9EFB-060F61374A2F}", node), CultureInfo.InvariantCulture);
                // Only a successfully parsed value is cached. A FormatException or
                // ArgumentNullException from the parse leaves the entry absent, so the next call
                // reads the store again.
                Cache.SetValueInCache("{C3004115-B477-47B4-9EFB-060F61374A2F}", node, result);
                // The first cached call returns the freshly parsed value. For example, stored
                // "0.25" returns 0.25.
                return result;
            }
            // The uncached read parses with the same invariant culture as the cached branch, so
            // both branches agree on the same stored text.
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{C3004115-B477-47B4-9EFB-060F61374A2F}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// For example, 0.00001 is stored as "1E-05", which double.Parse reads back because the
        /// default float style allows an exponent. -90.5 is stored as "-90.5".
        /// </summary>
        internal static void SetJ1DegToPulseFactor(CbtNode node, double value, bool useCache = true)
        {
            // The string is formatted with the invariant culture, so the getter parses it back to
            // the same number under any current culture.
            ExternalMenuManager.SetUserValueForProcessor(node, "{C3004115-B477-47B4-9EFB-060F61374A2F}", value.ToString(CultureInfo.InvariantCulture));
            // Caching the argument skips the parse on the next cached read. With useCache false,
            // any older cached factor stays in place.
            if (useCache)
                Cache.SetValueInCache("{C3004115-B477-47B4-9EFB-060F61374A2F}", node, value);
        }

        /// <summary>
        /// The J1 zero value is read as a double through the same invariant-culture path as the J1
        /// factor, under a separate key.
        /// </summary>
        internal static double GetJ1ZeroPulseValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{531585F7-2563-46E9-B18F-8A73307A2C40}", node);
                if (cached != null)
                    return (double)cached;
                // The first cached read parses the stored text and caches the double for this
                // node.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{531585F7-2563-46E9-B18F-8A73307A2C40}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{531585F7-2563-46E9-B18F-8A73307A2C40}", node, result);
                return result;
            }
            // This reads and parses the store every call, leaving the cache alone.
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{531585F7-2563-46E9-B18F-8A73307A2C40}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formats with the invariant culture and caches the argument. For example, 0 is stored as
        /// "0" and cached as 0.
        /// </summary>
        internal static void SetJ1ZeroPulseValue(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{531585F7-2563-46E9-B18F-8A73307A2C40}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{531585F7-2563-46E9-B18F-8A73307A2C40}", node, value);
        }

        /// <summary>
        /// The J2 factor getter has the same shape as J1, with its own key.
        /// </summary>
        internal static double GetJ2DegToPulseFactor(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{4BFD6BE0-2C3C-45CF-8880-512CC9A0ED71}", node);
                if (cached != null)
                    return (double)cached;
                // A parse failure caches nothing, so repeated cached calls keep reading and
                // failing until the stored text changes.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{4BFD6BE0-2C3C-45CF-8880-512CC9A0ED71}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{4BFD6BE0-2C3C-45CF-8880-512CC9A0ED71}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{4BFD6BE0-2C3C-45CF-8880-512CC9A0ED71}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// NaN and the infinities are formatted with the invariant culture's symbols ("NaN",
        /// "Infinity", "-Infinity"), which the getter's invariant parse accepts.
        /// </summary>
        internal static void SetJ2DegToPulseFactor(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{4BFD6BE0-2C3C-45CF-8880-512CC9A0ED71}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{4BFD6BE0-2C3C-45CF-8880-512CC9A0ED71}", node, value);
        }

        /// <summary>
        /// The J2 zero value is read as a double, with a key separate from the J2 factor.
        /// </summary>
        internal static double GetJ2ZeroPulseValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{0BA0B15B-E5B8-4D0B-BF25-7D67625B4640}", node);
                if (cached != null)
                    return (double)cached;
                // The value is parsed with the invariant culture and cached per node.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{0BA0B15B-E5B8-4D0B-BF25-7D67625B4640}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{0BA0B15B-E5B8-4D0B-BF25-7D67625B4640}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{0BA0B15B-E5B8-4D0B-BF25-7D67625B4640}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The store is written before the cache. If the store call throws, the cached value for
        /// this node stays as it was.
        /// </summary>
        internal static void SetJ2ZeroPulseValue(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{0BA0B15B-E5B8-4D0B-BF25-7D67625B4640}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{0BA0B15B-E5B8-4D0B-BF25-7D67625B4640}", node, value);
        }

        /// <summary>
        /// The J3 factor is read through the shared double pattern.
        /// </summary>
        internal static double GetJ3DegToPulseFactor(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{DED2B13B-9E37-45F1-8D57-DC292740A372}", node);
                if (cached != null)
                    return (double)cached;
                // On a miss the stored text is parsed and cached. For example, "12.5" becomes
                // 12.5.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{DED2B13B-9E37-45F1-8D57-DC292740A372}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{DED2B13B-9E37-45F1-8D57-DC292740A372}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{DED2B13B-9E37-45F1-8D57-DC292740A372}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Invariant formatting keeps "." as the decimal separator in the stored text regardless of
        /// the current culture.
        /// </summary>
        internal static void SetJ3DegToPulseFactor(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{DED2B13B-9E37-45F1-8D57-DC292740A372}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{DED2B13B-9E37-45F1-8D57-DC292740A372}", node, value);
        }

        /// <summary>
        /// The J3 zero value is read as a double through the same cache-then-parse path.
        /// </summary>
        internal static double GetJ3ZeroPulseValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{6406A486-0111-459A-99B3-D286E877FFB5}", node);
                if (cached != null)
                    return (double)cached;
                // The cached double is returned directly on later calls for this node.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{6406A486-0111-459A-99B3-D286E877FFB5}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{6406A486-0111-459A-99B3-D286E877FFB5}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{6406A486-0111-459A-99B3-D286E877FFB5}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The cached value is the argument, so a cached read after this call returns exactly what
        /// was passed.
        /// </summary>
        internal static void SetJ3ZeroPulseValue(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{6406A486-0111-459A-99B3-D286E877FFB5}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{6406A486-0111-459A-99B3-D286E877FFB5}", node, value);
        }

        /// <summary>
        /// The J4 factor getter follows the shared double pattern with its own key.
        /// </summary>
        internal static double GetJ4DegToPulseFactor(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{2685FEEA-B1E4-42FD-B90C-7676CC93533F}", node);
                if (cached != null)
                    return (double)cached;
                // A null stored value makes double.Parse throw ArgumentNullException, and nothing
                // is cached.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{2685FEEA-B1E4-42FD-B90C-7676CC93533F}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{2685FEEA-B1E4-42FD-B90C-7676CC93533F}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{2685FEEA-B1E4-42FD-B90C-7676CC93533F}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Invariant formatting is used on write, matching the invariant parse on read.
        /// </summary>
        internal static void SetJ4DegToPulseFactor(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{2685FEEA-B1E4-42FD-B90C-7676CC93533F}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{2685FEEA-B1E4-42FD-B90C-7676CC93533F}", node, value);
        }

        /// <summary>
        /// The J4 zero value is read as a double, keyed separately from the J4 factor.
        /// </summary>
        internal static double GetJ4ZeroPulseValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{A5674BC6-D5DF-4533-8735-66FBCE9D8D54}", node);
                if (cached != null)
                    return (double)cached;
                // Parsed once per node while cached, and served from the cache afterward.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{A5674BC6-D5DF-4533-8735-66FBCE9D8D54}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{A5674BC6-D5DF-4533-8735-66FBCE9D8D54}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{A5674BC6-D5DF-4533-8735-66FBCE9D8D54}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// With useCache false this only updates the store, and a cached read may still return the
        /// previous value.
        /// </summary>
        internal static void SetJ4ZeroPulseValue(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{A5674BC6-D5DF-4533-8735-66FBCE9D8D54}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{A5674BC6-D5DF-4533-8735-66FBCE9D8D54}", node, value);
        }

        /// <summary>
        /// The J5 factor is read through the same double pattern.
        /// </summary>
        internal static double GetJ5DegToPulseFactor(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{DDEDF894-DD4C-4D21-B4CC-A6B4B2FD5F2F}", node);
                if (cached != null)
                    return (double)cached;
                // For example, stored "-3" parses to -3.0 and is cached.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{DDEDF894-DD4C-4D21-B4CC-A6B4B2FD5F2F}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{DDEDF894-DD4C-4D21-B4CC-A6B4B2FD5F2F}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{DDEDF894-DD4C-4D21-B4CC-A6B4B2FD5F2F}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The argument is formatted with the invariant culture and cached unchanged.
        /// </summary>
        internal static void SetJ5DegToPulseFactor(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{DDEDF894-DD4C-4D21-B4CC-A6B4B2FD5F2F}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{DDEDF894-DD4C-4D21-B4CC-A6B4B2FD5F2F}", node, value);
        }

        /// <summary>
        /// The J5 zero value is read as a double through the cached invariant parse.
        /// </summary>
        internal static double GetJ5ZeroPulseValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{E223C26E-77CA-45FA-ABF1-BA9CB33BD2B8}", node);
                if (cached != null)
                    return (double)cached;
                // A successful parse is cached, and a failure leaves no entry.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{E223C26E-77CA-45FA-ABF1-BA9CB33BD2B8}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{E223C26E-77CA-45FA-ABF1-BA9CB33BD2B8}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{E223C26E-77CA-45FA-ABF1-BA9CB33BD2B8}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Write-then-cache order, as in every setter in this class.
        /// </summary>
        internal static void SetJ5ZeroPulseValue(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{E223C26E-77CA-45FA-ABF1-BA9CB33BD2B8}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{E223C26E-77CA-45FA-ABF1-BA9CB33BD2B8}", node, value);
        }

        /// <summary>
        /// The J6 factor getter is the last of the six joint factors, with the same pattern and its
        /// own key.
        /// </summary>
        internal static double GetJ6DegToPulseFactor(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{BCB746AE-D3B3-4DC6-8087-B490C54233C7}", node);
                if (cached != null)
                    return (double)cached;
                // On a miss the stored text is parsed with the invariant culture and cached for
                // this node.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{BCB746AE-D3B3-4DC6-8087-B490C54233C7}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{BCB746AE-D3B3-4DC6-8087-B490C54233C7}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{BCB746AE-D3B3-4DC6-8087-B490C54233C7}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Stores the invariant string and caches the double when useCache is true.
        /// </summary>
        internal static void SetJ6DegToPulseFactor(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{BCB746AE-D3B3-4DC6-8087-B490C54233C7}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{BCB746AE-D3B3-4DC6-8087-B490C54233C7}", node, value);
        }

        /// <summary>
        /// The J6 zero value is read as a double through the shared path.
        /// </summary>
        internal static double GetJ6ZeroPulseValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{B69A8D03-422F-4EA3-BBC4-2A0134B4213E}", node);
                if (cached != null)
                    return (double)cached;
                // Parsed and cached on the first cached read for each node.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{B69A8D03-422F-4EA3-BBC4-2A0134B4213E}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{B69A8D03-422F-4EA3-BBC4-2A0134B4213E}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{B69A8D03-422F-4EA3-BBC4-2A0134B4213E}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// If the store write throws, the cache is not updated.
        /// </summary>
        internal static void SetJ6ZeroPulseValue(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{B69A8D03-422F-4EA3-BBC4-2A0134B4213E}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{B69A8D03-422F-4EA3-BBC4-2A0134B4213E}", node, value);
        }

        /// <summary>
        /// Station 1's factor is read with the same double pattern as the joint factors, under its
        /// own key.
        /// </summary>
        internal static double GetStation1DegreeToPulseFactor(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{367D1A25-EE39-46FC-A8BA-21B440ACF9DE}", node);
                if (cached != null)
                    return (double)cached;
                // For example, stored "1E-05" parses to 0.00001 and is cached.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{367D1A25-EE39-46FC-A8BA-21B440ACF9DE}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{367D1A25-EE39-46FC-A8BA-21B440ACF9DE}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{367D1A25-EE39-46FC-A8BA-21B440ACF9DE}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Invariant formatting and caching of the argument, as in the joint setters.
        /// </summary>
        internal static void SetStation1DegreeToPulseFactor(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{367D1A25-EE39-46FC-A8BA-21B440ACF9DE}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{367D1A25-EE39-46FC-A8BA-21B440ACF9DE}", node, value);
        }

        /// <summary>
        /// Station 1's zero value is read as a double, separate from its factor.
        /// </summary>
        internal static double GetStation1ZeroPulseValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{E4D930EC-5F91-4563-BD5E-C1304F993729}", node);
                if (cached != null)
                    return (double)cached;
                // The first cached read parses and stores the double for this node.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{E4D930EC-5F91-4563-BD5E-C1304F993729}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{E4D930EC-5F91-4563-BD5E-C1304F993729}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{E4D930EC-5F91-4563-BD5E-C1304F993729}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The cache receives the argument double. With useCache false only the store changes.
        /// </summary>
        internal static void SetStation1ZeroPulseValue(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{E4D930EC-5F91-4563-BD5E-C1304F993729}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{E4D930EC-5F91-4563-BD5E-C1304F993729}", node, value);
        }

        /// <summary>
        /// Station 2's factor is read through the shared double path.
        /// </summary>
        internal static double GetStation2DegreeToPulseFactor(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{2DA87ACC-BD31-467E-A555-02EAD5B7DB86}", node);
                if (cached != null)
                    return (double)cached;
                // A parse failure caches nothing, so later cached calls retry the store.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{2DA87ACC-BD31-467E-A555-02EAD5B7DB86}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{2DA87ACC-BD31-467E-A555-02EAD5B7DB86}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{2DA87ACC-BD31-467E-A555-02EAD5B7DB86}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the invariant string and optionally caches the double.
        /// </summary>
        internal static void SetStation2DegreeToPulseFactor(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{2DA87ACC-BD31-467E-A555-02EAD5B7DB86}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{2DA87ACC-BD31-467E-A555-02EAD5B7DB86}", node, value);
        }

        /// <summary>
        /// Station 2's zero value is read as a double with its own key.
        /// </summary>
        internal static double GetStation2ZeroPulseValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{C3A2C78D-D792-4D43-99DC-17658FE2F7FF}", node);
                if (cached != null)
                    return (double)cached;
                // The parsed value is cached per node and returned directly afterward.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{C3A2C78D-D792-4D43-99DC-17658FE2F7FF}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{C3A2C78D-D792-4D43-99DC-17658FE2F7FF}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{C3A2C78D-D792-4D43-99DC-17658FE2F7FF}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The store is written first, then the cache if requested.
        /// </summary>
        internal static void SetStation2ZeroPulseValue(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{C3A2C78D-D792-4D43-99DC-17658FE2F7FF}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{C3A2C78D-D792-4D43-99DC-17658FE2F7FF}", node, value);
        }

        /// <summary>
        /// Station 3's factor uses the same cache-then-parse flow.
        /// </summary>
        internal static double GetStation3DegreeToPulseFactor(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{152B0D25-4283-4C72-BF01-ED9E4B4843C0}", node);
                if (cached != null)
                    return (double)cached;
                // For example, stored "360" parses to 360.0 and is cached.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{152B0D25-4283-4C72-BF01-ED9E4B4843C0}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{152B0D25-4283-4C72-BF01-ED9E4B4843C0}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{152B0D25-4283-4C72-BF01-ED9E4B4843C0}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Invariant formatting keeps the stored text independent of the current culture.
        /// </summary>
        internal static void SetStation3DegreeToPulseFactor(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{152B0D25-4283-4C72-BF01-ED9E4B4843C0}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{152B0D25-4283-4C72-BF01-ED9E4B4843C0}", node, value);
        }

        /// <summary>
        /// Station 3's zero value is read as a double through the shared path.
        /// </summary>
        internal static double GetStation3ZeroPulseValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{25E7A5D3-5348-4EB7-89EB-4AB360A5E57E}", node);
                if (cached != null)
                    return (double)cached;
                // The value is parsed once and cached for this node while the entry remains.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{25E7A5D3-5348-4EB7-89EB-4AB360A5E57E}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{25E7A5D3-5348-4EB7-89EB-4AB360A5E57E}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{25E7A5D3-5348-4EB7-89EB-4AB360A5E57E}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Caches the argument itself when useCache is true.
        /// </summary>
        internal static void SetStation3ZeroPulseValue(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{25E7A5D3-5348-4EB7-89EB-4AB360A5E57E}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{25E7A5D3-5348-4EB7-89EB-4AB360A5E57E}", node, value);
        }

        /// <summary>
        /// Station 4's factor is the last station factor, with the same double pattern.
        /// </summary>
        internal static double GetStation4DegreeToPulseFactor(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{AA9B0AAA-C1B4-4BAF-84D8-E209EA80C65F}", node);
                if (cached != null)
                    return (double)cached;
                // A missing or unparsable stored value throws here, and no entry is cached.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{AA9B0AAA-C1B4-4BAF-84D8-E209EA80C65F}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{AA9B0AAA-C1B4-4BAF-84D8-E209EA80C65F}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{AA9B0AAA-C1B4-4BAF-84D8-E209EA80C65F}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Stores invariant text and caches the double when requested.
        /// </summary>
        internal static void SetStation4DegreeToPulseFactor(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{AA9B0AAA-C1B4-4BAF-84D8-E209EA80C65F}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{AA9B0AAA-C1B4-4BAF-84D8-E209EA80C65F}", node, value);
        }

        /// <summary>
        /// Station 4's zero value is read as a double with its own key.
        /// </summary>
        internal static double GetStation4ZeroPulseValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{7C08F467-5B6B-4030-AC02-7FD9151D7F91}", node);
                if (cached != null)
                    return (double)cached;
                // Parsed with the invariant culture and cached per node.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{7C08F467-5B6B-4030-AC02-7FD9151D7F91}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{7C08F467-5B6B-4030-AC02-7FD9151D7F91}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{7C08F467-5B6B-4030-AC02-7FD9151D7F91}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// With useCache false, a previously cached value for this node stays until ClearCache.
        /// </summary>
        internal static void SetStation4ZeroPulseValue(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{7C08F467-5B6B-4030-AC02-7FD9151D7F91}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{7C08F467-5B6B-4030-AC02-7FD9151D7F91}", node, value);
        }

        /// <summary>
        /// Base 1's factor is read through the shared double pattern.
        /// </summary>
        internal static double GetBase1DegreeToPulseFactor(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{D957375B-B601-4087-8E83-6D0001B998C0}", node);
                if (cached != null)
                    return (double)cached;
                // For example, stored "0.5" parses to 0.5 and is cached for this node.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{D957375B-B601-4087-8E83-6D0001B998C0}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{D957375B-B601-4087-8E83-6D0001B998C0}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{D957375B-B601-4087-8E83-6D0001B998C0}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Invariant formatting and caching of the argument.
        /// </summary>
        internal static void SetBase1DegreeToPulseFactor(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{D957375B-B601-4087-8E83-6D0001B998C0}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{D957375B-B601-4087-8E83-6D0001B998C0}", node, value);
        }

        /// <summary>
        /// Base 1's zero value is read as a double, separate from its factor.
        /// </summary>
        internal static double GetBase1ZeroPulseValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{15D4E085-DE97-449B-8DAA-823A9B3E495D}", node);
                if (cached != null)
                    return (double)cached;
                // The first cached read parses, caches and returns the value.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{15D4E085-DE97-449B-8DAA-823A9B3E495D}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{15D4E085-DE97-449B-8DAA-823A9B3E495D}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{15D4E085-DE97-449B-8DAA-823A9B3E495D}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Write-then-cache order: a failing store call leaves the cache unchanged.
        /// </summary>
        internal static void SetBase1ZeroPulseValue(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{15D4E085-DE97-449B-8DAA-823A9B3E495D}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{15D4E085-DE97-449B-8DAA-823A9B3E495D}", node, value);
        }

        /// <summary>
        /// Base 2's factor uses the same double read path.
        /// </summary>
        internal static double GetBase2DegreeToPulseFactor(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{E3231B26-30D1-440C-BF1C-52CD89BF3564}", node);
                if (cached != null)
                    return (double)cached;
                // A failed parse leaves no cache entry, so the store is read again next time.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{E3231B26-30D1-440C-BF1C-52CD89BF3564}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{E3231B26-30D1-440C-BF1C-52CD89BF3564}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{E3231B26-30D1-440C-BF1C-52CD89BF3564}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Stores the invariant string and caches the double when useCache is true.
        /// </summary>
        internal static void SetBase2DegreeToPulseFactor(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{E3231B26-30D1-440C-BF1C-52CD89BF3564}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{E3231B26-30D1-440C-BF1C-52CD89BF3564}", node, value);
        }

        /// <summary>
        /// Base 2's zero value is read as a double with its own key.
        /// </summary>
        internal static double GetBase2ZeroPulseValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{293F7FE3-FC7E-45A4-B542-8A0773C14FA3}", node);
                if (cached != null)
                    return (double)cached;
                // The parsed value is cached per node.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{293F7FE3-FC7E-45A4-B542-8A0773C14FA3}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{293F7FE3-FC7E-45A4-B542-8A0773C14FA3}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{293F7FE3-FC7E-45A4-B542-8A0773C14FA3}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The cached value is the argument passed in.
        /// </summary>
        internal static void SetBase2ZeroPulseValue(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{293F7FE3-FC7E-45A4-B542-8A0773C14FA3}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{293F7FE3-FC7E-45A4-B542-8A0773C14FA3}", node, value);
        }

        /// <summary>
        /// Base 3's factor is the last factor getter, with the same pattern as the others.
        /// </summary>
        internal static double GetBase3DegreeToPulseFactor(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{A9529D1B-9A1F-43AA-94AF-753225972B54}", node);
                if (cached != null)
                    return (double)cached;
                // For example, stored "-0.75" parses to -0.75 and is cached.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{A9529D1B-9A1F-43AA-94AF-753225972B54}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{A9529D1B-9A1F-43AA-94AF-753225972B54}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{A9529D1B-9A1F-43AA-94AF-753225972B54}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Invariant formatting on write matches the getter's invariant parse.
        /// </summary>
        internal static void SetBase3DegreeToPulseFactor(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{A9529D1B-9A1F-43AA-94AF-753225972B54}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{A9529D1B-9A1F-43AA-94AF-753225972B54}", node, value);
        }

        /// <summary>
        /// Base 3's zero value is read as a double through the shared path.
        /// </summary>
        internal static double GetBase3ZeroPulseValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cached = Cache.GetValueFromCache("{C2696886-55AE-4A32-8348-75995CAD9F9E}", node);
                if (cached != null)
                    return (double)cached;
                // The first cached read for a node parses and caches. Later reads return the
                // cached double.
                var result = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{C2696886-55AE-4A32-8348-75995CAD9F9E}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{C2696886-55AE-4A32-8348-75995CAD9F9E}", node, result);
                return result;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{C2696886-55AE-4A32-8348-75995CAD9F9E}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Stores first, then caches the argument if requested.
        /// </summary>
        internal static void SetBase3ZeroPulseValue(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{C2696886-55AE-4A32-8348-75995CAD9F9E}", value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache("{C2696886-55AE-4A32-8348-75995CAD9F9E}", node, value);
        }

        /// <summary>
        /// Discards cached values for all keys and nodes at once, and each getter's next cached
        /// call reads the store again. The cache only ever gains entries, and this is the only
        /// method here that removes them, including values left by earlier reads or skipped by
        /// setters called with useCache false.
        /// </summary>
        internal static void ClearCache()
        {
            // Stored settings are not affected. Only the in-memory entries are dropped.
            Cache.Clear();
        }

        /// <summary>
        /// A single instance shared by every getter, setter and node. Each lookup and write passes
        /// both the setting key and the node, so entries for different settings or nodes are
        /// addressed separately.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();
    }
}
