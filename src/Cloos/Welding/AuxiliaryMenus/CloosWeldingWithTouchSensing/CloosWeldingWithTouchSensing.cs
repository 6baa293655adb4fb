/*
 * Declares the welding-with-touch-sensing auxiliary menu type and a static accessor for the
 * welding list number stored on an operation node. Reads check a static cache first, then fetch
 * the string from the external menu manager, parse it to int and cache it. Writes store the string
 * with the manager first and then update the cache. ClearCache empties the cache, so later reads
 * go back to the manager.
 */
using Raltevio.Behavior;
using Raltevio.Bootstrap;
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Cloos.Default;
using Raltevio.Rise;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.ProcessorPackage;
using System.Runtime.Serialization;
using System.IO.Compression;
using System.Resources;
using Raltevio.Math;
using Raltevio.Processor.Common.Default;
using ApplicationLayer = Raltevio.Rise.ApplicationLayer;
using ExternalMenu = Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Cloos.Welding.AuxiliaryMenus.CloosWeldingWithTouchSensing
{
	[DataContract(Name = "CloosWeldingWithTouchSensingAuxiliary")]
	public class CloosWeldingWithTouchSensingAuxiliary : AuxiliaryMenu, Common.Default.Processes.IBrandProcess.ICloosProcess
	{
		public CloosWeldingWithTouchSensingAuxiliary()
		{
			Name = "Cloos Welding with Touch Sensing";
			ApplicationType = ApplicationType.WeldingWithTouchSensing;
			AuxiliaryMenuFileName = nameof(CloosWeldingWithTouchSensingAuxiliaryMenu);
		}
	}

	internal static class CloosWeldingWithTouchSensingAuxiliaryMenu
	{
		/// <summary>
		/// The cache is static, so it is shared by every node and call in the process. Entries are
		/// keyed by item id and node, and they stay until ClearCache runs.
		/// </summary>
		private static readonly ExternalMenu.SmsValueCache Cache = new ExternalMenu.SmsValueCache();

		internal static bool IsLoaded(CbtNode node)
		{
			// IsOverridden uses the same menu identifier, so the two strings must be kept equal.
			return ApplicationLayer.ExternalMenu.ExternalMenuManager.IsExternalMenuLoaded("AM_CloosWeldingWithTouchSensingAuxiliaryMenu_M3JF9J2V", node);
		}

		internal static bool IsOverridden(CbtNode node)
		{
			return ApplicationLayer.ExternalMenu.ExternalMenuManager.IsExternalMenuOverridden("AM_CloosWeldingWithTouchSensingAuxiliaryMenu_M3JF9J2V", node);
		}

		/// <summary>
		/// Gets the WeldingListNumber property.
		/// </summary>
		/// <param name="node">Operation node.</param>
		/// <param name="useCache">Force to use cache.</param>
		/// <returns>The value of the item.</returns>
		internal static int GetWeldingListNumber(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var nameInCache = Cache.GetValueFromCache("{C0FDEFA2-4BB4-4235-BC3A-A50264D561AC}", node);
				// A null result means nothing is cached for this item and node, so the value is
				// read from the manager.
				if (nameInCache != null)
				{
					return (int)nameInCache;
				}

				// int.Parse throws if the stored text is not an integer, and in that case nothing
				// is cached.
				var value = int.Parse(ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{C0FDEFA2-4BB4-4235-BC3A-A50264D561AC}", node));
				Cache.SetValueInCache("{C0FDEFA2-4BB4-4235-BC3A-A50264D561AC}", node, value);
				return value;
			}
			// With useCache false the cache is neither read nor updated, so a cached entry may
			// differ from the value returned here.
			return int.Parse(ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{C0FDEFA2-4BB4-4235-BC3A-A50264D561AC}", node));
		}

		/// <summary>
		/// Sets the WeldingListNumber property.
		/// </summary>
		/// <param name="node">Operation node.</param>
		/// <param name="value">New value of the item.</param>
		/// <param name="useCache">Force to use cache.</param>
		internal static void SetWeldingListNumber(CbtNode node, int value, bool useCache = true)
		{
			// The manager is written before the cache, so if this call throws, the cache keeps its
			// old value.
			ApplicationLayer.ExternalMenu.ExternalMenuManager.SetUserValueForProcessor(node, "{C0FDEFA2-4BB4-4235-BC3A-A50264D561AC}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{C0FDEFA2-4BB4-4235-BC3A-A50264D561AC}", node, value);
			}
		}


		/// <summary>
		/// Clear the values in the cache.
		/// </summary>
		internal static void ClearCache()
		{
			Cache.Clear();
		}
	}
}
