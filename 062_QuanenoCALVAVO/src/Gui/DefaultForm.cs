/*
 * Builds the main window entirely in code and ties each control to the view model, the device
 * project's options or one of the view model's commands. Menu items and buttons look up a
 * ContextMenuItem by MenuItemType, and most of them pass this window as the command parameter. The
 * window sets up the view model first, then the layout, then the Open shortcut, then the
 * file-check timer. The timer starts only once the window has loaded, and OnClosed stops it before
 * the view model is disposed. Dropped files and OpenFile both go through a fresh OpenFileCommand,
 * and closing goes through ClosingCommand, which is given the cancel arguments.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Quaneno.CALVAVO.Commands;
using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Device;

namespace Quaneno.CALVAVO.Gui
{
    /// <summary>
    /// 主畫面: the menu, the download file with its facts, the connection, the download actions of
    /// each target, the message list of the last run and its progress. Every action runs one of the
    /// view model's commands with this window as parameter; a timer runs FileLoadCommand, which asks
    /// again when the download file is changed or gone, and a dropped file is opened like one of
    /// the recent files.
    /// </summary>
    public class DefaultForm : Window
    {
        /// <summary>
        /// One converter instance is shared by the progress bar and every action group; it maps
        /// true to Visible and false to Collapsed.
        /// </summary>
        private static readonly BooleanToVisibilityConverter BOOLEAN_TO_VISIBILITY = new BooleanToVisibilityConverter();

        /// <summary>
        /// Runs at Background priority on this window's dispatcher, so ticks wait behind input and
        /// rendering. LoadTimerStart and LoadTimerStop turn it on and off.
        /// </summary>
        private readonly DispatcherTimer _loadTimer;

        /// <summary>
        /// Created once and reused on every tick, so any state it keeps carries over from one check
        /// to the next.
        /// </summary>
        private readonly FileLoadCommand _fileLoadCommand;

        internal DefaultForm()
        {
            Title = "CALVAVO";
            Width = 760;
            Height = 720;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Without this the window never gets OnDrop, and dropped files are ignored.
            AllowDrop = true;

            // The devices are watched on other threads, so the requery goes through the window's
            // dispatcher.
            ViewModel = new ViewModel(() => Dispatcher.BeginInvoke(new System.Action(CommandManager.InvalidateRequerySuggested)));
            // Bindings that name no Source, such as the row bindings inside the message list's
            // cell template, resolve against their own data items rather than this context.
            DataContext = ViewModel;
            CALVAVODeviceProject project = ViewModel.Project;

            StackPanel options = new StackPanel { Margin = new Thickness(8) };
            options.Children.Add(DownloadFileGroup(project));
            options.Children.Add(ConnectionGroup(project));
            // The multi-time programmable target passes false and gets only the Program and
            // Protect boxes. Memory and SPI flash pass true and get the full erase, program and
            // update options.
            options.Children.Add(ActionGroup(project.MultiTimeProgramble, project, false));
            options.Children.Add(ActionGroup(project.Memory, project, true));
            options.Children.Add(ActionGroup(project.SPIFlash, project, true));

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(8, 0, 8, 8) };
            // The buttons share their command objects with the Function menu, so a button is
            // enabled exactly when the matching menu entry is.
            buttons.Children.Add(CommandButton(MenuItemType.Run, this));
            buttons.Children.Add(CommandButton(MenuItemType.Cancel, this));
            buttons.Children.Add(CommandButton(MenuItemType.Export, this));

            ProgressBar progressBar = new ProgressBar { Height = 16, Minimum = 0, Maximum = 100 };
            // Reads Progress.Value one way into the 0 to 100 range. A value outside that range is
            // clamped by the ProgressBar.
            progressBar.SetBinding(RangeBase.ValueProperty, new Binding("Value") { Source = ViewModel.Progress, Mode = BindingMode.OneWay });
            // The bar collapses whenever Progress.Enabled is false, leaving only an empty status
            // bar.
            progressBar.SetBinding(VisibilityProperty, new Binding("Enabled") { Source = ViewModel.Progress, Converter = BOOLEAN_TO_VISIBILITY });
            StatusBar statusBar = new StatusBar();
            statusBar.Items.Add(new StatusBarItem { Content = progressBar, HorizontalContentAlignment = HorizontalAlignment.Stretch });

            // A DockPanel fills its remaining space with its last child. The message list is added
            // last so it takes whatever height the other parts leave, and the three Top children
            // stack in the order they are added.
            DockPanel panel = new DockPanel();
            Menu menu = MainMenu();
            DockPanel.SetDock(menu, Dock.Top);
            DockPanel.SetDock(options, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Top);
            DockPanel.SetDock(statusBar, Dock.Bottom);
            panel.Children.Add(menu);
            panel.Children.Add(options);
            panel.Children.Add(buttons);
            panel.Children.Add(statusBar);
            panel.Children.Add(MessageList(project));
            Content = panel;

            // The Open shortcut is bound on the window so it works wherever focus is. Menu items
            // only display gesture text and do not create key bindings, so other commands have no
            // working shortcut here.
            ContextMenuItem open = ViewModel.Commands[MenuItemType.Open];
            if (open.InputGesture != null)
            {
                InputBindings.Add(new InputBinding(open.Command, open.InputGesture) { CommandParameter = this });
            }

            _fileLoadCommand = new FileLoadCommand(ViewModel);
            _loadTimer = new DispatcherTimer(DispatcherPriority.Background, Dispatcher) { Interval = TimeSpan.FromSeconds(1) };
            // CanExecute is asked on every tick. When it returns false, nothing happens that
            // second.
            _loadTimer.Tick += (sender, args) =>
            {
                if (_fileLoadCommand.CanExecute(this))
                {
                    _fileLoadCommand.Execute(this);
                }
            };
            // Starting the timer in the constructor could fire a check before the window is shown;
            // waiting for Loaded keeps any prompt behind a visible owner.
            Loaded += (sender, args) => LoadTimerStart();
        }

        /// <summary>
        /// 畫面資料.
        /// </summary>
        internal ViewModel ViewModel { get; }

        /// <summary>
        /// 停止檢查下載檔案: while a dialog is open, the file is not checked again.
        /// </summary>
        public void LoadTimerStop()
        {
            _loadTimer.Stop();
        }

        /// <summary>
        /// 開始檢查下載檔案.
        /// </summary>
        public void LoadTimerStart()
        {
            _loadTimer.Start();
        }

        /// <summary>
        /// 開啟檔案: opens a download file given from outside (command line, another launch, a
        /// drop) as a recent file is opened.
        /// </summary>
        public void OpenFile(string filePath)
        {
            // Each call builds a new command for the given path. If CanExecute refuses, the path
            // is dropped without a message.
            OpenFileCommand command = new OpenFileCommand(filePath, ViewModel);
            if (command.CanExecute(this))
            {
                command.Execute(this);
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            // Only the first path of a multi-file drop is opened. Drops that carry no file list,
            // such as plain text, do nothing.
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files && files.Length > 0)
            {
                OpenFile(files[0]);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // base.OnClosing runs first, so Closing event handlers see the arguments before
            // ClosingCommand does. The command receives e, so it can set Cancel and keep the
            // window open.
            new ClosingCommand(ViewModel, e).Execute(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            // The timer is stopped before the view model is disposed, so no tick can run
            // FileLoadCommand on a disposed view model.
            LoadTimerStop();
            ViewModel.Dispose();
            base.OnClosed(e);
        }

        #region 選單

        private Menu MainMenu()
        {
            // Reopen lists the recent files, each with its own OpenFileCommand; with none listed it
            // opens the file dialog, as Open does.
            MenuItem reopen = Item(MenuItemType.Reopen, this);
            // The submenu's entries come from HistoryProject. With the container style below, each
            // entry's Title becomes its header and its Command becomes the command to run.
            reopen.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(HistoryFile.HistoryProject)) { Source = ViewModel.HistoryFile });
            Style recentStyle = new Style(typeof(MenuItem));
            recentStyle.Setters.Add(new Setter(HeaderedItemsControl.HeaderProperty, new Binding(nameof(ContextMenuItem.Title))));
            recentStyle.Setters.Add(new Setter(MenuItem.CommandProperty, new Binding(nameof(ContextMenuItem.Command))));
            // A plain value rather than a binding, so every recent-file entry passes this window
            // as its parameter.
            recentStyle.Setters.Add(new Setter(MenuItem.CommandParameterProperty, this));
            reopen.ItemContainerStyle = recentStyle;

            Menu menu = new Menu();
            // Top-level headers get a null parameter; they only open their submenus.
            menu.Items.Add(Item(MenuItemType.File, null,
                Item(MenuItemType.Open, this),
                reopen,
                new Separator(),
                Item(MenuItemType.Exit, this)));
            menu.Items.Add(Item(MenuItemType.Function, null,
                Item(MenuItemType.Run, this),
                Item(MenuItemType.Cancel, this),
                Item(MenuItemType.Export, this)));
            menu.Items.Add(Item(MenuItemType.Help, null,
                Item(MenuItemType.Language, null,
                    LanguageItem(MenuItemType.English, Setting.SUPPORT_CULTURE[0]),
                    LanguageItem(MenuItemType.TraditionalChinese, Setting.SUPPORT_CULTURE[1]),
                    LanguageItem(MenuItemType.SimplifiedChinese, Setting.SUPPORT_CULTURE[2])),
                Item(MenuItemType.History, this),
                Item(MenuItemType.CheckUpdates, this),
                new Separator(),
                Item(MenuItemType.About, this)));
            return menu;
        }

        /// <summary>
        /// A menu entry of the view model's commands: its title, tool tip, shortcut text, icon and
        /// visibility follow the item, its command runs with the given parameter.
        /// </summary>
        private MenuItem Item(MenuItemType type, object parameter, params object[] children)
        {
            ContextMenuItem item = ViewModel.Commands[type];
            MenuItem menuItem = new MenuItem
            {
                Command = item.Command,
                CommandParameter = parameter,
                InputGestureText = (item.InputGesture as KeyGesture)?.DisplayString ?? string.Empty,
                Icon = new StringToIconConverter().Convert(type, typeof(object), type, CultureInfo.CurrentCulture),
            };
            // Header, tool tip and visibility are bound to the item rather than copied, so they
            // follow changes the item reports, such as a new title.
            menuItem.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding(nameof(ContextMenuItem.Title)) { Source = item });
            menuItem.SetBinding(ToolTipProperty, new Binding(nameof(ContextMenuItem.ToolTip)) { Source = item });
            menuItem.SetBinding(VisibilityProperty, new Binding(nameof(ContextMenuItem.Visibility)) { Source = item });
            foreach (object child in children)
            {
                menuItem.Items.Add(child);
            }

            return menuItem;
        }

        /// <summary>
        /// A language entry: checked while its language is the view model's.
        /// </summary>
        private MenuItem LanguageItem(MenuItemType type, CultureInfo culture)
        {
            // The command parameter is the culture's name string, not the CultureInfo itself.
            MenuItem menuItem = Item(type, culture.Name);
            // OneWay, so clicking never writes IsChecked back. The check mark moves only when
            // ViewModel.CultureInfo changes and the converter, given this entry's type, returns
            // true.
            menuItem.SetBinding(MenuItem.IsCheckedProperty, new Binding(nameof(ViewModel.CultureInfo)) { Source = ViewModel, Mode = BindingMode.OneWay, Converter = new CultureInfoToBooleanConverter(), ConverterParameter = type });
            return menuItem;
        }

        private Button CommandButton(MenuItemType type, object parameter)
        {
            ContextMenuItem item = ViewModel.Commands[type];
            Button button = new Button { Command = item.Command, CommandParameter = parameter, MinWidth = 80, Margin = new Thickness(0, 0, 4, 0) };
            button.SetBinding(ContentProperty, new Binding(nameof(ContextMenuItem.Title)) { Source = item });
            // Buttons take ToolBarToolTip, not ToolTip, so their hint can differ from the menu
            // entry's.
            button.SetBinding(ToolTipProperty, new Binding(nameof(ContextMenuItem.ToolBarToolTip)) { Source = item });
            return button;
        }

        #endregion

        #region 選項

        private GroupBox DownloadFileGroup(CALVAVODeviceProject project)
        {
            DownloadFile file = project.DownloadFile;
            TextBox path = new TextBox { IsReadOnly = true };
            // Read-only and one way, so the path is only ever changed by the view model, for
            // example through Open or a drop.
            path.SetBinding(TextBox.TextProperty, new Binding(nameof(file.Value)) { Source = file, Mode = BindingMode.OneWay });

            StackPanel panel = new StackPanel();
            panel.Children.Add(Row(Caption(file), path));
            panel.Children.Add(ValueRow(file.FileSize));
            panel.Children.Add(ValueRow(file.CodeChecksum));
            panel.Children.Add(ValueRow(file.Body));
            panel.Children.Add(ValueRow(file.Recommended));
            return Group("DownloadFileGroup", panel);
        }

        private GroupBox ConnectionGroup(CALVAVODeviceProject project)
        {
            Connection connection = project.Connection;

            // The baud rate is typed or picked; RunCommand reads it only while it passes the rule.
            ValidationComboBox baudRate = new ValidationComboBox { IsEditable = true, MinWidth = 160, ValidationRule = @"^[0-9.kKmM]*$", DisplayMemberPath = "Value.Text" };
            baudRate.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(connection.BaudRate.List)) { Source = connection.BaudRate });
            // PropertyChanged pushes every keystroke to BaudRate.Value, so validation runs as the
            // user types rather than on lost focus.
            Binding baudRateText = new Binding(nameof(connection.BaudRate.Value)) { Source = connection.BaudRate, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, NotifyOnValidationError = true };
            baudRateText.ValidationRules.Add(new DoubleRateRule { Minimum = 1 });
            baudRate.SetBinding(ComboBox.TextProperty, baudRateText);
            // OneWayToSource: the control writes its validation result into BaudRate.Success and
            // never reads it back.
            baudRate.SetBinding(ValidationComboBox.SuccessProperty, new Binding(nameof(connection.BaudRate.Success)) { Source = connection.BaudRate, Mode = BindingMode.OneWayToSource });
            baudRate.SetBinding(IsEnabledProperty, new Binding(nameof(connection.BaudRate.Enabled)) { Source = connection.BaudRate });

            StackPanel panel = new StackPanel();
            panel.Children.Add(Row(Caption(connection), Choice(connection, "Value.Text")));
            // Port and baud rate rows are visible only for UART and the Bluetooth device row only
            // for Bluetooth. The SolsaTiaice row below is always shown.
            panel.Children.Add(InterfaceRow(connection, InterfaceType.UART, Row(Caption(connection.Port), Choice(connection.Port, "Key.Text"))));
            panel.Children.Add(InterfaceRow(connection, InterfaceType.UART, Row(Caption(connection.BaudRate), baudRate)));
            panel.Children.Add(InterfaceRow(connection, InterfaceType.Bluetooth, Row(Caption(connection.BluetoothDevice), Choice(connection.BluetoothDevice, "Key.Text"))));
            panel.Children.Add(Row(Caption(connection.SolsaTiaice), Choice(connection.SolsaTiaice, "Key.Text")));
            return Group("ConnectionGroup", panel);
        }

        /// <summary>
        /// The options of one download target, shown while the loaded file has that target. The
        /// multi-time programmable target has Program and Protect only, Program shown for the
        /// devices that can program.
        /// </summary>
        private GroupBox ActionGroup(DownloadAction action, CALVAVODeviceProject project, bool hasUpdate)
        {
            StackPanel panel = new StackPanel();
            if (hasUpdate)
            {
                panel.Children.Add(Check(action));
                panel.Children.Add(Check(action.Erase));
                panel.Children.Add(Check(action.Program));
                panel.Children.Add(Row(Caption(action.Update), Choice(action.Update, "Value.Text")));
                panel.Children.Add(Row(Caption(action.Update.Source), Choice(action.Update.Source, "Value.Text")));

                ContextMenuItem settings = ViewModel.Commands[MenuItemType.DownloadStepSettings];
                // The parameter is read once, when the group is built, and is not a binding. A
                // later replacement of Steps.Value is not seen by this button.
                Button steps = new Button { Command = settings.Command, CommandParameter = action.Update.Steps.Value, MinWidth = 80, HorizontalAlignment = HorizontalAlignment.Left };
                steps.SetBinding(ContentProperty, new Binding(nameof(ContextMenuItem.Title)) { Source = settings });
                steps.SetBinding(IsEnabledProperty, new Binding(nameof(action.Update.Steps.Enabled)) { Source = action.Update.Steps });
                steps.SetBinding(ToolTipProperty, new Binding(nameof(action.Update.ToolTipText)) { Source = action.Update, Converter = new SetpToToolTipConverter() });
                // A disabled button normally shows no tool tip; this keeps the step summary
                // visible while Steps is disabled.
                ToolTipService.SetShowOnDisabled(steps, true);
                panel.Children.Add(steps);
            }
            else
            {
                CheckBox program = Check(action.Program);
                // The Program box's visibility follows the selected SolsaTiaice value. The
                // converter decides it against DeviceUtil.SUPPORT_PROGRAM_DEVICE_COLLECTION.
                program.SetBinding(VisibilityProperty, new Binding(nameof(project.Connection.SolsaTiaice.Value)) { Source = project.Connection.SolsaTiaice, Converter = new ProgramToVisibilityConverter(), ConverterParameter = DeviceUtil.SUPPORT_PROGRAM_DEVICE_COLLECTION });
                panel.Children.Add(program);
                panel.Children.Add(Check(action.Protect));
            }

            GroupBox group = new GroupBox { Content = panel, Margin = new Thickness(0, 4, 0, 0) };
            // The header follows the action's Text, and the whole group collapses while the
            // action's Enabled is false.
            group.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(action.Text)) { Source = action });
            group.SetBinding(VisibilityProperty, new Binding(nameof(action.Enabled)) { Source = action, Converter = BOOLEAN_TO_VISIBILITY });
            return group;
        }

        private ListView MessageList(CALVAVODeviceProject project)
        {
            GridView view = new GridView();
            FrameworkElementFactory image = new FrameworkElementFactory(typeof(Image));
            image.SetValue(WidthProperty, 16.0);
            // This binding has no Source, so each row's image reads MessageSeverity from that
            // row's own MessageInformation item.
            image.SetBinding(Image.SourceProperty, new Binding(nameof(MessageInformation.MessageSeverity)) { Converter = new MessageTypeToImageSourceConverter() });
            view.Columns.Add(new GridViewColumn { CellTemplate = new DataTemplate { VisualTree = image }, Width = 28 });
            view.Columns.Add(new GridViewColumn { DisplayMemberBinding = new Binding(nameof(MessageInformation.Message)), Width = 680 });

            ListView list = new ListView { View = view, Margin = new Thickness(8, 0, 8, 8) };
            // Bound to the project's Messages property; when that changes, the list follows.
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(project.Messages)) { Source = project });
            return list;
        }

        private static GroupBox Group(string resourceKey, UIElement content)
        {
            TextBlock header = new TextBlock();
            // A resource reference rather than a one-time lookup, so the header text changes when
            // the resource behind the key is replaced.
            header.SetResourceReference(TextBlock.TextProperty, resourceKey);
            return new GroupBox { Header = header, Content = content, Margin = new Thickness(0, 4, 0, 0) };
        }

        private static StackPanel Row(UIElement caption, UIElement value)
        {
            StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 2, 0, 2) };
            row.Children.Add(caption);
            row.Children.Add(value);
            return row;
        }

        /// <summary>
        /// A row shown while the connection uses the given interface.
        /// </summary>
        private static FrameworkElement InterfaceRow(Connection connection, InterfaceType type, FrameworkElement row)
        {
            // The row is visible when the connection's Value equals the given InterfaceType, as
            // decided by EqualToVisibilityConverter.
            row.SetBinding(VisibilityProperty, new Binding(nameof(connection.Value)) { Source = connection, Converter = new EqualToVisibilityConverter(), ConverterParameter = type });
            return row;
        }

        /// <summary>
        /// The caption of an option, in the current language.
        /// </summary>
        private static TextBlock Caption(IOptionBase option)
        {
            TextBlock caption = new TextBlock { MinWidth = 140, VerticalAlignment = VerticalAlignment.Center };
            caption.SetBinding(TextBlock.TextProperty, new Binding(nameof(option.Text)) { Source = option });
            return caption;
        }

        private static StackPanel ValueRow<T>(OptionBase<T> option)
        {
            TextBlock value = new TextBlock();
            value.SetBinding(TextBlock.TextProperty, new Binding(nameof(option.Value)) { Source = option, Mode = BindingMode.OneWay });
            return Row(Caption(option), value);
        }

        /// <summary>
        /// A choice among the option's list: the list's keys are the values, the display path
        /// names the text.
        /// </summary>
        private static ComboBox Choice<T>(RuleListOption<T> option, string displayMemberPath)
        {
            // SelectedValuePath is Key, so the two-way Value holds the key of the chosen entry.
            // The display path picks which text is shown, for example "Value.Text" or "Key.Text".
            ComboBox comboBox = new ComboBox { MinWidth = 160, DisplayMemberPath = displayMemberPath, SelectedValuePath = "Key" };
            comboBox.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(option.List)) { Source = option });
            comboBox.SetBinding(Selector.SelectedValueProperty, new Binding(nameof(option.Value)) { Source = option, Mode = BindingMode.TwoWay });
            comboBox.SetBinding(IsEnabledProperty, new Binding(nameof(option.Enabled)) { Source = option });
            return comboBox;
        }

        private static CheckBox Check(OptionBase<bool> option)
        {
            CheckBox checkBox = new CheckBox { Margin = new Thickness(0, 2, 0, 2) };
            checkBox.SetBinding(ContentProperty, new Binding(nameof(option.Text)) { Source = option });
            // Two-way, so ticking the box writes straight into the option's Value.
            checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(option.Value)) { Source = option, Mode = BindingMode.TwoWay });
            return checkBox;
        }

        #endregion
    }
}
