/*
 * Turns wire-arc additive manufacturing paths into robot program text by extending the inline post
 * processor: point and data declarations go to DatOut and motion folds go to Moves.
 * RunBeforeProgramOutput resets the counters and status and writes the program-wide arc start and
 * end declarations, and each wire-arc operation then raises the weld data and seam numbers and
 * declares its own weld data. The before-point and after-point event overrides forward to
 * OutputEvent, where ArcOn and ArcOff set CurrentProcessStatus; the linear and circular move
 * writers read that status to pick an ignition, welding, arc-off or plain motion fold, then
 * advance it. Before-point events are written before a move reads the status and after-point
 * events only after it, so where an event sits decides which move it changes. Header,
 * initialization and data text and move folds are produced only for the KrC and Vkrc system
 * software settings.
 */
using System;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Processor.Kuka.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Processor.Kuka.Default.PostProcessor;
using Raltevio.Processor.Kuka.KukaInline.DeviceMenus.MotionSettings;
using Raltevio.Processor.Kuka.KukaInline.DeviceMenus.PocessorSwitches;
using Raltevio.Processor.Kuka.KukaInline.PostProcessor;
using Raltevio.Processor.Kuka.WireArcAdditiveManufacturing.Processes.ProcessMenus;
using Raltevio.Rise.ApplicationLayer.Managers;

namespace Raltevio.Processor.Kuka.WireArcAdditiveManufacturing.PostProcessor
{
    /// <summary>
    /// Keeps its arc state from call to call: CurrentProcessStatus and both counters live on the
    /// instance and are reset in RunBeforeProgramOutput, not per operation, so a seam still in
    /// ArcSwitch when one operation ends keeps writing welding folds into the next operation's
    /// moves.
    /// </summary>
    class PostProcessorKukaWireArcAdditiveManufacturing : PostProcessorKukaInline
    {
        #region Nested Enums

        /// <summary>
        /// Arc state read by the move writers. None gives plain motion. ArcOn is set by an ArcOn
        /// event and turned into ArcSwitch by the next move, after it writes the ignition fold.
        /// ArcSwitch stays while welding moves are written. ArcOff is set by an ArcOff event and
        /// turned back into None by the move that writes the arc-off fold.
        /// </summary>
        internal enum ProcessStatus { None, ArcOn, ArcSwitch, ArcOff };

        #endregion Nested Enums

        #region Internal Properties

        /// <summary>
        /// Assigned in RunBeforeProgramOutput, OutputEvent and the two move writers; it holds one
        /// value for the whole program rather than one per operation.
        /// </summary>
        internal virtual ProcessStatus CurrentProcessStatus { get; set; }

        /// <summary>
        /// Starts at 9 and rises by one per wire-arc operation, so the first such operation
        /// declares and uses A10WW10 and the second A10WW11. Welding and arc-off folds always name
        /// the current value, so they use the most recently declared weld data, even inside a later
        /// operation of another type.
        /// </summary>
        internal virtual int WeldDataNumber { get; set; }

        /// <summary>
        /// Starts at 0 and rises once per wire-arc operation, so the first operation's arc-on and
        /// arc-off folds say Seam1. It does not change on each ArcOn, so several arc starts within
        /// one operation share one seam number.
        /// </summary>
        internal virtual int WeldSeamNumber { get; set; }

        #endregion Internal Properties

        #region Internal Methods

        /// <summary>
        /// Runs once before the program text. After the base setup it sets the base and tool output
        /// types to "0", resets both counters and the status, and writes the arc start and end
        /// declarations to the .dat stream. Both declarations read ProgramNode, so every ignition
        /// and arc-off fold in the program refers to the same start and end data.
        /// </summary>
        internal override void RunBeforeProgramOutput()
        {
            base.RunBeforeProgramOutput();

            //Set default setting as base.
            KukaProcessorSwitches.SetBaseOutputType(CellSettingsNode, "0");
            KukaProcessorSwitches.SetToolOutputType(CellSettingsNode, "0");

            //Set weld data number to 9 (Kuka uses WeldDataNumber 1-9 for ArcTech standard data and a custom data).
            WeldDataNumber = 9;

            //Set weld seam number.
            WeldSeamNumber = 0;

            //Set main status as no process.
            CurrentProcessStatus = ProcessStatus.None;

            //Output .Dat file arc start and arc end data.
            DatOut.WriteLine(FormatArcStartData());
            // For system software settings other than KrC and Vkrc, both formatters return an
            // empty string, and that empty string is still passed to DatOut.WriteLine.
            DatOut.WriteLine(FormatArcEndData());
        }

