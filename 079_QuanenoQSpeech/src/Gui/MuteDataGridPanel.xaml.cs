using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Grid of the mute sections: committing an emptied section (mute 0) unlinks the steps that use
    /// it, and Shift with Up or Down steps the play speed of the focused section.
    /// </summary>
    public partial class MuteDataGridPanel : NY3DataGrid, IMuteDataGrid
    {
        public int MuteLength { get; private set; }

        public MuteDataGridPanel()
        {
            InitializeComponent();
            ColumnHeaderHeight = 24;
            RowHeight = 24;
            DataContextChanged += DataContext_Changed;
        }

        protected override void OnSpecialCellEditEnding(DataGridEditAction editAction, object config)
        {
            if (editAction != DataGridEditAction.Commit)
            {
                return;
            }
            // A mute of 0 marks a section as emptied; every step of the project in Tag that uses
            // it by label loses its section.
            if (ItemsSource is ObservableCollection<NY3Section> sections && Tag is QSpeechProject project)
            {
                var removeTargetSteps = from section in sections
                                        where section.Mute.Value == 0
                                        from table in project.Sentences.Items
                                        from step in table.Value.Where(step => step.Section.Value != null && step.Section.Value.Label == section.Label)
                                        select step;
                foreach (var step in removeTargetSteps.ToList())
                {
                    step.Section.Value = null;
                }
            }
        }

        protected override void OnCanExecuteBeginEdit(CanExecuteRoutedEventArgs e)
        {
            base.OnCanExecuteBeginEdit(e);
            // The last row's mute before the edit, for the commit to compare with.
            if (ItemsSource is ObservableCollection<NY3Section> sections && sections.Count > 0)
            {
                MuteLength = sections[sections.Count - 1].Mute.Value;
            }
        }

        protected override void DataGridGotFocus(object sender, RoutedEventArgs e)
        {
            if (keys.Contains(Key.LeftShift) || keys.Contains(Key.RightShift))
            {
                if (keys.Contains(Key.Down)) { OnPreviewKeyChange(false, sender, e); return; }
                if (keys.Contains(Key.Up)) { OnPreviewKeyChange(true, sender, e); return; }
            }
            if (!(e.OriginalSource is DataGridCell cell))
            {
                return;
            }
            // Only columns with a header are editable.
            if (cell.Column.Header != null)
                ((DataGrid)sender).BeginEdit(e);
            else
                CancelEdit();
        }

        /// <summary>
        /// Up takes the previous play speed of the list, Down the next one; nothing changes at
        /// either end.
        /// </summary>
        protected override void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e)
        {
            CancelEdit();
            var grid = (DataGrid)sender;
            var header = ((DataGridCell)e.OriginalSource).Column.Header;
            if (grid.DataContext == null || header == null || (ColumnType)header != ColumnType.PlaySpeed)
            {
                return;
            }
            if (!(grid.SelectedCells[0].Item is NY3Section section))
            {
                return;
            }
            var speeds = section.PlaySpeed.List.Select(pair => pair.Key).ToList();
            if (up_down)
            {
                speeds.Reverse();
            }
            var index = speeds.IndexOf(section.PlaySpeed.Value);
            if (index >= 0 && index + 1 < speeds.Count)
            {
                section.PlaySpeed.Value = speeds[index + 1];
            }
        }
    }
}
