/*
 * Maps each MenuItemType to the three parts a menu entry is built from: the ICommand it runs, the
 * name of its image resource and its keyboard shortcut. The three methods are separate switches
 * over the same enum, so an item may have any mix of the three. A type with no case in a switch
 * gets null or an empty string from it. GetCommand needs the ViewModel, which most commands keep,
 * while the icon and shortcut lookups depend on the type alone.
 */
using System.Windows.Input;
using Quaneno.QSpeech.Command;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// The command, shortcut and icon of each menu item.
    /// </summary>
    internal static class MenuItemWords
    {
        /// <summary>
        /// The command of the menu item; null for an item that has no command of its own (menu
        /// headers, the history list).
        /// </summary>
        public static ICommand GetCommand(MenuItemType type, ViewModel viewModel)
        {
            // Apart from New and Build, which come from CommandFactory, every call builds a fresh
            // command object, so repeated calls for the same type never share an instance.
            switch (type)
            {
                case MenuItemType.New:
                    return CommandFactory.GetNewCommand(viewModel, true);
                case MenuItemType.Open:
                    return new OpenCommand(viewModel);
                case MenuItemType.Close:
                    return new CloseCommand(viewModel);
                case MenuItemType.Save:
                    return new SaveCommand(viewModel);
                case MenuItemType.SaveAs:
                    return new SaveAsCommand(viewModel);
                case MenuItemType.Export:
                    return new ExportCommand(viewModel);
                case MenuItemType.Exit:
                    return new ExitCommand(viewModel);
                case MenuItemType.Build:
                    // The series decides the checks that run before the core builds the project.
                    return CommandFactory.GetBuildCommand(viewModel);
                case MenuItemType.Demo:
                    return new DemoCommand(viewModel);
                case MenuItemType.Quickio:
                    return new QuickioCommand(viewModel);
                case MenuItemType.QWriter:
                    // QWriter, Setting, Play and Stop are built without the ViewModel, so nothing
                    // from the current project reaches them through this method.
                    return new QWriterCommand();
                case MenuItemType.Setting:
                    return new SettingCommand();
                case MenuItemType.History:
                    return new HistoryCommand(viewModel);
                case MenuItemType.Updates:
                    return new UpdatesCommand(viewModel);
                case MenuItemType.English:
                case MenuItemType.TraditionalChinese:
                case MenuItemType.SimplifiedChinese:
                    // The three language entries share LanguageCommand, which reads the language
                    // from the command parameter.
                    return new LanguageCommand(viewModel);
                case MenuItemType.Play:
                    return new PlayCommand();
                case MenuItemType.Stop:
                    return new StopCommand();
                case MenuItemType.AddVoice:
                    return new AddVoiceCommand(viewModel);
                case MenuItemType.RemoveVoice:
                    return new RemoveVoiceCommand(viewModel);
                case MenuItemType.InsertVoice:
                    return new InsertVoiceCommand(viewModel);
                case MenuItemType.AddVoices:
                    return new AddVoiceFilesCommand(viewModel);
                case MenuItemType.AddStep:
                    return new AddStepCommand(viewModel);
                case MenuItemType.InsertStep:
                    return new InsertStepCommand(viewModel);
                case MenuItemType.ChangeOption:
                    return new ChangeOptionCommand(viewModel);
                // The chip series is read when the command is built: NY4Series gets
                // NY4ModeSwitchCommand and every other series gets NY3ModeSwitchCommand. The
                // choice is not revisited, so after the project's chip changes the item keeps its
                // old command until GetCommand runs again. This case needs QSpeechProject, its
                // Chip and ICSeries all set. The cast gives the two branches of the conditional a
                // common type.
                case MenuItemType.ModeSwitch:
                    return viewModel.QSpeechProject.Chip.ICSeries.GetChipType() == ChipType.NY4Series
                        ? (ICommand)new NY4ModeSwitchCommand()
                        : new NY3ModeSwitchCommand();
                case MenuItemType.Information:
                case MenuItemType.Options:
                case MenuItemType.VoiceSections:
                case MenuItemType.Sentences:
                case MenuItemType.Sentences_2nd:
                case MenuItemType.Alone_Matrix:
                case MenuItemType.Ios:
                case MenuItemType.Ios_2nd:
                    // The tab-focus entries pass their own menu type so the command finds the tab.
                    return new TabItemFocusCommand(type);
                // Reopen, About, DemoPlay and FormLogo have icons below but no case here, so they
                // get null, as do all other unlisted types.
                default:
                    return null;
            }
        }

        /// <summary>
        /// The name of the item's image in the resources; empty for an item without one.
        /// </summary>
        public static string GetResourceIconName(MenuItemType type)
        {
            // Most items use their enum member's name as the resource name, so renaming a member
            // changes which image is looked up. For example, MenuItemType.Save gives "Save".
            switch (type)
            {
                case MenuItemType.New:
                case MenuItemType.Open:
                case MenuItemType.Reopen:
                case MenuItemType.Close:
                case MenuItemType.Save:
                case MenuItemType.SaveAs:
                case MenuItemType.Export:
                case MenuItemType.Exit:
                case MenuItemType.Build:
                case MenuItemType.Quickio:
                case MenuItemType.QWriter:
                case MenuItemType.Setting:
                case MenuItemType.History:
                case MenuItemType.About:
                case MenuItemType.Play:
                case MenuItemType.Stop:
                case MenuItemType.Information:
                case MenuItemType.Options:
                case MenuItemType.VoiceSections:
                case MenuItemType.Sentences:
                case MenuItemType.FormLogo:
                    return type.ToString();
                // The remaining items borrow another image: Demo shows the Build icon, DemoPlay
                // the Play icon, Sentences_2nd the Sentences icon and Ios_2nd the Ios icon, while
                // Alone_Matrix drops the underscore.
                case MenuItemType.Demo:
                    return "Build";
                case MenuItemType.DemoPlay:
                    return "Play";
                case MenuItemType.Sentences_2nd:
                    return "Sentences";
                case MenuItemType.Alone_Matrix:
                    return "AloneMatrix";
                case MenuItemType.Ios:
                case MenuItemType.Ios_2nd:
                    return "Ios";
                // Updates, the language entries, the voice and step editing items, ModeSwitch and
                // all other unlisted types get no image.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The shortcut of the item; null for an item without one.
        /// </summary>
        public static KeyGesture GetInputGesture(MenuItemType type)
        {
            // The third KeyGesture argument becomes the gesture's DisplayString. The Alt gestures
            // below are built without one, so their DisplayString is empty.
            switch (type)
            {
                case MenuItemType.New:
                    return new KeyGesture(Key.N, ModifierKeys.Control, "Ctrl+N");
                case MenuItemType.Open:
                    return new KeyGesture(Key.O, ModifierKeys.Control, "Ctrl+O");
                case MenuItemType.Save:
                    return new KeyGesture(Key.S, ModifierKeys.Control, "Ctrl+S");
                case MenuItemType.Exit:
                    return new KeyGesture(Key.X, ModifierKeys.Control, "Ctrl+X");
                // The F-key gestures can use ModifierKeys.None because WPF's KeyGesture accepts
                // function keys on their own. Its constructor rejects a plain letter with no
                // modifier.
                case MenuItemType.Build:
                    return new KeyGesture(Key.F7, ModifierKeys.None, "F7");
                case MenuItemType.History:
                    return new KeyGesture(Key.F2, ModifierKeys.None, "F2");
                case MenuItemType.About:
                    return new KeyGesture(Key.F1, ModifierKeys.None, "F1");
                case MenuItemType.QWriter:
                    return new KeyGesture(Key.F9, ModifierKeys.None, "F9");
                // The Alt shortcuts belong to the tab-focus items that GetCommand maps to
                // TabItemFocusCommand. For example, Alt+S triggers the Sentences item and Alt+M
                // the Sentences_2nd item, while Ios and Ios_2nd have no shortcut.
                case MenuItemType.Information:
                    return new KeyGesture(Key.I, ModifierKeys.Alt);
                case MenuItemType.Options:
                    return new KeyGesture(Key.P, ModifierKeys.Alt);
                case MenuItemType.VoiceSections:
                    return new KeyGesture(Key.N, ModifierKeys.Alt);
                case MenuItemType.Sentences:
                    return new KeyGesture(Key.S, ModifierKeys.Alt);
                case MenuItemType.Sentences_2nd:
                    return new KeyGesture(Key.M, ModifierKeys.Alt);
                case MenuItemType.Alone_Matrix:
                    return new KeyGesture(Key.A, ModifierKeys.Alt);
                // Every other type, including Close, SaveAs, Export and Play, has no shortcut.
                default:
                    return null;
            }
        }
    }
}
