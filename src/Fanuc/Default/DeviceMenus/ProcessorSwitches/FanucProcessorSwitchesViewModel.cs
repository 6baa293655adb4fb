/*
 * Exposes the processor switch settings to the menu UI as bindable properties backed by menu
 * parameters found by post-variable name. Integer and boolean settings read and write UserValue,
 * while the three output-type settings read and write the SelectedIndex of a list parameter, whose
 * index meanings are given by the static source dictionaries. Changing a frame output type also
 * raises change notifications for the derived by-value flags so dependent controls refresh. Two
 * static flags hold expander states shared by every instance.
 */
using System.Collections.Generic;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Model = Raltevio.Rise.ApplicationLayer.ExternalMenu.Model;

namespace Raltevio.Processor.Fanuc.Default.DeviceMenus.ProcessorSwitches
{
    public class FanucProcessorSwitchesViewModel : ExternalMenuUiHandlerViewModel
    {


        /// <summary>
        /// Static, so the states set through IsExpandable1Checked and IsExpandable2Checked are
        /// shared by all view model instances and outlive any single one.
        /// </summary>
        private static bool expandable1 = false;
        private static bool expandable2 = false;

        #region Feed Output Type
        /// <summary>
        /// Maps list index to label; the key matches the SelectedIndex that FeedOutputType reads
        /// and writes. The expression body builds a new dictionary on each access.
        /// </summary>
        public static Dictionary<int, string> FeedOutputTypeSource => new Dictionary<int, string>
        {
            { 0, "By value" },
            { 1, "By register" },
        };
        #endregion


        #region User Frame Output Type
        /// <summary>
        /// Index 2 is the by-value entry that IsUserFrameOutputByValue tests for; the tool frame
        /// source below uses the same order.
        /// </summary>
        public static Dictionary<int, string> UserFrameOutputTypeSource => new Dictionary<int, string>
        {
           { 0, "Disable" },
           { 1, "By register" },
           { 2, "By value" },
        };
        #endregion

        #region Tool Frame Output Type
        public static Dictionary<int, string> ToolFrameOutputTypeSource => new Dictionary<int, string>
        {
            { 0, "Disable" },
            { 1, "By register" },
            { 2, "By value" },
        };
        #endregion

        /// <summary>
        /// Each access looks the parameter up again by its post-variable name instead of keeping a
        /// reference, so reads and writes reach whatever parameter the base class returns at that
        /// moment.
        /// </summary>
        public int MaximumLinePerFile
        {
            get => GetParameterByPostVariable<Model.IntegerParameter>("MaximumLinePerFile").UserValue;
            set
            {
                GetParameterByPostVariable<Model.IntegerParameter>("MaximumLinePerFile").UserValue = value;
                // The parameter is written before the notification, so a bound control that reads
                // the property back sees the new value.
                OnPropertyChanged(nameof(MaximumLinePerFile));
            }
        }

        public int MinimumToolNumber
        {
            get => GetParameterByPostVariable<Model.IntegerParameter>("MinimumToolNumber").UserValue;
            set
            {
                GetParameterByPostVariable<Model.IntegerParameter>("MinimumToolNumber").UserValue = value;
                OnPropertyChanged(nameof(MinimumToolNumber));
            }
        }

        public int MaximumToolNumber
        {
            get => GetParameterByPostVariable<Model.IntegerParameter>("MaximumToolNumber").UserValue;
            set
            {
                GetParameterByPostVariable<Model.IntegerParameter>("MaximumToolNumber").UserValue = value;
                OnPropertyChanged(nameof(MaximumToolNumber));
            }
        }

        public int UserFrameRegisterNumber
        {
            get => GetParameterByPostVariable<Model.IntegerParameter>("UserFrameRegisterNumber").UserValue;
            set
            {
                GetParameterByPostVariable<Model.IntegerParameter>("UserFrameRegisterNumber").UserValue = value;
                OnPropertyChanged(nameof(UserFrameRegisterNumber));
            }
        }

