/*
 * Presents a Motoman processor switch menu as bindable properties over parameters held by the
 * ExternalMenuUiHandlerViewModel base class. Each text, number, flag and list property passes its
 * get and set to GetParameterByPostVariable with a string key, then reads or writes UserValue or
 * SelectedIndex. The values therefore live in the parameter objects, not in this class. Setters
 * then raise OnPropertyChanged with the same string so a bound view refreshes. Static dictionaries
 * supply the labels for the list properties, keyed from 0 upward. Five static flags hold expander
 * states that are shared by every instance.
 */
using System.Collections.Generic;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.ApplicationLayer.ExternalMenu.Model;

namespace Raltevio.Processor.Motoman.Default.DeviceMenus.ProcessorSwitches
{
    /// <summary>
    /// Declares no instance fields of its own. Menu values live in the base class parameters, and
    /// the expander states live in the static flags at the end.
    /// </summary>
    public class MotomanProcessorSwitchesViewModel : ExternalMenuUiHandlerViewModel
    {
        /// <summary>
        /// Each get builds a new dictionary. A caller that adds or removes entries changes only its
        /// own copy, and the next read starts again from these three entries. Keys run 0 to 2, the
        /// same zero-based range that the ControllerType property passes through as SelectedIndex.
        /// </summary>
        public static Dictionary<int, string> ControllerTypeSource
        {
            get { return new Dictionary<int, string>
            {
                { 0, "ERC/MRC/XRC Series" },
                { 1, "NX Series" },
                { 2, "DX/YRC Series" },
            }; }
        }

        /// <summary>
        /// Holds two entries, keys 0 and 1. For example, a RobotOutputFormat of 1 pairs with the
        /// "Pulse output" label here. Like every source in this class, it is rebuilt on each read.
        /// </summary>
        public static Dictionary<int, string> RobotOutputFormatSource
        {
            get { return new Dictionary<int, string>
            {
                { 0, "Cartesian output" },
                { 1, "Pulse output" },
            }; }
        }

        /// <summary>
        /// Has the same keys and labels as RobotOutputFormatSource but is a separate dictionary, so
        /// either one can be changed without affecting the other.
        /// </summary>
        public static Dictionary<int, string> BaseOutputFormatSource
        {
            get { return new Dictionary<int, string>
            {
                { 0, "Cartesian output" },
                { 1, "Pulse output" },
            }; }
        }

        /// <summary>
        /// Key 0 carries an angle label rather than the Cartesian label used by the robot and base
        /// sets; key 1 uses the same pulse label.
        /// </summary>
        public static Dictionary<int, string> StationOutputFormatSource
        {
            get { return new Dictionary<int, string>
            {
                { 0, "Angle output" },
                { 1, "Pulse output" },
            }; }
        }

        /// <summary>
        /// Lists three frames keyed 0 to 2. ReferenceFrameOfBaseSource repeats this set in its own
        /// instance, so the two lists can diverge if one is edited.
        /// </summary>
        public static Dictionary<int, string> ReferenceFrameOfRobotSource
        {
            get { return new Dictionary<int, string>
            {
                { 0, "BASE frame (W.C.S)" },
                { 1, "ROBOT frame" },
                { 2, "USER frame" },
            }; }
        }

        /// <summary>
        /// Rebuilt on each read like the robot set. Its keys must stay aligned with the positions
        /// ReferenceFrameOfBase stores.
        /// </summary>
        public static Dictionary<int, string> ReferenceFrameOfBaseSource
        {
            get { return new Dictionary<int, string>
            {
                { 0, "BASE frame (W.C.S)" },
                { 1, "ROBOT frame" },
                { 2, "USER frame" },
            }; }
        }

        /// <summary>
        /// Uses the expanded getter form but behaves like the others: each read returns a fresh
        /// two-entry dictionary.
        /// </summary>
        public static Dictionary<int, string> JointSpaceMoveOutputVariablesSource
        {
            get
            {
                return new Dictionary<int, string>
                {
                    { 0, "Use P-variables" },
                    { 1, "Use C-variables" },
                };
            }
        }

