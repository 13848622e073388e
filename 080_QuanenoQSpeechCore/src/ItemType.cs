/*
 * Enumerates item kinds, each with a caption in its Description attribute. No member has an
 * explicit value, so they number from Information = 0 upward by one through SectionTable = 118.
 * Inserting a member anywhere shifts all later values. Captions repeat across members, such as
 * Play Speed on four of them and Motor-Recover Settings on three, so code that needs a particular
 * item must compare the member, never its caption.
 */
using System;
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum ItemType
    {
        [Description("Information")]
        Information,
        [Description("Client")]
        Client,
        [Description("Project Name")]
        ProjectName,
        [Description("Project No.")]
        ProjectNO,
        [Description("Description")]
        Description,
        [Description("Options")]
        Option,
        [Description("Anti-Noise Debounce")]
        AntiNoise,
        [Description("Debounce")]
        PIN_Debounce,
        /// <summary>
        /// The caption differs from PIN_Debounce's plain Debounce, so the two stay distinguishable
        /// on screen.
        /// </summary>
        [Description("Debounce of PIN")]
        PIN_Debounce_2nd,
        [Description("Trigger Mode1")]
        EL,
        [Description("Trigger Mode2")]
        UH,
        [Description("Trigger Mode3")]
        RI,
        [Description("Remove Section")]
        RemoveSection,
        [Description("IC Body")]
        ICBody,
        [Description("Internal Feedback")]
        InternlFeedback,
        [Description("2-Key Priority")]
        KeyPriority,
        [Description("LVR")]
        LVR,
        [Description("Mode-Switch")]
        ModeSwitch,
        [Description("Mode-Switch Input")]
        ModeSwitchInput,
        /// <summary>
        /// Three parallel groups follow, MotorRecover, MotorRecover1 and MotorRecover2 (values 19,
        /// 22 and 25), each a header plus Motor Output: and Sensor Input: entries. The captions are
        /// identical across the groups, so only the member tells them apart.
        /// </summary>
        [Description("Motor-Recover Settings")]
        MotorRecover,
        [Description("Motor Output:")]
        MotorRecover_MotorOutput,
        [Description("Sensor Input:")]
        MotorRecover_SeneorInput,
        [Description("Motor-Recover Settings")]
        MotorRecover1,
        [Description("Motor Output:")]
        MotorRecover1_MotorOutput,
        [Description("Sensor Input:")]
        MotorRecover1_SeneorInput,
        [Description("Motor-Recover Settings")]
        MotorRecover2,
        [Description("Motor Output:")]
        MotorRecover2_MotorOutput,
        [Description("Sensor Input:")]
        MotorRecover2_SeneorInput,
        /// <summary>
        /// Declared after the second group, so its value is 28 although it uses the unnumbered
        /// MotorRecover prefix.
        /// </summary>
        [Description("Recovering Signal:")]
        MotorRecover_RecoveringSignal,
        [Description("OKY1 Sentence")]
        OKY1Sentence,
        [Description("Pause-Resume")]
        PauseResume,
        /// <summary>
        /// PlaySpeed, SectionPlaySpeed, StepPlaySpeed and PlaySpeedFast, values 31 to 34, all show
        /// Play Speed.
        /// </summary>
        [Description("Play Speed")]
        PlaySpeed,
        [Description("Play Speed")]
        SectionPlaySpeed,
        [Description("Play Speed")]
        StepPlaySpeed,
        [Description("Play Speed")]
        PlaySpeedFast,
        /// <summary>
        /// PowerOnPlay and PowerOnPlay_2nd share the caption Power-On-Play; only the member
        /// distinguishes them.
        /// </summary>
        [Description("Power-On-Play")]
        PowerOnPlay,
        [Description("Power-On-Play")]
        PowerOnPlay_2nd,
        [Description("Power-On-Loop")]
        PowerOnLoop,
        [Description("POP Interrupt")]
        POPInterrupt,
        [Description("PWM")]
        PWM,
        /// <summary>
        /// PWMToggle, its key and its debounce sit together at 40 to 42; the key's caption Toggle
        /// Key also appears on ToggleKey at 46.
        /// </summary>
        [Description("PWM Toggle On/Off")]
        PWMToggle,
        [Description("Toggle Key")]
        PWMToggleKey,
        [Description("Key Debounce")]
        PWMToggleDebounce,
        [Description("Reset On/Off")]
        Reset,
        [Description("Table Random")]
        TableRandom,
        [Description("Toggle On/Off")]
        Toggle,
        [Description("Toggle Key")]
        ToggleKey,
        [Description("Trigger Function")]
        TriggerFunction,
        [Description("Trigger Mode")]
        TriggerMode,
        [Description("Special SC")]
        SC,
        [Description("SC Input")]
        SCInput,
        [Description("STB Function")]
        STBFunction,
        [Description("Key Pressed")]
        KeyPressed,
        [Description("VDD Voltage")]
        VDD,
        [Description("Output Type")]
        PinOutputType,
        [Description("Sink Current")]
        SinkCurrent,
        [Description("Pins")]
        Pins,
        [Description("I/O")]
        PinIOMode,
        /// <summary>
        /// The caption Noise Trigger is also used by NoiseTrigger at 83.
        /// </summary>
        [Description("Noise Trigger")]
        PinNoiseTrigger,
        [Description("Input Option")]
        PinInputOption,
        [Description("2nd Mode Input")]
        PinInputOption_2nd,
        [Description("Input Type")]
        PinInputType,
        [Description("OKY Sentence seq")]
        SentenceSeq,
        [Description("PIN Sentence")]
        SentenceRange,
        /// <summary>
        /// SentenceType and SentenceType_2nd share the caption Sentence Type.
        /// </summary>
        [Description("Sentence Type")]
        SentenceType,
        [Description("Sentence Type")]
        SentenceType_2nd,
        [Description("Voice Sections")]
        VoiceSection,
        [Description("Mute Sections")]
        MuteSection,
        [Description("Mute")]
        SectionMute,
        [Description("Sentences")]
        Sentence,
        [Description("Sentences (2nd Mode)")]
        Sentence_Page2,
        [Description("Max Sentence Count")]
        MAXSentenceCount,
        /// <summary>
        /// MAXStepCount reuses the Max Sentence Count caption of the member above.
        /// </summary>
        [Description("Max Sentence Count")]
        MAXStepCount,
        [Description("Max Section Count")]
        MAXSectionCount,
        [Description("Max Mute Section Count")]
        MAXMuteSectionCount,
        [Description("Factor")]
        Factor,
        [Description("Path")]
        VoiceSectionPath,
        [Description("Step Output Signal")]
        StepOutputSignal,
        [Description("Invert")]
        StepInvert,
        [Description("Section")]
        StepSection,
        [Description("Loop On/Off")]
        LoopOnOff,
        [Description("Edge-Loop")]
        EdgeLoop,
        [Description("Loop-End")]
        LoopEnd,
        [Description("Noise Trigger")]
        NoiseTrigger,
        [Description("Noise Trigger Key")]
        NoiseTriggerKey,
        [Description("Output Current")]
        OutputCurrent,
        /// <summary>
        /// The caption is Play_End with an underscore, unlike the spaced captions around it.
        /// </summary>
        [Description("Play_End")]
        PWMPlayEndReset,
        [Description("Voice Algorithm")]
        EncodeType,
        [Description("Matrix Combination")]
        MatrixCombination,
        [Description("Pull-High Resistor")]
        PullHigh_Resistor,
        /// <summary>
        /// Value 90, placed far from the motor-recover group at 19 to 28.
        /// </summary>
        [Description("Motor Recover Time:")]
        MotorRecover_Time,
        /// <summary>
        /// PauseResumeInput (91) is separated from PauseResume (30).
        /// </summary>
        [Description("Pause-Resume Input")]
        PauseResumeInput,

        [Description("Matrix Gnd")]
        MatrixGnd,
        [Description("OKY1 Select")]
        Oky1Select,
        [Description("OKY1 key")]
        Oky1Input,

        [Description("OKY2 Select")]
        Oky2Select,
        [Description("OKY2 key")]
        Oky2Input,

        [Description("Flash Dynamic (FD)")]
        FlashDynamic,

        [Description("Test Mode")]
        TestMode,

        [Description("1 KHz Output")]
        TestMode_Output,

        /// <summary>
        /// The caption contains a newline, so it spans two lines wherever it is shown unaltered;
        /// the same holds for PWMAntiNoise below.
        /// </summary>
        [Description("LVR Voltage\n(NY3PxxxJ Only)")]
        LVRVoltage,

        [Description("PWM Anti-Noise parameter\n(NY3PxxxJ Only)")]
        PWMAntiNoise,

        [Description("Package Test")]
        PackageTest,

        [Description("Volume Select")]
        VolumeSelect,
        [Description("Volume Select Input")]
        VolumeSelectInput,
        [Description("Volume Input High")]
        VolumeSelectInputHigh,
        [Description("Volume Input Low")]
        VolumeSelectInputLow,

        [Description("PWM Sound Quality")]
        PWMSoundQuality,

        [Description("Key Trigger")]
        KeyTrigger,

        [Description("Audio Output to Buzzer")]
        AudioOutputToBuzzer,

        [Description("One-Wire")]
        OneWire,

        [Description("One-Wire Input")]
        OneWireInput,

        [Description("Step Table 1")]
        StepTable1,
        [Description("Step Table 2")]
        StepTable2,
        [Description("Step Table 3")]
        StepTable3,
        [Description("Step Table 4")]
        StepTable4,
        [Description("Sentence Table")]
        SentenceTable,
        [Description("Step Table")]
        StepTable,
        /// <summary>
        /// Last member, value 118; appending after it keeps every existing value unchanged.
        /// </summary>
        [Description("Section Table")]
        SectionTable
    }
}
