/*
 * Hosts a toolbar and a SentencesGroupControl and keeps an ISentenceGroup model in step with the
 * blocks shown. The add and remove buttons change the model list first and renumber its names.
 * They then update the group view, recount steps, repaint and raise ContentChanged. Edits made
 * inside blocks arrive through the group's ContentChanged and take the same recount-and-repaint
 * path. Requests for the section to insert as a step are relayed upward through
 * GetSelectedSection. RefreshToolBar disables the whole toolbar whenever no model has been loaded
 * through LoadData.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Quaneno.NorriTec.Core;

using Quaneno.Action.Core;
using Quaneno.Action.Gui.ItemViewComponent.ItemView;

namespace Quaneno.NorriTec.Gui.SentencesEditor
{
    /// <summary>
    /// Sentence編輯區中的一個Sentence，這邊稱為Block。
    /// </summary>
    public class SentencesEditorControl : Panel
    {
        /// <summary>
        /// Panel背景色彩
        /// </summary>
        private Brush backgroundColor;

        /// <summary>
        /// Panel邊框色彩
        /// </summary>
        private Pen borderColor;

        /// <summary>
        /// 字串的顏色
        /// </summary>
        private readonly Brush stringColor = new SolidBrush(Color.Black);

        /// <summary>
        /// 剩餘Step數量字串的顏色
        /// </summary>
        private readonly Brush emptyStepCountsColor = new SolidBrush(Color.DeepPink);

        /// <summary>
        /// 工具列
        /// </summary>
        private ToolStrip sentencesEditorToobar;

        /// <summary>
        /// Block新增按鈕
        /// </summary>
        private ToolStripButton addSentenceButton;

        /// <summary>
        /// Block刪除按鈕
        /// </summary>
        private ToolStripButton removeSentenceButton;

        /// <summary>
        /// Block群組容器，顯示目前的Block
        /// </summary>
        private SentencesGroupControl sentencesGroup;

        /// <summary>
        /// 編輯Block的內容
        /// </summary>
        private ISentenceGroup sentencesContent;

        /// <summary>
        /// 用來輔助畫出在Panel右下角的Steps數量資訊
        /// </summary>
        private SizeF stringSize;

        /// <summary>
        /// 暫存Block的數量資訊
        /// </summary>
        private string tempStr = "";

        /// <summary>
        /// Step總數
        /// </summary>
        private int totalStepCount;        

        /// <summary>
        /// 目前硬體能支援的Block數量
        /// </summary>
        private int sentencesLimit;

        /// <summary>
        /// Block中剩餘(未使用)的硬體記憶體空間，用以計算Step能在記憶體中的空間
        /// </summary>
        public int EmptyStepCount
        {
            // Overwritten from the project services by RefreshTotalStepCount on every add, remove,
            // load or content change, and painted in the header.
            get;
            set;
        }

        /// <summary>
        /// Block中可使用的硬體記憶體空間
        /// </summary>
        public int SentencesLimit
        {
            get
            {
                return (sentencesLimit);
            }
            set
            {
                // Setting the limit re-evaluates the add button, which is enabled whenever the
                // limit is above zero no matter how many sentences exist; the count check happens
                // on click instead.
                sentencesLimit = value;
                this.RefreshToolBar();
            }
        }
        #region Event
        /// <summary>
        /// 內容改變時觸發
        /// </summary>
        public event System.EventHandler ContentChanged;
        /// <summary>
        /// 取得要使用的Section
        /// </summary>
        public event GetSelectedSectionEventHandler GetSelectedSection;
        #endregion

        /// <summary>
        /// Block編輯器
        /// </summary>
        public SentencesEditorControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Block編輯器初始化
        /// </summary>
        private void InitializeComponent()
        {
            this.backgroundColor = new SolidBrush(SystemColors.Control);
            this.borderColor = new Pen(SystemColors.ControlDark);

            this.sentencesEditorToobar = new ToolStrip();
            this.sentencesEditorToobar.Padding = new Padding(10);
            this.sentencesEditorToobar.Dock = DockStyle.None;
            this.sentencesEditorToobar.AutoSize = false;
            this.Controls.Add(this.sentencesEditorToobar);
            this.sentencesEditorToobar.Location = new System.Drawing.Point(1, 1);
            this.sentencesEditorToobar.Size = new System.Drawing.Size(this.sentencesEditorToobar.Width, 30);

            this.addSentenceButton = new ToolStripButton();
            this.addSentenceButton.AutoSize = false;
            this.addSentenceButton.ToolTipText = "Add Sentence";
            this.addSentenceButton.Image = new Bitmap(typeof(SentencesEditorControl).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.SentencesEditor.AddSentence.png"));
            this.addSentenceButton.Size = new System.Drawing.Size(23, 27);
            this.addSentenceButton.Click += new System.EventHandler(this.addSentenceButton_Click);
            this.sentencesEditorToobar.Items.Add(this.addSentenceButton);

            this.removeSentenceButton = new ToolStripButton();
            this.removeSentenceButton.AutoSize = false;
            this.removeSentenceButton.ToolTipText = "Remove Sentence";
            this.removeSentenceButton.Image = new Bitmap(typeof(SentencesEditorControl).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.SectionManager.DeleteChannel.gif"));
            this.removeSentenceButton.Size = new System.Drawing.Size(23, 27);
            this.removeSentenceButton.Click += new System.EventHandler(this.removeSentenceButton_Click);
            this.sentencesEditorToobar.Items.Add(this.removeSentenceButton);

            this.sentencesGroup = new SentencesGroupControl();
            this.Controls.Add(this.sentencesGroup);
            this.sentencesGroup.Location = new System.Drawing.Point(this.sentencesEditorToobar.Location.X, this.sentencesEditorToobar.Location.Y + this.sentencesEditorToobar.Height + 1);
            this.sentencesGroup.Size = new System.Drawing.Size(this.Width - 2, this.Height - 2 - this.sentencesEditorToobar.Height);
            this.sentencesGroup.RefreshTotalStepCount += new System.EventHandler(this.sentencesGroup_RefreshTotalStepCount);
            this.sentencesGroup.ContentChanged += new System.EventHandler(sentencesGroup_ContentChanged);
            this.sentencesGroup.GetSelectedSection += new GetSelectedSectionEventHandler(sentencesGroup_GetSelectedSection);
        }

        /// <summary>
        /// 取消繼承的同名事件功能。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// 重新繪出Sentence編輯器的UI
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // OnPaintBackground does nothing, so this fill is what clears the whole panel before
            // the header text is drawn.
            e.Graphics.FillRectangle(this.backgroundColor, 0, 0, this.Width, this.Height);
            e.Graphics.DrawRectangle(this.borderColor, 0, 0, this.Width - 1, this.Height - 1);

            //繪出Sentence數量資訊，顯示目前Sentences的數量及Sentences最高支援數量
            tempStr = (sentencesGroup.Controls.Count - 1).ToString() + " / " + sentencesLimit.ToString() + " Sentence";
            // The group's first child is its scroll bar, so its Controls count minus one is the
            // number of blocks; three blocks with a limit of 8 read "3 / 8 Sentence". This
            // measured size also centres all three header strings vertically within the toolbar's
            // 30-pixel height.
            stringSize = e.Graphics.MeasureString(tempStr, this.Font);
            // Right-aligned five pixels in from the right edge; the empty-step text starts 50
            // pixels past the toolbar's right edge and the step total at a fixed x of 350.
            e.Graphics.DrawString(tempStr, this.Font, this.stringColor, this.Width - 5 - stringSize.Width, (this.sentencesEditorToobar.Height - stringSize.Height) / 2);

            //繪出Empty Step數量資訊，顯示Sentence中剩餘可使用的Step數
            e.Graphics.DrawString("Remain Empty Steps : " + this.EmptyStepCount.ToString("N0"), this.Font, emptyStepCountsColor, this.sentencesEditorToobar.Location.X + this.sentencesEditorToobar.Width + 50, (this.sentencesEditorToobar.Height - stringSize.Height) / 2);

            //繪出Step Count數量資訊，顯示總共使用掉的Step數量
            e.Graphics.DrawString("Step Count : " + totalStepCount.ToString("N0"), this.Font, stringColor, 350, (this.sentencesEditorToobar.Height - stringSize.Height) / 2);

            base.OnPaint(e);
        }

        /// <summary>
        /// 視窗寬高若動態調整時重新繪出編輯器
        /// </summary>
        /// <param name="eventargs"></param>
        protected override void OnResize(EventArgs eventargs)
        {
            // Keeps the group directly below the 30-pixel toolbar with a one-pixel gap, filling
            // the rest; at 400 x 300 it lands at (1, 32) with size 398 x 268.
            this.sentencesGroup.Location = new Point(this.sentencesEditorToobar.Location.X, this.sentencesEditorToobar.Location.Y + this.sentencesEditorToobar.Height + 1);
            this.sentencesGroup.Size = new Size(this.Width - 2, this.Height - 2 - this.sentencesEditorToobar.Height);
            base.OnResize(eventargs);
        }

        /// <summary>
        /// 上下移動Block時，會觸發此事件更新Steps數量
        /// </summary>
        private void sentencesGroup_RefreshTotalStepCount(object sender, EventArgs e)
        {
            // Only repaints; the totals shown come from the last RefreshTotalStepCount call in
            // this control.
            this.Refresh();
        }

        #region 工具列控制
        /// <summary>
        /// 新增Block
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addSentenceButton_Click(object sender, EventArgs e)
        {
            // Rejects the click once the block count (children minus the scroll bar) has reached
            // the limit: with a limit of 4 and four blocks the group has five children, 5 - 1 >=
            // 4, so the error box is shown and nothing is added.
            if ((sentencesGroup.Controls.Count >= 1) && (sentencesGroup.Controls.Count - 1 >= sentencesLimit))
            {
                Utility.MessageBoxEx.Show(FormSingleton.MainForm, "Sentence count reaches maximum“" + sentencesLimit.ToString() + "”.", System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The group's child count equals the next block number (two blocks plus the scroll bar
            // give "3"), and RefreshSentenceName renumbers everything afterwards in any case.
            ISentence NewSentence = new DefaultSentence(sentencesGroup.Controls.Count.ToString());

            this.AddSentence(NewSentence);
        }

        /// <summary>
        /// 刪除Block
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void removeSentenceButton_Click(object sender, EventArgs e)
        {
            this.RemoveSentence();
        }

        /// <summary>
        /// 工具列控制
        /// </summary>
        private void RefreshToolBar()
        {
            // With no model loaded neither button has anything to act on, so the whole toolbar is
            // disabled.
            if (sentencesContent == null)
            {
                sentencesEditorToobar.Enabled = false;
                return;
            }
            sentencesEditorToobar.Enabled = true;

            //決定Block新增按鈕啟動或不啟動
            if (sentencesLimit > 0)
            {
                addSentenceButton.Enabled = true;
            }
            else
            {
                addSentenceButton.Enabled = false;
            }

            //決定Block刪除按鈕啟動或不啟動
            if (sentencesContent.Sentences.Count > 0)
            {
                removeSentenceButton.Enabled = true;
            }
            else
            {
                removeSentenceButton.Enabled = false;
            }
        }
        #endregion

        /// <summary>
        /// 重新刷新Block的名字，將名字流水號化
        /// </summary>
        private void RefreshSentenceName()
        {
            // Renames the model sentences 1..n in list order, so a removal in the middle closes
            // the gap: 1, 2, 3 becomes 1, 2 after removing "2".
            for (int i = 1; i <= sentencesContent.Sentences.Count; i++)
            {
                sentencesContent.Sentences[i - 1].Name = i.ToString();
            }
        }

        /// <summary>
        /// 新增Block
        /// </summary>
        /// <param name="NewSentence"></param>
        private void AddSentence(ISentence NewSentence)
        {
            // The model is updated and renumbered before the view block is created, so the new
            // block shows its final name; the group then numbers its blocks in the same order.
            sentencesContent.Sentences.Add(NewSentence);
            this.RefreshSentenceName();

            sentencesGroup.AddSentence(NewSentence);

            // Recount before Refresh so the repaint shows the new totals, then re-evaluate the
            // remove button now that the list is non-empty.
            this.RefreshTotalStepCount();
            this.Refresh();

            this.RefreshToolBar();
            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
        }

        /// <summary>
        /// 移除Block
        /// </summary>
        private void RemoveSentence()
        {
            // The selected block's SentenceContent is the same object the group received from the
            // model list, so removing it here and then removing the selected block from the group
            // drops the same sentence from both sides.
            sentencesContent.Sentences.Remove(sentencesGroup.SelectedSentence.SentenceContent);
            this.RefreshSentenceName();

            sentencesGroup.RemoveSentence();

            this.RefreshTotalStepCount();
            this.Refresh();

            this.RefreshToolBar();
            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
        }

        /// <summary>
        /// 刷新Step數量總數
        /// </summary>
        private void RefreshTotalStepCount()
        {
            // Sums the model's step counts and stays 0 when nothing is loaded; sentences with 3, 0
            // and 5 steps give 8.
            totalStepCount = 0;

            if (sentencesContent != null)
                foreach (ISentence sentence in sentencesContent.Sentences)
                {
                    totalStepCount += sentence.Steps.Count;
                }

            this.EmptyStepCount = Services.Project.ProjectServices.GetEmptyStepCount();
        }

        /// <summary>
        /// 讀入enter點中的Sentence設定內容
        /// </summary>
        /// <param name="SentencesGroup"></param>
        public void LoadData(ISentenceGroup SentencesGroup)
        {
            // Replaces the model reference and rebuilds the view from scratch; each AddSentence in
            // the group selects the block it adds, so the last sentence ends up selected.
            sentencesContent = SentencesGroup;
            sentencesGroup.ClearAll();
            foreach (ISentence Sentence in sentencesContent.Sentences)
            {
                sentencesGroup.AddSentence(Sentence);
            }

            this.Refresh();
            this.RefreshToolBar();
            this.RefreshTotalStepCount();
        }

        /// <summary>
        /// 重新繪出Step內部的波形
        /// </summary>
        public void RefreshPreview()
        {
            sentencesGroup.RefreshPreview();
        }        

        /// <summary>
        /// Sentence內容改變時觸發
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sentencesGroup_ContentChanged(object sender, EventArgs e)
        {
            // Edits inside any block bubble up here through the group, so the totals and header
            // are refreshed before the change is announced to this control's own listeners.
            this.RefreshTotalStepCount();
            this.Refresh();

            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
        }

        /// <summary>
        /// 取得目前要使用的Section
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="Argument"></param>
        /// <returns></returns>
        private ISection sentencesGroup_GetSelectedSection(object Sender, EventArgs Argument)
        {
            // Answers the group's request for the section to insert by asking this control's
            // subscriber; with no subscriber it returns null, and a block's add hotkey then adds
            // nothing.
            if (GetSelectedSection != null)
            {
                return GetSelectedSection(this, null);
            }

            return null;
        }
    }
}
