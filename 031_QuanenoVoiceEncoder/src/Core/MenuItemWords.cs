/*
 * Central lookup from a MenuItemType to what the GUI needs for that item: the ICommand to bind,
 * menu and toolbar tooltip text, a resource icon name, a keyboard shortcut and a visibility. Each
 * method is an independent switch whose default covers every type it does not list, returning
 * null, an empty string or Visible, so callers must handle those fallbacks. Because the switches
 * are separate, a type can have a tooltip and icon but no command, or a command but no tooltip.
 */
using Quaneno.Tools;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Quaneno.VoiceEncoder.Command;

namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// ItemType幫助類別
    /// </summary>
    static class MenuItemWords
    {
        /// <summary>
        /// 根據ItemType取得可執行Command
        /// </summary>
        /// <param name="type">ItemType</param>
        /// <param name="viewModel">ViewModel</param>
        /// <returns>若進入預設條件回傳NULL</returns>
        public static ICommand GetCommand(MenuItemType type, ViewModel viewModel)
        {
            // Every call constructs a new command from the view model, so repeated calls for one
            // type give distinct objects, each with its own subscription list.
            switch (type)
            {
                // Reached by types with no case below, such as ConfigureDownload, which has
                // tooltip text and an icon but gets no command.
                default:
                    return null;
                #region Commands

                #region MenuItemCommand

                // Three class prefixes appear in this region: Section_ for Add through Stop and
                // Modify; Menu_ for History, About, Updates, Exit, Encode, RampUpDown, the
                // language types and Demo; Gui_ for Closing, BackgroundTimer, OnDrop,
                // PreviewKeyDown and the two SelectionChanged types.
                case MenuItemType.Add:
                    return new Section_AddCommand(viewModel);
                case MenuItemType.Remove:
                    return new Section_RemoveCommand(viewModel);
                case MenuItemType.RemoveAll:
                    return new Section_RemoveAllCommand(viewModel);
                case MenuItemType.MoveUp:
                    return new Section_MoveUpCommand(viewModel);
                case MenuItemType.MoveDown:
                    return new Section_MoveDownCommand(viewModel);
                case MenuItemType.QSound:
                    return new Section_QSoundCommand(viewModel);
                case MenuItemType.Play:
                    return new Section_PlayCommand(viewModel);
                case MenuItemType.Stop:
                    return new Section_StopCommand(viewModel);
                case MenuItemType.History:
                    return new Menu_HistoryCommand(viewModel);
                case MenuItemType.About:
                    return new Menu_AboutCommand(viewModel);
                // Updates always gets a command here; whether its entry is shown is decided
                // separately by GetVisibility.
                case MenuItemType.Updates:
                    return new Menu_UpdatesCommand(viewModel);
                case MenuItemType.Exit:
                    return new Menu_ExitCommand(viewModel);
                case MenuItemType.Closing:
                    return new Gui_ClosingCommand(viewModel);
                case MenuItemType.Encode:
                    return new Menu_EncodeCommand(viewModel);
                case MenuItemType.RampUpDown:
                    return new Menu_RampUpDownCommand(viewModel);
                // SPIEncoder is the only type in this switch mapped to a Null_Menu_ class.
                case MenuItemType.SPIEncoder:
                    return new Null_Menu_SPIEncoderCommand(viewModel);
                case MenuItemType.BackgroundTimer:
                    return new Gui_BackgroundTimerCommand(viewModel);
                case MenuItemType.OnDrop:
                    return new Gui_OnDropCommand(viewModel);
                case MenuItemType.PreviewKeyDown:
                    return new Gui_OnPreviewKeyDownCommand(viewModel);
                // Modify has a command but no tooltip, toolbar text or icon in the methods below.
                case MenuItemType.Modify:
                    return new Section_ModifyCommand(viewModel);
                // The three language types share Menu_LanguageCommand; its constructor receives
                // only the view model, so the chosen language is not passed here.
                case MenuItemType.English:
                    return new Menu_LanguageCommand(viewModel);
                case MenuItemType.TraditionalChinese:
                    return new Menu_LanguageCommand(viewModel);
                case MenuItemType.SimplifiedChinese:
                    return new Menu_LanguageCommand(viewModel);
                // Demo is served by Menu_PlayListCommand.
                case MenuItemType.Demo:
                    return new Menu_PlayListCommand(viewModel);
                case MenuItemType.SourceFile_SelectionChanged:
                    return new Gui_SourceFile_SelectionChangedCommand(viewModel);
                case MenuItemType.Command_SelectionChanged:
                    return new Gui_Command_SelectionChangedCommand(viewModel);


                #endregion MenuItemCommand

                #region SentenceTalbeCommand

                case MenuItemType.AddSentence:
                    return new Sentence_AddCommand(viewModel);
                case MenuItemType.RemoveSentence:
                    return new Sentence_RemoveCommand(viewModel);

                #endregion SentenceTalbeCommand

                #region StepTalbeCommand

                // RemoveAllStep and InsertStep have commands but no tooltip or icon in the methods
                // below.
                case MenuItemType.AddStep:
                    return new Step_AddCommand(viewModel);
                case MenuItemType.RemoveStep:
                    return new Step_RemoveCommand(viewModel);
                case MenuItemType.RemoveAllStep:
                    return new Step_RemoveAllCommand(viewModel);
                case MenuItemType.MoveUpStep:
                    return new Step_MoveUpCommand(viewModel);
                case MenuItemType.MoveDownStep:
                    return new Step_MoveDownCommand(viewModel);
                case MenuItemType.InsertStep:
                    return new Step_InsertCommand(viewModel);

                #endregion StepTalbeCommand

                #region PlayListCommand


                // The PlayList classes live in the Command.Gui namespace and are qualified
                // accordingly; none of these types has a tooltip, icon or shortcut below.
                case MenuItemType.PlayList_Ok:
                    return new Command.Gui.Gui_PlayList_OkCommand(viewModel);
                case MenuItemType.PlayList_Download:
                    return new Command.Gui.Gui_PlayList_DownloadCommand(viewModel);
                case MenuItemType.PlayList_Export:
                    return new Command.Gui.Gui_PlayList_ExportCommand(viewModel);
                case MenuItemType.PlayList_Export_Ok:
                    return new Command.Gui.Gui_PlayList_Export_OkCommand(viewModel);

                #endregion PlayListCommand

                #endregion Commands
            }
        }

        /// <summary>
        /// 根據ItemType取得ToolTip
        /// </summary>
        /// <param name="type">ItemType</param>
        /// <returns>若無預設的ToolTipText，則回傳string.Empty</returns>
        public static string GetToolTip(MenuItemType type)
        {
            // All texts are fixed English strings; types without a case, such as Modify, Updates
            // or the language types, get the empty result.
            switch (type)
            {
                // Returning string.Empty rather than null lets the result be used as text without
                // a null check.
                default:
                    return string.Empty;
                case MenuItemType.Add:
                    return "Add file(s) to list.";
                case MenuItemType.Remove:
                    return "Remove the selected file(s) from list.";
                case MenuItemType.RemoveAll:
                    return "Remove all opened files from list.";
                case MenuItemType.Exit:
                    return "Close and exit Voice_Encoder.";
                case MenuItemType.MoveUp:
                    return "Move selected files up in list.";
                case MenuItemType.MoveDown:
                    return "Move selected files down in list.";
                case MenuItemType.Play:
                    return "Play selected voice file.";
                case MenuItemType.Stop:
                    return "Stop the currently playing file.";
                case MenuItemType.SPIEncoder:
                    return "Encode voice files and generate the editable data format for VALRATRA SPI function.";
                case MenuItemType.Demo:
                    return "Download voice files to the demo hardware for rehearsal.";
                case MenuItemType.ConfigureDownload:
                    return "Select the demo hardware. Now five programming devices of ICE, FDB_Writer, Q-FDB_Writer and Romter are supported.";
                case MenuItemType.QSound:
                    return "This is a software tool for automatic sound editing and splitting voice files.";
                case MenuItemType.RampUpDown:
                    return "A special function to encode Ramp Up/Down table file of NY5/VALRATRA series for DAC audio output. Users must select one or multiple files before pressing this button.";
                case MenuItemType.Encode:
                    return "Start encoding all files in the list.";
                case MenuItemType.History:
                    return "Revision history of Voice_Encoder.";
                case MenuItemType.About:
                    return "Display the information of Voice_Encoder including its version.";
                case MenuItemType.AddSentence:
                    return "Add Sentence";
                case MenuItemType.RemoveSentence:
                    return "Remove Sentence";
                // Step-table tooltips are one-word labels, unlike the full sentences above.
                case MenuItemType.AddStep:
                    return "Add";
                case MenuItemType.RemoveStep:
                    return "Remove";
                case MenuItemType.MoveUpStep:
                    return "Up";
                case MenuItemType.MoveDownStep:
                    return "Down";
            }
        }

        /// <summary>
        /// 根據ItemType取得ToolBar的ToolTip
        /// </summary>
        /// <param name="type">ItemType</param>
        /// <returns></returns>
        public static string GetToolBarToolTip(MenuItemType type)
        {
            // Every type with a menu tooltip also has a toolbar tooltip, and all but Encode and
            // RampUpDown reuse GetToolTip, so editing a menu text changes the toolbar text as
            // well.
            switch (type)
            {
                default:
                    // Types landing here are exactly those GetToolTip also leaves empty, since
                    // every type it has text for is listed below.
                    return string.Empty;
                case MenuItemType.Add:
                case MenuItemType.Remove:
                case MenuItemType.RemoveAll:
                case MenuItemType.Exit:
                case MenuItemType.QSound:
                case MenuItemType.MoveUp:
                case MenuItemType.MoveDown:
                case MenuItemType.Play:
                case MenuItemType.Stop:
                case MenuItemType.SPIEncoder:
                case MenuItemType.Demo:
                case MenuItemType.ConfigureDownload:
                case MenuItemType.History:
                case MenuItemType.About:
                case MenuItemType.AddSentence:
                case MenuItemType.RemoveSentence:
                case MenuItemType.AddStep:
                case MenuItemType.RemoveStep:
                case MenuItemType.MoveUpStep:
                case MenuItemType.MoveDownStep:
                    return GetToolTip(type);
                // These two use short labels: Encode shows "Encode" here but "Start encoding all
                // files in the list." from GetToolTip.
                case MenuItemType.Encode:
                    return "Encode";
                case MenuItemType.RampUpDown:
                    return "Encode Ramp Up/Down Table";
            }
        }

        /// <summary>
        /// 根據ItemType取得Resource中icon
        /// </summary>
        /// <param name="type">ItemType</param>
        /// <returns>若無對應回傳string.Empty</returns>
        public static string GetResourceIconName(MenuItemType type)
        {
            // Each listed type's icon name equals its enum member name, except About, which uses
            // Logo.
            switch (type)
            {
                // Empty for types such as Modify, Updates or the language types.
                default:
                    return string.Empty;
                case MenuItemType.Add:
                    return "Add";
                case MenuItemType.Remove:
                    return "Remove";
                case MenuItemType.RemoveAll:
                    return "RemoveAll";
                case MenuItemType.Exit:
                    return "Exit";
                case MenuItemType.MoveUp:
                    return "MoveUp";
                case MenuItemType.MoveDown:
                    return "MoveDown";
                case MenuItemType.Play:
                    return "Play";
                case MenuItemType.Stop:
                    return "Stop";
                case MenuItemType.SPIEncoder:
                    return "SPIEncoder";
                case MenuItemType.Demo:
                    return "Demo";
                case MenuItemType.ConfigureDownload:
                    return "ConfigureDownload";
                case MenuItemType.QSound:
                    return "QSound";
                case MenuItemType.RampUpDown:
                    return "RampUpDown";
                case MenuItemType.Encode:
                    return "Encode";
                case MenuItemType.History:
                    return "History";
                case MenuItemType.About:
                    return "Logo";
                case MenuItemType.AddSentence:
                    return "AddSentence";
                case MenuItemType.RemoveSentence:
                    return "RemoveSentence";
                case MenuItemType.AddStep:
                    return "AddStep";
                case MenuItemType.RemoveStep:
                    return "RemoveStep";
                case MenuItemType.MoveUpStep:
                    return "MoveUpStep";
                case MenuItemType.MoveDownStep:
                    return "MoveDownStep";
            }
        }

        /// <summary>
        /// 根據ItemType取得GetInputGesture
        /// </summary>
        /// <param name="type">ItemType</param>
        /// <returns></returns>
        public static KeyGesture GetInputGesture(MenuItemType type)
        {
            // Only Encode (F7) and About (F1) have shortcuts, each a new KeyGesture per call;
            // every other type gets null.
            switch (type)
            {
                default:
                    return null;
                case MenuItemType.Encode:
                    return new KeyGesture(Key.F7);
                case MenuItemType.About:
                    return new KeyGesture(Key.F1);
            }
        }

        /// <summary>
        /// 根據ItemType取得Visibility
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Visibility GetVisibility(MenuItemType type)
        {
            switch (type)
            {
                // Every type except Updates is always Visible.
                default:
                    return Visibility.Visible;
                case MenuItemType.Updates:
                    // CodeBase is a URI; LocalPath turns it into a file-system path whose
                    // directory is compared below.
                    Uri uri = new Uri(System.Reflection.Assembly.GetAssembly(typeof(MenuItemWords)).CodeBase);
                    string folder = Path.GetDirectoryName(uri.LocalPath);
                    IToolInfo toolInfo;
                    // Visible only when ToolInfoManager knows the updater tool and its
                    // executable's directory string equals this assembly's; == is an exact ordinal
                    // match, so a difference in case or a trailing separator counts as another
                    // folder. Otherwise Collapsed.
                    return ToolInfoManager.TryGetInfo(ToolId.QuanenoUpdater, out toolInfo) && Path.GetDirectoryName(toolInfo.ExecutableName) == folder ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
