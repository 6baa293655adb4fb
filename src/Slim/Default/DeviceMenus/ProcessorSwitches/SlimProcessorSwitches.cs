/*
 * Reads and writes the processor-switch values of one external menu for a given tree node. Each
 * value is stored as a string in the menu through ExternalMenuManager, and a typed copy is kept in
 * one static cache shared by every node. Each setting has a getter and setter pair keyed by its
 * string id. Getters return the cached value when useCache is true and otherwise parse the menu's
 * string, while setters write the menu first and then refresh the cache. Integer settings are
 * parsed and cached as boxed ints, text settings as strings, and ClearCache drops every entry so
 * the next cached reads go back to the menu.
 */
using System;
using System.Windows;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Slim.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// This is an example menu that allows the user to edit options for the device using standard menu parameter types.
    /// Feel free to edit the menu design, parameters, etc, as needed.
    /// </summary>
    internal static class SlimProcessorSwitches
    {
        /// <summary>
        /// Menu id passed to ExternalMenuManager by IsLoaded and IsOverridden; the per-setting
        /// string ids below key both the menu values and the cache entries.
        /// </summary>
        private const string ExternalMenuId = "DM_SlimProcessorSwitches_3A6D5D97";
        private const string MaximumNumberOfPointsPerFileParameterStringId = "{FDB670F9-9EF3-47D5-8F5C-8C50CBCB9B0F}";
        private const string SubProgramNameParameterStringId = "{46563F68-5129-45AD-B5A8-CBA121CF498D}";
        private const string MachineUnitNameParameterStringId = "{5EC6975F-6C04-450B-8DDE-5FFBB432765E}";
        private const string MotionInstructionsOutputParameterStringId = "{1D6FB4F5-7811-46B7-8940-DC01E390F17B}";
        private const string ToolChangeOutputTypeParameterStringId = "{5B425193-F3D0-46EA-834B-CFE662486CB7}";
        private const string ToolChangeTypeParameterStringId = "{3FA1B7CC-7887-4D8B-B220-C91C8946F86C}";
        private const string ToolChangeGlobalVariableNumberParameterStringId = "{A10A9299-0026-4F8B-97E4-DFF7C7D57A8E}";
        private const string ToolChangeProgramNumberParameterStringId = "{3D47CE68-10F1-4AB7-AE3F-54062C8DE386}";

        /// <summary>
        /// Static, so entries persist across calls and are shared by all nodes; each entry is keyed
        /// by a setting's string id together with the node, so the same setting is cached
        /// separately per node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        /* Functions below are methods used to access the menu and get/set parameters. If the parameters here are changed,
         * these functions will need to be changed as well. */




        /// <summary>
        /// Checks if the Example Menu External Menu is loaded for the node
        /// </summary>
        internal static bool IsLoaded(CbtNode node) => ExternalMenuManager.IsExternalMenuLoaded(ExternalMenuId, node);

        /// <summary>
        /// Checks if the Example Menu External Menu has been loaded and then had its values edited for the node
        /// </summary>
        internal static bool IsOverridden(CbtNode node) => ExternalMenuManager.IsExternalMenuOverridden(ExternalMenuId, node);

        //General Processes
        //Maximum number of points per program
        internal static int GetMaximumNumberOfPointsPerFile(CbtNode node, bool useCache = true)
        {
            // Cached path: a hit returns at once, and a miss reads the menu, parses it and stores
            // the int so the next call for the same node is a hit. With useCache false the menu is
            // read every time and the cache is neither read nor updated.
            if (useCache)
            {
                var valueInCache = Cache.GetValueFromCache(MaximumNumberOfPointsPerFileParameterStringId, node);
                // A null result counts as a miss, so anything stored as null is never returned
                // from the cache.
                if (valueInCache != null)
                {
                    // The unboxing cast holds because every writer of this key stores an int,
                    // never the menu string.
                    return (int)valueInCache;
                }

                // int.Parse throws FormatException on a non-numeric menu string, OverflowException
                // outside the int range and ArgumentNullException on null, and in each of those
                // cases nothing is cached.
                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(MaximumNumberOfPointsPerFileParameterStringId, node));
                Cache.SetValueInCache(MaximumNumberOfPointsPerFileParameterStringId, node, value);
                return value;
            }

            // Bypass path; any older cache entry for this node stays as it was.
            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(MaximumNumberOfPointsPerFileParameterStringId, node));
        }
        /// <summary>
        /// Writes the menu before the cache, so if the menu write throws, the cache keeps its old
        /// value. With useCache false only the menu changes, and a later cached Get keeps returning
        /// the older cached value until ClearCache runs.
        /// </summary>
        internal static void SetMaximumNumberOfPointsPerFile(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, MaximumNumberOfPointsPerFileParameterStringId, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(MaximumNumberOfPointsPerFileParameterStringId, node, value);
            }
        }

        //SLIM sub program name
        internal static string GetSubProgramName(CbtNode node, bool useCache = true)
        {
            // Same cache-then-menu path as GetMaximumNumberOfPointsPerFile, but without parsing.
            // If the menu returns null, that null is stored, and since null reads as a miss, the
            // menu is asked again on every cached call.
            if (useCache)
            {
                var valueInCache = Cache.GetValueFromCache(SubProgramNameParameterStringId, node);
                if (valueInCache != null)
                {
                    return (string)valueInCache;
                }

                var value = ExternalMenuManager.GetUserValueForProcessor(SubProgramNameParameterStringId, node);
                Cache.SetValueInCache(SubProgramNameParameterStringId, node, value);
                return value;
            }

            return ExternalMenuManager.GetUserValueForProcessor(SubProgramNameParameterStringId, node);
        }

        /// <summary>
        /// Stores the value as given; passing null caches null, which later cached reads treat as a
        /// miss.
        /// </summary>
        internal static void SetSubProgramName(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, SubProgramNameParameterStringId, value);
            if (useCache)
            {
                Cache.SetValueInCache(SubProgramNameParameterStringId, node, value);
            }
        }

        //SLIM machine unit name
        internal static string GetMachineUnitName(CbtNode node, bool useCache = true)
        {
            // Read the same way as SubProgramName: the menu string is cached unchanged, with no
            // trimming or validation.
            if (useCache)
            {
                var valueInCache = Cache.GetValueFromCache(MachineUnitNameParameterStringId, node);
                if (valueInCache != null)
                {
                    return (string)valueInCache;
                }

                var value = ExternalMenuManager.GetUserValueForProcessor(MachineUnitNameParameterStringId, node);
                Cache.SetValueInCache(MachineUnitNameParameterStringId, node, value);
                return value;
            }

            return ExternalMenuManager.GetUserValueForProcessor(MachineUnitNameParameterStringId, node);
        }

        internal static void SetMachineUnitName(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, MachineUnitNameParameterStringId, value);
            if (useCache)
            {
                Cache.SetValueInCache(MachineUnitNameParameterStringId, node, value);
            }
        }

        //Motion instructions output
        internal static int GetMotionInstructionsOutput(CbtNode node, bool useCache = true)
        {
            // Returns the index of the chosen list entry; in the view model's source, 0 is One
            // line and 1 is Split. The value is parsed and cached like the other int settings.
            if (useCache)
            {
                var valueInCache = Cache.GetValueFromCache(MotionInstructionsOutputParameterStringId, node);
                if (valueInCache != null)
                {
                    return (int)valueInCache;
                }

                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(MotionInstructionsOutputParameterStringId, node));
                Cache.SetValueInCache(MotionInstructionsOutputParameterStringId, node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(MotionInstructionsOutputParameterStringId, node));
        }
        /// <summary>
        /// Takes the value as a string, unlike the int setters, and hands it to the menu unchanged;
        /// only the cached copy is converted.
        /// </summary>
        internal static void SetMotionInstructionsOutput(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, MotionInstructionsOutputParameterStringId, value);
            if (useCache)
            {
                // Convert.ToInt32 turns the string into an int so the getter's unboxing cast
                // holds, e.g. "1" is cached as 1. It runs after the menu write, so a non-numeric
                // string is stored in the menu and then throws FormatException here, leaving the
                // old cache entry. A null string converts to 0.
                var realvalue = Convert.ToInt32(value);
                Cache.SetValueInCache(MotionInstructionsOutputParameterStringId, node, realvalue);
            }
        }

        //Tool change output
        internal static int GetToolChangeOutputType(CbtNode node, bool useCache = true)
        {
            // Read by MainProcessorSlim, where 2 forces tool change events and 1 suppresses the
            // tool change macro; in the view model, 0, 1 and 2 are the If needed, Disable and
            // Enable entries.
            if (useCache)
            {
                var valueInCache = Cache.GetValueFromCache(ToolChangeOutputTypeParameterStringId, node);
                if (valueInCache != null)
                {
                    return (int)valueInCache;
                }

                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(ToolChangeOutputTypeParameterStringId, node));
                Cache.SetValueInCache(ToolChangeOutputTypeParameterStringId, node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(ToolChangeOutputTypeParameterStringId, node));
        }
        internal static void SetToolChangeOutputType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, ToolChangeOutputTypeParameterStringId, value);
            if (useCache)
            {
                // Same string-to-int conversion as SetMotionInstructionsOutput, so a cached "2"
                // becomes the int 2 that the tool change checks compare against.
                var realvalue = Convert.ToInt32(value);
                Cache.SetValueInCache(ToolChangeOutputTypeParameterStringId, node, realvalue);
            }
        }

        //Tool change type
        internal static int GetToolChangeType(CbtNode node, bool useCache = true)
        {
            // Index into the tool change type list, whose view-model source has the single entry 0
            // for By variable.
            if (useCache)
            {
                var valueInCache = Cache.GetValueFromCache(ToolChangeTypeParameterStringId, node);
                if (valueInCache != null)
                {
                    return (int)valueInCache;
                }

                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(ToolChangeTypeParameterStringId, node));
                Cache.SetValueInCache(ToolChangeTypeParameterStringId, node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(ToolChangeTypeParameterStringId, node));
        }
        internal static void SetToolChangeType(CbtNode node, string value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, ToolChangeTypeParameterStringId, value);
            if (useCache)
            {
                var realvalue = Convert.ToInt32(value);
                Cache.SetValueInCache(ToolChangeTypeParameterStringId, node, realvalue);
            }
        }

        //Tool change global variable number
        internal static int GetToolChangeGlobalVariableNumber(CbtNode node, bool useCache = true)
        {
            // Global variable number that MainProcessorSlim puts into the Letvi event of each tool
            // change macro.
            if (useCache)
            {
                var valueInCache = Cache.GetValueFromCache(ToolChangeGlobalVariableNumberParameterStringId, node);
                if (valueInCache != null)
                {
                    return (int)valueInCache;
                }

                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(ToolChangeGlobalVariableNumberParameterStringId, node));
                Cache.SetValueInCache(ToolChangeGlobalVariableNumberParameterStringId, node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(ToolChangeGlobalVariableNumberParameterStringId, node));
        }
        /// <summary>
        /// Takes an int, so value.ToString() gives the menu the decimal text that the getter later
        /// parses back; e.g. 25 is stored as "25" and cached as 25.
        /// </summary>
        internal static void SetToolChangeGlobalVariableNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, ToolChangeGlobalVariableNumberParameterStringId, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(ToolChangeGlobalVariableNumberParameterStringId, node, value);
            }
        }

        //Tool change macro program number
        internal static int GetToolChangeProgramNumber(CbtNode node, bool useCache = true)
        {
            // Program number passed to the CallP event that MainProcessorSlim adds after the Letvi
            // event.
            if (useCache)
            {
                var valueInCache = Cache.GetValueFromCache(ToolChangeProgramNumberParameterStringId, node);
                if (valueInCache != null)
                {
                    return (int)valueInCache;
                }

                var value = int.Parse(ExternalMenuManager.GetUserValueForProcessor(ToolChangeProgramNumberParameterStringId, node));
                Cache.SetValueInCache(ToolChangeProgramNumberParameterStringId, node, value);
                return value;
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(ToolChangeProgramNumberParameterStringId, node));
        }
        internal static void SetToolChangeProgramNumber(CbtNode node, int value, bool useCache = true)
        {
            ExternalMenuManager.SetUserValueForProcessor(node, ToolChangeProgramNumberParameterStringId, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(ToolChangeProgramNumberParameterStringId, node, value);
            }
        }

        /// <summary>
        /// Empties the shared cache for all nodes and settings. Cached reads only see a menu change
        /// made outside these setters, or made with useCache false, after this runs.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