        /// <summary>
        /// Lists three permission labels keyed 0 to 2, where key 2 combines the other two. It is
        /// paired with the JobFilePermissionAttribute index further down.
        /// </summary>
        public static Dictionary<int, string> JobFilePermissionAttributeSource
        {
            get
            {
                return new Dictionary<int, string>
                {
                    { 0, "Read only" },
                    { 1, "Write only" },
                    { 2, "Read/Write" }
                };
            }
        }

        /// <summary>
        /// This is the pattern for every parameter-backed property that follows. The getter looks
        /// the parameter up by key on each access and keeps no cached reference; the setter writes
        /// UserValue and then notifies. The key must name a parameter the base class holds with the
        /// matching parameter type. The notification string must equal the property name, or bound
        /// controls won't refresh.
        /// </summary>
        public string JobComment
        {
            get => (GetParameterByPostVariable<TextParameter>("JobComment")).UserValue;
            set
            {
                (GetParameterByPostVariable<TextParameter>("JobComment")).UserValue = value;
                // Notifies without comparing against the old value, so assigning the current text
                // still raises PropertyChanged.
                OnPropertyChanged("JobComment");
            }
        }

        /// <summary>
        /// Backed by an IntegerParameter. The value is written as given, so any limit on the point
        /// count has to come from the parameter or the view.
        /// </summary>
        public int MaximumNumberOfPointsPerFile
        {
            get => (GetParameterByPostVariable<IntegerParameter>("MaximumNumberOfPointsPerFile")).UserValue;
            set
            {
                (GetParameterByPostVariable<IntegerParameter>("MaximumNumberOfPointsPerFile")).UserValue = value;
                OnPropertyChanged("MaximumNumberOfPointsPerFile");
            }
        }

        /// <summary>
        /// The robot, base and external axis starting-location properties share this integer
        /// pattern and differ only in their key string.
        /// </summary>
        public int RobotAxisPositionVariableStartingLocation
        {
            get => (GetParameterByPostVariable<IntegerParameter>("RobotAxisPositionVariableStartingLocation")).UserValue;
            set
            {
                (GetParameterByPostVariable<IntegerParameter>("RobotAxisPositionVariableStartingLocation")).UserValue = value;
                OnPropertyChanged("RobotAxisPositionVariableStartingLocation");
            }
        }

        public int BaseAxisPositionVariableStartingLocation
        {
            get => (GetParameterByPostVariable<IntegerParameter>("BaseAxisPositionVariableStartingLocation")).UserValue;
            set
            {
                (GetParameterByPostVariable<IntegerParameter>("BaseAxisPositionVariableStartingLocation")).UserValue = value;
                OnPropertyChanged("BaseAxisPositionVariableStartingLocation");
            }
        }

        public int ExternalAxisPositionVariableStartingLocation
        {
            get => (GetParameterByPostVariable<IntegerParameter>("ExternalAxisPositionVariableStartingLocation")).UserValue;
            set
            {
                (GetParameterByPostVariable<IntegerParameter>("ExternalAxisPositionVariableStartingLocation")).UserValue = value;
                OnPropertyChanged("ExternalAxisPositionVariableStartingLocation");
            }
        }

        /// <summary>
        /// Factors and zero values come in pairs for J1 to J6, each a separate DoubleParameter
        /// keyed by its own name. Editing one joint's pair never touches another joint's.
        /// </summary>
        public double J1DegToPulseFactor
        {
            get => (GetParameterByPostVariable<DoubleParameter>("J1DegToPulseFactor")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("J1DegToPulseFactor")).UserValue = value;
                OnPropertyChanged("J1DegToPulseFactor");
            }
        }

