/*
 * Collects the string names used as node keys for a speech project, grouped by area: project
 * information and settings, option switches, motor-recover and key assignments, IO pin attributes,
 * and audio sections and sentences. The class holds only constants and no state; public ones are
 * visible to other assemblies, internal ones only inside this one. Because they are const, their
 * values are copied into callers at compile time. A change to a public value therefore reaches
 * another assembly only after that assembly is rebuilt.
 */
using System;

namespace Quaneno.QSpeech.Core
{
    public class NodeName
    {
        #region Node Name

        internal const string PROJECT = "Project";

        /// <summary>
        /// Each value is matched as an exact string wherever ordinary comparison is used, so a
        /// change to a value's spelling or letter case changes which node it names.
        /// </summary>
        public const string INFORMATION = "Information";
        public const string INFORMATION_GROUP = "InformationGroup";
        internal const string SETTING_GROUP = "SettingGroup";

        /// <summary>
        /// A constant's name and its value can differ, for example ICBODY holds "IcName" and
        /// CLIENT_NAME holds "Client"; what reaches the data is the value, so trace a node by its
        /// value rather than by the constant name.
        /// </summary>
        public const string ICBODY = "IcName";
        public const string SERIES = "Series";
        public const string CLIENT_NAME = "Client";
        public const string PROJECT_NUMBER = "ProjectNumber";
        public const string PROJECT_NAME = "ProjectName";
        public const string DESCRIOTION = "Description";
        public const string PROJECT_DIR = "ProjectDir";

        /// <summary>
        /// These four values are lowercase while most others are PascalCase; the case is part of
        /// each key.
        /// </summary>
        internal const string PRODUCT = "product";
        internal const string NAME = "name";
        internal const string TEXT = "text";
        internal const string VERSION = "version";

        public const string PROJECT_PATH = "ProjectPath";

        public const string SETTING = "Setting";

        public const string OPTION = "Option";

        public const string VDD = "VDD";

        /// <summary>
        /// Many settings come as a base name plus a twin whose value ends in "_2nd"; each twin is a
        /// separate key that a lookup of the base value does not match.
        /// </summary>
        public const string PLAY_SPEED = "PlaySpeed";
        public const string PLAY_SPEED_FAST = "PlaySpeed_Fast";
        public const string POWER_ON_PLAY = "PowerOnPlay";
        public const string POWER_ON_PLAY_2ND = "PowerOnPlay_2nd";
        public const string POWER_ON_LOOP = "PowerOnLoop";
        public const string POWER_ON_LOOP_2ND = "PowerOnLoop_2nd";
        public const string INTERNAL_FEEDBACK = "InternalFeedback";
        public const string TOGGLE_ON_OFF = "ToggleOnOff";
        public const string TOGGLE_ON_OFF_2ND = "ToggleOnOff_2nd";
        /// <summary>
        /// Names ending in _KEY append "_Key" to their base setting's value, e.g. "ToggleOnOff" and
        /// "ToggleOnOff_Key".
        /// </summary>
        public const string TOGGLE_ON_OFF_KEY = "ToggleOnOff_Key";
        public const string POP_INTERRUPT = "POPInterupt";
        public const string POP_INTERRUPT_2ND = "POPInterupt_2nd";
        public const string LVR = "LVR";
        public const string PWM = "PWM";
        public const string PWM_SOUND_QUALITY = "PWM_Sound_Quality";
        public const string KEY_TRIGGER = "KeyTrigger";
        public const string AUDIO_OUTPUT_TO_BUZZER = "AudioOutputToBuzzer";

       
        public const string ANTI_NOISE = "AntiNoise";
        public const string MOTOR_RECOVER = "MotorRecover";
        /// <summary>
        /// The recover names come in three sets: an unnumbered one, then sets with 1 and 2 placed
        /// right after "MotorRecover"; MOTOR_RECOVER_TIME has no numbered counterpart.
        /// </summary>
        public const string MOTOR_RECOVER_SIGNAL = "MotorRecover_Signal";
        public const string MOTOR_RECOVER_INPUT_PIN = "MotorRecover_InputPin";
        public const string MOTOR_RECOVER_OUTPUT_PIN = "MotorRecover_OutputPin";
        public const string MOTOR_RECOVER_TIME = "MotorRecoverTime";

