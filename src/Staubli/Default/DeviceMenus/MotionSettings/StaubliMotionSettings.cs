/*
 * Reads the Staubli motion settings menu for a tree node. Twenty getters, one per menu parameter
 * id, cover the acceleration, speed, deceleration, blending flag and leave and reach distances of
 * linear, circular and joint moves, plus the TCP translational and rotational limits. Each getter
 * hands its id to GetDouble or GetBool. These parse the menu's text and share one cache keyed by
 * id and node. IsLoaded tells whether the menu is present on the node.
 */
using System.Globalization;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Staubli.Default.DeviceMenus.MotionSettings
{
    /// <summary>
    /// Provides method for Generated External Menu K3T8QW2N of menuType: MotionSettings of Processor: Staubli.
    /// Speeds, accelerations and decelerations are in % of the nominal values, distances in mm.
    /// </summary>
    internal static class StaubliMotionSettings
    {
        /// <summary>
        /// Represents a caching layer for the values of the menu
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Checks by the menu's generated name, not by a parameter id.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("DM_StaubliMotionSettings_K3T8QW2N", node);
        }

        /// <summary>
        /// The getters differ only in their parameter id and in whether the value is parsed as a
        /// number or a flag. A new setting needs only a new line with its id and the matching
        /// helper.
        /// </summary>
        internal static double GetLinearMotionJointAcceleration(CbtNode node, bool useCache = true) => GetDouble("{BA7433EA-CF10-4CC7-96A1-2EE006C9A1F5}", node, useCache);
        internal static double GetLinearMotionMaximumJointSpeed(CbtNode node, bool useCache = true) => GetDouble("{8F89C50C-6DFE-4E0B-A2CC-6DDB75F2B2DA}", node, useCache);
        internal static double GetLinearMotionJointDeceleration(CbtNode node, bool useCache = true) => GetDouble("{46FD18F1-B9A4-45C3-A825-67675F2194A4}", node, useCache);
        /// <summary>
        /// Flags and numbers sit in the same cache, keyed by id and node.
        /// </summary>
        internal static bool GetIsLinearMotionBlendingEnabled(CbtNode node, bool useCache = true) => GetBool("{722C564F-9AEE-4829-B70E-74F0F504331A}", node, useCache);
        internal static double GetLinearMotionLeaveDistance(CbtNode node, bool useCache = true) => GetDouble("{342A5140-2626-4246-AD59-CF87C798FDDB}", node, useCache);
        internal static double GetLinearMotionReachDistance(CbtNode node, bool useCache = true) => GetDouble("{752F1BCF-6A54-43A4-ACEC-DAF532AA0286}", node, useCache);
        internal static double GetCircularMotionJointAcceleration(CbtNode node, bool useCache = true) => GetDouble("{BB0A81C1-AF02-4622-8F6B-89D9238D0DA2}", node, useCache);
        internal static double GetCircularMotionJointMaximumSpeed(CbtNode node, bool useCache = true) => GetDouble("{856B5A6C-E7CA-466D-B1C7-90F6C0A95FDE}", node, useCache);
        internal static double GetCircularMotionJointDeceleration(CbtNode node, bool useCache = true) => GetDouble("{D7FD7200-B0EF-4951-B903-03D1B769D7A4}", node, useCache);
        internal static bool GetIsCircularMotionBlendingEnabled(CbtNode node, bool useCache = true) => GetBool("{5F25BA3D-9F13-477B-B645-90C88DF4971D}", node, useCache);
        internal static double GetCircularMotionLeaveDistance(CbtNode node, bool useCache = true) => GetDouble("{1D085070-3501-4A6A-9639-5A779464E2B4}", node, useCache);
        internal static double GetCircularMotionReachDistance(CbtNode node, bool useCache = true) => GetDouble("{B03081A6-1AF1-46AB-8C74-8E83A51098C2}", node, useCache);
        internal static double GetJointMotionAcceleration(CbtNode node, bool useCache = true) => GetDouble("{D032F2D3-8E7F-423C-9E0A-7F6236E5D0E4}", node, useCache);
        internal static double GetJointMotionMaximumSpeed(CbtNode node, bool useCache = true) => GetDouble("{A897B274-6E6B-4458-A0C1-B7AFE39DBCBD}", node, useCache);
        internal static double GetJointMotionDeceleration(CbtNode node, bool useCache = true) => GetDouble("{1622597B-6F78-4A3B-A2B5-6D722663E33E}", node, useCache);
        internal static bool GetIsJointMotionBlendingEnabled(CbtNode node, bool useCache = true) => GetBool("{A2ECA8DF-CBE6-42B0-8E2D-0F8284F366BA}", node, useCache);
        internal static double GetJointMotionLeaveDistance(CbtNode node, bool useCache = true) => GetDouble("{95FB5869-B390-4481-87EF-D8BB7FDE0D8E}", node, useCache);
        internal static double GetJointMotionReachDistance(CbtNode node, bool useCache = true) => GetDouble("{083D21ED-D990-47C3-AF81-3DDDF29725D2}", node, useCache);
        internal static double GetMaximumTranslationalVelocityOfTcp(CbtNode node, bool useCache = true) => GetDouble("{D9260847-487B-4FAF-BA3E-3DF278ACA259}", node, useCache);
        internal static double GetMaximumRotationalVelocityOfTcp(CbtNode node, bool useCache = true) => GetDouble("{E015D20D-389F-4E84-80E8-A2A3D47C3D02}", node, useCache);

        /// <summary>
        /// Menu values are stored as invariant text; a cached value is reused until ClearCache.
        /// </summary>
        private static double GetDouble(string uuid, CbtNode node, bool useCache)
        {
            // The type pattern treats a missing entry and an entry of another type alike as a
            // miss. The value is then reparsed and overwritten rather than cast.
            if (useCache && Cache.GetValueFromCache(uuid, node) is double cached)
            {
                return cached;
            }

            // The invariant culture reads a point as the decimal separator whatever the machine's
            // culture, so "12.5" is 12.5 everywhere. Empty text throws FormatException.
            var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(uuid, node), CultureInfo.InvariantCulture);
            // Without the cache, the parsed value is returned but not stored, so any earlier
            // cached value stays as it was.
            if (useCache)
            {
                Cache.SetValueInCache(uuid, node, value);
            }

            return value;
        }

        private static bool GetBool(string uuid, CbtNode node, bool useCache)
        {
            // Same pattern as GetDouble: only a cached bool counts as a hit.
            if (useCache && Cache.GetValueFromCache(uuid, node) is bool cached)
            {
                return cached;
            }

            // bool.Parse takes "true" or "false" in any letter case, trimmed, and throws
            // FormatException on anything else, such as "1".
            var value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor(uuid, node));
            if (useCache)
            {
                Cache.SetValueInCache(uuid, node, value);
            }

            return value;
        }
    }
}
