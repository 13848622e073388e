/*
 * Enumerates menu and command entries, most of them carrying a Description attribute with their
 * label text. Values are implicit and count from zero in declaration order, so adding a member
 * mid-list renumbers everything below it. Labels are not unique, and some members have none, so
 * label text cannot be mapped back to a single member.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum MenuItemType
    {
        [Description("New")]
        New,
        [Description("Open ...")]
        Open,
        [Description("Reopen Project")]
        Reopen,
        [Description("Close")]
        Close,
        [Description("Save")]
        Save,
        [Description("Save As...")]
        SaveAs,
        [Description("Export")]
        Export,
        [Description("Exit")]
        Exit,

        [Description("Build")]
        Build,
        /// <summary>
        /// The label for Demo reads Build(NY4), not Demo.
        /// </summary>
        [Description("Build(NY4)")]
        Demo,

        [Description("Quick-IO")]
        Quickio,

        [Description("Q-Writer")]
        QWriter,

        [Description("Setting")]
        Setting,

        [Description("History")]
        History,


        [Description("About Q-Speech")]
        About,
        [Description("Check for Updates...")]
        Updates,

        
        [Description("Language")]
        Language,

        
        [Description("English")]
        English,

        /// <summary>
        /// The labels for the two Chinese language entries are written in their own scripts.
        /// </summary>
        [Description("繁體中文")]
        TraditionalChinese,

        [Description("简体中文")]
        SimplifiedChinese,

        /// <summary>
        /// AddVoiceFile, Play, Stop, DemoPlay, FormLogo, ChangeOption and ModeSwitch have no
        /// Description, so looking up their label finds no attribute.
        /// </summary>
        AddVoiceFile,
        
        Play,
        Stop,

        DemoPlay,

        [Description("Information")]
        Information,

        [Description("Options")]
        Options,
        
        
        [Description("Sections")]
        VoiceSections,

        [Description("Sentences")]
        Sentences,
        [Description("Sentences (2nd Mode)")]
        Sentences_2nd,

        [Description("Alone/Matrix")]
        Alone_Matrix,

        [Description("I/O")]
        Ios,
        [Description("I/O (2nd Mode)")]
        Ios_2nd,

        [Description("_File")]
        File,
        [Description("_Compile")]
        Compile,
        [Description("_Tool")]
        Tool,
        [Description("_Help")]
        Help,

        [Description("Add Section")]
        AddVoice,
        [Description("Remove Section")]
        RemoveVoice,
        [Description("Insert Section")]
        InsertVoice,


        [Description("Add Voice")]
        AddVoices,
        
        
        /// <summary>
        /// AddMute, RemoveMute and InsertMute reuse the labels of AddVoice, RemoveVoice and
        /// InsertVoice, so two members show the same text.
        /// </summary>
        [Description("Add Section")]
        AddMute,
        [Description("Remove Section")]
        RemoveMute,
        [Description("Insert Section")]
        InsertMute,


        [Description("Add Step")]
        AddStep,
        [Description("Remove Step")]
        RemoveStep,
        [Description("Insert Step")]
        InsertStep,

        [Description("Add Sentence")]
        AddSentence,
        [Description("Remove Sentence")]
        RemoveSentence,
        [Description("Insert Sentence")]
        InsertSentence,

        [Description("Import the Sentence List")]
        ImportSentence,
        [Description("Export the Sentence List")]
        ExportSentence,

        FormLogo,
        ChangeOption,
        ModeSwitch,
        
        [Description("Optimize")]
        Optimize
    }
}
