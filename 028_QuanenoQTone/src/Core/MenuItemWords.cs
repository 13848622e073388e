/*
 * Maps a MenuItemType to what a menu or toolbar entry needs: the command to run, menu and toolbar
 * tool tips, an icon name, a keyboard shortcut and a visibility. Each method is its own switch on
 * the same enum, so a type may be covered by some methods and not others. Unmatched types get null
 * for commands and gestures, an empty string for texts and icon names, and Visible for visibility.
 * GetCommand builds a new command object on every call, most of them around the given view model.
 * GetVisibility alone looks at the environment, comparing where the updater tool lives with where
 * this assembly was loaded from.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using Quaneno.Gui;
using Quaneno.Gui.Wpf;
using Quaneno.QTone.Command;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.QTone.Core
{
    internal static class MenuItemWords
    {
        #region Methods

        /// <summary>
        /// 取得command
        /// </summary>
        /// <param name="type"></param>
        /// <param name="viewModel"></param>
        public static ICommand GetCommand(MenuItemType type, ViewModel viewModel)
        {
            // Reopen, Play, Stop, DemoPlay and FormLogo have icon names below but no case here, so
            // they receive a null command.
            switch (type)
            {
                case MenuItemType.New:
                    // New and Build come from factories instead of direct construction; the true
                    // flag is passed to the factory as given.
                    return CommandFactory.GetNewCommand(viewModel, true);

                case MenuItemType.Open:
                    return new OpenCommand(viewModel);

                case MenuItemType.Close:
                    return new CloseCommand(viewModel);

                case MenuItemType.Save:
                    return new SaveCommand(viewModel);

                case MenuItemType.SaveAs:
                    return new SaveAsCommand(viewModel);

                case MenuItemType.Build:
                    return ColumnFactory.GetBuildCommand(viewModel);

                // Quickio, Setting and ModeSwitch commands are built without the view model.
                case MenuItemType.Quickio:
                    return new QuickioCommand();

                case MenuItemType.QWriter:
                    return new QWriterCommand(viewModel);

                case MenuItemType.Setting:
                    return new SettingCommand();

                case MenuItemType.History:
                    return new HistoryCommand(viewModel);

                case MenuItemType.Export:
                    return new ExportCommand(viewModel);

                case MenuItemType.Exit:
                    return new ExitCommand(viewModel);

                case MenuItemType.About:
                    return new AboutCommand(viewModel);

                case MenuItemType.Updates:
                    return new UpdatesCommand(viewModel);

                // The three language items get identical commands built from the view model only;
                // the chosen language type is not passed in.
                case MenuItemType.English:
                    return new LanguageCommand(viewModel);

                case MenuItemType.TraditionalChinese:
                    return new LanguageCommand(viewModel);

                case MenuItemType.SimplifiedChinese:
                    return new LanguageCommand(viewModel);

                case MenuItemType.AddVoice:
                    return new AddVoiceCommand(viewModel);

                case MenuItemType.RemoveVoice:
                    return new  RemoveVoiceCommand(viewModel);

                case MenuItemType.InsertVoice:
                    return new InsertVoiceCommand(viewModel);

                case MenuItemType.AddVoiceFile:
                    return new AddVoiceFileCommand(viewModel);

                case MenuItemType.AddVoices:
                    return new AddVoiceFilesCommand(viewModel);

                case MenuItemType.AddMute:
                    return new AddMuteCommand(viewModel);

                case MenuItemType.RemoveMute:
                    return new RemoveMuteCommand(viewModel);

                case MenuItemType.InsertMute:
                    return new InsertMuteCommand(viewModel);

                case MenuItemType.AddMidi:
                    return new AddMidiCommand(viewModel);

                case MenuItemType.RemoveMidi:
                    return new RemoveMidiCommand(viewModel);

                case MenuItemType.InsertMidi:
                    return new InsertMidiCommand(viewModel);

                case MenuItemType.AddMidiFile:
                    return new AddMidiFileCommand(viewModel);

                case MenuItemType.AddMidis:
                    return new AddMidiFilesCommand(viewModel);

                case MenuItemType.AddStep:
                    return new AddStepCommand(viewModel);

                case MenuItemType.RemoveStep:
                    return new RemoveStepCommand(viewModel);

                case MenuItemType.InsertStep:
                    return new InsertStepCommand(viewModel);

                case MenuItemType.AddSentence:
                    return new AddSentenceCommand(viewModel);

                case MenuItemType.RemoveSentence:
                    return new RemoveSentenceCommand(viewModel);

                case MenuItemType.InsertSentence:
                    return new InsertSentenceCommand(viewModel);

                case MenuItemType.ExportSentence:
                    return new ExportSentenceCommand(viewModel);

                case MenuItemType.ImportSentence:
                    return new ImportSentenceCommand(viewModel);

                case MenuItemType.Tone1EnvelopeImport:
                    return new Tone1EnvelopeImportCommand(viewModel);

                case MenuItemType.Tone1EnvelopeReset:
                    return new Tone1EnvelopeResetCommand(viewModel);

                case MenuItemType.Tone1EnvelopeDefault:
                    return new Tone1EnvelopeDefaultCommand(viewModel);

                case MenuItemType.Tone2EnvelopeImport:
                    return new Tone2EnvelopeImportCommand(viewModel);

                case MenuItemType.Tone2EnvelopeReset:
                    return new Tone2EnvelopeResetCommand(viewModel);

                case MenuItemType.Tone2EnvelopeDefault:
                    return new Tone2EnvelopeDefaultCommand(viewModel);

                case MenuItemType.Tone1PatchReset:
                    return new Tone1PatchResetCommand(viewModel);

                case MenuItemType.Tone2PatchReset:
                    return new Tone2PatchResetCommand(viewModel);

                // The tab-focus items pass the menu type itself, so one command class serves all
                // seven and the type is its only input.
                case MenuItemType.Information:
                    return new TabItemFocusCommand(type);

                case MenuItemType.Options:
                    return new TabItemFocusCommand(type);

                case MenuItemType.Envelope:
                    return new TabItemFocusCommand(type);

                case MenuItemType.Sections:
                    return new TabItemFocusCommand(type);

                case MenuItemType.Sentences:
                    return new TabItemFocusCommand(type);

                case MenuItemType.Sentences_2nd:
                    return new TabItemFocusCommand(type);

                case MenuItemType.Alone_Matrix:
                    return new TabItemFocusCommand(type);

                case MenuItemType.ModeSwitch:
                    return new ModeSwitchCommand();

                case MenuItemType.Optimize:
                    return new OptimizeCommand(viewModel);

                default:
                    return null;
            }
        }

        /// <summary>
        /// 取得MenuItem提示內文
        /// </summary>
        /// <param name="type"></param>
        public static String GetToolTip(MenuItemType type)
        {
            // Tool tips exist for nine types: New, Open, Reopen, Close, Save, SaveAs, Exit,
            // History and About.
            switch (type)
            {
                case MenuItemType.New:
                    return "Create a new Q-Tone project.";

                case MenuItemType.Open:
                    return "Open an existing Q-Tone project.";

                case MenuItemType.Reopen:
                    return "List the recently opened Q-Tone projects, from which one can be chosen.";

                case MenuItemType.Close:
                    return "Close the currently open Q-Tone project.";

                case MenuItemType.Save:
                    return "Save the Q-Tone project.";

                case MenuItemType.SaveAs:
                    return "Save the Q-Tone project with a different name and/or to a new location.";

                case MenuItemType.Exit:
                    return "Quit Q-Tone.";

                case MenuItemType.History:
                    return "Revision history of Q-Tone.";

                case MenuItemType.About:
                    return "Display the information of Q-Tone including its version.";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 獲得ToolBarItem提示內文
        /// </summary>
        /// <param name="type"></param>
        public static String GetToolBarToolTip(MenuItemType type)
        {
            // Toolbar tips cover seven types; Build has one here but none in the menu tool tips.
            switch (type)
            {
                case MenuItemType.New:
                    return "New Project";

                case MenuItemType.Open:
                    return "Open Project";

                case MenuItemType.Close:
                    return "Close Project";

                case MenuItemType.Save:
                    return "Save Project";

                case MenuItemType.SaveAs:
                    return "Save Project As...";

                case MenuItemType.Exit:
                    return "Exit Q-Tone";

                case MenuItemType.Build:
                    return "Build";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 取得圖形名稱
        /// </summary>
        /// <param name="type"></param>
        public static String GetResourceIconName(MenuItemType type)
        {
            // Several types share or rename an icon: DemoPlay reuses "Play", Sentences_2nd reuses
            // "Sentences", and Sections maps to "VoiceSections". Envelope has no icon and gets an
            // empty name.
            switch (type)
            {
                case MenuItemType.New:
                    return "New";

                case MenuItemType.Open:
                    return "Open";

                case MenuItemType.Reopen:
                    return "Reopen";

                case MenuItemType.Close:
                    return "Close";

                case MenuItemType.Save:
                    return "Save";

                case MenuItemType.SaveAs:
                    return "SaveAs";

                case MenuItemType.Exit:
                    return "Exit";

                case MenuItemType.Build:
                    return "Build";

                case MenuItemType.Quickio:
                    return "Quickio";

                case MenuItemType.QWriter:
                    return "QWriter";

                case MenuItemType.Setting:
                    return "Setting";

                case MenuItemType.History:
                    return "History";

                case MenuItemType.About:
                    return "About";

                case MenuItemType.Play:
                    return "Play";

                case MenuItemType.Stop:
                    return "Stop";

                case MenuItemType.DemoPlay:
                    return "Play";

                case MenuItemType.Information:
                    return "Information";

                case MenuItemType.Options:
                    return "Options";

                case MenuItemType.Sections:
                    return "VoiceSections";

                case MenuItemType.Sentences:
                    return "Sentences";

                case MenuItemType.Sentences_2nd:
                    return "Sentences";

                case MenuItemType.Alone_Matrix:
                    return "AloneMatrix";

                case MenuItemType.FormLogo:
                    return "FormLogo";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 取得快捷鍵
        /// </summary>
        /// <param name="type"></param>
        public static KeyGesture GetInputGesture(MenuItemType type)
        {
            switch (type)
            {
                case MenuItemType.New:
                    // The third argument is the text shown beside the menu entry; the Alt gestures
                    // below omit it.
                    return new KeyGesture(Key.N, ModifierKeys.Control, "Ctrl+N");

                case MenuItemType.Open:
                    return new KeyGesture(Key.O, ModifierKeys.Control, "Ctrl+O");

                case MenuItemType.Save:
                    return new KeyGesture(Key.S, ModifierKeys.Control, "Ctrl+S");

                case MenuItemType.Exit:
                    return new KeyGesture(Key.X, ModifierKeys.Control, "Ctrl+X");

                case MenuItemType.Build:
                    // Function keys may stand alone; WPF's KeyGesture throws for a letter key with
                    // no modifier, which is why every letter here carries Control or Alt.
                    return new KeyGesture(Key.F7, ModifierKeys.None, "F7");

                case MenuItemType.History:
                    return new KeyGesture(Key.F2, ModifierKeys.None, "F2");

                case MenuItemType.About:
                    return new KeyGesture(Key.F1, ModifierKeys.None, "F1");

                case MenuItemType.QWriter:
                    return new KeyGesture(Key.F9, ModifierKeys.None, "F9");

                case MenuItemType.Information:
                    return new KeyGesture(Key.I, ModifierKeys.Alt);

                case MenuItemType.Options:
                    return new KeyGesture(Key.P, ModifierKeys.Alt);

                case MenuItemType.Envelope:
                    return new KeyGesture(Key.E, ModifierKeys.Alt);

                case MenuItemType.Sections:
                    return new KeyGesture(Key.N, ModifierKeys.Alt);

                case MenuItemType.Sentences:
                    return new KeyGesture(Key.S, ModifierKeys.Alt);

                case MenuItemType.Sentences_2nd:
                    return new KeyGesture(Key.M, ModifierKeys.Alt);

                case MenuItemType.Alone_Matrix:
                    return new KeyGesture(Key.A, ModifierKeys.Alt);

                default:
                    return null;
            }
        }

        /// <summary>
        /// 獲得可視選項
        /// </summary>
        /// <param name="type"></param>
        /// <param name="chipSeries"></param>
        public static Visibility GetVisibility(MenuItemType type, ChipSeries chipSeries)
        {
            switch (type)
            {
                // Updates is shown only when the updater tool is registered and its executable
                // sits in the same directory as this assembly.
                case MenuItemType.Updates:
                    // CodeBase is a URI. Uri.LocalPath turns it into a file path and
                    // GetDirectoryName strips the file name, leaving the folder to compare.
                    var currrentAssembly = System.Reflection.Assembly.GetAssembly(typeof(MenuItemWords));
                    var codeBase = new Uri(currrentAssembly.CodeBase);
                    var localPath = Path.GetDirectoryName(codeBase.LocalPath);
                    IToolInfo updaterTool;
                    // The comparison is an exact string match. Differing letter case, or an
                    // ExecutableName without a directory part (GetDirectoryName then gives an
                    // empty string), leaves the item collapsed.
                    if (!ToolInfoManager.TryGetInfo(ToolId.Updater, out updaterTool) ||
                        Path.GetDirectoryName(updaterTool.ExecutableName) != localPath)
                        return Visibility.Collapsed;

                    return Visibility.Visible;

                default:
                    return Visibility.Visible;
            }
        }
        #endregion
    }
}
