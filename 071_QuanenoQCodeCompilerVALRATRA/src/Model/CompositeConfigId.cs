/*
 * Gives names to whole families of ConfigId flags. Each member carries a Composite attribute that
 * lists the ConfigId values it covers. IProgramConfig has an IsAnySet overload that takes these
 * members, next to the one that takes ConfigId values. There are two layers of groups: a combined
 * member such as PLAYV lists the FG, BG1 and BG2 entries together, and a per-prefix member such as
 * FG_PLAYV lists one prefix only. Each list is written out in full, so a change to a ConfigId
 * family has to be made in every list that names it.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    /// <summary>
    /// No member has an explicit value, so PLAYV is 0, FG_PLAYV is 1 and so on down the list.
    /// </summary>
    internal enum CompositeConfigId
    {
        /// <summary>
        /// Lists 24 IDs, eight for each of FG, BG1 and BG2: PLAYV, its R1 to R3, PLAYVS and its R1
        /// to R3. This is exactly the union of the three per-prefix lists below, and PAUSE at the
        /// end repeats the same 24.
        /// </summary>
        [Composite(ConfigId.FG_PLAYV,ConfigId.FG_PLAYV_R1,ConfigId.FG_PLAYV_R2,ConfigId.FG_PLAYV_R3,ConfigId.FG_PLAYVS,ConfigId.FG_PLAYVS_R1,ConfigId.FG_PLAYVS_R2,ConfigId.FG_PLAYVS_R3,
            ConfigId.BG1_PLAYV,ConfigId.BG1_PLAYV_R1,ConfigId.BG1_PLAYV_R2,ConfigId.BG1_PLAYV_R3,ConfigId.BG1_PLAYVS,ConfigId.BG1_PLAYVS_R1,ConfigId.BG1_PLAYVS_R2,ConfigId.BG1_PLAYVS_R3,
            ConfigId.BG2_PLAYV,ConfigId.BG2_PLAYV_R1,ConfigId.BG2_PLAYV_R2,ConfigId.BG2_PLAYV_R3,ConfigId.BG2_PLAYVS,ConfigId.BG2_PLAYVS_R1,ConfigId.BG2_PLAYVS_R2,ConfigId.BG2_PLAYVS_R3)]
        PLAYV,

        [Composite(ConfigId.FG_PLAYV,ConfigId.FG_PLAYV_R1,ConfigId.FG_PLAYV_R2,ConfigId.FG_PLAYV_R3,ConfigId.FG_PLAYVS,ConfigId.FG_PLAYVS_R1,ConfigId.FG_PLAYVS_R2,ConfigId.FG_PLAYVS_R3)]
        FG_PLAYV,

        [Composite(ConfigId.BG1_PLAYV,ConfigId.BG1_PLAYV_R1,ConfigId.BG1_PLAYV_R2,ConfigId.BG1_PLAYV_R3,ConfigId.BG1_PLAYVS,ConfigId.BG1_PLAYVS_R1,ConfigId.BG1_PLAYVS_R2,ConfigId.BG1_PLAYVS_R3)]
        BG1_PLAYV,

        [Composite(ConfigId.BG2_PLAYV,ConfigId.BG2_PLAYV_R1,ConfigId.BG2_PLAYV_R2,ConfigId.BG2_PLAYV_R3,ConfigId.BG2_PLAYVS,ConfigId.BG2_PLAYVS_R1,ConfigId.BG2_PLAYVS_R2,ConfigId.BG2_PLAYVS_R3)]
        BG2_PLAYV,

        /// <summary>
        /// Lists 15 IDs, five per prefix: PLAYM, PLAYMS, their _R forms and SINGLE_NOTE, so
        /// SINGLE_NOTE sits inside the PLAYM family rather than in a group of its own.
        /// </summary>
        [Composite(ConfigId.FG_PLAYM,ConfigId.FG_PLAYMS,ConfigId.FG_PLAYM_R,ConfigId.FG_PLAYMS_R,ConfigId.FG_SINGLE_NOTE,
            ConfigId.BG1_PLAYM,ConfigId.BG1_PLAYMS,ConfigId.BG1_PLAYM_R,ConfigId.BG1_PLAYMS_R,ConfigId.BG1_SINGLE_NOTE,
            ConfigId.BG2_PLAYM,ConfigId.BG2_PLAYMS,ConfigId.BG2_PLAYM_R,ConfigId.BG2_PLAYMS_R,ConfigId.BG2_SINGLE_NOTE)]
        PLAYM,

        [Composite(ConfigId.FG_PLAYM,ConfigId.FG_PLAYMS,ConfigId.FG_PLAYM_R,ConfigId.FG_PLAYMS_R,ConfigId.FG_SINGLE_NOTE)]
        FG_PLAYM,

        [Composite(ConfigId.BG1_PLAYM,ConfigId.BG1_PLAYMS,ConfigId.BG1_PLAYM_R,ConfigId.BG1_PLAYMS_R,ConfigId.BG1_SINGLE_NOTE)]
        BG1_PLAYM,

        [Composite(ConfigId.BG2_PLAYM,ConfigId.BG2_PLAYMS,ConfigId.BG2_PLAYM_R,ConfigId.BG2_PLAYMS_R,ConfigId.BG2_SINGLE_NOTE)]
        BG2_PLAYM,

        /// <summary>
        /// Lists 12 IDs, four per prefix: PLAYA, PLAYAS and the _VIO form of each.
        /// </summary>
        [Composite(ConfigId.FG_PLAYA,ConfigId.FG_PLAYAS,ConfigId.FG_PLAYA_VIO,ConfigId.FG_PLAYAS_VIO,
            ConfigId.BG1_PLAYA,ConfigId.BG1_PLAYAS,ConfigId.BG1_PLAYA_VIO,ConfigId.BG1_PLAYAS_VIO,
            ConfigId.BG2_PLAYA,ConfigId.BG2_PLAYAS,ConfigId.BG2_PLAYA_VIO,ConfigId.BG2_PLAYAS_VIO)]
        PLAYA,

        [Composite(ConfigId.FG_PLAYA,ConfigId.FG_PLAYAS,ConfigId.FG_PLAYA_VIO,ConfigId.FG_PLAYAS_VIO)]
        FG_PLAYA,

        [Composite(ConfigId.BG1_PLAYA,ConfigId.BG1_PLAYAS,ConfigId.BG1_PLAYA_VIO,ConfigId.BG1_PLAYAS_VIO)]
        BG1_PLAYA,

        [Composite(ConfigId.BG2_PLAYA,ConfigId.BG2_PLAYAS,ConfigId.BG2_PLAYA_VIO,ConfigId.BG2_PLAYAS_VIO)]
        BG2_PLAYA,

        /// <summary>
        /// SPIPLAY, PWMOUT and OKON have no per-prefix members; each one lists only its three FG,
        /// BG1 and BG2 IDs.
        /// </summary>
        [Composite(ConfigId.SPIPLAY_FG,ConfigId.SPIPLAY_BG1,ConfigId.SPIPLAY_BG2)]
        SPIPLAY,

        [Composite(ConfigId.FG_PWMOUT,ConfigId.BG1_PWMOUT,ConfigId.BG2_PWMOUT)]
        PWMOUT,

        [Composite(ConfigId.FG_OKON,ConfigId.BG1_OKON,ConfigId.BG2_OKON)]
        OKON,

        /// <summary>
        /// Voice play that a Pause command can pause.
        /// </summary>
        [Composite(ConfigId.FG_PLAYV,ConfigId.FG_PLAYV_R1,ConfigId.FG_PLAYV_R2,ConfigId.FG_PLAYV_R3,ConfigId.FG_PLAYVS,ConfigId.FG_PLAYVS_R1,ConfigId.FG_PLAYVS_R2,ConfigId.FG_PLAYVS_R3,
            ConfigId.BG1_PLAYV,ConfigId.BG1_PLAYV_R1,ConfigId.BG1_PLAYV_R2,ConfigId.BG1_PLAYV_R3,ConfigId.BG1_PLAYVS,ConfigId.BG1_PLAYVS_R1,ConfigId.BG1_PLAYVS_R2,ConfigId.BG1_PLAYVS_R3,
            ConfigId.BG2_PLAYV,ConfigId.BG2_PLAYV_R1,ConfigId.BG2_PLAYV_R2,ConfigId.BG2_PLAYV_R3,ConfigId.BG2_PLAYVS,ConfigId.BG2_PLAYVS_R1,ConfigId.BG2_PLAYVS_R2,ConfigId.BG2_PLAYVS_R3)]
        PAUSE,
    }
}
