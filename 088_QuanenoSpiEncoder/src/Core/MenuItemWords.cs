/*
 * Maps each MenuItemType value to what a menu entry or UI binding needs: a command object bound to
 * the shared ViewModel, an icon resource key, an optional keyboard gesture and a visibility. The
 * four lookups are independent switches over the same enum, and each has its own default. A value
 * missing from one switch still gets a result: a null command, an empty icon key, no gesture, or
 * Visible. No state is kept between calls; every command and gesture is newly built on each call.
 * Only the visibility of Updates looks outside the switch, comparing this assembly's folder with
 * the downloader tool's folder as reported by ToolInfoManager.
 */
using Quaneno.SpiEncoder.Gui;
using System;
using System.Reflection;
using System.Windows.Input;

namespace Quaneno.SpiEncoder.Core
{
    using Quaneno.SpiEncoder.Command;
    using Quaneno.Tools;
    using System.Windows;
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Stateless lookup tables keyed by MenuItemType. Adding an enum value means checking each of
    /// the four switches separately, because none of them fails loudly: a forgotten case silently
    /// falls to that switch's default.
    /// </summary>
    internal static class MenuItemWords
    {
        /// <summary>
        /// Builds a new ICommand for the given type on every call, with no caching. Two calls with
        /// the same type return two distinct objects sharing the same viewModel. Most cases pass
        /// only the viewModel; the exceptions are New, Build, RomSizeCalculation and the four
        /// tab-focus entries. Some types that have an icon in GetResourceIconName have no case here
        /// and return null, for example Reopen, VoiceSection_Add, VoiceSection_Insert,
        /// VoiceSections, MIDISections, ActionSections and ConfigureDownload.
        /// </summary>
        internal static ICommand GetCommand(MenuItemType type, ViewModel viewModel)
        {
            switch (type)
            {
                // NewCommand is the only command here built with an extra true argument; its
                // effect lies inside NewCommand.
                case MenuItemType.New: return new NewCommand(viewModel, true);
                case MenuItemType.Open: return new OpenCommand(viewModel);
                case MenuItemType.Save: return new SaveCommand(viewModel);
                case MenuItemType.SaveAs: return new SaveAsCommand(viewModel);
                case MenuItemType.Export: return new ExportCommand(viewModel);
                case MenuItemType.Close: return new CloseCommand(viewModel);
                // Settings-style entries come in triples (open, Verify, Cancel), and each member
                // of a triple gets its own Gui_ command class rather than one class with a mode
                // argument.
                case MenuItemType.SecuritySettings: return new Gui_SecuritySettingsCommand(viewModel);
                case MenuItemType.SecuritySettings_Verify: return new Gui_SecuritySettings_VerifyCommand(viewModel);
                case MenuItemType.SecuritySettings_Cancel: return new Gui_SecuritySettings_CancelCommand(viewModel);
                // Build and RomSizeCalculation share the BuildCommand class and differ only in the
                // MenuItemType passed in, both with false as the last argument. Changing
                // BuildCommand therefore affects both entries.
                case MenuItemType.Build: return new BuildCommand(viewModel, MenuItemType.Build, false);
                case MenuItemType.RomSizeCalculation: return new BuildCommand(viewModel, MenuItemType.RomSizeCalculation, false);
                case MenuItemType.Demo: return new DemoCommand(viewModel);
                case MenuItemType.History: return new HistoryCommand(viewModel);
                case MenuItemType.Updates: return new UpdatesCommand(viewModel);
                case MenuItemType.About: return new AboutCommand(viewModel);
                case MenuItemType.Exit: return new ExitCommand(viewModel);
                case MenuItemType.Redo: return new RedoCommand(viewModel);
                case MenuItemType.Undo: return new UndoCommand(viewModel);
                // All three language entries build the same LanguageCommand from the viewModel
                // alone. The chosen language is not fixed when the command is constructed, so it
                // must reach the command by some other input at execution time.
                case MenuItemType.English: return new LanguageCommand(viewModel);
                case MenuItemType.TraditionalChinese: return new LanguageCommand(viewModel);
                case MenuItemType.SimplifiedChinese: return new LanguageCommand(viewModel);
                // From here on many values are named after control events (DropDownClosed,
                // CurrentCellChanged, PreviewTextInput, GotFocus) rather than menu actions. This
                // switch supplies commands for event bindings as well as for menu items.
                case MenuItemType.ComboBox_DropDownClosed: return new ComboBox_DropDownClosedCommand(viewModel);
                case MenuItemType.ComboBox_IsMouseDirectlyOverChanged: return new ComboBox_IsMouseDirectlyOverChangedCommand(viewModel);
                case MenuItemType.StepTableDataGrid_CurrentCellChanged: return new StepTableDataGrid_CurrentCellChangedCommand(viewModel);
                // The voice section list has Remove, RemoveAll, Up and Down commands here but no
                // Add or Insert case, so those two values yield null.
                case MenuItemType.VoiceSection_Remove: return new VoiceSection_RemoveCommand(viewModel);
                case MenuItemType.VoiceSection_RemoveAll: return new VoiceSection_RemoveAllCommand(viewModel);
                case MenuItemType.VoiceSection_Up: return new VoiceSection_UpCommand(viewModel);
                case MenuItemType.VoiceSection_Down: return new VoiceSection_DownCommand(viewModel);
                case MenuItemType.VoiceSection_MouseDoubleClick: return new VoiceSection_MouseDoubleClickCommand(viewModel);
                case MenuItemType.VoiceSection_Alignment_PreviewTextInput: return new VoiceSection_Alignment_PreviewTextInputCommand(viewModel);
                case MenuItemType.VoiceSection_Padding_PreviewTextInput: return new VoiceSection_Padding_PreviewTextInputCommand(viewModel);
                case MenuItemType.VoiceSection_AddSteptoSentencesbyStep: return new VoiceSection_AddSteptoSentencesbyStepCommand(viewModel);
                case MenuItemType.VoiceSection_AddSteptoSentencesbySentence: return new VoiceSection_AddSteptoSentencesbySentenceCommand(viewModel);
                case MenuItemType.VoiceSection_InsertSteptoSentencesbyStep: return new VoiceSection_InsertSteptoSentencesbyStepCommand(viewModel);
                case MenuItemType.VoiceSection_InsertSteptoSentencesbySentence: return new VoiceSection_InsertSteptoSentencesbySentenceCommand(viewModel);
                case MenuItemType.VoiceSection_Import: return new VoiceSection_ImportCommand(viewModel);
                case MenuItemType.VoiceSection_Export: return new VoiceSection_ExportCommand(viewModel);
                case MenuItemType.VoiceSection_Optimize: return new VoiceSection_OptimizeCommand(viewModel);
                case MenuItemType.VoiceSettings: return new Gui_VoiceSettingsCommand(viewModel);
                case MenuItemType.VoiceSettings_Verify: return new Gui_VoiceSettings_VerifyCommand(viewModel);
                case MenuItemType.VoiceSettings_Cancel: return new Gui_VoiceSettings_CancelCommand(viewModel);
                // The MIDI section list only gets Up, Down, double-click, text-input and
                // sentence-building commands; it has no add, insert or remove commands in this
                // switch.
                case MenuItemType.MidiSection_Up: return new MidiSection_UpCommand(viewModel);
                case MenuItemType.MidiSection_Down: return new MidiSection_DownCommand(viewModel);
                case MenuItemType.MidiSection_MouseDoubleClick: return new MidiSection_MouseDoubleClickCommand(viewModel);
                case MenuItemType.MidiSection_Alignment_PreviewTextInput: return new MidiSection_Alignment_PreviewTextInputCommand(viewModel);
                case MenuItemType.MidiSection_Padding_PreviewTextInput: return new MidiSection_Padding_PreviewTextInputCommand(viewModel);
                case MenuItemType.MidiSection_AddSteptoSentencesbyStep: return new MidiSection_AddSteptoSentencesbyStepCommand(viewModel);
                case MenuItemType.MidiSection_AddSteptoSentencesbySentence: return new MidiSection_AddSteptoSentencesbySentenceCommand(viewModel);
                case MenuItemType.MidiSection_InsertSteptoSentencesbyStep: return new MidiSection_InsertSteptoSentencesbyStepCommand(viewModel);
                case MenuItemType.MidiSection_InsertSteptoSentencesbySentence: return new MidiSection_InsertSteptoSentencesbySentenceCommand(viewModel);
                case MenuItemType.ActionSection_Add: return new ActionSection_AddCommand(viewModel);
                case MenuItemType.ActionSection_Remove: return new ActionSection_RemoveCommand(viewModel);
                case MenuItemType.ActionSection_RemoveAll: return new ActionSection_RemoveAllCommand(viewModel);
                case MenuItemType.ActionSection_Up: return new ActionSection_UpCommand(viewModel);
                case MenuItemType.ActionSection_Down: return new ActionSection_DownCommand(viewModel);
                case MenuItemType.ActionSection_MouseDoubleClick: return new ActionSection_MouseDoubleClickCommand(viewModel);
                case MenuItemType.ActionSection_Alignment_PreviewTextInput: return new ActionSection_Alignment_PreviewTextInputCommand(viewModel);
                case MenuItemType.ActionSection_Padding_PreviewTextInput: return new ActionSection_Padding_PreviewTextInputCommand(viewModel);
                // The ActionSettings triple is listed in the middle of the ActionSection cases.
                // Order inside a switch has no effect on which case matches.
                case MenuItemType.ActionSettings: return new Gui_ActionSettingsCommand(viewModel);
                case MenuItemType.ActionSettings_Verify: return new Gui_ActionSettings_VerifyCommand(viewModel);
                case MenuItemType.ActionSettings_Cancel: return new Gui_ActionSettings_CancelCommand(viewModel);
                case MenuItemType.ActionSection_AddSteptoSentencesbyStep: return new ActionSection_AddSteptoSentencesbyStepCommand(viewModel);
                case MenuItemType.ActionSection_AddSteptoSentencesbySentence: return new ActionSection_AddSteptoSentencesbySentenceCommand(viewModel);
                case MenuItemType.ActionSection_InsertSteptoSentencesbyStep: return new ActionSection_InsertSteptoSentencesbyStepCommand(viewModel);
                case MenuItemType.ActionSection_InsertSteptoSentencesbySentence: return new ActionSection_InsertSteptoSentencesbySentenceCommand(viewModel);
                case MenuItemType.ActionLabelSort: return new ActionLabelSortCommand(viewModel);
                case MenuItemType.ActionSection_Import: return new ActionSection_ImportCommand(viewModel);
                case MenuItemType.ActionSection_Export: return new ActionSection_ExportCommand(viewModel);
                case MenuItemType.UserDefinedSection_Add: return new UserDefinedSection_AddCommand(viewModel);
                case MenuItemType.UserDefinedSection_Insert: return new UserDefinedSection_InsertCommand(viewModel);
                case MenuItemType.UserDefinedSection_Remove: return new UserDefinedSection_RemoveCommand(viewModel);
                case MenuItemType.UserDefinedSection_RemoveAll: return new UserDefinedSection_RemoveAllCommand(viewModel);
                case MenuItemType.UserDefinedSection_Up: return new UserDefinedSection_UpCommand(viewModel);
                case MenuItemType.UserDefinedSection_Down: return new UserDefinedSection_DownCommand(viewModel);
                case MenuItemType.UserDefinedSection_MouseDoubleClick: return new UserDefinedSection_MouseDoubleClickCommand(viewModel);
                case MenuItemType.UserDefinedSection_Alignment_PreviewTextInput: return new UserDefinedSection_Alignment_PreviewTextInputCommand(viewModel);
                case MenuItemType.UserDefinedSection_Padding_PreviewTextInput: return new UserDefinedSection_Padding_PreviewTextInputCommand(viewModel);
                case MenuItemType.UserDefinedSection_New: return new UserDefinedSection_NewCommand(viewModel);
                // The class names for this Verify/Cancel pair are spelled UserDefinedSectionNew,
                // without the underscore that the enum values carry, so searching by enum name
                // will not find them.
                case MenuItemType.UserDefinedSection_New_Verify: return new Gui_UserDefinedSectionNew_VerifyCommand(viewModel);
                case MenuItemType.UserDefinedSection_New_Cancel: return new Gui_UserDefinedSectionNew_CancelCommand(viewModel);
                case MenuItemType.UserDefinedFileNewLength_PreviewTextInput: return new UserDefinedFileNewLength_PreviewTextInputCommand(viewModel);
                case MenuItemType.UserDefinedFileNewDefaultValue_PreviewTextInput: return new UserDefinedFileNewDefaultValue_PreviewTextInputCommand(viewModel);
                case MenuItemType.UserDefinedSection_HexEditor: return new UserDefinedSection_HexEditorCommand(viewModel);
                case MenuItemType.CyberonVoiceRecognitionSection_Add: return new CyberonVoiceRecognitionSection_AddCommand(viewModel);
                case MenuItemType.CyberonVoiceRecognitionSection_Insert: return new CyberonVoiceRecognitionSection_InsertCommand(viewModel);
                case MenuItemType.CyberonVoiceRecognitionSection_Remove: return new CyberonVoiceRecognitionSection_RemoveCommand(viewModel);
                case MenuItemType.CyberonVoiceRecognitionSection_RemoveAll: return new CyberonVoiceRecognitionSection_RemoveAllCommand(viewModel);
                case MenuItemType.CyberonVoiceRecognitionSection_Up: return new CyberonVoiceRecognitionSection_UpCommand(viewModel);
                case MenuItemType.CyberonVoiceRecognitionSection_Down: return new CyberonVoiceRecognitionSection_DownCommand(viewModel);
                case MenuItemType.CyberonVoiceRecognitionSection_MouseDoubleClick: return new CyberonVoiceRecognitionSection_MouseDoubleClickCommand(viewModel);
                case MenuItemType.CyberonVoiceRecognitionSection_Alignment_PreviewTextInput: return new CyberonVoiceRecognitionSection_Alignment_PreviewTextInputCommand(viewModel);
                case MenuItemType.CyberonVoiceRecognitionSection_Padding_PreviewTextInput: return new CyberonVoiceRecognitionSection_Padding_PreviewTextInputCommand(viewModel);
                case MenuItemType.LEDStripSection_Add: return new LEDStripSection_AddCommand(viewModel);
                case MenuItemType.LEDStripSection_Insert: return new LEDStripSection_InsertCommand(viewModel);
                case MenuItemType.LEDStripSection_Remove: return new LEDStripSection_RemoveCommand(viewModel);
                case MenuItemType.LEDStripSection_RemoveAll: return new LEDStripSection_RemoveAllCommand(viewModel);
                case MenuItemType.LEDStripSection_Up: return new LEDStripSection_UpCommand(viewModel);
                case MenuItemType.LEDStripSection_Down: return new LEDStripSection_DownCommand(viewModel);
                case MenuItemType.LEDStripSection_MouseDoubleClick: return new LEDStripSection_MouseDoubleClickCommand(viewModel);
                case MenuItemType.LEDStripSection_Alignment_PreviewTextInput: return new LEDStripSection_Alignment_PreviewTextInputCommand(viewModel);
                case MenuItemType.LEDStripSection_Padding_PreviewTextInput: return new LEDStripSection_Padding_PreviewTextInputCommand(viewModel);
                case MenuItemType.LEDStripSettings: return new Gui_LEDStripSettingsCommand(viewModel);
                case MenuItemType.LEDStripSettings_Verify: return new Gui_LEDStripSettings_VerifyCommand(viewModel);
                case MenuItemType.LEDStripSettings_Cancel: return new Gui_LEDStripSettings_CancelCommand(viewModel);
                // Focus and selection handlers are shared by all section kinds through the generic
                // Section_ and Sentence_ commands. The recognition and LED strip lists have their
                // own SelectionChanged, CellEditEnding and GotFocus commands.
                case MenuItemType.Section_GotFocus: return new Section_GotFocusCommand(viewModel);
                case MenuItemType.Section_SelectionChanged: return new Section_SelectionChangedCommand(viewModel);
                case MenuItemType.Sentence_SelectionChanged: return new Sentence_SelectionChangedCommand(viewModel);
                case MenuItemType.Sentence_GotFocus: return new Sentence_GotFocusCommand(viewModel);
                case MenuItemType.StepTable_CellEditEnding: return new StepTable_CellEditEndingCommand(viewModel);
                case MenuItemType.StepTable_Drop: return new StepTable_DropCommand(viewModel);
                case MenuItemType.Parameter_PreviewTextInput: return new Parameter_PreviewTextInputCommand(viewModel);
                case MenuItemType.Parameter_GotFocus: return new Parameter_GotFocusCommand(viewModel);
                case MenuItemType.CyberonVoiceRecognitionSection_SelectionChanged: return new CyberonVoiceRecognitionSection_SelectionChangedCommand(viewModel);
                case MenuItemType.CyberonVoiceRecognitionSection_CellEditEnding: return new CyberonVoiceRecognitionSection_CellEditEndingCommand(viewModel);
                case MenuItemType.VRAdapt_GotFocus: return new VRAdapt_GotFocusCommand(viewModel);
                case MenuItemType.LEDStripSection_SelectionChanged: return new LEDStripSection_SelectionChangedCommand(viewModel);
                case MenuItemType.LEDStripSection_CellEditEnding: return new LEDStripSection_CellEditEndingCommand(viewModel);
                case MenuItemType.LEDStripSection_GotFocus: return new LEDStripSection_GotFocusCommand(viewModel);
                case MenuItemType.Step_Add: return new Step_AddCommand(viewModel);
                case MenuItemType.Step_Insert: return new Step_InsertCommand(viewModel);
                case MenuItemType.Step_Remove: return new Step_RemoveCommand(viewModel);
                case MenuItemType.MuteStep_Add: return new MuteStep_AddCommand(viewModel);
                case MenuItemType.MuteStep_Insert: return new MuteStep_InsertCommand(viewModel);
                case MenuItemType.MarkStep_Add: return new MarkStep_AddCommand(viewModel);
                case MenuItemType.MarkStep_Insert: return new MarkStep_InsertCommand(viewModel);
                case MenuItemType.Sentence_Add: return new Sentence_AddCommand(viewModel);
                case MenuItemType.Sentence_Insert: return new Sentence_InsertCommand(viewModel);
                case MenuItemType.Sentence_Remove: return new Sentence_RemoveCommand(viewModel);
                case MenuItemType.Step_RemoveAll: return new Step_RemoveAllCommand(viewModel);
                // The enum value and the class name both use the spelling Toogle; a rename must
                // change both.
                case MenuItemType.Step_Toogle_On: return new Step_Toogle_OnCommand(viewModel);
                case MenuItemType.Sentence_Import: return new Sentence_ImportCommand(viewModel);
                case MenuItemType.Sentence_Export: return new Sentence_ExportCommand(viewModel);
                case MenuItemType.ValidationToneFileRaised: return new ValidationToneFileRaisedCommand(viewModel);
                // The four tab entries build TabItemFocusCommand from the enum value instead of
                // the viewModel, so these commands get no view model reference. The same four
                // values have Alt shortcuts in GetInputGesture.
                case MenuItemType.Sentences: return new TabItemFocusCommand(type);
                case MenuItemType.UserDefinedSections: return new TabItemFocusCommand(type);
                case MenuItemType.CyberonVoiceRecognitionSections: return new TabItemFocusCommand(type);
                case MenuItemType.LEDStripSections: return new TabItemFocusCommand(type);
                case MenuItemType.Chip: return new ChipCommand(viewModel);
                case MenuItemType.Debug: return new DebugCommand(viewModel);
                case MenuItemType.PlaySetting_Ok: return new Gui_PlaySetting_OkCommand(viewModel);
                case MenuItemType.PlaySetting_Download: return new Gui_PlaySetting_DownloadCommand(viewModel);
                case MenuItemType.PlaySetting_Export: return new Gui_PlaySetting_ExportCommand(viewModel);
                case MenuItemType.PlaySetting_Export_Ok: return new Gui_PlaySetting_Export_OkCommand(viewModel);
                case MenuItemType.DeleteToneFile: return new Gui_DeleteToneFileCommand(viewModel);
                // DemoPlay, Play and Stop carry no section prefix in the enum, yet each maps to a
                // VoiceSection_ command class.
                case MenuItemType.DemoPlay: return new VoiceSection_DemoPlayCommand(viewModel);
                case MenuItemType.Play: return new VoiceSection_PlayCommand(viewModel);
                case MenuItemType.Stop: return new VoiceSection_StopCommand(viewModel);
                case MenuItemType.ActionChange_MoveUp: return new Gui_ActionChange_MoveUpCommand(viewModel);
                case MenuItemType.ActionChange_MoveDown: return new Gui_ActionChange_MoveDownCommand(viewModel);
                case MenuItemType.ActionChange_Default: return new Gui_ActionChange_DefaultCommand(viewModel);
                case MenuItemType.ActionChange_Verify: return new Gui_ActionChange_VerifyCommand(viewModel);
                case MenuItemType.ActionChange_Cancel: return new Gui_ActionChange_CancelCommand(viewModel);
                // Any type without a case, including new enum values, yields null, and callers
                // have to handle a null command.
                default: return null;
            }
        }

