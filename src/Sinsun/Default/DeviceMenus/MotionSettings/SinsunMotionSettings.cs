/*
 * Reads and writes integer motion settings kept per tree node by ExternalMenuManager, each setting
 * under its own fixed key string, with one static SmsValueCache in front of that store. A getter
 * with useCache true returns the cached value when there is one; otherwise it parses the stored
 * text with int.Parse and caches the result. With useCache false a getter parses the store and
 * leaves the cache alone. A setter writes the text to the store first and, only when useCache is
 * true, puts the same integer in the cache. Cache hits never reach the store, so values changed
 * there by other code stay unseen until ClearCache is called.
 */
using System;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Sinsun.Default.DeviceMenus.MotionSettings
{
    /// <summary>
    /// All members are static, so the cache below is shared by every node and every caller for the
    /// life of the process.
    /// </summary>
    internal static class SinsunMotionSettings
    {
        /// <summary>
        /// Entries are looked up by key string plus node, so each node keeps its own value per
        /// setting. Every value this class puts in is an int, which the getters' (int) casts depend
        /// on.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Asks the menu manager on each call, using the menu identifier string; the answer is not
        /// cached. IsOverridden passes the same identifier, so both copies must change together.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return
                ExternalMenuManager.IsExternalMenuLoaded(
                    "DM_SinsunMotionSettings_d19e3295",
                    node);
        }

        internal static bool IsOverridden(CbtNode node)
        {
            return
                ExternalMenuManager.IsExternalMenuOverridden(
                    "DM_SinsunMotionSettings_d19e3295",
                    node);
        }
        #region 6个关节速度

        /// <summary>
        /// Example: stored text "50" is parsed to 50 and cached on the first cached call. The next
        /// cached call returns 50 from the cache, even if the store now holds "60".
        /// </summary>
        internal static int GetSinsunJointSpeed(CbtNode node, bool useCache = true)
        {
            // With useCache false the cache is neither read nor filled, so this path always
            // reflects the store.
            if (useCache)
            {
                var valueFromCache =
                    Cache.GetValueFromCache("{2f9f1db3-3ac2-4c18-9398-eac3893fe3b9}", node);
                // Null means there is no entry for this key and node. A cached 0 is not null, so
                // zero is still served from the cache.
                if (valueFromCache != null)
                {
                    return (int)valueFromCache;
                }
                else
                {
                    // int.Parse uses the current culture and throws on null or on text that is not
                    // a whole number. When it throws, nothing is cached.
                    var res = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        "{2f9f1db3-3ac2-4c18-9398-eac3893fe3b9}",
                        node));
                    // Filling the entry here is what lets the next cached call skip the store.
                    Cache.SetValueInCache(
                        "{2f9f1db3-3ac2-4c18-9398-eac3893fe3b9}",
                        node, res);

                    return res;
                }
            }
            else
            {
                // This read does not warm the cache. The first cached call afterwards still misses
                // and goes to the store.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    "{2f9f1db3-3ac2-4c18-9398-eac3893fe3b9}",
                    node));
            }
        }

        /// <summary>
        /// The store gets the decimal text of value, so 75 becomes "75", and the cache gets 75
        /// itself. A cached get afterwards returns exactly what was written.
        /// </summary>
        internal static void SetSinsunJointSpeed(CbtNode node, int value, bool useCache = true)
        {
            // The store is written before the cache. If this call throws, the cache step is never
            // reached and the old entry stays.
            ExternalMenuManager.SetUserValueForProcessor(node,
                "{2f9f1db3-3ac2-4c18-9398-eac3893fe3b9}", value.ToString());

            // With useCache false, any older cached value for this key and node stays. Cached gets
            // keep returning it until ClearCache runs.
            if (useCache)
            {
                Cache.SetValueInCache(
                    "{2f9f1db3-3ac2-4c18-9398-eac3893fe3b9}", node,
                    value);
            }
        }

        #endregion
        #region 6个关节rad
        /// <summary>
        /// Same read pattern as the joint speed getter, under a different key. The key string
        /// appears four times in this pair and every copy must match, or the setter writes where
        /// the getter no longer reads.
        /// </summary>
        internal static int GetSinsunJointAcc(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var valueFromCache =
                    Cache.GetValueFromCache("{a2348c13-f24b-455e-b042-ea308906f090}", node);
                if (valueFromCache != null)
                {
                    return (int)valueFromCache;
                }
                else
                {
                    var res = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        "{a2348c13-f24b-455e-b042-ea308906f090}",
                        node));
                    Cache.SetValueInCache(
                        "{a2348c13-f24b-455e-b042-ea308906f090}",
                        node, res);
                    return res;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    "{a2348c13-f24b-455e-b042-ea308906f090}",
                    node));
            }
        }

        /// <summary>
        /// 120 is stored as "120" and cached as 120. The store write happens even when caching is
        /// off.
        /// </summary>
        internal static void SetSinsunJointAcc(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,
                "{a2348c13-f24b-455e-b042-ea308906f090}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(
                    "{a2348c13-f24b-455e-b042-ea308906f090}", node,
                    value);
            }
        }

        /// <summary>
        /// Because the text goes through int.Parse, stored text such as "1.5" throws
        /// FormatException instead of being rounded.
        /// </summary>
        internal static int GetSinsunJointRad(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var valueFromCache =
                    Cache.GetValueFromCache("{f4ba5246-e61e-4597-abb7-cfb9abe9dad0}", node);
                if (valueFromCache != null)
                {
                    return (int)valueFromCache;
                }
                else
                {
                    var res = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        "{f4ba5246-e61e-4597-abb7-cfb9abe9dad0}",
                        node));
                    Cache.SetValueInCache(
                        "{f4ba5246-e61e-4597-abb7-cfb9abe9dad0}",
                        node, res);
                    return res;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    "{f4ba5246-e61e-4597-abb7-cfb9abe9dad0}",
                    node));
            }
        }

        /// <summary>
        /// Updates only this key. The joint speed and acceleration entries for the same node are
        /// left as they are, both in the store and in the cache.
        /// </summary>
        internal static void SetSinsunJointRad(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,
                "{f4ba5246-e61e-4597-abb7-cfb9abe9dad0}", value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(
                    "{f4ba5246-e61e-4597-abb7-cfb9abe9dad0}", node,
                    value);
            }
        }

        #endregion

        #region 直线速度、加速度
        /// <summary>
        /// A cache hit returns before ExternalMenuManager is called at all, so a cached read costs
        /// no store access once the entry exists.
        /// </summary>
        internal static int GetSinsunLinAcc(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var valueFromCache =
                    Cache.GetValueFromCache("{f129c180-fa02-42d2-836d-90a413173bb7}", node);
                if (valueFromCache != null)
                {
                    return (int)valueFromCache;
                }
                else
                {
                    var res = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        "{f129c180-fa02-42d2-836d-90a413173bb7}",
                        node));
                    Cache.SetValueInCache(
                        "{f129c180-fa02-42d2-836d-90a413173bb7}",
                        node, res);
                    return res;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    "{f129c180-fa02-42d2-836d-90a413173bb7}",
                    node));
            }
        }

        /// <summary>
        /// No range is enforced. -5 is stored as "-5", and the getter parses it back to -5.
        /// </summary>
        internal static void SetSinsunLinAcc(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,
                "{f129c180-fa02-42d2-836d-90a413173bb7}", value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(
                    "{f129c180-fa02-42d2-836d-90a413173bb7}", node,
                    value);
            }
        }

        /// <summary>
        /// Its cache entry is separate from the linear acceleration entry, even for the same node,
        /// because the keys differ.
        /// </summary>
        internal static int GetSinsunLinRad(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var valueFromCache =
                    Cache.GetValueFromCache("{8b0cb0e5-df70-4dd7-a3c3-f6bdd3024312}", node);
                if (valueFromCache != null)
                {
                    return (int)valueFromCache;
                }
                else
                {
                    var res = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        "{8b0cb0e5-df70-4dd7-a3c3-f6bdd3024312}",
                        node));
                    Cache.SetValueInCache(
                        "{8b0cb0e5-df70-4dd7-a3c3-f6bdd3024312}",
                        node, res);
                    return res;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    "{8b0cb0e5-df70-4dd7-a3c3-f6bdd3024312}",
                    node));
            }
        }

        /// <summary>
        /// Returns nothing. A caller that needs the saved value reads it back through
        /// GetSinsunLinRad, which with caching on returns the integer set here without parsing.
        /// </summary>
        internal static void SetSinsunLinRad(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,
                "{8b0cb0e5-df70-4dd7-a3c3-f6bdd3024312}", value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(
                    "{8b0cb0e5-df70-4dd7-a3c3-f6bdd3024312}", node,
                    value);
            }
        }
        #endregion

        #region 圆弧速度  圆弧运行模式
        /// <summary>
        /// The store holds whatever text SetSinsunCirEnable was given. This getter only succeeds
        /// when that text parses as an integer.
        /// </summary>
        internal static int GetSinsunCirEnable(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var valueFromCache =
                    Cache.GetValueFromCache("{7d64a923-6f2d-4910-bc11-c18274de552c}", node);
                if (valueFromCache != null)
                {
                    return (int)valueFromCache;
                }
                else
                {
                    var res = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        "{7d64a923-6f2d-4910-bc11-c18274de552c}",
                        node));
                    Cache.SetValueInCache(
                        "{7d64a923-6f2d-4910-bc11-c18274de552c}",
                        node, res);
                    return res;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    "{7d64a923-6f2d-4910-bc11-c18274de552c}",
                    node));
            }
        }

        /// <summary>
        /// Takes text rather than an int and writes it to the store unchanged, converting it only
        /// for the cache. Example: "1" is written as "1" and cached as 1. Null is passed to the
        /// store as is and, with caching on, cached as 0, because Convert.ToInt32 maps null to 0.
        /// </summary>
        internal static void SetSinsunCirEnable(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,
                "{7d64a923-6f2d-4910-bc11-c18274de552c}", value);

            if (useCache)
            {
                // The conversion runs after the store write. Text such as "on" is therefore
                // already written when Convert.ToInt32 throws FormatException, and the cache keeps
                // its old entry.
                var convertedValue = Convert.ToInt32(value);
                Cache.SetValueInCache(
                    "{7d64a923-6f2d-4910-bc11-c18274de552c}", node,
                    convertedValue);
            }
        }

        /// <summary>
        /// A cache hit returns the int placed by either this getter or SetSinsunCirVel; both use
        /// the same key string.
        /// </summary>
        internal static int GetSinsunCirVel(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var valueFromCache =
                    Cache.GetValueFromCache("{1f9fb921-39d2-4cf8-a10c-65e29ee1e57b}", node);
                if (valueFromCache != null)
                {
                    return (int)valueFromCache;
                }
                else
                {
                    var res = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        "{1f9fb921-39d2-4cf8-a10c-65e29ee1e57b}",
                        node));
                    // The parsed value is cached before it is returned, so a cached call that
                    // throws in int.Parse leaves no entry behind.
                    Cache.SetValueInCache(
                        "{1f9fb921-39d2-4cf8-a10c-65e29ee1e57b}", node,
                        res);
                    return res;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    "{1f9fb921-39d2-4cf8-a10c-65e29ee1e57b}",
                    node));
            }
        }

        /// <summary>
        /// 30 is stored as "30". With caching on, the next cached GetSinsunCirVel returns 30
        /// without parsing.
        /// </summary>
        internal static void SetSinsunCirVel(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,
                "{1f9fb921-39d2-4cf8-a10c-65e29ee1e57b}", value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(
                    "{1f9fb921-39d2-4cf8-a10c-65e29ee1e57b}", node,
                    value);
            }
        }

        /// <summary>
        /// With useCache true, a miss costs one store read and one parse; later cached calls for
        /// the same node cost neither.
        /// </summary>
        internal static int GetSinsunCirAcc(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var valueFromCache =
                    Cache.GetValueFromCache("{ab4406a2-36b1-4d38-9f70-871613466f7d}", node);
                if (valueFromCache != null)
                {
                    return (int)valueFromCache;
                }
                else
                {
                    var res = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        "{ab4406a2-36b1-4d38-9f70-871613466f7d}",
                        node));
                    Cache.SetValueInCache(
                        "{ab4406a2-36b1-4d38-9f70-871613466f7d}",
                        node, res);
                    return res;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    "{ab4406a2-36b1-4d38-9f70-871613466f7d}",
                    node));
            }
        }

        /// <summary>
        /// Writes the store whether or not useCache is set. Only the cache update depends on the
        /// flag.
        /// </summary>
        internal static void SetSinsunCirAcc(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,
                "{ab4406a2-36b1-4d38-9f70-871613466f7d}",
                value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(
                    "{ab4406a2-36b1-4d38-9f70-871613466f7d}",
                    node, value);
            }
        }

        /// <summary>
        /// Reads the store under its own key. The uncached branch parses on every call and never
        /// touches the shared cache.
        /// </summary>
        internal static int GetSinsunCirRad(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var valueFromCache =
                    Cache.GetValueFromCache("{283bdde1-ba66-423d-a219-891638b11bef}", node);
                if (valueFromCache != null)
                {
                    return (int)valueFromCache;
                }
                else
                {
                    var res = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        "{283bdde1-ba66-423d-a219-891638b11bef}",
                        node));
                    Cache.SetValueInCache(
                        "{283bdde1-ba66-423d-a219-891638b11bef}", node,
                        res);
                    return res;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    "{283bdde1-ba66-423d-a219-891638b11bef}",
                    node));
            }
        
        }

        /// <summary>
        /// 8 is stored as "8" and, with caching on, cached as 8 for this node only. Other nodes
        /// keep their own entries.
        /// </summary>
        internal static void SetSinsunCirRad(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,
                "{283bdde1-ba66-423d-a219-891638b11bef}",
                value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(
                    "{283bdde1-ba66-423d-a219-891638b11bef}", node,
                    value);
            }
        }
        #endregion

        #region 动态参数
        /// <summary>
        /// Values are whole numbers only, because the stored text goes through int.Parse. Text such
        /// as "2.5" throws rather than being truncated.
        /// </summary>
        internal static int GetSinsunLoadWeight(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var valueFromCache =
                    Cache.GetValueFromCache("{dfd1161c-96f4-4ac3-a055-924275e155cd}", node);
                if (valueFromCache != null)
                {
                    return (int)valueFromCache;
                }
                else
                {
                    // On a miss the store is read once, and the parsed result both fills the cache
                    // and is returned.
                    var res = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        "{dfd1161c-96f4-4ac3-a055-924275e155cd}", node));
                    Cache.SetValueInCache(
                        "{dfd1161c-96f4-4ac3-a055-924275e155cd}",
                        node, res);
                    return res;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    "{dfd1161c-96f4-4ac3-a055-924275e155cd}",
                    node));
            }
        }

        /// <summary>
        /// The int is written as its ToString text, which int.Parse in the getter reads back to the
        /// same number.
        /// </summary>
        internal static void SetSinsunLoadWeight(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,
                "{dfd1161c-96f4-4ac3-a055-924275e155cd}",
                value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(
                    "{dfd1161c-96f4-4ac3-a055-924275e155cd}",
                    node,
                    value);
            }
        }

        /// <summary>
        /// Same cached read as the other load getters, under its own key. The X, Y and Z entries
        /// are cached and read independently.
        /// </summary>
        internal static int GetSinsunLoadX(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var valueFromCache =
                    Cache.GetValueFromCache("{051972a0-4ef2-45db-9b8d-6511174b9772}", node);
                if (valueFromCache != null)
                {
                    return (int)valueFromCache;
                }
                else
                {
                    var res = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        "{051972a0-4ef2-45db-9b8d-6511174b9772}",
                        node));
                    Cache.SetValueInCache(
                        "{051972a0-4ef2-45db-9b8d-6511174b9772}", node,
                        res);
                    return res;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    "{051972a0-4ef2-45db-9b8d-6511174b9772}",
                    node));
            }
        }

        /// <summary>
        /// Setting X leaves the cached Y and Z entries untouched; each axis is written through its
        /// own setter.
        /// </summary>
        internal static void SetSinsunLoadX(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,
                "{051972a0-4ef2-45db-9b8d-6511174b9772}", value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(
                    "{051972a0-4ef2-45db-9b8d-6511174b9772}", node,
                    value);
            }
        }

        /// <summary>
        /// The uncached branch always goes to the store, so it sees values that other code wrote
        /// past this class's cache.
        /// </summary>
        internal static int GetSinsunLoadY(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var valueFromCache =
                    Cache.GetValueFromCache("{446772d3-ebdf-4ed3-82e0-50cb665773f3}", node);
                if (valueFromCache != null)
                {
                    return (int)valueFromCache;
                }
                else
                {
                    var res = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        "{446772d3-ebdf-4ed3-82e0-50cb665773f3}",
                        node));
                    Cache.SetValueInCache(
                        "{446772d3-ebdf-4ed3-82e0-50cb665773f3}", node,
                        res);
                    return res;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    "{446772d3-ebdf-4ed3-82e0-50cb665773f3}",
                    node));
            }
        }

        /// <summary>
        /// Writes first, then caches. The cached entry therefore never holds a value that the store
        /// call did not receive.
        /// </summary>
        internal static void SetSinsunLoadY(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,
                "{446772d3-ebdf-4ed3-82e0-50cb665773f3}", value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(
                    "{446772d3-ebdf-4ed3-82e0-50cb665773f3}", node,
                    value);
            }
        }

        /// <summary>
        /// A null cache result falls through to the store. The first cached call per node therefore
        /// parses, and later ones do not.
        /// </summary>
        internal static int GetSinsunLoadZ(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var valueFromCache =
                    Cache.GetValueFromCache("{1b12cc3c-fd5b-4aa7-b0f3-79c7ce9e67f7}", node);
                if (valueFromCache != null)
                {
                    return (int)valueFromCache;
                }
                else
                {
                    var res = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        "{1b12cc3c-fd5b-4aa7-b0f3-79c7ce9e67f7}",
                        node));
                    Cache.SetValueInCache(
                        "{1b12cc3c-fd5b-4aa7-b0f3-79c7ce9e67f7}", node,
                        res);
                    return res;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                    "{1b12cc3c-fd5b-4aa7-b0f3-79c7ce9e67f7}",
                    node));
            }
        }

        /// <summary>
        /// -100 is stored as "-100" and cached as -100. Nothing here checks sign or range.
        /// </summary>
        internal static void SetSinsunLoadZ(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node,
                "{1b12cc3c-fd5b-4aa7-b0f3-79c7ce9e67f7}", value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache(
                    "{1b12cc3c-fd5b-4aa7-b0f3-79c7ce9e67f7}", node,
                    value);
            }
        }

        /// <summary>
        /// Empties the shared cache for every key and node at once. The next cached get of each
        /// setting reads the store again. No method in this class calls it, so callers decide when
        /// cached values are dropped.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
        #endregion
    }
}
