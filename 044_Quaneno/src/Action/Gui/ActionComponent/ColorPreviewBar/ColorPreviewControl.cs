using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quaneno.Action.Gui.QColor;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
    /// <summary>
    /// The colour marks on a time line, drawn as markers above a strip that previews the colours
    /// between them. A click selects a mark and dragging moves it in time between its neighbours;
    /// the first mark stays at the start of the range.
    /// </summary>
    public class ColorPreviewControl : UserControl
    {
        const int MarkRowHeight = 26;
        const float MarkWidth = 18;
        const float MarkHeight = 22;
        const float EdgeMargin = MarkWidth / 2 + 2;

        IColorMark dragMark;
        IColorMark dragStart;
        Point mouseDownLocation;

        public ColorPreviewControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Asked before AddMark adds a mark at an X position; returning false keeps it from adding.
        /// </summary>
        public event ColorPreviewControlMarkAddingEventHandler MarkAdding;

        /// <summary>
        /// Raised when a click selects a mark; Index is that mark.
        /// </summary>
        public event EventHandler<ColorPreviewEventArgs> SelectedMarkChanged;

        /// <summary>
        /// Raised after marks are added, removed or edited here. For a drag, ColorMarks holds a copy
        /// of the mark as it was and Index the mark moved.
        /// </summary>
        public event EventHandler<ColorPreviewEventArgs> ColorMarksChanged;

        public List<IColorMark> ColorMarks { get; set; } = new List<IColorMark>();

        /// <summary>
        /// The wheel whose point paths give the colours of on-route marks.
        /// </summary>
        public QColorWheelControl Member { get; set; }

        public Range SelectedRange { get; set; } = new Range(0, 1000);

        public double TimeBase { get; set; } = 7.8125;

        public bool Loop { get; set; }

        public ViewMode ViewMode { get; set; } = ViewMode.Text;

        public PreviewRGB PreviewDisplay { get; set; } = PreviewRGB.RGB;

        /// <summary>
        /// Pixels per millisecond.
        /// </summary>
        public double PixelPerTime { get; set; } = 1;

        /// <summary>
        /// Pixels the time line is scrolled to the left.
        /// </summary>
        public float ScrollOffset { get; set; }

        /// <summary>
        /// The width the whole range takes at the current scale.
        /// </summary>
        public float ContentWidth => (float)(Math.Max(0, SelectedRange.End - SelectedRange.Start) * PixelPerTime + EdgeMargin * 2);

        public List<IColorMark> SelectedColorMarks => ColorMarks.Where(mark => mark.IsSelected).ToList();

        /// <summary>
        /// The first mark cannot be removed, so a selection holding it cannot be.
        /// </summary>
        public bool SelectedColorMarksCanRemoved
        {
            get
            {
                var selected = SelectedColorMarks;
                return selected.Count > 0 && !selected.Contains(ColorMarks.FirstOrDefault());
            }
        }

        /// <summary>
        /// The type of the last selected mark, NoChange when none is selected.
        /// </summary>
        public ColorMarkType Type => SelectedColorMarks.LastOrDefault()?.Type ?? ColorMarkType.NoChange;

        public float OffsetToX(double offset)
        {
            return EdgeMargin + (float)((offset - SelectedRange.Start) * PixelPerTime) - ScrollOffset;
        }

        /// <summary>
        /// The time at an X position, on the time base grid and inside the range.
        /// </summary>
        public double XToOffset(float x)
        {
            double offset = SelectedRange.Start + (x + ScrollOffset - EdgeMargin) / PixelPerTime;
            if (TimeBase > 0)
                offset = SelectedRange.Start + Math.Round((offset - SelectedRange.Start) / TimeBase) * TimeBase;
            return Math.Max(SelectedRange.Start, Math.Min(SelectedRange.End, offset));
        }

        public void SetMarkType(ColorMarkType type)
        {
            var selected = SelectedColorMarks;
            if (selected.Count == 0)
                return;
            foreach (var mark in selected)
                mark.Type = type;
            OnColorMarksChanged(ChangedCondition.MarkType, selected);
        }

        /// <summary>
        /// Adds a mark where the mouse was last pressed, coloured as the preview is there.
        /// </summary>
        public void AddMark()
        {
            float x = mouseDownLocation.X;
            if (MarkAdding != null && !MarkAdding(x))
                return;
            double offset = XToOffset(x);
            if (ColorMarks.Any(mark => mark.Offset == offset))
                return;

            int index = ColorMarks.Count(mark => mark.Offset < offset);
            var previous = index > 0 ? ColorMarks[index - 1] : null;
            IColorMark added = new HexagonColorMark
            {
                Offset = offset,
                Color = previous?.Color ?? Color.White,
                Type = previous?.Type ?? ColorMarkType.NoChange,
                Mode = ViewMode
            };
            ColorMarks.Insert(index, added);
            RenumberMarks();
            OnColorMarksChanged(ChangedCondition.Node, new List<IColorMark> { added }, index);
        }

        /// <summary>
        /// Removes the selected marks except the first one.
        /// </summary>
        public void DeleteMark()
        {
            var removed = SelectedColorMarks.Where(mark => mark != ColorMarks.FirstOrDefault()).ToList();
            if (removed.Count == 0)
                return;
            foreach (var mark in removed)
                ColorMarks.Remove(mark);
            RenumberMarks();
            OnColorMarksChanged(ChangedCondition.Node, removed);
        }

        /// <summary>
        /// Lets the user pick the colour of the selected marks.
        /// </summary>
        public void SetMarkProperties()
        {
            var selected = SelectedColorMarks;
            if (selected.Count == 0)
                return;
            using (var dialog = new ColorDialog { FullOpen = true, Color = selected[selected.Count - 1].Color })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                foreach (var mark in selected)
                    mark.Color = dialog.Color;
            }
            OnColorMarksChanged(ChangedCondition.MarkColor, selected);
        }

        /// <summary>
        /// Gives the marks IDs "1", "2", ... in their order.
        /// </summary>
        public void RenumberMarks()
        {
            for (int i = 0; i < ColorMarks.Count; i++)
                ColorMarks[i].ID = Convert.ToString(i + 1);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor);

            // The marks are placed first, because the preview strip reads their X positions.
            foreach (var mark in ColorMarks)
            {
                mark.Mode = ViewMode;
                mark.Size = new SizeF(MarkWidth, MarkHeight);
                mark.Location = new PointF(OffsetToX(mark.Offset), 2);
            }

            var region = new ColorPreviewRegion
            {
                Graphic = g,
                Location = new PointF(EdgeMargin - ScrollOffset, MarkRowHeight),
                Size = new SizeF(Math.Max(1, ContentWidth - EdgeMargin * 2), Math.Max(1, Height - MarkRowHeight - 1)),
                TimeBase = TimeBase,
                SelectedRange = SelectedRange,
                Member = Member,
                ColorMarks = ColorMarks.Select(PreviewMark).ToList()
            };
            region.Loop = Loop;
            region.Paint();

            foreach (var mark in ColorMarks)
            {
                mark.Graphic = g;
                mark.Paint();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            mouseDownLocation = e.Location;
            var hit = ColorMarks.LastOrDefault(mark => mark.IsIncluded(e.Location));
            if (hit == null)
                return;

            if ((ModifierKeys & Keys.Control) == Keys.Control && e.Button == MouseButtons.Left)
            {
                hit.IsSelected = !hit.IsSelected;
            }
            else if (!hit.IsSelected || e.Button == MouseButtons.Left)
            {
                foreach (var mark in ColorMarks)
                    mark.IsSelected = mark == hit;
            }
            Invalidate();
            SelectedMarkChanged?.Invoke(this, new ColorPreviewEventArgs { ColorMarks = SelectedColorMarks, Index = ColorMarks.IndexOf(hit), CurrnetColorMarkIndex = ColorMarks.IndexOf(hit) });

            // The first mark stays at the start, so only the others can be dragged.
            if (e.Button == MouseButtons.Left && ColorMarks.IndexOf(hit) > 0)
            {
                dragMark = hit;
                dragStart = Snapshot(hit);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragMark == null || e.Button != MouseButtons.Left)
                return;
            // A mark stays between its neighbours, so the order of the marks never changes.
            int index = ColorMarks.IndexOf(dragMark);
            double minimum = ColorMarks[index - 1].Offset + TimeBase;
            double maximum = index + 1 < ColorMarks.Count ? ColorMarks[index + 1].Offset - TimeBase : SelectedRange.End;
            double offset = XToOffset(e.X);
            if (minimum <= maximum)
                offset = Math.Max(minimum, Math.Min(maximum, offset));
            else
                offset = dragMark.Offset;
            if (offset != dragMark.Offset)
            {
                dragMark.Offset = offset;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (dragMark != null && dragMark.Offset != dragStart.Offset)
            {
                OnColorMarksChanged(ChangedCondition.Node, new List<IColorMark> { dragStart }, ColorMarks.IndexOf(dragMark));
            }
            dragMark = null;
            dragStart = null;
        }

        /// <summary>
        /// A copy of a mark with its colour, type, time and ID.
        /// </summary>
        public static IColorMark Snapshot(IColorMark mark)
        {
            return new HexagonColorMark
            {
                ID = mark.ID,
                Color = mark.Color,
                Type = mark.Type,
                Offset = mark.Offset,
                Mode = mark.Mode,
                IsSelected = mark.IsSelected,
                Size = mark.Size,
                Location = mark.Location
            };
        }

        /// <summary>
        /// The mark as the strip shows it, with the colours the preview leaves out set to 0.
        /// </summary>
        IColorMark PreviewMark(IColorMark mark)
        {
            var preview = Snapshot(mark);
            var name = PreviewDisplay.ToString();
            var color = mark.Color;
            preview.Color = Color.FromArgb(name.Contains('R') ? color.R : 0, name.Contains('G') ? color.G : 0, name.Contains('B') ? color.B : 0);
            return preview;
        }

        void OnColorMarksChanged(ChangedCondition condition, List<IColorMark> marks, int index = -1)
        {
            Invalidate();
            ColorMarksChanged?.Invoke(this, new ColorPreviewEventArgs { Condition = condition, ColorMarks = marks, Index = index });
        }
    }
}