        /// <summary>
        /// Returns the resource key of a menu icon, or String.Empty when the type has none. Keys
        /// are shared widely. For example, VoiceSection_Add, ActionSection_Add, Step_Add,
        /// MuteStep_Add and Sentence_Add all return "Add", so replacing the "Add" resource changes
        /// every one of those entries at once.
        /// </summary>
        internal static string GetResourceIconName(MenuItemType type)
        {
            switch (type)
            {
                // Keys usually equal the enum name but not always. About returns "Logo", and
                // SecuritySettings, VoiceSettings, ActionSettings and LEDStripSettings all return
                // "Settings".
                case MenuItemType.New: return "New";
                case MenuItemType.Open: return "Open";
                case MenuItemType.Reopen: return "Reopen";
                case MenuItemType.Close: return "Close";
                case MenuItemType.Save: return "Save";
                case MenuItemType.SaveAs: return "SaveAs";
                case MenuItemType.Exit: return "Exit";
                case MenuItemType.SecuritySettings: return "Settings";
                case MenuItemType.Build: return "Build";
                case MenuItemType.RomSizeCalculation: return "RomSizeCalculation";
                case MenuItemType.Demo: return "Demo";
                // These three download entries have icons here but are always collapsed by
                // GetVisibility and have no command in GetCommand.
                case MenuItemType.DemoProgramDownload: return "DemoProgramDownload";
                case MenuItemType.SPIDataDownload: return "SPIDataDownload";
                case MenuItemType.SaveProgramDownload: return "SaveProgramDownload";
                case MenuItemType.History: return "History";
                case MenuItemType.About: return "Logo";
                case MenuItemType.Redo: return "Redo";
                case MenuItemType.Undo: return "Undo";
                case MenuItemType.VoiceSection_Add: return "Add";
                case MenuItemType.VoiceSection_Insert: return "Insert";
                case MenuItemType.VoiceSection_Remove: return "Remove";
                case MenuItemType.VoiceSection_RemoveAll: return "RemoveAll";
                case MenuItemType.VoiceSection_Up: return "Up";
                case MenuItemType.VoiceSection_Down: return "Down";
                // Step-to-sentence entries shorten to AddStep, AddSentence, InsertStep and
                // InsertSentence. The voice, MIDI and action variants share these four keys.
                case MenuItemType.VoiceSection_AddSteptoSentencesbyStep: return "AddStep";
                case MenuItemType.VoiceSection_AddSteptoSentencesbySentence: return "AddSentence";
                case MenuItemType.VoiceSection_InsertSteptoSentencesbyStep: return "InsertStep";
                case MenuItemType.VoiceSection_InsertSteptoSentencesbySentence: return "InsertSentence";
                // Section-level export and import reuse the Sentence_Export and Sentence_Import
                // icons that the Sentence_ entries also return.
                case MenuItemType.VoiceSection_Export: return "Sentence_Export";
                case MenuItemType.VoiceSection_Import: return "Sentence_Import";
                case MenuItemType.VoiceSettings: return "Settings";
                // MIDI sections only have Up, Down and the step-to-sentence icons; their remaining
                // entries fall to the empty default.
                case MenuItemType.MidiSection_Up: return "Up";
                case MenuItemType.MidiSection_Down: return "Down";
                case MenuItemType.MidiSection_AddSteptoSentencesbyStep: return "AddStep";
                case MenuItemType.MidiSection_AddSteptoSentencesbySentence: return "AddSentence";
                case MenuItemType.MidiSection_InsertSteptoSentencesbyStep: return "InsertStep";
                case MenuItemType.MidiSection_InsertSteptoSentencesbySentence: return "InsertSentence";
                case MenuItemType.ActionSection_Add: return "Add";
                case MenuItemType.ActionSection_Remove: return "Remove";
                case MenuItemType.ActionSection_RemoveAll: return "RemoveAll";
                case MenuItemType.ActionSection_Up: return "Up";
                case MenuItemType.ActionSection_Down: return "Down";
                case MenuItemType.ActionSection_AddSteptoSentencesbyStep: return "AddStep";
                case MenuItemType.ActionSection_AddSteptoSentencesbySentence: return "AddSentence";
                case MenuItemType.ActionSection_InsertSteptoSentencesbyStep: return "InsertStep";
                case MenuItemType.ActionSection_InsertSteptoSentencesbySentence: return "InsertSentence";
                case MenuItemType.ActionSection_Export: return "Sentence_Export";
                case MenuItemType.ActionSection_Import: return "Sentence_Import";
                case MenuItemType.UserDefinedSection_Add: return "Add";
                case MenuItemType.UserDefinedSection_Insert: return "Insert";
                case MenuItemType.UserDefinedSection_Remove: return "Remove";
                case MenuItemType.UserDefinedSection_RemoveAll: return "RemoveAll";
                case MenuItemType.UserDefinedSection_Up: return "Up";
                case MenuItemType.UserDefinedSection_Down: return "Down";
                // UserDefinedSection_New maps to "UserDefinedNew" and HexEditor to "HexEditor",
                // two keys unique to this section kind.
                case MenuItemType.UserDefinedSection_New: return "UserDefinedNew";
                case MenuItemType.UserDefinedSection_HexEditor: return "HexEditor";
                case MenuItemType.CyberonVoiceRecognitionSection_Add: return "Add";
                case MenuItemType.CyberonVoiceRecognitionSection_Insert: return "Insert";
                case MenuItemType.CyberonVoiceRecognitionSection_Remove: return "Remove";
                case MenuItemType.CyberonVoiceRecognitionSection_RemoveAll: return "RemoveAll";
                case MenuItemType.CyberonVoiceRecognitionSection_Up: return "Up";
                case MenuItemType.CyberonVoiceRecognitionSection_Down: return "Down";
                case MenuItemType.LEDStripSection_Add: return "Add";
                case MenuItemType.LEDStripSection_Insert: return "Insert";
                case MenuItemType.LEDStripSection_Remove: return "Remove";
                case MenuItemType.LEDStripSection_RemoveAll: return "RemoveAll";
                case MenuItemType.LEDStripSection_Up: return "Up";
                case MenuItemType.LEDStripSection_Down: return "Down";
                case MenuItemType.LEDStripSettings: return "Settings";
                case MenuItemType.Step_Add: return "Add";
                case MenuItemType.Step_Insert: return "Insert";
                case MenuItemType.Step_Remove: return "Remove";
                case MenuItemType.MuteStep_Add: return "Add";
                case MenuItemType.MuteStep_Insert: return "Insert";
                case MenuItemType.MarkStep_Add: return "Add";
                case MenuItemType.MarkStep_Insert: return "Insert";
                case MenuItemType.Sentence_Add: return "Add";
                case MenuItemType.Sentence_Insert: return "Insert";
                case MenuItemType.Sentence_Remove: return "Remove";
                case MenuItemType.Step_RemoveAll: return "RemoveAll";
                case MenuItemType.Sentence_Export: return "Sentence_Export";
                case MenuItemType.Sentence_Import: return "Sentence_Import";
                case MenuItemType.ActionSettings: return "Settings";
                // ActionLabelSort is the one key with an underscore added after a prefix:
                // "Action_LabelSort".
                case MenuItemType.ActionLabelSort: return "Action_LabelSort";
                // Tab and section-list entries use their own enum names as keys. VoiceSections,
                // MIDISections, ActionSections and ConfigureDownload have icons but no command in
                // GetCommand.
                case MenuItemType.Sentences: return "Sentences";
                case MenuItemType.UserDefinedSections: return "UserDefinedSections";
                case MenuItemType.CyberonVoiceRecognitionSections: return "CyberonVoiceRecognitionSections";
                case MenuItemType.LEDStripSections: return "LEDStripSections";
                case MenuItemType.VoiceSections: return "VoiceSections";
                case MenuItemType.MIDISections: return "MIDISections";
                case MenuItemType.ActionSections: return "ActionSections";
                case MenuItemType.ConfigureDownload: return "ConfigureDownload";
                // DemoPlay and Play share the "Play" icon, even though GetCommand gives them
                // different command classes.
                case MenuItemType.DemoPlay: return "Play";
                case MenuItemType.Play: return "Play";
                case MenuItemType.Stop: return "Stop";
                // DeleteToneFile borrows the "RemoveAll" icon.
                case MenuItemType.DeleteToneFile: return "RemoveAll";
                // An empty string, not null, marks "no icon", so callers test for empty rather
                // than for null.
                default: return String.Empty;
            }
        }