        public const string MOTOR_1_RECOVER = "MotorRecover1";
        public const string MOTOR_1_RECOVER_SIGNAL = "MotorRecover1_Signal";
        public const string MOTOR_1_RECOVER_INPUT_PIN = "MotorRecover1_InputPin";
        public const string MOTOR_1_RECOVER_OUTPUT_PIN = "MotorRecover1_OutputPin";

        public const string MOTOR_2_RECOVER = "MotorRecover2";
        public const string MOTOR_2_RECOVER_SIGNAL = "MotorRecover2_Signal";
        public const string MOTOR_2_RECOVER_INPUT_PIN = "MotorRecover2_InputPin";
        public const string MOTOR_2_RECOVER_OUTPUT_PIN = "MotorRecover2_OutputPin";


        /// <summary>
        /// STB and STB_KEY do not follow the _Key pattern: their values are "STBFunction" and
        /// "STBFunction_KeyPressed".
        /// </summary>
        public const string STB = "STBFunction";
        public const string STB_KEY = "STBFunction_KeyPressed";
        public const string PAUESE_RESUME = "PauseResume";
        public const string PAUESE_RESUME_KEY = "PauseResume_Key";
        public const string MODE_SWITCH = "ModeSwitch";
        public const string MODE_SWITCH_KEY = "ModeSwitch_Key";
        public const string TABLE_RANDOM = "TableRandom";
        public const string OKY1_SENTENCE = "OKY1Sentence";
        public const string KEY_PRIORITY = "KeyPriority";
        public const string SPECIAL_SC = "SpecialSC";
        public const string SPECIAL_SC_KEY = "SpecialSC_Key";

        public const string SENTENCE_SEQ = "SentenceSeq";
        public const string EDGE_LOOP = "EdgeLoop";
        public const string EDGE_LOOP_2ND = "EdgeLoop_2nd";
        public const string LOOP_END = "LoopEnd";
        public const string LOOP_END_2ND = "LoopEnd_2nd";
        

        public const string PWM_TOGGLE = "PWMToggle";
        public const string PWM_TOGGLE_KEY = "PWMToggle_Key";
        public const string PWM_TOGGLE_DEBOUNCE = "PWMToggle_Debounce";
        public const string PWM_TOGGLE_PLAY_END_RESET = "PWMToggle_PlayEndReset";

        public const string ONE_WIRE = "OneWire";
        public const string ONE_WIRE_KEY = "OneWire_Key";
        public const string ENCODE_TYPE = "EncodeType";

        public const string LOOP_ON_OFF = "LoopOnOff";
        public const string LOOP_ON_OFF_2ND = "LoopOnOff_2nd";

        public const string OKY_1_SELECT = "Oky1Select";
        public const string OKY_1_SELECT_KEY = "Oky1Select_Key";

        public const string OKY_2_SELECT = "Oky2Select";
        public const string OKY_2_SELECT_KEY = "Oky2Select_Key";

        public const string MATRIX_COMBINATION = "MatrixCombination";
        public const string MATRIX_GND = "MatrixGnd";

        public const string TEST_MODE = "TestMode";
        public const string TEST_MODE_KEY = "TestMode_Key";

        public const string VOLUME_SELECT = "VolumeSelect";
        public const string VOLUME_SELECT_KEY = "VolumeSelect_Key";
        public const string VOLUME_SELECT_INPUT_HIGH = "VolumeSelect_InputHigh";
        public const string VOLUME_SELECT_INPUT_LOW = "VolumeSelect_InputLow";

        public const string PULL_HIGH_RESISTOR = "PullHighResistor";


