/*
 * Gives every reserved word of the script language one int identity. The KeyWord attributes on the
 * members record the exact spelling a script uses and, when a SectionId is given, the section in
 * which that spelling counts. A member may carry several attributes, so one identity can have
 * several spellings or serve several sections, and one spelling can belong to different members in
 * different sections. Among the members before the closing alias run, only Unknown is numbered
 * explicitly, so each of the others takes its position as its value. The closing run only adds
 * names, and sometimes repeated attributes, to values already defined above it.
 */
using Quaneno.MIDIConverter;
using System;

namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// Backed by int, so a cast from any int compiles and succeeds even when no member has that
    /// number; such a value simply names nothing. Several members carry more than one KeyWord, so
    /// the attribute class must allow multiple uses on one target. Code that reads keywords by
    /// reflection gets one attribute instance per listed spelling and section. That code walks
    /// fields, not distinct values, and the aliases near the end are separate fields that share a
    /// value with an earlier member.
    /// </summary>
    public enum ReservedWordId : int
    {
        /// <summary>
        /// Unknown is the only member before the alias run that is given a number.
        /// default(ReservedWordId), a zero-filled field and a cast from 0 all read as Unknown, so
        /// it is the value any unset identity holds. Counting on from here, MELODY_FADE_OUT_TICK is
        /// 1, PWM_CURRENT 2, SOUND_OUTPUT_MODE 3, ACTION_COMPRESSION 4 and FD 10. Adding, removing
        /// or moving any member below shifts the number of everything after it, so raw integers
        /// kept elsewhere would then name different members.
        /// </summary>
        Unknown = 0,                                // Invalid Id

        // PenCommands表上的類型0命令，因為尚未提供語法支援因此歸於此類
        MELODY_FADE_OUT_TICK,
        PWM_CURRENT,
        SOUND_OUTPUT_MODE,

        // Configurations: 意義完整、語法固定、但不適宜直接進行語法產生的保留字
        // ExpressionSupport 不可為true，也無 ModifyHandler (表為 null)
        [KeyWord("ActionCompression", SectionId.OPTION)]
        ACTION_COMPRESSION,
        /// <summary>
        /// The script spelling comes only from the attribute text and need not follow the member
        /// name. ACTION_COMPRESSION is written ActionCompression with no separator, while this
        /// neighbour is Action_Resolution with an underscore. Renaming a member does not touch its
        /// attribute string, and editing the string does not touch the member name; the two are
        /// kept apart.
        /// </summary>
        [KeyWord("Action_Resolution", SectionId.OPTION)]
        ACTION_RESOLUTION,
        [KeyWord("Action_FrameRate", SectionId.OPTION)]
        ACTION_FRAMERATE,
        [KeyWord("Client", SectionId.OPTION)]
        CLIENT,
        [KeyWord("Clock", SectionId.OPTION)]
        CLOCK,
        [KeyWord("Debounce", SectionId.OPTION)]
        DEBOUNCE,
        /// <summary>
        /// FD carries seven attributes with one spelling: the option section, the output-state
        /// section with its four EXP-numbered variants, and the path-like section. QIO, AIO and PIO
        /// below repeat the same five output-state sections plus PATH_LIKE, so the four members
        /// share one section pattern. Only FD and QIO also reach OPTION.
        /// </summary>
        [KeyWord("FD", SectionId.OPTION)]
        [KeyWord("FD", SectionId.OUTPUT_STATE)]
        [KeyWord("FD", SectionId.OUTPUT_STATE_EXP0)]
        [KeyWord("FD", SectionId.OUTPUT_STATE_EXP1)]
        [KeyWord("FD", SectionId.OUTPUT_STATE_EXP2)]
        [KeyWord("FD", SectionId.OUTPUT_STATE_EXP3)]
        [KeyWord("FD", SectionId.PATH_LIKE)]
        FD,
        /// <summary>
        /// The spelling here matches the member name apart from case. Scripts must use the
        /// spelling as it is written in the attribute.
        /// </summary>
        [KeyWord("Frame", SectionId.OPTION)]
        FRAME,
        /// <summary>
        /// FrameRate here, Action_FrameRate above and PWMIO_FrameRate below are three separate
        /// members with three values. Only the full attribute text distinguishes them, not a shared
        /// fragment.
        /// </summary>
        [KeyWord("FrameRate", SectionId.OPTION)]
        FRAME_RATE,
        /// <summary>
        /// FVM0 to FVM7 take eight consecutive values in order, so FVM0 plus 3 equals FVM3. Any
        /// arithmetic of that form, here or in the Freq0 to Freq7, Ins0 to Ins7, PauseV0 to PauseV7
        /// and StopV0 to StopV7 runs, holds only while nothing is inserted inside a run.
        /// </summary>
        [KeyWord("FVM0", SectionId.OPTION)]
        FVM0,
        [KeyWord("FVM1", SectionId.OPTION)]
        FVM1,
        [KeyWord("FVM2", SectionId.OPTION)]
        FVM2,
        [KeyWord("FVM3", SectionId.OPTION)]
        FVM3,
        [KeyWord("FVM4", SectionId.OPTION)]
        FVM4,
        [KeyWord("FVM5", SectionId.OPTION)]
        FVM5,
        [KeyWord("FVM6", SectionId.OPTION)]
        FVM6,
        [KeyWord("FVM7", SectionId.OPTION)]
        FVM7,
        /// <summary>
        /// The spelling Gain is unrelated to the member name PP_GAIN. A separate member,
        /// SYSVAR_PP_GAIN, carries the spelling PP_Gain in the path-like section, and PP with no
        /// section is yet another. These are three distinct values even though the names look
        /// related.
        /// </summary>
        [KeyWord("Gain", SectionId.OPTION)]
        PP_GAIN,
        [KeyWord("MIDI_Channel", SectionId.OPTION)]
        MIDI_CHANNEL,
        [KeyWord("MIDI_Sample_Rate", SectionId.OPTION)]
        MIDI_SAMPLE_RATE,
        [KeyWord("MIDI_Codec", SectionId.OPTION)]
        MIDI_CODEC,
        /// <summary>
        /// Spellings may hold characters that are not legal in an identifier, such as the hyphen
        /// here, the slash in RampUp/Down and the hyphen and underscore in Slow-Green_Mode. The
        /// member name replaces or drops them, so the spelling cannot be recovered from the member
        /// name and must be read from the attribute.
        /// </summary>
        [KeyWord("u-LAW", SectionId.OPTION)]
        U_LAW,
        [KeyWord("ADPCM", SectionId.OPTION)]
        ADPCM,
        /// <summary>
        /// PCM is the single spelling for this member in two sections, options and voice files.
        /// Lowercase pcm in the path-like section belongs to SYSVAR_PCM instead. The alias named
        /// pcm near the end also equals SYSVAR_PCM, so PCM and pcm, as member names, hold different
        /// values.
        /// </summary>
        [KeyWord("PCM", SectionId.OPTION)]
        [KeyWord("PCM", SectionId.VOICE_FILE)]
        PCM,
        [KeyWord("ICBody", SectionId.OPTION)]
        ICBODY,
        [KeyWord("InterruptService", SectionId.OPTION)]
        INT_SERVICE,
        [KeyWord("IR_Bit", SectionId.OPTION)]
        IR_BIT,
        [KeyWord("IR_Carry", SectionId.OPTION)]
        IR_CARRY,
        [KeyWord("IR_Freq", SectionId.OPTION)]
        IR_FREQ,
        [KeyWord("IR_Mode", SectionId.OPTION)]
        IR_MODE,
        [KeyWord("Oscillator", SectionId.OPTION)]
        OSCILLATOR,
        [KeyWord("PowerOnTrigger", SectionId.OPTION)]
        POWER_ON_TRIGGER,
        [KeyWord("PWMIO_FrameRate", SectionId.OPTION)]
        PWMIO_FRAME_RATE,
        [KeyWord("RampUp/Down", SectionId.OPTION)]
        RAMP_UP_DOWN,
        /// <summary>
        /// Random here is bound to OPTION. The same text with no section is carried by
        /// SYSVAR_RANDOM further down, and the alias named Random equals SYSVAR_RANDOM, not this
        /// member. Only the section argument of the attribute separates the two keywords.
        /// </summary>
        [KeyWord("Random", SectionId.OPTION)]
        RANDOM,
        [KeyWord("Reset", SectionId.OPTION)]
        RESET,
        /// <summary>
        /// The spelling SampleTime holds no Touchkey prefix, although the member name does. The
        /// Touchkey_ option words that follow spell the prefix out, so the prefix in a member name
        /// says nothing about the spelling.
        /// </summary>
        [KeyWord("SampleTime", SectionId.OPTION)]
        TOUCHKEY_SAMPLETIME,
        [KeyWord("ScanKeyInterval", SectionId.OPTION)]
        SCANKEYINTERVAL,
        [KeyWord("ShortDebounce", SectionId.OPTION)]
        SHORT_DEBOUNCE_PINS,
        [KeyWord("Slow-Green_Mode", SectionId.OPTION)]
        TOUCHKEY_SLOW_GREEN_MODE,
        [KeyWord("SPI1_CLK", SectionId.OPTION)]
        SPI1_CLK,
        [KeyWord("SPI1_CSB", SectionId.OPTION)]
        SPI1_CSB,
        [KeyWord("SPI1_IO", SectionId.OPTION)]
        SPI1_IO,
        [KeyWord("SPI2_CLK", SectionId.OPTION)]
        SPI2_CLK,
        [KeyWord("SPI2_CSB", SectionId.OPTION)]
        SPI2_CSB,
        [KeyWord("SPI2_IO", SectionId.OPTION)]
        SPI2_IO,
        [KeyWord("SPI_Mode", SectionId.OPTION)]
        SPI_MODE,
        [KeyWord("Timebase", SectionId.OPTION)]
        TIMEBASE,
        [KeyWord("Touchkey_DebounceTime", SectionId.OPTION)]
        TOUCHKEY_DEBOUNCETIME,
        [KeyWord("Touchkey_Detection", SectionId.OPTION)]
        TOUCHKEY_DETECT,
        [KeyWord("Touchkey_DetectTime", SectionId.OPTION)]
        TOUCHKEY_DETECTTIME,
        [KeyWord("Touchkey_WakeUp", SectionId.OPTION)]
        TOUCHKEY_WAKEUP,
        [KeyWord("Voltage", SectionId.OPTION)]
        VOLTAGE,
        [KeyWord("Ultra", SectionId.OPTION)]
        [KeyWord("Ultra", SectionId.IO)]
        ULTRA,
        /// <summary>
        /// RX and TX in the option section are members of their own. The same two spellings appear
        /// under PATH_LIKE on IR_RX and IR_TX, whose values differ from these. The alias Rx near
        /// the end equals IR_RX, not RX.
        /// </summary>
        [KeyWord("RX", SectionId.OPTION)]
        RX,
        [KeyWord("TX", SectionId.OPTION)]
        TX,
        [KeyWord("Push-Pull", SectionId.OPTION)]
        PUSH_PULL,
        [KeyWord("EXT", SectionId.OPTION)]
        EXT,
        /// <summary>
        /// Enable and Disable count in both the option and I/O sections. The alias Disable repeats
        /// both attributes on a second field with DISABLE's value. Reflection over fields therefore
        /// meets each Disable keyword twice, with the same value both times.
        /// </summary>
        [KeyWord("Enable", SectionId.OPTION)]
        [KeyWord("Enable", SectionId.IO)]
        ENABLE,
        [KeyWord("Disable", SectionId.OPTION)]
        [KeyWord("Disable", SectionId.IO)]
        DISABLE,
        /// <summary>
        /// The spelling changes with the section: QIO in the option section, but the single letter
        /// Q in the output-state sections and in PATH_LIKE. Which of its two spellings applies
        /// depends only on the section named in each attribute.
        /// </summary>
        [KeyWord("QIO", SectionId.OPTION)]
        [KeyWord("Q", SectionId.OUTPUT_STATE)]
        [KeyWord("Q", SectionId.OUTPUT_STATE_EXP0)]
        [KeyWord("Q", SectionId.OUTPUT_STATE_EXP1)]
        [KeyWord("Q", SectionId.OUTPUT_STATE_EXP2)]
        [KeyWord("Q", SectionId.OUTPUT_STATE_EXP3)]
        [KeyWord("Q", SectionId.PATH_LIKE)]
        QIO,
        [KeyWord("A", SectionId.OUTPUT_STATE)]
        [KeyWord("A", SectionId.OUTPUT_STATE_EXP0)]
        [KeyWord("A", SectionId.OUTPUT_STATE_EXP1)]
        [KeyWord("A", SectionId.OUTPUT_STATE_EXP2)]
        [KeyWord("A", SectionId.OUTPUT_STATE_EXP3)]
        [KeyWord("A", SectionId.PATH_LIKE)]
        AIO,
        [KeyWord("P", SectionId.OUTPUT_STATE)]
        [KeyWord("P", SectionId.OUTPUT_STATE_EXP0)]
        [KeyWord("P", SectionId.OUTPUT_STATE_EXP1)]
        [KeyWord("P", SectionId.OUTPUT_STATE_EXP2)]
        [KeyWord("P", SectionId.OUTPUT_STATE_EXP3)]
        [KeyWord("P", SectionId.PATH_LIKE)]
        PIO,
        [KeyWord("Timer", SectionId.OPTION)]
        TIMER,
        /// <summary>
        /// Action under OPTION is this member, while the bare Action with no section is
        /// SYSVAR_ACTION. The aliases Action, action, ActionCh, KW_ACTIONCH and TACTION all equal
        /// SYSVAR_ACTION. So the member named Action and the member ACTION are different values,
        /// even though their names differ only in case.
        /// </summary>
        [KeyWord("Action", SectionId.OPTION)]
        ACTION,
        [KeyWord("Melody", SectionId.OPTION)]
        [KeyWord("Melody", SectionId.PATH_LIKE)]
        MELODY,
        [KeyWord("Dual", SectionId.OPTION)]
        DUAL,
        [KeyWord("Quad", SectionId.OPTION)]
        QUAD,
        [KeyWord("Single-Key", SectionId.OPTION)]
        SINGLE_KEY,
        [KeyWord("Multi-Key", SectionId.OPTION)]
        MULTI_KEY,
        [KeyWord("AnyKey", SectionId.OPTION)]
        ANY_KEY,

        // IO Enumeration: 意義完整、語法固定、但不適宜直接進行語法產生的保留字
        // ExpressionSupport 不可為true，也無 ModifyHandler (表為 null)
        [KeyWord("Busy", SectionId.IO)]
        [KeyWord("Busy", SectionId.IO_EXPANDER)]
        BUSY,
        /// <summary>
        /// From here on the words count in the I/O section, and many also count in IO_EXPANDER. A
        /// word counts in IO_EXPANDER only where an attribute names that section; CMOS, Connect and
        /// Constant, for instance, carry just the IO attribute.
        /// </summary>
        [KeyWord("CMOS", SectionId.IO)]
        CMOS,
        [KeyWord("Connect", SectionId.IO)]
        CONNECT,
        [KeyWord("Constant", SectionId.IO)]
        CONSTANT,
        /// <summary>
        /// The percent sign is part of the spelling. The five Constant_ percentages take
        /// consecutive values in the order listed, 100, 33, 50, 66 and 83, so the numeric order of
        /// these members does not follow the percentage. CONSTANT_100 is the smallest of the five.
        /// </summary>
        [KeyWord("Constant_100%", SectionId.IO)]
        CONSTANT_100,
        [KeyWord("Constant_33%", SectionId.IO)]
        CONSTANT_33,
        [KeyWord("Constant_50%", SectionId.IO)]
        CONSTANT_50,
        [KeyWord("Constant_66%", SectionId.IO)]
        CONSTANT_66,
        [KeyWord("Constant_83%", SectionId.IO)]
        CONSTANT_83,
        [KeyWord("Current", SectionId.IO)]
        CURRENT,
        [KeyWord("Diff0", SectionId.IO)]
        DIFFCOUNT0,
        [KeyWord("Diff1", SectionId.IO)]
        DIFFCOUNT1,
        [KeyWord("Direct_Input", SectionId.IO)]
        IO_DIRECT_INPUT,
        [KeyWord("Direction", SectionId.IO)]
        [KeyWord("Direction", SectionId.IO_EXPANDER)]
        IO_DIRECTION,
        [KeyWord("Drive", SectionId.IO)]
        IO_DRIVE,
        /// <summary>
        /// Two spellings map to this member within the option section alone, the letter F and the
        /// word Floating, so one section can hold more than one spelling for a member. The alias
        /// Floating repeats all four attributes on a second field with the same value.
        /// </summary>
        [KeyWord("F", SectionId.OPTION)]
        [KeyWord("Floating", SectionId.OPTION)]
        [KeyWord("Floating", SectionId.IO)]
        [KeyWord("Floating", SectionId.IO_EXPANDER)]
        FLOATING,
        [KeyWord("GND", SectionId.IO)]
        [KeyWord("GND", SectionId.IO_EXPANDER)]
        IO_GND,
        [KeyWord("High", SectionId.IO)]
        [KeyWord("High", SectionId.OPTION)]
        [KeyWord("High", SectionId.IO_EXPANDER)]
        HIGH,
        [KeyWord("Initial", SectionId.IO)]
        [KeyWord("Initial", SectionId.IO_EXPANDER)]
        INITIAL,
        [KeyWord("Input", SectionId.IO)]
        [KeyWord("Input", SectionId.IO_EXPANDER)]
        INPUT,
        [KeyWord("Input_Resistor", SectionId.IO)]
        INPUT_RESISTOR,
        [KeyWord("InputType", SectionId.IO)]
        [KeyWord("InputType", SectionId.IO_EXPANDER)]
        INPUT_TYPE,
        [KeyWord("IO_Open-Drain", SectionId.IO)]
        IO_OPEN_DRAIN,
        [KeyWord("IO_Pull-High", SectionId.IO)]
        IO_PULL_HIGH,
        [KeyWord("Large", SectionId.IO)]
        [KeyWord("Large", SectionId.OPTION)]
        LARGE,
        [KeyWord("Large_100%", SectionId.IO)]
        LARGE_100,
        [KeyWord("Large_33%", SectionId.IO)]
        LARGE_33,
        [KeyWord("Large_50%", SectionId.IO)]
        LARGE_50,
        [KeyWord("Large_83%", SectionId.IO)]
        LARGE_83,
        [KeyWord("Low", SectionId.IO)]
        [KeyWord("Low", SectionId.OPTION)]
        [KeyWord("Low", SectionId.IO_EXPANDER)]
        LOW,
        [KeyWord("Matrix", SectionId.IO)]
        IO_MATRIX,
        [KeyWord("Mode", SectionId.IO)]
        IO_MODE,
        /// <summary>
        /// Normal counts here under I/O and OPTION. The same spelling with no section belongs to
        /// MODE_NORMAL further down, a different value. A keyword without a section and one with a
        /// section can therefore share their text yet belong to separate members.
        /// </summary>
        [KeyWord("Normal", SectionId.IO)]
        [KeyWord("Normal", SectionId.OPTION)]
        NORMAL,
        [KeyWord("Normal_IO", SectionId.IO)]
        IO_NORMAL_IO,
        [KeyWord("Open-Drain", SectionId.IO)]
        OPEN_DRAIN,
        /// <summary>
        /// The spelling differs only in case between the two sections: lowercase output for I/O,
        /// capitalized Output for the I/O expander. The alias Output carries both attributes again,
        /// and OUT among the pin-key aliases also equals this value.
        /// </summary>
        [KeyWord("output", SectionId.IO)]
        [KeyWord("Output", SectionId.IO_EXPANDER)]
        OUTPUT,
        [KeyWord("OutputType", SectionId.IO)]
        OUTPUT_TYPE,
        [KeyWord("Pin0", SectionId.IO)]
        PIN0,
        [KeyWord("Pin1", SectionId.IO)]
        PIN1,
        /// <summary>
        /// Pull-High and Pull-Low count in three sections each. The aliases PullHigh and PullLow
        /// repeat all three attributes on separate fields with the same values, so reflection over
        /// fields finds six Pull-High entries pointing at one number.
        /// </summary>
        [KeyWord("Pull-High", SectionId.OPTION)]
        [KeyWord("Pull-High", SectionId.IO)]
        [KeyWord("Pull-High", SectionId.IO_EXPANDER)]
        PULL_HIGH,
        [KeyWord("Pull-Low", SectionId.OPTION)]
        [KeyWord("Pull-Low", SectionId.IO)]
        [KeyWord("Pull-Low", SectionId.IO_EXPANDER)]
        PULL_LOW,
        /// <summary>
        /// Three members share the letters PWM: this one under I/O, PWM with no section, and
        /// IOPIN_PWM spelled lowercase pwm under IO_PIN. Each holds its own value, so which member
        /// a given PWM keyword belongs to depends on the section in its attribute.
        /// </summary>
        [KeyWord("PWM", SectionId.IO)]
        IO_PWM,
        [KeyWord("PWM_Output", SectionId.IO)]
        IO_PWM_OUTPUT,
        [KeyWord("Release_Pc0_Pc3", SectionId.IO)]
        RELEASE_PC0PC3,
        [KeyWord("Release_Pd0_Pd1", SectionId.IO)]
        RELEASE_PD0PD1,
        [KeyWord("Set_as_GPIO", SectionId.IO)]
        SET_AS_GPIO,
        [KeyWord("RegisterPH", SectionId.IO)]
        REGISTERPH,
        [KeyWord("Resistor", SectionId.IO)]
        RESISTOR,
        [KeyWord("Sink", SectionId.IO)]
        IO_SINK,
        [KeyWord("Strong", SectionId.IO)]
        STRONG,
        [KeyWord("Touch", SectionId.IO)]
        IO_TOUCH,
        [KeyWord("Trigger", SectionId.IO)]
        [KeyWord("Trigger", SectionId.IO_EXPANDER)]
        TRIGGER,
        [KeyWord("TouchGroup", SectionId.IO)]
        TOUCHGROUP,
        [KeyWord("Touchkey", SectionId.IO)]
        TOUCHKEY,
        [KeyWord("VDD", SectionId.IO)]
        [KeyWord("VDD", SectionId.IO_EXPANDER)]
        IO_VDD,
        [KeyWord("Weak", SectionId.IO)]
        WEAK,
        [KeyWord("Input_Voltage", SectionId.IO)]
        INPUT_VOLTAGE,
        [KeyWord("TTL", SectionId.IO)]
        TTL,
        [KeyWord("Vih7_Vil3", SectionId.IO)]
        VIH7_VIL3,
        [KeyWord("Vih5_Vil2", SectionId.IO)]
        VIH5_VIL2,

        // IO Enumeration for field 5: IO_TYPE 之下的保留字，提供完整介面而以特定 function 進行png-ize
        [KeyWord("direct", SectionId.IO_PIN)]
        IOPIN_DIRECT,
        /// <summary>
        /// The I/O pin section uses short lowercase codes, several only one or two letters long.
        /// The aliases DIN, M88, T63, T100, T101, T102 and T103 near the end give second names to
        /// values in this block. These are IOPIN_DIRECT, IOPIN_MATRIX, IOPIN_TOUCH and the
        /// input-mode, output-mode, pull-high and ground members.
        /// </summary>
        [KeyWord("matrix", SectionId.IO_PIN)]
        IOPIN_MATRIX,
        [KeyWord("touch", SectionId.IO_PIN)]
        IOPIN_TOUCH,
        [KeyWord("use_gnd", SectionId.IO_PIN)]
        IOPIN_USE_GND,
        [KeyWord("input_mode", SectionId.IO_PIN)]
        IOPIN_INPUT_MODE,
        [KeyWord("output_mode", SectionId.IO_PIN)]
        IOPIN_OUTPUT_MODE,
        [KeyWord("input_pull_high_r", SectionId.IO_PIN)]
        IOPIN_INPUT_PH_R,
        /// <summary>
        /// Lowercase p here is a separate member from the capital P that PIO carries in the
        /// output-state and path-like sections. In the same way, f differs from the F that FLOATING
        /// carries under OPTION.
        /// </summary>
        [KeyWord("p", SectionId.IO_PIN)]
        IOPIN_P,
        [KeyWord("f", SectionId.IO_PIN)]
        IOPIN_F,
        [KeyWord("pf", SectionId.IO_PIN)]
        IOPIN_PF,
        [KeyWord("i/o:od", SectionId.IO_PIN)]
        IOPIN_IO_OD,
        [KeyWord("i/o:p", SectionId.IO_PIN)]
        IOPIN_IO_P,
        [KeyWord("od", SectionId.IO_PIN)]
        IOPIN_OD,
        [KeyWord("cmos", SectionId.IO_PIN)]
        IOPIN_CMOS,
        /// <summary>
        /// cd and d are distinct members here. The same single letter d with no section belongs to
        /// SWITCH_MASK_D, a different value. Only the IO_PIN section ties this d to IOPIN_DRIVE.
        /// </summary>
        [KeyWord("cd", SectionId.IO_PIN)]
        IOPIN_CONST_DRIVE,
        [KeyWord("d", SectionId.IO_PIN)]
        IOPIN_DRIVE,
        [KeyWord("pwm", SectionId.IO_PIN)]
        IOPIN_PWM,
        /// <summary>
        /// Both w and weak map to this one member in the same section, and below, both s and strong
        /// map to IOPIN_STRONG. The short and long forms are interchangeable spellings of one
        /// value.
        /// </summary>
        [KeyWord("w", SectionId.IO_PIN)]
        [KeyWord("weak", SectionId.IO_PIN)]
        IOPIN_WEAK,
        [KeyWord("s", SectionId.IO_PIN)]
        [KeyWord("strong", SectionId.IO_PIN)]
        IOPIN_STRONG,
        [KeyWord("lt", SectionId.IO_PIN)]
        IOPIN_LOWTRIGGER,
        [KeyWord("ht", SectionId.IO_PIN)]
        IOPIN_HIGHTRIGGER,
        [KeyWord("n", SectionId.IO_PIN)]
        IOPIN_N,
        [KeyWord("ls", SectionId.IO_PIN)]
        IOPIN_LS,
        /// <summary>
        /// The percentage forms take consecutive values after the bare ls: IOPIN_LS, then 33, 50,
        /// 83 and 100 in that order. The cs group that follows repeats the same pattern.
        /// </summary>
        [KeyWord("ls_33%", SectionId.IO_PIN)]
        IOPIN_LS_33,
        [KeyWord("ls_50%", SectionId.IO_PIN)]
        IOPIN_LS_50,
        [KeyWord("ls_83%", SectionId.IO_PIN)]
        IOPIN_LS_83,
        [KeyWord("ls_100%", SectionId.IO_PIN)]
        IOPIN_LS_100,
        [KeyWord("cs", SectionId.IO_PIN)]
        IOPIN_CS,
        [KeyWord("cs_33%", SectionId.IO_PIN)]
        IOPIN_CS_33,
        [KeyWord("cs_50%", SectionId.IO_PIN)]
        IOPIN_CS_50,
        [KeyWord("cs_83%", SectionId.IO_PIN)]
        IOPIN_CS_83,
        [KeyWord("cs_100%", SectionId.IO_PIN)]
        IOPIN_CS_100,
        /// <summary>
        /// l and h here, and bh and bl below, are I/O pin codes. The full words Low and High belong
        /// to LOW and HIGH under the I/O, option and expander sections, which are separate values.
        /// </summary>
        [KeyWord("l", SectionId.IO_PIN)]
        IOPIN_LOW,
        [KeyWord("h", SectionId.IO_PIN)]
        IOPIN_HIGH,
        [KeyWord("bh", SectionId.IO_PIN)]
        IOPIN_BUSYHIGH,
        [KeyWord("bl", SectionId.IO_PIN)]
        IOPIN_BUSYLOW,

        // Voice File Configuration
        [KeyWord("adm4", SectionId.VOICE_FILE)]
        Adm4,
        [KeyWord("adm5", SectionId.VOICE_FILE)]
        Adm5,
        [KeyWord("adpcm4", SectionId.VOICE_FILE)]
        Adpcm4,
        [KeyWord("adpcm5", SectionId.VOICE_FILE)]
        Adpcm5,
        /// <summary>
        /// Lowercase algorithm here belongs to voice files. Capital Algorithm under RECORD is
        /// RECORD_OPTION_ALGORITHM, and Record_Algorithm is RECORD_ALGORITHM, so three members
        /// carry related text.
        /// </summary>
        [KeyWord("algorithm", SectionId.VOICE_FILE)]
        Algorithm,
        [KeyWord("celp", SectionId.VOICE_FILE)]
        Celp,
        [KeyWord("sbc1", SectionId.VOICE_FILE)]
        SBC1,
        [KeyWord("sbc2", SectionId.VOICE_FILE)]
        SBC2,
        [KeyWord("subband", SectionId.VOICE_FILE)]
        Subband,
        [KeyWord("bandwidth", SectionId.VOICE_FILE)]
        VOICE_BANDWIDTH,
        [KeyWord("i", SectionId.VOICE_FILE)]
        VOICE_INTERPOLATION,
        [KeyWord("ni", SectionId.VOICE_FILE)]
        VOICE_NO_INTERPOLATION,
        VOICE_SPLIT,
        [KeyWord("m", SectionId.VOICE_FILE)]
        VOICE_ENABLE_MARK, // 是否允許以 'marker(xxn)' 語法置入 marker，若不允許則在解碼序列中出現時會發出警告訊息
        /// <summary>
        /// loop in the voice-file section belongs here, while Loop with no section belongs to
        /// STEP_LOOP. The aliases Loop, FOREVER and Infinite equal STEP_LOOP, not this member.
        /// </summary>
        [KeyWord("loop", SectionId.VOICE_FILE)]
        VOICE_LOOP,

        // Record Configuration
        [KeyWord("Record_Algorithm", SectionId.RECORD)]
        RECORD_ALGORITHM,
        [KeyWord("RealTime_Erasing", SectionId.RECORD)]
        RECORD_ERASE,
        [KeyWord("Length", SectionId.RECORD)]
        RECORD_OPTION_LENGTH,
        [KeyWord("Size", SectionId.RECORD)]
        RECORD_OPTION_SIZE,
        [KeyWord("Record_Play_EQ", SectionId.RECORD)]
        RECORD_PLAY_EQ,
        [KeyWord("Record_Play_Type", SectionId.RECORD)]
        RECORD_PLAY_TYPE,
        [KeyWord("Skip_Tail", SectionId.RECORD)]
        RECORD_SKIP_TAIL,
        [KeyWord("Storage", SectionId.RECORD)]
        RECORD_OPTION_STORAGE,
        [KeyWord("Algorithm", SectionId.RECORD)]
        RECORD_OPTION_ALGORITHM,
        /// <summary>
        /// ADPCM under RECORD is RECORD_ADPCM, a different value from the ADPCM member that carries
        /// the same text under OPTION. SBC-1 below is likewise distinct from sbc1 in the voice-file
        /// section, and its spelling has a hyphen that the voice-file form lacks.
        /// </summary>
        [KeyWord("ADPCM", SectionId.RECORD)]
        RECORD_ADPCM,
        [KeyWord("SBC-1", SectionId.RECORD)]
        RECORD_SBC1,

        /// <summary>
        /// The Talkback settings recur further down with an ADPCM_ prefix, as ADPCM_TALKBACK and
        /// its threshold, time, head and timeout siblings. Each prefixed word is its own member, so
        /// the two groups never share values.
        /// </summary>
        [KeyWord("Talkback", SectionId.RECORD)]
        TALKBACK,
        [KeyWord("Talkback_High_Threshold", SectionId.RECORD)]
        TALKBACK_HIGH_THRESHOLD,
        [KeyWord("Talkback_Low_Threshold", SectionId.RECORD)]
        TALKBACK_LOW_THRESHOLD,
        [KeyWord("Talkback_Active_Time", SectionId.RECORD)]
        TALKBACK_ACTIVE_TIME,
        [KeyWord("Talkback_Mute_Time", SectionId.RECORD)]
        TALKBACK_MUTE_TIME,
        [KeyWord("Talkback_Record_Head", SectionId.RECORD)]
        TALKBACK_RECORD_HEAD,
        [KeyWord("Talkback_Timeout", SectionId.RECORD)]
        TALKBACK_TIMEOUT,

        [KeyWord("ADPCM_AnimalTalks", SectionId.RECORD)]
        ANIMALTALK,
        [KeyWord("ADPCM_AnimalTalks_Syllable", SectionId.RECORD)]
        ANIMALTALK_SYLLABLE,
        [KeyWord("Record_ADPCM_SR", SectionId.RECORD)]
        ADPCM_SR,
        [KeyWord("ADPCM_Talkback", SectionId.RECORD)]
        ADPCM_TALKBACK,
        [KeyWord("ADPCM_Talkback_High_Threshold", SectionId.RECORD)]
        ADPCM_TALKBACK_HIGH_THRESHOLD,
        [KeyWord("ADPCM_Talkback_Low_Threshold", SectionId.RECORD)]
        ADPCM_TALKBACK_LOW_THRESHOLD,
        [KeyWord("ADPCM_Talkback_Active_Time", SectionId.RECORD)]
        ADPCM_TALKBACK_ACTIVE_TIME,
        [KeyWord("ADPCM_Talkback_Mute_Time", SectionId.RECORD)]
        ADPCM_TALKBACK_MUTE_TIME,
        [KeyWord("ADPCM_Talkback_Record_Head", SectionId.RECORD)]
        ADPCM_TALKBACK_RECORD_HEAD,
        [KeyWord("ADPCM_Talkback_Timeout", SectionId.RECORD)]
        ADPCM_TALKBACK_TIMEOUT,
        [KeyWord("ADPCM_EQ_Type", SectionId.RECORD)]
        ADPCM_EQ_TYPE,
        [KeyWord("ADPCM_DRC_Type", SectionId.RECORD)]
        ADPCM_DRC_TYPE,
        [KeyWord("ADPCM_Realtime_Erasing", SectionId.RECORD)]
        ADPCM_REALTIME_ERASE,
        [KeyWord("ADPCM_SE_Time", SectionId.RECORD)]
        ADPCM_SE_TIME,
        [KeyWord("SBC1_DRC_Type", SectionId.RECORD)]
        SBC1_DRC_TYPE,
        [KeyWord("SBC1_EQ_Type", SectionId.RECORD)]
        SBC1_EQ_TYPE,
        [KeyWord("SBC1_Realtime_Erasing", SectionId.RECORD)]
        SBC1_REALTIME_ERASING,
        [KeyWord("SBC1_SE_Time", SectionId.RECORD)]
        SBC1_SE_TIME,
        /// <summary>
        /// KRecord_Timeout counts only under RECORD, whereas KRecord and KRecordS further down
        /// carry no section.
        /// </summary>
        [KeyWord("KRecord_Timeout", SectionId.RECORD)]
        KRECORD_TIMEOUT,

        // Variable Declaration
        [KeyWord("Var4", SectionId.VARIABLE)]
        [KeyWord("Var4", SectionId.STORAGE_VARIABLE)]
        VAR4,
        /// <summary>
        /// Each width counts in both VARIABLE and STORAGE_VARIABLE, with one member per width. A
        /// width word therefore stands for the same value in either declaration section.
        /// </summary>
        [KeyWord("Var8", SectionId.VARIABLE)]
        [KeyWord("Var8", SectionId.STORAGE_VARIABLE)]
        VAR8,
        [KeyWord("Var16", SectionId.VARIABLE)]
        [KeyWord("Var16", SectionId.STORAGE_VARIABLE)]
        VAR16,
        [KeyWord("Var32", SectionId.VARIABLE)]
        [KeyWord("Var32", SectionId.STORAGE_VARIABLE)]
        VAR32,

        // Composite Token: 意義完整、語法固定、但不適宜直接進行語法產生的保留字，
        // ExpressionSupport 不可為true，也無 ModifyHandler (表為 null)
        [KeyWord("do")]
        STEP_DO,
        /// <summary>
        /// These statement words carry no section and are written in lowercase. Switch and Loop
        /// below are capitalized; the attribute text is the only record of that difference.
        /// </summary>
        [KeyWord("if")]
        STEP_IF,
        [KeyWord("for")]
        STEP_FOR,
        [KeyWord("step")]
        STEP_FOREACH_STEP,
        [KeyWord("in")]
        STEP_IN,
        [KeyWord("while")]
        STEP_WHILE,

        [KeyWord("Switch")]
        STEP_SWITCH,
        [KeyWord("Loop")]
        STEP_LOOP,

        // 以下皆為 PATH-like
        [KeyWord("PIO", SectionId.PATH_LIKE)]
        STEP_PIO,
        /// <summary>
        /// 1ms_RET and 4ms_RET begin with a digit, which a C# identifier cannot, so the member
        /// names put STEP_ in front while the attributes keep the script spelling.
        /// </summary>
        [KeyWord("1ms_RET", SectionId.PATH_LIKE)]
        STEP_1MS_RET,
        [KeyWord("4ms_RET", SectionId.PATH_LIKE)]
        STEP_4MS_RET,

        // Simple Token: 意義完整、語法固定、可直接進行語法產生的保留字，通常是陳述式的第一個文法元素
        // ExpressionSupport須為true，已提供 ModifyHandler，且與其有關的陳述式文法類別亦須重寫 ModifyExpr 方法
        [KeyWord("ADC_Input")]
        ADC_INPUT,
        /// <summary>
        /// From here down to MIDI_PITCH, most keywords are written with no section. Those with
        /// SectionId.PATH_LIKE, such as AutoJudge_Calibrate, Calibrate_On and the CMP_ group, sit
        /// among the rest in alphabetical order rather than forming a block of their own.
        /// </summary>
        [KeyWord("ADM_Loop_Off")]
        ADM_LOOP_OFF,
        [KeyWord("ADM_Loop_On")]
        ADM_LOOP_ON,
        [KeyWord("ADM_UpSampling")]
        ADM_UPSAMPLING,
        [KeyWord("ADPCM_Loop_Off")]
        ADPCM_LOOP_OFF,
        [KeyWord("ADPCM_Loop_On")]
        ADPCM_LOOP_ON,
        [KeyWord("ADPCM_UpSampling")]
        ADPCM_UPSAMPLING,
        [KeyWord("AGC_Off")]
        AGC_OFF,
        [KeyWord("AGC_On")]
        AGC_ON,
        [KeyWord("AnimalRoar")]
        ANIMAL_ROAR,
        [KeyWord("AnimalRoar_Off")]
        ANIMAL_ROAR_OFF,
        [KeyWord("AnimalTalks_LongSound_On")]
        ANIMALTALKS_LONGSOUND_ON,
        [KeyWord("AnimalTalks_LongSound_Off")]
        ANIMALTALKS_LONGSOUND_OFF,
        [KeyWord("AnimalTalks_Off")]
        ANIMALTALKS_OFF,
        [KeyWord("AnimalTalks_On")]
        ANIMALTALKS_ON,
        [KeyWord("AnimalTalks_Play")]
        ANIMALTALKS_PLAY,
        [KeyWord("AnimalTalks_PlayS")]
        ANIMALTALKS_PLAYS,
        [KeyWord("AnimalTalks_Record")]
        ANIMALTALKS_RECORD,
        [KeyWord("AnimalTalks_RecordS")]
        ANIMALTALKS_RECORDS,
        [KeyWord("AnimalTalks_Stop")]
        ANIMALTALKS_STOP,
        [KeyWord("AnimalTalks_StopR")]
        ANIMALTALKS_STOPR,
        [KeyWord("AnimalTalks_SetVoice")]
        ANIMALTALKS_VOICE,
        [KeyWord("Audio_Off")]
        AUDIO_OFF,
        [KeyWord("Audio_On")]
        AUDIO_ON,
        [KeyWord("AudioMode")]
        AUDIOMODE,
        [KeyWord("AutoJudge_Calibrate", SectionId.PATH_LIKE)]
        AUTOJUDGE_CALIBRATE,
        [KeyWord("AutoSleep_On")]
        AUTOSLEEP_ON,
        [KeyWord("AutoSleep_Off")]
        AUTOSLEEP_OFF,
        [KeyWord("Background")]
        BACKGROUND,
        [KeyWord("BG")]
        BG,
        [KeyWord("BreakFG")]
        BREAKFG,
        [KeyWord("Calibrate_Off", SectionId.PATH_LIKE)]
        CALIBRATE_OFF,
        [KeyWord("Calibrate_On", SectionId.PATH_LIKE)]
        CALIBRATE_ON,
        [KeyWord("ChMode")]
        CHMODE,
        [KeyWord("CMP_CNT_Off", SectionId.PATH_LIKE)]
        CMP_CNT_OFF,
        [KeyWord("CMP_CNT_On", SectionId.PATH_LIKE)]
        CMP_CNT_ON,
        [KeyWord("CMP_Off", SectionId.PATH_LIKE)]
        CMP_OFF,
        [KeyWord("CMP_On", SectionId.PATH_LIKE)]
        CMP_ON,
        [KeyWord("CMP_Read", SectionId.PATH_LIKE)]
        CMP_READ,
        [KeyWord("DAC")]
        DAC,
        [KeyWord("Darth")]
        DARTH,
        [KeyWord("Darth_Off")]
        DARTH_OFF,

        /// <summary>
        /// Debounce with no section is this member, while Debounce under OPTION is DEBOUNCE, listed
        /// among the options. The alias DEBOUNCE_TIME repeats this member's attribute and value, so
        /// it never equals DEBOUNCE.
        /// </summary>
        [KeyWord("Debounce")]
        DEBOUNCETIME,
        [KeyWord("Printf")]
        PRINTF,

        [KeyWord("Delay")]
        DELAY,
        [KeyWord("Direct_Debounce")]
        DIRECT_DEBOUNCETIME,
        [KeyWord("Echo")]
        ECHO,
        [KeyWord("Echo_Off")]
        ECHO_OFF,
        [KeyWord("EF_GetAddr")]
        EF_GETADDR,
        [KeyWord("EF_RDD")]
        EF_RDD,
        [KeyWord("EF_SE")]
        EF_SE,
        [KeyWord("EF_WRD")]
        EF_WRD,
        [KeyWord("End")]
        END,
        [KeyWord("Enforce_Calibrate")]
        ENFORCE_CALIBRATE,
        [KeyWord("Enforce_Calibrate_Normal")]
        ENFORCE_CALIBRATE_NORMAL,
        [KeyWord("Enforce_Calibrate_Sleep")]
        ENFORCE_CALIBRATE_SLEEP,
        [KeyWord("Enforce_Wakeup")]
        ENFORCE_WAKEUP,
        [KeyWord("EQ_Filter")]
        EQ_FILTER,
        [KeyWord("EQ_Filter_Off")]
        EQ_FILTER_OFF,
        /// <summary>
        /// Section is set here as a named property rather than a constructor argument. EraseRS,
        /// Record, RecordS, Robot4, Robot4_Off, PGA_Gain and PP_Gain use the same form, while the
        /// other PATH_LIKE entries pass the section positionally.
        /// </summary>
        [KeyWord("EraseR", Section = SectionId.PATH_LIKE)]
        ERASER,
        [KeyWord("EraseRS", Section = SectionId.PATH_LIKE)]
        ERASERS,
        [KeyWord("Freq")]
        FREQ,
        [KeyWord("Freq0")]
        FREQ0,
        [KeyWord("Freq1")]
        FREQ1,
        [KeyWord("Freq2")]
        FREQ2,
        [KeyWord("Freq3")]
        FREQ3,
        [KeyWord("Freq4")]
        FREQ4,
        [KeyWord("Freq5")]
        FREQ5,
        [KeyWord("Freq6")]
        FREQ6,
        [KeyWord("Freq7")]
        FREQ7,
        [KeyWord("GetMicVol")]
        GET_MIC_VOL,
        [KeyWord("HoldA", SectionId.PATH_LIKE)]
        HOLDA,
        [KeyWord("HoldPWM", SectionId.PATH_LIKE)]
        HOLDPWM,
        [KeyWord("I2C_Ack")]
        I2C_ACK,
        [KeyWord("I2C_MReadAck")]
        I2C_MREADACK,
        [KeyWord("I2C_MReadNAck")]
        I2C_MREADNACK,
        [KeyWord("I2C_RX")]
        I2C_RX,
        /// <summary>
        /// R here and W below are single-letter spellings with no section. They sit among the I2C_
        /// words in alphabetical order of their member names, I2C_R and I2C_W, not of their
        /// spellings.
        /// </summary>
        [KeyWord("R")]
        I2C_R,
        [KeyWord("I2C_Reset")]
        I2C_RESET,
        [KeyWord("I2C_Start")]
        I2C_START,
        [KeyWord("I2C_Stop")]
        I2C_STOP,
        [KeyWord("I2C_TX")]
        I2C_TX,
        [KeyWord("W")]
        I2C_W,
        [KeyWord("Ins0")]
        INS0,
        [KeyWord("Ins1")]
        INS1,
        [KeyWord("Ins2")]
        INS2,
        [KeyWord("Ins3")]
        INS3,
        [KeyWord("Ins4")]
        INS4,
        [KeyWord("Ins5")]
        INS5,
        [KeyWord("Ins6")]
        INS6,
        [KeyWord("Ins7")]
        INS7,
        [KeyWord("INT")]
        INT,
        [KeyWord("INT_Off")]
        INTOFF,
        [KeyWord("INT_On")]
        INTON,
        [KeyWord("INT_RET")]
        INTRET,
        [KeyWord("IoExp_ErrID")]
        IOEXP_ERRID,
        [KeyWord("IoExp_Exists")]
        IOEXP_EXISTS,
        [KeyWord("IoExp_Key_CLR")]
        IOEXP_KEY_CLR,
        [KeyWord("IoExp_Key_Off")]
        IOEXP_KEY_OFF,
        [KeyWord("IoExp_Key_On")]
        IOEXP_KEY_ON,
        [KeyWord("IoExp_ReadInfo")]
        IOEXP_READINFO,
        [KeyWord("IoExp_ReadSN")]
        IOEXP_READSN,
        [KeyWord("IoExp_SetInputFloating")]
        IOEXP_SET_INPUT_FLOATING,
        [KeyWord("IoExp_SetInputPullHigh")]
        IOEXP_SET_INPUT_PULLHIGH,
        [KeyWord("IoExp_SetInputPullLow")]
        IOEXP_SET_INPUT_PULLLOW,
        [KeyWord("IoExp_SetOutputHigh")]
        IOEXP_SET_OUTPUT_HIGH,
        [KeyWord("IoExp_SetOutputLow")]
        IOEXP_SET_OUTPUT_LOW,
        [KeyWord("IoExp_Sleep")]
        IOEXP_SLEEP,
        /// <summary>
        /// IR_RX has two spellings: IR_RX with no section and RX in the path-like section. Four
        /// more fields share its value: ir_rx, IRRX and IrRx each repeat both attributes, and Rx
        /// adds a name with no attribute.
        /// </summary>
        [KeyWord("IR_RX")]
        [KeyWord("RX", SectionId.PATH_LIKE)]
        IR_RX,
        /// <summary>
        /// Both spellings of IR_RXOFF carry no section, so two texts name one value within the same
        /// section. IR_RXON below is spelled rx_on and ir_rx_on, all lowercase, unlike the
        /// capitalized off pair.
        /// </summary>
        [KeyWord("IR_RX_Off")]
        [KeyWord("RX_Off")]
        IR_RXOFF,
        [KeyWord("rx_on")]
        [KeyWord("ir_rx_on")]
        IR_RXON,
        [KeyWord("IR_TX")]
        [KeyWord("TX", SectionId.PATH_LIKE)]
        IR_TX,
        [KeyWord("IR_TX_Busy")]
        IR_TX_BUSY,
        [KeyWord("IR_TX_WAITN")]
        IR_TX_WAITN,
        [KeyWord("KRecord")]
        KRECORD,
        [KeyWord("KRecordS")]
        KRECORDS,
        [KeyWord("Key_CLR")]
        KEY_CLR,
        [KeyWord("Key_Off")]
        KEY_OFF,
        [KeyWord("Key_On")]
        KEY_ON,
        [KeyWord("Label")]
        LABEL,
        [KeyWord("LedStr")]
        LEDSTR,
        [KeyWord("LedStr_Play")]
        LEDSTR_PLAY,
        [KeyWord("LedStr_PlayS")]
        LEDSTR_PLAYS,
        [KeyWord("LedStr_Stop")]
        LEDSTR_STOP,
        [KeyWord("LedStr_Clear")]
        LEDSTR_CLEAR,
        [KeyWord("LedStr_Brightness")]
        LEDSTR_BRIGHTNESS,
        [KeyWord("LEDSync")]
        LEDSync,
        [KeyWord("LEDSync_Play")]
        LEDSync_PLAY,
        [KeyWord("LEDSync_PlayS")]
        LEDSync_PLAYS,
        [KeyWord("LEDSync_Stop")]
        LEDSync_STOP,
        [KeyWord("LEDSync_Clear")]
        LEDSync_CLEAR,
        [KeyWord("LEDSync_Brightness")]
        LEDSync_BRIGHTNESS,
        [KeyWord("LEDText")]
        LEDText,
        [KeyWord("LEDText_Play")]
        LEDText_PLAY,
        [KeyWord("LEDText_PlayS")]
        LEDText_PLAYS,
        [KeyWord("LEDText_Stop")]
        LEDText_STOP,
        [KeyWord("LEDText_Clear")]
        LEDText_CLEAR,
        [KeyWord("LEDText_Brightness")]
        LEDText_BRIGHTNESS,
        [KeyWord("LongInst_HoldTime")]
        LONGINST_HOLDTIME,
        [KeyWord("LSPI_LDO_Off")]
        LSPI_LDO_OFF,
        [KeyWord("LSPI_LDO_On")]
        LSPI_LDO_ON,
        [KeyWord("Mask_Off")]
        MASK_OFF,
        [KeyWord("Mask_On")]
        MASK_ON,
        [KeyWord("Matrix_Debounce")]
        MATRIX_DEBOUNCETIME,
        [KeyWord("MIDI_Jump")]
        MIDI_JUMP,
        [KeyWord("MIDI_Label")]
        MIDI_LABEL,
        [KeyWord("MIDI_Loop_Off")]
        MIDI_LOOP_OFF,
        [KeyWord("MIDI_Loop_On")]
        MIDI_LOOP_ON,
        [KeyWord("Millis")]
        MILLIS,
        [KeyWord("MixCtrl")]
        MIXCTRL,
        /// <summary>
        /// Mode under PATH_LIKE is this member, while Mode under I/O is IO_MODE. The next member,
        /// Normal with no section, is MODE_NORMAL, not the NORMAL member of the I/O and option
        /// sections.
        /// </summary>
        [KeyWord("Mode", SectionId.PATH_LIKE)]
        MODE,
        [KeyWord("Normal")]
        MODE_NORMAL,
        [KeyWord("Mute_Off")]
        MUTEOFF,
        [KeyWord("Mute_On")]
        MUTEON,
        [KeyWord("NoiseFilter_Off")]
        NOISEFILTER_OFF,
        [KeyWord("NoiseFilter_On")]
        NOISEFILTER_ON,
        /// <summary>
        /// off is spelled in lowercase and only for the path-like section. The alias Off repeats
        /// the attribute, whereas On, equal to the unattributed ON, carries none.
        /// </summary>
        [KeyWord("off", SectionId.PATH_LIKE)]
        OFF,
        [KeyWord("Output_Tone")]
        OUTPUT_TONE,
        [KeyWord("Pause")]
        PAUSE,
        /// <summary>
        /// PausePWM is listed once here, but the aliases PAUSEPWM, PausePwm and pausepwm repeat its
        /// attribute. Cmd_PausePWM, KW_PAUSE_PWM, PAUSE_OSCIO and PmSP add bare names, and all of
        /// them share this value.
        /// </summary>
        [KeyWord("PausePWM", SectionId.PATH_LIKE)]
        PAUSE_PWM,
        [KeyWord("PauseA")]
        PAUSEA,
        [KeyWord("PauseD")]
        PAUSED,
        [KeyWord("PauseDown")]
        PAUSEDOWN,
        [KeyWord("PauseM")]
        PAUSEM,
        [KeyWord("PauseS")]
        PAUSES,
        [KeyWord("PauseT")]
        PAUSET,
        [KeyWord("PauseV")]
        PAUSEV,
        [KeyWord("PauseV0")]
        PAUSEV0,
        [KeyWord("PauseV1")]
        PAUSEV1,
        [KeyWord("PauseV2")]
        PAUSEV2,
        [KeyWord("PauseV3")]
        PAUSEV3,
        [KeyWord("PauseV4")]
        PAUSEV4,
        [KeyWord("PauseV5")]
        PAUSEV5,
        [KeyWord("PauseV6")]
        PAUSEV6,
        [KeyWord("PauseV7")]
        PAUSEV7,
        [KeyWord("PCM_Loop_Off")]
        PCM_LOOP_OFF,
        [KeyWord("PCM_Loop_On")]
        PCM_LOOP_ON,
        [KeyWord("PitchChange", SectionId.PATH_LIKE)]
        PITCH_CHANGE,
        [KeyWord("PitchChange_Off", SectionId.PATH_LIKE)]
        PITCH_CHANGE_OFF,
        [KeyWord("PitchDetect_Off")]
        PITCH_DETECT_OFF,
        [KeyWord("PitchDetect_On")]
        PITCH_DETECT_ON,
        [KeyWord("PlayA")]
        PLAYA,
        [KeyWord("PlayAS")]
        PLAYAS,
        [KeyWord("PlayK")]
        PLAYK,
        [KeyWord("PlayKS")]
        PLAYKS,

        [KeyWord("PlayM")]
        PLAYM,
        [KeyWord("PlayMS")]
        PLAYMS,

        [KeyWord("PlayPWM", SectionId.PATH_LIKE)]
        PLAYPWM,
        [KeyWord("PlayPWMS", SectionId.PATH_LIKE)]
        PLAYPWMS,

        [KeyWord("PlayS")]
        PLAYS,
        [KeyWord("PlayT")]
        PLAYT,
        [KeyWord("PlayTS")]
        PLAYTS,
        [KeyWord("PlayV")]
        PLAYV,
        [KeyWord("PlayVS")]
        PLAYVS,
        /// <summary>
        /// PP is a keyword of its own. PP_Gain under PATH_LIKE is SYSVAR_PP_GAIN and Gain under
        /// OPTION is PP_GAIN, three separate values.
        /// </summary>
        [KeyWord("PP")]
        PP,
        [KeyWord("PWM")]
        PWM,
        [KeyWord("PWMDuty", SectionId.PATH_LIKE)]
        PWM_DUTY,
        [KeyWord("PWMOut", SectionId.PATH_LIKE)]
        PWM_OUT,
        [KeyWord("PWMOutS", SectionId.PATH_LIKE)]
        PWM_OUTS,
        [KeyWord("PWMCtrl", SectionId.PATH_LIKE)]
        PWMCTRL,
        [KeyWord("QFID_Group_Off")]
        QFID_GROUP_OFF,
        [KeyWord("QFID_Group_On")]
        QFID_GROUP_ON,
        [KeyWord("QFID_Off")]
        QFID_OFF,
        [KeyWord("QFID_On")]
        QFID_ON,
        [KeyWord("QFID_SlowOff")]
        QFID_SLOW_OFF,
        [KeyWord("QFID_SlowOn")]
        QFID_SLOW_ON,
        [KeyWord("QFID_GroupId")]
        QFID_GROUPID,
        [KeyWord("QFID_TagId")]
        QFID_TAGID,
        [KeyWord("QFID_TagInput")]
        QFID_TAGINPUT,
        [KeyWord("RampDown")]
        [KeyWord("RampDn")]
        RAMPDN,
        [KeyWord("RampUp")]
        RAMPUP,
        [KeyWord("ReadChannel")]
        READCHANNEL,
        [KeyWord("ReadPitch")]
        READ_PITCH,
        [KeyWord("ReadFileCountM")]
        READFILECOUNTM,
        [KeyWord("ReadFileCountV")]
        READFILECOUNTV,
        [KeyWord("ReadRadj", SectionId.PATH_LIKE)]
        READRADJ,
        [KeyWord("ReadRollingCode")]
        READROLLINGCODE,
        [KeyWord("ReadTempo")]
        READTEMPO,

        [KeyWord("Record", Section = SectionId.PATH_LIKE)]
        RECORD,

        [KeyWord("Recorded")]
        RECORDED,

        [KeyWord("RecordS", Section = SectionId.PATH_LIKE)]
        RECORDS,

        [KeyWord("Resume")]
        RESUME,
        [KeyWord("ResumePWM", SectionId.PATH_LIKE)]
        RESUME_PWM,
        [KeyWord("ResumeA")]
        RESUMEA,

        [KeyWord("ResumeD")]
        RESUMED,

        [KeyWord("ResumeM")]
        RESUMEM,
        [KeyWord("ResumeS")]
        RESUMES,
        [KeyWord("ResumeT")]
        RESUMET,
        [KeyWord("ResumeUp")]
        RESUMEUP,
        [KeyWord("ResumeV")]
        RESUMEV,
        [KeyWord("ResumeV0")]
        RESUMEV0,
        [KeyWord("ResumeV1")]
        RESUMEV1,
        [KeyWord("ResumeV2")]
        RESUMEV2,
        [KeyWord("ResumeV3")]
        RESUMEV3,
        [KeyWord("ResumeV4")]
        RESUMEV4,
        [KeyWord("ResumeV5")]
        RESUMEV5,
        [KeyWord("ResumeV6")]
        RESUMEV6,
        [KeyWord("ResumeV7")]
        RESUMEV7,
        [KeyWord("Reverb")]
        REVERB,
        [KeyWord("Reverb_Off")]
        REVERB_OFF,
        [KeyWord("RFC_Level")]
        RFC_LEVEL,
        [KeyWord("RFC_Off")]
        RFC_OFF,
        [KeyWord("RFC_On")]
        RFC_ON,
        /// <summary>
        /// Robot1 and RobotSound, and their _Off forms, each give one member two path-like
        /// spellings; Robot2 and Robot3 have only one spelling each.
        /// </summary>
        [KeyWord("Robot1", SectionId.PATH_LIKE)]
        [KeyWord("RobotSound", SectionId.PATH_LIKE)]
        ROBOT1,
        [KeyWord("Robot1_Off", SectionId.PATH_LIKE)]
        [KeyWord("RobotSound_Off", SectionId.PATH_LIKE)]
        ROBOT1_OFF,
        [KeyWord("Robot2", SectionId.PATH_LIKE)]
        ROBOT2,
        [KeyWord("Robot2_Off", SectionId.PATH_LIKE)]
        ROBOT2_OFF,
        [KeyWord("Robot3", SectionId.PATH_LIKE)]
        ROBOT3,
        [KeyWord("Robot3_Off", SectionId.PATH_LIKE)]
        ROBOT3_OFF,
        [KeyWord("Robot4", Section = SectionId.PATH_LIKE)]
        ROBOT4,
        [KeyWord("Robot4_Off", Section = SectionId.PATH_LIKE)]
        ROBOT4_OFF,
        [KeyWord("RT_Chorus")]
        RT_CHORUS,
        [KeyWord("RT_Chorus_Off")]
        RT_CHORUS_OFF,
        [KeyWord("RT_Darth")]
        RT_DARTH,
        [KeyWord("RT_Darth_Off")]
        RT_DARTH_OFF,
        [KeyWord("RT_Echo")]
        RT_ECHO,
        [KeyWord("RT_Echo_Off")]
        RT_ECHO_OFF,
        [KeyWord("RT_Ghost")]
        RT_GHOST,
        [KeyWord("RT_Ghost_Off")]
        RT_GHOST_OFF,
        [KeyWord("RT_PitchChange")]
        RT_PITCHCHANGE,
        [KeyWord("RT_PitchChange_Off")]
        RT_PITCHCHANGE_OFF,
        [KeyWord("RT_Play")]
        RT_PLAY,
        [KeyWord("RT_Play_Off")]
        RT_PLAY_OFF,
        [KeyWord("RT_Reverb")]
        RT_REVERB,
        [KeyWord("RT_Reverb_Off")]
        RT_REVERB_OFF,
        [KeyWord("RT_Robot1")]
        RT_ROBOT1,
        [KeyWord("RT_Robot1_Off")]
        RT_ROBOT1_OFF,
        [KeyWord("RT_Robot2")]
        RT_ROBOT2,
        [KeyWord("RT_Robot2_Off")]
        RT_ROBOT2_OFF,
        [KeyWord("RT_Robot3")]
        RT_ROBOT3,
        [KeyWord("RT_Robot3_Off")]
        RT_ROBOT3_OFF,
        [KeyWord("RT_Robot4")]
        RT_ROBOT4,
        [KeyWord("RT_Robot4_Off")]
        RT_ROBOT4_OFF,
        [KeyWord("RXIR")]
        RXIR,
        [KeyWord("SBC_Loop_On")]
        SBC_LOOP_ON,
        [KeyWord("SBC_Loop_Off")]
        SBC_LOOP_OFF,
        [KeyWord("SC_Auto_Detect", SectionId.PATH_LIKE)]
        SC_AUTO_DETECT,
        [KeyWord("SC_RX")]
        SC_RX,
        [KeyWord("SC_RX_Off")]
        SC_RX_OFF,
        [KeyWord("SC_RX_On")]
        SC_RX_ON,
        [KeyWord("SC_TX", SectionId.PATH_LIKE)]
        SC_TX,
        [KeyWord("SDPause", SectionId.PATH_LIKE)]
        SD_PAUSE,
        [KeyWord("SDPlay", SectionId.PATH_LIKE)]
        SD_PLAY,
        [KeyWord("SDPlayS", SectionId.PATH_LIKE)]
        SD_PLAYS,
        [KeyWord("SDResume", SectionId.PATH_LIKE)]
        SD_RESUME,
        [KeyWord("SDStop", SectionId.PATH_LIKE)]
        SD_STOP,
        [KeyWord("SDWaitN", SectionId.PATH_LIKE)]
        SD_WAITN,
        [KeyWord("SDelay")]
        SDELAY,
        [KeyWord("ShortInst_HoldTime")]
        SHORTINST_HOLDTIME,
        /// <summary>
        /// The OKON_ and SingleNote or SinglePlay spellings form pairs on one member each, so
        /// either text stands for the same value. The sustain words below have only the OKON_ form.
        /// </summary>
        [KeyWord("OKON_Off")]
        [KeyWord("SingleNote_Off")]
        OKON_OFF,
        [KeyWord("OKON_On")]
        [KeyWord("SingleNote_On")]
        OKON_ON,
        [KeyWord("OKON_Play")]
        [KeyWord("SinglePlay")]
        OKON_PLAY,
        [KeyWord("OKON_SustainEnd")]
        OKON_SUSTAIN_END,
        [KeyWord("OKON_SustainOff")]
        OKON_SUSTAIN_OFF,
        [KeyWord("OKON_SustainOn")]
        OKON_SUSTAIN_ON,

        [KeyWord("SL_RX")]
        SL_RX,

        [KeyWord("SL_Off")]
        SL_OFF,
        [KeyWord("SL_On")]
        SL_ON,
        [KeyWord("Sleep", SectionId.PATH_LIKE)]
        SLEEP,
        [KeyWord("Sleep_Off", SectionId.PATH_LIKE)]
        SLEEP_OFF,
        [KeyWord("Sleep_On", SectionId.PATH_LIKE)]
        SLEEP_ON,
        [KeyWord("Slow")]
        SLOW,
        [KeyWord("SlowOff")]
        SLOW_OFF,
        [KeyWord("SoundDetect_Off")]
        SOUNDDETECT_OFF,
        [KeyWord("SoundDetect_On")]
        SOUNDDETECT_ON,
        [KeyWord("SpeedChange", SectionId.PATH_LIKE)]
        SPEED_CHANGE,
        [KeyWord("SpeedChange_Off", SectionId.PATH_LIKE)]
        SPEED_CHANGE_OFF,
        [KeyWord("SPI_CS_Off")]
        SPI_CS_OFF,
        [KeyWord("SPI_CS_On")]
        SPI_CS_ON,
        /// <summary>
        /// SPI_RX and SPI_Read share this member, SPI_TX and SPI_Write share the next, and
        /// SPIReadIndex and SPIGetIndex share SPIREADINDEX.
        /// </summary>
        [KeyWord("SPI_RX")]
        [KeyWord("SPI_Read")]
        SPI_RX,
        [KeyWord("SPI_TX")]
        [KeyWord("SPI_Write")]
        SPI_TX,
        [KeyWord("SPIPause")]
        SPIPAUSE,
        [KeyWord("SPIPlay")]
        SPIPLAY,
        [KeyWord("SPIPlayS")]
        SPIPLAYS,
        [KeyWord("SPIReadIndex")]
        [KeyWord("SPIGetIndex")]
        SPIREADINDEX,
        [KeyWord("SPIResume")]
        SPIRESUME,
        [KeyWord("SPIStop")]
        SPISTOP,
        [KeyWord("SPIWaitN")]
        SPIWAITN,
        [KeyWord("SPI_CLKDIV")]
        SPI_CLKDIV,
        [KeyWord("SPI_CPHA")]
        SPI_CPHA,
        [KeyWord("SPI_CPOL")]
        SPI_CPOL,
        [KeyWord("SPI_DP")]
        SPI_DP,
        [KeyWord("SPI_RDP")]
        SPI_RDP,
        [KeyWord("SPI_WREN")]
        SPI_WREN,
        [KeyWord("SPI_WRDIS")]
        SPI_WRDIS,
        [KeyWord("SPI_RDID")]
        SPI_RDID,
        [KeyWord("SPI_CE")]
        SPI_CE,
        [KeyWord("SPI_SE")]
        SPI_SE,
        [KeyWord("SPI_BE")]
        SPI_BE,
        [KeyWord("SPI_WRSR")]
        SPI_WRSR,
        [KeyWord("SPI_RDSR")]
        SPI_RDSR,
        [KeyWord("SPI_WRD")]
        SPI_WRD,
        [KeyWord("SPI_RDD")]
        SPI_RDD,
        [KeyWord("SPI_GetAddr")]
        SPI_GETADDR,
        [KeyWord("Srand")]
        SRAND,
        [KeyWord("Stop")]
        STOP,
        [KeyWord("StopPWM", SectionId.PATH_LIKE)]
        STOP_PWM,
        [KeyWord("StopA")]
        STOPA,
        [KeyWord("StopBG")]
        STOPBG,
        [KeyWord("StopBG1")]
        STOPBG1,
        [KeyWord("StopBG2")]
        STOPBG2,
        [KeyWord("StopBG3")]
        STOPBG3,
        /// <summary>
        /// StopD and StopDelay are one member. StopR, under PATH_LIKE, belongs to STOP_RECORD
        /// instead.
        /// </summary>
        [KeyWord("StopD")]
        [KeyWord("StopDelay")]
        STOPD,
        [KeyWord("StopFG")]
        STOPFG,
        [KeyWord("StopK")]
        STOPK,
        [KeyWord("StopKR")]
        STOPKR,
        [KeyWord("StopM")]
        STOPM,
        [KeyWord("StopMNote")]
        STOPMNOTE,
        [KeyWord("StopR", SectionId.PATH_LIKE)]
        STOP_RECORD,
        [KeyWord("StopS")]
        STOPS,
        [KeyWord("StopT")]
        STOPT,
        [KeyWord("StopV")]
        STOPV,
        [KeyWord("StopV0")]
        STOPV0,
        [KeyWord("StopV1")]
        STOPV1,
        [KeyWord("StopV2")]
        STOPV2,
        [KeyWord("StopV3")]
        STOPV3,
        [KeyWord("StopV4")]
        STOPV4,
        [KeyWord("StopV5")]
        STOPV5,
        [KeyWord("StopV6")]
        STOPV6,
        [KeyWord("StopV7")]
        STOPV7,
        [KeyWord("Storage_Save")]
        STORAGE_SAVE,
        [KeyWord("SW_Reset", SectionId.PATH_LIKE)]
        SW_RESET,
        /// <summary>
        /// The single letters d and x with no section are the switch masks; this d is not the
        /// IO_PIN d of IOPIN_DRIVE. Any_X and KW_X alias SWITCH_MASK_X, and SWITCH_MASK_D has no
        /// alias.
        /// </summary>
        [KeyWord("d")]
        SWITCH_MASK_D,
        [KeyWord("x")]
        SWITCH_MASK_X,
        [KeyWord("Table")]
        TABLE,
        [KeyWord("TableH")]
        TABLEH,
        [KeyWord("TableL")]
        TABLEL,
        [KeyWord("TableM")]
        TABLEM,
        [KeyWord("TempoRst")]
        TEMPORST,
        [KeyWord("TMR_Off", SectionId.PATH_LIKE)]
        TMR_OFF,
        [KeyWord("TMR_On", SectionId.PATH_LIKE)]
        TMR_ON,
        [KeyWord("TMR_Read", SectionId.PATH_LIKE)]
        TMR_READ,
        [KeyWord("Tone")]
        TONE,
        [KeyWord("ToneS")]
        TONES,
        [KeyWord("TouchKey_BGCount", SectionId.PATH_LIKE)]
        TOUCHKEY_BG_COUNT,
        [KeyWord("TouchKey_CLR", SectionId.PATH_LIKE)]
        TOUCHKEY_CLR,
        [KeyWord("TouchKey_Count", SectionId.PATH_LIKE)]
        TOUCHKEY_COUNT,
        [KeyWord("TouchKey_Off", SectionId.PATH_LIKE)]
        TOUCHKEY_OFF,
        [KeyWord("TouchKey_On", SectionId.PATH_LIKE)]
        TOUCHKEY_ON,
        [KeyWord("TouchKey_Scan_Normal", SectionId.PATH_LIKE)]
        TOUCHKEY_SCAN_NORMAL,
        [KeyWord("TouchKey_Scan_Slow", SectionId.PATH_LIKE)]
        TOUCHKEY_SCAN_SLOW,
        [KeyWord("TouchKey_Sensitivity", SectionId.PATH_LIKE)]
        TOUCHKEY_SENSITIVITY,
        [KeyWord("TXIR")]
        TXIR,
        [KeyWord("UART_RX")]
        UART_RX,
        [KeyWord("UART_TX")]
        UART_TX,
        [KeyWord("UART_TX_Busy")]
        UART_TX_BUSY,
        [KeyWord("UART_TX_WaitN")]
        UART_TX_WAITN,
        [KeyWord("Vol_Max")]
        VOL_MAX,
        [KeyWord("Vol_Min")]
        VOL_MIN,
        [KeyWord("Volx1")]
        VOLX1,
        [KeyWord("Volx2")]
        VOLX2,
        [KeyWord("VR_Off", SectionId.PATH_LIKE)]
        VR_OFF,
        [KeyWord("VR_On", SectionId.PATH_LIKE)]
        VR_ON,
        [KeyWord("VR_VAD")]
        VR_VAD,
        [KeyWord("VR_VAD_Off")]
        VR_VAD_OFF,
        [KeyWord("VR_VAD_On")]
        VR_VAD_ON,
        [KeyWord("VRGC_Timeout_CLR", SectionId.PATH_LIKE)]
        VRGC_Timeout_CLR,
        [KeyWord("VT_Training")]
        VT_TRAINING,
        [KeyWord("VT_Delete")]
        VT_DELETE,
        [KeyWord("VT_DeleteAll")]
        VT_DELETEALL,
        [KeyWord("WaitAN")]
        WAITAN,
        [KeyWord("WaitDN")]
        WAITDN,
        [KeyWord("WaitEN", SectionId.PATH_LIKE)]
        WAITEN,
        [KeyWord("WaitKN")]
        WAITKN,
        [KeyWord("WaitKRN")]
        WAITKRN,
        [KeyWord("WaitMN")]
        WAITMN,
        [KeyWord("WaitPN", SectionId.PATH_LIKE)]
        WAITPN,
        [KeyWord("WaitRN", SectionId.PATH_LIKE)]
        WAITRN,
        [KeyWord("WaitSN")]
        WAITSN,
        [KeyWord("WaitTN")]
        WAITTN,
        [KeyWord("WaitVN")]
        WAITVN,
        [KeyWord("WaveId_RX")]
        WAVEID_RX,
        [KeyWord("WaveId_RX_Off")]
        WAVEID_RX_OFF,
        [KeyWord("WaveId_RX_On")]
        WAVEID_RX_ON,
        [KeyWord("WaveId_TX")]
        WAVEID_TX,
        [KeyWord("WDT_Clear")]
        [KeyWord("WDT_CLR")]
        WDTCLEAR,

        [KeyWord("Vol")]
        [KeyWord("@Vol")]
        SYSVAR_VOL,
        [KeyWord("Voice")]
        [KeyWord("@Voice")]
        SYSVAR_VOICE,
        [KeyWord("@Voice0")]
        SYSVAR_VOICE0,
        [KeyWord("@Voice1")]
        SYSVAR_VOICE1,
        [KeyWord("@Voice2")]
        SYSVAR_VOICE2,
        [KeyWord("@Voice3")]
        SYSVAR_VOICE3,
        [KeyWord("@Voice4")]
        SYSVAR_VOICE4,
        [KeyWord("@Voice5")]
        SYSVAR_VOICE5,
        [KeyWord("@Voice6")]
        SYSVAR_VOICE6,
        [KeyWord("@Voice7")]
        SYSVAR_VOICE7,
        [KeyWord("@PauseV")]
        SYSVAR_PAUSEV,
        [KeyWord("@PauseV0")]
        SYSVAR_PAUSEV0,
        [KeyWord("@PauseV1")]
        SYSVAR_PAUSEV1,
        [KeyWord("@PauseV2")]
        SYSVAR_PAUSEV2,
        [KeyWord("@PauseV3")]
        SYSVAR_PAUSEV3,
        [KeyWord("@PauseV4")]
        SYSVAR_PAUSEV4,
        [KeyWord("@PauseV5")]
        SYSVAR_PAUSEV5,
        [KeyWord("@PauseV6")]
        SYSVAR_PAUSEV6,
        [KeyWord("@PauseV7")]
        SYSVAR_PAUSEV7,
        [KeyWord("@Tone")]
        SYSVAR_TONE,
        [KeyWord("@PauseT")]
        SYSVAR_PAUSET,
        [KeyWord("PGA_Gain", Section = SectionId.PATH_LIKE)]
        SYSVAR_PGA_GAIN,
        [KeyWord("PP_Gain", Section = SectionId.PATH_LIKE)]
        SYSVAR_PP_GAIN,
        [KeyWord("@Melody")]
        SYSVAR_MELODY,
        [KeyWord("@PauseM")]
        SYSVAR_PAUSEM,
        /// <summary>
        /// TEMPO sits among the system variables without the SYSVAR_ prefix. The alias Tempo
        /// repeats its keyword, and SYSMETRO, TEMPO_INTERVAL and tempodata equal it.
        /// </summary>
        [KeyWord("Tempo")]
        TEMPO,
        [KeyWord("M_CH1_Vol")]
        SYSVAR_M_CH1_VOL,
        [KeyWord("M_CH2_Vol")]
        SYSVAR_M_CH2_VOL,
        [KeyWord("M_CH3_Vol")]
        SYSVAR_M_CH3_VOL,
        [KeyWord("M_CH4_Vol")]
        SYSVAR_M_CH4_VOL,
        [KeyWord("M_CH5_Vol")]
        SYSVAR_M_CH5_VOL,
        /// <summary>
        /// From channel 6 up to channel 16 the spelling ends in lowercase vol, while channels 1 to
        /// 5 end in Vol; the member names keep VOL throughout.
        /// </summary>
        [KeyWord("M_CH6_vol")]
        SYSVAR_M_CH6_VOL,
        [KeyWord("M_CH7_vol")]
        SYSVAR_M_CH7_VOL,
        [KeyWord("M_CH8_vol")]
        SYSVAR_M_CH8_VOL,
        [KeyWord("M_CH9_vol")]
        SYSVAR_M_CH9_VOL,
        [KeyWord("M_CH10_vol")]
        SYSVAR_M_CH10_VOL,
        [KeyWord("M_CH11_vol")]
        SYSVAR_M_CH11_VOL,
        [KeyWord("M_CH12_vol")]
        SYSVAR_M_CH12_VOL,
        [KeyWord("M_CH13_vol")]
        SYSVAR_M_CH13_VOL,
        [KeyWord("M_CH14_vol")]
        SYSVAR_M_CH14_VOL,
        [KeyWord("M_CH15_vol")]
        SYSVAR_M_CH15_VOL,
        [KeyWord("M_CH16_vol")]
        SYSVAR_M_CH16_VOL,
        /// <summary>
        /// V_CH0_Vol to V_CH7_Vol carry no section. CH0_Vol to CH7_Vol further down are separate
        /// members bound to PATH_LIKE. The frequency words spell Ch in mixed case and stop at
        /// channel 3.
        /// </summary>
        [KeyWord("V_CH0_Vol")]
        SYSVAR_V_CH0_VOL,
        [KeyWord("V_CH1_Vol")]
        SYSVAR_V_CH1_VOL,
        [KeyWord("V_CH2_Vol")]
        SYSVAR_V_CH2_VOL,
        [KeyWord("V_CH3_Vol")]
        SYSVAR_V_CH3_VOL,
        [KeyWord("V_CH4_Vol")]
        SYSVAR_V_CH4_VOL,
        [KeyWord("V_CH5_Vol")]
        SYSVAR_V_CH5_VOL,
        [KeyWord("V_CH6_Vol")]
        SYSVAR_V_CH6_VOL,
        [KeyWord("V_CH7_Vol")]
        SYSVAR_V_CH7_VOL,
        [KeyWord("V_Ch0_Freq")]
        SYSVAR_V_CH0_FREQ,
        [KeyWord("V_Ch1_Freq")]
        SYSVAR_V_CH1_FREQ,
        [KeyWord("V_Ch2_Freq")]
        SYSVAR_V_CH2_FREQ,
        [KeyWord("V_Ch3_Freq")]
        SYSVAR_V_CH3_FREQ,
        /// <summary>
        /// These path-like channel volumes hold values of their own, distinct from SYSVAR_V_CH0_VOL
        /// to SYSVAR_V_CH7_VOL, even though the text differs only by the V_ prefix.
        /// </summary>
        [KeyWord("CH0_Vol", SectionId.PATH_LIKE)]
        CH0_VOL,
        [KeyWord("CH1_Vol", SectionId.PATH_LIKE)]
        CH1_VOL,
        [KeyWord("CH2_Vol", SectionId.PATH_LIKE)]
        CH2_VOL,
        [KeyWord("CH3_Vol", SectionId.PATH_LIKE)]
        CH3_VOL,
        [KeyWord("CH4_Vol", SectionId.PATH_LIKE)]
        CH4_VOL,
        [KeyWord("CH5_Vol", SectionId.PATH_LIKE)]
        CH5_VOL,
        [KeyWord("CH6_Vol", SectionId.PATH_LIKE)]
        CH6_VOL,
        [KeyWord("CH7_Vol", SectionId.PATH_LIKE)]
        CH7_VOL,
        [KeyWord("@Delay")]
        SYSVAR_DELAY,
        /// <summary>
        /// Action here carries no section, so it is not the option word Action that belongs to
        /// ACTION. Action, action, ActionCh, Cmd_ChannelIn, KW_ACTIONCH and TACTION all equal this
        /// member.
        /// </summary>
        [KeyWord("Action")]
        SYSVAR_ACTION,
        [KeyWord("Calibrate", SectionId.PATH_LIKE)]
        SYSVAR_CALIBRATE,
        [KeyWord("Random")]
        SYSVAR_RANDOM,
        [KeyWord("Randomh")]
        SYSVAR_RANDOMH,
        [KeyWord("Randoml")]
        SYSVAR_RANDOML,
        [KeyWord("Checksum")]
        SYSVAR_CHECKSUM,
        /// <summary>
        /// The expander mode words are spelled in lowercase. For each of the eight values, the
        /// later alias block reuses that spelling as a member name and adds MOD_ and RESV_ names,
        /// so exp0_p0m, MOD_EXP0P0M and RESV_EXP0_P0M all equal SYSVAR_EXP0_P0M.
        /// </summary>
        [KeyWord("exp0_p0m")]
        SYSVAR_EXP0_P0M,
        [KeyWord("exp0_p1m")]
        SYSVAR_EXP0_P1M,
        [KeyWord("exp1_p0m")]
        SYSVAR_EXP1_P0M,
        [KeyWord("exp1_p1m")]
        SYSVAR_EXP1_P1M,
        [KeyWord("exp2_p0m")]
        SYSVAR_EXP2_P0M,
        [KeyWord("exp2_p1m")]
        SYSVAR_EXP2_P1M,
        [KeyWord("exp3_p0m")]
        SYSVAR_EXP3_P0M,
        [KeyWord("exp3_p1m")]
        SYSVAR_EXP3_P1M,
        [KeyWord("SPI_Checksum")]
        SYSVAR_SPI_CHECKSUM,
        [KeyWord("ChUsed")]
        SYSVAR_CHUSED,
        [KeyWord("pwmio")]
        SYSVAR_PWMIO,
        /// <summary>
        /// pam to pfm are path-like system variables. The unattributed members PAM, PBM, PDM, PEM
        /// and PFM in the later run hold values of their own. The lowercase aliases pam, pbm, pcm,
        /// pdm, pem and pfm equal these SYSVAR_ members.
        /// </summary>
        [KeyWord("pam", SectionId.PATH_LIKE)]
        SYSVAR_PAM,
        [KeyWord("pbm", SectionId.PATH_LIKE)]
        SYSVAR_PBM,
        [KeyWord("pcm", SectionId.PATH_LIKE)]
        SYSVAR_PCM,
        [KeyWord("pdm", SectionId.PATH_LIKE)]
        SYSVAR_PDM,
        [KeyWord("pem", SectionId.PATH_LIKE)]
        SYSVAR_PEM,
        [KeyWord("pfm", SectionId.PATH_LIKE)]
        SYSVAR_PFM,
        [KeyWord("NoteVibrato", SectionId.PATH_LIKE)]
        SYSVAR_NOTE_VIBRATO,
        [KeyWord("RT_Vol", SectionId.PATH_LIKE)]
        SYSVAR_RT_VOL,
        [KeyWord("SPIVol")]
        SYSVAR_SPIVOL,

        // SPI0, SPI1, SPI2, EF, ROM, UDR 既是保留字也是(NS)-SPI-index 選項中的常數
        [KeyWord("SPI0")]
        SPI0,
        /// <summary>
        /// Only SPI0 and SPI1 gain second names near the end, SET_SPI0 and SET_SPI1; SPI2, EF, ROM
        /// and UDR have none.
        /// </summary>
        [KeyWord("SPI1")]
        SPI1,
        [KeyWord("SPI2")]
        SPI2,
        [KeyWord("EF")]
        EF,
        [KeyWord("ROM")]
        ROM,
        [KeyWord("UDR")]
        UDR,
        [KeyWord("Instrument")]
        INSTRUMENT,
        [KeyWord("InstNoteAllOff")]
        INSTNOTE_ALLOFF,
        [KeyWord("InstNoteOn")]
        INSTNOTE_ON,
        [KeyWord("InstNoteOff")]
        INSTNOTE_OFF,
        [KeyWord("DrumNoteOn")]
        DRUMNOTE_ON,
        [KeyWord("DrumNoteOff")]
        DRUMNOTE_OFF,
        [KeyWord("DynamicOn")]
        DYNAMIC_ON,
        [KeyWord("DynamicOff")]
        DYNAMIC_OFF,
        [KeyWord("Auto")]
        AUTO,
        [KeyWord("Gliss")]
        GLISS,
        [KeyWord("LVD")]
        LVD,
        /// <summary>
        /// MaxSingleNote counts only under PATH_LIKE. MAX_SN, VarSingleMax, lowNote,
        /// maxsinglenotetime and voice_max_max_single_note_time all alias this value.
        /// </summary>
        [KeyWord("MaxSingleNote", SectionId.PATH_LIKE)]
        MAX_SINGLENOTE,

        [KeyWord("VR_HitScore")]
        VR_HIT_SCORE,
        [KeyWord("VR_HitID")]
        VR_HIT_ID,
        /// <summary>
        /// The unattributed run that follows MIDI_PITCH continues the numbering from MIDI_PITCH
        /// plus one, so every name added there also shifts NULL.
        /// </summary>
        [KeyWord("VR_Loading")]
        VR_LOADING,
        /// <summary>
        /// Last member with a keyword.
        /// </summary>
        [KeyWord("MIDI_Pitch")]
        MIDI_PITCH,
        // Names the chip compilers (068-072) and the editor (076) use.
        _0,
        /// <summary>
        /// Names in this run start with an underscore where the word would begin with a digit,
        /// since C# identifiers cannot start with one.
        /// </summary>
        _0MA,
        _12MA,
        _1M,
        _1MA,
        _2MA,
        _3MA,
        _4MA,
        __IrTxConnectionPreevent__,
        __IrTxPowerOffEvent__,
        A,
        A_BUSY,
        ActionChD0,
        ActionChD1,
        ActionChD2,
        ActionChD3,
        ActionChD4,
        ActionChD5,
        ActionChU,
        ActionChV,
        ACTIONMARK,
        ADC,
        ADC_MODE,
        Al,
        All,
        At_120Hz,
        At_30Hz,
        At_60Hz,
        At_72Hz,
        At_80Hz,
        At_90Hz,
        At_90Hz_with_120Hz_flicker_free,
        At_96Hz,
        ATH_P,
        BACKLIGHT_TYPE_B_OUTPUT_PORT,
        BANK1_MELODY_PCM_ALIAS,
        BANK2_MELODY_PCM_ALIAS,
        BatteryProtect,
        BBEDGE_L_ALIAS,
        BBEDGE_LC_ALIAS,
        BBEDGE_R_ALIAS,
        BBEDGE_RC_ALIAS,
        BBVOW_L_ALIAS,
        BBVOW_LC_ALIAS,
        BBVOW_N0_ALIAS,
        BBVOW_N1_ALIAS,
        BBVOW_N2_ALIAS,
        BBVOW_N3_ALIAS,
        BBVOW_N4_ALIAS,
        BBVOW_N5_ALIAS,
        BBVOW_N6_ALIAS,
        BBVOW_N7_ALIAS,
        BBVOW_R_ALIAS,
        BBVOW_RC_ALIAS,
        BD_INITIALIZE_LOCK,
        BinaryOut,
        BLINK,
        Blink_2DotHz,
        Blink_5Hz,
        Booster,
        Both,
        BOTTOM_WAKEUP,
        BREAK,
        Bright,
        BUZZER_MODE,
        BZ_INITIALIZE_LOCK,
        BZOUT,
        BZOUT1,
        CarMOde,
        CB,
        CCH,
        CCHUSED,
        ch1,
        ch2,
        ch3,
        CH3_LOOP_OFF_ALIAS,
        CH3_LOOP_ON_ALIAS,
        ch4,
        Charge,
        CHATTER_TYPE,
        ChInfo1,
        ChInfo2,
        ChInfo3,
        ChInfo4,
        ChInfo5,
        ChInfo6,
        ChromaLevel,
        CIO,
        CLEAR_ADDRESS_ALIAS,
        CLEAR_NUMBER_ALIAS,
        CMD,
        CMV,
        CMV0,
        CMV1,
        CMV2,
        CMV3,
        CMV4,
        CMV5,
        CMV6,
        CMV7,
        COLD,
        ColdBootTrigger,
        Command,
        Command_2byte,
        Command_4byte,
        COMMENT,
        COMMON_X_TRANSPOSE_DATA,
        COMPATIBLE,
        CONNECTED,
        ConnectedAt,
        ConnectorInOut,
        ConnectorOnAt,
        ConnectorState,
        CONSTF,
        ContrastLevel,
        COUNT_UP,
        CPA,
        CPM,
        Cpu,
        CPV,
        CPV0,
        CPV1,
        CPV2,
        CPV3,
        CPV4,
        CPV5,
        CPV6,
        CPV7,
        CPWM,
        CUE,
        CWM,
        CWV,
        DaR,
        Dark,
        DATA16,
        DATA8,
        Datum,
        DELETE_STOP_ALIAS,
        Density,
        DIM_INPUT_STATE,
        DIM_KEY2ACTION,
        DIM_KEY2MELODY,
        DIMIS,
        DIMQF,
        DIMQFEND,
        DIMV2K,
        DIR,
        DIRECT_CHATTERING,
        DIRECT_REPETITION,
        DirectInput,
        DirectInputBinaryShifting,
        DirectInputBinaryShifting_PlusMask,
        DirectInputBinaryShifting_WithShortcut,
        DirectInputComputeKeyDetection,
        DirectInputKeepMapping,
        DirectInputLevelKeyDetection,
        DirectInputLongCodeMatching,
        DirectInputMatrixWakeupDetection,
        DirectInputMemoryMappingCheck,
        DirectInputMode,
        DirectInputMultiEntryDetection,
        DirectInputNoBonkDetection,
        DirectInputNoBounce,
        DirectInputNoBounce_Fixed,
        DirectInputNoBounce_PlusMask,
        DirectInputPowerOnIr,
        DirectInputPowerOnIr_NecOnly,
        DirectInputPowerOnIr_Sony_15bit_12bit,
        DirectInputPowerOnIr_Sony_20bit_12bit,
        DirectInputPowerOnIr_Sony_20bit_13bit,
        DirectInputPowerOnIr_Toshiba,
        DirectInputPowerOnIr_TvOnly,
        DirectInputShifting,
        DirectInputSporadic,
        DirectInputTriggerTable,
        DirectInputWakeupDetection,
        DirectInputWakeupDetectionMultiMode,
        DirectInputWakeupDetectionPlus,
        DirectInputWakeupSamePregroup,
        DIRECTKEY,
        DIRECTKEY_INJECT,
        DIRECTKEY_INJECT_IF,
        DirectOutputMode,
        DISABLED,
        DISCONNECT,
        DLY,
        DT,
        ECHO_2YES_ALIAS,
        ECHO_NO_ALIAS,
        ECHO_OUT_A_ALIAS,
        ECHO_OUT_B_ALIAS,
        ECHO_PULSE_ALIAS,
        ECHO_YES_ALIAS,
        END_REPEAT,
        END_REPEAT_AT,
        END_REPEAT_IF,
        Exit,
        ExitScene,
        EXTERNAL_INPUT,
        EXTI,
        Fail,
        FAST_DEBOUNCE,
        FL_BLK,
        Flash,
        FM1_Freq,
        FM2_Freq,
        FM3_Freq,
        FM4_Freq,
        FM5_Freq,
        FM6_Freq,
        FM7_Freq,
        FM8_Freq,
        FORBID_NON_INITIALIZED_QUTPUT,
        FORBID_RESET,
        Freq5A,
        FUNCTION,
        FUNCTION_CALL,
        GOSUB_RETURN_ALIAS,
        GPIO,
        GPIO_IMODE_OD,
        GPIO_IMODE_PD,
        Half,
        HAPPOKINIANNAPAGODAPA_ALIAS,
        HI_Z_SEL_BOTH,
        HI_Z_SEL_NEG,
        HI_Z_SEL_POS,
        HIOUT,
        HookBack,
        HookBackColdBoot,
        I2C,
        IK_KEYSCAN,
        IMAGE_INTERVAL,
        IN_AD_ALIAS,
        IN_ANODE_ALIAS,
        IN_BB_ALIAS,
        IN_CA_ALIAS,
        IN_CATHODE_ALIAS,
        IN_CB_ALIAS,
        IN_CH01_ALIAS,
        IN_CH01C_ALIAS,
        IN_CH02_ALIAS,
        IN_CH02C_ALIAS,
        IN_CH03_ALIAS,
        IN_CH04_ALIAS,
        IN_CH05_ALIAS,
        IN_CH06_ALIAS,
        IN_CH07_ALIAS,
        IN_CH08_ALIAS,
        IN_CH09_ALIAS,
        IN_CL_ALIAS,
        IN_CR_ALIAS,
        IN_IR_ALIAS,
        IN_KS_ALIAS,
        IN_MENU_ALIAS,
        IN_SIGNAL_ALIAS,
        INCACTION,
        INCKI,
        INCKL,
        INCKS,
        INCMI,
        INCML,
        INCMS,
        INCTR,
        INCTRI,
        INCTRL,
        Indeterminate,
        Init,
        INITIALIZE_HIGH_LEVEL,
        INITIALIZE_LOW_LEVEL,
        INPUT_FLOAT,
        INPUT_INVERT,
        INPUT_PULL_HIGH,
        INPUT_PULL_LOW,
        INPUT_PULLDOWN,
        INPUT_PULLUP,
        INPUT_STATE,
        INPUTMODE,
        Interpolation,
        INTR,
        INVERT_OUTPUT,
        IO_EXPANDER,
        IO_I2C,
        IO_MATRIX_GND,
        IO_MATRIX_VDD,
        IO_PIN,
        IO_PIN_CHANGE,
        IO_PIN_SHADOW_REGISTER_LOAD,
        IO_RECV,
        IO_SEND,
        IO_SPI,
        IoExpLvd,
        IR,
        IR_STOP_ALIAS,
        ir_transmitter_control_pwm_freq_0,
        ir_transmitter_control_pwm_freq_1,
        ir_transmitter_control_pwm_freq_2,
        ir_transmitter_control_pwm_freq_3,
        IrReception,
        IrTxPlayEnd,
        IrTxPlayEvent,
        JUMP,
        JUMPTO,
        KEYBOARD,
        KEYDETECT_MODE,
        KEYDETECT_MODE_DOME,
        KEYDETECT_MODE_FLEX,
        KEYDETECT_MODE_TOUCH,
        KeyFineAdjustment,
        KEYLOAD_MODE_DOME,
        KEYLOAD_MODE_TOUCH,
        KeyReleaseTime,
        KEYXOR_MODE_DOME,
        KEYXOR_MODE_FLEX,
        KEYXOR_MODE_TOUCH,
        LCD_ACCELERATE,
        LCD_ADJUST_V4,
        LCD_BIAS,
        LCD_CONTRAST,
        LCD_DEVIATION,
        Le0Trigger,
        LED,
        LED_HOLD_12_ALIAS,
        LED_HOLD_8_ALIAS,
        LED_HOLD_MAX_ALIAS,
        LED_OFF_ALIAS,
        LED_ON_ALIAS,
        LED_PULSE_ALIAS,
        LEFT_INF_ALIAS,
        LFO_0_375_ALIAS,
        LFO_MINUS_0_75_ALIAS,
        LFO_MINUS_1_0_ALIAS,
        LFO_MINUS_1_5_ALIAS,
        LFO_MINUS_2_0_ALIAS,
        LFO_MINUS_2_25_ALIAS,
        LFO_MINUS_3_0_ALIAS,
        LFO_OFF_ALIAS,
        LFO_ON_ALIAS,
        LFO_PLUS_0_75_ALIAS,
        LFO_PLUS_1_0_ALIAS,
        LFO_PLUS_1_5_ALIAS,
        LFO_PLUS_2_0_ALIAS,
        LFO_PLUS_2_25_ALIAS,
        LFO_PLUS_3_0_3_3125_ALIAS,
        LFO_PLUS_3_0_ALIAS,
        LFO_PLUS_3_125_ALIAS,
        LightSensorInit,
        LightSensorWAIT,
        LINEARIZE,
        LONG_COMMENT,
        LongDigitInput,
        LowVoltageDetect,
        LSB,
        LTT,
        LVCMOS,
        LVL,
        LVM,
        m_AC,
        m_USB,
        MACRO,
        MACRO_END,
        MARL_MELODY,
        MatrixGroup0,
        MatrixGroup1,
        MatrixGroup2,
        MatrixGroup3,
        MatrixInput,
        MATRIXKEY,
        MC_ADD_ALIAS,
        MC_ADD_ALL_ALIAS,
        MC_ADD_PULSE_ALIAS,
        MC_ADD_SET_SKIP_ALIAS,
        MC_ADD_SKIP_ALIAS,
        MC_ADD_XY_ALIAS,
        MC_SET_ALIAS,
        MELODY_RECALL,
        Middle,
        MIXEDPATH,
        MIXEDPATH_CALL,
        MIXEDPATH_COMMENT,
        MIXEDPATH_END,
        MIXEDPATH_JMPTO,
        MIXEDPATH_LBL,
        MIXEDPATH_SYMBOL,
        MIXEDPATHACTION,
        MIXEDPATHBLK,
        MIXEDPATHINCMUX,
        MIXEDPATHINCMUXI,
        MIXEDPATHINCMUXS,
        MIXEDPATHMARL_MELODY,
        MIXEDPATHMELODY,
        MIXEDPATHMELODY_RECALL,
        MIXEDPATHOVERLAY,
        MIXEDPATHOVERLAYKEY,
        MIXEDPATHSIZE,
        MIXEDPATHTOTAL,
        MIXEDPATHVOICE,
        Mode2,
        Mode3,
        MODULE1,
        MODULE2,
        MODULE3,
        MODULE4,
        MODULE5,
        MODULE6,
        MP_ADD_ALIAS,
        MPATH_BIT,
        MPATH_BLK,
        MPATH_CHN,
        MPATH_CHN1,
        MPATH_CHN2,
        MPATH_DAC,
        MPATH_DAC1,
        MPATH_DAC2,
        MPATH_DAC_MIX,
        MPATH_DIGITAL_MONO_LEFT,
        MPATH_DIGITAL_MONO_RIGHT,
        MPATH_DIGITAL_STEREO,
        MPATH_DIGITAL_STEREO_SWAP,
        MPATH_DPCM,
        MPATH_FADPCM,
        MPATH_FAIFF,
        MPATH_FEEPROM,
        MPATH_FMIDI,
        MPATH_FMP3,
        MPATH_FOGG,
        MPATH_FOTP,
        MPATH_FPACK,
        MPATH_FPCM,
        MPATH_FPCM_MONO,
        MPATH_FPCM_STEREO,
        MPATH_FRAW,
        MPATH_FSAMPLE,
        MPATH_FSOUNDFONT,
        MPATH_FSPI_FLASH,
        MPATH_FSPI_RAM,
        MPATH_FSPI_ROM,
        MPATH_FWAV,
        MPATH_HEADER,
        MPATH_HZ,
        MPATH_LOOP,
        MPATH_LOOP1,
        MPATH_LOOP2,
        MPATH_LOOP3,
        MPATH_LOOP4,
        MPATH_LOOP_BACK,
        MPATH_LOOP_FORE,
        MPATH_LOOP_NEXT,
        MPATH_LOOP_PREV,
        MPATH_NC,
        MPATH_NC_NS,
        MPATH_NO_LOOP,
        MPATH_NS,
        MPATH_OUTPUT_BIT_INVERT,
        MPATH_OUTPUT_BIT_MSB1_TO_0,
        MPATH_OUTPUT_BIT_MSB1_TO_0_INVERT,
        MPATH_OUTPUT_BIT_REMOVE,
        MPATH_OUTPUT_BIT_REMOVE_INVERT,
        MPATH_OUTPUT_ENCODE_ADPCM,
        MPATH_OUTPUT_ENCODE_NIBBLE,
        MPATH_OUTPUT_ENCODE_NIBBLE_COMBINE,
        MPATH_OUTPUT_ENCODE_PCM,
        MPATH_OUTPUT_ENCODE_TWO_BIT,
        MPATH_OUTPUT_LOOP,
        MPATH_SEGMENT,
        MPATH_TABLE_MONO10_44K1,
        MPATH_TABLE_MONO10_44K1_NC,
        MPATH_TABLE_MONO12_44K1,
        MPATH_TABLE_MONO12_44K1_NC,
        MPATH_TABLE_MONO16_11K025,
        MPATH_TABLE_MONO16_11K025_NC,
        MPATH_TABLE_MONO16_22K05,
        MPATH_TABLE_MONO16_22K05_NC,
        MPATH_TABLE_MONO16_44K1,
        MPATH_TABLE_MONO16_44K1_NC,
        MPATH_TABLE_MONO8_11K1,
        MPATH_TABLE_MONO8_11K1_OSC1,
        MPATH_TABLE_MONO8_22K1,
        MPATH_TABLE_MONO8_22K1_OSC1,
        MPATH_TABLE_MONO8_44K1,
        MPATH_TABLE_MONO8_44K1_NC,
        MPATH_TABLE_NC,
        MPATH_TABLE_STEREO10_44K1,
        MPATH_TABLE_STEREO10_44K1_NC,
        MPATH_TABLE_STEREO12_44K1,
        MPATH_TABLE_STEREO12_44K1_NC,
        MPATH_TABLE_STEREO16_11K025,
        MPATH_TABLE_STEREO16_11K025_NC,
        MPATH_TABLE_STEREO16_22K05,
        MPATH_TABLE_STEREO16_22K05_NC,
        MPATH_TABLE_STEREO16_44K1,
        MPATH_TABLE_STEREO16_44K1_NC,
        MPATH_TABLE_STEREO8_11K1,
        MPATH_TABLE_STEREO8_11K1_OSC1,
        MPATH_TABLE_STEREO8_22K1,
        MPATH_TABLE_STEREO8_22K1_OSC1,
        MPATH_TABLE_STEREO8_44K1,
        MPATH_TABLE_STEREO8_44K1_NC,
        MpScSw1,
        MpScSw2,
        MpSw1,
        MpSw2,
        MpSwitch1,
        MpSwitch2,
        MpSwitch3,
        MSB,
        N_BUSY,
        NaviLed,
        NCH,
        NEGA_EDGE,
        NMOS,
        NO,
        NO_OUT,
        NOTE_ON_ALIAS,
        NoteValue,
        NY5,
        OC0,
        OD_MODE,
        OHM010,
        OHM100,
        ON,
        ONE,
        OPT_DISABLE,
        OPT_ENABLE,
        OPT_FLOATING,
        OPT_HIGH,
        OPT_INPUT,
        OPT_LOW,
        OPT_OPEN_DRAIN,
        OPT_OUTPUT,
        OPT_PULLDOWN,
        OPT_PULLHIGH,
        OPT_PULLHIGH_1V,
        OPT_PULLHIGH_3V,
        OPT_PULLHIGH_5V,
        OPT_STATUS,
        OS_PFS,
        OSC_1K,
        OSC_2K,
        OSC_BCLOCK,
        OSC_ENA,
        OSC_GND,
        OSC_H5K8,
        OSC_H8K,
        OSC_HCLOCK,
        OSC_IN1,
        OSC_IN2,
        OSC_INPUT,
        OSC_LCLOCK,
        OSC_MISO,
        OSC_MOSI,
        OSC_OUTPUT,
        OSC_PWM,
        OSC_RESET,
        OSC_SCLOCK,
        OSC_SPEAKER,
        OSC_TOUT,
        OSC_VDD,
        OscInMode,
        OscOutMode,
        OSTMODE,
        OUTPUT_BUSY,
        OUTPUT_INIT,
        OUTPUT_LED_ALIAS,
        OUTPUT_SWITCH_ALIAS,
        OUTPUTMODE,
        PACKAGE,
        PACKAGE_ACTION,
        PACKAGE_ACTIONMARK,
        PACKAGE_END,
        PACKAGE_MELODY,
        PACKAGE_SENTENCE,
        PACKAGE_SENTENCE_EX,
        PACKAGE_TABLE,
        PACKAGE_VOICE,
        /// <summary>
        /// PAM, PBM, PDM, PEM and PFM are plain members with values in this run. MOD_PAM, RESV_PAM,
        /// pam and the rest of that alias group equal SYSVAR_PAM, never this member.
        /// </summary>
        PAM,
        PAN_0_ALIAS,
        PAN_MINUS_10_ALIAS,
        PAN_MINUS_13_ALIAS,
        PAN_MINUS_2_ALIAS,
        PAN_MINUS_4_ALIAS,
        PAN_MINUS_6_ALIAS,
        PAN_MINUS_8_ALIAS,
        PAN_MINUS_INF_ALIAS,
        PAN_PLUS_10_ALIAS,
        PAN_PLUS_13_ALIAS,
        PAN_PLUS_2_ALIAS,
        PAN_PLUS_4_ALIAS,
        PAN_PLUS_6_ALIAS,
        PAN_PLUS_8_ALIAS,
        PBM,
        PD,
        PD_KEY_FURTHER_TIME,
        PD_KEY_INTERVAL_TIME,
        PDM,
        PEDAL_NEXT_ALIAS,
        PEDAL_OFF_ALIAS,
        PEDAL_ON_ALIAS,
        PEM,
        PERFORMANCE_TYPE_WITH_AB,
        PeriodicWakeup,
        PFM,
        PH,
        PH_370K,
        PH_80K,
        PIN_PWM,
        PITCH_0_ALIAS,
        PITCH_KS_ALIAS,
        PITCH_MINUS_12_5_ALIAS,
        PITCH_MINUS_12_ALIAS,
        PITCH_MINUS_6_25_ALIAS,
        PITCH_MINUS_6_ALIAS,
        PITCH_MINUS_INF_ALIAS,
        PITCH_OFF_ALIAS,
        PITCH_ON_ALIAS,
        PITCH_PLUS_12_5_ALIAS,
        PITCH_PLUS_12_ALIAS,
        PITCH_PLUS_6_25_ALIAS,
        PITCH_PLUS_6_ALIAS,
        Player,
        PLAYING_CHECK_ALIAS,
        PMOS,
        Point,
        POLARITY,
        port,
        PORT_H_ALIAS,
        PORT_L_ALIAS,
        PORT_OFF_ALIAS,
        PORT_ON_ALIAS,
        PortA,
        PortB,
        PortC,
        PortD,
        PortE,
        PortF,
        PortG,
        PortH,
        POSI_EDGE,
        PowerOperation,
        PowerState,
        PowerState_1_5byte,
        PowerState_1byte,
        PowerState_2byte,
        PowerState_4byte,
        PreMelody,
        PRESENTATION,
        Proc,
        PU_MODE,
        PU_PD,
        PULL_DOWN,
        PULL_DOWN_CMOS,
        PULL_DOWN_NMOS,
        PULL_UP,
        PULLDOWN_MODE,
        PULLDOWN_MODE_ALL,
        PULLDOWN_MODE_HOLD,
        PULLDOWN_MODE_MULTIPLE,
        PULLDOWN_MODE_SINGLE,
        PULLHIGH_RESISTOR,
        PULLHIGHR,
        Push,
        PWM0_OUT,
        PWM128,
        PWM1_OUT,
        PWM256,
        PWM256FA,
        PWM_FREQUENCY,
        PWM_MARK,
        PWM_OUTPUT,
        PWM_PRESCALER,
        PWMR_CHATTERING,
        PWMR_NORMAL,
        PWUP,
        QIO_CUSTOM,
        QIO_MSG,
        QIO_WAIT,
        QIO_WAITING,
        R100K,
        R370K,
        READ,
        /// <summary>
        /// READ_RX is the target of the alias ReadRx. It is a plain member, unrelated in value to
        /// IR_RX, SC_RX or UART_RX.
        /// </summary>
        READ_RX,
        RedLed,
        REDUNDANCE_FREQUENCY,
        REENTRANCE_PACKAGE,
        REENTRANCE_PACKAGE_ACTION,
        REENTRANCE_PACKAGE_END,
        REENTRANCE_PACKAGE_MELODY,
        REENTRANCE_PACKAGE_SENTENCE,
        REENTRANCE_PACKAGE_VOICE,
        RefreshRate,
        REG_off,
        REG_on,
        ReleaseBatteryProtect,
        REMOCON_MODE,
        REPEAT,
        REPEAT_N,
        REPEAT_R,
        RESERVED_CHECKSUM,
        RESERVED_FAST,
        RESERVED_LCD,
        RESERVED_MI,
        RESERVED_MODE,
        RESERVED_OD_LCD,
        RESERVED_OD_PU,
        RESERVED_OD_PUPD,
        RESERVED_VIH,
        RESERVED_VIH_LCD,
        RESERVED_VIH_OD_LCD,
        RESERVED_VIH_OD_PU,
        RESERVED_VIH_OD_PUPD,
        RETURN,
        RF,
        RFC,
        RFC_CX,
        RFC_PC,
        RFC_RFC,
        RFC_RFD,
        RFC_RR,
        RFC_RS,
        RFC_RXLFT,
        RFC_TXT,
        RSTREQ,
        SampleRate,
        SC_IR_DATA,
        SC_SPI_CLOCK,
        SC_SPI_DATA,
        SC_SPI_DATA1,
        SC_SYS,
        Scan_H,
        ScanFourPass,
        Scene,
        SCHMITT,
        SE_ARPEGGIO01_ALIAS,
        SE_ARPEGGIO02_ALIAS,
        SE_ARPEGGIO03_ALIAS,
        SE_ARPEGGIO04_ALIAS,
        SE_ARPEGGIO05_ALIAS,
        SE_ARPEGGIO06_ALIAS,
        SE_ARPEGGIO07_ALIAS,
        SE_BREAK2_ALIAS,
        SE_BREAK_ALIAS,
        SE_GATE2_ALIAS,
        SE_GATE_ALIAS,
        SE_HIHAT_ALIAS,
        SE_PCM1_ALIAS,
        SE_PCM2_ALIAS,
        SE_PCM3_ALIAS,
        SE_REVERSE_ALIAS,
        SE_RIM_ALIAS,
        SEG,
        Sense_I,
        Sense_O,
        SensorReadBack,
        SENTENCE,
        SENTENCE_EX,
        Shc,
        SHIFT_CLK,
        SHIFT_DATA,
        Signal,
        SleepToStandby,
        SleepWakeup,
        SLOWER_UP_DOWN,
        SoundVolumeLevel,
        SPI,
        SPI_MISO,
        SPI_MOSI,
        SPISMODE,
        SPLIT_VOICE,
        StandbyState,
        StandbyToSleep,
        StarSymbol,
        Start,
        StrictKeyDetection,
        SUBROUTINE,
        SUBROUTINE_CALL,
        SUBROUTINE_END,
        SUBROUTINE_TCALL,
        Success,
        SWITCH_COUNT_ALIAS,
        SWITCH_HOLD_12_ALIAS,
        SWITCH_HOLD_8_ALIAS,
        SWITCH_HOLD_MAX_ALIAS,
        SWITCH_POLLING_ALIAS,
        SWITCH_POLLING_STOP_ALIAS,
        SWITCH_PULSE_ALIAS,
        SYMBOL,
        SYMBOLS,
        TABLE_ENDOFTABLE,
        TABLE_MIRROR,
        TC0OT,
        TC1OT,
        TC2OT,
        TC_MODE,
        THROW,
        TIMER_STOP_ALIAS,
        Tm,
        Tml,
        toggle,
        TP,
        TPF,
        Transmission,
        TRANSPOSE_DATA,
        TRIGGER_FALLING,
        TRIGGER_RISING,
        Tts,
        TurboTimer,
        TYPE,
        UART,
        UNMINUS,
        UNOBSERVE_RELEAVE,
        UNPLUS,
        UPTP_IN,
        UPTP_OUT,
        USE_OPTION,
        UseLowVoltageBattery,
        VioAdjustment,
        VioDuration,
        VioPin,
        VioPinAndQio,
        VioReleaseTime,
        VOICES,
        VOL,
        VOLTAGE_RANGE_ALIAS,
        VOLUME_0_ALIAS,
        VOLUME_6_ALIAS,
        VOLUME_CL_ALIAS,
        VOLUME_MINUS_12_5_ALIAS,
        VOLUME_MINUS_12_ALIAS,
        VOLUME_MINUS_1_5_ALIAS,
        VOLUME_MINUS_28_ALIAS,
        VOLUME_MINUS_3_ALIAS,
        VOLUME_MINUS_60_ALIAS,
        VOLUME_MINUS_6_ALIAS,
        VOLUME_MINUS_INF_ALIAS,
        VOLUME_OL_ALIAS,
        VOLUME_PLUS_12_ALIAS,
        VOLUME_PLUS_18_ALIAS,
        VOLUME_PLUS_1_5_ALIAS,
        VOLUME_PLUS_24_ALIAS,
        VOLUME_PLUS_3_ALIAS,
        VOLUME_PLUS_6_ALIAS,
        VOLUME_PLUS_9_ALIAS,
        WAIT_BEAT_ALIAS,
        WAIT_DEFAULT_TIME_ALIAS,
        WAIT_FINISH_ALIAS,
        Wait_From_Scan_High_to_Sense_Output_Low,
        Wait_From_Sense_Output_Low_to_Sense_Input_Scan_Processing,
        Wait_Gate_ae,
        WAIT_MAX_TIME_ALIAS,
        WAIT_SKIP_ALIAS,
        Wait_StartHigh,
        Wait_StartLow,
        Wait_tB,
        Wait_tV,
        WAKEUP,
        WARM,
        WarmBootTrigger,
        WEAK_PULLDOWN,
        WEAK_PULLUP,
        X_TRANSPOSE_DATA,
        Y_TRANSPOSE_DATA,
        Z_TRANSPOSE_DATA,
        ZERO,
        /// <summary>
        /// NULL is the last member numbered by position, and the only one whose keyword is bound to
        /// the QFID section. Every member after it has an initializer, so they add names but no
        /// numbers. A bare member placed directly after NULL would take NULL plus one and be a new
        /// value. A bare member placed after an alias would take that alias's value plus one and
        /// duplicate whatever member follows its target.
        /// </summary>
        [KeyWord("NULL", SectionId.QFID)]
        NULL,
        /// <summary>
        /// Action and action share one value here, but names that differ only in case do not always
        /// do so: Delay and delay, and PauseV and pausev, point at different members.
        /// </summary>
        Action = SYSVAR_ACTION,
        action = SYSVAR_ACTION,
        /// <summary>
        /// A KeyWord on an alias attaches a second attribute to a separate field with AUDIOMODE's
        /// value, so reflection over fields meets AudioMode twice. The bare aliases SystemDpcmOn
        /// and audio_output_mode add names with no keyword.
        /// </summary>
        [KeyWord("AudioMode")] audioMode = AUDIOMODE,
        /// <summary>
        /// ch10_volume refers to ch10Volume, which is declared later as SYSVAR_M_CH10_VOL. Enum
        /// members may refer forward as long as no chain loops back on itself, so this resolves in
        /// two steps to SYSVAR_M_CH10_VOL.
        /// </summary>
        ch10_volume = ch10Volume,
        ch11_volume = ch11Volume,
        ch12_volume = ch12Volume,
        ch13_volume = ch13Volume,
        ch14_volume = ch14Volume,
        ch15_volume = ch15Volume,
        ch16_volume = ch16Volume,
        ch1_volume = ch1Volume,
        ch2_volume = ch2Volume,
        ch3_volume = ch3Volume,
        ch4_volume = ch4Volume,
        ch5_volume = ch5Volume,
        ch6_volume = ch6Volume,
        ch7_volume = ch7Volume,
        ch8_volume = ch8Volume,
        ch9_volume = ch9Volume,
        /// <summary>
        /// Checksum and checksum resolve through CHECKSUM to SYSVAR_CHECKSUM, and ChUsed and chUsed
        /// resolve through CHUSED to SYSVAR_CHUSED.
        /// </summary>
        Checksum = CHECKSUM,
        checksum = CHECKSUM,
        ChUsed = CHUSED,
        chUsed = CHUSED,
        [KeyWord("Debounce")] DEBOUNCE_TIME = DEBOUNCETIME,
        /// <summary>
        /// delay carries the Delay keyword with DELAY's value. The alias Delay declared later
        /// equals SYSVAR_DELAY instead, so these two names, differing only in case, never compare
        /// equal, and any lookup by name that ignores case cannot tell them apart.
        /// </summary>
        [KeyWord("Delay")] delay = DELAY,
        [KeyWord("Direct_Debounce")] DIRECT_DEBOUNCE_TIME = DIRECT_DEBOUNCETIME,
        [KeyWord("Disable", SectionId.OPTION)] [KeyWord("Disable", SectionId.IO)] Disable = DISABLE,
        [KeyWord("F", SectionId.OPTION)] [KeyWord("Floating", SectionId.OPTION)] [KeyWord("Floating", SectionId.IO)] [KeyWord("Floating", SectionId.IO_EXPANDER)] Floating = FLOATING,
        [KeyWord("I2C_RX")] i2c_rx = I2C_RX,
        [KeyWord("I2C_Ack")] I2CACK = I2C_ACK,
        [KeyWord("I2C_Ack")] i2cack = I2C_ACK,
        [KeyWord("I2C_RX")] I2CRX = I2C_RX,
        [KeyWord("I2C_RX")] I2cRx = I2C_RX,
        [KeyWord("Input", SectionId.IO)] [KeyWord("Input", SectionId.IO_EXPANDER)] Input = INPUT,
        [KeyWord("InputType", SectionId.IO)] [KeyWord("InputType", SectionId.IO_EXPANDER)] InputType = INPUT_TYPE,
        [KeyWord("IoExp_Exists")] IoExpExists = IOEXP_EXISTS,
        [KeyWord("IoExp_Exists")] ioexpexists = IOEXP_EXISTS,
        [KeyWord("IR_RX")] [KeyWord("RX", SectionId.PATH_LIKE)] ir_rx = IR_RX,
        [KeyWord("IR_RX")] [KeyWord("RX", SectionId.PATH_LIKE)] IRRX = IR_RX,
        [KeyWord("IR_RX")] [KeyWord("RX", SectionId.PATH_LIKE)] IrRx = IR_RX,
        [KeyWord("IR_TX")] [KeyWord("TX", SectionId.PATH_LIKE)] IrTx = IR_TX,
        [KeyWord("IR_TX")] [KeyWord("TX", SectionId.PATH_LIKE)] irTX = IR_TX,
        [KeyWord("Low", SectionId.IO)] [KeyWord("Low", SectionId.OPTION)] [KeyWord("Low", SectionId.IO_EXPANDER)] Low = LOW,
        /// <summary>
        /// Each M_CH pair here differs only in case, and both names equal the upper-case
        /// M_CH..._VOL alias, which in turn equals the SYSVAR_M_CH..._VOL member. For channel 10,
        /// m_ch10_vol goes to M_CH10_VOL and then to SYSVAR_M_CH10_VOL.
        /// </summary>
        M_CH10_Vol = M_CH10_VOL,
        m_ch10_vol = M_CH10_VOL,
        M_CH11_Vol = M_CH11_VOL,
        m_ch11_vol = M_CH11_VOL,
        M_CH12_Vol = M_CH12_VOL,
        m_ch12_vol = M_CH12_VOL,
        M_CH13_Vol = M_CH13_VOL,
        m_ch13_vol = M_CH13_VOL,
        M_CH14_Vol = M_CH14_VOL,
        m_ch14_vol = M_CH14_VOL,
        M_CH15_Vol = M_CH15_VOL,
        m_ch15_vol = M_CH15_VOL,
        M_CH16_Vol = M_CH16_VOL,
        m_ch16_vol = M_CH16_VOL,
        M_CH1_Vol = M_CH1_VOL,
        m_ch1_vol = M_CH1_VOL,
        M_CH2_Vol = M_CH2_VOL,
        m_ch2_vol = M_CH2_VOL,
        M_CH3_Vol = M_CH3_VOL,
        m_ch3_vol = M_CH3_VOL,
        M_CH4_Vol = M_CH4_VOL,
        m_ch4_vol = M_CH4_VOL,
        M_CH5_Vol = M_CH5_VOL,
        m_ch5_vol = M_CH5_VOL,
        M_CH6_Vol = M_CH6_VOL,
        m_ch6_vol = M_CH6_VOL,
        M_CH7_Vol = M_CH7_VOL,
        m_ch7_vol = M_CH7_VOL,
        M_CH8_Vol = M_CH8_VOL,
        m_ch8_vol = M_CH8_VOL,
        M_CH9_Vol = M_CH9_VOL,
        m_ch9_vol = M_CH9_VOL,
        [KeyWord("Matrix_Debounce")] MATRIX_DEBOUNCE_TIME = MATRIX_DEBOUNCETIME,
        [KeyWord("Melody", SectionId.OPTION)] [KeyWord("Melody", SectionId.PATH_LIKE)] melody = MELODY,
        [KeyWord("MixCtrl")] MixCtrl = MIXCTRL,
        [KeyWord("off", SectionId.PATH_LIKE)] Off = OFF,
        /// <summary>
        /// On, One and Zero point at the unattributed ON, ONE and ZERO members, so none of them
        /// carries a keyword.
        /// </summary>
        On = ON,
        One = ONE,
        [KeyWord("Open-Drain", SectionId.IO)] OPENDRAIN = OPEN_DRAIN,
        [KeyWord("Oscillator", SectionId.OPTION)] Oscillator = OSCILLATOR,
        [KeyWord("output", SectionId.IO)] [KeyWord("Output", SectionId.IO_EXPANDER)] Output = OUTPUT,
        /// <summary>
        /// pam equals SYSVAR_PAM, the path-like keyword, not the unattributed PAM; the same holds
        /// for pbm through pfm below.
        /// </summary>
        pam = SYSVAR_PAM,
        [KeyWord("Pause")] pause = PAUSE,
        [KeyWord("PauseA")] pausea = PAUSEA,
        [KeyWord("PauseM")] pausem = PAUSEM,
        [KeyWord("PausePWM", SectionId.PATH_LIKE)] PAUSEPWM = PAUSE_PWM,
        [KeyWord("PausePWM", SectionId.PATH_LIKE)] PausePwm = PAUSE_PWM,
        [KeyWord("PausePWM", SectionId.PATH_LIKE)] pausepwm = PAUSE_PWM,
        [KeyWord("PauseV")] pausev = PAUSEV,
        [KeyWord("PauseV0")] pausev0 = PAUSEV0,
        [KeyWord("PauseV1")] pausev1 = PAUSEV1,
        [KeyWord("PauseV2")] pausev2 = PAUSEV2,
        [KeyWord("PauseV3")] pausev3 = PAUSEV3,
        pbm = SYSVAR_PBM,
        pcm = SYSVAR_PCM,
        pdm = SYSVAR_PDM,
        pem = SYSVAR_PEM,
        pfm = SYSVAR_PFM,
        PU_MODE_ = PU_MODE,
        PU_PD_ = PU_PD,
        [KeyWord("Pull-High", SectionId.OPTION)] [KeyWord("Pull-High", SectionId.IO)] [KeyWord("Pull-High", SectionId.IO_EXPANDER)] PullHigh = PULL_HIGH,
        [KeyWord("Pull-Low", SectionId.OPTION)] [KeyWord("Pull-Low", SectionId.IO)] [KeyWord("Pull-Low", SectionId.IO_EXPANDER)] PullLow = PULL_LOW,
        [KeyWord("PWMCtrl", SectionId.PATH_LIKE)] PwmCtrl = PWMCTRL,
        pwmio = PWMIO,
        [KeyWord("PWMOut", SectionId.PATH_LIKE)] PWMOUT = PWM_OUT,
        [KeyWord("PWMOut", SectionId.PATH_LIKE)] PwmOut = PWM_OUT,
        [KeyWord("PWMOut", SectionId.PATH_LIKE)] Pwmout = PWM_OUT,
        [KeyWord("PWMOutS", SectionId.PATH_LIKE)] PwmOutS = PWM_OUTS,
        /// <summary>
        /// Random equals SYSVAR_RANDOM. RandomH and RandomL reach SYSVAR_RANDOMH and SYSVAR_RANDOML
        /// through the RANDOMH and RANDOML aliases declared later. None of them equals the option
        /// member RANDOM.
        /// </summary>
        Random = SYSVAR_RANDOM,
        RandomH = RANDOMH,
        RandomL = RANDOML,
        ReadRx = READ_RX,
        [KeyWord("Reset", SectionId.OPTION)] Reset = RESET,
        Rx = IR_RX,
        [KeyWord("SC_RX")] sc_rx = SC_RX,
        [KeyWord("SC_RX")] SCRX = SC_RX,
        [KeyWord("SC_RX")] ScRx = SC_RX,
        /// <summary>
        /// spiVol and spivol go through SPIVOL to SYSVAR_SPIVOL, and SPI_Volume and speech_volume
        /// equal it directly.
        /// </summary>
        spiVol = SPIVOL,
        spivol = SPIVOL,
        [KeyWord("Tempo")] Tempo = TEMPO,
        [KeyWord("Touchkey", SectionId.IO)] TOUCH_KEY = TOUCHKEY,
        [KeyWord("Trigger", SectionId.IO)] [KeyWord("Trigger", SectionId.IO_EXPANDER)] Trigger = TRIGGER,
        [KeyWord("UART_RX")] uart_rx = UART_RX,
        [KeyWord("UART_RX")] UARTRX = UART_RX,
        [KeyWord("UART_RX")] UartRx = UART_RX,
        V_CH0_Vol = V_CH0_VOL,
        v_ch0_vol = V_CH0_VOL,
        V_CH1_Vol = V_CH1_VOL,
        v_ch1_vol = V_CH1_VOL,
        V_CH2_Vol = V_CH2_VOL,
        v_ch2_vol = V_CH2_VOL,
        V_CH3_Vol = V_CH3_VOL,
        v_ch3_vol = V_CH3_VOL,
        V_CH4_Vol = V_CH4_VOL,
        v_ch4_vol = V_CH4_VOL,
        V_CH5_Vol = V_CH5_VOL,
        v_ch5_vol = V_CH5_VOL,
        V_CH6_Vol = V_CH6_VOL,
        v_ch6_vol = V_CH6_VOL,
        V_CH7_Vol = V_CH7_VOL,
        v_ch7_vol = V_CH7_VOL,
        /// <summary>
        /// Voice and voice go through VOICE to SYSVAR_VOICE, and Voice1 goes through VOICE1 to
        /// SYSVAR_VOICE1. Voice0, declared later, equals SYSVAR_VOICE0 in one step.
        /// </summary>
        Voice = VOICE,
        voice = VOICE,
        Voice1 = VOICE1,
        vol = SYSVAR_VOL,
        Volume = VOLUME,
        wait = Wait,
        /// <summary>
        /// A member added after Zero without an initializer would take ZERO plus one, which is
        /// NULL's value. It would become another name for NULL rather than a new identity.
        /// </summary>
        Zero = ZERO,
        // Names the chip compilers switch on for words the lexer reads as the members below
        // (the path words "Vol", "pam", "@Voice0", "Delay", "Loop"..., the I/O and I/O pin words).
        SystemDpcmOn = AUDIOMODE,
        audio_output_mode = AUDIOMODE,
        KW_AUTOJUDGECALIBRATE = AUTOJUDGE_CALIBRATE,
        /// <summary>
        /// Cmd_Delay, Delay10ns, KW_DELAY, Take and delayms all equal DELAY. A switch cannot list
        /// two of them, or one of them alongside DELAY, as separate case labels, because the
        /// constants are equal and C# rejects duplicate case values.
        /// </summary>
        Cmd_Delay = DELAY,
        Delay10ns = DELAY,
        KW_DELAY = DELAY,
        Take = DELAY,
        delayms = DELAY,
        KW_ENFORCECALIBRATE = ENFORCE_CALIBRATE,
        Cmd_HoldPWM = HOLDPWM,
        KW_HOLD_PWM = HOLDPWM,
        /// <summary>
        /// I2cWrite equals I2C_ACK, the I2C_Ack keyword, not I2C_W or I2C_TX.
        /// </summary>
        I2cWrite = I2C_ACK,
        IoExpErrorId = IOEXP_ERRID,
        IO_EXISTS_EXP = IOEXP_EXISTS,
        DIN = IOPIN_DIRECT,
        T100 = IOPIN_INPUT_MODE,
        T102 = IOPIN_INPUT_PH_R,
        M88 = IOPIN_MATRIX,
        T101 = IOPIN_OUTPUT_MODE,
        T63 = IOPIN_TOUCH,
        T103 = IOPIN_USE_GND,
        /// <summary>
        /// Direction and IO both equal IO_DIRECTION, so a value of IO_DIRECTION may print under any
        /// of the three names. ToString and GetName pick one name when several share a value, and
        /// which one they pick is not something to rely on.
        /// </summary>
        Direction = IO_DIRECTION,
        // The pin keys and values as the NY4/NY5 I/O section reads them.
        IO = IO_DIRECTION,
        /// <summary>
        /// IN, OUT and TRIG equal INPUT, OUTPUT and TRIGGER. GND, MATRIX, TOUCH and VDD equal the
        /// IO_-prefixed members, not the IO_PIN codes such as IOPIN_MATRIX or IOPIN_TOUCH.
        /// </summary>
        IN = INPUT,
        OUT = OUTPUT,
        TRIG = TRIGGER,
        GND = IO_GND,
        MATRIX = IO_MATRIX,
        TOUCH = IO_TOUCH,
        VDD = IO_VDD,
        /// <summary>
        /// Six aliases share IR_TX's value: the keyword-bearing IrTx and irTX, and the bare
        /// GRAPH_TR_OPS, SendTx, irtxops and soundchip_output.
        /// </summary>
        GRAPH_TR_OPS = IR_TX,
        SendTx = IR_TX,
        irtxops = IR_TX,
        soundchip_output = IR_TX,
        MAX_SN = MAX_SINGLENOTE,
        VarSingleMax = MAX_SINGLENOTE,
        lowNote = MAX_SINGLENOTE,
        maxsinglenotetime = MAX_SINGLENOTE,
        voice_max_max_single_note_time = MAX_SINGLENOTE,
        Play = MELODY,
        Pm = MELODY,
        Cmd_Pause = PAUSE,
        KW_PAUSE = PAUSE,
        Cmd_PauseA = PAUSEA,
        KW_PAUSEA = PAUSEA,
        PauseAppl = PAUSEA,
        Cmd_PauseD = PAUSED,
        KW_PAUSED = PAUSED,
        BeepPause = PAUSEM,
        PmW = PAUSEM,
        PtW = PAUSET,
        /// <summary>
        /// PvW and VPause equal PAUSEV, and VPauseCh1 to VPauseCh6 equal PAUSEV1 to PAUSEV6. The
        /// similar-looking VoicePauseCh1 to VoicePauseCh6 later equal SYSVAR_VOICE1 to
        /// SYSVAR_VOICE6 instead.
        /// </summary>
        PvW = PAUSEV,
        VPause = PAUSEV,
        Pv0W = PAUSEV0,
        Pv1W = PAUSEV1,
        VPauseCh1 = PAUSEV1,
        Pv2W = PAUSEV2,
        VPauseCh2 = PAUSEV2,
        Pv3W = PAUSEV3,
        VPauseCh3 = PAUSEV3,
        VPauseCh4 = PAUSEV4,
        VPauseCh5 = PAUSEV5,
        VPauseCh6 = PAUSEV6,
        Cmd_PausePWM = PAUSE_PWM,
        KW_PAUSE_PWM = PAUSE_PWM,
        PAUSE_OSCIO = PAUSE_PWM,
        PmSP = PAUSE_PWM,
        Pwmoutm = PWM_OUTS,
        SET_SPI0 = SPI0,
        SET_SPI1 = SPI1,
        /// <summary>
        /// FOREVER, Infinite and Loop equal STEP_LOOP, the statement word Loop, not VOICE_LOOP.
        /// </summary>
        FOREVER = STEP_LOOP,
        Infinite = STEP_LOOP,
        Loop = STEP_LOOP,
        Any_X = SWITCH_MASK_X,
        KW_X = SWITCH_MASK_X,
        ActionCh = SYSVAR_ACTION,
        Cmd_ChannelIn = SYSVAR_ACTION,
        KW_ACTIONCH = SYSVAR_ACTION,
        Ky = SYSVAR_ACTION,
        TACTION = SYSVAR_ACTION,
        /// <summary>
        /// CALIBRATE, Cmd_Calibrate and KW_CALIBRATE equal SYSVAR_CALIBRATE, the path-like
        /// Calibrate word, not Calibrate_On, Calibrate_Off or Enforce_Calibrate.
        /// </summary>
        CALIBRATE = SYSVAR_CALIBRATE,
        Cmd_Calibrate = SYSVAR_CALIBRATE,
        KW_CALIBRATE = SYSVAR_CALIBRATE,
        /// <summary>
        /// CHECKSUM is the target of Checksum and checksum declared earlier, and FCHECK, Sum and
        /// the others here join them on SYSVAR_CHECKSUM. SPI_Checksum is a different member with no
        /// alias.
        /// </summary>
        CHECKSUM = SYSVAR_CHECKSUM,
        Cmd_Checksum = SYSVAR_CHECKSUM,
        FCHECK = SYSVAR_CHECKSUM,
        KW_CHECKSUM = SYSVAR_CHECKSUM,
        Sum = SYSVAR_CHECKSUM,
        CHUSED = SYSVAR_CHUSED,
        Cmd_InitDelay = SYSVAR_DELAY,
        Delay = SYSVAR_DELAY,
        KW_DELAY_F707 = SYSVAR_DELAY,
        STARTTHREAD = SYSVAR_DELAY,
        TDELAY = SYSVAR_DELAY,
        TICK = SYSVAR_DELAY,
        Wait = SYSVAR_DELAY,
        thsleep = SYSVAR_DELAY,
        MOD_EXP0P0M = SYSVAR_EXP0_P0M,
        RESV_EXP0_P0M = SYSVAR_EXP0_P0M,
        exp0_p0m = SYSVAR_EXP0_P0M,
        MOD_EXP0P1M = SYSVAR_EXP0_P1M,
        RESV_EXP0_P1M = SYSVAR_EXP0_P1M,
        exp0_p1m = SYSVAR_EXP0_P1M,
        MOD_EXP1P0M = SYSVAR_EXP1_P0M,
        RESV_EXP1_P0M = SYSVAR_EXP1_P0M,
        exp1_p0m = SYSVAR_EXP1_P0M,
        MOD_EXP1P1M = SYSVAR_EXP1_P1M,
        RESV_EXP1_P1M = SYSVAR_EXP1_P1M,
        exp1_p1m = SYSVAR_EXP1_P1M,
        MOD_EXP2P0M = SYSVAR_EXP2_P0M,
        RESV_EXP2_P0M = SYSVAR_EXP2_P0M,
        exp2_p0m = SYSVAR_EXP2_P0M,
        MOD_EXP2P1M = SYSVAR_EXP2_P1M,
        RESV_EXP2_P1M = SYSVAR_EXP2_P1M,
        exp2_p1m = SYSVAR_EXP2_P1M,
        MOD_EXP3P0M = SYSVAR_EXP3_P0M,
        RESV_EXP3_P0M = SYSVAR_EXP3_P0M,
        exp3_p0m = SYSVAR_EXP3_P0M,
        MOD_EXP3P1M = SYSVAR_EXP3_P1M,
        RESV_EXP3_P1M = SYSVAR_EXP3_P1M,
        exp3_p1m = SYSVAR_EXP3_P1M,
        M = SYSVAR_MELODY,
        MELODY0 = SYSVAR_MELODY,
        PlaySysBeep = SYSVAR_MELODY,
        Pm2 = SYSVAR_MELODY,
        music = SYSVAR_MELODY,
        /// <summary>
        /// Each music channel volume gains an upper-case M_CH..._VOL name and a camel-case
        /// chNVolume name here, and channels 1 to 6 and 10 also get a TRACK_ name. The lowercase
        /// ch10_volume forms declared earlier reach these values through the camel-case names.
        /// </summary>
        M_CH10_VOL = SYSVAR_M_CH10_VOL,
        TRACK_CH10VOL = SYSVAR_M_CH10_VOL,
        ch10Volume = SYSVAR_M_CH10_VOL,
        M_CH11_VOL = SYSVAR_M_CH11_VOL,
        ch11Volume = SYSVAR_M_CH11_VOL,
        M_CH12_VOL = SYSVAR_M_CH12_VOL,
        ch12Volume = SYSVAR_M_CH12_VOL,
        M_CH13_VOL = SYSVAR_M_CH13_VOL,
        ch13Volume = SYSVAR_M_CH13_VOL,
        M_CH14_VOL = SYSVAR_M_CH14_VOL,
        ch14Volume = SYSVAR_M_CH14_VOL,
        M_CH15_VOL = SYSVAR_M_CH15_VOL,
        ch15Volume = SYSVAR_M_CH15_VOL,
        M_CH16_VOL = SYSVAR_M_CH16_VOL,
        ch16Volume = SYSVAR_M_CH16_VOL,
        M_CH1_VOL = SYSVAR_M_CH1_VOL,
        TRACK_CH1VOL = SYSVAR_M_CH1_VOL,
        ch1Volume = SYSVAR_M_CH1_VOL,
        M_CH2_VOL = SYSVAR_M_CH2_VOL,
        TRACK_CH2VOL = SYSVAR_M_CH2_VOL,
        ch2Volume = SYSVAR_M_CH2_VOL,
        M_CH3_VOL = SYSVAR_M_CH3_VOL,
        TRACK_CH3VOL = SYSVAR_M_CH3_VOL,
        ch3Volume = SYSVAR_M_CH3_VOL,
        M_CH4_VOL = SYSVAR_M_CH4_VOL,
        TRACK_CH4VOL = SYSVAR_M_CH4_VOL,
        ch4Volume = SYSVAR_M_CH4_VOL,
        M_CH5_VOL = SYSVAR_M_CH5_VOL,
        TRACK_CH5VOL = SYSVAR_M_CH5_VOL,
        ch5Volume = SYSVAR_M_CH5_VOL,
        M_CH6_VOL = SYSVAR_M_CH6_VOL,
        TRACK_CH6VOL = SYSVAR_M_CH6_VOL,
        ch6Volume = SYSVAR_M_CH6_VOL,
        M_CH7_VOL = SYSVAR_M_CH7_VOL,
        ch7Volume = SYSVAR_M_CH7_VOL,
        M_CH8_VOL = SYSVAR_M_CH8_VOL,
        ch8Volume = SYSVAR_M_CH8_VOL,
        M_CH9_VOL = SYSVAR_M_CH9_VOL,
        ch9Volume = SYSVAR_M_CH9_VOL,
        beat_vibrato = SYSVAR_NOTE_VIBRATO,
        notevibrato = SYSVAR_NOTE_VIBRATO,
        /// <summary>
        /// Each of the six path-like variables SYSVAR_PAM to SYSVAR_PFM gets a group of bare
        /// aliases here, MOD_, RESV_, Seq and msgain forms among them. None of these aliases
        /// carries a keyword.
        /// </summary>
        AM = SYSVAR_PAM,
        Gb = SYSVAR_PAM,
        KW_APM_SM = SYSVAR_PAM,
        MOD_PAM = SYSVAR_PAM,
        PSGAlwaysMaxVolume = SYSVAR_PAM,
        Pamsgain = SYSVAR_PAM,
        RESV_PAM = SYSVAR_PAM,
        SeqPan = SYSVAR_PAM,
        pitch = SYSVAR_PAM,
        Ch_m = SYSVAR_PAUSEM,
        PAUSEM0 = SYSVAR_PAUSEM,
        PAUSE_M = SYSVAR_PAUSEM,
        PauseBeep = SYSVAR_PAUSEM,
        Ch_v = SYSVAR_PAUSEV,
        PauseV = SYSVAR_PAUSEV,
        VPauseAll = SYSVAR_PAUSEV,
        playservo = SYSVAR_PAUSEV,
        BM = SYSVAR_PBM,
        Dj = SYSVAR_PBM,
        KW_APM_DM = SYSVAR_PBM,
        MOD_PBM = SYSVAR_PBM,
        PSGBitInversion = SYSVAR_PBM,
        Pbmsgain = SYSVAR_PBM,
        RESV_PBM = SYSVAR_PBM,
        SeqPbm = SYSVAR_PBM,
        pitchb = SYSVAR_PBM,
        CM = SYSVAR_PCM,
        KW_PO_SM = SYSVAR_PCM,
        MOD_PCM = SYSVAR_PCM,
        PSGComplementarySound = SYSVAR_PCM,
        Pcmsgain = SYSVAR_PCM,
        RESV_PCM = SYSVAR_PCM,
        SeqPcm = SYSVAR_PCM,
        Za = SYSVAR_PCM,
        pitchc = SYSVAR_PCM,
        DM = SYSVAR_PDM,
        KW_PF_SM = SYSVAR_PDM,
        MOD_PDM = SYSVAR_PDM,
        Oib = SYSVAR_PDM,
        PSGDisableThirdBit = SYSVAR_PDM,
        Pdmsgain = SYSVAR_PDM,
        RESV_PDM = SYSVAR_PDM,
        SeqPdm = SYSVAR_PDM,
        pitchd = SYSVAR_PDM,
        EM = SYSVAR_PEM,
        Jl = SYSVAR_PEM,
        KW_PF2_SM = SYSVAR_PEM,
        MOD_PEM = SYSVAR_PEM,
        PSGEnable3rdBitFixedVol = SYSVAR_PEM,
        Pemsgain = SYSVAR_PEM,
        RESV_PEM = SYSVAR_PEM,
        SeqPem = SYSVAR_PEM,
        pitche = SYSVAR_PEM,
        FM = SYSVAR_PFM,
        KW_PF7_SM = SYSVAR_PFM,
        MOD_PFM = SYSVAR_PFM,
        PSGFixedVolume = SYSVAR_PFM,
        Pfmsgain = SYSVAR_PFM,
        RESV_PFM = SYSVAR_PFM,
        SeqPfm = SYSVAR_PFM,
        Tn = SYSVAR_PFM,
        pitchf = SYSVAR_PFM,
        /// <summary>
        /// PWMIO is an alias of SYSVAR_PWMIO and the target of the earlier pwmio, so pwmio resolves
        /// in two steps; OSCIO and PwmIOCh share the value as well.
        /// </summary>
        Cmd_PWMIO = SYSVAR_PWMIO,
        KW_PWMIO = SYSVAR_PWMIO,
        OSCIO = SYSVAR_PWMIO,
        PWMIO = SYSVAR_PWMIO,
        PwmIOCh = SYSVAR_PWMIO,
        Gl = SYSVAR_RANDOM,
        KW_RANDOM = SYSVAR_RANDOM,
        REG_random = SYSVAR_RANDOM,
        RND = SYSVAR_RANDOM,
        GvRH = SYSVAR_RANDOMH,
        KW_RANDOMI_X = SYSVAR_RANDOMH,
        RANDOMH = SYSVAR_RANDOMH,
        REG_random_h = SYSVAR_RANDOMH,
        RND_H = SYSVAR_RANDOMH,
        GvRL = SYSVAR_RANDOML,
        KW_RANDOMI = SYSVAR_RANDOML,
        RANDOML = SYSVAR_RANDOML,
        REG_random_l = SYSVAR_RANDOML,
        RND_L = SYSVAR_RANDOML,
        SPIVOL = SYSVAR_SPIVOL,
        SPI_Volume = SYSVAR_SPIVOL,
        speech_volume = SYSVAR_SPIVOL,
        Pt = SYSVAR_TONE,
        Pv = SYSVAR_VOICE,
        VOICE = SYSVAR_VOICE,
        VoicePause = SYSVAR_VOICE,
        Pv0 = SYSVAR_VOICE0,
        V0 = SYSVAR_VOICE0,
        Voice0 = SYSVAR_VOICE0,
        Pv1 = SYSVAR_VOICE1,
        V1 = SYSVAR_VOICE1,
        VOICE1 = SYSVAR_VOICE1,
        VoicePauseCh1 = SYSVAR_VOICE1,
        Pv2 = SYSVAR_VOICE2,
        V2 = SYSVAR_VOICE2,
        Voice2 = SYSVAR_VOICE2,
        VoicePauseCh2 = SYSVAR_VOICE2,
        Pv3 = SYSVAR_VOICE3,
        V3 = SYSVAR_VOICE3,
        Voice3 = SYSVAR_VOICE3,
        VoicePauseCh3 = SYSVAR_VOICE3,
        VOICE4 = SYSVAR_VOICE4,
        VoicePauseCh4 = SYSVAR_VOICE4,
        VoicePauseCh5 = SYSVAR_VOICE5,
        VoicePauseCh6 = SYSVAR_VOICE6,
        /// <summary>
        /// VOLUME equals SYSVAR_VOL and is the target of Volume declared earlier; transpose and
        /// audioVol share the same value.
        /// </summary>
        H = SYSVAR_VOL,
        SendVol = SYSVAR_VOL,
        SeqVol = SYSVAR_VOL,
        VOLUME = SYSVAR_VOL,
        audioVol = SYSVAR_VOL,
        transpose = SYSVAR_VOL,
        /// <summary>
        /// The voice channel volumes each gain an upper-case V_CH..._VOL and an assign_ name, and
        /// channels 0 to 5 also get VRC7_ and vNVolume names. The mixed-case V_CH0_Vol aliases
        /// declared earlier reach these values through the upper-case names.
        /// </summary>
        VRC7_CH0VOL = SYSVAR_V_CH0_VOL,
        V_CH0_VOL = SYSVAR_V_CH0_VOL,
        assign_ch0_vol = SYSVAR_V_CH0_VOL,
        v0Volume = SYSVAR_V_CH0_VOL,
        VRC7_CH1VOL = SYSVAR_V_CH1_VOL,
        V_CH1_VOL = SYSVAR_V_CH1_VOL,
        assign_ch1_vol = SYSVAR_V_CH1_VOL,
        v1Volume = SYSVAR_V_CH1_VOL,
        VRC7_CH2VOL = SYSVAR_V_CH2_VOL,
        V_CH2_VOL = SYSVAR_V_CH2_VOL,
        assign_ch2_vol = SYSVAR_V_CH2_VOL,
        v2Volume = SYSVAR_V_CH2_VOL,
        VRC7_CH3VOL = SYSVAR_V_CH3_VOL,
        V_CH3_VOL = SYSVAR_V_CH3_VOL,
        assign_ch3_vol = SYSVAR_V_CH3_VOL,
        v3Volume = SYSVAR_V_CH3_VOL,
        VRC7_CH4VOL = SYSVAR_V_CH4_VOL,
        V_CH4_VOL = SYSVAR_V_CH4_VOL,
        assign_ch4_vol = SYSVAR_V_CH4_VOL,
        v4Volume = SYSVAR_V_CH4_VOL,
        VRC7_CH5VOL = SYSVAR_V_CH5_VOL,
        V_CH5_VOL = SYSVAR_V_CH5_VOL,
        assign_ch5_vol = SYSVAR_V_CH5_VOL,
        v5Volume = SYSVAR_V_CH5_VOL,
        V_CH6_VOL = SYSVAR_V_CH6_VOL,
        assign_ch6_vol = SYSVAR_V_CH6_VOL,
        V_CH7_VOL = SYSVAR_V_CH7_VOL,
        assign_ch7_vol = SYSVAR_V_CH7_VOL,
        /// <summary>
        /// READ_H and TABLE_HIGH equal TABLEH, READ_L and TABLE_LOW equal TABLEL, and READ_M and
        /// TABLE_MIDDLE equal TABLEM; the plain READ member is unrelated.
        /// </summary>
        READ_H = TABLEH,
        TABLE_HIGH = TABLEH,
        READ_L = TABLEL,
        TABLE_LOW = TABLEL,
        READ_M = TABLEM,
        TABLE_MIDDLE = TABLEM,
        /// <summary>
        /// tempodata is the last member. A name appended after it without an initializer would take
        /// TEMPO plus one, which is the value of SYSVAR_M_CH1_VOL, so an appended entry needs an
        /// explicit value to avoid becoming a hidden alias of that channel volume.
        /// </summary>
        SYSMETRO = TEMPO,
        TEMPO_INTERVAL = TEMPO,
        tempodata = TEMPO,
    }
}