        /// <summary>
        /// Returns a new KeyGesture for the few types that have a shortcut, or null otherwise. The
        /// third argument is the display text WPF shows next to the menu item, and it is written
        /// out by hand, so it must be kept in step with the key and modifiers. WPF rejects a
        /// gesture made of a plain letter key with no modifier, so only function keys appear here
        /// with ModifierKeys.None.
        /// </summary>
        internal static KeyGesture GetInputGesture(MenuItemType type)
        {
            switch (type)
            {
                // Alt+S (Sentences tab) and Ctrl+S (Save) use the same letter and differ only in
                // the modifier.
                case MenuItemType.Sentences: return new KeyGesture(Key.S, ModifierKeys.Alt, "Alt+S");
                case MenuItemType.UserDefinedSections: return new KeyGesture(Key.R, ModifierKeys.Alt, "Alt+R");
                case MenuItemType.CyberonVoiceRecognitionSections: return new KeyGesture(Key.V, ModifierKeys.Alt, "Alt+V");
                case MenuItemType.LEDStripSections: return new KeyGesture(Key.L, ModifierKeys.Alt, "Alt+L");
                // The four function-key shortcuts take no modifier: F1 About, F2 History, F6 Demo,
                // F7 Build. RomSizeCalculation shares BuildCommand with Build but gets no
                // shortcut, since it falls to the default.
                case MenuItemType.About: return new KeyGesture(System.Windows.Input.Key.F1, ModifierKeys.None, "F1");
                case MenuItemType.History: return new KeyGesture(System.Windows.Input.Key.F2, ModifierKeys.None, "F2");
                case MenuItemType.Build: return new KeyGesture(System.Windows.Input.Key.F7, ModifierKeys.None, "F7");
                case MenuItemType.Demo: return new KeyGesture(System.Windows.Input.Key.F6, ModifierKeys.None, "F6");
                case MenuItemType.New: return new KeyGesture(System.Windows.Input.Key.N, ModifierKeys.Control, "Ctrl+N");
                case MenuItemType.Open: return new KeyGesture(System.Windows.Input.Key.O, ModifierKeys.Control, "Ctrl+O");
                case MenuItemType.Save: return new KeyGesture(System.Windows.Input.Key.S, ModifierKeys.Control, "Ctrl+S");
                // Undo and Redo both use Key.Z. The bitwise OR gives Redo both Control and Shift,
                // and that Shift flag is the only thing telling the two gestures apart.
                case MenuItemType.Undo: return new KeyGesture(System.Windows.Input.Key.Z, ModifierKeys.Control, "Ctrl+Z");
                case MenuItemType.Redo: return new KeyGesture(System.Windows.Input.Key.Z, ModifierKeys.Control | ModifierKeys.Shift, "Ctrl+Shift+Z");
                // Every other type, Exit and Close included, has no shortcut and gets null.
                default: return null;
            }
        }

