/*
 * Displays a loaded sample list as a scrollable, zoomable waveform with a horizontal time ruler, a
 * vertical level ruler, cue marks and a selection, and turns keyboard and mouse input into
 * base-line, selection and mark changes. WaveStorage holds the data, the scroll start, the scale
 * and the selection, and converts between samples and pixels. The panel draws into five layered
 * buffers, one per concern, and only redraws the layers a change affects before calling Refresh.
 * OnPaint composites the buffers and then draws the play line directly, so playback updates need
 * only a repaint. Changes are reported to the owner through the public events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BufferGraphicsCollection = Quaneno.QSound.Collection.BufferGraphicsCollection;

namespace Quaneno.QSound.Gui.Component.WaveComponent
{
    internal class DrawWavePanel : Panel
    {
        #region 成员
        //图形对象集合
        BufferGraphicsCollection GraphicsCollection { get; } = new BufferGraphicsCollection(5);

        /// <summary>
        /// Plot area for the waveform in client pixels; its X is the level ruler width and its Y is
        /// the height of the mark strip plus the time ruler.
        /// </summary>
        Rectangle _drawBounds;

        HScrollBar _hScroll;

        WaveStorage StorageWave { get; } = new WaveStorage();

        /// <summary>
        /// Flips the Y axis and puts the origin at the vertical centre of DrawBounds, so layers
        /// drawn with it use positive Y upward from the zero line.
        /// </summary>
        System.Drawing.Drawing2D.Matrix TransformMatrix { get; set; }

        /// <summary>
        /// Hit polygons for the marks, rebuilt by DrawMark in the same order as StorageWave.Marks,
        /// so an index here names the same cue there; MarkAreaMouseDown relies on this.
        /// </summary>
        List<Polygon> MarkCollection { get; } = new List<Polygon>();

        RulerContextMenu _rulerContextMenu_H;

        RulerContextMenu _rulerContextMenu_V;

        Timer _time1;

        Timer _time2;

        /// <summary>
        /// -1 means no play line is shown.
        /// </summary>
        int _playPosition = -1;

        #endregion

        #region 事件
        /// <summary>
        /// Raised on mouse up after a mark drag, with the cue and its position from before the
        /// drag.
        /// </summary>
        public event MarkMoveEventHandel AfterMarkMove;

        public event MarkRemoveEventHandel OnMarkRemoved;

        public event BaseLineChangedEventHandle OnBaseLineChanged;

        public event HRulerModeChangedEventHandle OnHRulerModeChanged;

        public event VRulerModeChangedEventHandle OnVRulerModeChanged;

        public event SelectedAreaChangedEventHandle OnSelectedChanged;
        #endregion

        #region 构造函数
        public DrawWavePanel()
        {
            // These three styles make the control paint everything itself in one double-buffered
            // pass without a separate background erase.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            this.SetStyle(ControlStyles.UserPaint, true);

            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // The buffers depend on the client size, so any resize must repaint the whole control.
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // Selectable and TabStop let the panel take keyboard focus, which OnMouseEnter
            // requests so the arrow keys reach OnKeyDown.
            this.SetStyle(ControlStyles.Selectable, true);

            this.TabStop = true;

            this.DoubleBuffered = true;

            this.Controls.Add(HorScroll);

            // The handlers run for the panel's lifetime and are detached again in Dispose.
            Quaneno.QSound.Service.PlayerService.OnPlayerPositionChanged += PlayerService_OnPlayerPositionChanged;

            Quaneno.QSound.Service.PlayerService.OnPlayerStop += PlayerService_OnPlayerStop;

            this.Cursor = Cursors.IBeam;
        }
        #endregion

        #region 属性

        Rectangle DrawBounds
        {
            get { return _drawBounds; }
            // Every area derived from the plot bounds is recomputed here, so Initialize only needs
            // to assign this one property.
            set
            {
                if (_drawBounds != value)
                {
                    _drawBounds = value;

                    StorageWave.Bound = value;

                    // Half the plot height: a level of 1 reaches the top edge and -1 the bottom
                    // edge once TransformMatrix is applied.
                    DrawHeigh = value.Height / 2;

                    // The mark strip spans y 0 to 16 and the time ruler y 17 to 42, filling the 42
                    // pixels above the plot.
                    MarkArea = new Rectangle(value.X, 0, value.Width, 16);

                    HRulerArea = new Rectangle(value.X, 17, value.Width, 25);

                    // The level ruler fills the strip left of the plot, level with it.
                    VRulerArea = new Rectangle(0, value.Y, value.X, value.Height);
                }
            }
        }

        Rectangle MarkArea { get; set; }

        Rectangle HRulerArea { get; set; }

        Rectangle VRulerArea { get; set; }

        /// <summary>
        /// Created on first use; the constructor's Controls.Add is that first use.
        /// </summary>
        HScrollBar HorScroll
        {
            get
            {
                if (_hScroll == null)
                {
                    _hScroll = new HScrollBar();

                    _hScroll.MouseEnter += (sender, e) => { this.Cursor = Cursors.Default; };

                    // Dragging the thumb moves the view start to the new value in pixels and
                    // redraws every layer except the background.
                    HorScroll.Scroll += (sender, e) =>
                    {
                        if (e.OldValue != e.NewValue)
                        {
                            int key = e.NewValue;

                            Cursor = Cursors.Default;

                            StorageWave.Move(key);

                            DrawData();

                            DrawRuler();

                            DrawMark();

                            DrawBaseLine();

                            this.Refresh();
                        }
                    };
                }
                return _hScroll;
            }
        }

        /// <summary>
        /// The time ruler menu offers seconds, time and samples; the level ruler menu below offers
        /// percent and decibels.
        /// </summary>
        RulerContextMenu RulerContextMenu_H
        {
            get
            {
                if (_rulerContextMenu_H == null)
                {
                    _rulerContextMenu_H = new RulerContextMenu(this, new UnitType[] { UnitType.Second, UnitType.Time, UnitType.Samples });
                }
                return _rulerContextMenu_H;
            }
        }

        RulerContextMenu RulerContextMenu_V
        {
            get
            {
                if (_rulerContextMenu_V == null)
                {
                    _rulerContextMenu_V = new RulerContextMenu(this, new UnitType[] { UnitType.Percent, UnitType.DB });
                }
                return _rulerContextMenu_V;
            }
        }

        /// <summary>
        /// Ticks while a selection drag is held outside the plot, so the view keeps scrolling with
        /// the cursor still.
        /// </summary>
        Timer Time1
        {
            get
            {
                if (_time1 == null)
                {
                    _time1 = new Timer();

                    _time1.Tick += (sender, e) => { ChangeSelectedArea(); };
                }
                return _time1;
            }
        }

        /// <summary>
        /// Ticks while a mark drag is held outside the plot, scrolling the view the same way.
        /// </summary>
        Timer Time2
        {
            get
            {
                if (_time2 == null)
                {
                    _time2 = new Timer();

                    _time2.Tick += (sender, e) => { ChangeMarkPosition(); };
                }
                return _time2;
            }
        }

        /// <summary>
        /// Cue picked by the last press on a mark; null when the press missed every mark.
        /// </summary>
        public Quaneno.Audio.Wave.WaveCue.WaveCuePoint ActiveCue
        {
            get;
            private set;
        }

        /// <summary>
        /// Not null while Shift is held; a left click then extends the selection instead of moving
        /// the base line.
        /// </summary>
        KeyEventArgs KeyArgs
        {
            get;
            set;
        }


        int DrawHeigh
        {
            get;
            set;
        }

        /// <summary>
        /// Repaints only when the value changes, so several player updates that map to the same
        /// pixel cost no repaint.
        /// </summary>
        int PlayPosition
        {
            get { return _playPosition; }
            set
            {
                if (_playPosition != value)
                {
                    _playPosition = value;

                    Refresh();
                }
            }
        }

        bool MarkMoving
        {
            get;
            set;
        }

        /// <summary>
        /// Mouse X relative to the plot's left edge; it goes below 0 or past the plot width when
        /// the cursor leaves the plot, which is what starts the auto-scroll timers.
        /// </summary>
        int CusorPosition
        {
            get;
            set;
        }

        /// <summary>
        /// Position of the active cue at mouse down, reported by AfterMarkMove after a drag.
        /// </summary>
        int MarkOffset
        {
            get;
            set;
        }


        bool MouseDown { get; set; }

        #endregion

        #region 方法

        #region Event Handles

        /// <summary>
        /// Stop sets PlayIndex to -1 so OnPaint's check hides the play line.
        /// </summary>
        private void PlayerService_OnPlayerStop(int position)
        {
            StorageWave.PlayIndex = -1;

            // The explicit Refresh below still repaints when PlayPosition was already -1 and the
            // setter skips its own repaint.
            PlayPosition = -1;

            this.Refresh();
        }

        /// <summary>
        /// The player reports a sample index; storage turns it into a pixel, and only a pixel
        /// change leads to a repaint.
        /// </summary>
        private void PlayerService_OnPlayerPositionChanged(int position)
        {
            StorageWave.PlayIndex = position;

            PlayPosition = StorageWave.PlayPosition;
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Storage is loaded even for null samples, but the view is only rebuilt when there are
        /// samples.
        /// </summary>
        public void Load(List<short> samples, NAudio.Wave.WaveFormat format, List<Quaneno.Audio.Wave.WaveCue.WaveCuePoint> cuePoints)
        {
            StorageWave.Load(samples, format, cuePoints);

            if (samples != null)
            {
                SetScrollBar();

                DrawData();

                DrawRuler();

                DrawMark();

                DrawBaseLine();

                // A fresh load starts with everything selected, and OnSelectedChanged is raised
                // from SelectedAll.
                SelectedAll();
            }
        }

        public double HorizontalScale { get { return StorageWave.Scale; } }

        public int BaseLineOffset { get { return StorageWave.BaseLineOffset; } }

        public int SelectedLength { get { return StorageWave.SelesctedLength; } }

        /// <summary>
        /// The sample data is unchanged by a ruler mode, so the waveform layer is kept and only the
        /// rulers, marks and base line are redrawn before the event is raised.
        /// </summary>
        public VerticalRulerMode VRulerMode
        {
            get { return StorageWave.VRulerMode; }
            set
            {
                if (StorageWave.VRulerMode != value)
                {
                    StorageWave.VRulerMode = value;

                    DrawRuler();

                    DrawMark();

                    DrawBaseLine();

                    this.Refresh();

                    if (OnVRulerModeChanged != null)
                    {
                        OnVRulerModeChanged(value);
                    }
                }
            }
        }

        public HorizontalRulerMode HRulerMode
        {
            get { return StorageWave.HRulerMode; }

            set
            {
                if (StorageWave.HRulerMode != value)
                {
                    StorageWave.HRulerMode = value;

                    DrawRuler();

                    DrawMark();

                    DrawBaseLine();

                    Refresh();

                    if (OnHRulerModeChanged != null)
                    {
                        OnHRulerModeChanged(value);
                    }
                }
            }
        }

        public bool CanZoomIn { get { return StorageWave.CanZoomIn; } }

        public bool CanZoomOut { get { return StorageWave.CanZoomOut; } }

        /// <summary>
        /// With no argument, zoom keeps the centre of the plot in place.
        /// </summary>
        public void ZoomIn() { ZoomIn(DrawBounds.Width / 2); }

        /// <summary>
        /// focusPixel is relative to the plot's left edge and must lie in 0 up to the plot width
        /// minus 1; otherwise nothing happens.
        /// </summary>
        public void ZoomIn(int focusPixel)
        {
            if (CanZoomIn && focusPixel >= 0)
            {
                if (focusPixel < DrawBounds.Width)
                {
                    StorageWave.ZoomIn(focusPixel);

                    // Zooming changes the total pixel width and the view start, so the scroll bar
                    // is reset before the layers are drawn.
                    SetScrollBar();

                    DrawData();

                    DrawRuler();

                    DrawMark();

                    DrawBaseLine();

                    Refresh();
                }
            }
        }

        public void ZoomOut() { ZoomOut(DrawBounds.Width / 2); }

        public void ZoomOut(int focusPixel)
        {
            if (CanZoomOut && focusPixel >= 0)
            {
                if (focusPixel < DrawBounds.Width)
                {
                    StorageWave.ZoomOut(focusPixel);

                    SetScrollBar();

                    DrawData();

                    DrawRuler();

                    DrawMark();

                    DrawBaseLine();

                    Refresh();
                }
            }
        }

        public void SetSelectedArea(int start, int length)
        {
            // A length of zero or less leaves the selection and the events untouched.
            if (length > 0)
            {
                StorageWave.SetSelectedArea(start, length);

                DrawBaseLine();

                this.Refresh();

                if (OnSelectedChanged != null)
                {
                    OnSelectedChanged(StorageWave.BaseLineOffset, StorageWave.SelesctedLength);
                }
            }
        }

        /// <summary>
        /// For use after cue points change elsewhere; only the mark and base-line layers are
        /// redrawn.
        /// </summary>
        public void ModifyCuePoint()
        {
            StorageWave.ModifyCuePoint();

            DrawMark();

            DrawBaseLine();

            Refresh();
        }

        /// <summary>
        /// For use after the samples change: the total width may have shrunk, so the view start is
        /// pulled back to keep the plot filled up to the end.
        /// </summary>
        public void ModifyData()
        {
            StorageWave.ModifyData();

            SetScrollBar();

            int key = StorageWave.StartPixel;

            // Example: a 1000-pixel total with a 400-pixel plot and a start of 700 moves the start
            // back to 600.
            if (key > StorageWave.MaxPixel - StorageWave.Bound.Width)
            {
                key = StorageWave.MaxPixel - DrawBounds.Width;
            }

            Cursor = Cursors.Default;

            StorageWave.Move(key);

            DrawData();

            DrawRuler();

            DrawMark();

            DrawBaseLine();

            Refresh();
        }

        /// <summary>
        /// Sets the base line and selection length in samples before the full redraw.
        /// </summary>
        public void ModifyData(int baseLinePosition, int selectedLength)
        {
            StorageWave.BaseLineOffset = baseLinePosition;

            StorageWave.SelesctedLength = selectedLength;

            ModifyData();
        }

        public void SelectedAll()
        {
            StorageWave.SelectedAll();

            DrawBaseLine();

            this.Refresh();

            OnSelectedChanged?.Invoke(StorageWave.BaseLineOffset, StorageWave.SelesctedLength);
        }

        public void ClearAllMark()
        {
            StorageWave.ClearAllMark();

            DrawMark();

            DrawBaseLine();

            this.Refresh();
        }

        /// <summary>
        /// Returns the removed cue, or null when no mark was picked by the last press.
        /// </summary>
        public Quaneno.Audio.Wave.WaveCue.WaveCuePoint RemoveMark()
        {
            Quaneno.Audio.Wave.WaveCue.WaveCuePoint result = null;

            if (ActiveCue != null)
            {
                StorageWave.RemoveCuePoint(ActiveCue);

                DrawMark();

                DrawBaseLine();

                Refresh();

                // OnMarkRemoved is raised before ActiveCue is cleared, and the removed cue is also
                // the return value.
                if (OnMarkRemoved != null)
                {
                    OnMarkRemoved(ActiveCue);
                }

                result = ActiveCue;

                ActiveCue = null;
            }

            return result;
        }

        /// <summary>
        /// Both base-line jumps do nothing while there are no samples.
        /// </summary>
        public void BaseLineToStart()
        {
            if (StorageWave.Samples.Count > 0)
            {
                StorageWave.BaseLineToStart();

                DrawBaseLine();

                this.Refresh();

                if (OnBaseLineChanged != null)
                {
                    OnBaseLineChanged(StorageWave.BaseLineOffset);
                }
            }
        }

        public void BaseLineToEnd()
        {
            if (StorageWave.Samples.Count > 0)
            {
                StorageWave.BaseLineToEnd();

                DrawBaseLine();

                this.Refresh();

                if (OnBaseLineChanged != null)
                {
                    OnBaseLineChanged(StorageWave.BaseLineOffset);
                }
            }
        }

        /// <summary>
        /// Takes a sample index and collapses the selection to zero length; unlike MoveBaseLine it
        /// does not check for samples.
        /// </summary>
        public void MoveBaseLineToSampleIndex(int position)
        {
            StorageWave.BaseLineOffset = position;

            StorageWave.SelesctedLength = 0;

            DrawBaseLine();

            Refresh();

            if (OnBaseLineChanged != null)
            {
                OnBaseLineChanged(StorageWave.BaseLineOffset);
            }
        }

        /// <summary>
        /// Takes a pixel relative to the plot's left edge and collapses the selection to zero
        /// length.
        /// </summary>
        public void MoveBaseLine(int position)
        {
            if (StorageWave.Samples.Count > 0)
            {
                StorageWave.BaseLineLocation = position;

                StorageWave.SelesctedLength = 0;

                DrawBaseLine();

                Refresh();

                if (OnBaseLineChanged != null)
                {
                    OnBaseLineChanged(StorageWave.BaseLineOffset);
                }
            }
        }

        #endregion

        #region Private Method
        private void Initialize()
        {
            // Buffers are resized first, then the transform and bounds that the Draw methods read
            // are set before the scroll bar and background use them.
            GraphicsCollection.Resize(this);

            // Offset works out to the middle of DrawBounds: client height 300 and scroll bar
            // height 17 give 283 / 2 + 21 = 162, and 42 + 241 / 2 = 162.
            TransformMatrix = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, (this.ClientRectangle.Height - HorScroll.Height) / 2 + 21);

            // 30 pixels are left for the level ruler and 42 above for the mark strip and time
            // ruler; the scroll bar height comes off the bottom.
            DrawBounds = new Rectangle(30, 42, this.ClientRectangle.Width - 30, this.ClientRectangle.Height - HorScroll.Height - 42);

            HorScroll.Width = this.Width;

            HorScroll.Location = new Point(0, this.Height - HorScroll.Height - 2);

            // LargeChange is set from DrawBounds.Width, which was just assigned above.
            SetScrollBar();

            DrawBackGound();
        }

        private void SetScrollBar()
        {
            // The bar stays enabled unless the scale is at its maximum with a maximum scale of 1
            // or more.
            HorScroll.Enabled = StorageWave.IsMaxScale == false || StorageWave.MaxScale < 1;

            if (HorScroll.Enabled)
            {
                // With LargeChange equal to the plot width, the highest value the thumb can reach
                // is Maximum - LargeChange + 1, the value MaxShiftPixel returns.
                HorScroll.Maximum = StorageWave.MaxPixel;

                HorScroll.LargeChange = DrawBounds.Width;

                HorScroll.Value = StorageWave.StartPixel;
            }
        }

        /// <summary>
        /// Largest view start in pixels; 0 when the scale is at its maximum.
        /// </summary>
        private int MaxShiftPixel
        {
            get
            {
                if (StorageWave.IsMaxScale)
                {
                    return 0;
                }

                return HorScroll.Maximum - DrawBounds.Width + 1;
            }
        }

        #region Draw
        void DrawBackGound()
        {
            Graphics g = GraphicsCollection.GetGraphics(0);

            g.Transform = TransformMatrix;

            g.Clear(Color.White);

            // In flipped coordinates this rectangle runs from DrawHeigh up by DrawBounds.Y, which
            // lands on screen y 0 to 42, the strip above the plot.
            g.FillRectangle(new SolidBrush(SystemColors.Control), new Rectangle(0, DrawHeigh, this.Width, DrawBounds.Y));
        }

        void DrawData()
        {
            Graphics g = GraphicsCollection.GetGraphics(1);

            g.Transform = TransformMatrix;

            if (StorageWave.SampleList.Count > 0)
            {
                List<PointF> points = new List<PointF>();

                foreach (VisualSample sample in StorageWave.SampleList)
                {
                    // Each visual sample gives a top point and, when it spans a range, a bottom
                    // point at the same X, so the single polyline draws vertical bars where many
                    // samples share a pixel.
                    points.Add(new PointF(DrawBounds.X + sample.Position, sample.Max * DrawHeigh));

                    if (sample.Max != sample.Min)
                    {
                        points.Add(new PointF(DrawBounds.X + sample.Position, sample.Min * DrawHeigh));
                    }
                }

                g.DrawLines(Pens.DarkBlue, points.ToArray());

                // Below scale 0.25 each point also gets a 4 by 4 square so individual samples can
                // be seen.
                if (StorageWave.Scale < 0.25)
                {
                    foreach (PointF p in points)
                    {
                        g.FillRectangle(Brushes.DarkBlue, p.X - 2, p.Y - 2, 4, 4);
                    }
                }
            }
        }

        void DrawRuler()
        {
            Graphics g = GraphicsCollection.GetGraphics(2);

            g.FillRectangle(new SolidBrush(SystemColors.Control), HRulerArea);

            // The border starts one pixel left of the ruler so the ruler's left edge is outlined
            // too.
            g.DrawRectangle(Pens.Black, new Rectangle(HRulerArea.X - 1, HRulerArea.Y, HRulerArea.Width + 1, HRulerArea.Height));

            // Each graduation's X is a pixel offset in the plot and its Y is a fraction of the
            // ruler height: tick length is Y * 25, drawn upward from the plot's top edge, with the
            // label 12 pixels above the tick's end.
            foreach (VisualGraduation graduation in StorageWave.Graduations_Horizontal)
            {
                if (graduation.Text != string.Empty)
                {
                    g.DrawString(graduation.Text, new Font(this.Font.FontFamily, 8), Brushes.Black, DrawBounds.X + graduation.X, DrawBounds.Y - graduation.Y * HRulerArea.Height - 12);
                }

                g.DrawLine(Pens.Black, DrawBounds.X + graduation.X, DrawBounds.Y - 1, DrawBounds.X + graduation.X, DrawBounds.Y - graduation.Y * HRulerArea.Height);
            }

            g.FillRectangle(new SolidBrush(SystemColors.Control), VRulerArea);

            g.DrawRectangle(Pens.Black, new Rectangle(VRulerArea.X, VRulerArea.Y, VRulerArea.Width - 1, VRulerArea.Height - 3));

            // For the level ruler, Y is a pixel offset above the zero line and X scales the tick
            // length against the 30-pixel ruler width; the label is lowered 5 pixels to centre it
            // on the tick.
            foreach (VisualGraduation graduation in StorageWave.Graduations_Vertical)
            {

                g.DrawString(graduation.Text, new Font(this.Font.FontFamily, 8), Brushes.Black, 0, DrawBounds.Y + DrawHeigh - 5 - graduation.Y);

                g.DrawLine(Pens.Black, DrawBounds.X - 1, DrawBounds.Y + DrawHeigh - graduation.Y, DrawBounds.X - graduation.X * 30, DrawBounds.Y + DrawHeigh - graduation.Y);
            }
        }

        void DrawMark()
        {
            Graphics g = GraphicsCollection.GetGraphics(3);

            // The list is rebuilt on each draw so its order matches StorageWave.Marks.
            MarkCollection.Clear();

            if (StorageWave.Marks != null && StorageWave.Marks.Count > 0)
            {
                foreach (VisualMark marker in StorageWave.Marks)
                {
                    // A mark exactly at the plot width is drawn one pixel left so it stays inside
                    // the visible area.
                    int pixel = (marker.Position == DrawBounds.Width ? marker.Position - 1 : marker.Position);

                    var brush = Brushes.DarkOrange;

                    var polygon = new Polygon(DrawBounds.X + pixel);

                    g.FillPolygon(brush, polygon.Points);

                    var pen = new Pen(brush)
                    {
                        DashStyle = System.Drawing.Drawing2D.DashStyle.Dash
                    };

                    // The dashed line runs from just below the mark head to the bottom of the
                    // control, across the ruler and the plot.
                    g.DrawLine(pen, DrawBounds.X + pixel, 10, DrawBounds.X + pixel, this.Height);

                    MarkCollection.Add(polygon);
                }
            }
        }

        void DrawBaseLine()
        {
            Graphics g = GraphicsCollection.GetGraphics(4);

            g.Transform = TransformMatrix;

            // Both locations are pixels relative to the plot; the shaded span runs from the
            // smaller to the larger and includes both ends, e.g. base 10 and selected 40 shade x
            // 10 to 40, width 31.
            int selectedPosition = StorageWave.SelectedLoction;

            int basePosition = StorageWave.BaseLineLocation;

            if (selectedPosition > basePosition)
            {
                int width = selectedPosition - basePosition + 1;

                // Starting at -DrawHeigh with height DrawHeigh * 2 covers the whole plot height
                // under the flipped transform.
                g.FillRectangle(new SolidBrush(Color.FromArgb(100, Color.Gray)), DrawBounds.X + basePosition, -DrawHeigh, width, DrawHeigh * 2);
            }
            else if (selectedPosition < basePosition)
            {
                int width = basePosition - selectedPosition + 1;

                g.FillRectangle(new SolidBrush(Color.FromArgb(100, Color.Gray)), DrawBounds.X + selectedPosition, -DrawHeigh, width, DrawHeigh * 2);
            }

            // A negative base location skips the red line while the shading above is still drawn.
            if (basePosition >= 0)
            {
                g.DrawLine(Pens.Red, DrawBounds.X + StorageWave.BaseLineLocation, DrawHeigh, DrawBounds.X + StorageWave.BaseLineLocation, -DrawHeigh);
            }
        }
        #endregion

        /// <summary>
        /// Shift moves the selected area right, Alt moves the base line within the selected range,
        /// and a plain press shifts the base line right while its offset is below the sample count.
        /// </summary>
        void PressKeyRight(KeyEventArgs e)
        {
            if (e.Shift)
            {
                if (StorageWave.MoveSelectedAreaToRight())
                {
                    // When the base line lands just past the right edge, within 1 / Scale pixels
                    // of it, the view scrolls right to follow; otherwise only the base-line layer
                    // changes.
                    if (StorageWave.BaseLineLocation >= DrawBounds.Width && StorageWave.BaseLineLocation < DrawBounds.Width + 1.0 / StorageWave.Scale)
                    {
                        ScrollToRight();
                    }
                    else
                    {
                        DrawBaseLine();

                        Refresh();
                    }

                    OnSelectedChanged?.Invoke(StorageWave.BaseLineOffset, StorageWave.SelesctedLength);
                }
            }
            else if (e.Alt)
            {
                if (StorageWave.CanMoveSelectedBaseLineToRight)
                {
                    StorageWave.ChangeBaseLineToSelectedRange();

                    DrawBaseLine();

                    Refresh();

                    OnBaseLineChanged?.Invoke(StorageWave.BaseLineOffset);
                }
            }
            else if (StorageWave.BaseLineOffset < StorageWave.Samples.Count)
            {
                StorageWave.ShiftBaseLineToRight();

                if (StorageWave.BaseLineLocation >= DrawBounds.Width && StorageWave.BaseLineLocation < DrawBounds.Width + 1.0 / StorageWave.Scale)
                {
                    ScrollToRight();
                }
                else
                {
                    DrawBaseLine();

                    Refresh();
                }

                OnBaseLineChanged?.Invoke(StorageWave.BaseLineOffset);
            }
        }

        /// <summary>
        /// Mirrors PressKeyRight; the plain press also works at offset 0 when a selection exists,
        /// since shifting left then affects the selection.
        /// </summary>
        void PressKeyLeft(KeyEventArgs e)
        {
            if (e.Shift)
            {
                if (StorageWave.MoveSelectedAreaToLeft())
                {
                    if (StorageWave.BaseLineLocation <= 0 && StorageWave.BaseLineLocation > 0.0 - 1.0 / StorageWave.Scale)
                    {
                        ScrollToLeft();
                    }
                    else
                    {
                        DrawBaseLine();

                        Refresh();
                    }

                    OnSelectedChanged?.Invoke(StorageWave.BaseLineOffset, StorageWave.SelesctedLength);
                }
            }
            else if (e.Alt)
            {
                if (StorageWave.CanMoveSelectedBaseLineToLeft)
                {
                    StorageWave.ChangeBaseLineToSelectedRange();

                    DrawBaseLine();

                    Refresh();

                    OnBaseLineChanged?.Invoke(StorageWave.BaseLineOffset);
                }

            }
            else
            {
                if (StorageWave.BaseLineOffset > 0 || StorageWave.SelesctedLength > 0)
                {
                    StorageWave.ShiftBaseLineToLeft();

                    DrawBaseLine();

                    // Scrolls when the base line lands at or just left of the plot's left edge,
                    // within 1 / Scale pixels.
                    if (StorageWave.BaseLineLocation <= 0 && StorageWave.BaseLineLocation > 0.0 - 1.0 / StorageWave.Scale)
                    {
                        ScrollToLeft();
                    }
                    else
                    {
                        DrawBaseLine();

                        Refresh();
                    }

                    OnBaseLineChanged?.Invoke(StorageWave.BaseLineOffset);
                }
            }
        }

        /// <summary>
        /// Inclusive bounds test against the scroll bar's rectangle, used to keep the I-beam cursor
        /// off the scroll bar.
        /// </summary>
        bool IsHScrollContian(Point point)
        {
            if (point.X >= HorScroll.Location.X && point.Y >= HorScroll.Location.Y && (point.X <= HorScroll.Location.X + HorScroll.Width) && point.Y <= HorScroll.Location.Y + HorScroll.Height)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs for each mouse move during a selection drag inside the plot, and on each Time1 tick
        /// while the cursor is outside it, reusing the last CusorPosition.
        /// </summary>
        void ChangeSelectedArea()
        {
            // The selection end is clamped to 0 up to the plot width, so outside the plot it
            // sticks to the nearer edge while the view scrolls.
            int position = (CusorPosition < 0 ? 0 : CusorPosition);

            position = (position > DrawBounds.Width ? DrawBounds.Width : position);

            int max = MaxShiftPixel;

            // The timer stops once the view cannot scroll further toward the cursor, but this tick
            // still updates the selection below.
            if ((StorageWave.StartPixel == 0 && CusorPosition < 0) || (StorageWave.StartPixel >= max && CusorPosition > DrawBounds.Width))
            {
                Time1.Stop();
            }

            if (CusorPosition < 0)
            {
                // Step size per tick: above scale 1 it is the integer part of Scale times 2, e.g.
                // 3.7 gives 6; otherwise it is 2 / Scale truncated, e.g. 0.3 gives 6.
                int start = StorageWave.Scale > 1.0 ? StorageWave.StartPixel - (int)StorageWave.Scale * 2 : StorageWave.StartPixel - (int)(1.0 / StorageWave.Scale * 2.0);

                start = start < 0 ? 0 : start;

                StorageWave.Move(start);

                HorScroll.Value = StorageWave.StartPixel;

                DrawData();

                DrawRuler();

                DrawMark();
            }
            else if (CusorPosition > DrawBounds.Width)
            {
                int start = StorageWave.Scale > 1.0 ? StorageWave.StartPixel + (int)StorageWave.Scale * 2 : StorageWave.StartPixel + (int)(1.0 / StorageWave.Scale * 2.0);

                start = start > max ? max : start;

                StorageWave.Move(start);

                HorScroll.Value = StorageWave.StartPixel;

                // At a view start of 0 the data, ruler and mark layers are left as they are.
                if (start > 0)
                {
                    DrawData();

                    DrawRuler();

                    DrawMark();
                }
            }

            // The selection end is set after scrolling, so the clamped edge pixel maps to a sample
            // in the new view.
            StorageWave.SelectedLoction = position;

            DrawBaseLine();

            this.Refresh();

            if (OnSelectedChanged != null)
            {
                OnSelectedChanged(StorageWave.BaseLineOffset, StorageWave.SelesctedLength);
            }
        }

        /// <summary>
        /// Mark-drag counterpart of ChangeSelectedArea, driven by mouse moves and Time2; it expects
        /// ActiveCue to be set, which OnMouseMove checks before calling it or starting Time2.
        /// </summary>
        void ChangeMarkPosition()
        {
            int position = (CusorPosition < 0 ? 0 : CusorPosition);

            // Clamped to the last pixel inside the plot, so a dragged mark never sits exactly on
            // the plot width.
            position = (position >= DrawBounds.Width ? DrawBounds.Width - 1 : position);

            int max = MaxShiftPixel;

            if ((StorageWave.StartPixel == 0 && CusorPosition < 0) || (StorageWave.StartPixel >= max && CusorPosition > DrawBounds.Width))
            {
                Time2.Stop();
            }

            if (CusorPosition < 0)
            {
                int start = StorageWave.Scale > 1.0 ? StorageWave.StartPixel - (int)StorageWave.Scale * 2 : StorageWave.StartPixel - (int)(1.0 / StorageWave.Scale * 2.0);

                start = start < 0 ? 0 : start;

                StorageWave.Move(start);

                HorScroll.Value = StorageWave.StartPixel;

                DrawData();

                DrawRuler();

                // The mark layer is not drawn here because ModifyCuePoint below redraws the marks
                // and the base line.
                DrawBaseLine();

            }
            else if (CusorPosition > DrawBounds.Width)
            {
                int start = StorageWave.Scale > 1.0 ? StorageWave.StartPixel + (int)StorageWave.Scale * 2 : StorageWave.StartPixel + (int)(1.0 / StorageWave.Scale * 2.0);

                start = start > max ? max : start;

                StorageWave.Move(start);

                HorScroll.Value = StorageWave.StartPixel;

                DrawData();

                DrawRuler();

                DrawBaseLine();
            }

            // The pixel is turned into a sample position, and the cue's offset follows it.
            ActiveCue.Position = StorageWave.PixelToSample(position);

            ActiveCue.SampleOffset = ActiveCue.Position;

            ModifyCuePoint();
        }

        /// <summary>
        /// On a mark hit, sets ActiveCue and leaves the out values at 0 and the sample count;
        /// otherwise returns the span between the nearest marks on either side of the click.
        /// </summary>
        void MarkAreaMouseDown(MouseEventArgs e, out int baseLine, out int length)
        {
            // Cleared first so a press that misses every mark leaves no active cue.
            ActiveCue = null;

            if (MarkCollection == null || MarkCollection.Count < 1)
            {
                baseLine = 0;

                length = 0;

                return;
            }

            baseLine = 0;

            length = StorageWave.Samples.Count;

            // Walks from the last mark drawn to the first, so where marks overlap the one painted
            // on top is picked.
            for (int index = MarkCollection.Count - 1; index >= 0; index--)
            {
                Polygon p = MarkCollection[index];

                if (p.Contain(e.Location.X, e.Location.Y))
                {
                    ActiveCue = StorageWave.Marks[index].Cue;

                    MarkOffset = ActiveCue.Position;

                    return;
                }

                else
                {
                    int offset = StorageWave.Marks[index].Cue.SampleOffset;

                    // The side of the click is decided by pixel position, but the span is built
                    // from sample offsets. Example: 1000 samples and marks at 200 and 600 with the
                    // click between them give length 601 from the right mark, then base 200 and
                    // length 401 from the left one.
                    if (MarkCollection[index].Position > e.X)//选区右边marker
                    {
                        if ((offset - baseLine + 1) < length)
                        {
                            length = offset - baseLine + 1;
                        }
                    }
                    else//选区左边的marker
                    {
                        int temp = baseLine + length - offset;

                        if (temp < length)
                        {
                            length = temp;

                            baseLine = offset;
                        }
                    }
                }
            }
        }

        #region Override Events

        protected override void OnPaint(PaintEventArgs e)
        {
            // Only the Top buffer is rendered here; the layers drawn by the Draw methods reach the
            // screen through it.
            GraphicsCollection.Top.Render(e.Graphics);

            // The play line is drawn on the paint graphics, not into a buffer, so moving it needs
            // only Refresh.
            if (StorageWave.PlayPosition > -1)
            {
                e.Graphics.DrawLine(Pens.DarkGreen, DrawBounds.X + StorageWave.PlayPosition, DrawBounds.Y, DrawBounds.X + StorageWave.PlayPosition, this.Height - 5);
            }

            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            // Resizing to a zero-size client area, for example when minimized, or to one narrower
            // than the 30-pixel level ruler (a passing layout size under Mono), would produce empty
            // buffers and negative bounds, so it is skipped.
            if (this.ClientRectangle.Height > 0 && this.ClientRectangle.Width > 30)
            {
                Initialize();

                if (StorageWave.SampleList != null)
                {
                    DrawData();

                    DrawRuler();

                    DrawMark();

                    DrawBaseLine();

                    Refresh();
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Right:
                    PressKeyRight(e);
                    break;
                case Keys.Left:
                    PressKeyLeft(e);
                    break;
                case Keys.Up:
                    ZoomIn();
                    break;
                case Keys.Down:
                    ZoomOut();
                    break;
                // Remembers that Shift is down so a following left click extends the selection;
                // OnKeyUp clears it on any key release.
                case Keys.ShiftKey:
                    KeyArgs = e;
                    break;
                default:
                    break;
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            KeyArgs = null;
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Marks the arrow keys, with or without Shift, as input keys so they reach OnKeyDown
        /// instead of moving focus to another control.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if ((keyData == Keys.Right)
                    || (keyData == Keys.Left) || (keyData == Keys.Up)
                    || (keyData == Keys.Down) || (keyData == (Keys.Shift | Keys.Left))
                    || (keyData == (Keys.Shift | Keys.Up)) || (keyData == (Keys.Shift | Keys.Right))
                    || (keyData == (Keys.Shift | Keys.Down)))
            {
                return true;
            }

            return base.IsInputKey(keyData);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The wheel zooms only below the mark strip and right of the level ruler, around the
            // pixel under the cursor; a zero delta counts as zoom in.
            if (e.Y > MarkArea.Height)
            {
                if (e.X > DrawBounds.X)
                {
                    if (e.Delta >= 0)
                    {
                        ZoomIn(e.X - DrawBounds.X);
                    }
                    else
                    {
                        ZoomOut(e.X - DrawBounds.X);
                    }
                }
            }

            base.OnMouseWheel(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            MouseDown = true;

            MarkMoving = false;

            int start = 0;

            int length = 0;

            // The hit test runs before the button checks so ActiveCue is already set when the
            // context menu is chosen.
            if (MarkArea.Contains(e.Location))
            {
                MarkAreaMouseDown(e, out start, out length);
            }

            if (e.Button == MouseButtons.Right)
            {
                if (MarkArea.Contains(e.Location))
                {

                    // Menu items are looked up by command name strings; a press on a mark offers
                    // removal, elsewhere in the strip insertion.
                    ContextMenuStrip = (ActiveCue != null) ? new Component_ContextMenu(this) { StripItems = new ToolStripItem[] { new MenuBar.toolStripItem("MenuCommand_RemoveMark") } }
                                                                        : new Component_ContextMenu(this) { StripItems = new ToolStripItem[] { new MenuBar.toolStripItem("MenuCommandInsertMark") } };
                }
                else if (HRulerArea.Contains(e.Location))
                {
                    ContextMenuStrip = RulerContextMenu_H;
                }
                else if (VRulerArea.Contains(e.Location))
                {
                    ContextMenuStrip = RulerContextMenu_V;
                }
                else
                {
                    ContextMenuStrip = new Component_ContextMenu(this)
                    {
                        StripItems = new ToolStripItem[]
                        {
                            new MenuBar.toolStripItem("MenuCommandUndo"),
                            new MenuBar.toolStripItem("MenuCommandRedo"),
                            new ToolStripSeparator(),
                            new MenuBar.toolStripItem("MenuCommandCut"),
                            new MenuBar.toolStripItem("MenuCommandCopy"),
                            new MenuBar.toolStripItem("MenuCommandPaste"),
                            new MenuBar.toolStripItem("MenuCommandRemove"),
                            new ToolStripSeparator(),
                            new MenuBar.toolStripItem("MenuCommandInsertMark"),
                            new MenuBar.toolStripItem("MenucommandClearAllMark"),
                            new ToolStripSeparator(),
                            new MenuBar.toolStripItem("MenuCommand_Silence"),
                            new MenuBar.toolStripItem("MenuCommand_GenerateSilence"),
                            new ToolStripSeparator(),
                            new MenuBar.toolStripItem("MenuCommand_Amplify"),
                            new MenuBar.toolStripItem("MenuCommand_QBass"),
                            new MenuBar.toolStripItem("MenuCommand_Compressor"),
                            new MenuBar.toolStripItem("MenuCommand_QEQ"),
                            new MenuBar.toolStripItem("MenuCommand_QNoise"),
                            new MenuBar.toolStripItem("MenuCommand_Resample"),
                            new ToolStripSeparator(),
                            new MenuBar.toolStripItem("MenuCommand_AverangeFrequency")
                        }
                    };
                }

            }

            if (e.Button == MouseButtons.Left)
            {
                if (MarkArea.Contains(e.Location))
                {
                    if (ActiveCue == null)
                    {
                        // A left click in the strip off every mark selects the span between the
                        // neighbouring marks.
                        SetSelectedArea(start, length);
                    }
                    else
                    {
                        // A left click on a mark moves the base line to that mark's sample.
                        StorageWave.MoveBaseLineToSample(ActiveCue.Position);

                        DrawBaseLine();

                        Refresh();
                    }
                }
                else if (KeyArgs == null)
                {
                    // Clicks on the level ruler leave the base line where it is.
                    if (e.X >= DrawBounds.X)
                    {
                        MoveBaseLine(e.X - DrawBounds.X);
                    }
                }
                else
                {
                    // Shift-click sets the selection end, clamped to the plot's left edge.
                    int pixel = e.X <= DrawBounds.X ? 0 : e.X - DrawBounds.X;

                    StorageWave.SelectedLoction = pixel;

                    DrawBaseLine();

                    Refresh();

                    if (OnSelectedChanged != null)
                    {
                        OnSelectedChanged(StorageWave.BaseLineOffset, StorageWave.SelesctedLength);
                    }
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            MouseDown = false;

            // Releasing the button ends any auto-scroll.
            Time1.Stop();

            Time2.Stop();

            if (e.Button == MouseButtons.Left && MarkMoving && ActiveCue != null)
            {
                // The event is raised only after a real drag, with the cue's position from mouse
                // down.
                AfterMarkMove?.Invoke(ActiveCue, MarkOffset);
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.X >= DrawBounds.X && e.Y >= DrawBounds.Y && !IsHScrollContian(e.Location))
            {
                Cursor = Cursors.IBeam;
            }
            else
            {
                Cursor = Cursors.Default;
            }

            // Recorded on every move, even without a button down, so the timers always see the
            // latest cursor position.
            CusorPosition = e.X - DrawBounds.X;

            if (MouseDown && e.Button == MouseButtons.Left)
            {
                // A drag starting in the top 41 pixels (the strip plus most of the time ruler)
                // moves the active mark; with no active mark it does nothing.
                if (MarkArea.Height + 25 > e.Y)
                {
                    if (ActiveCue != null)
                    {
                        MarkMoving = true;

                        if (CusorPosition >= 0 && CusorPosition < DrawBounds.Width)
                        {
                            ChangeMarkPosition();
                        }
                        else
                        {
                            // Outside the plot, the mark follows by timer every 100 ms so
                            // scrolling continues without mouse movement.
                            Time2.Interval = 100;

                            Time2.Start();
                        }
                    }
                }
                else if (CusorPosition >= 0 && CusorPosition <= DrawBounds.Width)
                {
                    ChangeSelectedArea();
                }
                else
                {
                    Time1.Interval = 100;

                    Time1.Start();
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            this.Focus();

            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Double-clicking in the plot selects everything.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (e.X >= DrawBounds.X && e.Y >= DrawBounds.Y)
                {
                    SelectedAll();
                }
            }

            base.OnMouseDoubleClick(e);
        }
        #endregion

        /// <summary>
        /// Scrolls the view right by one step and redraws all layers except the background, keeping
        /// the scroll thumb in step.
        /// </summary>
        void ScrollToRight()
        {
            // Above scale 1 the step is the integer part of Scale times 2; otherwise 2 / Scale
            // rounded up, e.g. scale 0.3 gives 7.
            int key = StorageWave.Scale > 1.0 ? StorageWave.StartPixel + (int)StorageWave.Scale * 2 : StorageWave.StartPixel + (int)Math.Ceiling(1.0 / StorageWave.Scale * 2);

            key = key > MaxShiftPixel ? MaxShiftPixel : key;

            StorageWave.Move(key);

            HorScroll.Value = StorageWave.StartPixel;

            DrawData();

            DrawRuler();

            DrawMark();

            DrawBaseLine();

            this.Refresh();
        }

        void ScrollToLeft()
        {
            // Same step rule as ChangeSelectedArea: above scale 1 the integer part of Scale times
            // 2, otherwise 2 / Scale truncated.
            int key = StorageWave.Scale > 1.0 ? StorageWave.StartPixel - (int)StorageWave.Scale * 2 : StorageWave.StartPixel - (int)(1.0 / StorageWave.Scale * 2.0);

            key = key < 0 ? 0 : key;

            StorageWave.Move(key);

            HorScroll.Value = StorageWave.StartPixel;

            DrawData();

            DrawRuler();

            DrawMark();

            DrawBaseLine();

            this.Refresh();
        }

        void Tick(object sender)
        {

        }
        #endregion
        #region Dispose
        /// <summary>
        /// The player event handlers are detached before the base dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Quaneno.QSound.Service.PlayerService.OnPlayerStop -= PlayerService_OnPlayerStop;

            Quaneno.QSound.Service.PlayerService.OnPlayerPositionChanged -= PlayerService_OnPlayerPositionChanged;

            base.Dispose(disposing);
        }
        #endregion
        #endregion
    }
}
