/*
 * Gathers the exact spellings of option, define, label, table and M_QCI_ macro names as string
 * constants, plus a few prebuilt INyasmExpression operands: three channel identifiers and small
 * numeric codes made by CodegenHelper.AsExpression. There is no method and no mutable state. Each
 * const string is copied into every use site at compile time, so editing one here changes all of
 * them at the next build. The expression fields are created once by the class's static
 * initializer, before any of them is first read. Several codes share a value, 0x00 and 0x04 above
 * all, so the field chosen at a call site carries the meaning, not the number.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    /// <summary>
    /// Static and internal, so it cannot be instantiated and is visible only inside this assembly;
    /// the const strings are compiled straight into the code that uses them in the same build.
    /// </summary>
    internal static class FirmwareApi
    {
        /// <summary>
        /// Plain uppercase channel names held as strings. The FG, BG1 and BG2 fields at the end are
        /// identifier expressions spelled in lowercase, so a string here cannot stand in for one of
        /// those.
        /// </summary>
        public const string DefineFG = "FG";
        public const string DefineBG1 = "BG1";
        public const string DefineBG2 = "BG2";
        /// <summary>
        /// Eight data-register names, one for each letter A through H, all spelled P_Px_Data; each
        /// is a separate constant with no lookup by letter.
        /// </summary>
        public const string DefinePAData = "P_PA_Data";
        public const string DefinePBData = "P_PB_Data";
        public const string DefinePCData = "P_PC_Data";
        public const string DefinePDData = "P_PD_Data";
        public const string DefinePEData = "P_PE_Data";
        public const string DefinePFData = "P_PF_Data";
        public const string DefinePGData = "P_PG_Data";
        public const string DefinePHData = "P_PH_Data";
        /// <summary>
        /// SYS_-prefixed names sit next to D_SYS_-prefixed ones; the leading D_ is part of the
        /// text, not a marker added anywhere in this class.
        /// </summary>
        public const string OptionAudioCtrlApi = "SYS_AudCtrlApi";
        public const string OptionAutoSleep = "SYS_AutoSleep";
        public const string OptionAutoSleepCtrl = "SYS_AutoSleepCtrl";
        public const string OptionAutoRamp = "SYS_AutoRamp";
        public const string OptionAutoRampApi = "SYS_RampApi";
        public const string OptionChecksum = "SYS_ChkSumApi";
        public const string OptionFd = "SYS_FDOut";
        public const string OptionFdLev = "D_SYS_FDLev";
        public const string OptionFdCfg = "D_SYS_FDCfg";
        public const string OptionRampDownDelay = "D_SYS_RampDnDelay";
        public const string OptionRandom="SYS_Random";
        public const string OptionRandomRange = "D_SYS_RandomRg";
        public const string OptionVolInit = "D_SYS_VolInit";
        public const string OptionAudInit = "D_SYS_AudInit";
        public const string OptionChInit = "D_SYS_ChInit";
        public const string OptionSleepTime = "D_SYS_SleepTime";
        public const string OptionIntInit = "D_SYS_IntInit";
        public const string OptionIntUser = "D_SYS_IntUser";

        /// <summary>
        /// The expander group mixes a bare feature name, P_ control and data register names, a D_
        /// debounce value, four numbered init names IOE0 to IOE3 and C_ pin names.
        /// </summary>
        public const string OptionIoExpander = "IOExpander";
        public const string OptionIoExpanderCtrl = "P_IOE_Ctrl";
        public const string OptionIoExpanderData = "P_IOE_Data";
        public const string OptionIoExpanderDebounce = "D_IOE_DKEY_DbTime";
        public const string OptionIoExpanderInit0 = "IOE0_Init";
        public const string OptionIoExpanderInit1 = "IOE1_Init";
        public const string OptionIoExpanderInit2 = "IOE2_Init";
        public const string OptionIoExpanderInit3 = "IOE3_Init";
        /// <summary>
        /// These SDA and SCL pin names are separate strings from C_I2C_Sda and C_I2C_Scl further
        /// down; the two groups share no constant.
        /// </summary>
        public const string OptionIoExpanderSDA = "C_IOE_Sda";
        public const string OptionIoExpanderSCL = "C_IOE_Scl";
        /// <summary>
        /// Spelled QC_..Used like the other path flags, it lines up by name with PathIoExpErr. That
        /// label's text, L_QCP_EXP_Error, does not repeat the IOEErr spelling, so neither string
        /// can be derived from the other by a text edit.
        /// </summary>
        public const string OptionIoExpCommFailPath = "QC_IOEErrUsed";

        public const string OptionSlow = "SYS_Slow";
        public const string OptionStackNum = "D_SYS_StackNum";

        public const string OptionTimer = "Timer";
        /// <summary>
        /// The identifiers say 1ms, 2ms, 4ms and 8ms while the strings say 1024uS, 2048uS, 4096uS
        /// and 8192uS; each step doubles (1024 × 2 = 2048), and the identifiers round 1024 µs to 1
        /// ms.
        /// </summary>
        public const string OptionTimer1ms = "TMR_1024uS";
        public const string OptionTimer2ms = "TMR_2048uS";
        public const string OptionTimer4ms = "TMR_4096uS";
        public const string OptionTimer8ms = "TMR_8192uS";
        /// <summary>
        /// TMR_IntSrv is the only timer name not tied to a period.
        /// </summary>
        public const string OptionTimerIntSrv = "TMR_IntSrv";

        /// <summary>
        /// Eight numbered level names LVD_LV0 to LVD_LV7, plus a POD name and a D_ debounce value;
        /// with no array, adding a level means adding a constant.
        /// </summary>
        public const string OptionLVD = "LVD";
        public const string OptionLVD0 = "LVD_LV0";
        public const string OptionLVD1 = "LVD_LV1";
        public const string OptionLVD2 = "LVD_LV2";
        public const string OptionLVD3 = "LVD_LV3";
        public const string OptionLVD4 = "LVD_LV4";
        public const string OptionLVD5 = "LVD_LV5";
        public const string OptionLVD6 = "LVD_LV6";
        public const string OptionLVD7 = "LVD_LV7";
        public const string OptionLVDPod = "LVD_POD";
        public const string OptionLVDDebounce = "D_LVD_DbTime";

        /// <summary>
        /// The direct-key and matrix-key groups share a shape: a bare feature name, DKEY_ or MKEY_
        /// switches, and D_-prefixed timing values. The matrix group has extra names for ground
        /// scan, wakeup, scan gap and scan delay.
        /// </summary>
        public const string OptionDirectkey = "DirectKey";
        public const string OptionDirectkeyPOT = "DKEY_POT";
        public const string OptionDirectkeyPause = "DKEY_Pause";
        public const string OptionDirectkeyVarDb = "DKEY_VarDb";
        public const string OptionDirectkeyDebounce = "D_DKEY_DbTime";

        public const string OptionMatrixkey = "MatrixKey";
        public const string OptionMatrixkeyPOT = "MKEY_POT";
        public const string OptionMatrixkeyGnd = "MKEY_GndScan";
        public const string OptionMatrixkeyWakeup = "MKEY_Wakeup";
        public const string OptionMatrixkeyPause = "MKEY_Pause";
        public const string OptionMatrixkeyVardb = "MKEY_VarDb";
        public const string OptionMatrixkeyDb = "D_MKEY_DbTime";
        public const string OptionMatrixkeyScanGap = "D_MKEY_GapTime";
        public const string OptionMatrixkeyScanDelay = "D_MKEY_ScanDelay";

        /// <summary>
        /// The speech group's FG_, BG1_ and BG2_ PlaySph names follow the same per-channel spelling
        /// used by the visio, PWM, delay, MIDI, SPI and sentence groups below.
        /// </summary>
        public const string OptionSpeech = "Speech";
        public const string OptionSpeechPause = "SPH_Pause";
        public const string OptionSpeechPauseCh = "D_SPH_PauseCh";
        /// <summary>
        /// These three are written out as literals, not built from DefineFG, DefineBG1 and
        /// DefineBG2, so renaming those defines leaves these strings unchanged.
        /// </summary>
        public const string OptionSpeechFg = "FG_PlaySph";
        public const string OptionSpeechBg1 = "BG1_PlaySph";
        public const string OptionSpeechBg2 = "BG2_PlaySph";
        public const string OptionSpeechByIdx = "SPH_PlayByIdx";
        /// <summary>
        /// The play-by-index and search-by-index counts use a D_QC_ prefix, while the hardware and
        /// software action numbers use D_SPH_.
        /// </summary>
        public const string OptionSpeechByIdxCnt = "D_QC_SphCnt";
        public const string OptionSpeechHwQioActNum = "D_SPH_HwQioActNum";
        public const string OptionSpeechSrByIdx = "SPH_SrByIdx";
        public const string OptionSpeechSrByIdxCnt = "D_QC_SphSrCnt";
        public const string OptionSpeechSwQioActNum = "D_SPH_SwQioActNum";
        public const string OptionSpeechChVolCtrl = "SPH_ChVolCtrl";

        /// <summary>
        /// In the QFID group, En, Rx and Slow each have a C_ pin name plus P_ Ctrl and Data
        /// register names, a pin with two registers. Tx has only the register pair here.
        /// </summary>
        public const string OptionQfid = "QFID";
        public const string OptionQfidChrgTime = "D_QFID_ChrgTime";
        public const string OptionQfidDbCnt = "D_QFID_DbCnt";
        public const string OptionQfidEnFeet = "C_QFID_En";
        public const string OptionQfidEnCtrl = "P_QFID_EnCtrl";
        public const string OptionQfidEnData = "P_QFID_EnData";
        /// <summary>
        /// Group 0 tag names; LabelQfidTable at the end, T_QC_QfidGup0, uses the same Gup0
        /// spelling.
        /// </summary>
        public const string OptionQfidGroup0TagInput = "QFID_Gup0TagInput";
        public const string OptionQfidGroup0TagNum = "QFID_Gup0TagNum";
        public const string OptionQfidPid = "D_QFID_PID";
        public const string OptionQfidRxFeet = "C_QFID_Rx";
        public const string OptionQfidRxCtrl = "P_QFID_RxCtrl";
        public const string OptionQfidRxData = "P_QFID_RxData";
        public const string OptionQfidSlow = "QFID_Slow";
        public const string OptionQfidSlowFeet = "C_QFID_Slow";
        public const string OptionQfidSlowGap = "D_QFID_SlowGap";
        public const string OptionQfidSlowCtrl = "P_QFID_SlowCtrl";
        public const string OptionQfidSlowData = "P_QFID_SlowData";
        public const string OptionQfidStbTime = "D_QFID_StbTime";
        public const string OptionQfidTxCtrl = "P_QFID_TxCtrl";
        public const string OptionQfidTxData = "P_QFID_TxData";
        public const string OptionQfidVpid = "QFID_VPID";
        public const string OptionQfidVid = "D_QFID_VID";

        /// <summary>
        /// QIO names mix the SPH_ and QIO_ prefixes. LabelQioCustom and LabelQioCustomExit further
        /// down use the L_QCP_ and L_USR_ prefixes.
        /// </summary>
        public const string OptionQio = "SPH_Qio";
        public const string OptionQioCustom = "SPH_QioUsr";
        public const string OptionQioCtrl = "SPH_QioCtrl";
        public const string OptionQioProjectLoad = "QIO_ProjectLoad";
        /// <summary>
        /// Each QC_Wait..NUsed option has a wait macro below; for voice the spelling lines up
        /// exactly, QC_WaitVNUsed with M_QCI_WaitVN.
        /// </summary>
        public const string OptionWaitVNUsed = "QC_WaitVNUsed";

        /// <summary>
        /// D_QC_WaveMarkState shares its tail with the WavemarkState macro M_QCI_WaveMarkState.
        /// D_SPH_WaveMarker shares its WaveMarker tail with the table label T_QC_WaveMarker.
        /// </summary>
        public const string OptionWavemark = "D_QC_WaveMarkState";
        public const string OptionWavemarkMin = "D_QC_WaveMinMark";
        public const string OptionWavemarkMax = "D_QC_WaveMaxMark";
        public const string OptionWavemarkType = "D_SPH_WaveMarker";

        /// <summary>
        /// The VISIO group has the same FG/BG1/BG2 trio as speech, here with Vio. QC_WaitANUsed
        /// closes the group with AN rather than Vio in its text, matching the WaitAN macro
        /// M_QCI_WaitAN.
        /// </summary>
        public const string OptionVisio = "VISIO";
        public const string OptionVisioFG = "FG_PlayVio";
        public const string OptionVisioBG1 = "BG1_PlayVio";
        public const string OptionVisioBG2 = "BG2_PlayVio";
        public const string OptionVisioPause = "VIO_Pause";
        public const string OptionVisioRepeat = "VIO_Repeat";
        public const string OptionVisioPlayByIdx = "VIO_PlayByIdx";
        public const string OptionVisioChCount = "VIO_Count";
        public const string OptionVisioVdxCtrl = "VIO_VdxCtrl";
        public const string OptionVisioConvBase = "D_VIO_ConvBase";
        public const string OptionVisioVdxActNum = "D_VIO_VdxActNum";
        public const string OptionWaitANUsed = "QC_WaitANUsed";

        /// <summary>
        /// The three D_QC_Vio..Mark strings match the spelling of the VioMarkState macro, while the
        /// two D_VIO_ names carry the marker and marker-count text.
        /// </summary>
        public const string OptionActionMarker = "D_VIO_Marker";
        public const string OptionActionMarkNumCfg = "D_VIO_MarkerNumCfg";
        public const string OptionActionmarkState = "D_QC_VioMarkState";
        public const string OptionActionmarkMin = "D_QC_VioMinMark";
        public const string OptionActionmarkMax = "D_QC_VioMaxMark";

        /// <summary>
        /// This is the largest group. Its strings use three stems, PWM_, PIO_ and PWMIO, and its
        /// per-port frame-rate names exist only for ports B, D, F and H.
        /// </summary>
        public const string OptionPWMConvVer = "D_PIO_ConvVer";
        public const string OptionPWMConvMode = "D_PIO_ConvMode";
        public const string OptionPWMHw = "PWM_HwCH";
        public const string OptionPWMMaxDeltaTime = "D_PIO_MaxDeltaTime";
        public const string OptionPWMMaxMarker = "D_PIO_MaxMarker";
        public const string OptionPWMMaxSignalNum = "D_PIO_MaxSignalNum";
        public const string OptionPWMMultiSignalNum = "D_PIO_MtiSigNum";
        public const string OptionPWMOUT = "PWMIO";
        public const string OptionPWMOutBG1 = "BG1_PlayPwm";
        public const string OptionPWMOutBG2 = "BG2_PlayPwm";
        public const string OptionPWMOutFG = "FG_PlayPwm";
        /// <summary>
        /// There are two parallel per-port families here, PB_PWM_HwFR and PB_PIO_FrmRate, and a
        /// third further down, PB_HwQioFrmRate; all three cover the same four ports B, D, F and H.
        /// </summary>
        public const string OptionPWMOutHwFrameRatePB = "PB_PWM_HwFR";
        public const string OptionPWMOutHwFrameRatePD = "PD_PWM_HwFR";
        public const string OptionPWMOutHwFrameRatePF = "PF_PWM_HwFR";
        public const string OptionPWMOutHwFrameRatePH = "PH_PWM_HwFR";
        public const string OptionPWMPlayHwFrameRatePB = "PB_PIO_FrmRate";
        public const string OptionPWMPlayHwFrameRatePD = "PD_PIO_FrmRate";
        public const string OptionPWMPlayHwFrameRatePF = "PF_PIO_FrmRate";
        public const string OptionPWMPlayHwFrameRatePH = "PH_PIO_FrmRate";
        /// <summary>
        /// The identifiers say PWMPlay while the strings say PIO, so search by string when matching
        /// generated text.
        /// </summary>
        public const string OptionPWMPlay = "PIO";
        public const string OptionPWMPlayBg1 = "BG1_PlayPio";
        public const string OptionPWMPlayBg2 = "BG2_PlayPio";
        public const string OptionPWMPlayCh = "PIO_PlayCh";
        public const string OptionPWMPlayCtrl = "PIO_OutCtrl";
        public const string OptionPWMPlayFg = "FG_PlayPio";
        public const string OptionPWMPlayHold = "PIO_Hold";
        public const string OptionPWMPlayIdx = "PIO_PlayByIdx";
        public const string OptionPWMPlayMulti = "PIO_MultiPlay";
        public const string OptionPWMPlayMultiCh = "PIO_MultiPlayCh";
        public const string OptionPWMPlayPause = "PIO_Pause";
        public const string OptionPWMPlayRepeat = "PIO_Repeat";
        public const string OptionPWMSamplePeriod = "D_PIO_SamplePeriod";
        public const string OptionPWMSingleSignalNum = "D_PIO_SglSigNum";
        public const string OptionPWMSw = "PWM_SwCH";
        public const string OptionPWMSwStep = "PWM_SwStep";
        public const string OptionPWMSwTimer = "PWM_SwTMR";
        /// <summary>
        /// QC_WaitPNUsed pairs by name with the WaitPN macro M_QCI_WaitPN.
        /// </summary>
        public const string OptionWaitPNUsed = "QC_WaitPNUsed";

        /// <summary>
        /// D_QC_PioMarkState shares its tail with M_QCI_PioMarkState, held in PwmIoMarkState.
        /// </summary>
        public const string OptionPWMMark = "D_QC_PioMarkState";
        public const string OptionPWMMarkMin = "D_QC_PioMinMark";
        public const string OptionPWMMarkMax = "D_QC_PioMaxMark";

        /// <summary>
        /// Delay options use the Dly spelling. The DlyRam names after them form a second FG/BG1/BG2
        /// trio, and QC_WaitDNUsed pairs with M_QCI_WaitDN.
        /// </summary>
        public const string OptionDelayFG = "FG_PlayDly";
        public const string OptionDelayBG1 = "BG1_PlayDly";
        public const string OptionDelayBG2 = "BG2_PlayDly";
        public const string OptionWaitDNUsed = "QC_WaitDNUsed";

        public const string OptionDelayRamFG = "FG_DlyRam";
        public const string OptionDelayRamBG1 = "BG1_DlyRam";
        public const string OptionDelayRamBG2 = "BG2_DlyRam";

        /// <summary>
        /// The MIDI strings use the Mid and MID_ stems, while the identifiers say MIDI, Melody or
        /// NoteOn.
        /// </summary>
        public const string OptionMIDI = "MIDI";
        public const string OptionMIDIFG = "FG_PlayMid";
        public const string OptionMIDIBG1 = "BG1_PlayMid";
        public const string OptionMIDIBG2 = "BG2_PlayMid";
        public const string OptionMIDIAutoTail = "MID_AutoTail";
        public const string OptionMIDIChMute = "MID_ChMute";
        public const string OptionMIDIChVolCtrl = "MID_ChVolCtrl";

        /// <summary>
        /// The TimbreChg text appears twice, as MID_TimbreChg here and as M_QCI_TimbreChg for the
        /// Instrument macro; only the prefix tells them apart.
        /// </summary>
        public const string OptionMIDIInstrument = "MID_TimbreChg";
        /// <summary>
        /// The identifiers say OKON and the strings say KeyNote; the key-note macros OkOnOff
        /// through OkOnSustainOn use the same KeyNote stem.
        /// </summary>
        public const string OptionMIDIOKON = "MID_KeyNote";
        public const string OptionMIDIOKONSustain = "MID_KeyNoteSustain";
        public const string OptionMIDIOKONBg = "MID_KeyNoteBg";
        public const string OptionMIDIOKONNoteCh = "D_MID_KeyNoteCh";

        public const string OptionMIDIPitchChange = "MID_PitchChange";
        public const string OptionMIDIPlayByIdx = "MID_PlayByIdx";
        public const string OptionMIDIRepeat = "MID_Repeat";
        public const string OptionMIDITempo = "MID_TempoCtrl";
        public const string OptionWaitMNUsed = "QC_WaitMNUsed";

        /// <summary>
        /// Here the Max identifier comes before Min, unlike the other mark groups, but each string
        /// still pairs correctly: StateMax is D_QC_MidMaxMark and StateMin is D_QC_MidMinMark.
        /// </summary>
        public const string OptionMelodymarkState = "D_QC_MidMarkState";
        public const string OptionMelodymarkStateMax = "D_QC_MidMaxMark";
        public const string OptionMelodymarkStateMin = "D_QC_MidMinMark";

        /// <summary>
        /// MID_SgleNoteApi and D_MID_MaxSgleNote use the Sgle spelling, which the MaxSingleNote
        /// macro M_QCI_MaxSgleNote repeats.
        /// </summary>
        public const string OptionNoteOnStates = "D_QC_MidNoteState";
        public const string OptionNoteOnStateCh = "D_QC_MidNoteStateCh";
        public const string OptionSingleNoteFG = "FG_NoteOn";
        public const string OptionSingleNoteBG1 = "BG1_NoteOn";
        public const string OptionSingleNoteBG2 = "BG2_NoteOn";
        public const string OptionSingleNote = "MID_SgleNoteApi";
        public const string OptionMaxSingleNote = "D_MID_MaxSgleNote";
        public const string OptionMIDIRapidOff = "MID_RapidOff";
        public const string OptionMIDIRapidTime = "D_MID_RapidTime";
        public const string OptionMIDIRapidLev = "D_MID_RapidLev";
        public const string OptionSingleOverlap = "MID_SgleOverlap";

        /// <summary>
        /// Instrument and drum each have a QC_ register name and a D_QC_ min and max pair; the
        /// InstNoteOn/Off and DrumNoteOn/Off macros follow the same Inst/Drum split.
        /// </summary>
        public const string OptionSingleNoteInstReg = "QC_InstRegTbr";
        public const string OptionSingleNoteDrumReg = "QC_DrumRegTbr";
        public const string OptionSingleNoteInstMin = "D_QC_InstMinNum";
        public const string OptionSingleNoteInstMax = "D_QC_InstMaxNum";
        public const string OptionSingleNoteDrumMin = "D_QC_DrumMinNum";
        public const string OptionSingleNoteDrumMax = "D_QC_DrumMaxNum";

        /// <summary>
        /// A single switch for table use; the TableByVar and TableByData macros share the RdTab
        /// stem.
        /// </summary>
        public const string OptionTable = "QC_TabUsed";

        /// <summary>
        /// The IR group has separate Tx and Rx names, each with a C_ pin and P_ Ctrl and Data
        /// register names.
        /// </summary>
        public const string OptionIr = "IR";
        public const string OptionIrTx = "IR_TxEn";
        public const string OptionIrRx = "IR_RxEn";
        public const string OptionIrCrc = "IR_CRC";
        public const string OptionIrCarrier = "IR_Carrier";
        public const string OptionIrBit = "D_IR_DataBit";
        public const string OptionIrRxFeet = "C_IR_Rx";
        public const string OptionIrRxPortCtrl = "P_IR_RxCtrl";
        public const string OptionIrRxPortData = "P_IR_RxData";
        public const string OptionIrTxFeet = "C_IR_Tx";
        public const string OptionIrTxPortCtrl = "P_IR_TxCtrl";
        public const string OptionIrTxPortData = "P_IR_TxData";
        /// <summary>
        /// The option text WaitIrNUsed has no Tx, while the IrTxWaitN macro text is
        /// M_QCI_WaitIrTxN; the two differ by that Tx part.
        /// </summary>
        public const string OptionIrTxWaitN = "QC_WaitIrNUsed";
        /// <summary>
        /// A receive service count plus min and max code names; T_QC_IrSrvByIdx at the end uses the
        /// same IrSrv stem.
        /// </summary>
        public const string OptionIrReceiveCount = "D_QC_IrSrvCnt";
        public const string OptionIrReceiveMinCode = "D_QC_IrMinCode";
        public const string OptionIrReceiveMaxCode = "D_QC_IrMaxCode";
        /// <summary>
        /// QC_IrRxUsed lines up by name with PathIrRx, whose text is L_QCP_IrRx.
        /// </summary>
        public const string OptionIrRxPath = "QC_IrRxUsed";

        /// <summary>
        /// The SC group has C_ clock and data pin names but only one P_ Ctrl/Data register pair for
        /// the two pins.
        /// </summary>
        public const string OptionSC = "SC";
        public const string OptionSCTrigger = "SC_DataLatch";
        public const string OptionSCBit = "D_SC_DataBit";
        public const string OptionSCClock = "C_SC_Clk";
        public const string OptionSCData = "C_SC_Dat";
        public const string OptionSCPortCtrl = "P_SC_Ctrl";
        public const string OptionSCPortData = "P_SC_Data";
        /// <summary>
        /// QC_ScRxUsed lines up by name with PathScRx, whose text is L_QCP_ScRx.
        /// </summary>
        public const string OptionScRxPath = "QC_ScRxUsed";


        /// <summary>
        /// SPI names mix the SPI, SPIPlay and SPIP_ stems with per-feature stems (SPH_, VIO_,
        /// MID_); the FG/BG1/BG2 trio uses PlaySpi.
        /// </summary>
        public const string OptionSpi = "SPI";
        public const string OptionSpiPlay = "SPIPlay";
        public const string OptionSpiPlayVoice = "SPH_SpiPlay";
        public const string OptionSpiQio = "SPH_SpiQio";
        public const string OptionSpiPlayAction = "VIO_SpiPlay";
        public const string OptionSpiPlayMidi = "MID_SpiPlay";
        public const string OptionSpiVolCtrl = "SPIP_VolCtrl";
        public const string OptionSpiPlayFG = "FG_PlaySpi";
        public const string OptionSpiPlayBG1 = "BG1_PlaySpi";
        public const string OptionSpiPlayBG2 = "BG2_PlaySpi";
        public const string OptionSpiPause = "SPI_Pause";
        /// <summary>
        /// QC_WaitSpiNUsed puts Spi before N, while the SpiWaitN macro text is M_QCI_SPIWaitN, with
        /// SPI in upper case and placed before Wait.
        /// </summary>
        public const string OptionSpiWaitN = "QC_WaitSpiNUsed";
        /// <summary>
        /// QC_SpiUsed lines up by name with PathSpiEraseEnd, whose label text is L_QCP_SpiErs; the
        /// option text itself has no erase part.
        /// </summary>
        public const string OptionSpiEraseEnd = "QC_SpiUsed";

        /// <summary>
        /// The I2C group has C_ Sda and Scl pins, one P_ register pair, a slave address switch and
        /// its D_ value; I2cRead and I2cWrite at the end are the 1 and 0 codes.
        /// </summary>
        public const string OptionI2C = "I2C";
        public const string OptionI2CMaster = "I2C_Master";
        public const string OptionI2C_DataFeet = "C_I2C_Sda";
        public const string OptionI2C_ClockFeet = "C_I2C_Scl";
        public const string OptionI2C_PortCtrl = "P_I2C_Ctrl";
        public const string OptionI2C_PortData = "P_I2C_Data";
        public const string OptionI2C_SlaveAddrEn = "I2C_SlaveAddr";
        public const string OptionI2C_SlaveAddr = "D_I2C_SlaveAddr";
        /// <summary>
        /// Two QC_ path flags that line up by name with PathI2cRx and PathI2cTxOk.
        /// </summary>
        public const string OptionI2cRxPath = "QC_I2cRxUsed";
        public const string OptionI2cTxOkPath = "QC_I2cTxOkUsed";

        /// <summary>
        /// The UART group has Tx and Rx switches, a stop check, a P_ register pair, C_ pins, and
        /// three D_ values for baud rate, timer channel and parity.
        /// </summary>
        public const string OptionUart = "UART";
        public const string OptionUartTx = "UART_TxEn";
        public const string OptionUartRx = "UART_RxEn";
        public const string OptionUartStopChk = "UART_StopChk";
        public const string OptionUartPortCtrl = "P_UART_Ctrl";
        public const string OptionUartPortData = "P_UART_Data";
        public const string OptionUartTxFeet = "C_UART_TX";
        /// <summary>
        /// QC_WaitUartNUsed pairs with UartTxWaitN, whose text M_QCI_WaitUartTxN adds Tx.
        /// </summary>
        public const string OptionUartTxWaitN = "QC_WaitUartNUsed";
        public const string OptionUartRxFeet = "C_UART_RX";
        public const string OptionUartBaudRate = "D_UART_BaudRate";
        public const string OptionUartTimerCh = "D_UART_TmrCh";
        public const string OptionUartParity = "D_UART_Parity";
        /// <summary>
        /// QC_UartRxUsed lines up by name with PathUartRx.
        /// </summary>
        public const string OptionUartRxUsed = "QC_UartRxUsed";
        /// <summary>
        /// Section-repeat and play-repeat names come in FG/BG1/BG2 trios with the SecRpt and
        /// PlayRpt stems; the SectionRepeatOn/End and PlayRepeatOn/End macros reuse those stems.
        /// </summary>
        public const string OptionSectionRepeatFG = "FG_SecRpt";
        public const string OptionSectionRepeatBG1 = "BG1_SecRpt";
        public const string OptionSectionRepeatBG2 = "BG2_SecRpt";
        public const string OptionPlayRepeatFG = "FG_PlayRpt";
        public const string OptionPlayRepeatBG1 = "BG1_PlayRpt";
        public const string OptionPlayRepeatBG2 = "BG2_PlayRpt";
        /// <summary>
        /// The sentence group uses the Stc stem for the trio and the count, and QC_WaitSNUsed for
        /// the wait flag.
        /// </summary>
        public const string OptionSentence = "Sentence";
        public const string OptoinSentenceCnt = "STC_Count";
        public const string OptionSentenceFG = "FG_PlayStc";
        public const string OptionSentenceBG1 = "BG1_PlayStc";
        public const string OptionSentenceBG2 = "BG2_PlayStc";
        public const string OptionSentenceWait = "QC_WaitSNUsed";

        /// <summary>
        /// One enable switch per channel, spelled FG_, BG1_ and BG2_.
        /// </summary>
        public const string OptionFgEnable = "FG_Enable";

        public const string OptionBg1Enable = "BG1_Enable";

        public const string OptionBg2Enable = "BG2_Enable";

        /// <summary>
        /// QC_PopUsed stands alone; no path or macro in this class shares its Pop spelling.
        /// </summary>
        public const string OptionPop = "QC_PopUsed";

        /// <summary>
        /// One pause flag and one stop flag per channel, all ending in Used.
        /// </summary>
        public const string OptionFgPause = "FG_PauseUsed";

        public const string OptionFgStop = "FG_StopUsed";

        public const string OptionBg1Pause = "BG1_PauseUsed";

        public const string OptionBg1Stop = "BG1_StopUsed";

        public const string OptionBg2Pause = "BG2_PauseUsed";

        public const string OptionBg2Stop = "BG2_StopUsed";

        /// <summary>
        /// These QC_..Used flags line up by name with L_QCP_ labels: Main with PathMain, IntBt with
        /// PathInterrupt, Sleep with PathSleep, Wakeup with PathWakeup, and the four timer flags
        /// with PathIntTmr0 to PathIntTmr3.
        /// </summary>
        public const string OptionMain = "QC_MainUsed";

        public const string OptionInterrupt = "QC_IntBtUsed";

        public const string OptionSleep = "QC_SleepUsed";

        public const string OptionWakeup = "QC_WakeupUsed";

        public const string OptionIntTmr0 = "QC_IntTmr0Used";

        public const string OptionIntTmr1 = "QC_IntTmr1Used";

        public const string OptionIntTmr2 = "QC_IntTmr2Used";

        public const string OptionIntTmr3 = "QC_IntTmr3Used";

        /// <summary>
        /// The test group has an input and an output, each with a C_ pin and P_ Data and Ctrl
        /// register names; putting Data before Ctrl here is only declaration order.
        /// </summary>
        public const string OptionTest = "Test";
        public const string OptionTestInputFeet = "C_FT_In";
        public const string OptionTestInputData = "P_FT_InData";
        public const string OptionTestInputCtrl = "P_FT_InCtrl";
        public const string OptionTestOutputFeet = "C_FT_Out";
        public const string OptionTestOutputData = "P_FT_OutData";
        public const string OptionTestOutputCtrl = "P_FT_OutCtrl";
        /// <summary>
        /// QC_MulUsed and QC_DivUsed sit beside the multiply and divide macros further down, which
        /// use the Mul and Div stems.
        /// </summary>
        public const string OptionMultipleUsed = "QC_MulUsed";
        public const string OptionDivideUsed = "QC_DivUsed";
        /// <summary>
        /// D_QC_InputState shares its tail with the InputState macro M_QCI_InputState; only the
        /// prefix differs.
        /// </summary>
        public const string OptionInputState = "D_QC_InputState";
        /// <summary>
        /// QC_SwitchUsed lines up by name with SwitchByVar and SwitchByPort.
        /// </summary>
        public const string OptionSwitchUsed = "QC_SwitchUsed";

        /// <summary>
        /// The double underscores on both sides are part of the text.
        /// </summary>
        public const string OptionNyasmClock = "__CPU_Clock__";
        /// <summary>
        /// NY5_Compatible shares the NY5 stem with the NY5SleepJumpClear macro M_QCI_NY5SlpJmpClr.
        /// </summary>
        public const string OptionNY5Compatible = "NY5_Compatible";

        /// <summary>
        /// SYS_MixCtrl lines up by name with the MixCtrl macro, whose text is M_QCI_SetMixer, and
        /// with the Mix jump conditions, though the spellings differ.
        /// </summary>
        public const string OptionMixCtrl = "SYS_MixCtrl";
        /// <summary>
        /// The bare text VoiceFreq, which the Freq macro repeats after the M_QCI_ prefix.
        /// </summary>
        public const string OptionVoiceFreq = "VoiceFreq";

        /// <summary>
        /// RES_ names by resource kind: VIO has Included, Single, Multi and PlayByIdx names; PIO
        /// has only Single and Multi; SPH has Included and PlayByIdx; MID has only Included.
        /// </summary>
        public const string OptionResVio = "RES_VIO_Included";
        public const string OptionResVioSingle = "RES_VIO_SingleUsed";
        public const string OptionResVioMulti = "RES_VIO_MultiUsed";
        public const string OptionResVioIdx= "RES_VIO_PlayByIdx";
        public const string OptionResPioSingle = "RES_PIO_SingleUsed";
        public const string OptionResPioMulti = "RES_PIO_MultiUsed";
        public const string OptionResSph = "RES_SPH_Included";
        public const string OptionResSphIdx = "RES_SPH_PlayByIdx";
        public const string OptionResMidi = "RES_MID_Included";

        /// <summary>
        /// HwQio frame-rate names for ports B, D, F and H, the third per-port family with the same
        /// four letters.
        /// </summary>
        public const string OptionHwQioPbFrameRate = "PB_HwQioFrmRate";
        public const string OptionHwQioPdFrameRate = "PD_HwQioFrmRate";
        public const string OptionHwQioPfFrameRate = "PF_HwQioFrmRate";
        public const string OptionHwQioPhFrameRate = "PH_HwQioFrmRate";

        /// <summary>
        /// Every path label begins L_QCP_. Identifiers ending in ms spell it mS in the text
        /// (Path1ms is L_QCP_1mS), while the timer options above spell the periods as 1024uS and so
        /// on.
        /// </summary>
        public const string Path1ms = "L_QCP_1mS";
        public const string Path2ms = "L_QCP_2mS";
        public const string Path4ms = "L_QCP_4mS";
        public const string Path8ms = "L_QCP_8mS";
        public const string PathInterrupt = "L_QCP_Interrupt";
        public const string PathI2cRx = "L_QCP_I2cRx";
        public const string PathI2cTxOk = "L_QCP_I2cTxOk";
        public const string PathIntTmr0 = "L_QCP_Tmr0";
        public const string PathIntTmr1 = "L_QCP_Tmr1";
        public const string PathIntTmr2 = "L_QCP_Tmr2";
        public const string PathIntTmr3 = "L_QCP_Tmr3";
        /// <summary>
        /// The text L_QCP_EXP_Error keeps the EXP spelling of the expander macros rather than IOE.
        /// </summary>
        public const string PathIoExpErr = "L_QCP_EXP_Error";
        public const string PathIrRx = "L_QCP_IrRx";
        /// <summary>
        /// One plain LVD label, seven with a digit-V-digit part (2V0, 2V2, 2V4, 2V8, 3V0, 3V3, 3V6)
        /// and one Max label; nothing here ties them to LVD_LV0 through LVD_LV7.
        /// </summary>
        public const string PathLVD = "L_QCP_LVD";
        public const string PathLVD2V0 = "L_QCP_LVD_2V0";
        public const string PathLVD2V2 = "L_QCP_LVD_2V2";
        public const string PathLVD2V4 = "L_QCP_LVD_2V4";
        public const string PathLVD2V8 = "L_QCP_LVD_2V8";
        public const string PathLVD3V0 = "L_QCP_LVD_3V0";
        public const string PathLVD3V3 = "L_QCP_LVD_3V3";
        public const string PathLVD3V6 = "L_QCP_LVD_3V6";
        public const string PathLVDMax = "L_QCP_LVD_Max";
        public const string PathMain = "L_QCP_Main";
        /// <summary>
        /// No QC_..Used flag in this class spells PowerOn.
        /// </summary>
        public const string PathPowerOn = "L_QCP_PowerOn";
        public const string PathScRx = "L_QCP_ScRx";
        public const string PathSleep = "L_QCP_Sleep";
        public const string PathSpiEraseEnd = "L_QCP_SpiErs";
        public const string PathUartRx = "L_QCP_UartRx";
        public const string PathWakeup = "L_QCP_Wakeup";

        /// <summary>
        /// The custom QIO entry label uses L_QCP_ like the paths, but its exit label uses L_USR_,
        /// so the pair does not share a prefix.
        /// </summary>
        public const string LabelQioCustom = "L_QCP_QioCustom";
        public const string LabelQioCustomExit = "L_USR_QioExit";

        /// <summary>
        /// Inversion macros for a variable, a variable bit, a port and a port pin. From here to
        /// NY5SleepJumpClear, every macro text begins M_QCI_.
        /// </summary>
        public const string NotVar = "M_QCI_InvVar";
        public const string NotVarBit = "M_QCI_InvVarb";
        public const string NotPort = "M_QCI_InvPx";
        public const string NotPin = "M_QCI_InvPxb";

        /// <summary>
        /// Assignment macro texts name the source first and the target last, joined by To, so
        /// VarEquPort is M_QCI_PxToVar, the reverse of the identifier order.
        /// </summary>
        public const string VarInc = "M_QCI_IncVar";
        public const string VarDec = "M_QCI_DecVar";
        public const string VarEquData = "M_QCI_DatToVar";
        public const string VarEquVar = "M_QCI_VarToVar";
        public const string VarEquPort = "M_QCI_PxToVar";
        /// <summary>
        /// In the text, a trailing b goes with the Bit and Pin identifiers (Varb, Pxb), and a
        /// trailing m goes with the PxM identifiers (Pxm).
        /// </summary>
        public const string VarEquPxM = "M_QCI_PxmToVar";
        public const string VarBitEquData = "M_QCI_BitToVarb";
        public const string VarBitEquVarBit = "M_QCI_VarbToVarb";
        public const string VarBitEquPin = "M_QCI_PxbToVarb";
        public const string PortEquData = "M_QCI_DatToPx";
        public const string PortEquVar = "M_QCI_VarToPx";
        /// <summary>
        /// Port-to-port forms use Py for the source and Px for the target, as in M_QCI_PyToPx and
        /// M_QCI_PybToPxb.
        /// </summary>
        public const string PortEquPort = "M_QCI_PyToPx";
        public const string PxMEquData = "M_QCI_DatToPxm";
        public const string PxMEquVar = "M_QCI_VarToPxm";
        public const string PxMBitEquData = "M_QCI_BitToPxmb";
        public const string PinEquData = "M_QCI_BitToPxb";
        public const string PinEquVarBit = "M_QCI_VarbToPxb";
        public const string PinEquPin = "M_QCI_PybToPxb";

        /// <summary>
        /// Each operation has Var op Var, Var op Dat, Px op Dat and Px op Var forms. Among these,
        /// only subtraction adds a fifth form, DatSubVar, with the constant on the left.
        /// </summary>
        public const string VarEquVarAddVar = "M_QCI_VarAddVar";
        public const string VarEquVarAddData = "M_QCI_VarAddDat";
        public const string VarEquPortAddData = "M_QCI_PxAddDat";
        public const string VarEquPortAddVar = "M_QCI_PxAddVar";

        public const string VarEquVarSubVar = "M_QCI_VarSubVar";
        public const string VarEquVarSubData = "M_QCI_VarSubDat";
        public const string VarEquDataSubVar = "M_QCI_DatSubVar";
        public const string VarEquPortSubData = "M_QCI_PxSubDat";
        public const string VarEquPortSubVar = "M_QCI_PxSubVar";

        public const string VarEquVarOrVar = "M_QCI_VarOrVar";
        public const string VarEquVarOrData = "M_QCI_VarOrDat";
        public const string VarEquPortOrData = "M_QCI_PxOrDat";
        public const string VarEquPortOrVar = "M_QCI_PxOrVar";

        public const string VarEquVarXorVar = "M_QCI_VarXorVar";
        public const string VarEquVarXorData = "M_QCI_VarXorDat";
        public const string VarEquPortXorData = "M_QCI_PxXorDat";
        public const string VarEquPortXorVar = "M_QCI_PxXorVar";

        public const string VarEquVarAndVar = "M_QCI_VarAndVar";
        public const string VarEquVarAndData = "M_QCI_VarAndDat";
        public const string VarEquPortAndData = "M_QCI_PxAndDat";
        public const string VarEquPortAndVar = "M_QCI_PxAndVar";

        /// <summary>
        /// Port-destination forms of the five operations, each in a Dat and a Var variant, ten in
        /// all, with Py as the source port.
        /// </summary>
        public const string PortEquPortAddData = "M_QCI_PyAddDat";
        public const string PortEquPortAddVar = "M_QCI_PyAddVar";
        public const string PortEquPortSubData = "M_QCI_PySubDat";
        public const string PortEquPortSubVar = "M_QCI_PySubVar";
        public const string PortEquPortOrData = "M_QCI_PyOrDat";
        public const string PortEquPortOrVar = "M_QCI_PyOrVar";
        public const string PortEquPortXorData = "M_QCI_PyXorDat";
        public const string PortEquPortXorVar = "M_QCI_PyXorVar";
        public const string PortEquPortAndData = "M_QCI_PyAndDat";
        public const string PortEquPortAndVar = "M_QCI_PyAndVar";

        /// <summary>
        /// The multiply and divide identifiers start VarVar, unlike the single-Var ones above.
        /// Division has a DatDivVar form with the constant first; multiplication does not.
        /// </summary>
        public const string VarVarEquVarMultiplyVar = "M_QCI_VarMulVar";
        public const string VarVarEquVarMultiplyData = "M_QCI_VarMulDat";
        public const string VarVarEquVarDivVar = "M_QCI_VarDivVar";
        public const string VarVarEquVarDivData = "M_QCI_VarDivDat";
        public const string VarVarEquDataDivVar = "M_QCI_DatDivVar";

        /// <summary>
        /// Shifts in both directions, each by a constant (Dat) or a variable (Var), spelled Ls and
        /// Rs in the text.
        /// </summary>
        public const string VarEquVarLShiftData = "M_QCI_VarLsDat";
        public const string VarEquVarLShiftVar = "M_QCI_VarLsVar";
        public const string VarEquVarRShiftData = "M_QCI_VarRsDat";
        public const string VarEquVarRShiftVar = "M_QCI_VarRsVar";

        /// <summary>
        /// Channel volume macros come in write and read pairs; each read form adds Rd, as in
        /// M_QCI_RdSphChVol and M_QCI_RdMidChVol.
        /// </summary>
        public const string VChVolEquVar = "M_QCI_SphChVol";
        public const string VarEquVChVol = "M_QCI_RdSphChVol";

        public const string MChVolEquVar = "M_QCI_MidChVol";
        public const string VarEquMChVol = "M_QCI_RdMidChVol";

        /// <summary>
        /// Vol macros step the volume up and down, set it from data or a variable, and read it into
        /// a variable or a port.
        /// </summary>
        public const string VolInc = "M_QCI_IncVol";
        public const string VolDec = "M_QCI_DecVol";
        public const string VolEquData = "M_QCI_DatToVol";
        public const string VolEquVar = "M_QCI_VarToVol";
        public const string VarEquVol = "M_QCI_VolToVar";
        public const string PortEquVol = "M_QCI_VolToPx";

        /// <summary>
        /// SPI volume write and read, with the same Rd convention for the read.
        /// </summary>
        public const string SpiVolEquVar = "M_QCI_SPIVol";
        public const string VarEquSpiVol = "M_QCI_RdSPIVol";

        /// <summary>
        /// The EXP macros mirror the Px ones above, with EXP in front of Px, Pxm, Pxb and Py. Some
        /// move data between the two kinds, such as EXPyToPx and PybToEXPxb.
        /// </summary>
        public const string ExpxToVar = "M_QCI_EXPxToVar";
        public const string ExpxMToVar = "M_QCI_EXPxmToVar";
        public const string ExpPxbToVarb = "M_QCI_EXPxbToVarb";
        public const string DatToExpx = "M_QCI_DatToEXPx";
        public const string DatToExpxb = "M_QCI_BitToEXPxb";
        public const string DatToExpxM = "M_QCI_DatToEXPxm";
        public const string VarToExpx = "M_QCI_VarToEXPx";
        public const string VarToExpxM = "M_QCI_VarToEXPxm";
        public const string VarbToExpxb = "M_QCI_VarbToEXPxb";
        public const string DatToExpxMb = "M_QCI_BitToEXPxmb";
        public const string ExpyToExpx = "M_QCI_EXPyToEXPx";
        public const string ExpyToPx = "M_QCI_EXPyToPx";
        public const string ExpybToExpxb = "M_QCI_EXPybToEXPxb";
        public const string ExpybToPxb = "M_QCI_EXPybToPxb";
        public const string PybToExpxb = "M_QCI_PybToEXPxb";
        public const string NotExpx = "M_QCI_InvEXPx";
        public const string NotExpxb = "M_QCI_InvEXPxb";
        /// <summary>
        /// For each of Add, Sub, Or, Xor and And there are four forms, EXPy or EXPx combined with
        /// Var or Dat, twenty in all.
        /// </summary>
        public const string ExpyAddVar = "M_QCI_EXPyAddVar";
        public const string ExpyAddDat = "M_QCI_EXPyAddDat";
        public const string ExpxAddVar = "M_QCI_EXPxAddVar";
        public const string ExpxAddDat = "M_QCI_EXPxAddDat";
        public const string ExpySubVar = "M_QCI_EXPySubVar";
        public const string ExpySubDat = "M_QCI_EXPySubDat";
        public const string ExpxSubVar = "M_QCI_EXPxSubVar";
        public const string ExpxSubDat = "M_QCI_EXPxSubDat";
        public const string ExpyOrVar = "M_QCI_EXPyOrVar";
        public const string ExpyOrDat = "M_QCI_EXPyOrDat";
        public const string ExpxOrVar = "M_QCI_EXPxOrVar";
        public const string ExpxOrDat = "M_QCI_EXPxOrDat";
        public const string ExpyXorVar = "M_QCI_EXPyXorVar";
        public const string ExpyXorDat = "M_QCI_EXPyXorDat";
        public const string ExpxXorVar = "M_QCI_EXPxXorVar";
        public const string ExpxXorDat = "M_QCI_EXPxXorDat";
        public const string ExpyAndVar = "M_QCI_EXPyAndVar";
        public const string ExpyAndDat = "M_QCI_EXPyAndDat";
        public const string ExpxAndVar = "M_QCI_EXPxAndVar";
        public const string ExpxAndDat = "M_QCI_EXPxAndDat";

        /// <summary>
        /// Comparison jumps: six compare a variable with a variable and six compare a variable with
        /// data (Equ, Neq, Gt, Geq, Lt, Leq). A variable bit, a port and a pin each get only Equ
        /// and Neq.
        /// </summary>
        public const string ConditionVarEquVar = "M_QCI_JmpVarEquVar";
        public const string ConditionVarNotEquVar = "M_QCI_JmpVarNeqVar";
        public const string ConditionVarGreaterVar = "M_QCI_JmpVarGtVar";
        public const string ConditionVarGreaterEquVar = "M_QCI_JmpVarGeqVar";
        public const string ConditionVarLessVar = "M_QCI_JmpVarLtVar";
        public const string ConditionVarLessEquVar = "M_QCI_JmpVarLeqVar";
        public const string ConditionVarEquData = "M_QCI_JmpVarEquDat";
        public const string ConditionVarNotEquData = "M_QCI_JmpVarNeqDat";
        public const string ConditionVarGreaterData = "M_QCI_JmpVarGtDat";
        public const string ConditionVarGreaterEquData = "M_QCI_JmpVarGeqDat";
        public const string ConditionVarLessData = "M_QCI_JmpVarLtDat";
        public const string ConditionVarLessEquData = "M_QCI_JmpVarLeqDat";
        public const string ConditionVarBitEquData = "M_QCI_JmpVarbEquBit";
        public const string ConditionVarBitNotEquData = "M_QCI_JmpVarbNeqBit";
        public const string ConditionPortEquData = "M_QCI_JmpPxEquDat";
        public const string ConditionPortNotEquData = "M_QCI_JmpPxNeqDat";
        public const string ConditionPinEquData = "M_QCI_JmpPxbEquBit";
        public const string ConditionPinNotEquData = "M_QCI_JmpPxbNeqBit";

        /// <summary>
        /// Volume comparisons have only equal and not-equal against data.
        /// </summary>
        public const string ConditionVolEquData = "M_QCI_JmpVolEquDat";
        public const string ConditionVolNotEquData = "M_QCI_JmpVolNeqDat";

        /// <summary>
        /// State jumps for each playback kind, spelled with the Sph, Mid, Vio and Pwm stems and
        /// with separate Play and Pause forms where both exist; Delay has only one form.
        /// </summary>
        public const string ConditionChUsed = "M_QCI_JmpPlayCh";
        public const string ConditionVoiceCh = "M_QCI_JmpSphPlayCh";
        public const string ConditionPauseV = "M_QCI_JmpSphPauseCh";
        public const string ConditionMelody = "M_QCI_JmpMidPlay";
        public const string ConditionPauseM = "M_QCI_JmpMidPause";
        public const string ConditionDelay = "M_QCI_JmpDelay";
        public const string ConditionActionCh = "M_QCI_JmpVioPlayCh";
        public const string ConditionPauseACh = "M_QCI_JmpVioPauseCh";

        public const string ConditionPwmIo = "M_QCI_JmpPwmPlay";
        public const string ConditionPausePwm = "M_QCI_JmpPwmPause";

        /// <summary>
        /// The checksum and expander-presence jumps have no data operand in their names.
        /// </summary>
        public const string ConditionChecksum = "M_QCI_JmpChecksum";
        public const string ConditionIoExpExists = "M_QCI_JmpExpExist";

        /// <summary>
        /// Receive comparisons for IR, SC, I2C and UART, each as an EquDat and NeqDat pair; I2C
        /// adds an Ack jump, and the mixer pair closes the set.
        /// </summary>
        public const string ConditionIrRxEquData = "M_QCI_JmpRxEquDat";
        public const string ConditionIrRxNotEquData = "M_QCI_JmpRxNeqDat";
        public const string ConditionScRxEquData = "M_QCI_JmpScRxEquDat";
        public const string ConditionScRxNotEquData = "M_QCI_JmpScRxNeqDat";
        public const string ConditionI2cRxEquData = "M_QCI_JmpI2CRxEquDat";
        public const string ConditionI2cRxNotEquData = "M_QCI_JmpI2CRxNeqDat";
        public const string ConditionI2cAck = "M_QCI_JmpI2CAck";
        public const string ConditionUartRxEquData = "M_QCI_JmpUartRxEquDat";
        public const string ConditionUartRxNotEquData = "M_QCI_JmpUartRxNeqDat";
        public const string ConditionMixEquData = "M_QCI_JmpMixEquDat";
        public const string ConditionMixNotEquData = "M_QCI_JmpMixNeqDat";

        /// <summary>
        /// Two switch macros, one by variable and one by port.
        /// </summary>
        public const string SwitchByVar = "M_QCI_SwitchByVar";

        public const string SwitchByPort = "M_QCI_SwitchByPx";

        /// <summary>
        /// One Play and one Jump macro for each of BG1, BG2 and FG; declaring BG first is only
        /// declaration order.
        /// </summary>
        public const string Bg1Play = "M_QCI_BG1Play";

        public const string Bg1Jump = "M_QCI_BG1Jump";

        public const string Bg2Play = "M_QCI_BG2Play";

        public const string Bg2Jump = "M_QCI_BG2Jump";

        /// <summary>
        /// Break and End, followed by Pause, Resume and Stop with no channel in their text.
        /// </summary>
        public const string Break = "M_QCI_Break";

        public const string End = "M_QCI_End";

        public const string FgPlay = "M_QCI_FGPlay";

        public const string FgJump = "M_QCI_FGJump";

        public const string Pause = "M_QCI_Pause";

        public const string Resume = "M_QCI_Resume";

        public const string Stop = "M_QCI_Stop";

        /// <summary>
        /// PlayV and PlayVS lead the voice macros. The S variant exists likewise for action, PWM,
        /// MIDI and SPI play, and pause, resume, stop and WaitVN follow.
        /// </summary>
        public const string PlayV = "M_QCI_PlayV";

        public const string PlayVS = "M_QCI_PlayVS";

        public const string PauseV = "M_QCI_PauseV";

        public const string ResumeV = "M_QCI_ResumeV";

        public const string StopV = "M_QCI_StopV";

        public const string WaitVN = "M_QCI_WaitVN";

        /// <summary>
        /// Freq and PlayVFreq both contain the VoiceFreq text; PlayVFreq's text is
        /// M_QCI_PlayVoiceFreq.
        /// </summary>
        public const string Freq = "M_QCI_VoiceFreq";

        public const string PlayVFreq = "M_QCI_PlayVoiceFreq";

        /// <summary>
        /// The action macros use A: PlayA, PlayAS, WaitAN, StopA, PauseA and ResumeA.
        /// </summary>
        public const string PlayA = "M_QCI_PlayA";

        public const string PlayAS = "M_QCI_PlayAS";

        public const string WaitAN = "M_QCI_WaitAN";

        public const string StopA = "M_QCI_StopA";

        public const string PauseA = "M_QCI_PauseA";

        public const string ResumeA = "M_QCI_ResumeA";

        /// <summary>
        /// PWM output macros in EXP and native forms, each with an S variant.
        /// </summary>
        public const string ExpPwmOut = "M_QCI_EXPPWMOut";

        public const string ExpPwmOutS = "M_QCI_EXPPWMOutS";

        public const string PwmOut = "M_QCI_PWMOut";

        public const string PwmOutS = "M_QCI_PWMOutS";

        /// <summary>
        /// PWM play control covers play, S play, wait, stop, pause, resume, duty and hold. PioOff
        /// and PioOn use Pio in both name and text.
        /// </summary>
        public const string PlayPwm = "M_QCI_PlayPWM";

        public const string PlayPwmS = "M_QCI_PlayPWMS";

        public const string WaitPN = "M_QCI_WaitPN";

        public const string StopPWM = "M_QCI_StopPWM";

        public const string PausePWM = "M_QCI_PausePWM";

        public const string ResumePWM = "M_QCI_ResumePWM";

        public const string PwmDuty = "M_QCI_PWMDuty";

        public const string HoldPWM = "M_QCI_HoldPWM";

        public const string PioOff = "M_QCI_PioOff";

        public const string PioOn = "M_QCI_PioOn";

        /// <summary>
        /// Delay macros by data or by variable, plus wait, stop, pause and resume; SDelay is a
        /// separate by-data form.
        /// </summary>
        public const string DelayByData = "M_QCI_DelayByDat";

        public const string DelayByVar = "M_QCI_DelayByVar";

        public const string WaitDN = "M_QCI_WaitDN";

        public const string StopD = "M_QCI_StopD";

        public const string PauseD = "M_QCI_PauseD";

        public const string ResumeD = "M_QCI_ResumeD";

        public const string SDelay = "M_QCI_SdelayByDat";

        /// <summary>
        /// MidiPitch's text is M_QCI_ChangePitch, in the reverse word order of the option text
        /// MID_PitchChange.
        /// </summary>
        public const string DynamicOff = "M_QCI_DynamicOff";

        public const string DynamicOn = "M_QCI_DynamicOn";

        public const string Instrument = "M_QCI_TimbreChg";

        public const string MidiPitch = "M_QCI_ChangePitch";

        public const string PauseM = "M_QCI_PauseM";

        public const string PlayM = "M_QCI_PlayM";

        public const string PlayMS = "M_QCI_PlayMS";

        /// <summary>
        /// MuteOff and MuteOn share the MidChMute stem with OptionMIDIChMute.
        /// </summary>
        public const string MuteOff = "M_QCI_MidChMuteOff";

        public const string MuteOn = "M_QCI_MidChMuteOn";

        public const string OkOnOff = "M_QCI_KeyNoteOff";

        public const string OkOnOn = "M_QCI_KeyNoteOn";

        public const string OkOnPlay = "M_QCI_KeyNotePlay";

        public const string OkOnSustainEnd = "M_QCI_KeyNoteSustEnd";

        public const string OkOnSustainOff = "M_QCI_KeyNoteSustOff";

        public const string OkOnSustainOn = "M_QCI_KeyNoteSustOn";

        public const string ResumeM = "M_QCI_ResumeM";

        public const string StopM = "M_QCI_StopM";

        /// <summary>
        /// Tempo up, down, reset and read; OptionMIDITempo's text MID_TempoCtrl shares only the
        /// Tempo part.
        /// </summary>
        public const string TempoUp = "M_QCI_TempoUp";

        public const string TempoDown = "M_QCI_TempoDn";

        public const string TempoReset = "M_QCI_TempoRst";

        public const string TempoRead = "M_QCI_TempoRead";

        public const string WaitMN = "M_QCI_WaitMN";

        /// <summary>
        /// Instrument and drum note on/off macros; their Min and Max names are the D_QC_Inst and
        /// D_QC_Drum constants above.
        /// </summary>
        public const string InstNoteOn = "M_QCI_InstNoteOn";

        public const string InstNoteOff = "M_QCI_InstNoteOff";

        public const string DrumNoteOn = "M_QCI_DrumNoteOn";

        public const string DrumNoteOff = "M_QCI_DrumNoteOff";

        /// <summary>
        /// M_QCI_MaxSgleNote repeats the Sgle spelling of D_MID_MaxSgleNote; only the prefix
        /// differs.
        /// </summary>
        public const string MaxSingleNote = "M_QCI_MaxSgleNote";

        /// <summary>
        /// Table reads by variable or by data, both with the RdTab stem.
        /// </summary>
        public const string TableByVar = "M_QCI_RdTabByVar";

        public const string TableByData = "M_QCI_RdTabByDat";

        /// <summary>
        /// IR macros transmit by data or variable, switch receive on and off, read, and wait on
        /// transmit; the wait text contains IrTx.
        /// </summary>
        public const string IrTxEquData = "M_QCI_TxByDat";

        public const string IrTxEquVar = "M_QCI_TxByVar";

        public const string IrRxOn = "M_QCI_RxOn";

        public const string IrRxOff = "M_QCI_RxOff";

        public const string ReadIrRx = "M_QCI_ReadRx";

        public const string IrTxWaitN = "M_QCI_WaitIrTxN";

        /// <summary>
        /// SC receive on, off and read.
        /// </summary>
        public const string ScRxOn = "M_QCI_ScRxOn";

        public const string ScRxOff = "M_QCI_ScRxOff";

        public const string ReadScRx = "M_QCI_ReadScRx";

        /// <summary>
        /// I2C master macros: reads with Ack and NAck, three start forms (by data, by variable,
        /// plain), stop, transmit by data or variable, and a receive read.
        /// </summary>
        public const string I2cMReadAck = "M_QCI_I2CMReadAck";

        public const string I2cMReadNAck = "M_QCI_I2CMReadNAck";

        public const string I2cStartByDat = "M_QCI_I2CStrByDat";

        public const string I2cStartByVar = "M_QCI_I2CStrByVar";

        public const string I2cStart = "M_QCI_I2CStr";

        public const string I2cStop = "M_QCI_I2CStop";

        public const string I2cTxByData = "M_QCI_I2CTxByDat";

        public const string I2cTxByVar = "M_QCI_I2CTxByVar";

        public const string ReadI2cRx = "M_QCI_ReadI2CRx";

        /// <summary>
        /// UART macros read received data, transmit by data or variable, and wait on transmit.
        /// </summary>
        public const string ReadUartRx = "M_QCI_ReadUartRx";

        public const string UartTxByData = "M_QCI_UartTxByDat";

        public const string UartTxByVar = "M_QCI_UartTxByVar";

        public const string UartTxWaitN = "M_QCI_WaitUartTxN";

        /// <summary>
        /// SPI play macros: play, S play, wait, stop, pause, resume and an index read.
        /// </summary>
        public const string SpiPlay = "M_QCI_SPIPlay";

        public const string SpiPlayS = "M_QCI_SPIPlayS";

        public const string SpiWaitN = "M_QCI_SPIWaitN";

        public const string SpiStop = "M_QCI_SPIStop";

        public const string SpiPause = "M_QCI_SPIPause";

        public const string SpiResume = "M_QCI_SPIResume";

        public const string SpiReadIndex = "M_QCI_ReadSpiIdx";

        /// <summary>
        /// The chip-select text is CSLow for SpiCsOn and CSHigh for SpiCsOff, so On maps to the Low
        /// text; raw Tx and Rx follow.
        /// </summary>
        public const string SpiCsOn = "M_QCI_SpiCSLow";

        public const string SpiCsOff = "M_QCI_SpiCSHigh";

        public const string SpiTx = "M_QCI_SpiTx";

        public const string SpiRx = "M_QCI_SpiRx";

        /// <summary>
        /// Command-style SPI macros spell their command in upper case after Spi (WREN, WRDIS, RDID,
        /// CE, SE, BE, DP, RDP, WRSR, RDSR, WRD, RDD); SpiGetAddr closes the set in mixed case.
        /// </summary>
        public const string SpiWrEn = "M_QCI_SpiWREN";

        public const string SpiWrDis = "M_QCI_SpiWRDIS";

        public const string SpiRdid = "M_QCI_SpiRDID";

        public const string SpiCe = "M_QCI_SpiCE";

        public const string SpiSe = "M_QCI_SpiSE";

        public const string SpiBe = "M_QCI_SpiBE";

        public const string SpiDp = "M_QCI_SpiDP";

        public const string SpiRdp = "M_QCI_SpiRDP";

        public const string SpiWrSr = "M_QCI_SpiWRSR";

        public const string SpiRdSr = "M_QCI_SpiRDSR";

        public const string SpiWrd = "M_QCI_SpiWRD";

        public const string SpiRdd = "M_QCI_SpiRDD";

        public const string SpiGetAddr = "M_QCI_SpiGetAddr";

        /// <summary>
        /// RFC on, off and level; no option name in this class contains RFC.
        /// </summary>
        public const string RfcOn = "M_QCI_RFCOn";

        public const string RfcOff = "M_QCI_RFCOff";

        public const string RfcLevel = "M_QCI_RFCLevel";

        /// <summary>
        /// The identifiers say On and Off; the strings say En and Dis.
        /// </summary>
        public const string TmrOn = "M_QCI_TmrEn";

        public const string TmrOff = "M_QCI_TmrDis";

        /// <summary>
        /// QFID on and off, slow on and off, tag id and tag input.
        /// </summary>
        public const string QfidOn = "M_QCI_QFIDOn";

        public const string QfidOff = "M_QCI_QFIDOff";

        public const string QfidSlowOn = "M_QCI_QFIDSlowOn";

        public const string QfidSlowOff = "M_QCI_QFIDSlowOff";

        public const string QfidTagId = "M_QCI_QFIDTagID";

        public const string QfidTagInput = "M_QCI_QFIDTagInput";

        /// <summary>
        /// The only LVD macro in this class.
        /// </summary>
        public const string LVDRead = "M_QCI_LVDRead";

        /// <summary>
        /// Debounce setters for direct and matrix keys, spelled SetDKeyDb and SetMKeyDb.
        /// </summary>
        public const string DirectkeyDebounce = "M_QCI_SetDKeyDb";

        public const string MatrixkeyDebounce = "M_QCI_SetMKeyDb";

        /// <summary>
        /// After the input-state macro comes the expander set: error id, input state, port output,
        /// key clear/off/on, info and serial reads, input settings, output high/low and sleep. Its
        /// text mixes the Ioe and EXP stems.
        /// </summary>
        public const string InputState = "M_QCI_InputState";

        public const string IoeErrId = "M_QCI_EXPReadErrID";

        public const string IoeInputState = "M_QCI_IoeInputState";

        public const string IoePortOutput = "M_QCI_SetEXPxOut";

        public const string IoeKeyClr = "M_QCI_IoeKeyClr";

        public const string IoeKeyOff = "M_QCI_IoeKeyOff";

        public const string IoeKeyOn = "M_QCI_IoeKeyOn";

        public const string IoeReadInfo = "M_QCI_EXPReadInf";

        public const string IoeReadSN = "M_QCI_EXPReadSN";

        public const string IoeSetInFlt = "M_QCI_EXPSetInFLT";

        public const string IoeSetInPH = "M_QCI_EXPSetInPH";

        public const string IoeSetInPL = "M_QCI_EXPSetInPL";

        public const string IoeSetOutHigh = "M_QCI_EXPSetOutH";

        public const string IoeSetOutLow = "M_QCI_EXPSetOutL";

        public const string IoeSleep = "M_QCI_EXPSleep";

        /// <summary>
        /// Mark-state macros for action, melody, wave, note and PIO; each tail repeats a D_QC_ name
        /// above, as VioMarkState does in D_QC_VioMarkState.
        /// </summary>
        public const string ActionmarkState = "M_QCI_VioMarkState";

        public const string MelodymarkState = "M_QCI_MidMarkState";

        public const string WavemarkState = "M_QCI_WaveMarkState";

        public const string NoteOnState = "M_QCI_MidNoteState";

        public const string PwmIoMarkState = "M_QCI_PioMarkState";

        /// <summary>
        /// Key clear, on and off, parallel to the Ioe key macros for the expander.
        /// </summary>
        public const string KeyClr = "M_QCI_KeyClr";

        public const string KeyOn = "M_QCI_KeyOn";

        public const string KeyOff = "M_QCI_KeyOff";

        public const string ReadChannel = "M_QCI_ReadChannel";

        /// <summary>
        /// MixCtrl's text is SetMixer.
        /// </summary>
        public const string MixCtrl = "M_QCI_SetMixer";

        /// <summary>
        /// Audio on, off and mode, then ramp up and down, with Dn used for down in the text.
        /// </summary>
        public const string AudioOn = "M_QCI_AudioOn";

        public const string AudioOff = "M_QCI_AudioOff";

        public const string AudioMode = "M_QCI_AudioMode";

        public const string RampUp = "M_QCI_RampUp";

        public const string RampDown = "M_QCI_RampDn";

        public const string WdtClr = "M_QCI_WDTClr";

        /// <summary>
        /// Section, play and MIDI repeat macros; only MIDI has no End form here.
        /// </summary>
        public const string SectionRepeatOn = "M_QCI_SecRptOn";

        public const string SectionRepeatEnd = "M_QCI_SecRptEnd";

        public const string PlayRepeatOn = "M_QCI_PlayRptOn";

        public const string PlayRepeatEnd = "M_QCI_PlayRptEnd";

        public const string MidiRepeatOn = "M_QCI_MidRptOn";

        /// <summary>
        /// Slow has no On suffix, unlike SlowOff.
        /// </summary>
        public const string Slow = "M_QCI_Slow";

        public const string SlowOff = "M_QCI_SlowOff";

        public const string ReadRollingCode = "M_QCI_ReadRollingCode";

        /// <summary>
        /// Output1KHz's text is PxbOut1K, a pin-level form.
        /// </summary>
        public const string Output1KHz = "M_QCI_PxbOut1K";

        /// <summary>
        /// PortOutput is M_QCI_SetPxOut, parallel to IoePortOutput, M_QCI_SetEXPxOut, for the
        /// expander.
        /// </summary>
        public const string PortOutput = "M_QCI_SetPxOut";

        /// <summary>
        /// Interrupt enable, disable and set use BtInt in the text, while QC_IntBtUsed has the two
        /// parts reversed.
        /// </summary>
        public const string IntOn = "M_QCI_BtIntEn";

        public const string IntOff = "M_QCI_BtIntDis";

        public const string Int = "M_QCI_BtIntSet";

        /// <summary>
        /// The last M_QCI_ macro; its NY5 stem matches NY5_Compatible.
        /// </summary>
        public const string NY5SleepJumpClear = "M_QCI_NY5SlpJmpClr";

        /// <summary>
        /// Table labels, each beginning T_: four use T_QC_ and LabelPlayMRTable uses T_MID_.
        /// </summary>
        public const string LabelWaveMarkTable = "T_QC_WaveMarker";

        public const string LabelPlayMRTable = "T_MID_AddrByIdx";

        public const string LabelMelodyMarkTable = "T_QC_MidMarker";

        public const string LabelIrReceiveTable = "T_QC_IrSrvByIdx";

        public const string LabelQfidTable = "T_QC_QfidGup0";

        /// <summary>
        /// Channel operands held as identifier expressions spelled fg, bg1 and bg2 in lowercase.
        /// They are static readonly because an object cannot be a C# const, and each field holds
        /// one instance shared by every reader.
        /// </summary>
        public static readonly INyasmExpression FG = new NyasmIdentifierExpression("fg");

        public static readonly INyasmExpression BG1 = new NyasmIdentifierExpression("bg1");

        public static readonly INyasmExpression BG2 = new NyasmIdentifierExpression("bg2");

        /// <summary>
        /// Numeric codes built by CodegenHelper.AsExpression from small integers: Enable is 1 and
        /// Disable is 0.
        /// </summary>
        public static readonly INyasmExpression Enable = CodegenHelper.AsExpression(0x01);

        public static readonly INyasmExpression Disable = CodegenHelper.AsExpression(0x00);

        /// <summary>
        /// The width codes do not rise with width: Var4Bit is 0, Var8Bit is 1 and VarMix is 2.
        /// </summary>
        public static readonly INyasmExpression Var8Bit = CodegenHelper.AsExpression(0x01);

        public static readonly INyasmExpression Var4Bit = CodegenHelper.AsExpression(0x00);

        public static readonly INyasmExpression VarMix = CodegenHelper.AsExpression(0x02);


        /// <summary>
        /// Disable, Var4Bit, RamNoUsed, Indirect, I2cWrite, NotRandom, NoLoop and PwmFrameRate3_9k
        /// all build 0x00 as separate objects; only the field name used at a call site tells them
        /// apart.
        /// </summary>
        public static readonly INyasmExpression RamNoUsed = CodegenHelper.AsExpression(0x00);
        /// <summary>
        /// Indirect is 0 and Direct is 1, so Indirect has the same value as RamNoUsed on the line
        /// above.
        /// </summary>
        public static readonly INyasmExpression Indirect = CodegenHelper.AsExpression(0x00);

        public static readonly INyasmExpression Direct = CodegenHelper.AsExpression(0x01);

        /// <summary>
        /// I2cRead is 1 and I2cWrite is 0.
        /// </summary>
        public static readonly INyasmExpression I2cRead = CodegenHelper.AsExpression(0x01);
        public static readonly INyasmExpression I2cWrite = CodegenHelper.AsExpression(0x00);

        /// <summary>
        /// IsRandom and Loop are 1, NotRandom and NoLoop are 0, the same split as Enable and
        /// Disable.
        /// </summary>
        public static readonly INyasmExpression IsRandom = CodegenHelper.AsExpression(0x01);

        public static readonly INyasmExpression NotRandom = CodegenHelper.AsExpression(0x00);

        public static readonly INyasmExpression Loop = CodegenHelper.AsExpression(0x01);

        public static readonly INyasmExpression NoLoop = CodegenHelper.AsExpression(0x00);

        /// <summary>
        /// AllPio, AllExpander and AllVoiceChannel each hold 0x04, so the three All codes are equal
        /// in value.
        /// </summary>
        public static readonly INyasmExpression AllPio = CodegenHelper.AsExpression(0x04);

        public static readonly INyasmExpression AllExpander = CodegenHelper.AsExpression(0x04);

        public static readonly INyasmExpression AllVoiceChannel = CodegenHelper.AsExpression(0x04);

        /// <summary>
        /// Frame-rate codes 0, 1 and 2 follow the order of the rates in the field names; the
        /// numbers are codes, not the rates themselves.
        /// </summary>
        public static readonly INyasmExpression PwmFrameRate3_9k = CodegenHelper.AsExpression(0x00);
        
        public static readonly INyasmExpression PwmFrameRate7_8k = CodegenHelper.AsExpression(0x01);

        public static readonly INyasmExpression PwmFrameRate62_5k = CodegenHelper.AsExpression(0x02);
    }
}