        /// <summary>
        /// Decides whether a menu item is shown. Most types are Visible by default. The three
        /// download entries are always Collapsed, and Updates is worked out again on every call
        /// from the file system location of the running code.
        /// </summary>
        internal static Visibility GetVisibility(MenuItemType type)
        {
            switch (type)
            {
                // These three are hidden with no condition, though GetResourceIconName still gives
                // them icons.
                case MenuItemType.SPIDataDownload: return Visibility.Collapsed;
                case MenuItemType.DemoProgramDownload: return Visibility.Collapsed;
                case MenuItemType.SaveProgramDownload: return Visibility.Collapsed;
                // Updates is shown only when the downloader tool's executable sits in the same
                // folder as the assembly that defines ViewModel.
                case MenuItemType.Updates:
                    Uri uri = new Uri(System.Reflection.Assembly.GetAssembly(typeof(ViewModel)).CodeBase);
                    string folder = System.IO.Path.GetDirectoryName(uri.LocalPath);
                    // Declared before the call because TryGetInfo fills it through an out
                    // parameter.
                    IToolInfo pToolInfo;
                    // The && short-circuits, so ExecutableName is read only after TryGetInfo has
                    // succeeded. The folders are compared with string ==, which is exact and
                    // case-sensitive. "C:\App" and "c:\app", or a path with a trailing separator,
                    // would not match and would hide the item. An ExecutableName with no directory
                    // part gives an empty string and also hides it.
                    if (ToolInfoManager.TryGetInfo(ToolId.Downloader, out pToolInfo) && System.IO.Path.GetDirectoryName(pToolInfo.ExecutableName) == folder)
                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;
                // Any type not listed above, including values added to the enum later, is shown.
                default: return Visibility.Visible;
            }
        }
    }
}
