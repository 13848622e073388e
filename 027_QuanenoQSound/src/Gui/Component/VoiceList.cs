/*
 * Shows a project's sections as a read-only, one-row-per-section grid: number, type, the section's
 * own length in milliseconds, and the length of the section paired with it. LoadData rebuilds
 * every row through AddItem and CreateItem, and CreateItem adds to the public split and repeat
 * time totals as it formats each row. The row under the pointer is recorded in DropDownIndex
 * during a drag. Rows can be dragged between the split and final columns, and OnDragOver decides
 * which of those drops are accepted.
 */
namespace Quaneno.QSound.Gui.Component
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Nyw;
    using Quaneno.Audio.Wave;
    using WaveFormat = NAudio.Wave.WaveFormat;
    using Core;
    using Service;

    internal class VoiceList : DataGridView
    {
        private const string COLUMNNAME_1 = "No.";
        private const string COLUMNNAME_2 = "Type";
        private const string COLUMNNAME_3 = "Split WAV";
        private const string COLUMNNAME_4 = "Final WAV";
        /// <summary>
        /// Column order in AddRange must stay in step with ColumnType, because cells and hit-test
        /// columns are read by those enum values.
        /// </summary>
        private readonly DataGridViewTextBoxColumn colunm1 = new DataGridViewTextBoxColumn();
        private readonly DataGridViewTextBoxColumn colunm2 = new DataGridViewTextBoxColumn();

        private readonly DataGridViewTextBoxColumn colunm3 = new DataGridViewTextBoxColumn();

        private readonly DataGridViewTextBoxColumn colunm4 = new DataGridViewTextBoxColumn();

        /// <summary>
        /// Millisecond totals for mute and voice sections: LoadData zeroes them and CreateItem adds
        /// to them row by row, so they hold only what the last load produced.
        /// </summary>
        public double muteTime_repeat;
        public double muteTime_split;

        /// <summary>
        /// Voice names already counted into voiceTime_repeat, so a replacement section reused on
        /// several rows adds its time only once.
        /// </summary>
        private List<string> names = new List<string>();

        public double voiceTime_repeat;
        public double voiceTime_split;

        /// <summary>
        /// Set once a drag has started, so mouse moves that follow do not start another drag;
        /// OnMouseDown clears it.
        /// </summary>
        private bool doDragDrop;

        /// <summary>
        /// Row under the pointer at the last drag-over event, or -1 when the pointer is not over a
        /// row.
        /// </summary>
        public int DropDownIndex { get; private set; } = -1;

        public VoiceList()
        {
            this.initialize();
        }

        private void initialize()
        {
            this.SuspendLayout();

            this.colunm1.Width = 40;
            this.colunm1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colunm1.HeaderText = COLUMNNAME_1;
            this.colunm1.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colunm1.Resizable = DataGridViewTriState.False;

            this.colunm2.Width = 50;
            this.colunm2.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colunm2.HeaderText = COLUMNNAME_2;
            this.colunm2.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colunm2.Resizable = DataGridViewTriState.False;

            this.colunm3.HeaderText = COLUMNNAME_3;
            this.colunm3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colunm3.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colunm3.Resizable = DataGridViewTriState.True;

            this.colunm4.HeaderText = COLUMNNAME_4;
            this.colunm4.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colunm4.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colunm4.Resizable = DataGridViewTriState.True;

            this.BorderStyle = BorderStyle.None;

            this.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

            this.AllowUserToAddRows = false;
            this.AllowUserToDeleteRows = false;
            this.AllowDrop = true;
            this.Font = PropertyService.RegularFont;
            this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.RowHeadersVisible = false;
            // Cell index 0 to 3 follows this order, which ColumnType and the CreateCells call both
            // rely on.
            this.Columns.AddRange(this.colunm1, this.colunm2, this.colunm3, this.colunm4);
            this.Location = new Point(0, 0);
            this.MultiSelect = false;
            this.Name = "lstValue";
            this.Size = new Size(300, 300);
            this.Dock = DockStyle.Fill;
            this.TabIndex = 0;
            this.TabStop = false;
            this.BackgroundColor = Color.White;
            this.ResumeLayout();
        }

        /// <summary>
        /// Rebuilds all rows from section and segment, keeping the scroll position and selection
        /// the user had before.
        /// </summary>
        public void LoadData(SectionCollection section, SegmentCollection segment, WaveFormat format)
        {
            // Captured before Rows.Clear, which would otherwise reset both.
            var limit = this.FirstDisplayedScrollingRowIndex;
            var selected = this.SelectedIndex;
            this.muteTime_split = 0;
            this.voiceTime_split = 0;
            this.muteTime_repeat = 0;
            this.voiceTime_repeat = 0;
            this.names = new List<string>();

            // Totals and names are already reset at this point, so with no current item the totals
            // read zero while the old rows stay on screen.
            if (ProjectService.CurrentItem == null)
                return;

            this.SuspendLayout();

            this.Rows.Clear();

            // Each row pairs section[index] with the section whose index is segment[index];
            // because the rows were just cleared, AddItem appends every one.
            for (var index = 0; index < section.Count; index++)
                this.AddItem(index, section[index], section[segment[index]], format);

            while (this.RowCount > section.Count) this.Rows.RemoveAt(this.RowCount - 1);

            // The old scroll row is restored only if it still exists; with fewer rows the grid
            // keeps its default position.
            if (limit > -1 && limit < this.RowCount) this.FirstDisplayedScrollingRowIndex = limit;

            this.SetSelectIndex(selected);
            this.ResumeLayout();
        }

        /// <summary>
        /// Negative indexes pass this check but are dropped by the range test in the array
        /// overload, which still clears the selection.
        /// </summary>
        public void SetSelectIndex(int index)
        {
            if (this.RowCount > index) this.SetSelectIndex(new[] {index});
        }

        public void SetSelectIndex(int[] indexs)
        {
            if (indexs == null)
                return;

            this.SuspendLayout();

            this.ClearSelection();
            foreach (int i in indexs)
            {
                // Out-of-range entries are skipped silently rather than raising.
                if (i > -1 && i < this.RowCount)
                {
                    this.Rows[i].Selected = true;
                }
            }

            this.ResumeLayout();
        }

        /// <summary>
        /// Row numbers shown are 1-based, so index 0 displays "1".
        /// </summary>
        public void AddItem(int index, Section original, Section replace, WaveFormat format)
        {
            var row = this.CreateItem(original, replace, format);
            row.Cells[0].Value = index + 1;
            // An existing row at index is swapped for the new one; an index at or past RowCount
            // appends at the end rather than at that position.
            if (this.RowCount > index)
            {
                this.Rows.RemoveAt(index);
                this.Rows.Insert(index, row);
            }
            else
                this.Rows.Add(row);

            this.ClearSelection();
        }

        public void Delete()
        {
            this.SuspendLayout();
            // Each removal shrinks SelectedRows, so the loop runs once per originally selected row
            // and always removes the current first entry.
            for (var index = this.SelectedRows.Count - 1; index >= 0; index--)
            {
                this.Rows.Remove(this.SelectedRows[0]);
            }

            this.ResumeLayout();
        }

        public void Clear()
        {
            this.Rows.Clear();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && !this.doDragDrop)
            {
                var item = this.HitTest(e.X, e.Y);
                // Drags start only from a real row in the split or final column; the No. and Type
                // columns do not start a drag.
                if (item.RowIndex >= 0 && item.ColumnIndex > (int) ColumnType.Type)
                {
                    this.DoDragDrop(item, DragDropEffects.All);
                    // The flag is set after DoDragDrop returns, so it guards against the remaining
                    // moves until the next mouse-down.
                    this.doDragDrop = true;
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            var node = (HitTestInfo) drgevent.Data.GetData(typeof(HitTestInfo));
            var mp = this.PointToClient(new Point(drgevent.X, drgevent.Y));

            var row = this.HitTest(mp.X, mp.Y);
            // HitTest needs client coordinates, while drag events report screen coordinates, hence
            // the conversion above.
            this.DropDownIndex = row.RowIndex;
            // Hovering the column header area scrolls the grid up one row per event, until the
            // first row is shown.
            if (row.RowIndex == -1 && row.ColumnIndex > -1)
            {
                if (this.FirstDisplayedScrollingRowIndex - 1 > -1)
                    this.FirstDisplayedScrollingRowIndex--;
            }
            else
            {
                // DisplayedRowCount(false) excludes a partly shown last row, so hovering that row
                // scrolls down by one.
                if (row.RowIndex >= this.DisplayedRowCount(false) + this.FirstDisplayedScrollingRowIndex)
                    this.FirstDisplayedScrollingRowIndex++;
            }

            // Split to final is accepted only when the add-replace command reports itself valid;
            // final to split is always a move; every other combination, including a missing drag
            // payload, is refused.
            if (node != null && node.ColumnIndex == (int)ColumnType.FileSplit && row.ColumnIndex == (int)ColumnType.FileRepeat)
            {
                drgevent.Effect = new Command.MenuCommand_AddReplace().Valid() ? DragDropEffects.All : DragDropEffects.None;
            }
            else if (node != null && node.ColumnIndex == (int)ColumnType.FileRepeat && row.ColumnIndex == (int)ColumnType.FileSplit)
            {
                drgevent.Effect = DragDropEffects.Move;
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }

            base.OnDragOver(drgevent);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Clearing here lets the next left-button drag start a new drag.
            this.doDragDrop = false;
            base.OnMouseDown(e);
        }

        private DataGridViewRow CreateItem(Section original, Section replace, WaveFormat format)
        {
            var row = new DataGridViewRow();
            // Sample counts become milliseconds: 1000 samples at 44100 Hz give about 22.68 ms.
            var timeSplit = original.Length * 1000.0 / format.SampleRate;
            var timeRepeat = replace.Length * 1000.0 / format.SampleRate;

            // Adding 0.5 before the cast rounds to the nearest millisecond, so 22.68 becomes 23.
            int timeSplitMs = (int)(timeSplit + 0.5);
            int timeRepeatMs = (int)(timeRepeat + 0.5);
            string splitStr;
            string repeatStr;
            var color = Color.Black;
            if (original.SectionType == SectionType.Voice)
            {
                this.voiceTime_split += timeSplit;
                splitStr = original.SectionName + "(" + string.Format(String.Format("{0:N0}", timeSplitMs), timeSplitMs) + "ms)";
            }
            else
            {
                this.muteTime_split += timeSplit;
                splitStr = String.Format("{0:N0}", timeSplitMs) + "ms";
                // Non-voice rows are drawn in blue to set them apart from voice rows.
                color = Color.Blue;
            }

            if (replace.SectionType == SectionType.Voice)
            {
                // The name check keeps a repeated replacement from being counted again, while mute
                // time is added for every row.
                if (!this.names.Contains(replace.SectionName))
                {
                    this.names.Add(replace.SectionName);
                    this.voiceTime_repeat += timeRepeat;
                }

                repeatStr = replace.SectionName + "(" + string.Format(String.Format("{0:N0}", timeRepeatMs), timeRepeatMs) + "ms)";
            }
            else
            {
                this.muteTime_repeat += timeRepeat;
                repeatStr = string.Format(String.Format("{0:N0}", timeRepeatMs), timeRepeatMs) + "ms";
            }

            // The first cell is left empty because AddItem fills in the row number afterwards.
            row.CreateCells(this, string.Empty, original.SectionType, splitStr, repeatStr);
            row.ReadOnly = true;
            row.DefaultCellStyle.ForeColor = color;
            row.Resizable = DataGridViewTriState.False;
            // The final-column text is bold when the row's replacement is a different object from
            // its own section.
            if (!ReferenceEquals(original, replace)) row.Cells[(int) ColumnType.FileRepeat].Style.Font = PropertyService.BoldFont;
            return row;
        }

        public int[] SelectedIndex
        {
            // Indexes of the selected rows in grid order; the array is empty when nothing is
            // selected.
            get { return this.SelectedRows.Cast<DataGridViewRow>().Select(row => row.Index).ToArray(); }
        }

        /// <summary>
        /// Cell positions of the four columns, matching the order they are added in initialize.
        /// </summary>
        public enum ColumnType
        {
            No = 0,
            Type = 1,
            FileSplit = 2,
            FileRepeat = 3
        }
    }
}
