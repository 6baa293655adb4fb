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

namespace Raltevio.Processor.Cloos.Welding.AuxiliaryMenus.CloosWelding
{
	/// <summary>
	/// Registers the plain welding auxiliary menu under the Welding application type; the
	/// DataContract name is used in serialized data, so renaming it can break files that were
	/// already saved.
	/// </summary>
	[DataContract(Name = "CloosWeldingAuxiliary")]
	public class CloosWeldingAuxiliary : AuxiliaryMenu, Common.Default.Processes.IBrandProcess.ICloosProcess
	{
		public CloosWeldingAuxiliary()
		{
			Name = "Cloos Welding";
			ApplicationType = ApplicationType.Welding;
			// The menu file name is taken from the accessor class name, so the two must be renamed
			// together.
			AuxiliaryMenuFileName = nameof(CloosWeldingAuxiliaryMenu);
		}
	}

	/// <summary>
	/// Typed access to the values the user entered in the welding auxiliary menu; each value is
	/// stored as a string under its GUID key and cached per node.
	/// </summary>
	internal static class CloosWeldingAuxiliaryMenu
	{
		/// <summary>
		/// One cache shared by all operations; the node is part of each cache key.
		/// </summary>
		private static readonly ExternalMenu.SmsValueCache Cache = new ExternalMenu.SmsValueCache();

		internal static bool IsLoaded(CbtNode node)
		{
			return ApplicationLayer.ExternalMenu.ExternalMenuManager.IsExternalMenuLoaded("AM_CloosWeldingAuxiliaryMenu_M3JF9J2V", node);
		}

		internal static bool IsOverridden(CbtNode node)
		{
			return ApplicationLayer.ExternalMenu.ExternalMenuManager.IsExternalMenuOverridden("AM_CloosWeldingAuxiliaryMenu_M3JF9J2V", node);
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
				// A cached entry is returned without reading the menu, so a value changed with
				// useCache false stays stale until ClearCache is called.
				var nameInCache = Cache.GetValueFromCache("{84488859-5902-4561-9114-FDFEE0678382}", node);
				if (nameInCache != null)
				{
					return (int)nameInCache;
				}

				// int.Parse throws if the stored text is empty or not an integer, and nothing is
				// cached in that case.
				var value = int.Parse(ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{84488859-5902-4561-9114-FDFEE0678382}", node));
				Cache.SetValueInCache("{84488859-5902-4561-9114-FDFEE0678382}", node, value);
				return value;
			}
			// With useCache false, the value is read from the menu and the cache is neither read
			// nor updated.
			return int.Parse(ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{84488859-5902-4561-9114-FDFEE0678382}", node));
		}

		/// <summary>
		/// Sets the WeldingListNumber property.
		/// </summary>
		/// <param name="node">Operation node.</param>
		/// <param name="value">New value of the item.</param>
		/// <param name="useCache">Force to use cache.</param>
		internal static void SetWeldingListNumber(CbtNode node, int value, bool useCache = true)
		{
			// The menu is always written; the cache is only refreshed when useCache is true,
			// otherwise an earlier cached value keeps being returned.
			ApplicationLayer.ExternalMenu.ExternalMenuManager.SetUserValueForProcessor(node, "{84488859-5902-4561-9114-FDFEE0678382}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{84488859-5902-4561-9114-FDFEE0678382}", node, value);
			}
		}