        /// <summary>
        /// POPINTERRUPT and POP_INTERRUPT above hold different strings ("POPInterrupt" and
        /// "POPInterupt"), so they name two distinct nodes and are not interchangeable; the same
        /// holds for their _2nd twins.
        /// </summary>
        public const string POPINTERRUPT = "POPInterrupt";
        public const string POPINTERRUPT_2ND = "POPInterrupt_2nd";
        public const string LVR_VOLTAGE = "LVR_Voltage";
        public const string PWM_ANTI_NOISE = "PWM_AntiNoise";

        public const string PACKAGE_TEST = "PackageTest";
        public const string FLASH_DYNAMIC = "FlashDynamic";

        /// <summary>
        /// Some IO attributes use short values: EDGE_LEVEL is "EL", UNHOLD_HOLD is "UH" and
        /// RETEIGGER_IRRETRIGGER is "RI", each with its own _2nd twin.
        /// </summary>
        public const string IO = "IO";
        public const string INPUT_TYPE = "InputType";
        public const string EDGE_LEVEL = "EL";
        public const string EDGE_LEVEL_2ND = "EL_2nd";
        public const string UNHOLD_HOLD = "UH";
        public const string UNHOLD_HOLD_2ND = "UH_2nd";
        public const string RETEIGGER_IRRETRIGGER = "RI";
        public const string RETEIGGER_IRRETRIGGER_2ND = "RI_2nd";
        public const string DEBOUNCE = "Debounce";
        public const string DEBOUNCE_2ND = "Debounce_2nd";
        public const string TRIGGER_FUNCTION = "TriggerFunction";
        public const string TRIGGER_FUNCTION_2ND = "TriggerFunction_2nd";
        public const string RANGE = "Range";
        public const string RANGE_2ND = "Range_2nd";
        public const string OUTPUT_TYPE = "OutputType";
        public const string OUTPUT_TYPE_2ND = "OutputType_2nd";
        public const string RESET = "Reset";
        public const string NOISE_TRIGGER = "NoiseTrigger";
        public const string SINK_CURRENT = "SinkCurrent";
        public const string OUTPUT_CURRENT = "OutputCurrent";

        //Audio Source
        public const string SENTENCE_TYPE = "SentenceType";
        public const string SENTENCE_TYPE_2ND = "SentenceType_2nd";
        public const string OKY_RESET_ON_OFF = "OkyResetOnOff";
        public const string OKY_RESET_ON_OFF_2ND = "OkyResetOnOff_2nd";
        public const string LEVEL_SEQUENTIAL = "LevelSequential";
        public const string LEVEL_SEQUENTIAL_2ND = "LevelSequential_2nd";
        public const string SECTION_GROUP = "SectionGroup";
        public const string SECTION = "Section";
        public const string VOICE = "Voice";
        public const string MUTE = "Mute";
        public const string NODE = "Node";
        /// <summary>
        /// These four attribute values start lowercase, unlike the PascalCase section and voice
        /// names just above; case matters as for every other key.
        /// </summary>
        public const string SONG_FILE = "songFile";
        public const string FACTOR = "factor";
        public const string AGE_STAMP = "ageStamp";
        public const string ROM_SIZE = "romSize";

        /// <summary>
        /// The pin, sentence, step and section-name keys are internal, so only this assembly can
        /// use them.
        /// </summary>
        internal const string PIN = "Pin";
        internal const string PIN_GROUP = "PinGroup";
        internal const string SENTENCE_PIN = "SentencePin";
        internal const string SENTENCE_GROUP = "SentenceGroup";
        internal const string SENTENCE = "Sentence";

        internal const string STEP = "Step";
        internal const string INVERT = "invert";
        /// <summary>
        /// The value "sectionname" is all lowercase and is a different key from SECTION
        /// ("Section").
        /// </summary>
        internal const string SECTION_NAME = "sectionname";

        /// <summary>
        /// PopSentence and its _2nd twin follow the same base-plus-"_2nd" pattern as the settings
        /// group.
        /// </summary>
        public const string POP_SENTENCE = "PopSentence";
        public const string POP_SENTENCE_2ND = "PopSentence_2nd";

        #endregion Node Name
    }
}
