using System.Globalization;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Kuka.KukaInlineWelding.Processes.ProcessMenus
{
    /// <summary>
    /// Typed accessors for the arc start and arc end settings of the "PM_" menu, each keyed by its
    /// own GUID and stored per node as a string by ExternalMenuManager.
    /// </summary>
    internal static class KukaInlineWeldingArcStartEndData
    {
        /// <summary>
        /// One cache shared by every getter and setter in this class; values are stored already
        /// converted (string or double), so a getter casts back to the same type it cached.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// The menu id used by IsLoaded and IsOverridden is "PM_" plus this code; the GUIDs below
        /// address the single values inside that menu.
        /// </summary>
        private const string code = "KukaInlineWeldingArcStartEndData_SB6JF8LW";
        private const string arcStartDataTypeCommandGuid = "{CCA862B8-3328-4A28-83A0-5B8425327B51}";
        private const string arcStartWeldVoltageGuid = "{1CA56503-580C-4F90-ABD0-686FE6FE4783}";
        private const string arcStartWireVelocityGuid = "{D57BA7E5-BAF3-4A94-84DA-34D42B7F147D}";
        private const string arcStartTimeGuid = "{9E0CA769-0787-4B1C-8025-6C09459B4417}";
        private const string arcStartPreGasTimeGuid = "{2A33B1EA-6CD0-42B3-859F-2A39AADA8D7E}";
        private const string arcEndDataTypeCommandGuid = "{AF079792-FBD6-48ED-9C44-233F59C77E59}";
        private const string arcEndWeldVoltageGuid = "{4F4931ED-593B-459B-8A4E-CD38A6DECA4A}";
        private const string arcEndWireVelocityGuid = "{9C54A06D-4870-405D-8130-B6C09A6784AC}";
        private const string arcEndTimeGuid = "{820CD738-40AE-40AD-818D-6272B3A4D686}";
        private const string arcEndBurnbackTimeGuid = "{BC0D30D5-FCE7-42DD-80B5-60D243DAF4BC}";

        /// <summary>
        /// True when the menu with this code is loaded for the node; the getters below do not check
        /// this themselves.
        /// </summary>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("PM_" + code, node);
        }

        /// <summary>
        /// True when the node overrides the menu instead of taking it unchanged.
        /// </summary>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("PM_" + code, node);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcStartDataTypeCommand"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static string GetArcStartDataTypeCommand(CbtNode node, bool useCache = true)
        {
            // A null read from the cache is treated as a miss, so a stored value of null is
            // fetched again from the menu on every call.
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcStartDataTypeCommandGuid, node);
                if (result != null)
                    return (string)result;
                // Read from the menu on a miss and cache the result, so later calls for the same
                // node skip ExternalMenuManager until ClearCache runs.
                var value = ExternalMenuManager.GetUserValueForProcessor(arcStartDataTypeCommandGuid, node);
                Cache.SetValueInCache(arcStartDataTypeCommandGuid, node, value);
                return value;
            }
            // Bypasses the cache entirely and also leaves it untouched, so a stale cached value
            // stays for later calls that use the cache.
            return ExternalMenuManager.GetUserValueForProcessor(arcStartDataTypeCommandGuid, node);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcStartDataTypeCommand"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcStartDataTypeCommand(CbtNode node, string value, bool useCache = true)
        {
            // The menu is written first and the cache second, so if the write throws the cache
            // keeps its old value.
            ExternalMenuManager.SetUserValueForProcessor(node, arcStartDataTypeCommandGuid, value);
            if (useCache)
                Cache.SetValueInCache(arcStartDataTypeCommandGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcStartWeldVoltage"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetArcStartWeldVoltage(CbtNode node, bool useCache = true)
        {
            // Cached entries for this GUID are always stored as double by this class, so the
            // unboxing cast matches; storing another type under the same GUID would make this cast
            // throw.
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcStartWeldVoltageGuid, node);
                if (result != null)
                    return (double)result;
                // double.Parse uses the invariant culture, and so does value.ToString in the
                // setter, so the stored text reads back the same under any culture; an empty or
                // non-numeric value throws FormatException and nothing is cached.
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcStartWeldVoltageGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(arcStartWeldVoltageGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcStartWeldVoltageGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcStartWeldVoltage"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcStartWeldVoltage(CbtNode node, double value, bool useCache = true)
        {
            // The value is saved as invariant-culture text, for example 21.5 is written as "21.5"
            // even under a culture with a comma separator.
            ExternalMenuManager.SetUserValueForProcessor(node, arcStartWeldVoltageGuid, value.ToString(CultureInfo.InvariantCulture));
            // With useCache false the menu is updated but a value cached earlier is left as it
            // was, so a later cached read can return the old number.
            if (useCache)
                Cache.SetValueInCache(arcStartWeldVoltageGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcStartWireVelocity"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetArcStartWireVelocity(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcStartWireVelocityGuid, node);
                if (result != null)
                    return (double)result;
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcStartWireVelocityGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(arcStartWireVelocityGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcStartWireVelocityGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcStartWireVelocity"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcStartWireVelocity(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, arcStartWireVelocityGuid, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache(arcStartWireVelocityGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcStartTime"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetArcStartTime(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcStartTimeGuid, node);
                if (result != null)
                    return (double)result;
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcStartTimeGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(arcStartTimeGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcStartTimeGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcStartTime"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcStartTime(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, arcStartTimeGuid, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache(arcStartTimeGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcStartPreGasTime"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetArcStartPreGasTime(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcStartPreGasTimeGuid, node);
                if (result != null)
                    return (double)result;
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcStartPreGasTimeGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(arcStartPreGasTimeGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcStartPreGasTimeGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcStartPreGasTime"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcStartPreGasTime(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, arcStartPreGasTimeGuid, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache(arcStartPreGasTimeGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcEndDataTypeCommand"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static string GetArcEndDataTypeCommand(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcEndDataTypeCommandGuid, node);
                if (result != null)
                    return (string)result;
                var value = ExternalMenuManager.GetUserValueForProcessor(arcEndDataTypeCommandGuid, node);
                Cache.SetValueInCache(arcEndDataTypeCommandGuid, node, value);
                return value;
            }
            return ExternalMenuManager.GetUserValueForProcessor(arcEndDataTypeCommandGuid, node);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcEndDataTypeCommand"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcEndDataTypeCommand(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, arcEndDataTypeCommandGuid, value);
            if (useCache)
                Cache.SetValueInCache(arcEndDataTypeCommandGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcEndWeldVoltage"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetArcEndWeldVoltage(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcEndWeldVoltageGuid, node);
                if (result != null)
                    return (double)result;
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcEndWeldVoltageGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(arcEndWeldVoltageGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcEndWeldVoltageGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcEndWeldVoltage"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcEndWeldVoltage(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, arcEndWeldVoltageGuid, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache(arcEndWeldVoltageGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcEndWireVelocity"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetArcEndWireVelocity(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcEndWireVelocityGuid, node);
                if (result != null)
                    return (double)result;
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcEndWireVelocityGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(arcEndWireVelocityGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcEndWireVelocityGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcEndWireVelocity"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcEndWireVelocity(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, arcEndWireVelocityGuid, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache(arcEndWireVelocityGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcEndTime"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetArcEndTime(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcEndTimeGuid, node);
                if (result != null)
                    return (double)result;
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcEndTimeGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(arcEndTimeGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcEndTimeGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcEndTime"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcEndTime(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, arcEndTimeGuid, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache(arcEndTimeGuid, node, value);
        }

        /// <summary>
        /// Gets the value of property "KukaInlineWeldingArcEndBurnbackTime"
        /// </summary>
        /// <param name="node">SMS node where the value comes from.</param>
        /// <param name="useCache">Whether to use cache.</param>
        /// <return> value</return>
        internal static double GetArcEndBurnbackTime(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var result = Cache.GetValueFromCache(arcEndBurnbackTimeGuid, node);
                if (result != null)
                    return (double)result;
                var value = double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcEndBurnbackTimeGuid, node), CultureInfo.InvariantCulture);
                Cache.SetValueInCache(arcEndBurnbackTimeGuid, node, value);
                return value;
            }
            return double.Parse(ExternalMenuManager.GetUserValueForProcessor(arcEndBurnbackTimeGuid, node), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value of property "KukaInlineWeldingArcEndBurnbackTime"
        /// </summary>
        /// <param name="node">SMS node where to set the value.</param>
        /// <param name="value">The value</param>
        /// <param name="useCache">Whether to use cache.</param>
        internal static void SetArcEndBurnbackTime(CbtNode node, double value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, arcEndBurnbackTimeGuid, value.ToString(CultureInfo.InvariantCulture));
            if (useCache)
                Cache.SetValueInCache(arcEndBurnbackTimeGuid, node, value);
        }

        /// <summary>
        /// Drops every cached value of this class for all nodes; needed after menu values change by
        /// any route other than these setters.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
