/*
 * Named configuration identifiers, grouped by prefix: audio output, voice play, action play, MIDI
 * and note-on, PWM, SPI, timers, stop, IR, melody, loop and repeat, per-port I/O, debounce,
 * volume, variable-operation temporaries and key pause. No member has an explicit value, so each
 * number is its zero-based position: AUDIO_PWM is 0, AUDIO_DAC 1, and so on. Inserting, removing
 * or reordering a member therefore renumbers every member after it. CompositeConfigId groups
 * several of these; its PLAYV entry, for example, lists FG_PLAYV, BG1_PLAYV, BG2_PLAYV and QIO.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
    /// <summary>
    /// This column defines shortcut ConfigureID numbers for QBM-configure
    /// </summary>
    internal enum ConfigId
    {
        AUDIO_PWM,
        AUDIO_DAC,
        AUDIO_PP,
        AUDIO_MODE,
        AUTO_SLEEP,
        MIXCTRL,

        /// <summary>
        /// Foreground, BG1 and BG2 voice play come first; CompositeConfigId's PAUSE entry lists
        /// these three.
        /// </summary>
        FG_PLAYV,
        BG1_PLAYV,
        BG2_PLAYV,
        PLAYV_BY_IDX,
        PLAYV_SR_BY_IDX,
        STOPV,
        VOICE_CH0,
        VOICE_CH1,
        VOICE_CH2,
        VOICE_CH3,
        PAUSEV,
        PAUSEV_CH0,
        PAUSEV_CH1,
        PAUSEV_CH2,
        PAUSEV_CH3,
        RESUMEV,
        WAITVN,

        VOICE_FREQ,

        /// <summary>
        /// Action play per thread, followed by per-channel VIX, VDX and mark entries numbered 1 to
        /// 8.
        /// </summary>
        FG_PLAYA,
        BG1_PLAYA,
        BG2_PLAYA,
        FG_PLAYA_VDX,
        BG1_PLAYA_VDX,
        BG2_PLAYA_VDX,
        ACTION_VIX_CH1,
        ACTION_VIX_CH2,
        ACTION_VIX_CH3,
        ACTION_VIX_CH4,
        ACTION_VIX_CH5,
        ACTION_VIX_CH6,
        ACTION_VIX_CH7,
        ACTION_VIX_CH8,
        ACTION_VDX_CH1,
        ACTION_VDX_CH2,
        ACTION_VDX_CH3,
        ACTION_VDX_CH4,
        ACTION_VDX_CH5,
        ACTION_VDX_CH6,
        ACTION_VDX_CH7,
        ACTION_VDX_CH8,
        ACTION_MARK,
        ACTION_MARK_CH1,
        ACTION_MARK_CH2,
        ACTION_MARK_CH3,
        ACTION_MARK_CH4,
        ACTION_MARK_CH5,
        ACTION_MARK_CH6,
        ACTION_MARK_CH7,
        ACTION_MARK_CH8,
        WAITAN,
        STOPA,
        RESUMEA,
        PAUSEA,
        ACTION_LOOP,
        PLAYA_BY_IDX,

        /// <summary>
        /// MIDI play per thread; CompositeConfigId's PLAYM entry pairs each with the matching
        /// NOTEON member below.
        /// </summary>
        FG_PLAYM,
        BG1_PLAYM,
        BG2_PLAYM,
        PAUSEM,
        STOPM,
        WAITMN,
        PLAYM_BY_IDX,

        OKON,
        OKON_SUSTAIN,
        NOTEON_CH1,
        NOTEON_CH2,
        NOTEON_CH3,
        NOTEON_CH4,
        NOTEON_CH10,

        FG_NOTEON,
        BG1_NOTEON,
        BG2_NOTEON,

        MIDI_REPEAT,
        MIDI_MUTE,
        MIDI_VOL,
        MIDI_TEMPO,

        INSTRUMENT,
        INSTRUMENT_BY_REGISTER,
        DRUM_BY_REGISTER,
        MAX_SINGLE_NOTE,
        FG_DELAY,
        BG1_DELAY,
        BG2_DELAY,
        WAITDN,

        /// <summary>
        /// PWM output and PWM play per thread, then index, multi-channel, loop and per-channel
        /// entries.
        /// </summary>
        FG_PWMOUT,
        BG1_PWMOUT,
        BG2_PWMOUT,

        FG_PLAYPWM,
        BG1_PLAYPWM,
        BG2_PLAYPWM,
        PLAYPWM_IDX,
        PLAYPWM_MULTI,
        PLAYPWM_MULTI_CH1,
        PLAYPWM_MULTI_CH2,
        PLAYPWM_MULTI_CH3,
        PLAYPWM_MULTI_CH4,
        PLAYPWM_LOOP,
        PLAYPWM_CH1,
        PLAYPWM_CH2,
        PLAYPWM_CH3,
        PLAYPWM_CH4,

        HOLDPWM,
        PAUSEPWM,
        WAITPN,

        PWM_SW,
        PWM_HW,

        /// <summary>
        /// SPI play per thread; CompositeConfigId's SPIPLAY entry groups these three.
        /// </summary>
        SPIPLAY_FG,
        SPIPLAY_BG1,
        SPIPLAY_BG2,

        SPI_PAUSE,
        SPI_RESUME,
        SPI_STOP,
        SPI_WAIT,
        SPI_VOL,
        SPI_ACTION,
        SPI_VOICE,
        SPI_QIO,
        SPI_MIDI,
        SPI_FLASH_ERASE,

        TIMER0,
        TIMER1,
        TIMER2,
        TIMER3,

        TABLE,
        LVD,
        USE_1KHZ,

        CHMODE,

        STOP,
        STOP_FG,
        STOP_BG1,
        STOP_BG2,

        IR_RX,
        IR_TX_FG,
        IR_TX_BG1,
        IR_TX_BG2,
        IR_TX_WAITN,

        MELODY_INST_OVER16,
        MELODY_CONTAINS_MARK,
        MELODY_CONTAINS_MARK_OVER16,
        MELODY_PITCH_BEND,
        MELODY_PITCH,

        CHECKSUM,

        PAUSE_DOWN,
        RESUME_UP,

        BREAK_FG,

        FG_LOOP,
        BG1_LOOP,
        BG2_LOOP,

        FG_PLAY_REPEAT,
        BG1_PLAY_REPEAT,
        BG2_PLAY_REPEAT,

        QIO,
        QIO_CUSTOM,

        /// <summary>
        /// Pause and resume per thread use the same FG, BG1, BG2 order as the play groups.
        /// </summary>
        PAUSE_FG,
        PAUSE_BG1,
        PAUSE_BG2,

        RESUME_FG,
        RESUME_BG1,
        RESUME_BG2,

        ROLLING_CODE,
      
        // for I/O operation
        PA_QIO,
        PB_QIO,
        PC_QIO,
        PD_QIO,
        PE_QIO,
        PF_QIO,
        PG_QIO,
        PH_QIO,

        /// <summary>
        /// The VDX entries mirror the QIO list above, one per port from PA to PH.
        /// </summary>
        PA_VDX,
        PB_VDX,
        PC_VDX,
        PD_VDX,
        PE_VDX,
        PF_VDX,
        PG_VDX,
        PH_VDX,

        KEY_ON,
        KEY_OFF,

        SLOW,
        RAMP_UP,
        RAMP_DOWN,

        MATRIX_DEBOUNCE,
        DIRECT_DEBOUNCE,
  
        SWITCH,

        UART_TX_WAITN,

        V_CH0_VOL,
        V_CH1_VOL,
        V_CH2_VOL,
        V_CH3_VOL,

        VAROP_MULTIPLY,
        VAROP_DIVIDE,

        /// <summary>
        /// Temporaries in L and H pairs for indices 1 to 3, followed by the same six with an
        /// INTERRUPT suffix.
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

        SENTENCE_PLAYV,

        /// <summary>
        /// One key-pause entry for each exp index, 0 to 3.
        /// </summary>
        EXP0_KEY_PAUSE,
        EXP1_KEY_PAUSE,
        EXP2_KEY_PAUSE,
        EXP3_KEY_PAUSE,

        NYASM_CB_DEFINE,
    }
}
