/*
 * Enumerates the flags that IProgramConfig works with: Get, both Set overloads and one IsAnySet
 * overload take these values, and CompositeConfigId bundles some of them into groups. Members are
 * laid out by feature, mostly as FG, BG1 and BG2 triples or as numbered channel runs. No member
 * has an explicit value, so each value is its position counted from 0.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    /// <summary>
    /// Because values are implicit, AUDIO_PWM is 0 and FG_PLAYV is 3. Inserting or reordering a
    /// member shifts the number of every member after it, which matters wherever a value is stored
    /// or compared as an int.
    /// </summary>
    internal enum ConfigId
    {
        AUDIO_PWM,
        AUDIO_DAC,
        AUDIO_PP,

        /// <summary>
        /// These nine base IDs, together with the _R1 to _R3 forms that start at FG_PLAYV_R1, make
        /// up the PLAYV and PAUSE groups in CompositeConfigId.
        /// </summary>
        FG_PLAYV,
        BG1_PLAYV,
        BG2_PLAYV,

        FG_PLAYVS,
        BG1_PLAYVS,
        BG2_PLAYVS,

        /// <summary>
        /// Eighteen _R forms, ordered by prefix (FG, then BG1, then BG2), each giving R1 to R3 of
        /// PLAYV and then of PLAYVS. The base IDs above are instead interleaved across the
        /// prefixes.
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
        /// STOPV, PAUSEV and RESUMEV each appear as a plain member followed by eight channel
        /// members numbered CH0 to CH7.
        /// </summary>
        STOPV,
        STOPV_CH0,
        STOPV_CH1,
        STOPV_CH2,
        STOPV_CH3,
        STOPV_CH4,
        STOPV_CH5,
        STOPV_CH6,
        STOPV_CH7,

        PAUSEV,
        PAUSEV_CH0,
        PAUSEV_CH1,
        PAUSEV_CH2,
        PAUSEV_CH3,
        PAUSEV_CH4,
        PAUSEV_CH5,
        PAUSEV_CH6,
        PAUSEV_CH7,

        RESUMEV,
        RESUMEV_CH0,
        RESUMEV_CH1,
        RESUMEV_CH2,
        RESUMEV_CH3,
        RESUMEV_CH4,
        RESUMEV_CH5,
        RESUMEV_CH6,
        RESUMEV_CH7,

        /// <summary>
        /// The voice wait IDs add an ALL_ member beside FG, BG1 and BG2. VOICE_CH0 to VOICE_CH7
        /// then follow, using the same 0-based numbering as the stop, pause and resume runs.
        /// </summary>
        FG_WAITV_N,
        BG1_WAITV_N,
        BG2_WAITV_N,
        ALL_WAITV_N,
        VOICE_CH0,
        VOICE_CH1,
        VOICE_CH2,
        VOICE_CH3,
        VOICE_CH4,
        VOICE_CH5,
        VOICE_CH6,
        VOICE_CH7,

        /// <summary>
        /// These twelve IDs are the members of CompositeConfigId.PLAYA and its per-prefix groups.
        /// They are listed by kind, with FG, BG1 and BG2 inside each kind.
        /// </summary>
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
        /// Action channels are numbered 1 to 8, unlike the 0-based voice channels. ACTION_MARK also
        /// has a plain member ahead of its eight channel members.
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
        /// Within each prefix the PLAYM and PLAYMS IDs alternate (FG_PLAYM, FG_PLAYMS, BG1_PLAYM
        /// and so on), while the _R forms below are grouped by kind.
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

        FG_OKON,
        BG1_OKON,
        BG2_OKON,

        /// <summary>
        /// NOTEON runs from CH0 to CH16, which is 17 members, whereas the M_ volume run below has
        /// 16 members, CH1 to CH16.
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

        M_CH1_VOL,
        M_CH2_VOL,
        M_CH3_VOL,
        M_CH4_VOL,
        M_CH5_VOL,
        M_CH6_VOL,
        M_CH7_VOL,
        M_CH8_VOL,
        M_CH9_VOL,
        M_CH10_VOL,
        M_CH11_VOL,
        M_CH12_VOL,
        M_CH13_VOL,
        M_CH14_VOL,
        M_CH15_VOL,
        M_CH16_VOL,

        FG_SINGLE_NOTE,
        BG1_SINGLE_NOTE,
        BG2_SINGLE_NOTE,

        INSTRUMENT,
        INSTRUMENT_BY_REGISTER,
        DRUM_BY_REGISTER,

        GLISS,
        PLAYM_REPEAT,
        OKON_SUSTAIN,

        FG_DELAY,
        BG1_DELAY,
        BG2_DELAY,
        SDELAY,
        STOP_DELAY,

        FG_WAITD_N,
        BG1_WAITD_N,
        BG2_WAITD_N,
        ALL_WAITD_N,

        STOPD_FG,
        STOPD_BG1,
        STOPD_BG2,
        PAUSED_FG,
        PAUSED_BG1,
        PAUSED_BG2,
        RESUMED_FG,
        RESUMED_BG1,
        RESUMED_BG2,

        /// <summary>
        /// The SPI play IDs put the prefix last (SPIPLAY_FG), the reverse of the FG_ style used
        /// elsewhere; these three form CompositeConfigId.SPIPLAY.
        /// </summary>
        SPIPLAY_FG,
        SPIPLAY_BG1,
        SPIPLAY_BG2,
        SPI_PAUSE,
        SPI_RESUME,
        SPI_STOP,
        SPI_WAIT,
        SPI_VOL,
        SPI_FLASH_ERASE,

        USE_1KHZ,
        STOP,
        STOP_FG,
        STOP_BG,
        STOP_BG1,
        STOP_BG2,

        LEFT_SHIFT,
        LEFT_SHIFT_16,
        RIGHT_SHIFT,
        SHIFT4_INTERRUPT,
        SHIFT8_INTERRUPT,
        RAMP_UP,
        RAMP_DOWN,
        IR_RX,
        FG_IR_TX,
        BG1_IR_TX,
        BG2_IR_TX,

        MELODY_PCT_MODE,
        MELODY_V5X_MODE,
        MELODY_ADSR_MODE,
        MELODY_INST_OVER16,
        MELODY_M5X_V2,
        MELODY_CONTAINS_MARK,
        MELODY_CONTAINS_MARK_OVER16,
        MELODY_TENUTO,
        MELODY_AD_SMOOTH,
        MD3_IS_ENCRYPTED,
        MELODY_PITCH_BEND,

        TEMPO,

        RFC,
        CHECKSUM,
        FG_PLAYS,
        BG1_PLAYS,
        BG2_PLAYS,
        PAUSES,
        SENTENCE_VOICE_CH0,
        SENTENCE_VOICE_CH1,
        SENTENCE_VOICE_CH2,
        SENTENCE_VOICE_CH3,
        SENTENCE_VOICE_CH4,
        SENTENCE_VOICE_CH5,
        SENTENCE_VOICE_CH6,
        SENTENCE_VOICE_CH7,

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

        FG_PWMOUT,
        BG1_PWMOUT,
        BG2_PWMOUT,

        QIO,

        PAUSE_FG,
        PAUSE_BG1,
        PAUSE_BG2,
        RESUME_FG,
        RESUME_BG1,
        RESUME_BG2,

        ROLLING_CODE,

        OUTPUT_FD,

        KEY_ON,
        KEY_OFF,

        VAROP_MULTIPLY,
        VAROP_DIVIDE,
        SENTENCE_PLAYV,

        QFID_SLOW,
        SLOW,

        USE_OLD_V5X,
        USE_NEW_V5X,

        /// <summary>
        /// Three numbered temporaries, each with an L and an H member, then the same six again with
        /// an _INTERRUPT suffix, making 12 in all.
        /// </summary>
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
        /// Adding new members after this one, rather than in the middle, leaves every existing
        /// numeric value unchanged.
        /// </summary>
        NYASM_CB_DEFINE,
    }
}