        /// <summary>
        /// Only operations of type WireArcAdditiveManufacturing raise the counters and declare weld
        /// data. For example, the sequence wire-arc, other, wire-arc declares A10WW10 and A10WW11
        /// and numbers the seams 1 and 2, while the other operation declares nothing. The
        /// increments come before FormatArcWeldData, so the declared name matches the number the
        /// following moves reference.
        /// </summary>
        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            base.RunBeforeOperationOutput(operation);

            //If operation is Wire ARC Additive Manufacturing operation.
            if (OperationManager.GetOperationType(operation) == Rise.BaseClasses.Operation.Types.OperationType.WireArcAdditiveManufacturing)
            {
                //Increase weld data number.
                ++WeldDataNumber;

                //Increase weld seam number.
                ++WeldSeamNumber;

                //Output .Dat file arc weld data.
                DatOut.WriteLine(FormatArcWeldData(operation));
            }
        }

        /// <summary>
        /// Forwards only the event; the point and operation are not used, so handling depends on
        /// the event type alone.
        /// </summary>
        internal override void OutputBeforePointEvent(Rise.Event.Event beforePointEvent, PathEngine.PathNode point, CbtNode operation)
        {
            OutputEvent(beforePointEvent);
        }

        /// <summary>
        /// Same forwarding as for before-point events; the only difference is when the move writers
        /// call it relative to their fold output.
        /// </summary>
        internal override void OutputAfterPointEvent(Rise.Event.Event afterPointEvent, PathEngine.PathNode point, CbtNode operation)
        {
            OutputEvent(afterPointEvent);
        }

