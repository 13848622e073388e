/*
 * Defines an internal set of named keys, most of them tagged with a System.ComponentModel
 * DescriptionAttribute whose string is a readable label, such as "File Size" for PI_FileSize.
 * Names are grouped by prefixes such as PI_, MO_, QSO_, SPI_, Pin_, PinNt_, QSPin_, QSP2_,
 * Signal_, MLD_, Sent_, Misc_, QTMx_ and TPT_, with runs of unprefixed names between them. The
 * labels can only be read through reflection, for example
 * Type.GetField(name).GetCustomAttribute<DescriptionAttribute>(). No member sets an explicit
 * value, so each member's integer is its position counted from zero. Labels repeat across members
 * and some members have no attribute, so a label cannot be mapped back to a single member.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Html
{
    /// <summary>
    /// The underlying type is the default int, and being internal keeps the type visible only
    /// inside its own assembly. Every value comes from declaration order alone. Adding, removing or
    /// moving a member anywhere but the end renumbers every member after it. That matters to any
    /// code that casts these values to integers or keeps such integers.
    /// </summary>
    internal enum DP
    {
        /// <summary>
        /// Declared first, so it gets the value 0 and is also default(DP). A field or array slot of
        /// this type that was never assigned therefore reads as NullSpace rather than as any real
        /// key.
        /// </summary>
        [Description("")]
        NullSpace,
        /// <summary>
        /// Numbering example from the top: NullSpace is 0, PI_AsmToolVersion is 1, PI_BuildDate 2
        /// and PI_Client 3. Inserting a new member after PI_Client would move PI_CodeChecksum from
        /// 4 to 5 and shift everything below it by one.
        /// </summary>
        [Description("Tool Version")]
        PI_AsmToolVersion,
        [Description("Date")]
        PI_BuildDate,
        [Description("Client")]
        PI_Client,
        [Description("Code Checksum")]
        PI_CodeChecksum,
        [Description("Code No")]
        PI_CodeNo,
        [Description("File Checksum")]
        PI_FileChecksum,
        [Description("File Name")]
        PI_FileName,
        [Description("File Size")]
        PI_FileSize,
        /// <summary>
        /// PI_Note and PI_IC_Warning carry no DescriptionAttribute at all. A reflection lookup for
        /// them finds no attribute, and GetCustomAttribute then returns null. That is a different
        /// result from the empty label on PI_NullSpace, where an attribute exists but holds an
        /// empty string.
        /// </summary>
        PI_Note,
        PI_IC_Warning,
        /// <summary>
        /// Three members carry an empty label: NullSpace, PI_NullSpace and Pin_NullSpace. Each sits
        /// in a different prefix group, so their names tell them apart even though their labels
        /// cannot.
        /// </summary>
        [Description("")]
        PI_NullSpace,
        [Description("Coder Version")]
        PI_NyCoderVersion,
        [Description("ROM Usage")]
        PI_RomUsage,
        /// <summary>
        /// PI_SubTitle has no attribute, while PI_Title below has one with an empty label. Code
        /// that reads labels has to handle both shapes: a null attribute here and an empty
        /// Description string there.
        /// </summary>
        PI_SubTitle,
        [Description("Support Rolling Code")]
        PI_SupportRollingCode,
        [Description("")]
        PI_Title,
        /// <summary>
        /// "Tool" here and "Tool Version" on PI_AsmToolVersion are different strings. Any exact
        /// comparison of labels treats these two members as unrelated.
        /// </summary>
        [Description("Tool")]
        PI_ToolVersion,
        [Description("Trim OSC")]
        PI_TrimOsc,
        [Description("Halt Mode Current")]
        PI_HaltModeCurrent,
        /// <summary>
        /// From here through IrTxCarrierInternal the names carry no group prefix, apart from a few
        /// NY1C_, NY2_ and Ny3L_ members. A test on name prefixes would therefore not place this
        /// run in any of the prefixed groups.
        /// </summary>
        [Description("Alarm Input")]
        AlarmInput,
        [Description("Alarm IO1 Loop")]
        AlarmIo1Loop,
        [Description("Alarm/Snooze")]
        AlarmSnooze,
        [Description("Anti-Noise Debounce")]
        AntiNoiseDebounce,
        [Description("Busy1 gating")]
        Busy1Gating,
        /// <summary>
        /// The member name and its label use different words, as with ChannelCount and "Channel".
        /// Searching the source for the label text will not find the member name.
        /// </summary>
        [Description("Channel")]
        ChannelCount,
        [Description("Constant Current")]
        ConstantCurrent,
        [Description("Current Trim")]
        CurrentTrim,
        [Description("Current Trim Module")]
        CurrentTrimModule,
        [Description("Current Trim Option")]
        CurrentTrimOption,
        [Description("D64OFF")]
        D64Off,
        [Description("De-glitch Level")]
        DeglitchLevel,
        [Description("DOPM8S4")]
        Dopm8S4,
        [Description("DPOL_LOOP")]
        DpolLoop,
        /// <summary>
        /// Dsqn and DSQN1 both carry the label "DSQN1". A lookup from label to member cannot choose
        /// between them. Enum.Parse and Enum.TryParse work on member names, not labels, so "DSQN1"
        /// parses to DSQN1 only.
        /// </summary>
        [Description("DSQN1")]
        Dsqn,
        [Description("DSQN1")]
        DSQN1,
        [Description("DSQN1_P1")]
        DSQN1_P1,
        [Description("DSQN2")]
        DSQN2,
        [Description("DSQN2_P1")]
        DSQN2_P1,
        /// <summary>
        /// Each base member is followed by its 1 and 2 forms, as in EdgeLoop, EdgeLoop1, EdgeLoop2.
        /// Their values are consecutive, one and two above the base. Any code that reaches the
        /// numbered forms by adding to the base depends on these three staying adjacent and in this
        /// order.
        /// </summary>
        [Description("Edge-Loop")]
        EdgeLoop,
        [Description("Edge-Loop 1")]
        EdgeLoop1,
        [Description("Edge-Loop 2")]
        EdgeLoop2,
        [Description("EnLVR")]
        EnLvr,
        [Description("Internal Feedback")]
        InternalFeedback,
        [Description("Internal Feedback 1")]
        InternalFeedback1,
        [Description("Internal Feedback 2")]
        InternalFeedback2,
        [Description("Internal Feedback Path")]
        InternalFeedbackPath,
        [Description("Internal Feedback Path 1")]
        InternalFeedbackPath1,
        [Description("Internal Feedback Path 2")]
        InternalFeedbackPath2,
        [Description("IO3_OPPL")]
        Io3Oppl,
        [Description("IO4_OPPL")]
        Io4Oppl,
        [Description("Key Pressed")]
        KeyPressed,
        [Description("Level-Sequential")]
        LevelSequential,
        [Description("Level-Sequential 1")]
        LevelSequential1,
        [Description("Level-Sequential 2")]
        LevelSequential2,
        [Description("Level-Stop")]
        LevelStop,
        [Description("Loop-End")]
        LoopEnd,
        [Description("Loop-End 1")]
        LoopEnd1,
        [Description("Loop-End 2")]
        LoopEnd2,
        [Description("Loop On/Off")]
        LoopOnOff,
        [Description("Loop On/Off 1")]
        LoopOnOff1,
        [Description("Loop On/Off 2")]
        LoopOnOff2,
        /// <summary>
        /// LVR and Lvr0 through Lvr4 differ in case as well as in suffix, and C# names are
        /// case-sensitive. Enum.Parse with ignoreCase true would still match "lvr" to LVR alone.
        /// The label "LVR" also appears on MO_Old_Lvr, so the label alone does not identify this
        /// member.
        /// </summary>
        [Description("LVR")]
        LVR,
        [Description("LVR0")]
        Lvr0,
        [Description("LVR1")]
        Lvr1,
        [Description("LVR2")]
        Lvr2,
        [Description("LVR3")]
        Lvr3,
        [Description("LVR4")]
        Lvr4,
        [Description("LVR Always On")]
        LvrAlwaysOn,
        [Description("LVR Level")]
        LvrLevel,
        [Description("Matrix Combination")]
        MatrixCombination,
        [Description("Mode-Switch")]
        ModeSwitch,
        [Description("Mode-Switch Input")]
        ModeSwitchKey,
        [Description("Motor-Output")]
        MotorOutput,
        [Description("Motor-Output 1")]
        MotorOutput1,
        [Description("Motor-Output 2")]
        MotorOutput2,
        [Description("Motor-Recover")]
        MotorRecover,
        [Description("Motor-Recover 1")]
        MotorRecover1,
        [Description("Motor-Recover 2")]
        MotorRecover2,
        [Description("Recovering Signal")]
        MotorRecoveringSignal,
        [Description("Recovering Signal 1")]
        MotorRecoveringSignal1,
        [Description("Recovering Signal 2")]
        MotorRecoveringSignal2,
        [Description("Motor Recover Time")]
        MotorRecoverTime,
        [Description("Sensor Input")]
        MotorSensorInput,
        [Description("Sensor Input 1")]
        MotorSensorInput1,
        [Description("Sensor Input 2")]
        MotorSensorInput2,
        [Description("Noise Trigger")]
        NoiseTrigger,
        [Description("IO1 Noise Trigger")]
        NoiseTriggerIo1,
        [Description("Noise Trigger (IO4)")]
        NoiseTriggerIo4,
        [Description("Noise Trigger (OKY)")]
        NoiseTriggerOky,
        /// <summary>
        /// The sub-prefixes in this run are spelled NY1C_, NY2_ and Ny3L_ with mixed case. A
        /// case-sensitive StartsWith check on names has to use exactly these spellings to pick them
        /// out.
        /// </summary>
        [Description("UVLO (2.8V)")]
        NY1C_UVLO,
        [Description("Envelope")]
        NY2_Envelope,
        [Description("Piezo-Buzzer")]
        NY2_PiezoBuzzer,
        [Description("PWM Fuse")]
        NY2_PwmFuse,
        [Description("IO3_QIO")]
        Ny3L_Io3Qio,
        [Description("O1_QIO")]
        Ny3L_O1Qio,
        [Description("O2_QIO")]
        Ny3L_O2Qio,
        [Description("OP_PWROFF")]
        Ny3L_OpPwrOff,
        [Description("2nd/1st OKY")]
        Oky2nd1st,
        [Description("OKY1 Sentence")]
        OKYSentence,
        [Description("OKY Sentence Sequential")]
        OkySentenceSequential,
        [Description("One-Wire")]
        OneWire,
        [Description("One-Wire Input")]
        OneWireKey,
        [Description("OP_CC")]
        OpCc,
        [Description("OP_F")]
        OpFreq,
        [Description("OPT0")]
        Opt0,
        [Description("OPT1")]
        Opt1,
        [Description("OPT2")]
        Opt2,
        [Description("OPT3")]
        Opt3,
        [Description("Output Voltage (Vout)")]
        OutputVoltage,
        [Description("Pause-Resume")]
        PauseResume,
        /// <summary>
        /// "Play Speed" is shared by six members: PlaySpeed, PlaySpeedFast, VoicePlaySpeed,
        /// MutePlaySpeed, Sent_PlaySpeed and Sent_PlaySpeedNy2Internal. Any output keyed on labels
        /// would collapse all six into one entry.
        /// </summary>
        [Description("Play Speed")]
        PlaySpeed,
        [Description("Play Speed")]
        PlaySpeedFast,
        [Description("POL+Loop On/Off")]
        PolLoopOnOff,
        [Description("POL-Sequential")]
        PolSequential,
        [Description("PONB pMOS")]
        PonbPmos,
        [Description("POP at Mode-Switch")]
        PopAtModeSwitch,
        [Description("POP Interrupt")]
        PopInterrupt,
        [Description("POP+Toggle+Pause")]
        PopTogglePause,
        [Description("POWERON")]
        PowerOn,
        [Description("Power-On-Interrupt")]
        PowerOnInterrupt,
        [Description("Power-On-Loop")]
        PowerOnLoop,
        [Description("Power-On-Play")]
        PowerOnPlay,
        [Description("PowerOn Reset Strength")]
        PowerOnResetStrength,
        [Description("Power-On-Sentence")]
        PowerOnSentence,
        [Description("PWM")]
        PWM,
        [Description("PWM Anti-Noise parameter")]
        PWMAntiNoise,
        [Description("PWM Key Debounce")]
        PwmKeyDebounce,
        [Description("PWM On/Off")]
        PwmOnOff,
        [Description("PWM On/Off Key")]
        PwmOnOffKey,
        [Description("PWM Play_End")]
        PwmPlayEnd,
        [Description("Random_RC")]
        RandomRc,
        [Description("Reset Strength")]
        ResetStrength,
        [Description("S64")]
        S64,
        [Description("SC Input")]
        ScInput,
        [Description("SCQIO")]
        ScQio,
        [Description("Special SC")]
        SpecialSc,
        [Description("STB Function")]
        StbFunction,
        [Description("Table Random")]
        TableRandom,
        [Description("Time-Base")]
        TimeBase,
        [Description("Toggle On/Off")]
        ToggleOnOff,
        [Description("Toggle On/Off 1")]
        ToggleOnOff1,
        [Description("Toggle On/Off 2")]
        ToggleOnOff2,
        [Description("Toggle Key")]
        ToggleOnOffKey,
        [Description("Toggle Key 1")]
        ToggleOnOffKey1,
        [Description("Toggle Key 2")]
        ToggleOnOffKey2,
        /// <summary>
        /// Tone1PatchSetting and Tone1PatchSettingNy2DA carry different labels, "Tone1 Patch
        /// Setting" and "Tone1 Setting". TPT_Tone1Patch at the end carries a third string, "Tone1
        /// Patch", so none of the three labels matches another.
        /// </summary>
        [Description("Tone1 Patch Setting")]
        Tone1PatchSetting,
        [Description("Tone1 Setting")]
        Tone1PatchSettingNy2DA,
        [Description("Tone1 Special Env. Length")]
        Tone1SpecialEnvLength,
        [Description("Tone2 Patch Setting")]
        Tone2PatchSetting,
        [Description("Tone2 Setting")]
        Tone2PatchSettingNy2DA,
        [Description("Tone2 Special Env. Length")]
        Tone2SpecialEnvLength,
        [Description("Total ROM")]
        TotalRom,
        [Description("2-Key Priority")]
        TwoKeyPriority,
        [Description("Voice Algorithm")]
        VoiceAlgorithm,
        [Description("Voice-Select")]
        VoiceSelect,
        [Description("Voice-Select 1")]
        VoiceSelect1,
        [Description("Voice-Select 2")]
        VoiceSelect2,
        /// <summary>
        /// "VDD Voltage" is carried by Voltage, OscTrimVoltage and QSO_Vdd. The label does not
        /// reveal which of the three names it came from.
        /// </summary>
        [Description("VDD Voltage")]
        Voltage,
        [Description("Ext. Reset")]
        ExtReset,
        /// <summary>
        /// IrTxCarrier and IrTxCarrierInternal share a label. The same holds for each Internal pair
        /// further down, such as Signal_RomSize with Signal_RomSizeInternal, MLD_PlayTempo with
        /// MLD_PlayTempoInternal, and VoiceRomSize with VoiceRomSizeInternal. Only the member name
        /// separates the two in each pair.
        /// </summary>
        [Description("IR_TX Carrier")]
        IrTxCarrier,
        [Description("IR_TX Carrier")]
        IrTxCarrierInternal,
        /// <summary>
        /// The MO_ group runs from here to MO_WdtTimeBase. It is mostly alphabetical, but its order
        /// is not a sort key the compiler keeps. Placing a new MO_ member in alphabetical position
        /// inside the group renumbers every later member of the whole type, including all the
        /// groups below.
        /// </summary>
        [Description("ActiveHLB")]
        MO_ActiveHlb,
        [Description("Audio Output to Buzzer")]
        MO_AudioOutputToBuzzer,
        [Description("Auto Judge")]
        MO_AutoJudge,
        [Description("Base Time 1")]
        MO_BaseTime1,
        [Description("Base Time 2")]
        MO_BaseTime2,
        [Description("BIASSELB")]
        MO_BiasSelb,
        [Description("BIGCB")]
        MO_BIGCB,
        [Description("BZ Current")]
        MO_BuzzerCurrent,
        [Description("CAL_FIX_TIMES")]
        MO_CalFixTimes,
        [Description("CAL_TIMES_SEL")]
        MO_CalTimesSel,
        [Description("CCP")]
        MO_CCP,
        [Description("Constant Sink Current")]
        MO_ConstantSinkCurrent,
        [Description("Core / SPI Flash Voltage")]
        MO_CoreSPIFlashVoltage,
        [Description("Cyberon VR")]
        MO_CyberonVR,
        [Description("DAC Current Control")]
        MO_DacCurrentControl,
        [Description("DAC Current Final Tune")]
        MO_DacCurrentFinalTune,
        /// <summary>
        /// MO_DebounceTime and MO_DebounceTimeBit both read "Debounce Time". Only the name tells
        /// the two apart.
        /// </summary>
        [Description("Debounce Time")]
        MO_DebounceTime,
        [Description("Debounce Time")]
        MO_DebounceTimeBit,
        [Description("Difference Count")]
        MO_DifferenceCount,
        [Description("DOPALVRB")]
        MO_DOPALVRB,
        [Description("EEPROM Write Mode")]
        MO_EEPROMWriteMode,
        /// <summary>
        /// Here the label says "Timeout Period" while the name says WritePeriod; MO_IRPinActivity
        /// and "IR Drive Method" show the same kind of mismatch. Renaming a label leaves the member
        /// name and its value untouched, and renaming a member leaves the label untouched.
        /// </summary>
        [Description("EEPROM Timeout Period")]
        MO_EEPROMWritePeriod,
        [Description("EEPROM Write Timeout")]
        MO_EEPROMWriteTimeout,
        [Description("E_LXT Backup Control")]
        MO_ElxtBackupControl,
        [Description("E_LXT Load Capacitance")]
        MO_ElxtLoadCapacitance,
        [Description("Enlarge IR Sink Current")]
        MO_EnlargeIrSinkCurrent,
        [Description("EX_CKI0 to Inst. Clock")]
        MO_Excki0ToInstClock,
        [Description("E_XT Backup Control")]
        MO_ExtBackupControl,
        [Description("High Crystal Oscillator")]
        MO_External_OscillatorClock,
        [Description("External C")]
        MO_ExternalC,
        [Description("E_XT Load Capacitance")]
        MO_ExtLoadCapacitance,
        [Description("Frame Rate")]
        MO_FrameRate,
        [Description("FT Mode")]
        MO_FT_Mode,
        [Description("G1 FactorB")]
        MO_G1Factorb,
        [Description("G2 FactorB")]
        MO_G2Factorb,
        [Description("G3 FactorB")]
        MO_G3Factorb,
        [Description("G4 FactorB")]
        MO_G4Factorb,
        [Description("High IRC Frequency Divider")]
        MO_HighIRC_FrequencyDivider,
        [Description("High Oscillation Frequency")]
        MO_HighOscFreq,
        [Description("Hysteresis Level")]
        MO_HysteresisLevel,
        [Description("Input Voltage (VIH/VIL)")]
        MO_InputVoltage,
        [Description("Input Voltage Schmitt Trigger")]
        MO_InputVoltageSchmittTrigger,
        [Description("Instruction Clock")]
        MO_InstructionClock,
        [Description("Selected Code")]
        MO_IR_SelectCode,
        [Description("IRAM")]
        MO_IRAM,
        [Description("Command Transmission Mode")]
        MO_IrCommandTransmissionMode,
        [Description("IR Current")]
        MO_IrCurrent,
        [Description("IR Drive Method")]
        MO_IRPinActivity,
        [Description("RX Distance")]
        MO_IrRxDistance,
        [Description("IR Timer Value")]
        MO_IrTimerValue,
        [Description("ISP Function")]
        MO_IspFunction,
        [Description("Key Number")]
        MO_KeyNumber,
        [Description("LCD Bias")]
        MO_LcdBias,
        [Description("LCD Charge Pump")]
        MO_LcdChargePump,
        [Description("LCD")]
        MO_LcdEnable,
        [Description("LCD/LED Duty")]
        MO_LcdLedDuty,
        [Description("LCD/LED")]
        MO_LcdOrLed,
        [Description("LCD Regulator")]
        MO_LcdRegulator,
        [Description("LED Connect Type")]
        MO_LedConnectType,
        [Description("LED")]
        MO_LedEnable,
        [Description("Low Oscillation Frequency")]
        MO_LowOscFreq,
        [Description("LVD")]
        MO_LvdEnable,
        [Description("LVD Selection")]
        MO_LVDSelection,
        [Description("LVD Voltage")]
        MO_LvdVoltage,
        [Description("LVR (Halt Mode)")]
        MO_LvrHaltMode,
        [Description("LVR Setting")]
        MO_LvrSetting,
        [Description("LVR Voltage")]
        MO_LvrVoltage,
        [Description("Matrixb")]
        MO_Matrixb,
        [Description("MBug Setting")]
        MO_MBugSetting,
        [Description("Memory Page")]
        MO_MemoryPage,
        [Description("Noise Filter (High_EFT)")]
        MO_NoiseFilter,
        /// <summary>
        /// Labels hold slashes, parentheses, tildes and dots, as here and in "Alarm/Snooze", "RQ1L
        /// Duty(0~2)" and "Env. Length". Anything that splits, escapes or uses label text as an
        /// identifier must handle these characters.
        /// </summary>
        [Description("Calibration Time (Auto-Judge / Enforce / Slow Mode)")]
        MO_NY9TS02A_CalibrationTime,
        [Description("Output Level")]
        MO_NY9TS02A_OutputLevel,
        [Description("Output Mode")]
        MO_NY9TS02A_OutputMode,
        [Description("Touch-Key")]
        MO_NY9TS02A_TouchKey,
        [Description("Code 1 IR Frequency")]
        MO_NY9UP02A_IrFrequency1,
        [Description("Code 2 IR Frequency")]
        MO_NY9UP02A_IrFrequency2,
        [Description("Code 1 IR Protocol")]
        MO_NY9UP02A_IrProtocol1,
        [Description("Code 2 IR Protocol")]
        MO_NY9UP02A_IrProtocol2,
        [Description("OADCEN")]
        MO_OADCEN,
        /// <summary>
        /// MO_Old_ members repeat earlier labels. MO_Old_Lvr reads "LVR" like LVR, and MO_Old_Pwm
        /// reads "PWM" like PWM and QSO_Pwm, so three members share "PWM".
        /// </summary>
        [Description("CH Mode")]
        MO_Old_ChMode,
        [Description("DACC")]
        MO_Old_Dacc,
        [Description("LVR")]
        MO_Old_Lvr,
        [Description("OREGOP")]
        MO_Old_Oregop,
        [Description("PWM")]
        MO_Old_Pwm,
        [Description("Regulator")]
        MO_Old_Regulator,
        [Description("OLVN")]
        MO_Olvn,
        [Description("OLVP")]
        MO_Olvp,
        [Description("OPCC")]
        MO_OPCC,
        [Description("OPCCB")]
        MO_OPCCB,
        [Description("OPIRHC")]
        MO_OPIRHC,
        [Description("OSC Clamper")]
        MO_OscillatorClamper,
        [Description("Output Sink Current Option")]
        MO_OutputSinkCurrent,
        [Description("Package Test")]
        MO_PackageTestMode,
        [Description("Package Test Input")]
        MO_PackageTestModeInputPin,
        [Description("Package Test Output")]
        MO_PackageTestModeOutputPin,
        [Description("Pause/Resume")]
        MO_PauseResume,
        /// <summary>
        /// The PB0, PB1 and PB2 current settings are three separate members, not one member with an
        /// index. Their values are consecutive, so keeping them adjacent keeps the value for PB n
        /// equal to MO_PB0_OutputCurrent plus n.
        /// </summary>
        [Description("PB0 Drive / Sink Current")]
        MO_PB0_OutputCurrent,
        [Description("PB1 Drive / Sink Current")]
        MO_PB1_OutputCurrent,
        [Description("PB2 Drive / Sink Current")]
        MO_PB2_OutputCurrent,
        [Description("PB_VDD Source")]
        MO_PbVddSource,
        [Description("PP Buffer Option")]
        MO_PPBuffer,
        [Description("Program Checksum")]
        MO_ProgramChecksum,
        [Description("Protect")]
        MO_Protect,
        [Description("10-bit PWM Quality")]
        MO_Pseudo10bitPWM,
        [Description("PTR")]
        MO_Ptr,
        [Description("Pull-High Resistor")]
        MO_PullHighResistor,
        [Description("Pull-Low Resistor")]
        MO_PullLowResistor,
        [Description("Push-Pull Output Volume")]
        MO_PushPullOutputVolume,
        [Description("Push-Pull Ramp Up/Down Speed")]
        MO_PushPullRampUpDownSpeed,
        [Description("PWM2 Source")]
        MO_Pwm2Source,
        [Description("PWM Current")]
        MO_PwmCurrent,
        [Description("PWM-IO Frame Rate")]
        MO_PwmIoFrameRate,
        [Description("PWM Pseudo Bit")]
        MO_PwmPseudoBit,
        [Description("PWM Resolution")]
        MO_PwmResolution,
        [Description("PWM Sound Quality")]
        MO_PwmSoundQuality,
        /// <summary>
        /// MO_QCode_VoiceOutput shares "Voice Output" with the unprefixed VoiceOutput further down.
        /// </summary>
        [Description("Voice Output")]
        MO_QCode_VoiceOutput,
        /// <summary>
        /// RMOP and TRMOP each have four members with the same four suffixes in the same order. The
        /// matching TRMOP member therefore sits a fixed distance below its RMOP counterpart, as
        /// long as nothing is inserted between the two quartets.
        /// </summary>
        [Description("RMOP OBLCEN")]
        MO_RmopOblcen,
        [Description("RMOP OBLPCEN")]
        MO_RmopOblpcen,
        [Description("RMOP ORMPH")]
        MO_RmopOrmph,
        [Description("RMOP OUPPCEN")]
        MO_RmopOuppcen,
        [Description("RQ1L Duty(0~2)")]
        MO_RQ1LDuty,
        [Description("Sample Time")]
        MO_SampleTime,
        [Description("Scan Mode")]
        MO_ScanMode,
        [Description("Scan Setup Time")]
        MO_ScanSetupTime,
        [Description("SENS_OPT")]
        MO_SensOpt,
        [Description("SENS_SMTENB")]
        MO_SensSmtEnb,
        [Description("Slow-Green Mode")]
        MO_SlowGreenMode,
        [Description("Speaker")]
        MO_Speaker,
        [Description("SPI0_VDD Voltage")]
        MO_SPI0_VDD_Voltage,
        [Description("SPI0 Function")]
        MO_SPI0Function,
        [Description("SPI0 IO Mode")]
        MO_SPI0IOMode,
        [Description("SPI1 Data Access Mode")]
        MO_SPI1_DataAccessMode,
        [Description("SPI1 Function")]
        MO_SPI1Function,
        [Description("SPI1 IO Mode")]
        MO_SPI1IOMode,
        [Description("Startup Clock")]
        MO_StartupClock,
        [Description("Startup Time")]
        MO_StartUpTime,
        [Description("Timer0 Source")]
        MO_Timer0Source,
        [Description("Touch Anti-Interference")]
        MO_TouchAntiInterference,
        [Description("Touch-Key Detection")]
        MO_TouchKeyDetection,
        [Description("Touch-Key Wakeup")]
        MO_TouchWakeUp,
        [Description("Touch-Key Anti-Interference")]
        MO_TPNoScan,
        [Description("TRMOP OBLCEN")]
        MO_TrmopOblcen,
        [Description("TRMOP OBLPCEN")]
        MO_TrmopOblpcen,
        [Description("TRMOP ORMPH")]
        MO_TrmopOrmph,
        [Description("TRMOP OUPPCEN")]
        MO_TrmopOuppcen,
        [Description("T-Scan")]
        MO_Tscan,
        [Description("T-Scan Frequency")]
        MO_TScanFrequency,
        [Description("V_HRC Frequency")]
        MO_VHRCFrequency,
        [Description("VLCD Source")]
        MO_VlcdSource,
        [Description("Input High Voltage (VIH)")]
        MO_VoltageInputHighLevel,
        [Description("PB Input High Voltage (VIH)")]
        MO_VoltageInputHighLevelPB,
        [Description("Input Low Voltage (VIL)")]
        MO_VoltageInputLowLevel,
        [Description("PB Input Low Voltage (VIL)")]
        MO_VoltageInputLowLevelPB,
        [Description("Volume Control")]
        MO_VolumeControl,
        [Description("WDT Event")]
        MO_WdtEvent,
        [Description("WDT Time Base")]
        MO_WdtTimeBase,
        /// <summary>
        /// OscMode through Wdt form another unprefixed run placed between the MO_ and QSO_ groups.
        /// VoiceOutput here also begins with "Voice", so a name test with StartsWith("Voice") picks
        /// it up together with the voice members much further down.
        /// </summary>
        [Description("OSC Mode")]
        OscMode,
        [Description("VDD Voltage")]
        OscTrimVoltage,
        [Description("Read Output Data")]
        ReadOutputData,
        [Description("System Clock")]
        SystemClock,
        [Description("16-bit Timer")]
        Timer16bitMode,
        [Description("20-bit Timer")]
        Timer20bitMode,
        [Description("Voice Output")]
        VoiceOutput,
        [Description("WDT")]
        Wdt,
        /// <summary>
        /// Many QSO_ labels repeat labels from other groups. Examples are "Matrix Combination",
        /// "Mode-Switch", "Pause-Resume", "Table Random", "Motor Recover Time", "Audio Output to
        /// Buzzer" and "Pull-High Resistor"; the last is also shared with MO_PullHighResistor and
        /// Pin_PullHighResistor.
        /// </summary>
        [Description("1 KHz Output")]
        QSO_1khzOutput,
        [Description("Audio Output to Buzzer")]
        QSO_AudioOutputToBuzzer,
        [Description("Flash Dynamic (FD)")]
        QSO_FlashDynamic,
        [Description("Key Trigger")]
        QSO_KeyTrigger,
        [Description("Matrix Combination")]
        QSO_MatrixCombination,
        [Description("Matrix Gnd")]
        QSO_MatrixGnd,
        [Description("Mode-Switch")]
        QSO_ModeSwitch,
        [Description("Mode-Switch Input")]
        QSO_ModeSwitchInput,
        [Description("Motor Recover 1 Output Key")]
        QSO_Motor1Output,
        [Description("Motor Recover 1 Signal")]
        QSO_Motor1RecoveringSignal,
        [Description("Motor Recover 1 Input Key")]
        QSO_Motor1SensorInput,
        [Description("Motor Recover 2 Output Key")]
        QSO_Motor2Output,
        [Description("Motor Recover 2 Signal")]
        QSO_Motor2RecoveringSignal,
        [Description("Motor Recover 2 Input Key")]
        QSO_Motor2SensorInput,
        [Description("Motor-Recover 1")]
        QSO_MotorRecover1,
        [Description("Motor-Recover 2")]
        QSO_MotorRecover2,
        [Description("Motor Recover Time")]
        QSO_MotorRecoverTime,
        [Description("OKY1 Key")]
        QSO_Oky1Key,
        [Description("OKY1 Select")]
        QSO_Oky1Select,
        [Description("OKY2 Key")]
        QSO_Oky2Key,
        [Description("OKY2 Select")]
        QSO_Oky2Select,
        [Description("Pause-Resume")]
        QSO_PauseResume,
        [Description("Pause-Resume Input")]
        QSO_PauseResumeInput,
        /// <summary>
        /// The unsuffixed name maps to label number 1 and the _2nd name to number 2. For example,
        /// QSO_PopInterrupt reads "POP Interrupt 1" and QSO_PopInterrupt_2nd reads "POP Interrupt
        /// 2". The same pattern holds for the Power-On-Loop and Power-On-Play pairs below.
        /// </summary>
        [Description("POP Interrupt 1")]
        QSO_PopInterrupt,
        [Description("POP Interrupt 2")]
        QSO_PopInterrupt_2nd,
        [Description("Power-On-Loop 1")]
        QSO_PowerOnLoop,
        [Description("Power-On-Loop 2")]
        QSO_PowerOnLoop_2nd,
        [Description("Power-On-Play 1")]
        QSO_PowerOnPlay,
        [Description("Power-On-Play 2")]
        QSO_PowerOnPlay_2nd,
        [Description("Pull-High Resistor")]
        QSO_PullHighResistor,
        [Description("PWM")]
        QSO_Pwm,
        [Description("PWM Sound Quality")]
        QSO_PWM_Sound_Quality,
        [Description("Reset")]
        QSO_Reset,
        [Description("Table Random")]
        QSO_TableRandom,
        [Description("Test Mode")]
        QSO_TestMode,
        [Description("VDD Voltage")]
        QSO_Vdd,
        [Description("Volume Input High")]
        QSO_VolumeInputHigh,
        [Description("Volume Input Low")]
        QSO_VolumeInputLow,
        [Description("Volume Select")]
        QSO_VolumeSelect,
        [Description("Volume Input Key")]
        QSO_VolumeSelectInput,
        /// <summary>
        /// SPI_ is split into ACTION, RES, RESCVR, RESLED and RESREC sections. ACTION, RES and
        /// RESCVR each have a Decimal and a Hex member that both read "Section", while RESLED and
        /// RESREC have only a Decimal member.
        /// </summary>
        [Description("Format")]
        SPI_ACTION_FORMAT,
        [Description("File Color Order")]
        SPI_ACTION_FILE_COLOR_ORDER,
        [Description("Label")]
        SPI_ACTION_Label,
        [Description("Name")]
        SPI_ACTION_Name,
        [Description("Section")]
        SPI_ACTION_SectionDecimal,
        [Description("Section")]
        SPI_ACTION_SectionHex,
        [Description("Anti Copy")]
        SPI_AntiCopy,
        [Description("IC / SPI Flash Pairing")]
        SPI_FlashPairing,
        [Description("MIDI Channel")]
        SPI_MidiChannelCount,
        [Description("MIDI Output Sample Rate")]
        SPI_MidiOutputSampleRate,
        [Description("MIDI Pitch Shift Range")]
        SPI_MIDIPitchShiftRange,
        [Description("MIDI High Clock Frequency")]
        SPI_MidiSystemClock,
        [Description("N25Q Series Only")]
        SPI_N25QSeriesOnly,
        [Description("Alignment")]
        SPI_RES_Alignment,
        [Description("Rom Size")]
        SPI_RES_RomSize,
        [Description("Section")]
        SPI_RES_SectionDecimal,
        [Description("Section")]
        SPI_RES_SectionHex,
        [Description("Start Addr")]
        SPI_RES_StartAddr,
        [Description("Section")]
        SPI_RESCVR_SectionDecimal,
        [Description("Section")]
        SPI_RESCVR_SectionHex,
        [Description("VR Adapt")]
        SPI_RESCVR_VR_Adapt,
        [Description("Section")]
        SPI_RESLED_SectionDecimal,
        [Description("Section")]
        SPI_RESREC_SectionDecimal,
        [Description("MIDI Timbre")]
        SPI_TimbreAlgorithm,
        [Description("Action Frame Rate")]
        SPI_VioFrameRate,
        [Description("Action Time Base")]
        SPI_VioTimeBase,
        /// <summary>
        /// The Pin_ group is not contiguous: more Pin_ members follow after PinF_, PinNt_ and
        /// QSPin_. A range test between the first and last Pin_ values would also catch those other
        /// groups.
        /// </summary>
        [Description("Comparator Input")]
        Pin_ComparatorInput,
        [Description("Connect Type")]
        Pin_ConnectType,
        [Description("Constant Sink")]
        Pin_ConstantSink,
        [Description("Drive / Sink")]
        Pin_DriveSinkMargeColumn,
        [Description("FACTORB")]
        Pin_FactorB,
        [Description("Input Mode")]
        Pin_InputMode,
        /// <summary>
        /// Pin_InputMode and Pin_InputMode_NotHide share "Input Mode". The two differ only by name
        /// and value.
        /// </summary>
        [Description("Input Mode")]
        Pin_InputMode_NotHide,
        [Description("Large Drive")]
        Pin_LargeDrive,
        [Description("Large Sink")]
        Pin_LargeSink,
        [Description("Pin")]
        Pin_Name,
        [Description("")]
        Pin_NullSpace,
        [Description("Output Current")]
        Pin_OutputCurrent,
        [Description("Output Initial")]
        Pin_OutputInitial,
        [Description("Output Mode")]
        Pin_OutputMode,
        [Description("Wakeup")]
        Pin_PinWakeUp,
        [Description("Pull-High Resistor")]
        Pin_PullHighResistor,
        [Description("Output Initial")]
        Pin_QCode_OutputInitial,
        [Description("Register Pull-High")]
        Pin_RegisterPullHigh,
        [Description("Small Drive / Sink")]
        Pin_SmallDriveSink,
        [Description("Small Sink")]
        Pin_SmallSink,
        [Description("T-Scan")]
        Pin_Tscan,
        [Description("Type")]
        Pin_Type,
        [Description("Ultra Drive")]
        Pin_UltraDrive,
        [Description("Constant Sink")]
        PinF_ConstantSink,
        /// <summary>
        /// PinNt_ has its own labels for connect type, direction and similar fields, and PinF_ has
        /// one member. PinNt_ConnectType and Pin_ConnectType share "Connect Type", and
        /// PinF_ConstantSink and Pin_ConstantSink share "Constant Sink".
        /// </summary>
        [Description("Connect Type")]
        PinNt_ConnectType,
        [Description("Current")]
        PinNt_Current,
        [Description("Current Type")]
        PinNt_CurrentType,
        [Description("Direction")]
        PinNt_Direction,
        [Description("Initial")]
        PinNt_Initial,
        [Description("Input Type")]
        PinNt_InputType,
        [Description("Mode")]
        PinNt_Mode,
        [Description("Output Type")]
        PinNt_OutputType,
        [Description("Debounce")]
        QSPin_Debounce,
        [Description("Edge-Loop")]
        QSPin_EdgeLoop,
        [Description("Input Type")]
        QSPin_InputType,
        /// <summary>
        /// This label is just the word "as", and Pin_IoMode carries the same word. Wherever a label
        /// is shown alone, only those two letters appear.
        /// </summary>
        [Description("as")]
        QSPin_IoMode,
        [Description("Level-Sequential")]
        QSPin_LevelSequential,
        [Description("Loop-End")]
        QSPin_LoopEnd,
        [Description("Loop On/Off")]
        QSPin_LoopOnOff,
        [Description("Reset On/Off")]
        QSPin_OkyReset,
        [Description("Output Type")]
        QSPin_OutputType,
        [Description("Toggle On/Off")]
        QSPin_ToggleOnOff,
        [Description("Trigger Function")]
        QSPin_TriggerFunction,
        [Description("Trigger Mode")]
        QSPin_TriggerMode,
        /// <summary>
        /// The Pin_ group resumes here after the QSPin_ run. Pin_Debounce_2nd and
        /// Pin_TriggerMode_2nd are the only _2nd members in this run whose labels mention "2nd".
        /// </summary>
        [Description("Debounce")]
        Pin_Debounce,
        [Description("Debounce (2nd Mode)")]
        Pin_Debounce_2nd,
        [Description("Input Type")]
        Pin_InputType,
        [Description("as")]
        Pin_IoMode,
        [Description("Output Type")]
        Pin_OutputType,
        [Description("QIO Output Type")]
        Pin_QioOutputType,
        [Description("Reset")]
        Pin_Reset,
        [Description("Sink Current")]
        Pin_SinkCurrent,
        [Description("Trigger Function")]
        Pin_TriggerFunction,
        [Description("Trigger Mode")]
        Pin_TriggerMode,
        [Description("Trigger Mode (2nd Mode)")]
        Pin_TriggerMode_2nd,
        /// <summary>
        /// These names end in 2nd, but their labels, such as "IO1 Debounce" and "IO1 Trigger Mode",
        /// do not say which mode they belong to. PopInturrupt2nd reads "POP Interrupt", the same
        /// label as PopInterrupt.
        /// </summary>
        [Description("IO1 Debounce")]
        IO1Debounce2nd,
        [Description("IO1 Trigger Mode")]
        IO1TriggerMode2nd,
        [Description("IO2 Debounce")]
        IO2Debounce2nd,
        [Description("IO2 Trigger Mode")]
        IO2TriggerMode2nd,
        [Description("IO3 Debounce")]
        IO3Debounce2nd,
        [Description("IO3 Trigger Mode")]
        IO3TriggerMode2nd,
        [Description("IO4 Debounce")]
        IO4Debounce2nd,
        [Description("IO4 Trigger Mode")]
        IO4TriggerMode2nd,
        [Description("Mode-Switch Input as")]
        ModeSwitchAs,
        [Description("OKY1 Debounce")]
        Oky1Debounce2nd,
        [Description("OKY1 Trigger Mode")]
        Oky1TriggerMode2nd,
        [Description("OKY2 Debounce")]
        Oky2Debounce2nd,
        [Description("OKY2 Trigger Mode")]
        Oky2TriggerMode2nd,
        [Description("POP Interrupt")]
        PopInturrupt2nd,
        /// <summary>
        /// QSP2_LevelSequential reads "Level Sequential" without the hyphen that LevelSequential
        /// and QSPin_LevelSequential use. An exact string comparison treats it as a different
        /// label.
        /// </summary>
        [Description("Edge-Loop")]
        QSP2_EdgeLoop,
        [Description("Level Sequential")]
        QSP2_LevelSequential,
        [Description("Loop-End")]
        QSP2_LoopEnd,
        [Description("Loop On/Off")]
        QSP2_LoopOnOff,
        [Description("OKY Reset On/Off")]
        QSP2_OkyResetOnOff,
        [Description("Toggle On/Off")]
        QSP2_ToggleOnOff,
        [Description("Trigger Function")]
        QSP2_TriggerFunction,
        [Description("Trigger Mode")]
        QSP2_TriggerMode,
        /// <summary>
        /// Signal_Index reads "Sec", the same label as Sent_SectionId. Signal_Section reads
        /// "Section", which is also shared with many members in other groups.
        /// </summary>
        [Description("Sec")]
        Signal_Index,
        [Description("Jump Rom")]
        Signal_JumpRom,
        [Description("Length")]
        Signal_Length,
        [Description("Rom Size")]
        Signal_RomSize,
        [Description("Rom Size")]
        Signal_RomSizeInternal,
        [Description("Section")]
        Signal_Section,
        [Description("File Name")]
        MLD_FileName,
        /// <summary>
        /// MLD_JumpRom reads "Jump ROM" while Signal_JumpRom and VoiceJumpRom read "Jump Rom". An
        /// ordinal comparison counts these as different, and OrdinalIgnoreCase counts them as
        /// equal. MLD_FileName shares "File Name" with PI_FileName and VoiceFileName.
        /// </summary>
        [Description("Jump ROM")]
        MLD_JumpRom,
        [Description("MIDI File")]
        MLD_MidiFile,
        [Description("MIDI Tempo")]
        MLD_MidiTempo,
        [Description("MIDI Time")]
        MLD_MidiTime,
        [Description("Play Tempo")]
        MLD_PlayTempo,
        [Description("Play Tempo")]
        MLD_PlayTempoInternal,
        [Description("Rom Size")]
        MLD_RomSize,
        [Description("Rom Size")]
        MLD_RomSizeInternal,
        [Description("Section")]
        MLD_SectionDecimal,
        [Description("Section")]
        MLD_SectionHex,
        [Description("Section ID")]
        MLD_SectionId,
        /// <summary>
        /// The voice members are unprefixed names beginning with Voice. VoiceAlgorithm, VoiceSelect
        /// and VoiceOutput also begin with Voice but sit in earlier runs, so name order cannot mark
        /// where this run starts. VoiceVoiceAlgorithm reads "Algorithm", while VoiceAlgorithm reads
        /// "Voice Algorithm".
        /// </summary>
        [Description("Bandwidth")]
        VoiceBandwidth,
        [Description("Bit Rate")]
        VoiceBitRate,
        [Description("Factor")]
        VoiceFactor,
        [Description("Voice File")]
        VoiceFile,
        [Description("File Name")]
        VoiceFileName,
        [Description("Section")]
        VoiceIndexDecimal,
        [Description("Section")]
        VoiceIndexHex,
        [Description("Jump Rom")]
        VoiceJumpRom,
        [Description("Loop")]
        VoiceLoop,
        /// <summary>
        /// VoiceMark reads "Mark /QIO" and VoiceMarkQio reads "QIO". They are two members with two
        /// labels, not one.
        /// </summary>
        [Description("Mark /QIO")]
        VoiceMark,
        [Description("QIO")]
        VoiceMarkQio,
        /// <summary>
        /// VoiceMuteLength, MuteLength and MuteLengthInternal all read "Mute". VoiceMuteTime and
        /// MuteTime both read "Mute Time".
        /// </summary>
        [Description("Mute")]
        VoiceMuteLength,
        [Description("Mute Time")]
        VoiceMuteTime,
        [Description("Optimizer")]
        VoiceOptimizer,
        [Description("Rom Size")]
        VoiceOtpRomSize,
        [Description("Rom Size")]
        VoiceOtpRomSizeInternal,
        [Description("Play Speed")]
        VoicePlaySpeed,
        [Description("Rom Size")]
        VoiceRomSize,
        [Description("Rom Size")]
        VoiceRomSizeInternal,
        [Description("Section ID")]
        VoiceSectionId,
        [Description("SR")]
        VoiceSr,
        [Description("Test Jump Rom")]
        VoiceTestJumpRom,
        [Description("Voice Time")]
        VoiceTime,
        [Description("Algorithm")]
        VoiceVoiceAlgorithm,
        /// <summary>
        /// The mute members follow the voice run and use the same Decimal/Hex pairing for "Section"
        /// that the SPI_, MLD_ and voice members use.
        /// </summary>
        [Description("Section")]
        MuteIndexDecimal,
        [Description("Section")]
        MuteIndexHex,
        [Description("Mute")]
        MuteLength,
        [Description("Mute")]
        MuteLengthInternal,
        [Description("Play Speed")]
        MutePlaySpeed,
        [Description("Mute Time")]
        MuteTime,
        [Description("Env. Length")]
        Sent_EnvLength,
        [Description("Extension")]
        Sent_Extension,
        [Description("Invert")]
        Sent_Invert,
        /// <summary>
        /// "Sentence" is carried by five members: Sent_IoRange, Sent_IoRange_2nd, Sent_PopRange,
        /// Sent_PopRange_2nd and Sent_Sentence. Each _2nd member sits directly after its base
        /// member, one value higher.
        /// </summary>
        [Description("Sentence")]
        Sent_IoRange,
        [Description("Sentence")]
        Sent_IoRange_2nd,
        [Description("Jump Sentence")]
        Sent_JumpRange,
        [Description("Jump Sentence")]
        Sent_JumpRange_2nd,
        [Description("Length")]
        Sent_Length,
        [Description("Total Time")]
        Sent_Ny3CbTotalTime,
        [Description("O1")]
        Sent_O1,
        [Description("O2")]
        Sent_O2,
        [Description("O3")]
        Sent_O3,
        [Description("O4")]
        Sent_O4,
        [Description("O5")]
        Sent_O5,
        [Description("O6")]
        Sent_O6,
        [Description("OKY1")]
        Sent_Oky1,
        [Description("OKY2")]
        Sent_Oky2,
        [Description("Order")]
        Sent_Order,
        /// <summary>
        /// There are sixteen port members, PA0 through PD3: four letters with four digits each, in
        /// letter-then-digit order. Port letter L and digit d sit at Sent_PA0 + 4 × (L − 'A') + d;
        /// for example, PC2 is Sent_PA0 + 10, and this holds only while the block stays unbroken.
        /// </summary>
        [Description("PA0")]
        Sent_PA0,
        [Description("PA1")]
        Sent_PA1,
        [Description("PA2")]
        Sent_PA2,
        [Description("PA3")]
        Sent_PA3,
        [Description("PB0")]
        Sent_PB0,
        [Description("PB1")]
        Sent_PB1,
        [Description("PB2")]
        Sent_PB2,
        [Description("PB3")]
        Sent_PB3,
        [Description("PC0")]
        Sent_PC0,
        [Description("PC1")]
        Sent_PC1,
        [Description("PC2")]
        Sent_PC2,
        [Description("PC3")]
        Sent_PC3,
        [Description("PD0")]
        Sent_PD0,
        [Description("PD1")]
        Sent_PD1,
        [Description("PD2")]
        Sent_PD2,
        [Description("PD3")]
        Sent_PD3,
        [Description("Play Speed")]
        Sent_PlaySpeed,
        [Description("Play Speed")]
        Sent_PlaySpeedNy2Internal,
        [Description("Play Time / Number")]
        Sent_PlayTime,
        [Description("Sentence")]
        Sent_PopRange,
        [Description("Sentence")]
        Sent_PopRange_2nd,
        [Description("Section")]
        Sent_SectionDecimal,
        [Description("Section")]
        Sent_SectionHex,
        /// <summary>
        /// Sent_SectionId reads "Sec", while Sent_SectionText, Sent_SectionDecimal and
        /// Sent_SectionHex all read "Section".
        /// </summary>
        [Description("Sec")]
        Sent_SectionId,
        [Description("Section")]
        Sent_SectionText,
        [Description("Sentence")]
        Sent_Sentence,
        [Description("Step")]
        Sent_StepIndexDecimal,
        [Description("Step")]
        Sent_StepIndexHex,
        [Description("Tempo")]
        Sent_Tempo,
        [Description("Total Time")]
        Sent_TotalTime,
        /// <summary>
        /// These two labels are all lowercase, unlike the title-case labels elsewhere. Any code
        /// that compares labels case-sensitively has to match this exact text.
        /// </summary>
        [Description("trigger function range")]
        Sent_TriggerPinFunc,
        [Description("trigger function range")]
        Sent_TriggerPinFunc_2nd,
        [Description("Range")]
        Sent_TriggerPinRange,
        [Description("Range")]
        Sent_TriggerPinRange_2nd,
        /// <summary>
        /// None of the Misc_ members carries a DescriptionAttribute, so a reflection lookup for
        /// them finds no attribute and returns null.
        /// </summary>
        Misc_OKY1_MaxSentenceLength,
        Misc_OKY2_MaxSentenceLength,
        Misc_MaxStepCount,
        Misc_MuteSectionSubTitle,
        Misc_SectionSubTitle,
        Misc_VoiceSectionSubTitle,
        /// <summary>
        /// The QTMx_ block has 24 members and no attributes: each of Io3, Io4 and Vdd paired with
        /// each of Io1, Io2, Oky1 and Oky2, first with _2nd and then without. Both halves use the
        /// same order, so every plain member sits exactly 12 above its _2nd twin; for example,
        /// QTMx_2nd_Io3_Io1 + 12 = QTMx_Io3_Io1.
        /// </summary>
        QTMx_2nd_Io3_Io1,
        QTMx_2nd_Io3_Io2,
        QTMx_2nd_Io3_Oky1,
        QTMx_2nd_Io3_Oky2,
        QTMx_2nd_Io4_Io1,
        QTMx_2nd_Io4_Io2,
        QTMx_2nd_Io4_Oky1,
        QTMx_2nd_Io4_Oky2,
        QTMx_2nd_Vdd_Io1,
        QTMx_2nd_Vdd_Io2,
        QTMx_2nd_Vdd_Oky1,
        QTMx_2nd_Vdd_Oky2,
        QTMx_Io3_Io1,
        QTMx_Io3_Io2,
        QTMx_Io3_Oky1,
        QTMx_Io3_Oky2,
        QTMx_Io4_Io1,
        QTMx_Io4_Io2,
        QTMx_Io4_Oky1,
        QTMx_Io4_Oky2,
        QTMx_Vdd_Io1,
        QTMx_Vdd_Io2,
        QTMx_Vdd_Oky1,
        QTMx_Vdd_Oky2,
        /// <summary>
        /// The TPT_ pair ends the type. Appending new members after TPT_Tone2Patch is the only
        /// change that keeps every existing value, and it needs a comma added after that member.
        /// </summary>
        [Description("Tone1 Patch")]
        TPT_Tone1Patch,
        [Description("Tone2 Patch")]
        TPT_Tone2Patch
    }
}
