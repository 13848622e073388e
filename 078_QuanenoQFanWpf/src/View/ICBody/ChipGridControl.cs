using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Quaneno.QFan.Wpf.ViewModel.ICBody;

namespace Quaneno.QFan.Wpf.View.ICBody
{
    /// <summary>
    /// The chips of one series (a ChipList) in a table with a column for each of their values;
    /// the chip clicked is the selected one.
    /// </summary>
    public class ChipGridControl : UserControl
    {
        private readonly DataGrid grid = new DataGrid
        {
            AutoGenerateColumns = true,
            IsReadOnly = true,
            SelectionMode = DataGridSelectionMode.Single,
        };

        public ChipGridControl()
        {
            grid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding());
            grid.SelectionChanged += (s, e) =>
            {
                foreach (var chip in grid.Items.OfType<ChipViewModel>())
                {
                    chip.IsSelected = chip == grid.SelectedItem;
                }
            };
            DataContextChanged += (s, e) => grid.SelectedItem = (DataContext as ChipList)?.SelectedItem;
            Content = grid;
        }

        /// <summary>
        /// Brings the selected chip into view.
        /// </summary>
        public void ScrollToView()
        {
            var selected = (DataContext as ChipList)?.SelectedItem;
            if (selected != null)
            {
                grid.SelectedItem = selected;
                grid.ScrollIntoView(selected);
            }
        }
    }

    public class NY4GridControl : ChipGridControl
    {
    }

    public class NY5GridControl : ChipGridControl
    {
    }

    public class NY8GridControl : ChipGridControl
    {
    }

    public class NX1GridControl : ChipGridControl
    {
    }

    public class NX1EFGridControl : ChipGridControl
    {
    }
}