        /// <summary>
        /// Returns the program header block with CRLF line ends for KrC and Vkrc, and an empty
        /// string for any other system software setting. The setting is read from CellSettingsNode
        /// on each call.
        /// </summary>
        internal override string FormatFileProperties()
        {
            switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
            {
                case KukaInlineProcessorSwitches.KukaSystemSoftware.KrC:
                case KukaInlineProcessorSwitches.KukaSystemSoftware.Vkrc:
                    return "&ACCESS RVP  \r\n&REL 6\r\n&COMMENT GENERATED BY RALTEVIO\r\n&PARAM TEMPLATE = C:" +
                           "\\KRC\\TP\\ArcTechAnalog\\Template\\VORGABE_Arc\r\n&PARAM EDITMASK = *\r\n";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns a fixed initialization fold for KrC and Vkrc, with no values taken from the
        /// operations. Unlike the other blocks, this text ends after the last ;ENDFOLD without a
        /// line break. Any other system software setting gives an empty string.
        /// </summary>
        internal override string FormatBasInitialization()
        {
            switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
            {
                case KukaInlineProcessorSwitches.KukaSystemSoftware.KrC:
                case KukaInlineProcessorSwitches.KukaSystemSoftware.Vkrc:
                    return ";FOLD INI\r\n" +
                           ";FOLD BASISTECH INI\r\n" +
                           "GLOBAL INTERRUPT DECL 3 WHEN $STOPMESS==TRUE DO IR_STOPM ( )\r\n" +
                           "INTERRUPT ON 3\r\n" +
                           "BAS (#INITMOV,0 )\r\n" +
                           ";ENDFOLD (BASISTECH INI)\r\n" +
                           ";FOLD ARCTECH_ANALOG INI\r\n" +
                           "IF A10_OPTION==#ACTIVE THEN\r\n" +
                           "INTERRUPT DECL A_Arc_Control_Intr WHEN $CYCFLAG[A_CycFlagIndex1]==FALSE DO A10 (#APPL_ERROR)\r\n" +
                           "INTERRUPT DECL A_Arc_Swi_Intr WHEN A_ARC_SWI==#ACTIVE DO A10 (#ARC_SEAM)\r\n" +
                           "INTERRUPT DECL A_Arc_HPU_Intr WHEN A_FLY_ARC==TRUE DO A10 (#HPU_ARC)\r\n" +
                           "INTERRUPT  ON A_Arc_HPU_Intr\r\n" +
                           "A10_INI ( )\r\n" +
                           "ENDIF\r\n" +
                           ";ENDFOLD (ARCTECH_ANALOG INI)\r\n" +
                           ";FOLD TOUCHSENS INI\r\n" +
                           "IF H70_OPTION THEN\r\n" +
                           "  IF (TOUCH_I[TOUCH_ACTIVE].IN_NR<>0) THEN\r\n" +
                           "    IF (TOUCH_I[TOUCH_ACTIVE].IN_NR>0) THEN\r\n" +
                           "      INTERRUPT DECL 15 WHEN $MEAS_PULSE[TOUCH_I[TOUCH_ACTIVE].IN_NR] DO H70 (6,CD0 )\r\n" +
                           "    ELSE\r\n" +
                           "      INTERRUPT DECL 15 WHEN $MEAS_PULSE[-TOUCH_I[TOUCH_ACTIVE].IN_NR]==FALSE DO H70 (6,CD0 )\r\n" +
                           "    ENDIF\r\n" +
                           "    INTERRUPT DECL 16 WHEN $ZERO_MOVE DO H70 (7,CD0 )\r\n" +
                           "    INTERRUPT DECL 17 WHEN $TECHPAR_C[FG_TOUCH,8]>0.5 DO H70 (8,CD0)\r\n" +
                           "  ENDIF\r\n" +
                           "  H70 (1,CD0 )\r\n" +
                           "ENDIF\r\n" +
                           ";ENDFOLD (TOUCHSENS INI)\r\n" +
                           ";ENDFOLD (INI)";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns the fixed external declarations fold for the .dat file, ending in a blank line,
        /// for KrC and Vkrc, and an empty string otherwise.
        /// </summary>
        internal override string FormatDatFileTemplate()
        {
            switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
            {
                case KukaInlineProcessorSwitches.KukaSystemSoftware.KrC:
                case KukaInlineProcessorSwitches.KukaSystemSoftware.Vkrc:
                    return ";FOLD EXTERNAL DECLARATIONS\r\n" +
                           ";FOLD BASISTECH EXT\r\n" +
                           "EXT BAS (BAS_COMMAND  :IN,REAL  :IN)\r\n" +
                           "DECL INT SUCCESS\r\n" +
                           ";ENDFOLD (BASISTECH EXT)\r\n" +
                           "\r\n" +
                           ";FOLD USER EXT\r\n" +
                           ";Make your modifications here\r\n" +
                           ";ENDFOLD (USER EXT)\r\n" +
                           ";ENDFOLD (EXTERNAL DECLARATIONS)\r\n" +
                           "\r\n";
                default:
                    return string.Empty;
            }
        }

        #endregion Internal Methods

        #region Virtual Methods

        /// <summary> Formats the arc start data. </summary>
        /// <returns> Returns formated arc start data. </returns>
        internal virtual string FormatArcStartData()
        {
            // Builds one DECL line named A10BS, the name the ignition folds pass to #PRE_ARC_ON,
            // with the type that GetArcStartDataTypeCommand returns. Each value comes from the
            // program-level start settings through FormattableString.Invariant, so a pre-gas time
            // of 0.5 is written as GAS_PRE_T 0.5 whatever the current culture's decimal separator
            // is.
            switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
            {
                case KukaInlineProcessorSwitches.KukaSystemSoftware.KrC:
                case KukaInlineProcessorSwitches.KukaSystemSoftware.Vkrc:
                    return "DECL " + KukaWireArcAdditiveManufacturingArcStartEndData.GetArcStartDataTypeCommand(ProgramNode) +
                           " A10BS={" + FormattableString.Invariant($"GAS_PRE_T {KukaWireArcAdditiveManufacturingArcStartEndData.GetArcStartPreGasTime(ProgramNode)},") +
                           FormattableString.Invariant($"START_T {KukaWireArcAdditiveManufacturingArcStartEndData.GetArcStartTime(ProgramNode)},") +
                           FormattableString.Invariant($"ANA1 {KukaWireArcAdditiveManufacturingArcStartEndData.GetArcStartWeldVoltage(ProgramNode)},") +
                           FormattableString.Invariant($"ANA2 {KukaWireArcAdditiveManufacturingArcStartEndData.GetArcStartWireVelocity(ProgramNode)}") + "}";
                default:
                    return string.Empty;
            }
        }

        /// <summary> Formats the arc end data. </summary>
        /// <returns> Returns formated arc end data. </returns>
        internal virtual string FormatArcEndData()
        {
            // Builds the A10EE declaration that the arc-off folds pass to #PRE_ARC_OFF. End time,
            // burnback time, voltage and wire velocity come from ProgramNode with invariant
            // formatting. The post-gas time is the fixed text 1.5 and is not read from a setting.
            switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
            {
                case KukaInlineProcessorSwitches.KukaSystemSoftware.KrC:
                case KukaInlineProcessorSwitches.KukaSystemSoftware.Vkrc:
                    return "DECL " + KukaWireArcAdditiveManufacturingArcStartEndData.GetArcEndDataTypeCommand(ProgramNode) +
                           " A10EE={" + FormattableString.Invariant($"END_TI {KukaWireArcAdditiveManufacturingArcStartEndData.GetArcEndTime(ProgramNode)},") +
                           FormattableString.Invariant($"BURNBACK_T {KukaWireArcAdditiveManufacturingArcStartEndData.GetArcEndBurnbackTime(ProgramNode)},") +
                           "GAS_POST_T 1.5," +
                           FormattableString.Invariant($"ANA1_E {KukaWireArcAdditiveManufacturingArcStartEndData.GetArcEndWeldVoltage(ProgramNode)},") +
                           FormattableString.Invariant($"ANA2_E {KukaWireArcAdditiveManufacturingArcStartEndData.GetArcEndWireVelocity(ProgramNode)}") + "}";
                default:
                    return string.Empty;
            }
        }

        /// <summary> Formats the arc weld data. </summary>
        /// <param name="operationNode"> The operation node </param>
        /// <returns> Returns formated arc weld data. </returns>
        internal virtual string FormatArcWeldData(CbtNode operationNode)
        {
            // Declares weld data named A10WW followed by the current WeldDataNumber, so it must
            // run after the counter is raised, as RunBeforeOperationOutput does. With
            // WeldDataNumber 10 the line reads DECL <type> A10WW10={VEL ..,ANA1 ..,ANA2 ..}. Its
            // values are taken from this operation's node with invariant formatting; the number
            // itself goes through string.Format.
            switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
            {
                case KukaInlineProcessorSwitches.KukaSystemSoftware.KrC:
                case KukaInlineProcessorSwitches.KukaSystemSoftware.Vkrc:
                    return string.Format("DECL {0} A10WW{1}=", KukaWireArcAdditiveManufacturingArcWeldData.GetArcWeldDataTypeCommand(operationNode), WeldDataNumber) + "{" +
                        FormattableString.Invariant($"VEL {KukaWireArcAdditiveManufacturingArcWeldData.GetArcWeldVelocity(operationNode)},") +
                        FormattableString.Invariant($"ANA1 {KukaWireArcAdditiveManufacturingArcWeldData.GetArcWeldVoltage(operationNode)},") +
                        FormattableString.Invariant($"ANA2 {KukaWireArcAdditiveManufacturingArcWeldData.GetArcWeldWireVelocity(operationNode)}") + "}";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Writes the code of ArcOn and ArcOff events to the move stream and records the new status
        /// for the next move writer to use. Any other event type matches no case, so it writes
        /// nothing and leaves the status alone. An ArcOn that arrives while the status is ArcSwitch
        /// sets it back to ArcOn, so the next move writes a fresh ignition fold.
        /// </summary>
        internal virtual void OutputEvent(Rise.Event.Event pointEvent)
        {
            switch (pointEvent)
            {
                case Processes.Events.ArcOn arcOn:
                    Moves.WriteLine(arcOn.ToCode());
                    CurrentProcessStatus = ProcessStatus.ArcOn;
                    break;

                case Processes.Events.ArcOff arcOff:
                    Moves.WriteLine(arcOff.ToCode());
                    CurrentProcessStatus = ProcessStatus.ArcOff;
                    break;
            }
        }

        #endregion Virtual Methods

        #region Internal Override Methods

        /// <summary>
        /// For each point the order is: before-point events, the XP position declaration, frame and
        /// motion data in the .dat stream, one LIN fold chosen by status, the point number
        /// increment, then after-point events. Because before-point events run first, an ArcOn
        /// before point 5 and an ArcOff before point 9 give an ignition fold at P5, welding folds
        /// at P6 to P8 and an arc-off fold at P9.
        /// </summary>
        internal override void OutputLinearMove(PathEngine.PathNode point, CbtNode operation)
        {
            OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.BeforePoint);
            // The declaration uses the current PointNumber, the same number the fold below names
            // as P and XP. External axis values are appended only when ExternalAxesJoints has
            // entries.
            DatOut.WriteLine($"DECL E6POS XP{PointNumber}=" + "{" + FormatPosition(point, operation) + "," +
                                                                    FormatOrientation(point, operation) +
                                                                    (ExternalAxesJoints.Any() ? "," + FormatExternalAxesValues(point) : string.Empty) + "}");
            DatOut.WriteLine(FormatFrameData(operation, point));
            OutputPointMotionData(operation, point);

            // For other system software settings no fold is written, but the .dat lines above are
            // still written and PointNumber still advances.
            switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
            {
                case KukaInlineProcessorSwitches.KukaSystemSoftware.KrC:
                case KukaInlineProcessorSwitches.KukaSystemSoftware.Vkrc:
                    switch (CurrentProcessStatus)
                    {
                        // Ignition move: the CP velocity comes from the point's linear feedrate,
                        // the start data A10BS is passed before the LIN and #ARC_STRT follows it.
                        // The status then moves to ArcSwitch so the following moves weld.
                        case ProcessStatus.ArcOn:
                            Moves.WriteLine($";FOLD LIN P{PointNumber} Vel={FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)} m/s CPDAT{LdatNumber} ARC_ON PS S Seam{WeldSeamNumber} Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}];%{{PE}}%R 1.3.4,%MKUKATPARC,%CARC_ON,%VLIN,%P 1:LIN, 2:P{PointNumber}, 3:C_DIS, 5:{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}, 7:CPDAT{LdatNumber}, 9:1, 10:S, 12:Seam{WeldSeamNumber}\r\n" +
                                           "$BWDSTART=FALSE\r\n" +
                                           $"LDAT_ACT=LCPDAT{LdatNumber}\r\n" +
                                           $"FDAT_ACT=FP{PointNumber}\r\n" +
                                           $"BAS(#CP_PARAMS,{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)})\r\n" +
                                           "A10(#PRE_ARC_ON,A10BS,A_W_PARA_ACT,A_E_PARA_ACT,1)\r\n" +
                                           $"LIN XP{PointNumber}\r\n" +
                                           "A10(#ARC_STRT)\r\n" + ";ENDFOLD");
                            CurrentProcessStatus = ProcessStatus.ArcSwitch;
                            break;

                        // Welding move: it names weld data A10WW with the current WeldDataNumber
                        // and passes LDEFAULT.VEL to #CP_PARAMS instead of the point feedrate. It
                        // adds C_DIS only for RelativeCoordinated positioning and leaves the
                        // status unchanged.
                        case ProcessStatus.ArcSwitch:
                            Moves.WriteLine($";FOLD LIN P{PointNumber} CPDAT{LdatNumber} ARC PS W{WeldDataNumber} TRACK T1 Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}];%{{PE}}%R 1.1.5,%MKUKATPARC,%CTRACK_SWI,%VLIN,%P 1:LIN, 2:P{PointNumber}, 3:, 5:{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}, 7:CPDAT{LdatNumber}, 9:1, 11:W{WeldDataNumber}, 12:2, 13:T1\r\n" +
                                           "$BWDSTART=FALSE\r\n" +
                                           $"LDAT_ACT=LCPDAT{LdatNumber}\r\n" +
                                           $"FDAT_ACT=FP{PointNumber}\r\n" +
                                           $"BAS(#CP_PARAMS,LDEFAULT.VEL)\r\n" +
                                           "PS_TEMP_SET=A10TT1\r\n" +
                                           $"A10(#PRE_ARC_SWI,A_S_PARA_ACT,A10WW{WeldDataNumber},A_E_PARA_ACT,1)\r\n" +
                                           $"LIN XP{PointNumber} {(KukaInlineMotionSettings.GetLinearPositioningType(operation) == KukaInlineMotionSettings.LinearPositioningType.RelativeCoordinated ? "C_DIS" : string.Empty)}\r\n" +
                                           ";ENDFOLD");
                            break;

                        // Arc-off move: end data A10EE is passed before the LIN and #ARC_OFF
                        // follows it. The status returns to None, so later moves are plain motion
                        // until the next ArcOn.
                        case ProcessStatus.ArcOff:
                            Moves.WriteLine($";FOLD LIN P{PointNumber} CPDAT{LdatNumber} ARC_OFF PS W{WeldDataNumber} E TRACK T Seam{WeldSeamNumber} Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}];%{{PE}}%R 1.1.5,%MKUKATPARC,%CTRACK_OFF,%VLIN,%P 1:LIN, 2:P{PointNumber}, 3:, 5:{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}, 7:CPDAT{LdatNumber}, 9:1, 10:W{WeldDataNumber}, 11:E, 12:2, 13:T, 14:Seam{WeldSeamNumber}\r\n" +
                                           "$BWDSTART=FALSE\r\n" +
                                           $"LDAT_ACT=LCPDAT{LdatNumber}\r\n" +
                                           $"FDAT_ACT=FP{PointNumber}\r\n" +
                                           $"BAS(#CP_PARAMS,LDEFAULT.VEL)\r\n" +
                                           "PS_TEMP_SET=A10TT\r\n" +
                                           $"A10(#PRE_ARC_OFF,A_S_PARA_ACT,A10WW{WeldDataNumber},A10EE,1)\r\n" +
                                           $"LIN XP{PointNumber}\r\n" +
                                           $"A10(#ARC_OFF)\r\n" + ";ENDFOLD");
                            CurrentProcessStatus = ProcessStatus.None;
                            break;

                        // Plain move: RelativeCoordinated positioning adds CONT to the fold title
                        // and C_DIS to the LIN line; other positioning types add neither.
                        case ProcessStatus.None:
                            Moves.WriteLine($";FOLD LIN P{PointNumber}{(KukaInlineMotionSettings.GetLinearPositioningType(operation) == KukaInlineMotionSettings.LinearPositioningType.RelativeCoordinated ? " CONT" : string.Empty)} Vel={FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)} m/s CPDAT{LdatNumber} Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}];%{{PE}}%R 5.5.31,%MKUKATPBASIS,%CMOVE,%VLIN,%P 1:LIN, 2:P{PointNumber}, 3:{(KukaInlineMotionSettings.GetLinearPositioningType(operation) == KukaInlineMotionSettings.LinearPositioningType.RelativeCoordinated ? "C_DIS" : string.Empty)}, 5:{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}, 7:CPDAT{LdatNumber}\r\n" +
                                           "$BWDSTART=FALSE\r\n" +
                                           $"LDAT_ACT=LCPDAT{LdatNumber}\r\n" +
                                           $"FDAT_ACT=FP{PointNumber}\r\n" +
                                           $"BAS(#CP_PARAMS,{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)})\r\n" +
                                           $"LIN XP{PointNumber} {(KukaInlineMotionSettings.GetLinearPositioningType(operation) == KukaInlineMotionSettings.LinearPositioningType.RelativeCoordinated ? "C_DIS" : string.Empty)}\r\n" + ";ENDFOLD");
                            break;
                    }
                    break;
            }
            
            //Increment point number.
            ++PointNumber;

            // These run after PointNumber has advanced, so an ArcOff placed after point n changes
            // the fold of the move to point n+1.
            OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.AfterPoint);
        }

        /// <summary>
        /// A circle arrives as two path nodes, the middle point and then the end point. The middle
        /// point writes only its events and its XP declaration, with no frame or motion data and no
        /// fold, yet its PointNumber still advances. The end point's CIRC then names the previous
        /// number as the via point, so a middle point XP7 and an end point XP8 give CIRC XP7,XP8.
        /// </summary>
        internal override void OutputCircularMove(PathEngine.PathNode point, CbtNode operation)
        {
            if (PointManager.IsArcMiddlePoint(point))
            {
                // Both event sets of the middle point are written before its declaration, so an
                // ArcOn or ArcOff on the middle point changes the fold written for the end point.
                OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.BeforePoint);
                OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.AfterPoint);
                DatOut.WriteLine($"DECL E6POS XP{PointNumber}=" + "{" + FormatPosition(point, operation) + "," +
                                                                        FormatOrientation(point, operation) +
                                                                        (ExternalAxesJoints.Any() ? "," + FormatExternalAxesValues(point) : string.Empty) + "}");
            }
            else
            {
                // As for a linear move, before-point events come first, so an ArcOn or ArcOff on
                // the end point shapes this circle.
                OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.BeforePoint);
                DatOut.WriteLine($"DECL E6POS XP{PointNumber}=" + "{" + FormatPosition(point, operation) + "," +
                                                                        FormatOrientation(point, operation) +
                                                                        (ExternalAxesJoints.Any() ? "," + FormatExternalAxesValues(point) : string.Empty) + "}");
                DatOut.WriteLine(FormatFrameData(operation, point));
                OutputPointMotionData(operation, point);

                // Other system software settings write no CIRC fold, though the .dat lines are
                // still written and PointNumber still advances.
                switch (KukaInlineProcessorSwitches.GetKukaSystemSoftware(CellSettingsNode))
                {
                    case KukaInlineProcessorSwitches.KukaSystemSoftware.KrC:
                    case KukaInlineProcessorSwitches.KukaSystemSoftware.Vkrc:

                        switch (CurrentProcessStatus)
                        {
                            case ProcessStatus.ArcOn:
                                // For an arc-on circle, A10(#ARC_STRT) follows the CIRC. Ignition
                                // comes at the end of the circle.
                                Moves.WriteLine($";FOLD CIRC P{PointNumber - 1} P{PointNumber} Vel={FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)} m/s CPDAT{LdatNumber} ARC_ON PS S Seam{WeldSeamNumber} Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}];%{{PE}}%R 5.5.31,%MKUKATPARC,%CARC_ON,%VCIRC,%P 1:CIRC, 2:P{PointNumber - 1}, 3:P{PointNumber}, 4:, 6:{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}, 8:CPDAT{LdatNumber}, 11:1, 12:S, 13:Seam{WeldSeamNumber}\r\n" +
                                                $"$BWDSTART=FALSE\r\n" +
                                                $"LDAT_ACT=LCPDAT{LdatNumber}\r\n" +
                                                $"FDAT_ACT=FP{PointNumber}\r\n" +
                                                $"BAS(#CP_PARAMS,{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)})\r\n" +
                                                "A10(#PRE_ARC_ON,A10BS,A_W_PARA_ACT,A_E_PARA_ACT,1)\r\n" +
                                                $"CIRC XP{PointNumber - 1},XP{PointNumber}\r\n" +
                                                $"A10(#ARC_STRT)\r\n" + ";ENDFOLD");
                                // Later moves, linear or circular, then write welding folds until
                                // an ArcOff event.
                                CurrentProcessStatus = ProcessStatus.ArcSwitch;
                                break;

                            // Welding circle: it uses the same parameters as the linear welding
                            // move, adds the via point P{PointNumber - 1}, adds C_DIS only for
                            // RelativeCoordinated positioning, and keeps the status ArcSwitch.
                            case ProcessStatus.ArcSwitch:
                                Moves.WriteLine($";FOLD CIRC P{PointNumber - 1} P{PointNumber} CPDAT{LdatNumber} ARC PS W{WeldDataNumber} TRACK T1 Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}];%{{PE}}%R 5.5.31,%MKUKATPARC,%CTRACK_SWI,%VCIRC,%P 1:CIRC, 2:P{PointNumber - 1}, 3:P{PointNumber}, 4:{(KukaInlineMotionSettings.GetLinearPositioningType(operation) == KukaInlineMotionSettings.LinearPositioningType.RelativeCoordinated ? "C_DIS" : string.Empty)}, 6:{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}, 8:CPDAT{LdatNumber}, 11:W{WeldDataNumber}, 12:2, 13:T1\r\n" +
                                                "$BWDSTART=FALSE\r\n" +
                                                $"LDAT_ACT=LCPDAT{LdatNumber}\r\n" +
                                                $"FDAT_ACT=FP{PointNumber}\r\n" +
                                                $"BAS(#CP_PARAMS,LDEFAULT.VEL)\r\n" +
                                                "PS_TEMP_SET=A10TT1\r\n" +
                                                $"A10(#PRE_ARC_SWI,A_S_PARA_ACT,A10WW{WeldDataNumber},A_E_PARA_ACT,1)\r\n" +
                                                $"CIRC XP{PointNumber - 1},XP{PointNumber} {(KukaInlineMotionSettings.GetLinearPositioningType(operation) == KukaInlineMotionSettings.LinearPositioningType.RelativeCoordinated ? "C_DIS" : string.Empty)}\r\n" +
                                                ";ENDFOLD");
                                break;

                            // Arc-off circle: A10EE is passed before the CIRC and #ARC_OFF follows
                            // it, then the status returns to None.
                            case ProcessStatus.ArcOff:
                                Moves.WriteLine($";FOLD CIRC P{PointNumber - 1} P{PointNumber} CPDAT{LdatNumber} ARC_OFF PS W{WeldDataNumber} E TRACK T Seam{WeldSeamNumber} Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}];%{{PE}}%R 5.5.31,%MKUKATPARC,%CTRACK_OFF,%VCIRC,%P 1:CIRC, 2:P{PointNumber - 1}, 3:P{PointNumber}, 4:, 6:{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}, 8:CPDAT{LdatNumber}, 11:1, 12:W{WeldDataNumber}, 13:E, 14:2, 15:T, 16:Seam{WeldSeamNumber}\r\n" +
                                                "$BWDSTART=FALSE\r\n" +
                                                $"LDAT_ACT=LCPDAT{LdatNumber}\r\n" +
                                                $"FDAT_ACT=FP{PointNumber}\r\n" +
                                                $"BAS(#CP_PARAMS,LDEFAULT.VEL)\r\n" +
                                                "PS_TEMP_SET=A10TT\r\n" +
                                                $"A10(#PRE_ARC_OFF,A_S_PARA_ACT,A10WW{WeldDataNumber},A10EE,1)\r\n" +
                                                $"CIRC XP{PointNumber - 1},XP{PointNumber}\r\n" +
                                                $"A10(#ARC_OFF)\r\n" + ";ENDFOLD");
                                CurrentProcessStatus = ProcessStatus.None;
                                break;

                            // Plain circle: as for the plain linear move, RelativeCoordinated
                            // positioning adds CONT to the title and C_DIS to the CIRC line.
                            case ProcessStatus.None:
                                Moves.WriteLine($";FOLD CIRC P{PointNumber - 1} P{PointNumber}{(KukaInlineMotionSettings.GetLinearPositioningType(operation) == KukaInlineMotionSettings.LinearPositioningType.RelativeCoordinated ? " CONT" : string.Empty)} Vel={FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)} m/s CPDAT{LdatNumber} Tool[{OperationManager.GetTcpId(operation)}] Base[{OperationManager.GetUserFrame(operation).Number}];%{{PE}}%R 5.5.31,%MKUKATPBASIS,%CMOVE,%VCIRC,%P 1:CIRC, 2:P{PointNumber - 1}, 3:P{PointNumber}, 4:{(KukaInlineMotionSettings.GetLinearPositioningType(operation) == KukaInlineMotionSettings.LinearPositioningType.RelativeCoordinated ? "C_DIS" : string.Empty)}, 6:{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)}, 8:CPDAT{LdatNumber}\r\n" +
                                                "$BWDSTART=FALSE\r\n" +
                                                $"LDAT_ACT=LCPDAT{LdatNumber}\r\n" +
                                                $"FDAT_ACT=FP{PointNumber}\r\n" +
                                                $"BAS(#CP_PARAMS,{FormatManagerKuka.VelCpFormatted(PointManager.Feedrate(point).LinearFeedrate)})\r\n" +
                                                $"CIRC XP{PointNumber - 1},XP{PointNumber} {(KukaInlineMotionSettings.GetLinearPositioningType(operation) == KukaInlineMotionSettings.LinearPositioningType.RelativeCoordinated ? "C_DIS" : string.Empty)}\r\n" + ";ENDFOLD");
                                break;
                        }
                        break;
                }

                // After-point events come after the move, so a status change here applies to the
                // next move.
                OutputAllSelectedEvents(point, operation, Rise.Event.EventIndex.AfterPoint);
            }
            
            //Increment point number.
            ++PointNumber;
        }

        #endregion Internal Override Methods
    }
}
