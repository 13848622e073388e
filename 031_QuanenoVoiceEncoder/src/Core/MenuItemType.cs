/*
 * Lists menu commands, sub-page buttons and event kinds as one set of values, tagging the members
 * that need caption text with System.ComponentModel's Description attribute. Members take implicit
 * values from 0 in declaration order, so File is 0 and Tool is 1, and inserting a member anywhere
 * shifts every later value by one.
 */
namespace Quaneno.VoiceEncoder.Core
{
    using System.ComponentModel;
    using System.Text;

    public enum MenuItemType
    {
        #region Top Menu Items
        [Description("_File")]
        File,

        [Description("_Tool")]
        Tool,

        [Description("_Edit")]
        Edit,

        [Description("E_ncode")]
        Encodes,

        [Description("F_unction")]
        Function,

        [Description("_Help")]
        Help,
        #endregion

        #region Sub Menu Items
        [Description("_Add")]
        Add,

        [Description("_Remove")]
        Remove,

        [Description("Re_move All")]
        RemoveAll,

        [Description("_Exit")]
        Exit,

        /// <summary>
        /// Modify carries no Description, so it has no caption text here.
        /// </summary>
        Modify,

        [Description("_Q-Sound")]
        QSound,

        [Description("Move _Up")]
        MoveUp,

        [Description("Move _Down")]
        MoveDown,

        [Description("Encode _Ramp Up/Down Table")]
        RampUpDown,

        [Description("_Encode")]
        Encode,

        [Description("_Play")]
        Play,

        [Description("_Stop")]
        Stop,

        [Description("SP_I Encoder")]
        SPIEncoder,

        [Description("_Demo")]
        Demo,

        [Description("_Configure Download")]
        ConfigureDownload,
        
        [Description("Language")]
        Language,

        [Description("_History")]
        History,

        [Description("Check for Updates...")]
        Updates,

        [Description("_About Voice_Encoder")]
        About,
        
        /// <summary>
        /// The language choices are captioned in their own script rather than in English.
        /// </summary>
        [Description("English")]
        English,

        [Description("繁體中文")]
        TraditionalChinese,

        [Description("简体中文")]
        SimplifiedChinese,
        #endregion

        #region Sub-Page Items
        [Description("Add Sentence")]
        AddSentence,
        
        [Description("Remove Sentence")]
        RemoveSentence,

        [Description("Add Step")]
        AddStep,

        [Description("Remove")]
        RemoveStep,

        [Description("Remove All")]
        RemoveAllStep,

        [Description("Up")]
        MoveUpStep,

        [Description("Down")]
        MoveDownStep,

        [Description("Insert")]
        InsertStep,
        #endregion

        /// <summary>
        /// From here the members name events and selection changes rather than captions, so only
        /// the PlayList group below carries Description text again.
        /// </summary>
        Closing,
        
        BackgroundTimer,

        OnDrop,

        PreviewKeyDown,

        ConfigureDownload_Confirm,

        ConfigureDownload_Cancel,

        ConfigureDownload_Closing,

        SourceFile_SelectionChanged,

        Command_SelectionChanged,

        #region PlayList
        /// <summary>
        /// PlayList_Ok and PlayList_Export_Ok both use the caption OK, so caption text alone does
        /// not identify a member.
        /// </summary>
        [Description("OK")]
        PlayList_Ok,

        [Description("Download")]
        PlayList_Download,

        [Description("Export...")]
        PlayList_Export,

        [Description("OK")]
        PlayList_Export_Ok,
        #endregion
    }
}
