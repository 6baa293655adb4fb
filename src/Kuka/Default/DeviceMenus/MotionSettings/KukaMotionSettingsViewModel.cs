/*
 * Exposes Kuka motion settings to a menu view. Each value property reads and writes a parameter
 * that GetParameterByPostVariable looks up with the property's own name as key, and then raises a
 * change notification. Several computed Is...Enabled flags derive from the positioning types, the
 * criterion types and the approximation switch, so the setters of those inputs also notify every
 * flag that depends on them. The static dictionaries supply int-to-label pairs for list choices,
 * and the flags compare each list's SelectedIndex against enum values. Expander open states live
 * in static fields rather than in parameters.
 */
using System.Collections.Generic;
using System.Windows;
using Raltevio.Processor.Kuka.Default.Processes;
using Raltevio.Processor.Kuka.Default.Processes.Robots;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.ApplicationLayer.ExternalMenu.Model;

namespace Raltevio.Processor.Kuka.Default.DeviceMenus.MotionSettings
{
    /// <summary>
    /// Parameter-backed properties pass nameof(property) as the post-variable key, so renaming a
    /// property changes which parameter it reads and writes. The lookup is repeated on every get
    /// and set; nothing is cached here.
    /// </summary>
    public class KukaMotionSettingsViewModel : ExternalMenuUiHandlerViewModel
    {
        #region Properties

        /// <summary>
        /// Being expression-bodied, this builds a new dictionary on each access. Keys are enum
        /// values cast to int, and the flags below compare SelectedIndex with
        /// (int)PositioningType.Continuous, so the Continuous entry's list index must equal that
        /// enum value.
        /// </summary>
        public static Dictionary<int, string> PositioningTypeSource => new Dictionary<int, string>
        {
            {(int) PositioningType.Exact, KukaResources.Exact},
            {(int) PositioningType.Continuous, KukaResources.Continuous}
        };

        /// <summary>
        /// Supplies the choices for OrientationControlType. No flag in this class reads that
        /// selection.
        /// </summary>
        public static Dictionary<int, string> OrientationTypeSource => new Dictionary<int, string>
        {
            {(int) OrientationType.Off, KukaResources.Off},
            {(int) OrientationType.Variable, KukaResources.Variable},
            {(int) OrientationType.Joint, KukaResources.Joint}
        };

        /// <summary>
        /// Supplies the choices for the linear and circular criterion lists. The Distance,
        /// Orientation and Velocity values decide which approximation parameter is enabled.
        /// </summary>
        public static Dictionary<int, string> CriterionTypeSource => new Dictionary<int, string>
        {
            {(int) CriterionType.Distance, KukaResources.Distance },
            {(int) CriterionType.Orientation, KukaResources.Orientation},
            {(int) CriterionType.Velocity, KukaResources.Velocity}
        };


        /// <summary>
        /// Integer setting written straight into UserValue. No range check or dependent
        /// notification happens here.
        /// </summary>
        public int JointAxisVelocity
        {
            get => GetParameterByPostVariable<IntegerParameter>(nameof(JointAxisVelocity)).UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>(nameof(JointAxisVelocity)).UserValue = value;
                OnPropertyChanged(nameof(JointAxisVelocity));
            }
        }

