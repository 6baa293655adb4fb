/*
 * Exposes processor switch settings as bindable properties for an external menu view. Each setting
 * property reads and writes a parameter that the base class looks up by its post variable name.
 * Each setter then raises a change notification under the same name. Properties whose values are
 * derived from other settings are notified from the setters they depend on. Three static flags
 * hold expansion state, so it is shared by every instance of the class.
 */
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.ApplicationLayer.ExternalMenu.Model;
using System.Collections.Generic;

namespace Raltevio.Processor.Abb.Default.DeviceMenus.ProcessorSwitches
{
	public class AbbProcessorSwitchesViewModel : ExternalMenuUiHandlerViewModel
	{
		#region Constants Static Fields
		#endregion

		#region Static Fields
		/// <summary>
		/// Being static, these flags keep their values across instances for the life of the process
		/// and start as false.
		/// </summary>
		static bool expandable1 = false;
		static bool expandable2 = false;
		static bool expandable3 = false;
		#endregion

		#region Static Properties
		public static Dictionary<int, string> WorkObjectDataOutputTypeSource
		{
			// A new dictionary is built on every read. Key 0 must stay "By reference" because
			// IsWorkObjectDataOutputByReference tests for index 0.
			get { return new Dictionary<int, string>() { { 0, "By reference" }, { 1, "By value" } }; }
		}

		public static Dictionary<int, string> ToolDataOutputTypeSource
		{
			// Key 0 must stay "By reference" because IsToolDataOutputByReference tests for index
			// 0.
			get { return new Dictionary<int, string>() { { 0, "By reference" }, { 1, "By value" } }; }
		}
		#endregion

