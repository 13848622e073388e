/*
 * Defines the event data for step edits and a single block that shows one ISentence as a row of
 * step items in a SentenceEditPanel. A 30-pixel label strip on the left holds the block's number.
 * The block loads its sentence's steps into panel items with wave previews, keeps the sentence's
 * step list in sync when items are removed, and paints a highlighted strip while selected. Panel
 * events are turned into block events: content edits go out as ContentChanged, and Previous/Next
 * hotkeys as SelectedItemChanged. Step-count and section lookups are answered by the subscriber to
 * GetStepInformation and GetSelectedSection, which SentencesGroupControl provides.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Quaneno.Action.Core;
using Quaneno.Action.Gui.ItemViewComponent.ItemView;
using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Gui.SentencesEditor
{
    /// <summary>
    /// Block編輯器資訊
    /// </summary>
    public class SentenceEditPanelEventArgs : EventArgs
    {
        /// <summary>
        /// Step的Item
        /// </summary>
        public IViewItem Item { get; set; }

        /// <summary>
        /// Step的編輯行為
        /// </summary>
        public EditType EditAction { get; set; }

        /// <summary>
        /// 編輯前的內容
        /// </summary>
        public ISentence OldContent { get; set; }

        /// <summary>
        /// 編輯後的內容
        /// </summary>
        public ISentence NewContent { get; set; }

        /// <summary>
        /// Step Index
        /// </summary>
        public int ItemIndex { get; set; } = -1;
    }

    /// <summary>
    /// Block中顯示與編輯Step
    /// </summary>
    public class SingleSentenceEditorControl : Panel
    {
        #region private
        /// <summary>
        /// 背景色彩
        /// </summary>
        private Brush backgroundColor;

        /// <summary>
        /// 邊框色彩
        /// </summary>
        private Pen borderColor;

        /// <summary>
        /// 用來輔助畫出Block在編輯視窗左上角的名字
        /// </summary>
        private SizeF stringSize;

        /// <summary>
        /// Sentence的顏色
        /// </summary>
        private readonly Brush stringColor = new SolidBrush(Color.Black);

        /// <summary>
        /// Sentence內容編輯器
        /// </summary>
        private SentenceEditPanel sentenceEditPanel;

        /// <summary>
        /// 視窗聚焦中的背景色得
        /// </summary>
        private Brush selectedBackgroundColor;

        /// <summary>
        /// 視窗聚焦但失去Mouse Focus時的背景色得
        /// </summary>
        private Brush selectedLostFocusBackgroundColor;

        /// <summary>
        /// 用來輔助畫出Block在編輯視窗左上角的矩形
        /// </summary>
        private RectangleF selectedLabelRectangle;

        /// <summary>
        /// 是否為focus中的Block
        /// </summary>
        private bool isSelected;
        #endregion

        #region public
        /// <summary>
        /// 是否為focus中的Block
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Only a true value focuses the panel and raises FocusChanged, which lets the
                // container deselect the other blocks, and only when FocusChanged has a
                // subscriber; setting false just repaints.
                isSelected = value;
                if (FocusChanged != null && isSelected)
                {
                    sentenceEditPanel.Focus();
                    FocusChanged(this, null);
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// Block中正在使用的資料內容
        /// </summary>
        public ISentence SentenceContent { get; private set; }

        /// <summary>
        /// Block名字
        /// </summary>
        public string SentenceName
        {
            get
            {
                // The name is stored on the ISentence itself, so renumbering a block renames the
                // model sentence too.
                return SentenceContent.Name;
            }
            set
            {
                SentenceContent.Name = value;
            }
        }

        /// <summary>
        /// 目前Block中的Step數
        /// </summary>
        public int StepCount
        {
            get
            {
                // Counts the panel's items, which LoadData fills with one item per model step.
                return sentenceEditPanel.Items.Count;
            }
        }
        #endregion

        #region event
        /// <summary>
        /// 內容改變時觸發
        /// </summary>
        public event System.EventHandler ContentChanged;

        /// <summary>
        /// 視窗聚焦位置改變時觸發
        /// </summary>
        public event System.EventHandler FocusChanged;

        /// <summary>
        /// 目前Step改變時觸發
        /// </summary>
        public event System.EventHandler<SentenceEditPanelEventArgs> SelectedItemChanged;

        /// <summary>
        /// 取得Step數量資訊
        /// </summary>
        public event GetStepInformationEventHandler GetStepInformation;

        /// <summary>
        /// 取得目前要使用的Section
        /// </summary>
        public event GetSelectedSectionEventHandler GetSelectedSection;
        #endregion

        /// <summary>
        /// 編輯Block內容
        /// </summary>
        public SingleSentenceEditorControl(string SentenceName)
        {
            // SentenceContent is still unset when InitializeComponent builds the panel; LoadData
            // then hands the sentence to the panel.
            this.InitializeComponent();

            // Creates a new sentence with the given name and loads it the same way as the other
            // constructor.
            this.SentenceContent = new DefaultSentence(SentenceName);
            this.LoadData(this.SentenceContent);
        }

        /// <summary>
        /// 編輯Block內容
        /// </summary>
        public SingleSentenceEditorControl(ISentence NewSentence)
        {
            this.InitializeComponent();

            this.LoadData(NewSentence);
        }

        /// <summary>
        /// Block初始化
        /// </summary>
        private void InitializeComponent()
        {
            this.backgroundColor = new SolidBrush(SystemColors.Control);
            this.borderColor = new Pen(SystemColors.ControlDark);
            this.sentenceEditPanel = new SentenceEditPanel(this.SentenceContent);
            this.Controls.Add(this.sentenceEditPanel);
            this.sentenceEditPanel.Location = new Point(30, 0);
            this.sentenceEditPanel.Size = new Size(this.Width - 30 - 1, this.Height);
            this.sentenceEditPanel.ItemSize = new SizeF(158, this.sentenceEditPanel.ItemSize.Height);
            this.sentenceEditPanel.ContentChanged += new EventHandler<SentenceEditPanelEventArgs>(this.sentenceEditPanel_ContentChanged);
            this.sentenceEditPanel.ItemSizeChanged += new EventHandler<ItemViewEventArgs>(this.sentenceEditPanel_ItemSizeChanged);
            this.sentenceEditPanel.GetStepInformation += new GetStepInformationEventHandler(sentenceEditPanel_GetStepInformation);
            this.sentenceEditPanel.ItemRemoved += new EventHandler<SentenceEditPanelEventArgs>(sentenceEditPanel_ItemRemoved);
            this.sentenceEditPanel.FocusChanged += new EventHandler(sentenceEditPanel_FocusChanged);
            this.sentenceEditPanel.HotkeyEdit += new EventHandler<SentenceEditPanelEventArgs>(sentenceEditPanel_HotkeyEdit);
            this.sentenceEditPanel.LostFocus += new EventHandler(sentenceEditPanel_LostFocus);
        }

        /// <summary>
        /// 讀入enter點中的Sentence設定內容
        /// </summary>
        /// <param name="SentenceContent"></param>
        public void LoadData(ISentence SentenceContent)
        {
            // Points both the block and its panel at the same sentence, then adds one SectionItem
            // per step in order, so item indexes match step indexes as
            // sentenceEditPanel_ItemRemoved expects.
            this.SentenceContent = SentenceContent;
            this.sentenceEditPanel.SentenceContent = this.SentenceContent;
            foreach (IStep Step in this.SentenceContent.Steps)
            {
                SectionItem NewItem = new SectionItem();
                NewItem.SectionContent = Step;
                this.sentenceEditPanel.Items.Add(NewItem);

                //不是沉默的Step則繪出波形圖
                if (!Step.IsMute)
                {
                    // Mute steps get no preview; the others get a wave bitmap of the section named
                    // by the step, drawn at the item's current size.
                    Services.ActionWave.ActionWaveGraphicProperty PreviewProperty = new Services.ActionWave.ActionWaveGraphicProperty(NewItem.Size);
                    NewItem.PreviewImage = Services.ActionWave.ActionWaveService.GetPreviewSectionBitmap(PreviewProperty, Services.Project.ProjectServices.GetSection(Step.SectionName));
                }
            }
        }

        /// <summary>
        /// 取消繼承的同名事件功能。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// 視窗寬高若動態調整時重新繪出編輯器
        /// </summary>
        /// <param name="eventargs"></param>
        protected override void OnResize(EventArgs eventargs)
        {
            // Keeps the panel to the right of the 30-pixel label strip, one pixel short of the
            // right border, at full height.
            this.sentenceEditPanel.Location = new Point(30, 0);
            this.sentenceEditPanel.Size = new Size(this.Width - 30 - 1, this.Height);
            base.OnResize(eventargs);
        }

        /// <summary>
        /// 重新繪出Block編輯器的UI
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {            
            // Background painting is suppressed, so this fill clears the block before the
            // highlight strip, border and name are drawn.
            e.Graphics.FillRectangle(this.backgroundColor, 0, 0, this.Width, this.Height);

            //依照Block是否focus來更換背景顏色
            if (isSelected)
            {
                // A selected block gets a vertical gradient strip: orange while its panel has
                // focus, grey while it stays selected but focus has moved elsewhere.
                if (sentenceEditPanel.Focused)
                {
                    selectedLabelRectangle = new RectangleF(0, 0, 30, this.Height);
                    selectedBackgroundColor = new LinearGradientBrush(selectedLabelRectangle, Color.White, Color.Orange, 90f);
                    e.Graphics.FillRectangle(selectedBackgroundColor, 0, 0, 35, this.Height);
                }
                else
                {
                    selectedLabelRectangle = new RectangleF(0, 0, 30, this.Height);
                    selectedLostFocusBackgroundColor = new LinearGradientBrush(selectedLabelRectangle, SystemColors.Control, SystemColors.ControlDark, 90f);
                    e.Graphics.FillRectangle(selectedLostFocusBackgroundColor, 0, 0, 35, this.Height);
                }
            }

            e.Graphics.DrawRectangle(borderColor, 0, 0, this.Width - 1, this.Height - 1);

            if (this.SentenceContent != null)
            {
                // The name is centred in the 30-pixel strip left of the panel; a 10-pixel-wide "3"
                // starts at x 10.
                stringSize = e.Graphics.MeasureString(SentenceContent.Name, this.Font);
                e.Graphics.DrawString(SentenceContent.Name, this.Font, this.stringColor, (30 - stringSize.Width) / 2, (this.Height - stringSize.Height) / 2);
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Step焦點異動時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sentenceEditPanel_FocusChanged(object sender, EventArgs e)
        {
            // Writes the field rather than IsSelected, so the panel is not focused again; raising
            // FocusChanged lets the container deselect the other blocks.
            if (sentenceEditPanel.Focused)
            {
                this.isSelected = true;
                if (FocusChanged != null)
                {
                    FocusChanged(this, null);
                }
                this.Refresh();
            }
        }
        
        /// <summary>
        /// Step內容改變時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sentenceEditPanel_ContentChanged(object sender, SentenceEditPanelEventArgs e)
        {
            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
        }

        /// <summary>
        /// Step尺寸改變時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sentenceEditPanel_ItemSizeChanged(object sender, ItemViewEventArgs e)
        {
            // Rebuilds every non-mute preview at the new item size, looking sections up by item
            // name, then repaints the item view once.
            foreach (SectionItem Item in sentenceEditPanel.Sections)
            {
                if (!Item.SectionContent.IsMute)
                {
                    Services.ActionWave.ActionWaveGraphicProperty PreviewProperty = new Services.ActionWave.ActionWaveGraphicProperty(e.ItemSize);
                    Item.PreviewImage = Services.ActionWave.ActionWaveService.GetPreviewSectionBitmap(PreviewProperty, Services.Project.ProjectServices.GetSection(Item.Name));
                }
            }
            sentenceEditPanel.PaintItemView();
        }

        /// <summary>
        /// 取得Step資訊
        /// </summary>
        private Point sentenceEditPanel_GetStepInformation(object Sender, EventArgs Argument)
        {
            if (GetStepInformation != null)
            {
                return GetStepInformation(this, null);
            }

            // With nothing subscribed, (-1, -1) is returned in place of the used count and limit.
            return new Point(-1, -1);
        }

        /// <summary>
        /// 移除Step
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sentenceEditPanel_ItemRemoved(object sender, SentenceEditPanelEventArgs e)
        {
            // Keeps the model in step with the panel by removing the step at the same index the
            // panel removed.
            this.SentenceContent.RemoveStepAt(e.ItemIndex);
        }

        /// <summary>
        /// 編輯Step內容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sentenceEditPanel_HotkeyEdit(object sender, SentenceEditPanelEventArgs e)
        {
            ISection GettedSection;
            SentenceEditPanelEventArgs EventArgs;

            switch (e.EditAction)
            {
                // Add asks upward for the section to insert; nothing happens if no one is
                // subscribed or the answer is null.
                case EditType.Add:                    
                    if (GetSelectedSection != null)
                    {
                        GettedSection = GetSelectedSection(this, null);
                        if (GettedSection != null)
                        {
                            sentenceEditPanel.AddStep(GettedSection);
                            if (ContentChanged != null)
                            {
                                ContentChanged(this, null);
                            }
                        }
                    }
                    break;
                case EditType.Remove:
                    // Remove acts only when a step item is selected in the panel.
                    if(sentenceEditPanel.SelectedItem != null)
                    {
                        sentenceEditPanel.RemoveStep();
                        if (ContentChanged != null)
                        {
                            ContentChanged(this, null);
                        }
                    }
                    break;
                case EditType.Previous:
                    // Previous and Next are not handled inside the block; a new event carrying
                    // only the direction goes to the container, which moves the selection to the
                    // neighbouring block.
                    EventArgs = new SentenceEditPanelEventArgs();
                    EventArgs.EditAction = e.EditAction;
                    if (SelectedItemChanged != null)
                    {
                        SelectedItemChanged(this, EventArgs);
                    }
                    break;
                case EditType.Next:
                    EventArgs = new SentenceEditPanelEventArgs();
                    EventArgs.EditAction = e.EditAction;
                    if (SelectedItemChanged != null)
                    {
                        SelectedItemChanged(this, EventArgs);
                    }
                    break;                                                                
            }
        }

        /// <summary>
        /// 失去Panel焦點時重新繪出Panel的外觀
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sentenceEditPanel_LostFocus(object sender, EventArgs e)
        {
            // Repaints so a selected block's strip switches from orange to grey.
            this.Refresh();
        }

        /// <summary>
        /// 滑鼠按下時
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Clicking the block, including its label strip, selects it and moves focus to its
            // panel.
            this.IsSelected = true;
            this.sentenceEditPanel.Focus();
            this.Refresh();
            if (FocusChanged != null)
            {
                FocusChanged(this, null);
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// 重新刷新視窗外觀
        /// </summary>
        public void RefreshPreview()
        {
            // Passed straight to the panel, which redraws the step previews.
            this.sentenceEditPanel.RefreshPreview();
        }        
    }
}
