/*
 * Presents the KUKA processor switch settings as bindable properties for a WPF menu, backed by
 * parameters looked up by their post-variable key through the inherited
 * GetParameterByPostVariable. Each setter writes the parameter's UserValue (text, integer,
 * boolean) or SelectedIndex (list), then raises OnPropertyChanged so bound controls reread the
 * value. Setters of the list choices that gate other controls also raise notifications for the
 * computed IsEnabled flags. Static dictionaries supply the combo box items, keyed from 0 upward so
 * a key lines up with a list selected index. Three static fields hold expander open states shared
 * by every instance.
 */
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.ApplicationLayer.ExternalMenu.Model;
using NLog;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace Raltevio.Processor.Kuka.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Holds no parameter state of its own: every parameter-backed property goes through the base
    /// class lookup on each get and set, so the values live in the parameters, not here.
    /// </summary>
    public class KukaProcessorSwitchesViewModel : ExternalMenuUiHandlerViewModel
    {
        /// <summary>
        /// Static, so expander states are shared by all instances and outlast any single view model
        /// within the process; each starts collapsed (false).
        /// </summary>
        private static bool expandable1 = false;
        private static bool expandable2 = false;
        private static bool expandable3 = false;

        #region ComboBox source

        /// <summary>
        /// Each read builds a new dictionary; key 0 is the only-if-needed choice and key 1 is
        /// always.
        /// </summary>
        public static Dictionary<int, string> DatFileOutputSource
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    {0, KukaResources.DatFileOutputOnlyIfNeeded},
                    {1, KukaResources.Always}
                };
            }
        }

        /// <summary>
        /// Five entries keyed 0 to 4; only key 0 (Disable) leaves the base-frame-as-comment option
        /// enabled, see IsBaseFrameOutputAsCommentEnabled.
        /// </summary>
        public static Dictionary<int, string> BaseOutputTypeSource
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    {0, KukaResources.Disable},
                    {1, KukaResources.DefineByRegister},
                    {2, KukaResources.DefineByValue},
                    {3, KukaResources.SynchronizedBase},
                    {4, KukaResources.BasicPackage}
                };
            }
        }

        /// <summary>
        /// Three entries keyed 0 to 2; as with the base list, only key 0 (Disable) enables the
        /// tool-frame-as-comment option.
        /// </summary>
        public static Dictionary<int, string> ToolOutputTypeSource
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    {0, KukaResources.Disable},
                    {1, KukaResources.DefineByRegister},
                    {2, KukaResources.DefineByValue}
                };
            }
        }

        /// <summary>
        /// Key 0 selects binary and key 1 decimal formatting for status and turns.
        /// </summary>
        public static Dictionary<int, string> StatusAndTurnsOutputFormatSource
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    {0, KukaResources.StatusAndTurnsFormatBinary},
                    {1, KukaResources.StatusAndTurnsFormatDecimal}
                };
            }
        }

        /// <summary>
        /// Key 0 means no feed output; keys 1 and 2 pick the two feed output forms.
        /// </summary>
        public static Dictionary<int, string> FeedOutputTypeSource
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    {0, KukaResources.None},
                    {1, KukaResources.FeedOutputFormatDirectToVelCp},
                    {2, KukaResources.FeedOutputFormatUsingBas}
                };
            }
        }

        /// <summary>
        /// Key 1 is Disable, which IsToolChangeMacroNameTypeEnabled and
        /// IsToolChangeMacroCustomNameEnabled both test for; keys 0 and 2 keep the macro name
        /// controls enabled.
        /// </summary>
        public static Dictionary<int, string> ToolChangeOutputTypeSource
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    {0, KukaResources.IfNeeded},
                    {1, KukaResources.Disable},
                    {2, KukaResources.Enable}
                };
            }
        }

        /// <summary>
        /// Key 0 (CustomName) is the only choice that enables the custom name text, provided tool
        /// change output is not 1.
        /// </summary>
        public static Dictionary<int, string> ToolChangeMacroNameTypeSource
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    {0, KukaResources.CustomName},
                    {1, KukaResources.ToolName}
                };
            }
        }

        /// <summary>
        /// Key 0 places the first tool change before home and key 1 after it.
        /// </summary>
        public static Dictionary<int, string> FirstToolChangeOutputConditionSource
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    {0, KukaResources.BeforeHome},
                    {1, KukaResources.AfterHome}
                };
            }
        }

        #endregion

        #region Tool change macro custom name

        public string ToolChangeMacroCustomName
        {
            // The parameter is looked up again on every access; the string key must match the post
            // variable name used by the base class.
            get => GetParameterByPostVariable<TextParameter>("ToolChangeMacroCustomName").UserValue;
            set
            {
                GetParameterByPostVariable<TextParameter>("ToolChangeMacroCustomName").UserValue = value;
                // Raised after the write so a binding that rereads on the notification gets the
                // new value.
                OnPropertyChanged(nameof(ToolChangeMacroCustomName));
            }
        }

        #endregion

        #region Maximum points per file

        /// <summary>
        /// Same pattern as the text property, backed by an integer parameter's UserValue.
        /// </summary>
        public int MaximumPointPerFile
        {
            get => GetParameterByPostVariable<IntegerParameter>("MaximumPointPerFile").UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>("MaximumPointPerFile").UserValue = value;
                OnPropertyChanged(nameof(MaximumPointPerFile));
            }
        }
        #endregion

        #region Advance LookAhead

        public int AdvanceLookAheadValue
        {
            get => GetParameterByPostVariable<IntegerParameter>("AdvanceLookAheadValue").UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>("AdvanceLookAheadValue").UserValue = value;
                OnPropertyChanged(nameof(AdvanceLookAheadValue));
            }
        }


        #endregion

        /// <summary>
        /// Integer parameter, read and written with the same lookup-then-notify pattern as the
        /// others.
        /// </summary>
        public int ExternalBaseKinematicSystemNumber
        {
            get => GetParameterByPostVariable<IntegerParameter>("ExternalBaseKinematicSystemNumber").UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>("ExternalBaseKinematicSystemNumber").UserValue = value;
                OnPropertyChanged(nameof(ExternalBaseKinematicSystemNumber));
            }
        }

        #region $MACHINE_DEF

        public int MachineDefinitionNumber
        {
            get => GetParameterByPostVariable<IntegerParameter>("MachineDefinitionNumber").UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>("MachineDefinitionNumber").UserValue = value;
                OnPropertyChanged(nameof(MachineDefinitionNumber));
            }
        }

        #endregion

        #region Output file properties

        /// <summary>
        /// Boolean parameter; its setter notifies only for itself, so nothing here recomputes when
        /// it changes.
        /// </summary>
        public bool IsOutputFilePropertiesEnabled
        {
            get => GetParameterByPostVariable<BooleanParameter>("IsOutputFilePropertiesEnabled").UserValue;
            set
            {
                GetParameterByPostVariable<BooleanParameter>("IsOutputFilePropertiesEnabled").UserValue = value;
                OnPropertyChanged(nameof(IsOutputFilePropertiesEnabled));
            }
        }

        #region Status & Turns

        public bool IsOutputStatusAndTurnsOnEveryPtpMoveEnabled
        {
            get => GetParameterByPostVariable<BooleanParameter>("IsOutputStatusAndTurnsOnEveryPtpMoveEnabled").
                UserValue;
            set
            {
                GetParameterByPostVariable<BooleanParameter>("IsOutputStatusAndTurnsOnEveryPtpMoveEnabled").UserValue =
                    value;
                OnPropertyChanged(nameof(IsOutputStatusAndTurnsOnEveryPtpMoveEnabled));
            }
        }

        #endregion

        #region BAS and LOOKA_HOME

        public bool IsOutputBasInitMoveInsideFoldSectionEnabled
        {
            get => GetParameterByPostVariable<BooleanParameter>("IsOutputBasInitMoveInsideFoldSectionEnabled").
                UserValue;
            set
            {
                GetParameterByPostVariable<BooleanParameter>("IsOutputBasInitMoveInsideFoldSectionEnabled").UserValue =
                    value;
                OnPropertyChanged(nameof(IsOutputBasInitMoveInsideFoldSectionEnabled));
            }
        }

        #endregion

        #region $TABLE_OFFSET

        public bool IsOutputTableOffsetExplicitlyEnabled
        {
            get => GetParameterByPostVariable<BooleanParameter>("IsOutputTableOffsetExplicitlyEnabled").UserValue;
            set
            {
                GetParameterByPostVariable<BooleanParameter>("IsOutputTableOffsetExplicitlyEnabled").UserValue = value;
                OnPropertyChanged(nameof(IsOutputTableOffsetExplicitlyEnabled));
            }
        }

        #endregion

        #endregion

        #region BASE and TOOL Frame properties

        /// <summary>
        /// Whether this control is usable is given by IsBaseFrameOutputAsCommentEnabled, which
        /// depends on BaseOutputType, not on this value.
        /// </summary>
        public bool IsBaseFrameOutputAsComment
        {
            get => GetParameterByPostVariable<BooleanParameter>("IsBaseFrameOutputAsComment").UserValue;
            set
            {
                GetParameterByPostVariable<BooleanParameter>("IsBaseFrameOutputAsComment").UserValue = value;
                OnPropertyChanged(nameof(IsBaseFrameOutputAsComment));
            }
        }

        public bool IsToolFrameOutputAsComment
        {
            get => GetParameterByPostVariable<BooleanParameter>("IsToolFrameOutputAsComment").UserValue;
            set
            {
                GetParameterByPostVariable<BooleanParameter>("IsToolFrameOutputAsComment").UserValue = value;
                OnPropertyChanged(nameof(IsToolFrameOutputAsComment));
            }
        }

        #endregion

        #region ComboBox's selected index

        /// <summary>
        /// Exposes the list parameter's SelectedIndex, which the dictionary keys of
        /// DatFileOutputSource correspond to.
        /// </summary>
        public int DatFileOutput
        {
            get => GetParameterByPostVariable<ListParameter>("DatFileOutput").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("DatFileOutput").SelectedIndex = value;
                OnPropertyChanged(nameof(DatFileOutput));
            }
        }

        /// <summary>
        /// Besides its own notification, raises IsBaseFrameOutputAsCommentEnabled, because that
        /// flag is computed from this index and would otherwise show a stale state; for example,
        /// setting 2 turns the flag from true to false.
        /// </summary>
        public int BaseOutputType
        {
            get => GetParameterByPostVariable<ListParameter>("BaseOutputType").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("BaseOutputType").SelectedIndex = value;
                OnPropertyChanged(nameof(BaseOutputType));
                OnPropertyChanged(nameof(IsBaseFrameOutputAsCommentEnabled));
            }
        }

        /// <summary>
        /// Also raises IsToolFrameOutputAsCommentEnabled, which is computed from this index.
        /// </summary>
        public int ToolOutputType
        {
            get => GetParameterByPostVariable<ListParameter>("ToolOutputType").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("ToolOutputType").SelectedIndex = value;
                OnPropertyChanged(nameof(ToolOutputType));
                OnPropertyChanged(nameof(IsToolFrameOutputAsCommentEnabled));
            }
        }

        public int StatusAndTurnsOutputFormat
        {
            get => GetParameterByPostVariable<ListParameter>("StatusAndTurnsOutputFormat").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("StatusAndTurnsOutputFormat").SelectedIndex = value;
                OnPropertyChanged(nameof(StatusAndTurnsOutputFormat));
            }
        }

        public int FeedOutputType
        {
            get => GetParameterByPostVariable<ListParameter>("FeedOutputType").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("FeedOutputType").SelectedIndex = value;
                OnPropertyChanged(nameof(FeedOutputType));
            }
        }

        #endregion

        #region TCH

        /// <summary>
        /// Raises both tool change macro flags because each tests this index; setting 1 makes both
        /// false whatever ToolChangeMacroNameType holds, and setting 0 or 2 re-enables the name
        /// type choice.
        /// </summary>
        public int ToolChangeOutputType
        {
            get => GetParameterByPostVariable<ListParameter>("ToolChangeOutputType").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("ToolChangeOutputType").SelectedIndex = value;
                OnPropertyChanged(nameof(ToolChangeOutputType));
                OnPropertyChanged(nameof(IsToolChangeMacroNameTypeEnabled));
                OnPropertyChanged(nameof(IsToolChangeMacroCustomNameEnabled));
            }
        }

        /// <summary>
        /// Raises IsToolChangeMacroCustomNameEnabled, the only flag that reads this index.
        /// </summary>
        public int ToolChangeMacroNameType
        {
            get => GetParameterByPostVariable<ListParameter>("ToolChangeMacroNameType").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("ToolChangeMacroNameType").SelectedIndex = value;
                OnPropertyChanged(nameof(ToolChangeMacroNameType));
                OnPropertyChanged(nameof(IsToolChangeMacroCustomNameEnabled));
            }
        }

        /// <summary>
        /// Also raises both tool change macro flags, so bound controls reread them when this index
        /// changes.
        /// </summary>
        public int FirstToolChangeOutputCondition
        {
            get => GetParameterByPostVariable<ListParameter>("FirstToolChangeOutputCondition").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("FirstToolChangeOutputCondition").SelectedIndex = value;
                OnPropertyChanged(nameof(FirstToolChangeOutputCondition));
                OnPropertyChanged(nameof(IsToolChangeMacroNameTypeEnabled));
                OnPropertyChanged(nameof(IsToolChangeMacroCustomNameEnabled));
            }
        }

        #endregion

        #region IsEnabled conditions

        /// <summary>
        /// Computed on each read from the list parameter, with no backing field; true only while
        /// the selected index is 0 (Disable).
        /// </summary>
        public bool IsBaseFrameOutputAsCommentEnabled => (BaseOutputType == 0);
        public bool IsToolFrameOutputAsCommentEnabled => (ToolOutputType == 0);

        /// <summary>
        /// True for every tool change output index except 1 (Disable).
        /// </summary>
        public bool IsToolChangeMacroNameTypeEnabled =>
                    !(ToolChangeOutputType == 1);

        /// <summary>
        /// Needs both conditions: with ToolChangeOutputType 2 and ToolChangeMacroNameType 0 it is
        /// true; with name type 1 it is false; with output type 1 it is false regardless of name
        /// type.
        /// </summary>
        public bool IsToolChangeMacroCustomNameEnabled =>
            ToolChangeOutputType != 1 && ToolChangeMacroNameType == 0;

        #endregion
        
        #region Expander IsChecked properties

        /// <summary>
        /// Reads and writes the shared static field; the change notification fires only on this
        /// instance, so other instances show the new state only when they next read it.
        /// </summary>
        public bool IsExpandable1Checked
        {
            get { return expandable1; }
            set
            {
                expandable1 = value;
                OnPropertyChanged(nameof(IsExpandable1Checked));
            }
        }

        /// <summary>
        /// Same shared-static pattern as IsExpandable1Checked, for the second expander.
        /// </summary>
        public bool IsExpandable2Checked
        {
            get { return expandable2; }
            set
            {
                expandable2 = value;
                OnPropertyChanged(nameof(IsExpandable2Checked));
            }
        }

        /// <summary>
        /// Same shared-static pattern, for the third expander.
        /// </summary>
        public bool IsExpandable3Checked
        {
            get { return expandable3; }
            set
            {
                expandable3 = value;
                OnPropertyChanged(nameof(IsExpandable3Checked));
            }
        }

        #endregion
    }
}
