/*
 * Code-behind for a window with a file-list grid and file drag-and-drop. A cell is put into edit
 * mode when the pointer enters it and taken out when the pointer leaves, and keyboard focus is
 * cleared from a focused cell after a drop. While file data is dragged over the file-name area, a
 * marking line is snapped to the row boundary nearest the pointer, and InsertOffset records
 * whether that boundary lies below or above the row under the pointer. After the window source is
 * initialized, the view model's ScrollToView event scrolls the selected item into view.
 */
using Quaneno.Gui;
using Quaneno.QCode.Utils;
using Quaneno.QCode.Wpf.View.TouchKey;
using Quaneno.QCode.Wpf.ViewModel.VoiceFile;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.View.VoiceFile
{
	/// <summary>
	/// NY7QCodeFileWindow.xaml 的互動邏輯
	/// </summary>
	public partial class NY7QCodeFileWindow : Window
	{
		/// <summary>
		/// CanDrop is false only while a drag without file-drop data has entered the header, and
		/// GiveFeedback then shows the No cursor.
		/// </summary>
		private bool CanDrop { get; set; } = true;
		public NY7QCodeFileWindow()
		{
			InitializeComponent();
		}



		/// <summary>
		/// DataContext must already hold the view model when the window source initializes.
		/// </summary>
		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			(DataContext as IAudioFileCollectionViewModel).ScrollToView += () =>
			{
				dataGrid.ScrollIntoView(dataGrid.SelectedItem);
			};
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

		private void DataGridCell_MouseEnter(object sender, MouseEventArgs e)
		{
			// Only cells that are editable and focusable are switched into edit mode on hover.
			if (sender is DataGridCell cell && !cell.IsReadOnly && cell.Focusable)
			{
				cell.IsEditing = true;
			}
		}

		private void DataGridCell_MouseLeave(object sender, MouseEventArgs e)
		{
			if (sender is DataGridCell cell)
			{
				cell.IsEditing = false;
			}
		}

		void ClearFocus()
		{
			// Focus is cleared only when a grid cell holds it, so focus in any other control is
			// left alone.
			IInputElement cell = FocusManager.GetFocusedElement(this);
			if (cell is DataGridCell)
			{
				Keyboard.ClearFocus();
			}
		}

		private void DataGrid_Drop(object sender, DragEventArgs e)
		{
			if (FocusManager.GetFocusedElement(this)!=null)
			{
				ClearFocus();
			}
		}

		private void HeaderOnDragEnter(object sender, DragEventArgs e)
		{
			CanDrop = e.Data.GetDataPresent(DataFormats.FileDrop);
		}
		public static readonly DependencyProperty InsertOffsetProperty =
			DependencyProperty.Register(nameof(InsertOffset), typeof(int), typeof(NY7QCodeFileWindow), new PropertyMetadata(0));
		public int InsertOffset
		{
			get => (int)GetValue(InsertOffsetProperty);
			set => SetValue(InsertOffsetProperty, value);
		}
		/// <summary>
		/// Rounds the pointer to the nearest row boundary. With a RowHeight of 20, y=75 gives
		/// tempRow 1.75, row 2, InsertOffset 1 and a result of 80; y=65 gives 1.25, row 1,
		/// InsertOffset 0 and a result of 60.
		/// </summary>
		private double GetY(Point p) {
			double tempRow = (p.Y - 40/*DataGrid Header Height*/) / dataGrid.RowHeight;
			int row = (int)(tempRow + 0.5);
			InsertOffset = row - (int)tempRow;
			return row * dataGrid.RowHeight + 40;
		}
		//快閃線
		private void MarkingLine_DragEnter(object sender, DragEventArgs e)
		{
			// Entering the line itself hides it.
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
			// The line moves only while it is visible, which means FileName_DragEnter found file
			// data.
			if (MarkingLine.Visibility == Visibility.Visible)
			{
				//取得拖曳位置點及最末位置
				MarkingLine.Y1 = MarkingLine.Y2 =
				GetY(e.GetPosition(dataGrid));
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
			// The line spans the second column, from just right of the first column to just inside
			// the second column's right edge.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				//設置資料文件描繪起始位置文件欄位X
				MarkingLine.X1 = dataGrid.Columns[0].ActualWidth + 2;
				//設置資料文件描繪最終位置位置X
				MarkingLine.X2 = MarkingLine.X1 + dataGrid.Columns[1].ActualWidth - 2;
				//設置資料文件描繪起始位置位置Y及最末端
				MarkingLine.Y1 = MarkingLine.Y2 = 
				GetY(e.GetPosition(dataGrid));
				//設置Line可見
				MarkingLine.Visibility = Visibility.Visible;
			}
			// CanDrop is reset on every entry into the file-name area, whatever the dragged data
			// is.
			CanDrop = true;
		}

		private void FileName_DragLeave(object sender, DragEventArgs e)
		{
			// The line is hidden whenever the drag leaves the file-name area.
			MarkingLine.Visibility = Visibility.Hidden;
		}
	}
}
