using System.Collections.Generic;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.ApplicationLayer.ExternalMenu.Model;

namespace Raltevio.Processor.Slim.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// This is the view model used to update the UI, using the bindings defined in the SlimProcessorSwitchesView.xaml
    /// file and the values stored in the ExampleMenuParameters.xml file. (Behind Code)
    /// </summary>
    public class SlimProcessorSwitchesViewModel : ExternalMenuUiHandlerViewModel
    {               
        /* To bind Collection sources in the XAML file to variables:*/
        /* Source="{Binding
        ElementName=BindingProxy, Path=Data.
            <Name>Source}}"*/
        /* To bind additional variables to parameters in the XAML file:*/
        /* <!-- @additional-binding --> . */

        //Expandables
        private static bool expandable1;
        /// <summary>
        /// These flags are static, so every instance of this view model shares the expanded state.
        /// </summary>
        private static bool expandable2;

        /* Show/Source values */
        public static Dictionary<int, string> MotionInstructionsOutputSource =>
            new Dictionary<int, string>{{0, "One line"}, {1, "Split"}};

        /// <summary>
        /// The keys are the list indexes that the processor compares against, so reordering entries
        /// changes what 1 and 2 mean in the processor.
        /// </summary>
        public static Dictionary<int, string> ToolChangeOutputTypeSource =>
            new Dictionary<int, string>{{0, "If needed"}, {1, "Disable"}, {2, "Enable"}};

        /// <summary>
        /// Only index 0 exists, so any other stored index has no entry in this list.
        /// </summary>
        public static Dictionary<int, string> ToolChangeTypeSource =>
            new Dictionary<int, string>{{0, "By variable"} };
        /* End Show/Source values */

        /* Parameters with string id set in XAML file */

        //general process parameters
        //Maximum number of points per program
        public int MaximumNumberOfPointsPerFile
        {
            get => GetParameterByPostVariable<IntegerParameter>("MaximumNumberOfPointsPerFile").UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>("MaximumNumberOfPointsPerFile").UserValue = value;
                OnPropertyChanged("MaximumNumberOfPointsPerFile");
            }
        }
        //Machine unit name
        public string MachineUnitName
        {
            get => GetParameterByPostVariable<TextParameter>("MachineUnitName").UserValue;
            set
            {
                GetParameterByPostVariable<TextParameter>("MachineUnitName").UserValue = value;
                OnPropertyChanged("MachineUnitName");
            }
        }

        //SLIM name of subroutines
        public string SubProgramName
        {
            get => GetParameterByPostVariable<TextParameter>("SubProgramName").UserValue;
            set
            {
                GetParameterByPostVariable<TextParameter>("SubProgramName").UserValue = value;
                OnPropertyChanged("SubProgramName");
            }
        }

        //Motion instructions output
        public int MotionInstructionsOutput
        {
            // List parameters are bound by selected index, which is the integer the processor
            // switch getters parse.
            get => GetParameterByPostVariable<ListParameter>("MotionInstructionsOutput").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("MotionInstructionsOutput").SelectedIndex = value;
                OnPropertyChanged("MotionInstructionsOutput");
            }
        }

        //Tool change parameters
        //Tool change global variable number 
        public int ToolChangeGlobalVariableNumber
        {
            get => GetParameterByPostVariable<IntegerParameter>("ToolChangeGlobalVariableNumber").UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>("ToolChangeGlobalVariableNumber").UserValue = value;
                OnPropertyChanged("ToolChangeGlobalVariableNumber");
            }
        }
        //Tool change macro program number
        public int ToolChangeProgramNumber
        {
            get => GetParameterByPostVariable<IntegerParameter>("ToolChangeProgramNumber").UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>("ToolChangeProgramNumber").UserValue = value;
                OnPropertyChanged("ToolChangeProgramNumber");
            }
        }

        //Tool change output type
        public int ToolChangeOutputType
        {
            get => GetParameterByPostVariable<ListParameter>("ToolChangeOutputType").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("ToolChangeOutputType").SelectedIndex = value;
                OnPropertyChanged("ToolChangeOutputType");
                // IsToolChangeEnabled is derived from this value, so its change is raised too,
                // keeping bound controls in step.
                OnPropertyChanged("IsToolChangeEnabled");
            }
        }

        //Tool change type
        public int ToolChangeType
        {
            get => GetParameterByPostVariable<ListParameter>("ToolChangeType").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("ToolChangeType").SelectedIndex = value;
                OnPropertyChanged("ToolChangeType");
            }
        }

        /* End Parameters with string id set in XAML file */

        /* Additional View Model Variables ----Define Below---*/

        public bool IsExpandable1Checked
        {
            get => expandable1;
            set
            {
                expandable1 = value;
                OnPropertyChanged("IsExpandable1Checked");
            }
        }

        public bool IsExpandable2Checked
        {
            get => expandable2;
            set
            {
                expandable2 = value;
                OnPropertyChanged("IsExpandable2Checked");
            }
        }

        /// <summary>
        /// Index 1 is "Disable"; both other choices enable the tool change fields.
        /// </summary>
        public bool IsToolChangeEnabled => ToolChangeOutputType != 1;


        /* Additional View Model Variables ----End Define---*/
    }
}
