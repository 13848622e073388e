/*
 * Hosts a horizontal time ruler, two scroll bars and an ActionChannelGroupControl of channel
 * waveforms, and keeps them in step through one shared HorizontalScale (hRulerProperties). Its
 * StartValue, CurrentRatio, ValuePerScale and PixelPerScale map time to pixels for every child.
 * Scroll, resize and zoom handlers change that scale, reload it into the ruler and ask the channel
 * group to redraw, while the group's own events are raised again outward as ActionWindowEventArgs.
 * Node edits reported by the group become ChangeDataUndo entries on actionRecorder, and draw
 * requests open the matching signal dialog method of this control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.Dialog;
using Quaneno.Undo;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    public partial class ActionWindowControl : Panel
    { 
        /// <summary>
        /// Brush for the full-area fill in OnPaint, which stands in for the background erase that
        /// OnPaintBackground leaves out.
        /// </summary>
        private Brush backgroundColor;
        /// <summary>
        /// Pen for the outer border and for the separator lines drawn around the channel group.
        /// </summary>
        private Pen marginColor;

        private HScrollBar horizontalScrollBar;
        private VScrollBar verticalScrollBar;
        private HorizontalRulerControl hRuler;
        private ActionChannelGroupControl actionChannelGroup;

        /// <summary>
        /// The one scale object shared with the ruler through LoadProperties and with
        /// actionChannelGroup through HScaleProperties. A time t is drawn at pixel StartOffset + (t
        /// - StartValue) / ValuePerScale * PixelPerScale * CurrentRatio.
        /// </summary>
        private HorizontalScale hRulerProperties;

        /// <summary>
        /// Section being edited: null until LoadData runs and null again after Restore, so members
        /// that read it need a loaded section.
        /// </summary>
        private ISection sectionData;

        /// <summary>
        /// Last scroll delta in pixels, written by both scroll handlers.
        /// </summary>
        private int offset;
        /// <summary>
        /// tempFloat1 to tempFloat7 and tempFloat are scratch fields reused by methods in several
        /// partial files. HScaleValueToPixel overwrites tempFloat2 and PixelToHScaleValue
        /// overwrites tempFloat1, so a value kept here is only valid until the next helper call.
        /// </summary>
        private double tempFloat1;
        private double tempFloat2;
        private double tempFloat3;
        private double tempFloat4;
        private double tempFloat5;
        private double tempFloat6;
        private double tempFloat7;
        private double tempFloat;
        /// <summary>
        /// Loop counters kept as fields; DrawAscend, DrawDescend and GetPreviewBitmap all reuse i.
        /// </summary>
        private int i;
        private int j;

        /// <summary>
        /// Levels found under the selection start and end by DrawAscend and DrawDescend. When no
        /// node gives a level they keep the value from the previous call.
        /// </summary>
        private double dialogStartLevel;
        private double dialogEndLevel;
        /// <summary>
        /// Visible time span last computed by GetVisibleRangeOffset.
        /// </summary>
        private double visibleRangeOffset;
        /// <summary>
        /// Count of enabled channels from the last CheckQColor call.
        /// </summary>
        private int enableChannels;

        /// <summary>
        /// Channel copies passed through the clipboard by Copy, Cut and Paste, also exposed as
        /// SelectedNodes.
        /// </summary>
        private List<IChannel> selectedNodes = new List<IChannel>();

        /// <summary>
        /// Args of the most recently raised event; each raise builds a new instance.
        /// </summary>
        private ActionWindowEventArgs actionWindowEventArgs;

        /// <summary>發生於封裝測試資料已選擇的範圍時</summary>
        public event EventHandler<ActionWindowEventArgs> SelectedRangeChanged;
        /// <summary>發生於滑鼠在封裝測試控制項內移動時</summary>
        public event EventHandler<ActionWindowEventArgs> CursorLineOffsetChanged;
        /// <summary>發生於滑鼠在封裝測試控制項內左鍵點選時</summary>
        public event EventHandler<ActionWindowEventArgs> CurrentLocationChanged;
        /// <summary>發生於預覽畫面改變時</summary>
        public event EventHandler PreviewGraphicChanged;
        /// <summary>發生於內容變更時</summary>
        public event EventHandler<ActionWindowContentChangedEventArgs> ContentChanged;
        /// <summary>發生於多頻道序列開始編輯時</summary>
        public event EventHandler<ActionWindowEventArgs> MultiChannelBeginEdit;

        /// <summary>
        /// Builds the children and then wires the shared scale. The two lines after
        /// InitializeComponent need hRulerProperties and actionChannelGroup to exist already.
        /// </summary>
        public ActionWindowControl()
        {
            // Turn on double buffering
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // ResizeRedraw invalidates the whole control on resize, so the separators drawn in
            // OnPaint follow the new layout.
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // Create our sub-components
            InitializeComponent();
            // The channel group draws with this same HorizontalScale instance, so StartValue or
            // CurrentRatio set here is what the group sees on its next redraw.
            actionChannelGroup.HScaleProperties = this.hRulerProperties;
            // A StartValue change from scrolling, zooming or the group reruns the scroll-bar sync
            // in hRulerProperties_StartValueChanged. Restore hooks it again when it replaces the
            // scale.
            hRulerProperties.StartValueChanged += hRulerProperties_StartValueChanged;
        }

        /// <summary>
        /// Creates our sub-controls and brushes, then adds them to this control's
        /// child collection.
        /// </summary>
        private void InitializeComponent()
        {
            //create our 3d color alike border
            backgroundColor = new SolidBrush(SystemColors.Control);
            marginColor = new Pen(SystemColors.ControlDark);

            //create our horizontal ruler control
            hRuler = new HorizontalRulerControl();
            hRuler.Size = new Size(hRuler.Width, 20);

            //create our horizontal ruler properties control
            hRulerProperties = new HorizontalScale();
            hRuler.BorderDisplay.Top = false;
            hRuler.BorderDisplay.Bottom = false;
            hRuler.LoadProperties(hRulerProperties);

            //create our horizontal scroll bar
            horizontalScrollBar = new HScrollBar();
            horizontalScrollBar.Enabled = false;
            horizontalScrollBar.Scroll += new ScrollEventHandler(horizontalScrollBar_Scroll);

            //create our vertical scroll bar
            verticalScrollBar = new VScrollBar();
            verticalScrollBar.Enabled = false;
            verticalScrollBar.Scroll += new ScrollEventHandler(verticalScrollBar_Scroll);

            //create the action channel group
            actionChannelGroup = new ActionChannelGroupControl();
            actionChannelGroup.VerticalScrollMaximumValueChanged += new VerticalScrollMaximumValueChangedEventHandler(actionWaveChannelGroup_VerticalScrollMaximumValueChanged);
            actionChannelGroup.CurrentLocationChanged += new EventHandler<ActionChannelEventArgs>(actionChannelGroup_CurrentLocationChanged);
            actionChannelGroup.SelectedRangeChanged += new EventHandler<ActionChannelEventArgs>(actionChannelGroup_SelectedRangeChanged);
            actionChannelGroup.CursorLineOffsetChanged += new EventHandler<ActionChannelEventArgs>(actionChannelGroup_CursorLineOffsetChanged);
            actionChannelGroup.SelectAllRange += new EventHandler(actionChannelGroup_SelectAllRange);
            actionChannelGroup.PreviewGraphicChanged += new EventHandler(actionChannelGroup_PreviewGraphicChanged);
            actionChannelGroup.ChannelContentChanged += new EventHandler<ActionChannelContentChangedEventArgs>(actionChannelGroup_ChannelContentChanged);
            actionChannelGroup.VScrollBarValueChanged += new EventHandler<ActionChannelGroupEventArgs>(actionChannelGroup_VScrollBarValueChanged);
            actionChannelGroup.HotkeyEdit += new EventHandler<ActionChannelEventArgs>(actionChannelGroup_HotkeyEdit);

            this.Controls.Add(hRuler);
            this.Controls.Add(this.horizontalScrollBar);
            this.Controls.Add(this.verticalScrollBar);
            this.Controls.Add(this.actionChannelGroup);
            
            //handle the adjust of control according to the size of parent container..
            this.Positioner();

            //set signal dialog default values
            InitialSignalDialogVlaues();

            undoButton.Text = "Undo";
            undoButton.Location = new Point(0, 0);
            undoButton.Size = new Size(50, 20);
            undoButton.Click += new EventHandler(undoButton_Click);

            redoButton.Text = "Redo";
            redoButton.Location = new Point(50, 0);
            redoButton.Size = new Size(50, 20);
            redoButton.Click += new EventHandler(redoButton_Click);

            hRulerWidth = (int)(hRuler.Width - hRulerProperties.StartOffset - hRulerProperties.EndOffset - 5);

            processBackgroundWorker = new BackgroundWorker();
            processBackgroundWorker.WorkerReportsProgress = true;
            processBackgroundWorker.WorkerSupportsCancellation = true;
            processBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(processBackgroundWorker_ProgressChanged);
            processBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(processBackgroundWorker_RunWorkerCompleted);

            processTimer = new Timer();
            processTimer.Interval = 200;
            processTimer.Tick += new EventHandler(this.processTimer_Tick);

            qColorDialogSettings = new QColorDialogSettings();

            this.EnabledChanged += new EventHandler(ActionWindowControl_EnabledChanged);
        }

        /// <summary>
        /// Hides all four children while disabled; OnPaint then draws only the background and
        /// border and skips the separators.
        /// </summary>
        void ActionWindowControl_EnabledChanged(object sender, EventArgs e)
        {
            if (actionChannelGroup != null)
                actionChannelGroup.Visible = this.Enabled;
            if (horizontalScrollBar != null)
                horizontalScrollBar.Visible = this.Enabled;
            if (hRuler != null)
                hRuler.Visible = this.Enabled;
            if (verticalScrollBar != null)
                verticalScrollBar.Visible = this.Enabled;
        }

        /// <summary>
        /// 處理分割線移動事件
        /// </summary>
        private void actionChannelGroup_DragLineMoved(object sender, ActionChannelGroupEventArgs e)
        {
            // Copies the group's vertical scroll state; Maximum is set first so that the new Value
            // lies inside the range.
            verticalScrollBar.Maximum = e.VScrollBarMaxValue;
            verticalScrollBar.Value = e.VScrollBarValue;
        }

        /// <summary>
        /// Static, so one flag is shared by every instance. DrawFlashing() sets it to the outcome
        /// of the draw and processTimer_Tick reads it.
        /// </summary>
        private static bool processStatus = false;

        private ProcessDialog processDialog;

        private Timer processTimer;

        /// <summary>
        /// Polls processStatus; once it is true the timer stops itself and ends processDialog with
        /// DialogResult OK.
        /// </summary>
        private void processTimer_Tick(object sender, EventArgs e)
        {
            if (processStatus)
            {
                processTimer.Stop();
                processTimer.Enabled = false;
                processDialog.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private BackgroundWorker processBackgroundWorker;

        /// <summary>
        /// Runs when processBackgroundWorker completes: stops the polling timer, closes the
        /// progress dialog if one exists and puts back the default cursor that DrawFlashing()
        /// replaced with WaitCursor.
        /// </summary>
        private void processBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            processTimer.Stop();
            processTimer.Enabled = false;
            if(processDialog != null)
                processDialog.Close();
            this.Cursor = Cursors.Default;
        }

        private void processBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            
        }

        private void redoButton_Click(object sender, EventArgs e)
        {
            this.Redo();
        }

        private void undoButton_Click(object sender, EventArgs e)
        {
            this.Undo();
        }

        /// <summary>
        /// Lays out the four children from the current size. Example: Width 900 and a 17 px scroll
        /// bar give a ruler 900 - 17 - 80 = 803 px wide at x 79, leaving the left column for
        /// channel labels; the horizontal scroll bar copies the ruler's width and x so their pixels
        /// line up.
        /// </summary>
        private void Positioner()
        {
            hRuler.Size = new Size(this.Width - this.verticalScrollBar.Width - 56 - 20 - 4, hRuler.Height);
            hRuler.Location = new Point(79, 1);

            // The vertical scroll bar and the channel group fill the height between the ruler and
            // the horizontal scroll bar.
            verticalScrollBar.Size = new Size(verticalScrollBar.Width, this.Height - hRuler.Height - horizontalScrollBar.Height - 1);
            verticalScrollBar.Location = new Point(this.Width - verticalScrollBar.Width - 1, hRuler.Height + 1);

            actionChannelGroup.Size = new Size(this.Width - this.verticalScrollBar.Width - 3, verticalScrollBar.Height - 3);
            actionChannelGroup.Location = new Point(1, hRuler.Height + 2);

            horizontalScrollBar.Size = new Size(hRuler.Width, horizontalScrollBar.Height);
            horizontalScrollBar.Location = new Point(hRuler.Location.X, this.Height - horizontalScrollBar.Height - 1);

            // LargeChange is refreshed here only while scrolling is on and the group is wider than
            // 200 px; it becomes the part of Maximum beyond the usable ruler width.
            if (horizontalScrollBar.Enabled && this.Width > 0 && this.actionChannelGroup.Width > 200)
            {
                horizontalScrollBar.LargeChange = horizontalScrollBar.Maximum - hRulerWidth;
            }
        }

        /// <summary>
        /// Left empty because OnPaint fills the whole client area itself; together with
        /// AllPaintingInWmPaint and double buffering this skips a separate erase pass.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The border rectangle is one pixel smaller than the control because DrawRectangle
            // also paints its far edge.
            e.Graphics.FillRectangle(backgroundColor, 0, 0, this.Width, this.Height);
            e.Graphics.DrawRectangle(marginColor, 0, 0, this.Width - 1, this.Height - 1);

            // Caches the text width of the largest ruler value in stringSize;
            // InitializeActionFillToScreen measures it again when it rebuilds the scale.
            stringSize = e.Graphics.MeasureString(hRulerProperties.MaximunValue.ToString(), this.Font);

            // Separators are drawn only while enabled, matching the children hidden in
            // ActionWindowControl_EnabledChanged.
            if (this.Enabled)
            {
                // Lines just above and just below the channel group, and one along its right edge
                // next to the vertical scroll bar.
                e.Graphics.DrawLine(marginColor, 0, actionChannelGroup.Location.Y - 1, this.Width, actionChannelGroup.Location.Y - 1);
                e.Graphics.DrawLine(marginColor, 0, actionChannelGroup.Location.Y + actionChannelGroup.Height, this.Width, actionChannelGroup.Location.Y + actionChannelGroup.Height);
                e.Graphics.DrawLine(marginColor, actionChannelGroup.Location.X + actionChannelGroup.Width, 0, actionChannelGroup.Location.X + actionChannelGroup.Width, this.Height);
            }
        }

        /// <summary>
        /// Usable ruler width in pixels: ruler width minus the scale's start and end offsets and 5
        /// px. It is recomputed after layout changes and serves as the visible width in all scroll
        /// and zoom arithmetic.
        /// </summary>
        int hRulerWidth;
        /// <summary>
        /// Measured width of the largest scale value as text; scale steps are widened until labels
        /// of this width fit.
        /// </summary>
        SizeF stringSize;

        /// <summary>
        /// Rebuilds layout and scale on resize. Sizes below 80 x 50 return before base.OnResize, so
        /// the Resize event is not raised and the previous layout stays.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            if (this.Width < 80 || this.Height < 50)
                return;

            base.OnResize(eventargs);

            if (this.actionChannelGroup.Width > 0)
            {
                //fix the paraters..
                this.Positioner();

                this.hRulerWidth = (int)(hRuler.Width - hRulerProperties.StartOffset - hRulerProperties.EndOffset - 5);
                // A usable ruler narrower than 80 px keeps the old scale and also skips the
                // Refresh at the end.
                if (hRulerWidth < 80)
                    return;

                if (actionChannelGroup.Width > 0)
                {
                    this.hRulerWidth = (int)(hRuler.Width - hRulerProperties.StartOffset - hRulerProperties.EndOffset - 5);
                    // The scale is rebuilt for the new width before the redraw, because
                    // PixelPerScale is derived from hRulerWidth.
                    this.InitializeActionFillToScreen();
                    actionChannelGroup.RedrawData();
                    if (horizontalScrollBar.Enabled)
                    {
                        // Maximum is the whole signal length in pixels at the current zoom,
                        // rounded to nearest. Example: length 5000, ValuePerScale 100,
                        // PixelPerScale 16 and ratio 2 give 5000 / 100 * 32 = 1600.
                        horizontalScrollBar.Maximum =
                            (int)((hRulerProperties.MaximunValue / hRulerProperties.ValuePerScale *
                                 (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio)) + 0.5);

                        // This reduces to hRulerWidth: one page equals the visible ruler width,
                        // and the thumb can reach Maximum - LargeChange + 1.
                        horizontalScrollBar.LargeChange = horizontalScrollBar.Maximum -
                            (horizontalScrollBar.Maximum - hRulerWidth);

                        // The thumb goes to the pixel of the current StartValue, so the view start
                        // survives the resize.
                        horizontalScrollBar.Value =
                            (int)((hRulerProperties.StartValue / hRulerProperties.ValuePerScale *
                                 (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio)) + 0.5);
                    }
                }
            }
            // Repaints at once so the separators move with the new layout.
            this.Refresh();
        }

        /// <summary>
        /// Turns a thumb move into a StartValue shift. Example: a 40 px move with PixelPerScale 16,
        /// CurrentRatio 2 and ValuePerScale 100 shifts the view by 40 / 32 * 100 = 125 time units.
        /// </summary>
        private void horizontalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Moves that change nothing are ignored, including events whose NewValue the bar
            // already holds.
            if (e.OldValue == e.NewValue || horizontalScrollBar.Value == e.NewValue)
                return;
            offset = e.NewValue - e.OldValue;
            this.horizontalScrollBar.Value = e.NewValue;
            double newStartValue = this.hRulerProperties.StartValue +
                offset / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;

            // The new start is clamped at zero.
            if (newStartValue < 0)
                hRulerProperties.StartValue = 0;
            else
                hRulerProperties.StartValue = newStartValue;

            // With the thumb at the left end the view snaps to exactly 0, whatever fractions the
            // earlier pixel-to-time conversions added up to.
            if (horizontalScrollBar.Value == 0)
                hRulerProperties.StartValue = 0;
            hRuler.LoadProperties(hRulerProperties);
            actionChannelGroup.RedrawData();
        }

        /// <summary>
        /// Passes the thumb move to the channel group in pixels with the sign flipped: moving the
        /// thumb down by 30 passes -30, a move up by 30 passes +30.
        /// </summary>
        private void verticalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue || verticalScrollBar.Value == e.NewValue)
                return;

            offset = -1 * (e.NewValue - e.OldValue);
            verticalScrollBar.Value = e.NewValue;
            actionChannelGroup.VerticalScrolling(offset);
        }

        /// <summary>
        /// Called by the group when its total channel height changes. A maximum of 0 disables the
        /// bar; otherwise LargeChange reduces to the group's height, one visible page.
        /// </summary>
        private void actionWaveChannelGroup_VerticalScrollMaximumValueChanged(int MaxValue)
        {
            if (MaxValue == 0)
            {
                verticalScrollBar.Enabled = false;
                return;
            }
            verticalScrollBar.Enabled = true;
            verticalScrollBar.Maximum = MaxValue;
            verticalScrollBar.LargeChange = verticalScrollBar.Maximum - (verticalScrollBar.Maximum - actionChannelGroup.Height);
        }

        /// <summary>
        /// Keeps the horizontal scroll bar in step with the scale after any StartValue change. The
        /// bar is enabled only while the whole signal in pixels is wider than hRulerWidth.
        /// </summary>
        private void hRulerProperties_StartValueChanged(double StartValue)
        {
            actionChannelGroup.RedrawData();
            hRuler.LoadProperties(hRulerProperties);
            if ((int)((hRulerProperties.MaximunValue / hRulerProperties.ValuePerScale
                 * (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio)) + 0.5) > this.hRulerWidth)
            {
                this.horizontalScrollBar.Enabled = true;
                this.horizontalScrollBar.Maximum =
                        (int)((hRulerProperties.MaximunValue / hRulerProperties.ValuePerScale
                             * (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio)) + 0.5);
                this.horizontalScrollBar.LargeChange =
                    horizontalScrollBar.Maximum - (horizontalScrollBar.Maximum - hRulerWidth);
                // A start pixel, StartOffset included, past the last thumb position Maximum -
                // LargeChange + 1 pins the thumb there, or at 0 when the content is narrower than
                // one page; otherwise the thumb takes the start pixel without StartOffset,
                // rounded.
                if (hRulerProperties.StartOffset + hRulerProperties.StartValue / hRulerProperties.ValuePerScale *
            (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) > horizontalScrollBar.Maximum - horizontalScrollBar.LargeChange + 1)
                {
                    if (horizontalScrollBar.Maximum - horizontalScrollBar.LargeChange < 0)
                    {
                        horizontalScrollBar.Value = 0;
                    }
                    else
                        horizontalScrollBar.Value = horizontalScrollBar.Maximum - horizontalScrollBar.LargeChange + 1;
                }
                else
                    horizontalScrollBar.Value = (int)(hRulerProperties.StartValue / hRulerProperties.ValuePerScale
                        * (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) + 0.5);
            }
            else
            {
                // The whole signal fits in the ruler, so there is nothing to scroll.
                this.horizontalScrollBar.Enabled = false;
            }
        }

        /// <summary>
        /// This handler and the next two raise the group's events again as ActionWindowEventArgs
        /// carrying only the changed value.
        /// </summary>
        private void actionChannelGroup_CursorLineOffsetChanged(object sender, ActionChannelEventArgs e)
        {
            actionWindowEventArgs = new ActionWindowEventArgs();
            actionWindowEventArgs.CursorLineOffset = e.CursorLineOffset;
            if (CursorLineOffsetChanged != null)
                CursorLineOffsetChanged(this, actionWindowEventArgs);
        }

        private void actionChannelGroup_SelectedRangeChanged(object sender, ActionChannelEventArgs e)
        {
            actionWindowEventArgs = new ActionWindowEventArgs();
            actionWindowEventArgs.SelectedRange = e.SelectedRange;
            if (SelectedRangeChanged != null)
                SelectedRangeChanged(this, actionWindowEventArgs);
        }

        private void actionChannelGroup_CurrentLocationChanged(object sender, ActionChannelEventArgs e)
        {
            actionWindowEventArgs = new ActionWindowEventArgs();
            actionWindowEventArgs.CurrentLocation = e.CurrentLocation;
            if (CurrentLocationChanged != null)
                CurrentLocationChanged(this, actionWindowEventArgs);
        }

        /// <summary>
        /// Select-all from the group becomes the full scale range 0 to MaximunValue through
        /// SetSelectedRange, which also scrolls and raises SelectedRangeChanged.
        /// </summary>
        private void actionChannelGroup_SelectAllRange(object sender, EventArgs e)
        {
            this.SetSelectedRange(0, hRulerProperties.MaximunValue);
        }

        private void actionChannelGroup_PreviewGraphicChanged(object sender, EventArgs e)
        {
            // PreviewGraphicChanged is raised with null args, here and in every other place in
            // this control.
            if (PreviewGraphicChanged != null)
                PreviewGraphicChanged(this, null);
        }

        /// <summary>
        /// Routes content changes reported by the group. Node edits become one undo step; draw
        /// requests call the matching dialog method of this control, which pushes its own undo
        /// step.
        /// </summary>
        private void actionChannelGroup_ChannelContentChanged(object sender, ActionChannelContentChangedEventArgs e)
        {
            switch (e.EditAction)
            {
                case EditNodeEvent.AddNode:
                case EditNodeEvent.InsertNode:
                case EditNodeEvent.RemoveNode:
                case EditNodeEvent.DragNode:
                    // The before and after states carry the same selection or cursor, so undo and
                    // redo of a node edit change the nodes and leave the view position as it was.
                    NodeData OldState = new NodeData();
                    OldState.Nodes = e.OldChannel.Nodes;
                    NodeData NewState = new NodeData();
                    NewState.Nodes = e.NewChannel.Nodes;
                    // With a selection the range is stored; without one, the cursor position.
                    if (actionChannelGroup.HasSelectedRange)
                    {
                        OldState.SelectedRange = new Action.Gui.ActionComponent.Range(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End);
                        NewState.SelectedRange = new Action.Gui.ActionComponent.Range(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End);
                    }
                    else
                    {
                        OldState.Cursor = actionChannelGroup.CursorLineOffset;
                        NewState.Cursor = actionChannelGroup.CursorLineOffset;
                    }
                    BeforeAfter beforeAfter = new BeforeAfter(OldState, NewState);
                    Dictionary<string, BeforeAfter> dics = new Dictionary<string, BeforeAfter>();
                    // Keyed by the old channel name; DataUndo and DataRedo turn the keys into the
                    // selected channels.
                    dics.Add(e.OldChannel.Name, beforeAfter);
                    ChangeDataUndo cdu = new ChangeDataUndo(this, dics);
                    // Only recorded here; this handler changes no nodes itself.
                    actionRecorder.Push(cdu);
                    break;
                case EditNodeEvent.DrawLevelLow:
                    DrawLevelLow();
                    break;
                case EditNodeEvent.DrawLevleHigh:
                    DrawLevelHigh();
                    break;
                case EditNodeEvent.DrawLevelControl:
                    DrawLevelControl();
                    break;
                case EditNodeEvent.DrawAscend:
                    DrawAscend();
                    break;
                case EditNodeEvent.DrawDescend:
                    DrawDescend();
                    break;
                case EditNodeEvent.DrawFlashing:
                    DrawFlashing();
                    break;
                case EditNodeEvent.DrawInvert:
                    DrawInvert();
                    break;
                case EditNodeEvent.DrawReverse:
                    DrawReverse();
                    break;
                case EditNodeEvent.DrawShift:
                    DrawShift();
                    break;
                case EditNodeEvent.DrawOffset:
                    DrawOffset();
                    break;
                // Color editing is left to subscribers of MultiChannelBeginEdit, which get empty
                // args; nothing happens when none are attached.
                case EditNodeEvent.DrawQColor:
                    if (MultiChannelBeginEdit != null)
                    {
                        ActionWindowEventArgs args = new ActionWindowEventArgs();
                        MultiChannelBeginEdit(this, args);
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirrors a scroll driven by the group into the bar; the value must lie within the bar's
        /// range, since ScrollBar.Value throws otherwise.
        /// </summary>
        private void actionChannelGroup_VScrollBarValueChanged(object sender, ActionChannelGroupEventArgs e)
        {
            verticalScrollBar.Value = e.VScrollBarValue;
        }

        /// <summary>
        /// Handles keyboard and wheel edits from the group: cursor moves, range selection, view
        /// start changes, wheel zoom or scroll, and Delete.
        /// </summary>
        private void actionChannelGroup_HotkeyEdit(object sender, ActionChannelEventArgs e)
        {
            switch (e.EditAction)
            {
                case EditType.SetCursorLineOffset:
                    // The hotkey cursor move recentres the view through SetCursorLineOffset before
                    // listeners receive the new offset.
                    SetCursorLineOffset(e.CursorLineOffset);
                    if (CursorLineOffsetChanged != null)
                    {
                        actionWindowEventArgs = new ActionWindowEventArgs();
                        actionWindowEventArgs.CursorLineOffset = e.CursorLineOffset;
                        CursorLineOffsetChanged(this, actionWindowEventArgs);
                    }
                    break;
                case EditType.SetSelectedRange:
                    // With a selection already present, a new range wider than the visible span
                    // (End minus the span still past Start) goes through HotkeySetSelectedRange,
                    // which scrolls to the moving edge, and a narrower one is centred by
                    // SetSelectedRange. Without a selection the hotkey path is taken.
                    if (actionChannelGroup.HasSelectedRange)
                    {
                        //如果選取寬度大於可視範圍
                        if (e.SelectedRange.End - (this.GetVisibleRangeOffset(e.SelectedRange.Start, e.SelectedRange.End)) > e.SelectedRange.Start)
                        {
                            HotkeySetSelectedRange(e.SelectedRange.Start, e.SelectedRange.End, e.CursorLineOffset);
                        }
                        else
                        {
                            SetSelectedRange(e.SelectedRange.Start, e.SelectedRange.End);
                        }
                    }
                    else
                    {
                        HotkeySetSelectedRange(e.SelectedRange.Start, e.SelectedRange.End, e.CursorLineOffset);
                    }
                    break;
                // A new view start from the group, floored at 0, is applied only while horizontal
                // scrolling is on.
                case EditType.StartValueChanged:
                    double y = 0;
                    if (e.StartValue < 0)
                        y = 0;
                    else
                        y = e.StartValue;
                    if (this.horizontalScrollBar.Enabled)
                    {
                        hRulerProperties.StartValue = y;
                        hRuler.LoadProperties(hRulerProperties);
                        // The thumb takes the start pixel including StartOffset, truncated.
                        horizontalScrollBar.Value = (int)(hRulerProperties.StartOffset + hRulerProperties.StartValue / hRulerProperties.ValuePerScale * (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio));
                    }
                    break;
                // Wheel zoom in. With the mouse over the channel label column (left of the ruler,
                // within the group's height) the wheel scrolls the channels by 20 px instead of
                // zooming.
                case EditType.ZoomIn:
                    //如果使用者的游標在水平刻度下面且在垂直刻度上面
                    Point MousePositionZI = this.PointToClient(MousePosition);
                    if (MousePositionZI.Y >= actionChannelGroup.Location.Y && MousePositionZI.Y <= actionChannelGroup.Location.Y + actionChannelGroup.Height && MousePositionZI.X >= 0 && MousePositionZI.X < hRuler.Location.X)
                    {
                        if (verticalScrollBar.Value != 0)
                        {
                            int tempOffset = 20;
                            // Near the top the step shrinks to what remains, so the bar stops at 0
                            // and the group scrolls by that same amount.
                            if (verticalScrollBar.Value - Math.Abs(tempOffset) < 0)
                            {
                                tempOffset = verticalScrollBar.Value;
                                verticalScrollBar.Value = 0;
                            }
                            else
                                verticalScrollBar.Value = verticalScrollBar.Value - Math.Abs(tempOffset);
                            // Same sign rule as verticalScrollBar_Scroll: a smaller bar value
                            // passes a positive offset.
                            actionChannelGroup.VerticalScrolling(tempOffset);
                        }
                        break;
                    }
                    double tempRatioZoomIn = 0;
                    for (int i = 0; i < e.ZoomDelta; i++)
                    {
                        tempRatioZoomIn = hRulerProperties.CurrentRatio * hRulerProperties.ZoomRatio;
                    }
                    // Nothing changes when GuiHandler.CanHorizontalZoomIn reports that the current
                    // ratio cannot grow for this width, scale and TimeBase.
                    if (!GuiHandler.CanHorizontalZoomIn(hRulerWidth, hRulerProperties.PixelPerScale, hRulerProperties.ValuePerScale, hRulerProperties.CurrentRatio, hRulerProperties.TimeBase))
                        break;
                    //如果使用者的游標在水平刻度上
                    if (MousePositionZI.Y >= hRuler.Location.Y && MousePositionZI.Y <= this.Height && MousePositionZI.X >= hRuler.Location.X && MousePositionZI.X <= hRuler.Location.X + hRuler.Width)
                        hRulerProperties.Pivot = e.ZoomPrivot;
                    else
                    {
                        // Pivot choice: the wheel position sent by the group when the mouse is
                        // over the ruler column, else the cursor line when it is on screen, else
                        // the centre of the view.
                        if (this.CursorLineIsVisible())
                            hRulerProperties.Pivot = e.CursorLineOffset;
                        else
                            hRulerProperties.Pivot = GetCenterLineOffset();
                    }
                    // Keeps the pivot on the same pixel: its distance from the view start is taken
                    // in pixels at the old ratio and turned back into time at the new one.
                    // Example: pivot 1000, start 500, ValuePerScale 100, PixelPerScale 16, ratio 2
                    // to 4: 5 * 32 = 160 px, which is 160 / 64 * 100 = 250 time units, so the new
                    // start is 750.
                    tempFloat1 = ((hRulerProperties.Pivot - hRulerProperties.StartValue) / hRulerProperties.ValuePerScale) *
                            (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio);
                    hRulerProperties.CurrentRatio = tempRatioZoomIn;
                    // The new start is capped at the last possible start, MaximunValue minus the
                    // visible span at the new ratio, so the view does not run past the end.
                    tempFloat1 = tempFloat1 / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;
                    //如果發現startvalue會超過鯽高值  ==>startvalue = 最高值 - （畫布寬-固定長寬） / （比例尺的寬*目前長寬）* 比例尺表示的長度；
                    //否則  start value = pivot - 上行變數
                    if (hRulerProperties.Pivot - tempFloat1 >
                        hRulerProperties.MaximunValue - (hRulerWidth - hRulerProperties.StartOffset - hRulerProperties.EndOffset) /
                        (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale)
                        hRulerProperties.StartValue = hRulerProperties.MaximunValue - (hRulerWidth - hRulerProperties.StartOffset - hRulerProperties.EndOffset) /
                            (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;
                    else
                        hRulerProperties.StartValue = hRulerProperties.Pivot - tempFloat1;

                    // Zoom changes which edits the group allows, so that state is refreshed before
                    // the redraw.
                    actionChannelGroup.RefreshCanEdited();
                    actionChannelGroup.RedrawData();
                    break;
                // Wheel zoom out, mirroring zoom in: over the label column the wheel scrolls the
                // channels the other way by 20 px instead.
                case EditType.ZoomOut:
                    //如果使用者的游標在水平刻度下面且在垂直刻度上面
                    Point MousePositionZO = this.PointToClient(MousePosition);
                    if (MousePositionZO.Y >= actionChannelGroup.Location.Y && MousePositionZO.Y <= actionChannelGroup.Location.Y + actionChannelGroup.Height && MousePositionZO.X >= 0 && MousePositionZO.X < hRuler.Location.X)
                    {
                        if (verticalScrollBar.Value < verticalScrollBar.Maximum - verticalScrollBar.LargeChange + 1)
                        {
                            int tempOffset = -20;
                            // Near the bottom the bar is pinned to its last value Maximum -
                            // LargeChange + 1 and the group scrolls by the distance actually
                            // moved. Example: Value 90 with a last value of 100 gives tempOffset
                            // -(100 - 90) = -10.
                            if (verticalScrollBar.Value + Math.Abs(tempOffset) > verticalScrollBar.Maximum - verticalScrollBar.LargeChange)
                            {
                                tempOffset = verticalScrollBar.Value;
                                verticalScrollBar.Value = verticalScrollBar.Maximum - verticalScrollBar.LargeChange + 1;
                                tempOffset = -1 * (verticalScrollBar.Value - tempOffset);
                            }
                            else
                                verticalScrollBar.Value = verticalScrollBar.Value + Math.Abs(tempOffset);
                            actionChannelGroup.VerticalScrolling(tempOffset);
                        }
                        break;
                    }
                    // Zoom out stops at ratio 1 (whole signal), at the lowest ratio ZoomOutLevel
                    // allows, 1 / ZoomRatio^(ZoomOutLevel - 1), e.g. 0.25 for ZoomRatio 2 and
                    // level 3, and when the next pixel step would be zero and later divide by
                    // zero.
                    if (hRulerProperties.CurrentRatio == 1)
                        break; //如果已經算是最西了只好算了吧
                    if (hRulerProperties.CurrentRatio <= 1 / Math.Pow(hRulerProperties.ZoomRatio, hRulerProperties.ZoomOutLevel - 1))
                        break; //如果已經算是最東了只好算了吧
                    if (hRulerProperties.PixelPerScale * (hRulerProperties.CurrentRatio / hRulerProperties.ZoomRatio) == 0)
                        break; //不要除以0 去死吧
                    double ratioZoomOut = 0;
                    // Each pass divides the current ratio by ZoomRatio; a result below 1 becomes
                    // 1, the full-length view.
                    for (int i = 0; i < Math.Abs(e.ZoomDelta); i++)
                    {
                        ratioZoomOut = hRulerProperties.CurrentRatio / hRulerProperties.ZoomRatio;
                        if (ratioZoomOut < 1)
                        {
                            ratioZoomOut = 1;
                            break;
                        }
                    }
                    //如果使用者的游標在水平刻度上
                    if (MousePositionZO.Y >= hRuler.Location.Y && MousePositionZO.Y <= this.Height && MousePositionZO.X >= hRuler.Location.X && MousePositionZO.X <= hRuler.Location.X + hRuler.Width)
                        hRulerProperties.Pivot = e.ZoomPrivot;
                    else
                    {
                        if (this.CursorLineIsVisible())
                            hRulerProperties.Pivot = e.CursorLineOffset;
                        else
                            hRulerProperties.Pivot = GetCenterLineOffset();
                    }
                    // Same pixel-keeping pivot math as zoom in, then a clamp: a start at or below
                    // 0 becomes 0; a start past the last possible start becomes 0 when the whole
                    // length fits in the group width less 200 px or the ratio is 1, else the last
                    // possible start.
                    tempFloat2 = ((hRulerProperties.Pivot - hRulerProperties.StartValue) / hRulerProperties.ValuePerScale) *
                            (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio);
                    hRulerProperties.CurrentRatio = ratioZoomOut;

                    tempFloat2 = tempFloat2 / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;

                    //如果發現startvalue會小於0  ==>startvalue = 0
                    if (hRulerProperties.Pivot - tempFloat2 <= 0)
                        hRulerProperties.StartValue = 0;
                    //如果發現startvalue會超過鯽高值  ==>startvalue = 最高值 - （畫布寬-固定長寬） / （比例尺的寬*目前長寬）* 比例尺表示的長度；
                    //否則  start value = pivot - 上行變數
                    else if (hRulerProperties.Pivot - tempFloat2 > hRulerProperties.MaximunValue - (hRulerWidth - hRulerProperties.StartOffset - hRulerProperties.EndOffset) /
                             (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale)
                        if (hRulerProperties.MaximunValue - (actionChannelGroup.Width - 200 - hRulerProperties.StartOffset - hRulerProperties.EndOffset) /
                             (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale <= 0)
                            hRulerProperties.StartValue = 0;
                        else if (hRulerProperties.CurrentRatio == 1)
                            hRulerProperties.StartValue = 0;
                        else
                            hRulerProperties.StartValue = hRulerProperties.MaximunValue - (hRulerWidth - hRulerProperties.StartOffset - hRulerProperties.EndOffset) / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;
                    else
                        hRulerProperties.StartValue = hRulerProperties.Pivot - tempFloat2;

                    // Allowed edits depend on the zoom, so they are refreshed before the redraw.
                    actionChannelGroup.RefreshCanEdited();
                    actionChannelGroup.RedrawData();
                    break;
                // Delete acts only in Normal mode and only on a selection: in Replace paste mode
                // it sets the range to level 0 through DrawLevelLow, in Insert mode it cuts the
                // range out through Cut, which also shortens the scale and fills the clipboard.
                case EditType.DeleteKey:
                    if (actionChannelGroup.OperatingMode == ChannelMode.Normal)
                        switch (actionChannelGroup.PasteMethod)
                        {
                            case PasteType.Replace:
                                if (actionChannelGroup.HasSelectedRange)
                                {
                                    DrawLevelLow();
                                }
                                break;
                            case PasteType.Insert:
                                if (actionChannelGroup.HasSelectedRange)
                                {
                                    Cut();
                                }
                                break;
                        }
                    break;
                // Node moves need nothing here.
                case EditType.NodeMoved:
                    break;
            }
        }
    }
}
