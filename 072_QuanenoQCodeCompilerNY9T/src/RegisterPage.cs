/*
 * Gives each named register page one shared RegisterPage object, built as a static field when the
 * type is first initialized. Callers get these by field name or through lookup helpers that map a
 * channel number or a MicronPort value onto one member of a family, falling back to that family's
 * first member for unmatched input. Pages for numbered user registers are made on first request by
 * UserRegisterPage and kept in a static dictionary, so each index maps to one object from then on.
 * A page holds only its name text and a user flag; ToString upper-cases the name, while CompareTo
 * orders by it as stored.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T
{
	/// <summary>
	/// Instances come only from the two private constructors, so the static fields and the
	/// user-page cache are the only sources of pages. No Equals or GetHashCode override appears, so
	/// equality and dictionary keys use reference identity: two pages match only when they are the
	/// same object, even if their names are equal. CompareTo orders by name instead, so sorting and
	/// equality can disagree for pages that share a name.
	/// </summary>
	internal sealed class RegisterPage : IComparable
	{
		// q-code用レジスタ
		public static RegisterPage CALL0_PAGE = new RegisterPage("CALL0_PAGE");
		/// <summary>
		/// Each field here runs the one-argument constructor once during static initialization, so
		/// isUser stays false for all of them, and the string given, upper-cased by ToString, is
		/// the text the page produces.
		/// </summary>
		public static RegisterPage CALL1_PAGE = new RegisterPage("CALL1_PAGE");
		public static RegisterPage CALL2_PAGE = new RegisterPage("CALL2_PAGE");
		public static RegisterPage CALL3_PAGE = new RegisterPage("CALL3_PAGE");
		public static RegisterPage CALL4_PAGE = new RegisterPage("CALL4_PAGE");
		public static RegisterPage CALL5_PAGE = new RegisterPage("CALL5_PAGE");
		public static RegisterPage CALL6_PAGE = new RegisterPage("CALL6_PAGE");
		public static RegisterPage CALL7_PAGE = new RegisterPage("CALL7_PAGE");
		public static RegisterPage CALL8_PAGE = new RegisterPage("CALL8_PAGE");
		public static RegisterPage CALL9_PAGE = new RegisterPage("CALL9_PAGE");
		public static RegisterPage CALL10_PAGE = new RegisterPage("CALL10_PAGE");
		public static RegisterPage CALL11_PAGE = new RegisterPage("CALL11_PAGE");
		public static RegisterPage CALL12_PAGE = new RegisterPage("CALL12_PAGE");
		public static RegisterPage CALL13_PAGE = new RegisterPage("CALL13_PAGE");
		public static RegisterPage CALL14_PAGE = new RegisterPage("CALL14_PAGE");
		public static RegisterPage CALL15_PAGE = new RegisterPage("CALL15_PAGE");
		public static RegisterPage CALL16_PAGE = new RegisterPage("CALL16_PAGE");
		public static RegisterPage CALL17_PAGE = new RegisterPage("CALL17_PAGE");
		public static RegisterPage CALL18_PAGE = new RegisterPage("CALL18_PAGE");
		/// <summary>
		/// No helper in this class returns these two RPT3 pages or any CALLn page, so callers pick
		/// them by field name.
		/// </summary>
		public static RegisterPage CALL0_3_RPT3_PAGE = new RegisterPage("CALL0_3_RPT3_PAGE");
		public static RegisterPage CALL4_7_RPT3_PAGE = new RegisterPage("CALL4_7_RPT3_PAGE");
		public static RegisterPage INPUT_STATE1_PAGE = new RegisterPage("INPUT_STATE1_PAGE");
		public static RegisterPage INPUT_STATE2_PAGE = new RegisterPage("INPUT_STATE2_PAGE");
		public static RegisterPage TOUCH_KEY_STATE1_PAGE = new RegisterPage("TOUCH_KEY_STATE1_PAGE");
		public static RegisterPage TOUCH_KEY_STATE2_PAGE = new RegisterPage("TOUCH_KEY_STATE2_PAGE");
		
		public static RegisterPage PLAYV_PAGE = new RegisterPage("PLAYV_PAGE");
		public static RegisterPage SPFS_PAGE = new RegisterPage("SPFS_PAGE");
		public static RegisterPage B1SPFS_PAGE = new RegisterPage("B1SPFS_PAGE");
		public static RegisterPage B2SPFS_PAGE = new RegisterPage("B2SPFS_PAGE");
		public static RegisterPage TTFS_PAGE = new RegisterPage("TTFS_PAGE");
		public static RegisterPage MTFS_PAGE = new RegisterPage("MTFS_PAGE");
		public static RegisterPage MIDI_TIMER_PAGE = new RegisterPage("MIDI_TIMER_PAGE");
		public static RegisterPage MIDI_RPT_PAGE = new RegisterPage("MIDI_RPT_PAGE");
		public static RegisterPage ENV_CH0_ADR_PAGE = new RegisterPage("ENV_CH0_ADR_PAGE");
		public static RegisterPage ENV_CH1_ADR_PAGE = new RegisterPage("ENV_CH1_ADR_PAGE");
		/// <summary>
		/// The stored name is mixed case, "Ch0_ENV_PAGE". ToString still gives "CH0_ENV_PAGE", but
		/// CompareTo works on the mixed-case text, so a change of case here can affect ordering
		/// while leaving the printed name unchanged.
		/// </summary>
		public static RegisterPage CH0_ENV_PAGE = new RegisterPage("Ch0_ENV_PAGE");
		public static RegisterPage CH1_ENV_PAGE = new RegisterPage("Ch1_ENV_PAGE");
		public static RegisterPage BEATL_PAGE = new RegisterPage("BeatL_PAGE");
		public static RegisterPage BEATM_PAGE = new RegisterPage("BeatM_PAGE");
		public static RegisterPage MIDI_ACC_PAGE = new RegisterPage("MIDI_ACC_PAGE");
		public static RegisterPage INT_FLAG_PAGE = new RegisterPage("INT_FLAG_PAGE");
		public static RegisterPage MIDI_TEMP_PAGE = new RegisterPage("MIDI_TEMP_PAGE");
		public static RegisterPage TPF_PAGE = new RegisterPage("TPF_PAGE");
		public static RegisterPage TTF_PAGE = new RegisterPage("TTF_PAGE");
		public static RegisterPage MUTE_CH_PAGE = new RegisterPage("MUTE_CH_PAGE");
		public static RegisterPage SINGLEF_PAGE = new RegisterPage("SINGLEF_PAGE");
		public static RegisterPage NOTE_ON_PAGE = new RegisterPage("NOTE_ON_PAGE");
		public static RegisterPage IR_TX_PAGE = new RegisterPage("IR_TX_PAGE");
		public static RegisterPage IR_RX_PAGE = new RegisterPage("IR_RX_PAGE");

		// キーマトリクス周り's RegisterPage
		public static RegisterPage SCANID_PAGE = new RegisterPage("SCANID_PAGE");
		public static RegisterPage KEYTEMP_PAGE = new RegisterPage("KEYTEMP_PAGE");
		public static RegisterPage TOUCH_SCANID_PAGE = new RegisterPage("TOUCH_SCANID_PAGE");
		public static RegisterPage TOUCH_KEYTEMP_PAGE = new RegisterPage("TOUCH_KEYTEMP_PAGE");
		public static RegisterPage TOUCH_PAGE = new RegisterPage("TOUCH_PAGE");
		/// <summary>
		/// DEBOUNCE_PAGE further down is built with this same name text. The two are separate
		/// objects that print the same and compare as 0 through CompareTo, yet are unequal under
		/// reference equality.
		/// </summary>
		public static RegisterPage DEBOC_PAGE = new RegisterPage("DEBOC_PAGE");
		public static RegisterPage TR1_4_PAGE = new RegisterPage("TR1_4_PAGE");
		public static RegisterPage TR5_8_PAGE = new RegisterPage("TR5_8_PAGE");
		public static RegisterPage TR9_12_PAGE = new RegisterPage("TR9_12_PAGE");
		public static RegisterPage TR13_16_PAGE = new RegisterPage("TR13_16_PAGE");
		public static RegisterPage TR17_20_PAGE = new RegisterPage("TR17_20_PAGE");
		public static RegisterPage TR21_24_PAGE = new RegisterPage("TR21_24_PAGE");
		public static RegisterPage TR25_28_PAGE = new RegisterPage("TR25_28_PAGE");
		public static RegisterPage TR29_32_PAGE = new RegisterPage("TR29_32_PAGE");
		public static RegisterPage TR33_36_PAGE = new RegisterPage("TR33_36_PAGE");
		public static RegisterPage TR37_40_PAGE = new RegisterPage("TR37_40_PAGE");
		public static RegisterPage TR41_44_PAGE = new RegisterPage("TR41_44_PAGE");
		public static RegisterPage TR45_48_PAGE = new RegisterPage("TR45_48_PAGE");
		public static RegisterPage TR49_52_PAGE = new RegisterPage("TR49_52_PAGE");
		public static RegisterPage TR53_56_PAGE = new RegisterPage("TR53_56_PAGE");
		public static RegisterPage TR57_60_PAGE = new RegisterPage("TR57_60_PAGE");
		public static RegisterPage TR61_64_PAGE = new RegisterPage("TR61_64_PAGE");
		public static RegisterPage TR65_68_PAGE = new RegisterPage("TR65_68_PAGE");
		public static RegisterPage TR69_72_PAGE = new RegisterPage("TR69_72_PAGE");
		public static RegisterPage TR73_76_PAGE = new RegisterPage("TR73_76_PAGE");
		public static RegisterPage TR77_80_PAGE = new RegisterPage("TR77_80_PAGE");
		public static RegisterPage TR81_84_PAGE = new RegisterPage("TR81_84_PAGE");
		/// <summary>
		/// The TOUCH_TR pages stop at the 13 to 16 page, whereas the TR pages above run up to the
		/// 81 to 84 page.
		/// </summary>
		public static RegisterPage TOUCH_TR1_4_PAGE = new RegisterPage("TOUCH_TR1_4_PAGE");
		public static RegisterPage TOUCH_TR5_8_PAGE = new RegisterPage("TOUCH_TR5_8_PAGE");
		public static RegisterPage TOUCH_TR9_12_PAGE = new RegisterPage("TOUCH_TR9_12_PAGE");
		public static RegisterPage TOUCH_TR13_16_PAGE = new RegisterPage("TOUCH_TR13_16_PAGE");
		/// <summary>
		/// These six pages are the results of KEYPORT0_3_PAGE, one per MicronPort value p0 to p5,
		/// in this order.
		/// </summary>
		public static RegisterPage KEYPA0_3_PAGE = new RegisterPage("KEYPA0_3_PAGE");
		public static RegisterPage KEYPB0_3_PAGE = new RegisterPage("KEYPB0_3_PAGE");
		public static RegisterPage KEYPC0_3_PAGE = new RegisterPage("KEYPC0_3_PAGE");
		public static RegisterPage KEYPD0_3_PAGE = new RegisterPage("KEYPD0_3_PAGE");
		public static RegisterPage KEYPE0_3_PAGE = new RegisterPage("KEYPE0_3_PAGE");
		public static RegisterPage KEYPF0_3_PAGE = new RegisterPage("KEYPF0_3_PAGE");

		// Q-IO 周り
		public static RegisterPage RPT_PAGE = new RegisterPage("RPT_PAGE");
		public static RegisterPage QIO_RPT_PAGE = new RegisterPage("QIO_RPT_PAGE");
		public static RegisterPage RANDOM_PAGE = new RegisterPage("RANDOM_PAGE");
		
		public static RegisterPage BG1_PAGE = new RegisterPage("BG1_PAGE");
		public static RegisterPage BG2_PAGE = new RegisterPage("BG2_PAGE");

		public static RegisterPage WAVEMARK1_PAGE = new RegisterPage("WAVEMARK1_PAGE");
		public static RegisterPage WAVEMARK_STATE1_PAGE = new RegisterPage("WAVEMARK_STATE1_PAGE");
		public static RegisterPage WAVEMARK2_PAGE = new RegisterPage("WAVEMARK2_PAGE");
		public static RegisterPage WAVEMARK_STATE2_PAGE = new RegisterPage("WAVEMARK_STATE2_PAGE");

		public static RegisterPage DELAY_PAGE = new RegisterPage("DELAY_PAGE");
		public static RegisterPage FG_DELAY_PAGE = new RegisterPage("FG_DELAY_PAGE");
		public static RegisterPage BG1_DELAY_PAGE = new RegisterPage("BG1_DELAY_PAGE");
		public static RegisterPage BG2_DELAY_PAGE = new RegisterPage("BG2_DELAY_PAGE");

		public static RegisterPage RFC_PAGE = new RegisterPage("RFC_PAGE");
		public static RegisterPage FG_LOOP_PAGE = new RegisterPage("FG_LOOP_PAGE");
		public static RegisterPage BG1_LOOP_PAGE = new RegisterPage("BG1_LOOP_PAGE");
		public static RegisterPage BG2_LOOP_PAGE = new RegisterPage("BG2_LOOP_PAGE");

		/// <summary>
		/// The field is MELODYMARK_PAGE but its name text is "MELODY_MARK_PAGE", with an
		/// underscore, so ToString gives the underscored form; the numbered MELODYMARK1 and
		/// MELODYMARK2 pages have no underscore there.
		/// </summary>
		public static RegisterPage MELODYMARK_PAGE = new RegisterPage("MELODY_MARK_PAGE");
		public static RegisterPage MELODYMARK1_PAGE = new RegisterPage("MELODYMARK1_PAGE");
		public static RegisterPage MELODYMARK_STATE1_PAGE = new RegisterPage("MELODYMARK_STATE1_PAGE");
		public static RegisterPage MELODYMARK2_PAGE = new RegisterPage("MELODYMARK2_PAGE");
		public static RegisterPage MELODYMARK_STATE2_PAGE = new RegisterPage("MELODYMARK_STATE2_PAGE");
		public static RegisterPage SINGLE_PAGE = new RegisterPage("SINGLE_PAGE");
		public static RegisterPage MUTE_PAGE = new RegisterPage("MUTE_PAGE");
		public static RegisterPage PAUSEDOWN_PAGE = new RegisterPage("PauseDown_PAGE");
		public static RegisterPage PAUSED1_PAGE = new RegisterPage("PAUSED1_PAGE");
		public static RegisterPage PAUSED2_PAGE = new RegisterPage("PAUSED2_PAGE");
		public static RegisterPage PAUSED3_PAGE = new RegisterPage("PAUSED3_PAGE");
		public static RegisterPage PLAYM_PAGE = new RegisterPage("PLAYM_PAGE");
		public static RegisterPage TEMPO_PAGE = new RegisterPage("TEMPO_PAGE");
		public static RegisterPage MIDI_DATA_PAGE = new RegisterPage("MIDI_DATA_PAGE");
		public static RegisterPage MIDI_ADDR_PAGE = new RegisterPage("MIDI_ADDR_PAGE");
		public static RegisterPage CH0_MIDI_PAGE = new RegisterPage("CH0_MIDI_PAGE");
		public static RegisterPage CH1_MIDI_PAGE = new RegisterPage("CH1_MIDI_PAGE");
		public static RegisterPage CH2_MIDI_PAGE = new RegisterPage("CH2_MIDI_PAGE");
		public static RegisterPage CH3_MIDI_PAGE = new RegisterPage("CH3_MIDI_PAGE");
		public static RegisterPage CH0_ADSR_PAGE = new RegisterPage("CH0_ADSR_PAGE");
		public static RegisterPage CH1_ADSR_PAGE = new RegisterPage("CH1_ADSR_PAGE");
		public static RegisterPage CH2_ADSR_PAGE = new RegisterPage("CH2_ADSR_PAGE");
		public static RegisterPage CH3_ADSR_PAGE = new RegisterPage("CH3_ADSR_PAGE");
		public static RegisterPage CH0_ADSR_DELAY_PAGE = new RegisterPage("CH0_ADSR_DELAY_PAGE");
		public static RegisterPage CH1_ADSR_DELAY_PAGE = new RegisterPage("CH1_ADSR_DELAY_PAGE");
		public static RegisterPage CH2_ADSR_DELAY_PAGE = new RegisterPage("CH2_ADSR_DELAY_PAGE");
		public static RegisterPage CH3_ADSR_DELAY_PAGE = new RegisterPage("CH3_ADSR_DELAY_PAGE");
		public static RegisterPage CH0_SR_PAGE = new RegisterPage("CH0_SR_PAGE");
		public static RegisterPage CH1_SR_PAGE = new RegisterPage("CH1_SR_PAGE");
		public static RegisterPage CH2_SR_PAGE = new RegisterPage("CH2_SR_PAGE");
		public static RegisterPage CH3_SR_PAGE = new RegisterPage("CH3_SR_PAGE");
		public static RegisterPage SR_PAGE = new RegisterPage("SR_PAGE");
		public static RegisterPage WAIT_PAGE = new RegisterPage("WAIT_PAGE");
		public static RegisterPage WAITVN_PAGE = new RegisterPage("WAITVN_PAGE");
		public static RegisterPage WAITDN_PAGE = new RegisterPage("WAITDN_PAGE");
		public static RegisterPage WAITTN_PAGE = new RegisterPage("WAITTN_PAGE");
		public static RegisterPage WAITMN_PAGE = new RegisterPage("WAITMN_PAGE");
		public static RegisterPage WAITAN_PAGE = new RegisterPage("WAITAN_PAGE");
		public static RegisterPage ROD_PAGE = new RegisterPage("ROD_PAGE");
		public static RegisterPage TEMP1_BACKUP_PAGE = new RegisterPage("TEMP1_BACKUP_PAGE");
		public static RegisterPage TEMP2_BACKUP_PAGE = new RegisterPage("TEMP2_BACKUP_PAGE");
		public static RegisterPage TEMP3_BACKUP_PAGE = new RegisterPage("TEMP3_BACKUP_PAGE");
		public static RegisterPage TEMP4_BACKUP_PAGE = new RegisterPage("TEMP4_BACKUP_PAGE");
		public static RegisterPage PORT_FD_PAGE = new RegisterPage("PORT_FD_PAGE");
		public static RegisterPage PORT_QIO_PAGE = new RegisterPage("PORT_QIO_PAGE");
		public static RegisterPage PA_PAGE = new RegisterPage("PA_PAGE");
		public static RegisterPage PB_PAGE = new RegisterPage("PB_PAGE");
		public static RegisterPage PC_PAGE = new RegisterPage("PC_PAGE");
		public static RegisterPage PD_PAGE = new RegisterPage("PD_PAGE");
		public static RegisterPage PE_PAGE = new RegisterPage("PE_PAGE");
		public static RegisterPage PF_PAGE = new RegisterPage("PF_PAGE");
		/// <summary>
		/// ACTION1_PAGE to ACTION8_PAGE are what ACTIONCH_PAGE returns for channels 1 to 8. The
		/// same one-to-eight pattern holds for the C, RPT, PORT and PERIOD families below and their
		/// helpers.
		/// </summary>
		public static RegisterPage ACTION1_PAGE = new RegisterPage("ACTION1_PAGE");
		public static RegisterPage ACTION2_PAGE = new RegisterPage("ACTION2_PAGE");
		public static RegisterPage ACTION3_PAGE = new RegisterPage("ACTION3_PAGE");
		public static RegisterPage ACTION4_PAGE = new RegisterPage("ACTION4_PAGE");
		public static RegisterPage ACTION5_PAGE = new RegisterPage("ACTION5_PAGE");
		public static RegisterPage ACTION6_PAGE = new RegisterPage("ACTION6_PAGE");
		public static RegisterPage ACTION7_PAGE = new RegisterPage("ACTION7_PAGE");
		public static RegisterPage ACTION8_PAGE = new RegisterPage("ACTION8_PAGE");

		/// <summary>
		/// These RPT names are stored in mixed case, for example "Action1_RPT_PAGE", and print as
		/// "ACTION1_RPT_PAGE".
		/// </summary>
		public static RegisterPage ACTION1_RPT_PAGE = new RegisterPage("Action1_RPT_PAGE");
		public static RegisterPage ACTION2_RPT_PAGE = new RegisterPage("Action2_RPT_PAGE");
		public static RegisterPage ACTION3_RPT_PAGE = new RegisterPage("Action3_RPT_PAGE");
		public static RegisterPage ACTION4_RPT_PAGE = new RegisterPage("Action4_RPT_PAGE");
		public static RegisterPage ACTION5_RPT_PAGE = new RegisterPage("Action5_RPT_PAGE");
		public static RegisterPage ACTION6_RPT_PAGE = new RegisterPage("Action6_RPT_PAGE");
		public static RegisterPage ACTION7_RPT_PAGE = new RegisterPage("Action7_RPT_PAGE");
		public static RegisterPage ACTION8_RPT_PAGE = new RegisterPage("Action8_RPT_PAGE");
		/// <summary>
		/// The grouped RPT3 pages for actions 1 to 4 and 5 to 8 have no channel helper, so a caller
		/// picks one by field name.
		/// </summary>
		public static RegisterPage ACTION1_4_RPT3_PAGE = new RegisterPage("ACTION1_4_RPT3_PAGE");
		public static RegisterPage ACTION5_8_RPT3_PAGE = new RegisterPage("ACTION5_8_RPT3_PAGE");
		
		public static RegisterPage ACTION1C_PAGE = new RegisterPage("Action1C_PAGE");
		public static RegisterPage ACTION2C_PAGE = new RegisterPage("Action2C_PAGE");
		public static RegisterPage ACTION3C_PAGE = new RegisterPage("Action3C_PAGE");
		public static RegisterPage ACTION4C_PAGE = new RegisterPage("Action4C_PAGE");
		public static RegisterPage ACTION5C_PAGE = new RegisterPage("Action5C_PAGE");
		public static RegisterPage ACTION6C_PAGE = new RegisterPage("Action6C_PAGE");
		public static RegisterPage ACTION7C_PAGE = new RegisterPage("Action7C_PAGE");
		public static RegisterPage ACTION8C_PAGE = new RegisterPage("Action8C_PAGE");

		public static RegisterPage ACTION1_PORT_PAGE = new RegisterPage("Action1_Port_PAGE");
		public static RegisterPage ACTION2_PORT_PAGE = new RegisterPage("Action2_Port_PAGE");
		public static RegisterPage ACTION3_PORT_PAGE = new RegisterPage("Action3_Port_PAGE");
		public static RegisterPage ACTION4_PORT_PAGE = new RegisterPage("Action4_Port_PAGE");
		public static RegisterPage ACTION5_PORT_PAGE = new RegisterPage("Action5_Port_PAGE");
		public static RegisterPage ACTION6_PORT_PAGE = new RegisterPage("Action6_Port_PAGE");
		public static RegisterPage ACTION7_PORT_PAGE = new RegisterPage("Action7_Port_PAGE");
		public static RegisterPage ACTION8_PORT_PAGE = new RegisterPage("Action8_Port_PAGE");

		/// <summary>
		/// Lower-case names such as "env0_backup_page" print as "ENV0_BACKUP_PAGE", the same text a
		/// name written in capitals would give. Check existing names before adding a page whose
		/// name differs from another only by case, since the two would print identically.
		/// </summary>
		public static RegisterPage ENV0_BACKUP_PAGE = new RegisterPage("env0_backup_page");
		public static RegisterPage ENV1_BACKUP_PAGE = new RegisterPage("env1_backup_page");
		public static RegisterPage CH0_VEL_PAGE = new RegisterPage("CH0_VEL_PAGE");
		public static RegisterPage CH1_VEL_PAGE = new RegisterPage("CH1_VEL_PAGE");
		public static RegisterPage CH2_VEL_PAGE = new RegisterPage("CH2_VEL_PAGE");
		public static RegisterPage CH3_VEL_PAGE = new RegisterPage("CH3_VEL_PAGE");
		public static RegisterPage MIDI_MUTE_PAGE = new RegisterPage("MIDI_MUTE_PAGE");
		public static RegisterPage NOTEON_STATE1_PAGE = new RegisterPage("NOTEON_STATE1_PAGE");
		public static RegisterPage NOTEON_STATE2_PAGE = new RegisterPage("NOTEON_STATE2_PAGE");
		public static RegisterPage MIDI_ADSR_PAGE = new RegisterPage("MIDI_ADSR_PAGE");
		public static RegisterPage MIDI_BACKUP_PAGE = new RegisterPage("MIDI_BACKUP_PAGE");
		public static RegisterPage TENUTO_PAGE = new RegisterPage("TENUTO_PAGE");
		public static RegisterPage MIDI_BACKUP_RPT_PAGE = new RegisterPage("MIDI_BACKUP_RPT_PAGE");
		public static RegisterPage PAUSEV_PAGE = new RegisterPage("PAUSEV_PAGE");
		
		public static RegisterPage ACTION1_4_INT_RET_PAGE = new RegisterPage("ACTION1_4_INT_RET_PAGE");
		public static RegisterPage ACTION5_8_INT_RET_PAGE = new RegisterPage("ACTION5_8_INT_RET_PAGE");
		public static RegisterPage PA_AIO_PAGE = new RegisterPage("PA_AIO_PAGE");
		public static RegisterPage PB_AIO_PAGE = new RegisterPage("PB_AIO_PAGE");
		public static RegisterPage PC_AIO_PAGE = new RegisterPage("PC_AIO_PAGE");
		public static RegisterPage PD_AIO_PAGE = new RegisterPage("PD_AIO_PAGE");
		public static RegisterPage PE_AIO_PAGE = new RegisterPage("PE_AIO_PAGE");
		public static RegisterPage PF_AIO_PAGE = new RegisterPage("PF_AIO_PAGE");
		
		/// <summary>
		/// The P1 to P6 AIO pages sit alongside the PA to PF AIO pages above; no helper here maps
		/// between the two sets or from MicronPort to either.
		/// </summary>
		public static RegisterPage P1_AIO_PAGE = new RegisterPage("P1_AIO_PAGE");
		public static RegisterPage P2_AIO_PAGE = new RegisterPage("P2_AIO_PAGE");
		public static RegisterPage P3_AIO_PAGE = new RegisterPage("P3_AIO_PAGE");
		public static RegisterPage P4_AIO_PAGE = new RegisterPage("P4_AIO_PAGE");
		public static RegisterPage P5_AIO_PAGE = new RegisterPage("P5_AIO_PAGE");
		public static RegisterPage P6_AIO_PAGE = new RegisterPage("P6_AIO_PAGE");
		
		public static RegisterPage ACTION1_PERIOD_PAGE = new RegisterPage("ACTION1_PERIOD_PAGE");
		public static RegisterPage ACTION2_PERIOD_PAGE = new RegisterPage("ACTION2_PERIOD_PAGE");
		public static RegisterPage ACTION3_PERIOD_PAGE = new RegisterPage("ACTION3_PERIOD_PAGE");
		public static RegisterPage ACTION4_PERIOD_PAGE = new RegisterPage("ACTION4_PERIOD_PAGE");
		public static RegisterPage ACTION5_PERIOD_PAGE = new RegisterPage("ACTION5_PERIOD_PAGE");
		public static RegisterPage ACTION6_PERIOD_PAGE = new RegisterPage("ACTION6_PERIOD_PAGE");
		public static RegisterPage ACTION7_PERIOD_PAGE = new RegisterPage("ACTION7_PERIOD_PAGE");
		public static RegisterPage ACTION8_PERIOD_PAGE = new RegisterPage("ACTION8_PERIOD_PAGE");
		
		/// <summary>
		/// The EXTENSION pages, their RPT3 groups and their per-channel RPT pages have no channel
		/// lookup in this class, unlike the ACTION, C, RPT, PORT and PERIOD families.
		/// </summary>
		public static RegisterPage ACTION1_EXTENSION_PAGE = new RegisterPage("ACTION1_EXTENSION_PAGE");
		public static RegisterPage ACTION2_EXTENSION_PAGE = new RegisterPage("ACTION2_EXTENSION_PAGE");
		public static RegisterPage ACTION3_EXTENSION_PAGE = new RegisterPage("ACTION3_EXTENSION_PAGE");
		public static RegisterPage ACTION4_EXTENSION_PAGE = new RegisterPage("ACTION4_EXTENSION_PAGE");
		public static RegisterPage ACTION5_EXTENSION_PAGE = new RegisterPage("ACTION5_EXTENSION_PAGE");
		public static RegisterPage ACTION6_EXTENSION_PAGE = new RegisterPage("ACTION6_EXTENSION_PAGE");
		public static RegisterPage ACTION7_EXTENSION_PAGE = new RegisterPage("ACTION7_EXTENSION_PAGE");
		public static RegisterPage ACTION8_EXTENSION_PAGE = new RegisterPage("ACTION8_EXTENSION_PAGE");
		
		public static RegisterPage ACTION1_4_EXTENSION_RPT3_PAGE = new RegisterPage("ACTION1_4_EXTENSION_RPT3_PAGE");
		public static RegisterPage ACTION5_8_EXTENSION_RPT3_PAGE = new RegisterPage("ACTION5_8_EXTENSION_RPT3_PAGE");
		
		public static RegisterPage ACTION1_EXTENSION_RPT_PAGE = new RegisterPage("ACTION1_EXTENSION_RPT_PAGE");
		public static RegisterPage ACTION2_EXTENSION_RPT_PAGE = new RegisterPage("ACTION2_EXTENSION_RPT_PAGE");
		public static RegisterPage ACTION3_EXTENSION_RPT_PAGE = new RegisterPage("ACTION3_EXTENSION_RPT_PAGE");
		public static RegisterPage ACTION4_EXTENSION_RPT_PAGE = new RegisterPage("ACTION4_EXTENSION_RPT_PAGE");
		public static RegisterPage ACTION5_EXTENSION_RPT_PAGE = new RegisterPage("ACTION5_EXTENSION_RPT_PAGE");
		public static RegisterPage ACTION6_EXTENSION_RPT_PAGE = new RegisterPage("ACTION6_EXTENSION_RPT_PAGE");
		public static RegisterPage ACTION7_EXTENSION_RPT_PAGE = new RegisterPage("ACTION7_EXTENSION_RPT_PAGE");
		public static RegisterPage ACTION8_EXTENSION_RPT_PAGE = new RegisterPage("ACTION8_EXTENSION_RPT_PAGE");
		
		public static RegisterPage TIME_PATH_PAGE = new RegisterPage("TIME_PATH_PAGE");
		/// <summary>
		/// Its name text is "DEBOC_PAGE", the same as DEBOC_PAGE's.
		/// </summary>
		public static RegisterPage DEBOUNCE_PAGE = new RegisterPage("DEBOC_PAGE");
		/// <summary>
		/// The field name is mixed case, Action_Loop_Page, but its name text is "ACTION_LOOP_PAGE".
		/// </summary>
		public static RegisterPage Action_Loop_Page = new RegisterPage("ACTION_LOOP_PAGE");
		public static RegisterPage MIDI_PAGE = new RegisterPage("MIDI_PAGE");
		public static RegisterPage MIDI_STATE_PAGE = new RegisterPage("MIDI_STATE_PAGE");
		public static RegisterPage CH4_MIDI_PAGE = new RegisterPage("CH4_MIDI_PAGE");
		public static RegisterPage CH5_MIDI_PAGE = new RegisterPage("CH5_MIDI_PAGE");
		public static RegisterPage CH6_MIDI_PAGE = new RegisterPage("CH6_MIDI_PAGE");
		public static RegisterPage CH7_MIDI_PAGE = new RegisterPage("CH7_MIDI_PAGE");
		public static RegisterPage RELEASE_TIME_PAGE = new RegisterPage("RELEASE_TIME_PAGE");
		public static RegisterPage ENV_PAGE = new RegisterPage("ENV_PAGE");
		public static RegisterPage ENV_SECTION_PAGE = new RegisterPage("ENV_SECTION_PAGE");
		public static RegisterPage ENV_BACKUP_PAGE = new RegisterPage("ENV_BACKUP_PAGE");
		public static RegisterPage ENV_MODE_PAGE = new RegisterPage("Env_Mode_Page");
		public static RegisterPage CH_STATE_PAGE = new RegisterPage("CH_STATE_PAGE");
		/// <summary>
		/// The printed name follows the string, not the field: PITCH_BEND_PAGE prints as
		/// "MELODY_PB_PAGE", and MIDI_VOL_PAGE below prints as "MIDI_VOL_PAGE".
		/// </summary>
		public static RegisterPage PITCH_BEND_PAGE = new RegisterPage("Melody_PB_PAGE");
		public static RegisterPage MIDI_VOL_PAGE = new RegisterPage("MIDI_Vol_Page");
		public static RegisterPage CH_SYSF1_PAGE = new RegisterPage("CH_Sysf1_Page");
		public static RegisterPage SPI_Play_PAGE = new RegisterPage("SPI_Play_PAGE");
		public static RegisterPage CH0_ToneOutF_Page = new RegisterPage("CH0_ToneOutF_Page");
		public static RegisterPage CH1_ToneOutF_Page = new RegisterPage("CH1_ToneOutF_Page");
		public static RegisterPage CH0_ToneFadeIndex_Page = new RegisterPage("CH0_ToneFadeIndex_Page");
		public static RegisterPage CH1_ToneFadeIndex_Page = new RegisterPage("CH1_ToneFadeIndex_Page");
		public static RegisterPage CH0_ToneOutC_Page = new RegisterPage("CH0_ToneOutC_Page");
		public static RegisterPage CH1_ToneOutC_Page = new RegisterPage("CH1_ToneOutC_Page");
		public static RegisterPage PWMIO_PAGE = new RegisterPage("PWMIO_PAGE");
		public static RegisterPage PWMIO_RPT_PAGE = new RegisterPage("PWMIO_RPT_PAGE");
		public static RegisterPage PEIO_BACKUP_PAGE = new RegisterPage("PEIO_BACKUP_PAGE");
		public static RegisterPage PFIO_BACKUP_PAGE = new RegisterPage("PFIO_BACKUP_PAGE");
		public static RegisterPage WAITPN_PAGE = new RegisterPage("WAITPN_PAGE");
		public static RegisterPage ST_PAGE = new RegisterPage("ST_PAGE");
		public static RegisterPage TEMP56_PAGE = new RegisterPage("TEMP56_PAGE");
		public static RegisterPage AUTOJUDGE_CALIBRATION_TIMER_PAGE = new RegisterPage("AUTOJUDGE_CALIBRATION_TIMER_PAGE");
		public static RegisterPage ENFORCE_CALIBRATION_TIMER_PAGE = new RegisterPage("ENFORCE_CALIBRATION_TIMER_PAGE");
		public static RegisterPage RADJ_PAGE = new RegisterPage("RADJ_PAGE");
		public static RegisterPage SC_MODE_PAGE = new RegisterPage("SC_MODE_PAGE");
		public static RegisterPage SI_TX_PAGE = new RegisterPage("SI_TX_PAGE");
		public static RegisterPage TIMER2C_PAGE = new RegisterPage("TIMER2C_PAGE");
		public static RegisterPage BYPASS_AUTOJUDGE1_PAGE = new RegisterPage("BYPASS_AUTOJUDGE1_PAGE");
		public static RegisterPage OPS_PAGE = new RegisterPage("OPS_PAGE");
		public static RegisterPage ACTIONMARK_STATE1_PAGE = new RegisterPage("ACTIONMARK_STATE1_PAGE");
		public static RegisterPage ACTIONMARK_STATE2_PAGE = new RegisterPage("ACTIONMARK_STATE2_PAGE");
		/// <summary>
		/// Stored in lower case, these print as "ACTIONMARK1_PAGE" and "ACTIONMARK2_PAGE".
		/// </summary>
		public static RegisterPage ACTIONMARK1_PAGE = new RegisterPage("actionmark1_page");
		public static RegisterPage ACTIONMARK2_PAGE = new RegisterPage("actionmark2_page");
		
		/// <summary>
		/// These names start with two underscores and the _TEMP pages below with one. ToString
		/// keeps the underscores and changes only the case of letters.
		/// </summary>
		public static RegisterPage VAROP_TEMP1_PAGE = new RegisterPage("__VAROP_TEMP1_PAGE");
		public static RegisterPage VAROP_TEMP2_PAGE = new RegisterPage("__VAROP_TEMP2_PAGE");
		public static RegisterPage VAROP_TEMP3_PAGE = new RegisterPage("__VAROP_TEMP3_PAGE");

		public static RegisterPage SUB_FG_PAGE = new RegisterPage("__SUB_FG_PAGE");
		public static RegisterPage SUB_BG1_PAGE = new RegisterPage("__SUB_BG1_PAGE");
		public static RegisterPage SUB_BG2_PAGE = new RegisterPage("__SUB_BG2_PAGE");

		public static RegisterPage _TEMP1_PAGE = new RegisterPage("_TEMP1_PAGE");
		public static RegisterPage _TEMP2_PAGE = new RegisterPage("_TEMP2_PAGE");
		public static RegisterPage _TEMP3_PAGE = new RegisterPage("_TEMP3_PAGE");
		public static RegisterPage _TEMP4_PAGE = new RegisterPage("_TEMP4_PAGE");
		public static RegisterPage _TEMP5_PAGE = new RegisterPage("_TEMP5_PAGE");
		public static RegisterPage _TEMP6_PAGE = new RegisterPage("_TEMP6_PAGE");
		public static RegisterPage _TEMP7_PAGE = new RegisterPage("_TEMP7_PAGE");
				
		public static RegisterPage SAMPLERATE_PAGE = new RegisterPage("SAMPLERATE_PAGE");

		public static RegisterPage ACTION1_MARK_PAGE = new RegisterPage("ACTION1_MARK_PAGE");
		public static RegisterPage ACTION2_MARK_PAGE = new RegisterPage("ACTION2_MARK_PAGE");
		public static RegisterPage ACTION3_MARK_PAGE = new RegisterPage("ACTION3_MARK_PAGE");
		public static RegisterPage ACTION4_MARK_PAGE = new RegisterPage("ACTION4_MARK_PAGE");
		public static RegisterPage ACTION5_MARK_PAGE = new RegisterPage("ACTION5_MARK_PAGE");
		public static RegisterPage ACTION6_MARK_PAGE = new RegisterPage("ACTION6_MARK_PAGE");
		public static RegisterPage ACTION7_MARK_PAGE = new RegisterPage("ACTION7_MARK_PAGE");
		public static RegisterPage ACTION8_MARK_PAGE = new RegisterPage("ACTION8_MARK_PAGE");
		public static RegisterPage ACTION_MARK_STATE_PAGE = new RegisterPage("ACTION_MARK_STATE_PAGE");

		// .user page 用の page 識別子マップ
		private static Dictionary<int, RegisterPage> userRegisterMap = new Dictionary<int, RegisterPage>();


		/// <summary>
		/// Name text fixed at construction. Both constructors overwrite the empty default and
		/// nothing in this class changes it afterwards, so ToString and CompareTo always see the
		/// constructor argument.
		/// </summary>
		string name = "";
		/// <summary>
		/// Used by every static field, leaving isUser at false.
		/// </summary>
		private RegisterPage(string name)
		{
			this.name = name;
		}
		/// <summary>
		/// True only for pages made by UserRegisterPage, the sole caller of the two-argument
		/// constructor.
		/// </summary>
		private bool isUser = false;
		private RegisterPage(string name, bool isUser)
		{
			this.name = name;
			this.isUser = isUser;
		}
		/// <summary>
		/// Read-only view of isUser, letting callers tell cached user pages from the fixed pages.
		/// </summary>
		public bool IsUser
		{
			get{ return isUser; }	
		}

		/// <summary>
		/// Upper-cases with the invariant culture, so the text does not depend on the machine's
		/// culture settings. For example, a user page built from "r7_page" prints as "R7_PAGE".
		/// </summary>
		public override string ToString()
		{
			return name.ToUpperInvariant();
		}

		/// <summary>
		/// Orders by the stored name, not the upper-cased ToString text, using string.CompareTo,
		/// which compares under the current culture. Digits are compared character by character, so
		/// "CALL10_PAGE" sorts before "CALL2_PAGE" because '1' comes before '2', and likewise
		/// "r12_page" before "r3_page".
		/// </summary>
		public int CompareTo(object obj)
		{
			// Any object that is not a RegisterPage, null included, gives -1, so such values sort
			// before this page instead of raising an exception.
			if(!(obj is RegisterPage)) return -1;
			RegisterPage page = obj as RegisterPage;
			// Pages with equal name text, such as DEBOC_PAGE and DEBOUNCE_PAGE, give 0 here.
			return name.CompareTo(page.name);
		}

		/// <summary>
		/// Maps a MicronPort to its KEYP page: p0 gives KEYPA0_3_PAGE, and so on through p5, which
		/// gives KEYPF0_3_PAGE.
		/// </summary>
		public static RegisterPage KEYPORT0_3_PAGE( MicronPort p )
		{
			switch(p)
			{
				case MicronPort.p0: return RegisterPage.KEYPA0_3_PAGE;
				case MicronPort.p1: return RegisterPage.KEYPB0_3_PAGE;
				case MicronPort.p2: return RegisterPage.KEYPC0_3_PAGE;
				case MicronPort.p3: return RegisterPage.KEYPD0_3_PAGE;
				case MicronPort.p4: return RegisterPage.KEYPE0_3_PAGE;
				case MicronPort.p5: return RegisterPage.KEYPF0_3_PAGE; 
			}
			// Any MicronPort value without a case above falls through to KEYPA0_3_PAGE, the same
			// page as p0, so an unmatched port goes unreported.
			return RegisterPage.KEYPA0_3_PAGE;
		}

		/// <summary>
		/// Maps action channels 1 to 8 to ACTION1_PAGE to ACTION8_PAGE. Channels count from 1, so
		/// ch 3 gives ACTION3_PAGE.
		/// </summary>
		public static RegisterPage ACTIONCH_PAGE( int ch )
		{
			switch( ch )
			{
				case 1: return RegisterPage.ACTION1_PAGE;
				case 2: return RegisterPage.ACTION2_PAGE;
				case 3: return RegisterPage.ACTION3_PAGE;
				case 4: return RegisterPage.ACTION4_PAGE;
				case 5: return RegisterPage.ACTION5_PAGE;
				case 6: return RegisterPage.ACTION6_PAGE;
				case 7: return RegisterPage.ACTION7_PAGE;	
				case 8: return RegisterPage.ACTION8_PAGE;
			}
			// Out-of-range channels such as 0, 9 or a negative number fall back to ACTION1_PAGE,
			// so the result cannot be told apart from a real channel 1.
			return RegisterPage.ACTION1_PAGE;
		}

		/// <summary>
		/// Same 1 to 8 mapping as ACTIONCH_PAGE but into the C family; ch 8 gives ACTION8C_PAGE,
		/// which prints as "ACTION8C_PAGE".
		/// </summary>
		public static RegisterPage ACTIONCHC_PAGE( int ch )
		{
			switch( ch )
			{
				case 1: return RegisterPage.ACTION1C_PAGE;
				case 2: return RegisterPage.ACTION2C_PAGE;
				case 3: return RegisterPage.ACTION3C_PAGE;
				case 4: return RegisterPage.ACTION4C_PAGE;
				case 5: return RegisterPage.ACTION5C_PAGE;
				case 6: return RegisterPage.ACTION6C_PAGE;
				case 7: return RegisterPage.ACTION7C_PAGE;	
				case 8: return RegisterPage.ACTION8C_PAGE;
			}
			// Unmatched channels return ACTION1C_PAGE.
			return RegisterPage.ACTION1C_PAGE;
		}

		/// <summary>
		/// Selects the per-channel RPT page: ch 5 gives ACTION5_RPT_PAGE, and anything outside 1 to
		/// 8 gives ACTION1_RPT_PAGE.
		/// </summary>
		public static RegisterPage ACTIONCH_RPT_PAGE( int ch )
		{
			switch( ch )
			{
				case 1: return RegisterPage.ACTION1_RPT_PAGE;
				case 2: return RegisterPage.ACTION2_RPT_PAGE;
				case 3: return RegisterPage.ACTION3_RPT_PAGE;
				case 4: return RegisterPage.ACTION4_RPT_PAGE;
				case 5: return RegisterPage.ACTION5_RPT_PAGE;
				case 6: return RegisterPage.ACTION6_RPT_PAGE;
				case 7: return RegisterPage.ACTION7_RPT_PAGE;	
				case 8: return RegisterPage.ACTION8_RPT_PAGE;
			}
			return RegisterPage.ACTION1_RPT_PAGE;
		}

		/// <summary>
		/// Selects the per-channel PORT page with the same 1 to 8 rule; ch 2 gives
		/// ACTION2_PORT_PAGE, printed as "ACTION2_PORT_PAGE".
		/// </summary>
		public static RegisterPage ACTIONCH_PORT_PAGE( int ch )
		{
			switch( ch )
			{
				case 1: return RegisterPage.ACTION1_PORT_PAGE;
				case 2: return RegisterPage.ACTION2_PORT_PAGE;
				case 3: return RegisterPage.ACTION3_PORT_PAGE;
				case 4: return RegisterPage.ACTION4_PORT_PAGE;
				case 5: return RegisterPage.ACTION5_PORT_PAGE;
				case 6: return RegisterPage.ACTION6_PORT_PAGE;
				case 7: return RegisterPage.ACTION7_PORT_PAGE;	
				case 8: return RegisterPage.ACTION8_PORT_PAGE;
			}
			// The fallback for any other channel is ACTION1_PORT_PAGE.
			return RegisterPage.ACTION1_PORT_PAGE;
		}

		/// <summary>
		/// Selects the per-channel PERIOD page for ch 1 to 8, returning ACTION1_PERIOD_PAGE for
		/// anything else.
		/// </summary>
		public static RegisterPage ACTIONCH_PERIOD_PAGE( int ch )
		{
			switch( ch )
			{
				case 1: return RegisterPage.ACTION1_PERIOD_PAGE;
				case 2: return RegisterPage.ACTION2_PERIOD_PAGE;
				case 3: return RegisterPage.ACTION3_PERIOD_PAGE;
				case 4: return RegisterPage.ACTION4_PERIOD_PAGE;
				case 5: return RegisterPage.ACTION5_PERIOD_PAGE;
				case 6: return RegisterPage.ACTION6_PERIOD_PAGE;
				case 7: return RegisterPage.ACTION7_PERIOD_PAGE;	
				case 8: return RegisterPage.ACTION8_PERIOD_PAGE;
			}
			return RegisterPage.ACTION1_PERIOD_PAGE;
		}

		/// <summary>
		/// Returns the page for a user register index, making it on first request and reusing it
		/// afterwards. Repeated calls with the same index give the same object, so reference
		/// comparisons between them hold. Any int is accepted, including zero and negative values.
		/// </summary>
		public static RegisterPage UserRegisterPage(int index)
		{
			// The cache is static, so pages made here persist for the rest of the program run and
			// are shared by every caller.
			if(!userRegisterMap.ContainsKey(index))
			{
				// The name is built from the index: 12 gives "r12_page", printed as "R12_PAGE",
				// and -1 gives "r-1_page". The true flag marks the page as a user page.
				RegisterPage p = new RegisterPage(string.Format("r{0}_page", index),true);
				userRegisterMap[index] = p;
			}
			// Read through the indexer after the check, so the returned object is the cached one
			// whether it was just added or made earlier.
			return userRegisterMap[index];
		}
	}
}
