using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using System;


namespace Raltevio.Processor.Motoman.Welding.Processes.ProcessMenus
{
	/// <summary> 
	/// Static class used to provide easy access to the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
	/// Those methods are using the 'SMS value mapping' system for fast values save and restore. 
	/// </summary> 
	internal static class MotomanWeldingProcessMenu
	{
		/// <summary> 
		/// Defines the SMS value cache. This is used to keep user external menu process input value in memory (cached) for fast value restore. 
		/// </summary> 
		private static readonly SmsValueCache Cache = new SmsValueCache();

		#region External Menu IsLoaded
		/// <summary> 
		/// Used to know if an external menu (ProcessMenu) is loaded (true) or not (false) in SMS for the provided CbtNode for processor 'Motoman welding'. 
		/// If the return value is false, all the Is"XXX"Overridden methods must also return false. 
		/// </summary> 
		/// <param name="node"> The node to check if the external menu is loaded. </param> 
		/// <returns> Returns true if the external menu is loaded, false otherwise. </returns> 
		internal static bool IsLoaded(CbtNode node)
		{
			// The string is the menu's identifier in SMS; it must match the one used by
			// IsOverridden, and renaming it in only one place makes the two checks disagree.
			return ExternalMenuManager.IsExternalMenuLoaded("PM_ProcessMenuMotomanWelding_9FFED6AB", node);
		}

		#endregion

		#region External Menu IsOverridden
		/// <summary> 
		/// Used to know if an external menu (ProcessMenu) is overridden (true) or not (false) in SMS for the provided CbtNode for processor 'Motoman welding'. 
		/// If the return value is false, all the Get"XXX" methods will return a null object except for Process Source and Process Name which return their default value defined in the user processor DLL. 
		/// If the return value is false, all the Is"XXX"Overridden methods must also return false except the Process Source and Process Name documented above. 
		/// </summary> 
		/// <param name="node"> The node to check if the external menu is overridden. </param> 
		/// <returns> Returns true if the external menu is overridden, false otherwise. </returns> 
		internal static bool IsOverridden(CbtNode node)
		{
			// Same menu identifier as IsLoaded; per the summary, a false result here means the Get
			// methods return null for every input below.
			return ExternalMenuManager.IsExternalMenuOverridden("PM_ProcessMenuMotomanWelding_9FFED6AB", node);
		}

		#endregion

		#region External Menu Get / Set Weld On Command
		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Weld On Command arc command for ARCON command external menu toggle on. 
		/// NOTE: The 'Weld On Command' must be non-Null empty and without leaning and tapering whitespaces to be functional. 
		/// </summary> 
		/// <param name="node"> The node to get the input for. </param> 
		/// <param name="useCache"> True to get the value from the cache. False otherwise. </param> 
		/// <returns> The value if it was found, NULL otherwise. </returns> 
		internal static string GetWeldOnCommand(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				// Each input is keyed by its own identifier string plus the node, so the same
				// input can hold different values on different tree nodes.
				var cachedValue = Cache.GetValueFromCache("398a2d41-8144-4e4a-814e-2464afa76891", node);
				// A null from the cache is treated as a miss, so an input whose stored value is
				// null is read from SMS again on every cached call.
				if (cachedValue != null)
				{
					return (string)cachedValue;
				}
				else
				{
					var value = ExternalMenuManager.GetUserValueForProcessor("398a2d41-8144-4e4a-814e-2464afa76891", node);
					// The value is cached even when it is null; this does not stop later lookups,
					// since null is read back as a miss.
					Cache.SetValueInCache("398a2d41-8144-4e4a-814e-2464afa76891", node, value);
					return value;
				}
			}
			else
			{
				// Bypassing the cache neither reads nor refreshes it, so a later cached call can
				// still return an older value.
				return ExternalMenuManager.GetUserValueForProcessor("398a2d41-8144-4e4a-814e-2464afa76891", node);
			}
		}

		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Weld On Command arc command for ARCON command external menu toggle on. 
		/// NOTE: The 'Weld On Command' must be non-Null empty and without leaning and tapering whitespaces to be functional.
		/// </summary> 
		/// <param name="node"> The node to set the input for. </param> 
		/// <param name="value"> The value to set. </param> 
		/// <param name="useCache"> True to set the value in the cache. False otherwise. </param> 
		internal static void SetWeldOnCommand(CbtNode node, string value, bool useCache = true)
		{
			// SMS is written first and the cache second; with useCache false the cache keeps its
			// previous value and cached reads go on returning it until ClearCache.
			ExternalMenuManager.SetUserValueForProcessor(node, "398a2d41-8144-4e4a-814e-2464afa76891", value);

			if (useCache)
			{
				Cache.SetValueInCache("398a2d41-8144-4e4a-814e-2464afa76891", node, value);
			}
		}

