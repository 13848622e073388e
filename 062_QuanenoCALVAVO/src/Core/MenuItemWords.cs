/*
 * Maps each MenuItemType to what a menu item needs: a command, an optional keyboard gesture, a
 * visibility, and an icon resource name that StringToSourceConverter turns into an image. Each
 * call builds a new command. Most commands receive the shared view model, while HistoryCommand,
 * AboutCommand and DownloadStepSettingsCommand are built without it. Types that aren't listed get
 * a null command, no gesture and an empty icon name.
 */
namespace Quaneno.CALVAVO.Core
{
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;

    using Quaneno.CALVAVO.Commands;
    using Quaneno.CALVAVO.Gui;
    using Quaneno.Tools;

    internal static class MenuItemWords
    {
        internal static ICommand? GetCommand(MenuItemType type, ViewModel viewModel)
        {
            switch (type)
            {
                // Open and Reopen get the same command type.
                case MenuItemType.Open:
                case MenuItemType.Reopen:
                {
                    return new OpenCommand(viewModel);
                }

                case MenuItemType.Exit:
                {
                    return new ExitCommand(viewModel);
                }

                case MenuItemType.History:
                {
                    return new HistoryCommand();
                }

                case MenuItemType.About:
                {
                    return new AboutCommand();
                }

                case MenuItemType.CheckUpdates:
                {
                    return new CheckUpdatesCommand(viewModel);
                }

                case MenuItemType.Export:
                {
                    return new ExportCommand(viewModel);
                }

                // All three language items get the same command type, built from the same view
                // model.
                case MenuItemType.English:
                case MenuItemType.TraditionalChinese:
                case MenuItemType.SimplifiedChinese:
                {
                    return new LanguagehCommand(viewModel);
                }

                // This command is built without a view model and looks one up from the main window
                // when it is first queried.
                case MenuItemType.DownloadStepSettings:
                {
                    return new DownloadStepSettingsCommand();
                }

                case MenuItemType.Run:
                {
                    return new RunCommand(viewModel);
                }

                case MenuItemType.Cancel:
                {
                    return new CancelCommand(viewModel);
                }

                case MenuItemType.DownloadStepSettingsOK:
                {
                    return new DownloadStepSettingsOKCommand(viewModel);
                }

                case MenuItemType.DownloadStepSettingsAdd:
                {
                    return new DownloadStepSettingsAddCommand(viewModel);
                }

                case MenuItemType.DownloadStepSettingsInsert:
                {
                    return new DownloadStepSettingsInsertCommand(viewModel);
                }

                case MenuItemType.DownloadStepSettingsRemove:
                {
                    return new DownloadStepSettingsRemoveCommand(viewModel);
                }

                case MenuItemType.DownloadStepSettingsRemoveAll:
                {
                    return new DownloadStepSettingsRemoveAllCommand(viewModel);
                }

                case MenuItemType.DownloadStepSettingsUp:
                {
                    return new DownloadStepSettingsUpCommand(viewModel);
                }

                case MenuItemType.DownloadStepSettingsDown:
                {
                    return new DownloadStepSettingsDownCommand(viewModel);
                }
            }

            // Any type not listed above gets no command.
            return null;
        }

        internal static InputGesture? GetInputGesture(MenuItemType type)
        {
            // Only Open has a shortcut, Ctrl+O, which also serves as its display string.
            if (type == MenuItemType.Open)
            {
                return new KeyGesture(Key.O, ModifierKeys.Control, "Ctrl+O");
            }

            return null;
        }

        internal static Visibility GetVisibility(MenuItemType type)
        {
            // CheckUpdates is hidden unless the registered CALVAVO tool's executable is in the
            // same directory as the assembly that holds ViewModel, so a copy run from another
            // folder doesn't offer update checks.
            if (type == MenuItemType.CheckUpdates)
            {
                // CodeBase is a file URI, and LocalPath turns it into a filesystem path before the
                // directory is taken.
                Uri currentUri = new Uri(Assembly.GetAssembly(typeof(ViewModel)).CodeBase);
                string currentPath = System.IO.Path.GetDirectoryName(currentUri.LocalPath);
                if (!ToolInfoManager.TryGetInfo(ToolId.CALVAVO, out IToolInfo? info) || System.IO.Path.GetDirectoryName(info.ExecutableName) != currentPath)
                {
                    return Visibility.Collapsed;
                }
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Returned names are resource keys for icon images; most match the type name, but About
        /// maps to Logo.
        /// </summary>
        internal static string GetResourceIconName(MenuItemType type)
        {
            switch (type)
            {
                case MenuItemType.Open:
                {
                    return "Open";
                }

                case MenuItemType.Reopen:
                {
                    return "Reopen";
                }

                case MenuItemType.Exit:
                {
                    return "Exit";
                }

                case MenuItemType.Run:
                {
                    return "Run";
                }

                case MenuItemType.History:
                {
                    return "History";
                }

                case MenuItemType.About:
                {
                    return "Logo";
                }

                case MenuItemType.DownloadStepSettingsAdd:
                {
                    return "Add";
                }

                case MenuItemType.DownloadStepSettingsInsert:
                {
                    return "Insert";
                }

                case MenuItemType.DownloadStepSettingsRemove:
                {
                    return "Remove";
                }

                case MenuItemType.DownloadStepSettingsRemoveAll:
                {
                    return "RemoveAll";
                }

                case MenuItemType.DownloadStepSettingsUp:
                {
                    return "Up";
                }

                case MenuItemType.DownloadStepSettingsDown:
                {
                    return "Down";
                }
            }

            // Types with no icon, such as Cancel, Export, CheckUpdates and the language items, get
            // an empty name.
            return string.Empty;
        }
    }
}
