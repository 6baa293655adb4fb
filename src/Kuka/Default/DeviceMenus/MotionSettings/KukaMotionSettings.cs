namespace Raltevio.Processor.Kuka.Default.DeviceMenus.MotionSettings
{
    #region

    using Raltevio.ComponentBasedTree;
    using Raltevio.Rise.ApplicationLayer.ExternalMenu;
    using System;
    using System.Globalization;

    #endregion

    /// <summary>
    /// Helper class for setting and getting KUKA controller motion settings.
    /// </summary>
    internal static class KukaMotionSettings
    {
        /// <summary>
        /// The value cache used to store the current Sms values for performance purpose.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        #region Public Methods

        /// <summary>
        /// Check if motion settings external menu is loaded
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>True if the motion settings external menu is loaded</returns>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("DM_KukaMotionSettings_3A6D5D77", node);
        }

        /// <summary>
        /// Determine if motion settings external menu is overridden
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>True if the motion settings external menu is overridden</returns>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("DM_KukaMotionSettings_3A6D5D77", node);
        }

        #region Joint motion

        /// <summary>
        /// Gets the joint positioning type.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">The use cache.</param>
        /// <returns>
        /// The joint positioning type
        /// </returns>
        internal static int GetJointPositioningType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Only a null result counts as a miss, so a cached value is returned without
                // asking the menu manager again; the cast assumes the slot holds a boxed int,
                // which every write path in this class keeps by storing the parsed or converted
                // int.
                var inCache = Cache.GetValueFromCache("{1B2BAA64-00DD-4F51-9365-6438B8F22AD2}", node);
                if (inCache != null)
                {
                    return (int)inCache;
                }
               
                // A miss parses the stored string and then caches it, so a later read of the same
                // node skips the parse; Int32.Parse throws on a non-numeric or null string and
                // nothing is cached in that case.
                var value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{1B2BAA64-00DD-4F51-9365-6438B8F22AD2}", node));
                Cache.SetValueInCache("{1B2BAA64-00DD-4F51-9365-6438B8F22AD2}", node, value);
                return value;
               
            }
            // With useCache false the stored string is parsed on every call and the cache is
            // neither read nor updated, so an older cached entry for this node survives unchanged.
            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{1B2BAA64-00DD-4F51-9365-6438B8F22AD2}", node));
        }

        /// <summary>
        /// Sets the type of the joint positioning.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The value.</param>
        /// <param name="useCache">The use cache.</param>
        internal static void SetJointPositioningType(CbtNode node, string value, bool useCache = true)
        {
            // The menu value is written before the cache, so if this call throws the cache keeps
            // its previous value instead of running ahead of the stored one.
            ExternalMenuManager.SetUserValueForProcessor(node, "{1B2BAA64-00DD-4F51-9365-6438B8F22AD2}", value);

            if (useCache)
            {
                // The string is converted only after it has been stored, so a value that is not a
                // valid integer is already written when Convert.ToInt32 throws and the cache is
                // not updated; with useCache false the cache keeps any older value for this node,
                // which later cached reads will return.
                var val = Convert.ToInt32(value);
                Cache.SetValueInCache("{1B2BAA64-00DD-4F51-9365-6438B8F22AD2}", node, val);
            }
        }
        #endregion // Joint motion

        #region Linear motion

        /// <summary>
        /// Gets the linear positioning type.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">indicates whether to use cache for better performance.</param>
        /// <returns>
        /// The linear positioning type
        /// </returns>
        internal static int GetLinearPositioningType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Same read-through pattern as the joint type: a non-null entry is unboxed as int,
                // otherwise the stored string is parsed and cached.
                var inCache = Cache.GetValueFromCache("{B86261EF-9018-404D-9FA6-220A454FADCA}", node);
                if (inCache != null)
                {
                    return (int)inCache;
                }

                var value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{B86261EF-9018-404D-9FA6-220A454FADCA}", node));
                Cache.SetValueInCache("{B86261EF-9018-404D-9FA6-220A454FADCA}", node, value);
                return value;
            }

            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{B86261EF-9018-404D-9FA6-220A454FADCA}", node));
        }

        /// <summary>
        /// Sets the type of the linear positioning.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The value.</param>
        /// <param name="useCache">if set to <c>true</c> [use cache].</param>
        internal static void SetLinearPositioningType(CbtNode node, string value, bool useCache = true)
        {
            // Stored first, then converted and cached; an unparsable string is written but leaves
            // the cache untouched.
            ExternalMenuManager.SetUserValueForProcessor(node, "{B86261EF-9018-404D-9FA6-220A454FADCA}", value);

            if (useCache)
            {
                var val = Convert.ToInt32(value);
                Cache.SetValueInCache("{B86261EF-9018-404D-9FA6-220A454FADCA}", node, val);
            }
        }
        #endregion // Linear motion

        #region Circular motion

        /// <summary>
        /// Gets the circular positioning type.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">indicates whether to use cache for better performance.</param>
        /// <returns>
        /// The circular positioning type
        /// </returns>
        internal static int GetCircularPositioningType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Read-through lookup keyed by this setting's identifier and the node; only a null
                // entry falls through to parsing.
                var inCache = Cache.GetValueFromCache("{4AB7B6FC-547B-47C7-868E-2602AF9CD6E6}", node);
                if (inCache != null)
                {
                    return (int)inCache;
                }

                var value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{4AB7B6FC-547B-47C7-868E-2602AF9CD6E6}", node));
                Cache.SetValueInCache("{4AB7B6FC-547B-47C7-868E-2602AF9CD6E6}", node, value);
                return value;
            }

            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{4AB7B6FC-547B-47C7-868E-2602AF9CD6E6}", node));
        }

        /// <summary>
        /// Sets the type of the circular positioning.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The value.</param>
        /// <param name="useCache">if set to <c>true</c> [use cache].</param>
        internal static void SetCircularPositioningType(CbtNode node, string value, bool useCache = true)
        {
            // Stored first, then converted and cached, so a failed conversion leaves the stored
            // value and the cache disagreeing.
            ExternalMenuManager.SetUserValueForProcessor(node, "{4AB7B6FC-547B-47C7-868E-2602AF9CD6E6}", value);

            if (useCache)
            {
                var val = Convert.ToInt32(value);
                Cache.SetValueInCache("{4AB7B6FC-547B-47C7-868E-2602AF9CD6E6}", node, val);
            }
        }
        #endregion // Circular motion

        #region Positioning criterion

        /// <summary>
        /// Gets the type of the linear positioning criterion.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">if set to <c>true</c> [use cache] for better perf.</param>
        /// <returns>
        /// The linear positioning criterion type value.
        /// </returns>
        internal static int GetLinearPositioningCriterionType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Read-through lookup for the linear criterion; a parse failure on a miss throws
                // before anything is cached.
                var inCache = Cache.GetValueFromCache("{76313DF2-F0CD-4985-8C75-1AAB3FF1D012}", node);
                if (inCache != null)
                {
                    return (int)inCache;
                }

                var value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{76313DF2-F0CD-4985-8C75-1AAB3FF1D012}", node));
                Cache.SetValueInCache("{76313DF2-F0CD-4985-8C75-1AAB3FF1D012}", node, value);
                return value;
            }

            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{76313DF2-F0CD-4985-8C75-1AAB3FF1D012}", node));
        }

        /// <summary>
        /// Sets the type of the linear positioning criterion.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The value.</param>
        /// <param name="useCache">if set to <c>true</c> [use cache].</param>
        internal static void SetLinearPositioningCriterionType(CbtNode node, string value, bool useCache = true)
        {
            // The string goes to the menu manager unchecked; only the cached copy is converted to
            // int.
            ExternalMenuManager.SetUserValueForProcessor(node, "{76313DF2-F0CD-4985-8C75-1AAB3FF1D012}", value);

            if (useCache)
            {
                var val = Convert.ToInt32(value);
                Cache.SetValueInCache("{76313DF2-F0CD-4985-8C75-1AAB3FF1D012}", node, val);
            }
        }

        /// <summary>
        /// Gets the type of the circular positioning criterion.
        /// </summary>
        /// <param name="node">Node</param>
        /// <param name="useCache">if set to <c>true</c> [use cache] for better perf.</param>
        /// <returns>The circular positioning criterion type value</returns>
        internal static int GetCircularPositioningCriterionType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Read-through lookup for the circular criterion, same unboxing rule as the other
                // integer settings.
                var inCache = Cache.GetValueFromCache("{B5B6C1AA-99F7-4AF4-A927-C1E899F91474}", node);
                if (inCache != null)
                {
                    return (int)inCache;
                }

                var value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{B5B6C1AA-99F7-4AF4-A927-C1E899F91474}", node));
                Cache.SetValueInCache("{B5B6C1AA-99F7-4AF4-A927-C1E899F91474}", node, value);
                return value;
            }

            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{B5B6C1AA-99F7-4AF4-A927-C1E899F91474}", node));
        }

        /// <summary>
        /// Sets the type of the circular positioning criterion.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The value.</param>
        /// <param name="useCache">if set to <c>true</c> [use cache].</param>
        internal static void SetCircularPositioningCriterionType(CbtNode node, string value, bool useCache = true)
        {
            // Stored first, then converted and cached; with useCache false a stale cache entry can
            // remain.
            ExternalMenuManager.SetUserValueForProcessor(node, "{B5B6C1AA-99F7-4AF4-A927-C1E899F91474}", value);

            if (useCache)
            {
                var val = Convert.ToInt32(value);
                Cache.SetValueInCache("{B5B6C1AA-99F7-4AF4-A927-C1E899F91474}", node, val);
            }
        }

        /// <summary>
        /// Gets the orientation control type.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">The use cache.</param>
        /// <returns>
        /// The orientation control type
        /// </returns>
        internal static int GetOrientationControlType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Read-through lookup for the orientation control type; a miss parses and caches
                // the stored string.
                var inCache = Cache.GetValueFromCache("{A58C7217-B516-4484-A2CB-58C62A4FFE98}", node);
                if (inCache != null)
                {
                    return (int)inCache;
                }

                var value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{A58C7217-B516-4484-A2CB-58C62A4FFE98}", node));
                Cache.SetValueInCache("{A58C7217-B516-4484-A2CB-58C62A4FFE98}", node, value);
                return value;
            }

            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{A58C7217-B516-4484-A2CB-58C62A4FFE98}", node));
        }

        /// <summary>
        /// Sets the type of the orientation control.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The value.</param>
        /// <param name="useCache">if set to <c>true</c> [use cache].</param>
        internal static void SetOrientationControlType(CbtNode node, string value, bool useCache = true)
        {
            // Stored first, then converted and cached; an invalid integer string throws after the
            // value is already written.
            ExternalMenuManager.SetUserValueForProcessor(node, "{A58C7217-B516-4484-A2CB-58C62A4FFE98}", value);

            if (useCache)
            {
                var val = Convert.ToInt32(value);
                Cache.SetValueInCache("{A58C7217-B516-4484-A2CB-58C62A4FFE98}", node, val);
            }
        }
        #endregion // Positioning criterion

        #region Advanced: Joint velocity and acceleration

        /// <summary>
        /// Gets a value indicating whether the joint velocity and acceleration settings are enabled.
        /// </summary>
        /// <param name="node">The node to get the settings from.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        /// <returns>Whether the joint velocity and acceleration settings are enabled.</returns>
        internal static bool GetIsJointVelocityAndAccelerationEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // The cached entry for this key is unboxed as bool, so it must always be written
                // as a bool, as the setter below does.
                var inCache = Cache.GetValueFromCache("{70267B3E-93EF-49B0-9DBE-9469725EE2FA}", node);
                if (inCache != null)
                {
                    return (bool)inCache;
                }

                // bool.Parse accepts only "True" or "False" in any letter case, surrounded by
                // optional whitespace; anything else, including null, throws before caching.
                var value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{70267B3E-93EF-49B0-9DBE-9469725EE2FA}", node));
                Cache.SetValueInCache("{70267B3E-93EF-49B0-9DBE-9469725EE2FA}", node, value);
                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{70267B3E-93EF-49B0-9DBE-9469725EE2FA}", node));
        }

        /// <summary>
        /// Sets whether the joint velocity and acceleration settings are enabled.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetIsJointVelocityAndAccelerationEnabled(CbtNode node, bool value, bool useCache = true)
        {
            // bool.ToString yields "True" or "False", which bool.Parse in the getter reads back.
            ExternalMenuManager.SetUserValueForProcessor(node, "{70267B3E-93EF-49B0-9DBE-9469725EE2FA}", value.ToString());

            if (useCache)
            {
                // The bool is cached as-is, with no round trip through the string.
                Cache.SetValueInCache("{70267B3E-93EF-49B0-9DBE-9469725EE2FA}", node, value);
            }
        }

        /// <summary>
        /// Gets the velocity of the joint axes.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">The use cache.</param>
        /// <returns>
        /// The joint axis velocity
        /// </returns>
        internal static int GetJointAxisVelocity(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Cached as a boxed int; the setter stores the int argument directly, keeping the
                // unboxing valid.
                var inCache = Cache.GetValueFromCache("{522483D9-2AD8-447D-9C51-CDCE52E3DD34}", node);
                if (inCache != null)
                {
                    return (int)inCache;
                }

                var value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{522483D9-2AD8-447D-9C51-CDCE52E3DD34}", node));
                Cache.SetValueInCache("{522483D9-2AD8-447D-9C51-CDCE52E3DD34}", node, value);
                return value;
            }

            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{522483D9-2AD8-447D-9C51-CDCE52E3DD34}", node));
        }

        /// <summary>
        /// Sets the velocity of the joint axes.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetJointAxisVelocity(CbtNode node, int value, bool useCache = true)
        {
            // The int is written in its ToString form so the getter's Int32.Parse can read it
            // back.
            ExternalMenuManager.SetUserValueForProcessor(node, "{522483D9-2AD8-447D-9C51-CDCE52E3DD34}", value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache("{522483D9-2AD8-447D-9C51-CDCE52E3DD34}", node, value);
            }
        }

        /// <summary>
        /// Gets the acceleration of the joint axes.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">The use cache.</param>
        /// <returns>
        /// The joint axis acceleration
        /// </returns>
        internal static int GetJointAxisAcceleration(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Read-through lookup for joint acceleration; parsing failure on a miss throws and
                // caches nothing.
                var inCache = Cache.GetValueFromCache("{4EA414B6-4847-410D-8067-B6951D6A2FA1}", node);
                if (inCache != null)
                {
                    return (int)inCache;
                }

                var value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{4EA414B6-4847-410D-8067-B6951D6A2FA1}", node));
                Cache.SetValueInCache("{4EA414B6-4847-410D-8067-B6951D6A2FA1}", node, value);
                return value;
            }

            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{4EA414B6-4847-410D-8067-B6951D6A2FA1}", node));
        }

        /// <summary>
        /// Sets the acceleration of the joint axes.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetJointAxisAcceleration(CbtNode node, int value, bool useCache = true)
        {
            // Stored as text, then cached as the original int so cached reads skip parsing.
            ExternalMenuManager.SetUserValueForProcessor(node, "{4EA414B6-4847-410D-8067-B6951D6A2FA1}", value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache("{4EA414B6-4847-410D-8067-B6951D6A2FA1}", node, value);
            }
        }
        #endregion // Advanced: Joint velocity and acceleration

        #region Advanced: Continuous path parameters

        /// <summary>
        /// Gets a value indicating whether the continuous path parameters are enabled.
        /// </summary>
        /// <param name="node">The node to get the settings from.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        /// <returns>Whether the continuous path parameters are enabled.</returns>
        internal static bool GetIsContinuousPathParametersEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Unboxed as bool, so this key must only ever be cached with a bool value.
                var inCache = Cache.GetValueFromCache("{EDC9366C-3D3E-4545-9270-5BB4084209BC}", node);
                if (inCache != null)
                {
                    return (bool)inCache;
                }

                // Invalid or null stored text throws here and leaves the cache without an entry.
                var value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{EDC9366C-3D3E-4545-9270-5BB4084209BC}", node));
                Cache.SetValueInCache("{EDC9366C-3D3E-4545-9270-5BB4084209BC}", node, value);
                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{EDC9366C-3D3E-4545-9270-5BB4084209BC}", node));
        }

        /// <summary>
        /// Sets whether the continuous path parameters are enabled.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetIsContinuousPathParametersEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{EDC9366C-3D3E-4545-9270-5BB4084209BC}", value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache("{EDC9366C-3D3E-4545-9270-5BB4084209BC}", node, value);
            }
        }

        /// <summary>
        /// Gets the TCP swivel velocity.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">The use cache.</param>
        /// <returns>
        /// The TCP swivel velocity
        /// </returns>
        internal static double GetTcpSwivelVelocity(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Cached as a boxed double; unboxing fails if anything other than a double was
                // stored under this key.
                var inCache = Cache.GetValueFromCache("{EAC65839-1B54-4850-9C00-DC95B697017F}", node);
                if (inCache != null)
                {
                    return (double)inCache;
                }

                // double.Parse uses the invariant culture, matching the separators that
                // value.ToString produced with the invariant culture in the setter.
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{EAC65839-1B54-4850-9C00-DC95B697017F}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{EAC65839-1B54-4850-9C00-DC95B697017F}", node, value);
                return value;
            }

            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{EAC65839-1B54-4850-9C00-DC95B697017F}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the TCP swivel velocity.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetTcpSwivelVelocity(CbtNode node, double value, bool useCache = true)
        {
            // value.ToString uses the invariant culture, so 1.5 becomes "1.5" even under a
            // comma-decimal culture, and reading it back under any culture gives the same value.
            ExternalMenuManager.SetUserValueForProcessor(node, "{EAC65839-1B54-4850-9C00-DC95B697017F}", value.ToString(CultureInfo.InvariantCulture));

            if (useCache)
            {
                // The double is cached directly, so cached reads do not depend on the culture used
                // for the stored text.
                Cache.SetValueInCache("{EAC65839-1B54-4850-9C00-DC95B697017F}", node, value);
            }
        }

        /// <summary>
        /// Gets the TCP rotational velocity.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">The use cache.</param>
        /// <returns>
        /// The TCP rotational velocity
        /// </returns>
        internal static double GetTcpRotationalVelocity(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Read-through lookup for rotational velocity; same double unboxing rule as the
                // swivel velocity.
                var inCache = Cache.GetValueFromCache("{FFD55FCD-C80D-49FE-A44D-CD5EF4C3339F}", node);
                if (inCache != null)
                {
                    return (double)inCache;
                }

                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{FFD55FCD-C80D-49FE-A44D-CD5EF4C3339F}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{FFD55FCD-C80D-49FE-A44D-CD5EF4C3339F}", node, value);
                return value;
            }

            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{FFD55FCD-C80D-49FE-A44D-CD5EF4C3339F}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the TCP rotational velocity.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetTcpRotationalVelocity(CbtNode node, double value, bool useCache = true)
        {
            // Invariant-culture text form, read back by the invariant-culture double.Parse in the
            // getter.
            ExternalMenuManager.SetUserValueForProcessor(node, "{FFD55FCD-C80D-49FE-A44D-CD5EF4C3339F}", value.ToString(CultureInfo.InvariantCulture));

            if (useCache)
            {
                Cache.SetValueInCache("{FFD55FCD-C80D-49FE-A44D-CD5EF4C3339F}", node, value);
            }
        }

        /// <summary>
        /// Gets the TCP swivel acceleration.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">The use cache.</param>
        /// <returns>
        /// The TCP swivel acceleration
        /// </returns>
        internal static double GetTcpSwivelAcceleration(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Read-through lookup for swivel acceleration, cached as double.
                var inCache = Cache.GetValueFromCache("{5AD74268-95EC-47B3-B8CF-6A58D8622C38}", node);
                if (inCache != null)
                {
                    return (double)inCache;
                }

                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{5AD74268-95EC-47B3-B8CF-6A58D8622C38}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{5AD74268-95EC-47B3-B8CF-6A58D8622C38}", node, value);
                return value;
            }

            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{5AD74268-95EC-47B3-B8CF-6A58D8622C38}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the TCP swivel acceleration.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetTcpSwivelAcceleration(CbtNode node, double value, bool useCache = true)
        {
            // Stored as invariant-culture text, cached as the original double.
            ExternalMenuManager.SetUserValueForProcessor(node, "{5AD74268-95EC-47B3-B8CF-6A58D8622C38}", value.ToString(CultureInfo.InvariantCulture));

            if (useCache)
            {
                Cache.SetValueInCache("{5AD74268-95EC-47B3-B8CF-6A58D8622C38}", node, value);
            }
        }

        /// <summary>
        /// Gets the TCP rotational acceleration.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">The use cache.</param>
        /// <returns>
        /// The TCP rotational acceleration
        /// </returns>
        internal static double GetTcpRotationalAcceleration(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Read-through lookup for rotational acceleration, cached as double.
                var inCache = Cache.GetValueFromCache("{49FD3CB5-AE43-4B0D-B1D5-A02BEFFFAA76}", node);
                if (inCache != null)
                {
                    return (double)inCache;
                }

                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{49FD3CB5-AE43-4B0D-B1D5-A02BEFFFAA76}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{49FD3CB5-AE43-4B0D-B1D5-A02BEFFFAA76}", node, value);
                return value;
            }

            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{49FD3CB5-AE43-4B0D-B1D5-A02BEFFFAA76}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the TCP rotational acceleration.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetTcpRotationalAcceleration(CbtNode node, double value, bool useCache = true)
        {
            // Stored as invariant-culture text, cached as the original double.
            ExternalMenuManager.SetUserValueForProcessor(node, "{49FD3CB5-AE43-4B0D-B1D5-A02BEFFFAA76}", value.ToString(CultureInfo.InvariantCulture));

            if (useCache)
            {
                Cache.SetValueInCache("{49FD3CB5-AE43-4B0D-B1D5-A02BEFFFAA76}", node, value);
            }
        }

        /// <summary>
        /// Gets the TCP path acceleration.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">The use cache.</param>
        /// <returns>
        /// The TCP path acceleration
        /// </returns>
        internal static double GetTcpPathAcceleration(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Read-through lookup for path acceleration, cached as double.
                var inCache = Cache.GetValueFromCache("{3CD52672-754B-4CFE-8C1F-72B3A2427716}", node);
                if (inCache != null)
                {
                    return (double)inCache;
                }

                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{3CD52672-754B-4CFE-8C1F-72B3A2427716}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{3CD52672-754B-4CFE-8C1F-72B3A2427716}", node, value);
                return value;
            }

            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{3CD52672-754B-4CFE-8C1F-72B3A2427716}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the TCP path acceleration.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetTcpPathAcceleration(CbtNode node, double value, bool useCache = true)
        {
            // Stored as invariant-culture text, cached as the original double.
            ExternalMenuManager.SetUserValueForProcessor(node, "{3CD52672-754B-4CFE-8C1F-72B3A2427716}", value.ToString(CultureInfo.InvariantCulture));

            if (useCache)
            {
                Cache.SetValueInCache("{3CD52672-754B-4CFE-8C1F-72B3A2427716}", node, value);
            }
        }
        #endregion // Advanced: Continuous path parameters

        #region Advanced: Approximation

        /// <summary>
        /// Gets a value indicating whether the approximation settings are enabled.
        /// </summary>
        /// <param name="node">The node to get the settings from.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        /// <returns>Whether the approximation parameters are enabled.</returns>
        internal static bool GetIsApproximationEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Approximation switch, cached as bool; same parsing rules as the other enable
                // flags.
                var inCache = Cache.GetValueFromCache("{BB30E58E-9B0E-4832-8736-999C237D1553}", node);
                if (inCache != null)
                {
                    return (bool)inCache;
                }

                var value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{BB30E58E-9B0E-4832-8736-999C237D1553}", node));
                Cache.SetValueInCache("{BB30E58E-9B0E-4832-8736-999C237D1553}", node, value);
                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{BB30E58E-9B0E-4832-8736-999C237D1553}", node));
        }

        /// <summary>
        /// Sets whether the approximation settings are enabled.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetIsApproximationEnabled(CbtNode node, bool value, bool useCache = true)
        {
            // Written as "True" or "False" so the getter's bool.Parse can read it.
            ExternalMenuManager.SetUserValueForProcessor(node, "{BB30E58E-9B0E-4832-8736-999C237D1553}", value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache("{BB30E58E-9B0E-4832-8736-999C237D1553}", node, value);
            }
        }

        /// <summary>
        /// Gets the approximation distance parameter.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">The use cache.</param>
        /// <returns>
        /// The approximation distance parameter
        /// </returns>
        internal static double GetApproximationDistanceParameter(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Read-through lookup for the distance parameter, cached as double.
                var inCache = Cache.GetValueFromCache("{1CD252AC-9286-4228-A9C9-11C706E0DA90}", node);
                if (inCache != null)
                {
                    return (double)inCache;
                }

                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{1CD252AC-9286-4228-A9C9-11C706E0DA90}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{1CD252AC-9286-4228-A9C9-11C706E0DA90}", node, value);
                return value;
            }

            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{1CD252AC-9286-4228-A9C9-11C706E0DA90}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the approximation distance parameter.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetApproximationDistanceParameter(CbtNode node, double value, bool useCache = true)
        {
            // Stored as invariant-culture text, cached as the original double.
            ExternalMenuManager.SetUserValueForProcessor(node, "{1CD252AC-9286-4228-A9C9-11C706E0DA90}", value.ToString(CultureInfo.InvariantCulture));

            if (useCache)
            {
                Cache.SetValueInCache("{1CD252AC-9286-4228-A9C9-11C706E0DA90}", node, value);
            }
        }

        /// <summary>
        /// Gets the approximation orientation parameter.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">The use cache.</param>
        /// <returns>
        /// The approximation orientation parameter
        /// </returns>
        internal static double GetApproximationOrientationParameter(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Read-through lookup for the orientation parameter, cached as double.
                var inCache = Cache.GetValueFromCache("{B8E4ECFF-F657-4CFF-B7C6-A7357910E6D3}", node);
                if (inCache != null)
                {
                    return (double)inCache;
                }

                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{B8E4ECFF-F657-4CFF-B7C6-A7357910E6D3}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{B8E4ECFF-F657-4CFF-B7C6-A7357910E6D3}", node, value);
                return value;
            }

            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{B8E4ECFF-F657-4CFF-B7C6-A7357910E6D3}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the approximation orientation parameter.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetApproximationOrientationParameter(CbtNode node, double value, bool useCache = true)
        {
            // Stored as invariant-culture text, cached as the original double.
            ExternalMenuManager.SetUserValueForProcessor(node, "{B8E4ECFF-F657-4CFF-B7C6-A7357910E6D3}", value.ToString(CultureInfo.InvariantCulture));

            if (useCache)
            {
                Cache.SetValueInCache("{B8E4ECFF-F657-4CFF-B7C6-A7357910E6D3}", node, value);
            }
        }

        /// <summary>
        /// Gets the approximation distance for PTP motion parameter.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">The use cache.</param>
        /// <returns>
        /// The approximation distance for PTP motion parameter
        /// </returns>
        internal static int GetApproximationDistanceForPtpMotionParameter(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // This approximation parameter is an int, unlike the other approximation
                // parameters, so its cache slot must hold a boxed int.
                var inCache = Cache.GetValueFromCache("{D04AE002-A607-4E64-8455-F7A29295989B}", node);
                if (inCache != null)
                {
                    return (int)inCache;
                }

                var value = Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{D04AE002-A607-4E64-8455-F7A29295989B}", node));
                Cache.SetValueInCache("{D04AE002-A607-4E64-8455-F7A29295989B}", node, value);
                return value;
            }

            return Int32.Parse(ExternalMenuManager.GetUserValueForProcessor("{D04AE002-A607-4E64-8455-F7A29295989B}", node));
        }

        /// <summary>
        /// Sets the approximation distance for PTP motion parameter.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetApproximationDistanceForPtpMotionParameter(CbtNode node, int value, bool useCache = true)
        {
            // Written with int.ToString so the getter's Int32.Parse reads it back.
            ExternalMenuManager.SetUserValueForProcessor(node, "{D04AE002-A607-4E64-8455-F7A29295989B}", value.ToString());

            if (useCache)
            {
                Cache.SetValueInCache("{D04AE002-A607-4E64-8455-F7A29295989B}", node, value);
            }
        }

        /// <summary>
        /// Gets the approximation velocity parameter.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="useCache">The use cache.</param>
        /// <returns>
        /// The approximation velocity parameter
        /// </returns>
        internal static double GetApproximationVelocityParameter(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Read-through lookup for the velocity parameter, cached as double.
                var inCache = Cache.GetValueFromCache("{BC607C63-1718-4FD6-98B0-843D26EA3B25}", node);
                if (inCache != null)
                {
                    return (double)inCache;
                }

                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor("{BC607C63-1718-4FD6-98B0-843D26EA3B25}", node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache("{BC607C63-1718-4FD6-98B0-843D26EA3B25}", node, value);
                return value;
            }

            return double.Parse(ExternalMenuManager.GetUserValueForProcessor("{BC607C63-1718-4FD6-98B0-843D26EA3B25}", node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the approximation velocity parameter.
        /// </summary>
        /// <param name="node">The node to set the value to.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="useCache">Indicates whether to use cache for better performance.</param>
        internal static void SetApproximationVelocityParameter(CbtNode node, double value, bool useCache = true)
        {
            // Stored as invariant-culture text, cached as the original double.
            ExternalMenuManager.SetUserValueForProcessor(node, "{BC607C63-1718-4FD6-98B0-843D26EA3B25}", value.ToString(CultureInfo.InvariantCulture));

            if (useCache)
            {
                Cache.SetValueInCache("{BC607C63-1718-4FD6-98B0-843D26EA3B25}", node, value);
            }
        }
        #endregion // Advanced: Approximation
        #endregion // Public Methods

        #region Private Methods

        /// <summary>
        /// Drops every cached entry, so the next read of any setting for any node parses the stored
        /// text again; call it when stored values change without going through these setters with
        /// useCache set.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
        #endregion // Private Methods
    }
}
