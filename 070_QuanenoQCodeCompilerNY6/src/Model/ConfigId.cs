/*
 * Lists the individual configuration flags that IProgramConfigService.Set records and IsAnySet
 * queries, while CompositeConfigId groups several of them under one name. No member is given an
 * explicit value, so each number is its position in the declaration, starting with AUDIO_PWM at 0.
 * Inserting, removing or reordering a member shifts the number of every member after it. That
 * matters wherever the numeric value is stored or compared.
 */
namespace Quaneno.QCode.Compiler.NY6.Model {
    enum ConfigId {
        AUDIO_PWM,
        AUDIO_DAC,
        AUDIO_PP,

        /// <summary>
        /// Many features come as three ids, one each for the FG, BG1 and BG2 prefixes.
        /// CompositeConfigId refers to these by name.
        /// </summary>
        FG_PLAYV,
        BG1_PLAYV,
        BG2_PLAYV,

        FG_PLAYVS,
        BG1_PLAYVS,
        BG2_PLAYVS,

        /// <summary>
        /// R1 to R3 variants exist for both PLAYV and PLAYVS, giving six ids for each prefix.
        /// </summary>
        FG_PLAYV_R1,
        FG_PLAYV_R2,
        FG_PLAYV_R3,
        FG_PLAYVS_R1,
        FG_PLAYVS_R2,
        FG_PLAYVS_R3,

        BG1_PLAYV_R1,
        BG1_PLAYV_R2,
        BG1_PLAYV_R3,
        BG1_PLAYVS_R1,
        BG1_PLAYVS_R2,
        BG1_PLAYVS_R3,

        BG2_PLAYV_R1,
        BG2_PLAYV_R2,
        BG2_PLAYV_R3,
        BG2_PLAYVS_R1,
        BG2_PLAYVS_R2,
        BG2_PLAYVS_R3,

        /// <summary>
        /// STOPV, PAUSEV and RESUMEV each have a plain member followed by CH0 to CH5, seven members
        /// per group.
        /// </summary>
        STOPV,
        STOPV_CH0,
        STOPV_CH1,
        STOPV_CH2,
        STOPV_CH3,
        STOPV_CH4,
        STOPV_CH5,

        PAUSEV,
        PAUSEV_CH0,
        PAUSEV_CH1,
        PAUSEV_CH2,
        PAUSEV_CH3,
        PAUSEV_CH4,
        PAUSEV_CH5,

        RESUMEV,
        RESUMEV_CH0,
        RESUMEV_CH1,
        RESUMEV_CH2,
        RESUMEV_CH3,
        RESUMEV_CH4,
        RESUMEV_CH5,

        /// <summary>
        /// The WAITV family adds an ALL_ member to its three prefixed ones, and the WAITA and WAITD
        /// families do the same. The WAITM family has no ALL_ member.
        /// </summary>
        FG_WAITV_N,
        BG1_WAITV_N,
        BG2_WAITV_N,
        ALL_WAITV_N,


        /// <summary>
        /// The VOICE and VOICE_MIXED channels are numbered CH0 to CH5, matching the STOPV, PAUSEV
        /// and RESUMEV channel members.
        /// </summary>
        VOICE_CH0,
        VOICE_CH1,
        VOICE_CH2,
        VOICE_CH3,
        VOICE_CH4,
        VOICE_CH5,

        VOICE_MIXED_CH0,
        VOICE_MIXED_CH1,
        VOICE_MIXED_CH2,
        VOICE_MIXED_CH3,
        VOICE_MIXED_CH4,
        VOICE_MIXED_CH5,


        FG_PLAYA,
        BG1_PLAYA,
        BG2_PLAYA,

        FG_PLAYAS,
        BG1_PLAYAS,
        BG2_PLAYAS,

        FG_PLAYA_VIO,
        BG1_PLAYA_VIO,
        BG2_PLAYA_VIO,

        FG_PLAYAS_VIO,
        BG1_PLAYAS_VIO,
        BG2_PLAYAS_VIO,


