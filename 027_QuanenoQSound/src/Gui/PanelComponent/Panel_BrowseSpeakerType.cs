/*
 * Lists the available speaker types in a read-only grid and reports which row is selected. On
 * load, the grid gets one row per entry of ImproveSoundService.Speakers. It then selects the row
 * whose position equals the integer value of the current SpeakerType. Each row carries both
 * English and Chinese text, and the two buttons only switch which pair of columns is visible.
 * Excute changes nothing and reports success, so callers read the choice through CurrentIndex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.Audio.Encode;
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.PanelComponent
{
    internal class Panel_BrowseSpeakerType : AbstractSettingPanel
    {
        /// <summary>
        /// Zero-based position of the selected row, or -1 when no row is selected.
        /// </summary>
        public Int32 CurrentIndex
        {
            get
            {
                return this.list.SelectedRowIndex;
            }
        }

        private readonly SpeakerTypeList list = new SpeakerTypeList();

        /// <summary>
        /// The buttons sit on the top 30 pixels, and the grid starts at y = 30 below them.
        /// </summary>
        private readonly ProcessButton btn_En = new ProcessButton() { Text = "En" };
        private readonly ProcessButton btn_Ch = new ProcessButton() { Text = "中" };

        public Panel_BrowseSpeakerType()
        {
            this.SuspendLayout();
            this.btn_En.Location = new Point(5, 0);
            this.btn_En.Width = 30;
            this.btn_En.Click += btn_En_Click;

            this.btn_Ch.Location = new Point(40, 0);
            this.btn_Ch.Width = 30;
            this.btn_Ch.Click += btn_Ch_Click;

            this.Controls.AddRange(new Control[] { this.list, btn_En, btn_Ch});
            this.Size = new Size(512, 253);
            this.ResumeLayout();
        }

        private void btn_Ch_Click(object sender, EventArgs e)
        {
            list.Mode = SpeakerTypeList.DisplayMode.CH;
        }

        private void btn_En_Click(object sender, EventArgs e)
        {
            list.Mode = SpeakerTypeList.DisplayMode.EN;
        }

        #region 

        /// <summary>
        /// Rows must exist before the selection is set, because the SelectedRowIndex setter indexes
        /// Rows directly. The cast enum value must therefore be a valid row position: for example,
        /// SpeakerType 2 selects the third row added.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.list.LoadDataSouce(ImproveSoundService.Speakers);
            this.list.SelectedRowIndex = (Int32)ImproveSoundService.SpeakerType;
            base.OnLoad(e);
        }

        #endregion

        #region 

        /// <summary>
        /// Nothing is written back here; reports success so the host can carry on.
        /// </summary>
        public override bool Excute()
        {
            return true;
        }

        #endregion
        /// <summary>
        /// 界面
        /// </summary>
        private class SpeakerTypeList : DataGridView
        {
            /// <summary>
            /// Columns 0 and 1 hold the English type and description, and columns 2 and 3 hold the
            /// Chinese ones. The Chinese pair starts hidden, which matches the default mode EN.
            /// </summary>
            public SpeakerTypeList()
            {
                this.SuspendLayout();
                this.Location = new Point(5, 30);
                this.Columns.Add(this.CreateColumn("Type", 80));
                this.Columns.Add(this.CreateColumn("Desciption", 400));
                this.Columns.Add(this.CreateColumn("型別", 80));
                this.Columns.Add(this.CreateColumn("描述", 400));
                // The description columns take whatever width is left after the fixed 80-pixel
                // type column.
                this.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                this.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                this.Columns[2].Visible = false;
                this.Columns[3].Visible = false;


                this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                this.RowHeadersVisible = false;
                this.ColumnHeadersVisible = true;
                this.MultiSelect = false;
                this.AllowUserToAddRows = false;
                this.AllowUserToDeleteRows = false;
                this.Size = new Size(500, 217);
                this.BackgroundColor = Color.White;

                this.Font = PropertyService.RegularFont;
                this.ResumeLayout();
            }

            /// <summary>
            /// Every column is read-only and fixed in width, so the user can only select rows.
            /// </summary>
            private DataGridViewTextBoxColumn CreateColumn(String text, Int32 width)
            {
                return new DataGridViewTextBoxColumn()
                {
                    HeaderText = text,
                    Width = width,
                    ReadOnly = true,
                    Resizable = DataGridViewTriState.False
                };
            }

            /// <summary>
            /// Rows are appended without clearing existing ones, so a second call adds a second
            /// copy of each entry. For each entry, a new ImproveSoundConfigure is built only to set
            /// its speaker type and read back the two descriptions. The dictionary's string value
            /// fills both type columns.
            /// </summary>
            public void LoadDataSouce(IDictionary<SPKType, String> items)
            {
                this.SuspendLayout();

                foreach (KeyValuePair<SPKType, string> item in items)
                {
                    ImproveSoundConfigure temp = new ImproveSoundConfigure();
                    temp.Speaker.SpeakerType = item.Key;
                    DataGridViewRow row = new DataGridViewRow() { Height = 24 };
                    row.CreateCells(this);
                    row.Cells[0].Value = item.Value;
                    // Line breaks become spaces so each description fits on one 24-pixel row.
                    row.Cells[1].Value = temp.Speaker.Describe_English.Replace("\r\n"," ");
                    row.Cells[2].Value = item.Value;
                    row.Cells[3].Value = temp.Speaker.Describe_Chinese.Replace("\r\n", " "); ;
                    row.Resizable = DataGridViewTriState.False;
                    this.Rows.Add(row);
                }
                this.ResumeLayout();
            }

            /// <summary>
            /// 指定项目
            /// </summary>
            public Int32 SelectedRowIndex
            {
                get
                {
                    // MultiSelect is off, so at most one row is selected and the first selected
                    // row is the answer.
                    if (this.SelectedRows.Count > 0)
                    {
                        return this.SelectedRows[0].Index;
                    }
                    else
                    {
                        return -1;
                    }
                }

                // Selects the row and moves the current cell to its first column.
                set
                {
                    this.Rows[value].Selected = true;
                    this.CurrentCell = this.Rows[value].Cells[0];
                }
            }
            
            private void Mode_EN()
            {
                this.SuspendLayout();
                this.Columns[0].Visible = true;
                this.Columns[1].Visible = true;
                this.Columns[2].Visible = false;
                this.Columns[3].Visible = false;
                this.ResumeLayout();
            }

            private void Mode_Chinese()
            {
                this.SuspendLayout();
                this.Columns[0].Visible = false;
                this.Columns[1].Visible = false;
                this.Columns[2].Visible = true;
                this.Columns[3].Visible = true;
                this.ResumeLayout();
            }

            /// <summary>
            /// Starts as EN, the first enum member, which matches the columns shown by the
            /// constructor.
            /// </summary>
            private DisplayMode mode;
            public DisplayMode Mode
            {
                get
                {
                    return mode;
                }

                set
                {
                    // The value is stored before the columns change, so the getter reflects the
                    // last request.
                    this.mode = value;
                    switch (value)
                    {
                        case DisplayMode.EN:
                            this.Mode_EN();
                            break;
                        case DisplayMode.CH:
                            this.Mode_Chinese();
                            break;
                    }

                }
            }

            public enum DisplayMode
            {
                EN,CH
            }
        }
    }
}
