/*
 * Declares a serializable touch sensing auxiliary menu and a static helper that reads, writes and
 * caches an integer touch shift value for each node through ExternalMenuManager. A cached read
 * checks the shared SmsValueCache first, and on a miss it parses the stored user value and caches
 * it. A write always stores the value's string form, and by default it also updates the cache.
 * ClearCache empties the cache, so later cached reads go back to the stored values.
 */
using System.Runtime.Serialization;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.ProcessorPackage;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Processor.Common.Default.Processes;

namespace Raltevio.Processor.Motoman.Welding.AuxiliaryMenus
{
    [DataContract(Name = "MotomanTouchSensingAuxiliary")]
    public class MotomanTouchSensingAuxiliary : AuxiliaryMenu, IBrandProcess.IMotomanProcess
    {
        public MotomanTouchSensingAuxiliary()
        {
            Name = "Motoman Touch Sensing";
            ApplicationType = ApplicationType.TouchSensing;

            AuxiliaryMenuFileName = "MotomanTouchSensingAuxiliaryMenu";
        }
    }

    internal static class MotomanTouchSensingAuxiliaryMenu
    {
        private const string AuxiliaryMenuNameSpace = "AM_MotomanTouchSensingAuxiliaryMenu_E0B409E2";

        private const string TouchShiftVariableNameSpace = "{2F260558-4686-4D82-9126-33348CC8E4ED}";

        /// <summary>
        /// Shared by every call and every node, and keyed by the namespace string together with the
        /// node.
        /// </summary>
        private static readonly SmsValueCache Cache = new SmsValueCache();

        internal static bool IsLoaded(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuLoaded(AuxiliaryMenuNameSpace, node);
        }

        internal static bool IsOverridden(CbtNode node)
        {
            return ExternalMenuManager.IsExternalMenuOverridden(AuxiliaryMenuNameSpace, node);
        }

        /// <summary>
        /// On a cache hit the stored text is not parsed again. On a miss, int.Parse throws if the
        /// stored text is not an integer, and nothing is cached. When useCache is false, the cache
        /// is neither read nor updated.
        /// </summary>
        internal static int GetTouchShiftVariable(CbtNode node, bool useCache = true)
        {
            if (useCache)
            {
                var cachedValue = Cache.GetValueFromCache(TouchShiftVariableNameSpace, node);
                if (cachedValue != null)
                {
                    return (int)cachedValue;
                }
                else
                {
                    var touchShiftVariable = int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                        TouchShiftVariableNameSpace, node));
                    Cache.SetValueInCache(TouchShiftVariableNameSpace, node, touchShiftVariable);
                    return touchShiftVariable;
                }
            }

            return int.Parse(ExternalMenuManager.GetUserValueForProcessor(
                TouchShiftVariableNameSpace, node));
        }

        internal static void SetTouchShiftVariable(CbtNode node, int value, bool useCache = true)
        {
            // The store is written before the cache, so if that write throws, the cache keeps its
            // previous value.
            ExternalMenuManager.SetUserValueForProcessor(node, TouchShiftVariableNameSpace, value.ToString());
            if (useCache)
            {
                Cache.SetValueInCache(TouchShiftVariableNameSpace, node, value);
            }
        }

        internal static void ClearCache()
        {
            Cache.Clear();
        }
    }
}