        /// <summary>
        /// Action channels are numbered CH1 to CH8, unlike the voice channels, which start at CH0.
        /// </summary>
        ACTION_CH1,
        ACTION_CH2,
        ACTION_CH3,
        ACTION_CH4,
        ACTION_CH5,
        ACTION_CH6,
        ACTION_CH7,
        ACTION_CH8,
        ACTION_TYPE_VDX_CH1,
        ACTION_TYPE_VDX_CH2,
        ACTION_TYPE_VDX_CH3,
        ACTION_TYPE_VDX_CH4,
        ACTION_TYPE_VDX_CH5,
        ACTION_TYPE_VDX_CH6,
        ACTION_TYPE_VDX_CH7,
        ACTION_TYPE_VDX_CH8,
        ACTION_TYPE_VIX_CH1,
        ACTION_TYPE_VIX_CH2,
        ACTION_TYPE_VIX_CH3,
        ACTION_TYPE_VIX_CH4,
        ACTION_TYPE_VIX_CH5,
        ACTION_TYPE_VIX_CH6,
        ACTION_TYPE_VIX_CH7,
        ACTION_TYPE_VIX_CH8,
        /// <summary>
        /// ACTION_MARK has a plain member followed by one member for each action channel, CH1 to
        /// CH8.
        /// </summary>
        ACTION_MARK,
        ACTION_MARK_CH1,
        ACTION_MARK_CH2,
        ACTION_MARK_CH3,
        ACTION_MARK_CH4,
        ACTION_MARK_CH5,
        ACTION_MARK_CH6,
        ACTION_MARK_CH7,
        ACTION_MARK_CH8,
        FG_WAITA_N,
        BG1_WAITA_N,
        BG2_WAITA_N,
        ALL_WAITA_N,
        STOPA,
        RESUMEA,
        PAUSEA,
        PLAYA_BY_IDX,

        /// <summary>
        /// Each prefix has a PLAYM and a PLAYMS member. Their _R forms come later, after PAUSEM,
        /// STOPM and RESUMEM.
        /// </summary>
        FG_PLAYM,
        FG_PLAYMS,

        BG1_PLAYM,
        BG1_PLAYMS,

        BG2_PLAYM,
        BG2_PLAYMS,

        PAUSEM,
        STOPM,
        RESUMEM,

        FG_PLAYM_R,
        BG1_PLAYM_R,
        BG2_PLAYM_R,
        FG_PLAYMS_R,
        BG1_PLAYMS_R,
        BG2_PLAYMS_R,

        FG_ONEKEY_ONENOTE,
        BG1_ONEKEY_ONENOTE,
        BG2_ONEKEY_ONENOTE,

        /// <summary>
        /// NOTEON runs from CH0 to CH16, seventeen members, a wider range than the voice or action
        /// channels.
        /// </summary>
        NOTEON_CH0,
        NOTEON_CH1,
        NOTEON_CH2,
        NOTEON_CH3,
        NOTEON_CH4,
        NOTEON_CH5,
        NOTEON_CH6,
        NOTEON_CH7,
        NOTEON_CH8,
        NOTEON_CH9,
        NOTEON_CH10,
        NOTEON_CH11,
        NOTEON_CH12,
        NOTEON_CH13,
        NOTEON_CH14,
        NOTEON_CH15,
        NOTEON_CH16,

        FG_WAITM_N,
        BG1_WAITM_N,
        BG2_WAITM_N,

        /// <summary>
        /// The channel volume ids cover only CH1 to CH6 and CH10.
        /// </summary>
        M_CH1_VOL,
        M_CH2_VOL,
        M_CH3_VOL,
        M_CH4_VOL,
        M_CH5_VOL,
        M_CH6_VOL,
        M_CH10_VOL,

        FG_SINGLE_NOTE,
        BG1_SINGLE_NOTE,
        BG2_SINGLE_NOTE,



        INSTRUMENT,
        INSTRUMENT_BY_REGISTER,
        DRUM_BY_REGISTER,
        GLISS,

        FG_DELAY,
        BG1_DELAY,
        BG2_DELAY,

        SDELAY,
        STOP_DELAY,

        FG_WAITD_N,
        BG1_WAITD_N,
        BG2_WAITD_N,
        ALL_WAITD_N,

