/*
 * Exposes the motion settings menu's parameters as bindable properties of a view model. No
 * property holds a value of its own. Each getter looks up the menu parameter by a post variable
 * name and reads it, and each setter writes that parameter and then raises a change notification.
 * List parameters are read and written through their selected index, and integer and boolean
 * parameters through their user value. Every access repeats the lookup, so the menu parameters
 * stay the single store and anything else reading them sees what the view set.
 */
using System.Collections.Generic;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Model = Raltevio.Rise.ApplicationLayer.ExternalMenu.Model;

namespace Raltevio.Processor.Fanuc.Default.DeviceMenus.MotionSettings
{
    /// <summary>
    /// View model of the motion settings menu: every property reads and writes the menu parameter
    /// of the same post variable, as FanucProcessorSwitchesViewModel does.
    /// </summary>
    public class FanucMotionSettingsViewModel : ExternalMenuUiHandlerViewModel
    {
        /// <summary>
        /// Keys match the ListParameter index of the three termination types; each entry is what
        /// the post writes after the move (see the *MotionTerminationType values).
        /// </summary>
        public static Dictionary<int, string> MotionTerminationTypeSource => new Dictionary<int, string>
        {
            { 0, "None" },
            { 1, "FINE" },
            { 2, "CNT" },
        };

        /// <summary>
        /// The selected index of the joint termination type list. In MotionTerminationTypeSource,
        /// picking CNT gives 2, and index 0 maps to "None".
        /// </summary>
        public int JointMotionTerminationType
        {
            // The string must equal the post variable of the menu parameter. It is not tied to the
            // property name, so renaming the property leaves this lookup unchanged.
            get => GetParameterByPostVariable<Model.ListParameter>("JointMotionTerminationType").SelectedIndex;
            set
            {
                // The value goes into the list's selected index as given. The view model checks it
                // neither against the list length nor against the source keys.
                GetParameterByPostVariable<Model.ListParameter>("JointMotionTerminationType").SelectedIndex = value;
                // Raised after the write, so a listener that reads the property on notification
                // gets the new index from the parameter. The nameof keeps the notified name equal
                // to the property name.
                OnPropertyChanged(nameof(JointMotionTerminationType));
            }
        }

        /// <summary>
        /// Same pattern as the joint list, for linear moves, under its own post variable.
        /// </summary>
        public int LinearMotionTerminationType
        {
            get => GetParameterByPostVariable<Model.ListParameter>("LinearMotionTerminationType").SelectedIndex;
            set
            {
                GetParameterByPostVariable<Model.ListParameter>("LinearMotionTerminationType").SelectedIndex = value;
                OnPropertyChanged(nameof(LinearMotionTerminationType));
            }
        }

        /// <summary>
        /// Same pattern for circular moves; the three lists share one key set,
        /// MotionTerminationTypeSource.
        /// </summary>
        public int CircularMotionTerminationType
        {
            get => GetParameterByPostVariable<Model.ListParameter>("CircularMotionTerminationType").SelectedIndex;
            set
            {
                GetParameterByPostVariable<Model.ListParameter>("CircularMotionTerminationType").SelectedIndex = value;
                OnPropertyChanged(nameof(CircularMotionTerminationType));
            }
        }

        /// <summary>
        /// Read and written whatever termination type is selected; the view model does not link
        /// this value to the list above.
        /// </summary>
        public int CntJointPositioningPathValue
        {
            // The type argument names the parameter kind expected under this post variable, unlike
            // the list properties above, which use a list parameter.
            get => GetParameterByPostVariable<Model.IntegerParameter>("CntJointPositioningPathValue").UserValue;
            set
            {
                GetParameterByPostVariable<Model.IntegerParameter>("CntJointPositioningPathValue").UserValue = value;
                OnPropertyChanged(nameof(CntJointPositioningPathValue));
            }
        }

        public int CntLinearPositioningPathValue
        {
            get => GetParameterByPostVariable<Model.IntegerParameter>("CntLinearPositioningPathValue").UserValue;
            set
            {
                GetParameterByPostVariable<Model.IntegerParameter>("CntLinearPositioningPathValue").UserValue = value;
                OnPropertyChanged(nameof(CntLinearPositioningPathValue));
            }
        }

        public int CntCircularPositioningPathValue
        {
            get => GetParameterByPostVariable<Model.IntegerParameter>("CntCircularPositioningPathValue").UserValue;
            set
            {
                GetParameterByPostVariable<Model.IntegerParameter>("CntCircularPositioningPathValue").UserValue = value;
                OnPropertyChanged(nameof(CntCircularPositioningPathValue));
            }
        }

        /// <summary>
        /// Integer user value stored unchanged. Any range or unit belongs to the menu parameter,
        /// not to this view model.
        /// </summary>
        public int JointSpeed
        {
            get => GetParameterByPostVariable<Model.IntegerParameter>("JointSpeed").UserValue;
            set
            {
                GetParameterByPostVariable<Model.IntegerParameter>("JointSpeed").UserValue = value;
                OnPropertyChanged(nameof(JointSpeed));
            }
        }

