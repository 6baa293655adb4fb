/*
 * View model for a tooling activation menu. It supplies the option lists for three list parameters
 * and exposes each menu parameter, looked up by its post variable name, as a bindable property.
 * Setters write the parameter's user value or selected index and raise change notification.
 * Changing the overall condition also notifies IsToolingActivationDeactivationPresent, which is
 * computed from it.
 */
using System.Collections.Generic;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.ApplicationLayer.ExternalMenu.Model;

namespace Raltevio.Processor.Common.Default.DeviceMenus.ToolingActivationSettings
{
    public class CommonToolingActivationSettingsViewModel : ExternalMenuUiHandlerViewModel
    {
        #region PopulateListSource

        /// <summary>
        /// Each access builds a new dictionary from index to label; in the overall list, 0 is the
        /// no-activation entry, which is the value IsToolingActivationDeactivationPresent tests.
        /// </summary>
        public static Dictionary<int, string> ToolingActivationDeactivationConditionSource => new Dictionary<int, string> { { 0, "No tooling activation" }, { 1, "Activate/Deactivate at the start and end of file." }, { 2, "Activate/Deactivate with tool call." }, { 3, "Activate/Deactivate at every path." } };
        public static Dictionary<int, string> ToolingActivationConditionSource => new Dictionary<int, string> { { 0, "Before the linear plunge move" }, { 1, "After the linear plunge move" }, { 2, "Before the first point of contact with part" }, { 3, "After the first point of contact with part" }, { 4, "Before the first none joint move" }, { 5, "After the first none joint move" }, { 6, "Before the first move of the operation" }, { 7, "After the first move of the operation" } };
        public static Dictionary<int, string> ToolingDeactivationConditionSource => new Dictionary<int, string> { { 0, "Before the linear retract move" }, { 1, "After the linear retract move" }, { 2, "Before the last point of contact with part" }, { 3, "After the last point of contact with part" }, { 4, "Before the last none joint move" }, { 5, "After the last none joint move" }, { 6, "Before the last move of the operation" }, { 7, "After the last move of the operation" } };
        #endregion PopulateListSource

        #region ExpandableAuxiliaryMenu

        /// <summary>
        /// Macro texts are read from and written to the TextParameter's UserValue, so the parameter
        /// itself stays the store for the value.
        /// </summary>
        public string ToolingActivationMacro
        {
            get { return GetParameterByPostVariable<TextParameter>("ToolingActivationMacro").UserValue; }
            set { GetParameterByPostVariable<TextParameter>("ToolingActivationMacro").UserValue = value; OnPropertyChanged("ToolingActivationMacro"); }
        }
        public string ToolingDeactivationMacro
        {
            get { return GetParameterByPostVariable<TextParameter>("ToolingDeactivationMacro").UserValue; }
            set { GetParameterByPostVariable<TextParameter>("ToolingDeactivationMacro").UserValue = value; OnPropertyChanged("ToolingDeactivationMacro"); }
        }
        #endregion ExpandableAuxiliaryMenu

        /// <summary>
        /// Stored as the list parameter's SelectedIndex; the setter also notifies
        /// IsToolingActivationDeactivationPresent because that property is derived from this one.
        /// </summary>
        public int ToolingActivationDeactivationCondition
        {
            get { return GetParameterByPostVariable<ListParameter>("ToolingActivationDeactivationCondition").SelectedIndex; }
            set {GetParameterByPostVariable<ListParameter>("ToolingActivationDeactivationCondition").SelectedIndex = value; OnPropertyChanged("ToolingActivationDeactivationCondition"); OnPropertyChanged("IsToolingActivationDeactivationPresent"); }
        }
        public int ToolingActivationCondition
        {
            get { return GetParameterByPostVariable<ListParameter>("ToolingActivationCondition").SelectedIndex; }
            set { GetParameterByPostVariable<ListParameter>("ToolingActivationCondition").SelectedIndex = value; OnPropertyChanged("ToolingActivationCondition"); }

        }
        public int ToolingDeactivationCondition
        {
            get { return GetParameterByPostVariable<ListParameter>("ToolingDeactivationCondition").SelectedIndex; }
            set { GetParameterByPostVariable<ListParameter>("ToolingDeactivationCondition").SelectedIndex = value; OnPropertyChanged("ToolingDeactivationCondition"); }
        }
        /// <summary>
        /// False only when the condition index is 0; computed on each read, so it has no setter or
        /// stored value.
        /// </summary>
        public bool IsToolingActivationDeactivationPresent => ToolingActivationDeactivationCondition != 0;


        /// <summary>
        /// Static, so every instance of this view model shares and sees the same checked state; it
        /// starts false.
        /// </summary>
        private static bool expandable1 = false;
        public bool IsExpandable1Checked
        {
            get { return expandable1; }
            set { expandable1 = value;
                OnPropertyChanged("IsExpandable1Checked");
            }
        }
        
    }
}
