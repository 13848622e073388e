/*
 * Hosts a vertical stack of signal channel editors in which each ActionChannelControl in Controls
 * is followed by its ActionChannelSplitter, and the layout, drag, scroll and removal code finds
 * one from the other at index ± 1. Child events enter through the newChannel_ handlers, which
 * update the shared cursor line, selected range and selection list, repaint the cursor lines and
 * re-raise group events. SelectedMode, SelectedChannels and SelectedChannel hold the selection,
 * which clicks change according to the live Ctrl and Shift keys. Edit calls fan out to channel
 * controls and return before/after snapshots keyed by channel name, which DataUndo and DataRedo
 * write back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;
using System.Runtime.InteropServices; 

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// 訊號通道群組控制項
    /// </summary>
    class ActionChannelGroupControl : Panel
    {
        #region 聲明與初始化

        /// <summary>
        /// Fills the whole client area in OnPaint, which is why OnPaintBackground can stay empty.
        /// </summary>
        readonly Brush backgroundColor;
        Pen marginColor;
        /// <summary>
        /// Loop counter kept at class level and shared by the splitter drag handlers, Positioner
        /// and Clear instead of a local; Positioner advances it by two controls per pass to walk
        /// channel/splitter pairs.
        /// </summary>
        int i;
        /// <summary>
        /// Sum of the heights of every enabled channel and its splitter, rebuilt by Positioner and
        /// reported through VerticalScrollMaximumValueChanged; while it is 0, that event is not
        /// raised.
        /// </summary>
        int totalLength;
        /// <summary>
        /// Result flag shared by the fan-out edit methods; when several child calls run, it ends up
        /// holding only the last child's return value.
        /// </summary>
        bool rev;
        /// <summary>
        /// Controls index of the channel being removed; its splitter sits at index + 1.
        /// </summary>
        int index;
        /// <summary>
        /// Vertical scroll position in pixels. Positioner puts the first enabled channel at Y = 1 -
        /// vScrollBarValue, VerticalScrolling subtracts its Offset from it, and
        /// EnsureSelectedChannelVisible adjusts it when it shifts the stack. Example: starting from
        /// 0, VerticalScrolling(-40) makes it 40, and a later relayout puts the first enabled
        /// channel at Y = -39.
        /// </summary>
        int vScrollBarValue;
        /// <summary>
        /// Pixel shift that EnsureSelectedChannelVisible applies to every enabled channel and
        /// splitter; a positive value moves them down.
        /// </summary>
        int offset;
        /// <summary>
        /// Scratch result of HScaleValueToPixel.
        /// </summary>
        double tempDouble;
        /// <summary>
        /// Pixel x positions of the cursor line and of the range ends, each computed as
        /// HScaleValueToPixel(value) + drawLineStartOffset whenever the cursor or range is set
        /// through this class.
        /// </summary>
        double drawCursorLineOffset;
        double drawSelectedRangeStart;
        double drawSelectedRangeEnd;
        /// <summary>
        /// Previous and current pointer positions that NewSplitter_Draged compares so it can ignore
        /// drag notifications in which the pointer has not moved.
        /// </summary>
        Point oldPosition;
        Point newPosition;
        /// <summary>
        /// Context menu kept so that channels created later by AddChannel get the same menu that
        /// SetContextMenuStrip gave the existing ones.
        /// </summary>
        ContextMenuStrip popMenu;
        /// <summary>
        /// Count of consecutive quick-select steps. GetSectionSelectedRange increments it on every
        /// call and steps repeatTimes - 1 extra nodes beyond the first boundary it finds, so
        /// repeated hotkey presses reach further. SectionCrossing, the None/default hotkey case and
        /// a side step that hits the opposite edge reset it to 0; all quick-select directions share
        /// this one counter.
        /// </summary>
        int repeatTimes;
        ChannelMode operatingMode;
        NodeType nodeType;
        bool optimizeView;
        bool canEdited;
        /// <summary>
        /// Starts true, matching what RefreshCanZoomIn gives for a group with no channels (zoom in
        /// allowed, zoom out not).
        /// </summary>
        bool canZoomIn = true;
        bool canZoomOut;
        /// <summary>
        /// Cached non-empty-range flag. GetSectionSelectedRange reads this field rather than the
        /// HasSelectedRange property, so it is current only after the property is read,
        /// SetSelectedRange runs, or a cursor-line path clears it to false.
        /// </summary>
        bool hasSelectedRange;
        PasteType pasteMethod;
        /// <summary>
        /// Controls index used by EnsureSelectedChannelVisible; Positioner and
        /// CheckSelectedModeStatus declare locals of the same name that hide this field.
        /// </summary>
        int idx = -1;

        /// <summary>
        /// 取得或設定水平方向之標尺的基本屬性值
        /// </summary>
        public HorizontalScale HScaleProperties { get; set; }

        /// <summary>
        /// 取得或設定編輯模式（Level / Pin / Vsync / Frequency）
        /// </summary>
        public ChannelMode OperatingMode
        {
            get { return operatingMode; }
            set
            {
                // The new mode is pushed into every child channel before the repaint, so the
                // children and the cursor-line drawing in OnPaint, which happens only in
                // ChannelMode.Normal, switch together.
                operatingMode = value;

                //設置子物件之編輯模式
                SetAllChannelMode(operatingMode);

                //重畫
                this.Refresh();
            }
        }

        /// <summary>
        /// 取得或設定節點型態（Strobe / Edge）
        /// </summary>
        public NodeType NodeType
        {
            get { return nodeType; }
            set
            {
                // Pushed to every existing channel control; no repaint is triggered here.
                nodeType = value;

                //設置子物件節點型態
                SetAllChannelNodeType(nodeType);
            }
        }

        /// <summary>
        /// 取得或設定檢視優化
        /// </summary>
        public bool OptimizeView
        {
            get { return optimizeView; }
            set
            {
                // Pushed to every existing channel control without a repaint.
                optimizeView = value;

                //設置子物件檢視優化
                SetAllChannelOptimizeView(optimizeView);
            }
        }
        
        /// <summary>
        /// 取得是否可以編輯選取通道的訊號
        /// </summary>
        public bool CanEdited
        {
            // Recomputed on every read. RefreshCanEdited lets each channel control overwrite the
            // flag, so the answer is the CanEdited value of the last channel control in Controls
            // order; with no channels the previous value is kept.
            get
            {
                //刷新可編輯狀態
                RefreshCanEdited();

                return canEdited;
            }
        }

        /// <summary>
        /// 取得是否可以再放大視圖
        /// </summary>
        public bool CanZoomIn
        {
            // Recomputed from the children on every read rather than cached.
            get
            {
                //刷新可否再放大狀態
                RefreshCanZoomIn();

                return canZoomIn;
            }
        }

        /// <summary>
        /// 取得是否可以再縮小視圖
        /// </summary>
        public bool CanZoomOut
        {
            // Recomputed from the children on every read rather than cached.
            get
            {
                //刷新可否再縮小狀態
                RefreshCanZoomOut();

                return canZoomOut;
            }
        }

        /// <summary>
        /// 取得或設定處理模式（單獨 / 族群）
        /// </summary>
        public SelectedMode SelectedMode { get; set; }

        /// <summary>
        /// 取得目前是否有選取範圍（選取範圍起點為-1 && 終點為-1，表示沒有選取範圍）
        /// </summary>
        public bool HasSelectedRange
        {
            get
            {
                
                // A range counts only when both ends are set and differ: (-1, -1) and (5, -1) give
                // false, (20, 20) gives false, (10, 30) gives true. Reading the property also
                // writes the cached field that GetSectionSelectedRange relies on.
                if ((SelectedRange.Start == -1) ||
                    (SelectedRange.End == -1) ||
                    (SelectedRange.Start == SelectedRange.End))
                {
                    hasSelectedRange = false;
                }
                else
                {
                    hasSelectedRange = true;
                }

                return hasSelectedRange;
            }
        }

        /// <summary>
        /// 取得或設定Paste方法
        /// </summary>
        public PasteType PasteMethod
        {
            get { return pasteMethod; }
            set
            {
                // Pushed to every channel control; Cut2 and Paste2 also branch on this value
                // (Replace or Insert) at group level.
                pasteMethod = value;

                //設置子物件之Paste方法
                SetAllChannelPasteMethod(pasteMethod);
            }
        }

        /// <summary>
        /// 取得選取的頻道們
        /// </summary>
        public List<IChannel> SelectedChannels { get; } = new List<IChannel>(); 

        /// <summary>
        /// 取得或設定游標線的位置
        /// </summary>
        public double CursorLineOffset { get; set; }

        /// <summary>
        /// 取得或設定目前選取範圍
        /// </summary>
        public Range SelectedRange { get; set; } = new Range(-1, -1);

        /// <summary>
        /// 取得或設定目前游標位置
        /// </summary>
        public Coordinates CurrentLocation { get; set; } = new Coordinates();

        /// <summary>
        /// 取得或設定SectionContent
        /// </summary>
        public ISection SectionContent { get; set; }

        /// <summary>
        /// 取得或設定目前選取通道
        /// </summary>
        public IChannel SelectedChannel { get; set; }

        /// <summary>
        /// Buffer filled by Copy2, which clears and refills it on each call and returns this same
        /// list instance, so a list obtained from an earlier Copy2 call changes when Copy2 runs
        /// again.
        /// </summary>
        public List<IChannel> SelectedNodes { get; set; } = new List<IChannel>();

        /// <summary>
        /// Set to true when a child reports a selection change or by newChannel_FocusChanged; no
        /// code in this class sets it back to false.
        /// </summary>
        private bool focused = false;

        /// <summary>
        /// 此控制項是否已有焦點
        /// </summary>
        public override bool Focused
        {
            get
            {
                // Reports the field rather than Windows keyboard focus, so it stays true after the
                // first child selection event.
                return focused;
            }
        }

        /// <summary>
        /// Raised by Positioner with the scrollable extent totalLength + Height - 2.
        /// </summary>
        public event VerticalScrollMaximumValueChangedEventHandler VerticalScrollMaximumValueChanged;

        /// <summary>
        /// The following events relay child notifications. Most handlers repaint first and pass the
        /// child's sender and arguments on, while SelectAllRange and PreviewGraphicChanged are
        /// raised with this control as sender and null arguments.
        /// </summary>
        public event EventHandler<ActionChannelEventArgs> SelectedRangeChanged;

        public event EventHandler<ActionChannelEventArgs> CursorLineOffsetChanged;

        public event EventHandler<ActionChannelEventArgs> CurrentLocationChanged;

        public event EventHandler SelectAllRange;

        public event EventHandler PreviewGraphicChanged;

        public event EventHandler<ActionChannelContentChangedEventArgs> ChannelContentChanged;

        /// <summary>
        /// Raised only by EnsureSelectedChannelVisible after it shifts the stack, carrying the new
        /// vScrollBarValue.
        /// </summary>
        public event EventHandler<ActionChannelGroupEventArgs> VScrollBarValueChanged;

        /// <summary>
        /// Raised by newChannel_HotkeyEdit, with this control as sender, for the hotkey actions
        /// that are passed on rather than handled here.
        /// </summary>
        public event EventHandler<ActionChannelEventArgs> HotkeyEdit;

        #endregion 聲明與初始化

        /// <summary>
        /// 建構一個ActionChannelGroupControl物件的實體
        /// </summary>
        public ActionChannelGroupControl()
        {
            // The panel is user-painted, double-buffered and redrawn on resize; together with the
            // empty OnPaintBackground, OnPaint is the only code that paints the panel surface.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            backgroundColor = new SolidBrush(SystemColors.ControlDark);
            marginColor = new Pen(SystemColors.ControlDark);
        }

        Pen cursorLineColor = new Pen(Color.Red);

        /// <summary>
        /// Horizontal pixel where the time axis begins. HScaleToPixel includes it, callers of
        /// HScaleValueToPixel add it themselves, and the splitter drag marker starts there.
        /// </summary>
        readonly int drawLineStartOffset = 78;

        /// <summary>
        /// Five-pixel hatched pen for the temporary marker line drawn when a splitter drag begins.
        /// </summary>
        readonly Pen dragLineColor = new Pen(new HatchBrush(HatchStyle.Weave,
                Color.White,
                Color.Black), 5);

        /// <summary>
        /// 拖曳分割線期間發生之事件的事件處理程序
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="Offset"></param>
        void ActionWaveWindowEventHandler_DragSplitLine(object Sender, int Offset)
        {
            // Resizes the channel above a dragged splitter. The splitter is found by comparing
            // Locations, so Controls[i - 1] is the channel paired with it. The resize is refused
            // when the channel would drop below 100 pixels, but the relayout and repaint below
            // still run.
            if (Sender is ActionChannelSplitter)
            {
                for (i = 0; i < this.Controls.Count; i++)
                {
                    if (this.Controls[i].Location == ((Sender as ActionChannelSplitter)).Location)
                    {
                        // Example: a 120-pixel channel dragged by Offset -30 would become 90,
                        // below 100, so nothing changes. With Offset -20 it becomes 100, and the
                        // splitter Y set to Offset is overwritten right after, when Positioner
                        // restacks the splitter below its channel.
                        if (this.Controls[i - 1].Height + Offset < 100)
                        {
                            break;
                        }

                        this.Controls[i].Location = new Point(this.Controls[i].Location.X, Offset);
                        this.Controls[i - 1].Size = new Size(this.Controls[i - 1].Width, this.Controls[i - 1].Height + Offset);

                        break;
                    }
                }

                //重新定位訊號通道
                Positioner();

                this.Refresh();
            }
        }

        /// <summary>
        /// 時間位置轉像素位置
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        double HScaleToPixel(double value)
        {
            // Converts a time value to a panel x coordinate: the distance from StartValue in scale
            // units, times pixels per unit at the current ratio, plus StartOffset and
            // drawLineStartOffset. Example: with StartOffset 10, StartValue 0, ValuePerScale 100,
            // PixelPerScale 50 and CurrentRatio 2, value 250 gives 78 + 10 + 2.5 × 100 = 338.
            return drawLineStartOffset + HScaleProperties.StartOffset +
                        ((value - HScaleProperties.StartValue) / HScaleProperties.ValuePerScale) *
                        (HScaleProperties.PixelPerScale * HScaleProperties.CurrentRatio);
        }
        
        /// <summary>
        /// 引發 PaintBackground 事件。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// 引發 Paint 事件。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Every paint fills the full rectangle first, because with AllPaintingInWmPaint and an
            // empty OnPaintBackground nothing else clears the previous cursor lines.
            e.Graphics.FillRectangle(backgroundColor, 0, 0, this.Width, this.Height);

            #region 繪製游標線

            // Cursor lines are drawn only in ChannelMode.Normal; other modes show just the
            // background.
            if (operatingMode == ChannelMode.Normal)
            {
                Pen cursorLinePen = new Pen(Color.Red);

                // With both range ends set, two lines mark the range; a zero-width range such as
                // (20, 20) also takes this branch and draws both lines at one x. Otherwise a
                // single line marks CursorLineOffset.
                if ((SelectedRange.Start != -1) &&
                (SelectedRange.End != -1))
                {
                    float startPixel = (float)HScaleToPixel(SelectedRange.Start);
                    float endPixel = (float)HScaleToPixel(SelectedRange.End);

                    e.Graphics.DrawLine(cursorLinePen, startPixel, 0, startPixel, this.Height);
                    e.Graphics.DrawLine(cursorLinePen, endPixel, 0, endPixel, this.Height);
                }
                else
                {
                    float offset = (float)HScaleToPixel(CursorLineOffset);
                    e.Graphics.DrawLine(cursorLinePen, offset, 0, offset, this.Height);
                }

                // The pen is created for each paint and released here.
                cursorLinePen.Dispose();
            }

            #endregion 繪製游標線
        }

        /// <summary>
        /// 執行改變子物件的大小至指定的寬度和高度
        /// </summary>
        /// <param name="eventargs"></param>
        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            // Relayout on every resize so that child widths follow the panel (Width - 2) and the
            // scroll maximum is announced again.
            Positioner();
        }

        /// <summary>
        /// 重新調整訊號通道的位置並更新垂直捲軸
        /// </summary>
        public void Positioner()
        {
            // Stacks the enabled channels top to bottom, each below its nearest enabled
            // predecessor, parks the disabled ones above the panel, sets all widths and reports
            // the scroll maximum. It relies on Controls holding channel, splitter, channel,
            // splitter… in the same order as SectionContent.Channels.
            int maxTotalChannelLength = 0;
            int idx = -1;

            //取得最大可顯示的訊號通道長度
            foreach (Control ctr in this.Controls)
            {
                // First pass: the total height of the enabled channels plus their splitters, used
                // only to clamp vScrollBarValue. Example: three enabled 100-pixel channels with
                // 5-pixel splitters give 315, so on a 200-pixel panel the scroll value is capped
                // at 515.
                if (ctr is ActionChannelControl &&
                    (ctr as ActionChannelControl).Enable)
                {
                    idx = this.Controls.IndexOf(ctr);
                    maxTotalChannelLength = maxTotalChannelLength + ctr.Height + this.Controls[idx + 1].Height;
                }
            }

            //若垂直捲軸目前的位置超出最大可顯示值，則將垂直捲軸設定為最大
            if (vScrollBarValue > maxTotalChannelLength + this.Height)
            {
                vScrollBarValue = maxTotalChannelLength + this.Height;
            }

            //沒有任何的子物件則直接離開
            if (this.Controls.Count == 0)
            {
                // Nothing to lay out, and no scroll maximum event is raised.
                return;
            }

            // Second pass. Each iteration handles the channel at even index i and its splitter at
            // i + 1; the extra i++ at the end of the body makes the loop advance by two.
            totalLength = 0;
            idx = 0;

            List<bool> visibleContainer = new List<bool>();

            for (i = 0; i < this.Controls.Count; i++)
            {
                visibleContainer.Clear();
                foreach (Control ctr in this.Controls)
                {
                    visibleContainer.Add(ctr.Visible);
                }

                // For every channel after the first, the nearest enabled predecessor is looked up
                // in SectionContent.Channels, so SectionContent must be set before a second
                // channel is positioned.
                if (i > 0)
                {
                    if (this.Controls[i] is ActionChannelControl)
                    {

                        string name;

                        name = (this.Controls[i] as ActionChannelControl).ChannelName;

                        if ((this.Controls[i] as ActionChannelControl).Enable)
                        {
                            this.Controls[i].Visible = true;
                            this.Controls[i + 1].Visible = true;
                            // Control index i maps to section channel i / 2, so the predecessor
                            // starts at (i + 1) / 2 - 1. The loop then walks back past disabled
                            // section channels and yields -1 when none before it is enabled.
                            // Example: for i = 6 it starts at section channel 2, and if channels 2
                            // and 1 are disabled and 0 is enabled, idx becomes 0.
                            idx = (i + 1) / 2 - 1;

                            while (true)
                            {
                                if (SectionContent.Channels[idx].Enable == false)
                                {
                                    if (idx - 1 >= 0)
                                    {
                                        --idx;
                                        continue;
                                    }
                                    else
                                    {
                                        idx = -1;
                                        break;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }

                            if (idx != -1)
                            {
                                // Converts the section index to the Controls index of that
                                // channel's splitter (section 0 → control 1, section 2 → control
                                // 5), and the channel is placed one pixel below that splitter's
                                // bottom edge.
                                idx = (idx + 1) * 2 - 1;

                                this.Controls[i].Location = new Point(1, this.Controls[idx].Location.Y + this.Controls[idx].Height + 1);
                                this.Controls[i + 1].Location = new Point(1, this.Controls[i].Location.Y + this.Controls[i].Height);
                            }
                            else
                            {
                                // No enabled channel lies above this one, so it becomes the top of
                                // the stack, shifted by the scroll position.
                                this.Controls[i].Location = new Point(1, 1 - vScrollBarValue);
                                this.Controls[i + 1].Location = new Point(1, this.Controls[i].Location.Y + this.Controls[i].Height);
                            }

                            totalLength += this.Controls[i].Height + this.Controls[i + 1].Height;
                        }
                        else
                        {
                            // Disabled channels stay Visible but are moved above the panel by
                            // twice the larger of their own height and the panel height, which
                            // keeps them out of view. VerticalScrolling and
                            // EnsureSelectedChannelVisible skip them.
                            if (this.Controls[i].Height > this.Height)
                            {
                                this.Controls[i].Location = new Point(1, 0 - this.Controls[i].Height * 2);
                            }
                            else
                            {
                                this.Controls[i].Location = new Point(1, 0 - this.Height * 2);
                            }
                            this.Controls[i + 1].Location = new Point(1, this.Controls[i].Location.Y + this.Controls[i].Height);

                            this.Controls[i].Visible = true;
                            this.Controls[i + 1].Visible = true;
                        }
                    }
                }
                else
                {
                    // The first channel (i == 0) sits at 1 - vScrollBarValue when enabled and is
                    // parked off-screen like the others when disabled.
                    if (this.Controls[i] is ActionChannelControl)
                    {
                        string name;

                        name = (this.Controls[i] as ActionChannelControl).ChannelName;

                        if ((this.Controls[i] as ActionChannelControl).Enable)
                        {
                            this.Controls[i].Visible = true;
                            this.Controls[i + 1].Visible = true;

                            if (i == 0)
                            {
                                this.Controls[i].Location = new Point(1, 1 - vScrollBarValue);
                                this.Controls[i + 1].Location = new Point(1, this.Controls[i].Location.Y + this.Controls[i].Height);
                            }
                            else
                            {
                                this.Controls[i].Location = new Point(1, this.Controls[i].Location.Y);
                                this.Controls[i + 1].Location = new Point(1, this.Controls[i].Location.Y + this.Controls[i].Height);
                            }

                            totalLength += this.Controls[i].Height + this.Controls[i + 1].Height;
                        }
                        else
                        {
                            if (this.Controls[i].Height > this.Height)
                            {
                                this.Controls[i].Location = new Point(1, 0 - this.Controls[i].Height * 2);
                            }
                            else
                            {
                                this.Controls[i].Location = new Point(1, 0 - this.Height * 2);
                            }
                            this.Controls[i + 1].Location = new Point(1, this.Controls[i].Location.Y + this.Controls[i].Height);

                            this.Controls[i].Visible = true;
                            this.Controls[i + 1].Visible = true;
                        }
                    }
                }

                // Only the width changes; each channel keeps the height set by dragging, the mouse
                // wheel or SetAllChannelHeight.
                this.Controls[i].Size = new Size(this.Width - 2, this.Controls[i].Height);
                this.Controls[i + 1].Size = new Size(this.Width - 2, this.Controls[i + 1].Height);
                
                //跳至下一份訊號通道
                i++;
            }

            //通知垂直捲軸最大可顯示值之變更
            if (totalLength != 0 && VerticalScrollMaximumValueChanged != null)
            {
                // The reported maximum is the stacked height plus one panel height minus 2, e.g.
                // 315 + 200 - 2 = 513.
                VerticalScrollMaximumValueChanged(totalLength + this.Height - 2);
            }

            List<Point> locations = new List<Point>();

            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    locations.Add(ctr.Location);
                }
            }
        }

        /// <summary>
        /// 垂直捲軸捲動
        /// </summary>
        /// <param name="Offset"></param>
        public void VerticalScrolling(int Offset)
        {
            // Moves every enabled channel and its splitter by Offset pixels and records the
            // opposite change in vScrollBarValue, so that a later Positioner reproduces the same
            // positions. Example: Offset -20 adds 20 to vScrollBarValue and lifts each enabled
            // pair by 20 pixels. Disabled channels stay parked.
            vScrollBarValue += Offset * -1;

            for (int i = 0; i < this.Controls.Count; i++)
            {
                if (this.Controls[i] is ActionChannelControl)
                {
                    ActionChannelControl tempsss = this.Controls[i] as ActionChannelControl;

                    if (tempsss.Enable == true)
                    {
                        string stemp = tempsss.ChannelName;
                        int tempOP = tempsss.Location.Y;
                        int temptemp = tempsss.Height;
                        this.Controls[i].Location = new Point(this.Controls[i].Location.X, this.Controls[i].Location.Y + Offset);
                        this.Controls[i + 1].Location = new Point(this.Controls[i + 1].Location.X, this.Controls[i + 1].Location.Y + Offset);
                    }
                }
            }

            this.Refresh();
        }

        /// <summary>
        /// 增加一份訊號通道
        /// </summary>
        /// <param name="NewChannel"></param>
        /// <returns></returns>
        public bool AddChannel(IChannel NewChannel)
        {
            // newChannel
            ActionChannelControl newChannel = new ActionChannelControl(new ActChannelProperty { ChannelName = NewChannel.Name, Label = NewChannel.Label, HScale = HScaleProperties, Mode = operatingMode });

            // The first channel of an empty group starts at (1, 1); later channels get their
            // position from the Positioner call at the end.
            if (this.Controls.Count == 0)
            {
                newChannel.Location = new Point(1, 1);
            }

            // The channel goes into Controls before its splitter. This order must hold, because
            // other methods find a channel's splitter at index + 1 and a splitter's channel at
            // index - 1.
            this.Controls.Add(newChannel);

            #region 加入事件處理程序

            // Each child event goes to a handler in this class that updates group state, repaints
            // and usually re-raises a group-level event, so outside code subscribes only to this
            // control.
            newChannel.CheckDuplicateChannelName += new ActionChannelCheckDuplicateChannelNameEventHandler(newChannel_CheckDuplicateChannelName);
            newChannel.SelectedRangeChanged += new EventHandler<ActionChannelEventArgs>(newChannel_SelectedRangeChanged);
            newChannel.CurrentLocationChanged += new EventHandler<ActionChannelEventArgs>(newChannel_CurrentLocationChanged);
            newChannel.CursorLineOffsetChanged += new EventHandler<ActionChannelEventArgs>(newChannel_CursorLineOffsetChanged);
            newChannel.SelectAllRange += new EventHandler(newChannel_SelectAllRange);
            newChannel.PreviewGraphicChanged += new EventHandler(newChannel_PreviewGraphicChanged);
            newChannel.ContentChanged += new EventHandler<ActionChannelContentChangedEventArgs>(newChannel_ContentChanged);
            newChannel.HotkeyEdit += new EventHandler<ActionChannelEventArgs>(newChannel_HotkeyEdit);
            newChannel.MouseOperation += new EventHandler<ActionChannelEventArgs>(newChannel_MouseOperation);
            newChannel.IsSelectedChanged += new EventHandler<ActionChannelEventArgs>(newChannel_IsSelectedChanged);
            newChannel.LostFocused += new EventHandler(newChannel_LostFocused);
            newChannel.HeightChanged += new EventHandler<MouseEventArgs>(newChannel_HeightChanged);

            #endregion

            // Applies a menu that was set earlier through SetContextMenuStrip.
            if (popMenu != null)
            {
                newChannel.SetContextMenuStrip(popMenu);
            }

            ActionChannelSplitter newSplitter = new ActionChannelSplitter();
            newSplitter.Draged += new ActionChannelSplitterDragedEventHandler(NewSplitter_Draged);
            newSplitter.DragBegin += new EventHandler(NewSplitter_DragBegin);
            this.Controls.Add(newSplitter);

            // The data is loaded only after both controls are in place, then the whole group is
            // laid out again. There is no failure path, and the method returns true.
            newChannel.LoadData(NewChannel);
            
            Positioner();

            return true;
        }

        /// <summary>
        /// 移除指定名稱之訊號通道
        /// </summary>
        /// <param name="ChannelName"></param>
        /// <returns></returns>
        public bool RemoveChannel(string ChannelName)
        {
            // The splitter at index + 1 is removed before the channel, because removing the
            // channel first would shift the splitter down to index. The break right after the
            // removal keeps the foreach from continuing over the changed collection. Layout is not
            // recomputed here, and true is returned even when no channel has that name.
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl &&
                    (ctr as ActionChannelControl).ChannelName == ChannelName)
                {
                    // Removing the selected channel drops the SelectedChannel reference;
                    // SelectedChannels is left as it is.
                    if ((ctr as ActionChannelControl).IsSelected == true)
                    {
                        //移除選取的訊號通道
                        SelectedChannel = null;
                    }
                    index = this.Controls.IndexOf(ctr);
                    this.Controls.RemoveAt(index + 1);
                    this.Controls.Remove(ctr);
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// 移除目前選取之訊號通道
        /// </summary>
        /// <returns></returns>
        public bool RemoveChannel()
        {
            // Same removal, applied to the first selected channel control in Controls order.
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl &&
                    (ctr as ActionChannelControl).IsSelected == true)
                {
                    index = this.Controls.IndexOf(ctr);
                    this.Controls.RemoveAt(index + 1);
                    this.Controls.Remove(ctr);

                    //移除選取的訊號通道
                    SelectedChannel = null;
                    break;
                }
            }
            return true;
        }

        void newChannel_HeightChanged(object sender, MouseEventArgs e)
        {
            // Mouse-wheel resize: each 120-unit notch scales the height by 1.3 up or down, and the
            // result is clamped to 100..1296 pixels. Example: height 100 with Delta 240 gives 100
            // × 1.69 = 169, and height 100 with Delta -120 gives about 76.9, which is raised to
            // 100.
            ActionChannelControl tempSrc = null;
            double tempDouble = 0;
            // Integer division: a Delta smaller than 120 in size, such as 60, gives 0 notches, so
            // only the clamp can change the height.
            int offset = e.Delta / 120;

            if (sender is ActionChannelControl)
            {
                tempSrc = sender as ActionChannelControl;
            }

            if (offset > 0)
            {
                tempDouble = tempSrc.Height * Math.Pow(1.3f, offset);
            }
            else
            {
                tempDouble = tempSrc.Height * Math.Pow(1.3f, offset);
            }

            if (tempDouble < 100)
            {
                tempDouble = 100;
            }
            else if (tempDouble > 1296)
            {
                tempDouble = 1296;
            }

            // Alone resizes only the channel that received the wheel. Family gives every channel
            // in SelectedChannels, matched by name, the height computed from that one channel, so
            // channels of different heights end up equal.
            switch (this.SelectedMode)
            {
                case SelectedMode.Alone:
                    tempSrc.Size = new Size(tempSrc.Width, (int)tempDouble);

                    break;
                case SelectedMode.Family:
                    #region Family
                    foreach (IChannel channel in this.SelectedChannels)
                    {
                        foreach (Control ctr in this.Controls)
                        {
                            if (ctr is ActionChannelControl &&
                                (ctr as ActionChannelControl).ChannelName == channel.Name)
                            {
                                (ctr as ActionChannelControl).Size = new Size((ctr as ActionChannelControl).Width, (int)tempDouble);
                                break;
                            }
                        }
                    }
                    #endregion 
                    break;
            }

            // Restack after the heights change, then repaint.
            Positioner();
            this.Refresh();
        }

        /// <summary>
        /// 訊號通道獲得焦點期間所發生之事件的事件處理程序
        /// </summary>
        /// <param name="ChannelName"></param>
        void newChannel_FocusChanged(string ChannelName)
        {
            // Marks the group focused, deselects every other channel control and makes the named
            // channel the SelectedChannel; if no channel has that name, SelectedChannel ends up
            // null.
            focused = true;

            //清除選取的訊號通道
            SelectedChannel = null;

            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    if ((ctr as ActionChannelControl).ChannelName != ChannelName)
                    {
                        (ctr as ActionChannelControl).IsSelected = false;
                    }
                    else
                    {
                        SelectedChannel = (ctr as ActionChannelControl).ChannelData;
                    }
                }
            }
        }

        /// <summary>
        /// 宣告CheckDuplicateChannelName事件之虛擬方法的實作
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="CheckName"></param>
        /// <returns></returns>
        bool newChannel_CheckDuplicateChannelName(object Sender, string CheckName)
        {
            // Answers a child's rename check with true when another channel control already
            // carries CheckName. The sender is excluded by comparing names, so checking a
            // channel's own current name gives false. Example: with channels A and B, B asking for
            // "A" gives true and B asking for "B" gives false.
            rev = false;

            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl &&
                    (ctr as ActionChannelControl).ChannelName == CheckName &&
                    (ctr as ActionChannelControl).ChannelName != (Sender as ActionChannelControl).ChannelName)
                {
                    rev = true;
                    break;
                }
            }

            return rev;
        }

        /// <summary>
        /// 開始拖曳分割線
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void NewSplitter_DragBegin(object sender, EventArgs e)
        {
            // Repaints first to erase any earlier marker, then draws a hatched horizontal line at
            // the pointer's height directly onto the window outside OnPaint, from
            // drawLineStartOffset to the right edge; the next Refresh paints over it.
            if (sender is ActionChannelSplitter)
            {
                this.Refresh();

                using (WindowGraphics windowGraphics = new WindowGraphics(this))
                {
                    Point position = this.PointToClient(Control.MousePosition);

                    windowGraphics.Graphics.DrawLine(dragLineColor, drawLineStartOffset, position.Y, this.Width, position.Y);
                }
            }
        }

        /// <summary>
        /// 拖曳分割線期間發生之事件的事件處理程序
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="Offset"></param>
        void NewSplitter_Draged(object Sender, int Offset)
        {

            // A notification that reports the same pointer position as the previous one returns
            // early, so repeated events without movement do no work.
            this.newPosition = this.PointToScreen(Control.MousePosition);

            if (this.newPosition.X == this.oldPosition.X && this.newPosition.Y == this.oldPosition.Y)
            {
                return;
            }

            this.oldPosition = new Point(newPosition.X, newPosition.Y);

            switch (SelectedMode)
            {
                case SelectedMode.Alone:
                    // Alone: the splitter is found by Location, and Controls[i - 1] is its
                    // channel. The new height is the old height plus Offset but never below
                    // NameSize.Width + 1, and a sum below 0 stops without any change. Example:
                    // height 120, NameSize.Width 60 and Offset -80 give 40, so the height becomes
                    // 61; Offset -20 gives 100.
                    if (Sender is ActionChannelSplitter)
                    {
                        for (i = 0; i < this.Controls.Count; i++)
                        {
                            if (this.Controls[i].Location == ((Sender as ActionChannelSplitter)).Location)
                            {
                                if ((this.Controls[i - 1].Height + Offset) < 0)
                                {
                                    break;
                                }

                                // The splitter's Y is set to Offset here, and Positioner then
                                // restacks it below its channel.
                                this.Controls[i].Location = new Point(this.Controls[i].Location.X, Offset);

                                if (this.Controls[i - 1] is ActionChannelControl)
                                {
                                    if ((this.Controls[i - 1] as ActionChannelControl).Height + Offset < (this.Controls[i - 1] as ActionChannelControl).NameSize.Width)
                                    {
                                        (this.Controls[i - 1] as ActionChannelControl).Size = new Size((this.Controls[i - 1] as ActionChannelControl).Width, (int)(this.Controls[i - 1] as ActionChannelControl).NameSize.Width + 1);
                                    }
                                    else
                                    {
                                        (this.Controls[i - 1] as ActionChannelControl).Size = new Size((this.Controls[i - 1] as ActionChannelControl).Width, ((this.Controls[i - 1] as ActionChannelControl).Height + Offset));
                                    }
                                }

                                break;
                            }
                        }

                        //重新定位訊號通道
                        Positioner();

                        this.Refresh();
                    }
                    break;
                case SelectedMode.Family:
                    #region SelectedMode == Family
                    // Family: every enabled, selected channel changes by the same Offset with the
                    // same floor. Splitters are not moved directly, because Positioner restacks
                    // them.
                    for (i = 0; i < this.Controls.Count; i++)
                    {
                        if (this.Controls[i] is ActionChannelControl &&
                            (this.Controls[i] as ActionChannelControl).Enable &&
                            (this.Controls[i] as ActionChannelControl).IsSelected == true)
                        {
                            if ((this.Controls[i] as ActionChannelControl).Height + Offset < (this.Controls[i] as ActionChannelControl).NameSize.Width)
                            {

                                (this.Controls[i] as ActionChannelControl).Size = new Size((this.Controls[i] as ActionChannelControl).Width, (int)((this.Controls[i] as ActionChannelControl).NameSize.Width + 1));
                            
                            }
                            else
                            {
                                (this.Controls[i] as ActionChannelControl).Size = new Size((this.Controls[i] as ActionChannelControl).Width, ((this.Controls[i] as ActionChannelControl).Height + Offset));
                            }
                        }
                    }

                    //重新定位訊號通道
                    Positioner();

                    this.Refresh();
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// 當游標線位移變更時所發生之事件的事件處理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newChannel_CursorLineOffsetChanged(object sender, ActionChannelEventArgs e)
        {
            //取得游標線的位置
            CursorLineOffset = e.CursorLineOffset;

            // A new cursor position ends any range selection: SelectedRange returns to the (-1,
            // -1) none marker and the cached flag is cleared before the repaint, so OnPaint draws
            // a single line.
            SelectedRange = new Range(-1, -1);
            hasSelectedRange = false;

            this.Refresh();

            if (CursorLineOffsetChanged != null)
            {
                CursorLineOffsetChanged(sender, e);
            }
        }

        /// <summary>
        /// 當選取範圍變更時所發生之事件的事件處理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newChannel_SelectedRangeChanged(object sender, ActionChannelEventArgs e)
        {
            //取得選取範圍
            SelectedRange = e.SelectedRange;

            //重繪視圖
            this.Refresh();

            // The range stored above is taken as given; the cached hasSelectedRange flag is not
            // touched here and catches up the next time HasSelectedRange is read or
            // SetSelectedRange runs.
            if (SelectedRangeChanged != null)
            {
                SelectedRangeChanged(sender, e);
            }
        }

        /// <summary>
        /// 當游標位置變更時所發生之對某子物件之事件的事件處理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newChannel_CurrentLocationChanged(object sender, ActionChannelEventArgs e)
        {
            //取得游標位置
            CurrentLocation = e.CurrentLocation;

            // Location changes are stored and relayed without a repaint.
            if (CurrentLocationChanged != null)
            {
                CurrentLocationChanged(sender, e);
            }
        }

        /// <summary>
        /// 選取所有範圍時所發生之事件的事件處理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newChannel_SelectAllRange(object sender, EventArgs e)
        {
            // Repaints, then re-raises with this control as sender and null arguments.
            this.Refresh();

            if (SelectAllRange != null)
            {
                SelectAllRange(this, null);
            }
        }

        /// <summary>
        /// 當預覽圖形改變時所發生之事件的事件處理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newChannel_PreviewGraphicChanged(object sender, EventArgs e)
        {
            this.Refresh();

            if (PreviewGraphicChanged != null)
            {
                PreviewGraphicChanged(this, null);
            }
        }

        /// <summary>
        /// 當通道內容改變時所發生之事件的事件處理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newChannel_ContentChanged(object sender, ActionChannelContentChangedEventArgs e)
        {
            // Content changes pass the child's sender and arguments on, so listeners can tell
            // which channel changed.
            this.Refresh();

            if (ChannelContentChanged != null)
            {
                ChannelContentChanged(sender, e);
            }
        }

        /// <summary>
        /// 當快捷鍵編輯時所發生之事件的事件處理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newChannel_HotkeyEdit(object sender, ActionChannelEventArgs e)
        {
            // Most actions are only relayed through HotkeyEdit; the quick-select actions are
            // resolved here against lastPicked and applied with SetCursorLineOffset or
            // SetSelectedRange.
            EditType action = e.EditAction;
            // Quick-select works on the most recently picked channel, the last entry in
            // SelectedChannels; with none picked, GetSectionSelectedRange gives no range.
            IChannel lastPicked = SelectedChannels.Count > 0 ? SelectedChannels[SelectedChannels.Count - 1] : null;

            switch (action)
            {
                case EditType.SetCursorLineOffset:
                    // Only the group's own CursorLineOffset is stored; unlike SetCursorLineOffset,
                    // this path neither updates the children nor clears the range.
                    CursorLineOffset = e.CursorLineOffset;

                    if (HotkeyEdit != null)
                    {
                        HotkeyEdit(this, e);
                    }

                    break;
                case EditType.SetSelectedRange:

                    if (HotkeyEdit != null)
                    {
                        HotkeyEdit(this, e);
                    }

                    break;
                case EditType.NodeMoved:

                    if (HotkeyEdit != null)
                    {
                        HotkeyEdit(this, e);
                    }

                    break;
                case EditType.StartValueChanged:

                    if (HotkeyEdit != null)
                    {
                        HotkeyEdit(this, e);
                    }

                    break;
                case EditType.ZoomIn:

                    if (HotkeyEdit != null)
                    {
                        HotkeyEdit(this, e);
                    }

                    break;
                case EditType.ZoomOut:

                    if (HotkeyEdit != null)
                    {
                        HotkeyEdit(this, e);
                    }

                    break;
                case EditType.DeleteKey:

                    if (HotkeyEdit != null)
                    {
                        HotkeyEdit(this, e);
                    }

                    break;
                case EditType.SelectedRangeInward:
                    // There is nothing to shrink when the range has zero width, which includes the
                    // (-1, -1) no-range marker.
                    if (SelectedRange.Start == SelectedRange.End)
                    {
                        break;
                    }
                    // A zero-width result collapses to a cursor line, which also clears the range;
                    // a wider one becomes the new range. A null result, when no node matches,
                    // leaves everything as it is. Each quick-select case below follows the same
                    // pattern.
                    Range qqq = GetSectionSelectedRange(QuickSelectCommandType.SelectedRangeInward, lastPicked);
                    if (qqq != null)
                    {
                        if (qqq.Start == qqq.End)
                        {
                            SetCursorLineOffset(qqq.Start);
                        }
                        else
                        {
                            SetSelectedRange(qqq.Start, qqq.End);
                        }
                    }
                    break;
                case EditType.SelectedRangeOutward:
                    // There is nothing to grow when the range already spans 0 to MaximunValue.
                    if (SelectedRange.Start == 0 && SelectedRange.End == HScaleProperties.MaximunValue)
                    {
                        break;
                    }
                    Range www = GetSectionSelectedRange(QuickSelectCommandType.SelectedRangeOutward, lastPicked);
                    if (www != null)
                    {
                        if (www.Start == www.End)
                        {
                            SetCursorLineOffset(www.Start);
                        }
                        else
                        {
                            SetSelectedRange(www.Start, www.End);
                        }
                    }
                    break;
                case EditType.SelectedRangeLeftSideToLeft:
                    Range ccc = GetSectionSelectedRange(QuickSelectCommandType.SelectedRangeLeftSideToLeft, lastPicked);
                    if (ccc != null)
                    {
                        if (ccc.Start == ccc.End)
                        {
                            SetCursorLineOffset(ccc.Start);
                        }
                        else
                        {
                            SetSelectedRange(ccc.Start, ccc.End);
                        }
                    }

                    break;
                case EditType.SelectedRangeLeftSideToRight:
                    Range ddd = GetSectionSelectedRange(QuickSelectCommandType.SelectedRangeLeftSideToRight, lastPicked);
                    if (ddd != null)
                    {
                        if (ddd.Start == ddd.End)
                        {
                            SetCursorLineOffset(ddd.Start);
                        }
                        else
                        {
                            SetSelectedRange(ddd.Start, ddd.End);
                        }
                    }
                    break;
                case EditType.SelectedRangeRightSideToLeft:
                    Range ccc2 = GetSectionSelectedRange(QuickSelectCommandType.SelectedRangeRightSideToLeft, lastPicked);
                    if (ccc2 != null)
                    {
                        if (ccc2.Start == ccc2.End)
                        {
                            SetCursorLineOffset(ccc2.Start);
                        }
                        else
                        {
                            SetSelectedRange(ccc2.Start, ccc2.End);
                        }
                    }
                    break;
                case EditType.SelectedRangeRightSideToRight:
                    Range xxx = GetSectionSelectedRange(QuickSelectCommandType.SelectedRangeRightSideToRight, lastPicked);
                    if (xxx != null)
                    {
                        if (xxx.Start == xxx.End)
                        {
                            SetCursorLineOffset(xxx.Start);
                        }
                        else
                        {
                            SetSelectedRange(xxx.Start, xxx.End);
                        }
                    }
                    break;
                // Arrow-key moves leave repeatTimes alone, so a quick-select sequence continues
                // after them.
                case EditType.Previous:
                case EditType.Next:
                    //移動方向鍵時，不影響分區
                    break;
                case EditType.None:
                default:
                    // Among the hotkey cases, only None and unlisted actions reset the step
                    // counter; the relayed actions above keep it, so a later quick-select
                    // continues counting from where it was.
                    repeatTimes = 0;
                    break;
            }

            //重繪視圖
            this.Refresh();
        }

        /// <summary>
        /// 當滑鼠操作時所發生之事件的事件處理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newChannel_MouseOperation(object sender, ActionChannelEventArgs e)
        {
            // Mouse edits apply the cursor or range to the children here and relay the matching
            // group event with the child's sender.
            switch (e.EditAction)
            {
                case EditType.SetCursorLineOffset:
                    // In Alone mode the new cursor goes to every channel; in Family mode only the
                    // event is relayed.
                    if (SelectedMode == SelectedMode.Alone)
                    {
                        SetCursorLineOffset(e.CursorLineOffset);
                    }

                    if (CursorLineOffsetChanged != null)
                    {
                        CursorLineOffsetChanged(sender, e);
                    }

                    break;
                case EditType.SetSelectedRange:
                    // A drag with distinct ends becomes a range on every channel, with the cursor
                    // at e.CursorLineOffset. Equal ends collapse to a cursor line at End.
                    if (e.SelectedRange.Start != e.SelectedRange.End)
                    {
                        HotkeySetSelectedRange(e.SelectedRange.Start, e.SelectedRange.End, e.CursorLineOffset);

                        if (SelectedRangeChanged != null)
                        {
                            SelectedRangeChanged(sender, e);
                        }
                    }
                    else
                    {
                        SetCursorLineOffset(e.SelectedRange.End);

                        if (CursorLineOffsetChanged != null)
                        {
                            CursorLineOffsetChanged(sender, e);
                        }
                    }

                    break;
                case EditType.None:
                case EditType.Previous:
                case EditType.Next:
                default:
                    break;
            }
            this.Refresh();
        }

        /// <summary>
        /// 檢查目前的模式是否為 Alone
        /// </summary>
        /// <returns></returns>
        bool CheckSelectedModeStatus()
        {
            // True when at most one enabled channel control is selected, which is the state that
            // matches Alone mode; selected channels that are disabled are not counted.
            int idx = 0;

            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl &&
                    (ctr as ActionChannelControl).IsSelected == true &&
                    (ctr as ActionChannelControl).Enable == true)
                {
                    idx++;
                }
            }

            if (idx <= 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Win32 key-state query; the high bit (0x8000) of the result is set while the key is down
        /// at the moment of the call.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern short GetAsyncKeyState(Keys vKey);

        [DllImport("User32.dll")]
        private static extern short GetAsyncKeyState(int vKey);

        private bool CtrlKeyPressed()
        {
            bool result;

            // Reads the live Ctrl state when the handler runs, not the state stored with the mouse
            // event.
            if (((GetAsyncKeyState((int)Keys.ControlKey)) & 0x8000) != 0)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        private bool ShiftKeyPressed()
        {
            bool result;

            // Same live check for Shift.
            if (((GetAsyncKeyState((int)Keys.ShiftKey)) & 0x8000) != 0)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }
        
        /// <summary>
        /// 處理當IsSelected性質更新時所發牛之事件的事件處理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newChannel_IsSelectedChanged(object sender, ActionChannelEventArgs e)
        {
            // Every enabled, selected channel is marked focused first, whichever branch runs
            // below.
            focused = true;

            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl &&
                    (ctr as ActionChannelControl).IsSelected &&
                    (ctr as ActionChannelControl).Enable == true)
                {
                        (ctr as ActionChannelControl).SetFocused();
                }
            }

            // The sender's new IsSelected value and the live Ctrl and Shift keys choose the path.
            // A plain click makes the sender the only selection in Alone mode, and Ctrl changes
            // membership in Family mode. Shift selects every channel control between the
            // SelectedChannel anchor and the sender, inclusive, in Controls order; the anchor does
            // not move, so further Shift clicks extend from the same channel.
            if (sender is ActionChannelControl)
            {
                if ((sender as ActionChannelControl).IsSelected)
                {

                    #region (sender as ActionChannelControl).IsSelected = true

                    // Ctrl on a channel that just became selected: if it is already in
                    // SelectedChannels, it is removed and turned back off. A channel not yet
                    // listed is not added on this path.
                    if (CtrlKeyPressed())
                    {
                        SelectedMode = SelectedMode.Family;
                        foreach (IChannel channel in SelectedChannels)
                        {
                            if (channel.Name == (sender as ActionChannelControl).ChannelName)
                            {
                                SelectedChannels.Remove(channel);
                                (sender as ActionChannelControl).IsSelected = false;
                                (sender as ActionChannelControl).RedrawData();
                                (sender as ActionChannelControl).SetEditAreaFocus();
                                break;
                            }
                        }
                    }
                    else if (ShiftKeyPressed())
                    {

                        #region (ShiftKeyPressed())

                        // Shift needs an anchor; with SelectedChannel null, nothing changes here.
                        if (SelectedChannel != null)
                        {
                            SelectedMode = SelectedMode.Family;

                            SelectedChannels.Clear();
                            // Controls indexes of the anchor and of the clicked channel; each
                            // stays -1 while not found.
                            int Location_A = -1;
                            int Location_B = -1;

                            foreach (Control ctr in this.Controls)
                            {

                                if (ctr is ActionChannelControl &&
                                    (ctr as ActionChannelControl).ChannelName == SelectedChannel.Name)
                                {
                                    Location_A = this.Controls.IndexOf(ctr);
                                    break;
                                }
                            }
                            foreach (Control ctr in this.Controls)
                            {

                                if (ctr is ActionChannelControl &&
                                    (ctr as ActionChannelControl).ChannelName == (sender as ActionChannelControl).ChannelName)
                                {
                                    Location_B = this.Controls.IndexOf(ctr);
                                    break;
                                }
                            }

                            if (Location_A >= 0 && Location_A < this.Controls.Count &&
                                Location_B >= 0 && Location_B < this.Controls.Count &&
                                Location_A != Location_B
                                )
                            {

                                // Example: an anchor at index 2 and a sender at 6 select the
                                // channels at 2, 4 and 6, with the splitters at 3 and 5 skipped by
                                // the type check, and turn off any selected channel outside that
                                // span. Disabled channels inside the span are selected too.
                                if (Location_A < Location_B)
                                {
                                    for (int i = 0; i < this.Controls.Count; i++)
                                    {
                                        if (this.Controls[i] is ActionChannelControl)
                                        {
                                            ActionChannelControl controlTemp = this.Controls[i] as ActionChannelControl;
                                            if (i < Location_A || i > Location_B)
                                            {
                                                if (controlTemp.IsSelected)
                                                {
                                                    controlTemp.IsSelected = false;
                                                    controlTemp.RedrawData();
                                                }
                                            }
                                            else
                                            {
                                                controlTemp.IsSelected = true;
                                                SelectedChannels.Add(controlTemp.ChannelData);
                                                controlTemp.SetFocus();
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    // Same span when the sender lies above the anchor.
                                    for (int i = 0; i < this.Controls.Count; i++)
                                    {
                                        if (this.Controls[i] is ActionChannelControl)
                                        {
                                            ActionChannelControl controlTemp = this.Controls[i] as ActionChannelControl;
                                            if (i < Location_B || i > Location_A)
                                            {
                                                if (controlTemp.IsSelected)
                                                {
                                                    controlTemp.IsSelected = false;
                                                    controlTemp.RedrawData();
                                                }
                                            }
                                            else
                                            {
                                                controlTemp.IsSelected = true;
                                                SelectedChannels.Add(controlTemp.ChannelData);
                                                controlTemp.SetFocus();
                                            }
                                        }

                                    }
                                }
                            }
                            else if (Location_A >= 0 && Location_A < this.Controls.Count &&
                                Location_B >= 0 && Location_B < this.Controls.Count &&
                                Location_A == Location_B
                                )
                            {
                                // Shift on the anchor itself falls back to a single Alone
                                // selection.
                                SelectedMode = SelectedMode.Alone;

                                SelectedChannels.Clear();

                                foreach (Control ctr in this.Controls)
                                {

                                    if (ctr is ActionChannelControl)
                                    {
                                        if ((ctr as ActionChannelControl).ChannelName != (sender as ActionChannelControl).ChannelName)
                                        {
                                            (ctr as ActionChannelControl).IsSelected = false;
                                            (ctr as ActionChannelControl).RedrawData();
                                        }
                                        else
                                        {
                                            (ctr as ActionChannelControl).IsSelected = true;
                                            SelectedChannel = (ctr as ActionChannelControl).ChannelData;
                                            (ctr as ActionChannelControl).SetFocus();
                                            SelectedChannels.Add((ctr as ActionChannelControl).ChannelData);
                                        }
                                    }
                                }
                            }
                        }

                        #endregion (ShiftKeyPressed())
                    }
                    else
                    {
                        // Plain click: the sender becomes SelectedChannel and the single entry of
                        // SelectedChannels, and every other channel is turned off and redrawn.
                        SelectedMode = SelectedMode.Alone;

                        SelectedChannels.Clear();

                        foreach (Control ctr in this.Controls)
                        {

                            if (ctr is ActionChannelControl)
                            {
                                if ((ctr as ActionChannelControl).ChannelName != (sender as ActionChannelControl).ChannelName)
                                {
                                    (ctr as ActionChannelControl).IsSelected = false;
                                    (ctr as ActionChannelControl).RedrawData();
                                }
                                else
                                {
                                    (ctr as ActionChannelControl).IsSelected = true;
                                    SelectedChannel = (ctr as ActionChannelControl).ChannelData;
                                    (ctr as ActionChannelControl).SetFocus();
                                    SelectedChannels.Add((ctr as ActionChannelControl).ChannelData);
                                }
                            }
                        }
                    }
                    #endregion (sender as ActionChannelControl).IsSelected = true
                }
                else
                {
                    #region (sender as ActionChannelControl).IsSelected = false

                    // Ctrl on a channel that just turned off turns it back on, then appends every
                    // enabled, selected channel not yet listed (matched by name) in Controls
                    // order. The sender becomes the anchor for later Shift clicks.
                    if (CtrlKeyPressed())
                    {
                        SelectedMode = SelectedMode.Family;

                        (sender as ActionChannelControl).IsSelected = true;

                        foreach (Control ctr in this.Controls)
                        {
                            if (ctr is ActionChannelControl &&
                                (ctr as ActionChannelControl).IsSelected == true &&
                                (ctr as ActionChannelControl).Enable == true)
                            {
                                if (!SelectedChannelsContains((ctr as ActionChannelControl).ChannelData))
                                {
                                    SelectedChannels.Add((ctr as ActionChannelControl).ChannelData);
                                }
                                (ctr as ActionChannelControl).RedrawData();
                            }
                        }

                        (sender as ActionChannelControl).SetFocus();
                        SelectedChannel = (sender as ActionChannelControl).ChannelData;
                    }
                    else if (ShiftKeyPressed())
                    {

                        #region (ShiftKeyPressed())

                        // Same Shift range selection as on the selected path above.
                        if (SelectedChannel != null)
                        {
                            SelectedMode = SelectedMode.Family;

                            SelectedChannels.Clear();
                            int Location_A = -1;
                            int Location_B = -1;

                            foreach (Control ctr in this.Controls)
                            {

                                if (ctr is ActionChannelControl &&
                                    (ctr as ActionChannelControl).ChannelName == SelectedChannel.Name)
                                {
                                    Location_A = this.Controls.IndexOf(ctr);
                                    break;
                                }
                            }
                            foreach (Control ctr in this.Controls)
                            {

                                if (ctr is ActionChannelControl &&
                                    (ctr as ActionChannelControl).ChannelName == (sender as ActionChannelControl).ChannelName)
                                {
                                    Location_B = this.Controls.IndexOf(ctr);
                                    break;
                                }
                            }

                            if (Location_A >= 0 && Location_A < this.Controls.Count &&
                                Location_B >= 0 && Location_B < this.Controls.Count &&
                                Location_A != Location_B
                                )
                            {

                                if (Location_A < Location_B)
                                {
                                    for (int i = 0; i < this.Controls.Count; i++)
                                    {
                                        if (this.Controls[i] is ActionChannelControl)
                                        {
                                            ActionChannelControl controlTemp = this.Controls[i] as ActionChannelControl;
                                            if (i < Location_A || i > Location_B)
                                            {
                                                if (controlTemp.IsSelected)
                                                {
                                                    controlTemp.IsSelected = false;
                                                    controlTemp.RedrawData();
                                                }
                                            }
                                            else
                                            {
                                                controlTemp.IsSelected = true;
                                                SelectedChannels.Add(controlTemp.ChannelData);
                                                controlTemp.SetFocus();
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < this.Controls.Count; i++)
                                    {
                                        if (this.Controls[i] is ActionChannelControl)
                                        {
                                            ActionChannelControl controlTemp = this.Controls[i] as ActionChannelControl;
                                            if (i < Location_B || i > Location_A)
                                            {
                                                if (controlTemp.IsSelected)
                                                {
                                                    controlTemp.IsSelected = false;
                                                    controlTemp.RedrawData();
                                                }
                                            }
                                            else
                                            {
                                                controlTemp.IsSelected = true;
                                                SelectedChannels.Add(controlTemp.ChannelData);
                                                controlTemp.SetFocus();
                                            }
                                        }

                                    }
                                }
                            }
                            else if (Location_A >= 0 && Location_A < this.Controls.Count &&
                                Location_B >= 0 && Location_B < this.Controls.Count &&
                                Location_A == Location_B
                                )
                            {
                                SelectedMode = SelectedMode.Alone;
                                SelectedChannels.Clear();
                                foreach (Control ctr in this.Controls)
                                {

                                    if (ctr is ActionChannelControl)
                                    {
                                        if ((ctr as ActionChannelControl).ChannelName != (sender as ActionChannelControl).ChannelName)
                                        {
                                            (ctr as ActionChannelControl).IsSelected = false;
                                            (ctr as ActionChannelControl).RedrawData();
                                        }
                                        else
                                        {
                                            (ctr as ActionChannelControl).IsSelected = true;
                                            SelectedChannel = (ctr as ActionChannelControl).ChannelData;
                                            (ctr as ActionChannelControl).SetFocus();
                                            SelectedChannels.Add((ctr as ActionChannelControl).ChannelData);
                                        }
                                    }
                                }
                            }
                        }

                        #endregion (ShiftKeyPressed())
                    }
                    else
                    {
                        // Same plain single selection as on the selected path above.
                        SelectedMode = SelectedMode.Alone;
                        SelectedChannels.Clear();
                        foreach (Control ctr in this.Controls)
                        {

                            if (ctr is ActionChannelControl)
                            {
                                if ((ctr as ActionChannelControl).ChannelName != (sender as ActionChannelControl).ChannelName)
                                {
                                    (ctr as ActionChannelControl).IsSelected = false;
                                    (ctr as ActionChannelControl).RedrawData();
                                }
                                else
                                {
                                    (ctr as ActionChannelControl).IsSelected = true;
                                    SelectedChannel = (ctr as ActionChannelControl).ChannelData;
                                    (ctr as ActionChannelControl).SetFocus();
                                    SelectedChannels.Add((ctr as ActionChannelControl).ChannelData);
                                }
                            }
                        }
                    }

                    #endregion (sender as ActionChannelControl).IsSelected = false
                }
                // Repaints only when the sender was a channel control.
                this.Refresh();
            }
        }

        /// <summary>
        /// 裡面有子物件失去焦點
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newChannel_LostFocused(object sender, EventArgs e)
        {
            // Only when no channel control still reports IsFocused is every channel told that it
            // lost focus; if any still holds focus, nothing changes.
            bool isLosted = true;
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl &&
                    (ctr as ActionChannelControl).IsFocused)
                {
                    isLosted = false;
                }
            }

            if (isLosted == true)
            {
                foreach (Control ctr in this.Controls)
                {
                    if (ctr is ActionChannelControl)
                    {
                        (ctr as ActionChannelControl).SetLostFocused();
                    }
                }
            }
        }

        private bool SelectedChannelsContains(IChannel Channel)
        {
            // Membership is decided by Name, not by reference; an empty list gives false.
            bool bln = false;

            if (SelectedChannels != null &&
                SelectedChannels.Count > 0)
            {
                foreach (IChannel selectedChannelName in SelectedChannels)
                {
                    if (selectedChannelName.Name == Channel.Name)
                    {
                        bln = true;
                        break;
                    }
                }
            }

            return bln;
        }

        double HScaleValueToPixel(double Value)
        {
            // Same mapping as HScaleToPixel without drawLineStartOffset, which callers add
            // themselves. With the numbers from the HScaleToPixel example, this gives 10 + 2.5 ×
            // 100 = 260, and adding 78 gives the same 338.
            tempDouble = HScaleProperties.StartOffset +
                        ((Value - HScaleProperties.StartValue) / HScaleProperties.ValuePerScale) *
                        (HScaleProperties.PixelPerScale * HScaleProperties.CurrentRatio);

            return tempDouble;
        }

        private void EnsureSelectedChannelVisible()
        {
            // Scrolls the stack so the SelectedChannel's control is fully inside the panel.
            // SelectedChannel must be non-null, because its Name is read for every control.
            idx = -1;
            offset = 0;

            //確認訊號通道是否存在
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl && (ctr as ActionChannelControl).ChannelName == SelectedChannel.Name)
                {
                    // Above the top: everything shifts down so the channel lands at Y = 1.
                    // Example: Y = -50 gives offset 51, and vScrollBarValue drops by 51.
                    if ((ctr as ActionChannelControl).Location.Y < 0)
                    {
                        offset = 1 - (ctr as ActionChannelControl).Location.Y;

                        //修正已顯示的訊號通道之位置
                        foreach (Control ctr2 in this.Controls)
                        {
                            if (ctr2 is ActionChannelControl &&
                                (ctr2 as ActionChannelControl).Enable == true)
                            {
                                idx = this.Controls.IndexOf(ctr2);
                                ctr2.Location = new Point(ctr2.Location.X, ctr2.Location.Y + offset);

                                this.Controls[idx + 1].Location = new Point(this.Controls[idx + 1].Location.X,
                                                                    this.Controls[idx + 1].Location.Y + offset);
                            }
                        }

                        //修正垂直捲軸之位置
                        vScrollBarValue += offset * -1;

                        //通知垂直捲軸新的位置
                        if (VScrollBarValueChanged != null)
                        {
                            //設定事件引數
                            ActionChannelGroupEventArgs e = new ActionChannelGroupEventArgs();

                            //設定垂直捲軸新的位置
                            e.VScrollBarValue = vScrollBarValue;

                            VScrollBarValueChanged(this, e);
                        }
                    }
                    else if ((ctr as ActionChannelControl).Location.Y + ctr.Height > this.Height)
                    {
                        // Below the bottom: everything shifts up so the channel's bottom edge
                        // meets the panel's. Example: Y = 180, height 100 and panel 200 give
                        // offset -80, and vScrollBarValue grows by 80.
                        offset = this.Height - (ctr as ActionChannelControl).Location.Y - ctr.Height;

                        //修正已顯示的訊號通道之位置
                        foreach (Control ctr2 in this.Controls)
                        {
                            if (ctr2 is ActionChannelControl &&
                                (ctr2 as ActionChannelControl).Enable == true)
                            {
                                idx = this.Controls.IndexOf(ctr2);
                                ctr2.Location = new Point(ctr2.Location.X, ctr2.Location.Y + offset);

                                this.Controls[idx + 1].Location = new Point(this.Controls[idx + 1].Location.X,
                                                                    this.Controls[idx + 1].Location.Y + offset);
                            }
                        }

                        //修正垂直捲軸之位置
                        vScrollBarValue += offset * -1;

                        //通知垂直捲軸新的位置
                        if (VScrollBarValueChanged != null)
                        {
                            //設定事件引數
                            ActionChannelGroupEventArgs e = new ActionChannelGroupEventArgs();

                            //設定垂直捲軸新的位置
                            e.VScrollBarValue = vScrollBarValue;

                            VScrollBarValueChanged(this, e);
                        }
                    }
                    else
                    {
                        // Already fully visible, so the method returns without a repaint.
                        return;
                    }

                    break;
                }
            }

            //重繪視圖
            this.Refresh();
        }

        /// <summary>
        /// 刷新可編輯狀態
        /// </summary>
        internal void RefreshCanEdited()
        {
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    canEdited = (ctr as ActionChannelControl).CanEdited;
                }
            }
        }

        /// <summary>
        /// 取得或設定檢視優化（當檢視為最小檢視比例時，所有節點數皆壓為2個）
        /// </summary>
        /// <param name="OptimizeView"></param>
        void SetAllChannelOptimizeView(bool OptimizeView)
        {
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    (ctr as ActionChannelControl).OptimizeView = OptimizeView;
                }
            }
        }

        /// <summary>
        /// 設置所有訊號通道之節點型態
        /// </summary>
        /// <param name="Type"></param>
        void SetAllChannelNodeType(NodeType Type)
        {
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    (ctr as ActionChannelControl).NodeType = Type;
                }
            }
        }

        /// <summary>
        /// 設置所有訊號通道之編輯模式
        /// </summary>
        /// <param name="Mode"></param>
        void SetAllChannelMode(ChannelMode Mode)
        {
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    (ctr as ActionChannelControl).Mode = Mode;
                }
            }
            this.Refresh();
        }

        /// <summary>
        /// 設置所有訊號通道之Paste方法
        /// </summary>
        /// <param name="Method"></param>
        void SetAllChannelPasteMethod(PasteType Method)
        {
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    (ctr as ActionChannelControl).PasteMethod = Method;
                }
            }
        }

        /// <summary>
        /// 刷新是否可以再放大
        /// </summary>
        void RefreshCanZoomIn()
        {
            // Logical AND over all channels: the flag starts true, and any channel that cannot
            // zoom in makes it false.
            canZoomIn = true;

            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    if ((ctr as ActionChannelControl).CanZoomIn == false)
                    {
                        canZoomIn = false;
                    }
                }
            }
        }

        /// <summary>
        /// 刷新是否可以再縮小
        /// </summary>
        void RefreshCanZoomOut()
        {
            // Logical OR over all channels: the flag starts false, and any channel that can zoom
            // out makes it true.
            canZoomOut = false;

            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    if ((ctr as ActionChannelControl).CanZoomOut == true)
                    {
                        canZoomOut = true;
                    }
                }
            }
        }

        /// <summary>
        /// 取得訊號段可選取之範圍
        /// </summary>
        /// <param name="CommandType"></param>
        /// <returns></returns>
        Range GetSectionSelectedRange(QuickSelectCommandType CommandType, IChannel FocusedChannel)
        {
            // Computes the next quick-select range from FocusedChannel's node times around the
            // current range or cursor. It returns null when FocusedChannel is null, the mode is
            // not ChannelMode.Normal, or no node lies on the searched side. The scans take Nodes
            // to be in ascending Time order and find the first node after, or the last node
            // before, a boundary; repeatTimes, incremented first in every case, then steps
            // repeatTimes - 1 nodes further. Branches test the cached hasSelectedRange field.
            Range range = null;

            if (FocusedChannel == null)
            {
                return range;
            }

            if (operatingMode == ChannelMode.Normal)
            {
                switch (CommandType)
                {
                    case QuickSelectCommandType.SelectedRangeInward://縮小選取區間（往內）
                        repeatTimes++;
                        // Inward needs an existing range; without one the result stays null. The
                        // start moves to the (repeatTimes - 1)-th node after the first node past
                        // Start, or to MaximunValue when that runs off the end. The end mirrors
                        // this before End, falling back to 0.
                        if (hasSelectedRange)
                        {
                            //找起點與終點
                            double tempStart = 0;
                            double tempEnd = 0;
                            for (int i = 0; i < FocusedChannel.Nodes.Count; i++)
                            {
                                if (FocusedChannel.Nodes[i].Time > SelectedRange.Start)
                                {
                                    if (i + (repeatTimes - 1) < FocusedChannel.Nodes.Count)
                                    {
                                        tempStart = FocusedChannel.Nodes[i + repeatTimes - 1].Time;
                                        break;
                                    }
                                    else
                                    {
                                        tempStart = HScaleProperties.MaximunValue;
                                        break;
                                    }


                                }
                            }

                            for (int j = FocusedChannel.Nodes.Count - 1; j >= 0; j--)
                            {
                                if (FocusedChannel.Nodes[j].Time < SelectedRange.End)
                                {
                                    if (j - (repeatTimes - 1) >= 0)
                                    {
                                        tempEnd = FocusedChannel.Nodes[j - repeatTimes + 1].Time;
                                        break;
                                    }
                                    else
                                    {
                                        tempEnd = 0;
                                        break;
                                    }
                                }
                            }

                            // Example, nodes at 0, 10, 20, 30, 40 and range 5..35: the first press
                            // gives 10..30. The second press starts from 10..30 with repeatTimes
                            // 2: the first node after 10 is 20, stepped once to 30, and the last
                            // before 30 is 20, stepped once to 10. The ends have crossed, so the
                            // result is the midpoint 20 passed through GuiHandler.AlignToUnit with
                            // TimeBase, as a zero-width range.
                            if (tempStart < tempEnd)
                            {
                                range = new Range(tempStart, tempEnd);
                            }
                            else if (tempStart == tempEnd)
                            {
                                range = new Range(tempStart, tempEnd);
                            }
                            else
                            {
                                double Center = GuiHandler.AlignToUnit((tempStart + tempEnd) / 2, HScaleProperties.TimeBase);
                                range = new Range(Center, Center);
                            }
                        }

                        break;
                    case QuickSelectCommandType.SelectedRangeOutward://擴大選取區間（往外）
                        repeatTimes++;
                        // With a range, each edge moves outward past the nearest node beyond it
                        // plus repeatTimes - 1 more, bounded by 0 and MaximunValue; an edge
                        // already at 0 or at MaximunValue stays there.
                        if (hasSelectedRange)
                        {
                            //找起點與終點
                            double tempStart = 0;
                            double tempEnd = 0;

                            if (SelectedRange.Start > 0)
                            {
                                for (int i = FocusedChannel.Nodes.Count - 1; i >= 0; i--)
                                {
                                    if (FocusedChannel.Nodes[i].Time < SelectedRange.Start)
                                    {
                                        if (i - (repeatTimes - 1) >= 0)
                                        {
                                            tempStart = FocusedChannel.Nodes[i - repeatTimes + 1].Time;
                                        }
                                        else
                                        {
                                            tempStart = 0;
                                        }
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                tempStart = 0;
                            }



                            if (SelectedRange.End < HScaleProperties.MaximunValue)
                            {
                                for (int i = 0; i < FocusedChannel.Nodes.Count; i++)
                                {
                                    if (FocusedChannel.Nodes[i].Time > SelectedRange.End)
                                    {
                                        if (i + (repeatTimes - 1) < FocusedChannel.Nodes.Count)
                                        {
                                            tempEnd = FocusedChannel.Nodes[i + repeatTimes - 1].Time;
                                            break;
                                        }
                                        else
                                        {
                                            tempEnd = HScaleProperties.MaximunValue;
                                            break;
                                        }


                                    }
                                }
                            }
                            else
                            {
                                tempEnd = HScaleProperties.MaximunValue;
                            }

                            range = new Range(tempStart, tempEnd);
                        }
                        else
                        {
                            //找起點與終點
                            double tempStart = 0;
                            // Without a range, the same search runs around CursorLineOffset.
                            // Example, nodes 0, 10, 20, 30, 40, MaximunValue 50 and cursor 25: the
                            // first press gives 20..30. The next press, from 20..30 with
                            // repeatTimes 2, takes 10 stepped once to 0 and 40 stepped once past
                            // the last node to 50, giving 0..50.
                            double tempEnd = 0;

                            for (int i = FocusedChannel.Nodes.Count - 1; i >= 0; i--)
                            {
                                if (FocusedChannel.Nodes[i].Time < CursorLineOffset)
                                {
                                    if (i - (repeatTimes - 1) >= 0)
                                    {
                                        tempStart = FocusedChannel.Nodes[i - repeatTimes + 1].Time;
                                    }
                                    else
                                    {
                                        tempStart = 0;
                                    }
                                    break;
                                }
                            }

                            for (int i = 0; i < FocusedChannel.Nodes.Count; i++)
                            {
                                if (FocusedChannel.Nodes[i].Time > CursorLineOffset)
                                {
                                    if (i + (repeatTimes - 1) < FocusedChannel.Nodes.Count)
                                    {
                                        tempEnd = FocusedChannel.Nodes[i + repeatTimes - 1].Time;
                                    }
                                    else
                                    {
                                        tempEnd = HScaleProperties.MaximunValue;

                                    }
                                    break;
                                }
                            }
                            range = new Range(tempStart, tempEnd);
                        }

                        break;
                    case QuickSelectCommandType.SelectedRangeLeftSideToLeft://選取區間左邊界，往左邊尋找邊界
                        repeatTimes++;
                        // Only the left edge moves leftward. With a range starting after 0, the
                        // new start is the last node before Start stepped repeatTimes - 1 further
                        // left, or 0; a range already starting at 0 gives null. Example, nodes 0,
                        // 10, 20, 30, 40 and range 15..35: the first press gives 10..35, and the
                        // second, from 10..35 with repeatTimes 2, steps past 0 and gives 0..35.
                        if (hasSelectedRange)//有已存在的選取區間
                        {
                            if (SelectedRange.Start > 0)
                            {
                                for (int i = FocusedChannel.Nodes.Count - 1; i >= 0; i--)
                                {
                                    if (FocusedChannel.Nodes[i].Time < SelectedRange.Start)
                                    {
                                        //找到新的起點
                                        double tempStart = 0;

                                        if (i - (repeatTimes - 1) >= 0)
                                        {
                                            tempStart = FocusedChannel.Nodes[i - repeatTimes + 1].Time;
                                        }
                                        else
                                        {
                                            tempStart = 0;
                                        }

                                        range = new Range(tempStart, SelectedRange.End);

                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a range, the selection runs from the nearest node left of
                            // the cursor to the cursor, and repeatTimes plays no part. Example:
                            // cursor 25 gives 20..25.
                            for (int i = FocusedChannel.Nodes.Count - 1; i >= 0; i--)
                            {
                                if (FocusedChannel.Nodes[i].Time < CursorLineOffset)
                                {
                                    range = new Range(FocusedChannel.Nodes[i].Time, CursorLineOffset);

                                    break;
                                }
                            }
                        }

                        break;
                    case QuickSelectCommandType.SelectedRangeLeftSideToRight://選取區間左邊界，往右邊尋找邊界
                        repeatTimes++;

                        // With a range, the left edge moves right to the first node after Start
                        // plus repeatTimes - 1 more, but not past End; reaching End resets
                        // repeatTimes and gives a zero-width range that the caller turns into a
                        // cursor at End. Example, nodes 0 to 60 every 10 and range 5..35: the
                        // presses give 10..35, then 30..35, then 60 clamped to 35, which
                        // collapses.
                        if (hasSelectedRange)//有已存在的選取區間
                        {
                            for (int i = 0; i < FocusedChannel.Nodes.Count; i++)
                            {
                                if (FocusedChannel.Nodes[i].Time > SelectedRange.Start)
                                {
                                    //找到新的起點
                                    double tempStart = 0;

                                    if (i + (repeatTimes - 1) < FocusedChannel.Nodes.Count)
                                    {
                                        if (FocusedChannel.Nodes[i + repeatTimes - 1].Time < SelectedRange.End)
                                        {
                                            tempStart = FocusedChannel.Nodes[i + repeatTimes - 1].Time;
                                        }
                                        else
                                        {
                                            tempStart = SelectedRange.End;
                                        }
                                    }
                                    else
                                    {
                                        tempStart = HScaleProperties.MaximunValue;
                                    }

                                    if (tempStart == SelectedRange.End)
                                    {
                                        repeatTimes = 0;
                                    }

                                    range = new Range(tempStart, SelectedRange.End);

                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Without a range, the result is a zero-width range at the first node
                            // after the cursor, stepped repeatTimes - 1 further (MaximunValue past
                            // the last node), which moves the cursor there.
                            for (int i = 0; i < FocusedChannel.Nodes.Count; i++)
                            {
                                if (FocusedChannel.Nodes[i].Time > CursorLineOffset)
                                {
                                    //找到新的起點
                                    double tempStart = 0;

                                    if (i + (repeatTimes - 1) < FocusedChannel.Nodes.Count)
                                    {
                                        tempStart = FocusedChannel.Nodes[i + repeatTimes - 1].Time;
                                    }
                                    else
                                    {
                                        tempStart = HScaleProperties.MaximunValue;
                                    }

                                    range = new Range(tempStart, tempStart);

                                    break;
                                }
                            }
                        }

                        break;
                    case QuickSelectCommandType.SelectedRangeRightSideToLeft://選取區間右邊界，往左邊尋找邊界
                        repeatTimes++;

                        // Mirror of the case above for the right edge: it moves left to the last
                        // node before End stepped repeatTimes - 1 further, not below Start, and
                        // landing on Start resets repeatTimes. Example, nodes 0 to 60 every 10 and
                        // range 25..55: the presses give 25..50, then 25..30, then 0 clamped to
                        // 25, which collapses to a cursor at 25.
                        if (hasSelectedRange)//有已存在的選取區間
                        {
                            for (int i = FocusedChannel.Nodes.Count - 1; i >= 0; i--)
                            {
                                if (FocusedChannel.Nodes[i].Time < SelectedRange.End)
                                {
                                    //找到新的終點
                                    double tempEnd = 0;

                                    if (i - (repeatTimes - 1) >= 0)
                                    {
                                        if (FocusedChannel.Nodes[i - repeatTimes + 1].Time < SelectedRange.Start)
                                        {
                                            tempEnd = SelectedRange.Start;
                                        }
                                        else
                                        {
                                            tempEnd = FocusedChannel.Nodes[i - repeatTimes + 1].Time;
                                        }

                                    }
                                    else
                                    {
                                        tempEnd = 0;
                                    }

                                    if (tempEnd == SelectedRange.Start)
                                    {
                                        repeatTimes = 0;
                                    }

                                    range = new Range(SelectedRange.Start, tempEnd);

                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Without a range, the result is a zero-width range at the last node
                            // before the cursor, stepped repeatTimes - 1 further left, or 0.
                            for (int i = FocusedChannel.Nodes.Count - 1; i >= 0; i--)
                            {
                                if (FocusedChannel.Nodes[i].Time < CursorLineOffset)
                                {
                                    //找到新的終點
                                    double tempEnd = 0;

                                    if (i - (repeatTimes - 1) >= 0)
                                    {
                                        tempEnd = FocusedChannel.Nodes[i - repeatTimes + 1].Time;
                                    }
                                    else
                                    {
                                        tempEnd = 0;
                                    }

                                    range = new Range(tempEnd, tempEnd);

                                    break;
                                }
                            }
                        }

                        break;
                    case QuickSelectCommandType.SelectedRangeRightSideToRight://選取區間右邊界，往右邊尋找邊界
                        repeatTimes++;
                        // With a range ending before MaximunValue, the right edge moves to the
                        // first node after End plus repeatTimes - 1, or to MaximunValue; a range
                        // already ending at MaximunValue gives null. Without a range, the
                        // selection runs from the cursor to the first node after it.
                        if (hasSelectedRange)//有已存在的選取區間
                        {
                            if (SelectedRange.End < HScaleProperties.MaximunValue)
                            {
                                for (int i = 0; i < FocusedChannel.Nodes.Count; i++)
                                {
                                    if (FocusedChannel.Nodes[i].Time > SelectedRange.End)
                                    {
                                        //找到新的終點
                                        double tempEnd = 0;

                                        if (i + (repeatTimes - 1) < FocusedChannel.Nodes.Count)
                                        {
                                            tempEnd = FocusedChannel.Nodes[i + repeatTimes - 1].Time;
                                        }
                                        else
                                        {
                                            tempEnd = HScaleProperties.MaximunValue;
                                        }

                                        range = new Range(SelectedRange.Start, tempEnd);

                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < FocusedChannel.Nodes.Count; i++)
                            {
                                if (FocusedChannel.Nodes[i].Time > CursorLineOffset)
                                {
                                    range = new Range(CursorLineOffset, FocusedChannel.Nodes[i].Time);

                                    break;
                                }
                            }
                        }

                        break;
                }
            }

            return range;
        }

        /// <summary>
        /// 使用快捷鍵設置選取範圍
        /// </summary>
        /// <param name="Start"></param>
        /// <param name="End"></param>
        /// <param name="CursorLineOffset"></param>
        internal void HotkeySetSelectedRange(double Start, double End, double CursorLineOffset)
        {
            // Pushes the range and cursor to every channel, then stores them and precomputes their
            // pixel positions. A zero width is not checked here, and the cached hasSelectedRange
            // flag keeps its value.
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    (ctr as ActionChannelControl).HotkeySetSelectedRange(Start, End, CursorLineOffset);
                }
            }

            SelectedRange = new Range(Start, End);
            this.CursorLineOffset = CursorLineOffset;

            drawCursorLineOffset = HScaleValueToPixel(CursorLineOffset) + drawLineStartOffset;
            drawSelectedRangeStart = HScaleValueToPixel(Start) + drawLineStartOffset;
            drawSelectedRangeEnd = HScaleValueToPixel(End) + drawLineStartOffset;
            this.Refresh();
        }

        /// <summary>
        /// 設定所有訊號通道的高度
        /// </summary>
        /// <param name="ChannelHeight"></param>
        internal void SetAllChannelHeight(int ChannelHeight)
        {
            // Every channel control, enabled or not, gets the same height, and the stack is then
            // rebuilt. No limit is applied here, unlike the 100..1296 clamp of the wheel resize.
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    (ctr as ActionChannelControl).Size = new Size((ctr as ActionChannelControl).Width, ChannelHeight);
                }
            }

            Positioner();
        }

        /// <summary>
        /// 設置快顯功能表
        /// </summary>
        /// <param name="PopMenu"></param>
        public void SetContextMenuStrip(ContextMenuStrip PopMenu)
        {
            // Stored so that AddChannel applies it to channels created later.
            popMenu = PopMenu;
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    (ctr as ActionChannelControl).SetContextMenuStrip(PopMenu);
                }
            }
        }

        /// <summary>
        /// 增加已改變之訊號通道
        /// </summary>
        /// <param name="ChangedSection"></param>
        public void AddChangedSection(ISection ChangedSection)
        {
            // For each channel of ChangedSection, appends its nodes to the same-named channel's
            // data and has that control run OptimizeNodes. Channels with no matching control are
            // ignored, and nothing is repainted here.
            for (int i = 0; i < ChangedSection.Channels.Count; i++)
            {
                foreach (Control ctr in this.Controls)
                {
                    if (ctr is ActionChannelControl &&
                        (ctr as ActionChannelControl).ChannelName == ChangedSection.Channels[i].Name)
                    {
                        foreach (INode node in ChangedSection.Channels[i].Nodes)
                        {
                            (ctr as ActionChannelControl).ChannelData.Nodes.Add(node);
                        }

                        (ctr as ActionChannelControl).OptimizeNodes();

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 取得選取之節點群
        /// </summary>
        /// <param name="SelectedRange"></param>
        /// <returns></returns>
        public List<INode> GetSelectedNodes(Range SelectedRange)
        {
            // Only Alone mode is handled. The result is the nodes of the first selected channel
            // whose Time lies within SelectedRange, both ends inclusive; in Family mode it is null
            // rather than an empty list. Example: range 10..30 over nodes 0, 10, 20, 30, 40
            // returns 10, 20, 30.
            List<INode> nodes = null;

            if (SelectedMode == SelectedMode.Alone)
            {
                nodes = new List<INode>();
                

                foreach (Control ctr in this.Controls)
                {
                    if (ctr is ActionChannelControl && (ctr as ActionChannelControl).IsSelected)
                    {
                        foreach (INode node in (ctr as ActionChannelControl).ChannelData.Nodes)
                        {
                            if (node.Time >= SelectedRange.Start && node.Time <= SelectedRange.End)
                            {
                                nodes.Add(node);
                            }
                        }

                        break;
                    }
                }
            }

            return nodes;
        }

        public List<IChannel> GetSelectedChannels(Range SelectedRange)
        {
            // Builds one new DefaultChannel per entry of SelectedChannels, in list order, carrying
            // the name, label, Enable and only the nodes inside the range, both ends inclusive. A
            // channel with no nodes in range is still included, with no nodes added.
            List<IChannel> channels = new List<IChannel>();


            foreach (IChannel channelTemp in this.SelectedChannels)
            {
                IChannel channel = new DefaultChannel();
                channel.Name = channelTemp.Name;
                channel.Label = channelTemp.Label;
                channel.Enable = channelTemp.Enable;

                foreach (INode node in channelTemp.Nodes)
                {
                    if (node.Time >= SelectedRange.Start && node.Time <= SelectedRange.End)
                    {
                        channel.Nodes.Add(node);
                    }
                }

                channels.Add(channel);
            }

            return channels;
        }

        /// <summary>
        /// 重畫所有訊號通道
        /// </summary>
        public void RedrawData()
        {
            // Redraws each channel, then recomputes the cursor and range pixel positions before
            // the group repaint.
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    (ctr as ActionChannelControl).RedrawData();
                }
            }

            drawCursorLineOffset = HScaleValueToPixel(CursorLineOffset) + drawLineStartOffset;

            if ((SelectedRange.Start != -1) ||
                (SelectedRange.End != -1))
            {
                drawSelectedRangeStart = HScaleValueToPixel(SelectedRange.Start) + drawLineStartOffset;
                drawSelectedRangeEnd = HScaleValueToPixel(SelectedRange.End) + drawLineStartOffset;
            }

            this.Refresh();
        }

        /// <summary>
        /// 移除所有訊號通道
        /// </summary>
        public void Clear()
        {
            // Disposing a child control also removes it from Controls, so the index is reset to -1
            // and the scan restarts at 0 after each disposal; the loop ends when a pass finds no
            // channel or splitter. SelectedChannel and SelectedChannels are not touched.
            for (i = 0; i < this.Controls.Count; i++)
            {
                if (this.Controls[i] is ActionChannelControl)
                {
                    this.Controls[i].Dispose();

                    i = -1;
                }
                else if (this.Controls[i] is ActionChannelSplitter)
                {
                    this.Controls[i].Dispose();

                    i = -1;
                }
            }
        }

        /// <summary>
        /// Applies a section's Enable flags. It stores the section for Positioner, scrolls back to
        /// the top and lays out again, then drops the selection from channels that have just been
        /// disabled.
        /// </summary>
        public void SetChannelOnOff(ISection SectionData)
        {
            SectionContent = SectionData;

            vScrollBarValue = 0;

            Positioner();

            switch (SelectedMode)
            {
                case SelectedMode.Alone:
                    #region SelectedMode = Alone

                    // Alone: when the selected channel is now disabled, it is deselected,
                    // SelectedChannel becomes null, and the cursor is reset at its current offset,
                    // which clears any range, with a CursorLineOffsetChanged notification.
                    if (SelectedChannel != null)
                    {
                        foreach (IChannel channel in SectionData.Channels)
                        {
                            if (channel.Name == SelectedChannel.Name)
                            {
                                if (channel.Enable == false)
                                {
                                    foreach (Control ctr in this.Controls)
                                    {
                                        if (ctr is ActionChannelControl &&
                                            (ctr as ActionChannelControl).ChannelName == SelectedChannel.Name)
                                        {
                                            if ((ctr as ActionChannelControl).IsSelected == true)
                                            {
                                                (ctr as ActionChannelControl).IsSelected = false;
                                            }

                                            SelectedChannel = null;

                                            SetCursorLineOffset(CursorLineOffset);

                                            if (CursorLineOffsetChanged != null)
                                            {
                                                //設定事件引數
                                                ActionChannelEventArgs e = new ActionChannelEventArgs();

                                                //設定游標線之新位置
                                                e.CursorLineOffset = CursorLineOffset;

                                                CursorLineOffsetChanged(this, e);
                                            }

                                            break;
                                        }
                                    }
                                }

                                break;
                            }
                        }
                    }

                    #endregion SelectedMode = Alone
                    break;
                case SelectedMode.Family:
                    #region SelectedMode = Family

                    // Family: each disabled entry is removed from SelectedChannels, and the scan
                    // restarts at 0 (i = -1) because removal shifts the indexes; pos keeps the
                    // cursor offset of the last channel removed. Example: with SelectedChannels A,
                    // B and both now disabled, A is removed, the scan restarts, B is removed, and
                    // the empty list moves the cursor to B's offset.
                    if (SelectedChannels != null &&
                        SelectedChannels.Count > 0)
                    {
                        double pos = 0;
                        for (int i = 0; i < SelectedChannels.Count; i++)
                        {
                            foreach (IChannel channel in SectionData.Channels)
                            {
                                if (SelectedChannels[i].Name == channel.Name)
                                {
                                    if (channel.Enable == false)
                                    {
                                        foreach (Control ctr in this.Controls)
                                        {
                                            if (ctr is ActionChannelControl &&
                                                (ctr as ActionChannelControl).ChannelName == channel.Name)
                                            {
                                                (ctr as ActionChannelControl).IsSelected = false;

                                                pos = (ctr as ActionChannelControl).CursorLineOffset;

                                                break;
                                            }
                                        }

                                        SelectedChannels.RemoveAt(i);

                                        i = -1;
                                        break;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        // Only an emptied list moves the cursor; while some selected channels stay
                        // enabled, the cursor and range are kept.
                        if (SelectedChannels.Count == 0)
                        {
                            SetCursorLineOffset(pos);
                            if (CursorLineOffsetChanged != null)
                            {
                                //設定事件引數
                                ActionChannelEventArgs e = new ActionChannelEventArgs();

                                //設定游標線之新位置
                                e.CursorLineOffset = pos;

                                CursorLineOffsetChanged(this, e);
                            }
                        }
                    }

                    #endregion SelectedMode = Family
                    break;
            }

            this.Refresh();
        }

        public void SetChannelSelected(List<string> ChannelNames)
        {
            // Turns on the named channels and redraws them. Other channels, SelectedMode and
            // SelectedChannels are left unchanged, and unknown names are ignored.
            foreach (string name in ChannelNames)
            {
                foreach (Control ctr in this.Controls)
                {
                    if (ctr is ActionChannelControl)
                    {
                        ActionChannelControl temp = ctr as ActionChannelControl;

                        if (name == temp.ChannelName)
                        {
                            temp.IsSelected = true;
                            temp.RedrawData();

                            //退出
                            break;
                        }
                    }
                }
            }
        }

        public void SetVertivalScaleTimeBase(double Value)
        {
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    (ctr as ActionChannelControl).SetVertivalScaleTimeBase(Value);
                }
            }
        }

        /// <summary>
        /// 取得指定名稱之訊號通道的選取節點
        /// </summary>
        /// <param name="ChannelName"></param>
        /// <returns></returns>
        public int GetChannelSelectedNodeIndex(string ChannelName)
        {
            // Returns -1 when no channel has that name.
            int i = -1;

            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl &&
                    (ctr as ActionChannelControl).ChannelName == ChannelName)
                {
                    i = (ctr as ActionChannelControl).SelectedNodeIndex;

                    break;
                }
            }

            return i;
        }

        public List<IChannel> GetCurrentSelectedChannels()
        {
            // Reads the IsSelected flags of the controls in Controls order, which can differ from
            // the SelectedChannels list kept by the click handlers.
            List<IChannel> channels = new List<IChannel>();

            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    ActionChannelControl channel = ctr as ActionChannelControl;

                    if (channel.IsSelected)
                    {
                        channels.Add(channel.ChannelData);
                    }
                }
            }

            return channels;
        }

        public bool AddNode(string ChannelName, List<INode> AddNodes)
        {
            // rev ends up as the result of the last node added; it stays false when no channel
            // matches or AddNodes is empty.
            rev = false;

            switch (SelectedMode)
            {
                // Alone: the nodes go to the named channel, which is then marked selected and
                // redrawn.
                case SelectedMode.Alone:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl &&
                            (ctr as ActionChannelControl).ChannelName == ChannelName)
                        {
                            foreach (INode node in AddNodes)
                            {
                                rev = (ctr as ActionChannelControl).AddNode(node);
                            }

                            (ctr as ActionChannelControl).IsSelected = true;

                            (ctr as ActionChannelControl).RedrawData();

                            break;
                        }
                    }
                    break;
                case SelectedMode.Family:
                    #region SelectedMode == Family

                    // Family: the nodes go to every channel control, selected or not, and
                    // ChannelName is not consulted.
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            foreach (INode node in AddNodes)
                            {
                                rev = (ctr as ActionChannelControl).AddNode(node);
                            }

                            (ctr as ActionChannelControl).RedrawData();
                        }
                    }

                    #endregion SelectedMode == Family

                    break;
            }
            return rev;
        }

        public bool RemoveNode(string ChannelName, List<INode> RemoveNodes)
        {
            // Same dispatch as AddNode: Alone targets the named channel and marks it selected,
            // Family applies to every channel control, and rev reflects the last removal.
            rev = false;

            switch (SelectedMode)
            {
                case SelectedMode.Alone:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl &&
                            (ctr as ActionChannelControl).ChannelName == ChannelName)
                        {
                            foreach (INode node in RemoveNodes)
                            {
                                rev = (ctr as ActionChannelControl).RemoveNode(node);
                            }

                            (ctr as ActionChannelControl).IsSelected = true;

                            (ctr as ActionChannelControl).RedrawData();

                            break;
                        }
                    }
                    break;
                case SelectedMode.Family:
                    #region SelectedMode = Family

                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            foreach (INode node in RemoveNodes)
                            {
                                rev = (ctr as ActionChannelControl).RemoveNode(node);
                            }

                            (ctr as ActionChannelControl).RedrawData();
                        }
                    }
                    #endregion SelectedMode = Family
                    break;
            }

            return rev;
        }

        public bool DragNode(INode SrcNode, INode DecNode)
        {
            // Alone moves the node on the first selected channel only, and Family calls every
            // channel control. rev is the last call's result, and false when no channel is called.
            rev = false;

            switch (SelectedMode)
            {
                case SelectedMode.Alone:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl &&
                            (ctr as ActionChannelControl).IsSelected)
                        {
                            rev = (ctr as ActionChannelControl).DragNode(SrcNode, DecNode);

                            break;
                        }
                    }
                    break;
                case SelectedMode.Family:
                    #region SelectedMode == Family

                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            rev = (ctr as ActionChannelControl).DragNode(SrcNode, DecNode);
                        }
                    }

                    #endregion SelectedMode == Family

                    break;
            }

            return rev;
        }

        /// <summary>
        /// 設置指定之訊號通道的選取節點
        /// </summary>
        /// <param name="ChannelName"></param>
        /// <param name="Index"></param>
        public void SetSelectedNode(string ChannelName, int Index)
        {
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl &&
                    (ctr as ActionChannelControl).ChannelName == ChannelName)
                {
                    (ctr as ActionChannelControl).SetSelectedNode(Index);
                    break;
                }
            }
        }

        /// <summary>
        /// 設置指定之訊號通道的啟動狀態
        /// </summary>
        /// <param name="ChannelName"></param>
        public void SetSelectedChannels(string ChannelName)
        {
            // Forces Alone mode, selects only the named channel and redraws every channel;
            // SelectedChannel and SelectedChannels are not updated.
            SelectedMode = SelectedMode.Alone;

            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    if ((ctr as ActionChannelControl).ChannelName == ChannelName)
                    {
                        (ctr as ActionChannelControl).IsSelected = true;
                    }
                    else
                    {
                        (ctr as ActionChannelControl).IsSelected = false;
                    }

                    (ctr as ActionChannelControl).RedrawData();
                }
            }
        }

        /// <summary>
        /// 設置選取之訊號通道 
        /// </summary>
        /// <param name="names"></param>
        internal void SetChannelIsSelected(List<string> names)
        {
            // An empty list changes nothing. Otherwise one name means Alone and several mean
            // Family, counted from the names passed even if some are unknown or disabled.
            // SelectedChannels is rebuilt from the enabled listed channels in Controls order, and
            // only channels whose state flips are redrawn. Example: names A, B with B disabled
            // give Family mode and SelectedChannels = [A].
            if (names.Count > 0)
            {
                if (names.Count == 1)
                {
                    SelectedMode = SelectedMode.Alone;
                }
                else
                {
                    SelectedMode = SelectedMode.Family;
                }

                SelectedChannels.Clear();

                foreach (Control ctr in this.Controls)
                {
                    if (ctr is ActionChannelControl)
                    {
                        ActionChannelControl thisChannel = ctr as ActionChannelControl;
                        bool isSelected = false;

                        //設置選取狀態
                        foreach (string name in names)
                        {
                            if (thisChannel.ChannelData.Name == name && thisChannel.Enable == true)
                            {
                                isSelected = true;

                                SelectedChannels.Add(thisChannel.ChannelData);

                                break;
                            }
                        }

                        if (thisChannel.IsSelected != isSelected)
                        {
                            thisChannel.IsSelected = isSelected;

                            thisChannel.RedrawData();
                        }

                    }
                }
            }
        }

        public void SetSelectedChannels(SelectedMode Mode, List<IChannel> SelectedChannels)
        {
            // The parameter SelectedChannels hides the property of the same name, so every use
            // inside this method refers to the argument and the stored list is left untouched. A
            // listed channel is selected only if its entry has at least one node; all other
            // channels are deselected, and every channel is redrawn.
            SelectedMode = Mode;
            bool Checker = false;

            foreach (Control ctr in this.Controls)
            {
                Checker = false;
                if (ctr is ActionChannelControl)
                {
                    foreach (IChannel channel in SelectedChannels)
                    {
                        if (channel.Nodes.Count > 0 && channel.Name == (ctr as ActionChannelControl).ChannelName)
                        {
                            Checker = true;
                            (ctr as ActionChannelControl).IsSelected = true;

                            break;
                        }
                    }

                    if (!Checker)
                    {
                        (ctr as ActionChannelControl).IsSelected = false;
                    }

                    (ctr as ActionChannelControl).RedrawData();
                }
            }
        }

        public void SetSelectedChannels(List<IChannel> SelectedChannels)
        {
            // Selects and focuses every channel control named in the list and clears the rest,
            // then copies the list entries into the stored list. The this. prefix below is needed
            // because the parameter hides the property.
            bool Checker = false;

            foreach (Control ctr in this.Controls)
            {
                Checker = false;
                if (ctr is ActionChannelControl)
                {
                    foreach (IChannel channel in SelectedChannels)
                    {
                        if (channel.Nodes.Count >= 0 && channel.Name == (ctr as ActionChannelControl).ChannelName)
                        {
                            Checker = true;
                            (ctr as ActionChannelControl).IsSelected = true;
                            (ctr as ActionChannelControl).SetFocused();
                            break;
                        }
                    }

                    if (!Checker)
                    {
                        (ctr as ActionChannelControl).IsSelected = false;
                        (ctr as ActionChannelControl).SetLostFocused();
                    }

                    (ctr as ActionChannelControl).RedrawData();
                }
            }

            //複製SelectedChannel的物件內容
            this.SelectedChannels.Clear();

            foreach (IChannel ichannel in SelectedChannels)
            {
                this.SelectedChannels.Add(ichannel);
            }
        }

        public void SetSelectedPinChannel(List<IChannel> SelectedPinChannels)
        {
            // Clears every selection, then selects the channels named by PinChannel entries whose
            // IsSelected is true; entries of other IChannel types are ignored.
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    (ctr as ActionChannelControl).IsSelected = false;
                }
            }


            foreach (IChannel pinChannel in SelectedPinChannels)
            {
                if (pinChannel is PinChannel)
                {
                    PinChannel newPinChannel = pinChannel as PinChannel;
                    if (newPinChannel.IsSelected == true)
                    {
                        foreach (Control ctr in this.Controls)
                        {
                            if (ctr is ActionChannelControl)
                            {
                                if ((ctr as ActionChannelControl).ChannelName == newPinChannel.Name)
                                {
                                    (ctr as ActionChannelControl).IsSelected = true;
                                }

                                (ctr as ActionChannelControl).RedrawData();
                            }
                        }
                    }
                }
            }
        }

        public void ReplaceDragNodes(string ChannelName, Range SelectedRange, List<INode> ReplaceNodes)
        {
            // This method and the two after it act on the first channel with the given name and do
            // nothing when none matches.
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl && (ctr as ActionChannelControl).ChannelName == ChannelName)
                {
                    (ctr as ActionChannelControl).ReplaceDragNodes(SelectedRange, ReplaceNodes);

                    break;
                }
            }
        }

        public void RemoveNodeAt(string ChannelName, int Index)
        {
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl && (ctr as ActionChannelControl).ChannelName == ChannelName)
                {
                    (ctr as ActionChannelControl).RemoveNodeAt(Index);

                    break;
                }
            }
        }

        public void InsertNodeAt(string ChannelName, int Index, INode Node)
        {
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl && (ctr as ActionChannelControl).ChannelName == ChannelName)
                {
                    (ctr as ActionChannelControl).InsertNodeAt(Index, Node);

                    break;
                }
            }
        }

        public bool ClearNodes()
        {
            // Alone clears the first selected channel, and Family clears every channel control;
            // rev is the last Clear result.
            rev = false;

            switch (SelectedMode)
            {
                case SelectedMode.Alone:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl &&
                            (ctr as ActionChannelControl).IsSelected)
                        {
                            rev = (ctr as ActionChannelControl).Clear();

                            break;
                        }
                    }
                    break;
                case SelectedMode.Family:
                    #region SelectedMode == Family

                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            rev = (ctr as ActionChannelControl).Clear();
                        }
                    }

                    #endregion SelectedMode == Family
                    break;
            }

            return rev;
        }

        public bool SetCursorLineOffset(double Offset)
        {
            // Collapses any range: the range returns to (-1, -1), the cached flag is cleared,
            // every channel gets the offset, and the group stores it together with its pixel x.
            // rev is the last channel's result, and false with no channels.
            rev = false;

            SelectedRange = new Range(-1, -1);
            hasSelectedRange = false;

            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    rev = (ctr as ActionChannelControl).SetCursorLineOffset(Offset);
                }
            }

            CursorLineOffset = Offset;
            drawCursorLineOffset = HScaleValueToPixel(CursorLineOffset) + drawLineStartOffset;
            this.Refresh();
            return rev;
        }

        public bool SetSelectedRange(double Start, double End)
        {
            // Pushes the range to every channel, stores it and recomputes the cached flag through
            // HasSelectedRange, so a zero-width range such as (20, 20) stores false. The cursor
            // goes to End; for example, (10, 30) puts it at 30.
            rev = false;

            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    rev = (ctr as ActionChannelControl).SetSelectedRange(Start, End);
                }
            }

            //設置選取範圍起始位置及結束位置
            SelectedRange = new Range(Start, End);
            hasSelectedRange = HasSelectedRange;

            //設置游標線的位置
            this.CursorLineOffset = End;

            drawSelectedRangeStart = HScaleValueToPixel(Start) + drawLineStartOffset;
            drawSelectedRangeEnd = HScaleValueToPixel(End) + drawLineStartOffset;
            this.Refresh();
            return rev;
        }

        public bool SectionCrossing(QuickSelectCommandType Type)
        {
            // Runs one quick-select step on the last entry of SelectedChannels, and needs both
            // that list and SelectedChannel to be set, otherwise it returns false. repeatTimes is
            // reset first, so each call is a first step (repeatTimes 1) rather than a
            // continuation. The result is applied as on the hotkey path, where a zero width
            // becomes a cursor line; no range gives false.
            bool rev = true;

            if (SelectedChannels.Count > 0 &&
                SelectedChannel != null)
            {
                repeatTimes = 0;
                Range range = GetSectionSelectedRange(Type, SelectedChannels[SelectedChannels.Count - 1]);
                if (range == null)
                {
                    rev = false;
                }
                else
                {
                    if (range.Start == range.End)
                    {
                        SetCursorLineOffset(range.Start);
                    }
                    else
                    {
                        SetSelectedRange(range.Start, range.End);
                    }
                }
            }
            else
            {
                rev = false;
            }

            return rev;
        }

        /// <summary>
        /// Convenience wrappers: Low and High draw the constant levels 0 and 100, the single-level
        /// form draws flat, and Ascend and Descend pass their start and end levels on unchanged, so
        /// the direction comes from the arguments.
        /// </summary>
        public Dictionary<string, BeforeAfter> DrawLevelLow2() { return DrawLevelControl2(0, 0); }

        public Dictionary<string, BeforeAfter> DrawLevelHigh2() { return DrawLevelControl2(100, 100); }

        public Dictionary<string, BeforeAfter> DrawLevelControl2(double level) { return DrawLevelControl2(level, level); }

        public Dictionary<string, BeforeAfter> DrawAscend2(double startLevel, double endLevel) { return DrawLevelControl2(startLevel, endLevel); }

        public Dictionary<string, BeforeAfter> DrawDescend2(double startLevel, double endLevel) { return DrawLevelControl2(startLevel, endLevel); }

        public Dictionary<string, BeforeAfter> DrawLevelControl2(double startLevel, double endLevel)
        {
            // Family: every selected channel draws the level ramp and contributes a before/after
            // pair when both snapshots are non-null. Alone: only the first selected channel is
            // used, and the loop stops there. Results are keyed by channel name, and
            // Dictionary.Add throws if two channel controls share a name.
            Dictionary<string, BeforeAfter> results = new Dictionary<string, BeforeAfter>();

            switch (SelectedMode)
            {
                case SelectedMode.Family:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                NodeData beforeData = null;

                                NodeData afterData = control.DrawLevelControl2(startLevel, endLevel, out beforeData);

                                if (beforeData != null && afterData != null)
                                {
                                    BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                    results.Add(control.ChannelData.Name, result);
                                }
                            }
                        }
                    }
                    break;
                case SelectedMode.Alone:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                NodeData beforeData = null;

                                NodeData afterData = control.DrawLevelControl2(startLevel, endLevel, out beforeData);

                                if (beforeData == null || afterData == null)
                                {
                                    break;
                                }
                                else
                                {
                                    BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                    results.Add(control.ChannelData.Name, result);
                                }

                                break;
                            }
                        }
                    }
                    break;
            }

            this.Refresh();

            return results;
        }

        public Dictionary<string, BeforeAfter> DrawFlashing2(double startLevel, double endLevel, double dutyCycle, double frequency, bool isInvert)
        {
            // Same Family/Alone dispatch as DrawLevelControl2, passing the flashing parameters on
            // to each channel.
            Dictionary<string, BeforeAfter> results = new Dictionary<string, BeforeAfter>();

            switch (SelectedMode)
            {
                case SelectedMode.Family:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                NodeData beforeData = null;

                                NodeData afterData = control.DrawFlashing2(startLevel, endLevel, dutyCycle, frequency, isInvert, out beforeData);

                                if (beforeData != null && afterData != null)
                                {
                                    BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                    results.Add(control.ChannelData.Name, result);
                                }
                            }
                        }
                    }
                    break;
                case SelectedMode.Alone:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                NodeData beforeData = null;

                                NodeData afterData = control.DrawFlashing2(startLevel, endLevel, dutyCycle, frequency, isInvert, out beforeData);

                                if (beforeData == null || afterData == null)
                                {
                                    break;
                                }
                                else
                                {
                                    BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                    results.Add(control.ChannelData.Name, result);
                                }

                                break;
                            }
                        }
                    }
                    break;
            }

            this.Refresh();

            return results;
        }

        public Dictionary<string, BeforeAfter> DrawInvert2()
        {
            // Same dispatch, except that in Alone mode the pair is stored even when a snapshot is
            // null; DataUndo and DataRedo skip a null side.
            Dictionary<string, BeforeAfter> results = new Dictionary<string, BeforeAfter>();

            switch (SelectedMode)
            {
                case SelectedMode.Family:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                NodeData beforeData = null;

                                NodeData afterData = control.DrawInvert2(out beforeData);

                                if (beforeData != null && afterData != null)
                                {
                                    BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                    results.Add(control.ChannelData.Name, result);
                                }
                            }
                        }
                    }
                    break;
                case SelectedMode.Alone:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                NodeData beforeData = null;

                                NodeData afterData = control.DrawInvert2(out beforeData);

                                BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                results.Add(control.ChannelData.Name, result);

                                break;
                            }
                        }
                    }
                    break;
            }

            this.Refresh();

            return results;
        }

        public Dictionary<string, BeforeAfter> DrawReverse2()
        {
            // Same dispatch and Alone-mode storage as DrawInvert2, using each channel's reverse
            // operation.
            Dictionary<string, BeforeAfter> results = new Dictionary<string, BeforeAfter>();

            switch (SelectedMode)
            {
                case SelectedMode.Family:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                NodeData beforeData = null;

                                NodeData afterData = control.DrawReverse2(out beforeData);

                                if (beforeData != null && afterData != null)
                                {
                                    BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                    results.Add(control.ChannelData.Name, result);
                                }
                            }
                        }
                    }
                    break;
                case SelectedMode.Alone:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                NodeData beforeData = null;

                                NodeData afterData = control.DrawReverse2(out beforeData);

                                BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                results.Add(control.ChannelData.Name, result);

                                break;
                            }
                        }
                    }
                    break;
            }

            this.Refresh();

            return results;
        }
        public Dictionary<string, BeforeAfter> DrawOffset2(double offset)
        {
            // Same dispatch and Alone-mode storage as DrawInvert2, passing the offset to each
            // selected channel.
            Dictionary<string, BeforeAfter> results = new Dictionary<string, BeforeAfter>();

            switch (SelectedMode)
            {
                case SelectedMode.Family:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                NodeData beforeData = null;

                                NodeData afterData = control.DrawOffset2(offset, out beforeData);

                                if (beforeData != null && afterData != null)
                                {
                                    BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                    results.Add(control.ChannelData.Name, result);
                                }
                            }
                        }
                    }
                    break;
                case SelectedMode.Alone:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                NodeData beforeData = null;

                                NodeData afterData = control.DrawOffset2(offset, out beforeData);

                                BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                results.Add(control.ChannelData.Name, result);

                                break;
                            }
                        }
                    }
                    break;
            }

            this.Refresh();

            return results;
        }
        public Dictionary<string, BeforeAfter> DrawShift2(double offset)
        {
            // Same dispatch and Alone-mode storage as DrawInvert2, passing the shift amount to
            // each selected channel.
            Dictionary<string, BeforeAfter> results = new Dictionary<string, BeforeAfter>();

            switch (SelectedMode)
            {
                case SelectedMode.Family:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                NodeData beforeData = null;

                                NodeData afterData = control.DrawShift2(offset, out beforeData);

                                if (beforeData != null && afterData != null)
                                {
                                    BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                    results.Add(control.ChannelData.Name, result);
                                }
                            }
                        }
                    }
                    break;
                case SelectedMode.Alone:
                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                NodeData beforeData = null;

                                NodeData afterData = control.DrawShift2(offset, out beforeData);

                                BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                results.Add(control.ChannelData.Name, result);

                                break;
                            }
                        }
                    }
                    break;
            }

            this.Refresh();

            return results;
        }
        public List<IChannel> Copy2()
        {
            // For each selected channel in Controls order, whatever SelectedMode is, adds a new
            // channel named like it that holds the nodes its control returns from Copy2.
            SelectedNodes.Clear();

           
            foreach (Control ctr in this.Controls)
            {
                if (ctr is ActionChannelControl)
                {
                    ActionChannelControl control = ctr as ActionChannelControl;

                    if (control.IsSelected)
                    {
                        IChannel temp = new DefaultChannel(control.ChannelName);
                        temp.Nodes = control.Copy2();

                        SelectedNodes.Add(temp);
                    }
                }
            }

            return SelectedNodes;
        }
        public Dictionary<string, BeforeAfter> Cut2(out List<IChannel> cutChannels)
        {
            // cutChannels receives a new channel holding the removed nodes for each channel
            // actually cut, next to its before/after pair. With PasteType.Replace only selected
            // channels are cut (all of them in Family mode, the first in Alone mode); with
            // PasteType.Insert every channel control is cut, selected or not. Any other paste
            // method gives empty results.
            cutChannels = new List<IChannel>();

            Dictionary<string, BeforeAfter> results = new Dictionary<string, BeforeAfter>();

            if (this.pasteMethod == PasteType.Replace)
            {
                switch (SelectedMode)
                {
                    case SelectedMode.Family:
                        foreach (Control ctr in this.Controls)
                        {
                            if (ctr is ActionChannelControl)
                            {
                                ActionChannelControl control = ctr as ActionChannelControl;

                                if (control.IsSelected)
                                {
                                    NodeData beforeData = null;
                                    List<INode> nodes = null;

                                    NodeData afterData = control.Cut2(out beforeData, out nodes);

                                    if (beforeData != null && afterData != null)
                                    {
                                        BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                        results.Add(control.ChannelData.Name, result);

                                        IChannel cutChannel = new DefaultChannel(control.ChannelData.Name);
                                        cutChannel.Nodes = nodes;

                                        cutChannels.Add(cutChannel);
                                    }
                                }
                            }
                        }
                        break;
                    case SelectedMode.Alone:
                        foreach (Control ctr in this.Controls)
                        {
                            if (ctr is ActionChannelControl)
                            {
                                ActionChannelControl control = ctr as ActionChannelControl;

                                if (control.IsSelected)
                                {
                                    NodeData beforeData = null;
                                    List<INode> nodes = null;

                                    NodeData afterData = control.Cut2(out beforeData, out nodes);

                                    if (beforeData == null || afterData == null)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                        results.Add(control.ChannelData.Name, result);

                                        IChannel cutChannel = new DefaultChannel(control.ChannelData.Name);
                                        cutChannel.Nodes = nodes;

                                        cutChannels.Add(cutChannel);
                                    }
                                    break;
                                }
                            }
                        }
                        break;
                }
            }
            else if (pasteMethod == PasteType.Insert)
            {
                foreach (Control ctr in this.Controls)
                {
                    if (ctr is ActionChannelControl)
                    {
                        ActionChannelControl control = ctr as ActionChannelControl;

                        NodeData beforeData = null;
                        List<INode> nodes = null;

                        NodeData afterData = control.Cut2(out beforeData, out nodes);

                        if (beforeData != null && afterData != null)
                        {
                            BeforeAfter result = new BeforeAfter(beforeData, afterData);
                            results.Add(control.ChannelData.Name, result);

                            IChannel cutChannel = new DefaultChannel(control.ChannelData.Name);
                            cutChannel.Nodes = nodes;

                            cutChannels.Add(cutChannel);
                        }
                    }
                }
            }

            this.Refresh();

            return results;
        }

        public Dictionary<string, BeforeAfter> Paste2(List<IChannel> pasteChannels)
        {
            Dictionary<string, BeforeAfter> results = new Dictionary<string, BeforeAfter>();

            // Replace, Family: a single clipboard channel is pasted into every selected channel,
            // and several are paired with the selected channels in Controls order.
            if (this.pasteMethod == PasteType.Replace)//貼上
            {
                switch (SelectedMode)
                {
                    case SelectedMode.Family:
                        if (pasteChannels.Count == 1)
                        {
                            IChannel pasteChannel = pasteChannels[0];

                            foreach (Control ctr in this.Controls)
                            {
                                if (ctr is ActionChannelControl)
                                {
                                    ActionChannelControl control = ctr as ActionChannelControl;

                                    if (control.IsSelected)
                                    {
                                        NodeData beforeData = null;

                                        NodeData afterData = control.Paste2(pasteChannel.Nodes, out beforeData);

                                        if (beforeData != null && afterData != null)
                                        {
                                            BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                            results.Add(control.ChannelData.Name, result);
                                        }
                                    }
                                }
                            }
                        }
                        else if (pasteChannels.Count > 1)
                        {
                            int index = 0;

                            foreach (Control ctr in this.Controls)
                            {
                                if (ctr is ActionChannelControl)
                                {
                                    ActionChannelControl control = ctr as ActionChannelControl;

                                    if (control.IsSelected)
                                    {
                                        if (index < pasteChannels.Count)
                                        {
                                            IChannel pasteChannel = pasteChannels[index];

                                            NodeData beforeData = null;

                                            NodeData afterData = control.Paste2(pasteChannel.Nodes, out beforeData);

                                            if (beforeData != null && afterData != null)
                                            {
                                                BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                                results.Add(control.ChannelData.Name, result);
                                            }

                                            index++;
                                        }
                                        else
                                        {
                                            // Selected channels beyond the number of clipboard
                                            // channels get an entry whose before and after are
                                            // both null.
                                            NodeData beforeData = null;

                                            BeforeAfter result = new BeforeAfter(null, beforeData);
                                            results.Add(control.ChannelData.Name, result);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case SelectedMode.Alone:
                        // Replace, Alone: the first clipboard channel goes into the first selected
                        // channel, and a null or empty clipboard list stops without changes.
                        foreach (Control ctr in this.Controls)
                        {
                            if (ctr is ActionChannelControl)
                            {
                                ActionChannelControl control = ctr as ActionChannelControl;

                                if (control.IsSelected)
                                {
                                    if (pasteChannels != null && pasteChannels.Count > 0)
                                    {
                                        IChannel pasteChannel = pasteChannels[0];

                                        NodeData beforeData = null;

                                        NodeData afterData = control.Paste2(pasteChannel.Nodes, out beforeData);

                                        if (beforeData == null || afterData == null)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                            results.Add(control.ChannelData.Name, result);
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }

                                    break;
                                }
                            }
                        }
                        break;
                }
            }
            else if (pasteMethod == PasteType.Insert)//插入
            {
                // Insert with one clipboard channel: selected channels receive its nodes, and each
                // unselected channel receives a two-node level-0 span from the clipboard's first
                // to its last node time. The clipboard channel must hold at least one node, since
                // its first and last nodes are read.
                if (pasteChannels.Count == 1)
                {
                    IChannel pasteChannel = pasteChannels[0];

                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                NodeData beforeData = null;

                                NodeData afterData = control.Paste2(pasteChannel.Nodes, out beforeData);

                                if (beforeData != null && afterData != null)
                                {
                                    BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                    results.Add(control.ChannelData.Name, result);
                                }
                            }
                            else
                            {
                                IChannel pasteChannel2 = pasteChannels[0];

                                // Span of the clipboard channel, taken from the times of its first
                                // and last nodes.
                                double starttemp = pasteChannel2.Nodes[0].Time;
                                double endtemp = pasteChannel2.Nodes[pasteChannel2.Nodes.Count - 1].Time;

                                if (control.SelectedRange != null &&
                                    control.SelectedRange.Start != -1 &&
                                    control.SelectedRange.End != -1
                                    )
                                {
                                    // An unselected channel whose own selected range is exactly as
                                    // wide as the clipboard span is skipped. Example: clipboard
                                    // nodes at 10 and 40 (span 30) against a channel range of
                                    // 5..35 (width 30) give nothing, while a range of 5..25 gets
                                    // nodes (10, 0) and (40, 0).
                                    double tempA = Math.Abs(control.SelectedRange.End - control.SelectedRange.Start);
                                    double tempB = Math.Abs(endtemp - starttemp);

                                    if (tempA == tempB)
                                    {
                                        continue;
                                    }
                                }

                                List<INode> list = new List<INode>();
                                {
                                    list.Add(new GeneralNode(starttemp, 0));
                                    list.Add(new GeneralNode(endtemp, 0));
                                }

                                NodeData beforeData = null;

                                NodeData afterData = control.Paste2(list, out beforeData);

                                if (beforeData != null && afterData != null)
                                {
                                    BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                    results.Add(control.ChannelData.Name, result);
                                }
                            }
                        }
                    }
                }
                else if (pasteChannels.Count > 1)
                {
                    // Insert with several clipboard channels: selected channels take them in
                    // order, while selected channels past the end and all unselected channels get
                    // the level-0 span built from the first clipboard channel, with no width
                    // check.
                    int index = 0;

                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            if (control.IsSelected)
                            {
                                if (index < pasteChannels.Count)
                                {
                                    IChannel pasteChannel = pasteChannels[index];

                                    NodeData beforeData = null;

                                    NodeData afterData = control.Paste2(pasteChannel.Nodes, out beforeData);

                                    if (beforeData != null && afterData != null)
                                    {
                                        BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                        results.Add(control.ChannelData.Name, result);
                                    }

                                    index++;
                                }
                                else
                                {

                                    IChannel pasteChannel2 = pasteChannels[0];

                                    double starttemp = pasteChannel2.Nodes[0].Time;
                                    double endtemp = pasteChannel2.Nodes[pasteChannel2.Nodes.Count - 1].Time;

                                    List<INode> list = new List<INode>();
                                    {
                                        list.Add(new GeneralNode(starttemp, 0));
                                        list.Add(new GeneralNode(endtemp, 0));
                                    }

                                    NodeData beforeData = null;

                                    NodeData afterData = control.Paste2(list, out beforeData);

                                    if (beforeData != null && afterData != null)
                                    {
                                        BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                        results.Add(control.ChannelData.Name, result);
                                    }
                                }
                            }
                            else
                            {
                                IChannel pasteChannel2 = pasteChannels[0];

                                double starttemp = pasteChannel2.Nodes[0].Time;
                                double endtemp = pasteChannel2.Nodes[pasteChannel2.Nodes.Count - 1].Time;

                                List<INode> list = new List<INode>();
                                {
                                    list.Add(new GeneralNode(starttemp, 0));
                                    list.Add(new GeneralNode(endtemp, 0));
                                }

                                NodeData beforeData = null;

                                NodeData afterData = control.Paste2(list, out beforeData);

                                if (beforeData != null && afterData != null)
                                {
                                    BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                    results.Add(control.ChannelData.Name, result);
                                }
                            }
                        }
                    }
                }
            }

            this.Refresh();

            return results;
        }
        public Dictionary<string, BeforeAfter> SetSectionLength(double oldLength, double newLength, out List<IChannel> changeChannels)
        {
            // Equal lengths return null for both the result and changeChannels. Otherwise every
            // channel control is changed, selected or not.
            Dictionary<string, BeforeAfter> results = null;
            changeChannels = null;

            if (oldLength != newLength)
            {
                results = new Dictionary<string, BeforeAfter>();

                changeChannels = new List<IChannel>();
                
                #region 較小之段落長度

                if (newLength < oldLength)
                {
                    // Shrinking cuts the tail range newLength..oldLength from each channel, and
                    // changeChannels receives the removed nodes. Example: 100 → 80 cuts 80..100.
                    Range range = new Range(newLength, oldLength);

                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            NodeData beforeData = null;
                            List<INode> nodes = null;

                            NodeData afterData = control.Cut2(range, EditSectionType.Insert, out beforeData, out nodes);

                            if (beforeData != null && afterData != null)
                            {
                                BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                results.Add(control.ChannelData.Name, result);

                                IChannel cutChannel = new DefaultChannel(control.ChannelData.Name);
                                cutChannel.Nodes = nodes;

                                changeChannels.Add(cutChannel);
                            }
                        }
                    }
                }

                #endregion 較小之段落長度
                #region 較大之段落長度

                else
                {
                    // Growing inserts, at oldLength, two level-0 General nodes at oldLength and
                    // newLength into each channel, and changeChannels stays empty. Example: 100 →
                    // 120 inserts nodes at 100 and 120, starting at 100.
                    double start = oldLength;

                    foreach (Control ctr in this.Controls)
                    {
                        if (ctr is ActionChannelControl)
                        {
                            ActionChannelControl control = ctr as ActionChannelControl;

                            List<INode> list = new List<INode>();
                            {
                                list.Add(new GeneralNode(oldLength, 0, NodeType.General));
                                list.Add(new GeneralNode(newLength, 0, NodeType.General));
                            }

                            NodeData beforeData = null;

                            NodeData afterData = control.Insert2(start, list, out beforeData);

                            if (beforeData != null && afterData != null)
                            {
                                BeforeAfter result = new BeforeAfter(beforeData, afterData);
                                results.Add(control.ChannelData.Name, result);
                            }
                        }

                    }
                }

                #endregion 較大之段落長度
            }

            return results;
        }


        internal Dictionary<string, BeforeAfter> ReplaceRGBChannels(List<IChannel> replaceChannels)
        {
            // Pastes each given channel's nodes into the same-named channel control, recording a
            // pair only when both snapshots exist. SetSelectedChannels then selects exactly those
            // channels and stores the list as SelectedChannels.
            Dictionary<string, BeforeAfter> results = new Dictionary<string, BeforeAfter>();
            foreach (IChannel channel in replaceChannels)
            {
                foreach (Control ctr in this.Controls)
                {
                    if (ctr is ActionChannelControl)
                    {
                        ActionChannelControl control = ctr as ActionChannelControl;

                        if (control.ChannelData.Name == channel.Name)
                        {
                            NodeData beforeData = null;

                            NodeData afterData = control.Paste2(channel.Nodes, out beforeData);
                            if (beforeData == null || afterData == null)
                            {
                                break;
                            }
                            BeforeAfter result = new BeforeAfter(beforeData, afterData);
                            results.Add(control.ChannelData.Name, result);

                            break;
                        }
                    }
                }
            }
            SetSelectedChannels(replaceChannels);
            return results;
        }

        internal void DataUndo(Dictionary<string, BeforeAfter> changeDics)
        {
            // For each recorded channel name, replaces the live node list with new GeneralNode
            // copies of the Before snapshot and redraws that channel. A null pair or a null Before
            // leaves the channel unchanged, and names without a control are ignored. Because new
            // node objects are created, later edits to the live channel leave the stored snapshot
            // as it was.
            foreach(KeyValuePair<string,BeforeAfter> thisPair in changeDics)
            {
                foreach (Control ctr in this.Controls)
                {
                    if (ctr is ActionChannelControl)
                    {
                        ActionChannelControl control = ctr as ActionChannelControl;
                        
                        if (control.ChannelData.Name == thisPair.Key)
                        {
                            if (thisPair.Value == null)
                            {
                                break;
                            }

                            BeforeAfter changeData = thisPair.Value;
                            if (changeData.Before == null)
                            {
                                break;
                            }
                            //有 Undo
                            control.ChannelData.Nodes.Clear();
                            foreach (INode tempNode in changeData.Before.Nodes)
                            {
                                control.ChannelData.Nodes.Add(new GeneralNode(tempNode.Time, tempNode.Level, tempNode.Type));
                            }

                            control.RedrawData();

                            break;
                        }
                    }
                }
            }
        }

        internal void DataRedo(Dictionary<string, BeforeAfter> changeDics)
        {
            // Same as DataUndo, but writes back the After snapshot.
            foreach (KeyValuePair<string, BeforeAfter> thisPair in changeDics)
            {
                foreach (Control ctr in this.Controls)
                {
                    if (ctr is ActionChannelControl)
                    {
                        ActionChannelControl control = ctr as ActionChannelControl;

                        if (control.ChannelData.Name == thisPair.Key)
                        {
                            if (thisPair.Value == null)
                            {
                                break;
                            }

                            BeforeAfter changeData = thisPair.Value;
                            if (changeData.After == null)
                            {
                                break;
                            }

                            //有 Redo
                            control.ChannelData.Nodes.Clear();
                            foreach (INode tempNode in changeData.After.Nodes)
                            {
                                control.ChannelData.Nodes.Add(new GeneralNode(tempNode.Time, tempNode.Level, tempNode.Type));
                            }

                            control.RedrawData();

                            break;
                        }
                    }
                }
            }
        }
    }
}
