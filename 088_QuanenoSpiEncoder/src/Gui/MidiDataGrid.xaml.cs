/*
 * Provides a data grid of MIDI items that mirrors its selection into a bindable list and starts
 * combo-box cell editing on a single click, as the LED strip grid does. A single left press over a
 * row, while items are selected, starts a copy drag of the selected items. The drag is refused
 * while a combo editor is active, when the project's Sentences option is disabled, or when the
 * pointer is over a scrollbar.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;

namespace Quaneno.SpiEncoder.Gui;

public partial class MidiDataGrid : absDataGrid
{
	public static readonly DependencyProperty SelectedItemsListProperty = DependencyProperty.Register(nameof(global::Quaneno.SpiEncoder.Gui.MidiDataGrid.SelectedItemsList), typeof(IList), typeof(Quaneno.SpiEncoder.Gui.MidiDataGrid), new PropertyMetadata(null));

	/// <summary>
	/// Static, so it is shared among all MidiDataGrid instances; it is cleared when cell editing
	/// ends, which reopens fast editing and dragging.
	/// </summary>
	private static ComboBox? _editComboBox;

	public IList SelectedItemsList
	{
		get
		{
			return (IList)GetValue(global::Quaneno.SpiEncoder.Gui.MidiDataGrid.SelectedItemsListProperty);
		}
		set
		{
			SetValue(global::Quaneno.SpiEncoder.Gui.MidiDataGrid.SelectedItemsListProperty, value);
		}
	}

	public MidiDataGrid()
	{
		InitializeComponent();
		SelectionChanged += delegate
		{
			SelectedItemsList = SelectedItems;
		};
	}

	private void DataGridCellPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
	{
		if (sender is DataGridCell cell)
		{
			GridColumnFastEdit(cell, args);
		}
	}

	private void GridColumnFastEdit(DataGridCell? cell, RoutedEventArgs e)
        {
            if (cell != null && !cell.IsReadOnly && (_editComboBox == null || !_editComboBox.IsDropDownOpen))
        {
			if (!cell.IsFocused)
            {
                cell.Focus();
            }

			SelectedItems.Clear();
			if (DependencyFactory.GetFirstChildOfTypes<DataGridRow>(cell) is DataGridRow dataGridRow && !dataGridRow.IsSelected)
            {
                dataGridRow.IsSelected = !dataGridRow.IsSelected;
            }

			if (cell.Content is ContentPresenter && cell.Column != null && DependencyFactory.GetFirstChildOfTypes<TextBlock>(cell) is var textBlock && !cell.IsEditing && (textBlock == null || textBlock.Visibility == Visibility.Visible))
            {
				BeginEdit(e);
				_editComboBox?.Focus();
			}
		}
	}

	protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
	{
		base.OnCellEditEnding(e);
			_editComboBox = null;
	}

	protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
	{
			base.OnPreviewMouseDown(e);
		try
		{
			ViewModel? viewModel = base.DataContext as ViewModel;
			// Only a plain single left press qualifies, with at least one selected item, a
			// ViewModel data context and the Sentences option enabled.
			if (_editComboBox != null || e.ChangedButton != MouseButton.Left || e.ButtonState != MouseButtonState.Pressed || e.ClickCount != 1 || SelectedItems.Count <= 0 || viewModel == null || !((BaseOption<ItemType>)viewModel.Project.Sentences).Enabled)
			{
				return;
			}

			// A press on any scrollbar inside the grid is left to the scrollbar instead of
			// becoming a drag.
			List<ScrollBar>? childOfTypes = DependencyFactory.GetChildOfTypes<ScrollBar>(this);
			if (childOfTypes != null)
			{
				if (childOfTypes.Any((ScrollBar scrollBar) => scrollBar.IsMouseOver))
				{
					return;
				}
			}
			bool flag = false;
			// Rows are tested through their generated containers; rows without a container give
			// null and are skipped.
			for (int i = 0; i < Items.Count; i++)
			{
				if (ItemContainerGenerator.ContainerFromIndex(i) is DataGridRow dataGridRow && dataGridRow.IsMouseOver)
				{
					flag = true;
					break;
				}
			}
			if (flag)
			{
				// The live SelectedItems collection is passed as the drag data, and DoDragDrop
				// blocks until the drop finishes.
				DragDrop.DoDragDrop(this, SelectedItems, DragDropEffects.Copy);
			}
		}
		catch
		{
		}
	}
}