        public int JointAxisAcceleration
        {
            get => GetParameterByPostVariable<IntegerParameter>(nameof(JointAxisAcceleration)).UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>(nameof(JointAxisAcceleration)).UserValue = value;
                OnPropertyChanged(nameof(JointAxisAcceleration));
            }
        }

        /// <summary>
        /// Only this property is re-notified; no computed flag in this class reads it.
        /// </summary>
        public bool IsJointVelocityAndAccelerationEnabled
        {
            get => GetParameterByPostVariable<BooleanParameter>(nameof(IsJointVelocityAndAccelerationEnabled)).UserValue;
            set
            {
                GetParameterByPostVariable<BooleanParameter>(nameof(IsJointVelocityAndAccelerationEnabled)).UserValue = value;
                OnPropertyChanged(nameof(IsJointVelocityAndAccelerationEnabled));
            }
        }

        /// <summary>
        /// The PTP approximation flag depends on this value, so it is notified as well. Example:
        /// with approximation on, choosing the Continuous index makes that flag true.
        /// </summary>
        public int JointPositioningType
        {
            get => GetParameterByPostVariable<ListParameter>(nameof(JointPositioningType)).SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>(nameof(JointPositioningType)).SelectedIndex = value;
                OnPropertyChanged(nameof(JointPositioningType));
                OnPropertyChanged(nameof(IsApproximationDistanceForPtpMotionParameterEnabled));
            }
        }

        /// <summary>
        /// Notifies the three approximation flags, which test the linear type, and the linear
        /// criterion flag, which depends only on this value.
        /// </summary>
        public int LinearPositioningType
        {
            get => GetParameterByPostVariable<ListParameter>(nameof(LinearPositioningType)).SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>(nameof(LinearPositioningType)).SelectedIndex = value;
                OnPropertyChanged(nameof(LinearPositioningType));
                OnPropertyChanged(nameof(IsApproximationDistanceParameterEnabled));
                OnPropertyChanged(nameof(IsApproximationOrientationParameterEnabled));
                OnPropertyChanged(nameof(IsApproximationVelocityParameterEnabled));
                OnPropertyChanged(nameof(IsLinearPositioningCriterionTypeEnabled));
            }
        }

        /// <summary>
        /// Mirrors LinearPositioningType for circular moves. The circular criterion flag is
        /// re-notified instead of the linear one.
        /// </summary>
        public int CircularPositioningType
        {
            get => GetParameterByPostVariable<ListParameter>(nameof(CircularPositioningType)).SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>(nameof(CircularPositioningType)).SelectedIndex = value;
                OnPropertyChanged(nameof(CircularPositioningType));
                OnPropertyChanged(nameof(IsApproximationDistanceParameterEnabled));
                OnPropertyChanged(nameof(IsApproximationOrientationParameterEnabled));
                OnPropertyChanged(nameof(IsApproximationVelocityParameterEnabled));
                OnPropertyChanged(nameof(IsCircularPositioningCriterionTypeEnabled));
            }
        }

        /// <summary>
        /// The criterion changes which approximation flag is true, so all three are re-notified.
        /// IsLinearPositioningCriterionTypeEnabled is not, because it reads only the positioning
        /// type.
        /// </summary>
        public int LinearPositioningCriterionType
        {
            get => GetParameterByPostVariable<ListParameter>(nameof(LinearPositioningCriterionType)).SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>(nameof(LinearPositioningCriterionType)).SelectedIndex = value;
                OnPropertyChanged(nameof(LinearPositioningCriterionType));
                OnPropertyChanged(nameof(IsApproximationDistanceParameterEnabled));
                OnPropertyChanged(nameof(IsApproximationOrientationParameterEnabled));
                OnPropertyChanged(nameof(IsApproximationVelocityParameterEnabled));
            }
        }

        /// <summary>
        /// Same pattern as the linear criterion, applied to the circular half of each approximation
        /// flag.
        /// </summary>
        public int CircularPositioningCriterionType
        {
            get => GetParameterByPostVariable<ListParameter>(nameof(CircularPositioningCriterionType)).SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>(nameof(CircularPositioningCriterionType)).SelectedIndex = value;
                OnPropertyChanged(nameof(CircularPositioningCriterionType));
                OnPropertyChanged(nameof(IsApproximationDistanceParameterEnabled));
                OnPropertyChanged(nameof(IsApproximationOrientationParameterEnabled));
                OnPropertyChanged(nameof(IsApproximationVelocityParameterEnabled));
            }
        }

        /// <summary>
        /// Its labels come from OrientationTypeSource; nothing else depends on it.
        /// </summary>
        public int OrientationControlType
        {
            get => GetParameterByPostVariable<ListParameter>(nameof(OrientationControlType)).SelectedIndex;
            set
            {
                GetParameterByPostVariable<ListParameter>(nameof(OrientationControlType)).SelectedIndex = value;
                OnPropertyChanged(nameof(OrientationControlType));
            }
        }

        /// <summary>
        /// Stored flag only. It raises no notification for the TCP velocity or acceleration values
        /// that follow.
        /// </summary>
        public bool IsContinuousPathParametersEnabled
        {
            get => GetParameterByPostVariable<BooleanParameter>(nameof(IsContinuousPathParametersEnabled)).UserValue;
            set
            {
                GetParameterByPostVariable<BooleanParameter>(nameof(IsContinuousPathParametersEnabled)).UserValue = value;
                OnPropertyChanged(nameof(IsContinuousPathParametersEnabled));
            }
        }

        /// <summary>
        /// Double values like this one pass through to UserValue unchanged and notify only
        /// themselves.
        /// </summary>
        public double TcpSwivelVelocity
        {
            get => GetParameterByPostVariable<DoubleParameter>(nameof(TcpSwivelVelocity)).UserValue;
            set
            {
                GetParameterByPostVariable<DoubleParameter>(nameof(TcpSwivelVelocity)).UserValue = value;
                OnPropertyChanged(nameof(TcpSwivelVelocity));
            }
        }

        public double TcpRotationalVelocity
        {
            get => GetParameterByPostVariable<DoubleParameter>(nameof(TcpRotationalVelocity)).UserValue;
            set
            {
                GetParameterByPostVariable<DoubleParameter>(nameof(TcpRotationalVelocity)).UserValue = value;
                OnPropertyChanged(nameof(TcpRotationalVelocity));
            }
        }

        public double TcpSwivelAcceleration
        {
            get => GetParameterByPostVariable<DoubleParameter>(nameof(TcpSwivelAcceleration)).UserValue;
            set
            {
                GetParameterByPostVariable<DoubleParameter>(nameof(TcpSwivelAcceleration)).UserValue = value;
                OnPropertyChanged(nameof(TcpSwivelAcceleration));
            }
        }

        public double TcpRotationalAcceleration
        {
            get => GetParameterByPostVariable<DoubleParameter>(nameof(TcpRotationalAcceleration)).UserValue;
            set
            {
                GetParameterByPostVariable<DoubleParameter>(nameof(TcpRotationalAcceleration)).UserValue = value;
                OnPropertyChanged(nameof(TcpRotationalAcceleration));
            }
        }

        public double TcpPathAcceleration
        {
            get => GetParameterByPostVariable<DoubleParameter>(nameof(TcpPathAcceleration)).UserValue;
            set
            {
                GetParameterByPostVariable<DoubleParameter>(nameof(TcpPathAcceleration)).UserValue = value;
                OnPropertyChanged(nameof(TcpPathAcceleration));
            }
        }

        /// <summary>
        /// Every approximation flag is ANDed with this switch, so turning it off makes all four
        /// false and all four are re-notified.
        /// </summary>
        public bool IsApproximationEnabled
        {
            get => GetParameterByPostVariable<BooleanParameter>(nameof(IsApproximationEnabled)).UserValue;
            set
            {
                GetParameterByPostVariable<BooleanParameter>(nameof(IsApproximationEnabled)).UserValue = value;
                OnPropertyChanged(nameof(IsApproximationEnabled));
                OnPropertyChanged(nameof(IsApproximationDistanceForPtpMotionParameterEnabled));
                OnPropertyChanged(nameof(IsApproximationDistanceParameterEnabled));
                OnPropertyChanged(nameof(IsApproximationOrientationParameterEnabled));
                OnPropertyChanged(nameof(IsApproximationVelocityParameterEnabled));
            }
        }

        /// <summary>
        /// Its setter does not consult IsApproximationDistanceParameterEnabled; a value can be
        /// stored while that flag is false.
        /// </summary>
        public double ApproximationDistanceParameter
        {
            get => GetParameterByPostVariable<DoubleParameter>(nameof(ApproximationDistanceParameter)).UserValue;
            set
            {
                GetParameterByPostVariable<DoubleParameter>(nameof(ApproximationDistanceParameter)).UserValue = value;
                OnPropertyChanged(nameof(ApproximationDistanceParameter));
            }
        }

        public double ApproximationOrientationParameter
        {
            get => GetParameterByPostVariable<DoubleParameter>(nameof(ApproximationOrientationParameter)).UserValue;
            set
            {
                GetParameterByPostVariable<DoubleParameter>(nameof(ApproximationOrientationParameter)).UserValue = value;
                OnPropertyChanged(nameof(ApproximationOrientationParameter));
            }
        }

         public double ApproximationVelocityParameter
        {
            get => GetParameterByPostVariable<DoubleParameter>(nameof(ApproximationVelocityParameter)).UserValue;
            set
            {
                GetParameterByPostVariable<DoubleParameter>(nameof(ApproximationVelocityParameter)).UserValue = value;
                OnPropertyChanged(nameof(ApproximationVelocityParameter));
            }
        }
         
        /// <summary>
        /// Unlike the other approximation values it is an integer parameter. It is gated by the PTP
        /// flag, which depends on JointPositioningType.
        /// </summary>
        public int ApproximationDistanceForPtpMotionParameter
        {
            get => GetParameterByPostVariable<IntegerParameter>(nameof(ApproximationDistanceForPtpMotionParameter)).UserValue;
            set
            {
                GetParameterByPostVariable<IntegerParameter>(nameof(ApproximationDistanceForPtpMotionParameter)).UserValue = value;
                OnPropertyChanged(nameof(ApproximationDistanceForPtpMotionParameter));
            }
        }

        /// <summary>
        /// True only when the linear type's index equals Continuous; with Exact selected the
        /// criterion list is reported disabled.
        /// </summary>
        public bool IsLinearPositioningCriterionTypeEnabled => LinearPositioningType == (int)PositioningType.Continuous;
        public bool IsCircularPositioningCriterionTypeEnabled => CircularPositioningType == (int)PositioningType.Continuous;

        /// <summary>
        /// Either motion kind is enough. Example: approximation on, linear Continuous with Distance
        /// and circular Exact gives true. Switching approximation off gives false whatever the
        /// lists hold.
        /// </summary>
        public bool IsApproximationDistanceParameterEnabled => IsApproximationEnabled &&
            ((LinearPositioningType == (int)PositioningType.Continuous && LinearPositioningCriterionType == (int)CriterionType.Distance) ||
            (CircularPositioningType == (int)PositioningType.Continuous && CircularPositioningCriterionType == (int)CriterionType.Distance));

        /// <summary>
        /// Same shape as the distance flag but matching the Orientation criterion. The two sides
        /// are ORed, so a circular match alone is enough.
        /// </summary>
        public bool IsApproximationOrientationParameterEnabled => IsApproximationEnabled &&
            ((LinearPositioningType == (int)PositioningType.Continuous && LinearPositioningCriterionType == (int)CriterionType.Orientation) ||
            ((CircularPositioningType == (int)PositioningType.Continuous && CircularPositioningCriterionType == (int)CriterionType.Orientation)));

        /// <summary>
        /// Same shape again for the Velocity criterion. Any one motion kind in Continuous with
        /// Velocity, plus approximation on, makes it true.
        /// </summary>
        public bool IsApproximationVelocityParameterEnabled => IsApproximationEnabled &&
            ((LinearPositioningType == (int)PositioningType.Continuous && LinearPositioningCriterionType == (int)CriterionType.Velocity) ||
            ((CircularPositioningType == (int)PositioningType.Continuous && CircularPositioningCriterionType == (int)CriterionType.Velocity)));

        /// <summary>
        /// Joint motion has no criterion list, so only the switch and the Continuous joint type
        /// matter here.
        /// </summary>
        public bool IsApproximationDistanceForPtpMotionParameterEnabled => IsApproximationEnabled && JointPositioningType == (int)PositioningType.Continuous;

        /// <summary>
        /// These fields are static, so expander states are shared by every instance of this view
        /// model and survive when a new one is created. They start false.
        /// </summary>
        private static bool expandable1,expandable2,expandable3,expandable4,expandable5;

        /// <summary>
        /// Each expander setter notifies only its own property and touches no parameter.
        /// </summary>
        public bool IsExpandable1Checked
        {
            get => expandable1;
            set { expandable1 = value; OnPropertyChanged(nameof(IsExpandable1Checked)); }
        }
        public bool IsExpandable2Checked
        {
            get => expandable2;
            set { expandable2 = value; OnPropertyChanged(nameof(IsExpandable2Checked)); }
        }
        public bool IsExpandable3Checked
        {
            get => expandable3;
            set { expandable3 = value; OnPropertyChanged(nameof(IsExpandable3Checked)); }
        }
        public bool IsExpandable4Checked
        {
            get => expandable4;
            set { expandable4 = value; OnPropertyChanged(nameof(IsExpandable4Checked)); }
        }
        public bool IsExpandable5Checked
        {
            get => expandable5;
            set { expandable5 = value; OnPropertyChanged(nameof(IsExpandable5Checked)); }
        }

        #endregion Properties

    }
}