        /// <summary>
        /// Stored as a double like the factor, not as an integer.
        /// </summary>
        public double J1ZeroPulseValue
        {
            get => (GetParameterByPostVariable<DoubleParameter>("J1ZeroPulseValue")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("J1ZeroPulseValue")).UserValue = value;
                OnPropertyChanged("J1ZeroPulseValue");
            }
        }

        /// <summary>
        /// Same lookup-then-notify pattern as J1. Only the key string changes, and it must match
        /// the property name exactly.
        /// </summary>
        public double J2DegToPulseFactor
        {
            get => (GetParameterByPostVariable<DoubleParameter>("J2DegToPulseFactor")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("J2DegToPulseFactor")).UserValue = value;
                OnPropertyChanged("J2DegToPulseFactor");
            }
        }

        public double J2ZeroPulseValue
        {
            get => (GetParameterByPostVariable<DoubleParameter>("J2ZeroPulseValue")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("J2ZeroPulseValue")).UserValue = value;
                OnPropertyChanged("J2ZeroPulseValue");
            }
        }

        public double J3DegToPulseFactor
        {
            get => (GetParameterByPostVariable<DoubleParameter>("J3DegToPulseFactor")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("J3DegToPulseFactor")).UserValue = value;
                OnPropertyChanged("J3DegToPulseFactor");
            }
        }

        public double J3ZeroPulseValue
        {
            get => (GetParameterByPostVariable<DoubleParameter>("J3ZeroPulseValue")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("J3ZeroPulseValue")).UserValue = value;
                OnPropertyChanged("J3ZeroPulseValue");
            }
        }

        /// <summary>
        /// J4 to J6 repeat the pattern. A key copied from a neighbouring joint without renaming
        /// would silently bind two properties to one parameter.
        /// </summary>
        public double J4DegToPulseFactor
        {
            get => (GetParameterByPostVariable<DoubleParameter>("J4DegToPulseFactor")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("J4DegToPulseFactor")).UserValue = value;
                OnPropertyChanged("J4DegToPulseFactor");
            }
        }

        public double J4ZeroPulseValue
        {
            get => (GetParameterByPostVariable<DoubleParameter>("J4ZeroPulseValue")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("J4ZeroPulseValue")).UserValue = value;
                OnPropertyChanged("J4ZeroPulseValue");
            }
        }

        public double J5DegToPulseFactor
        {
            get => (GetParameterByPostVariable<DoubleParameter>("J5DegToPulseFactor")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("J5DegToPulseFactor")).UserValue = value;
                OnPropertyChanged("J5DegToPulseFactor");
            }
        }

        public double J5ZeroPulseValue
        {
            get => (GetParameterByPostVariable<DoubleParameter>("J5ZeroPulseValue")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("J5ZeroPulseValue")).UserValue = value;
                OnPropertyChanged("J5ZeroPulseValue");
            }
        }

        public double J6DegToPulseFactor
        {
            get => (GetParameterByPostVariable<DoubleParameter>("J6DegToPulseFactor")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("J6DegToPulseFactor")).UserValue = value;
                OnPropertyChanged("J6DegToPulseFactor");
            }
        }

        public double J6ZeroPulseValue
        {
            get => (GetParameterByPostVariable<DoubleParameter>("J6ZeroPulseValue")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("J6ZeroPulseValue")).UserValue = value;
                OnPropertyChanged("J6ZeroPulseValue");
            }
        }

        /// <summary>
        /// Station1 to Station4 follow the joints' factor and zero-value pairing but spell out
        /// "Degree" in both the property name and the key. Renaming either side breaks the lookup
        /// or the notification.
        /// </summary>
        public double Station1DegreeToPulseFactor
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Station1DegreeToPulseFactor")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Station1DegreeToPulseFactor")).UserValue = value;
                OnPropertyChanged("Station1DegreeToPulseFactor");
            }
        }

        public double Station1ZeroPulseValue
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Station1ZeroPulseValue")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Station1ZeroPulseValue")).UserValue = value;
                OnPropertyChanged("Station1ZeroPulseValue");
            }
        }

        public double Station2DegreeToPulseFactor
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Station2DegreeToPulseFactor")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Station2DegreeToPulseFactor")).UserValue = value;
                OnPropertyChanged("Station2DegreeToPulseFactor");
            }
        }

        /// <summary>
        /// Station2's zero value is independent of Station1's even though both use the same
        /// parameter type.
        /// </summary>
        public double Station2ZeroPulseValue
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Station2ZeroPulseValue")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Station2ZeroPulseValue")).UserValue = value;
                OnPropertyChanged("Station2ZeroPulseValue");
            }
        }

        public double Station3DegreeToPulseFactor
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Station3DegreeToPulseFactor")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Station3DegreeToPulseFactor")).UserValue = value;
                OnPropertyChanged("Station3DegreeToPulseFactor");
            }
        }

        public double Station3ZeroPulseValue
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Station3ZeroPulseValue")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Station3ZeroPulseValue")).UserValue = value;
                OnPropertyChanged("Station3ZeroPulseValue");
            }
        }

        public double Station4DegreeToPulseFactor
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Station4DegreeToPulseFactor")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Station4DegreeToPulseFactor")).UserValue = value;
                OnPropertyChanged("Station4DegreeToPulseFactor");
            }
        }

        public double Station4ZeroPulseValue
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Station4ZeroPulseValue")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Station4ZeroPulseValue")).UserValue = value;
                OnPropertyChanged("Station4ZeroPulseValue");
            }
        }

        /// <summary>
        /// Base1 to Base3 repeat the station pattern for three base axes, each with its own factor
        /// and zero value.
        /// </summary>
        public double Base1DegreeToPulseFactor
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Base1DegreeToPulseFactor")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Base1DegreeToPulseFactor")).UserValue = value;
                OnPropertyChanged("Base1DegreeToPulseFactor");
            }
        }

        public double Base1ZeroPulseValue
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Base1ZeroPulseValue")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Base1ZeroPulseValue")).UserValue = value;
                OnPropertyChanged("Base1ZeroPulseValue");
            }
        }

        public double Base2DegreeToPulseFactor
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Base2DegreeToPulseFactor")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Base2DegreeToPulseFactor")).UserValue = value;
                OnPropertyChanged("Base2DegreeToPulseFactor");
            }
        }

        public double Base2ZeroPulseValue
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Base2ZeroPulseValue")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Base2ZeroPulseValue")).UserValue = value;
                OnPropertyChanged("Base2ZeroPulseValue");
            }
        }

        public double Base3DegreeToPulseFactor
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Base3DegreeToPulseFactor")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Base3DegreeToPulseFactor")).UserValue = value;
                OnPropertyChanged("Base3DegreeToPulseFactor");
            }
        }

        public double Base3ZeroPulseValue
        {
            get => (GetParameterByPostVariable<DoubleParameter>("Base3ZeroPulseValue")).UserValue;
            set
            {
                (GetParameterByPostVariable<DoubleParameter>("Base3ZeroPulseValue")).UserValue = value;
                OnPropertyChanged("Base3ZeroPulseValue");
            }
        }

        /// <summary>
        /// Boolean switches map to BooleanParameter.UserValue, so toggling a checkbox bound here
        /// writes straight through to the parameter.
        /// </summary>
        public bool IsCircularMoveTechnologyUsingFpt
        {
            get => (GetParameterByPostVariable<BooleanParameter>("IsCircularMoveTechnologyUsingFpt")).UserValue;
            set
            {
                (GetParameterByPostVariable<BooleanParameter>("IsCircularMoveTechnologyUsingFpt")).UserValue = value;
                OnPropertyChanged("IsCircularMoveTechnologyUsingFpt");
            }
        }

        /// <summary>
        /// The user frame and tool frame comment flags are separate parameters, so either can be on
        /// without the other.
        /// </summary>
        public bool IsUserFrameOutputAsComment
        {
            get => (GetParameterByPostVariable<BooleanParameter>("IsUserFrameOutputAsComment")).UserValue;
            set
            {
                (GetParameterByPostVariable<BooleanParameter>("IsUserFrameOutputAsComment")).UserValue = value;
                OnPropertyChanged("IsUserFrameOutputAsComment");
            }
        }

        public bool IsToolFrameOutputAsComment
        {
            get => (GetParameterByPostVariable<BooleanParameter>("IsToolFrameOutputAsComment")).UserValue;
            set
            {
                (GetParameterByPostVariable<BooleanParameter>("IsToolFrameOutputAsComment")).UserValue = value;
                OnPropertyChanged("IsToolFrameOutputAsComment");
            }
        }

        /// <summary>
        /// The job destroy, directory destroy and save complete flags are independent booleans.
        /// Nothing here links them to JobFilePermissionAttribute.
        /// </summary>
        public bool IsJobDestroyAttributeEnabled
        {
            get => (GetParameterByPostVariable<BooleanParameter>("IsJobDestroyAttributeEnabled")).UserValue;
            set
            {
                (GetParameterByPostVariable<BooleanParameter>("IsJobDestroyAttributeEnabled")).UserValue = value;
                OnPropertyChanged("IsJobDestroyAttributeEnabled");
            }
        }

        public bool IsDirectoryDestroyAttributeEnabled
        {
            get => (GetParameterByPostVariable<BooleanParameter>("IsDirectoryDestroyAttributeEnabled")).UserValue;
            set
            {
                (GetParameterByPostVariable<BooleanParameter>("IsDirectoryDestroyAttributeEnabled")).UserValue = value;
                OnPropertyChanged("IsDirectoryDestroyAttributeEnabled");
            }
        }

        public bool IsSaveCompleteAttributeEnabled
        {
            get => (GetParameterByPostVariable<BooleanParameter>("IsSaveCompleteAttributeEnabled")).UserValue;
            set
            {
                (GetParameterByPostVariable<BooleanParameter>("IsSaveCompleteAttributeEnabled")).UserValue = value;
                OnPropertyChanged("IsSaveCompleteAttributeEnabled");
            }
        }

        /// <summary>
        /// List-backed properties expose SelectedIndex rather than the selected label, so the int
        /// is a position. For this property, 0, 1 or 2 lines up with the keys in
        /// ControllerTypeSource.
        /// </summary>
        public int ControllerType
        {
            get => GetParameterByPostVariable<ListParameter>("ControllerType").SelectedIndex;
            set
            {
                // The value goes to SelectedIndex as given; any bounds are whatever the
                // ListParameter enforces.
                GetParameterByPostVariable<ListParameter>("ControllerType").SelectedIndex = value;
                OnPropertyChanged("ControllerType");
            }
        }

        /// <summary>
        /// Setting 1 selects the second entry, which RobotOutputFormatSource labels "Pulse output";
        /// 0 selects "Cartesian output".
        /// </summary>
        public int RobotOutputFormat
        {
            get => GetParameterByPostVariable<ListParameter>("RobotOutputFormat").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("RobotOutputFormat").SelectedIndex = value;
                OnPropertyChanged("RobotOutputFormat");
            }
        }

        /// <summary>
        /// Uses the same two positions as RobotOutputFormat but a separate list parameter, so robot
        /// and base output formats can differ.
        /// </summary>
        public int BaseOutputFormat
        {
            get => GetParameterByPostVariable<ListParameter>("BaseOutputFormat").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("BaseOutputFormat").SelectedIndex = value;
                OnPropertyChanged("BaseOutputFormat");
            }
        }

        /// <summary>
        /// Position 0 here corresponds to the angle label in StationOutputFormatSource, not the
        /// Cartesian one.
        /// </summary>
        public int StationOutputFormat
        {
            get => GetParameterByPostVariable<ListParameter>("StationOutputFormat").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("StationOutputFormat").SelectedIndex = value;
                OnPropertyChanged("StationOutputFormat");
            }
        }

        /// <summary>
        /// Robot and base frames are stored in separate list parameters. For example, the robot can
        /// use USER frame (2) while the base stays on BASE frame (0).
        /// </summary>
        public int ReferenceFrameOfRobot
        {
            get => GetParameterByPostVariable<ListParameter>("ReferenceFrameOfRobot").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("ReferenceFrameOfRobot").SelectedIndex = value;
                OnPropertyChanged("ReferenceFrameOfRobot");
            }
        }

        public int ReferenceFrameOfBase
        {
            get => GetParameterByPostVariable<ListParameter>("ReferenceFrameOfBase").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("ReferenceFrameOfBase").SelectedIndex = value;
                OnPropertyChanged("ReferenceFrameOfBase");
            }
        }

        /// <summary>
        /// A value of 0 or 1 picks between the P and C labels in
        /// JointSpaceMoveOutputVariablesSource.
        /// </summary>
        public int JointSpaceMoveOutputVariables
        {
            get => GetParameterByPostVariable<ListParameter>("JointSpaceMoveOutputVariables").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("JointSpaceMoveOutputVariables").SelectedIndex = value;
                OnPropertyChanged("JointSpaceMoveOutputVariables");
            }
        }

        /// <summary>
        /// Holds position 0, 1 or 2 from JobFilePermissionAttributeSource. Position 2 is the
        /// combined read and write entry.
        /// </summary>
        public int JobFilePermissionAttribute
        {
            get => GetParameterByPostVariable<ListParameter>("JobFilePermissionAttribute").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("JobFilePermissionAttribute").SelectedIndex = value;
                OnPropertyChanged("JobFilePermissionAttribute");
            }
        }

        /// <summary>
        /// Because the field is static, one value is shared by every instance of this view model
        /// and lasts for the life of the process after any instance is discarded. It starts false.
        /// </summary>
        private static bool expandable1;
        /// <summary>
        /// Unlike the properties above, this flag is not stored in a menu parameter. The setter
        /// notifies only the instance it was called on, so another live instance sees the new value
        /// on its next read but receives no PropertyChanged event.
        /// </summary>
        public bool IsExpandable1Checked
        {
            get { return expandable1; }
            set
            {
                expandable1 = value;
                OnPropertyChanged("IsExpandable1Checked");
            }
        }

        /// <summary>
        /// Shares the same static rules as the first expander flag: one value for all instances,
        /// and notification on the calling instance only.
        /// </summary>
        private static bool expandable2;
        public bool IsExpandable2Checked
        {
            get { return expandable2; }
            set
            {
                expandable2 = value;
                OnPropertyChanged("IsExpandable2Checked");
            }
        }

        /// <summary>
        /// Also static and independent of the menu parameters, so it is not saved or restored with
        /// them.
        /// </summary>
        private static bool expandable3;
        public bool IsExpandable3Checked
        {
            get { return expandable3; }
            set
            {
                expandable3 = value;
                OnPropertyChanged("IsExpandable3Checked");
            }
        }

        /// <summary>
        /// Follows the same pattern. The string passed to OnPropertyChanged must match the property
        /// name for a bound expander to update.
        /// </summary>
        private static bool expandable4;
        public bool IsExpandable4Checked
        {
            get { return expandable4; }
            set
            {
                expandable4 = value;
                OnPropertyChanged("IsExpandable4Checked");
            }
        }

        /// <summary>
        /// The last of the five static expander flags. Setting it on one view model changes what
        /// every other instance reads.
        /// </summary>
        private static bool expandable5;
        public bool IsExpandable5Checked
        {
            get { return expandable5; }
            set
            {
                expandable5 = value;
                OnPropertyChanged("IsExpandable5Checked");
            }
        }
    }
}
