/*
 * Writes robot program text in which each motion becomes one MOVL or MOVJ line. Each line is built
 * from point data, the operation's tool and user frame, and motion parameters read through
 * CrpMotionSettings. FormatPosition renders a pose in the operation's user frame and
 * FormatJointValues renders six joint angles. The move writers combine these with fixed fields and
 * the point number. Before and after each point, selected events are written as their code text,
 * and before output starts the post file takes the program's name.
 */
using System;
using System.Linq;
using System.Globalization;
using Raltevio.ComponentBasedTree;
using Raltevio.Processor.Crp.Default.DeviceMenus.MotionSettings;
using Raltevio.Rise.ApplicationLayer.Managers;

namespace Raltevio.Processor.Crp.Default.PostProcessor
{
    /// <summary>
    /// Subclass of the common PostProcessor that overrides its output hooks with the line formats
    /// below.
    /// </summary>
    class PostProcessorCrp: Common.Default.PostProcessor.PostProcessor
    {
        virtual internal int PointNumberOfCurrentFile { get; set; }
        
        override internal void RunBeforeProgramOutput()
        {

            // First throws InvalidOperationException when the program has no operation nodes, so
            // output stops before the file name is set.
            var fir = ProgramManager.GetOperationNodes(ProgramNode).First();
            var pathNode1 = OperationManager.GetFirstPoint(fir);
            
            CurrentPostFile.FileName = ProgramName;
        }

       
        virtual internal string FormatPosition(PathEngine.PathNode point, CbtNode operationNode)
        {
            // Takes the point's frame in the operation's user frame, resolved against the scene
            // root.
            Math.Algebra.Matrix4X4 pose = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);
            // When enabled, the extra tool rotation is multiplied onto the orientation from the
            // right before any value is formatted.
            if (EnableToolFrameExtraRotation)
            {
                pose.Orientation = pose.Orientation * ToolFrameExtraRotation;
            }
            // Rotation entries keep seven decimals and positions three, in the invariant culture's
            // number format.
            return "Nx=" + pose.E11.ToString("f7", CultureInfo.InvariantCulture) + " Ny=" + pose.E21.ToString("f7", CultureInfo.InvariantCulture) + " Nz=" + pose.E31.ToString("f7", CultureInfo.InvariantCulture)
                + " Ox=" + pose.E12.ToString("f7", CultureInfo.InvariantCulture) + " Oy=" + pose.E22.ToString("f7", CultureInfo.InvariantCulture) + " Oz=" + pose.E32.ToString("f7", CultureInfo.InvariantCulture)
                + " Ax=" + pose.E13.ToString("f7", CultureInfo.InvariantCulture) + " Ay=" + pose.E23.ToString("f7", CultureInfo.InvariantCulture) + " Az=" + pose.E33.ToString("f7", CultureInfo.InvariantCulture)
                + " Px=" + pose.Position.X.ToString("0.000", CultureInfo.InvariantCulture) + " Py=" + pose.Position.Y.ToString("0.000", CultureInfo.InvariantCulture) + " Pz=" + pose.Position.Z.ToString("0.000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Finds each joint as the single RobotJoints entry whose name contains J1 to J6, then maps
        /// that name through JointFormat. Single throws if no entry or more than one matches, so a
        /// robot that also has J10 would fail on J1. Example: values 10 and -5.5 print as "J1
        /// 10.000 J2 -5.500", separated by spaces rather than joined with =.
        /// </summary>
        virtual internal string FormatJointValues(PathEngine.PathNode point)
        {
            return "J1 " + PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J1")).Name]).ToString("f3", CultureInfo.InvariantCulture) +
                " J2 " + PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J2")).Name]).ToString("f3", CultureInfo.InvariantCulture) +
                " J3 " + PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J3")).Name]).ToString("f3", CultureInfo.InvariantCulture) +
                " J4 " + PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J4")).Name]).ToString("f3", CultureInfo.InvariantCulture) +
                " J5 " + PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J5")).Name]).ToString("f3", CultureInfo.InvariantCulture) +
                " J6 " + PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J6")).Name]).ToString("f3", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes J1 to J8 as zero and the target as the FormatPosition pose. PL, ACC and DEC come
        /// from the cached linear settings of the operation node, and VL is the linear feedrate in
        /// invariant-culture default format, with no fixed decimals.
        /// </summary>
        override internal void OutputLinearMove(PathEngine.PathNode point, CbtNode operationNode)
        {
            CurrentPostFile.FileSection.StreamWriter.WriteLine("MOVL VL=" + (PointManager.Feedrate(point).LinearFeedrate).ToString(CultureInfo.InvariantCulture) + " PL=" + CrpMotionSettings.GetCrpLinPL(operationNode) + " ACC=" + CrpMotionSettings.GetCrpLinAcc(operationNode) + " DEC=" + CrpMotionSettings.GetCrpLinDec(operationNode) + " TOOL=" + OperationManager.GetTcpId(operationNode).ToString() + " BASE=0 USE=" + OperationManager.GetUserFrame(operationNode).Number.ToString() + " COUNT=0 J1=0 J2=0 J3=0 J4=0 J5=0 J6=0 J7=0 J8=0 " + FormatPosition(point, operationNode) + "  E=1.00000 N" + PointNumberInProgram);
        }

        override internal void OutputCircularMove(PathEngine.PathNode point, CbtNode operationNode)
        {
            // Arc middle points are tagged POINT=2 and every other circular point POINT=3; both
            // still use MOVL with the same linear settings.
            if (PointManager.IsArcMiddlePoint(point))
            {
                CurrentPostFile.FileSection.StreamWriter.WriteLine("MOVL VL=" + (PointManager.Feedrate(point).LinearFeedrate).ToString(CultureInfo.InvariantCulture) + " PL=" + CrpMotionSettings.GetCrpLinPL(operationNode) + " ACC=" + CrpMotionSettings.GetCrpLinAcc(operationNode) + " DEC=" + CrpMotionSettings.GetCrpLinDec(operationNode) + " TOOL=" + OperationManager.GetTcpId(operationNode).ToString() + " BASE=0 USE=" + OperationManager.GetUserFrame(operationNode).Number.ToString() + " POINT=2 COUNT=0 J1=0 J2=0 J3=0 J4=0 J5=0 J6=0 J7=0 J8=0 " + FormatPosition(point, operationNode) + "  E=1.00000 N" + PointNumberInProgram);
            }
            else
            {
                CurrentPostFile.FileSection.StreamWriter.WriteLine("MOVL VL=" + (PointManager.Feedrate(point).LinearFeedrate).ToString(CultureInfo.InvariantCulture) + " PL=" + CrpMotionSettings.GetCrpLinPL(operationNode) + " ACC=" + CrpMotionSettings.GetCrpLinAcc(operationNode) + " DEC=" + CrpMotionSettings.GetCrpLinDec(operationNode) + " TOOL=" + OperationManager.GetTcpId(operationNode).ToString() + " BASE=0 USE=" + OperationManager.GetUserFrame(operationNode).Number.ToString() + " POINT=3 COUNT=0 J1=0 J2=0 J3=0 J4=0 J5=0 J6=0 J7=0 J8=0 " + FormatPosition(point, operationNode) + "  E=1.00000 N" + PointNumberInProgram);
            }
        }

        /// <summary>
        /// Speed, PL, ACC and DEC come from the joint settings. Joints are looked up in JointFormat
        /// by the literal keys J1 to J6, unlike FormatJointValues, and print with two decimals, so
        /// 90 becomes 90.00. The Cartesian pose follows as well.
        /// </summary>
        override internal void OutputJointMove(PathEngine.PathNode point, CbtNode operationNode)
        {
            CurrentPostFile.FileSection.StreamWriter.WriteLine("MOVJ VL=" + CrpMotionSettings.GetCrpJointSpeed(operationNode) + " PL=" + CrpMotionSettings.GetCrpJointPL(operationNode) + " ACC=" + CrpMotionSettings.GetCrpJointAcc(operationNode) + " DEC=" + CrpMotionSettings.GetCrpJointDec(operationNode) + " TOOL=" + OperationManager.GetTcpId(operationNode).ToString() + " BASE=0 USE=" + OperationManager.GetUserFrame(operationNode).Number.ToString() + " COUNT=0 J1=" + PointManager.JointValue(point, JointFormat["J1"]).ToString("0.00", CultureInfo.InvariantCulture) + " J2=" + PointManager.JointValue(point, JointFormat["J2"]).ToString("0.00", CultureInfo.InvariantCulture) + " J3=" + PointManager.JointValue(point, JointFormat["J3"]).ToString("0.00", CultureInfo.InvariantCulture) + " J4=" + PointManager.JointValue(point, JointFormat["J4"]).ToString("0.00", CultureInfo.InvariantCulture) + " J5=" + PointManager.JointValue(point, JointFormat["J5"]).ToString("0.00", CultureInfo.InvariantCulture) + " J6=" + PointManager.JointValue(point, JointFormat["J6"]).ToString("0.00", CultureInfo.InvariantCulture) + " J7=0 J8=0 " + FormatPosition(point, operationNode) + "  E=1.00000 N" + PointNumberInProgram);

        }

        /// <summary>
        /// Carries the joint target only: six joint values from FormatJointValues with three
        /// decimals, and every pose field written as 0.0 rather than computed.
        /// </summary>
        override internal void OutputJointSpaceMove(PathEngine.PathNode point, CbtNode operationNode)
        {
            CurrentPostFile.FileSection.StreamWriter.WriteLine("MOVJ VL=" + CrpMotionSettings.GetCrpJointSpeed(operationNode) + " PL=" + CrpMotionSettings.GetCrpJointPL(operationNode) + " ACC=" + CrpMotionSettings.GetCrpJointAcc(operationNode) + " DEC=" + CrpMotionSettings.GetCrpJointDec(operationNode) + " TOOL=" + OperationManager.GetTcpId(operationNode).ToString() + " BASE=0 USE=" + OperationManager.GetUserFrame(operationNode).Number.ToString() + " COUNT=0 " + FormatJointValues(point) + " J7=0 J8=0 Nx=0.0 Ny=0.0 Nz=0.0 Ox=0.0 Oy=0.0 Oz=0.0 Ax=0.0 Ay=0.0 Az=0.0 Px=0.0 Py=0.0 Pz=0.0  E=1.00000 N" + PointNumberInProgram);

        }

        /// <summary>
        /// Writes the events selected for the before-point slot; the after-point hook mirrors it
        /// with the AfterPoint index.
        /// </summary>
        override internal void RunBeforePointOutput(PathEngine.PathNode point, CbtNode operationNode)
        {
            OutputAllSelectedEvents(point, operationNode, Rise.Event.EventIndex.BeforePoint);
        }

        override internal void RunAfterPointOutput(PathEngine.PathNode point, CbtNode operationNode)
        {
            OutputAllSelectedEvents(point, operationNode, Rise.Event.EventIndex.AfterPoint);
        }

        /// <summary>
        /// Each event is written as one line holding its ToCode text, with nothing added around it.
        /// </summary>
        override internal void OutputBeforePointEvent(Rise.Event.Event beforePointEvent, PathEngine.PathNode point, CbtNode operationNode)
        {
            CurrentPostFile.FileSection.StreamWriter.WriteLine(beforePointEvent.ToCode());
        }

        override internal void OutputAfterPointEvent(Rise.Event.Event afterPointEvent, PathEngine.PathNode point, CbtNode operationNode)
        {
            CurrentPostFile.FileSection.StreamWriter.WriteLine(afterPointEvent.ToCode());

        }
    }
}