        /// <summary>
        /// The delay stop, pause and resume ids put the thread name last (STOPD_FG), as SPIPLAY_FG
        /// does below.
        /// </summary>
        STOPD_FG,
        STOPD_BG1,
        STOPD_BG2,

        PAUSED_FG,
        PAUSED_BG1,
        PAUSED_BG2,

        RESUMED_FG,
        RESUMED_BG1,
        RESUMED_BG2,

        FG_PWMOUT,
        BG1_PWMOUT,
        BG2_PWMOUT,


        SPIPLAY_FG,
        SPIPLAY_BG1,
        SPIPLAY_BG2,

        /// <summary>
        /// The SPI control ids are not split by thread. The three erase ids are the ones that
        /// CompositeConfigId.SPI_FLASH_ERASE groups.
        /// </summary>
        SPI_PAUSE,
        SPI_RESUME,
        SPI_STOP,
        SPI_WAIT,
        SPI_VOL,
        SPI_ACTION,
        SPI_VOICE,
        SPI_MIDI,
        SPI_CHIP_ERASE,
        SPI_BLOCK_ERASE,
        SPI_SECTOR_ERASE,

        COMPARATOR,
        COMPARATOR_CAPTURE,
        TIMER,
        COUNTER,
        LVD,

        USE_1KHZ,
        CHMODE,

        /// <summary>
        /// STOP_BG sits beside STOP_BG1 and STOP_BG2 as a separate member.
        /// </summary>
        STOP,
        STOP_FG,
        STOP_BG,
        STOP_BG1,
        STOP_BG2,

        RAMP_UP,
        RAMP_DOWN,


        IR_RX,
        FG_IR_TX,
        BG1_IR_TX,
        BG2_IR_TX,

        MELODY_INST_OVER16,
        MELODY_CONTAINS_MARK,
        MELODY_CONTAINS_MARK_OVER16,

        MELODY_PITCH_BEND,

        TEMPO,

        CHECKSUM,

        FG_PLAYS,
        BG1_PLAYS,
        BG2_PLAYS,

        PAUSES,
        PAUSE_DOWN,
        RESUME_UP,

        BREAK_FG,

        MUTE,

        FG_LOOP,
        BG1_LOOP,
        BG2_LOOP,

        FG_PLAY_REPEAT,
        BG1_PLAY_REPEAT,
        BG2_PLAY_REPEAT,

        PLAYM_REPEAT,


        QIO,

        PAUSE_FG,
        PAUSE_BG1,
        PAUSE_BG2,

        RESUME_FG,
        RESUME_BG1,
        RESUME_BG2,

        ROLLING_CODE,

        OUTPUT_FD,
        OUTPUT_VDX,

        KEY_ON,
        KEY_OFF,

        MATRIX_DEBOUNCE,
        DIRECT_DEBOUNCE,

        /// <summary>
        /// The VAROP temporaries come in low and high pairs for three slots. A separate set of six
        /// carries the _INTERRUPT suffix.
        /// </summary>
        VAROP_MULTIPLY,
        VAROP_DIVIDE,

        VAROP_TEMP1L,
        VAROP_TEMP1H,
        VAROP_TEMP2L,
        VAROP_TEMP2H,
        VAROP_TEMP3L,
        VAROP_TEMP3H,

        VAROP_TEMP1L_INTERRUPT,
        VAROP_TEMP1H_INTERRUPT,
        VAROP_TEMP2L_INTERRUPT,
        VAROP_TEMP2H_INTERRUPT,
        VAROP_TEMP3L_INTERRUPT,
        VAROP_TEMP3H_INTERRUPT,

        /// <summary>
        /// SENTENCE_VOICE repeats the CH0 to CH5 channel range used by VOICE.
        /// </summary>
        SENTENCE_PLAYV,
        SENTENCE_VOICE_CH0,
        SENTENCE_VOICE_CH1,
        SENTENCE_VOICE_CH2,
        SENTENCE_VOICE_CH3,
        SENTENCE_VOICE_CH4,
        SENTENCE_VOICE_CH5,

        /// <summary>
        /// NYASM_CB_DEFINE is declared last, so it has the highest value in the enum.
        /// </summary>
        NYASM_CB_DEFINE
    }
}