		/// <summary>
		/// Gets the NumberOfFillerSeams property.
		/// </summary>
		/// <param name="node">Operation node.</param>
		/// <param name="useCache">Force to use cache.</param>
		/// <returns>The value of the item.</returns>
		internal static int GetNumberOfFillerSeams(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var nameInCache = Cache.GetValueFromCache("{D8B6147C-76D9-4495-816B-439FD396D701}", node);
				if (nameInCache != null)
				{
					return (int)nameInCache;
				}

				var value = int.Parse(ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{D8B6147C-76D9-4495-816B-439FD396D701}", node));
				Cache.SetValueInCache("{D8B6147C-76D9-4495-816B-439FD396D701}", node, value);
				return value;
			}
			return int.Parse(ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{D8B6147C-76D9-4495-816B-439FD396D701}", node));
		}

		/// <summary>
		/// Sets the NumberOfFillerSeams property.
		/// </summary>
		/// <param name="node">Operation node.</param>
		/// <param name="value">New value of the item.</param>
		/// <param name="useCache">Force to use cache.</param>
		internal static void SetNumberOfFillerSeams(CbtNode node, int value, bool useCache = true)
		{
			ApplicationLayer.ExternalMenu.ExternalMenuManager.SetUserValueForProcessor(node, "{D8B6147C-76D9-4495-816B-439FD396D701}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{D8B6147C-76D9-4495-816B-439FD396D701}", node, value);
			}
		}

		/// <summary>
		/// Gets the IndexOfReferencePoint property.
		/// </summary>
		/// <param name="node">Operation node.</param>
		/// <param name="useCache">Force to use cache.</param>
		/// <returns>The value of the item.</returns>
		internal static int GetIndexOfReferencePoint(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var nameInCache = Cache.GetValueFromCache("{AC50D69E-78F1-422F-80B4-D4659863C9AA}", node);
				if (nameInCache != null)
				{
					return (int)nameInCache;
				}

				var value = int.Parse(ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{AC50D69E-78F1-422F-80B4-D4659863C9AA}", node));
				Cache.SetValueInCache("{AC50D69E-78F1-422F-80B4-D4659863C9AA}", node, value);
				return value;
			}
			return int.Parse(ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{AC50D69E-78F1-422F-80B4-D4659863C9AA}", node));
		}

		/// <summary>
		/// Sets the IndexOfReferencePoint property.
		/// </summary>
		/// <param name="node">Operation node.</param>
		/// <param name="value">New value of the item.</param>
		/// <param name="useCache">Force to use cache.</param>
		internal static void SetIndexOfReferencePoint(CbtNode node, int value, bool useCache = true)
		{
			ApplicationLayer.ExternalMenu.ExternalMenuManager.SetUserValueForProcessor(node, "{AC50D69E-78F1-422F-80B4-D4659863C9AA}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{AC50D69E-78F1-422F-80B4-D4659863C9AA}", node, value);
			}
		}

		/// <summary>
		/// Gets the IndexOfStartingPointOfFillerSeam property.
		/// </summary>
		/// <param name="node">Operation node.</param>
		/// <param name="useCache">Force to use cache.</param>
		/// <returns>The value of the item.</returns>
		internal static int GetIndexOfStartingPointOfFillerSeam(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var nameInCache = Cache.GetValueFromCache("{9D86C80B-4E5D-4251-8237-387FEEF9842A}", node);
				if (nameInCache != null)
				{
					return (int)nameInCache;
				}

				var value = int.Parse(ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{9D86C80B-4E5D-4251-8237-387FEEF9842A}", node));
				Cache.SetValueInCache("{9D86C80B-4E5D-4251-8237-387FEEF9842A}", node, value);
				return value;
			}
			return int.Parse(ApplicationLayer.ExternalMenu.ExternalMenuManager.GetUserValueForProcessor("{9D86C80B-4E5D-4251-8237-387FEEF9842A}", node));
		}

		/// <summary>
		/// Sets the IndexOfStartingPointOfFillerSeam property.
		/// </summary>
		/// <param name="node">Operation node.</param>
		/// <param name="value">New value of the item.</param>
		/// <param name="useCache">Force to use cache.</param>
		internal static void SetIndexOfStartingPointOfFillerSeam(CbtNode node, int value, bool useCache = true)
		{
			ApplicationLayer.ExternalMenu.ExternalMenuManager.SetUserValueForProcessor(node, "{9D86C80B-4E5D-4251-8237-387FEEF9842A}", value.ToString());
			if (useCache)
			{
				Cache.SetValueInCache("{9D86C80B-4E5D-4251-8237-387FEEF9842A}", node, value);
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
