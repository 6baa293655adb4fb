using System;
using System.Globalization;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Kuka.KukaInline.DeviceMenus.MotionSettings
{
    /// <summary>
    /// Values of the positioning type lists, by list index (0 Exact, 1 Continuous).
    /// </summary>
    internal static class PositioningType
    {
        internal const int Cp = 1;
    }

    /// <summary>
    /// Holder of the motion settings list values the inline posts compare against.
    /// </summary>
    internal static class MotionSettings
    {
        /// <summary>
        /// Values of OrientationControlType, by list index (0 Off, 1 Variable, 2 Joint).
        /// </summary>
        internal static class OrientationControlType
        {
            internal const int Var = 1;
            internal const int Joint = 2;
        }
    }

    /// <summary>
    /// Helper class for the KUKA inline form motion settings (device menu "KukaInlineMotionSettings"):
    /// the values each PTP (PDAT) and LIN / CIRC (LDAT) declaration carries.
    /// </summary>
    internal static class KukaInlineMotionSettings
    {
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Values of LinearPositioningType, by list index.
        /// </summary>
        internal static class LinearPositioningType
        {
            internal const int RelativeCoordinated = PositioningType.Cp;
        }

        internal static int GetJointPositioningType(CbtNode node, bool useCache = true) => Get("{8B930718-5D33-4733-A6AA-71C1B8463E43}", node, useCache, int.Parse);

        internal static int GetLinearPositioningType(CbtNode node, bool useCache = true) => Get("{7739DCA6-E007-4412-95CF-E18144D9F373}", node, useCache, int.Parse);

        /// <summary>PTP velocity, in percent.</summary>
        internal static int GetJointAxisVelocityForJointMove(CbtNode node, bool useCache = true) => Get("{A03D4527-DD29-473B-B981-1457B799E126}", node, useCache, int.Parse);

        /// <summary>PTP acceleration, in percent.</summary>
        internal static int GetJointAxisAccelerationForJointMove(CbtNode node, bool useCache = true) => Get("{26D966B6-710E-4909-B69E-C9D4AAABDB13}", node, useCache, int.Parse);

        /// <summary>PTP approximation distance, in mm.</summary>
        internal static int GetApproximationDistanceForJointMove(CbtNode node, bool useCache = true) => Get("{71DAFBD7-B026-41A4-B991-812DFED89CCE}", node, useCache, int.Parse);

        /// <summary>LIN / CIRC path acceleration.</summary>
        internal static double GetTcpPathAcceleration(CbtNode node, bool useCache = true) => Get("{F637BA55-2592-464A-8B80-C570819DDCB4}", node, useCache, ParseDouble);

        /// <summary>LIN / CIRC approximation distance, in mm.</summary>
        internal static double GetApproximationDistanceForLinearAndCircularMove(CbtNode node, bool useCache = true) => Get("{3410FBD3-1675-4998-832E-D802C40E67BC}", node, useCache, ParseDouble);

        /// <summary>LIN / CIRC axis velocity, in percent.</summary>
        internal static int GetJointAxisVelocityForLinearAndCircularMove(CbtNode node, bool useCache = true) => Get("{F6EE10D1-9889-4DEB-9CC8-A10502BE7C78}", node, useCache, int.Parse);

        /// <summary>LIN / CIRC axis acceleration, in percent.</summary>
        internal static int GetJointAxisAccelerationForLinearAndCircularMove(CbtNode node, bool useCache = true) => Get("{D20FA193-9AF1-44C5-B9E1-79FFCB5F3779}", node, useCache, int.Parse);

        internal static int GetOrientationControlTypeForLinearAndCircularMove(CbtNode node, bool useCache = true) => Get("{D4367BE7-E84C-4CC1-8657-05E726A3A2BF}", node, useCache, int.Parse);

        private static double ParseDouble(string value) => double.Parse(value, CultureInfo.InvariantCulture);

        /// <summary>
        /// The parsed value of the field for the node, from the cache when asked and already read.
        /// </summary>
        private static T Get<T>(string guid, CbtNode node, bool useCache, Func<string, T> parse)
        {
            var cached = useCache ? Cache.GetValueFromCache(guid, node) : null;
            if (cached != null) return (T)cached;
            var value = parse(ExternalMenuManager.GetUserValueForProcessor(guid, node));
            if (useCache) Cache.SetValueInCache(guid, node, value);
            return value;
        }
    }
}
