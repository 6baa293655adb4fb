/*
 * Posts robot paths as Kuka inline-form programs. It writes fold-wrapped motion commands to the
 * moves output and the matching point, frame and motion-data declarations to the dat output. Each
 * move method first declares the point's position, its FDAT frame data and, when changed, its LDAT
 * or PDAT motion data, then writes the fold that refers to them by number, so the declarations
 * must come before the fold. PointNumber, LdatNumber and PdatNumber are counters kept across all
 * operations; the motion-data numbers advance only when the newly formatted data differs from the
 * cached previous declaration. Fold and data text depend on the selected Kuka system software
 * version.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;
using Raltevio.PathEngine;
using Raltevio.Processor.Kuka.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Processor.Kuka.Default.PostProcessor;
using Raltevio.Processor.Kuka.KukaInline.DeviceMenus.MotionSettings;
using Raltevio.Processor.Kuka.KukaInline.DeviceMenus.PocessorSwitches;
using Raltevio.Rise.ApplicationLayer.Managers;

namespace Raltevio.Processor.Kuka.KukaInline.PostProcessor
{
    /// <summary>
    /// Overrides the default Kuka post processor's program, operation and point hooks and its move
    /// output for the inline form.
    /// </summary>
    internal class PostProcessorKukaInline : PostProcessorKuka
    {
        /// <summary>
        /// Number shared by the current point's XP position, FP frame data and P fold label. It
        /// starts at 1 and is never reset here, so numbering continues across operations. It
        /// advances after each linear, joint and joint-space fold and after each circular point.
        /// </summary>
        internal virtual int PointNumber { get; set; } = 1;
        /// <summary>
        /// Last PDAT declaration written, already carrying its number; a new PDAT is written only
        /// when the freshly formatted text differs from this. Starting empty means the first joint
        /// move with a listed software version declares one.
        /// </summary>
        internal virtual string CachedPdat { get; set; } = string.Empty;
        /// <summary>
        /// Last LDAT declaration written, with its number; compared the same way as CachedPdat.
        /// </summary>
        internal virtual string CachedLdat { get; set; } = string.Empty;
        /// <summary>
        /// Number of the most recent PDAT; 0 until the first declaration, which gets 1, and read by
        /// the PTP folds as PDAT and PPDAT.
        /// </summary>
        internal virtual int PdatNumber { get; set; }
        /// <summary>
        /// Number of the most recent LDAT, written into both the CPDAT and LCPDAT names of LIN and
        /// CIRC folds.
        /// </summary>
        internal virtual int LdatNumber { get; set; }

        internal override void RunBeforeProgramOutput()
        {
            // Switched on in the cell settings before the base call, so the value is already in
            // place when base program output runs.
            KukaProcessorSwitches.SetDatFileOutput(CellSettingsNode, "1");
            base.RunBeforeProgramOutput();
        }

        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            // After the base output, a blank line and a ";-----name-----" header go to both the
            // moves and dat outputs, so each operation's commands and declarations sit under the
            // same name.
            base.RunBeforeOperationOutput(operation);
            Moves.WriteLine();
            Moves.WriteLine(";-----" + OperationManager.GetOperationName(operation) + "-----");
            DatOut.WriteLine();
            DatOut.WriteLine(";-----" + OperationManager.GetOperationName(operation) + "-----");
        }

        /// <summary>
        /// The moves write the point's events around their folds, so the point hooks write none.
        /// </summary>
        internal override void RunBeforePointOutput(PathNode point, CbtNode operation)
        {
            // Called before anything of the point is written, so any file change it makes comes
            // ahead of the point's declarations and fold.
            StartNextPostFileIfFull(point, operation);
        }

        /// <summary>
        /// Empty: after a point, nothing is written beyond what the move method itself wrote.
        /// </summary>
        internal override void RunAfterPointOutput(PathNode point, CbtNode operation)
        {
        }

        /// <summary>
        /// Writes AfterPreviousMovement events, then the E6POS XP{n}, the FDAT FP{n}, the LDAT if
        /// changed, the LIN fold, and finally BeforeNextMovement events. The declarations must come
        /// first because the fold reads the updated LdatNumber and then advances PointNumber.
        /// </summary>
        internal override void OutputLinearMove(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.AfterPreviousMovement);
            // Unlike the joint move, this has no status and turn bits. Example: at PointNumber 4
            // with no external axes, it writes DECL E6POS XP4={position,orientation}.
            DatOut.WriteLine($"DECL E6POS XP{PointNumber}={{{FormatPosition(point, operation)},{FormatOrientation(point, operation)}" +
                             $"{(ExternalAxesJoints.Any() ? "," + FormatExternalAxesValues(point) : string.Empty)}}}");
            DatOut.WriteLine(FormatFrameData(operation, point));
            OutputPointMotionData(operation, point);
            OutputLinearMoveFold(point, operation);
            OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.BeforeNextMovement);
        }

        /// <summary>
        /// A circular move comes as a middle point and an end point, each taking its own number.
        /// The middle point gets only its events and an E6POS. The end point gets its E6POS, FDAT,
        /// LDAT and the CIRC fold, which names the previous number as the middle point. Example:
        /// the middle at PointNumber 7 declares XP7 and advances to 8; the end then declares XP8
        /// and FP8 and writes CIRC XP7,XP8.
        /// </summary>
        internal override void OutputCircularMove(PathNode point, CbtNode operation)
        {
            if (PointManager.IsArcMiddlePoint(point))
            {
                // Both event groups are written before the middle point's declaration, since no
                // fold is written for this point.
                OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.AfterPreviousMovement);
                OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.BeforeNextMovement);
                DatOut.WriteLine($"DECL E6POS XP{PointNumber}={{" +
                                 $"{FormatPosition(point, operation)},{FormatOrientation(point, operation)}" +
                                 $"{(ExternalAxesJoints.Any() ? "," + FormatExternalAxesValues(point) : string.Empty)}}}");
            }
            else
            {
                DatOut.WriteLine($"DECL E6POS XP{PointNumber}={{" +
                                 $"{FormatPosition(point, operation)},{FormatOrientation(point, operation)}" +
                                 $"{(ExternalAxesJoints.Any() ? "," + FormatExternalAxesValues(point) : string.Empty)}}}");
                DatOut.WriteLine(FormatFrameData(operation, point));
                OutputPointMotionData(operation, point);
                OutputCircularMoveFold(point, operation);
                // For the end point, both event groups follow the fold, whereas linear and joint
                // moves write AfterPreviousMovement events before their declarations.
                OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.AfterPreviousMovement);
                OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.BeforeNextMovement);
            }
            // Advanced here for both middle and end points, because OutputCircularMoveFold does
            // not advance it.
            PointNumber++;
        }
        
        /// <summary>
        /// Same order as the linear move, but the E6POS also carries status and turn bits, and the
        /// motion data is a PDAT whose number the PTP fold then reads.
        /// </summary>
        internal override void OutputJointMove(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.AfterPreviousMovement);
            DatOut.WriteLine($"DECL E6POS XP{PointNumber}={{{FormatPosition(point, operation)},{FormatOrientation(point, operation)}" +
                             $"{(ExternalAxesJoints.Any() ? "," + FormatExternalAxesValues(point) : string.Empty)}" +
                             $"{FormatStatusAndTurnBits(point, operation)}}}");
            DatOut.WriteLine(FormatFrameData(operation, point));
            OutputPointMotionData(operation, point);
            OutputJointMoveFold(point, operation);
            OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.BeforeNextMovement);
        }

        /// <summary>
        /// Declares the target as an E6AXIS built from joint values. The declaration, FDAT, PDAT
        /// and fold are written only when CachedIsHomeOutput has no value or is true. When it is
        /// false, only the events are written and PointNumber does not advance.
        /// </summary>
        internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.AfterPreviousMovement);
            if (!CachedIsHomeOutput.HasValue || CachedIsHomeOutput.Value)
            {
                DatOut.WriteLine($"DECL E6AXIS XP{PointNumber}={{{FormatJointValues(point)}" +
                                 $"{(ExternalAxesJoints.Any() ? "," + FormatExternalAxesValues(point) : string.Empty)}}}");
                DatOut.WriteLine(FormatFrameData(operation, point));
                OutputPointMotionData(operation, point);
                OutputJointSpaceMoveFold(point, operation);
            }
            OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.BeforeNextMovement);
        }

        /// <summary>
        /// Writes nothing: motion settings reach the output through the per-point LDAT and PDAT
        /// declarations instead.
        /// </summary>
        internal override void OutputMotionSettingsBlocks(CbtNode operation, CbtNode previousOperation) { }

        /// <summary>
        /// Writes an LDAT for linear and circular moves, or a PDAT for joint and joint-space moves,
        /// only when its text differs from the cache. The text is formatted with the current
        /// number, so unchanged settings compare equal and the fold reuses the existing
        /// declaration. Trace: with LdatNumber 0 and an empty cache, the first LIN formats LCPDAT0,
        /// which differs, becomes LCPDAT1, is written, and LdatNumber becomes 1. A next LIN with
        /// the same settings formats LCPDAT1, matches, and writes nothing.
        /// </summary>
        internal virtual void OutputPointMotionData(CbtNode operation, PathNode point)
        {
            // Linear and circular are checked first, so a point reaches the PDAT branch only when
            // its move type is Joint or its move space is JointSpace.
            if (PointManager.MoveType(point) == Device.Path.Types.MoveType.Linear || PointManager.MoveType(point) == Device.Path.Types.MoveType.Circular)
            {
                var ldat = FormatLinearAndCircularPointMotionData(operation, point);
                if (ldat != CachedLdat)
                {
                    // ++LdatNumber runs inside the argument, so the old number in the text is
                    // swapped for the new one and the counter has advanced before the write. An
                    // empty formatted result matches the initial empty cache, so nothing is
                    // written then.
                    CachedLdat = ldat.Replace($"LCPDAT{LdatNumber}", $"LCPDAT{++LdatNumber}");
                    DatOut.WriteLine(CachedLdat);
                }
            }
            else if (PointManager.MoveType(point) == Device.Path.Types.MoveType.Joint || PointManager.MoveSpace(point) == Device.Path.Types.MoveSpace.JointSpace)
            {
                var pdat = FormatPtpPointMotionData(operation, point);
                if (pdat != CachedPdat)
                {
                    // Same renumbering for PDAT: PPDAT{n} becomes PPDAT{n+1}, and PdatNumber
                    // advances before the write.
                    CachedPdat = pdat.Replace($"PPDAT{PdatNumber}", $"PPDAT{++PdatNumber}");
                    DatOut.WriteLine(CachedPdat);
                }
            }
        }

        /// <summary>
        /// Writes the LIN fold for the selected software version. It has a title with velocity,
        /// CPDAT number, tool and base, then lines that activate this point's LCPDAT and FP, set
        /// the CP velocity and move to XP{n}. With Cp positioning, the title gains CONT and the
        /// motion gains C_DIS; otherwise the LIN line ends in a trailing space.
        /// </summary>
        internal virtual void OutputLinearMoveFold(PathNode point, CbtNode operation)
        {
            // For a version other than the two listed nothing is written, yet PointNumber still
            // advances below.
            switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
            {
                case KukaSystemSoftware.V_8_3_29:
                    Moves.Write(FormatMoveLinePrefix(point, operation));
                    Moves.Write($";FOLD LIN P{PointNumber}" +
                                $"{(KukaInlineMotionSettings.GetLinearPositioningType(operation) == PositioningType.Cp ? " CONT" : string.Empty)}" +
                                $" Vel={FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)} m/s" +
                                $" CPDAT{LdatNumber} Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}]" +
                                $";%{{PE}}%R 5.5.31,%MKUKATPBASIS,%CMOVE,%VLIN,%P 1:LIN, 2:P{PointNumber}, 3:{(KukaInlineMotionSettings.GetLinearPositioningType(operation) == PositioningType.Cp ? "C_DIS" : string.Empty)}" +
                                $", 5:{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}, 7:CPDAT{LdatNumber}" +
                                "\r\n$BWDSTART=FALSE" +
                                $"\r\nLDAT_ACT=LCPDAT{LdatNumber}" +
                                $"\r\nFDAT_ACT=FP{PointNumber}" +
                                $"\r\nBAS(#CP_PARAMS,{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)})" +
                                $"\r\nLIN XP{PointNumber} {(KukaInlineMotionSettings.GetLinearPositioningType(operation) == PositioningType.Cp ? "C_DIS" : string.Empty)}" +
                                $"\r\n;ENDFOLD");
                    Moves.Write(FormatMoveLineSuffix(point, operation));
                    Moves.WriteLine();
                    break;
                // Differs from the V_8_3_29 text only in the %R marker and in writing C_DIS twice
                // for Cp positioning.
                case KukaSystemSoftware.V_8_5_58:
                    Moves.Write(FormatMoveLinePrefix(point, operation));
                    Moves.Write($";FOLD LIN P{PointNumber}" +
                                $"{(KukaInlineMotionSettings.GetLinearPositioningType(operation) == PositioningType.Cp ? " CONT" : string.Empty)}" +
                                $" Vel={FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)} m/s" +
                                $" CPDAT{LdatNumber} Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}]" +
                                $";%{{PE}}%R 8.3.40,%MKUKATPBASIS,%CMOVE,%VLIN,%P 1:LIN, 2:P{PointNumber}, 3:{(KukaInlineMotionSettings.GetLinearPositioningType(operation) == PositioningType.Cp ? "C_DIS C_DIS" : string.Empty)}" +
                                $", 5:{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}, 7:CPDAT{LdatNumber}" +
                                "\r\n$BWDSTART=FALSE" +
                                $"\r\nLDAT_ACT=LCPDAT{LdatNumber}" +
                                $"\r\nFDAT_ACT=FP{PointNumber}" +
                                $"\r\nBAS(#CP_PARAMS,{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)})" +
                                $"\r\nLIN XP{PointNumber} {(KukaInlineMotionSettings.GetLinearPositioningType(operation) == PositioningType.Cp ? "C_DIS C_DIS" : string.Empty)}" +
                                $"\r\n;ENDFOLD");
                    Moves.Write(FormatMoveLineSuffix(point, operation));
                    Moves.WriteLine();
                    break;
            }
            // Advanced after the fold, so the next point's XP, FP and P names use the next number.
            PointNumber++;
        }

        /// <summary>
        /// Writes the CIRC fold for the end point, naming PointNumber - 1 as the middle point and
        /// PointNumber as the end. It uses the same LDAT number and version texts as the LIN fold,
        /// and leaves PointNumber to OutputCircularMove.
        /// </summary>
        internal virtual void OutputCircularMoveFold(PathNode point, CbtNode operation)
        {
            switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
            {
                case KukaSystemSoftware.V_8_3_29:
                    Moves.Write(FormatMoveLinePrefix(point, operation));
                    Moves.Write($";FOLD CIRC P{PointNumber - 1} P{PointNumber}" +
                                $"{(KukaInlineMotionSettings.GetLinearPositioningType(operation) == PositioningType.Cp ? " CONT" : string.Empty)}" +
                                $" Vel={FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)} m/s" +
                                $" CPDAT{LdatNumber} Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}]" +
                                $";%{{PE}}%R 5.5.31,%MKUKATPBASIS,%CMOVE,%VCIRC,%P 1:CIRC, 2:P{PointNumber - 1}, 3:P{PointNumber}, 4:{(KukaInlineMotionSettings.GetLinearPositioningType(operation) == PositioningType.Cp ? "C_DIS" : string.Empty)}" +
                                $", 6:{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}, 8:CPDAT{LdatNumber}" +
                                "\r\n$BWDSTART=FALSE" +
                                $"\r\nLDAT_ACT=LCPDAT{LdatNumber}" +
                                $"\r\nFDAT_ACT=FP{PointNumber}" +
                                $"\r\nBAS(#CP_PARAMS,{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)})" +
                                $"\r\nCIRC XP{PointNumber - 1},XP{PointNumber} {(KukaInlineMotionSettings.GetLinearPositioningType(operation) == PositioningType.Cp ? "C_DIS" : string.Empty)}" +
                                $"\r\n;ENDFOLD");
                    Moves.Write(FormatMoveLineSuffix(point, operation));
                    Moves.WriteLine();
                    break;
                case KukaSystemSoftware.V_8_5_58:
                    Moves.Write(FormatMoveLinePrefix(point, operation));
                    Moves.Write($";FOLD CIRC P{PointNumber - 1} P{PointNumber}" +
                                $"{(KukaInlineMotionSettings.GetLinearPositioningType(operation) == PositioningType.Cp ? " CONT" : string.Empty)}" +
                                $" Vel={FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)} m/s" +
                                $" CPDAT{LdatNumber} Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}]" +
                                $";%{{PE}}%R 8.3.40,%MKUKATPBASIS,%CMOVE,%VCIRC,%P 1:CIRC, 2:P{PointNumber - 1}, 3:P{PointNumber}, 4:{(KukaInlineMotionSettings.GetLinearPositioningType(operation) == PositioningType.Cp ? "C_DIS C_DIS" : string.Empty)}" +
                                $", 6:{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}, 8:CPDAT{LdatNumber}" +
                                "\r\n$BWDSTART=FALSE" +
                                $"\r\nLDAT_ACT=LCPDAT{LdatNumber}" +
                                $"\r\nFDAT_ACT=FP{PointNumber}" +
                                $"\r\nBAS(#CP_PARAMS,{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)})" +
                                $"\r\nCIRC XP{PointNumber - 1},XP{PointNumber} {(KukaInlineMotionSettings.GetLinearPositioningType(operation) == PositioningType.Cp ? "C_DIS C_DIS" : string.Empty)}" +
                                $"\r\n;ENDFOLD");
                    Moves.Write(FormatMoveLineSuffix(point, operation));
                    Moves.WriteLine();
                    break;
            }
        }

        /// <summary>
        /// PTP fold for a Cartesian joint move, using the joint velocity as a percentage and the
        /// current PdatNumber. Cp positioning adds CONT to the title, plus C_PTP under V_8_3_29 but
        /// C_DIS under V_8_5_58.
        /// </summary>
        internal virtual void OutputJointMoveFold(PathNode point, CbtNode operation)
        {
            switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
            {
                case KukaSystemSoftware.V_8_3_29:
                    Moves.Write(FormatMoveLinePrefix(point, operation));
                    Moves.Write($";FOLD PTP P{PointNumber}" +
                                $"{(KukaInlineMotionSettings.GetJointPositioningType(operation) == PositioningType.Cp ? " CONT" : string.Empty)}" +
                                $" Vel={KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)} % PDAT{PdatNumber}" +
                                $" Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}];%{{PE}}%R 5.5.31,%MKUKATPBASIS,%CMOVE,%VPTP,%P 1:PTP, 2:P{PointNumber}, 3:{(KukaInlineMotionSettings.GetJointPositioningType(operation) == PositioningType.Cp ? "C_PTP" : string.Empty)}" +
                                $", 5:{KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)}, 7:PDAT{PdatNumber}" +
                                $"\r\n$BWDSTART=FALSE" +
                                $"\r\nPDAT_ACT=PPDAT{PdatNumber}" +
                                $"\r\nFDAT_ACT=FP{PointNumber}" +
                                $"\r\nBAS(#PTP_PARAMS,{KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)})" +
                                $"\r\nPTP XP{PointNumber} {(KukaInlineMotionSettings.GetJointPositioningType(operation) == PositioningType.Cp ? "C_PTP" : string.Empty)}" +
                                $"\r\n;ENDFOLD");
                    Moves.Write(FormatMoveLineSuffix(point, operation));
                    Moves.WriteLine();
                    break;
                case KukaSystemSoftware.V_8_5_58:
                    Moves.Write(FormatMoveLinePrefix(point, operation));
                    Moves.Write($";FOLD PTP P{PointNumber}" +
                                $"{(KukaInlineMotionSettings.GetJointPositioningType(operation) == PositioningType.Cp ? " CONT" : string.Empty)}" +
                                $" Vel={KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)} % PDAT{PdatNumber}" +
                                $" Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}];%{{PE}}%R 8.3.40,%MKUKATPBASIS,%CMOVE,%VPTP,%P 1:PTP, 2:P{PointNumber}, 3:{(KukaInlineMotionSettings.GetJointPositioningType(operation) == PositioningType.Cp ? "C_DIS" : string.Empty)}" +
                                $", 5:{KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)}, 7:PDAT{PdatNumber}" +
                                $"\r\n$BWDSTART=FALSE" +
                                $"\r\nPDAT_ACT=PPDAT{PdatNumber}" +
                                $"\r\nFDAT_ACT=FP{PointNumber}" +
                                $"\r\nBAS(#PTP_PARAMS,{KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)})" +
                                $"\r\nPTP XP{PointNumber} {(KukaInlineMotionSettings.GetJointPositioningType(operation) == PositioningType.Cp ? "C_DIS" : string.Empty)}" +
                                $"\r\n;ENDFOLD");
                    Moves.Write(FormatMoveLineSuffix(point, operation));
                    Moves.WriteLine();
                    break;
            }
            PointNumber++;
        }

        /// <summary>
        /// PTP fold for a joint-space move. It matches the joint move fold but has no CONT and no
        /// approximation, so the third field and the PTP line stay empty after the point name.
        /// Unlisted versions write nothing but still advance PointNumber.
        /// </summary>
        internal virtual void OutputJointSpaceMoveFold(PathNode point, CbtNode operation)
        {
            switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
            {
                case KukaSystemSoftware.V_8_3_29:
                    Moves.Write(FormatMoveLinePrefix(point, operation));
                    Moves.Write($";FOLD PTP P{PointNumber}" +
                                $" Vel={KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)} % PDAT{PdatNumber}" +
                                $" Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}];%{{PE}}%R 5.5.31,%MKUKATPBASIS,%CMOVE,%VPTP,%P 1:PTP, 2:P{PointNumber}, 3:" +
                                $", 5:{KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)}, 7:PDAT{PdatNumber}" +
                                $"\r\n$BWDSTART=FALSE" +
                                $"\r\nPDAT_ACT=PPDAT{PdatNumber}" +
                                $"\r\nFDAT_ACT=FP{PointNumber}" +
                                $"\r\nBAS(#PTP_PARAMS,{KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)})" +
                                $"\r\nPTP XP{PointNumber} " +
                                $"\r\n;ENDFOLD");
                    Moves.Write(FormatMoveLineSuffix(point, operation));
                    Moves.WriteLine();
                    break;
                case KukaSystemSoftware.V_8_5_58:
                    Moves.Write(FormatMoveLinePrefix(point, operation));
                    Moves.Write($";FOLD PTP P{PointNumber}" +
                                $" Vel={KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)} % PDAT{PdatNumber}" +
                                $" Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}];%{{PE}}%R 8.3.40,%MKUKATPBASIS,%CMOVE,%VPTP,%P 1:PTP, 2:P{PointNumber}, 3:" +
                                $", 5:{KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)}, 7:PDAT{PdatNumber}" +
                                $"\r\n$BWDSTART=FALSE" +
                                $"\r\nPDAT_ACT=PPDAT{PdatNumber}" +
                                $"\r\nFDAT_ACT=FP{PointNumber}" +
                                $"\r\nBAS(#PTP_PARAMS,{KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)})" +
                                $"\r\nPTP XP{PointNumber} " +
                                $"\r\n;ENDFOLD");
                    Moves.Write(FormatMoveLineSuffix(point, operation));
                    Moves.WriteLine();
                    break;
            }
            PointNumber++;
        }
        
        /// <summary>
        /// Builds FDAT FP{n} with tool number, base number and the #BASE interpolation frame.
        /// POINT2 names the point only for a circular end point: an end point at PointNumber 5
        /// gives POINT2[] "P5", and any other point gets a single space. It must be called before
        /// the fold advances PointNumber.
        /// </summary>
        internal virtual string FormatFrameData(CbtNode operation, PathNode point)
        {
            return $"DECL FDAT FP{PointNumber}={{" +
                   $"TOOL_NO {OperationManager.GetTcpId(operation)}," +
                   $"BASE_NO {OperationManager.GetUserFrame(operation).Number}," +
                   "IPO_FRAME #BASE," +
                   $"{(PointManager.MoveType(point) == Device.Path.Types.MoveType.Circular && !PointManager.IsArcMiddlePoint(point) ? $"POINT2[] \"P{PointNumber}\"," : "POINT2[] \" \",")}" +
                   "TQ_STATE FALSE}";
        }

        /// <summary>
        /// Builds the LDAT text with the current LdatNumber, which OutputPointMotionData compares
        /// with the cache before renumbering. ACC and APO_DIST use the invariant culture, so their
        /// decimals always use a period, while APO_FAC and JERK_FAC are fixed. V_8_5_58 adds axis
        /// velocity and acceleration, GEAR_JERK and EXAX_IGN. An unlisted version yields an empty
        /// string.
        /// </summary>
        internal virtual string FormatLinearAndCircularPointMotionData(CbtNode operation, PathNode point)
        {
            switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
            {
                case KukaSystemSoftware.V_8_3_29:
                    return $"DECL LDAT LCPDAT{LdatNumber}={{" +
                           $"VEL {FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}," +
                           FormattableString.Invariant($"ACC {KukaInlineMotionSettings.GetTcpPathAcceleration(operation)},") +
                           FormattableString.Invariant($"APO_DIST {KukaInlineMotionSettings.GetApproximationDistanceForLinearAndCircularMove(operation)},") +
                           "APO_FAC 50," +
                           $"ORI_TYP {GetOrientationControlTypeForLinearAndCircularMove(operation)}," +
                           "CIRC_TYP #BASE," +
                           "JERK_FAC 50.0}";
                case KukaSystemSoftware.V_8_5_58:
                    return $"DECL LDAT LCPDAT{LdatNumber}={{" +
                           $"VEL {FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}," +
                           FormattableString.Invariant($"ACC {KukaInlineMotionSettings.GetTcpPathAcceleration(operation)},") +
                           FormattableString.Invariant($"APO_DIST {KukaInlineMotionSettings.GetApproximationDistanceForLinearAndCircularMove(operation)},") +
                           "APO_FAC 50," +
                           $"AXIS_VEL {KukaInlineMotionSettings.GetJointAxisVelocityForLinearAndCircularMove(operation)}," +
                           $"AXIS_ACC {KukaInlineMotionSettings.GetJointAxisAccelerationForLinearAndCircularMove(operation)}," +
                           $"ORI_TYP {GetOrientationControlTypeForLinearAndCircularMove(operation)}," +
                           "CIRC_TYP #BASE," +
                           "JERK_FAC 50.0," +
                           "GEAR_JERK 50.0," +
                           "EXAX_IGN 0}";
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds the PDAT text with the current PdatNumber from the joint move velocity,
        /// acceleration and approximation distance, which are not wrapped in
        /// FormattableString.Invariant. V_8_5_58 adds APO_MODE #CPTP and GEAR_JERK. An unlisted
        /// version yields an empty string.
        /// </summary>
        internal virtual string FormatPtpPointMotionData(CbtNode operation, PathNode point)
        {
            switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
            {
                case KukaSystemSoftware.V_8_3_29:
                    return $"DECL PDAT PPDAT{PdatNumber}={{" +
                           $"VEL {KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)}," +
                           $"ACC {KukaInlineMotionSettings.GetJointAxisAccelerationForJointMove(operation)}," +
                           $"APO_DIST {KukaInlineMotionSettings.GetApproximationDistanceForJointMove(operation)}}}";
                case KukaSystemSoftware.V_8_5_58:
                    return $"DECL PDAT PPDAT{PdatNumber}={{" +
                           $"VEL {KukaInlineMotionSettings.GetJointAxisVelocityForJointMove(operation)}," +
                           $"ACC {KukaInlineMotionSettings.GetJointAxisAccelerationForJointMove(operation)}," +
                           $"APO_DIST {KukaInlineMotionSettings.GetApproximationDistanceForJointMove(operation)}," +
                           "APO_MODE #CPTP,GEAR_JERK 50}";
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps the orientation setting to the ORI_TYP keyword. Any value other than Var or Joint
        /// gives an empty string, which leaves ORI_TYP without a value in the LDAT.
        /// </summary>
        internal virtual string GetOrientationControlTypeForLinearAndCircularMove(CbtNode operation)
        {
            switch (KukaInlineMotionSettings.GetOrientationControlTypeForLinearAndCircularMove(operation))
            {
                case MotionSettings.OrientationControlType.Var:
                    return "#VAR";
                case MotionSettings.OrientationControlType.Joint:
                    return "#JOINT";
            }
            return string.Empty;
        }

        /// <summary>
        /// Rejects posting unless the brand subtype, with all whitespace removed and upper-cased,
        /// contains KUKAINLINE. For example, "Kuka Inline" becomes KUKAINLINE and passes, while a
        /// null subtype fails. On failure the user is notified and base validation is skipped.
        /// </summary>
        internal override bool IsProgramInputValid()
        {
            if (RobotFormatter.BrandSubType == null || !Regex.Replace(RobotFormatter.BrandSubType, @"\s+", string.Empty).ToUpper().Contains("KUKAINLINE"))
            {
                NotifyUser("ERROR: The cell is not configured to support Kuka Inline Form. The brand subtype must be set to \"Kuka Inline\". Posting will be stopped.");
                return false;
            }
            return base.IsProgramInputValid();
        }
    }
}
