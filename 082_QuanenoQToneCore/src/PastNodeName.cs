/*
 * Supplies fixed text for QTone project settings: string constants give node names for the project
 * header, options, I/O pins, sections, sentences and sentence ranges, and static dictionaries turn
 * each enum setting into its stored token. It has no behaviour beyond an empty constructor.
 * Matching a node or value depends on the exact strings kept here, not on the constant or enum
 * names. Several of those names differ from their text.
 */
using System;
using System.Collections.Generic;

using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.Util;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Holds only internal const strings and static dictionaries, so callers reach every member by
    /// class name; an instance made with the public constructor carries no state.
    /// </summary>
    internal class PastNodeName
    {
        #region Struct

        /// <summary>root node name</summary>
        internal const string QTONE = "qtone";
        /// <summary>version node name</summary>
        internal const string VERSION = "version";
        /// <summary>
        /// These header names are matched by their text, not by the constant name, so PROJECT_NO
        /// stands for project_no and CLIENT for client.
        /// </summary>
        internal const string CLIENT = "client";
        internal const string ICBODY = "icbody";
        internal const string PROJECT_NAME = "project_name";
        internal const string PROJECT_NO = "project_no";
        internal const string DESCRIPTION = "description";
        /// <summary>
        /// Option node names start here, and several differ from their constant names: ALARM_SNOOZE
        /// is alarm, EDGE_LOOP is toggle_repeat and LVR is enlvr. Search by the string value when
        /// tracing a node.
        /// </summary>
        internal const string OPTION = "option";
        internal const string OTHER = "other";
        internal const string VDD = "vdd";
        internal const string POWER_ON_PLAY = "po_play";
        internal const string POWER_ON_LOOP = "po_repeat";
        internal const string ALARM_SNOOZE = "alarm";
        internal const string ALARM_LOOP = "alarm_repeat";
        internal const string ALARM_SNOOZE_KEY = "alarm_pin";
        internal const string MODE_SWITCH_KEY = "mode_switch_pin";
        internal const string POP_MODE_SWITCH = "mode_switch_pop";
        internal const string VOICE_SELECT = "voice_select";
        /// <summary>
        /// A _2ND constant adds 2 to the first-set text, so voice_select becomes voice_select2 and
        /// toggle_stop becomes toggle_stop2.
        /// </summary>
        internal const string VOICE_SELECT_2ND = "voice_select2";
        internal const string EDGE_LOOP = "toggle_repeat";
        internal const string EDGE_LOOP_2ND = "toggle_repeat2";
        internal const string LOOP_ON_OFF = "toggle_stop";
        internal const string LOOP_ON_OFF_2ND = "toggle_stop2";
        internal const string LOOP_END = "loop_end";
        internal const string LOOP_END_2ND = "loop_end2";
        /// <summary>
        /// PWM, NOISE_TRIGGER and VDD each have a value table further down (PWM_LIST,
        /// NOISE_TRIGGER_LIST, VDD_LIST) that gives the token stored under the node.
        /// </summary>
        internal const string PWM = "pwm_driver";
        internal const string NOISE_TRIGGER = "oky_active";
        internal const string LVR = "enlvr";
        internal const string LEVEL_SEQUENTIAL = "repeat_seq";
        internal const string LEVEL_SEQUENTIAL_2ND = "repeat_seq2";
        internal const string TOGGLE_ON_OFF = "toggle";
        internal const string TOGGLE_ON_OFF_2ND = "toggle2";
        /// <summary>
        /// The six feedback nodes each pair with the INTERNAL_FEEDBACK_*_LIST table of the same
        /// suffix. IO1 and IO2 use io1in2 and io2in2, while the other four end in _in.
        /// </summary>
        internal const string INTERNAL_FEEDBACK_OKY1 = "oky_in";
        internal const string INTERNAL_FEEDBACK_IO1 = "io1in2";
        internal const string INTERNAL_FEEDBACK_IO2 = "io2in2";
        internal const string INTERNAL_FEEDBACK_OKY2 = "oky2_in";
        internal const string INTERNAL_FEEDBACK_IO3 = "io3_in";
        internal const string INTERNAL_FEEDBACK_IO4 = "io4_in";
        internal const string TOGGLE_ON_OFF_KEY = "toggle_pin";
        internal const string TOGGLE_ON_OFF_KEY_2ND = "toggle2_pin";
        /// <summary>
        /// The text names the channels as ch1 for the TONE2 side and ch0 for the TONE1 side, using
        /// the same ch prefix as CHANNEL below.
        /// </summary>
        internal const string TONE2_ENVELOPE_AS_TONE1 = "ch1env_ch0";
        internal const string TONE2_PATCH_AS_TONE1 = "ch1patch_ch0";
        /// <summary>
        /// The two motor recover inputs and signals share one time node. Signal values come from
        /// MOTOR_RECOVER_SIGNAL_LIST and the time from MOTOR_RECOVER_TIME_LIST.
        /// </summary>
        internal const string MOTOR_RECOVER_1_INPUTP_IN = "motor_recover1_in";
        internal const string MOTOR_RECOVER_2_INPUTP_IN = "motor_recover2_in";
        internal const string MOTOR_RECOVER_1_SIGNAL = "motor_recover1_signal";
        internal const string MOTOR_RECOVER_2_SIGNAL = "motor_recover2_signal";
        internal const string MOTOR_RECOVER_TIME = "motor_recover_time";
        internal const string LVREN1 = "lvren1";
        internal const string LVREN2 = "lvren2";
        internal const string LVEN0 = "lven0";
        internal const string LVEN1 = "lven1";
        internal const string LVEP0 = "lvep0";
        internal const string LVEP1 = "lvep1";

        /// <summary>
        /// Each matrix name is a pin token from PIN_TYPE_LIST plus _matrix, so OKY2 is io5_matrix,
        /// just as PinType.F maps to io5.
        /// </summary>
        internal const string MATRIX_COMBINATION_OKY1 = "oky_matrix";
        internal const string MATRIX_COMBINATION_OKY2 = "io5_matrix";
        internal const string MATRIX_COMBINATION_IO1 = "io1_matrix";
        internal const string MATRIX_COMBINATION_IO2 = "io2_matrix";
        internal const string MATRIX_COMBINATION_IO3 = "io3_matrix";
        internal const string MATRIX_COMBINATION_IO4 = "io4_matrix";



        /// <summary>
        /// CHANNEL, VALUE and the x and y names are shared by envelope and patch data.
        /// PATCH_SETTING is stored as mode and takes its token from PATCH_SETTING_LIST.
        /// </summary>
        internal const string ENVELOPE = "envelope";
        internal const string PATCH = "patch";
        internal const string CHANNEL = "ch";
        internal const string DOT = "dot";//I/O Setting的DOT
        internal const string VALUE = "value";
        internal const string ENVELOPE_PATCH_ABSCISSA = "x";
        internal const string ENVELOPE_PATCH_ORDINATE = "y";
        internal const string PATCH_SETTING = "mode";
        /// <summary>
        /// The envelope length here is stored as note, separate from the step-level env1 name in
        /// STEP_ENVELOPE_LENGTH.
        /// </summary>
        internal const string ENVELOPE_PATCH_ENVELOPE_LENGTH = "note";
        public PastNodeName() { }


        #region IO Shared

        /// <summary>
        /// IO is stored as type, the same text as STEP_SECTION_TYPE, so the string alone does not
        /// tell the two apart; its value comes from IO_LIST.
        /// </summary>
        internal const string IO = "type";
        internal const string INPUT_TYPE = "input";
        internal const string DEBOUNCE = "short_debounce";
        /// <summary>
        /// These three constants all name the single trigger node. Its one token carries the
        /// level/edge, hold/unhold and retrigger/irretrigger choices together, as the three trigger
        /// tables below show.
        /// </summary>
        internal const string EDGE_LEVEL = "trigger";
        internal const string UNHOLD_HOLD = "trigger";
        internal const string RETEIGGER_IRRETRIGGER = "trigger";
        /// <summary>
        /// OUTPUT_TYPE is stored as fix, and its value comes from OUTPUT_TYPE_LIST. CONNECTED_TYPE
        /// is stored as output, the same text as the Output token in IO_LIST.
        /// </summary>
        internal const string OUTPUT_TYPE = "fix";
        internal const string CONNECTED_TYPE = "output";

        /// <summary>
        /// OKY1 and OKY2 each have their own trigger function and sequence reset nodes; the OKY2
        /// pair adds 2 to the OKY1 text, so random becomes random2.
        /// </summary>
        internal const string TRIGGER_FUNCTION_OKY1 = "random";
        internal const string RESET_OKY1 = "seqreset";

        internal const string TRIGGER_FUNCTION_OKY2 = "random2";
        internal const string RESET_OKY2 = "seqreset2";


        #endregion

        #region Section
        /// <summary>
        /// MIDI is stored as melody. SECTION_PLAY_TEMPO, SECTION_FACTOR and SECTION_PLAY_SPEED take
        /// tokens from the tables of the same name with _LIST, while SECTION_TEMPO and SECTION_MUTE
        /// have no table in this class.
        /// </summary>
        internal const string MIDI = "melody";
        internal const string VOICE = "voice";
        internal const string FILE = "file";
        internal const string SECTION_TEMPO = "tempo";
        internal const string SECTION_PLAY_TEMPO = "rtempo";
        internal const string SECTION_FACTOR = "compress";
        internal const string SECTION_PLAY_SPEED = "sr";
        internal const string SECTION_MUTE = "mute";


        #endregion

        #region Sentences

        /// <summary>
        /// There are four sentence list nodes, one per OKY pin and set. The second set inserts _p1
        /// after sentences, so sentences_oky2 becomes sentences_p1_oky2.
        /// </summary>
        internal const string SENTENCES_OKY1 = "sentences";
        internal const string SENTENCES_OKY2 = "sentences_oky2";
        internal const string SENTENCES_OKY1_2ND = "sentences_p1";
        internal const string SENTENCES_OKY2_2ND = "sentences_p1_oky2";
        /// <summary>
        /// A step names its section by label and type. Its envelope length (env1) takes a token
        /// from STEP_ENVELOPE_LENGTH_LIST, and each of the five out nodes takes one from
        /// STEP_OUTPUT_SIGNAL_LIST.
        /// </summary>
        internal const string SENTENCE = "sentence";
        internal const string SENTENCE_ID = "id";
        internal const string STEP = "step";
        internal const string STEP_SECTION_NAME = "label";
        internal const string STEP_SECTION_TYPE = "type";
        internal const string STEP_PLAY_SPEED = "ps";
        internal const string STEP_ENVELOPE_LENGTH = "env1";
        internal const string STEP_OUTPUT_SIGNAL_O1 = "out1";
        internal const string STEP_OUTPUT_SIGNAL_O2 = "out2";
        internal const string STEP_OUTPUT_SIGNAL_O3 = "out3";
        internal const string STEP_OUTPUT_SIGNAL_O4 = "out4";
        internal const string STEP_OUTPUT_SIGNAL_O5 = "out5";

        /// <summary>
        /// Range names for OKY pins end in _range and for IO pins in _sentence. Each second-set
        /// name puts p1_ before the first-set text, so io3_sentence becomes p1_io3_sentence.
        /// </summary>
        internal const string SENTENCES_RANGE_OKY1 = "oky_range";
        internal const string SENTENCES_RANGE_OKY2 = "oky2_range";
        internal const string SENTENCES_RANGE_IO1 = "io1_sentence";
        internal const string SENTENCES_RANGE_IO2 = "io2_sentence";
        internal const string SENTENCES_RANGE_IO3 = "io3_sentence";
        internal const string SENTENCES_RANGE_IO4 = "io4_sentence";
        internal const string SENTENCES_RANGE_OKY1_2ND = "p1_oky_range";
        internal const string SENTENCES_RANGE_OKY2_2ND = "p1_oky2_range";
        internal const string SENTENCES_RANGE_IO1_2ND = "p1_io1_sentence";
        internal const string SENTENCES_RANGE_IO2_2ND = "p1_io2_sentence";
        internal const string SENTENCES_RANGE_IO3_2ND = "p1_io3_sentence";
        internal const string SENTENCES_RANGE_IO4_2ND = "p1_io4_sentence";
        /// <summary>
        /// The POP and JUMP ranges have their own names, poweron_sentence and
        /// io2_greeting_sentence, and the second set again adds the p1_ prefix.
        /// </summary>
        internal const string SENTENCES_RANGE_POP = "poweron_sentence";
        internal const string SENTENCES_RANGE_JUMP = "io2_greeting_sentence";
        internal const string SENTENCES_RANGE_POP_2ND = "p1_poweron_sentence";
        internal const string SENTENCES_RANGE_JUMP_2ND = "p1_io2_greeting_sentence";


        #endregion


        #region Sentence Range Matrix
        /// <summary>
        /// There are ten matrix range names, numbered mtx2 to mtx11. The number and the pin pair in
        /// each constant name are tied only by these definitions, so keep the two matched when
        /// editing.
        /// </summary>
        internal const string SENTENCES_MATRIX_RANGE_IO1_VDD = "mtx2_sentence";   
        internal const string SENTENCES_MATRIX_RANGE_IO2_VDD = "mtx3_sentence";
        internal const string SENTENCES_MATRIX_RANGE_OKY1_IO3 = "mtx4_sentence";
        internal const string SENTENCES_MATRIX_RANGE_OKY2_IO3 = "mtx5_sentence";
        internal const string SENTENCES_MATRIX_RANGE_IO1_IO3 = "mtx6_sentence";
        internal const string SENTENCES_MATRIX_RANGE_IO2_IO3 = "mtx7_sentence";
        internal const string SENTENCES_MATRIX_RANGE_OKY1_IO4 = "mtx8_sentence";
        internal const string SENTENCES_MATRIX_RANGE_OKY2_IO4 = "mtx9_sentence";
        internal const string SENTENCES_MATRIX_RANGE_IO1_IO4 = "mtx10_sentence";
        internal const string SENTENCES_MATRIX_RANGE_IO2_IO4 = "mtx11_sentence";

        /// <summary>
        /// The second-set matrix ranges put p1_ before the same ten names, so mtx11_sentence
        /// becomes p1_mtx11_sentence.
        /// </summary>
        internal const string SENTENCES_MATRIX_RANGE_IO1_VDD_2ND = "p1_mtx2_sentence";
        internal const string SENTENCES_MATRIX_RANGE_IO2_VDD_2ND = "p1_mtx3_sentence";
        internal const string SENTENCES_MATRIX_RANGE_OKY1_IO3_2ND = "p1_mtx4_sentence";
        internal const string SENTENCES_MATRIX_RANGE_OKY2_IO3_2ND = "p1_mtx5_sentence";
        internal const string SENTENCES_MATRIX_RANGE_IO1_IO3_2ND = "p1_mtx6_sentence";
        internal const string SENTENCES_MATRIX_RANGE_IO2_IO3_2ND = "p1_mtx7_sentence";
        internal const string SENTENCES_MATRIX_RANGE_OKY1_IO4_2ND = "p1_mtx8_sentence";
        internal const string SENTENCES_MATRIX_RANGE_OKY2_IO4_2ND = "p1_mtx9_sentence";
        internal const string SENTENCES_MATRIX_RANGE_IO1_IO4_2ND = "p1_mtx10_sentence";
        internal const string SENTENCES_MATRIX_RANGE_IO2_IO4_2ND = "p1_mtx11_sentence";
        #endregion
        #endregion struct
        #region Internal Mapping 
        /// <summary>
        /// Only V3_0 and V4_5 have a token. The Dictionary indexer throws KeyNotFoundException for
        /// any other key, while TryGetValue returns false.
        /// </summary>
        internal static Dictionary<VoltageType, string> VDD_LIST = new Dictionary<VoltageType, string>() {
        {VoltageType.V3_0,"3.0"}, 
        {VoltageType.V4_5,"4.5"}
    };
        internal static Dictionary<PWMTypes, string> PWM_LIST = new Dictionary<PWMTypes, string>() {
        {PWMTypes.One, "1"}, 
        {PWMTypes.Two, "2"}
    };
        /// <summary>
        /// Open is stored as high and Close as low. The same SwitchType keys give entirely
        /// different tokens in the feedback tables below, so each table only fits its own node.
        /// </summary>
        internal static Dictionary<SwitchType, string> NOISE_TRIGGER_LIST = new Dictionary<SwitchType, string>() {
        {SwitchType.Open, "high"}, 
        {SwitchType.Close, "low"}
    };
        /// <summary>
        /// Open stores the pin's own token and Close stores a token joining it to IO2. The OKY2,
        /// IO3 and IO4 tables below join to IO4 instead, so Close on IO3 gives io3_io4.
        /// </summary>
        internal static Dictionary<SwitchType, string> INTERNAL_FEEDBACK_OKY1_LIST = new Dictionary<SwitchType, string>() {
        {SwitchType.Open, "oky"}, 
        {SwitchType.Close, "oky_io2"}
    };
        internal static Dictionary<SwitchType, string> INTERNAL_FEEDBACK_IO1_LIST = new Dictionary<SwitchType, string>() {
        {SwitchType.Open, "io1"}, 
        {SwitchType.Close, "io1io2"}
    };
        internal static Dictionary<SwitchType, string> INTERNAL_FEEDBACK_IO2_LIST = new Dictionary<SwitchType, string>() {
        {SwitchType.Open, "io2"},
        {SwitchType.Close, "io2io2"}
    };
        internal static Dictionary<SwitchType, string> INTERNAL_FEEDBACK_OKY2_LIST = new Dictionary<SwitchType, string>() {
        {SwitchType.Open, "oky2"}, 
        {SwitchType.Close, "oky2_io4"}
    };
        internal static Dictionary<SwitchType, string> INTERNAL_FEEDBACK_IO3_LIST = new Dictionary<SwitchType, string>() {
        {SwitchType.Open, "io3"}, 
        {SwitchType.Close, "io3_io4"}
    };
        internal static Dictionary<SwitchType, string> INTERNAL_FEEDBACK_IO4_LIST = new Dictionary<SwitchType, string>() {
        {SwitchType.Open, "io4"}, 
        {SwitchType.Close, "io4_io4"}
    };
        /// <summary>
        /// The NY2C pins: A (OKY1) is stored as "oky" and F, the second OKY pin, as "io5", as
        /// MATRIX_COMBINATION_OKY2 names it; B to E are IO1 to IO4.
        /// </summary>
        internal static Dictionary<PinType, string> PIN_TYPE_LIST = new Dictionary<PinType, string>() {
        {PinType.A, "oky"}, 
        {PinType.F, "io5"}, 
        {PinType.B, "io1"}, 
        {PinType.C, "io2"}, 
        {PinType.D, "io3"}, 
        {PinType.E, "io4"}
    };
        /// <summary>
        /// DC is stored as dc, and the other two are stored by number alone, so F16 becomes 16.
        /// </summary>
        internal static Dictionary<RecoverSignalType, string> MOTOR_RECOVER_SIGNAL_LIST = new Dictionary<RecoverSignalType, string>() {
        {RecoverSignalType.DC,"dc"}, 
        {RecoverSignalType.F16,"16"}, 
        {RecoverSignalType.F32,"32"}
    };
        /// <summary>
        /// Each token drops the trailing zero of the enum name, so F50 is stored as 5; formatting
        /// the enum name would not give the stored text.
        /// </summary>
        internal static Dictionary<TimeType, string> MOTOR_RECOVER_TIME_LIST = new Dictionary<TimeType, string>() {
        {TimeType.F40,"4"}, 
        {TimeType.F50,"5"}, 
        {TimeType.F60,"6"}, 
        {TimeType.F70,"7"}
    };
        internal static Dictionary<PatchSettingType, string> PATCH_SETTING_LIST = new Dictionary<PatchSettingType, string>() {
        {PatchSettingType.octave7, "octave7"}, 
        {PatchSettingType.timbre16, "timbre16"}
    };

        internal static Dictionary<PinIoModeType, string> IO_LIST = new Dictionary<PinIoModeType, string>() {
        {PinIoModeType.Input, "input"}, 
        {PinIoModeType.Output, "output"}
    };

        /// <summary>
        /// Tokens do not follow the enum names (PullHigh_1M is stored as floating), so only this
        /// table gives the right text.
        /// </summary>
        internal static Dictionary<PinInputType, string> INPUT_TYPE_LIST = new Dictionary<PinInputType, string>() {
        {PinInputType.Float_1M_CDS, "1m_cds"}, 
        {PinInputType.Floating_CDS, "cds"}, 
        {PinInputType.Float_1M, "1m"}, 
        {PinInputType.PullHigh_1M, "floating"}
    };

        /// <summary>edge level trigger type combobox select index list </summary>
        internal static Dictionary<PinTriggerMode1, string[]> EDGE_LEVEL_LIST = new Dictionary<PinTriggerMode1, string[]>() {
        {PinTriggerMode1.Level, new string[]{ "lur", "lui", "lhr", "lhi"}}, 
        {PinTriggerMode1.Edge, new string[]{ "eur", "eui", "ehr", "ehi"}}
    };
        /// <summary>
        /// Each trigger table splits the same eight tokens into two halves. The first letter marks
        /// level or edge, the second unhold or hold, and the third retrigger or irretrigger. Each
        /// token sits in exactly one array per table, so Edge, Hold and Irretrigger have only ehi
        /// in common.
        /// </summary>
        internal static Dictionary<PinTriggerMode2, string[]> UNHOLD_HOLD_LIST = new Dictionary<PinTriggerMode2, string[]>() {
        {PinTriggerMode2.Hold, new string[]{ "lhr", "lhi", "ehr", "ehi"}}, 
        {PinTriggerMode2.Unhold, new string[]{ "lur", "lui", "eur", "eui"}}
    };
        /// <summary>
        /// Array order differs between the tables: Level starts with lur, while Hold starts with
        /// lhr. Arrays for one setting therefore match by membership, not by index.
        /// </summary>
        internal static Dictionary<PinTriggerMode3, string[]> RETEIGGER_IRRETRIGGER_LIST = new Dictionary<PinTriggerMode3, string[]>() {
        {PinTriggerMode3.Retrigger, new string[]{ "lhr", "lur", "ehr", "eur"}}, 
        {PinTriggerMode3.Irretrigger, new string[]{ "lhi", "lui", "ehi", "eui"}}
    };

        /// <summary>output type combobox select index list </summary>
        internal static Dictionary<PinOutputType, string> OUTPUT_TYPE_LIST = new Dictionary<PinOutputType, string>() {
        {PinOutputType.BusyHigh, "busyh"}, 
        {PinOutputType.BusyLow, "busyl"}, 
        {PinOutputType.StopLow, "stopl"}, 
        {PinOutputType.StopHigh, "stoph"}, 
        {PinOutputType.Speed12Hz, "1.5hz"}, 
        {PinOutputType.Speed24Hz, "3hz"}, 
        {PinOutputType.Speed48Hz, "6hz"}, 
        {PinOutputType.Speed96Hz, "12hz"}, 
        {PinOutputType.SpeedHalf, "1/2"}, 
        {PinOutputType.Speed75Hz, "3/4"}
    };
        /// <summary>connected type combobox select index list </summary>
        internal static Dictionary<ConnectType, string> CONNECTED_TYPE_LIST = new Dictionary<ConnectType, string>() {
        {ConnectType.Drive, "drive"}, 
        {ConnectType.Sink, "sink"}, 
        {ConnectType.Sink_Const,"sink_const"}
    };

        /// <summary>
        /// There are twenty-five tempo values, each stored as the number in its enum name, so F59
        /// becomes 59 and F234 becomes 234.
        /// </summary>
        internal static Dictionary<PlayTempo, string> SECTION_PLAY_TEMPO_LIST = new Dictionary<PlayTempo, string>() {
        {PlayTempo.F59,"59"},
        {PlayTempo.F60,"60"},
        {PlayTempo.F63,"63"},
        {PlayTempo.F65,"65"},
        {PlayTempo.F67,"67"},
        {PlayTempo.F69,"69"},
        {PlayTempo.F72,"72"},
        {PlayTempo.F75,"75"},
        {PlayTempo.F78,"78"},
        {PlayTempo.F82,"82"},
        {PlayTempo.F85,"85"},
        {PlayTempo.F89,"89"},
        {PlayTempo.F94,"94"},
        {PlayTempo.F99,"99"},
        {PlayTempo.F104,"104"},
        {PlayTempo.F110,"110"},
        {PlayTempo.F117,"117"},
        {PlayTempo.F125,"125"},
        {PlayTempo.F134,"134"},
        {PlayTempo.F144,"144"},
        {PlayTempo.F156,"156"},
        {PlayTempo.F170,"170"},
        {PlayTempo.F188,"188"},
        {PlayTempo.F208,"208"},
        {PlayTempo.F234,"234"}
    };
        /// <summary>
        /// The twelve factors are stored as their numbers, so Factor_1 through Factor_12 become 1
        /// through 12.
        /// </summary>
        internal static Dictionary<VoiceEncodingFactor, string> SECTION_FACTOR_LIST = new Dictionary<VoiceEncodingFactor, string>() {
        {VoiceEncodingFactor.Factor_1,"1"},
        {VoiceEncodingFactor.Factor_2,"2"},
        {VoiceEncodingFactor.Factor_3,"3"},
        {VoiceEncodingFactor.Factor_4,"4"},
        {VoiceEncodingFactor.Factor_5,"5"},
        {VoiceEncodingFactor.Factor_6,"6"},
        {VoiceEncodingFactor.Factor_7,"7"},
        {VoiceEncodingFactor.Factor_8,"8"},
        {VoiceEncodingFactor.Factor_9,"9"},
        {VoiceEncodingFactor.Factor_10,"10"},
        {VoiceEncodingFactor.Factor_11,"11"},
        {VoiceEncodingFactor.Factor_12,"12"}
    };
        /// <summary>
        /// There are sixteen play speeds, each stored as the number in its enum name, running from
        /// 12010 down to 4270.
        /// </summary>
        internal static Dictionary<PlaySpeed, string> SECTION_PLAY_SPEED_LIST = new Dictionary<PlaySpeed, string>() {
        {PlaySpeed.F12010,"12010"},
        {PlaySpeed.F10760,"10760"},
        {PlaySpeed.F9730,"9730"},
        {PlaySpeed.F8900,"8900"},
        {PlaySpeed.F8030,"8030"},
        {PlaySpeed.F7460,"7460"},
        {PlaySpeed.F6950,"6950"},
        {PlaySpeed.F6520,"6520"},
        {PlaySpeed.F6080,"6080"},
        {PlaySpeed.F5750,"5750"},
        {PlaySpeed.F5440,"5440"},
        {PlaySpeed.F5180,"5180"},
        {PlaySpeed.F4860,"4860"},
        {PlaySpeed.F4650,"4650"},
        {PlaySpeed.F4450,"4450"},
        {PlaySpeed.F4270,"4270"}
    };


        /// <summary>
        /// Lengths of one, two, four and eight measures are stored as 1, 2, 4 and 8; any other key
        /// has no entry here.
        /// </summary>
        internal static Dictionary<EnvelopeLengthType, string> STEP_ENVELOPE_LENGTH_LIST = new Dictionary<EnvelopeLengthType, string>() {
        {EnvelopeLengthType.OneMeasure, "1"}, 
        {EnvelopeLengthType.TwoMeasure, "2"}, 
        {EnvelopeLengthType.FourMeasure, "4"}, 
        {EnvelopeLengthType.EightMeasure, "8"}
    };
        /// <summary>
        /// These tokens differ from the enum names: QLED is fled, Busy_HighActive is fix and None
        /// is dis. fix is also the OUTPUT_TYPE node text, so the string alone does not tell them
        /// apart.
        /// </summary>
        internal static Dictionary<StepOutputSignalType, string> STEP_OUTPUT_SIGNAL_LIST = new Dictionary<StepOutputSignalType, string>() {
        {StepOutputSignalType.QLED, "fled"}, 
        {StepOutputSignalType.QIO, "qio"}, 
        {StepOutputSignalType.Busy_HighActive, "fix"}, 
        {StepOutputSignalType.None, "dis"}
    };




        #endregion

    }
}
