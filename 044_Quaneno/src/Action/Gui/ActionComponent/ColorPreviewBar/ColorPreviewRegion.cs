/*
 * Paints a horizontal strip showing how color changes along a timeline of color marks, clipped to
 * the rectangle given by Location and Size, onto a Graphics the caller supplies. Paint walks
 * ColorMarks in list order and fills the span from each mark's X to the next entry's X according
 * to the mark's Type: one solid color, a column-by-column RGB blend, or a run of colors fetched
 * from Member's color capture for the time between the two marks' offsets. The last mark fills to
 * the right edge, and Loop decides whether it blends toward the first mark or runs to
 * SelectedRange's end time. IsIncluded hit-tests a point against the same rectangle. Within this
 * class only the Loop setter repaints on its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using Quaneno.Action.Gui.QColor;
using Math = System.Math;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
    public class ColorPreviewRegion
    {
        #region Public properties
        /// <summary>
        /// Used only when there are no marks; it fills the whole visible clip area.
        /// </summary>
        private readonly Brush backgoundBrush = new SolidBrush(SystemColors.Control);

        /// <summary>
        ///     定義ColorPreviewRegion是否要搬演它保留空間的邊線
        /// </summary>
        public bool MarginDisplay { get; set; } = true;


        /// <summary>
        /// Outline pen used when MarginDisplay is true. The outline is drawn after every fill, so
        /// it sits on top of the colors.
        /// </summary>
        public Pen MarginPen { get; set; } = new Pen(SystemColors.ControlDark);


        /// <summary>
        ///     可用於訪問ColorPreviewRegion左上角的位置座標
        /// </summary>
        public PointF Location { get; set; } = new PointF(0, 0);


        /// <summary>
        ///     取得或設置ColorPreviewRegion的大小
        /// </summary>
        public SizeF Size
        {
            get => size;
            set => size = value;
        }


        public float X => Location.X;


        public float Y => Location.Y;

        public float Width => Size.Width;


        public float Height => Size.Height;


        /// <summary>
        ///     取得或設置用於繪製ColorPreviewRegion物件顯示圖樣的容器物件
        /// </summary>
        public Graphics Graphic { get; set; } = null;


        /// <summary>
        ///     取得或設置ColorPreviewRegion物件將繪製顯示圖樣的方向
        /// </summary>
        public DrawDirection Direction { get; set; } = DrawDirection.LeftToRight;


        /// <summary>
        ///     取得或設置在ColorPreviewRegion物件中用於顯示顏色轉換的關鍵轉換時間點清單
        /// </summary>
        public List<IColorMark> ColorMarks { get; set; } = new List<IColorMark>();


        /// <summary>
        ///     取得或設置不同顏色關鍵幀轉換所須經過的最小時間單位
        /// </summary>
        public double TimeBase { get; set; } = 7.8125;

        /// <summary>
        ///     取得或設置ColorPreview物件區塊範圍指標
        /// </summary>
        public Range SelectedRange { get; set; } = null;


        /// <summary>
        ///     取得或設置用來取得顏色的容器物件
        /// </summary>
        public QColorWheelControl Member { get; set; } = null;


        /// <summary>
        ///     定義時間範圍是否循環
        /// </summary>
        public bool Loop
        {
            get => loop;
            // Setting Loop repaints at once. Paint returns early while Graphic is null or Size is
            // not positive, so setting Loop before those are ready draws nothing.
            set
            {
                loop = value;
                Paint();
            }
        }

        #endregion

        #region Private fields


        /// <summary>
        ///     用於指派ColorPreviewRegion物件的實體大小
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private SizeF size = new SizeF();


        /// <summary>
        ///     指出用於分析回應點座標有效性的旗標參數
        /// </summary>
        private bool rev;
        /// <summary>
        /// Backs Loop. When true, the last mark's span blends toward the first mark (GradualChange)
        /// or uses the SelectedRange end time (OnRoute) instead of staying one color.
        /// </summary>
        private bool loop;

        #endregion

        #region Public methods


        /// <summary>
        /// Returns true when the span from CurrentMark.X to NextMark.X overlaps the region
        /// horizontally. It checks four cases: the span enters from the left, leaves on the right,
        /// covers the whole width, or lies fully inside. For a region at X 0 with width 100, a span
        /// from -10 to 50 matches the first case, while one from 120 to 150 matches none and is
        /// skipped. The checks treat CurrentMark as the left end of the span.
        /// </summary>
        private bool IsVisibleRange(IColorMark CurrentMark, IColorMark NextMark)
        {
            return (CurrentMark.X <= Location.X && Location.X <= NextMark.X && NextMark.X <= Location.X + Size.Width) ||
                   (Location.X <= CurrentMark.X && CurrentMark.X <= Location.X + Size.Width &&
                    NextMark.X >= Location.X + Size.Width) ||
                   (CurrentMark.X <= Location.X && NextMark.X >= Location.X + Size.Width) ||
                   (Location.X <= CurrentMark.X && NextMark.X <= Location.X + Size.Width);
        }


        /// <summary>
        ///     手動呼叫執行顯示圖樣的繪製
        /// </summary>
        public void Paint()
        {
            // Nothing is drawn without a target Graphics or when the width or height is zero or
            // negative.
            if (Graphic == null || Size.Width <= 0 || Size.Height <= 0)
            {
                return;
            }


            if (ColorMarks.Count <= 0)
            {
                // With no marks, the background covers the entire clip bounds from (0, 0), not
                // only this region's rectangle, and then the optional outline is drawn.
                Graphic.FillRectangle(backgoundBrush, 0f, 0f, Graphic.VisibleClipBounds.Width,
                    Graphic.VisibleClipBounds.Height);
                if (MarginDisplay)
                    Graphic.DrawRectangle(MarginPen, Location.X, Location.Y, Size.Width - 1, Size.Height - 1);
                return;
            }


            // Only LeftToRight fills colors. The other directions fall through to drawing the
            // outline alone.
            switch (Direction)
            {
                case DrawDirection.TopToBottom:
                    break;
                case DrawDirection.LeftToRight:
                {
                    var foundIndex = -1;
                    foreach (var tempMark in ColorMarks)
                    {
                        // IndexOf finds this mark's position so its neighbour can be read. It
                        // compares with Equals, so if the same mark object appears twice, both
                        // passes use its first position. Spans always run between consecutive list
                        // entries, not between marks sorted by X.
                        foundIndex = ColorMarks.IndexOf(tempMark);
                        switch (tempMark.Type)
                        {
                            case ColorMarkType.NoChange:
                            {
                                // NoChange fills from this mark to the next with the mark's own
                                // color.
                                Brush renderBrush = new SolidBrush(tempMark.Color);


                                //只要在範圍內優先繪製
                                if (foundIndex + 1 < ColorMarks.Count)
                                {
                                    var tempMark2 = ColorMarks[foundIndex + 1];
                                    if (!IsVisibleRange(tempMark, tempMark2))
                                    {
                                        // continue skips only this mark's fill; the outline is
                                        // still drawn after the loop.
                                        continue;
                                    }


                                    // The fill is clipped to the region: x1 is the later of the
                                    // mark's X and the region's left edge, and x2 is the earlier
                                    // of the next mark's X and the right edge. With the region at
                                    // X 10, width 100, and marks at 0 and 50, it fills from 10 to
                                    // 50.
                                    float x1 = 0f;
                                    float x2 = 0f;
                                    if (tempMark.X >= Location.X)
                                    {
                                        x1 = tempMark.X;
                                    }
                                    else
                                    {
                                        x1 = Location.X;
                                    }

                                    if (tempMark2.X > Location.X + Size.Width)
                                    {
                                        x2 = Location.X + Size.Width;
                                    }
                                    else
                                    {
                                        x2 = tempMark2.X;
                                    }


                                    Graphic.FillRectangle(renderBrush, x1, Location.Y, x2 - x1, Size.Height);
                                }

                                //最後一個關鍵點
                                else
                                {
                                    // The last mark has no neighbour, so its color runs to the
                                    // right edge. It covers the whole region if the mark lies left
                                    // of it, and draws nothing if the mark lies past the right
                                    // edge.
                                    if (Location.X <= tempMark.X && tempMark.X <= Location.X + Size.Width)
                                    {
                                        Graphic.FillRectangle(renderBrush, tempMark.X, Location.Y,
                                            Location.X + Size.Width - tempMark.X, Size.Height);
                                    }
                                    else if (tempMark.X < Location.X)
                                    {
                                        Graphic.FillRectangle(renderBrush, Location.X, Location.Y, Size.Width,
                                            Size.Height);
                                    }
                                }
                            }
                                break;
                            case ColorMarkType.GradualChange:
                            {
                                //只要在範圍內優先繪製
                                if (foundIndex + 1 < ColorMarks.Count)
                                {
                                    var tempMark2 = ColorMarks[foundIndex + 1];
                                    if (!IsVisibleRange(tempMark, tempMark2))
                                    {
                                        continue;
                                    }

                                    // The channel differences and the pixel distance to the next
                                    // mark drive a linear blend, which is drawn as one-unit-wide
                                    // columns.
                                    var dR = tempMark2.Color.R - tempMark.Color.R;
                                    var dG = tempMark2.Color.G - tempMark.Color.G;
                                    var dB = tempMark2.Color.B - tempMark.Color.B;
                                    float dX = tempMark2.X - tempMark.X;


                                    //容錯處理
                                    if (dX < 1)
                                    {
                                        // A span narrower than one unit is filled solid with the
                                        // next mark's color instead of being blended.
                                        Brush renderBrush1 = new SolidBrush(tempMark2.Color);

                                        Graphic.FillRectangle(renderBrush1, tempMark.X, Location.Y, tempMark2.X - tempMark.X,
                                            Size.Height);
                                    }


                                    else
                                    {
                                        //以1作為漸層單位改變間距偏移量
                                        var count = (int) (dX / 1);
                                        // count is the whole number of one-unit columns, and each
                                        // channel advances by its difference divided by count. For
                                        // example, blending from R 0 to R 100 over dX 4.5 gives
                                        // count 4 and step 25, so the columns at X, X+1, X+2 and
                                        // X+3 get R 0, 25, 50 and 75. The leftover half unit is
                                        // drawn afterwards with the next mark's color.
                                        var stepCountR = (float) dR / count;

                                        var stepCountG = (float) dG / count;

                                        var stepCountB = (float) dB / count;

                                        float point = tempMark.X;

                                        var R = 0;
                                        var B = 0;
                                        var G = 0;
                                        Brush brush = null;
                                        for (var i = 0; i < count; i++)
                                        {
                                            // A column is drawn only when it lies completely
                                            // inside the region, so partly visible columns at
                                            // either edge are left out.
                                            if (Location.X <= point + i && point + i + 1 <= Location.X + Size.Width)
                                            {
                                                // Adding 0.5 before the int cast rounds to the
                                                // nearest value. Because i stays below count, each
                                                // channel lies between the two marks' values, so
                                                // Color.FromArgb always receives 0 to 255.
                                                R = (int) (tempMark.Color.R + i * stepCountR + 0.5f);
                                                G = (int) (tempMark.Color.G + i * stepCountG + 0.5f);
                                                B = (int) (tempMark.Color.B + i * stepCountB + 0.5f);
                                                brush = new SolidBrush(Color.FromArgb(R, G, B));
                                                Graphic.FillRectangle(brush, point + i, Location.Y, 1, Size.Height);
                                                brush.Dispose();
                                            }
                                        }

                                        //畫出最後差值向量
                                        if (dX % 1 != 0)
                                        {
                                            // The fractional remainder of dX is filled with the
                                            // next mark's color, ending exactly at the next mark,
                                            // but only if its left edge is inside the region.
                                            brush = new SolidBrush(tempMark2.Color);
                                            if (Location.X <= tempMark2.X - (dX - (int) dX) &&
                                                tempMark2.X - (dX - (int) dX) <= Location.X + Size.Width)
                                            {
                                                Graphic.FillRectangle(brush, tempMark2.X - (dX - (int) dX), Location.Y,
                                                    dX - (int) dX, Size.Height);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (Loop)
                                    {
                                        // With Loop on, the last mark blends toward the first
                                        // mark's color over the distance to the region's right
                                        // edge. For a mark at 90 and a right edge at 100, ten
                                        // columns are drawn. No remainder is added here, so a
                                        // fractional leftover stays unpainted.
                                        var nextMark = ColorMarks[0];
                                        var dR = nextMark.Color.R - tempMark.Color.R;
                                        var dG = nextMark.Color.G - tempMark.Color.G;
                                        var dB = nextMark.Color.B - tempMark.Color.B;
                                        var dX = Location.X + Size.Width - tempMark.X;


                                        //容錯處理
                                        if (dX < 1)
                                        {
                                            // When less than one unit remains before the right
                                            // edge, that slice takes the first mark's color.
                                            Brush renderBrush = new SolidBrush(nextMark.Color);
                                            Graphic.FillRectangle(renderBrush, tempMark.X, Location.Y, dX, Size.Height);
                                        }


                                        else
                                        {
                                            //以1作為漸層單位改變間距偏移量
                                            var count = (int) (dX / 1);
                                            var stepCountR = (float) dR / count;

                                            var stepCountG = (float) dG / count;

                                            var stepCountB = (float) dB / count;

                                            float point = tempMark.X;

                                            var R = 0;
                                            var B = 0;
                                            var G = 0;
                                            Brush brush = null;
                                            for (var i = 0; i < count; i++)
                                            {
                                                if (Location.X <= point + i && point + i + 1 <= Location.X + Size.Width)
                                                {
                                                    R = (int) (tempMark.Color.R + i * stepCountR + 0.5f);
                                                    G = (int) (tempMark.Color.G + i * stepCountG + 0.5f);
                                                    B = (int) (tempMark.Color.B + i * stepCountB + 0.5f);
                                                    brush = new SolidBrush(Color.FromArgb(R, G, B));
                                                    Graphic.FillRectangle(brush, point + i, Location.Y, 1,
                                                        Size.Height);
                                                    brush.Dispose();
                                                }
                                            }
                                        }
                                    }


                                    else
                                    {
                                        // Without Loop, the last mark behaves like a NoChange last
                                        // mark: solid color to the right edge, or the whole region
                                        // when the mark lies left of it.
                                        Brush brush2 = new SolidBrush(tempMark.Color);

                                        if (Location.X <= tempMark.X && tempMark.X <= Location.X + Size.Width)
                                        {
                                            Graphic.FillRectangle(brush2, tempMark.X, Location.Y,
                                                Location.X + Size.Width - tempMark.X, Size.Height);
                                        }
                                        else if (tempMark.X < Location.X)
                                        {
                                            Graphic.FillRectangle(brush2, Location.X, Location.Y, Size.Width,
                                                Size.Height);
                                        }
                                    }
                                }
                            }
                                break;
                            // OnRoute slices the span into the colors that Member's color capture
                            // returns for the time between this mark's offset and the next mark's.
                            case ColorMarkType.OnRoute:
                                if (foundIndex + 1 < ColorMarks.Count)
                                {
                                    List<Color> colors = null;
                                    var tempMark2 = ColorMarks[foundIndex + 1];

                                    // timeBase starts as the time per pixel of the span and is
                                    // then snapped: below TimeBase it becomes TimeBase, otherwise
                                    // it is rounded down to a whole multiple of TimeBase. With the
                                    // default 7.8125, offsets 0 and 1000 over 40 pixels give 25,
                                    // which snaps to 3 × 7.8125 = 23.4375. The same offsets over
                                    // 200 pixels give 5, which is raised to 7.8125.
                                    var timeRange = Math.Abs(tempMark2.Offset - tempMark.Offset);
                                    var timeBase = timeRange / (tempMark2.X - tempMark.X);
                                    // A result above timeRange happens when the span is under one
                                    // pixel wide, including zero width, where the division gives
                                    // infinity; in that case TimeBase is used.
                                    if (timeBase > timeRange)
                                    {
                                        timeBase = TimeBase;
                                    }


                                    if (timeBase < TimeBase)
                                    {
                                        timeBase = TimeBase;
                                    }
                                    else
                                    {
                                        timeBase = (int) (timeBase / TimeBase) * TimeBase;
                                    }

                                    IEnumerable<Color> tempColors = null;
                                    // Colors are requested only when Member has color points and
                                    // the time range covers at least one step, and the mark's
                                    // position in ColorMarks is passed as the index. Otherwise no
                                    // colors come back, the span stays unpainted, and the loop
                                    // moves on to the next mark.
                                    if (Member.ColorPoints.Count > 0)
                                    {
                                        if (timeRange >= timeBase)
                                        {
                                            tempColors =
                                                Member.ColorCaptrue.GetColors(foundIndex, timeRange, timeBase);
                                        }
                                    }


                                    if (tempColors == null)
                                    {
                                        continue;
                                    }


                                    // The colors are copied into a list so that their count can
                                    // size the slices.
                                    colors = new List<Color>();
                                    foreach (var color in tempColors)
                                    {
                                        colors.Add(color);
                                    }


                                    //有顏色可顯示
                                    if (colors != null)
                                    {
                                        double point = tempMark.X;
                                        // Each color gets an equal slice of the span; for example,
                                        // 5 colors over 40 pixels give slices 8 wide. An empty
                                        // result draws nothing, because the slice loop then has no
                                        // items.
                                        var deltaX = (double) (tempMark2.X - tempMark.X) / colors.Count;


                                        foreach (var color in colors)
                                        {
                                            // A slice is drawn if it starts left of the region but
                                            // reaches its left edge, or if it starts inside the
                                            // region.
                                            if ((point < Location.X && point + deltaX >= Location.X) ||
                                                Location.X <= point && point <= Location.X + Size.Width)
                                            {
                                                Brush renderBrush = new SolidBrush(color);
                                                var deltaWidth = deltaX;

                                                // A slice that starts left of the region is drawn
                                                // from the left edge to the slice's end, or across
                                                // the full width when it also passes the right edge.
                                                if (point < Location.X)
                                                {
                                                    double renderPoint = Location.X;
                                                    if (point + deltaX > Location.X + Size.Width)
                                                    {
                                                        deltaWidth = Size.Width;
                                                    }
                                                    else
                                                    {
                                                        deltaWidth = point + deltaX - Location.X;
                                                    }

                                                    Graphic.FillRectangle(renderBrush, (float) renderPoint,
                                                        Location.Y, (float) deltaWidth, Size.Height);
                                                }


                                                else
                                                {
                                                    // A slice that starts inside the region is cut off
                                                    // at the right edge.
                                                    if (point + deltaX > Location.X + Size.Width)
                                                    {
                                                        deltaWidth = Location.X + Size.Width - point;
                                                    }

                                                    Graphic.FillRectangle(renderBrush, (float) point, Location.Y,
                                                        (float) deltaWidth, Size.Height);
                                                }

                                                renderBrush.Dispose();
                                            }

                                            // point advances even for skipped slices, so later
                                            // slices keep their positions.
                                            point += deltaX;
                                        }
                                    }
                                }
                                else
                                {
                                    // With Loop on, the last mark's time range runs to
                                    // SelectedRange.End and its pixel span runs to the region's
                                    // right edge. Its colors are requested with the last index of
                                    // Member's color points. Snapping, slicing and clipping then
                                    // work the same as for the span between two marks.
                                    if (Loop)
                                    {
                                        List<Color> colors = null;
                                        var nextMark = ColorMarks[0];


                                        var timeRange = Math.Abs(SelectedRange.End - tempMark.Offset);
                                        var timeBase = timeRange / (Location.X + Size.Width - tempMark.X);
                                        if (timeBase > timeRange)
                                        {
                                            timeBase = TimeBase;
                                        }


                                        if (timeBase < TimeBase)
                                        {
                                            timeBase = TimeBase;
                                        }
                                        else
                                        {
                                            timeBase = (int) (timeBase / TimeBase) * TimeBase;
                                        }

                                        IEnumerable<Color> tempColors = null;
                                        if (Member.ColorPoints.Count > 0)
                                        {
                                            if (timeRange >= timeBase)
                                            {
                                                tempColors = Member.ColorCaptrue.GetColors(
                                                    Member.ColorPoints.Count - 1, timeRange, timeBase);
                                            }
                                        }


                                        if (tempColors == null)
                                        {
                                            continue;
                                        }


                                        colors = new List<Color>();
                                        foreach (var color in tempColors)
                                        {
                                            colors.Add(color);
                                        }


                                        //有顏色可顯示
                                        if (colors != null)
                                        {
                                            double point = tempMark.X;
                                            // The slices divide the distance from the mark to the
                                            // region's right edge, so the looped colors always end
                                            // at that edge.
                                            var deltaX = (double) (Location.X + Size.Width - tempMark.X) / colors.Count;


                                            foreach (var color in colors)
                                            {
                                                if ((point < Location.X && point + deltaX >= Location.X) ||
                                                    Location.X <= point && point <= Location.X + Size.Width)
                                                {
                                                    Brush renderBrush = new SolidBrush(color);
                                                    var deltaWidth = deltaX;

                                                    //最後一個
                                                    if (point < Location.X)
                                                    {
                                                        double renderPoint = Location.X;
                                                        if (point + deltaX > Location.X + Size.Width)
                                                        {
                                                            deltaWidth = Size.Width;
                                                        }
                                                        else
                                                        {
                                                            deltaWidth = point + deltaX - Location.X;
                                                        }

                                                        Graphic.FillRectangle(renderBrush, (float) renderPoint,
                                                            Location.Y, (float) deltaWidth, Size.Height);
                                                    }
                                                    else
                                                    {
                                                        if (point + deltaX > Location.X + Size.Width)
                                                        {
                                                            deltaWidth = Location.X + Size.Width - point;
                                                        }

                                                        Graphic.FillRectangle(renderBrush, (float) point, Location.Y,
                                                            (float) deltaWidth, Size.Height);
                                                    }

                                                    renderBrush.Dispose();
                                                }

                                                point += deltaX;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without Loop, the mark's color fills to the right edge,
                                        // or the whole region when the mark lies left of it.
                                        Brush renderBrush = new SolidBrush(tempMark.Color);
                                        if (tempMark.X < Location.X)
                                        {
                                            Graphic.FillRectangle(renderBrush, Location.X, Location.Y, Size.Width,
                                                Size.Height);
                                        }

                                        else
                                        {
                                            Graphic.FillRectangle(renderBrush, tempMark.X, Location.Y,
                                                Location.X + Size.Width - tempMark.X, Size.Height);
                                        }
                                    }
                                }

                                break;
                        }
                    }
                }
                    break;
                case DrawDirection.RightToLeft:
                    break;
                case DrawDirection.BottomToTop:
                    break;
            }


            // The outline is drawn after all fills so it stays visible. Width and height are
            // reduced by one because DrawRectangle covers one pixel more than the given size in
            // each direction.
            if (MarginDisplay)
                Graphic.DrawRectangle(MarginPen, Location.X, Location.Y, Size.Width - 1, Size.Height - 1);
        }


        /// <summary>
        ///     檢查使用者輸入的指標位置是否有效
        /// </summary>
        /// <param name="Point">指出使用者要操作的指標位置</param>
        /// <returns></returns>
        public bool IsIncluded(PointF Point)
        {
            // The left edge is excluded, while the right, top and bottom edges are included; a
            // region with no area never matches. The result is also kept in rev.
            rev = false;
            if (Size.Width > 0 && Size.Height > 0)
            {
                if (Point.Y >= Location.Y && Point.Y <= Location.Y + Size.Height)
                {
                    if (Point.X > Location.X && Point.X <= Location.X + Size.Width)
                    {
                        rev = true;
                    }
                }
            }

            return rev;
        }


        #endregion
    }
}