        public int ToolFrameRegisterNumber
        {
            get => GetParameterByPostVariable<Model.IntegerParameter>("ToolFrameRegisterNumber").UserValue;
            set
            {
                GetParameterByPostVariable<Model.IntegerParameter>("ToolFrameRegisterNumber").UserValue = value;
                OnPropertyChanged(nameof(ToolFrameRegisterNumber));
            }
        }

        public bool IsUserFrameOutputAsComment
        {
            get => GetParameterByPostVariable<Model.BooleanParameter>("IsUserFrameOutputAsComment").UserValue;
            set
            {
                GetParameterByPostVariable<Model.BooleanParameter>("IsUserFrameOutputAsComment").UserValue = value;
                OnPropertyChanged(nameof(IsUserFrameOutputAsComment));
            }
        }

        public bool IsToolFrameOutputAsComment
        {
            get => GetParameterByPostVariable<Model.BooleanParameter>("IsToolFrameOutputAsComment").UserValue;
            set
            {
                GetParameterByPostVariable<Model.BooleanParameter>("IsToolFrameOutputAsComment").UserValue = value;
                OnPropertyChanged(nameof(IsToolFrameOutputAsComment));                
            }
        }

        /// <summary>
        /// Stored as the list's selected index, so values are keys of FeedOutputTypeSource, for
        /// example 1 for the register entry.
        /// </summary>
        public int FeedOutputType
        {
            get => GetParameterByPostVariable<Model.ListParameter>("FeedOutputType").SelectedIndex;
            set
            {
                GetParameterByPostVariable<Model.ListParameter>("FeedOutputType").SelectedIndex = value;
                OnPropertyChanged(nameof(FeedOutputType));
            }
        }

        public int UserFrameOutputType
        {
            get => GetParameterByPostVariable<Model.ListParameter>("UserFrameOutputType").SelectedIndex;
            set
            {
                GetParameterByPostVariable<Model.ListParameter>("UserFrameOutputType").SelectedIndex = value;
                OnPropertyChanged(nameof(UserFrameOutputType));  
                // Both derived flags depend on this index, so they are announced here; without
                // these calls, controls bound to them keep their old state.
                OnPropertyChanged(nameof(IsUserFrameOutputByValue));
                OnPropertyChanged(nameof(IsUserFrameOutputDisabledOrByRegister));
            }
        }

        public int ToolFrameOutputType
        {
            get => GetParameterByPostVariable<Model.ListParameter>("ToolFrameOutputType").SelectedIndex;
            set
            {
                GetParameterByPostVariable<Model.ListParameter>("ToolFrameOutputType").SelectedIndex = value;
                OnPropertyChanged(nameof(ToolFrameOutputType));
                OnPropertyChanged(nameof(IsToolFrameOutputByValue));
                OnPropertyChanged(nameof(IsToolFrameOutputDisabledOrByRegister));
            }
        }

        /// <summary>
        /// True for index 0 and index 1; for example, selecting index 1 makes
        /// IsUserFrameOutputByValue false and this true.
        /// </summary>
        public bool IsUserFrameOutputDisabledOrByRegister => !IsUserFrameOutputByValue;

        public bool IsToolFrameOutputDisabledOrByRegister => !IsToolFrameOutputByValue;

        /// <summary>
        /// Compares with index 2, the by-value key in UserFrameOutputTypeSource.
        /// </summary>
        public bool IsUserFrameOutputByValue => UserFrameOutputType == 2;

        public bool IsToolFrameOutputByValue => ToolFrameOutputType == 2;

        public bool IsExpandable1Checked
        {
            get { return expandable1; }
            set
            {
                expandable1 = value;
                OnPropertyChanged(nameof(IsExpandable1Checked));
            }
        }

        public bool IsExpandable2Checked
        {
            get { return expandable2; }
            set
            {
                expandable2 = value;
                OnPropertyChanged(nameof(IsExpandable2Checked));
            }
        }
    }
}
