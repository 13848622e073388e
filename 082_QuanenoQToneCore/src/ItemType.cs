/*
 * Names every configurable item and heading of a project, each with a DescriptionAttribute text.
 * Members come in groups: a base item with its _2nd counterpart, a heading followed by sub-items
 * whose texts end in a colon, and per-level copies such as play speed for project, section and
 * step. No member sets a value, so numbers follow declaration order from Information at 0.
 */
using System.ComponentModel;
namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Texts are not unique: Toggle and Toggle_2nd both read "Toggle On/Off", and MAXSentenceCount
    /// and MAXStepCount both read "Max Sentence Count", so a text cannot be turned back into a
    /// single member.
    /// </summary>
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
        [Description("Option")]
        Option,
        [Description("PWM")]
        PWM,
        [Description("LVR")]
        LVR,
        [Description("Power-On-Play")]
        PowerOnPlay,
        [Description("Power-On-Loop")]
        PowerOnLoop,
        /// <summary>
        /// In this list every _2nd member sits directly after its base, one number higher. Pair
        /// texts match, except PinInputOption_2nd, PIN_Debounce_2nd and MatrixSentenceRange_2nd,
        /// whose texts differ from their bases.
        /// </summary>
        [Description("Toggle On/Off")]
        Toggle,
        [Description("Toggle On/Off")]
        Toggle_2nd,
        [Description("Toggle Key")]
        ToggleKey,
        [Description("Toggle Key")]
        ToggleKey_2nd,
        [Description("VDD Voltage")]
        VDD,
        [Description("Loop On/Off")]
        LoopOnOff,
        [Description("Loop On/Off")]
        LoopOnOff_2nd,
        [Description("Edge-Loop")]
        EdgeLoop,
        [Description("Edge-Loop")]
        EdgeLoop_2nd,
        [Description("Loop-End")]
        LoopEnd,
        [Description("Loop-End")]
        LoopEnd_2nd,
        [Description("Alarm/Snooze")]
        AlarmSnooze,
        [Description("Alarm Input")]
        AlarmSnoozeKey,
        [Description("Alarm IO1 Loop")]
        AlarmLoop,
        [Description("Mode-Switch")]
        ModeSwitch,
        [Description("Mode-Switch Input")]
        ModeSwitchInput,
        [Description("POP at Mode-Switch")]
        POP_ModeSwitch,
        [Description("Voice-Select")]
        VoiceSelect,
        [Description("Voice-Select")]
        VoiceSelect_2nd,
        [Description("Noise Trigger")]
        NoiseTrigger,
        [Description("Level Sequential")]
        LevelSequential,
        [Description("Level Sequential")]
        LevelSequential_2nd,
        /// <summary>
        /// LevelSequential_* members carry the group name as a prefix and colon-ended texts.
        /// MotorRecover1 and MotorRecover2 follow the same shape, each with motor output, sensor
        /// input and recovering signal, and MotorRecover_Time follows the second group without a
        /// number.
        /// </summary>
        [Description("Motor Speed:")]
        LevelSequential_MotorSpeed,
        [Description("Advance Timer:")]
        LevelSequential_AdvanceTimer,
        [Description("Sensor Input:")]
        LevelSequential_SensorInput,
        [Description("Motor Output:")]
        LevelSequential_MotorOutput,
        [Description("Internal Feedback")]
        InternalFeedback,
        [Description("Internal Feedback")]
        InternalFeedback_2nd,
        [Description("Path:")]
        InternalFeedbackKey,
        [Description("Path:")]
        InternalFeedbackKey_2nd,
        [Description("Matrix Combination")]
        MatrixCombination,
        [Description("Motor-Recover 1")]
        MotorRecover1,
        [Description("Motor Output:")]
        MotorRecover1_MotorOutput,
        [Description("Sensor Input:")]
        MotorRecover1_SeneorInput,
        [Description("Recovering Signal:")]
        MotorRecover1_RecoveringSignal,
        [Description("Motor-Recover 2")]
        MotorRecover2,
        [Description("Motor Output:")]
        MotorRecover2_MotorOutput,
        [Description("Sensor Input:")]
        MotorRecover2_SeneorInput,
        [Description("Recovering Signal:")]
        MotorRecover2_RecoveringSignal,
        [Description("Max. Recover Time:")]
        MotorRecover_Time,
        [Description("Channel")]
        Channel,
        [Description("I/O")]
        PinIOMode,
        [Description("Sentence Type")]
        SentenceType,
        [Description("Sentence Type")]
        SentenceType_2nd,
        [Description("Matrix Sentence (1st Mode)")]
        MatrixSentenceRange,
        [Description("Matrix Sentence (2nd Mode)")]
        MatrixSentenceRange_2nd,
        [Description("Trigger Mode")]
        TriggerMode,
        /// <summary>
        /// EL, UH and RI follow TriggerMode and are labelled Trigger Mode1 to Mode3 in that order.
        /// </summary>
        [Description("Trigger Mode1")]
        EL,
        [Description("Trigger Mode2")]
        UH,
        [Description("Trigger Mode3")]
        RI,
        [Description("Input Option")]
        PinInputOption,
        [Description("2nd Mode Input")]
        PinInputOption_2nd,
        [Description("Trigger Function")]
        TriggerFunction,
        [Description("Debounce")]
        PIN_Debounce,
        [Description("Debounce of PIN")]
        PIN_Debounce_2nd,
        [Description("Reset On/Off")]
        Reset,
        [Description("Input Type")]
        PinInputType,
        [Description("Output Option")]
        PinOutputOption,
        [Description("Output Type")]
        PinOutputType,
        [Description("Connect Type")]
        ConnectType,
        [Description("Env Data Same as Tone 1")]
        Tone2EnvelopeAsTone1,
        [Description("Same as Tone 1")]
        Tone2PatchAsTone1,
        [Description("Patch Setting")]
        PatchSetting,
        /// <summary>
        /// The \n escape puts a line break inside the text.
        /// </summary>
        [Description("Special Env. Length\n(Insert Mark in MIDI)")]
        EnvelopeLength,
        [Description("Mute")]
        SectionMute,
        [Description("Path")]
        VoiceSectionPath,
        [Description("Path")]
        MidiSectionPath,
        /// <summary>
        /// These texts are shared by SectionPlaySpeed and SectionPlayTempo further down and by
        /// StepPlaySpeed, while StepPlayTempo reads just "Tempo".
        /// </summary>
        [Description("Play Speed")]
        PlaySpeed,
        [Description("Play Tempo")]
        PlayTempo,
        [Description("IC Body")]
        ICBody,
        [Description("Pins")]
        Pins,
        [Description("Sentences")]
        Sentence,
        [Description("Sentences (2nd Mode)")]
        Sentence_Page2,
        [Description("Factor")]
        Factor,
        [Description("Play Speed")]
        SectionPlaySpeed,
        [Description("Play Tempo")]
        SectionPlayTempo,
        [Description("Midi Sections")]
        MidiSection,
        [Description("Voice Sections")]
        VoiceSection,
        [Description("Mute Sections")]
        MuteSection,
        [Description("Max Section Count")]
        MAXSectionCount,
        [Description("Max Mute Section Count")]
        MAXMuteSectionCount,
        [Description("Remove Section")]
        RemoveSection,

        [Description("Step Output Signal")]
        StepOutputSignal,
        [Description("Section")]
        StepSection,
        [Description("Play Speed")]
        StepPlaySpeed,
        [Description("Tempo")]
        StepPlayTempo,
        [Description("Env. Length")]
        StepEnvelopeLength,
        [Description("Max Sentence Count")]
        MAXSentenceCount,
        [Description("Max Sentence Count")]
        MAXStepCount,
        /// <summary>
        /// SentenceRange is last, so appending after it changes no earlier number.
        /// </summary>
        [Description("PIN Sentence")]
        SentenceRange,
    }
}
