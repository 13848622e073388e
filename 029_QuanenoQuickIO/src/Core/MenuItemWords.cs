/*
 * Maps each MenuItemType to the pieces a menu item is built from: the ICommand that runs it, the
 * key of its icon resource, its keyboard gesture and whether it is shown. The four static methods
 * are independent lookups on the same enum, so a type can have an entry in one switch and none in
 * another. Callers must handle each method's fallback, which is null for commands and gestures, an
 * empty string for icon names and Visible for visibility. Commands and gestures are created fresh
 * on every call, and every command receives the same ViewModel instance it is given.
 */
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Gui;
using Quaneno.Tools;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// Holds no fields, so results depend only on the arguments, and repeated calls with the same
    /// type give equal but separate objects.
    /// </summary>
    static class MenuItemWords
    {
        /// <summary>
        /// Builds a new command on each call rather than caching one, so two menu items bound to
        /// the same type get two instances working on the same view model. Most cases pass only the
        /// view model. Save and the three language entries also pass a MenuItemType, which lets one
        /// command class tell which entry created it.
        /// </summary>
        public static ICommand GetCommand(MenuItemType type, ViewModel viewModel)
        {
            switch (type)
            {
                // File entries: open, the four import formats and the two export formats each get
                // their own command class with only the view model.
                case MenuItemType.Open:
                    return new OpenCommand(viewModel);
                case MenuItemType.ImportVoice:
                    return new ImportVoiceCommand(viewModel);
                case MenuItemType.ImportQio:
                    return new ImportQioCommand(viewModel);
                case MenuItemType.ImportVixenCsv:
                    return new ImportVixenCsvCommand(viewModel);
                case MenuItemType.ImportLogicAnalyzerCsv:
                    return new ImportLogicAnalyzerCsvCommand(viewModel);
                case MenuItemType.ExportQio:
                    return new ExportQioCommand(viewModel);
                case MenuItemType.ExportVio:
                    return new ExportVioCommand(viewModel);
                case MenuItemType.New:
                    return new NewCommand(viewModel);
                case MenuItemType.Close:
                    return new CloseCommand(viewModel);
                // Save is the only file entry that passes its own type into its command; SaveAs
                // uses a separate class that takes no type.
                case MenuItemType.Save:
                    return new SaveCommand(viewModel, MenuItemType.Save);
                case MenuItemType.SaveAs:
                    return new SaveAsCommand(viewModel);
                case MenuItemType.BatchConvert:
                    return new BatchConvertCommand(viewModel);
                case MenuItemType.Exit:
                    return new ExitCommand(viewModel);
                // Undo and Redo are built here like any other command; their Ctrl+Z and
                // Shift+Ctrl+Z gestures come from GetInputGesture, not from the command.
                case MenuItemType.Undo:
                    return new UndoCommand(viewModel);
                case MenuItemType.Redo:
                    return new RedoCommand(viewModel);
                case MenuItemType.InsertSilence:
                    return new InsertSilenceCommand(viewModel);
                case MenuItemType.DeleteSelection:
                    return new DeleteSelectionCommand(viewModel);
                case MenuItemType.DeleteAllMarks:
                    return new DeleteAllMarksCommand(viewModel);
                case MenuItemType.InsertMark:
                    return new InsertMarkCommand(viewModel);
                case MenuItemType.DeleteMark:
                    return new DeleteMarkCommand(viewModel);
                case MenuItemType.ConvertCueToMark:
                    return new ConvertCueToMarkCommand(viewModel);
                case MenuItemType.ConvertCueToQio:
                    return new ConvertCueToQioCommand(viewModel);
                // Editing of the selection: cut, copy, copy-to, paste and repeated paste each map
                // one-to-one to a class of the same stem.
                case MenuItemType.Cut:
                    return new CutCommand(viewModel);
                case MenuItemType.Copy:
                    return new CopyCommand(viewModel);
                case MenuItemType.Copyto:
                    return new CopytoCommand(viewModel);
                case MenuItemType.Paste:
                    return new PasteCommand(viewModel);
                case MenuItemType.RepeatedlyPaste:
                    return new RepeatedlyPasteCommand(viewModel);
                case MenuItemType.Invert:
                    return new InvertCommand(viewModel);
                case MenuItemType.Reverse:
                    return new ReverseCommand(viewModel);
                case MenuItemType.Offset:
                    return new OffsetCommand(viewModel);
                case MenuItemType.Shift:
                    return new ShiftCommand(viewModel);
                case MenuItemType.QIOSelect:
                    return new QIOSelectCommand(viewModel);
                case MenuItemType.SelectAll:
                    return new SelectAllCommand(viewModel);
                case MenuItemType.WaveStart:
                    return new WaveStartCommand(viewModel);
                case MenuItemType.WaveEnd:
                    return new WaveEndCommand(viewModel);
                case MenuItemType.ReorderQio:
                    return new ReorderQioCommand(viewModel);
                // The zoom entries each have a dedicated class, and three of them also get
                // Alt-based gestures in GetInputGesture.
                case MenuItemType.ZoomIn:
                    return new ZoomInCommand(viewModel);
                case MenuItemType.ZoomToSelectionStart:
                    return new ZoomToSelectionStartCommand(viewModel);
                case MenuItemType.ZoomToSelect:
                    return new ZoomToSelectCommand(viewModel);
                case MenuItemType.ZoomToSelectionEnd:
                    return new ZoomToSelectionEndCommand(viewModel);
                case MenuItemType.ZoomOut:
                    return new ZoomOutCommand(viewModel);
                case MenuItemType.ZoomToOriginal:
                    return new ZoomToOriginalCommand(viewModel);
                case MenuItemType.DisplayCue:
                    return new DisplayCueCommand(viewModel);
                case MenuItemType.FrequencyAnalysis:
                    return new FrequencyAnalysisCommand(viewModel);
                case MenuItemType.LevelHigh:
                    return new LevelHighCommand(viewModel);
                case MenuItemType.LevelLow:
                    return new LevelLowCommand(viewModel);
                case MenuItemType.LevelControl:
                    return new LevelControlCommand(viewModel);
                case MenuItemType.Ascend:
                    return new AscendCommand(viewModel);
                case MenuItemType.Descend:
                    return new DescendCommand(viewModel);
                case MenuItemType.NonLinear:
                    return new NonLinearCommand(viewModel);
                case MenuItemType.Resample:
                    return new ResampleCommand(viewModel);
                // FlashingLightsAnalyzer still gets a command here even though GetVisibility
                // always collapses its menu item, so hiding the item does not stop this command
                // from being created.
                case MenuItemType.FlashingLightsAnalyzer:
                    return new FlashingLightsAnalyzerCommand(viewModel);
                case MenuItemType.Animator:
                    return new AnimatorCommand(viewModel);
                case MenuItemType.QActionPower:
                    return new QActionPowerCommand(viewModel);
                case MenuItemType.QActionLevel:
                    return new QActionLevelCommand(viewModel);
                case MenuItemType.QActionEnvelope:
                    return new QActionEnvelopeCommand(viewModel);
                case MenuItemType.QActionBeatDetection:
                    return new QActionBeatDetectionCommand(viewModel);
                case MenuItemType.QColorTakeTurn:
                    return new QColorTakeTurnCommand(viewModel);
                case MenuItemType.QColorOnRoute:
                    return new QColorOnRouteCommand(viewModel);
                case MenuItemType.QColorPowerGauge:
                    return new QColorPowerGaugeCommand(viewModel);
                // AtRandom is the one enum value in this group that lacks the QColor prefix,
                // though its command class carries it; a search by enum prefix misses this case.
                case MenuItemType.AtRandom:
                    return new QColorAtRandomCommand(viewModel);
                case MenuItemType.AddMark:
                    return new AddMarkCommand(viewModel);
                case MenuItemType.PowerMeter:
                    return new PowerMeterCommand(viewModel);
                case MenuItemType.QIOSimulation:
                    return new QIOSimulationCommand(viewModel);
                case MenuItemType.QIOLoopSimulation:
                    return new QIOLoopSimulationCommand(viewModel);
                case MenuItemType.Settings:
                    return new SettingsCommand(viewModel);
                case MenuItemType.About:
                    return new AboutCommand(viewModel);
                case MenuItemType.History:
                    return new HistoryCommand(viewModel);
                case MenuItemType.Updates:
                    return new UpdatesCommand(viewModel);
                // The three language entries share LanguageCommand and differ only in the type
                // passed to it, so a new language needs both an enum value and a case here passing
                // that value.
                case MenuItemType.English:
                    return new LanguageCommand(viewModel, MenuItemType.English);
                case MenuItemType.TraditionalChinese:
                    return new LanguageCommand(viewModel, MenuItemType.TraditionalChinese);
                case MenuItemType.SimplifiedChinese:
                    return new LanguageCommand(viewModel, MenuItemType.SimplifiedChinese);
                case MenuItemType.Flashing:
                    return new FlashingCommand(viewModel);
                // Animator entries: copy, cut, paste, reverse, clear, fill, the rotations and
                // flips, and the Auto and Shift moves in four directions. Each has its own class,
                // and most also have an icon key in GetResourceIconName.
                case MenuItemType.AnimatorCopy:
                    return new AnimatorCopyCommand(viewModel);
                case MenuItemType.AnimatorCut:
                    return new AnimatorCutCommand(viewModel);
                case MenuItemType.AnimatorPaste:
                    return new AnimatorPasteCommand(viewModel);
                case MenuItemType.AnimatorReverse:
                    return new AnimatorReverseCommand(viewModel);
                case MenuItemType.AnimatorClear:
                    return new AnimatorClearCommand(viewModel);
                case MenuItemType.AnimatorFull:
                    return new AnimatorFullCommand(viewModel);
                case MenuItemType.AnimatorAnticlockwiseRotation:
                    return new AnimatorAnticlockwiseRotationCommand(viewModel);
                case MenuItemType.AnimatorClockwiseRotation:
                    return new AnimatorClockwiseRotationCommand(viewModel);
                case MenuItemType.AnimatorLeftRightReversed:
                    return new AnimatorLeftRightReversedCommand(viewModel);
                case MenuItemType.AnimatorUpsideDown:
                    return new AnimatorUpsideDownCommand(viewModel);
                case MenuItemType.AnimatorAutoUp:
                    return new AnimatorAutoUpCommand(viewModel);
                case MenuItemType.AnimatorAutoLeft:
                    return new AnimatorAutoLeftCommand(viewModel);
                case MenuItemType.AnimatorAutoRight:
                    return new AnimatorAutoRightCommand(viewModel);
                case MenuItemType.AnimatorAutoDown:
                    return new AnimatorAutoDownCommand(viewModel);
                case MenuItemType.AnimatorShiftLeft:
                    return new AnimatorShiftLeftCommand(viewModel);
                case MenuItemType.AnimatorShiftRight:
                    return new AnimatorShiftRightCommand(viewModel);
                case MenuItemType.AnimatorShiftUp:
                    return new AnimatorShiftUpCommand(viewModel);
                case MenuItemType.AnimatorShiftDown:
                    return new AnimatorShiftDownCommand(viewModel);
                case MenuItemType.AnimatorEquallyDistributed:
                    return new AnimatorEquallyDistributedCommand(viewModel);
                // Playback entries. ScopePlay has a gesture but no icon key, while Play, Pause and
                // Stop have icons but no gestures.
                case MenuItemType.Play:
                    return new PlayCommand(viewModel);
                case MenuItemType.ScopePlay:
                    return new ScopePlayCommand(viewModel);
                case MenuItemType.Pause:
                    return new PauseCommand(viewModel);
                case MenuItemType.Stop:
                    return new StopCommand(viewModel);
                // Closing and the two property entries have neither an icon key nor a gesture in
                // the methods below, so they are reached only through this command.
                case MenuItemType.Closing:
                    return new ClosingCommand(viewModel);
                case MenuItemType.ViewProperty:
                    return new ViewPropertyCommand(viewModel);
                case MenuItemType.EditProperty:
                    return new EditPropertyCommand(viewModel);
                // KeyLeft, KeyRight and their Shift variants get commands here and gestures in
                // GetInputGesture, but no icon key.
                case MenuItemType.KeyLeft:
                    return new KeyLeftCommand(viewModel);
                case MenuItemType.KeyRight:
                    return new KeyRightCommand(viewModel);
                case MenuItemType.KeyShiftLeft:
                    return new KeyShiftLeftCommand(viewModel);
                case MenuItemType.KeyShiftRight:
                    return new KeyShiftRightCommand(viewModel);
                // Types not listed fall here and give null. These include Reopen, QAction, QColor,
                // ReorderQioMoveUp and ReorderQioMoveDown, which do have icon keys below, so a
                // caller binding the result must accept a null command.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the key of an icon resource. For most types this is the enum member's name as
        /// text, but a few keys differ from the name, and many types have no entry.
        /// </summary>
        public static string GetResourceIconName(MenuItemType type)
        {
            switch (type)
            {
                case MenuItemType.Open:
                    return "Open";
                // Reopen has an icon key here even though GetCommand returns null for it.
                case MenuItemType.Reopen:
                    return "Reopen";
                case MenuItemType.ImportVoice:
                    return "ImportVoice";
                case MenuItemType.New:
                    return "New";
                case MenuItemType.Close:
                    return "Close";
                case MenuItemType.Save:
                    return "Save";
                case MenuItemType.SaveAs:
                    return "SaveAs";
                case MenuItemType.Exit:
                    return "Exit";
                case MenuItemType.Undo:
                    return "Undo";
                case MenuItemType.Redo:
                    return "Redo";
                case MenuItemType.Cut:
                    return "Cut";
                case MenuItemType.Copy:
                    return "Copy";
                case MenuItemType.Paste:
                    return "Paste";
                case MenuItemType.Invert:
                    return "Invert";
                case MenuItemType.Reverse:
                    return "Reverse";
                case MenuItemType.QIOSelect:
                    return "QIOSelect";
                case MenuItemType.WaveStart:
                    return "WaveStart";
                case MenuItemType.WaveEnd:
                    return "WaveEnd";
                case MenuItemType.ZoomIn:
                    return "ZoomIn";
                case MenuItemType.ZoomToSelectionStart:
                    return "ZoomToSelectionStart";
                case MenuItemType.ZoomToSelect:
                    return "ZoomToSelect";
                case MenuItemType.ZoomToSelectionEnd:
                    return "ZoomToSelectionEnd";
                case MenuItemType.ZoomOut:
                    return "ZoomOut";
                case MenuItemType.ZoomToOriginal:
                    return "ZoomToOriginal";
                // QAction and QColor get icons here, but GetCommand only handles their QAction-
                // and QColor-prefixed sub-entries, not these two values.
                case MenuItemType.QAction:
                    return "QAction";
                case MenuItemType.QColor:
                    return "QColor";
                case MenuItemType.PowerMeter:
                    return "PowerMeter";
                // The key is "Animation" while the enum value is Animator, so renaming either one
                // does not rename the other.
                case MenuItemType.Animator:
                    return "Animation";
                case MenuItemType.QIOSimulation:
                    return "QIOSimulation";
                case MenuItemType.QIOLoopSimulation:
                    return "QIOLoopSimulation";
                case MenuItemType.LevelHigh:
                    return "LevelHigh";
                case MenuItemType.LevelLow:
                    return "LevelLow";
                case MenuItemType.LevelControl:
                    return "LevelControl";
                case MenuItemType.Ascend:
                    return "Ascend";
                case MenuItemType.Descend:
                    return "Descend";
                case MenuItemType.Flashing:
                    return "Flashing";
                case MenuItemType.NonLinear:
                    return "NonLinear";
                // Settings maps to the singular key "Setting", not the enum name.
                case MenuItemType.Settings:
                    return "Setting";
                case MenuItemType.History:
                    return "History";
                case MenuItemType.About:
                    return "About";
                case MenuItemType.AnimatorCopy:
                    return "AnimatorCopy";
                case MenuItemType.AnimatorCut:
                    return "AnimatorCut";
                case MenuItemType.AnimatorPaste:
                    return "AnimatorPaste";
                case MenuItemType.AnimatorReverse:
                    return "AnimatorReverse";
                case MenuItemType.AnimatorClear:
                    return "AnimatorClear";
                case MenuItemType.AnimatorFull:
                    return "AnimatorFull";
                case MenuItemType.AnimatorUpsideDown:
                    return "AnimatorUpsideDown";
                case MenuItemType.AnimatorLeftRightReversed:
                    return "AnimatorLeftRightReversed";
                case MenuItemType.AnimatorAnticlockwiseRotation:
                    return "AnimatorAnticlockwiseRotation";
                case MenuItemType.AnimatorClockwiseRotation:
                    return "AnimatorClockwiseRotation";
                case MenuItemType.AnimatorAutoLeft:
                    return "AnimatorAutoLeft";
                case MenuItemType.AnimatorAutoUp:
                    return "AnimatorAutoUp";
                case MenuItemType.AnimatorAutoRight:
                    return "AnimatorAutoRight";
                case MenuItemType.AnimatorAutoDown:
                    return "AnimatorAutoDown";
                case MenuItemType.AnimatorShiftLeft:
                    return "AnimatorShiftLeft";
                case MenuItemType.AnimatorShiftUp:
                    return "AnimatorShiftUp";
                case MenuItemType.AnimatorShiftRight:
                    return "AnimatorShiftRight";
                case MenuItemType.AnimatorShiftDown:
                    return "AnimatorShiftDown";
                case MenuItemType.AnimatorEquallyDistributed:
                    return "AnimatorEquallyDistributed";
                case MenuItemType.Play:
                    return "Play";
                case MenuItemType.Pause:
                    return "Pause";
                case MenuItemType.Stop:
                    return "Stop";
                // The two reorder moves use the short keys "MoveUp" and "MoveDown", and ReorderQio
                // itself has no icon entry.
                case MenuItemType.ReorderQioMoveUp:
                    return "MoveUp";
                case MenuItemType.ReorderQioMoveDown:
                    return "MoveDown";
                // The fallback is an empty string rather than null, so a check for null alone does
                // not detect a type with no icon key. ImportQio, Offset, Shift and SelectAll are
                // among the types that reach this line.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns a new KeyGesture on each call, or null for types with no shortcut. Where a third
        /// argument is given, it is the text the gesture reports as its DisplayString; gestures
        /// built without it carry no explicit display text.
        /// </summary>
        public static KeyGesture GetInputGesture(MenuItemType type)
        {
            switch (type)
            {
                case MenuItemType.Open:
                    return new KeyGesture(Key.O, ModifierKeys.Control, "Ctrl+O");
                case MenuItemType.Save:
                    return new KeyGesture(Key.S, ModifierKeys.Control, "Ctrl+S");
                case MenuItemType.Undo:
                    return new KeyGesture(Key.Z, ModifierKeys.Control, "Ctrl+Z");
                case MenuItemType.Redo:
                    // Control and Shift are combined with a bitwise OR into one ModifierKeys
                    // value; the display text lists Shift first.
                    return new KeyGesture(Key.Z, ModifierKeys.Control | ModifierKeys.Shift, "Shift+Ctrl+Z");
                case MenuItemType.InsertMark:
                    return new KeyGesture(Key.M, ModifierKeys.Control, "Ctrl+M");
                case MenuItemType.DeleteAllMarks:
                    return new KeyGesture(Key.D, ModifierKeys.Control, "Ctrl+D");
                case MenuItemType.DeleteMark:
                    return new KeyGesture(Key.Delete, ModifierKeys.Control, "Ctrl+Del");
                case MenuItemType.Cut:
                    return new KeyGesture(Key.X, ModifierKeys.Control, "Ctrl+X");
                case MenuItemType.Copy:
                    return new KeyGesture(Key.C, ModifierKeys.Control, "Ctrl+C");
                case MenuItemType.Paste:
                    return new KeyGesture(Key.V, ModifierKeys.Control, "Ctrl+V");
                case MenuItemType.Invert:
                    // Windows-modifier gestures such as this one are built without display text,
                    // unlike the Control and Alt gestures above.
                    return new KeyGesture(Key.I, ModifierKeys.Windows);
                case MenuItemType.Reverse:
                    return new KeyGesture(Key.R, ModifierKeys.Windows);
                case MenuItemType.Offset:
                    return new KeyGesture(Key.O, ModifierKeys.Windows);
                case MenuItemType.Shift:
                    return new KeyGesture(Key.S, ModifierKeys.Windows);
                case MenuItemType.QIOSelect:
                    return new KeyGesture(Key.Q, ModifierKeys.Windows);
                case MenuItemType.SelectAll:
                    // SelectAll and ZoomToSelect both use the A key and differ only in modifier,
                    // Ctrl for one and Alt for the other.
                    return new KeyGesture(Key.A, ModifierKeys.Control, "Ctrl+A");
                case MenuItemType.ZoomToSelect:
                    return new KeyGesture(Key.A, ModifierKeys.Alt, "Alt+A");
                case MenuItemType.ZoomToSelectionStart:
                    // Alt with Home and Alt with End map to zooming to the start and end of the
                    // selection.
                    return new KeyGesture(Key.Home, ModifierKeys.Alt, "Alt+Home");
                case MenuItemType.ZoomToSelectionEnd:
                    return new KeyGesture(Key.End, ModifierKeys.Alt, "Alt+End");
                case MenuItemType.FrequencyAnalysis:
                    return new KeyGesture(Key.Z, ModifierKeys.Alt, "Alt+Z");
                case MenuItemType.LevelHigh:
                    return new KeyGesture(Key.H, ModifierKeys.Windows);
                case MenuItemType.LevelLow:
                    return new KeyGesture(Key.L, ModifierKeys.Windows);
                case MenuItemType.LevelControl:
                    return new KeyGesture(Key.C, ModifierKeys.Windows);
                case MenuItemType.Ascend:
                    return new KeyGesture(Key.A, ModifierKeys.Windows);
                case MenuItemType.Descend:
                    return new KeyGesture(Key.D, ModifierKeys.Windows);
                case MenuItemType.Flashing:
                    return new KeyGesture(Key.F, ModifierKeys.Windows);
                case MenuItemType.NonLinear:
                    return new KeyGesture(Key.N, ModifierKeys.Windows);
                case MenuItemType.AddMark:
                    return new KeyGesture(Key.M, ModifierKeys.Windows);
                case MenuItemType.PowerMeter:
                    return new KeyGesture(Key.M, ModifierKeys.Windows);
                case MenuItemType.Settings:
                    // Function keys are built with the single-argument constructor, with no
                    // modifier and no display text.
                    return new KeyGesture(Key.F4);
                case MenuItemType.History:
                    return new KeyGesture(Key.F2);
                case MenuItemType.About:
                    return new KeyGesture(Key.F1);
                case MenuItemType.ScopePlay:
                    // ScopePlay combines Space with the Windows modifier.
                    return new KeyGesture(Key.Space, ModifierKeys.Windows);
                case MenuItemType.KeyLeft:
                    // KeyLeft and KeyRight pair the arrow keys with the Windows modifier, while
                    // the Shift variants below pair the same keys with Shift.
                    return new KeyGesture(Key.Left, ModifierKeys.Windows);
                case MenuItemType.KeyRight:
                    return new KeyGesture(Key.Right, ModifierKeys.Windows);
                case MenuItemType.KeyShiftLeft:
                    return new KeyGesture(Key.Left, ModifierKeys.Shift);
                case MenuItemType.KeyShiftRight:
                    return new KeyGesture(Key.Right, ModifierKeys.Shift);
                // Types with no shortcut get null, so callers must check for null before adding
                // the gesture to an InputGestureCollection or a binding.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Every type is visible except two: FlashingLightsAnalyzer is always hidden, and Updates
        /// is shown only under the directory check below.
        /// </summary>
        public static Visibility GetVisibility(MenuItemType type)
        {
            switch (type)
            {
                // Hidden no matter what GetCommand returns for this type.
                case MenuItemType.FlashingLightsAnalyzer:
                    return Visibility.Collapsed;
                case MenuItemType.Updates:
                    // CodeBase gives the assembly's location as a URI, and LocalPath turns it into
                    // a file system path whose folder is then taken as the application directory.
                    Uri path = new Uri(System.Reflection.Assembly.GetAssembly(typeof(MenuItemWords)).CodeBase);
                    string directory = Path.GetDirectoryName(path.LocalPath);
                    IToolInfo info;
                    // If no info is registered for ToolId.QIO_Update, TryGetInfo returns false and
                    // the item falls through to Collapsed.
                    if (ToolInfoManager.TryGetInfo(ToolId.QIO_Update, out info))
                    {
                        // This is a plain string comparison. Letter case, a trailing separator or
                        // a relative ExecutableName all make it fail: for example, a folder of
                        // "C:\App" against "c:\app" does not match, and the item stays hidden.
                        if (Path.GetDirectoryName(info.ExecutableName) == directory)
                        {
                            return Visibility.Visible;
                        }
                    }
                    return Visibility.Collapsed;
                default:
                    // Any type not named above is shown, including types with no command, icon or
                    // gesture.
                    return Visibility.Visible;
            }
        }
    }
}