		#region Properties
		public string MultiFileDirectory
		{
			// The same string is used for the parameter lookup and the notification, and it must
			// match an existing post variable name in both places.
			get { return GetParameterByPostVariable<TextParameter>("MultiFileDirectory").UserValue; }
			set
			{
				GetParameterByPostVariable<TextParameter>("MultiFileDirectory").UserValue = value;
				OnPropertyChanged("MultiFileDirectory");
			}
		}
		public string SubprogramSuffix
		{
			get { return GetParameterByPostVariable<TextParameter>("SubprogramSuffix").UserValue; }
			set
			{
				GetParameterByPostVariable<TextParameter>("SubprogramSuffix").UserValue = value;
				OnPropertyChanged("SubprogramSuffix");
			}
		}
		public string WorkObjectDataName
		{
			get { return GetParameterByPostVariable<TextParameter>("WorkObjectDataName").UserValue; }
			set
			{
				GetParameterByPostVariable<TextParameter>("WorkObjectDataName").UserValue = value;
				OnPropertyChanged("WorkObjectDataName");
			}
		}
		public bool IsWorkObjectDataOutputAsComment
		{
			// Boolean settings follow the same lookup pattern but read a BooleanParameter. The
			// lookup is typed, so the parameter must exist under this name with this type.
			get { return GetParameterByPostVariable<BooleanParameter>("IsWorkObjectDataOutputAsComment").UserValue; }
			set
			{
				GetParameterByPostVariable<BooleanParameter>("IsWorkObjectDataOutputAsComment").UserValue = value;
				OnPropertyChanged("IsWorkObjectDataOutputAsComment");
			}
		}
		public bool IsAppendProgramNameToWorkObjectEnabled
		{
			get { return GetParameterByPostVariable<BooleanParameter>("IsAppendProgramNameToWorkObjectEnabled").UserValue; }
			set
			{
				GetParameterByPostVariable<BooleanParameter>("IsAppendProgramNameToWorkObjectEnabled").UserValue = value;
				OnPropertyChanged("IsAppendProgramNameToWorkObjectEnabled");
			}
		}
		public string ToolDataName
		{
			get { return GetParameterByPostVariable<TextParameter>("ToolDataName").UserValue; }
			set
			{
				GetParameterByPostVariable<TextParameter>("ToolDataName").UserValue = value;
				OnPropertyChanged("ToolDataName");
			}
		}
		public bool IsToolDataOutputAsComment
		{
			get { return GetParameterByPostVariable<BooleanParameter>("IsToolDataOutputAsComment").UserValue; }
			set
			{
				GetParameterByPostVariable<BooleanParameter>("IsToolDataOutputAsComment").UserValue = value;
				OnPropertyChanged("IsToolDataOutputAsComment");
			}
		}
		public bool IsAppendProgramNameToToolDataEnabled
		{
			get { return GetParameterByPostVariable<BooleanParameter>("IsAppendProgramNameToToolDataEnabled").UserValue; }
			set
			{
				GetParameterByPostVariable<BooleanParameter>("IsAppendProgramNameToToolDataEnabled").UserValue = value;
				OnPropertyChanged("IsAppendProgramNameToToolDataEnabled");
			}
		}
		public string ToolDataCenterOfGravity
		{
			get { return GetParameterByPostVariable<TextParameter>("ToolDataCenterOfGravity").UserValue; }
			set
			{
				GetParameterByPostVariable<TextParameter>("ToolDataCenterOfGravity").UserValue = value;
				OnPropertyChanged("ToolDataCenterOfGravity");
			}
		}
		public string ToolDataAxesOfMoment
		{
			get { return GetParameterByPostVariable<TextParameter>("ToolDataAxesOfMoment").UserValue; }
			set
			{
				GetParameterByPostVariable<TextParameter>("ToolDataAxesOfMoment").UserValue = value;
				OnPropertyChanged("ToolDataAxesOfMoment");
			}
		}
		public string ToolDataMomentsOfInertia
		{
			get { return GetParameterByPostVariable<TextParameter>("ToolDataMomentsOfInertia").UserValue; }
			set
			{
				GetParameterByPostVariable<TextParameter>("ToolDataMomentsOfInertia").UserValue = value;
				OnPropertyChanged("ToolDataMomentsOfInertia");
			}
		}
		public int MaximumNumberOfPointsPerFile
		{
			// The IntegerParameter's user value also drives IsProgramMultiFileOutput.
			get { return GetParameterByPostVariable<IntegerParameter>("MaximumNumberOfPointsPerFile").UserValue; }
			set
			{
				GetParameterByPostVariable<IntegerParameter>("MaximumNumberOfPointsPerFile").UserValue = value;
				OnPropertyChanged("MaximumNumberOfPointsPerFile");
				// IsProgramMultiFileOutput has no setter of its own, so this extra notification is
				// the only way bound views learn that it changed.
				OnPropertyChanged("IsProgramMultiFileOutput");
			}
		}
		public double ToolDataLoadWeight
		{
			// The load weight is held as a double in a DoubleParameter, not as text like the other
			// tool data values.
			get { return GetParameterByPostVariable<DoubleParameter>("ToolDataLoadWeight").UserValue; }
			set
			{
				GetParameterByPostVariable<DoubleParameter>("ToolDataLoadWeight").UserValue = value;
				OnPropertyChanged("ToolDataLoadWeight");
			}
		}
		public int WorkObjectDataOutputType
		{
			// This property stores the selected position in the list parameter, not the displayed
			// label. With WorkObjectDataOutputTypeSource, 0 is "By reference" and 1 is "By value".
			get { return GetParameterByPostVariable<ListParameter>("WorkObjectDataOutputType").SelectedIndex; }
			set
			{
				GetParameterByPostVariable<ListParameter>("WorkObjectDataOutputType").SelectedIndex = value;
				OnPropertyChanged("WorkObjectDataOutputType");
				// The derived flag below depends on this index, so it is notified together with
				// it.
				OnPropertyChanged("IsWorkObjectDataOutputByReference");
			}
		}
		public int ToolDataOutputType
		{
			get { return GetParameterByPostVariable<ListParameter>("ToolDataOutputType").SelectedIndex; }
			set
			{
				GetParameterByPostVariable<ListParameter>("ToolDataOutputType").SelectedIndex = value;
				OnPropertyChanged("ToolDataOutputType");
				// This keeps IsToolDataOutputByReference in step with the selected index.
				OnPropertyChanged("IsToolDataOutputByReference");
			}
		}
		public bool IsProgramMultiFileOutput
		{
			// Only zero means single-file output. For example, 0 gives false, and 500 or any other
			// nonzero value, including a negative one, gives true.
			get { return MaximumNumberOfPointsPerFile != 0; }
		}
		public bool IsWorkObjectDataOutputByReference
		{
			// This is true only for index 0. Index 1 or any other index gives false.
			get { return WorkObjectDataOutputType == 0; }
		}
		public bool IsToolDataOutputByReference
		{
			get { return ToolDataOutputType == 0; }
		}
		public bool IsExpandable1Checked
		{
			get { return expandable1; }
			set
			{
				// Writing the static field changes the value that every instance returns, but only
				// this instance raises the notification.
				expandable1 = value;
				OnPropertyChanged("IsExpandable1Checked");
			}
		}
		public bool IsExpandable2Checked
		{
			get { return expandable2; }
			set
			{
				// The static field is shared like expandable1, and other instances get no
				// notification.
				expandable2 = value;
				OnPropertyChanged("IsExpandable2Checked");
			}
		}
		public bool IsExpandable3Checked
		{
			get { return expandable3; }
			set
			{
				// The static field is shared, so other instances' bindings see the new value only
				// when they read it again.
				expandable3 = value;
				OnPropertyChanged("IsExpandable3Checked");
			}
		}
		#endregion

		#region Constructors
		#endregion

		#region Methods Public
		#endregion

		#region Methods Protected
		#endregion

		#region Event Handlers
		#endregion

		#region Methods Private
		#endregion

		#region Nested Types
		#endregion

		#region Interface Methods
		#endregion
	}
}