		#endregion

		#region External Menu Get / Set Weld Off Command
		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Weld Off Command arc command for ARCOF command external menu toggle off. 
		/// NOTE: The 'Weld Off Command' must be non-Null empty and without leaning and tapering whitespaces to be functional. 
		/// </summary> 
		/// <param name="node"> The node to get the input for. </param> 
		/// <param name="useCache"> True to get the value from the cache. False otherwise. </param> 
		/// <returns> The value if it was found, NULL otherwise. </returns> 
		internal static string GetWeldOffCommand(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var cachedValue = Cache.GetValueFromCache("6e03c2d5-8758-4475-8e88-99cd6db2f1f6", node);
				if (cachedValue != null)
				{
					return (string)cachedValue;
				}
				else
				{
					var value = ExternalMenuManager.GetUserValueForProcessor("6e03c2d5-8758-4475-8e88-99cd6db2f1f6", node);
					Cache.SetValueInCache("6e03c2d5-8758-4475-8e88-99cd6db2f1f6", node, value);
					return value;
				}
			}
			else
			{
				return ExternalMenuManager.GetUserValueForProcessor("6e03c2d5-8758-4475-8e88-99cd6db2f1f6", node);
			}
		}

		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Weld Off Command arc command for ARCOF command external menu toggle off. 
		/// NOTE: The 'Weld Off Command' must be non-Null empty and without leaning and tapering whitespaces to be functional.
		/// </summary> 
		/// <param name="node"> The node to set the input for. </param> 
		/// <param name="value"> The value to set. </param> 
		/// <param name="useCache"> True to set the value in the cache. False otherwise. </param> 
		internal static void SetWeldOffCommand(CbtNode node, string value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "6e03c2d5-8758-4475-8e88-99cd6db2f1f6", value);

			if (useCache)
			{
				Cache.SetValueInCache("6e03c2d5-8758-4475-8e88-99cd6db2f1f6", node, value);
			}
		}

		#endregion

		#region External Menu Get / Set Weaving On Command
		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Weaving On Command for WVON weaving external menu toggle on. 
		/// </summary> 
		/// <param name="node"> The node to get the input for. </param> 
		/// <param name="useCache"> True to get the value from the cache. False otherwise. </param> 
		/// <returns> The value if it was found, NULL otherwise. </returns> 
		internal static string GetWeavingOnCommand(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var cachedValue = Cache.GetValueFromCache("bd675ed8-e2ee-4eff-b469-7f83101a4b18", node);
				if (cachedValue != null)
				{
					return (string)cachedValue;
				}
				else
				{
					var value = ExternalMenuManager.GetUserValueForProcessor("bd675ed8-e2ee-4eff-b469-7f83101a4b18", node);
					Cache.SetValueInCache("bd675ed8-e2ee-4eff-b469-7f83101a4b18", node, value);
					return value;
				}
			}
			else
			{
				return ExternalMenuManager.GetUserValueForProcessor("bd675ed8-e2ee-4eff-b469-7f83101a4b18", node);
			}
		}

		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Weaving On Command for WVON weaving external menu toggle on.
		/// </summary> 
		/// <param name="node"> The node to set the input for. </param> 
		/// <param name="value"> The value to set. </param> 
		/// <param name="useCache"> True to set the value in the cache. False otherwise. </param> 
		internal static void SetWeavingOnCommand(CbtNode node, string value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "bd675ed8-e2ee-4eff-b469-7f83101a4b18", value);

			if (useCache)
			{
				Cache.SetValueInCache("bd675ed8-e2ee-4eff-b469-7f83101a4b18", node, value);
			}
		}

		#endregion

		#region External Menu Get / Set Weaving Off Command
		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Weaving Off Command for WVOF weaving external menu toggle off. 
		/// </summary> 
		/// <param name="node"> The node to get the input for. </param> 
		/// <param name="useCache"> True to get the value from the cache. False otherwise. </param> 
		/// <returns> The value if it was found, NULL otherwise. </returns> 
		internal static string GetWeavingOffCommand(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var cachedValue = Cache.GetValueFromCache("c22faca2-3051-4038-8e4f-cd0cd2f45baa", node);
				if (cachedValue != null)
				{
					return (string)cachedValue;
				}
				else
				{
					var value = ExternalMenuManager.GetUserValueForProcessor("c22faca2-3051-4038-8e4f-cd0cd2f45baa", node);
					Cache.SetValueInCache("c22faca2-3051-4038-8e4f-cd0cd2f45baa", node, value);
					return value;
				}
			}
			else
			{
				return ExternalMenuManager.GetUserValueForProcessor("c22faca2-3051-4038-8e4f-cd0cd2f45baa", node);
			}
		}

		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Weaving Off Command for WVOF weaving external menu toggle off.
		/// </summary> 
		/// <param name="node"> The node to set the input for. </param> 
		/// <param name="value"> The value to set. </param> 
		/// <param name="useCache"> True to set the value in the cache. False otherwise. </param> 
		internal static void SetWeavingOffCommand(CbtNode node, string value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "c22faca2-3051-4038-8e4f-cd0cd2f45baa", value);

			if (useCache)
			{
				Cache.SetValueInCache("c22faca2-3051-4038-8e4f-cd0cd2f45baa", node, value);
			}
		}

		#endregion

		#region External Menu Get / Set Seam Tracking On Command
		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Seam Tracking On Command (Default: COMRCON) for Seam tracking external menu toggle on. 
		/// NOTE: The Seam Tracking On Command  must be non-Null empty and without leaning and tapering whitespaces to be functional. 
		/// </summary> 
		/// <param name="node"> The node to get the input for. </param> 
		/// <param name="useCache"> True to get the value from the cache. False otherwise. </param> 
		/// <returns> The value if it was found, NULL otherwise. </returns> 
		internal static string GetSeamTrackingOnCommand(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var cachedValue = Cache.GetValueFromCache("1e150dca-9cc9-4b34-8777-9d55f0fe92c8", node);
				if (cachedValue != null)
				{
					return (string)cachedValue;
				}
				else
				{
					var value = ExternalMenuManager.GetUserValueForProcessor("1e150dca-9cc9-4b34-8777-9d55f0fe92c8", node);
					Cache.SetValueInCache("1e150dca-9cc9-4b34-8777-9d55f0fe92c8", node, value);
					return value;
				}
			}
			else
			{
				return ExternalMenuManager.GetUserValueForProcessor("1e150dca-9cc9-4b34-8777-9d55f0fe92c8", node);
			}
		}

		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Seam Tracking On Command (Default: COMRCON) for Seam tracking external menu toggle on. 
		/// NOTE: The Seam Tracking On Command  must be non-Null empty and without leaning and tapering whitespaces to be functional.
		/// </summary> 
		/// <param name="node"> The node to set the input for. </param> 
		/// <param name="value"> The value to set. </param> 
		/// <param name="useCache"> True to set the value in the cache. False otherwise. </param> 
		internal static void SetSeamTrackingOnCommand(CbtNode node, string value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "1e150dca-9cc9-4b34-8777-9d55f0fe92c8", value);

			if (useCache)
			{
				Cache.SetValueInCache("1e150dca-9cc9-4b34-8777-9d55f0fe92c8", node, value);
			}
		}

		#endregion

		#region External Menu Get / Set Seam Tracking Off Command
		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Seam Tracking Off Command (Default: COMRCOF) for Seam tracking external menu toggle off.
		/// NOTE: The Seam Tracking Off Command  must be non-Null empty and without leaning and tapering whitespaces to be functional. 
		/// </summary> 
		/// <param name="node"> The node to get the input for. </param> 
		/// <param name="useCache"> True to get the value from the cache. False otherwise. </param> 
		/// <returns> The value if it was found, NULL otherwise. </returns> 
		internal static string GetSeamTrackingOffCommand(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				var cachedValue = Cache.GetValueFromCache("8bc7c297-9e7d-4eb9-a9f9-1051ff46cebe", node);
				if (cachedValue != null)
				{
					return (string)cachedValue;
				}
				else
				{
					var value = ExternalMenuManager.GetUserValueForProcessor("8bc7c297-9e7d-4eb9-a9f9-1051ff46cebe", node);
					Cache.SetValueInCache("8bc7c297-9e7d-4eb9-a9f9-1051ff46cebe", node, value);
					return value;
				}
			}
			else
			{
				return ExternalMenuManager.GetUserValueForProcessor("8bc7c297-9e7d-4eb9-a9f9-1051ff46cebe", node);
			}
		}

		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Seam Tracking Off Command (Default: COMRCOF) for Seam tracking external menu toggle off.
		/// NOTE: The Seam Tracking Off Command  must be non-Null empty and without leaning and tapering whitespaces to be functional.
		/// </summary> 
		/// <param name="node"> The node to set the input for. </param> 
		/// <param name="value"> The value to set. </param> 
		/// <param name="useCache"> True to set the value in the cache. False otherwise. </param> 
		internal static void SetSeamTrackingOffCommand(CbtNode node, string value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "8bc7c297-9e7d-4eb9-a9f9-1051ff46cebe", value);

			if (useCache)
			{
				Cache.SetValueInCache("8bc7c297-9e7d-4eb9-a9f9-1051ff46cebe", node, value);
			}
		}

		#endregion

		#region External Menu Get / Set ShiftOutputType
		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Shift Output / Input. Default pulse (0). 
		/// </summary> 
		/// <param name="node"> The node to get the input for. </param> 
		/// <param name="useCache"> True to get the value from the cache. False otherwise. </param> 
		/// <returns> The value if it was found. </returns> 
		internal static int GetShiftOutputType(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				// The cache stores the parsed int, not the raw string, so the cast below relies on
				// every writer caching an int under this identifier.
				var cachedValue = Cache.GetValueFromCache("{4A1141E9-D540-4D1B-8767-12C8ABFF614F}", node);
				if (cachedValue != null)
				{
					// Unboxing needs an int exactly; a string or long cached under this identifier
					// would throw InvalidCastException here.
					return (int)cachedValue;
				}
				else
				{
					// int.Parse throws on null, empty or non-numeric text, so an unset or
					// non-numeric input throws instead of returning a default.
					var value = ExternalMenuManager.GetUserValueForProcessor("{4A1141E9-D540-4D1B-8767-12C8ABFF614F}", node);
					// The string is parsed twice, once for the cache and once for the return; both
					// give the same result or throw the same exception.
					Cache.SetValueInCache("{4A1141E9-D540-4D1B-8767-12C8ABFF614F}", node, int.Parse(value));
					return int.Parse(value);
				}
			}
			else
			{
				// The uncached path also parses, so a missing value throws here too.
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{4A1141E9-D540-4D1B-8767-12C8ABFF614F}", node));
			}
		}

		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Shift Output / Input. Default pulse (0).
		/// </summary> 
		/// <param name="node"> The node to set the input for. </param> 
		/// <param name="value"> The value to set. </param> 
		/// <param name="useCache"> True to set the value in the cache. False otherwise. </param> 
		internal static void SetShiftOutputType(CbtNode node, string value, bool useCache = true)
		{

			// The raw string goes to SMS unchecked; only the cached copy is converted.
			ExternalMenuManager.SetUserValueForProcessor(node, "{4A1141E9-D540-4D1B-8767-12C8ABFF614F}", value);

			if (useCache)
			{
				// Convert.ToInt32 returns 0 for null but throws on non-numeric text; here that
				// happens after SMS has already been written, so SMS keeps the text while the
				// cache is left unchanged.
				int convertedValue = Convert.ToInt32(value);
				Cache.SetValueInCache("{4A1141E9-D540-4D1B-8767-12C8ABFF614F}", node, convertedValue);
			}
		}

		#endregion

		#region External Menu Get / Set TouchShiftNumbering
		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Touch Shift Numbering. Default 0 
		/// </summary> 
		/// <param name="node"> The node to get the input for. </param> 
		/// <param name="useCache"> True to get the value from the cache. False otherwise. </param> 
		/// <returns> The value if it was found. </returns> 
		internal static int GetTouchShiftNumbering(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				// Cached as int; same rules as the shift output type: null is a miss, and text
				// that does not parse throws.
				var cachedValue = Cache.GetValueFromCache("{FA1C1D0A-4FAB-4E7B-9B54-879397CC8A8A}", node);
				if (cachedValue != null)
				{
					return (int)cachedValue;
				}
				else
				{
					// An empty or missing stored value makes int.Parse throw FormatException or
					// ArgumentNullException.
					var value = ExternalMenuManager.GetUserValueForProcessor("{FA1C1D0A-4FAB-4E7B-9B54-879397CC8A8A}", node);
					Cache.SetValueInCache("{FA1C1D0A-4FAB-4E7B-9B54-879397CC8A8A}", node, int.Parse(value));
					return int.Parse(value);
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{FA1C1D0A-4FAB-4E7B-9B54-879397CC8A8A}", node));
			}
		} 

		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Touch Shift Numbering. Default 0.
		/// </summary> 
		/// <param name="node"> The node to set the input for. </param> 
		/// <param name="value"> The value to set. </param> 
		/// <param name="useCache"> True to set the value in the cache. False otherwise. </param> 
		internal static void SetTouchShiftNumbering(CbtNode node, string value, bool useCache = true)
		{

			ExternalMenuManager.SetUserValueForProcessor(node, "{FA1C1D0A-4FAB-4E7B-9B54-879397CC8A8A}", value);

			if (useCache)
			{
				// A null value caches 0 while SMS holds null, so cached reads give 0 but uncached
				// reads throw.
				int convertedValue = Convert.ToInt32(value);
				Cache.SetValueInCache("{FA1C1D0A-4FAB-4E7B-9B54-879397CC8A8A}", node, convertedValue);
			}
		}

		#endregion

		#region External Menu Get / Set TouchOperationShiftVariableStart
		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Touch operation Shift variable start R0000s. Default 0. 
		/// </summary> 
		/// <param name="node"> The node to get the input for. </param> 
		/// <param name="useCache"> True to get the value from the cache. False otherwise. </param> 
		/// <returns> The value if it was found. </returns> 
		internal static int GetTouchOperationShiftVariableStart(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				// Same int cache pattern as the other numeric inputs; the stored text must parse
				// as an int.
				var cachedValue = Cache.GetValueFromCache("{6725596B-6574-44C5-ACE3-1AEDD52D8DE7}", node);
				if (cachedValue != null)
				{
					return (int)cachedValue;
				}
				else
				{
					var value = ExternalMenuManager.GetUserValueForProcessor("{6725596B-6574-44C5-ACE3-1AEDD52D8DE7}", node);
					Cache.SetValueInCache("{6725596B-6574-44C5-ACE3-1AEDD52D8DE7}", node, int.Parse(value));
					return int.Parse(value);
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{6725596B-6574-44C5-ACE3-1AEDD52D8DE7}", node));
			}
		}

		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Touch operation Shift variable start R0000s. Default 0.
		/// </summary> 
		/// <param name="node"> The node to set the input for. </param> 
		/// <param name="value"> The value to set. </param> 
		/// <param name="useCache"> True to set the value in the cache. False otherwise. </param> 
		internal static void SetTouchOperationShiftVariableStart(CbtNode node, int value, bool useCache = true)
		{
			// The setter takes an int, so SMS always receives text that int.Parse can read back.
			ExternalMenuManager.SetUserValueForProcessor(node, "{6725596B-6574-44C5-ACE3-1AEDD52D8DE7}", value.ToString());

			if (useCache)
			{
				// The int is cached as-is, which matches the cast used by the getter.
				Cache.SetValueInCache("{6725596B-6574-44C5-ACE3-1AEDD52D8DE7}", node, value);
			}
		}

		#endregion

		#region External Menu Get / Set MacroShiftVariable
		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Shiftvariable number for macro. DefaultID 200. 
		/// </summary> 
		/// <param name="node"> The node to get the input for. </param> 
		/// <param name="useCache"> True to get the value from the cache. False otherwise. </param> 
		/// <returns> The value if it was found. </returns> 
		internal static int GetMacroShiftVariable(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				// Same int cache pattern; the stored text must be an integer.
				var cachedValue = Cache.GetValueFromCache("{C825D23B-A909-46BC-B502-61499564E6C3}", node);
				if (cachedValue != null)
				{
					return (int)cachedValue;
				}
				else
				{
					var value = ExternalMenuManager.GetUserValueForProcessor("{C825D23B-A909-46BC-B502-61499564E6C3}", node);
					Cache.SetValueInCache("{C825D23B-A909-46BC-B502-61499564E6C3}", node, int.Parse(value));
					return int.Parse(value);
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{C825D23B-A909-46BC-B502-61499564E6C3}", node));
			}
		}

		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Shiftvariable number for macro. Default ID 200.
		/// </summary> 
		/// <param name="node"> The node to set the input for. </param> 
		/// <param name="value"> The value to set. </param> 
		/// <param name="useCache"> True to set the value in the cache. False otherwise. </param> 
		internal static void SetMacroShiftVariable(CbtNode node, int value, bool useCache = true)
		{
			// Stored as decimal text from int.ToString, so the getter can parse it again.
			ExternalMenuManager.SetUserValueForProcessor(node, "{C825D23B-A909-46BC-B502-61499564E6C3}", value.ToString());

			if (useCache)
			{
				Cache.SetValueInCache("{C825D23B-A909-46BC-B502-61499564E6C3}", node, value);
			}
		}

		#endregion

		#region External Menu Get / Set TouchMacroId
		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Touch macro ID. Default 0. 
		/// </summary> 
		/// <param name="node"> The node to get the input for. </param> 
		/// <param name="useCache"> True to get the value from the cache. False otherwise. </param> 
		/// <returns> The value if it was found. </returns> 
		internal static int GetTouchMacroId(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				// Same int cache pattern as the other numeric inputs.
				var cachedValue = Cache.GetValueFromCache("{1DB92F12-69FC-43CA-9443-2B5469E46944}", node);
				if (cachedValue != null)
				{
					return (int)cachedValue;
				}
				else
				{
					var value = ExternalMenuManager.GetUserValueForProcessor("{1DB92F12-69FC-43CA-9443-2B5469E46944}", node);
					Cache.SetValueInCache("{1DB92F12-69FC-43CA-9443-2B5469E46944}", node, int.Parse(value));
					return int.Parse(value);
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{1DB92F12-69FC-43CA-9443-2B5469E46944}", node));
			}
		}

		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Touch macro ID. Default 0.
		/// </summary> 
		/// <param name="node"> The node to set the input for. </param> 
		/// <param name="value"> The value to set. </param> 
		/// <param name="useCache"> True to set the value in the cache. False otherwise. </param> 
		internal static void SetTouchMacroId(CbtNode node, int value, bool useCache = true)
		{
			// The int is turned into text for SMS, while the cache keeps the int itself.
			ExternalMenuManager.SetUserValueForProcessor(node, "{1DB92F12-69FC-43CA-9443-2B5469E46944}", value.ToString());

			if (useCache)
			{
				Cache.SetValueInCache("{1DB92F12-69FC-43CA-9443-2B5469E46944}", node, value);
			}
		}

		#endregion

		#region External Menu Get / Set TouchMacroArguments
		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Touch macro Arguments R0000 x=? y=? z=? would be arguments. 
		/// </summary> 
		/// <param name="node"> The node to get the input for. </param> 
		/// <param name="useCache"> True to get the value from the cache. False otherwise. </param> 
		/// <returns> The value if it was found, NULL otherwise. </returns> 
		internal static string GetTouchMacroArguments(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				// Kept as text and cached exactly as read, with no parsing or trimming.
				var cachedValue = Cache.GetValueFromCache("{8AFB10CA-CF2C-4323-B424-E84EAFC451BF}", node);
				if (cachedValue != null)
				{
					return (string)cachedValue;
				}
				else
				{
					var value = ExternalMenuManager.GetUserValueForProcessor("{8AFB10CA-CF2C-4323-B424-E84EAFC451BF}", node);
					Cache.SetValueInCache("{8AFB10CA-CF2C-4323-B424-E84EAFC451BF}", node, value);
					return value;
				}
			}
			else
			{
				return ExternalMenuManager.GetUserValueForProcessor("{8AFB10CA-CF2C-4323-B424-E84EAFC451BF}", node);
			}
		}

		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Touch macro Arguments R0000 x=? y=? z=? would be arguments.
		/// </summary> 
		/// <param name="node"> The node to set the input for. </param> 
		/// <param name="value"> The value to set. </param> 
		/// <param name="useCache"> True to set the value in the cache. False otherwise. </param> 
		internal static void SetTouchMacroArguments(CbtNode node, string value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, "{8AFB10CA-CF2C-4323-B424-E84EAFC451BF}", value);

			if (useCache)
			{
				Cache.SetValueInCache("{8AFB10CA-CF2C-4323-B424-E84EAFC451BF}", node, value);
			}
		}

		#endregion

		#region External Menu Get / Set EulerOutputConvetion
		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Euler angle output convention for RPY(RZ*RY*RX), ZYX(RY*RX*RZ), ZYZ(RZ*RY*RZ2), YXZ(RX*RZ*RY), YXY(RY*RX*RY2), XYZ(RZ*RY*RX). Default RZ*RY*RX. 
		/// </summary> 
		/// <param name="node"> The node to get the input for. </param> 
		/// <param name="useCache"> True to get the value from the cache. False otherwise. </param> 
		/// <returns> The value if it was found. </returns> 
		internal static int GetEulerOutputConvention(CbtNode node, bool useCache = true)
		{
			if (useCache)
			{
				// The convention is cached as an int code; how each code maps to a rotation order
				// is decided by whatever reads it.
				var cachedValue = Cache.GetValueFromCache("{272780AE-1093-491D-9516-4689AAE2AF8D}", node);
				if (cachedValue != null)
				{
					return (int)cachedValue;
				}
				else
				{
					// Non-numeric stored text makes int.Parse throw here.
					var value = ExternalMenuManager.GetUserValueForProcessor("{272780AE-1093-491D-9516-4689AAE2AF8D}", node);
					Cache.SetValueInCache("{272780AE-1093-491D-9516-4689AAE2AF8D}", node, int.Parse(value));
					return int.Parse(value);
				}
			}
			else
			{
				return int.Parse(ExternalMenuManager.GetUserValueForProcessor("{272780AE-1093-491D-9516-4689AAE2AF8D}", node));
			}
		}

		/// <summary> 
		/// Presents the user defined MotomanWeldingProcess input related to 'Process menu' for processor 'Motoman welding'. 
		/// Used to set Euler angle output convention for RPY(RZ*RY*RX), ZYX(RY*RX*RZ), ZYZ(RZ*RY*RZ2), YXZ(RX*RZ*RY), YXY(RY*RX*RY2), XYZ(RZ*RY*RX). Default RZ*RY*RX.
		/// </summary> 
		/// <param name="node"> The node to set the input for. </param> 
		/// <param name="value"> The value to set. </param> 
		/// <param name="useCache"> True to set the value in the cache. False otherwise. </param> 
		internal static void SetEulerOutputConvention(CbtNode node, string value, bool useCache = true)
		{

			ExternalMenuManager.SetUserValueForProcessor(node, "{272780AE-1093-491D-9516-4689AAE2AF8D}", value);

			if (useCache)
			{
				// Same split as the other string-taking numeric setters: SMS receives the raw
				// text, and the cache receives only the converted int.
				int convertedValue = Convert.ToInt32(value);
				Cache.SetValueInCache("{272780AE-1093-491D-9516-4689AAE2AF8D}", node, convertedValue);
			}
		}

		#endregion

		#region Cache Management
		/// <summary> 
		/// Clear the value cache. 
		/// This can be used if you want to force the data to be retrieve from the file to update the cache. Also useful when the CBT is changed. 
		/// </summary> 
		internal static void ClearCache()
		{
			// Every input on every node is dropped; the next cached Get reads from SMS again.
			Cache.Clear();
		}

		#endregion

	}
}
