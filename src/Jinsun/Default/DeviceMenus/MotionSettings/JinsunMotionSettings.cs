/*
 * Reads and writes thirteen integer settings of the DM_JinsunMotionSettings_8399c55f external menu
 * for a tree node, each stored as text under its own GUID key through ExternalMenuManager. With
 * useCache true, every getter first asks a shared static cache and returns any non-null hit; on a
 * miss it parses the menu text with int.Parse and caches the result. Every setter writes the
 * value's text to the menu and then, with useCache true, puts the value in the cache. In this
 * class, the only call that empties the cache is ClearCache.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Jinsun.Default.DeviceMenus.MotionSettings
{
    internal static class JinsunMotionSettings
    {
        /// <summary>
        /// This single static instance is shared by every getter and setter below. Each cache call
        /// passes both the GUID key and the node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();
        /// <summary>
        /// True when the external menu with this id is loaded for the node. The getters below do
        /// not check it before reading.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("DM_JinsunMotionSettings_8399c55f", node);
        }
        /// <summary>
        /// Asks ExternalMenuManager whether the same menu is overridden for the node. None of the
        /// accessors in this class consult it.
        /// </summary>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("DM_JinsunMotionSettings_8399c55f", node);
        }
        /// <summary>
        /// With useCache false, the cache is bypassed entirely: it is neither read nor filled.
        /// </summary>
        internal static int GetJinsunJointSpeed(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{f4c226af-068c-41ec-8dc7-53127b3525f3}", node);
                // Only null counts as a miss, so a cached 0 is returned as a hit. The stored
                // object is unboxed to int, which works because the setters and this method store
                // int values.
                if (value != null)
                {
                    return (int)value;
                }
                else
                {
                    // int.Parse throws on text that is not a whole number: a stored "12.5" raises
                    // FormatException and "3000000000" raises OverflowException. Nothing is cached
                    // when it throws.
                    var val = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{f4c226af-068c-41ec-8dc7-53127b3525f3}", node));
                    Cache.SetValueInCache("{f4c226af-068c-41ec-8dc7-53127b3525f3}", node, val);
                    return val;
                }
            }
            else
            {
                // Same parse as the miss path, but the result is not cached, so a later cached
                // read still goes to the menu if nothing is stored.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{f4c226af-068c-41ec-8dc7-53127b3525f3}", node));
            }
        }
        /// <summary>
        /// Writing 40 stores the text "40", which the getter's int.Parse reads back as 40. The menu
        /// is written before the cache, so if the menu write throws, the cache keeps its old value.
        /// </summary>
        internal static void SetJinsunJointSpeed(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{f4c226af-068c-41ec-8dc7-53127b3525f3}", value.ToString());
            // With useCache false, the menu changes but an entry already cached for this key and
            // node is not touched here. A cached read then returns whatever the cache still holds
            // for it.
            if (useCache)
            {
                Cache.SetValueInCache("{f4c226af-068c-41ec-8dc7-53127b3525f3}", node, value);
            }
        }
        /// <summary>
        /// Follows the same cache-then-menu pattern as GetJinsunJointSpeed, using the JointAcc key.
        /// A menu text of " 25 " parses to 25, because int.Parse allows surrounding white space.
        /// </summary>
        internal static int GetJinsunJointAcc(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{d853775a-d777-4120-9b0f-f4b7990af443}", node);
                if (value != null)
                {
                    return (int)value;
                }
                else
                {
                    var val = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{d853775a-d777-4120-9b0f-f4b7990af443}", node));
                    Cache.SetValueInCache("{d853775a-d777-4120-9b0f-f4b7990af443}", node, val);
                    return val;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{d853775a-d777-4120-9b0f-f4b7990af443}", node));
            }
        }
        /// <summary>
        /// Writes the JointAcc text to the menu first and then, with useCache true, puts the same
        /// int in the cache.
        /// </summary>
        internal static void SetJinsunJointAcc(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{d853775a-d777-4120-9b0f-f4b7990af443}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{d853775a-d777-4120-9b0f-f4b7990af443}", node, value);
            }
        }
        /// <summary>
        /// Returns the JointDec value. int.Parse accepts a sign, so a stored "-5" comes back as -5
        /// and is cached as is, with no range check here.
        /// </summary>
        internal static int GetJinsunJointDec(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{65c77523-5843-4e16-ac31-d2ef6538415a}", node);
                if (value != null)
                {
                    return (int)value;
                }
                else
                {
                    var val = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{65c77523-5843-4e16-ac31-d2ef6538415a}", node));
                    Cache.SetValueInCache("{65c77523-5843-4e16-ac31-d2ef6538415a}", node, val);
                    return val;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{65c77523-5843-4e16-ac31-d2ef6538415a}", node));
            }
        }
        /// <summary>
        /// Setter for JointDec. Any int is accepted and written unchanged, including negative
        /// values.
        /// </summary>
        internal static void SetJinsunJointDec(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{65c77523-5843-4e16-ac31-d2ef6538415a}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{65c77523-5843-4e16-ac31-d2ef6538415a}", node, value);
            }
        }
        /// <summary>
        /// Reads JointAcc2 under its own key, separate from JointAcc, so setting one never changes
        /// the other's cached or stored value.
        /// </summary>
        internal static int GetJinsunJointAcc2(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{009f18c9-bb40-4fe5-a9bc-23ef1ac8714b}", node);
                if (value != null)
                {
                    return (int)value;
                }
                else
                {
                    var val = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{009f18c9-bb40-4fe5-a9bc-23ef1ac8714b}", node));
                    Cache.SetValueInCache("{009f18c9-bb40-4fe5-a9bc-23ef1ac8714b}", node, val);
                    return val;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{009f18c9-bb40-4fe5-a9bc-23ef1ac8714b}", node));
            }
        }
        /// <summary>
        /// Stores JointAcc2. Calling SetJinsunJointAcc2(node, 70) and then GetJinsunJointAcc2(node)
        /// returns 70 from the cache without reading the menu.
        /// </summary>
        internal static void SetJinsunJointAcc2(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{009f18c9-bb40-4fe5-a9bc-23ef1ac8714b}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{009f18c9-bb40-4fe5-a9bc-23ef1ac8714b}", node, value);
            }
        }
        /// <summary>
        /// Reads JointOlr. If the menu text is null, int.Parse throws ArgumentNullException and
        /// nothing is cached.
        /// </summary>
        internal static int GetJinsunJointOlr(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{e8e22016-843d-4a84-baf7-316d3568dce0}", node);
                if (value != null)
                {
                    return (int)value;
                }
                else
                {
                    var val = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{e8e22016-843d-4a84-baf7-316d3568dce0}", node));
                    Cache.SetValueInCache("{e8e22016-843d-4a84-baf7-316d3568dce0}", node, val);
                    return val;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{e8e22016-843d-4a84-baf7-316d3568dce0}", node));
            }
        }
        /// <summary>
        /// Writes JointOlr with value.ToString(), the same text form that the getter parses back.
        /// </summary>
        internal static void SetJinsunJointOlr(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{e8e22016-843d-4a84-baf7-316d3568dce0}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{e8e22016-843d-4a84-baf7-316d3568dce0}", node, value);
            }
        }
        /// <summary>
        /// Reads LinAcc, the first of the Lin values. Each Lin and Ori accessor repeats the
        /// JointSpeed logic with only the GUID key changed.
        /// </summary>
        internal static int GetJinsunLinAcc(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{65935540-5e01-4c8d-8ef2-13e8753a08eb}", node);
                if (value != null)
                {
                    return (int)value;
                }
                else
                {
                    var val = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{65935540-5e01-4c8d-8ef2-13e8753a08eb}", node));
                    Cache.SetValueInCache("{65935540-5e01-4c8d-8ef2-13e8753a08eb}", node, val);
                    return val;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{65935540-5e01-4c8d-8ef2-13e8753a08eb}", node));
            }
        }
        /// <summary>
        /// Stores LinAcc; with useCache false, only the menu is written.
        /// </summary>
        internal static void SetJinsunLinAcc(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{65935540-5e01-4c8d-8ef2-13e8753a08eb}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{65935540-5e01-4c8d-8ef2-13e8753a08eb}", node, value);
            }
        }
        /// <summary>
        /// Reads LinDec. A cache hit returns without calling ExternalMenuManager at all.
        /// </summary>
        internal static int GetJinsunLinDec(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{90d3d88b-2cf1-43d1-a158-ab078882faeb}", node);
                if (value != null)
                {
                    return (int)value;
                }
                else
                {
                    var val = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{90d3d88b-2cf1-43d1-a158-ab078882faeb}", node));
                    Cache.SetValueInCache("{90d3d88b-2cf1-43d1-a158-ab078882faeb}", node, val);
                    return val;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{90d3d88b-2cf1-43d1-a158-ab078882faeb}", node));
            }
        }
        /// <summary>
        /// Stores LinDec. The cache entry is set after the menu write, so both hold the same number
        /// once the call returns normally.
        /// </summary>
        internal static void SetJinsunLinDec(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{90d3d88b-2cf1-43d1-a158-ab078882faeb}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{90d3d88b-2cf1-43d1-a158-ab078882faeb}", node, value);
            }
        }
        /// <summary>
        /// Reads LinAcc2 under a key distinct from that of LinAcc.
        /// </summary>
        internal static int GetJinsunLinAcc2(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{e10e6445-30b3-4c4d-9f1f-dabe4e055b63}", node);
                if (value != null)
                {
                    return (int)value;
                }
                else
                {
                    var val = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{e10e6445-30b3-4c4d-9f1f-dabe4e055b63}", node));
                    Cache.SetValueInCache("{e10e6445-30b3-4c4d-9f1f-dabe4e055b63}", node, val);
                    return val;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{e10e6445-30b3-4c4d-9f1f-dabe4e055b63}", node));
            }
        }
        /// <summary>
        /// Stores LinAcc2 as text in the menu and, with caching on, as a boxed int that the getter
        /// unboxes.
        /// </summary>
        internal static void SetJinsunLinAcc2(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{e10e6445-30b3-4c4d-9f1f-dabe4e055b63}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{e10e6445-30b3-4c4d-9f1f-dabe4e055b63}", node, value);
            }
        }
        /// <summary>
        /// Reads LinOlr; a stored "+8" parses to 8.
        /// </summary>
        internal static int GetJinsunLinOlr(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{bdb67cae-aca0-47be-af0b-7a869cd5e3eb}", node);
                if (value != null)
                {
                    return (int)value;
                }
                else
                {
                    var val = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{bdb67cae-aca0-47be-af0b-7a869cd5e3eb}", node));
                    Cache.SetValueInCache("{bdb67cae-aca0-47be-af0b-7a869cd5e3eb}", node, val);
                    return val;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{bdb67cae-aca0-47be-af0b-7a869cd5e3eb}", node));
            }
        }
        /// <summary>
        /// Stores LinOlr in the menu and, with useCache true, in the cache.
        /// </summary>
        internal static void SetJinsunLinOlr(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{bdb67cae-aca0-47be-af0b-7a869cd5e3eb}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{bdb67cae-aca0-47be-af0b-7a869cd5e3eb}", node, value);
            }
        }
        /// <summary>
        /// Reads OriVel, the first of the Ori values, with the same hit, miss and bypass paths as
        /// the other getters.
        /// </summary>
        internal static int GetJinsunOriVel(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{e3249f62-9620-40f7-82f7-8e3b67dac547}", node);
                if (value != null)
                {
                    return (int)value;
                }
                else
                {
                    var val = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{e3249f62-9620-40f7-82f7-8e3b67dac547}", node));
                    Cache.SetValueInCache("{e3249f62-9620-40f7-82f7-8e3b67dac547}", node, val);
                    return val;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{e3249f62-9620-40f7-82f7-8e3b67dac547}", node));
            }
        }
        /// <summary>
        /// Stores OriVel. Passing useCache true after an earlier write with useCache false brings
        /// the cache back in line with the menu.
        /// </summary>
        internal static void SetJinsunOriVel(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{e3249f62-9620-40f7-82f7-8e3b67dac547}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{e3249f62-9620-40f7-82f7-8e3b67dac547}", node, value);
            }
        }
        /// <summary>
        /// Reads OriAcc. With useCache true, a first call reads and caches the menu value, and a
        /// second call returns it from the cache.
        /// </summary>
        internal static int GetJinsunOriAcc(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{2bea6341-ea46-4eba-b235-906419a48fea}", node);
                if (value != null)
                {
                    return (int)value;
                }
                else
                {
                    var val = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{2bea6341-ea46-4eba-b235-906419a48fea}", node));
                    Cache.SetValueInCache("{2bea6341-ea46-4eba-b235-906419a48fea}", node, val);
                    return val;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{2bea6341-ea46-4eba-b235-906419a48fea}", node));
            }
        }
        /// <summary>
        /// Stores OriAcc. The int goes to the cache unchanged, while the menu receives its decimal
        /// text.
        /// </summary>
        internal static void SetJinsunOriAcc(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{2bea6341-ea46-4eba-b235-906419a48fea}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{2bea6341-ea46-4eba-b235-906419a48fea}", node, value);
            }
        }
        /// <summary>
        /// Reads OriDec. Text such as "1,000" throws FormatException, because int.Parse's default
        /// integer style allows no thousands separators.
        /// </summary>
        internal static int GetJinsunOriDec(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{785537da-e8c7-48f0-ae7a-c2b11ad31675}", node);
                if (value != null)
                {
                    return (int)value;
                }
                else
                {
                    var val = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{785537da-e8c7-48f0-ae7a-c2b11ad31675}", node));
                    Cache.SetValueInCache("{785537da-e8c7-48f0-ae7a-c2b11ad31675}", node, val);
                    return val;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{785537da-e8c7-48f0-ae7a-c2b11ad31675}", node));
            }
        }
        /// <summary>
        /// Stores OriDec in the same order as every other setter: menu first, then cache.
        /// </summary>
        internal static void SetJinsunOriDec(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{785537da-e8c7-48f0-ae7a-c2b11ad31675}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{785537da-e8c7-48f0-ae7a-c2b11ad31675}", node, value);
            }
        }
        /// <summary>
        /// Reads OriAcc2, the last of the thirteen values.
        /// </summary>
        internal static int GetJinsunOriAcc2(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var value = Cache.GetValueFromCache("{fda79709-fca1-4d36-9f47-fb27d3623daa}", node);
                if (value != null)
                {
                    return (int)value;
                }
                else
                {
                    var val = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{fda79709-fca1-4d36-9f47-fb27d3623daa}", node));
                    Cache.SetValueInCache("{fda79709-fca1-4d36-9f47-fb27d3623daa}", node, val);
                    return val;
                }
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{fda79709-fca1-4d36-9f47-fb27d3623daa}", node));
            }
        }
        /// <summary>
        /// Stores OriAcc2. With useCache true, a later GetJinsunOriAcc2 returns this value straight
        /// from the cache.
        /// </summary>
        internal static void SetJinsunOriAcc2(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{fda79709-fca1-4d36-9f47-fb27d3623daa}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{fda79709-fca1-4d36-9f47-fb27d3623daa}", node, value);
            }
        }

        /// <summary>
        /// Calls Clear on the shared static cache. Every getter and setter in this class uses that
        /// cache, so this affects all thirteen values at once.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
