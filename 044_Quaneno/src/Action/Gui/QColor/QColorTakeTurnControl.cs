using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Gui.QColor
{
    /// <summary>
    /// The colour marks of a QColor setting over time: a time ruler above the marks and their
    /// colour preview. Mark i belongs to colour point i of the Member wheel; adding, removing or
    /// recolouring a point there changes its mark here, and each such change is reported through
    /// ContentChanged with copies of the marks before and after it. The methods that take marks
    /// (set offset, colour, type, insert, remove) replay recorded changes and report nothing.
    /// </summary>
    public class QColorTakeTurnControl : UserControl
    {
        const int RulerHeight = 20;
        const int MaxZoomLevel = 6;

        readonly ColorPreviewControl preview;
        readonly HScrollBar scrollBar;

        QColorDialogSettings settings;
        QColorWheelControl member;
        int zoomLevel;
        bool enablePaint = true;
        /// <summary>
        /// Set while this control changes the wheel, so the wheel's events are not taken as user
        /// edits.
        /// </summary>
        bool syncing;
        IColorMark colorChangeStart;
        int colorChangeIndex = -1;

        public QColorTakeTurnControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            preview = new ColorPreviewControl();
            preview.SelectedMarkChanged += Preview_SelectedMarkChanged;
            preview.ColorMarksChanged += Preview_ColorMarksChanged;
            scrollBar = new HScrollBar { Dock = DockStyle.Bottom, Visible = false };
            scrollBar.Scroll += (sender, e) => { preview.ScrollOffset = scrollBar.Value; RefreshView(); };
            Controls.Add(preview);
            Controls.Add(scrollBar);
        }

        /// <summary>
        /// Raised when the current mark changes; CurrentItem is that mark.
        /// </summary>
        public event EventHandler<QColorTakeTurnControlEventArgs> SelectedItemChanged;

        /// <summary>
        /// Raised after a user edit of the marks. ColorMarks holds added or removed marks,
        /// ChangedMarks copies of changed marks before (key) and after (value).
        /// </summary>
        public event EventHandler<QColorTakeTurnControlEventArgs> ContentChanged;

        List<IColorMark> Marks => settings?.ColorMarks ?? preview.ColorMarks;

        public QColorWheelControl Member
        {
            get => member;
            set
            {
                if (member == value)
                    return;
                if (member != null)
                    AttachWheel(member, false);
                member = value;
                preview.Member = value;
                if (member != null)
                    AttachWheel(member, true);
            }
        }

        public bool Loop
        {
            get => preview.Loop;
            set
            {
                preview.Loop = value;
                if (member != null && member.Loop != value)
                {
                    syncing = true;
                    member.Loop = value;
                    syncing = false;
                }
                RefreshView();
            }
        }

        public PreviewRGB PreviewDisplay
        {
            get => preview.PreviewDisplay;
            set
            {
                preview.PreviewDisplay = value;
                RefreshView();
            }
        }

        public ViewMode ViewMode
        {
            get => preview.ViewMode;
            set
            {
                preview.ViewMode = value;
                foreach (var mark in Marks)
                    mark.Mode = value;
                RefreshView();
            }
        }

        /// <summary>
        /// While false the control does not repaint; setting it true repaints at once.
        /// </summary>
        public bool EnablePaint
        {
            get => enablePaint;
            set
            {
                enablePaint = value;
                if (enablePaint)
                    RefreshView();
            }
        }

        public bool CanZoomIn => zoomLevel < MaxZoomLevel;

        public bool CanZoomOut => zoomLevel > 0;

        public bool CanEqualInterval => Marks.Count >= 2;

        public void ZoomIn()
        {
            if (!CanZoomIn)
                return;
            zoomLevel++;
            UpdateScale();
        }

        public void ZoomOut()
        {
            if (!CanZoomOut)
                return;
            zoomLevel--;
            UpdateScale();
        }

        /// <summary>
        /// Shows the marks of the settings and puts a colour point on the wheel for each.
        /// </summary>
        public void Initialize(QColorDialogSettings settings)
        {
            this.settings = settings;
            preview.ColorMarks = settings.ColorMarks;
            preview.SelectedRange = settings.SelectedRange ?? new Range(0, 1000);
            preview.TimeBase = settings.TimeBase > 0 ? settings.TimeBase : 7.8125;
            preview.Loop = settings.Loop;
            foreach (var mark in Marks)
                mark.Mode = ViewMode;
            SortMarks(mark => mark.Offset);
            RebuildWheel();
            zoomLevel = 0;
            UpdateScale();
            SetSelectedColorMark(0);
        }

        /// <summary>
        /// The red, green and blue levels the marks give over the range, one channel each, named
        /// by the pins. A level is the colour part scaled by the pin's ratio plus its offset, both
        /// in percent.
        /// </summary>
        public List<IChannel> GetRGBChannels()
        {
            var pins = settings?.Pins ?? new PinSettings();
            var ratios = settings?.Ratios ?? new RatioSettings();
            var offsets = settings?.Offsets ?? new OffsetSettings();
            var red = new DefaultChannel(pins.RedPin, pins.RedPin);
            var green = new DefaultChannel(pins.GreenPin, pins.GreenPin);
            var blue = new DefaultChannel(pins.BluePin, pins.BluePin);

            double timeBase = preview.TimeBase;
            double end = preview.SelectedRange.End;
            for (int i = 0; i < Marks.Count; i++)
            {
                var mark = Marks[i];
                double next = i + 1 < Marks.Count ? Marks[i + 1].Offset : end;
                double length = next - mark.Offset;
                var colors = SegmentColors(i, length, timeBase);
                for (int step = 0; step < colors.Count; step++)
                {
                    double time = Math.Min(next, mark.Offset + step * timeBase);
                    // Each step ends where the next segment starts, except for the last one.
                    if (time >= next && i + 1 < Marks.Count)
                        break;
                    AddLevel(red, time, colors[step].R, ratios.RedRatio, offsets.RedOffset);
                    AddLevel(green, time, colors[step].G, ratios.GreenRatio, offsets.GreenOffset);
                    AddLevel(blue, time, colors[step].B, ratios.BlueRatio, offsets.BlueOffset);
                }
            }
            return new List<IChannel> { red, green, blue };
        }

        public void SetMarkOffset(int index, double time)
        {
            if (index < 0 || index >= Marks.Count)
                return;
            var mark = Marks[index];
            var before = ColorPreviewControl.Snapshot(mark);
            if (!MoveMark(index, time))
                return;
            RefreshView();
            OnContentChanged(Status.MarkOffsetChanged, null, new Dictionary<IColorMark, IColorMark> { { before, ColorPreviewControl.Snapshot(mark) } });
        }

        public void SetMarkOffset(IColorMark mark, double offset)
        {
            int index = IndexOf(mark);
            if (index >= 0 && MoveMark(index, offset))
                RefreshView();
        }

        public void SetMarkLocation(IColorMark mark, PointF location)
        {
            SetMarkOffset(mark, preview.XToOffset(location.X));
        }

        public void SetMarkColor(IColorMark mark, Color color)
        {
            int index = IndexOf(mark);
            if (index < 0)
                return;
            Marks[index].Color = color;
            WithWheel(wheel => wheel.ColorPoints[index].Color = new QColorWheelControlColorPointColor(color), index);
            RefreshView();
        }

        public void SetMarkType(IColorMark mark, ColorMarkType type)
        {
            int index = IndexOf(mark);
            if (index < 0)
                return;
            Marks[index].Type = type;
            WithWheel(wheel => wheel.ColorPoints[index].Mode = ToMode(type), index);
            RefreshView();
        }

        /// <summary>
        /// Sets the mode of the colour points selected on the wheel; their marks follow.
        /// </summary>
        public void SetSelectedMarkType(ColorMode mode)
        {
            if (member == null)
                return;
            foreach (QColorWheelControlColorPoint point in member.SelectedColorPoints)
                point.Mode = mode;
        }

        public void InsertColorMarkAt(int index, IColorMark mark)
        {
            index = Math.Max(0, Math.Min(Marks.Count, index));
            var added = ColorPreviewControl.Snapshot(mark);
            added.Mode = ViewMode;
            Marks.Insert(index, added);
            preview.RenumberMarks();
            if (member != null)
            {
                syncing = true;
                member.InsertColorPoint(index, new QColorWheelControlColorPoint(new QColorWheelControlColorPointColor(added.Color), ToMode(added.Type)));
                syncing = false;
            }
            RefreshView();
        }

        public void RemoveColorMarkAt(int index)
        {
            if (index < 0 || index >= Marks.Count)
                return;
            Marks.RemoveAt(index);
            preview.RenumberMarks();
            WithWheel(wheel => wheel.RemoveColorPoint(wheel.ColorPoints[index]), index);
            RefreshView();
        }

        /// <summary>
        /// Makes the mark at the index, and its colour point, the current and only selected one.
        /// </summary>
        public void SetSelectedColorMark(int index)
        {
            if (index < 0 || index >= Marks.Count)
                return;
            for (int i = 0; i < Marks.Count; i++)
                Marks[i].IsSelected = i == index;
            if (member != null && index < member.ColorPoints.Count)
            {
                syncing = true;
                member.CurrentColorPoint = member.ColorPoints[index];
                member.ColorPoints[index].Selected = true;
                syncing = false;
            }
            RefreshView();
            OnSelectedItemChanged(Marks[index]);
        }

        /// <summary>
        /// Puts the marks in time order (or in the order of their places on the line) and numbers
        /// them again; the colour points follow.
        /// </summary>
        public void SortColorMarks(bool byOffset)
        {
            if (byOffset)
                SortMarks(mark => mark.Offset);
            else
                SortMarks(mark => mark.X);
            RefreshView();
        }

        /// <summary>
        /// Turns the colour order around; times, types and IDs stay.
        /// </summary>
        public void Reverse()
        {
            var colors = Marks.Select(mark => mark.Color).Reverse().ToList();
            for (int i = 0; i < Marks.Count; i++)
            {
                Marks[i].Color = colors[i];
                int index = i;
                WithWheel(wheel => wheel.ColorPoints[index].Color = new QColorWheelControlColorPointColor(colors[index]), index);
            }
            RefreshView();
        }

        /// <summary>
        /// Spaces the marks evenly over the range, on the time base grid.
        /// </summary>
        public void EqualInterval()
        {
            if (!CanEqualInterval)
                return;
            var range = preview.SelectedRange;
            double timeBase = preview.TimeBase;
            int parts = Loop ? Marks.Count : Marks.Count - 1;
            double interval = (range.End - range.Start) / parts;
            var changed = new Dictionary<IColorMark, IColorMark>();
            for (int i = 0; i < Marks.Count; i++)
            {
                double offset = range.Start + Math.Round(i * interval / timeBase) * timeBase;
                if (Marks[i].Offset == offset)
                    continue;
                var before = ColorPreviewControl.Snapshot(Marks[i]);
                Marks[i].Offset = offset;
                changed.Add(before, ColorPreviewControl.Snapshot(Marks[i]));
            }
            RefreshView();
            if (changed.Count > 0)
                OnContentChanged(Status.MarkOffsetChanged, null, changed);
        }

        /// <summary>
        /// Leaves one white, gradually changing mark at the start of the range.
        /// </summary>
        public void Restore()
        {
            Marks.Clear();
            Marks.Add(new HexagonColorMark
            {
                Color = Color.White,
                ID = "1",
                Mode = ViewMode,
                Offset = preview.SelectedRange.Start,
                Type = ColorMarkType.GradualChange
            });
            RebuildWheel();
            SetSelectedColorMark(0);
        }

        public override void Refresh()
        {
            if (!enablePaint)
                return;
            base.Refresh();
            preview.Refresh();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutParts();
            UpdateScale();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor);
            var range = preview.SelectedRange;
            if (range.End <= range.Start)
                return;

            // Ticks every so many milliseconds that labels stay at least 60 pixels apart.
            double step = 1;
            while (step * preview.PixelPerTime < 60)
                step *= step.ToString().StartsWith("2") ? 2.5 : 2;
            using (var pen = new Pen(SystemColors.ControlDark))
            using (var brush = new SolidBrush(ForeColor))
            {
                g.DrawLine(pen, 0, RulerHeight - 1, Width, RulerHeight - 1);
                for (double time = range.Start; time <= range.End; time += step)
                {
                    float x = preview.Left + preview.OffsetToX(time);
                    if (x < 0 || x > Width)
                        continue;
                    g.DrawLine(pen, x, RulerHeight - 6, x, RulerHeight - 1);
                    g.DrawString(Math.Round(time, 2).ToString(), Font, brush, x + 2, 2);
                }
            }
        }

        void LayoutParts()
        {
            int scrollHeight = scrollBar.Visible ? scrollBar.Height : 0;
            preview.SetBounds(0, RulerHeight, Width, Math.Max(1, Height - RulerHeight - scrollHeight));
        }

        /// <summary>
        /// Fits the whole range into the width at zoom level 0; each level doubles the scale.
        /// </summary>
        void UpdateScale()
        {
            var range = preview.SelectedRange;
            double length = Math.Max(preview.TimeBase, range.End - range.Start);
            preview.PixelPerTime = Math.Max(1, Width - 24) / length * Math.Pow(2, zoomLevel);
            int overflow = (int)Math.Ceiling(preview.ContentWidth - Width);
            scrollBar.Visible = overflow > 0;
            if (overflow > 0)
            {
                scrollBar.Minimum = 0;
                scrollBar.LargeChange = Math.Max(1, Width);
                scrollBar.Maximum = overflow + scrollBar.LargeChange - 1;
                scrollBar.Value = Math.Min(scrollBar.Value, overflow);
                preview.ScrollOffset = scrollBar.Value;
            }
            else
            {
                preview.ScrollOffset = 0;
            }
            LayoutParts();
            RefreshView();
        }

        void RefreshView()
        {
            if (!enablePaint)
                return;
            Invalidate();
            preview.Invalidate();
        }

        /// <summary>
        /// Moves a mark, keeping it between its neighbours on the time base grid; the first mark
        /// stays at the start. Returns false when it does not move.
        /// </summary>
        bool MoveMark(int index, double offset)
        {
            var range = preview.SelectedRange;
            double timeBase = preview.TimeBase;
            if (index == 0)
                offset = range.Start;
            double minimum = index > 0 ? Marks[index - 1].Offset + timeBase : range.Start;
            double maximum = index + 1 < Marks.Count ? Marks[index + 1].Offset - timeBase : range.End;
            if (minimum > maximum)
                return false;
            offset = Math.Max(minimum, Math.Min(maximum, offset));
            if (Marks[index].Offset == offset)
                return false;
            Marks[index].Offset = offset;
            return true;
        }

        int IndexOf(IColorMark mark)
        {
            if (mark == null)
                return -1;
            int index = Marks.IndexOf(mark);
            return index >= 0 ? index : Marks.FindIndex(item => item.ID == mark.ID);
        }

        void SortMarks(Func<IColorMark, double> key)
        {
            var sorted = Marks.OrderBy(key).ToList();
            bool moved = !sorted.SequenceEqual(Marks);
            Marks.Clear();
            Marks.AddRange(sorted);
            preview.RenumberMarks();
            if (moved && member != null)
                RebuildWheel();
        }

        /// <summary>
        /// Replaces the colour points of the wheel by one point per mark.
        /// </summary>
        void RebuildWheel()
        {
            if (member == null)
                return;
            syncing = true;
            member.ClearColorPoints();
            foreach (var mark in Marks)
                member.AddColorPoint(new QColorWheelControlColorPoint(new QColorWheelControlColorPointColor(mark.Color), ToMode(mark.Type)));
            member.Loop = Loop;
            syncing = false;
        }

        void WithWheel(Action<QColorWheelControl> change, int index)
        {
            if (member == null || index >= member.ColorPoints.Count)
                return;
            syncing = true;
            change(member);
            syncing = false;
        }

        /// <summary>
        /// The colours of segment i, one per time base step, as the wheel's point gives them for
        /// its mode; without a wheel the mark's own colour.
        /// </summary>
        List<Color> SegmentColors(int index, double length, double timeBase)
        {
            if (member != null && index < member.ColorPoints.Count && length >= timeBase)
                return member.ColorCaptrue.GetColors(index, length, timeBase).ToList();
            return new List<Color> { Marks[index].Color };
        }

        static void AddLevel(IChannel channel, double time, int component, double ratio, double offset)
        {
            double level = Math.Max(0, Math.Min(100, component / 255.0 * ratio + offset));
            channel.Nodes.Add(new GeneralNode(time, level, NodeType.General));
        }

        static ColorMode ToMode(ColorMarkType type)
        {
            switch (type)
            {
                case ColorMarkType.GradualChange: return ColorMode.GradualChange;
                case ColorMarkType.OnRoute: return ColorMode.OnRoute;
                default: return ColorMode.NoChange;
            }
        }

        static ColorMarkType ToType(ColorMode mode)
        {
            switch (mode)
            {
                case ColorMode.GradualChange: return ColorMarkType.GradualChange;
                case ColorMode.OnRoute: return ColorMarkType.OnRoute;
                default: return ColorMarkType.NoChange;
            }
        }

        void AttachWheel(QColorWheelControl wheel, bool attach)
        {
            if (attach)
            {
                wheel.ColorPointsAdded += Wheel_ColorPointsAdded;
                wheel.ColorPointsRemoved += Wheel_ColorPointsRemoved;
                wheel.ColorPointColorChanged += Wheel_ColorPointColorChanged;
                wheel.ColorPointColorBeginChange += Wheel_ColorPointColorBeginChange;
                wheel.ColorPointColorEndChange += Wheel_ColorPointColorEndChange;
                wheel.ColorPointModeChanged += Wheel_ColorPointModeChanged;
                wheel.CurrentColorPointChanged += Wheel_CurrentColorPointChanged;
                wheel.LoopChanged += Wheel_LoopChanged;
            }
            else
            {
                wheel.ColorPointsAdded -= Wheel_ColorPointsAdded;
                wheel.ColorPointsRemoved -= Wheel_ColorPointsRemoved;
                wheel.ColorPointColorChanged -= Wheel_ColorPointColorChanged;
                wheel.ColorPointColorBeginChange -= Wheel_ColorPointColorBeginChange;
                wheel.ColorPointColorEndChange -= Wheel_ColorPointColorEndChange;
                wheel.ColorPointModeChanged -= Wheel_ColorPointModeChanged;
                wheel.CurrentColorPointChanged -= Wheel_CurrentColorPointChanged;
                wheel.LoopChanged -= Wheel_LoopChanged;
            }
        }

        /// <summary>
        /// A new point gets a mark halfway between its neighbours in time; a point added at the
        /// end, halfway between the last mark and the end of the range.
        /// </summary>
        void Wheel_ColorPointsAdded(object sender, QColorWheelControlColorPointAddedEventArgs e)
        {
            if (syncing)
                return;
            var range = preview.SelectedRange;
            double timeBase = preview.TimeBase;
            var added = new List<IColorMark>();
            for (int i = 0; i < e.Count; i++)
            {
                int index = e.Index + i;
                var point = member.ColorPoints[index];
                double before = index > 0 ? Marks[index - 1].Offset : range.Start;
                double after = index < Marks.Count ? Marks[index].Offset : range.End;
                double offset = index == 0 ? range.Start : before + Math.Round((after - before) / 2 / timeBase) * timeBase;
                var mark = new HexagonColorMark
                {
                    Color = point.Color.Argb,
                    Type = ToType(point.Mode),
                    Mode = ViewMode,
                    Offset = Math.Min(range.End, offset)
                };
                Marks.Insert(index, mark);
                added.Add(mark);
            }
            preview.RenumberMarks();
            RefreshView();
            OnContentChanged(Status.ColorPointAdded, added, new Dictionary<IColorMark, IColorMark>());
        }

        void Wheel_ColorPointsRemoved(object sender, QColorWheelControlColorPointRemovedEventArgs e)
        {
            if (syncing)
                return;
            var removed = Marks.Skip(e.Index).Take(e.Count).ToList();
            foreach (var mark in removed)
                Marks.Remove(mark);
            preview.RenumberMarks();
            if (Marks.Count > 0)
                Marks[0].Offset = preview.SelectedRange.Start;
            RefreshView();
            if (removed.Count > 0)
                OnContentChanged(Status.MarkRemoved, removed, new Dictionary<IColorMark, IColorMark>());
        }

        void Wheel_ColorPointColorBeginChange(object sender, QColorWheelControlColorPointEventArgs e)
        {
            if (syncing || e.Index < 0 || e.Index >= Marks.Count)
                return;
            colorChangeIndex = e.Index;
            colorChangeStart = ColorPreviewControl.Snapshot(Marks[e.Index]);
        }

        /// <summary>
        /// A drag on the wheel recolours its mark all the time but is reported once, when it ends.
        /// </summary>
        void Wheel_ColorPointColorEndChange(object sender, QColorWheelControlColorPointEventArgs e)
        {
            if (syncing || colorChangeStart == null)
                return;
            var start = colorChangeStart;
            int index = colorChangeIndex;
            colorChangeStart = null;
            colorChangeIndex = -1;
            if (index < Marks.Count && Marks[index].Color.ToArgb() != start.Color.ToArgb())
                OnContentChanged(Status.MarkColorChanged, null, new Dictionary<IColorMark, IColorMark> { { start, ColorPreviewControl.Snapshot(Marks[index]) } });
        }

        void Wheel_ColorPointColorChanged(object sender, QColorWheelControlColorPointEventArgs e)
        {
            if (syncing || e.Index < 0 || e.Index >= Marks.Count || e.Index >= member.ColorPoints.Count)
                return;
            var mark = Marks[e.Index];
            var color = member.ColorPoints[e.Index].Color.Argb;
            if (mark.Color.ToArgb() == color.ToArgb())
                return;
            var before = ColorPreviewControl.Snapshot(mark);
            mark.Color = color;
            RefreshView();
            if (colorChangeStart == null)
                OnContentChanged(Status.MarkColorChanged, null, new Dictionary<IColorMark, IColorMark> { { before, ColorPreviewControl.Snapshot(mark) } });
            if (mark.IsSelected)
                OnSelectedItemChanged(mark);
        }

        void Wheel_ColorPointModeChanged(object sender, QColorWheelControlColorPointEventArgs e)
        {
            if (syncing || e.Index < 0 || e.Index >= Marks.Count || e.Index >= member.ColorPoints.Count)
                return;
            var mark = Marks[e.Index];
            var type = ToType(member.ColorPoints[e.Index].Mode);
            if (mark.Type == type)
                return;
            var before = ColorPreviewControl.Snapshot(mark);
            mark.Type = type;
            RefreshView();
            OnContentChanged(Status.MarkTypeChanged, null, new Dictionary<IColorMark, IColorMark> { { before, ColorPreviewControl.Snapshot(mark) } });
        }

        void Wheel_CurrentColorPointChanged(object sender, EventArgs e)
        {
            if (syncing || member.CurrentColorPoint == null)
                return;
            int index = member.CurrentColorPoint.Index;
            if (index < 0 || index >= Marks.Count)
                return;
            for (int i = 0; i < Marks.Count; i++)
                Marks[i].IsSelected = i == index;
            RefreshView();
            OnSelectedItemChanged(Marks[index]);
        }

        void Wheel_LoopChanged(object sender, EventArgs e)
        {
            if (syncing)
                return;
            preview.Loop = member.Loop;
            RefreshView();
        }

        void Preview_SelectedMarkChanged(object sender, ColorPreviewEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Marks.Count)
                return;
            if (member != null && e.Index < member.ColorPoints.Count)
            {
                syncing = true;
                member.CurrentColorPoint = member.ColorPoints[e.Index];
                member.ColorPoints[e.Index].Selected = true;
                syncing = false;
            }
            RefreshView();
            OnSelectedItemChanged(Marks[e.Index]);
        }

        /// <summary>
        /// A drag on the marks is reported as an offset change; the time shown follows.
        /// </summary>
        void Preview_ColorMarksChanged(object sender, ColorPreviewEventArgs e)
        {
            if (e.Condition == ChangedCondition.Node && e.Index >= 0 && e.Index < Marks.Count && e.ColorMarks.Count == 1 && e.ColorMarks[0].ID == Marks[e.Index].ID)
            {
                var mark = Marks[e.Index];
                RefreshView();
                OnContentChanged(Status.MarkOffsetChanged, null, new Dictionary<IColorMark, IColorMark> { { e.ColorMarks[0], ColorPreviewControl.Snapshot(mark) } });
                OnSelectedItemChanged(mark);
            }
            else
            {
                RebuildWheel();
                RefreshView();
            }
        }

        void OnSelectedItemChanged(IColorMark mark)
        {
            SelectedItemChanged?.Invoke(this, new QColorTakeTurnControlEventArgs { CurrentItem = mark, Status = Status.CurrentColorMarkChanged });
        }

        void OnContentChanged(Status status, List<IColorMark> marks, Dictionary<IColorMark, IColorMark> changed)
        {
            var args = new QColorTakeTurnControlEventArgs { Status = status };
            if (marks != null)
                args.ColorMarks = marks;
            if (changed != null)
                args.ChangedMarks = changed;
            ContentChanged?.Invoke(this, args);
        }
    }
}
