using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Command;
using Quaneno.Core;
using System.Linq;
using Quaneno.Tools.SPI_Encoder;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Gui
{
    /// <summary>
    /// Holds the one main window and its view model; each Initialize call replaces both.
    /// </summary>
    public static class FormSingleton
    {
        public static Window MainForm { get; private set; }

        public static ViewModel ViewModel { get; private set; }

        public static void Initialize(string filePath, bool supportMinimize = false)
        {
            // This overload passes newProject as false, so opening a file never also triggers the
            // New command.
            Initialize(supportMinimize);

            var openFileCheck = true;
            // Activated fires every time the window gains focus, so this flag makes the project
            // open only on the first activation.
            MainForm.Activated += (object sender, EventArgs eventArgs) =>
            {
                if (openFileCheck is not true)
                {
                    return;
                }
                openFileCheck = false;
                new OpenProjectCommand(filePath, (ViewModel)MainForm.DataContext, isSecurity: false).Execute((Window)MainForm);
            };
        }
        public static void Initialize(bool supportMinimize = false, bool newProject = false)
        {
            var newProjectCheck = true;

            MainForm = new DefaultForm(supportMinimize);
            // A window wider than the primary screen is shrunk to the screen width and maximized.
            // The sizes are in WPF device-independent units.
            if (SystemParameters.PrimaryScreenWidth < MainForm.Width)
            {
                MainForm.Width = SystemParameters.PrimaryScreenWidth;
                MainForm.WindowState = WindowState.Maximized;
            }
            // Height gets the same treatment but keeps 33 units free; for example, on a 1080-high
            // screen the height limit is 1047.
            if (SystemParameters.PrimaryScreenHeight - 33 < MainForm.Height)
            {
                MainForm.Height = SystemParameters.PrimaryScreenHeight - 33;
                MainForm.WindowState = WindowState.Maximized;
            }
            // Minimum sizes are clamped too, or a large MinWidth or MinHeight would still push the
            // window past the screen.
            if (SystemParameters.PrimaryScreenWidth < MainForm.MinWidth)
            {
                MainForm.MinWidth = SystemParameters.PrimaryScreenWidth;
            }
            if (SystemParameters.PrimaryScreenHeight - 33 < MainForm.MinHeight)
            {
                MainForm.MinHeight = SystemParameters.PrimaryScreenHeight - 33;
            }
            ViewModel = new ViewModel();
            MainForm.DataContext = ViewModel;
            MainForm.Closing += (object s, CancelEventArgs e) =>
            {
                ViewModel.Dispose();
            };

            if (newProject is true)
            {
                // ContentRendered is guarded by the same kind of one-shot flag, so the New command
                // runs at most once, after the window first draws.
                MainForm.ContentRendered += (object sender, EventArgs eventArgs) =>
                {
                    if (newProjectCheck is not true)
                    {
                        return;
                    }
                    newProjectCheck = false;

                    // New runs only when the view model registered it and it can execute now;
                    // otherwise the window opens with no project.
                    if (ViewModel.Commands.ContainsKey(MenuItemType.New) is true && ViewModel.Commands[MenuItemType.New].Command.CanExecute(MainForm) is true)
                    {
                        ViewModel.Commands[MenuItemType.New].Command.Execute(MainForm);
                    }
                };
            }
        }
        public static void SecurityInitialize(string filePath)
        {
            // This window starts disabled. The project opens at once, in secure mode, rather than
            // on a window event.
            MainForm = new SecuritySettingsWindow() { IsEnabled = false };
            ViewModel = new ViewModel();
            MainForm.DataContext = ViewModel;
            MainForm.Closing += (object s, CancelEventArgs e) =>
            {
                ViewModel.Dispose();
            };
            new OpenProjectCommand(filePath, ViewModel, isSecurity: true).Execute((Window)MainForm);
        }
        private static class QioSignalConverter
        {
            private static readonly Dictionary<ChModeTypes, int> COLLECTION = new Dictionary<ChModeTypes, int>
                {
                { default(ChModeTypes), 0 },
                { ChModeTypes.ChMode1, 1 },
                { ChModeTypes.ChMode2, 2 },
                { ChModeTypes.ChMode3, 3 },
                { ChModeTypes.ChMode4, 4 },
                { ChModeTypes.ChMode5, 5 },
                { ChModeTypes.ChMode6, 6 },
                { ChModeTypes.ChMode7, 7 },
                { ChModeTypes.ChMode8, 8 },
                { ChModeTypes.ChMode9, 9 },
                { ChModeTypes.ChMode10, 10 },
                { ChModeTypes.ChMode11, 11 },
                { ChModeTypes.ChMode12, 12 },
                { ChModeTypes.ChMode13, 13 },
                { ChModeTypes.ChMode14, 14 },
                { ChModeTypes.ChMode15, 15 },
                { ChModeTypes.ChMode16, 16 },
                { ChModeTypes.ChMode20, 20 },
                { ChModeTypes.ChMode24, 24 },
                { ChModeTypes.ChMode28, 28 },
                { ChModeTypes.ChMode32, 32 },
                };

            internal static ChModeTypes Convert(int type)
            {
                return COLLECTION.Where(list => list.Value == type).Select(list => list.Key).FirstOrDefault();
            }
        }
    }
}
