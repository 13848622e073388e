/*
 * Maps member names to symbol text: option names, M_QCI_ entries, M_STC_ sentence entries, L_QCP_
 * path labels and package test mode names. It also holds shared Nyasm expressions for the fg, bg1
 * and bg2 identifiers and for small numbers. The strings are const, so they are compiled into each
 * use site and can serve as switch case labels or attribute arguments. The expressions are
 * objects, so they are static readonly and are created through NyasmIdentifierExpression and
 * CodegenHelper.AsExpression when the type initializes. Values are not derived from member names,
 * so each must be kept exactly as written.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal static class FirmwareApi
    {
        /// <summary>
        /// The Option constants carry D_SYS_ or RES_ prefixes instead of the M_QCI_ prefix used by
        /// most other strings here.
        /// </summary>
        public const string OptionRampDnDelay = "D_SYS_RampDnDelay";
        public const string OptionResVio = "RES_VIO_Included";
        public const string OptionResVioSingle = "RES_VIO_SingleUsed";
        public const string OptionResVioMulti = "RES_VIO_MultiUsed";
        public const string OptionResVioIdx = "RES_VIO_PlayByIdx";
        public const string OptionResSph = "RES_SPH_Included";
        public const string OptionResSphIdx = "RES_SPH_PlayByIdx";
        public const string OptionResMidi = "RES_MID_Included";
        /// <summary>
        /// Member names do not reliably predict values: TxByData holds "M_QCI_TxByDat". New entries
        /// must copy the expected text rather than follow the member name.
        /// </summary>
        public const string TxByVar = "M_QCI_TxByVar";
        public const string TxByData = "M_QCI_TxByDat";
        public const string TempoUp = "M_QCI_TempoUp";
        public const string TempoReset = "M_QCI_TempoRst";
        public const string TempoRead = "M_QCI_TempoRead";
        public const string TempoDown = "M_QCI_TempoDn";
        public const string ReadTableByData = "M_QCI_RdTabByDat";
        public const string ReadTableByVar = "M_QCI_RdTabByVar";
        /// <summary>
        /// Each member whose name ends in InSentence, like SentenceStart and SentenceEnd, uses the
        /// M_STC_ prefix, while its siblings use M_QCI_.
        /// </summary>
        public const string PlayV = "M_QCI_PlayV";
        public const string PlayVS = "M_QCI_PlayVS";
        public const string PlayVInSentence = "M_STC_PlaySph";
        public const string PauseV = "M_QCI_PauseV";
        public const string ResumeV = "M_QCI_ResumeV";
        public const string StopV = "M_QCI_StopV";
        public const string WaitVN = "M_QCI_WaitVN";
        public const string PlayM = "M_QCI_PlayM";
        public const string PlayMS = "M_QCI_PlayMS";
        public const string PlayMInSentence = "M_STC_PlayMid";
        public const string PauseM = "M_QCI_PauseM";
        public const string ResumeM = "M_QCI_ResumeM";
        public const string StopM = "M_QCI_StopM";
        public const string WaitMN = "M_QCI_WaitMN";
        public const string StopMNote = "M_QCI_StopMidNote";
        public const string DynamicOn = "M_QCI_DynamicOn";
        public const string DynamicOff = "M_QCI_DynamicOff";
        public const string MaxSingleNote = "M_QCI_MaxSgleNote";
        public const string PWMOut = "M_QCI_PWMOut";
        public const string PWMOutS = "M_QCI_PWMOutS";
        public const string PWMDuty = "M_QCI_PWMDuty";
        public const string PausePWM = "M_QCI_PausePWM";
        public const string ResumePWM = "M_QCI_ResumePWM";
        /// <summary>
        /// Most PWM values spell PWM in upper case, but WaitPN's value drops it entirely.
        /// </summary>
        public const string StopPWM = "M_QCI_StopPWM";
        public const string WaitPN = "M_QCI_WaitPN";
        public const string PlayA = "M_QCI_PlayA";
        public const string PlayAS = "M_QCI_PlayAS";
        public const string PlayAInSentence = "M_STC_PlayVIO";
        public const string PauseA = "M_QCI_PauseA";
        public const string ResumeA = "M_QCI_ResumeA";
        public const string StopA = "M_QCI_StopA";
        public const string WaitAN = "M_QCI_WaitAN";

        /// <summary>
        /// Delay entries come in ByDat and ByVar forms plus Pause, Resume, Stop and Wait forms.
        /// This repeats the pattern of the V, M, PWM and A groups above.
        /// </summary>
        public const string DelayByDat = "M_QCI_DelayByDat";
        public const string DelayByVar = "M_QCI_DelayByVar";
        public const string DelayInSentence = "M_STC_Delay";
        public const string PauseD = "M_QCI_PauseD";
        public const string ResumeD = "M_QCI_ResumeD";
        public const string StopD = "M_QCI_StopD";
        public const string WaitDN = "M_QCI_WaitDN";
        public const string Pause = "M_QCI_Pause";
        public const string Resume = "M_QCI_Resume";
        public const string Stop = "M_QCI_Stop";
        public const string WdtClr = "M_QCI_WDTClr";
        public const string RampUp = "M_QCI_RampUp";
        public const string RampDn = "M_QCI_RampDn";
        /// <summary>
        /// Output1kHz is another value whose wording departs from its member name.
        /// </summary>
        public const string Output1kHz = "M_QCI_PxbOut1K";
        public const string KeyClr = "M_QCI_KeyClr";

        /// <summary>
        /// Casing inside values varies within this group (SPIPlay, SpiResume, SpiWaitN), and no
        /// code here normalizes case, so copy the exact text.
        /// </summary>
        public const string SpiPlay = "M_QCI_SPIPlay";
        public const string SpiPlayS = "M_QCI_SPIPlayS";
        public const string SpiPause = "M_QCI_SPIPause";
        public const string SpiResume = "M_QCI_SpiResume";
        public const string SpiStop = "M_QCI_SPIStop";
        public const string SpiWaitN = "M_QCI_SpiWaitN";
        public const string SpiGetIndex = "M_QCI_ReadSpiIdx";
        public const string Slow = "M_QCI_Slow";
        public const string SlowOff = "M_QCI_SlowOff";

        public const string SinglePlay = "M_QCI_KeyNotePlay";
        public const string SingleNoteOn = "M_QCI_KeyNoteOn";
        public const string SingleNoteOff = "M_QCI_KeyNoteOff";
        public const string MelodyMarkState = "M_QCI_MidMarkState";
        public const string NoteOnState = "M_QCI_MidNoteState";

        public const string PortOutput = "M_QCI_SetPxOut";
        public const string InputState = "M_QCI_InputState";

        public const string SDelay = "M_QCI_SDelayByDat";

        /// <summary>
        /// IrRxOn, IrRxOff and IrRx drop Ir from their values, while the Sc group keeps Sc in each
        /// of its values.
        /// </summary>
        public const string ScRxOn = "M_QCI_ScRxOn";
        public const string ScRxOff = "M_QCI_ScRxOff";
        public const string ScRx = "M_QCI_ReadScRx";
        public const string IrRxOn = "M_QCI_RxOn";
        public const string IrRxOff = "M_QCI_RxOff";
        public const string IrRx = "M_QCI_ReadRx";
        public const string ActionMarkState = "M_QCI_VioMarkState";
        public const string KeyOn = "M_QCI_KeyOn";
        public const string KeyOff = "M_QCI_KeyOff";
        public const string RfcLevel = "M_QCI_RFCLevel";
        public const string PlayS = "M_QCI_PlayS"; 
        public const string PauseS = "M_QCI_PauseS";
        public const string ResumeS = "M_QCI_ResumeS";
        public const string StopS = "M_QCI_StopS";
        public const string WaitSN = "M_QCI_WaitSN";
        /// <summary>
        /// ChMode maps to a Set value (M_QCI_SetChannel), while ReadChannel keeps its own wording.
        /// </summary>
        public const string ReadRollingCode = "M_QCI_ReadRollingCode";
        public const string ReadChannel = "M_QCI_ReadChannel";
        public const string ChMode = "M_QCI_SetChannel";
        public const string AudioMode = "M_QCI_AudioMode";

        /// <summary>
        /// QfidSlowOff spells Qfid in mixed case, while the other Qfid values use QFID, so each
        /// value must be taken as written.
        /// </summary>
        public const string QfidOn = "M_QCI_QFIDOn";
        public const string QfidOff = "M_QCI_QFIDOff";
        public const string QfidTagId = "M_QCI_QFIDTagId";
        public const string QfidTagInput = "M_QCI_QFIDTagInput";
        public const string QfidSlowOn = "M_QCI_QFIDSlowOn";
        public const string QfidSlowOff = "M_QCI_QfidSlowOff";

        /// <summary>
        /// Path play and jump entries exist once per variant. The Fg pair writes Fg in its values,
        /// while the Bg1 and Bg2 pairs write upper-case BG.
        /// </summary>
        public const string Break = "M_QCI_Break";
        public const string FgPathPlay = "M_QCI_FgPlay";
        public const string FgPathJump = "M_QCI_FgJump";

        public const string Bg1PathPlay = "M_QCI_BG1Play";
        public const string Bg1PathJump = "M_QCI_BG1Jump";

        public const string Bg2PathPlay = "M_QCI_BG2Play";
        public const string Bg2PathJump = "M_QCI_BG2Jump";
        public const string NoiseFilterOn = "M_QCI_NoiseFilterOn";
        public const string NoiseFilterOff = "M_QCI_NoiseFilterOff";
        public const string End = "M_QCI_End";
        public const string RfcOn = "M_QCI_RFCOn";
        public const string RfcOff = "M_QCI_RFCOff";

        /// <summary>
        /// Instrument holds "M_QCI_TimbreChg", another value that does not echo its member name.
        /// </summary>
        public const string Instrument = "M_QCI_TimbreChg";
        public const string InstNoteOn = "M_QCI_InstNoteOn";
        public const string InstNoteOff = "M_QCI_InstNoteOff";

        public const string AudioOn = "M_QCI_AudioOn";
        public const string AudioOff = "M_QCI_AudioOff";

        /// <summary>
        /// On and Off in these member names correspond to CSLow and CSHigh in the values,
        /// respectively.
        /// </summary>
        public const string SpiCsOn = "M_QCI_SPICSLow";
        public const string SpiCsOff = "M_QCI_SPICSHigh";
        public const string SpiWrEn = "M_QCI_SPIWREN";
        public const string SpiWrDis = "M_QCI_SPIWRDIS";
        public const string SpiRdid = "M_QCI_SPIRDID";
        public const string SpiRdSr = "M_QCI_SpiRDSR";
        public const string SpiWrSr = "M_QCI_SpiWRSR";
        public const string SpiDp = "M_QCI_SPIDP";
        public const string SpiRdp = "M_QCI_SpiRDP";
        public const string SpiRdd = "M_QCI_SpiRDD";
        public const string SpiWrd = "M_QCI_SpiWRD";
        public const string SpiCe = "M_QCI_SPICE";
        public const string SpiBe = "M_QCI_SpiBE";
        public const string SpiSe = "M_QCI_SpiSE";
        public const string SpiGetAddr = "M_QCI_SPIGetAddr";
        public const string SpiTx = "M_QCI_SpiTx";
        public const string SpiRx = "M_QCI_SpiRx";
        /// <summary>
        /// MatrixDebounce and DirectDebounce map to SetMKeyDb and SetDKeyDb, another case where a
        /// long name becomes a short value.
        /// </summary>
        public const string MatrixDebounce = "M_QCI_SetMKeyDb";
        public const string DirectDebounce = "M_QCI_SetDKeyDb";
        public const string MuteOn = "M_QCI_MidChMuteOn";
        public const string MuteOff = "M_QCI_MidChMuteOff";
        public const string DrumNoteOn = "M_QCI_DrumNoteOn";
        public const string DrumNoteOff = "M_QCI_DrumNoteOff";
        public const string Gliss = "M_QCI_Gliss";
        public const string OkonSustainEnd = "M_QCI_KeyNoteSustEnd";
        public const string OkonSustainOff = "M_QCI_KeyNoteSustOff";
        public const string OkonSustainOn = "M_QCI_KeyNoteSustOn";

        /// <summary>
        /// ConditionVarNeqData and ConditionVarNotEquData hold the same string. Listing both as
        /// case labels in one switch is a compile error (duplicate case label), and a lookup by
        /// value cannot tell which member was meant.
        /// </summary>
        public const string ConditionVarEquData = "M_QCI_JmpVarEquDat";
        public const string ConditionVarNeqData = "M_QCI_JmpVarNeqDat";
        public const string ConditionVarEquVar = "M_QCI_JmpVarEquVar";
        /// <summary>
        /// Bit comparisons use Varb and Bit in their values (JmpVarbEquBit, JmpVarbNeqBit) rather
        /// than the VarBit and Data wording of the member names.
        /// </summary>
        public const string ConditionVarBitEquData = "M_QCI_JmpVarbEquBit";
        public const string ConditionVarNotEquVar = "M_QCI_JmpVarNeqVar";
        public const string ConditionVarNotEquData = "M_QCI_JmpVarNeqDat";
        public const string ConditionVarBitNotEquData = "M_QCI_JmpVarbNeqBit";
        /// <summary>
        /// The greater, less and or-equal comparisons each come in Data and Var variants, whose
        /// values end in Dat and Var respectively.
        /// </summary>
        public const string ConditionVarGreaterData = "M_QCI_JmpVarGtDat";
        public const string ConditionVarGreaterVar = "M_QCI_JmpVarGtVar";
        public const string ConditionVarGreaterEquData = "M_QCI_JmpVarGeqDat";
        public const string ConditionVarGreaterEquVar = "M_QCI_JmpVarGeqVar";
        public const string ConditionVarLessData = "M_QCI_JmpVarLtDat";
        public const string ConditionVarLessVar = "M_QCI_JmpVarLtVar";
        public const string ConditionVarLessEquData = "M_QCI_JmpVarLeqDat";
        public const string ConditionVarLessEquVar = "M_QCI_JmpVarLeqVar";
        /// <summary>
        /// Pin conditions use Pxb with Bit in their values, while port conditions use Px with Dat.
        /// </summary>
        public const string ConditionPinEquData = "M_QCI_JmpPxbEquBit";
        public const string ConditionPinNotEquData = "M_QCI_JmpPxbNeqBit";
        public const string ConditionPortEquData = "M_QCI_JmpPxEquDat";
        public const string ConditionPortNotEquData = "M_QCI_JmpPxNeqDat";
        public const string ConditionChecksum = "M_QCI_JmpChecksum";
        public const string ConditionVioCh = "M_QCI_JmpVioPlayCh";
        public const string ConditionDelay = "M_QCI_JmpDelay";

        public const string SecRepeatStart = "M_QCI_SecRptOn";
        public const string SecRepeatEnd = "M_QCI_SecRptEnd";
        public const string PlayRepeatStart = "M_QCI_PlayRptOn";
        public const string PlayRepeatEnd = "M_QCI_PlayRptEnd";
        public const string MidRepeatOn = "M_QCI_MidRptOn";

        /// <summary>
        /// These are the M_STC_ counterparts of SecRepeatStart and SecRepeatEnd, whose values use
        /// SecRptOn and SecRptEnd rather than SecStart and SecEnd.
        /// </summary>
        public const string SecRepeatStartInSentence = "M_STC_SecStart";
        public const string SecRepeatEndInSentence = "M_STC_SecEnd";
        public const string ConditionVolEquData = "M_QCI_JmpVolEquDat";
        public const string ConditionVolNeqData = "M_QCI_JmpVolNeqDat";
        public const string ConditionChUsed = "M_QCI_JmpPlayCh";
        public const string ConditionMelody = "M_QCI_JmpMidPlay";
        public const string ConditionPauseA = "M_QCI_JmpVioPauseCh";
        public const string ConditionPauseM = "M_QCI_JmpMidPause";
        public const string ConditionPausePWM = "M_QCI_JmpPwmPause";
        public const string ConditionPauseV = "M_QCI_JmpSphPauseCh";
        /// <summary>
        /// ConditionPortMask holds the same text as ConditionPortEquData, so the same duplicate
        /// case label and lookup limits apply.
        /// </summary>
        public const string ConditionPortMask = "M_QCI_JmpPxEquDat";
        public const string ConditionPWMIO = "M_QCI_JmpPwmPlay";
        public const string ConditionIrRxEquDat = "M_QCI_JmpRxEquDat";
        public const string ConditionIrRxNeqDat = "M_QCI_JmpRxNeqDat";
        public const string ConditionScRxEquDat = "M_QCI_JmpScRxEquDat";
        public const string ConditionScRxNeqDat = "M_QCI_JmpScRxNeqDat";
        public const string ConditionVoice = "M_QCI_JmpSphPlayCh";

        public const string NoteVibrato = "M_QCI_NoteVibrato";
        public const string SwitchByVar = "M_QCI_SwitchByVar";
        public const string SwitchByPx = "M_QCI_SwitchByPx";

        public const string SentenceStart = "M_STC_Start";
        public const string SentenceEnd = "M_STC_End";

        /// <summary>
        /// PathIrRx, PathScRx, PathWakeup and KernelPathIrCode are the only strings using the
        /// L_QCP_ prefix.
        /// </summary>
        public const string PathIrRx = "L_QCP_IrRx";
        public const string PathScRx = "L_QCP_ScRx";
        public const string PathWakeup = "L_QCP_Wakeup";

        public const string KernelPathIrCode = "L_QCP_IrCode";
        /// <summary>
        /// DatToVol holds the same text as VolEquData further down. Both names yield an identical
        /// string, and the duplicate case label rule applies to them.
        /// </summary>
        public const string DatToVol = "M_QCI_DatToVol";
        /// <summary>
        /// DataToVarBit holds the bit form of DataToVar's value and keeps the same source-first
        /// order.
        /// </summary>
        public const string DataToVar = "M_QCI_DatToVar";
        public const string DataToVarBit = "M_QCI_BitToVarb";
        public const string VarToVar = "M_QCI_VarToVar";
        public const string VarBitToVarBit = "M_QCI_VarbToVarb";
        public const string VarBitToPin = "M_QCI_VarbtoPxb";
        public const string VarToPx = "M_QCI_VarToPx";
        public const string PxToVar = "M_QCI_PxToVar";
        public const string PinToVarBit = "M_QCI_PxbToVarb";
        /// <summary>
        /// VarInc and VarDec put the operation first in their values (IncVar, DecVar) but last in
        /// their names.
        /// </summary>
        public const string VarInc = "M_QCI_IncVar";
        public const string VarDec = "M_QCI_DecVar";
        /// <summary>
        /// Values use Px and Py where several member names say Port: VarEquPortAddData is
        /// "M_QCI_PxAddDat", while PortEquPortAddData is "M_QCI_PyAddDat".
        /// </summary>
        public const string VarEquVarAddVar = "M_QCI_VarAddVar";
        public const string VarEquVarAddPx = "M_QCI_PxAddVar";
        public const string VarEquVarAddData = "M_QCI_VarAddDat";
        public const string VarEquPortAddData = "M_QCI_PxAddDat";
        public const string PortEquPortAddVar = "M_QCI_PyAddVar";
        public const string PortEquPortAddData = "M_QCI_PyAddDat";

        public const string VarEquVarSubVar = "M_QCI_VarSubVar";
        public const string VarEquVarSubData = "M_QCI_VarSubDat";
        public const string VarEquPortSubData = "M_QCI_PxSubDat";
        public const string VarEquPortSubVar = "M_QCI_PxSubVar";
        /// <summary>
        /// VarEquDataSubVar and VarEquDataDivideVar put Dat first in their values (DatSubVar,
        /// DatDivVar), keeping the operand order of the name.
        /// </summary>
        public const string VarEquDataSubVar = "M_QCI_DatSubVar";
        public const string PortEquPortSubData = "M_QCI_PySubDat";
        public const string PortEquPortSubVar = "M_QCI_PySubVar";

        public const string VarEquVarMultiplyData = "M_QCI_VarMulDat";
        public const string VarEquVarMultiplyVar = "M_QCI_VarMulVar";

        public const string VarEquVarDivideData = "M_QCI_VarDivDat";
        public const string VarEquVarDivideVar = "M_QCI_VarDivVar";
        public const string VarEquDataDivideVar = "M_QCI_DatDivVar";
        public const string NotVar = "M_QCI_InvVar";
        public const string NotVarBit = "M_QCI_InvVarb";
        public const string NotPort = "M_QCI_InvPx";
        public const string NotPin = "M_QCI_InvPxb";
        public const string VarEquVarAndVar = "M_QCI_VarAndVar";
        /// <summary>
        /// VarAndData, PxAndVar and PyAndVar lack the Equ wording of their neighbours, but their
        /// values follow the same operand, operation, operand layout.
        /// </summary>
        public const string VarAndData = "M_QCI_VarAndDat";
        public const string PxAndVar = "M_QCI_PxAndVar";
        public const string PyAndVar = "M_QCI_PyAndVar";
        public const string VarEquPxAndData = "M_QCI_PxAndDat";
        public const string PortEquPortAndData = "M_QCI_PyAndDat";
        public const string VarEquVarOrData = "M_QCI_VarOrDat";
        public const string VarEquVarOrVar = "M_QCI_VarOrVar";
        public const string VarEquPortOrData = "M_QCI_PxOrDat";
        public const string VarEquPortOrVar = "M_QCI_PxOrVar";
        public const string PortEquPortOrData = "M_QCI_PyOrDat";
        public const string PortEquPortOrVar = "M_QCI_PyOrVar";
        public const string VarEquVarXorVar = "M_QCI_VarXorVar";
        public const string VarEquPortXorData = "M_QCI_PxXorDat";
        public const string VarEquVarXorData = "M_QCI_VarXorDat";
        public const string VarEquPortXorVar = "M_QCI_PxXorVar";
        public const string PortEquPortXorVar = "M_QCI_PyXorVar";
        public const string PortEquPortXorData = "M_QCI_PyXorDat";
        /// <summary>
        /// VolInc and VolDec follow the same operation-first value layout as VarInc and VarDec.
        /// </summary>
        public const string VolInc = "M_QCI_IncVol";
        public const string VolDec = "M_QCI_DecVol";
        public const string VolEquData = "M_QCI_DatToVol";
        public const string VolEquVar = "M_QCI_VarToVol";
        public const string VarEquVol = "M_QCI_VolToVar";
        /// <summary>
        /// Assignment entries named target-Equ-source hold their values in source-To-target order.
        /// For example, PortEquData holds DatToPx, and PinEquPin holds PybToPxb.
        /// </summary>
        public const string PortEquData = "M_QCI_DatToPx";
        public const string PortEquPort = "M_QCI_PyToPx";
        public const string PortEquVol = "M_QCI_VolToPx";
        public const string PinEquData = "M_QCI_BitToPxb";
        public const string PinEquPin = "M_QCI_PybToPxb";
        public const string PxMEquData = "M_QCI_DatToPxm";
        public const string PxMEquVar = "M_QCI_VarToPxm";
        public const string VarEquPxM = "M_QCI_PxmToVar";
        public const string PxMBitEquData = "M_QCI_BitToPxmb";
        /// <summary>
        /// Shift values use Rs and Ls followed by Dat or Var, e.g. VarEquVarRightShiftData holds
        /// M_QCI_VarRsDat.
        /// </summary>
        public const string VarEquVarRightShiftData = "M_QCI_VarRsDat";
        public const string VarEquVarRightShiftVar = "M_QCI_VarRsVar";
        public const string VarEquVarLeftShiftVar = "M_QCI_VarLsVar";
        public const string VarEquVarLeftShiftData = "M_QCI_VarLsDat";
        /// <summary>
        /// VChVolEquData and VChVolEquVar share one value, so choosing between them yields the same
        /// string. The read counterpart adds Rd.
        /// </summary>
        public const string VChVolEquData = "M_QCI_SphChVol";
        public const string VChVolEquVar = "M_QCI_SphChVol";
        public const string VarEquVChVol = "M_QCI_RdSphChVol";
        public const string SpiVolEquVar = "M_QCI_SPIVol";
        public const string VarEquSpiVol = "M_QCI_RdSPIVol";
        public const string MChVolEquVar = "M_QCI_MidChVol";
        public const string VarEquMChVol = "M_QCI_RdMidChVol";

        /// <summary>
        /// Package test mode names have no common prefix. PackageTestModeEnable is the plain word
        /// Test, and the pin and register names use C_FT_ and P_FT_.
        /// </summary>
        public const string PackageTestModeEnable = "Test";
        public const string PackageTestModeInputPin = "C_FT_In";
        public const string PackageTestModeInputPinDataRegister = "P_FT_InData";
        public const string PackageTestModeInputPinCtrlRegister = "P_FT_InCtrl";
        public const string PackageTestModeOutputPin = "C_FT_Out";
        public const string PackageTestModeOutputPinDataRegister = "P_FT_OutData";
        public const string PackageTestModeOutputPinCtrlRegister = "P_FT_OutCtrl";

        /// <summary>
        /// These fields are shared by every user. Their identifier texts are lower case, unlike the
        /// upper-case BG1 and BG2 inside the path strings above.
        /// </summary>
        public static readonly INyasmExpression FG = new NyasmIdentifierExpression("fg");
        public static readonly INyasmExpression BG1 = new NyasmIdentifierExpression("bg1");
        public static readonly INyasmExpression BG2 = new NyasmIdentifierExpression("bg2");

        /// <summary>
        /// Several members wrap the same number: RamNoUsed and Var4Bit use 0, and RamPageNoUsed and
        /// VarMix use 2. The number alone therefore does not show which member a caller used.
        /// </summary>
        public static readonly INyasmExpression RamPageNoUsed = CodegenHelper.AsExpression(2);
        public static readonly INyasmExpression RamNoUsed = CodegenHelper.AsExpression(0);
        public static readonly INyasmExpression Var4Bit = CodegenHelper.AsExpression(0);
        public static readonly INyasmExpression Var8Bit = CodegenHelper.AsExpression(1);
        public static readonly INyasmExpression VarMix = CodegenHelper.AsExpression(2);

        /// <summary>
        /// Enable and Disable wrap 1 and 0, the same numbers as Var8Bit and Var4Bit.
        /// </summary>
        public static readonly INyasmExpression Enable = CodegenHelper.AsExpression(1);
        public static readonly INyasmExpression Disable = CodegenHelper.AsExpression(0);
    }
}
