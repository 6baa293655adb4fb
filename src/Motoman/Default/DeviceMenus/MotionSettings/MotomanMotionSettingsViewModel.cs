/*
 * Exposes the motion settings as bindable properties for the external menu UI. Each value property
 * finds its parameter by post variable name on every get and set, reads or writes its UserValue or
 * SelectedIndex, and raises a change notification with the property name. Two read-only flags are
 * derived from the selected linear motion approximation index, and four expander states live in
 * static fields.
 */
using System.Collections.Generic;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.ApplicationLayer.ExternalMenu.Model;

namespace Raltevio.Processor.Motoman.Default.DeviceMenus.MotionSettings
{
    public class MotomanMotionSettingsViewModel : ExternalMenuUiHandlerViewModel
    {
        /// <summary>
        /// Builds a new dictionary on each get; the keys 0, 1 and 2 are the indices that
        /// IsLinearPositionLevelEnabled and IsLinearPositionDistanceEnabled compare against, so
        /// they must stay in step with those checks.
        /// </summary>
        public static Dictionary<int, string> LinearMotionApproximationSource
        {
            get
            {
                return new Dictionary<int, string>
                {
                    {0, "None"},
                    {1, "Position Level"},
                    {2, "Position Distance"}
                };
            }
        }

        /// <summary>
        /// Backed by the SelectedIndex of the list parameter. The setter also raises notifications
        /// for the two derived flags, because they have no setters of their own and would not
        /// refresh otherwise; setting 2, for example, makes IsLinearPositionDistanceEnabled true
        /// and IsLinearPositionLevelEnabled false.
        /// </summary>
        public int LinearMotionApproximation
        {
            get => GetParameterByPostVariable<ListParameter>("LinearMotionApproximation").SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>("LinearMotionApproximation").SelectedIndex = value;
                OnPropertyChanged("LinearMotionApproximation");
                OnPropertyChanged("IsLinearPositionDistanceEnabled");
                OnPropertyChanged("IsLinearPositionLevelEnabled");
            }
        }
        
        public int JointSpeed
        {
            // The post variable string must match the parameter's name exactly, since
            // GetParameterByPostVariable is called with it on each access.
            get => GetParameterByPostVariable<IntegerParameter>("JointSpeed").UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>("JointSpeed").UserValue = value;
                OnPropertyChanged("JointSpeed");
            }
        }

        /// <summary>
        /// True only for index 1, and notified from the LinearMotionApproximation setter rather
        /// than by itself.
        /// </summary>
        public bool IsLinearPositionLevelEnabled    
        {
            get => LinearMotionApproximation == 1;
        }

        public int JointPositionLevel
        {
            get => GetParameterByPostVariable<IntegerParameter>("JointPositionLevel").UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>("JointPositionLevel").UserValue = value;
                OnPropertyChanged("JointPositionLevel");
            }
        }

        public int LinearPositionLevelValue
        {
            get => GetParameterByPostVariable<IntegerParameter>("LinearPositionLevelValue").UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>("LinearPositionLevelValue").UserValue = value;
                OnPropertyChanged("LinearPositionLevelValue");
            }
        }

        public int CircularPositionLevelValue
        {
            get => GetParameterByPostVariable<IntegerParameter>("CircularPositionLevelValue").UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>("CircularPositionLevelValue").UserValue = value;
                OnPropertyChanged("CircularPositionLevelValue");
            }
        }

        public int PositionAngularSpeed
        {
            get => GetParameterByPostVariable<IntegerParameter>("PositionAngularSpeed").UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>("PositionAngularSpeed").UserValue = value;
                OnPropertyChanged("PositionAngularSpeed");
            }
        }

        public double LinearPositionDistance
        {
            // Uses a DoubleParameter, unlike the integer settings, so the distance keeps its
            // fraction.
            get => GetParameterByPostVariable<DoubleParameter>("LinearPositionDistance").UserValue;
            set
            {
                GetParameterByPostVariable<DoubleParameter>("LinearPositionDistance").UserValue = value;
                OnPropertyChanged("LinearPositionDistance");
            }
        }

        /// <summary>
        /// Each boolean setting from here on passes straight through to its BooleanParameter, with
        /// no dependent notifications.
        /// </summary>
        public bool IsJointPositionLevelEnabled
        {
            get => GetParameterByPostVariable<BooleanParameter>("IsJointPositionLevelEnabled").UserValue;
            set
            {
                GetParameterByPostVariable<BooleanParameter>("IsJointPositionLevelEnabled").UserValue = value;
                OnPropertyChanged("IsJointPositionLevelEnabled");
            }
        }

        public bool IsCircularPositionLevelEnabled
        {
            get => GetParameterByPostVariable<BooleanParameter>("IsCircularPositionLevelEnabled").UserValue;
            set
            {
                GetParameterByPostVariable<BooleanParameter>("IsCircularPositionLevelEnabled").UserValue = value;
                OnPropertyChanged("IsCircularPositionLevelEnabled");
            }
        }

        public bool IsPositionAngularSpeedEnabled
        {
            get => GetParameterByPostVariable<BooleanParameter>("IsPositionAngularSpeedEnabled").UserValue;
            set
            {
                GetParameterByPostVariable<BooleanParameter>("IsPositionAngularSpeedEnabled").UserValue = value;
                OnPropertyChanged("IsPositionAngularSpeedEnabled");
            }
        }

        public bool OutputMotionParametersOnlyWhenValuesChange
        {
            get => GetParameterByPostVariable<BooleanParameter>("OutputMotionParametersOnlyWhenValuesChange").UserValue;
            set
            {
                GetParameterByPostVariable<BooleanParameter>("OutputMotionParametersOnlyWhenValuesChange").UserValue = value;
                OnPropertyChanged("OutputMotionParametersOnlyWhenValuesChange");
            }
        }

        public bool IsLinearPositionDistanceEnabled
        {
            // True only for index 2, so at most one of the two linear flags is true at a time, and
            // both are false for index 0.
            get => LinearMotionApproximation == 2;
        }

        /// <summary>
        /// Static, so the checked state is shared by every instance of this view model and outlives
        /// any instance; only the instance whose setter runs raises IsExpandable1Checked, so other
        /// open instances get no notification.
        /// </summary>
        private static bool expandable1;
        public bool IsExpandable1Checked
        {
            get => expandable1;
            set 
            {
                expandable1 = value;
                OnPropertyChanged("IsExpandable1Checked");
            }
        }
        /// <summary>
        /// Static and shared across instances in the same way as expandable1.
        /// </summary>
        private static bool expandable2;
        public bool IsExpandable2Checked
        {
            get => expandable2;
            set 
            {
                expandable2 = value;
                OnPropertyChanged("IsExpandable2Checked");
            }
        }
        private static bool expandable3;
        public bool IsExpandable3Checked
        {
            get => expandable3;
            set 
            {
                expandable3 = value;
                OnPropertyChanged("IsExpandable3Checked");
            }
        }
        /// <summary>
        /// Like the other three, static and shared by all instances.
        /// </summary>
        private static bool expandable4;

        public bool IsExpandable4Checked
        {
            get => expandable4;
            set
            {
                expandable4 = value;
                OnPropertyChanged("IsExpandable4Checked");
            }
        }
    }
}
