/*
 * Reads and writes integer Step motion settings that are stored as text in an external menu
 * attached to a tree node. Each getter and setter pair uses one identifier string for its setting.
 * Every pair goes through one static cache, passing that identifier and the node. A cached read
 * returns the stored value if one exists; otherwise it parses the menu text and stores the result.
 * A cached write updates both the menu and the cache. With useCache false the cache is bypassed
 * completely, so callers that mix both modes need ClearCache to avoid reading an older value.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Step.Default.DeviceMenus.MotionSettings
{
    internal static class StepMotionSettings
    {
        /// <summary>
        /// Because the field is static, it is shared by every caller and keeps its entries until
        /// ClearCache runs.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// This check and IsOverridden pass the menu identifier string, which differs from the
        /// per-setting identifiers that the getters and setters pass.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("DM_StepMotionSettings_C02FA578", node);
        }

        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("DM_StepMotionSettings_C02FA578", node);
        }

        /// Step Joint speed
        /// @param node CbtNode
        /// @remarks if useCache is false, the value is read from the user input;
        ///          otherwise the cached value is returned when present, else the user input is read and cached
        /// @return int
        internal static int GetStepJointSpeed(CbtNode node, bool useCache = true)
        {
            // With caching on, a miss costs one menu read and one parse. Later cached calls for
            // the same node return the stored number without parsing again.
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{82d38f74-228f-40b1-bb83-49dbd3d22e5d}", node);
                // Null marks a cache miss. A stored 0 is a boxed int, not null, so a zero setting
                // is still served from the cache.
                if (value != null)
                {
                    // The unboxing cast needs the cached object to be an int. Every setter in this
                    // class stores an int.
                    return (int)value;
                }
                // int.Parse throws FormatException for text such as "12.5" or empty text, and
                // OverflowException for values above 2147483647. Nothing is cached when it throws,
                // so the next call reads the menu again.
                int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{82d38f74-228f-40b1-bb83-49dbd3d22e5d}", node));
                Cache.SetValueInCache("{82d38f74-228f-40b1-bb83-49dbd3d22e5d}", node, result);
                return result;
            }
            else
            {
                // This branch neither reads nor updates the cache, so any value cached earlier is
                // left as it was.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{82d38f74-228f-40b1-bb83-49dbd3d22e5d}", node));
            }
        }

        /// @param node CbtNode
        /// @param value int
        internal static void SetStepJointSpeed(CbtNode node, int value, bool useCache = true)
        {
            // The value is written as its decimal string, so 150 becomes "150", which the getter's
            // int.Parse turns back into 150.
            ExternalMenuManager.SetUserValueForProcessor(node, "{82d38f74-228f-40b1-bb83-49dbd3d22e5d}", value.ToString());
            // With useCache false the menu changes but a cached entry keeps the old number. For
            // example, if 100 is cached and 150 is set without the cache, a cached Get still
            // returns 100 until ClearCache runs.
            if (useCache)
            {
                Cache.SetValueInCache("{82d38f74-228f-40b1-bb83-49dbd3d22e5d}", node, value);
            }
        }

        /// Step Joint Acc
        /// @param node CbtNode
        /// @return Joint Acc value
        internal static int GetStepJointAcc(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // This follows the same read-through steps as the joint speed getter, keyed by
                // this setting's own identifier. SetStepJointAcc must use the identical string, or
                // its cached writes will not reach this entry.
                object value = Cache.GetValueFromCache("{a2ad8222-b929-4ba8-b240-8620cfbde9c1}", node);
                if (value != null)
                {
                    return (int)value;
                }
                // On a first cached call where the node's menu holds "40", this stores 40 and
                // returns it.
                int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{a2ad8222-b929-4ba8-b240-8620cfbde9c1}", node));
                Cache.SetValueInCache("{a2ad8222-b929-4ba8-b240-8620cfbde9c1}", node, result);
                return result;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{a2ad8222-b929-4ba8-b240-8620cfbde9c1}", node));
            }
        }

        /// @param node CbtNode
        /// @param value int
        internal static void SetStepJointAcc(CbtNode node, int value, bool useCache = true)
        {
            // The menu is written before the cache. If the menu write throws, the cache is left
            // unchanged.
            ExternalMenuManager.SetUserValueForProcessor(node, "{a2ad8222-b929-4ba8-b240-8620cfbde9c1}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{a2ad8222-b929-4ba8-b240-8620cfbde9c1}", node, value);
            }
        }

        /// Step Joint Dec
        /// @param node CbtNode
        /// @return Joint Dec value
        internal static int GetStepJointDec(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // The cache is checked before the menu. So a value cached for this node outlasts
                // later edits made directly in the menu, until ClearCache runs.
                object value = Cache.GetValueFromCache("{512d2769-99da-4949-bbb0-973fc0e0afc8}", node);
                if (value != null)
                {
                    return (int)value;
                }
                int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{512d2769-99da-4949-bbb0-973fc0e0afc8}", node));
                Cache.SetValueInCache("{512d2769-99da-4949-bbb0-973fc0e0afc8}", node, result);
                return result;
            }
            else
            {
                // This path always reads the menu, so it sees edits that the cached path would
                // hide.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{512d2769-99da-4949-bbb0-973fc0e0afc8}", node));
            }
        }

        /// @param node CbtNode
        /// @param value int
        internal static void SetStepJointDec(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{512d2769-99da-4949-bbb0-973fc0e0afc8}", value.ToString());
            // Passing useCache true keeps the menu and the cache in step for this node.
            if (useCache)
            {
                Cache.SetValueInCache("{512d2769-99da-4949-bbb0-973fc0e0afc8}", node, value);
            }
        }

        /// Step Joint Acc2
        /// @param node CbtNode
        /// @return Joint Acc2 value
        internal static int GetStepJointAcc2(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Only the identifier string differs from the other getters. A new setting built
                // on this pattern needs its own identifier, repeated exactly in every place the
                // getter and setter use it.
                object value = Cache.GetValueFromCache("{7f24b792-0f55-4463-bc33-245dbda7fb90}", node);
                if (value != null)
                {
                    return (int)value;
                }
                int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7f24b792-0f55-4463-bc33-245dbda7fb90}", node));
                Cache.SetValueInCache("{7f24b792-0f55-4463-bc33-245dbda7fb90}", node, result);
                return result;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7f24b792-0f55-4463-bc33-245dbda7fb90}", node));
            }
        }

        /// SetStepJointAcc2
        /// @param node CbtNode
        /// @param value int
        internal static void SetStepJointAcc2(CbtNode node, int value, bool useCache = true)
        {
            // No range is enforced. A value of -5 is written as "-5" and parses back unchanged.
            ExternalMenuManager.SetUserValueForProcessor(node, "{7f24b792-0f55-4463-bc33-245dbda7fb90}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{7f24b792-0f55-4463-bc33-245dbda7fb90}", node, value);
            }
        }

        /// GetStepJointOlr
        /// @param node CbtNode
        /// @return Joint Olr value
        internal static int GetStepJointOlr(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Repeated cached reads return the first value stored for this node; menu changes
                // made in between are not seen.
                object value = Cache.GetValueFromCache("{89bf0b74-3948-4829-81f2-ca7b8ed21682}", node);
                if (value != null)
                {
                    return (int)value;
                }
                int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{89bf0b74-3948-4829-81f2-ca7b8ed21682}", node));
                Cache.SetValueInCache("{89bf0b74-3948-4829-81f2-ca7b8ed21682}", node, result);
                return result;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{89bf0b74-3948-4829-81f2-ca7b8ed21682}", node));
            }
        }

        /// @param node CbtNode
        /// @param value int
        internal static void SetStepJointOlr(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{89bf0b74-3948-4829-81f2-ca7b8ed21682}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{89bf0b74-3948-4829-81f2-ca7b8ed21682}", node, value);
            }
        }

        /// @param node CbtNode
        /// @return Lin Acc value
        internal static int GetStepLinAcc(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // This is the same cache-then-menu lookup, applied to the linear acceleration
                // identifier.
                object value = Cache.GetValueFromCache("{40954512-5c3b-4a81-84a0-0e4bd8e964cd}", node);
                if (value != null)
                {
                    return (int)value;
                }
                // Parsing happens only on a miss, so bad menu text surfaces on the first cached
                // read and again on each retry, because a failed parse stores nothing.
                int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{40954512-5c3b-4a81-84a0-0e4bd8e964cd}", node));
                Cache.SetValueInCache("{40954512-5c3b-4a81-84a0-0e4bd8e964cd}", node, result);
                return result;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{40954512-5c3b-4a81-84a0-0e4bd8e964cd}", node));
            }
        }

        /// @param node CbtNode
        /// @param value int
        internal static void SetStepLinAcc(CbtNode node, int value, bool useCache = true)
        {
            // The setter writes the menu before it touches the cache.
            ExternalMenuManager.SetUserValueForProcessor(node, "{40954512-5c3b-4a81-84a0-0e4bd8e964cd}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{40954512-5c3b-4a81-84a0-0e4bd8e964cd}", node, value);
            }
        }

        /// @param node CbtNode
        /// @return Lin Dec value
        internal static int GetStepLinDec(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // This is the linear deceleration lookup. A cached zero is returned as 0 and not
                // treated as a miss.
                object value = Cache.GetValueFromCache("{284f617e-24ce-41ab-9cb7-8afd045ca222}", node);
                if (value != null)
                {
                    return (int)value;
                }
                int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{284f617e-24ce-41ab-9cb7-8afd045ca222}", node));
                Cache.SetValueInCache("{284f617e-24ce-41ab-9cb7-8afd045ca222}", node, result);
                return result;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{284f617e-24ce-41ab-9cb7-8afd045ca222}", node));
            }
        }

        /// @param node CbtNode
        /// @param value int
        internal static void SetStepLinDec(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{284f617e-24ce-41ab-9cb7-8afd045ca222}", value.ToString());
            if (useCache)
            {
                // After this line a cached GetStepLinDec for the same node returns value without
                // reading the menu.
                Cache.SetValueInCache("{284f617e-24ce-41ab-9cb7-8afd045ca222}", node, value);
            }
        }

        /// @param node CbtNode
        /// @return Lin Acc2 value
        internal static int GetStepLinAcc2(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{e669806b-b1f4-4cc9-9e0c-81bbb029e7d3}", node);
                if (value != null)
                {
                    return (int)value;
                }
                // As with the other settings, a miss stores the parsed number so the next cached
                // call skips parsing.
                int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{e669806b-b1f4-4cc9-9e0c-81bbb029e7d3}", node));
                Cache.SetValueInCache("{e669806b-b1f4-4cc9-9e0c-81bbb029e7d3}", node, result);
                return result;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{e669806b-b1f4-4cc9-9e0c-81bbb029e7d3}", node));
            }
        }

        /// @param node CbtNode
        /// @param value int
        internal static void SetStepLinAcc2(CbtNode node, int value, bool useCache = true)
        {
            // Writing without the cache leaves any cached linear Acc2 value in place for later
            // cached reads.
            ExternalMenuManager.SetUserValueForProcessor(node, "{e669806b-b1f4-4cc9-9e0c-81bbb029e7d3}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{e669806b-b1f4-4cc9-9e0c-81bbb029e7d3}", node, value);
            }
        }

        /// <summary>
        /// Returns the linear Olr value for the node, reading through the shared cache unless
        /// useCache is false.
        /// </summary>
        internal static int GetStepLinOlr(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{4e5fc5db-323d-4b19-8be3-e47e8d7c5b21}", node);
                if (value != null)
                {
                    return (int)value;
                }
                int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{4e5fc5db-323d-4b19-8be3-e47e8d7c5b21}", node));
                Cache.SetValueInCache("{4e5fc5db-323d-4b19-8be3-e47e8d7c5b21}", node, result);
                return result;
            }
            else
            {
                // This uncached read does not refresh the cache, so a cached read afterwards may
                // still return an older number.
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{4e5fc5db-323d-4b19-8be3-e47e8d7c5b21}", node));
            }
        }

        /// @param node CbtNode
        /// @param value int
        internal static void SetStepLinOlr(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{4e5fc5db-323d-4b19-8be3-e47e8d7c5b21}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{4e5fc5db-323d-4b19-8be3-e47e8d7c5b21}", node, value);
            }
        }

        /// @param node CbtNode
        /// @return  Ori Vel value
        internal static int GetStepOriVel(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{5dff98bf-af99-4956-aad9-5574e7650aff}", node);
                if (value != null)
                {
                    return (int)value;
                }
                // This is the first cached read of the orientation velocity for a node; later
                // cached reads reuse this stored result.
                int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{5dff98bf-af99-4956-aad9-5574e7650aff}", node));
                Cache.SetValueInCache("{5dff98bf-af99-4956-aad9-5574e7650aff}", node, result);
                return result;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{5dff98bf-af99-4956-aad9-5574e7650aff}", node));
            }
        }

        /// @param node CbtNode
        /// @param value int
        internal static void SetStepOriVel(CbtNode node, int value, bool useCache = true)
        {
            // The value is stored in the menu as text, for example "30", and read back through
            // int.Parse.
            ExternalMenuManager.SetUserValueForProcessor(node, "{5dff98bf-af99-4956-aad9-5574e7650aff}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{5dff98bf-af99-4956-aad9-5574e7650aff}", node, value);
            }
        }

        /// @param node CbtNode
        /// @return Ori Acc value
        internal static int GetStepOriAcc(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{adf440c7-45a5-44f1-9b7f-644df52cb442}", node);
                if (value != null)
                {
                    return (int)value;
                }
                // This caches the parsed orientation acceleration under its own identifier and the
                // node.
                int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{adf440c7-45a5-44f1-9b7f-644df52cb442}", node));
                Cache.SetValueInCache("{adf440c7-45a5-44f1-9b7f-644df52cb442}", node, result);
                return result;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{adf440c7-45a5-44f1-9b7f-644df52cb442}", node));
            }
        }

        /// @param node CbtNode
        /// @param value int
        internal static void SetStepOriAcc(CbtNode node, int value, bool useCache = true)
        {
            // The cache is updated only when useCache is true, as in every setter here.
            ExternalMenuManager.SetUserValueForProcessor(node, "{adf440c7-45a5-44f1-9b7f-644df52cb442}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{adf440c7-45a5-44f1-9b7f-644df52cb442}", node, value);
            }
        }

        /// @param node CbtNode
        /// @return Ori Dec value
        internal static int GetStepOriDec(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // A value cached for this node is returned directly, even if the menu now holds
                // different text.
                object value = Cache.GetValueFromCache("{6c6f7fa2-ea65-4191-9c55-551011956b17}", node);
                if (value != null)
                {
                    return (int)value;
                }
                int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{6c6f7fa2-ea65-4191-9c55-551011956b17}", node));
                Cache.SetValueInCache("{6c6f7fa2-ea65-4191-9c55-551011956b17}", node, result);
                return result;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{6c6f7fa2-ea65-4191-9c55-551011956b17}", node));
            }
        }

        /// @param node CbtNode
        /// @param value int
        internal static void SetStepOriDec(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{6c6f7fa2-ea65-4191-9c55-551011956b17}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{6c6f7fa2-ea65-4191-9c55-551011956b17}", node, value);
            }
        }

        /// @param node CbtNode
        /// @return Ori Acc2 value
        internal static int GetStepOriAcc2(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{53a8dd0c-7095-4900-8a0d-c425285ee637}", node);
                if (value != null)
                {
                    return (int)value;
                }
                // A failed parse here leaves the cache empty for this setting and node.
                int result = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{53a8dd0c-7095-4900-8a0d-c425285ee637}", node));
                Cache.SetValueInCache("{53a8dd0c-7095-4900-8a0d-c425285ee637}", node, result);
                return result;
            }
            else
            {
                return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{53a8dd0c-7095-4900-8a0d-c425285ee637}", node));
            }
        }

        /// @param node CbtNode
        /// @param value int
        internal static void SetStepOriAcc2(CbtNode node, int value, bool useCache = true)
        {
            // Writing with the cache keeps the orientation Acc2 value consistent for both cached
            // and uncached reads.
            ExternalMenuManager.SetUserValueForProcessor(node, "{53a8dd0c-7095-4900-8a0d-c425285ee637}", value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache("{53a8dd0c-7095-4900-8a0d-c425285ee637}", node, value);
            }
        }

        /// Clears all cached values
        internal static void ClearCache()
        {
            // After this call, cached reads go back to the menu, which brings back in step any
            // value changed by an uncached write or a direct menu edit.
            Cache.Clear();
        }

    }
}
