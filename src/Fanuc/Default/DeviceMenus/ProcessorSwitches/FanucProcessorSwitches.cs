using System;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.ApplicationLayer.ExternalMenu.Model;

namespace Raltevio.Processor.Fanuc.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Typed accessors for the Fanuc ProcessorSwitches external menu, with a shared cache keyed by
    /// parameter id and node.
    /// </summary>
    static class FanucProcessorSwitches
    {
        /// <summary>
        /// Static and shared by every caller, so values stay cached across nodes and runs until
        /// ClearCache is called.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Check if this external menu is already loaded for the given node.
        /// </summary>
        /// <returns>Return <c>true</c> if this external menu is already loaded for the given node.</returns>
        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded("DM_ProcessorSwitchesFanuc_4A603F2F", node);
        }

        /// <summary>
        /// Check if this external menu has overridden its parent.
        /// </summary>
        /// <returns>Return <c>true</c> if this external menu has been overridden by another one.</returns>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("DM_ProcessorSwitchesFanuc_4A603F2F", node);
        }

        /// <summary>
        /// Gets the value of Maximum Line Per File which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to read the menu value</param>
        /// <param name="useCache">indicates if the value has to be read from the cache</param>
        /// <returns>the value of Maximum Line Per File</returns>
        internal static int GetMaximumLinePerFile(CbtNode node, bool useCache = true)
        {
            // A cached null counts as a miss, so a value is read from the menu and cached on the
            // first call for each node.
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{187B5FC1-681C-49AD-B04A-8765A9E02256}", node);
                if (value != null)
                    return (int)value;

                // int.Parse throws if the stored text is empty or not an integer; nothing is
                // cached in that case.
                var realValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{187B5FC1-681C-49AD-B04A-8765A9E02256}", node));
                Cache.SetValueInCache("{187B5FC1-681C-49AD-B04A-8765A9E02256}", node, realValue);
                return realValue;
            }
            // With the cache bypassed the menu is read every time, and the cache is left
            // untouched.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{187B5FC1-681C-49AD-B04A-8765A9E02256}", node));
        }

        /// <summary>
        /// Gets the value of Minimum Tool Number which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to read the menu value</param>
        /// <param name="useCache">indicates if the value has to be read from the cache</param>
        /// <returns>the value of Minimum Tool Number</returns>
        internal static int GetMinimumToolNumber(CbtNode node, bool useCache = true)
        {
            // Same read-through caching as GetMaximumLinePerFile, under this parameter's id.
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{D087548C-885B-4C86-B50F-7E34FE23BD1D}", node);
                if (value != null)
                    return (int)value;

                var realValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D087548C-885B-4C86-B50F-7E34FE23BD1D}", node));
                Cache.SetValueInCache("{D087548C-885B-4C86-B50F-7E34FE23BD1D}", node, realValue);
                return realValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{D087548C-885B-4C86-B50F-7E34FE23BD1D}", node));
        }

        /// <summary>
        /// Gets the value of Maximum Tool Number which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to read the menu value</param>
        /// <param name="useCache">indicates if the value has to be read from the cache</param>
        /// <returns>the value of Maximum Tool Number</returns>
        internal static int GetMaximumToolNumber(CbtNode node, bool useCache = true)
        {
            // Same read-through caching; the shown code does not check that this value is at least
            // the minimum tool number.
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{AAC384A1-57C7-4EE7-88FB-2A2E3AD6AA3C}", node);
                if (value != null)
                    return (int)value;

                var realValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{AAC384A1-57C7-4EE7-88FB-2A2E3AD6AA3C}", node));
                Cache.SetValueInCache("{AAC384A1-57C7-4EE7-88FB-2A2E3AD6AA3C}", node, realValue);
                return realValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{AAC384A1-57C7-4EE7-88FB-2A2E3AD6AA3C}", node));
        }

        /// <summary>
        /// Gets the value of Feed Output Type which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to read the menu value</param>
        /// <param name="useCache">indicates if the value has to be read from the cache</param>
        /// <returns>the value of Feed Output Type</returns>
        internal static int GetFeedOutputType(CbtNode node, bool useCache = true)
        {
            // The stored value is the list index: 0 by value, 1 by register, as listed in the view
            // model.
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{7C243AD7-9AFF-4C07-9BA7-5D90A423967E}", node);
                if (value != null)
                    return (int)value;

                var realValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7C243AD7-9AFF-4C07-9BA7-5D90A423967E}", node));
                Cache.SetValueInCache("{7C243AD7-9AFF-4C07-9BA7-5D90A423967E}", node, realValue);
                return realValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{7C243AD7-9AFF-4C07-9BA7-5D90A423967E}", node));
        }

        /// <summary>
        /// Gets the value of User Frame Output Type which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to read the menu value</param>
        /// <param name="useCache">indicates if the value has to be read from the cache</param>
        /// <returns>the value of User Frame Output Type</returns>
        internal static int GetUserFrameOutputType(CbtNode node, bool useCache = true)
        {
            // Stored index: 0 disable, 1 by register, 2 by value.
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{1F535CD5-8BB2-41A1-8F43-B6726D7886F5}", node);
                if (value != null)
                    return (int)value;

                var realValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{1F535CD5-8BB2-41A1-8F43-B6726D7886F5}", node));
                Cache.SetValueInCache("{1F535CD5-8BB2-41A1-8F43-B6726D7886F5}", node, realValue);
                return realValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{1F535CD5-8BB2-41A1-8F43-B6726D7886F5}", node));
        }

        /// <summary>
        /// Gets the value of Tool Frame Output Type which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to read the menu value</param>
        /// <param name="useCache">indicates if the value has to be read from the cache</param>
        /// <returns>the value of Tool Frame Output Type</returns>
        internal static int GetToolFrameOutputType(CbtNode node, bool useCache = true)
        {
            // Stored index: 0 disable, 1 by register, 2 by value.
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{DD5DAA02-ED51-4FE6-8131-A757867CBFA9}", node);
                if (value != null)
                    return (int)value;

                var realValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{DD5DAA02-ED51-4FE6-8131-A757867CBFA9}", node));
                Cache.SetValueInCache("{DD5DAA02-ED51-4FE6-8131-A757867CBFA9}", node, realValue);
                return realValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{DD5DAA02-ED51-4FE6-8131-A757867CBFA9}", node));
        }

        /// <summary>
        /// Gets the value of User Frame Register Number which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to read the menu value</param>
        /// <param name="useCache">indicates if the value has to be read from the cache</param>
        /// <returns>the value of User Frame Register Number</returns>
        internal static int GetUserFrameRegisterNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{B61A5F22-6409-4E8E-8849-AEBEA57DB62F}", node);
                if (value != null)
                    return (int)value;

                var realValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{B61A5F22-6409-4E8E-8849-AEBEA57DB62F}", node));
                Cache.SetValueInCache("{B61A5F22-6409-4E8E-8849-AEBEA57DB62F}", node, realValue);
                return realValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{B61A5F22-6409-4E8E-8849-AEBEA57DB62F}", node));
        }

        /// <summary>
        /// Gets the value of Tool Frame Register Number which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to read the menu value</param>
        /// <param name="useCache">indicates if the value has to be read from the cache</param>
        /// <returns>the value of Tool Frame Register Number</returns>
        internal static int GetToolFrameRegisterNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{EB8A4789-433F-40E7-A1A1-174B06B1A693}", node);
                if (value != null)
                    return (int)value;

                var realValue = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{EB8A4789-433F-40E7-A1A1-174B06B1A693}", node));
                Cache.SetValueInCache("{EB8A4789-433F-40E7-A1A1-174B06B1A693}", node, realValue);
                return realValue;
            }
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{EB8A4789-433F-40E7-A1A1-174B06B1A693}", node));
        }

        /// <summary>
        /// Gets the value of Is User Frame Output As Comment which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to read the menu value</param>
        /// <param name="useCache">indicates if the value has to be read from the cache</param>
        /// <returns>the value of Is User Frame Output As Comment</returns>
        internal static bool GetIsUserFrameOutputAsComment(CbtNode node, bool useCache = true)
        {
            // bool.Parse accepts only "True" or "False" in any case, which matches what
            // bool.ToString writes in the setter.
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{F29BCD5A-DB0C-4594-8E79-AA6588615E95}", node);
                if (value != null)
                    return (bool)value;

                // A text other than true or false throws here, and nothing is cached.
                var realValue = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{F29BCD5A-DB0C-4594-8E79-AA6588615E95}", node));
                Cache.SetValueInCache("{F29BCD5A-DB0C-4594-8E79-AA6588615E95}", node, realValue);
                return realValue;
            }
            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{F29BCD5A-DB0C-4594-8E79-AA6588615E95}", node));
        }

        /// <summary>
        /// Gets the value of Is Tool Frame Output As Comment which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to read the menu value</param>
        /// <param name="useCache">indicates if the value has to be read from the cache</param>
        /// <returns>the value of Is Tool Frame Output As Comment</returns>
        internal static bool GetIsToolFrameOutputAsComment(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object value = Cache.GetValueFromCache("{BC2F16F9-04F9-40C5-81C8-7FA048C014A3}", node);
                if (value != null)
                    return (bool)value;

                var realValue = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{BC2F16F9-04F9-40C5-81C8-7FA048C014A3}", node));
                Cache.SetValueInCache("{BC2F16F9-04F9-40C5-81C8-7FA048C014A3}", node, realValue);
                return realValue;
            }
            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{BC2F16F9-04F9-40C5-81C8-7FA048C014A3}", node));
        }

        /// <summary>
        /// Sets the value of Maximum Line Per File which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to set the menu value</param>
        /// <param name="value">the value to set</param>
        /// <param name="useCache">indicates if the value has to be stored in the cache</param>
        internal static void SetMaximumLinePerFile(CbtNode node, int value, bool useCache = true)
        {
            // The menu is written first; the cache is only updated after that write has returned.
            ExternalMenuManager.SetUserValueForProcessor(node, "{187B5FC1-681C-49AD-B04A-8765A9E02256}", value.ToString());
            // Passing useCache false leaves any earlier cached value in place, so later cached
            // reads can return the old value.
            if (useCache)
                Cache.SetValueInCache("{187B5FC1-681C-49AD-B04A-8765A9E02256}", node, value);
        }

        /// <summary>
        /// Sets the value of Minimum Tool Number which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to set the menu value</param>
        /// <param name="value">the value to set</param>
        /// <param name="useCache">indicates if the value has to be stored in the cache</param>
        internal static void SetMinimumToolNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{D087548C-885B-4C86-B50F-7E34FE23BD1D}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{D087548C-885B-4C86-B50F-7E34FE23BD1D}", node, value);
        }

        /// <summary>
        /// Sets the value of Maximum Tool Number which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to set the menu value</param>
        /// <param name="value">the value to set</param>
        /// <param name="useCache">indicates if the value has to be stored in the cache</param>
        internal static void SetMaximumToolNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{AAC384A1-57C7-4EE7-88FB-2A2E3AD6AA3C}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{AAC384A1-57C7-4EE7-88FB-2A2E3AD6AA3C}", node, value);
        }

        /// <summary>
        /// Sets the value of Feed Output Type which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to set the menu value</param>
        /// <param name="value">the value to set</param>
        /// <param name="useCache">indicates if the value has to be stored in the cache</param>
        internal static void SetFeedOutputType(CbtNode node, string value, bool useCache = true)
        {
            // The list setters take the index as text and store it unchanged in the menu.
            ExternalMenuManager.SetUserValueForProcessor(node, "{7C243AD7-9AFF-4C07-9BA7-5D90A423967E}", value);
            if (useCache)
            {
                // Convert.ToInt32 turns null into 0 and throws on other non-numeric text, after
                // the menu has already been written.
                var valueToStore = Convert.ToInt32(value);
                Cache.SetValueInCache("{7C243AD7-9AFF-4C07-9BA7-5D90A423967E}", node, valueToStore);
            }
        }

        /// <summary>
        /// Sets the value of User Frame Output Type which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to set the menu value</param>
        /// <param name="value">the value to set</param>
        /// <param name="useCache">indicates if the value has to be stored in the cache</param>
        internal static void SetUserFrameOutputType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{1F535CD5-8BB2-41A1-8F43-B6726D7886F5}", value);
            if (useCache)
            {
                var valueToStore = Convert.ToInt32(value);
                Cache.SetValueInCache("{1F535CD5-8BB2-41A1-8F43-B6726D7886F5}", node, valueToStore);
            }
        }

        /// <summary>
        /// Sets the value of Tool Frame Output Type which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to set the menu value</param>
        /// <param name="value">the value to set</param>
        /// <param name="useCache">indicates if the value has to be stored in the cache</param>
        internal static void SetToolFrameOutputType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{DD5DAA02-ED51-4FE6-8131-A757867CBFA9}", value);
            if (useCache)
            {
                var valueToStore = Convert.ToInt32(value);
                Cache.SetValueInCache("{DD5DAA02-ED51-4FE6-8131-A757867CBFA9}", node, valueToStore);
            }
        }

        /// <summary>
        /// Sets the value of User Frame Register Number which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to set the menu value</param>
        /// <param name="value">the value to set</param>
        /// <param name="useCache">indicates if the value has to be stored in the cache</param>
        internal static void SetUserFrameRegisterNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{B61A5F22-6409-4E8E-8849-AEBEA57DB62F}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{B61A5F22-6409-4E8E-8849-AEBEA57DB62F}", node, value);
        }

        /// <summary>
        /// Sets the value of Tool Frame Register Number which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to set the menu value</param>
        /// <param name="value">the value to set</param>
        /// <param name="useCache">indicates if the value has to be stored in the cache</param>
        internal static void SetToolFrameRegisterNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{EB8A4789-433F-40E7-A1A1-174B06B1A693}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{EB8A4789-433F-40E7-A1A1-174B06B1A693}", node, value);
        }

        /// <summary>
        /// Sets the value of Is User Frame Output As Comment which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to set the menu value</param>
        /// <param name="value">the value to set</param>
        /// <param name="useCache">indicates if the value has to be stored in the cache</param>
        internal static void SetIsUserFrameOutputAsComment(CbtNode node, bool value, bool useCache = true)
        {
            // bool.ToString writes "True" or "False", the form the matching getter parses.
            ExternalMenuManager.SetUserValueForProcessor(node, "{F29BCD5A-DB0C-4594-8E79-AA6588615E95}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{F29BCD5A-DB0C-4594-8E79-AA6588615E95}", node, value);
        }

        /// <summary>
        /// Sets the value of Is Tool Frame Output As Comment which belongs to the menu ProcessorSwitches.
        /// </summary>
        /// <param name="node">used to set the menu value</param>
        /// <param name="value">the value to set</param>
        /// <param name="useCache">indicates if the value has to be stored in the cache</param>
        internal static void SetIsToolFrameOutputAsComment(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{BC2F16F9-04F9-40C5-81C8-7FA048C014A3}", value.ToString());
            if (useCache)
                Cache.SetValueInCache("{BC2F16F9-04F9-40C5-81C8-7FA048C014A3}", node, value);
        }

        /// <summary>
        /// Clear the cache.
        /// </summary>
        internal static void ClearCache()
        {
            // Drops every cached value for every node, so the next cached reads go back to the
            // menu.
            Cache.Clear();
        }

    }
}
