/*
 * Abstract grid built on IDataGrid whose selection mode and unit follow the view model's action
 * mode. Each render sizes rows so that RowCounter - 1 rows fill the height under the tallest
 * column header. The first render also restyles last-row cells to match their headers and binds
 * first-column cell styles to the action mode. Keys held down are tracked in keys. In keyboard
 * mode, Space raises a mouse-down on the current cell's first Label, and gaining focus with Shift
 * plus Up or Down runs ChangeOptionCommand.
 */
using Quaneno.QSpeech.Command;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Quaneno.QSpeech.Gui {
    public abstract class NY4DataGrid : IDataGrid  {
        /// <summary>
        /// Set after the first styling pass, so that pass runs once and cells not realized at that
        /// moment are skipped for good.
        /// </summary>
        private bool _isStyleReadOnly;
        /// <summary>
        /// Holds each key currently pressed once: added on preview key-down and removed on preview
        /// key-up.
        /// </summary>
        protected readonly List<Key> keys = new List<Key>();

        protected NY4DataGrid() {
            // Both bindings start at the grid itself and go through its DataContext, so they
            // resolve only after the view model is set.
            SetBinding(SelectionModeProperty, new Binding {
                Path = new PropertyPath("DataContext.SettingViewModel.ActionMode.Value"),
                Mode = BindingMode.OneWay,
                RelativeSource = new RelativeSource(RelativeSourceMode.Self),
                Converter = new SelectionModeConverter()
            });
            SetBinding(SelectionUnitProperty, new Binding {
                Path = new PropertyPath("DataContext.SettingViewModel.ActionMode.Value"),
                Mode = BindingMode.OneWay,
                RelativeSource = new RelativeSource(RelativeSourceMode.Self),
                Converter = new SelectionUnitConverter()
            });
        }
        protected override void OnRender(DrawingContext drawingContext) {
            if (ActualHeight >= 2.5) {
                // Concatenating 0.0 keeps Max from throwing when no header is found and gives a
                // height of 0.
                var height = (from DataGridColumn column in Columns
                              select GetHeader(column, this) into columnHeader where columnHeader != null select columnHeader.ActualHeight
                              ).Concat(new[] { 0.0 }).Max();
                // Worked example with ActualHeight 302.5, a header height of 30 and RowCounter 4:
                // (302.5 - 2.5 - 30) / 3 = 90. With the default RowCounter of 2, one row takes all
                // 270.
                RowHeight = Math.Round((ActualHeight - 2.5 - height) / (RowCounter - 1), 3);
            }
            if (!_isStyleReadOnly) {
                // Skips the first and last columns, and matches header styles by exact type, so
                // derived style types do not match.
                for (var i = 1; i < Columns.Count - 1; i++) {
                    var columnHeader = GetHeader(Columns[i], this);
                    var cell = GetCell(Items.Count - 1, i);
                    if (columnHeader != null && cell != null) {
                        if (columnHeader.Style.GetType() == typeof(PinsRightHeaderCellStyle))
                            cell.Style = new PinsRightDownCellStyle();
                        if (columnHeader.Style.GetType() == typeof(PinsGeneralHeaderCellStyle))
                            cell.Style = new PinsDownCellStyle();
                        if (columnHeader.Style.GetType() == typeof(RightHeaderCellStyle))
                            cell.Style = new RightCellStyle();
                    }
                }

                for (var i = 0; i < Items.Count; i++) {
                    var cell = GetCell(i, 0);
                    if (cell == null)
                        continue;
                    // FindAncestor at level 1 finds the nearest IDataGrid above the cell, so the
                    // cell's style follows that grid's action mode through the converter.
                    cell.SetBinding(StyleProperty, new Binding {
                        Path = new PropertyPath("DataContext.SettingViewModel.ActionMode.Value"),
                        Mode = BindingMode.OneWay,
                        RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(IDataGrid), 1),
                        Converter = new ActionModeToPinsLeftCellStyleConverter()
                    });
                }
                _isStyleReadOnly = true;
            }
            base.OnRender(drawingContext);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e) {
            // The base handler runs before the key is recorded.
            base.OnPreviewKeyDown(e);
            if (!keys.Contains(e.Key))
                keys.Add(e.Key);

            if (e.Key == Key.Space && ViewModel != null && ViewModel.SettingViewModel.ActionMode.Value == ActionModeType.Keyboard) {
                // Row comes from the position of CurrentItem in Items, and column comes from the
                // display index of the current column.
                CellChange(Items.IndexOf(CurrentItem), CurrentCell.Column.DisplayIndex);
            }
        }

        /// <summary>
        /// click the cell's label.
        /// </summary>
        private void CellChange(int row, int column) {
            var labels = GetCell(row, column).GetChildOfTypes<Label>();
            if (labels == null || labels.Count < 1)
                return;
            // The event has timestamp 0 and is raised on the label itself, so the label's
            // mouse-down handlers run as if it had been left-clicked.
            labels[0].RaiseEvent(
                new MouseButtonEventArgs(
                    Mouse.PrimaryDevice,
                    0,
                    MouseButton.Left) {
                        RoutedEvent = MouseDownEvent,
                        Source = labels[0]
                    }
            );
        }

        /// <summary>
        /// Gets the header of a column.
        /// </summary>
        private DataGridColumnHeader GetHeader(DataGridColumn column, DependencyObject reference) {
            // Depth-first search through the visual tree starting at reference. It returns the
            // first header whose Column equals the given column, or null once every branch is
            // searched.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(reference); i++) {
                var child = VisualTreeHelper.GetChild(reference, i);
                if (child is DataGridColumnHeader childChild && Equals(childChild.Column, column))
                    return childChild;
                var columnHeader = GetHeader(column, child);
                if (columnHeader != null)
                    return columnHeader;
            }
            return null;
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e) {
            base.OnPreviewKeyUp(e);
            if (keys.Contains(e.Key))
                keys.Remove(e.Key);
        }

        protected virtual void DataGridGotFocus(object sender, RoutedEventArgs e) {
            if (ViewModel != null && ViewModel.SettingViewModel.ActionMode.Value == ActionModeType.Keyboard) {
                var selectAll = false;
                // Shift with Down or Shift with Up both set the same flag, so either direction
                // triggers the command.
                if ((keys.Contains(Key.LeftShift) || keys.Contains(Key.RightShift)) && keys.Contains(Key.Down))
                    selectAll = true;
                if ((keys.Contains(Key.LeftShift) || keys.Contains(Key.RightShift)) && keys.Contains(Key.Up))
                    selectAll = true;
                if (selectAll) {
                    var labels = GetCell(Items.IndexOf(CurrentItem), CurrentCell.Column.DisplayIndex).GetChildOfTypes<Label>();
                    if (labels == null || labels.Count < 1)
                        return;
                    var command = new ChangeOptionCommand(ViewModel);
                    // The command receives the grid, the first label's Tag and the current row
                    // item, in that order.
                    command.Execute(new object[] { this, labels[0].Tag, CurrentCell.Item });
                }
            }
        }
    }
}
