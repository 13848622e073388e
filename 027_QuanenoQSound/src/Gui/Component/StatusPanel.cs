/*
 * A read-only grid of three rows and four columns that sums up times. Its rows are the original,
 * split and final WAV, and its columns are type, voice time, mute time and saving time. The
 * constructor builds the columns before adding the rows, because each row's cells are created from
 * the grid's columns. LoadData takes millisecond values and writes them as seconds into fixed cell
 * positions.
 */
using System.Drawing;
using System.Windows.Forms;
using Quaneno.QSound.Service;
using System;

namespace Quaneno.QSound.Gui.Component
{
    internal class StatusPanel : DataGridView
    {
        /// <summary>
        /// The member order matches the order in which columns are added, so each member's numeric
        /// value equals its column index.
        /// </summary>
        public enum ColumnType
        {
            Type,
            VoiceTime,
            MuteTime,
            SavingTime
        }

        /// <summary>
        /// The member order matches the row order added in initializeRow.
        /// </summary>
        public enum RowType
        {
            Original,
            Split,
            Final
        }
        private const string COLUMNNAME_1 = "Type";
        private const string COLUMNNAME_2 = "Voice Time";
        private const string COLUMNNAME_3 = "Mute Time";
        private const string COLUMNNAME_4 = "Saving Time";
        private const string ORIGINAL = "Original WAV";
        private const string SPLIT = "Split WAV";
        private const string FINAL = "Final WAV";
        public StatusPanel()
        {
            initialize();
            initializeRow();
        }

        private void initialize()
        {
            SuspendLayout();

            // The column fields are declared further down, but their initializers run before the
            // constructor body, so they already exist here.
            colunm1.Width = 100;
            colunm1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colunm1.HeaderText = COLUMNNAME_1;
            colunm1.SortMode = DataGridViewColumnSortMode.NotSortable;
            colunm1.Resizable = DataGridViewTriState.False;

            colunm2.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colunm2.HeaderText = COLUMNNAME_2;
            colunm2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colunm2.SortMode = DataGridViewColumnSortMode.NotSortable;
            colunm2.Resizable = DataGridViewTriState.False;

            colunm3.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colunm3.HeaderText = COLUMNNAME_3;
            colunm3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colunm3.SortMode = DataGridViewColumnSortMode.NotSortable;
            colunm3.Resizable = DataGridViewTriState.True;


            colunm4.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colunm4.HeaderText = COLUMNNAME_4;
            colunm4.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colunm4.SortMode = DataGridViewColumnSortMode.NotSortable;
            colunm4.Resizable = DataGridViewTriState.True;

            BorderStyle = BorderStyle.None;
            ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            Font = PropertyService.RegularFont;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            RowHeadersVisible = false;
            Columns.AddRange(
                            new DataGridViewColumn[]{
                colunm1,
                colunm2,
                colunm3,
                colunm4,
                              });
            Location = new Point(0, 0);
            MultiSelect = false;
            Dock = DockStyle.Bottom;
            Name = "lstValue";
            Size = new Size(400, 95);
            TabIndex = 0;
            TabStop = false;
            BackgroundColor = Color.White;
            ResumeLayout();
        }

        private void initializeRow()
        {
            SuspendLayout();
            Rows.Add(CreateItem(ORIGINAL));
            Rows.Add(CreateItem(SPLIT));
            Rows.Add(CreateItem(FINAL));
            ResumeLayout();
        }

        /// <summary>
        /// CreateCells makes one cell per existing column and fills cells from the given values in
        /// order, so only the Type cell gets the name; the others stay empty until LoadData.
        /// </summary>
        private DataGridViewRow CreateItem(string name)
        {
            var row = new DataGridViewRow();
            row.CreateCells(this, name);
            row.ReadOnly = true;
            row.Resizable = DataGridViewTriState.False;
            return row;
        }

        private readonly DataGridViewTextBoxColumn colunm1 = new DataGridViewTextBoxColumn();
        private readonly DataGridViewTextBoxColumn colunm2 = new DataGridViewTextBoxColumn();
        private readonly DataGridViewTextBoxColumn colunm3 = new DataGridViewTextBoxColumn();
        private readonly DataGridViewTextBoxColumn colunm4 = new DataGridViewTextBoxColumn();

        /// <summary>
        /// Cells are addressed by row and column index, so the layout built above must not be
        /// reordered. Original shows voiceTime. Split shows splitTime, with muteTime in both the
        /// Mute and Saving columns. Final shows finalTime, muteTime, and a saving equal to mute
        /// plus split minus final.
        /// </summary>
        public void LoadData(int voiceTime, int splitTime, int muteTime, int finalTime)
        {
            SuspendLayout();
            //原始
            Rows[0].Cells[1].Value = string.Format("{0}s", voiceTime / 1000f);                    //Wav Lenth

            //分割
            Rows[1].Cells[1].Value = string.Format("{0}s", splitTime / 1000f);                    //WavSplit Time
            Rows[1].Cells[3].Value = string.Format("{0}s", muteTime / 1000f);                     //Split冗余静音延时
            //完成
            Rows[2].Cells[2].Value = string.Format("{0}s", muteTime / 1000f);                     //Final冗余静音延时
            Rows[2].Cells[1].Value = string.Format("{0}s", finalTime / 1000f);                    //Final Time
            Rows[1].Cells[2].Value = string.Format("{0}s", muteTime / 1000f);
            // Example: muteTime 500, splitTime 3000 and finalTime 2500 give (500 + 3000 - 2500) /
            // 1000 = 1, shown as "1s". A non-whole result such as 1500 shows as "1.5s", using the
            // current culture's decimal separator.
            Rows[2].Cells[3].Value = string.Format("{0}s", (muteTime + splitTime - finalTime) / 1000f);
            ResumeLayout();
        }
    }
}
