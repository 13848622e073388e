/*
 * The application's main window, whose content is built in code once a ViewModel becomes its
 * DataContext. Build creates the menus, the keyboard shortcuts, the chip selector, one tab per
 * section kind with a tool bar of that kind's commands, and a status bar. All of these are bound
 * to the ContextMenuItem entries in viewModel.Commands, and the window is passed as the command
 * parameter. A one-second DispatcherTimer, started at the end of Build, runs SectionLoadCommand
 * while the window is active and a project is open. Closing is cancelled when
 * SaveQuestion.SaveIfChanged returns false.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;

namespace Quaneno.SpiEncoder.Gui
{
    /// <summary>
    /// The encoder's main window: the menus of the view model's commands, the chip, and one tab for
    /// the steps and for each kind of section. While the window is active, a timer looks for files
    /// of the project that changed on disk.
    /// </summary>
    public class DefaultForm : Window
    {
        /// <summary>
        /// A DispatcherTimer ticks on the window's dispatcher thread, so ReloadChangedFiles can
        /// touch the UI directly; it fires once a second while started.
        /// </summary>
        private readonly DispatcherTimer _loadTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        /// <summary>
        /// Without supportMinimize the window cannot be minimized.
        /// </summary>
        public DefaultForm(bool supportMinimize)
        {
            Title = "SPI_Encoder";
            Width = 1024;
            Height = 768;
            MinWidth = 640;
            MinHeight = 480;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            AllowDrop = true;
            // A minimize is undone in StateChanged by putting the window straight back to Normal.
            if (!supportMinimize)
                StateChanged += (sender, args) => { if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal; };

            // The voice grid names its headers from the language document as LanguageXml.
            if (Application.Current != null && !Application.Current.Resources.Contains("LanguageXml"))
                Application.Current.Resources["LanguageXml"] = Application.Current.Resources["XmlLanguageDataProvider"];

            // Each time the DataContext becomes a ViewModel, the whole content is rebuilt for it;
            // any other value leaves the current content in place.
            DataContextChanged += (sender, args) =>
            {
                if (args.NewValue is ViewModel viewModel)
                    Build(viewModel);
            };
            _loadTimer.Tick += (sender, args) => ReloadChangedFiles();
            // With no ViewModel the window closes without asking.
            Closing += (sender, args) =>
            {
                if (DataContext is ViewModel viewModel && !SaveQuestion.SaveIfChanged(viewModel, this))
                    args.Cancel = true;
            };
            // The timer stops once the window has closed, so no tick runs a load for a closed
            // window.
            Closed += (sender, args) => _loadTimer.Stop();
        }

        /// <summary>
        /// Resumes the look for changed files (called by the commands through GuiFactory).
        /// </summary>
        public void LoadTimerStart() => _loadTimer.Start();

        /// <summary>
        /// Pauses the look for changed files while a command works on the project.
        /// </summary>
        public void LoadTimerStop() => _loadTimer.Stop();

        private void ReloadChangedFiles()
        {
            // Does nothing while another window is active, when there is no ViewModel, or when
            // ProjectStatus is null or reports no project.
            if (!IsActive || !(DataContext is ViewModel viewModel) || viewModel.ProjectStatus?.HaveProject != true)
                return;
            // The timer is stopped during the load and restarted in finally, so a tick cannot
            // start a second load while this one runs, and an exception from the load does not
            // leave the timer stopped.
            _loadTimer.Stop();
            try
            {
                new SectionLoadCommand(this, viewModel).Execute(null);
            }
            finally
            {
                _loadTimer.Start();
            }
        }

        private void Build(ViewModel viewModel)
        {
            // The project is read once here; the grids, the chip and the handlers below keep this
            // instance.
            var project = viewModel.Project;

            var menu = new Menu();
            // Each top menu takes its header from the item of its first type; the other types
            // become its items, with the window as parameter.
            menu.Items.Add(MenuOf(viewModel, MenuItemType.File, MenuItemType.New, MenuItemType.Open, MenuItemType.Save, MenuItemType.SaveAs, MenuItemType.Export, MenuItemType.Close, MenuItemType.Exit));
            menu.Items.Add(MenuOf(viewModel, MenuItemType.Edit, MenuItemType.Undo, MenuItemType.Redo));
            menu.Items.Add(MenuOf(viewModel, MenuItemType.Option, MenuItemType.VoiceSettings, MenuItemType.ActionSettings, MenuItemType.LEDStripSettings, MenuItemType.SecuritySettings));
            menu.Items.Add(MenuOf(viewModel, MenuItemType.Compile, MenuItemType.Build, MenuItemType.RomSizeCalculation, MenuItemType.Demo));
            var language = MenuOf(viewModel, MenuItemType.Language);
            // Language items pass their own MenuItemType as parameter instead of the window.
            foreach (var type in new[] { MenuItemType.English, MenuItemType.TraditionalChinese, MenuItemType.SimplifiedChinese })
                language.Items.Add(MenuItemOf(viewModel, type, type));
            menu.Items.Add(language);
            // One entry per item in HistoryProject, titled by its Title.
            var history = new MenuItem { Header = viewModel.Commands[MenuItemType.Reopen].Title, ItemsSource = viewModel.HistoryFile.HistoryProject, DisplayMemberPath = nameof(ContextMenuItem.Title) };
            // The container style applies to every generated entry and binds it to its own item's
            // Command, with the window as parameter. The list is then inserted at position 6 of
            // File: New to Close fill positions 0 to 5, so it sits between Close and Exit.
            history.ItemContainerStyle = new Style(typeof(MenuItem)) { Setters = { new Setter(MenuItem.CommandProperty, new Binding(nameof(ContextMenuItem.Command))), new Setter(MenuItem.CommandParameterProperty, this) } };
            ((MenuItem)menu.Items[0]).Items.Insert(6, history);
            menu.Items.Add(MenuOf(viewModel, MenuItemType.Help, MenuItemType.History, MenuItemType.Updates, MenuItemType.About));

            // Every command that has both a gesture and a command becomes a window-level shortcut
            // with the window as parameter; one with no command at build time gets no shortcut.
            foreach (var item in viewModel.Commands)
            {
                if (item.Value.InputGesture != null && item.Value.Command != null)
                    InputBindings.Add(new InputBinding(item.Value.Command, item.Value.InputGesture) { CommandParameter = this });
            }

            // The chip of the project; changing it switches the window to the chip's options.
            var chip = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(4) };
            chip.Children.Add(new TextBlock { Text = viewModel.Commands[MenuItemType.Chip].Title, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 8, 0) });
            var chipBox = DialogContent.Editor(project.Info.Chip);
            chipBox.MinWidth = 160;
            chip.Children.Add(chipBox);
            // After every chip change the Chip command runs with the window, then the project's
            // series is recorded; the handler keeps the project read above.
            project.Info.Chip.ValueChanged += (value, newValue) =>
            {
                viewModel.Commands[MenuItemType.Chip].Command.Execute(this);
                GuiFactory.RecordLastSeries(project);
            };

            var tabs = new TabControl();
            // The steps tab shows the step table instead of a section grid, and its tool bar holds
            // the step and sentence commands.
            tabs.Items.Add(Tab(viewModel, MenuItemType.Sentences, StepTable(viewModel),
                MenuItemType.Step_Add, MenuItemType.Step_Insert, MenuItemType.Step_Remove, MenuItemType.Step_RemoveAll, MenuItemType.MuteStep_Add, MenuItemType.MuteStep_Insert,
                MenuItemType.MarkStep_Add, MenuItemType.MarkStep_Insert, MenuItemType.Sentence_Add, MenuItemType.Sentence_Insert, MenuItemType.Sentence_Remove, MenuItemType.Sentence_Import, MenuItemType.Sentence_Export));
            // Each section tab wires its grid's selection to the matching view model property and
            // its double-click to that kind's double-click command.
            tabs.Items.Add(Tab(viewModel, MenuItemType.VoiceSections, SectionGrid(viewModel, new VoiceDataGrid(), project.VoiceSection.Items, list => viewModel.VoiceSectionSelectedItems = list, MenuItemType.VoiceSection_MouseDoubleClick),
                MenuItemType.VoiceSection_Add, MenuItemType.VoiceSection_Insert, MenuItemType.VoiceSection_Remove, MenuItemType.VoiceSection_RemoveAll, MenuItemType.VoiceSection_Up, MenuItemType.VoiceSection_Down,
                MenuItemType.VoiceSection_AddSteptoSentencesbyStep, MenuItemType.VoiceSection_AddSteptoSentencesbySentence, MenuItemType.VoiceSection_InsertSteptoSentencesbyStep, MenuItemType.VoiceSection_InsertSteptoSentencesbySentence,
                MenuItemType.VoiceSection_Import, MenuItemType.VoiceSection_Export, MenuItemType.VoiceSection_Optimize, MenuItemType.DemoPlay, MenuItemType.Play, MenuItemType.Stop));
            // The music tab puts a MidiToolBar above its grid, and its tool bar has no add or
            // remove buttons of its own.
            var midi = new DockPanel();
            var toneFile = new MidiToolBar();
            DockPanel.SetDock(toneFile, Dock.Top);
            midi.Children.Add(toneFile);
            midi.Children.Add(SectionGrid(viewModel, new MidiDataGrid(), project.MidiSection.Items, list => viewModel.MidiSectionSelectedItems = list, MenuItemType.MidiSection_MouseDoubleClick));
            tabs.Items.Add(Tab(viewModel, MenuItemType.MIDISections, midi,
                MenuItemType.MidiSection_Up, MenuItemType.MidiSection_Down, MenuItemType.MidiSection_AddSteptoSentencesbyStep, MenuItemType.MidiSection_AddSteptoSentencesbySentence,
                MenuItemType.MidiSection_InsertSteptoSentencesbyStep, MenuItemType.MidiSection_InsertSteptoSentencesbySentence, MenuItemType.DeleteToneFile));
            tabs.Items.Add(Tab(viewModel, MenuItemType.ActionSections, SectionGrid(viewModel, new ActionDataGrid(), project.ActionSection.Items, list => viewModel.ActionSectionSelectedItems = list, MenuItemType.ActionSection_MouseDoubleClick),
                MenuItemType.ActionSection_Add, MenuItemType.ActionSection_Remove, MenuItemType.ActionSection_RemoveAll, MenuItemType.ActionSection_Up, MenuItemType.ActionSection_Down,
                MenuItemType.ActionSection_AddSteptoSentencesbyStep, MenuItemType.ActionSection_AddSteptoSentencesbySentence, MenuItemType.ActionSection_InsertSteptoSentencesbyStep, MenuItemType.ActionSection_InsertSteptoSentencesbySentence,
                MenuItemType.ActionLabelSort, MenuItemType.ActionSection_Import, MenuItemType.ActionSection_Export));
            tabs.Items.Add(Tab(viewModel, MenuItemType.UserDefinedSections, SectionGrid(viewModel, new UserDefinedDataGrid(), project.UserDefinedSection.Items, list => viewModel.UserDefinedSectionSelectedItems = list, MenuItemType.UserDefinedSection_MouseDoubleClick),
                MenuItemType.UserDefinedSection_Add, MenuItemType.UserDefinedSection_Insert, MenuItemType.UserDefinedSection_Remove, MenuItemType.UserDefinedSection_RemoveAll, MenuItemType.UserDefinedSection_Up, MenuItemType.UserDefinedSection_Down,
                MenuItemType.UserDefinedSection_New, MenuItemType.UserDefinedSection_HexEditor));
            tabs.Items.Add(Tab(viewModel, MenuItemType.LEDStripSections, SectionGrid(viewModel, new LEDStripDataGrid(), project.LEDStripSection.Items, list => viewModel.LEDStripSectionSelectedItems = list, MenuItemType.LEDStripSection_MouseDoubleClick),
                MenuItemType.LEDStripSection_Add, MenuItemType.LEDStripSection_Insert, MenuItemType.LEDStripSection_Remove, MenuItemType.LEDStripSection_RemoveAll, MenuItemType.LEDStripSection_Up, MenuItemType.LEDStripSection_Down));
            // Passing null leaves the double-click to the grid's own OnMouseDoubleClick override;
            // passing a type as well would run a command from both.
            tabs.Items.Add(Tab(viewModel, MenuItemType.CyberonVoiceRecognitionSections, SectionGrid(viewModel, new CyberonVoiceRecognitionDataGrid(), project.CyberonVoiceRecognitionSection.Items, list => viewModel.CyberonVoiceRecognitionSectionSelectedItems = list, null),
                MenuItemType.CyberonVoiceRecognitionSection_Add, MenuItemType.CyberonVoiceRecognitionSection_Insert, MenuItemType.CyberonVoiceRecognitionSection_Remove, MenuItemType.CyberonVoiceRecognitionSection_RemoveAll,
                MenuItemType.CyberonVoiceRecognitionSection_Up, MenuItemType.CyberonVoiceRecognitionSection_Down));

            // Size and checksum of the last build.
            var status = new StatusBar();
            // Both texts follow TotalRomSize and Checksum on the view model.
            status.Items.Add(new StatusBarItem { Content = BoundText(viewModel, nameof(ViewModel.TotalRomSize)) });
            status.Items.Add(new StatusBarItem { Content = BoundText(viewModel, nameof(ViewModel.Checksum)) });

            var body = new DockPanel();
            // The docked parts are added first and the tabs last, because a DockPanel gives its
            // last child the space that is left.
            DockPanel.SetDock(menu, Dock.Top);
            DockPanel.SetDock(chip, Dock.Top);
            DockPanel.SetDock(status, Dock.Bottom);
            body.Children.Add(menu);
            body.Children.Add(chip);
            body.Children.Add(status);
            body.Children.Add(tabs);
            // Without an open project only the menus can be used.
            foreach (var part in new FrameworkElement[] { chip, tabs })
                part.SetBinding(UIElement.IsEnabledProperty, new Binding(nameof(ProjectStatus.HaveProject)) { Source = viewModel.ProjectStatus });
            Content = body;
            // The reload timer starts only after the content exists; a rebuild for a new
            // DataContext starts it again.
            LoadTimerStart();
        }

        private static TextBlock BoundText(object source, string path)
        {
            var text = new TextBlock { Margin = new Thickness(4, 0, 4, 0) };
            // One-way, so the text shows the value but never writes to it.
            text.SetBinding(TextBlock.TextProperty, new Binding(path) { Source = source, Mode = BindingMode.OneWay });
            return text;
        }

        /// <summary>
        /// A top menu with the menu items of the given types.
        /// </summary>
        private MenuItem MenuOf(ViewModel viewModel, MenuItemType type, params MenuItemType[] items)
        {
            // The header is bound to Title, so it follows changes of the title.
            var menu = new MenuItem();
            menu.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding(nameof(ContextMenuItem.Title)) { Source = viewModel.Commands[type] });
            foreach (var item in items)
                menu.Items.Add(MenuItemOf(viewModel, item, this));
            return menu;
        }

        /// <summary>
        /// The menu item of a type: its title, shortcut, visibility and command follow the view
        /// model's item, so a command the chip changes is picked up.
        /// </summary>
        private static MenuItem MenuItemOf(ViewModel viewModel, MenuItemType type, object parameter)
        {
            var item = viewModel.Commands[type];
            // The gesture text is copied once rather than bound, so it keeps the gesture present
            // at build time.
            var menuItem = new MenuItem { CommandParameter = parameter, InputGestureText = item.InputGestureText };
            menuItem.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding(nameof(ContextMenuItem.Title)) { Source = item });
            // Command and Visibility are bound, so the menu item follows when the item's Command
            // or Visibility is replaced.
            menuItem.SetBinding(MenuItem.CommandProperty, new Binding(nameof(ContextMenuItem.Command)) { Source = item });
            menuItem.SetBinding(VisibilityProperty, new Binding(nameof(ContextMenuItem.Visibility)) { Source = item });
            return menuItem;
        }

        /// <summary>
        /// A tab with a tool bar of the given commands above its content; its Source binding names
        /// the menu item of the tab, by which the commands find it.
        /// </summary>
        private SpecialTabItem Tab(ViewModel viewModel, MenuItemType type, UIElement content, params MenuItemType[] commands)
        {
            var tab = new SpecialTabItem();
            tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(ContextMenuItem.Title)) { Source = viewModel.Commands[type] });
            tab.SetBinding(SpecialTabItem.TextProperty, new Binding(nameof(ContextMenuItem.Title)) { Source = viewModel.Commands[type] });
            tab.SetBinding(SpecialTabItem.SourceProperty, new Binding(nameof(ContextMenuItem.Title)) { Source = viewModel.Commands[type], Converter = new StringToSourceConverter(), ConverterParameter = type });

            var toolBar = new ToolBar();
            foreach (var command in commands)
            {
                var item = viewModel.Commands[command];
                // Every button passes the window, the same parameter as the menus and shortcuts.
                var button = new Button { CommandParameter = this };
                button.SetBinding(ContentControl.ContentProperty, new Binding(nameof(ContextMenuItem.Title)) { Source = item });
                button.SetBinding(ButtonBase.CommandProperty, new Binding(nameof(ContextMenuItem.Command)) { Source = item });
                button.SetBinding(VisibilityProperty, new Binding(nameof(ContextMenuItem.Visibility)) { Source = item });
                button.SetBinding(ToolTipProperty, new Binding(nameof(ContextMenuItem.ToolTip)) { Source = item });
                toolBar.Items.Add(button);
            }

            var panel = new DockPanel();
            DockPanel.SetDock(toolBar, Dock.Top);
            panel.Children.Add(toolBar);
            panel.Children.Add(content);
            tab.Content = panel;
            return tab;
        }

        /// <summary>
        /// A section grid over the items: its selection goes to the view model, a double-click
        /// runs the given command with the window and the row, and a drop on the step table adds
        /// steps.
        /// </summary>
        private DataGrid SectionGrid(ViewModel viewModel, DataGrid grid, IEnumerable items, Action<IList> selection, MenuItemType? doubleClick)
        {
            grid.ItemsSource = items;
            // Every selection change hands the grid's SelectedItems to the setter, for example
            // viewModel.VoiceSectionSelectedItems.
            grid.SelectionChanged += (sender, args) => selection(grid.SelectedItems);
            if (doubleClick is MenuItemType type)
            {
                grid.MouseDoubleClick += (sender, args) =>
                {
                    // A click on a header or on empty space has no DataGridRow container, so
                    // nothing runs.
                    if (!(ItemsControl.ContainerFromElement(grid, args.OriginalSource as DependencyObject) is DataGridRow row))
                        return;
                    var command = viewModel.Commands[type].Command;
                    // The [window, row index] shape is what the double-click commands' CanExecute
                    // expects; a null command is skipped.
                    var parameter = new object[] { this, row.GetIndex() };
                    if (command != null && command.CanExecute(parameter))
                        command.Execute(parameter);
                };
            }
            return grid;
        }

        /// <summary>
        /// The steps: index, sentence and the section each plays, chosen from the sections the
        /// step may use.
        /// </summary>
        private StepTableDataGrid StepTable(ViewModel viewModel)
        {
            // Each row is a step from the sentence list; the grid neither generates columns nor
            // lets the user add or delete rows, and it accepts drops.
            var grid = new StepTableDataGrid
            {
                AutoGenerateColumns = false,
                CanUserAddRows = false,
                CanUserDeleteRows = false,
                AllowDrop = true,
                ItemsSource = viewModel.Project.Sentences.Items
            };
            // nameof gives the enum member's name, so these headers read Step, Sentence and
            // Section rather than a description.
            grid.Columns.Add(new DataGridTextColumn { Header = nameof(ColumnType.Step), Binding = new Binding(nameof(Step.StepIndex)) { Mode = BindingMode.OneWay }, IsReadOnly = true });
            grid.Columns.Add(new DataGridTextColumn { Header = nameof(ColumnType.Sentence), Binding = new Binding(nameof(Step.SentenceNO)) { Mode = BindingMode.OneWay }, IsReadOnly = true });
            // The section cell is a ComboBox built from a FrameworkElementFactory, so each row
            // gets its own box bound to that row's step.
            var section = new FrameworkElementFactory(typeof(ComboBox));
            section.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Section.List"));
            section.SetValue(ItemsControl.DisplayMemberPathProperty, "Value.Text");
            // Entries show Value.Text and are selected by Key, so the chosen entry's Key is what
            // goes into Section.Value.
            section.SetValue(Selector.SelectedValuePathProperty, "Key");
            // The PropertyChanged trigger writes the choice back as soon as it changes, not when
            // the cell loses focus.
            section.SetBinding(Selector.SelectedValueProperty, new Binding("Section.Value") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            grid.Columns.Add(new DataGridTemplateColumn { Header = nameof(ColumnType.Section), CellTemplate = new DataTemplate { VisualTree = section }, Width = new DataGridLength(1, DataGridLengthUnitType.Star) });

            // Sections dragged from a section grid are inserted in front of the step they are
            // dropped on.
            grid.Drop += (sender, args) =>
            {
                var command = viewModel.Commands[MenuItemType.StepTable_Drop].Command;
                // The drop parameter is [DragEventArgs, window], and the command's CanExecute
                // checks it before the command runs.
                var parameter = new object[] { args, this };
                if (command.CanExecute(parameter))
                    command.Execute(parameter);
            };
            return grid;
        }
    }
}
