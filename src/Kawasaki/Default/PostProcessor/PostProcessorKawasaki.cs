namespace Raltevio.Processor.Kawasaki.Default.PostProcessor
{
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Raltevio.ComponentBasedTree;
    using Raltevio.Device.Path.Types;
    using Raltevio.Math.Algebra;
    using Raltevio.PathEngine;
    using Raltevio.Processor.Common.Default.PostProcessor;
    using Raltevio.Processor.Kawasaki.Default.DeviceMenus.MotionSettings;
    using Raltevio.Rise.ApplicationLayer.Managers;
    using Raltevio.Rise.Event;

    /// <summary>
    /// KAWASAKI post processor: one AS language file, "&lt;program&gt;.as". Its sub-file sections:
    /// [0] the Cartesian poses (.TRANS), [1] the joint poses (.JOINTS), [2] the program: its
    /// header ".PROGRAM &lt;program&gt;()" takes program-level lines appended to it (the weld
    /// conditions of the welding post), then the moves on the pose array, the SPEED / ACCURACY /
    /// CP / ACCEL / DECEL changes and the events' code lines, then ".END".
    /// </summary>
    internal class PostProcessorKawasaki : Common.Default.PostProcessor.PostProcessor
    {
        /// <summary>
        /// A motion parameter at this value is not set by the program: the controller's own
        /// value holds, and a move back to it after a set value resets ACCEL / DECEL to 100.
        /// </summary>
        internal const double ResetValue = -9999;

        internal virtual StreamWriter CartesianPoses => CurrentPostFile.FileSection.SubFileSections[0].StreamWriter;
        internal virtual StreamWriter JointPoses => CurrentPostFile.FileSection.SubFileSections[1].StreamWriter;
        internal virtual StreamWriter Moves => CurrentPostFile.FileSection.SubFileSections[2].StreamWriter;

        /// <summary>
        /// The index in the pose array of the current move's first pose (for an arc, its middle
        /// point; the end point is the next index).
        /// </summary>
        internal virtual int CartesianPointCounter { get; set; }

        /// <summary>
        /// The index in the joint pose array of the current joint space move.
        /// </summary>
        internal virtual int JointPointCounter { get; set; }

        /// <summary>
        /// The motion parameters last written; null before the first move.
        /// </summary>
        internal virtual KawasakiMotionParameters CachedMotionParameters { get; set; }

        /// <summary>
        /// The name of the pose arrays: "p[n]" for Cartesian poses, "#p[n]" for joint poses.
        /// </summary>
        internal virtual string FormatPointName()
        {
            return "p";
        }

        internal override void RunBeforeProgramOutput()
        {
            KawasakiMotionSettings.ClearCache();
            CurrentPostFile.FileName = ProgramName.Replace(" ", "_");
            CurrentPostFile.FileExtension = ".as";
            AddSection(".TRANS\r\n", ".END\r\n");
            AddSection(".JOINTS\r\n", ".END\r\n");
            // No line break after the program line: lines appended to the header start with one,
            // and the moves start with one.
            AddSection(".PROGRAM " + ProgramName.Replace(" ", "_") + "()", ".END\r\n");
            Moves.WriteLine();
        }

        internal virtual void AddSection(string header, string footer)
        {
            var section = new FileSection { Header = header, Footer = footer };
            section.StreamWriter.NewLine = "\r\n";
            CurrentPostFile.FileSection.SubFileSections.Add(section);
        }

        /// <summary>
        /// A pose section with no pose is left out of the file.
        /// </summary>
        internal override void RunAfterProgramOutput()
        {
            if (CartesianPointCounter == 0)
            {
                CurrentPostFile.FileSection.SubFileSections[0].Header = CurrentPostFile.FileSection.SubFileSections[0].Footer = string.Empty;
            }

            if (JointPointCounter == 0)
            {
                CurrentPostFile.FileSection.SubFileSections[1].Header = CurrentPostFile.FileSection.SubFileSections[1].Footer = string.Empty;
            }
        }

        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.BEFORE_POINT);
            OutputMotionParameters(GetMotionParameters(point, operation));
        }

        internal override void RunAfterPointOutput(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, EventIndex.AFTER_POINT);
        }

        internal override void OutputBeforePointEvent(Event beforePointEvent, PathNode point, CbtNode operation)
        {
            OutputEvent(beforePointEvent);
        }

        internal override void OutputAfterPointEvent(Event afterPointEvent, PathNode point, CbtNode operation)
        {
            OutputEvent(afterPointEvent);
        }

        internal virtual void OutputEvent(Event pointEvent)
        {
            var code = pointEvent.ToCode();
            if (!string.IsNullOrEmpty(code))
            {
                Moves.WriteLine("  " + code);
            }
        }

        /// <summary>
        /// Joint moves take the joint settings of the operation's motion settings menu, linear and
        /// circular moves the lin-circ ones and the point's feed. Termination type 0 moves on a
        /// continuous path (CP ON), any other stops at the point (CP OFF).
        /// </summary>
        internal virtual KawasakiMotionParameters GetMotionParameters(PathNode point, CbtNode operation)
        {
            var moveType = PointManager.MoveType(point);
            var motionType = PointManager.PathSetting(point).MotionType;
            if (motionType == DeviceMotionType.JOINT || motionType == DeviceMotionType.JOINT_SPACE)
            {
                var useAcceleration = KawasakiMotionSettings.GetIsJointAccelerationDecelerationEnabled(operation);
                return new KawasakiMotionParameters
                {
                    MoveType = MoveType.JOINT,
                    JointSpeed = KawasakiMotionSettings.GetJointAxisVelocity(operation),
                    CpMotion = KawasakiMotionSettings.GetJointMotionTerminationType(operation) == 0,
                    Accuracy = KawasakiMotionSettings.GetJointMotionAccuracy(operation),
                    UseAcceleration = useAcceleration,
                    Acceleration = useAcceleration ? KawasakiMotionSettings.GetJointAxisAcceleration(operation) : ResetValue,
                    Deceleration = useAcceleration ? KawasakiMotionSettings.GetJointAxisDeceleration(operation) : ResetValue,
                };
            }

            var useLinCircAcceleration = KawasakiMotionSettings.GetIsLinCircAccelerationEnabled(operation);
            return new KawasakiMotionParameters
            {
                MoveType = moveType == MoveType.CIRCULAR ? MoveType.CIRCULAR : MoveType.LINEAR,
                FeedRate = PointManager.Feedrate(point).LinearFeedrate,
                CpMotion = KawasakiMotionSettings.GetLinCircMotionTerminationType(operation) == 0,
                Accuracy = KawasakiMotionSettings.GetLinCircMotionAccuracy(operation),
                UseAcceleration = useLinCircAcceleration,
                Acceleration = useLinCircAcceleration ? KawasakiMotionSettings.GetLinCircMotionAcceleration(operation) : ResetValue,
                Deceleration = useLinCircAcceleration ? KawasakiMotionSettings.GetLinCircMotionDeceleration(operation) : ResetValue,
            };
        }

        /// <summary>
        /// Writes each parameter that differs from the one last written (all of them before the
        /// first move): "SPEED n ALWAYS" (percent) for joint moves, "SPEED f MM/S ALWAYS" for
        /// linear and circular ones, "ACCURACY a ALWAYS", "CP ON" / "CP OFF", "ACCEL a ALWAYS",
        /// "DECEL d ALWAYS".
        /// </summary>
        internal virtual void OutputMotionParameters(KawasakiMotionParameters parameters)
        {
            var previous = CachedMotionParameters;
            var isJoint = parameters.MoveType == MoveType.JOINT;
            if (previous == null || (previous.MoveType == MoveType.JOINT) != isJoint ||
                (isJoint ? previous.JointSpeed != parameters.JointSpeed : previous.FeedRate != parameters.FeedRate))
            {
                Moves.WriteLine(isJoint
                    ? "  SPEED " + FormatValue(parameters.JointSpeed) + " ALWAYS"
                    : "  SPEED " + FormatValue(parameters.FeedRate) + " MM/S ALWAYS");
            }

            if (previous == null || previous.Accuracy != parameters.Accuracy)
            {
                Moves.WriteLine("  ACCURACY " + FormatValue(parameters.Accuracy) + " ALWAYS");
            }

            if (previous == null || previous.CpMotion != parameters.CpMotion)
            {
                Moves.WriteLine(parameters.CpMotion ? "  CP ON" : "  CP OFF");
            }

            if (previous == null ? parameters.Acceleration != ResetValue : previous.Acceleration != parameters.Acceleration)
            {
                Moves.WriteLine("  ACCEL " + FormatValue(parameters.Acceleration == ResetValue ? 100 : parameters.Acceleration) + " ALWAYS");
            }

            if (previous == null ? parameters.Deceleration != ResetValue : previous.Deceleration != parameters.Deceleration)
            {
                Moves.WriteLine("  DECEL " + FormatValue(parameters.Deceleration == ResetValue ? 100 : parameters.Deceleration) + " ALWAYS");
            }

            CachedMotionParameters = parameters;
        }

        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            CartesianPointCounter++;
            OutputCartesianPose(point, operation, CartesianPointCounter);
            Moves.WriteLine("  JMOVE " + FormatPointName() + "[" + CartesianPointCounter + "]");
        }

        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            JointPointCounter++;
            JointPoses.WriteLine("#" + FormatPointName() + "[" + JointPointCounter + "] " +
                string.Join(" ", RobotJoints.Select(joint => FormatValue(PointManager.JointValue(point, JointFormat[joint.Name]), "0.000"))));
            Moves.WriteLine("  JMOVE #" + FormatPointName() + "[" + JointPointCounter + "]");
        }

        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            CartesianPointCounter++;
            OutputCartesianPose(point, operation, CartesianPointCounter);
            OutputLinearMovesSection(point, operation);
        }

        /// <summary>
        /// The arc's middle point only gets its pose; the end point gets the next pose and writes
        /// the arc's two lines.
        /// </summary>
        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            if (PointManager.IsArcMiddlePoint(point))
            {
                CartesianPointCounter++;
                OutputCartesianPose(point, operation, CartesianPointCounter);
                return;
            }

            OutputCartesianPose(point, operation, CartesianPointCounter + 1);
            OutputCircularMovesSection(point, operation);
            CartesianPointCounter++;
        }

        internal virtual void OutputLinearMovesSection(PathNode point, CbtNode operationNode)
        {
            Moves.WriteLine("  LMOVE " + FormatPointName() + "[" + CartesianPointCounter + "]");
        }

        internal virtual void OutputCircularMovesSection(PathNode point, CbtNode operationNode)
        {
            Moves.WriteLine("  C1MOVE " + FormatPointName() + "[" + CartesianPointCounter + "]");
            Moves.WriteLine("  C2MOVE " + FormatPointName() + "[" + (CartesianPointCounter + 1) + "]");
        }

        /// <summary>
        /// Writes "p[n] X Y Z O A T": the point in its user frame, O, A, T its Z-Y-Z Euler angles
        /// in degrees.
        /// </summary>
        internal virtual void OutputCartesianPose(PathNode point, CbtNode operation, int index)
        {
            var frame = PointManager.PathPointFrameInUserFrame(point, operation, SceneCbtRoot);
            var oat = OrientationToOat(frame.Orientation);
            CartesianPoses.WriteLine(FormatPointName() + "[" + index + "] " + string.Join(" ",
                new[] { frame.Position.X, frame.Position.Y, frame.Position.Z, oat.X, oat.Y, oat.Z }.Select(v => FormatValue(v, "0.000"))));
        }

        /// <summary>
        /// Orientation = Rz(O) * Ry(A) * Rz(T), A in [0, 180]; at A = 0 or 180, O is 0.
        /// </summary>
        internal static Vector3 OrientationToOat(Matrix3X3 m)
        {
            double o, a, t;
            var sinA = System.Math.Sqrt(m.E13 * m.E13 + m.E23 * m.E23);
            if (sinA > 1e-9)
            {
                o = System.Math.Atan2(m.E23, m.E13);
                a = System.Math.Atan2(sinA, m.E33);
                t = System.Math.Atan2(m.E32, -m.E31);
            }
            else if (m.E33 > 0)
            {
                o = 0;
                a = 0;
                t = System.Math.Atan2(m.E21, m.E11);
            }
            else
            {
                o = 0;
                a = System.Math.PI;
                t = System.Math.Atan2(m.E12, -m.E11);
            }

            const double deg = 180 / System.Math.PI;
            return new Vector3(o * deg, a * deg, t * deg);
        }

        /// <summary>
        /// Invariant number; a value that rounds to zero is written without a sign.
        /// </summary>
        internal static string FormatValue(double value, string format = "0.###")
        {
            return (System.Math.Round(value, 3) + 0.0).ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
