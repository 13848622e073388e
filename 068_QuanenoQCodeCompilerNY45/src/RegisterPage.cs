/*
 * Defines a fixed set of named register pages. Each page is an object carrying only a name and a
 * user flag. Callers get pages through the public static fields or the lookup methods, because
 * both constructors are private. The fixed pages are created once, in declaration order, when the
 * type is first used, and are then shared by reference. The channel and port lookups pick one of
 * those shared fields, the key-matrix lookup builds a fresh page on every call, and the
 * user-register lookup creates numbered pages on demand and caches them so each index keeps one
 * instance. Pages print their name in upper case and order themselves by the stored name.
 */
namespace Quaneno.QCode.Compiler.NY45
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Equality between pages is reference equality, since neither Equals nor GetHashCode is
    /// overridden. Two pages with the same stored name are still different objects, yet CompareTo
    /// returns 0 for them and ToString prints the same text. Examples are DEBOC_PAGE and
    /// DEBOUNCE_PAGE, or two results of GetMatrixPageBy for the same pin.
    /// </summary>
    internal sealed class RegisterPage : IComparable
    {
        // Prevent instantiation of RegisterPage constant, RegisterPage not in UserRegisterFile, e.g "ACTION_RPT_PAGE" etc...
        private bool isUser = false;
        /// <summary>
        /// Used by every static field initializer and by GetMatrixPageBy. isUser keeps its default
        /// of false, so every page built here reports IsUser as false.
        /// </summary>
        private RegisterPage(string name)
        {
            this.name = name;
        }

        // Prevent instantiation UserRegister
        private RegisterPage(string name, bool isUser)
        {
            // Only UserRegisterPage calls this constructor, and it always passes true, so IsUser
            // is true exactly for pages that came from the user-register map.
            this.name = name;
            this.isUser = isUser;
        }

        /// <summary>
        /// No member changes isUser after construction, so the flag is fixed for the whole life of
        /// a page.
        /// </summary>
        public bool IsUser
        {
            get { return isUser; }
        }            

        /// <summary>
        /// Upper-casing uses invariant culture rules, so the printed form does not depend on the
        /// machine's locale. Mixed-case names such as "Ch0_ENV_PAGE", "env0_backup_page" or
        /// "Action1_Port_PAGE" print as CH0_ENV_PAGE, ENV0_BACKUP_PAGE and ACTION1_PORT_PAGE. The
        /// stored name keeps its original casing, which is what CompareTo sees.
        /// </summary>
        public override string ToString()
        {
            return name.ToUpperInvariant();
        }

        /// <summary>
        /// Orders pages by their stored name, not by the upper-cased text that ToString returns.
        /// Any argument that is not a RegisterPage gets -1 instead of an exception. That includes
        /// null, because the is test is false for null.
        /// </summary>
        public int CompareTo(Object obj)
        {
            if (!(obj is RegisterPage))
                return -1;

            // The cast cannot give null here, because the type test above has already passed.
            RegisterPage regPage = obj as RegisterPage;

            // string.CompareTo follows the current culture's comparison rules rather than ordinal
            // order. Equal names give 0, so pages sharing a stored name sort as equal.
            return name.CompareTo(regPage.name);
        }

        /// <summary>
        /// An instance field initializer runs before either constructor body. The body then
        /// overwrites this empty default, so every constructed page ends up holding the name it was
        /// given.
        /// </summary>
        private string name = "";

        /// <summary>
        /// Static initializers run once, top to bottom, the first time the type is used. The string
        /// argument becomes the stored name, and it does not always match the field name's spelling
        /// or casing.
        /// </summary>
        public static RegisterPage CALL0_PAGE = new RegisterPage("CALL0_PAGE");
        public static RegisterPage CALL1_PAGE = new RegisterPage("CALL1_PAGE");
        public static RegisterPage CALL2_PAGE = new RegisterPage("CALL2_PAGE");
        public static RegisterPage CALL3_PAGE = new RegisterPage("CALL3_PAGE");
        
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
             
        public static RegisterPage INPUT_STATE1_PAGE = new RegisterPage("INPUT_STATE1_PAGE");
        public static RegisterPage INPUT_STATE2_PAGE = new RegisterPage("INPUT_STATE2_PAGE");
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
        /// These stored names are mixed case, but ToString still prints them as CH0_ENV_PAGE and
        /// CH1_ENV_PAGE.
        /// </summary>
        public static RegisterPage CH0_ENV_PAGE = new RegisterPage("Ch0_ENV_PAGE");
        public static RegisterPage CH1_ENV_PAGE = new RegisterPage("Ch1_ENV_PAGE");
        /// <summary>
        /// Stored as "BeatL_PAGE" and "BeatM_PAGE", and printed as BEATL_PAGE and BEATM_PAGE.
        /// </summary>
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
        public static RegisterPage SCANID_PAGE = new RegisterPage("SCANID_PAGE");
        public static RegisterPage KEYTEMP_PAGE = new RegisterPage("KEYTEMP_PAGE");

        /// <summary>
        /// Shares its stored name with DEBOUNCE_PAGE further down. Both print as DEBOC_PAGE and
        /// compare equal through CompareTo, while remaining two distinct objects.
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
        /// These eight fields, Pa through Ph, are what KEYPORT0_3_PAGE returns, one per port.
        /// </summary>
        public static RegisterPage KEYPA0_3_PAGE = new RegisterPage("KEYPA0_3_PAGE");
        public static RegisterPage KEYPB0_3_PAGE = new RegisterPage("KEYPB0_3_PAGE");
        public static RegisterPage KEYPC0_3_PAGE = new RegisterPage("KEYPC0_3_PAGE");
        public static RegisterPage KEYPD0_3_PAGE = new RegisterPage("KEYPD0_3_PAGE");

        public static RegisterPage KEYPE0_3_PAGE = new RegisterPage("KEYPE0_3_PAGE");
        public static RegisterPage KEYPF0_3_PAGE = new RegisterPage("KEYPF0_3_PAGE");
        public static RegisterPage KEYPG0_3_PAGE = new RegisterPage("KEYPG0_3_PAGE");
        public static RegisterPage KEYPH0_3_PAGE = new RegisterPage("KEYPH0_3_PAGE");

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

        public static RegisterPage MELODYMARK1_PAGE = new RegisterPage("MELODYMARK1_PAGE");
        public static RegisterPage MELODYMARK_STATE1_PAGE = new RegisterPage("MELODYMARK_STATE1_PAGE");
        public static RegisterPage MELODYMARK2_PAGE = new RegisterPage("MELODYMARK2_PAGE");
        public static RegisterPage MELODYMARK_STATE2_PAGE = new RegisterPage("MELODYMARK_STATE2_PAGE");

        public static RegisterPage SINGLE_PAGE = new RegisterPage("SINGLE_PAGE");
        public static RegisterPage MUTE_PAGE = new RegisterPage("MUTE_PAGE");
        /// <summary>
        /// Stored as "PauseDown_PAGE" and printed as PAUSEDOWN_PAGE.
        /// </summary>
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
        public static RegisterPage PG_PAGE = new RegisterPage("PG_PAGE");
        public static RegisterPage PH_PAGE = new RegisterPage("PH_PAGE");

        /// <summary>
        /// ACTIONCH_PAGE maps channel numbers 1 to 8 onto these eight fields in order.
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
        /// ACTIONCH_RPT_PAGE chooses among these by channel. The stored names are mixed case, so
        /// "Action3_RPT_PAGE" prints as ACTION3_RPT_PAGE.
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
        /// ACTIONCHC_PAGE chooses among these eight by channel number.
        /// </summary>
        public static RegisterPage ACTION1C_PAGE = new RegisterPage("Action1C_PAGE");
        public static RegisterPage ACTION2C_PAGE = new RegisterPage("Action2C_PAGE");
        public static RegisterPage ACTION3C_PAGE = new RegisterPage("Action3C_PAGE");
        public static RegisterPage ACTION4C_PAGE = new RegisterPage("Action4C_PAGE");
        public static RegisterPage ACTION5C_PAGE = new RegisterPage("Action5C_PAGE");
        public static RegisterPage ACTION6C_PAGE = new RegisterPage("Action6C_PAGE");
        public static RegisterPage ACTION7C_PAGE = new RegisterPage("Action7C_PAGE");
        public static RegisterPage ACTION8C_PAGE = new RegisterPage("Action8C_PAGE");

        /// <summary>
        /// ACTIONCH_PORT_PAGE chooses among these eight by channel number. "Action1_Port_PAGE"
        /// prints as ACTION1_PORT_PAGE.
        /// </summary>
        public static RegisterPage ACTION1_PORT_PAGE = new RegisterPage("Action1_Port_PAGE");
        public static RegisterPage ACTION2_PORT_PAGE = new RegisterPage("Action2_Port_PAGE");
        public static RegisterPage ACTION3_PORT_PAGE = new RegisterPage("Action3_Port_PAGE");
        public static RegisterPage ACTION4_PORT_PAGE = new RegisterPage("Action4_Port_PAGE");
        public static RegisterPage ACTION5_PORT_PAGE = new RegisterPage("Action5_Port_PAGE");
        public static RegisterPage ACTION6_PORT_PAGE = new RegisterPage("Action6_Port_PAGE");
        public static RegisterPage ACTION7_PORT_PAGE = new RegisterPage("Action7_Port_PAGE");
        public static RegisterPage ACTION8_PORT_PAGE = new RegisterPage("Action8_Port_PAGE");

        /// <summary>
        /// Stored entirely in lower case; ToString gives ENV0_BACKUP_PAGE and ENV1_BACKUP_PAGE.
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

        public static RegisterPage TIME_PATH_PAGE = new RegisterPage("TIME_PATH_PAGE");
        /// <summary>
        /// Same stored name as DEBOC_PAGE above. The two fields print the same and compare as 0,
        /// but they are not the same object, so reference checks tell them apart.
        /// </summary>
        public static RegisterPage DEBOUNCE_PAGE = new RegisterPage("DEBOC_PAGE");

        /// <summary>
        /// The field name is mixed case, but the stored name is "ACTION_LOOP_PAGE", which is also
        /// what ToString prints.
        /// </summary>
        public static RegisterPage Action_Loop_Page = new RegisterPage("ACTION_LOOP_PAGE");

        public static RegisterPage CH0_ToneOutF_Page = new RegisterPage("CH0_ToneOutF_Page");
        public static RegisterPage CH1_ToneOutF_Page = new RegisterPage("CH1_ToneOutF_Page");

        public static RegisterPage CH0_ToneFadeIndex_Page = new RegisterPage("CH0_ToneFadeIndex_Page");
        public static RegisterPage CH1_ToneFadeIndex_Page = new RegisterPage("CH1_ToneFadeIndex_Page");

        public static RegisterPage CH0_ToneOutC_Page = new RegisterPage("CH0_ToneOutC_Page");
        public static RegisterPage CH1_ToneOutC_Page = new RegisterPage("CH1_ToneOutC_Page");

        public static RegisterPage SCRX_Page = new RegisterPage("SCRX_Page");

        /// <summary>
        /// Stored as "SYS_PageSlp" and printed as SYS_PAGESLP.
        /// </summary>
        public static RegisterPage SYS_PageSlp = new RegisterPage("SYS_PageSlp");

        /// <summary>
        /// Stored as "LVD_Page" and "LVD_Cnt_Page", and printed as LVD_PAGE and LVD_CNT_PAGE.
        /// </summary>
        public static RegisterPage LVD_PAGE = new RegisterPage("LVD_Page");
        public static RegisterPage LVD_CNT_PAGE = new RegisterPage("LVD_Cnt_Page");

        /// <summary>
        /// These stored names begin with two underscores, and ToString keeps them, giving
        /// __VAROP_TEMP1_PAGE through __VAROP_TEMP3_PAGE.
        /// </summary>
        public static RegisterPage VAROP_TEMP1_PAGE = new RegisterPage("__VAROP_TEMP1_PAGE");
        public static RegisterPage VAROP_TEMP2_PAGE = new RegisterPage("__VAROP_TEMP2_PAGE");
        public static RegisterPage VAROP_TEMP3_PAGE = new RegisterPage("__VAROP_TEMP3_PAGE");

        /// <summary>
        /// Shares the "MKEY_Page" prefix with the pages built by GetMatrixPageBy, which are not
        /// held in any field.
        /// </summary>
        public static RegisterPage MKEY_PAGECOM = new RegisterPage("MKEY_PageCom");

        /// <summary>
        /// Stored as "DKEY_PageA" through "DKEY_PageH" and printed as DKEY_PAGEA through
        /// DKEY_PAGEH, matching the field names.
        /// </summary>
        public static RegisterPage DKEY_PAGEA = new RegisterPage("DKEY_PageA");
        public static RegisterPage DKEY_PAGEB = new RegisterPage("DKEY_PageB");
        public static RegisterPage DKEY_PAGEC = new RegisterPage("DKEY_PageC");
        public static RegisterPage DKEY_PAGED = new RegisterPage("DKEY_PageD");
        public static RegisterPage DKEY_PAGEE = new RegisterPage("DKEY_PageE");
        public static RegisterPage DKEY_PAGEF = new RegisterPage("DKEY_PageF");
        public static RegisterPage DKEY_PAGEG = new RegisterPage("DKEY_PageG");
        public static RegisterPage DKEY_PAGEH = new RegisterPage("DKEY_PageH");

        /// <summary>
        /// Stored as "MKEY_Page" with nothing after the prefix, and printed as MKEY_PAGE.
        /// </summary>
        public static RegisterPage MKEY_PAGE = new RegisterPage("MKEY_Page");

        public static RegisterPage PWM_PAGE = new RegisterPage("PWM_PAGE");
        public static RegisterPage PWM_TM_PAGE = new RegisterPage("PWM_TM_PAGE");
        public static RegisterPage PWM_IO_PAGE = new RegisterPage("PWM_IO_PAGE");
        public static RegisterPage PWM_DUTY_PAGE = new RegisterPage("PWM_DUTY_PAGE");

        public static RegisterPage WAITPN_PAGE = new RegisterPage("WAITPN_PAGE");

        /// <summary>
        /// The stored name "MID_RapidPage" differs from the field name. ToString gives
        /// MID_RAPIDPAGE, so the printed text does not contain the field's name.
        /// </summary>
        public static RegisterPage RapidOff_Page = new RegisterPage("MID_RapidPage");
        /// <summary>
        /// These stored names start with one underscore, while the VAROP pages above start with
        /// two. Their printed names therefore stay distinct, for example _TEMP1_PAGE versus
        /// __VAROP_TEMP1_PAGE.
        /// </summary>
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
        
        /// <summary>
        /// The field names say SUBROUTINE, but the stored and printed names are __SUB_FG_PAGE,
        /// __SUB_BG1_PAGE and __SUB_BG2_PAGE.
        /// </summary>
        public static RegisterPage SUBROUTINE_FG_PAGE = new RegisterPage("__SUB_FG_PAGE");
        public static RegisterPage SUBROUTINE_BG1_PAGE = new RegisterPage("__SUB_BG1_PAGE");
        public static RegisterPage SUBROUTINE_BG2_PAGE = new RegisterPage("__SUB_BG2_PAGE");

        /// <summary>
        /// Holds user-register pages by index, so repeated requests for one index return the same
        /// object. Because static initializers run in textual order, this map is still null while
        /// the fixed pages above are built; none of them use it. Entries are never removed, so
        /// cached pages live as long as the type does.
        /// </summary>
        private static Dictionary<int, RegisterPage> userRegisterMap = new Dictionary<int, RegisterPage>();

        /// <summary>
        /// Builds a new page on every call instead of reusing one. Two results for the same pin
        /// compare as 0 and print the same, but they are different references.
        /// </summary>
        public static RegisterPage GetMatrixPageBy(Quaneno.QCode.PinName pin)
        {
            // The GND pin gets the fixed name "MKEY_PageGnd", printed as MKEY_PAGEGND, instead of
            // a name built from port and feet.
            if (pin == Quaneno.QCode.PinName.GND)
                return new RegisterPage("MKEY_PageGnd");

            // Any other pin is named "MKEY_Page", then the text of pin.Port, then the text of
            // pin.Feet, with no separator between them. ToString later upper-cases the whole
            // result.
            return new RegisterPage(string.Format("MKEY_Page{0}{1}", pin.Port, pin.Feet));
        }

        /// <summary>
        /// Only selects among the eight shared KEYP pages; nothing new is created here.
        /// </summary>
        public static RegisterPage KEYPORT0_3_PAGE(Quaneno.Core.MicronPort p)
        {
            switch (p)
            {
                case Quaneno.Core.MicronPort.Pa:
                    return KEYPA0_3_PAGE;
                case Quaneno.Core.MicronPort.Pb:
                    return KEYPB0_3_PAGE;
                case Quaneno.Core.MicronPort.Pc:
                    return KEYPC0_3_PAGE;
                case Quaneno.Core.MicronPort.Pd:
                    return KEYPD0_3_PAGE;
                case Quaneno.Core.MicronPort.Pe:
                    return KEYPE0_3_PAGE;
                case Quaneno.Core.MicronPort.Pf:
                    return KEYPF0_3_PAGE;
                case Quaneno.Core.MicronPort.Pg:
                    return KEYPG0_3_PAGE;
                case Quaneno.Core.MicronPort.Ph:
                    return KEYPH0_3_PAGE;
                // Any value outside Pa to Ph, such as an undefined value cast to the enum, falls
                // back to the Pa page rather than throwing. Such a port therefore shares
                // KEYPA0_3_PAGE.
                default:
                    return KEYPA0_3_PAGE;
            }
        }

        /// <summary>
        /// Channels count from 1, and the result is always one of the eight shared ACTIONn_PAGE
        /// fields.
        /// </summary>
        public static RegisterPage ACTIONCH_PAGE(int ch)
        {
            switch (ch)
            {
                case 1:
                    return ACTION1_PAGE;
                case 2:
                    return ACTION2_PAGE;
                case 3:
                    return ACTION3_PAGE;
                case 4:
                    return ACTION4_PAGE;
                case 5:
                    return ACTION5_PAGE;
                case 6:
                    return ACTION6_PAGE;
                case 7:
                    return ACTION7_PAGE;
                case 8:
                    return ACTION8_PAGE;
                // Channel 0, negative numbers and anything above 8 all return channel 1's page;
                // for example ch = 9 gives ACTION1_PAGE. The three lookups below use the same
                // fallback.
                default:
                    return ACTION1_PAGE;
            }
        }

        /// <summary>
        /// Same 1-to-8 mapping as ACTIONCH_PAGE, applied to the ActionnC pages. For example, ch = 4
        /// gives ACTION4C_PAGE, and ch = 0 gives ACTION1C_PAGE.
        /// </summary>
        public static RegisterPage ACTIONCHC_PAGE(int ch)
        {
            switch (ch)
            {
                case 1:
                    return ACTION1C_PAGE;
                case 2:
                    return ACTION2C_PAGE;
                case 3:
                    return ACTION3C_PAGE;
                case 4:
                    return ACTION4C_PAGE;
                case 5:
                    return ACTION5C_PAGE;
                case 6:
                    return ACTION6C_PAGE;
                case 7:
                    return ACTION7C_PAGE;
                case 8:
                    return ACTION8C_PAGE;
                default:
                    return ACTION1C_PAGE;
            }
        }

        /// <summary>
        /// Same 1-to-8 mapping over the repeat pages. For example, ch = 8 gives ACTION8_RPT_PAGE,
        /// while ch = -1 falls back to ACTION1_RPT_PAGE.
        /// </summary>
        public static RegisterPage ACTIONCH_RPT_PAGE(int ch)
        {
            switch (ch)
            {
                case 1:
                    return ACTION1_RPT_PAGE;
                case 2:
                    return ACTION2_RPT_PAGE;
                case 3:
                    return ACTION3_RPT_PAGE;
                case 4:
                    return ACTION4_RPT_PAGE;
                case 5:
                    return ACTION5_RPT_PAGE;
                case 6:
                    return ACTION6_RPT_PAGE;
                case 7:
                    return ACTION7_RPT_PAGE;
                case 8:
                    return ACTION8_RPT_PAGE;
                default:
                    return ACTION1_RPT_PAGE;
            }
        }

        /// <summary>
        /// Same 1-to-8 mapping over the port pages. Out-of-range channels return ACTION1_PORT_PAGE.
        /// </summary>
        public static RegisterPage ACTIONCH_PORT_PAGE(int ch)
        {
            switch (ch)
            {
                case 1:
                    return ACTION1_PORT_PAGE;
                case 2:
                    return ACTION2_PORT_PAGE;
                case 3:
                    return ACTION3_PORT_PAGE;
                case 4:
                    return ACTION4_PORT_PAGE;
                case 5:
                    return ACTION5_PORT_PAGE;
                case 6:
                    return ACTION6_PORT_PAGE;
                case 7:
                    return ACTION7_PORT_PAGE;
                case 8:
                    return ACTION8_PORT_PAGE;
                default:
                    return ACTION1_PORT_PAGE;
            }
        }

        /// <summary>
        /// Returns the cached page for a user register index, creating it on the first request. Any
        /// int is accepted, so indexes need not be contiguous or positive.
        /// </summary>
        public static RegisterPage UserRegisterPage(int index)
        {
            // The key is checked before it is read, because reading a missing key from a
            // Dictionary throws KeyNotFoundException.
            if (userRegisterMap.ContainsKey(index) == false)
            {
                // Index 5 becomes "r5_page", printed as R5_PAGE, and index -2 becomes "r-2_page".
                // The map key is the int itself, so only equal indexes share a page.
                RegisterPage page = new RegisterPage(string.Format("r{0}_page", index), true);
                userRegisterMap[index] = page;
            }
            // After the branch above the key is always present, so this read cannot throw. Every
            // later call with the same index returns this same instance, with IsUser true.
            return userRegisterMap[index];
        }
    }
}