        /// <summary>
        /// One acceleration value per motion kind, each under its own post variable. Each setter
        /// writes only its own parameter.
        /// </summary>
        public int JointAccelerationAndDecelerationForJointMotion
        {
            get => GetParameterByPostVariable<Model.IntegerParameter>("JointAccelerationAndDecelerationForJointMotion").UserValue;
            set
            {
                GetParameterByPostVariable<Model.IntegerParameter>("JointAccelerationAndDecelerationForJointMotion").UserValue = value;
                OnPropertyChanged(nameof(JointAccelerationAndDecelerationForJointMotion));
            }
        }

        public int JointAccelerationAndDecelerationForLinearMotion
        {
            get => GetParameterByPostVariable<Model.IntegerParameter>("JointAccelerationAndDecelerationForLinearMotion").UserValue;
            set
            {
                GetParameterByPostVariable<Model.IntegerParameter>("JointAccelerationAndDecelerationForLinearMotion").UserValue = value;
                OnPropertyChanged(nameof(JointAccelerationAndDecelerationForLinearMotion));
            }
        }

        public int JointAccelerationAndDecelerationForCircularMotion
        {
            get => GetParameterByPostVariable<Model.IntegerParameter>("JointAccelerationAndDecelerationForCircularMotion").UserValue;
            set
            {
                GetParameterByPostVariable<Model.IntegerParameter>("JointAccelerationAndDecelerationForCircularMotion").UserValue = value;
                OnPropertyChanged(nameof(JointAccelerationAndDecelerationForCircularMotion));
            }
        }

        /// <summary>
        /// Boolean user value. Clearing this flag does not touch the acceleration values above,
        /// which keep their stored numbers.
        /// </summary>
        public bool IsJointAccelerationDecelerationEnabled
        {
            get => GetParameterByPostVariable<Model.BooleanParameter>("IsJointAccelerationDecelerationEnabled").UserValue;
            set
            {
                GetParameterByPostVariable<Model.BooleanParameter>("IsJointAccelerationDecelerationEnabled").UserValue = value;
                OnPropertyChanged(nameof(IsJointAccelerationDecelerationEnabled));
            }
        }

        public bool IsLinearAccelerationDecelerationEnabled
        {
            get => GetParameterByPostVariable<Model.BooleanParameter>("IsLinearAccelerationDecelerationEnabled").UserValue;
            set
            {
                GetParameterByPostVariable<Model.BooleanParameter>("IsLinearAccelerationDecelerationEnabled").UserValue = value;
                OnPropertyChanged(nameof(IsLinearAccelerationDecelerationEnabled));
            }
        }

        public bool IsCircularAccelerationDecelerationEnabled
        {
            get => GetParameterByPostVariable<Model.BooleanParameter>("IsCircularAccelerationDecelerationEnabled").UserValue;
            set
            {
                GetParameterByPostVariable<Model.BooleanParameter>("IsCircularAccelerationDecelerationEnabled").UserValue = value;
                OnPropertyChanged(nameof(IsCircularAccelerationDecelerationEnabled));
            }
        }

        /// <summary>
        /// Like the other flags, setting it writes only its own parameter and raises only its own
        /// notification. No other property changes with it.
        /// </summary>
        public bool IsPthMotionEnabled
        {
            get => GetParameterByPostVariable<Model.BooleanParameter>("IsPthMotionEnabled").UserValue;
            set
            {
                GetParameterByPostVariable<Model.BooleanParameter>("IsPthMotionEnabled").UserValue = value;
                OnPropertyChanged(nameof(IsPthMotionEnabled));
            }
        }

        public bool IsMinimumRotationEnabled
        {
            get => GetParameterByPostVariable<Model.BooleanParameter>("IsMinimumRotationEnabled").UserValue;
            set
            {
                GetParameterByPostVariable<Model.BooleanParameter>("IsMinimumRotationEnabled").UserValue = value;
                OnPropertyChanged(nameof(IsMinimumRotationEnabled));
            }
        }

        public bool IsCoordinatedMotionEnabled
        {
            get => GetParameterByPostVariable<Model.BooleanParameter>("IsCoordinatedMotionEnabled").UserValue;
            set
            {
                GetParameterByPostVariable<Model.BooleanParameter>("IsCoordinatedMotionEnabled").UserValue = value;
                OnPropertyChanged(nameof(IsCoordinatedMotionEnabled));
            }
        }

        /// <summary>
        /// Last boolean flag. A bound view sees a change only through this setter, since writes
        /// that reach the parameter by other means raise no notification here.
        /// </summary>
        public bool IsInverseTimeFeedrateEnabled
        {
            get => GetParameterByPostVariable<Model.BooleanParameter>("IsInverseTimeFeedrateEnabled").UserValue;
            set
            {
                GetParameterByPostVariable<Model.BooleanParameter>("IsInverseTimeFeedrateEnabled").UserValue = value;
                OnPropertyChanged(nameof(IsInverseTimeFeedrateEnabled));
            }
        }
    }
}
