/*
 * The main window, built entirely in code. One ViewModelLocate supplies the main view model (the
 * DataContext), the status view model (the status bar only) and the work area. Menu items call the
 * main view model's Menu commands directly. The recent-files and language items work through
 * bindings instead. Window events are forwarded to the view model's commands with their event args
 * as the parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Quaneno.QFan.Wpf.ViewModel;

namespace Quaneno.QFan.Wpf
{
    /// <summary>
    /// The main window: the menu of the Q-Fan commands, the work area and the status of the last
    /// build, over the main view model. Opening, the close check and dropped files go to the view model's
    /// commands; Parameters holds the command line (a project to open).
    /// </summary>
    public class QFanWindow : Window
    {
        /// <summary>
        /// Used both at start-up and by ResetLayout.
        /// </summary>
        private static readonly Size DefaultSize = new Size(1024, 768);

        public QFanWindow()
        {
            // A new locator per window. Its Main, Status and the work area below all come from
            // this same instance.
            var locator = new ViewModelLocate();
            var main = locator.Main;
            DataContext = main;
            SetBinding(TitleProperty, "Title");
            Width = DefaultSize.Width;
            Height = DefaultSize.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            AllowDrop = true;

            // Execute is called without a CanExecute check. ClosingCommand receives the
            // CancelEventArgs, through which closing can be stopped, and DropCommand receives the
            // drag data.
            Loaded += (s, e) => main.LoadCommand.Execute(e);
            Closing += (s, e) => main.ClosingCommand.Execute(e);
            Drop += (s, e) => main.DropCommand.Execute(e);

            var menu = new System.Windows.Controls.Menu();
            var file = CreateMenu("_File",
                ("_New", main.Menu.New), ("_Open", main.Menu.Open), ("_Save", main.Menu.Save), ("Save _As", main.Menu.SaveAs),
                ("_Export", main.Menu.Export), ("_Import Sentence", main.Menu.ImportSentence), ("E_xport Sentence", main.Menu.ExportSentence),
                ("E_xit", main.Menu.Exit));
            // Its items are generated from Menu.RecentFiles. Each generated item's Header and
            // OpenCommand are bound from the entry it shows.
            var recent = new MenuItem { Header = "_Recent Files", ItemContainerStyle = new Style(typeof(MenuItem)) };
            recent.ItemContainerStyle.Setters.Add(new Setter(HeaderedItemsControl.HeaderProperty, new Binding("Header")));
            recent.ItemContainerStyle.Setters.Add(new Setter(MenuItem.CommandProperty, new Binding("OpenCommand")));
            recent.SetBinding(ItemsControl.ItemsSourceProperty, "Menu.RecentFiles");
            // Count - 1 puts the recent-files menu just before Exit, the last File item.
            file.Items.Insert(file.Items.Count - 1, recent);
            menu.Items.Add(file);
            menu.Items.Add(CreateMenu("_View", ("_Default Layout", main.Menu.DefaultLayout)));
            menu.Items.Add(CreateMenu("_Tool", ("_Build", main.Menu.Build), ("_Q-Writer", main.Menu.QWriter), ("Engineer Mode", main.Menu.EngineerModeCommand)));
            var language = new MenuItem { Header = "_Language" };
            // Each language item's checked state is bound to its own Menu property.
            language.Items.Add(CreateCheck("English", "Menu.EnUS"));
            language.Items.Add(CreateCheck("Chinese (Traditional)", "Menu.ZhTW"));
            language.Items.Add(CreateCheck("Chinese (Simplified)", "Menu.ZhCN"));
            menu.Items.Add(language);
            menu.Items.Add(CreateMenu("_Help",
                ("_History", main.Menu.History), ("_Update", main.Menu.Update), ("Update _NYASM", main.Menu.Update_NYASM),
                ("Update _DALSAFEN_NX1", main.Menu.Update_NYCNX1), ("_About", main.Menu.About)));

            // The status bar binds to the status view model instead of the window's DataContext.
            var status = new StatusBar { DataContext = locator.Status };
            status.Items.Add(CreateStatus("ROM: {0}", "RomSize"));
            status.Items.Add(CreateStatus("SPI: {0} bytes", "SpiSize"));
            // "0.##" shows at most two decimals: 1.234 shows as "1.23" and 2.0 as "2".
            status.Items.Add(CreateStatus("Time: {0:0.##} s", "TotalTime"));

            var panel = new DockPanel();
            DockPanel.SetDock(menu, Dock.Top);
            DockPanel.SetDock(status, Dock.Bottom);
            panel.Children.Add(menu);
            panel.Children.Add(status);
            // Added last, so the DockPanel gives it all the space left between the menu and the
            // status bar.
            panel.Children.Add(new View.WorkArea(locator));
            Content = panel;
        }

        /// <summary>
        /// The command line: its first word is a project to open.
        /// </summary>
        public string[] Parameters { get; set; }

        /// <summary>
        /// Puts the window back to its first size, in the middle of the screen.
        /// </summary>
        public void ResetLayout()
        {
            WindowState = WindowState.Normal;
            Width = DefaultSize.Width;
            Height = DefaultSize.Height;
            // Centres by the screen work area: with a 1920 wide area, Left = (1920 - 1024) / 2 =
            // 448.
            Left = (SystemParameters.WorkArea.Width - Width) / 2;
            Top = (SystemParameters.WorkArea.Height - Height) / 2;
        }

        private static MenuItem CreateMenu(string header, params (string Header, ICommand Command)[] items)
        {
            var menu = new MenuItem { Header = header };
            foreach (var item in items)
            {
                // Each item gets its command object directly, without a binding.
                menu.Items.Add(new MenuItem { Header = item.Header, Command = item.Command });
            }
            return menu;
        }

        private static MenuItem CreateCheck(string header, string path)
        {
            var item = new MenuItem { Header = header, IsCheckable = true };
            // The path is resolved against the window's DataContext, the main view model.
            item.SetBinding(MenuItem.IsCheckedProperty, path);
            return item;
        }

        private static StatusBarItem CreateStatus(string format, string path)
        {
            var text = new TextBlock();
            // The format is applied to the bound value; for example, "SPI: {0} bytes" shows 2048
            // as "SPI: 2048 bytes".
            text.SetBinding(TextBlock.TextProperty, new Binding(path) { StringFormat = format });
            return new StatusBarItem { Content = text };
        }
    }
}
