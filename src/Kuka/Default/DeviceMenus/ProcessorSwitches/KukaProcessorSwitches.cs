using System;
using System.Diagnostics.CodeAnalysis;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.ComponentBasedTree;

namespace Raltevio.Processor.Kuka.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Helper class for external menu "ProcessorSwitchesKuka".
    /// Add methods to retrieve the different properties of the menu or to check to state (overridden/loaded) of the menu.
    /// </summary>
    /// <remarks>
    /// This class is internal, so you can access the content from all the projects in this DLL.
    /// Move and/or rename the class to avoid possible conflicts with other assemblies.
    /// </remarks>
    internal static class KukaProcessorSwitches
    {
        /// <summary>
        /// Shared by every caller for the life of the process and keyed by setting identifier and
        /// tree item, so a value cached for one item is never returned for another.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /// <summary>
        /// Values of ToolChangeOutputType, by list index (0 If needed, 1 Disable, 2 Enable).
        /// </summary>
        internal static class GetToolChangeOutputTypeEnum
        {
            internal const int KukaRobot = 2;
        }

        /// <summary>
        /// Values of FirstToolChangeOutputCondition, by list index (0 Before home, 1 After home).
        /// </summary>
        internal static class GetFirstToolChangeOutputConditionEnum
        {
            internal const int AfterHomePositionAndAxisSpeed = 1;
        }

        /// <summary>
        /// Values of ToolChangeMacroNameType, by list index (0 Custom name, 1 Tool name).
        /// </summary>
        internal static class GetToolChangeMacroNameTypeEnum
        {
            internal const int ToolName = 1;
        }

        internal static bool IsLoaded(CbtNode node)
        {
            // The menu identifier here must match the one used by IsOverridden; both ask the
            // external menu manager about the same menu for the given item.
            return ExternalMenuManager.IsExternalMenuLoaded("DM_ProcessorSwitchesKuka_DCC5D4F4", node);
        }

        /// <summary>
        /// Only reports the override state and does not read or cache any value.
        /// </summary>
        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden("DM_ProcessorSwitchesKuka_DCC5D4F4", node);
        }

        /** PROCESSOR PARAMETER - START **/

        /// <summary>
        /// Get the value for User Control "UC_ProcessorMaximumPointPerFile_1844F9BF".
        /// This control is an Integer. This is the maximum number of points allowed in each AAPT file. When this limit is exceeded, a new file is created
        /// </summary>
        internal static int GetMaximumPointPerFile(CbtNode node, bool useCache = true)
        {
            // With the cache on, the stored string is parsed once per item and later calls return
            // the cached value until ClearCache runs or a setter writes it again.
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{1844F9BF-62EF-4210-8B0A-A1D1B5954887}", node);

                // A null from the cache means nothing is stored yet, so the value is read and
                // parsed; the cast assumes the cached object was stored as an int by this class.
                if (val != null) return (int)val;

                // int.Parse throws on an empty, non-numeric or out-of-range string, and nothing is
                // cached in that case, so the next call reads the store again.
                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{1844F9BF-62EF-4210-8B0A-A1D1B5954887}", node));

                Cache.SetValueInCache("{1844F9BF-62EF-4210-8B0A-A1D1B5954887}", node, value);

                return value;
            }

            // With the cache off, the store is read every time and the cache is neither read nor
            // updated, so an older cached entry for this item stays as it was.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{1844F9BF-62EF-4210-8B0A-A1D1B5954887}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorMaximumPointPerFile_1844F9BF".
        /// This control is an Integer. This is the maximum number of points allowed in each AAPT file. When this limit is exceeded, a new file is created
        /// </summary>
        internal static void SetMaximumPointPerFile(CbtNode node, int value, bool useCache = true)
        {
            // The store is written before the cache so that, if the write throws, the cache never
            // holds a value the store lacks.
            ExternalMenuManager.SetUserValueForProcessor(node, "{1844F9BF-62EF-4210-8B0A-A1D1B5954887}", value.ToString());

            // With useCache false, a value cached earlier for this item is left stale, and later
            // cached reads return it instead of this value.
            if (useCache) Cache.SetValueInCache("{1844F9BF-62EF-4210-8B0A-A1D1B5954887}", node, value);
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorOutputType_F76FF70A".
        /// This control is an Integer. Generate a DAT file with the PROGRAM and TOOL
        /// </summary>
        internal static int GetDatFileOutput(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{F76FF70A-A93C-4290-BFE6-A91318CC115F}", node);

                if (val != null) return (int)val;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{F76FF70A-A93C-4290-BFE6-A91318CC115F}", node));

                Cache.SetValueInCache("{F76FF70A-A93C-4290-BFE6-A91318CC115F}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{F76FF70A-A93C-4290-BFE6-A91318CC115F}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorOutputType_F76FF70A".
        /// This control is an Integer. Generate a DAT file with the PROGRAM and TOOL
        /// </summary>
        internal static void SetDatFileOutput(CbtNode node, string value, bool useCache = true)
        {
            // This setter takes the value as a string and stores it unchanged, so text that is not
            // a number is written to the store as is.
            ExternalMenuManager.SetUserValueForProcessor(node, "{F76FF70A-A93C-4290-BFE6-A91318CC115F}", value);

            if (useCache)
            {
                // Convert.ToInt32 runs after the store write; a non-numeric string throws here,
                // leaving the store updated but the cache unchanged, and a null string converts to
                // 0.
                int _value = Convert.ToInt32(value);
                Cache.SetValueInCache("{F76FF70A-A93C-4290-BFE6-A91318CC115F}", node, _value);
            }
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorOutputFileProperties_DDC54F0A".
        /// This control is an Bool. Generate the fields in the xml file (PROGRAM and TOOL)
        /// </summary>
        internal static bool GetIsOutputFilePropertiesEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{DDC54F0A-3253-4CA6-9A2B-FF6DCA90E959}", node);

                // The cast assumes this key was cached as a bool; storing another type under it
                // would make this cast throw.
                if (val != null) return (bool)val;

                // bool.Parse accepts only "True" or "False" in any letter case, with surrounding
                // white space; anything else throws and leaves the cache empty for this key.
                bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{DDC54F0A-3253-4CA6-9A2B-FF6DCA90E959}", node));

                Cache.SetValueInCache("{DDC54F0A-3253-4CA6-9A2B-FF6DCA90E959}", node, value);

                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{DDC54F0A-3253-4CA6-9A2B-FF6DCA90E959}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorOutputFileProperties_DDC54F0A".
        /// This control is an Bool. Generate the fields in the xml file (PROGRAM and TOOL)
        /// </summary>
        internal static void SetIsOutputFilePropertiesEnabled(CbtNode node, bool value, bool useCache = true)
        {
            // bool.ToString writes "True" or "False", which bool.Parse in the getter reads back.
            ExternalMenuManager.SetUserValueForProcessor(node, "{DDC54F0A-3253-4CA6-9A2B-FF6DCA90E959}", value.ToString());

            if (useCache) Cache.SetValueInCache("{DDC54F0A-3253-4CA6-9A2B-FF6DCA90E959}", node, value);
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorOutputType_ADF49A81".
        /// This control is an Integer. Select the format of the common program: BAS
        /// </summary>
        internal static int GetBaseOutputType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{ADF49A81-7DE5-4841-9799-0524E3D5B472}", node);

                if (val != null) return (int)val;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{ADF49A81-7DE5-4841-9799-0524E3D5B472}", node));

                Cache.SetValueInCache("{ADF49A81-7DE5-4841-9799-0524E3D5B472}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{ADF49A81-7DE5-4841-9799-0524E3D5B472}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorOutputType_ADF49A81".
        /// This control is an Integer. Select the format of the common program: BAS
        /// </summary>
        internal static void SetBaseOutputType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{ADF49A81-7DE5-4841-9799-0524E3D5B472}", value);

            if (useCache)
            {
                // A value that fails to convert throws after the store has been written, so the
                // cached value and the stored value can differ until the cache is cleared.
                int _value = Convert.ToInt32(value);
                Cache.SetValueInCache("{ADF49A81-7DE5-4841-9799-0524E3D5B472}", node, _value);
            }
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorOutputType_044B29CA".
        /// This control is an Integer. Select the format of the tool output file: TA-SPE, TTLIB_SRC or XML
        /// </summary>
        internal static int GetToolOutputType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{044B29CA-5153-4E0D-8BA9-F65EEF4CB701}", node);

                if (val != null) return (int)val;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{044B29CA-5153-4E0D-8BA9-F65EEF4CB701}", node));

                Cache.SetValueInCache("{044B29CA-5153-4E0D-8BA9-F65EEF4CB701}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{044B29CA-5153-4E0D-8BA9-F65EEF4CB701}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorOutputType_044B29CA".
        /// This control is an Integer. Select the format of the tool output file: TA-SPE, TTLIB_SRC or XML
        /// </summary>
        internal static void SetToolOutputType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{044B29CA-5153-4E0D-8BA9-F65EEF4CB701}", value);

            if (useCache)
            {
                int _value = Convert.ToInt32(value);
                Cache.SetValueInCache("{044B29CA-5153-4E0D-8BA9-F65EEF4CB701}", node, _value);
            }
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorOutputType_E92D24BC".
        /// This control is an Integer. Select the format of the output turns and status change: REAL or DELTA compared to position of previous program point (if it exists)
        /// </summary>
        internal static int GetStatusAndTurnsOutputFormat(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{E92D24BC-A065-43BF-A0D9-A455BF85E973}", node);

                if (val != null) return (int)val;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E92D24BC-A065-43BF-A0D9-A455BF85E973}", node));

                Cache.SetValueInCache("{E92D24BC-A065-43BF-A0D9-A455BF85E973}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{E92D24BC-A065-43BF-A0D9-A455BF85E973}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorOutputType_E92D24BC".
        /// This control is an Integer. Select the format of the output turns and status change: REAL or DELTA compared to position of previous program point (if it exists)
        /// </summary>
        internal static void SetStatusAndTurnsOutputFormat(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{E92D24BC-A065-43BF-A0D9-A455BF85E973}", value);

            if (useCache)
            {
                int _value = Convert.ToInt32(value);
                Cache.SetValueInCache("{E92D24BC-A065-43BF-A0D9-A455BF85E973}", node, _value);
            }
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorChoiceSwitch_7F2D9B11".
        /// This control is an Bool. Always show $TURN_NO1-6 set to -1 or 0, in all PTP movement
        /// </summary>
        internal static bool GetIsOutputStatusAndTurnsOnEveryPtpMoveEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{7F2D9B11-E3B2-4863-969C-DFBC4D883DD1}", node);

                if (val != null) return (bool)val;

                bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{7F2D9B11-E3B2-4863-969C-DFBC4D883DD1}", node));

                Cache.SetValueInCache("{7F2D9B11-E3B2-4863-969C-DFBC4D883DD1}", node, value);

                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{7F2D9B11-E3B2-4863-969C-DFBC4D883DD1}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorChoiceSwitch_7F2D9B11".
        /// This control is an Bool. Always show $TURN_NO1-6 set to -1 or 0, in all PTP movement
        /// </summary>
        internal static void SetIsOutputStatusAndTurnsOnEveryPtpMoveEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{7F2D9B11-E3B2-4863-969C-DFBC4D883DD1}", value.ToString());

            if (useCache) Cache.SetValueInCache("{7F2D9B11-E3B2-4863-969C-DFBC4D883DD1}", node, value);
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorChoiceSwitch_E2251F1C".
        /// This control is an Bool. Pause on entering a new toolpath: when enabled, the machine stops after executing the sequence BAS (#INITMOV)
        /// </summary>
        internal static bool GetIsOutputBasInitMoveInsideFoldSectionEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{E2251F1C-8807-423E-8318-7FADF36C59BA}", node);

                if (val != null) return (bool)val;

                bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{E2251F1C-8807-423E-8318-7FADF36C59BA}", node));

                Cache.SetValueInCache("{E2251F1C-8807-423E-8318-7FADF36C59BA}", node, value);

                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{E2251F1C-8807-423E-8318-7FADF36C59BA}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorChoiceSwitch_E2251F1C".
        /// This control is an Bool. Pause on entering a new toolpath: when enabled, the machine stops after executing the sequence BAS (#INITMOV)
        /// </summary>
        internal static void SetIsOutputBasInitMoveInsideFoldSectionEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{E2251F1C-8807-423E-8318-7FADF36C59BA}", value.ToString());

            if (useCache) Cache.SetValueInCache("{E2251F1C-8807-423E-8318-7FADF36C59BA}", node, value);
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorAdvanceLookAhead_1BCBCF15".
        /// This control is an Integer. Value for the system variable $ADVANCE to select how many blocks are preprocessed
        /// </summary>
        internal static int GetAdvanceLookAheadValue(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{1BCBCF15-6536-4C8F-83C8-F27590D4C574}", node);

                if (val != null) return (int)val;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{1BCBCF15-6536-4C8F-83C8-F27590D4C574}", node));

                Cache.SetValueInCache("{1BCBCF15-6536-4C8F-83C8-F27590D4C574}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{1BCBCF15-6536-4C8F-83C8-F27590D4C574}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorAdvanceLookAhead_1BCBCF15".
        /// This control is an Integer. Value for the system variable $ADVANCE to select how many blocks are preprocessed
        /// </summary>
        internal static void SetAdvanceLookAheadValue(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{1BCBCF15-6536-4C8F-83C8-F27590D4C574}", value.ToString());

            if (useCache) Cache.SetValueInCache("{1BCBCF15-6536-4C8F-83C8-F27590D4C574}", node, value);
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorOutputType_FFD491D0".
        /// This control is an Integer. Select the FDAT movement format
        /// </summary>
        internal static int GetFeedOutputType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{FFD491D0-B8D2-4ECB-A798-2CB49978B8E7}", node);

                if (val != null) return (int)val;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{FFD491D0-B8D2-4ECB-A798-2CB49978B8E7}", node));

                Cache.SetValueInCache("{FFD491D0-B8D2-4ECB-A798-2CB49978B8E7}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{FFD491D0-B8D2-4ECB-A798-2CB49978B8E7}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorOutputType_FFD491D0".
        /// This control is an Integer. Select the FDAT movement format
        /// </summary>
        internal static void SetFeedOutputType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{FFD491D0-B8D2-4ECB-A798-2CB49978B8E7}", value);

            if (useCache)
            {
                int _value = Convert.ToInt32(value);
                Cache.SetValueInCache("{FFD491D0-B8D2-4ECB-A798-2CB49978B8E7}", node, _value);
            }
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorReferenceIndex_6FF8C33C".
        /// This control is an Integer. Value of the kinematic system reference index number of the machine, used to get the active base for an external kinematic system
        /// </summary>
        internal static int GetExternalBaseKinematicSystemNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{6FF8C33C-D07B-4854-B95B-E4D2A36E949E}", node);

                if (val != null) return (int)val;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{6FF8C33C-D07B-4854-B95B-E4D2A36E949E}", node));

                Cache.SetValueInCache("{6FF8C33C-D07B-4854-B95B-E4D2A36E949E}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{6FF8C33C-D07B-4854-B95B-E4D2A36E949E}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorReferenceIndex_6FF8C33C".
        /// This control is an Integer. Value of the kinematic system reference index number of the machine, used to get the active base for an external kinematic system
        /// </summary>
        internal static void SetExternalBaseKinematicSystemNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{6FF8C33C-D07B-4854-B95B-E4D2A36E949E}", value.ToString());

            if (useCache) Cache.SetValueInCache("{6FF8C33C-D07B-4854-B95B-E4D2A36E949E}", node, value);
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorReferenceIndex_66A0EDFF".
        /// This control is an Integer. Value of the machine definition reference index number of the machine, used to get the active base for an external kinematic system
        /// </summary>
        internal static int GetMachineDefinitionNumber(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{66A0EDFF-49E1-49F4-A0DD-8390DF09CA96}", node);

                if (val != null) return (int)val;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{66A0EDFF-49E1-49F4-A0DD-8390DF09CA96}", node));

                Cache.SetValueInCache("{66A0EDFF-49E1-49F4-A0DD-8390DF09CA96}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{66A0EDFF-49E1-49F4-A0DD-8390DF09CA96}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorReferenceIndex_66A0EDFF".
        /// This control is an Integer. Value of the machine definition reference index number of the machine, used to get the active base for an external kinematic system
        /// </summary>
        internal static void SetMachineDefinitionNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{66A0EDFF-49E1-49F4-A0DD-8390DF09CA96}", value.ToString());

            if (useCache) Cache.SetValueInCache("{66A0EDFF-49E1-49F4-A0DD-8390DF09CA96}", node, value);
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorChoiceSwitch_AE098355".
        /// This control is an Bool. Set the output $TOOL Table Offset value explicitly for Absolute Output,
        /// if disabled this field is empty and offset is set implicitly with movements, if enabled, True implicit, Output tool Table offsets for every point, False output table is empty
        /// </summary>
        internal static bool GetIsOutputTableOffsetExplicitlyEnabled(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{AE098355-378D-42B1-B207-022A55852888}", node);

                if (val != null) return (bool)val;

                bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{AE098355-378D-42B1-B207-022A55852888}", node));

                Cache.SetValueInCache("{AE098355-378D-42B1-B207-022A55852888}", node, value);

                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{AE098355-378D-42B1-B207-022A55852888}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorChoiceSwitch_AE098355".
        /// This control is an Bool. Set the output $TOOL Table Offset value explicitly for Absolute Output,
        /// if disabled this field is empty and offset is set implicitly with movements, if enabled, True implicit, Output tool Table offsets for every point, False output table is empty
        /// </summary>
        internal static void SetIsOutputTableOffsetExplicitlyEnabled(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{AE098355-378D-42B1-B207-022A55852888}", value.ToString());

            if (useCache) Cache.SetValueInCache("{AE098355-378D-42B1-B207-022A55852888}", node, value);
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorOutputType_40E63D9D".
        /// This control is an Integer. Select the behavior of the machine when a change tool happened in a toolpath
        /// </summary>
        internal static int GetToolChangeOutputType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{40E63D9D-6291-49B8-AE8F-F81962E3BDDA}", node);

                if (val != null) return (int)val;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{40E63D9D-6291-49B8-AE8F-F81962E3BDDA}", node));

                Cache.SetValueInCache("{40E63D9D-6291-49B8-AE8F-F81962E3BDDA}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{40E63D9D-6291-49B8-AE8F-F81962E3BDDA}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorOutputType_40E63D9D".
        /// This control is an Integer. Select the behavior of the machine when a change tool happened in a toolpath
        /// </summary>
        internal static void SetToolChangeOutputType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{40E63D9D-6291-49B8-AE8F-F81962E3BDDA}", value);

            if (useCache)
            {
                int _value = Convert.ToInt32(value);
                Cache.SetValueInCache("{40E63D9D-6291-49B8-AE8F-F81962E3BDDA}", node, _value);
            }
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorOutputType_A29926A4".
        /// This control is an Integer. Define how the tool change macro names is generated (and defined into TOOLINFO.DAT if available)
        /// </summary>
        internal static int GetToolChangeMacroNameType(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                // Unlike the other keys, this identifier has no braces; the getter and setter both
                // use it, so they stay consistent with each other.
                object val = Cache.GetValueFromCache("A29926A4-0C69-44B7-99B3-F9548E6E5F29", node);

                if (val != null) return (int)val;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("A29926A4-0C69-44B7-99B3-F9548E6E5F29", node));

                Cache.SetValueInCache("A29926A4-0C69-44B7-99B3-F9548E6E5F29", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("A29926A4-0C69-44B7-99B3-F9548E6E5F29", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorOutputType_A29926A4".
        /// This control is an Integer. Define how the tool change macro names is generated (and defined into TOOLINFO.DAT if available)
        /// </summary>
        internal static void SetToolChangeMacroNameType(CbtNode node, string value, bool useCache = true)
        {
            // The same key without braces is written here, matching the getter.
            ExternalMenuManager.SetUserValueForProcessor(node, "A29926A4-0C69-44B7-99B3-F9548E6E5F29", value);

            if (useCache)
            {
                int _value = Convert.ToInt32(value);
                Cache.SetValueInCache("A29926A4-0C69-44B7-99B3-F9548E6E5F29", node, _value);
            }
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorText_B5808783".
        /// This control is an String. Set the constant toolchange macro name for the complete file output, + 2 digit suffix index
        /// </summary>
        internal static string GetToolChangeMacroCustomName(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{B5808783-13F8-4D31-B95C-8ED99A890866}", node);

                // Text values are cached as strings; a null from the store is not cached, so it is
                // read again on every call.
                if (val != null) return (string)val;

                // The text is returned without parsing, so empty text is accepted and cached.
                string value = ExternalMenuManager.GetUserValueForProcessor("{B5808783-13F8-4D31-B95C-8ED99A890866}", node);

                Cache.SetValueInCache("{B5808783-13F8-4D31-B95C-8ED99A890866}", node, value);

                return value;
            }

            return ExternalMenuManager.GetUserValueForProcessor("{B5808783-13F8-4D31-B95C-8ED99A890866}", node);
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorText_B5808783".
        /// This control is an String. Set the constant toolchange macro name for the complete file output, + 2 digit suffix index
        /// </summary>
        internal static void SetToolChangeMacroCustomName(CbtNode node, string value, bool useCache = true)
        {
            // The string is stored and cached as given, with no check on its length or content.
            ExternalMenuManager.SetUserValueForProcessor(node, "{B5808783-13F8-4D31-B95C-8ED99A890866}", value);

            if (useCache) Cache.SetValueInCache("{B5808783-13F8-4D31-B95C-8ED99A890866}", node, value);
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorOutputType_93641EB2".
        /// This control is an Integer. Select the behavior for the case of the tool change occur in the first point to output in a toolpath section
        /// </summary>
        internal static int GetFirstToolChangeOutputCondition(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{93641EB2-B849-4520-BBAF-058D4976A94D}", node);

                if (val != null) return (int)val;

                int value = int.Parse(ExternalMenuManager.GetUserValueForProcessor("{93641EB2-B849-4520-BBAF-058D4976A94D}", node));

                Cache.SetValueInCache("{93641EB2-B849-4520-BBAF-058D4976A94D}", node, value);

                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{93641EB2-B849-4520-BBAF-058D4976A94D}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorOutputType_93641EB2".
        /// This control is an Integer. Select the behavior for the case of the tool change occur in the first point to output in a toolpath section
        /// </summary>
        internal static void SetFirstToolChangeOutputCondition(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{93641EB2-B849-4520-BBAF-058D4976A94D}", value);

            if (useCache)
            {
                int _value = Convert.ToInt32(value);
                Cache.SetValueInCache("{93641EB2-B849-4520-BBAF-058D4976A94D}", node, _value);
            }
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorChoiceSwitch_DAACFB86".
        /// This control is an Bool. Output #BASE frames as comment in the AAPT output
        /// </summary>
        internal static bool GetIsBaseFrameOutputAsComment(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{DAACFB86-E2BB-405A-8273-70D7FBFAA24B}", node);

                if (val != null) return (bool)val;

                bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{DAACFB86-E2BB-405A-8273-70D7FBFAA24B}", node));

                Cache.SetValueInCache("{DAACFB86-E2BB-405A-8273-70D7FBFAA24B}", node, value);

                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{DAACFB86-E2BB-405A-8273-70D7FBFAA24B}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorChoiceSwitch_DAACFB86".
        /// This control is an Bool. Output #BASE frames as comment in the AAPT output
        /// </summary>
        internal static void SetIsBaseFrameOutputAsComment(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{DAACFB86-E2BB-405A-8273-70D7FBFAA24B}", value.ToString());

            if (useCache) Cache.SetValueInCache("{DAACFB86-E2BB-405A-8273-70D7FBFAA24B}", node, value);
        }

        /// <summary>
        /// Get the value for User Control "UC_ProcessorChoiceSwitch_A8DA08C6".
        /// This control is an Bool. Output #TOOL frames as comment in the AAPT output
        /// </summary>
        internal static bool GetIsToolFrameOutputAsComment(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                object val = Cache.GetValueFromCache("{A8DA08C6-9A41-4007-9BC7-FEE74799F93C}", node);

                if (val != null) return (bool)val;

                bool value = bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{A8DA08C6-9A41-4007-9BC7-FEE74799F93C}", node));

                Cache.SetValueInCache("{A8DA08C6-9A41-4007-9BC7-FEE74799F93C}", node, value);

                return value;
            }

            return bool.Parse(ExternalMenuManager.GetUserValueForProcessor("{A8DA08C6-9A41-4007-9BC7-FEE74799F93C}", node));
        }

        /// <summary>
        /// Set the value of User Control "UC_ProcessorChoiceSwitch_A8DA08C6".
        /// This control is an Bool. Output #TOOL frames as comment in the AAPT output
        /// </summary>
        internal static void SetIsToolFrameOutputAsComment(CbtNode node, bool value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, "{A8DA08C6-9A41-4007-9BC7-FEE74799F93C}", value.ToString());

            if (useCache) Cache.SetValueInCache("{A8DA08C6-9A41-4007-9BC7-FEE74799F93C}", node, value);
        }

        /// <summary>
        /// Drops every cached value for all items and keys, so the next cached read goes back to
        /// the store; call it when values change outside these setters.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
