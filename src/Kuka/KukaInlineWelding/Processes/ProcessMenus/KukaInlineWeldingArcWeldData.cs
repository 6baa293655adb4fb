using System;
using System.Globalization;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Kuka.KukaInlineWelding.Processes.ProcessMenus
{
    /// <summary>
    /// Typed accessors for the weld settings of the "PM_" menu (weld speed, voltage, wire feed,
    /// weave figure, length, amplitude and plane), each keyed by its own GUID, with one shared
    /// per-node cache.
    /// </summary>
    internal static class KukaInlineWeldingArcWeldData
    {
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// The menu id used by IsLoaded and IsOverridden is "PM_" plus this code.
        /// </summary>
        private const string code = "KukaInlineWeldingArcWeldData_N2CK3N6F";
        private const string arcWeldDataTypeCommandGuid = "{909AD748-6063-455A-A8E3-C62E98366474}";
        private const string arcWeldVelocityGuid = "{9FC723F5-C8DA-4736-9678-913847395B85}";
        private const string arcWeldVoltageGuid = "{3D37E39A-583F-47E9-9DCA-B40C398078F7}";
        private const string arcWeldWireVelocityGuid = "{27755CC6-B581-4513-A8ED-B6BAD813633C}";
        private const string weaveFigureGuid = "{3B40D1E9-A6D3-4B6B-BAA1-0D7049DC7CC5}";
        private const string weaveLengthGuid = "{7CC67D79-CF5D-4A94-864B-F28D7E6B4401}";
        private const string weaveAmplitudeGuid = "{8A61D2A7-1424-4C2B-A6F9-76C75D617D1E}";
        private const string weavePlaneGuid = "{7CEBAAAB-2472-4EE4-ABF0-BDEB1A581C2E}";

        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("PM_" + code, node);
        }

        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("PM_" + code, node);
        }
        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcWeldDataTypeCommand"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static string GetArcWeldDataTypeCommand(CbtNode node, bool useCache = true)
        {
            // A null cache result counts as a miss, so a null string from the menu is fetched
            // again on each call.
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcWeldDataTypeCommandGuid, node);
                if (result != null)
                    return (string)result;
                var value = ExternalMenuManager.GetUserValueForProcessor(arcWeldDataTypeCommandGuid, node);
                Cache.SetValueInCache(arcWeldDataTypeCommandGuid, node, value);
                return value;
            }
            return ExternalMenuManager.GetUserValueForProcessor(arcWeldDataTypeCommandGuid, node);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcWeldDataTypeCommand"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcWeldDataTypeCommand(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, arcWeldDataTypeCommandGuid, value);
            if (useCache)
                Cache.SetValueInCache(arcWeldDataTypeCommandGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcWeldVelocity"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetArcWeldVelocity(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcWeldVelocityGuid, node);
                if (result != null)
                    return (double)result;
                // double.Parse uses the invariant culture, matching value.ToString in the setter;
                // an empty or non-numeric value throws and nothing is cached.
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcWeldVelocityGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(arcWeldVelocityGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcWeldVelocityGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcWeldVelocity"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcWeldVelocity(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, arcWeldVelocityGuid, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache(arcWeldVelocityGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcWeldVoltage"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetArcWeldVoltage(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcWeldVoltageGuid, node);
                if (result != null)
                    return (double)result;
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcWeldVoltageGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(arcWeldVoltageGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcWeldVoltageGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcWeldVoltage"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcWeldVoltage(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, arcWeldVoltageGuid, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache(arcWeldVoltageGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcWeldWireVelocity"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetArcWeldWireVelocity(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcWeldWireVelocityGuid, node);
                if (result != null)
                    return (double)result;
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcWeldWireVelocityGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(arcWeldWireVelocityGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcWeldWireVelocityGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcWeldWireVelocity"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcWeldWireVelocity(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, arcWeldWireVelocityGuid, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache(arcWeldWireVelocityGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingWeaveFigure"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static int GetWeaveFigure(CbtNode node, bool useCache = true)
        {
            // The weave figure is kept as an int in the cache, so the cast here depends on
            // SetWeaveFigure converting before caching.
            if (useCache)
            {
                var result = Cache.GetValueFromCache(weaveFigureGuid, node);
                if (result != null)
                    return (int)result;
                // int.Parse throws on empty or non-integer text such as "1.5", and nothing is
                // cached then.
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(weaveFigureGuid, node));
                Cache.SetValueInCache(weaveFigureGuid, node, value);
                return value;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(weaveFigureGuid, node));
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingWeaveFigure"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetWeaveFigure(CbtNode node, string value, bool useCache = true)
        {
            // Takes the figure as text and stores it unchanged; it is converted only for the
            // cache.
            ExternalMenuManager.SetUserValueForProcessor(node, weaveFigureGuid, value);
            if (useCache)
            {
                // Converted so the cache holds an int, as GetWeaveFigure casts to int; a
                // non-numeric value throws here after the menu was already written, leaving the
                // cache unchanged. Convert.ToInt32 turns null into 0.
                var setValue = Convert.ToInt32(value);
                Cache.SetValueInCache(weaveFigureGuid, node, setValue);
            }
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingWeaveLength"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetWeaveLength(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(weaveLengthGuid, node);
                if (result != null)
                    return (double)result;
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(weaveLengthGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(weaveLengthGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(weaveLengthGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingWeaveLength"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetWeaveLength(CbtNode node, double value, bool useCache = true)
        {
            // Stored as invariant-culture text, read back by double.Parse under any culture.
            ExternalMenuManager.SetUserValueForProcessor(node, weaveLengthGuid, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache(weaveLengthGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingWeaveAmplitude"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetWeaveAmplitude(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(weaveAmplitudeGuid, node);
                if (result != null)
                    return (double)result;
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(weaveAmplitudeGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(weaveAmplitudeGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(weaveAmplitudeGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingWeaveAmplitude"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetWeaveAmplitude(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, weaveAmplitudeGuid, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache(weaveAmplitudeGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingWeavePlane"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetWeavePlane(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(weavePlaneGuid, node);
                if (result != null)
                    return (double)result;
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(weavePlaneGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(weavePlaneGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(weavePlaneGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingWeavePlane"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetWeavePlane(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, weavePlaneGuid, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache(weavePlaneGuid, node, value);
        }


        /// <summary>
        /// Drops every cached weld value for all nodes; call it after the menu values change
        /// outside these setters.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
