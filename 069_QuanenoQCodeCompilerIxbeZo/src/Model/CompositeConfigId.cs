namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
    /// <summary>
    /// This column defines composite ConfigureID numbers for QBM-configure
    /// </summary>
    // ReSharper disable once InconsistentNaming
    internal enum CompositeConfigId
    {
        /// <summary>
        /// Each composite stands for the listed ids; PLAYV also takes in QIO, and PLAYM includes
        /// the NOTEON ids.
        /// </summary>
        [Composite(
            ConfigId.FG_PLAYV,
            ConfigId.BG1_PLAYV,
            ConfigId.BG2_PLAYV,
            ConfigId.QIO
            )]
        PLAYV,

        [Composite(
            ConfigId.FG_PLAYM,
            ConfigId.FG_NOTEON,
            ConfigId.BG1_PLAYM,
            ConfigId.BG1_NOTEON,
            ConfigId.BG2_PLAYM,
            ConfigId.BG2_NOTEON
            )]
        PLAYM,

        [Composite(
            ConfigId.FG_NOTEON,
            ConfigId.BG1_NOTEON,
            ConfigId.BG2_NOTEON
            )]
        NOTEON,

        [Composite(
            ConfigId.FG_PLAYA,
            ConfigId.BG1_PLAYA,
            ConfigId.BG2_PLAYA
            )]
        PLAYA,

        [Composite(
            ConfigId.SPIPLAY_FG,
            ConfigId.SPIPLAY_BG1,
            ConfigId.SPIPLAY_BG2
            )]
        SPIPLAY,

        [Composite(
            ConfigId.FG_PWMOUT,
            ConfigId.BG1_PWMOUT,
            ConfigId.BG2_PWMOUT
            )]
        PWMOUT,

        [Composite(
            ConfigId.FG_PLAYPWM,
            ConfigId.BG1_PLAYPWM,
            ConfigId.BG2_PLAYPWM
            )]
        PWMPLAY,

        /// <summary>
        /// Voice play that a Pause command can pause.
        /// </summary>
        [Composite(
            ConfigId.FG_PLAYV,
            ConfigId.BG1_PLAYV,
            ConfigId.BG2_PLAYV
            )]
        PAUSE,

        // Other names the steps and collectors use for the voice play group.
        PlayV = PLAYV,
        PlayV_group = PLAYV,
        Voice = PLAYV,
        SPH = PLAYV
    }
}
