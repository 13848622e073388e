/*
 * A panel that shows the split sections of the current sound item in a VoiceList above a
 * StatusPanel of time totals. UpdateItem splits the current project item using the current trim
 * setting, loads the resulting sections into the list, refreshes the totals and then runs the
 * report-index command. Row selections in the list become a sorted index list passed to a
 * report-select command. Drags between list cells run add-replace or remove-replace commands.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quaneno.QSound.Command;
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui.Fram;

namespace Quaneno.QSound.Gui.Component
{
    internal class SplitPreview : PannelFrame
    {
        private VoiceList fileList;
        private StatusPanel status;
        private string _Text = "Split Preview";
        private readonly BackgroundWorker back = new BackgroundWorker();

        public SplitPreview()
        {
            InitailComponent();
        }

        private void InitailComponent()
        {
            fileList = new VoiceList();
            status = new StatusPanel();
            SuspendLayout();
            #region fileList
            fileList.SelectionChanged += fileList_SelectionChanged;
            fileList.DragDrop += fileList_DragDrop;
            fileList.DragOver += fileList_DragOver;
            #endregion
            AddRange(new Control[] { fileList, status });
            ResumeLayout(false);
            PerformLayout();
        }

        private void fileList_DragOver(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// The dragged data is a hit-test result taken where the drag started. Dropping from column
        /// 2 onto column 3 of a different row adds a replacement; any other drop on a grid,
        /// including one onto the same row, removes one.
        /// </summary>
        private void fileList_DragDrop(object sender, DragEventArgs e)
        {
            var test = (DataGridView.HitTestInfo)e.Data.GetData(typeof(DataGridView.HitTestInfo));
            var view = sender as DataGridView;
            if (view != null)
            {
                var p = view.PointToClient(new Point(e.X, e.Y));
                var t = view.HitTest(p.X, p.Y);
                if (test.ColumnIndex == 2 && t.ColumnIndex == 3)
                {
                    if (test.RowIndex != t.RowIndex)
                    {
                        new MenuCommand_AddReplace().Run();
                        return;
                    }
                }
                new MenuCommand_RemoveReplace().Run();
            }
        }

        private void fileList_SelectionChanged(object sender, EventArgs e)
        {
            SetSelectArea();
        }

        /// <summary>
        /// 设置选择区域，为后面的Play等做好准备
        /// </summary>
        private void SetSelectArea()
        {
            // Nothing is sent when no row is selected, so list[0] below always exists.
            if (fileList.SelectedRows.Count <= 0)
                return;
            //选择区域设置到选择的最小行号上，并设置选择的范围
            var list = (from DataGridViewRow row in fileList.SelectedRows
                        select row.Index).ToList();
            // SelectedRows follows the order in which rows were picked, so the indices are sorted
            // first: selecting rows 5, 2 and 3 sends [2, 3, 5] with start row 2.
            list.Sort();
            new SelectedCommand_SetReportSelectArea(list, list[0]).Run();
        }
        protected override void OnCencelButtonClick()
        {
            new MenuCommandSplitWindow().Run();
        }

        /// <summary>
        /// 修改时间区域内容
        /// </summary>
       private void UpdateStatus()
        {
            //原始
            var nSource = (int)(ProjectService.CurrentItem.Time * 1000d + 0.5);

            //静音
            var nMuteTime = (int)(fileList.muteTime_split + 0.5);

            //语音
            var nVoiceTime = (int)(fileList.voiceTime_split + 0.5);
            // Adding 0.5 before the int cast rounds non-negative values to the nearest whole
            // number. Only the project time is scaled, from seconds to milliseconds, so 2.3456 s
            // becomes 2346. The four values go to LoadData as the original, split, mute and final
            // times.
            var nVoiceTime_repeat = (int)(fileList.voiceTime_repeat + 0.5);
            status.LoadData(nSource, nVoiceTime, nMuteTime, nVoiceTime_repeat);
        }

        /// <summary>
        /// 初始化Split，利用当前数据进行初始化。
        /// </summary>
        public void UpdateItem()
        {
            // The list is loaded from the item only after Split has run on it, so this order must
            // be kept.
            SplitFactory.Split(ProjectService.CurrentItem, ImproveSoundService.CurrentItem.Trim);
            UpdateItem(ProjectService.CurrentItem);
            new SelectedCommand_SetReportIndex().Run();
        }

        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
                TitleText = _Text;
            }
        }
        public bool IsBusy
        {
            get
            {
                return back.IsBusy;
            }
        }

        internal void UpdateItem(QSoundFile file)
        {
            #region 修改选择范围，区域
            // The handler is detached while the rows are reloaded, so filling the list does not
            // fire selection commands; it is reattached afterwards.
            fileList.SelectionChanged -= fileList_SelectionChanged;
            fileList.LoadData(file.Sections, file.Segment, file.Format);
            fileList.SelectionChanged += fileList_SelectionChanged;
            #endregion
            #region 修改时间区域内容

            UpdateStatus();

            #endregion
        }

        public void SetSelectedIndex(int x)
        {
            fileList.SetSelectIndex(x);
        }

        public int DropDownIndex
        {
            get
            {
                return fileList.DropDownIndex;
            }
        }
        public int[] SelectedIndex
        {
            get
            {
                return fileList.SelectedIndex;
            }
        }
    }
}
