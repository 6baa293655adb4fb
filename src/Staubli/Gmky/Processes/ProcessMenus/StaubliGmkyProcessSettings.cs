/*
 * Reads and writes per-node integer process settings kept by ExternalMenuManager under fixed GUID
 * keys, with one shared static SmsValueCache in front of the reads. With useCache true, a getter
 * returns a cached int for the key and node when there is one; otherwise it parses the stored
 * string with int.Parse, caches the result and returns it. With useCache false, a getter reads and
 * parses without touching the cache. Each setter writes the string form first and then, when
 * useCache is true, puts the int in the cache so later cached reads see it. A write made with
 * useCache false leaves any earlier cached value in place until ClearCache runs.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Staubli.Gmky.Processes.ProcessMenus
{
    internal static class StaubliGmkyProcessSettings
    {
        /// <summary>
        /// Both menu queries pass the same fixed menu identifier string, so IsLoaded and
        /// IsOverridden must use identical text to refer to the same menu.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("PM_StaubliGmkyProcessSettings_FE77EB76", node);
        }
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("PM_StaubliGmkyProcessSettings_FE77EB76", node);
        }
        /// <summary>
        /// A single static instance serves every getter and setter in this class for all nodes, and
        /// each lookup passes both the setting key and the node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// With useCache true, a cached int is returned as it is. On a miss the stored string is
        /// read, parsed and cached before it is returned.
        /// </summary>
        internal static int GetGmkyPower(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{D6B2BB7B-6D58-4B25-991E-77D0F96D05AE}", node);
                // The type pattern fails on null or on a cached object that is not an int, so
                // either case falls through to a fresh read.
                if (value is int cachedValue)
                    return cachedValue;

                // int.Parse throws on a null, empty or non-numeric string, or on a value outside
                // the Int32 range. The exception escapes before SetValueInCache runs, so nothing
                // is cached and the next call reads again.
                var v = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D6B2BB7B-6D58-4B25-991E-77D0F96D05AE}", node));
                Cache.SetValueInCache("{D6B2BB7B-6D58-4B25-991E-77D0F96D05AE}", node, v);
                return v;
            }
            else
            {
                // This branch neither consults nor refreshes the cache, so an older cached value
                // for this node stays until a setter with useCache true or ClearCache replaces it.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D6B2BB7B-6D58-4B25-991E-77D0F96D05AE}", node));
            }
        }

        internal static void SetGmkyPower(CbtNode node, int value, bool useCache = true)
        {
            // The store is written first, so if this call throws, the cache keeps its old value.
            // The value goes in as its ToString text, for example 250 becomes "250", which the
            // getters parse back.
            ExternalMenuManager.SetUserValueForProcessor(node,"{D6B2BB7B-6D58-4B25-991E-77D0F96D05AE}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{D6B2BB7B-6D58-4B25-991E-77D0F96D05AE}", node, value);
            }
        }
        /// <summary>
        /// Same read-through steps as GetGmkyPower under its own key. That GUID string is repeated
        /// in each branch here and in SetGmkyFrequency, and every copy must match.
        /// </summary>
        internal static int GetGmkyFrequency(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{206DAEEC-83AD-47DA-B939-4919B13B7A69}", node);
                if (value is int cachedValue)
                    return cachedValue;

                var v = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{206DAEEC-83AD-47DA-B939-4919B13B7A69}", node));
                Cache.SetValueInCache("{206DAEEC-83AD-47DA-B939-4919B13B7A69}", node, v);
                return v;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{206DAEEC-83AD-47DA-B939-4919B13B7A69}", node));
            }
        }

        /// <summary>
        /// A setter called with useCache false still writes the store but leaves any cached value
        /// untouched, so a later cached read can return the value from before this write.
        /// </summary>
        internal static void SetGmkyFrequency(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,"{206DAEEC-83AD-47DA-B939-4919B13B7A69}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{206DAEEC-83AD-47DA-B939-4919B13B7A69}", node, value);
            }
        }
        /// <summary>
        /// Same steps as the other int getters, keyed by its own GUID, which it shares with
        /// SetGmkyDutyRatio.
        /// </summary>
        internal static int GetGmkyDutyRatio(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{6673AC17-804B-48AB-9880-40AA516520B9}", node);
                if (value is int cachedValue)
                    return cachedValue;

                var v = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{6673AC17-804B-48AB-9880-40AA516520B9}", node));
                Cache.SetValueInCache("{6673AC17-804B-48AB-9880-40AA516520B9}", node, v);
                return v;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{6673AC17-804B-48AB-9880-40AA516520B9}", node));
            }
        }

        internal static void SetGmkyDutyRatio(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,"{6673AC17-804B-48AB-9880-40AA516520B9}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{6673AC17-804B-48AB-9880-40AA516520B9}", node, value);
            }
        }
        /// <summary>
        /// Same cache-then-parse steps; the key string must stay identical to the one in
        /// SetGmkyJobNum.
        /// </summary>
        internal static int GetGmkyJobNum(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{5A1E6D8E-79AC-4BA4-BE68-C5673C234AEB}", node);
                if (value is int cachedValue)
                    return cachedValue;

                var v = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{5A1E6D8E-79AC-4BA4-BE68-C5673C234AEB}", node));
                Cache.SetValueInCache("{5A1E6D8E-79AC-4BA4-BE68-C5673C234AEB}", node, v);
                return v;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{5A1E6D8E-79AC-4BA4-BE68-C5673C234AEB}", node));
            }
        }

        internal static void SetGmkyJobNum(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,"{5A1E6D8E-79AC-4BA4-BE68-C5673C234AEB}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{5A1E6D8E-79AC-4BA4-BE68-C5673C234AEB}", node, value);
            }
        }
        /// <summary>
        /// As with every getter here, a cached value is returned without re-reading the store, so a
        /// change made outside these setters is not seen until ClearCache runs.
        /// </summary>
        internal static int GetGmkyPressure(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{3E6B0159-A341-4463-B560-2F1B5E151B7F}", node);
                if (value is int cachedValue)
                    return cachedValue;

                var v = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{3E6B0159-A341-4463-B560-2F1B5E151B7F}", node));
                Cache.SetValueInCache("{3E6B0159-A341-4463-B560-2F1B5E151B7F}", node, v);
                return v;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{3E6B0159-A341-4463-B560-2F1B5E151B7F}", node));
            }
        }

        internal static void SetGmkyPressure(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,"{3E6B0159-A341-4463-B560-2F1B5E151B7F}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{3E6B0159-A341-4463-B560-2F1B5E151B7F}", node, value);
            }
        }
        /// <summary>
        /// GetGmkyCurveNum and the getters after it repeat the same steps; only the key differs.
        /// </summary>
        internal static int GetGmkyCurveNum(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{74432E79-A398-464E-B3A5-94099D51D537}", node);
                if (value is int cachedValue)
                    return cachedValue;

                var v = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{74432E79-A398-464E-B3A5-94099D51D537}", node));
                Cache.SetValueInCache("{74432E79-A398-464E-B3A5-94099D51D537}", node, v);
                return v;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{74432E79-A398-464E-B3A5-94099D51D537}", node));
            }
        }

        internal static void SetGmkyCurveNum(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,"{74432E79-A398-464E-B3A5-94099D51D537}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{74432E79-A398-464E-B3A5-94099D51D537}", node, value);
            }
        }
        internal static int GetGmkyGapDis(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{ED656FF7-C708-4A71-9ABB-AE45F8651E5D}", node);
                if (value is int cachedValue)
                    return cachedValue;

                var v = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{ED656FF7-C708-4A71-9ABB-AE45F8651E5D}", node));
                Cache.SetValueInCache("{ED656FF7-C708-4A71-9ABB-AE45F8651E5D}", node, v);
                return v;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{ED656FF7-C708-4A71-9ABB-AE45F8651E5D}", node));
            }
        }

        internal static void SetGmkyGapDis(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,"{ED656FF7-C708-4A71-9ABB-AE45F8651E5D}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{ED656FF7-C708-4A71-9ABB-AE45F8651E5D}", node, value);
            }
        }
        internal static int GetGmkyPosition(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{CD10239F-C0C6-4D54-A5F9-BFDA8040D7F4}", node);
                if (value is int cachedValue)
                    return cachedValue;

                var v = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{CD10239F-C0C6-4D54-A5F9-BFDA8040D7F4}", node));
                Cache.SetValueInCache("{CD10239F-C0C6-4D54-A5F9-BFDA8040D7F4}", node, v);
                return v;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{CD10239F-C0C6-4D54-A5F9-BFDA8040D7F4}", node));
            }
        }

        internal static void SetGmkyPosition(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,"{CD10239F-C0C6-4D54-A5F9-BFDA8040D7F4}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{CD10239F-C0C6-4D54-A5F9-BFDA8040D7F4}", node, value);
            }
        }
        /// <summary>
        /// This is the read side of the one setting whose setter takes a string. It still parses
        /// the stored text into an int and caches that int.
        /// </summary>
        internal static int GetGmkyAuto(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{5D2F7F0F-7BCC-4C15-AA8E-B56C8E405017}", node);
                if (value is int cachedValue)
                    return cachedValue;

                var v = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{5D2F7F0F-7BCC-4C15-AA8E-B56C8E405017}", node));
                Cache.SetValueInCache("{5D2F7F0F-7BCC-4C15-AA8E-B56C8E405017}", node, v);
                return v;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{5D2F7F0F-7BCC-4C15-AA8E-B56C8E405017}", node));
            }
        }

        /// <summary>
        /// The string is stored unchanged, before any conversion. With useCache true,
        /// Convert.ToInt32 then throws FormatException on non-numeric text after the store already
        /// holds it, and it turns a null string into 0 in the cache.
        /// </summary>
        internal static void SetGmkyAuto(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,"{5D2F7F0F-7BCC-4C15-AA8E-B56C8E405017}", value);
            if (useCache)
            {
                var v = System.Convert.ToInt32(value);
                Cache.SetValueInCache("{5D2F7F0F-7BCC-4C15-AA8E-B56C8E405017}", node, v);
            }
        }
        /// <summary>
        /// Calls Clear on the shared cache with no key or node, so it is not limited to one setting
        /// or one node; later cached reads go back to ExternalMenuManager.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
