/*
 * Code-behind for a dialog with a data grid of audio files, whose view model must implement
 * IAudioFileCollectionViewModel. Hovering over an editable cell puts it into edit mode. Dragging
 * files over the file-name column shows a horizontal marker line that snaps to row borders, and
 * records in InsertOffset whether the marker snapped below the hovered row. CanDrop is set by the
 * drag-enter handlers and read when drag feedback is given.
 */
using Microsoft.Win32;
using Quaneno.Audio.Gui;
using Quaneno.QCode.Wpf.ViewModel.VoiceFile;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.View.VoiceFile
{
    /// <summary>
    /// NX1QCodeFileWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class NX1QCodeFileWindow : Window
    {
        private bool CanDrop { get; set; }=true;


        public NX1QCodeFileWindow()
        {
            InitializeComponent();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var model = DataContext as IAudioFileCollectionViewModel;

            // The view model raises ScrollToView to bring the selected row into view; a
            // DataContext without that interface makes model null here.
            model.ScrollToView += () => { dataGrid.ScrollIntoView(dataGrid.SelectedItem); };
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }



        private void DataGridCell_MouseEnter(object sender, MouseEventArgs e)
        {
            var cell = sender as DataGridCell;
            // Only editable, focusable cells enter edit mode on hover; leaving always ends
            // editing.
            if (cell!=null&& !cell.IsReadOnly && cell.Focusable)
                cell.IsEditing = true;
        }
        private void DataGridCell_MouseLeave(object sender, MouseEventArgs e)
        {
            var cell = sender as DataGridCell;
            if (cell != null)
                cell.IsEditing = false;
        }

        private void ClearFocus()
        {
            // Keyboard focus is cleared only when a cell holds it, so focus on other controls is
            // kept.
            if (FocusManager.GetFocusedElement(this) is DataGridCell)
            {
                Keyboard.ClearFocus();
            }
        }
        private void DataGrid_Drop(object sender, DragEventArgs e)
        {
            if (FocusManager.GetFocusedElement(this) != null)
            {
                ClearFocus();
            }
        }

        private void HeaderOnDragEnter(object sender, DragEventArgs e)
        {
            // Data without files over the header turns off CanDrop, so FileName_GiveFeedback shows
            // the "No" cursor.
            CanDrop = e.Data.GetDataPresent(DataFormats.FileDrop);
        }
        private void MarkingLine_DragEnter(object sender, DragEventArgs e)
        {
            MarkingLine.Visibility = Visibility.Hidden;
        }

        private void FileName_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (!CanDrop)
            {
                Mouse.SetCursor(Cursors.No);
                e.Handled = true;
            }
        }
        private void FileName_DragOver(object sender, DragEventArgs e)
        {
            if (MarkingLine.Visibility == Visibility.Visible)
            {
                MarkingLine.Y1 = MarkingLine.Y2 = GetY(e.GetPosition(dataGrid));
            }
        }
        private void FileName_Drop(object sender, DragEventArgs e)
        {
            MarkingLine.Visibility = Visibility.Hidden;
            if (FocusManager.GetFocusedElement(this) != null)
            {
                ClearFocus();
            }
        }
        private void FileName_DragEnter(object sender, DragEventArgs e)
        {            
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // The line spans the second column, inset 2 from its left edge: with widths 50 and
                // 200 it runs from 52 to 250.
                MarkingLine.X1 = dataGrid.Columns[0].ActualWidth + 2;
                MarkingLine.X2 = MarkingLine.X1 + dataGrid.Columns[1].ActualWidth - 2;
                MarkingLine.Y1 = MarkingLine.Y2 = GetY(e.GetPosition(dataGrid));
                MarkingLine.Visibility = Visibility.Visible;
            }
            // Every entry into the file-name column allows dropping again, whatever the data is.
            CanDrop = true;
        }
        private void FileName_DragLeave(object sender, DragEventArgs e)
        {
            MarkingLine.Visibility = Visibility.Hidden;
        }



        /// <summary>
        /// 挿入位置を一行ずらすか
        /// </summary>
        public int InsertOffset
        {
            get { return (int)GetValue(InsertOffsetProperty); }
            set { SetValue(InsertOffsetProperty, value); }
        }

        public static readonly DependencyProperty InsertOffsetProperty =
            DependencyProperty.Register("InsertOffset", typeof(int), typeof(NX1QCodeFileWindow), new PropertyMetadata(0));

        private double GetY(Point p)
        {
            // Rows are measured after an offset of 40 and rounded to the nearest border. With
            // RowHeight 20 and Y 75: raw 1.75, borderline 2, InsertOffset 1, result 80; with Y 62:
            // raw 1.1, borderline 1, InsertOffset 0, result 60.
            var raw = (p.Y - 40)/ dataGrid.RowHeight;
            var borderline = (int)(raw + 0.5);
            InsertOffset = borderline - (int)raw;
            return borderline * dataGrid.RowHeight + 40;
        }
    }
}
