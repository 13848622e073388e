/*
 * Lays out a vertical stack of SingleSentenceEditorControl blocks inside a panel with its own
 * vertical scroll bar, and tracks which block is selected. The scroll bar is added first in the
 * constructor, so it sits at Controls index 0 and the blocks follow it; layout, numbering,
 * keyboard navigation and removal all rely on that order. Blocks are numbered 1..n by Controls
 * position, and that number is also what identifies a block during focus changes and scrolling.
 * Block events for content changes, step counts and section lookup are relayed upward through this
 * control's own events. Selection moves between blocks through FocusChanged and the Previous/Next
 * hotkeys.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Quaneno.NorriTec.Core;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ItemViewComponent.ItemView;

namespace Quaneno.NorriTec.Gui.SentencesEditor
{
    /// <summary>
    /// Block群組容器，用以顯示及編輯所有的目前的Block。同時維護Step硬體的上線。
    /// </summary>
    public class SentencesGroupControl : Panel
    {
        /// <summary>
        /// 背景色彩
        /// </summary>
        private readonly Brush backgroundColor;

        /// <summary>
        /// 框線色彩
        /// </summary>
        private readonly Pen borderColor;

        /// <summary>
        /// Step數量資訊(已使用數量, 上限)
        /// </summary>
        private Point stepInformation;

        /// <summary>
        /// 所有Block的總高度
        /// </summary>
        private int totalLength;

        /// <summary>
        /// 捲動的位移量
        /// </summary>
        private int offset;

        /// <summary>
        /// 第一個Block的起始位置
        /// </summary>
        private int startOffset;

        /// <summary>
        /// 目前選取Block的索引
        /// </summary>
        private int idx;

        /// <summary>
        /// 目前全部Block所使用Step總數
        /// </summary>
        public int TotalStepCount { get; private set; }

        /// <summary>
        /// 目前全部Block可使用Step總數
        /// </summary>
        public int TotalStepLimit { get; set; }

        /// <summary>
        /// 被選中的Block
        /// </summary>
        public SingleSentenceEditorControl SelectedSentence { get; set; }

        /// <summary>
        /// 滾輪控制bar
        /// </summary>
        private readonly VScrollBar vScrollBar;
        #region Event
        /// <summary>
        /// 更新目前Steps數量
        /// </summary>
        public event System.EventHandler RefreshTotalStepCount;
        /// <summary>
        /// 內容有異動時
        /// </summary>
        public event System.EventHandler ContentChanged;
        /// <summary>
        /// 取得目前要使用的Section 
        /// </summary>
        public event GetSelectedSectionEventHandler GetSelectedSection;
        #endregion        

        public SentencesGroupControl()
        {
            backgroundColor = new SolidBrush(SystemColors.Control);
            borderColor = new Pen(SystemColors.ControlDark);

            // Created and added before any block, so it occupies Controls index 0; it stays
            // disabled until the blocks are taller than the panel.
            vScrollBar = new VScrollBar();
            vScrollBar.Enabled = false;
            vScrollBar.Scroll += new ScrollEventHandler(vScrollBar_Scroll);
            this.Controls.Add(vScrollBar);
            vScrollBar.Location = new Point(this.Width - vScrollBar.Width - 1, 1);
            vScrollBar.Size = new Size(vScrollBar.Width, this.Height - 2);
        }

        /// <summary>
        /// 取消繼承的同名事件功能。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// 重新繪出Sentence群組編輯器的UI
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Background painting is suppressed, so this fill clears the panel behind the blocks.
            e.Graphics.FillRectangle(backgroundColor, 0, 0, this.Width, this.Height);
            e.Graphics.DrawRectangle(borderColor, 0, 0, this.Width - 1, this.Height - 1);

            base.OnPaint(e);
        }

        /// <summary>
        /// 視窗寬高若動態調整時重新繪出編輯器
        /// </summary>
        /// <param name="eventargs"></param>
        protected override void OnResize(EventArgs eventargs)
        {
            this.Positioner();
            base.OnResize(eventargs);
        }

        /// <summary>
        /// 重新定位編輯視窗中的每個Block的位置
        /// </summary>
        private void Positioner()
        {
            // Pins the scroll bar to the right edge at full height minus the border, then measures
            // every block to decide whether scrolling is needed.
            vScrollBar.Location = new Point(this.Width - vScrollBar.Width - 1, 1);
            vScrollBar.Size = new Size(vScrollBar.Width, this.Height - 2);

            totalLength = 0;
            int j = 0;
            foreach (System.Windows.Forms.Control i in this.Controls)
            {
                if (i is SingleSentenceEditorControl)
                {
                    totalLength += i.Height;
                }
            }
            // Scrolling is turned on only when the stacked blocks are taller than the panel;
            // otherwise the first block sits at the top and any scroll offset is dropped.
            if (totalLength > this.Height)
            {
                vScrollBar.Enabled = true;

                vScrollBar.Maximum = totalLength;
                // Maximum - (Maximum - Height) reduces to the panel height, so one page equals the
                // visible area: three 130-pixel blocks in a 300-pixel panel give Maximum 390 and
                // LargeChange 300, and a value above 91 left over from a resize is pulled back to
                // 90.
                vScrollBar.LargeChange = vScrollBar.Maximum - (vScrollBar.Maximum - this.Height);
                if (vScrollBar.Value > (vScrollBar.Maximum - vScrollBar.LargeChange + 1))
                    vScrollBar.Value = vScrollBar.Maximum - vScrollBar.LargeChange;
                // The first block is placed this many pixels above the top edge.
                startOffset = -1 * vScrollBar.Value;
            }
            else
            {
                startOffset = 0;
                vScrollBar.Enabled = false;
            }

            foreach (System.Windows.Forms.Control i in this.Controls)
            {
                if (i is SingleSentenceEditorControl)
                {
                    j = this.Controls.IndexOf(i);
                    // Index 1 is the first block because index 0 is the scroll bar; each later
                    // block is placed directly below its predecessor in Controls, and every block
                    // is stretched to the width left beside the scroll bar.
                    if (j == 1)
                    {
                        i.Location = new Point(0, startOffset);
                        i.Size = new Size(this.Width - vScrollBar.Width, i.Height);
                    }
                    else
                    {
                        i.Location = new Point(this.Controls[j - 1].Location.X, this.Controls[j - 1].Location.Y + this.Controls[j - 1].Height);
                        i.Size = new Size(this.Width - vScrollBar.Width, i.Height);
                    }
                }
            }

        }

        /// <summary>
        /// 刷新step數量
        /// </summary>
        private void RefreshStepInformation()
        {
            // The limit is read from the chip specification table on every call, and the count is
            // taken from each block's view items.
            TotalStepLimit = Core.ChipSpecification.ChipInfo.Table.StepNumber;
            TotalStepCount = 0;
            foreach (System.Windows.Forms.Control i in this.Controls)
            {
                if (i is SingleSentenceEditorControl)
                {
                    TotalStepCount += (i as SingleSentenceEditorControl).StepCount;
                }
            }

            // SentencesEditorControl handles this by repainting its header.
            if (RefreshTotalStepCount != null)
            {
                RefreshTotalStepCount(this, null);
            }
        }

        /// <summary>
        /// 刷新Section名字
        /// </summary>
        private void RefreshSentenceName()
        {
            // Counts only blocks, so the scroll bar is skipped and blocks get 1, 2, 3... in
            // Controls order; the SentenceName setter writes each number into the block's
            // ISentence.
            int j = 1;

            for (int i = 0; i < this.Controls.Count; i++)
            {
                if (this.Controls[i] is SingleSentenceEditorControl)
                {
                    (this.Controls[i] as SingleSentenceEditorControl).SentenceName = j.ToString();
                    j++;
                }
            }
        }

        /// <summary>
        /// 捲軸
        /// </summary>
        private void EnsureSelectedChannelVisible()
        {
            // Finds the selected block by name, which works because RefreshSentenceName keeps
            // names unique.
            int RemoveIndex = -1;
            foreach (System.Windows.Forms.Control i in this.Controls)
            {
                if (i is SingleSentenceEditorControl)
                {
                    RemoveIndex = this.Controls.IndexOf(i);
                    if ((i as SingleSentenceEditorControl).SentenceName == this.SelectedSentence.SentenceName)
                    {
                        if (i.Location.Y < 0)
                        {
                            // Treats every block as having the selected block's height: with
                            // 130-pixel blocks, the block at Controls index 3 gives a scroll value
                            // of 260, which puts its top at y 0.
                            vScrollBar.Value = (RemoveIndex - 1) * SelectedSentence.Height;
                            startOffset = -1 * vScrollBar.Value;
                            Positioner();
                            this.Refresh();
                        }
                        else if (i.Location.Y + i.Height > this.Height)
                        {
                            // When the block runs past the bottom edge, the view scrolls down by
                            // one block height.
                            vScrollBar.Value = vScrollBar.Value + SelectedSentence.Height;
                            startOffset = -1 * vScrollBar.Value;
                            Positioner();
                            this.Refresh();
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 當Block改變內容時觸發
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newSentence_ContentChanged(object sender, EventArgs e)
        {
            // SentencesEditorControl recounts steps and repaints in response to this.
            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
        }

        /// <summary>
        /// 取得Step資訊
        /// </summary>
        private Point newSentence_GetStepInformation(object Sender, EventArgs Argument)
        {
            // Recounts before answering, and packs the pair into a Point with X as the steps used
            // across all blocks and Y as the chip's step limit.
            this.RefreshStepInformation();
            stepInformation = new Point(TotalStepCount, TotalStepLimit);
            return stepInformation;
        }

        /// <summary>
        /// 取得目前Section
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="Argument"></param>
        /// <returns></returns>
        private ISection newSentence_GetSelectedSection(object Sender, EventArgs Argument)
        {
            if (GetSelectedSection != null)
            {
                return GetSelectedSection(this, null);
            }

            return null;
        }

        /// <summary>
        /// 熱鍵移動滑鼠時啟動此事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newSentence_SelectedItemChanged(object sender, SentenceEditPanelEventArgs e)
        {
            switch (e.EditAction)
            {
                case EditType.Previous:
                    idx = this.Controls.IndexOf(SelectedSentence);
                    // The lower bound is 1 because index 0 is the scroll bar, so Previous on the
                    // first block and Next on the last block change nothing.
                    if ((idx - 1) >= 1)
                    {
                        (this.Controls[idx - 1] as SingleSentenceEditorControl).IsSelected = true;
                        (this.Controls[idx - 1] as SingleSentenceEditorControl).Refresh();
                        // Setting IsSelected on the neighbour already raises its FocusChanged,
                        // which deselects the others through newSentence_FocusChanged; the
                        // selection is assigned here too, and the block is then scrolled into
                        // view.
                        SelectedSentence = this.Controls[idx - 1] as SingleSentenceEditorControl;
                        EnsureSelectedChannelVisible();
                    }
                    break;
                case EditType.Next:
                    idx = this.Controls.IndexOf(SelectedSentence);
                    if ((idx + 1) < this.Controls.Count)
                    {
                        (this.Controls[idx + 1] as SingleSentenceEditorControl).IsSelected = true;
                        (this.Controls[idx + 1] as SingleSentenceEditorControl).Refresh();
                        SelectedSentence = this.Controls[idx + 1] as SingleSentenceEditorControl;
                        EnsureSelectedChannelVisible();
                    }
                    break;                
            }
        }

        /// <summary>
        /// 當Block成為視窗聚焦中心時觸發
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newSentence_FocusChanged(object sender, EventArgs e)
        {
            foreach (System.Windows.Forms.Control i in this.Controls)
            {
                if (i is SingleSentenceEditorControl)
                {
                    // Blocks are matched by name rather than by reference: each block whose number
                    // differs from the sender's is deselected, and the matching one becomes the
                    // selection.
                    if ((i as SingleSentenceEditorControl).SentenceName != (sender as SingleSentenceEditorControl).SentenceName)
                    {
                        (i as SingleSentenceEditorControl).IsSelected = false;
                    }
                    else
                    {
                        this.SelectedSentence = i as SingleSentenceEditorControl;
                    }
                }
            }
        }

        /// <summary>
        /// 當捲軸捲動時，需更新所有sentence編輯器的位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // A scroll from value 40 to 70 gives an offset of -30, moving the blocks' start 30
            // pixels further up before they are laid out again.
            offset = -1 * (e.NewValue - e.OldValue);
            startOffset += offset;
            Positioner();
            this.Refresh();
        }

        /// <summary>
        /// 新增使用者內容
        /// </summary>
        /// <param name="NewSentence"></param>
        public void AddSentence(ISentence NewSentence)
        {
            // Wraps the given ISentence object in a new block, subscribes this control to the
            // block's events, fixes the block height at 130 and appends it after the existing
            // blocks.
            SingleSentenceEditorControl newSentence = new SingleSentenceEditorControl(NewSentence);
            newSentence.ContentChanged += new System.EventHandler(this.newSentence_ContentChanged);
            newSentence.GetStepInformation += new GetStepInformationEventHandler(newSentence_GetStepInformation);
            newSentence.FocusChanged += new EventHandler(newSentence_FocusChanged);
            newSentence.GetSelectedSection += new GetSelectedSectionEventHandler(newSentence_GetSelectedSection);
            newSentence.SelectedItemChanged += new EventHandler<SentenceEditPanelEventArgs>(newSentence_SelectedItemChanged);
            newSentence.Size = new Size(newSentence.Width, 130);
            this.Controls.Add(newSentence);

            this.RefreshSentenceName();

            this.Positioner();

            // Selecting the new block raises its FocusChanged, which deselects every other block,
            // so the added block becomes the only selection.
            newSentence.IsSelected = true;
            this.SelectedSentence = newSentence;
        }

        /// <summary>
        /// 移除目前的Block
        /// </summary>
        public void RemoveSentence()
        {
            if (this.SelectedSentence != null)
            {
                // The selected block's Controls index is kept so the next selection can be taken
                // from the same position.
                int RemoveIndex = this.Controls.IndexOf(this.SelectedSentence);

                this.Controls.Remove(this.Controls[RemoveIndex]);
                // Renumbering right after removal keeps names unique and gapless for the
                // name-based lookups.
                this.RefreshSentenceName();

                // A count of 1 means only the scroll bar is left, so there is nothing to select.
                if (this.Controls.Count == 1)
                {
                    this.SelectedSentence = null;
                }
                else if (this.Controls.Count > 1)
                {
                    // The index now points at the block that followed the removed one, or is
                    // clamped to the new last block. With blocks at indexes 1 to 3, removing index
                    // 3 selects index 2, and removing index 1 selects the block that moved into
                    // index 1.
                    if (RemoveIndex >= this.Controls.Count - 1)
                        RemoveIndex = this.Controls.Count - 1;

                    this.SelectedSentence = this.Controls[RemoveIndex] as SingleSentenceEditorControl;
                    (this.Controls[RemoveIndex] as SingleSentenceEditorControl).IsSelected = true;
                }

                this.Positioner();
            }
        }

        /// <summary>
        /// 清除目前容器中所有的Sentence
        /// </summary>
        public void ClearAll()
        {
            // Disposing a child control removes it from this Controls collection, so the index is
            // reset and the loop's increment resumes at 1, the first remaining block after the
            // scroll bar.
            for (int i = 0; i < this.Controls.Count; i++)
            {
                if (this.Controls[i] is SingleSentenceEditorControl)
                {
                    this.Controls[i].Dispose();
                    i = 0;
                }
            }
            this.SelectedSentence = null;
        }

        /// <summary>
        /// 重新刷新所有Sentence態樣
        /// </summary>
        public void RefreshPreview()
        {
            // Asks each block, skipping the scroll bar, to redraw its step previews.
            foreach (System.Windows.Forms.Control i in this.Controls)
            {
                if (i is SingleSentenceEditorControl)
                {
                    (i as SingleSentenceEditorControl).RefreshPreview();
                }
            }
        }
       
    }
}
