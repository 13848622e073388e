/*
 * Gives names to groups of ConfigId values. Each member carries a Composite attribute listing the
 * individual ConfigId members it stands for, so a single name covers a whole family of settings.
 * IProgramConfigService has an IsAnySet overload that takes these values. The attribute lists name
 * ConfigId members directly, so renaming or removing a ConfigId member breaks them.
 */
namespace Quaneno.QCode.Compiler.NY6.Model {
    enum CompositeConfigId {
        /// <summary>
        /// PLAYV combines the three per-prefix groups below into one list of 24 ids, eight each for
        /// FG, BG1 and BG2. Each group of eight holds PLAYV and PLAYVS with their R1 to R3
        /// variants. A new variant has to be added both here and in the matching per-prefix member.
        /// </summary>
        [Composite(ConfigId.FG_PLAYV, ConfigId.FG_PLAYV_R1, ConfigId.FG_PLAYV_R2, ConfigId.FG_PLAYV_R3, ConfigId.FG_PLAYVS, ConfigId.FG_PLAYVS_R1, ConfigId.FG_PLAYVS_R2, ConfigId.FG_PLAYVS_R3,
        ConfigId.BG1_PLAYV, ConfigId.BG1_PLAYV_R1, ConfigId.BG1_PLAYV_R2, ConfigId.BG1_PLAYV_R3, ConfigId.BG1_PLAYVS, ConfigId.BG1_PLAYVS_R1, ConfigId.BG1_PLAYVS_R2, ConfigId.BG1_PLAYVS_R3, 
        ConfigId.BG2_PLAYV, ConfigId.BG2_PLAYV_R1, ConfigId.BG2_PLAYV_R2, ConfigId.BG2_PLAYV_R3, ConfigId.BG2_PLAYVS, ConfigId.BG2_PLAYVS_R1, ConfigId.BG2_PLAYVS_R2, ConfigId.BG2_PLAYVS_R3)]
        PLAYV,

        [Composite(ConfigId.FG_PLAYV, ConfigId.FG_PLAYV_R1, ConfigId.FG_PLAYV_R2, ConfigId.FG_PLAYV_R3, 
        ConfigId.FG_PLAYVS, ConfigId.FG_PLAYVS_R1, ConfigId.FG_PLAYVS_R2, ConfigId.FG_PLAYVS_R3)]
        FG_PLAYV,

        [Composite(ConfigId.BG1_PLAYV, ConfigId.BG1_PLAYV_R1, ConfigId.BG1_PLAYV_R2, ConfigId.BG1_PLAYV_R3,
        ConfigId.BG1_PLAYVS, ConfigId.BG1_PLAYVS_R1, ConfigId.BG1_PLAYVS_R2, ConfigId.BG1_PLAYVS_R3)]
        BG1_PLAYV,

        [Composite(ConfigId.BG2_PLAYV, ConfigId.BG2_PLAYV_R1, ConfigId.BG2_PLAYV_R2, ConfigId.BG2_PLAYV_R3, 
        ConfigId.BG2_PLAYVS, ConfigId.BG2_PLAYVS_R1, ConfigId.BG2_PLAYVS_R2, ConfigId.BG2_PLAYVS_R3)]
        BG2_PLAYV,


        /// <summary>
        /// PLAYM holds five ids for each prefix, 15 in all. These are the same sets as FG_PLAYM,
        /// BG1_PLAYM and BG2_PLAYM, so the SINGLE_NOTE ids are counted with the PLAYM forms.
        /// </summary>
        [Composite(ConfigId.FG_PLAYM, ConfigId.FG_PLAYMS, ConfigId.FG_PLAYM_R, ConfigId.FG_PLAYMS_R,
        ConfigId.FG_SINGLE_NOTE,
        ConfigId.BG1_PLAYM, ConfigId.BG1_PLAYMS, ConfigId.BG1_PLAYM_R, ConfigId.BG1_PLAYMS_R, ConfigId.BG1_SINGLE_NOTE,
        ConfigId.BG2_PLAYM, ConfigId.BG2_PLAYMS, ConfigId.BG2_PLAYM_R, ConfigId.BG2_PLAYMS_R, ConfigId.BG2_SINGLE_NOTE)]
        PLAYM,

        [Composite(ConfigId.FG_PLAYM, ConfigId.FG_PLAYMS, ConfigId.FG_PLAYM_R, ConfigId.FG_PLAYMS_R, 
        ConfigId.FG_SINGLE_NOTE)]
        FG_PLAYM,

        [Composite(ConfigId.BG1_PLAYM, ConfigId.BG1_PLAYMS, ConfigId.BG1_PLAYM_R, ConfigId.BG1_PLAYMS_R,
        ConfigId.BG1_SINGLE_NOTE)]
        BG1_PLAYM,

        [Composite(ConfigId.BG2_PLAYM, ConfigId.BG2_PLAYMS, ConfigId.BG2_PLAYM_R, ConfigId.BG2_PLAYMS_R, 
        ConfigId.BG2_SINGLE_NOTE)]
        BG2_PLAYM,


        /// <summary>
        /// PLAYA holds four ids for each prefix, 12 in all: PLAYA and PLAYAS together with their
        /// _VIO forms. The three per-prefix members below repeat each group of four.
        /// </summary>
        [Composite(ConfigId.FG_PLAYA, ConfigId.FG_PLAYAS, ConfigId.FG_PLAYA_VIO, ConfigId.FG_PLAYAS_VIO,
        ConfigId.BG1_PLAYA, ConfigId.BG1_PLAYAS, ConfigId.BG1_PLAYA_VIO, ConfigId.BG1_PLAYAS_VIO,
        ConfigId.BG2_PLAYA, ConfigId.BG2_PLAYAS, ConfigId.BG2_PLAYA_VIO, ConfigId.BG2_PLAYAS_VIO)]
        PLAYA,

        [Composite(ConfigId.FG_PLAYA, ConfigId.FG_PLAYAS, ConfigId.FG_PLAYA_VIO, ConfigId.FG_PLAYAS_VIO)]
        FG_PLAYA,

        [Composite(ConfigId.BG1_PLAYA, ConfigId.BG1_PLAYAS, ConfigId.BG1_PLAYA_VIO, ConfigId.BG1_PLAYAS_VIO)]
        BG1_PLAYA,

        [Composite(ConfigId.BG2_PLAYA, ConfigId.BG2_PLAYAS, ConfigId.BG2_PLAYA_VIO, ConfigId.BG2_PLAYAS_VIO)]
        BG2_PLAYA,

        /// <summary>
        /// SPIPLAY and PWMOUT each group their three per-thread ids, and neither has a per-prefix
        /// composite of its own.
        /// </summary>
        [Composite(ConfigId.SPIPLAY_FG, ConfigId.SPIPLAY_BG1, ConfigId.SPIPLAY_BG2)]
        SPIPLAY,

        [Composite(ConfigId.FG_PWMOUT, ConfigId.BG1_PWMOUT, ConfigId.BG2_PWMOUT)]
        PWMOUT,

        /// <summary>
        /// SPI_FLASH_ERASE groups the chip, block and sector erase ids, which are not split by FG,
        /// BG1 or BG2.
        /// </summary>
        [Composite(ConfigId.SPI_CHIP_ERASE, ConfigId.SPI_BLOCK_ERASE, ConfigId.SPI_SECTOR_ERASE)]
        SPI_FLASH_ERASE
    }
}
