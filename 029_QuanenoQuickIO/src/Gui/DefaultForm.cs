using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// The main window of Quick-IO, on the main view model: the menu of the menu commands, a tool
    /// bar, and the edit area. Every command gets this window as parameter; the shortcut keys of
    /// the commands are bound here. The arrow keys move the cursor, with Shift they move the
    /// selection edge, one step per tick of MoveTimer while the key is held.
    /// </summary>
    public class DefaultForm : Window
    {
        /// <summary>
        /// The menus and their entries; null is a separator.
        /// </summary>
        private static readonly Tuple<string, MenuItemType?[]>[] MENUS =
        {
            Tuple.Create("File", new MenuItemType?[] { MenuItemType.New, MenuItemType.Open, MenuItemType.Reopen, MenuItemType.Close, null, MenuItemType.Save, MenuItemType.SaveAs, MenuItemType.Copyto, null, MenuItemType.ImportVoice, MenuItemType.ImportQio, MenuItemType.ImportVixenCsv, MenuItemType.ImportLogicAnalyzerCsv, MenuItemType.ExportQio, MenuItemType.ExportVio, MenuItemType.BatchConvert, null, MenuItemType.Exit }),
            Tuple.Create("Edit", new MenuItemType?[] { MenuItemType.Undo, MenuItemType.Redo, null, MenuItemType.Cut, MenuItemType.Copy, MenuItemType.Paste, MenuItemType.RepeatedlyPaste, MenuItemType.DeleteSelection, MenuItemType.InsertSilence, null, MenuItemType.InsertMark, MenuItemType.AddMark, MenuItemType.DeleteMark, MenuItemType.DeleteAllMarks, MenuItemType.ConvertCueToMark, MenuItemType.ConvertCueToQio, null, MenuItemType.SelectAll, MenuItemType.QIOSelect, MenuItemType.WaveStart, MenuItemType.WaveEnd, MenuItemType.ReorderQio, null, MenuItemType.ViewProperty, MenuItemType.EditProperty }),
            Tuple.Create("View", new MenuItemType?[] { MenuItemType.ZoomIn, MenuItemType.ZoomOut, MenuItemType.ZoomToSelectionStart, MenuItemType.ZoomToSelect, MenuItemType.ZoomToSelectionEnd, MenuItemType.ZoomToOriginal, null, MenuItemType.DisplayCue, MenuItemType.FrequencyAnalysis, MenuItemType.FlashingLightsAnalyzer }),
            Tuple.Create("Signal", new MenuItemType?[] { MenuItemType.LevelHigh, MenuItemType.LevelLow, MenuItemType.LevelControl, MenuItemType.Ascend, MenuItemType.Descend, MenuItemType.Flashing, MenuItemType.NonLinear, null, MenuItemType.Invert, MenuItemType.Reverse, MenuItemType.Offset, MenuItemType.Shift, MenuItemType.Resample, null, MenuItemType.QActionPower, MenuItemType.QActionLevel, MenuItemType.QActionEnvelope, MenuItemType.QActionBeatDetection, null, MenuItemType.QColorTakeTurn, MenuItemType.QColorOnRoute, MenuItemType.QColorPowerGauge, MenuItemType.AtRandom, null, MenuItemType.PowerMeter, MenuItemType.Animator }),
            Tuple.Create("Tools", new MenuItemType?[] { MenuItemType.Play, MenuItemType.ScopePlay, MenuItemType.Pause, MenuItemType.Stop, null, MenuItemType.QIOSimulation, MenuItemType.QIOLoopSimulation, null, MenuItemType.Settings, MenuItemType.English, MenuItemType.TraditionalChinese, MenuItemType.SimplifiedChinese }),
            Tuple.Create("Help", new MenuItemType?[] { MenuItemType.History, MenuItemType.Updates, MenuItemType.About }),
        };

        /// <summary>
        /// The entries of the tool bar.
        /// </summary>
        private static readonly MenuItemType[] TOOLBAR =
        {
            MenuItemType.New, MenuItemType.Open, MenuItemType.Save, MenuItemType.Undo, MenuItemType.Redo, MenuItemType.Cut, MenuItemType.Copy, MenuItemType.Paste,
            MenuItemType.ZoomIn, MenuItemType.ZoomOut, MenuItemType.ZoomToSelect, MenuItemType.ZoomToOriginal,
            MenuItemType.LevelHigh, MenuItemType.LevelLow, MenuItemType.LevelControl, MenuItemType.Ascend, MenuItemType.Descend, MenuItemType.Flashing, MenuItemType.NonLinear,
            MenuItemType.Play, MenuItemType.Pause, MenuItemType.Stop,
        };

        /// <summary>
        /// The modifier of the key move: None moves the cursor, LeftShift moves the selection edge.
        /// </summary>
        internal Key Combination { get; set; } = Key.None;

        /// <summary>
        /// The arrow key of the key move.
        /// </summary>
        internal Key Direction { get; set; } = Key.None;

        /// <summary>
        /// True from the first Shift+arrow move until Shift is let go; the selection then spans
        /// from ShiftMovePosition.
        /// </summary>
        internal bool ShiftMultiKey { get; set; }

        internal int ShiftMovePosition { get; set; }

        /// <summary>
        /// Repeats the key move while the arrow key is held.
        /// </summary>
        internal System.Windows.Forms.Timer MoveTimer { get; } = new System.Windows.Forms.Timer { Interval = 50 };

        public DefaultForm()
        {
            Title = "Quick-IO";
            Width = 1024;
            Height = 720;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Icon = Settings.Logo;
            FontFamily = Settings.FontFamily;
            MoveTimer.Tick += (sender, args) => KeyMove();
            DataContextChanged += (sender, args) =>
            {
                if (args.NewValue is ViewModel viewModel)
                {
                    Build(viewModel);
                }
            };
        }

        private void Build(ViewModel viewModel)
        {
            var menu = new Menu();
            foreach (var group in MENUS)
            {
                var top = new MenuItem { Header = group.Item1 };
                foreach (var type in group.Item2)
                {
                    if (type == null)
                        top.Items.Add(new Separator());
                    else if (type == MenuItemType.Reopen)
                        top.Items.Add(HistoryMenu(viewModel));
                    else
                        top.Items.Add(Item(viewModel.Commands[type.Value], type.Value));
                }
                menu.Items.Add(top);
            }

            var toolBar = new ToolBar();
            foreach (var type in TOOLBAR)
            {
                var item = viewModel.Commands[type];
                var button = new Button { CommandParameter = this, Margin = new Thickness(1) };
                var icon = MenuItemWords.GetResourceIconName(type);
                var image = string.IsNullOrEmpty(icon) ? null : GuiFactory.StringToBitmapImage(icon);
                button.Content = image != null ? (object)new Image { Source = image, Width = 16, Height = 16 } : item.Title;
                button.SetBinding(ButtonBase.CommandProperty, new Binding("Command") { Source = item });
                button.SetBinding(ToolTipProperty, new Binding("Title") { Source = item });
                toolBar.Items.Add(button);
            }

            var panel = new DockPanel();
            DockPanel.SetDock(menu, Dock.Top);
            DockPanel.SetDock(toolBar, Dock.Top);
            panel.Children.Add(menu);
            panel.Children.Add(toolBar);
            panel.Children.Add(new EditPanel());
            Content = panel;

            InputBindings.Clear();
            foreach (var pair in viewModel.Commands.Where(pair => pair.Value.InputGesture != null && pair.Value.Command != null))
            {
                InputBindings.Add(new InputBinding(pair.Value.Command, pair.Value.InputGesture) { CommandParameter = this });
            }

            SetBinding(AllowDropProperty, new Binding("AllowDrop") { Mode = BindingMode.OneWay });
            SetBinding(TitleProperty, new Binding("TelrevanFile.FilePath") { Mode = BindingMode.OneWay, Converter = new TitleConverter(), FallbackValue = "Quick-IO", TargetNullValue = "Quick-IO" });
        }

        private MenuItem Item(ContextMenuItem item, MenuItemType type)
        {
            var menuItem = new MenuItem { CommandParameter = type == MenuItemType.English || type == MenuItemType.TraditionalChinese || type == MenuItemType.SimplifiedChinese ? (object)type : this };
            menuItem.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding("Title") { Source = item });
            menuItem.SetBinding(MenuItem.CommandProperty, new Binding("Command") { Source = item });
            menuItem.SetBinding(MenuItem.InputGestureTextProperty, new Binding("InputGestureText") { Source = item, Mode = BindingMode.OneWay });
            menuItem.SetBinding(VisibilityProperty, new Binding("Visibility") { Source = item });
            menuItem.SetBinding(ToolTipProperty, new Binding("ToolTip") { Source = item });
            return menuItem;
        }

        /// <summary>
        /// The recent projects; each entry opens its project.
        /// </summary>
        private MenuItem HistoryMenu(ViewModel viewModel)
        {
            var reopen = new MenuItem();
            reopen.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding("Title") { Source = viewModel.Commands[MenuItemType.Reopen] });
            reopen.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("HistoryProject") { Source = viewModel.HistoryFile });
            var style = new Style(typeof(MenuItem));
            style.Setters.Add(new Setter(HeaderedItemsControl.HeaderProperty, new Binding("Title")));
            style.Setters.Add(new Setter(MenuItem.CommandProperty, new Binding("Command")));
            style.Setters.Add(new Setter(MenuItem.CommandParameterProperty, this));
            reopen.ItemContainerStyle = style;
            return reopen;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (DataContext is ViewModel viewModel && viewModel.Commands[MenuItemType.Closing].Command is ICommand closing && closing.CanExecute(e))
            {
                closing.Execute(e);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Letting Shift go ends the Shift+arrow selection.
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                ShiftMultiKey = false;
            }
        }

        /// <summary>
        /// One step of the key move: one pixel of the edit area, at least one sample. The move
        /// stops when the arrow key is up.
        /// </summary>
        private void KeyMove()
        {
            if (!(DataContext is ViewModel viewModel) || viewModel.TelrevanFile == null || Keyboard.IsKeyUp(Direction))
            {
                MoveTimer.Stop();
                if (DataContext is ViewModel model)
                    model.Focusable.Value = true;
                return;
            }

            var editPanel = this.GetFirstChildOfTypes<EditPanel>();
            var step = editPanel == null || editPanel.ActualWidth <= 0 ? 1 : Math.Max(1, (int)(editPanel.SynthesizeHRulerProperties.Range / editPanel.ActualWidth));
            var last = viewModel.TelrevanFile.SampleDatas.Length - 1;
            var delta = Direction == Key.Left ? -step : step;
            if (Combination == Key.LeftShift)
            {
                // The edge away from the anchor moves; the anchor stays.
                var edge = viewModel.Selected.StartAddress == ShiftMovePosition ? viewModel.Selected.EndAddress : viewModel.Selected.StartAddress;
                edge = Math.Max(0, Math.Min(last, edge + delta));
                viewModel.Selected.Change(Math.Min(ShiftMovePosition, edge), Math.Max(ShiftMovePosition, edge));
            }
            else
            {
                var cursor = Math.Max(0, Math.Min(last, viewModel.Selected.StartAddress + delta));
                viewModel.Selected.Change(cursor);
            }
        }

        /// <summary>
        /// "Quick-IO - name" for the open project.
        /// </summary>
        private class TitleConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => string.IsNullOrEmpty(value as string) ? "Quick-IO" : "Quick-IO - " + Path.GetFileName((string)value);

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => Binding.DoNothing;
        }
    }
}
