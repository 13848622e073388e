using System;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;


namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Every member takes its label from the Description attribute above it, and code reads that
    /// label by reflection. The label is the text shown on option screens and written into binary
    /// file headers, so changing a label changes both. No member sets an explicit value, so values
    /// are implicit and run upward from zero in declaration order: Voltage is 0, ToggleOnOff is 1,
    /// and PWM, the nineteenth member, is 18. Inserting, removing or reordering any member shifts
    /// the number of every member after it. Anything that stores or compares these settings by
    /// number stops matching after such a change, so add new members only at the end.
    /// </summary>
    public enum OptionItem
    {
        /// <summary>
        /// This is the first member and therefore value 0, which is also what default(OptionItem)
        /// returns. An unset OptionItem field reads as Voltage, not as "no option".
        /// </summary>
        [Description("VDD Voltage")]
        Voltage,
        [Description("Toggle On/Off")]
        ToggleOnOff,
        [Description("Toggle Key")]
        ToggleOnOffKey,
        /// <summary>
        /// The numbered variants that follow (1 and 2) are separate members with their own labels.
        /// Code that handles every toggle has to list each one, because nothing in the enum links a
        /// variant to its base member.
        /// </summary>
        [Description("Toggle On/Off 1")]
        ToggleOnOff1,
        [Description("Toggle Key 1")]
        ToggleOnOff1Key,
        [Description("Toggle On/Off 2")]
        ToggleOnOff2,
        [Description("Toggle Key 2")]
        ToggleOnOff2Key,
        [Description("Power-On-Play")]
        PowerOnPlay,
        [Description("POP at Mode-Switch")]
        PowerOnPlay_2nd,
        [Description("Power-On-Loop")]
        PowerOnLoop,
        /// <summary>
        /// POPInterrupt and POPInterrupt_2nd share the label "POP Interrupt". A lookup from label
        /// back to member can't tell them apart and returns whichever one it meets first. This
        /// holds for every _2nd member below whose label matches its base member.
        /// </summary>
        [Description("POP Interrupt")]
        POPInterrupt,
        [Description("POP Interrupt")]
        POPInterrupt_2nd,
        [Description("Mode-Switch")]
        ModeSwitch,
        [Description("Mode-Switch Input")]
        ModeSwitchKey,
        [Description("Pause-Resume")]
        PauseResume,
        [Description("Table Random")]
        TableRandom,
        [Description("2-Key Priority")]
        TwoKeyPriority,
        [Description("Internal Feedback")]
        InternalFeedback,
        /// <summary>
        /// "PWM" is also the label of QSpeech_PWM and Nyasm_PWM further down, so the label alone
        /// doesn't identify which of the three options was meant.
        /// </summary>
        [Description("PWM")]
        PWM,
        [Description("BUZEN")]
        BUZEN,
        /// <summary>
        /// "LVR" is shared with Nyasm_LVR. Use the member, not its label, to tell them apart.
        /// </summary>
        [Description("LVR")]
        LVR,
        [Description("Anti-Noise Debounce")]
        AntiNoise,
        [Description("Voice Algorithm")]
        VoiceAlgorithm,
        [Description("Special SC")]
        SpecialSc,
        [Description("SC Input")]
        SpecialScKey,
        [Description("Motor-Recover")]
        MotorRecover,
        [Description("Motor Output")]
        MotorRecoverOutputKey,
        [Description("Sensor Input")]
        MotorRecoverInputKey,
        [Description("Recovering Signal")]
        MotorRecoverSignal,
        [Description("Motor Recover Time")]
        MotorRecoverTime,
        [Description("Motor-Recover 1")]
        MotorRecover1,
        [Description("Motor Output 1")]
        MotorRecover1OutputKey,
        [Description("Sensor Input 1")]
        MotorRecover1InputKey,
        [Description("Recovering Signal 1")]
        MotorRecover1Signal,
        [Description("Motor-Recover 2")]
        MotorRecover2,
        [Description("Motor Output 2")]
        MotorRecover2OutputKey,
        [Description("Sensor Input 2")]
        MotorRecover2InputKey,
        [Description("Recovering Signal 2")]
        MotorRecover2Signal,
        [Description("PWM On/Off")]
        PwmToggleOnOff,
        [Description("PWM On/Off Key")]
        PwmToggleOnOffKey,
        [Description("Play_End")]
        PwmPlayEndReset,
        /// <summary>
        /// EL, UH and RI are labelled "Trigger Mode1" to "Trigger Mode3". The _2nd copies and the
        /// QSpeech_ copies use the same three labels, so nine members share three labels.
        /// </summary>
        [Description("Trigger Mode1")]
        EL,
        [Description("Trigger Mode2")]
        UH,
        [Description("Trigger Mode3")]
        RI,
        [Description("Trigger Mode1")]
        EL_2nd,
        [Description("Trigger Mode2")]
        UH_2nd,
        [Description("Trigger Mode3")]
        RI_2nd,
        /// <summary>
        /// "I/O" is shared with QSpeech_PinIOMode.
        /// </summary>
        [Description("I/O")]
        PinIOMode,
        /// <summary>
        /// Debounce, Debounce_2nd and QSpeech_Debounce all carry the label "Debounce".
        /// </summary>
        [Description("Debounce")]
        Debounce,
        [Description("Debounce")]
        Debounce_2nd,
        [Description("Input Type")]
        PinInputType,
        [Description("Output Type")]
        PinOutputType,
        [Description("Trigger Function")]
        TriggerFunction,
        [Description("Reset On/Off")]
        Reset,
        [Description("Sink Current")]
        SinkCurrent,
        [Description("Push-Pull Output Volume")]
        PushPullOutputVolume,
        /// <summary>
        /// The label names OKY1 even though the member name has no number. Code that searches by
        /// label has to use the label text as written here.
        /// </summary>
        [Description("OKY1 Sentence")]
        OKYSentence,
        [Description("Noise Trigger")]
        NoiseTrigger,
        [Description("Output Current")]
        OutputCurrent,
        [Description("Edge-Loop")]
        EdgeLoop,
        [Description("Edge-Loop 1")]
        EdgeLoop1,
        [Description("Edge-Loop 2")]
        EdgeLoop2,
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
        [Description("PinType")]
        PinType,
        [Description("Output Initial")]
        OutputInitial,
        [Description("Ir Carry")]
        IrCarry,
        [Description("Ir Frequency")]
        IrFrequency,
        [Description("IR Current")]
        IrTxCurrent,
        [Description("External Reset")]
        ExternalReset,
        [Description("Watchdog")]
        WDT,
        [Description("WDT Event")]
        WDTEvent,
        [Description("WDT Time Base")]
        WDTTimeBase,
        [Description("Pull-High Resistor")]
        PullHighResistor,
        [Description("Inst. Cycle")]
        OscillatorClock,
        [Description("Oscillator")]
        Oscillator,
        [Description("Channel Mode 0")]
        ChannelMode0,
        [Description("Channel Mode 1")]
        ChannelMode1,
        [Description("Channel Mode 2")]
        ChannelMode2,
        [Description("Channel Mode 3")]
        ChannelMode3,
        [Description("Channel 1")]
        Channel1,
        [Description("Channel 2")]
        Channel2,
        [Description("Channel 3")]
        Channel3,
        [Description("Large Sink")]
        LargeSink,
        [Description("Constant Sink")]
        ConstantSink,
        [Description("Comparator Input")]
        ComparatorInput,
        [Description("Voice Output")]
        VoiceOutput,
        [Description("High Oscillator Frequency")]
        HighOscillatorFrequency,
        [Description("Low Oscillator Frequency")]
        LowOscillatorFrequency,
        [Description("Frequency")]
        Frequency,
        [Description("Internal Frequency")]
        InternalFrequency,
        [Description("Instruction Clock")]
        InstructionClock,
        [Description("Time0 source")]
        Timer0Source,
        [Description("Startup Time")]
        StartUpTime,
        [Description("Noise Filter (High_EFT)")]
        NoiseFilter,
        [Description("LVR Setting")]
        LvrSetting,
        [Description("T-Scan")]
        TScan,
        /// <summary>
        /// The label text here, leading space included, is exactly what a reflection read returns.
        /// A lookup that compares labels exactly has to match it character for character.
        /// </summary>
        [Description(" Toggle On/Off & OKY Sentence seq")]
        ToggleOnOff_OKYSentenceSequential,
        [Description("OKY Sentence seq")]
        OKYSentenceSequential,
        [Description("Alarm/Snooze")]
        Alarm_Snooze,
        [Description("Alarm Input")]
        AlarmInput,
        [Description("Alarm IO1 Loop")]
        AlarmLoop,
        [Description("Voice-Select 1")]
        VoiceSelect1,
        [Description("Voice-Select 2")]
        VoiceSelect2,
        [Description("Tone1 Patch Setting")]
        Tone1PatchSetting,
        [Description("Tone2 Patch Setting")]
        Tone2PatchSetting,
        [Description("Tone1 Special Env. Length")]
        Tone1EnvelopeLength,
        [Description("Tone2 Special Env. Length")]
        Tone2EnvelopeLength,
        /// <summary>
        /// The label differs entirely from the member name. Search by the member, not by a label
        /// guessed from the name.
        /// </summary>
        [Description("2nd/1st OKY")]
        SecondaryInput,
        [Description("Level-Sequential")]
        LevelSequential,
        [Description("Level-Sequential 1")]
        LevelSequential1,
        [Description("Level-Sequential 2")]
        LevelSequential2,
        [Description("Level-Stop")]
        LevelStop,
        [Description("Matrix Combination")]
        MatrixCombination,
        [Description("Power-On-Sentence")]
        PowerOnSentence,
        [Description("STB Function")]
        StbFunction,
        [Description("STB Function Key Pressed")]
        StbFunctionKeyPressed,
        [Description("Sample Time")]
        SampleTime,
        [Description("Frame Rate")]
        FrameRate,
        [Description("Touch-Key Detection")]
        TouchKeyDetection,
        [Description("Scan Mode")]
        ScanMode,
        [Description("Touch-Key Wakeup")]
        TouchWakeUp,
        [Description("Slow-Green Mode")]
        SlowGreenMode,
        [Description("Base Time 1")]
        BaseTime1,
        [Description("Base Time 2")]
        BaseTime2,
        [Description("Touch-Key Anti-Interference")]
        TouchKeyAntiInterference,
        [Description("Startup Clock")]
        StartupClock,
        [Description("EX_CKI0 to Inst. Clock")]
        ExternalClockToInstClock,
        [Description("Read Output Data")]
        ReadOutputData,
        [Description("16-bit Timer")]
        Timer16bitMode,
        [Description("20-bit Timer")]
        Timer20bitMode,
        [Description("E_LXT Backup Control")]
        ElxtBackupControl,
        [Description("Timbre")]
        TimbreAlgorithm,
        /// <summary>
        /// The label is "Channel", the same word that starts Channel1 to Channel3's labels, but
        /// this member is ChannelCount. Don't infer the member from the label.
        /// </summary>
        [Description("Channel")]
        ChannelCount,
        [Description("Hysteresis Level")]
        HysteresisLevel,
        [Description("PWM-IO Frame Rate")]
        PwmIoFrameRate,
        [Description("Drive Current")]
        DriveCurrent,
        [Description("LVD")]
        LVD,
        [Description("RX Distance")]
        IrRxDistance,
        [Description("T-Scan Frequency")]
        TScanFrequency,
        [Description("LCD")]
        Lcd,
        [Description("LED")]
        Led,
        [Description("LCD Bias")]
        LcdBias,
        [Description("LCD Regulator")]
        LcdRegulator,
        [Description("LCD Charge Pump")]
        LcdChargePump,
        [Description("LCD/LED Duty")]
        LcdDuty,
        [Description("Connect Type")]
        Connect,
        [Description("LCD Connect Type")]
        LcdConnect,
        [Description("SPI")]
        Spi,
        [Description("RFC")]
        Rfc,
        [Description("ADC")]
        Adc,
        /// <summary>
        /// Interrupt and INT (declared further down) both carry the label "INT". A label lookup
        /// can't separate them.
        /// </summary>
        [Description("INT")]
        Interrupt,
        [Description("Key Strobe")]
        KeyStrobe,
        [Description("Segment")]
        Segment,
        [Description("Interrupt Input Type")]
        InterruptInputType,
        [Description("Reset Input Type")]
        ResetInputType,
        [Description("Patch Percentage")]
        PatchPercentage,
        [Description("FT Mode")]
        FinalTestMode,
        [Description("PB_VDD Source")]
        VDDSource,
        [Description("PWM Output Pin")]
        PwmOutputPin,
        [Description("PWM2 Output Pin")]
        Pwm2OutputPin,
        [Description("PWM3 Output Pin")]
        Pwm3OutputPin,
        [Description("PWM4 Output Pin")]
        Pwm4OutputPin,
        [Description("PWM5 Output Pin")]
        Pwm5OutputPin,
        [Description("Buzzer Output Pin")]
        BuzzerOutputPin,
        [Description("Input High Voltage (VIH)")]
        VoltageInputHighLevel,
        [Description("Input Low Voltage (VIL)")]
        VoltageInputLowLevel,
        [Description("PB Input High Voltage (VIH)")]
        PBVoltageInputHighLevel,
        [Description("PB Input Low Voltage (VIL)")]
        PBVoltageInputLowLevel,
        [Description("Time Base")]
        TimeBase,
        [Description("VR RAM Saving")]
        CyberonVoiceRecognitionRAMSaving,
        [Description("Cyberon Voice Recognition File Checksum")]
        CyberonVoiceRecognitionFileChecksum,
        [Description("Cyberon Voice Recognition File User")]
        CyberonVoiceRecognitionFileUser,
        [Description("INT Input Pin")]
        IntInputPin,
        [Description("INT1 Input Pin")]
        Int1InputPin,
        [Description("INT2 Input Pin")]
        Int2InputPin,
        /// <summary>
        /// This member shares its label "INT" with Interrupt above. The two are different values.
        /// </summary>
        [Description("INT")]
        INT,
        [Description("VR Adapt")]
        CyberonVoiceRecognitionAdapt,
        [Description("E_LXT Load Capacitance")]
        ElxtLoadCapacitance,
        [Description("Large Drive")]
        LargeDrive,
        [Description("Output Voltage (Vout)")]
        OutputVoltage,
        [Description("UVLO (2.8V)")]
        UVLO,
        [Description("Alignment")]
        Alignment,
        /// <summary>
        /// This member is listed with the other option labels like any setting, even though its
        /// label reads as a format flag.
        /// </summary>
        [Description("Is Past Bin File Format")]
        IsPastBinFileFormat,
        [Description("Pull-Low Resistor")]
        PullLowResistor,
        [Description("Calibration Time (Auto-Judge / Enforce / Slow Mode)")]
        CalibrationTime,
        [Description("Touch-Key")]
        TouchKey,
        [Description("Output Level")]
        OutputLevel,
        [Description("Difference Count")]
        DifferenceCount,
        [Description("Command Transmission Mode")]
        CommandTransmissionMode,
        [Description("Selected Code")]
        SelectedCode,
        [Description("Output Mode")]
        OutputMode,
        [Description("Package Test")]
        PackageTest,
        [Description("Package Test Input")]
        PackageTestInputPin,
        [Description("Package Test Output")]
        PackageTestOutputPin,
        [Description("Small Sink")]
        SmallSink,
        [Description("High IRC Frequency Divider")]
        HighIRCFrequencyDivider,
        [Description("Pin Wakeup")]
        PinWakeUp,
        [Description("Input Voltage Schmitt Trigger")]
        InputVoltageSchmittTrigger,
        [Description("Input Voltage (VIH/VIL)")]
        VoltageInputLevel,
        [Description("Scan Setup Time")]
        ScanSetupTime,
        [Description("Key Number")]
        KeyNumber,
        [Description("EEPROM Write Mode")]
        EEPROMWriteMode,
        [Description("EEPROM Write Timeout")]
        EEPROMWriteTimeout,
        [Description("EEPROM Timeout Period")]
        EEPROMTimeoutPeriod,
        [Description("EEPROM Overwrite")]
        EEPROMOverwrite,
        [Description("Has QIO")]
        HasQio,
        [Description("Has Silence")]
        HasSilence,
        [Description("NFC")]
        Nfc,
        [Description("NFC Monitor")]
        NfcMonitor,
        [Description("EX_CKI Input Pin")]
        ExternalClockInputPin,
        [Description("EX_CKI1 Input Pin")]
        ExternalClock1InputPin,
        [Description("EX_CKI2 Input Pin")]
        ExternalClock2InputPin,
        [Description("EX_CKI")]
        ExternalClock,
        [Description("Loop")]
        PlayLoop,
        [Description("MIDI Pitch Shift Range")]
        MIDIPitchShiftRange,
        [Description("IR Drive Method")]
        IRDriveMethod,
        [Description("VLCD Source")]
        VlcdSource,
        [Description("LVD Selection")]
        LVDSelection,
        [Description("PWM Resolution")]
        PWMResolution,
        [Description("PWM Number")]
        PWM_Number,
        [Description("BUZEN Number")]
        BUZEN_Number,
        [Description("INT Number")]
        INT_Number,
        [Description("EX_CKI Input Number")]
        ExternalClockInput_Number,
        [Description("Ultra Sink")]
        UltraSink,
        [Description("Register Pull-High")]
        RegisterPullHigh,
        [Description("LVR(Halt Mode)")]
        LVRHaltMode,
        [Description("IR")]
        IR,
        [Description("IR Number")]
        IR_Number,
        [Description("IR Output Pin")]
        IROutputPin,
        [Description("VREFH")]
        VREFH,
        [Description("VREFH Number")]
        VREFH_Number,
        [Description("VREFH Input Pin")]
        VREFHInputPin,
        [Description("IRAM")]
        IRAM,
        [Description("SPI0 Function")]
        SPI0Function,
        [Description("SPI1 Function")]
        SPI1Function,
        [Description("SPI0 IO Mode")]
        SPI0IOMode,
        [Description("SPI1 IO Mode")]
        SPI1IOMode,
        [Description("V_HRC Frequency")]
        VHRCFrequency,
        [Description("Speaker")]
        Speaker,
        [Description("PWM Sound Quality")]
        PWMSoundQuality,
        [Description("Mark")]
        Mark,
        [Description("Volume Control")]
        VolumeControl,
        [Description("10-bit PWM Quality")]
        Bit10PWMQuality,
        [Description("Audio Output to Buzzer")]
        AudioOutputToBuzzer,
        [Description("Scale Table Information")]
        ScaleTableInformation,
        [Description("Format")]
        LEDStripFormat,
        [Description("File Color Order")]
        LEDStripFileColorOrder,
        [Description("Padding")]
        Padding,
        [Description("One-Wire")]
        OneWire,
        [Description("One-Wire Input")]
        OneWireKey,
        [Description("UART TX")]
        UART_TX,
        [Description("UART TX Number")]
        UART_TX_Number,
        [Description("UART TX Output Pin")]
        UART_TX_OutputPin,
        [Description("UART RX")]
        UART_RX,
        [Description("UART RX Number")]
        UART_RX_Number,
        [Description("UART RX Input Pin")]
        UART_RX_InputPin,
        [Description("IIC SDA")]
        IIC_SDA,
        [Description("IIC SDA Number")]
        IIC_SDA_Number,
        [Description("IIC SDA Pin")]
        IIC_SDA_Pin,
        [Description("IIC SCL")]
        IIC_SCL,
        [Description("IIC SCL Number")]
        IIC_SCL_Number,
        [Description("IIC SCL Pin")]
        IIC_SCL_Pin,
        [Description("E_XT Backup Control")]
        ExtBackupControl,
        [Description("E_XT Load Capacitance")]
        ExtLoadCapacitance,
        [Description("Super Sink")]
        SuperSink,
        [Description("Ultra Drive")]
        UltraDrive,
        [Description("Small Drive")]
        SmallDrive,
        [Description("Buzzer Bar Output Pin")]
        BuzzerBarOutputPin,
        [Description("CCP P1A")]
        CCP_P1A,
        [Description("CCP P1B")]
        CCP_P1B,
        [Description("CCP P1C")]
        CCP_P1C,
        [Description("CCP P1D")]
        CCP_P1D,
        [Description("CCP P2A")]
        CCP_P2A,
        [Description("CCP P2B")]
        CCP_P2B,
        [Description("CCP P2C")]
        CCP_P2C,
        [Description("CCP P2D")]
        CCP_P2D,
        [Description("CCP P3A")]
        CCP_P3A,
        [Description("CCP P3B")]
        CCP_P3B,
        [Description("CCP P1A Number")]
        CCP_P1A_Number,
        [Description("CCP P1B Number")]
        CCP_P1B_Number,
        [Description("CCP P1C Number")]
        CCP_P1C_Number,
        [Description("CCP P1D Number")]
        CCP_P1D_Number,
        [Description("CCP P2A Number")]
        CCP_P2A_Number,
        [Description("CCP P2B Number")]
        CCP_P2B_Number,
        [Description("CCP P2C Number")]
        CCP_P2C_Number,
        [Description("CCP P2D Number")]
        CCP_P2D_Number,
        [Description("CCP P3A Number")]
        CCP_P3A_Number,
        [Description("CCP P3B Number")]
        CCP_P3B_Number,
        [Description("CCP P1A Pin")]
        CCP_P1A_Pin,
        [Description("CCP P1B Pin")]
        CCP_P1B_Pin,
        [Description("CCP P1C Pin")]
        CCP_P1C_Pin,
        [Description("CCP P1D Pin")]
        CCP_P1D_Pin,
        [Description("CCP P2A Pin")]
        CCP_P2A_Pin,
        [Description("CCP P2B Pin")]
        CCP_P2B_Pin,
        [Description("CCP P2C Pin")]
        CCP_P2C_Pin,
        [Description("CCP P2D Pin")]
        CCP_P2D_Pin,
        [Description("CCP P3A Pin")]
        CCP_P3A_Pin,
        [Description("CCP P3B Pin")]
        CCP_P3B_Pin,
        [Description("OPA Pin")]
        OPA,
        [Description("CCP")]
        CCP,
        [Description("PWM2 Source")]
        PWM2Source,
        [Description("Touch Anti-Interference")]
        TouchAntiInterference,
        /// <summary>
        /// Range, Range_2nd, Range_StepTableType and Range_StepTableType_2nd all carry the label
        /// "Range". Only the member distinguishes the step-table variants from the plain ones.
        /// </summary>
        [Description("Range")]
        Range,
        [Description("Range")]
        Range_2nd,
        [Description("Range")]
        Range_StepTableType,
        [Description("Range")]
        Range_StepTableType_2nd,
        /// <summary>
        /// The POP Sentence and Jump Sentence groups below each come as a base member, a _2nd copy,
        /// and StepTableType versions of both. The pairs share identical labels.
        /// </summary>
        [Description("POP Sentence")]
        POP_Sentence,
        [Description("POP Sentence")]
        POP_Sentence_2nd,
        [Description("POP Sentence StepTable Type")]
        POP_Sentence_StepTableType,
        [Description("POP Sentence StepTable Type")]
        POP_Sentence_StepTableType_2nd,
        [Description("Jump Sentence")]
        Jump_Sentence,
        [Description("Jump Sentence")]
        Jump_Sentence_2nd,
        [Description("Jump Sentence StepTable Type")]
        Jump_Sentence_StepTableType,
        [Description("Jump Sentence StepTable Type")]
        Jump_Sentence_StepTableType_2nd,
        /// <summary>
        /// The matrix sentence members come in four blocks of ten: base, _2nd, StepTableType and
        /// StepTableType_2nd. They keep the same source/target order in every block. Adding a pair
        /// to one block without the others breaks the parallel layout that code indexing across the
        /// blocks may rely on.
        /// </summary>
        [Description("VDD to IO1 Sentence")]
        Matrix_VDD_IO1_Sentence,
        [Description("VDD to IO2 Sentence")]
        Matrix_VDD_IO2_Sentence,
        [Description("IO3 to OKY1 Sentence")]
        Matrix_IO3_OKY1_Sentence,
        [Description("IO3 to OKY2 Sentence")]
        Matrix_IO3_OKY2_Sentence,
        [Description("IO3 to IO1 Sentence")]
        Matrix_IO3_IO1_Sentence,
        [Description("IO3 to IO2 Sentence")]
        Matrix_IO3_IO2_Sentence,
        [Description("IO4 to OKY1 Sentence")]
        Matrix_IO4_OKY1_Sentence,
        [Description("IO4 to OKY2 Sentence")]
        Matrix_IO4_OKY2_Sentence,
        [Description("IO4 to IO1 Sentence")]
        Matrix_IO4_IO1_Sentence,
        [Description("IO4 to IO2 Sentence")]
        Matrix_IO4_IO2_Sentence,
        /// <summary>
        /// The _2nd block repeats the labels of the block above word for word.
        /// </summary>
        [Description("VDD to IO1 Sentence")]
        Matrix_VDD_IO1_Sentence_2nd,
        [Description("VDD to IO2 Sentence")]
        Matrix_VDD_IO2_Sentence_2nd,
        [Description("IO3 to OKY1 Sentence")]
        Matrix_IO3_OKY1_Sentence_2nd,
        [Description("IO3 to OKY2 Sentence")]
        Matrix_IO3_OKY2_Sentence_2nd,
        [Description("IO3 to IO1 Sentence")]
        Matrix_IO3_IO1_Sentence_2nd,
        [Description("IO3 to IO2 Sentence")]
        Matrix_IO3_IO2_Sentence_2nd,
        [Description("IO4 to OKY1 Sentence")]
        Matrix_IO4_OKY1_Sentence_2nd,
        [Description("IO4 to OKY2 Sentence")]
        Matrix_IO4_OKY2_Sentence_2nd,
        [Description("IO4 to IO1 Sentence")]
        Matrix_IO4_IO1_Sentence_2nd,
        [Description("IO4 to IO2 Sentence")]
        Matrix_IO4_IO2_Sentence_2nd,
        [Description("VDD to IO1 Sentence StepTable Type")]
        Matrix_VDD_IO1_Sentence_StepTableType,
        [Description("VDD to IO2 Sentence StepTable Type")]
        Matrix_VDD_IO2_Sentence_StepTableType,
        [Description("IO3 to OKY1 Sentence StepTable Type")]
        Matrix_IO3_OKY1_Sentence_StepTableType,
        [Description("IO3 to OKY2 Sentence StepTable Type")]
        Matrix_IO3_OKY2_Sentence_StepTableType,
        [Description("IO3 to IO1 Sentence StepTable Type")]
        Matrix_IO3_IO1_Sentence_StepTableType,
        [Description("IO3 to IO2 Sentence StepTable Type")]
        Matrix_IO3_IO2_Sentence_StepTableType,
        [Description("IO4 to OKY1 Sentence StepTable Type")]
        Matrix_IO4_OKY1_Sentence_StepTableType,
        [Description("IO4 to OKY2 Sentence StepTable Type")]
        Matrix_IO4_OKY2_Sentence_StepTableType,
        [Description("IO4 to IO1 Sentence StepTable Type")]
        Matrix_IO4_IO1_Sentence_StepTableType,
        [Description("IO4 to IO2 Sentence StepTable Type")]
        Matrix_IO4_IO2_Sentence_StepTableType,
        [Description("VDD to IO1 Sentence StepTable Type")]
        Matrix_VDD_IO1_Sentence_StepTableType_2nd,
        [Description("VDD to IO2 Sentence StepTable Type")]
        Matrix_VDD_IO2_Sentence_StepTableType_2nd,
        [Description("IO3 to OKY1 Sentence StepTable Type")]
        Matrix_IO3_OKY1_Sentence_StepTableType_2nd,
        [Description("IO3 to OKY2 Sentence StepTable Type")]
        Matrix_IO3_OKY2_Sentence_StepTableType_2nd,
        [Description("IO3 to IO1 Sentence StepTable Type")]
        Matrix_IO3_IO1_Sentence_StepTableType_2nd,
        [Description("IO3 to IO2 Sentence StepTable Type")]
        Matrix_IO3_IO2_Sentence_StepTableType_2nd,
        [Description("IO4 to OKY1 Sentence StepTable Type")]
        Matrix_IO4_OKY1_Sentence_StepTableType_2nd,
        [Description("IO4 to OKY2 Sentence StepTable Type")]
        Matrix_IO4_OKY2_Sentence_StepTableType_2nd,
        [Description("IO4 to IO1 Sentence StepTable Type")]
        Matrix_IO4_IO1_Sentence_StepTableType_2nd,
        [Description("IO4 to IO2 Sentence StepTable Type")]
        Matrix_IO4_IO2_Sentence_StepTableType_2nd,
        [Description("Tool Name")]
        ToolName,
        [Description("Recommended IC")]
        RecommendedIC,
        [Description("Used Rom")]
        UsedRom,
        /// <summary>
        /// UsedRom and ExpandUsedRom both show "Used Rom".
        /// </summary>
        [Description("Used Rom")]
        ExpandUsedRom,
        [Description("Recommended IC Used Rom")]
        RecommendedUsedRom,
        [Description("Max Step Count")]
        MaxStepCount,
        [Description("Max Voice Section Count")]
        MaxVoiceSectionCount,
        [Description("Max Mute Section Count")]
        MaxMuteSectionCount,
        [Description("Max Signal Section Count")]
        MaxSignalSectionCount,
        [Description("Max Sentence Count")]
        MaxSentenceCount,
        [Description("File Checksum")]
        FileChecksum,
        [Description("Program Checksum")]
        ProgramChecksum,
        [Description("Mask Body Id")]
        MaskBodyId,
        [Description("Contain Application")]
        ContainApplication,
        [Description("Support Read Code Checksum")]
        SupportReadCodeChecksum,
        [Description("Support Program Checksum")]
        SupportProgramChecksum,
        [Description("SPI0_VDD Voltage")]
        SPI0VDDVoltage,
        [Description("LVR Level")]
        LvrLevel,
        [Description("Support SPI Flash Pack Bin File")]
        SupportSPIFlashPackBinFile,
        [Description("Anti Copy")]
        AntiCopy,
        [Description("N25Q Series Only")]
        N25QSeriesOnly,
        [Description("IC / SPI Flash Pairing")]
        FlashPairing,
        [Description("PWM Anti-Noise parameter")]
        PWMAntiNoise,
        [Description("Support EEPROM Pack Bin File")]
        SupportEEPROMPackBinFile,
        [Description("Core / SPI Flash Voltage")]
        CoreSPIFlashVoltage,
        [Description("Tool Version Limit")]
        ToolVersionLimit,
        [Description("Midi Decode Define")]
        MidiProgramDecodeDefine,
        [Description("Resources Information")]
        ResourcesInformation,
        [Description("Embedded Flash")]
        IsEmbeddedFlash,
        [Description("Embedded Flash User Defined Data Start Address")]
        EmbeddedFlashUserDefinedDataStartAddress,
        [Description("Embedded Flash User Defined Data Length")]
        EmbeddedFlashUserDefinedDataLength,
        [Description("Embedded Flash User Defined Program Checksum")]
        EmbeddedFlashUserDefinedDataProgramChecksum,
        [Description("New Function")]
        NewFunction,
        [Description("In System Programing Reserved Length")]
        InSystemProgramingReservedLength,
        [Description("In System Programing Option Feature Address")]
        InSystemProgramingOptionFeatureAddress,
        /// <summary>
        /// InSystemPrograming and InSystemProgramingSoftware both carry the label "ISP".
        /// </summary>
        [Description("ISP")]
        InSystemPrograming,
        [Description("ISP")]
        InSystemProgramingSoftware,
        [Description("BZ Current")]
        BuzzerCurrent,
        /// <summary>
        /// From here the QSpeech_ members repeat many general options under their own names.
        /// QSpeech_PinIOMode and PinIOMode, for example, are different values with the same label.
        /// Handle each group separately.
        /// </summary>
        [Description("I/O")]
        QSpeech_PinIOMode,
        [Description("Trigger Mode1")]
        QSpeech_EL,
        [Description("Trigger Mode2")]
        QSpeech_UH,
        [Description("Trigger Mode3")]
        QSpeech_RI,
        [Description("Trigger Mode1")]
        QSpeech_EL_2nd,
        [Description("Trigger Mode2")]
        QSpeech_UH_2nd,
        [Description("Trigger Mode3")]
        QSpeech_RI_2nd,
        [Description("Debounce")]
        QSpeech_Debounce,
        [Description("Input Type")]
        QSpeech_PinInputType,
        /// <summary>
        /// QSpeech_ToggleOnOff and its _2nd copy share "Toggle On/Off", the same label as the
        /// general ToggleOnOff.
        /// </summary>
        [Description("Toggle On/Off")]
        QSpeech_ToggleOnOff,
        [Description("Toggle On/Off")]
        QSpeech_ToggleOnOff_2nd,
        [Description("Trigger Function")]
        QSpeech_TriggerFunction,
        [Description("Trigger Function")]
        QSpeech_TriggerFunction_2nd,
        [Description("Reset")]
        QSpeech_ExtReset,
        [Description("Reset On/Off")]
        QSpeech_Reset,
        [Description("Reset On/Off")]
        QSpeech_Reset_2nd,
        [Description("Level-Sequential")]
        QSpeech_LevelSequential,
        [Description("Level-Sequential")]
        QSpeech_LevelSequential_2nd,
        [Description("Edge-Loop")]
        QSpeech_EdgeLoop,
        [Description("Edge-Loop")]
        QSpeech_EdgeLoop_2nd,
        [Description("Loop-End")]
        QSpeech_LoopEnd,
        [Description("Loop-End")]
        QSpeech_LoopEnd_2nd,
        [Description("Loop On/Off")]
        QSpeech_LoopOnOff,
        [Description("Loop On/Off")]
        QSpeech_LoopOnOff_2nd,
        [Description("Output Type")]
        QSpeech_PinOutputType,
        /// <summary>
        /// In this group the output, input and signal labels have no number ("Motor Output",
        /// "Sensor Input"), unlike the general MotorRecover1 members, whose labels end in 1. The
        /// labels of QSpeech_MotorRecover1 and QSpeech_MotorRecover2 children are therefore
        /// identical.
        /// </summary>
        [Description("Motor-Recover 1")]
        QSpeech_MotorRecover1,
        [Description("Motor Output")]
        QSpeech_MotorRecover1OutputKey,
        [Description("Sensor Input")]
        QSpeech_MotorRecover1InputKey,
        [Description("Recovering Signal")]
        QSpeech_MotorRecover1Signal,
        [Description("Motor-Recover 2")]
        QSpeech_MotorRecover2,
        [Description("Motor Output")]
        QSpeech_MotorRecover2OutputKey,
        [Description("Sensor Input")]
        QSpeech_MotorRecover2InputKey,
        [Description("Recovering Signal")]
        QSpeech_MotorRecover2Signal,
        [Description("Motor Recover Time")]
        QSpeech_MotorRecoverTime,
        [Description("TestMode")]
        QSpeech_TestMode,
        [Description("TestMode Output")]
        QSpeech_TestModeKey,
        [Description("Flash Dynamic (FD)")]
        QSpeech_FlashDynamic,
        [Description("Oky1 Select")]
        QSpeech_Oky1Select,
        [Description("Oky1 Select Input")]
        QSpeech_Oky1SelectKey,
        [Description("Oky2 Select")]
        QSpeech_Oky2Select,
        [Description("Oky2 Select Input")]
        QSpeech_Oky2SelectKey,
        [Description("Matrix Combination")]
        QSpeech_MatrixCombination,
        [Description("Matrix Gnd")]
        QSpeech_MatrixGnd,
        [Description("Mode-Switch")]
        QSpeech_ModeSwitch,
        [Description("Mode-Switch Input")]
        QSpeech_ModeSwitchKey,
        [Description("Pause-Resume")]
        QSpeech_PauseResume,
        [Description("Pause-Resume Input")]
        QSpeech_PauseResumeKey,
        [Description("Table Random")]
        QSpeech_TableRandom,
        [Description("PWM")]
        QSpeech_PWM,
        [Description("Pull-High Resistor")]
        QSpeech_PullHighResistor,
        /// <summary>
        /// Both QSpeech_PowerOnPlay members show "Power-On-Play", whereas the general
        /// PowerOnPlay_2nd shows "POP at Mode-Switch".
        /// </summary>
        [Description("Power-On-Play")]
        QSpeech_PowerOnPlay,
        [Description("Power-On-Play")]
        QSpeech_PowerOnPlay_2nd,
        [Description("Power-On-Loop")]
        QSpeech_PowerOnLoop,
        [Description("Power-On-Loop")]
        QSpeech_PowerOnLoop_2nd,
        [Description("POP Interrupt")]
        QSpeech_POPInterrupt,
        [Description("POP Interrupt")]
        QSpeech_POPInterrupt_2nd,
        [Description("Volume Select")]
        QSpeech_VolumeSelect,
        [Description("Volume Select Input")]
        QSpeech_VolumeSelectKey,
        [Description("Volume Input High")]
        QSpeech_VolumeSelect_InputHigh,
        [Description("Volume Input Low")]
        QSpeech_VolumeSelect_InputLow,
        [Description("PWM Sound Quality")]
        QSpeech_PWMSoundQuality,
        [Description("Key Trigger")]
        QSpeech_KeyTrigger,
        [Description("Debounce Very Short")]
        QSpeech_DebounceVeryShort,
        [Description("Audio Output to Buzzer")]
        QSpeech_AudioOutputToBuzzer,
        /// <summary>
        /// QCode_ members reuse labels of general options, such as "Output Initial", "Voice
        /// Output", "Time Base" and "Volume Control". QCode_ComparisonData shares its label with
        /// VALNEBEX_ComparisonData.
        /// </summary>
        [Description("Output Initial")]
        QCode_OutputInitial,
        [Description("Voice Output")]
        QCode_VoiceOutput,
        [Description("Direction")]
        QCode_Direction,
        [Description("LDO Setting")]
        QCode_LDOSetting,
        [Description("Comparison Data")]
        QCode_ComparisonData,
        [Description("Time Base")]
        QCode_TimeBase,
        [Description("Auto Gain Control")]
        QCode_AutoGainControl,
        [Description("Volume Control")]
        QCode_VolumeControl,
        [Description("IR WakeUp")]
        QCode_IRWakeUp,
        [Description("Trim Offset")]
        QWriter_TrimOffset,
        [Description("Comparison Data")]
        VALNEBEX_ComparisonData,
        [Description("Output Sink Type")]
        CB_OutputSinkType,
        [Description("Compatible Bodys")]
        CB_CompatibleBodyHistory,
        [Description("Config Block Convert Config")]
        CB_ConfigBlockConvertConfig,
        /// <summary>
        /// The members from here on describe files, sections and voice data rather than chip pins.
        /// They share the same numeric sequence, so the same rule holds: append, never insert.
        /// </summary>
        [Description("File Name")]
        FileName,
        [Description("Sample Rate")]
        SampleRate,
        [Description("Play Speed")]
        PlaySpeed,
        [Description("Tempo")]
        Tempo,
        [Description("Play Tempo")]
        PlayTempo,
        [Description("Factor")]
        Factor,
        [Description("Source Length")]
        SourceLength,
        [Description("Jump Rom")]
        JumpRomSize,
        [Description("Test Jump Rom")]
        TestJumpRomSize,
        [Description("Section Rom Count")]
        SectionRomCount,
        [Description("Rom Size")]
        RomSize,
        [Description("Otp Rom Size")]
        OtpRomSize,
        [Description("Base Mute")]
        BaseMute,
        [Description("Mute Length")]
        MuteLength,
        [Description("PlayTime")]
        PlayTime,
        [Description("Section ID")]
        SectionID,
        [Description("Start Address")]
        StartAddress,
        [Description("Noise Filter")]
        VoiceNoiseFilter,
        [Description("Optimizer")]
        VoiceOptimizer,
        [Description("Bandwidth")]
        VoiceBandwidth,
        [Description("Bit Rate")]
        VoiceBitRate,
        [Description("Play Mode")]
        VoicePlayMode,
        [Description("Name")]
        ActionName,
        [Description("Label")]
        ActionLabel,
        [Description("Key Data Code")]
        KeyDataCode,
        [Description("Custom Code")]
        CustomCode,
        [Description("Custom")]
        Custom,
        [Description("Modify Key DataCode")]
        ModifyKeyDataCode,
        [Description("Modify Custom Code")]
        ModifyCustomCode,
        [Description("Sentence")]
        Sentence,
        [Description("Section Name")]
        SectionName,
        [Description("Section Type")]
        SectionType,
        [Description("Section Index")]
        SectionIndex,
        [Description("Extension")]
        Extension,
        [Description("IsEnd")]
        IsEnd,
        [Description("Env. Length")]
        EnvelopeLength,
        [Description("OKY1 Output Signal")]
        OKY1_OutputSignal,
        [Description("OKY2 Output Signal")]
        OKY2_OutputSignal,
        [Description("IO1 Output Signal")]
        IO1_OutputSignal,
        [Description("IO2 Output Signal")]
        IO2_OutputSignal,
        [Description("IO3 Output Signal")]
        IO3_OutputSignal,
        [Description("IO4 Output Signal")]
        IO4_OutputSignal,
        [Description("IO5 Output Signal")]
        IO5_OutputSignal,
        [Description("IO6 Output Signal")]
        IO6_OutputSignal,
        [Description("PA0 Output Signal")]
        PA0_OutputSignal,
        [Description("PA1 Output Signal")]
        PA1_OutputSignal,
        [Description("PA2 Output Signal")]
        PA2_OutputSignal,
        [Description("PA3 Output Signal")]
        PA3_OutputSignal,
        [Description("PB0 Output Signal")]
        PB0_OutputSignal,
        [Description("PB1 Output Signal")]
        PB1_OutputSignal,
        [Description("PB2 Output Signal")]
        PB2_OutputSignal,
        [Description("PB3 Output Signal")]
        PB3_OutputSignal,
        [Description("PC2 Output Signal")]
        PC2_OutputSignal,
        [Description("Invert")]
        Invert,
        [Description("POL-Sequential")]
        PowerOnLoop_Sequential,
        [Description("POP+Toggle+Pause")]
        PowerOnPlay_Toggle_Pause,
        [Description("Reset Strength")]
        Reset_Strength,
        [Description("IO1 Noise-Trigger")]
        IO1_NoiseTrigger,
        [Description("POL+Loop On/Off")]
        PowerOnLoop_LoopOnOff,
        [Description("Current Trim")]
        CurrentTrim,
        [Description("Current Trim Option")]
        CurrentTrimOption,
        [Description("Current Trim Module")]
        CurrentTrimModule,
        [Description("Light Dimming")]
        LightDimming,
        [Description("IO3_OPPL")]
        IO3_OPPL,
        [Description("IO4_OPPL")]
        IO4_OPPL,
        [Description("PowerOn Reset Strength")]
        PowerOnResetStrength,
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
        [Description("DOPM8S4")]
        DopM8S4,
        [Description("D64OFF")]
        D64Off,
        [Description("Internal Feedback 1")]
        InternalFeedback1,
        [Description("Internal Feedback 2")]
        InternalFeedback2,
        [Description("Internal Feedback Path")]
        InternalFeedbackKey,
        [Description("Internal Feedback Path 2")]
        InternalFeedback2Key,
        [Description("PWM Fuse")]
        PwmFuse,
        [Description("Piezo-Buzzer")]
        PiezoBuzzer,
        [Description("Envelope")]
        Envelope,
        [Description("Play Speed Fast")]
        PlaySpeedFast,
        [Description("Voice Data Size")]
        VoiceDataSize,
        [Description("OP_VC")]
        OpVc,
        [Description("Lgsc/Dpcm")]
        LgscDpcm,
        [Description("Level Scale")]
        LevelScale,
        [Description("DSQN")]
        Dsqn,
        [Description("Busy1 Gating")]
        Busy1Gating,
        [Description("De-glitch Level")]
        DeglitchLevel,
        [Description("DSQN1")]
        Dsqn1,
        [Description("DSQN2")]
        Dsqn2,
        [Description("DSQN1_P1")]
        Dsqn1P1,
        [Description("DSQN2_P1")]
        Dsqn2P1,
        [Description("Random_RC")]
        RandomRc,
        [Description("Total ROM")]
        TotalRom,
        [Description("SCQIO")]
        ScQio,
        [Description("OPRCV1")]
        OpRcv1,
        [Description("OPRCV2")]
        OpRcv2,
        [Description("PONB pMOS")]
        PonbPmos,
        [Description("POWERON")]
        PowerOn,
        [Description("QIO Output Type")]
        PinQioOutputType,
        [Description("OP_CC")]
        OpCc,
        [Description("OP_F")]
        OpFreq,
        [Description("OPT0")]
        OPT0,
        [Description("OPT1")]
        OPT1,
        [Description("OPT2")]
        OPT2,
        [Description("OPT3")]
        OPT3,
        [Description("OP_PWROFF")]
        DcPath,
        [Description("DPOL_LOOP")]
        DpolLoop,
        [Description("OREGOP")]
        Nyasm_Oregop,
        [Description("PWM")]
        Nyasm_PWM,
        [Description("LVR")]
        Nyasm_LVR,
        [Description("Dacc")]
        Nyasm_Dacc,
        [Description("Regulator")]
        Nyasm_Regulator,
        [Description("PP Buffer Option")]
        PpBufferOption,
        [Description("DAC Current Fine Tune")]
        DacCurrentFineTune,
        [Description("DAC Current Control")]
        DacCurrentControl,
        [Description("Push-Pull Ramp Up/Down Speed")]
        PushPullRampUpDownSpeed,
        [Description("PTR")]
        PTR,
        [Description("Memory Page")]
        MemoryPage,
        [Description("Sink Current Option")]
        SinkCurrentOption,
        [Description("TRMOP ORMPH")]
        TrmopOrmph,
        [Description("TRMOP OBLCEN")]
        TrmopOblcen,
        [Description("TRMOP OBLPCEN")]
        TrmopOblpcen,
        [Description("TRMOP OUPPCEN")]
        TrmopOuppcen,
        [Description("PWM Psuedo Bit")]
        PwmPsuedoBit,
        [Description("MBug Setting")]
        MBugSetting,
        [Description("RQ1L Duty(0~2)")]
        Rq1lDuty,
        [Description("RMOP ORMPH")]
        RmopOrmph,
        [Description("RMOP OBLCEN")]
        RmopOblcen,
        [Description("RMOP OBLPCEN")]
        RmopOblpcen,
        [Description("RMOP OUPPCEN")]
        RmopOuppcen,
        [Description("High Crystal Oscillator")]
        External_OscillatorClock,
        [Description("Configuration Version")]
        Configuration_Version,
        [Description("Check Bit")]
        CheckBit,
        [Description("OSC Clamper")]
        OscillatorClamper,
        [Description("Pin Inherit")]
        PinInherit,
        [Description("LDO")]
        LowDropoutRegulator,
        [Description("Power Saving Mode")]
        PowerSavingMode,
        [Description("PORT_EN")]
        PORT_EN,
        [Description("OADCEN")]
        OADCEN,
        [Description("LVR Always On")]
        LvrAlwaysOn,
        [Description("OLVN")]
        OLVN,
        [Description("OLVP")]
        OLVP,
        [Description("BIGCB")]
        BigCb,
        [Description("OPCCB")]
        OpCcb,
        [Description("Matrixb")]
        Matrixb,
        [Description("ActiveHLB")]
        ActiveHlb,
        [Description("CAL_TIMES_SEL")]
        CalTimesSel,
        [Description("CAL_FIX_TIMES")]
        CalFixTimes,
        [Description("SENS_SMTENB")]
        SensSmtenb,
        [Description("SENS_OPT")]
        SensOpt,
        [Description("BIASSELB")]
        BiasSelb,
        [Description("FACTORB")]
        Factorb,
        [Description("G1_FACTORB")]
        G1Factorb,
        [Description("G2_FACTORB")]
        G2Factorb,
        [Description("G3_FACTORB")]
        G3Factorb,
        [Description("G4_FACTORB")]
        G4Factorb,
        [Description("CPU_FSEL")]
        CpuFsel,
        [Description("TB_FS")]
        TB_FS,
        [Description("SPI1_PWRS")]
        SPI1_PWRS,
        [Description("SDC_PWRS")]
        SDC_PWRS,
        /// <summary>
        /// This member has implicit value 636 (637 members counted from 0). New members go after
        /// the last one so that existing values stay the same.
        /// </summary>
        [Description("PA_E_F_PWRS")]
        PA_E_F_PWRS,
        [Description("Length")]
        Length,
        [Description("MIDI Program ROM Size")]
        HighestBitOfMidiProgramRomAccessAddr,
        [Description("SPI Flash Access Mode")]
        FlashAccessMode,
        [Description("System Clock")]
        SystemClock,
        [Description("CVR Internal Wakeword")]
        CvRInteralDoWakewordPrvt,
        [Description("Dynamic SPI")]
        Dynamic_SPI,
        [Description("Dynamic EEPROM")]
        Dynamic_EEPROM,
        [Description("EEPROM Test")]
        EEPROM_TEST,
        [Description("ROM Data Checksum Area To")]
        ROM_DataChecksumAreaTo,
        [Description("Firmware Version Major")]
        FirmwareVersion_Major,
        [Description("Firmware Version Minor")]
        FirmwareVersion_Minor,
        [Description("Firmware Version Build")]
        FirmwareVersion_Build,
        [Description("Buzzer Pin")]
        BuzzerPin,
        /// <summary>
        /// Other names that readers and steps use for members above. Each shares the value, and so
        /// the label, of the member it names.
        /// </summary>
        OKY1 = OKY1_OutputSignal,
        OKY1Output = OKY1_OutputSignal,
        OKY1輸出訊號 = OKY1_OutputSignal,
        OutputSignalAssistant1 = OKY1_OutputSignal,
        OKY2Output = OKY2_OutputSignal,
        OKY2輸出訊號 = OKY2_OutputSignal,
        OutputSignalAssistant2 = OKY2_OutputSignal,
        IO1 = IO1_OutputSignal,
        IO1Output = IO1_OutputSignal,
        IO1輸出訊號 = IO1_OutputSignal,
        OutputSignalIO1 = IO1_OutputSignal,
        IO2 = IO2_OutputSignal,
        IO2Output = IO2_OutputSignal,
        IO2輸出訊號 = IO2_OutputSignal,
        OutputSignalIO2 = IO2_OutputSignal,
        IO3 = IO3_OutputSignal,
        IO3Output = IO3_OutputSignal,
        IO3輸出訊號 = IO3_OutputSignal,
        OutputSignalIO3 = IO3_OutputSignal,
        IO4 = IO4_OutputSignal,
        IO4Output = IO4_OutputSignal,
        IO5 = IO5_OutputSignal,
        IO6 = IO6_OutputSignal,
        LED_A0 = PA0_OutputSignal,
        LED_A1 = PA1_OutputSignal,
        LED_A2 = PA2_OutputSignal,
        LED_A3 = PA3_OutputSignal,
        LED_B0 = PB0_OutputSignal,
        LED_B1 = PB1_OutputSignal,
        LED_B2 = PB2_OutputSignal,
        LED_B3 = PB3_OutputSignal,
        WAITEBKY輸入訊號是 = Invert,
        SentenceIndex = Sentence,
        Step = Sentence,
        StepType = SectionType,
        PlayGroup = SectionType,
        SpeechGroupByte = SectionType,
        PlayGroupIndex = SectionIndex,
        SpeechNo = SectionIndex,
        ConditionIsEnd = IsEnd,
        PlayRepeatCount = IsEnd,
        End = IsEnd,
        CarrierSpeed = PlaySpeed,
        SectionId = SectionID,
        GenerateConfigBlockByChanginConfig = CB_ConfigBlockConvertConfig,
        CompatibleBodyHistory = CB_CompatibleBodyHistory,
        CompatibleBackBin = CB_CompatibleBodyHistory,
        Offset = CB_CompatibleBodyHistory,
        ModifyCustoCode = ModifyCustomCode,
        Package_Test_Mode = PackageTest,
        PackageTestMode = PackageTest,
        Package_Test_Input_Pin = PackageTestInputPin,
        PackageTestMode_InputPin = PackageTestInputPin,
        PackageTestModeInputPin = PackageTestInputPin,
        Package_Test_Output_Pin = PackageTestOutputPin,
        PackageTestMode_OutputPin = PackageTestOutputPin,
        PackageTestModeOutputPin = PackageTestOutputPin,
        ExternalOscillatorClock = External_OscillatorClock,
        ClockSource = OscillatorClock,
        ExckiToInstClock = ExternalClockToInstClock,
        ElxtBackupDisable = ElxtBackupControl,
        POP_Sentence_Switch = POP_Sentence_StepTableType,
        POP_StepTableType = POP_Sentence_StepTableType,
        POP_SentenceStepTableType = POP_Sentence_StepTableType,
        APOP_StepTableType = POP_Sentence_StepTableType,
        POP_Sentence_2nd_Switch = POP_Sentence_StepTableType_2nd,
        APOP_StepTableType_2nd = POP_Sentence_StepTableType_2nd,
        PitchShiftRange = MIDIPitchShiftRange,
        MaxChannel = ChannelCount,
        FrameTimeBase = TimeBase,
        MidiProgramStrategy = MidiProgramDecodeDefine,
        EmFlashStorage = IsEmbeddedFlash,
        CvrcFileChecksum = CyberonVoiceRecognitionFileChecksum,
        VoiceCyberonFile = CyberonVoiceRecognitionFileChecksum,
        CvrcFileUser = CyberonVoiceRecognitionFileUser,
        VoiceCyberonUser = CyberonVoiceRecognitionFileUser,
        CvrcSpecializeEnableSwitch = CyberonVoiceRecognitionAdapt,
        VoiceCyberonAdapt = CyberonVoiceRecognitionAdapt,
        System_ROM = SupportReadCodeChecksum,
        System_Program = SupportProgramChecksum,
        DAP_RESERVED0 = HighestBitOfMidiProgramRomAccessAddr,
        NX1_SPIFlashModeType = FlashAccessMode,
    }
}
