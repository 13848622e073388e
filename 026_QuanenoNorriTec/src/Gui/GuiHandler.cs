/*
 * Supports a level-over-time editor built on System.Drawing: it picks ruler tick spacing and zoom
 * limits, resamples node lists on a time step, draws preview bitmaps, and edits a selected time
 * range of a node list. Nodes carry Time, Level and a Type. AnalyzeDataNodes splits a list into
 * straight General pairs and CubicSpline runs, and GetCurve turns a run into a PathCurve whose
 * GetOrdinate gives the level at any time. In their usual path the Draw*2, Cut2 and Paste2 edits
 * copy the whole list into oldNodeData for undo, call GetRangeNode for the indexes inside the
 * selection and the interpolated nodes on its edges, splice replacement nodes into the caller's
 * list in place, call OptimizeNodes, and return a fresh copy. Interpolated levels are rounded and
 * held within 0..100 by AlignToLegalLevel. GetPairNodes and GetLimitiedIndex share the static
 * countNodeIndex as a scan cursor.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;

namespace Quaneno.NorriTec.Gui
{
    /// <summary>
    /// All members are static. Apart from countNodeIndex, no state survives between calls, and the
    /// edit methods change the caller's node list in place rather than keeping their own copy.
    /// </summary>
    public static class GuiHandler
    {
        /// <summary>
        /// Scan cursor shared by GetPairNodes and GetLimitiedIndex. GetPairNodes seeds it with the
        /// last node at or before the start time, and each GetLimitiedIndex call moves it to the
        /// last node inside its window, so the next window starts there. Its value persists between
        /// calls, so a GetPairNodes call whose start lies before every node begins scanning from
        /// whatever an earlier call left.
        /// </summary>
        static int countNodeIndex = 0;
        /// <summary>
        /// Lower level bound. The clamps in this class compare against the literal 0 instead.
        /// </summary>
        const double levelMin = 0;
        /// <summary>
        /// Upper level bound. Besides clamping, it is the inversion pivot (100 - level), the
        /// divisor that turns a row height into pixels per level, the percentage base for the duty
        /// cycle, a fixed tick step in GetHorizontalDrawScale and a pixel limit in
        /// CanHorizontalZoomIn.
        /// </summary>
        const double levelMax = 100;

        #region 父视图相关更新

        //计算横轴时，主尺度时间间隔的超短间隔值
        public static int GetIntervalCount(double ScaleValue)
        {
            // Returns how many subdivisions to draw between major ruler ticks: 5 when the step's
            // first significant digit is 5, otherwise 2. For values above 1 the leading character
            // is tested (50 -> 5, 20 -> 2). For 1 or less the character after the decimal point is
            // tested (0.5 -> 5, 0.05 -> 2).
            int intervalCount = 2;
            string valuestring = ScaleValue.ToString();

            if (ScaleValue > 1)
            {
                if (valuestring.Substring(0, 1) == "5")
                    intervalCount = 5;
            }
            else
            {
                // For exactly 1, ToString gives a string with no point. IndexOf then returns -1,
                // so the first character is tested and the result is 2.
                if (valuestring.Substring(valuestring.IndexOf(".") + 1, 1) == "5")
                    intervalCount = 5;
            }

            return intervalCount;
        }

        //计算Ruler横轴上显示的刻度
        public static DrawScaleProperties GetHorizontalDrawScale(double StartValue, double Width, double PixelPerScale,
            double ValuePerScale, double CurrentRatio, double ZoomRatio, 
            double timeBase, SizeF CharacterSize)
        {
            // Chooses the value step between labelled ruler ticks and its width in pixels,
            // returned as DrawScaleProperties(step, pixels). A first step is picked from the
            // visible value span. It is then widened until a label fits (twice
            // CharacterSize.Width), narrowed until at least five steps fit in Width, and widened
            // once more so the label rule has the final say.
            int Exp = 0;
            double logResult = PixelPerScale * CurrentRatio;
            double offsetScaleValue = 0;
            if (StartValue == 0)
            {
                offsetScaleValue = 0;
            }
            else
            {
                // The ruler origin is StartValue cut toward zero to a whole number of
                // ValuePerScale units. For example, StartValue 37 with ValuePerScale 10 gives 30.
                // The visible span is measured from this origin.
                offsetScaleValue = (int)(StartValue / ValuePerScale) * ValuePerScale;
                double offsetCount = (offsetScaleValue - StartValue) / ValuePerScale;
            }

            // The product computed above is replaced here. logResult is recomputed from the chosen
            // step further down, and only that later value is used.
            logResult = PixelPerScale;

            double Result = 0;
            // The value at the right edge is StartValue plus Width pixels converted to values
            // through PixelPerScale * CurrentRatio pixels per ValuePerScale, cast to float; the
            // ruler origin is subtracted from it. Example: StartValue 0, Width 800, PixelPerScale
            // 10, CurrentRatio 1 and ValuePerScale 1 give a span of 80.
            double valueDifference = (float)(StartValue + Width / (PixelPerScale * CurrentRatio) * ValuePerScale) - offsetScaleValue;
            // The first step is chosen from a tenth of the span. Up to 11 gives 1, up to 12 gives
            // 5, up to 16 gives 10, up to 25 gives 20, up to 75 gives 50, and up to 128 gives
            // levelMax (100). A span of 10 or less also gives 1, so the span of 80 above
            // (remainder 8) starts at step 1.
            double remainder = valueDifference / 10;
            if (valueDifference <= 10)
            {
                Result = 1;
            }
            else if (remainder <= 11)
            {
                Result = 1;
            }
            else if (remainder <= 12)
            {
                Result = 5;
            }
            else if (remainder <= 16)
            {
                Result = 10;
            }
            else if (remainder <= 25)
            {
                Result = 20;
            }
            else if (remainder <= 75)
            {
                Result = 50;
            }
            else if (remainder <= 128)
            {
                Result = Quaneno.NorriTec.Gui.GuiHandler.levelMax;
            }
            else
            {
                // Above 128, the step is the largest power of ten not above remainder, searched
                // upward from 10. For remainder 200, the test 200/10 < 10 fails and 200/100 = 2
                // passes, so the step is 100. A remainder of 1500 gives 1000.
                Exp = 1;
                bool Flag = false;
                while (Flag == false)
                {
                    if (remainder / Math.Pow(10, Exp) < 10)
                    {
                        Flag = true;
                    }
                    else
                    {
                        Exp++;
                    }
                }
                Result = (float)Math.Pow(10, Exp);
            }

            // This is the pixel width of one step: the step in scale units times the pixels per
            // scale unit. With step 1, ValuePerScale 1, PixelPerScale 10 and CurrentRatio 1 it is
            // 10 px.
            logResult = Result / ValuePerScale * (PixelPerScale * CurrentRatio);

            // Widens until a step is at least two character widths, multiplying by 2 when doubling
            // is enough and by 5 otherwise. With CharacterSize.Width 8 the target is 16. From 10
            // px, one doubling gives 20. From 3 px, the step goes x5 to 15 and then x2 to 30, so 1
            // becomes 10. A spacing exactly equal to the target is left alone because the loop
            // tests <.
            if (logResult <= CharacterSize.Width * 2)
            {
                while (logResult < CharacterSize.Width * 2)
                {
                    if (logResult * 2 > CharacterSize.Width * 2)
                    {
                        Result *= 2;
                        logResult *= 2;
                    }
                    else
                    {
                        Result *= 5;
                        logResult *= 5;
                    }
                }
            }
            // Narrows while one step is wider than a fifth of Width. Even steps whose leading
            // digit is 5 go by 2/5 (50 -> 20), other even steps are halved (100 -> 50), and odd
            // multiples of 5 are divided by 5 (25 -> 5). Example with Width 500: 100 at 400 px
            // becomes 50 at 200 px and then 20 at 80 px, which fits.
            if (logResult > Width / 5)
            {
                string remar = "";
                while (logResult > Width / 5)
                {
                    if (Result % 2 == 0)
                    {
                        remar = Result.ToString();
                        if (Result > 1 && remar.Substring(0, 1) == "5")
                        {
                            Result = Result * 2 / 5;
                            logResult = logResult * 2 / 5;
                        }
                        else if (Result < 1 && Result.ToString().Substring(Result.ToString().IndexOf(".") + 1, 1) == "5")
                        {
                            Result = Result * 2 / 5;
                            logResult = logResult * 2 / 5;
                        }
                        else
                        {
                            Result = Result / 2;
                            logResult = logResult / 2;
                        }
                    }
                    else if (Result % 5 == 0)
                    {
                        Result = Result / 5;
                        logResult = logResult / 5;
                    }
                    else
                    {
                        // A step that is neither even nor a multiple of 5, such as 1, ends the
                        // loop by being reset to 1 when it does not exceed timeBase. Multiplying
                        // logResult by 1/1 leaves the pixel width as it was.
                        if (Result <= timeBase)
                        {
                            Result = 1;

                            logResult = ((1 / Result) * logResult);
                            break;
                        }
                    }
                }
            }

            // Narrowing can push the spacing back under the label width, so the widening pass runs
            // again.
            if (logResult <= CharacterSize.Width * 2)
            {
                while (logResult < CharacterSize.Width * 2)
                {
                    if (logResult * 2 > CharacterSize.Width * 2)
                    {
                        Result *= 2;
                        logResult *= 2;
                    }
                    else
                    {
                        Result *= 5;
                        logResult *= 5;
                    }
                }
            }
            return new DrawScaleProperties(Result, logResult);
        }

        //通过参数以时间作为横向坐标曲线节点
        public static List<Quaneno.Action.Core.INode> GenerateCurveSectionByTimeBase(List<Quaneno.Action.Core.INode> nodes, double timeBase)
        {
            // Builds a display node list. Straight sections keep their two original nodes, and
            // spline sections are replaced by samples every timeBase from GetCurveNodesByTimeBase.
            // Fewer than two nodes give no sections and so an empty list. Nodes that
            // AnalyzeDataNodes puts in no section are left out.
            List<NodeSection> dataSections = AnalyzeDataNodes(nodes);

            List<Quaneno.Action.Core.INode> curveNodes = new List<Quaneno.Action.Core.INode>();
            for (int i = 0; i < dataSections.Count; i++)
            {
                if (dataSections[i].Type == SectionType.General)
                {
                    List<Quaneno.Action.Core.INode> sectionNodes = GetIndexesNodes(nodes, dataSections[i].StartIndex, dataSections[i].EndIndex);
                    List<Quaneno.Action.Core.INode> tempNodes = new List<Quaneno.Action.Core.INode>();
                    foreach (Quaneno.Action.Core.INode n in sectionNodes)
                    {
                        // Each node is rebuilt as a new GeneralNode that keeps its Type, so the
                        // result holds no node objects from the input list.
                        tempNodes.Add(new Quaneno.Action.Core.GeneralNode(n.Time, n.Level, n.Type));
                    }
                    // Adjacent sections share their boundary node, because one ends at the index
                    // where the next starts. So every section after the first drops its first
                    // node: sections (0,1) and (1,2) give nodes 0, 1, 2 instead of 0, 1, 1, 2.
                    if (i > 0)
                    {
                        if (tempNodes.Count > 0)
                        {
                            tempNodes.RemoveAt(0);
                        }
                    }
                    curveNodes.AddRange(tempNodes);
                }
                else if (dataSections[i].Type == SectionType.CublicSpline)
                {
                    // The spline run is copied by GetIndexesNodes and then sampled from its first
                    // to its last node time. Sampled levels are rounded to whole numbers and held
                    // within 0..100.
                    List<Quaneno.Action.Core.INode> tempNodes = GetCurveNodesByTimeBase(GetIndexesNodes(nodes, dataSections[i].StartIndex, dataSections[i].EndIndex), timeBase);
                    if (i > 0)
                    {
                        if (tempNodes.Count > 0)
                        {
                            tempNodes.RemoveAt(0);
                        }
                    }
                    curveNodes.AddRange(tempNodes);
                }
            }

            return curveNodes;
        }

        #endregion

        //判断是否能缩小
        public static bool CanHorizontalZoomIn(double Width, double PixelPerScale, double ValuePerScale,
            double CurrentRatio, double TimeBase)
        {
            // Answers whether the view may zoom in further, judged from the current ratio only. It
            // refuses when CurrentRatio is above 32767, when fewer than 2 value units remain
            // visible across Width, or when one TimeBase step already spans more than levelMax
            // (100) pixels. Example with TimeBase 10, ValuePerScale 1 and PixelPerScale 10: ratio
            // 1 gives 100 px and is allowed, while ratio 1.1 gives 110 px and is refused.
            bool canZoomIn = true;
            if (CurrentRatio > 32767)
            {
                canZoomIn = false;
            }
            else if ((Width / (PixelPerScale * CurrentRatio) * ValuePerScale) < 2)
            {
                canZoomIn = false;
            }
            else if ((TimeBase / ValuePerScale) * (PixelPerScale * CurrentRatio) > levelMax)
            {
                canZoomIn = false;
            }

            return canZoomIn;
        }

        #region 绘制Gamma调整预览
        //绘制Gamma调整预览
        public static Bitmap GetGammaAdjustPreview(Quaneno.Action.Gui.ActionComponent.GammaAdjustGraphicProperties GraphicProperties, List<Quaneno.Action.Core.ICurve> Curves)
        {
            // Draws each curve as a polyline onto a new bitmap of GraphicProperties.GraphicSize.
            // GetOrdinate is sampled once per whole abscissa unit, from the first PathDot to the
            // last. Ordinates are used directly as pixel rows, so higher values appear lower in
            // the image. The caller owns the returned Bitmap and its disposal.
            Graphics myGraphics = null;
            Bitmap mybitmap = null;

            mybitmap = new Bitmap((int)GraphicProperties.GraphicSize.Width, (int)GraphicProperties.GraphicSize.Height);
            myGraphics = Graphics.FromImage(mybitmap);
            myGraphics.FillRectangle(GraphicProperties.BackgroundBrush, 0f, 0f, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height);
            if (GraphicProperties.MarginPen != null)
            {
                // Width - 1 and Height - 1 keep the right and bottom edges of the outline inside
                // the bitmap, because a GDI+ outline of width w covers w + 1 pixel columns.
                myGraphics.DrawRectangle(GraphicProperties.MarginPen, 0, 0, GraphicProperties.GraphicSize.Width - 1, GraphicProperties.GraphicSize.Height - 1);
            }

            double X = 0;
            double Y = 0;
            foreach (Quaneno.Action.Core.ICurve Curve in Curves)
            {
                List<PointF> ovals = new List<PointF>();
                double minX = 0;
                double maxX = 0;

                // The x range comes from the first and last dot, so the dots must be in ascending
                // abscissa order. A curve with no PathDots fails at this index.
                minX = Curve.PathDots[0].Abscissa;
                maxX = Curve.PathDots[Curve.PathDots.Count - 1].Abscissa;
                // j advances by exactly 1. When maxX - minX is not a whole number, the last sample
                // falls short of maxX and the j == maxX case below is never met.
                for (double j = minX; j <= maxX; j++)
                {
                    Y = Curve.GetOrdinate(j);
                    //画出来的的点超过了view的大小，会马上触发重绘
                    if (Y >= GraphicProperties.GraphicSize.Height - 1)
                    {
                        // The clamp keeps each point within rows 0..Height-1. Out-of-range
                        // ordinates are drawn flat along the top or bottom edge.
                        Y = GraphicProperties.GraphicSize.Height - 1;
                    }
                    else if (Y <= 0)
                    {
                        Y = 0;
                    }

                    //最后一个点右边线条应该贴着画布的边缘
                    if (j == maxX)
                    {
                        X = GraphicProperties.GraphicSize.Width - 1;
                    }
                    else
                    {
                        // Every sample except the final one uses j itself as its pixel column, so
                        // abscissas map one-to-one onto pixel columns.
                        X = j;
                    }
                    PointF oval = new PointF((float)X, (float)Y);
                    ovals.Add(oval);
                }

                //将点集连接起来形成线条
                if (ovals.Count >= 2)
                {
                    // DrawLines needs at least two points, so a curve whose dots span less than
                    // one unit draws nothing.
                    myGraphics.DrawLines(GraphicProperties.LinePen, ovals.ToArray());
                }

            }
            return mybitmap;
        }
        #endregion

        #region 绘制Action预览
        //绘制Action预览
        public static Bitmap GetSectionPreview(Quaneno.Action.Gui.ActionComponent.ActionGraphicProperties GraphicProperties, Quaneno.Action.Core.ISection Section)
        {
            // Renders a section preview with a rounded background, a timeline near the top, and
            // one row per enabled channel (at most seven). Each row plots the channel's levels as
            // a polyline, with level 100 at the row top and 0 at its bottom. Straight sections
            // become single segments, and spline sections are sampled about once per pixel through
            // PathCurve.GetOrdinate. marginWidth is both the horizontal inset of the plot and the
            // corner radius.
            float marginWidth = 10;
            float detectionHeight = 14;
            Graphics myGraphics = null;
            Bitmap mybitmap = null;

            mybitmap = new Bitmap(GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height);
            myGraphics = Graphics.FromImage(mybitmap);
            if (Section != null)
            {
                if (Section.Channels.Count > 0 && Section.Channels[0].Nodes.Count > 0)
                {
                    // Side effect: GraphicProperties.ScaleMaxValue.HorizontalMax is overwritten
                    // with the last node time of the first channel.
                    GraphicProperties.ScaleMaxValue.HorizontalMax = Section.Channels[0].Nodes[Section.Channels[0].Nodes.Count - 1].Time;
                }
            }

            float channelareaheight = 6;

            float actualChannelCount = 0;
            // From here on Section is read without a null check, so a null Section fails at this
            // loop.
            foreach (Quaneno.Action.Core.IChannel Channel in Section.Channels)
            {
                if (Channel.Enable)
                {
                    actualChannelCount++;
                }
            }

            // No more than seven rows are drawn. Enabled channels beyond the seventh are left out.
            if (actualChannelCount > 7)
            {
                actualChannelCount = 7;
            }

            int sectionStartIndex = 0;

            // Row height is the total height minus the 6 px top area, two 14 px bands and 3 px of
            // separator per row, shared among the rows. Height 200 with 4 rows gives (200 - 6 - 28
            // - 12) / 4 = 38.5. With no enabled channels this divides a double by zero, giving a
            // non-finite value, and the row loop does not run.
            double channelHeight = (double)(GraphicProperties.GraphicSize.Height - channelareaheight * 1 - detectionHeight * 2 - actualChannelCount * 3) / actualChannelCount;
            double horizontalPixelPerValue = 0;
            // Pixels per level unit. For example, 38.5 / 100 = 0.385, so level 75 sits 25 * 0.385,
            // about 9.6 px, below the row top.
            double vetricalPixelPerValue = channelHeight / levelMax;
            double distanceFromOrigin = 0;

            PointF vMin = new PointF(marginWidth, marginWidth);

            // The background is a rounded rectangle. Two overlapping rectangles, one inset left
            // and right and one inset top and bottom by marginWidth, fill everything except the
            // corners. Four quarter pies of radius marginWidth then round the corners off.
            myGraphics.FillRectangle(GraphicProperties.BackgroundColor, vMin.X, 0, GraphicProperties.GraphicSize.Width - 2 * marginWidth, GraphicProperties.GraphicSize.Height);
            myGraphics.FillRectangle(GraphicProperties.BackgroundColor, 0, vMin.Y, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height - 2 * marginWidth);
            // Angles are in degrees clockwise from the x axis: 180-270 is the top-left quarter,
            // 90-180 bottom-left, 270-360 top-right and 0-90 bottom-right. The two bottom pies are
            // raised by one pixel.
            myGraphics.FillPie(GraphicProperties.BackgroundColor, 0, 0, 2 * marginWidth, 2 * marginWidth, 180, 90);
            myGraphics.FillPie(GraphicProperties.BackgroundColor, 0, GraphicProperties.GraphicSize.Height - 2 * marginWidth - 1, 2 * marginWidth, 2 * marginWidth, 90, 90);
            myGraphics.FillPie(GraphicProperties.BackgroundColor, GraphicProperties.GraphicSize.Width - 2 * marginWidth, 0, 2 * marginWidth, 2 * marginWidth, 270, 90);
            myGraphics.FillPie(GraphicProperties.BackgroundColor, GraphicProperties.GraphicSize.Width - 2 * marginWidth, GraphicProperties.GraphicSize.Height - 2 * marginWidth - 1, 2 * marginWidth, 2 * marginWidth, 0, 90);

            if (Section != null)
            {
                if (Section.Channels.Count < actualChannelCount)
                {
                    actualChannelCount = Section.Channels.Count;
                }
            }


            //绘制时间线
            myGraphics.DrawLine(GraphicProperties.BorderColor, 0 + marginWidth - 2, 0 + channelareaheight + detectionHeight - 1, GraphicProperties.GraphicSize.Width - marginWidth + 2, 0 + channelareaheight + detectionHeight - 1);
            //绘制每个通道的曲线
            for (int i = 0; i < actualChannelCount; i++)
            {
                // Top of row i: below the 6 px area and the 14 px band, plus one row height and a
                // 3 px gap per earlier row. With 38.5 px rows this is 20 + i * 41.5.
                distanceFromOrigin = channelareaheight + detectionHeight + i * (channelHeight + 3);

                // The time scale for this row is the plot width divided by the last node time of
                // Channels[i] in list order, so that node lands at the right edge. The channel
                // actually drawn is chosen by the loop below.
                horizontalPixelPerValue = (GraphicProperties.GraphicSize.Width - 2 * marginWidth) / Section.Channels[i].Nodes[Section.Channels[i].Nodes.Count - 1].Time;
                // Walks from sectionStartIndex to the next enabled channel, draws it, and moves
                // sectionStartIndex past it. Each row therefore draws at most one enabled channel,
                // and disabled ones are skipped in order.
                for (int indexChannel = sectionStartIndex; indexChannel < Section.Channels.Count; indexChannel++)
                {
                    if (Section.Channels[indexChannel].Enable)
                    {
                        // Each section adds its own endpoints, so a boundary shared by two
                        // sections is added twice. The duplicate only produces a zero-length
                        // segment.
                        List<NodeSection> dataSections = AnalyzeDataNodes(Section.Channels[indexChannel].Nodes);

                        List<PointF> points = new List<PointF>();
                        foreach (NodeSection ds in dataSections)
                        {
                            if (ds.Type == SectionType.General)
                            {
                                // A General section contributes just its two end nodes, giving one
                                // straight segment. y is the row top plus (100 - level) scaled to
                                // pixels.
                                points.Add(new PointF((float)(0 + marginWidth + Section.Channels[indexChannel].Nodes[ds.StartIndex].Time * horizontalPixelPerValue), (float)(0 + distanceFromOrigin + ((double)(levelMax - Section.Channels[indexChannel].Nodes[ds.StartIndex].Level)) * vetricalPixelPerValue)));
                                points.Add(new PointF((float)(0 + marginWidth + Section.Channels[indexChannel].Nodes[ds.EndIndex].Time * horizontalPixelPerValue), (float)(0 + distanceFromOrigin + ((double)(levelMax - Section.Channels[indexChannel].Nodes[ds.EndIndex].Level)) * vetricalPixelPerValue)));
                            }
                            else if (ds.Type == SectionType.CublicSpline)
                            {
                                // The spline section is copied out and turned into a PathCurve.
                                // Its first and last nodes also give the exact endpoints drawn
                                // around the samples.
                                List<Quaneno.Action.Core.INode> currentNodes = GetIndexesNodes(Section.Channels[indexChannel].Nodes, ds.StartIndex, ds.EndIndex);
                                Quaneno.Action.Core.PathCurve path = GetCurve(currentNodes);

                                List<PointF> sectionPoints = new List<PointF>();
                                //计算该段Section的起始处一点Y值的坐标
                                //判断是否到达边界，把点的移动限制在边界
                                double minYCoordinate = 0 + distanceFromOrigin;
                                double maxYCoordinate = 0 + distanceFromOrigin + (double)levelMax * vetricalPixelPerValue;

                                double startX = 0 + marginWidth + currentNodes[0].Time * horizontalPixelPerValue;
                                double startY = 0 + distanceFromOrigin + (levelMax - currentNodes[0].Level) * vetricalPixelPerValue;
                                PointF sectionStart = new PointF((float)startX, (float)startY);
                                //计算该段Section的结尾处一点Y值的坐标
                                double endX = 0 + marginWidth + currentNodes[currentNodes.Count - 1].Time * horizontalPixelPerValue;
                                double endY = 0 + distanceFromOrigin + (levelMax - currentNodes[currentNodes.Count - 1].Level) * vetricalPixelPerValue;
                                PointF sectionEnd = new PointF((float)endX, (float)endY);

                                // Time covered by one pixel, taken from the same Channels[i]
                                // scale. A last time of 2000 over a 780 px plot gives about 2.56
                                // per pixel. Samples are spaced by this amount from the section's
                                // first node time.
                                double sectionSampling = Section.Channels[i].Nodes[Section.Channels[i].Nodes.Count - 1].Time
                                    / (GraphicProperties.GraphicSize.Width - 2 * marginWidth);
                                // The sample count comes from the pixel columns inside the
                                // section. Convert.ToInt32 rounds to the nearest integer (ties to
                                // even), and one is added for any fraction, so startX 10.3 gives
                                // 11 and 10.7 gives 12. On the end side, 50.0 gives 49 and 50.4
                                // gives 50. Between 10.3 and 50.0 that is 49 - 11 + 1 = 39
                                // samples.
                                int startSection = Convert.ToInt32(startX);
                                if (startX % 1 != 0)
                                {
                                    startSection = startSection + 1;
                                }
                                int endSection = Convert.ToInt32(endX);
                                if (endX % 1 == 0)
                                {
                                    endSection = endSection - 1;
                                }
                                // Spline overshoot is clamped to the row: paintMin is the row top
                                // (level 100) and paintMax is its bottom (level 0). The exact
                                // endpoints are not clamped.
                                float paintMin = (float)distanceFromOrigin;
                                float paintMax = (float)(distanceFromOrigin + ((double)(levelMax)) * vetricalPixelPerValue);
                                for (int sectionIndex = 0; sectionIndex <= endSection - startSection; sectionIndex++)
                                {
                                    // Sample k sits k * sectionSampling after the section's first
                                    // node, about k pixels right of startX, whatever column
                                    // startSection fell on.
                                    double currentTime = currentNodes[0].Time + (sectionIndex) * sectionSampling;
                                    double currentOrdinate = path.GetOrdinate(currentTime);
                                    float posX = (float)(0 + marginWidth + currentTime * horizontalPixelPerValue);
                                    float posY = (float)(0 + distanceFromOrigin + (levelMax - currentOrdinate) * vetricalPixelPerValue);
                                    if (posY < paintMin)
                                    {
                                        posY = paintMin;
                                    }
                                    if (posY > paintMax)
                                    {
                                        posY = paintMax;
                                    }

                                    PointF newPoint = new PointF(posX, posY);
                                    sectionPoints.Add(newPoint);
                                }
                                // The exact start and end of the section are placed around the
                                // samples, so the sampled curve meets the neighbouring sections at
                                // the real nodes.
                                sectionPoints.Insert(0, sectionStart);
                                sectionPoints.Add(sectionEnd);
                                points.AddRange(sectionPoints);
                                currentNodes.Clear();
                                path = null;
                            }
                        }
                        // Consecutive points are joined one DrawLine at a time. The list is built
                        // in time order, so this traces the channel from left to right.
                        for (int l = 0; l < points.Count - 1; l++)
                        {
                            myGraphics.DrawLine(GraphicProperties.DrawLineColor, points[l], points[l + 1]);
                        }
                        sectionStartIndex = indexChannel + 1;
                        break;
                    }
                }

                //X坐标
                myGraphics.DrawLine(GraphicProperties.BorderColor, 0 + marginWidth, (float)(0 + channelareaheight + detectionHeight + (i + 1) * (channelHeight + 3) - 2), GraphicProperties.GraphicSize.Width - marginWidth, (float)(0 + channelareaheight + detectionHeight + (i + 1) * (channelHeight + 3) - 2));
                myGraphics.DrawLine(GraphicProperties.BorderColor, 0 + marginWidth, (float)(0 + channelareaheight + detectionHeight + (i + 1) * (channelHeight + 3)), GraphicProperties.GraphicSize.Width - marginWidth, (float)(0 + channelareaheight + detectionHeight + (i + 1) * (channelHeight + 3)));

            }
            // The caller owns the returned Bitmap and is responsible for disposing it.
            return mybitmap;
        }
        #endregion

        #region 节点分析
        #region GetLimitiedIndex(获取每个显示周期内的节点索引)
        /// <summary>
        /// Scans DataNodes from StartIndex while Time &lt;= endTime and returns the indexes of the
        /// lowest and highest levels seen, with ties going to the later node. Because the maximum
        /// test is an else branch, a node sets at most one of the two. The window's start is
        /// defined by StartIndex alone.
        /// </summary>
        private static LimitiedIndex GetLimitiedIndex(double startTime, double endTime, List<INode> DataNodes, int StartIndex)
        {
            double m_Max = 0;
            double m_Min = 0;
            int m_MaxIndex = -1;
            int m_MinIndex = -1;
            for (int i = StartIndex; i < DataNodes.Count; i++)
            {
                if (DataNodes[i].Time > endTime)
                {
                    // The first node past the window ends the scan. countNodeIndex becomes the
                    // last node inside the window, so the next window rescans that node as its
                    // first. If the scan runs to the end of the list, countNodeIndex is left
                    // unchanged.
                    countNodeIndex = i - 1;
                    break;
                }
                else
                {
                    if (i == StartIndex)
                    {
                        m_Min = DataNodes[i].Level;
                        m_Max = DataNodes[i].Level;
                        m_MinIndex = i;
                        m_MaxIndex = i;
                    }
                    else
                    {
                        if (DataNodes[i].Level <= m_Min)
                        {
                            m_Min = DataNodes[i].Level;
                            m_MinIndex = i;
                        }
                        else if (DataNodes[i].Level >= m_Max)
                        {
                            m_Max = DataNodes[i].Level;
                            m_MaxIndex = i;
                        }
                    }
                }
            }
            // No node lay inside the window, because the node at StartIndex is already past
            // endTime. The pair straddling the window is returned instead: countNodeIndex, just
            // set to StartIndex - 1, as the minimum and the node after it as the maximum.
            if (m_MinIndex == -1 && m_MaxIndex == -1)
            {
                m_MinIndex = countNodeIndex;
                m_MaxIndex = countNodeIndex + 1;
            }
            return new LimitiedIndex(m_MinIndex, m_MaxIndex);

        }
        #endregion

        #region GetPairNodes(获取生成的曲线节点对)
        /// <summary>
        /// Reduces a node list to two nodes per pixel column for drawing. The window [startTime,
        /// endTime] is cut into width slices of (endTime - startTime) / width, and each slice
        /// contributes its lowest and highest level at the slice start and end. Example: 0..1000
        /// over 500 px gives slices of 2 time units and about 1000 output nodes. Nodes must be
        /// sorted by Time.
        /// </summary>
        public static List<INode> GetPairNodes(double startTime, double endTime, List<INode> nodes, double width)
        {
            List<INode> pixelNodes = new List<INode>();
            double timeStart = startTime;
            double timeEnd = endTime;
            double timeIntervalPerPixel = (endTime - startTime) / width;

            LimitiedIndex limitiedIndex;

            // Searches backward for the last node at or before startTime, which seeds the shared
            // cursor. If every node is later, the cursor keeps its previous value.
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                if (nodes[i].Time <= startTime)
                {
                    countNodeIndex = i;
                    break;
                }
            }
            double tempStartTime = timeStart;
            while (tempStartTime < timeEnd)
            {
                limitiedIndex = GetLimitiedIndex(tempStartTime, tempStartTime + timeIntervalPerPixel, nodes, countNodeIndex);
                // Order within the slice follows the nodes' order. If the minimum comes first, the
                // slice is drawn rising, with the minimum at the slice start and the maximum at
                // its end; otherwise it is drawn falling. Equal indexes give a flat slice at that
                // level.
                if (limitiedIndex.MinimumIndex < limitiedIndex.MaximumIndex)
                {
                    pixelNodes.Add(new GeneralNode(tempStartTime, nodes[limitiedIndex.MinimumIndex].Level));
                    pixelNodes.Add(new GeneralNode(tempStartTime + timeIntervalPerPixel, nodes[limitiedIndex.MaximumIndex].Level));
                }
                else if (limitiedIndex.MinimumIndex > limitiedIndex.MaximumIndex)
                {
                    pixelNodes.Add(new GeneralNode(tempStartTime, nodes[limitiedIndex.MaximumIndex].Level));
                    pixelNodes.Add(new GeneralNode(tempStartTime + timeIntervalPerPixel, nodes[limitiedIndex.MinimumIndex].Level));
                }
                else
                {
                    pixelNodes.Add(new GeneralNode(tempStartTime, nodes[limitiedIndex.MaximumIndex].Level));
                    pixelNodes.Add(new GeneralNode(tempStartTime + timeIntervalPerPixel, nodes[limitiedIndex.MaximumIndex].Level));
                }
                tempStartTime = tempStartTime + timeIntervalPerPixel;
            }

            return pixelNodes;
        }
        #endregion

        #region AlignToLegalLevel（将亮度值调整到0到100之间的合法值）
        /// <summary>
        /// Rounds level to the nearest multiple of unit with AlignToUnit, then clamps it to
        /// 0..levelMax. With unit 1: 100.6 becomes 101 and then 100, -0.4 becomes 0, and 37.5
        /// becomes 38.
        /// </summary>
        private static double AlignToLegalLevel(double level, double unit)
        {
            double result = 0;
            result = AlignToUnit(level, unit);

            if (result < 0)
            {
                result = 0;
            }
            if (result > levelMax)
            {
                result = levelMax;
            }

            return result;
        }
        #endregion

        #region GetCurve(通过节点信息生成曲线)
        /// <summary>
        /// Builds a PathCurve through the nodes' (Time, Level) points. Node Types are not passed
        /// on, so the curve is built the same way whatever the node kinds.
        /// </summary>
        public static PathCurve GetCurve(List<Quaneno.Action.Core.INode> curveNodes)
        {
            List<IDot> dots = new List<IDot>();
            foreach (Quaneno.Action.Core.INode node in curveNodes)
            {
                Quaneno.Action.Core.IDot dot = new Quaneno.Action.Core.Dot(node.Time, node.Level);
                dots.Add(dot);
            }
            PathCurve path = new PathCurve(dots);
            return path;
        }
        #endregion

        #region GetCurveByIndex(通过索引号获取相应的曲线信息)
        /// <summary>
        /// For a CubicSpline node, builds the curve through the nearest General node at or before
        /// Index and the nearest one at or after it, inclusive. Any other node Type gives null.
        /// With no General node before Index the start stays -1 and Nodes[-1] is read, so spline
        /// runs need General nodes on both sides.
        /// </summary>
        private static PathCurve GetCurveByIndex(List<Quaneno.Action.Core.INode> Nodes, int Index)
        {
            PathCurve path = null;

            if (Nodes[Index].Type != Quaneno.Action.Core.NodeType.General)
            {
                if (Nodes[Index].Type == Quaneno.Action.Core.NodeType.CubicSpline)
                {
                    int startIndex = -1;
                    int endIndex = -1;

                    for (int i = Index; i >= 0; i--)
                    {
                        if (Nodes[i].Type == Quaneno.Action.Core.NodeType.General)
                        {
                            startIndex = i;
                            break;
                        }
                    }

                    for (int i = Index; i < Nodes.Count; i++)
                    {
                        if (Nodes[i].Type == Quaneno.Action.Core.NodeType.General)
                        {
                            endIndex = i;
                            break;
                        }
                    }

                    List<Quaneno.Action.Core.IDot> dots = new List<Quaneno.Action.Core.IDot>();
                    for (int i = startIndex; i <= endIndex; i++)
                    {
                        Quaneno.Action.Core.IDot dot = new Quaneno.Action.Core.Dot(Nodes[i].Time, Nodes[i].Level);
                        dots.Add(dot);
                    }
                    path = new Quaneno.Action.Core.PathCurve(dots);
                }
            }

            return path;
        }
        #endregion

        #region GetCurveNodesByTimeBase(通过时间尺度构建曲线节点)
        /// <summary>
        /// Samples the curve through the nodes every timeBase, from the first node's Time up to but
        /// not including the last node's Time. Levels are rounded to integers and held in 0..100.
        /// timeBase must be positive, or the loop never ends.
        /// </summary>
        private static List<Quaneno.Action.Core.INode> GetCurveNodesByTimeBase(List<Quaneno.Action.Core.INode> nodes, double timeBase)
        {
            List<Quaneno.Action.Core.INode> curveNodes = new List<Quaneno.Action.Core.INode>();

            Quaneno.Action.Core.PathCurve curves = GetCurve(nodes);

            Quaneno.Action.Core.INode start = nodes[0];
            Quaneno.Action.Core.INode end = nodes[nodes.Count - 1];


            double startTime = start.Time;
            double endTime = end.Time;
            for (double i = startTime; i < endTime; i = i + timeBase)
            {
                double y = curves.GetOrdinate(i);
                y = AlignToLegalLevel(y, 1);
                curveNodes.Add(new Quaneno.Action.Core.GeneralNode(i, y, Quaneno.Action.Core.NodeType.General));
            }
            // The last node is added, with its level unchanged, only when endTime is not a
            // multiple of timeBase. Nodes 0..100 with timeBase 30 give 0, 30, 60, 90 plus 100.
            // Nodes 0..90 give 0, 30, 60 and no node at 90. The test uses endTime itself, not its
            // distance from startTime.
            if (endTime % timeBase != 0)
            {
                curveNodes.Add(new Quaneno.Action.Core.GeneralNode(end.Time, end.Level, Quaneno.Action.Core.NodeType.General));
            }
            return curveNodes;
        }
        #endregion

        #region GetDuplicateNodes(获取指定节点的重复节点)
        /// <summary>
        /// Collects the nodes next to currentNodeIndex that have the same Time and Level, stopping
        /// at the first difference on each side. Earlier neighbours are gathered backward and then
        /// reversed, so the result is in list order. It never contains the node at currentNodeIndex
        /// itself, and Type is not compared.
        /// </summary>
        private static List<Quaneno.Action.Core.INode> GetDuplicateNodes(int currentNodeIndex, List<Quaneno.Action.Core.INode> nodes)
        {
            List<Quaneno.Action.Core.INode> duplicateNodes = new List<Quaneno.Action.Core.INode>();
            Quaneno.Action.Core.INode currentNode = nodes[currentNodeIndex];
            for (int i = currentNodeIndex - 1; i >= 0; i--)
            {
                if (nodes[i].Time != currentNode.Time || nodes[i].Level != currentNode.Level)
                {
                    break;
                }
                else
                {
                    duplicateNodes.Add(nodes[i]);
                }
            }
            if (duplicateNodes.Count > 0)
            {
                duplicateNodes.Reverse();
            }
            for (int i = currentNodeIndex + 1; i < nodes.Count; i++)
            {
                if (nodes[i].Time != currentNode.Time || nodes[i].Level != currentNode.Level)
                {
                    break;
                }
                else
                {
                    duplicateNodes.Add(nodes[i]);
                }
            }
            return duplicateNodes;
        }
        #endregion

        #region GetIndexesNodes(取得从指定起始索引到指定结束索引的所有节点)
        /// <summary>
        /// Returns new GeneralNode copies of Nodes[StartIndex..EndIndex] inclusive, keeping each
        /// Type. Callers can edit or shift the result without touching the source list.
        /// </summary>
        private static List<Quaneno.Action.Core.INode> GetIndexesNodes(List<Quaneno.Action.Core.INode> Nodes, int StartIndex, int EndIndex)
        {
            List<Quaneno.Action.Core.INode> indexesNodes = new List<Quaneno.Action.Core.INode>();

            for (int i = StartIndex; i <= EndIndex; i++)
            {
                Quaneno.Action.Core.INode node = new Quaneno.Action.Core.GeneralNode(Nodes[i].Time, Nodes[i].Level, Nodes[i].Type);
                indexesNodes.Add(node);
            }

            return indexesNodes;
        }
        #endregion

        #region GetLineNodesByTimeBase(通过时间尺度构建线性节点)
        /// <summary>
        /// Samples a straight section every timeBase from its first to its last node Time. For each
        /// sample, the first node at or after that time is found. An exact hit takes that node's
        /// level unchanged; otherwise the level is interpolated from the node before and rounded to
        /// an integer in 0..100. Example: nodes (0, 0) and (100, 50) with timeBase 30 give 0, 15,
        /// 30, 45, then the end node at 100.
        /// </summary>
        private static List<Quaneno.Action.Core.INode> GetLineNodesByTimeBase(List<Quaneno.Action.Core.INode> nodes, double timeBase)
        {
            List<Quaneno.Action.Core.INode> lineNodes = new List<Quaneno.Action.Core.INode>();
            Quaneno.Action.Core.INode start = nodes[0];
            Quaneno.Action.Core.INode end = nodes[nodes.Count - 1];

            double startTime = start.Time;
            double endTime = end.Time;
            for (double i = startTime; i < endTime; i = i + timeBase)
            {
                for (int j = 0; j < nodes.Count; j++)
                {
                    Quaneno.Action.Core.INode node = nodes[j];
                    if (node.Time == i || node.Time > i)
                    {
                        double y = 0;
                        if (node.Time == i)
                        {
                            y = node.Level;
                        }
                        else
                        {
                            // nodes[j - 1] exists here because the first sample time equals
                            // nodes[0].Time and takes the exact branch. Later samples only stop at
                            // j > 0 when the nodes are in ascending Time.
                            Quaneno.Action.Core.INode startNode = nodes[j - 1];
                            y = startNode.Level + (i - startNode.Time) * (node.Level - startNode.Level) / (node.Time - startNode.Time);
                            y = AlignToLegalLevel(y, 1);
                        }
                        lineNodes.Add(new Quaneno.Action.Core.GeneralNode(i, y, Quaneno.Action.Core.NodeType.General));
                        break;
                    }
                }
            }
            // The end rule matches GetCurveNodesByTimeBase: the last node is appended only when
            // endTime is not a multiple of timeBase.
            if (endTime % timeBase != 0)
            {
                lineNodes.Add(new Quaneno.Action.Core.GeneralNode(end.Time, end.Level, Quaneno.Action.Core.NodeType.General));
            }
            return lineNodes;
        }
        #endregion

        #region GetRangeNode(获取指定范围起始和结束处的节点)
        /// <summary>
        /// Locates a selection inside nodes. idx1 is the first node at or after Start and idx2 the
        /// last node at or before End. When no node sits exactly on Start or End, addStartNode or
        /// addEndNode carries the level there, interpolated linearly between two General nodes or
        /// along the spline span otherwise, then rounded and clamped. Example: General nodes (0,0),
        /// (100,50), (200,100) with range 50..150 give idx1 = idx2 = 1, addStartNode (50, 25) and
        /// addEndNode (150, 75). A Start before the first node or an End after the last leaves that
        /// index at -1.
        /// </summary>
        private static void GetRangeNode(List<Quaneno.Action.Core.INode> nodes, Range selectedRange,
        out int idx1, out int idx2, out Quaneno.Action.Core.INode addStartNode, out Quaneno.Action.Core.INode addEndNode)
        {
            idx1 = -1;
            idx2 = -1;
            addStartNode = null;
            addEndNode = null;
            for (int i = 0; i < nodes.Count; i++)
            {
                Quaneno.Action.Core.INode node = nodes[i];
                if (node.Time >= selectedRange.Start)
                {
                    if (node.Time == selectedRange.Start)
                    {
                        if (i + 1 < nodes.Count)
                        {
                            // Two nodes sharing Start's time form a vertical step. idx1 moves to
                            // the second node of the pair, so the selection starts after the jump.
                            // Only the next node is checked.
                            if (nodes[i + 1].Time == node.Time)
                            {
                                idx1 = i + 1;
                                break;
                            }
                            else
                            {
                                idx1 = i;
                                break;
                            }
                        }
                        else
                        {
                            idx1 = i;
                            break;
                        }
                    }
                    else
                    {
                        if (i - 1 >= 0)
                        {
                            Quaneno.Action.Core.INode previousNode = nodes[i - 1];
                            // Between two General nodes, the level at Start is read off the
                            // straight line. With (0, 0) and (100, 50), Start 50 gives 25.
                            if (previousNode.Type == Quaneno.Action.Core.NodeType.General && node.Type == Quaneno.Action.Core.NodeType.General)
                            {
                                //add
                                double y = previousNode.Level + (selectedRange.Start - previousNode.Time) * (node.Level - previousNode.Level) / (node.Time - previousNode.Time);
                                y = AlignToLegalLevel(y, 1);
                                addStartNode = new Quaneno.Action.Core.GeneralNode(selectedRange.Start, y, Quaneno.Action.Core.NodeType.General);
                            }
                            else
                            {
                                // Otherwise a spline touches the gap, and the dots for PathCurve
                                // run between the nearest General nodes around it. The search goes
                                // forward from a General left node, backward from a General right
                                // node, or both ways when neither is General. A search that finds
                                // no General node stops at the list end.
                                int prevRegularNodeIndex = -1;
                                int nextRegularNodeIndex = -1;
                                if (previousNode.Type == Quaneno.Action.Core.NodeType.General)
                                {
                                    prevRegularNodeIndex = i - 1;
                                    for (int j = prevRegularNodeIndex + 1; j < nodes.Count; j++)
                                    {
                                        if (nodes[j].Type == Quaneno.Action.Core.NodeType.General || j == nodes.Count - 1)
                                        {
                                            nextRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                }
                                else if (node.Type == Quaneno.Action.Core.NodeType.General)
                                {
                                    nextRegularNodeIndex = i;
                                    for (int j = nextRegularNodeIndex - 1; j >= 0; j--)
                                    {
                                        if (nodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                        {
                                            prevRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = i; j < nodes.Count; j++)
                                    {
                                        if (nodes[j].Type == Quaneno.Action.Core.NodeType.General || j == nodes.Count - 1)
                                        {
                                            nextRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                    for (int j = i - 1; j >= 0; j--)
                                    {
                                        if (nodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                        {
                                            prevRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                }
                                List<Quaneno.Action.Core.IDot> subDots = new List<Quaneno.Action.Core.IDot>();
                                for (int j = prevRegularNodeIndex; j <= nextRegularNodeIndex; j++)
                                {
                                    Quaneno.Action.Core.IDot dot = new Quaneno.Action.Core.Dot(nodes[j].Time, nodes[j].Level);
                                    subDots.Add(dot);
                                }
                                Quaneno.Action.Core.PathCurve subPath = new Quaneno.Action.Core.PathCurve(subDots);
                                double y = subPath.GetOrdinate(selectedRange.Start);
                                y = AlignToLegalLevel(y, 1);

                                //new
                                addStartNode = new Quaneno.Action.Core.GeneralNode(selectedRange.Start, y, Quaneno.Action.Core.NodeType.General);

                                subDots.Clear();
                            }
                            // idx1 is the node after Start. The interpolated node is returned
                            // separately and is not part of the list.
                            idx1 = i;
                            break;
                        }
                        else
                        {
                            // Start lies before the first node, so there is nothing to interpolate
                            // from and idx1 stays -1.
                            break;
                        }
                    }
                }
            }

            // The End side mirrors the Start side, scanning backward for the last node at or
            // before End.
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                Quaneno.Action.Core.INode node = nodes[i];
                if (node.Time <= selectedRange.End)
                {
                    if (node.Time == selectedRange.End)
                    {
                        if (i - 1 >= 0)
                        {
                            // For a vertical step at End, idx2 takes the first node of the pair,
                            // so the selection ends before the jump.
                            if (nodes[i - 1].Time == node.Time)
                            {
                                idx2 = i - 1;
                                return;
                            }
                            else
                            {
                                idx2 = i;
                                return;
                            }
                        }
                        else
                        {
                            idx2 = i;
                            return;
                        }
                    }
                    else
                    {
                        if (i + 1 < nodes.Count)
                        {
                            Quaneno.Action.Core.INode nextNode = nodes[i + 1];
                            if (node.Type == Quaneno.Action.Core.NodeType.General && nextNode.Type == Quaneno.Action.Core.NodeType.General)
                            {
                                //add
                                double y = node.Level + (selectedRange.End - node.Time) * (nextNode.Level - node.Level) / (nextNode.Time - node.Time);
                                y = AlignToLegalLevel(y, 1);
                                addEndNode = new Quaneno.Action.Core.GeneralNode(selectedRange.End, y, Quaneno.Action.Core.NodeType.General);
                            }
                            else
                            {
                                int prevRegularNodeIndex = -1;
                                int nextRegularNodeIndex = -1;
                                if (node.Type == Quaneno.Action.Core.NodeType.General)
                                {
                                    prevRegularNodeIndex = i;
                                    for (int j = prevRegularNodeIndex + 1; j < nodes.Count; j++)
                                    {
                                        if (nodes[j].Type == Quaneno.Action.Core.NodeType.General || j == nodes.Count - 1)
                                        {
                                            nextRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                }
                                else if (nextNode.Type == Quaneno.Action.Core.NodeType.General)
                                {
                                    nextRegularNodeIndex = i + 1;
                                    for (int j = nextRegularNodeIndex - 1; j >= 0; j--)
                                    {
                                        if (nodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                        {
                                            prevRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = i + 1; j < nodes.Count; j++)
                                    {
                                        if (nodes[j].Type == Quaneno.Action.Core.NodeType.General || j == nodes.Count - 1)
                                        {
                                            nextRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                    for (int j = i; j >= 0; j--)
                                    {
                                        if (nodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                        {
                                            prevRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                }
                                List<Quaneno.Action.Core.IDot> subDots = new List<Quaneno.Action.Core.IDot>();
                                for (int j = prevRegularNodeIndex; j <= nextRegularNodeIndex; j++)
                                {
                                    Quaneno.Action.Core.IDot dot = new Quaneno.Action.Core.Dot(nodes[j].Time, nodes[j].Level);
                                    subDots.Add(dot);
                                }
                                Quaneno.Action.Core.PathCurve subPath = new Quaneno.Action.Core.PathCurve(subDots);
                                double y = subPath.GetOrdinate(selectedRange.End);
                                y = AlignToLegalLevel(y, 1);

                                //add new
                                addEndNode = new Quaneno.Action.Core.GeneralNode(selectedRange.End, y, Quaneno.Action.Core.NodeType.General);

                                subDots.Clear();
                            }
                            idx2 = i;
                            return;
                        }
                        else
                        {
                            // End lies after the last node, so idx2 stays -1 and addEndNode stays
                            // null.
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region AlignToUnit(将给定的亮度值调整到相应的整倍数)
        /// <summary>
        /// Rounds Value to the nearest multiple of Unit, with ties going up. The lower candidate
        /// comes from truncating Value / Unit. With Unit 7.8125, 13.9 lies between 7.8125 and
        /// 15.625 and is nearer 15.625. For negative values the lower candidate is the truncation
        /// toward zero and the first difference is negative, so -1.6 with Unit 1 gives -1. Unit
        /// must not be 0.
        /// </summary>
        public static double AlignToUnit(double Value, double Unit)
        {
            double result = 0;
            double partInteger = (int)(Value / Unit) * Unit;
            double partFloat = partInteger + Unit;
            if (Value - partInteger < partFloat - Value)
            {
                result = partInteger;
            }
            else
            {
                result = partFloat;
            }

            return result;
        }
        #endregion

        #region AnalyzeDataNodes(分析节点数据)
        /// <summary>
        /// Splits a node list into sections of adjacent indexes. Each General-General pair becomes
        /// its own General section. A run touching CubicSpline nodes becomes one CublicSpline
        /// section, from the pair where it starts to the first General node after it, or to the
        /// last node. Example: types G S S G G give spline (0, 3) and then general (3, 4).
        /// </summary>
        public static List<NodeSection> AnalyzeDataNodes(List<Quaneno.Action.Core.INode> Nodes)
        {
            List<NodeSection> dataSections = new List<NodeSection>();
            bool isCurve = false;
            int startIndex = -1;
            int endIndex = -1;
            for (int i = 0; i < Nodes.Count - 1; i++)
            {
                //为普通节点
                if (Nodes[i].Type == Quaneno.Action.Core.NodeType.General && Nodes[i + 1].Type == Quaneno.Action.Core.NodeType.General)
                {
                    NodeSection pair = new NodeSection(i, i + 1, SectionType.General);
                    dataSections.Add(pair);
                }
                //不为普通节点
                else
                {
                    // A pair that is not General-General and contains no CubicSpline node, which
                    // can only happen with some other node type, produces no section.
                    if (Nodes[i].Type == NodeType.CubicSpline || Nodes[i + 1].Type == NodeType.CubicSpline)
                    {
                        //分析曲线
                        //开始分析曲线段
                        if (!isCurve)
                        {
                            // The run starts at the pair's left index, which is normally the
                            // General node in front of the spline nodes. A run opened on the final
                            // pair is never closed, so the types G S alone give no section.
                            isCurve = true;
                            startIndex = i;
                        }
                        else
                        {
                            //该点段已分析完，保存并初始化下一段
                            if (Nodes[i].Type == NodeType.CubicSpline && Nodes[i + 1].Type == NodeType.General)
                            {
                                // A spline node followed by a General node closes the run, with
                                // that General node as the section end.
                                isCurve = false;
                                endIndex = i + 1;
                                NodeSection pair = new NodeSection(startIndex, endIndex, SectionType.CublicSpline);
                                dataSections.Add(pair);
                                startIndex = -1;
                                endIndex = -1;
                            }
                            else if (Nodes[i].Type == NodeType.CubicSpline && Nodes[i + 1].Type == NodeType.CubicSpline && (i + 1) == Nodes.Count - 1)
                            {
                                // Two spline nodes at the end of the list close the run at the
                                // last node.
                                isCurve = false;
                                endIndex = i + 1;
                                NodeSection pair = new NodeSection(startIndex, endIndex, SectionType.CublicSpline);
                                dataSections.Add(pair);
                                startIndex = -1;
                                endIndex = -1;
                            }
                        }
                    }
                }
            }
            return dataSections;
        }
        #endregion
        #endregion

        #region 编辑操作

        /// <summary>
        /// Returns copies of the nodes inside selectedRange, adding the interpolated edge nodes
        /// from GetRangeNode at the front and back when Start or End fall between nodes. The source
        /// list is not changed. A Start before the first node leaves idx1 at -1, and nodes[-1] then
        /// throws. An End after the last node leaves idx2 at -1, so no inner nodes are copied.
        /// </summary>
        public static List<Quaneno.Action.Core.INode> Copy(List<Quaneno.Action.Core.INode> nodes, Range selectedRange)
        {
            List<Quaneno.Action.Core.INode> oldNodes = new List<Quaneno.Action.Core.INode>();
            int idx1 = -1;
            int idx2 = -1;
            Quaneno.Action.Core.INode addStartNode = null;
            Quaneno.Action.Core.INode addEndNode = null;
            GetRangeNode(nodes, selectedRange, out idx1, out idx2, out addStartNode, out addEndNode);
            for (int i = idx1; i <= idx2; i++)
            {
                Quaneno.Action.Core.INode node = nodes[i];
                Quaneno.Action.Core.INode oldNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                oldNodes.Add(oldNode);
            }
            if (addStartNode != null)
            {
                oldNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
            }
            if (addEndNode != null)
            {
                oldNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
            }
            return oldNodes;
        }

        /// <summary>
        /// Replace flattens the selection to level 0 and keeps the timeline length. Insert removes
        /// the selection and pulls all later nodes left by selectedRange.Offset. Both return the clip
        /// in cutNodes and a full copy of the old nodes for undo.
        /// </summary>
        public static NodeData Cut2(List<Quaneno.Action.Core.INode> nodes, Range selectedRange, EditSectionType type, out NodeData oldNodeData, out List<Quaneno.Action.Core.INode> cutNodes)
        {
            // Both branches find the selection with GetRangeNode. In Replace, the flattening and
            // the undo snapshot both come from DrawLevelControl2, called with levels 0 and 0.
            oldNodeData = new NodeData();
            NodeData newNodeData = new NodeData();
            cutNodes = null;

            int idx1 = -1;
            int idx2 = -1;
            Quaneno.Action.Core.INode addStartNode = null;
            Quaneno.Action.Core.INode addEndNode = null;
            GetRangeNode(nodes, selectedRange, out idx1, out idx2, out addStartNode, out addEndNode);
            switch (type)
            {
                case EditSectionType.Replace:
                    cutNodes = new List<Quaneno.Action.Core.INode>();
                    for (int i = idx1; i <= idx2; i++)
                    {
                        Quaneno.Action.Core.INode node = nodes[i];
                        Quaneno.Action.Core.INode oldNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                        cutNodes.Add(oldNode);
                    }
                    if (addStartNode != null)
                    {
                        cutNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
                    }
                    else
                    {
                        // When Start falls exactly on a node there is no interpolated start node,
                        // so nodes[idx1] is inserted again and the clip begins with two identical
                        // nodes. The end of the clip is handled the same way.
                        cutNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(nodes[idx1].Time, nodes[idx1].Level, nodes[idx1].Type));
                    }
                    if (addEndNode != null)
                    {
                        cutNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
                    }
                    else
                    {
                        cutNodes.Add(new Quaneno.Action.Core.GeneralNode(nodes[idx2].Time, nodes[idx2].Level, nodes[idx2].Type));
                    }
                    // DrawLevelControl2 repeats the GetRangeNode search, replaces the selection
                    // with a flat line at 0, and fills oldNodeData with the pre-edit list.
                    newNodeData = DrawLevelControl2(nodes, selectedRange, 0, 0, out oldNodeData);
                    break;
                case EditSectionType.Insert:
                    {
                        // Insert keeps its own undo snapshot: the selection and a copy of every
                        // node, taken before any change.
                        oldNodeData.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
                        foreach (Quaneno.Action.Core.INode node in nodes)
                        {
                            Quaneno.Action.Core.INode oldNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                            oldNodeData.Nodes.Add(oldNode);
                        }

                        // The clip is built as in Copy, from the list before it is shortened.
                        cutNodes = new List<Quaneno.Action.Core.INode>();
                        for (int i = idx1; i <= idx2; i++)
                        {
                            Quaneno.Action.Core.INode node = nodes[i];
                            Quaneno.Action.Core.INode oldNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                            cutNodes.Add(oldNode);
                        }
                        if (addStartNode != null)
                        {
                            cutNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
                        }
                        if (addEndNode != null)
                        {
                            cutNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
                        }

                        // If nodes sit exactly on Start and End, those two are kept and only the
                        // nodes strictly between them are removed. Otherwise every node from idx1
                        // to idx2 is removed, and the interpolated nodes are put back in their
                        // place.
                        if (addStartNode == null && addEndNode == null && idx1 < idx2)
                        {
                            int StartIndex = idx1 + 1;
                            int EndIndex = idx2 - 1;
                            if (StartIndex <= EndIndex)
                            {
                                nodes.RemoveRange(StartIndex, EndIndex - StartIndex + 1);
                            }
                        }
                        else if (idx1 <= idx2)
                        {
                            nodes.RemoveRange(idx1, idx2 - idx1 + 1);
                        }
                        // The end node is inserted first and the start node second at the same
                        // index, which leaves them in start, end order.
                        if (addEndNode != null)
                        {
                            nodes.Insert(idx1, new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
                        }
                        // StartOffsetIndex is the first node to move left: the node just after the
                        // start edge. Example: General nodes at 0, 100, 200, 300 with range
                        // 50..250 and Offset 200 give 0, 50, 250, 300 after the splice. Shifting
                        // from index 2 then gives 0, 50, 50, 100, and the pair at 50 is left for
                        // OptimizeNodes.
                        int StartOffsetIndex = -1;
                        if (addStartNode != null)
                        {
                            nodes.Insert(idx1, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
                            StartOffsetIndex = idx1 + 1;
                        }
                        else if (addEndNode == null && idx1 < idx2)
                        {
                            StartOffsetIndex = idx1 + 1;
                        }
                        else
                        {
                            StartOffsetIndex = idx1;
                        }
                        for (int i = StartOffsetIndex; i < nodes.Count; i++)
                        {
                            nodes[i].Time -= selectedRange.Offset;
                        }

                        // OptimizeNodes runs on the shortened list, and the cursor is placed at
                        // the old Start, where the cut closed up. SelectedRange is not set on the
                        // returned data.
                        OptimizeNodes(nodes);
                        newNodeData.Cursor = selectedRange.Start;
                        foreach (Quaneno.Action.Core.INode node in nodes)
                        {
                            Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                            newNodeData.Nodes.Add(newNode);
                        }
                    }
                    break;
            }
            return newNodeData;
        }

        /// <summary>
        /// Replaces selectedRange with a square wave. Each period of 1000 / frequency, rounded to
        /// two decimals, holds an on phase of dutyCycle percent and an off phase for the rest, both
        /// snapped to multiples of timeBase. Pulse levels ramp from startLevel toward endLevel
        /// across the cycles, and isInvert swaps which phase is at 0. The wave is then spliced into
        /// nodes, and oldNodeData holds the pre-edit list.
        /// </summary>
        public static NodeData DrawFlashing2(List<Quaneno.Action.Core.INode> nodes, Range selectedRange,
            double startLevel, double endLevel, double dutyCycle, double frequency, bool isInvert, double timeBase, out NodeData oldNodeData)
        {
            oldNodeData = new NodeData();
            oldNodeData.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode oldNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                oldNodeData.Nodes.Add(oldNode);
            }

            List<Quaneno.Action.Core.INode> flashNodes = new List<Quaneno.Action.Core.INode>();
            double middle = startLevel;
            int computeCount = 0;
            double pos = selectedRange.Start;
            // Example: frequency 4 gives a period of 250. dutyCycle 40 then gives an on time of
            // 100 and an off time of 150 before snapping.
            double total = 1 / frequency * 1000;
            total = Math.Round(total, 2, MidpointRounding.AwayFromZero);
            double level = total * (dutyCycle / levelMax);

            double offset = total - level;
            double startPos = selectedRange.Start;
            double remain;

            // remain is below timeBase for positive values, so the on time is cut down to a
            // multiple of timeBase. With timeBase 30, 100 becomes 90.
            remain = level % timeBase;
            if (remain != 0)
            {
                if (remain >= timeBase)
                {
                    level = level + timeBase - remain;
                }
                else
                {
                    level = level - remain;
                }
            }
            // The period is rounded to the nearest multiple of timeBase instead. 250 has remainder
            // 10, which is below 15, so it becomes 240, leaving an off time of 150.
            remain = total % timeBase;
            if (remain != 0)
            {
                if (remain >= timeBase / 2)
                {
                    total = total + timeBase - remain;
                }
                else
                {
                    total = total - remain;
                }
            }
            //重新计算偏移量
            offset = total - level;
            // An off time shorter than one timeBase is treated as none, which makes the output a
            // single flat line.
            if (offset < timeBase)
            {
                offset = 0;
            }

            // Counts the whole on/off cycles that end before End. With Start 0, End 1000, on 90
            // and off 150, cycles end at 240, 480, 720 and 960. The next on edge, at 1050, stops
            // the count at 4.
            while (startPos <= selectedRange.End)
            {
                if (level == 0 || offset == 0)
                {
                    break;
                }
                else
                {
                    // Each phase both advances startPos and tests it, so either the on edge or the
                    // off edge can stop the count once it reaches End.
                    if ((startPos = startPos + level) >= selectedRange.End)
                    {
                        break;
                    }
                }
                if ((startPos = startPos + offset) >= selectedRange.End)
                {
                    break;
                }
                computeCount++;
            }

            // When no whole cycle fits, including when the on or off time is 0, the range becomes
            // a flat line at startLevel, or at 100 - startLevel when inverted.
            if (computeCount == 0)
            {
                if (isInvert == true)
                {
                    flashNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.Start, levelMax - startLevel, Quaneno.Action.Core.NodeType.General));
                    flashNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.End, levelMax - startLevel, Quaneno.Action.Core.NodeType.General));
                }
                else
                {
                    flashNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.Start, startLevel, Quaneno.Action.Core.NodeType.General));
                    flashNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.End, startLevel, Quaneno.Action.Core.NodeType.General));
                }
            }
            else
            {
                double increment = 0;
                double yValue = 0;
                // Each cycle's level grows by increment. startLevel 20, endLevel 100 and 4 counted
                // cycles give 20, 40, 60 and 80, then 100 for a fifth, partial cycle cut at End.
                if (endLevel == startLevel)
                {
                    increment = 0;
                }
                else
                {
                    increment = (endLevel - startLevel) / computeCount;
                }
                computeCount = 0;
                pos = selectedRange.Start;
                // Each edge is written as two nodes with the same time, one per level, giving
                // vertical transitions. A non-inverted cycle is (pos, y), (pos + on, y), (pos +
                // on, 0), (pos + on + off, 0), and the next cycle starts at that time with its new
                // level. Whichever edge first reaches End is cut there with a node at End at the
                // current level.
                while (pos <= selectedRange.End)
                {
                    // In an inverted cycle the on phase sits at 0 and the off phase carries the
                    // ramped level.
                    if (isInvert == true)
                    {
                        flashNodes.Add(new Quaneno.Action.Core.GeneralNode(pos, 0, Quaneno.Action.Core.NodeType.General));
                        if (level == 0 || offset == 0)
                        {
                            flashNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.End, 0, Quaneno.Action.Core.NodeType.General));
                            break;
                        }
                        else
                        {
                            if ((pos = pos + level) >= selectedRange.End)
                            {
                                flashNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.End, 0, Quaneno.Action.Core.NodeType.General));
                                break;
                            }
                            flashNodes.Add(new Quaneno.Action.Core.GeneralNode(pos, 0, Quaneno.Action.Core.NodeType.General));
                        }

                        yValue = middle + computeCount * increment;
                        yValue = AlignToLegalLevel(yValue, 1);
                        flashNodes.Add(new Quaneno.Action.Core.GeneralNode(pos, yValue, Quaneno.Action.Core.NodeType.General));
                        if ((pos = pos + offset) >= selectedRange.End)
                        {
                            flashNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.End, yValue, Quaneno.Action.Core.NodeType.General));
                            break;
                        }
                        flashNodes.Add(new Quaneno.Action.Core.GeneralNode(pos, yValue, Quaneno.Action.Core.NodeType.General));
                    }
                    else
                    {
                        yValue = middle + computeCount * increment;
                        yValue = AlignToLegalLevel(yValue, 1);
                        flashNodes.Add(new Quaneno.Action.Core.GeneralNode(pos, yValue));
                        if (level == 0 || offset == 0)
                        {
                            flashNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.End, yValue));
                            break;
                        }
                        else
                        {
                            if ((pos = pos + level) >= selectedRange.End)
                            {
                                flashNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.End, yValue));
                                break;
                            }
                            flashNodes.Add(new Quaneno.Action.Core.GeneralNode(pos, yValue));
                        }

                        flashNodes.Add(new Quaneno.Action.Core.GeneralNode(pos, 0));

                        if ((pos = pos + offset) >= selectedRange.End)
                        {
                            flashNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.End, 0));
                            break;
                        }
                        flashNodes.Add(new Quaneno.Action.Core.GeneralNode(pos, 0));
                    }
                    computeCount++;
                }
            }

            int startIndex = -1;
            int endIndex = -1;
            Quaneno.Action.Core.INode addStartNode = null;
            Quaneno.Action.Core.INode addEndNode = null;
            // Splice. An interpolated start node goes in front of the wave, so the line runs into
            // the range at its old level. With no such node, startIndex++ keeps the node lying
            // exactly on Start and inserts after it, and endIndex-- does the same for End. The
            // nodes in between are removed and the wave is inserted at startIndex.
            GetRangeNode(nodes, selectedRange, out startIndex, out endIndex, out addStartNode, out addEndNode);
            if (addStartNode != null)
            {
                flashNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
            }
            else
            {
                startIndex++;
            }
            if (addEndNode != null)
            {
                flashNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
            }
            else
            {
                endIndex--;
            }

            // When startIndex has passed endIndex, for instance when Start and End both sit on
            // nodes with none between, nothing is removed and the new nodes are only inserted.
            if (startIndex <= endIndex)
            {
                nodes.RemoveRange(startIndex, endIndex - startIndex + 1);
            }
            // Inserting from the last element backward at one index keeps the wave in its original
            // order.
            for (int i = flashNodes.Count - 1; i >= 0; i--)
            {
                Quaneno.Action.Core.INode node = flashNodes[i];
                Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                nodes.Insert(startIndex, newNode);
            }

            // OptimizeNodes collapses the identical nodes the splice can create where kept
            // boundary nodes meet the wave's edges.
            OptimizeNodes(nodes);
            flashNodes.Clear();

            // The returned NodeData is a separate copy of the edited list, with the selection
            // unchanged.
            NodeData dataNodes = new NodeData();
            dataNodes.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                dataNodes.Nodes.Add(newNode);
            }
            return dataNodes;
        }

        /// <summary>
        /// Mirrors the levels inside selectedRange about 50 (level becomes 100 - level), keeping
        /// node times and Types. Example: General nodes A(0), B(100), C(200), D(300) with range
        /// 100..200. Nothing is removed, and B' and C' are inserted between B and C, giving A, B,
        /// B', C', C, D. The original levels form the outer side of a vertical step at Start and at
        /// End.
        /// </summary>
        public static NodeData DrawInvert2(List<Quaneno.Action.Core.INode> nodes, Range selectedRange, out NodeData oldNodeData)
        {
            oldNodeData = new NodeData();
            oldNodeData.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode oldNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                oldNodeData.Nodes.Add(oldNode);
            }

            int startIndex = -1;
            int endIndex = -1;
            Quaneno.Action.Core.INode addStartNode = null;
            Quaneno.Action.Core.INode addEndNode = null;
            GetRangeNode(nodes, selectedRange, out startIndex, out endIndex, out addStartNode, out addEndNode);
            List<Quaneno.Action.Core.INode> invertNodes = new List<Quaneno.Action.Core.INode>();
            for (int i = startIndex; i <= endIndex; i++)
            {
                Quaneno.Action.Core.INode node = nodes[i];
                Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, levelMax - node.Level, node.Type);
                invertNodes.Add(newNode);
            }
            // An interpolated start node enters twice, old level then inverted level, which makes
            // a vertical step at Start. At level 50 the two would be equal, so only one is added.
            // The end side adds the inverted level first and then the old one.
            if (addStartNode != null)
            {
                if (addStartNode.Level != 50)
                {
                    invertNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, levelMax - addStartNode.Level, addStartNode.Type));
                }
                invertNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
            }
            else
            {
                startIndex++;
            }
            if (addEndNode != null)
            {
                if (addEndNode.Level != 50)
                {
                    invertNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, levelMax - addEndNode.Level, addEndNode.Type));
                }
                invertNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
            }
            else
            {
                endIndex--;
            }
            if (startIndex <= endIndex)
            {
                nodes.RemoveRange(startIndex, endIndex - startIndex + 1);
            }
            for (int i = invertNodes.Count - 1; i >= 0; i--)
            {
                Quaneno.Action.Core.INode node = invertNodes[i];
                nodes.Insert(startIndex, new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type));
            }

            OptimizeNodes(nodes);
            invertNodes.Clear();

            NodeData dataNodes = new NodeData();
            dataNodes.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                dataNodes.Nodes.Add(newNode);
            }
            return dataNodes;
        }

        /// <summary>
        /// Replaces selectedRange with a straight line from startLevel at Start to endLevel at End,
        /// using the levels as given without clamping. Interpolated edge nodes keep the curve's old
        /// level at Start and End, so the ramp begins and ends with vertical steps. The splice
        /// works as in DrawFlashing2.
        /// </summary>
        public static NodeData DrawLevelControl2(List<Quaneno.Action.Core.INode> nodes, Range selectedRange, double startLevel, double endLevel, out NodeData oldNodeData)
        {
            oldNodeData = new NodeData();
            oldNodeData.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode oldNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                oldNodeData.Nodes.Add(oldNode);
            }

            List<Quaneno.Action.Core.INode> editNodes = new List<Quaneno.Action.Core.INode>();
            editNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.Start, startLevel, Quaneno.Action.Core.NodeType.General));
            editNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.End, endLevel, Quaneno.Action.Core.NodeType.General));

            int startIndex = -1;
            int endIndex = -1;
            Quaneno.Action.Core.INode addStartNode = null;
            Quaneno.Action.Core.INode addEndNode = null;
            GetRangeNode(nodes, selectedRange, out startIndex, out endIndex, out addStartNode, out addEndNode);
            if (addStartNode != null)
            {
                editNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
            }
            else
            {
                startIndex++;
            }
            if (addEndNode != null)
            {
                editNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
            }
            else
            {
                endIndex--;
            }
            if (startIndex <= endIndex)
            {
                nodes.RemoveRange(startIndex, endIndex - startIndex + 1);
            }
            for (int i = editNodes.Count - 1; i >= 0; i--)
            {
                Quaneno.Action.Core.INode node = editNodes[i];
                Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                nodes.Insert(startIndex, newNode);
            }

            OptimizeNodes(nodes);
            editNodes.Clear();

            NodeData dataNodes = new NodeData();
            dataNodes.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                dataNodes.Nodes.Add(newNode);
            }
            return dataNodes;
        }

        /// <summary>
        /// Adds offset to every level inside selectedRange, including copies of the interpolated
        /// edge nodes. Parts that leave 0..100 are reshaped to run flat along the limit, with new
        /// nodes where the shifted line crosses it. Unshifted edge nodes are put back outside the
        /// shifted ones, so Start and End become vertical steps. oldNodeData keeps the pre-edit
        /// list.
        /// </summary>
        public static NodeData DrawOffset2(List<Quaneno.Action.Core.INode> nodes, Range selectedRange, double offset, out NodeData oldNodeData)
        {
            oldNodeData = new NodeData();
            oldNodeData.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode oldNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                oldNodeData.Nodes.Add(oldNode);
            }

            int startIndex = -1;
            int endIndex = -1;
            Quaneno.Action.Core.INode addStartNode = null;
            Quaneno.Action.Core.INode addEndNode = null;
            GetRangeNode(nodes, selectedRange, out startIndex, out endIndex, out addStartNode, out addEndNode);
            List<Quaneno.Action.Core.INode> offsetNodes = new List<Quaneno.Action.Core.INode>();
            for (int i = startIndex; i <= endIndex; i++)
            {
                Quaneno.Action.Core.INode node = nodes[i];
                Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                offsetNodes.Add(newNode);
            }
            if (addStartNode != null)
            {
                offsetNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
            }
            if (addEndNode != null)
            {
                offsetNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
            }
            // The offset is applied to copies, so the caller's nodes keep their levels until the
            // splice below.
            foreach (Quaneno.Action.Core.INode node in offsetNodes)
            {
                node.Level += offset;
            }

            List<Quaneno.Action.Core.INode> tempNodes = new List<Quaneno.Action.Core.INode>();
            #region
            // An out-of-range node is replaced by nodes at the limit where the line meets it: one
            // from the previous in-range neighbour and one toward the next. When a neighbour is
            // also out of range, nothing is added on that side. A run of out-of-range nodes is
            // therefore reduced to its entry and exit points, and the line between them stays on
            // the limit. At the list ends the node itself is kept at the clamped level.
            for (int i = 0; i < offsetNodes.Count; i++)
            {
                Quaneno.Action.Core.INode node = offsetNodes[i];
                if (node.Level > levelMax | node.Level < 0)
                {
                    double value = 0;
                    value = AlignToLegalLevel(node.Level, 1);
                    if (i - 1 >= 0)
                    {
                        Quaneno.Action.Core.INode tempNode = offsetNodes[i - 1];
                        if (0 <= tempNode.Level && tempNode.Level <= levelMax)
                        {
                            Quaneno.Action.Core.INode timeNode = null;
                            if (tempNode.Type == Quaneno.Action.Core.NodeType.General && node.Type == Quaneno.Action.Core.NodeType.General)
                            {
                                // In the straight case, the crossing time is solved from the line
                                // and snapped to a multiple of 7.8125. Example: previous node (0,
                                // 80), node (100, 120), limit 100. The crossing is 0 + 20 * 100 /
                                // 40 = 50, which snaps to 46.875.
                                timeNode = new Quaneno.Action.Core.GeneralNode(GuiHandler.AlignToUnit(tempNode.Time + (value - tempNode.Level) * (node.Time - tempNode.Time) / (node.Level - tempNode.Level), 7.8125), value, Quaneno.Action.Core.NodeType.General);
                            }
                            else
                            {
                                // In the spline case, the span between General nodes is rebuilt
                                // from the shifted levels. It is walked backward in steps of 1
                                // time unit from the node until the curve is back in range or the
                                // previous node's time is reached. That time, not snapped, becomes
                                // the crossing node.
                                int prevRegularNodeIndex = -1;
                                int nextRegularNodeIndex = -1;
                                if (tempNode.Type == Quaneno.Action.Core.NodeType.General)
                                {
                                    prevRegularNodeIndex = i - 1;
                                    for (int j = prevRegularNodeIndex + 1; j < offsetNodes.Count; j++)
                                    {
                                        if (offsetNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == offsetNodes.Count - 1)
                                        {
                                            nextRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                }
                                else if (node.Type == Quaneno.Action.Core.NodeType.General)
                                {
                                    nextRegularNodeIndex = i;
                                    for (int j = nextRegularNodeIndex - 1; j >= 0; j--)
                                    {
                                        if (offsetNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                        {
                                            prevRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = i; j < offsetNodes.Count; j++)
                                    {
                                        if (offsetNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == offsetNodes.Count - 1)
                                        {
                                            nextRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                    for (int j = i - 1; j >= 0; j--)
                                    {
                                        if (offsetNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                        {
                                            prevRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                }
                                List<Quaneno.Action.Core.IDot> subDots = new List<Quaneno.Action.Core.IDot>();
                                for (int j = prevRegularNodeIndex; j <= nextRegularNodeIndex; j++)
                                {
                                    Quaneno.Action.Core.IDot dot = new Quaneno.Action.Core.Dot(offsetNodes[j].Time, offsetNodes[j].Level);
                                    subDots.Add(dot);
                                }
                                Quaneno.Action.Core.PathCurve subPath = new Quaneno.Action.Core.PathCurve(subDots);
                                double timeValue = node.Time;
                                double levelValue = node.Level;
                                if (node.Level > levelMax)
                                {
                                    while (levelValue > levelMax)
                                    {
                                        timeValue = timeValue - 1;
                                        levelValue = subPath.GetOrdinate(timeValue);
                                        if (timeValue <= tempNode.Time)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    while (levelValue < 0)
                                    {
                                        timeValue = timeValue - 1;
                                        levelValue = subPath.GetOrdinate(timeValue);
                                        if (timeValue <= tempNode.Time)
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (timeValue >= tempNode.Time)
                                {
                                    timeNode = new Quaneno.Action.Core.GeneralNode(timeValue, value, Quaneno.Action.Core.NodeType.General);
                                }

                                subDots.Clear();
                            }
                            if (timeNode != null)
                            {
                                tempNodes.Add(timeNode);
                            }
                        }
                    }
                    else
                    {
                        tempNodes.Add(new Quaneno.Action.Core.GeneralNode(node.Time, value, Quaneno.Action.Core.NodeType.General));
                    }
                    // Toward the next neighbour the same two cases apply, with the spline walk
                    // running forward in time.
                    if (i + 1 < offsetNodes.Count)
                    {
                        Quaneno.Action.Core.INode tempNode = offsetNodes[i + 1];
                        if (0 <= tempNode.Level && tempNode.Level <= levelMax)
                        {
                            Quaneno.Action.Core.INode timeNode = null;
                            if (node.Type == Quaneno.Action.Core.NodeType.General && tempNode.Type == Quaneno.Action.Core.NodeType.General)
                            {
                                timeNode = new Quaneno.Action.Core.GeneralNode(GuiHandler.AlignToUnit(node.Time + (value - node.Level) * (tempNode.Time - node.Time) / (tempNode.Level - node.Level), 7.8125), value, Quaneno.Action.Core.NodeType.General);
                            }
                            else
                            {
                                int prevRegularNodeIndex = -1;
                                int nextRegularNodeIndex = -1;
                                if (node.Type == Quaneno.Action.Core.NodeType.General)
                                {
                                    prevRegularNodeIndex = i;
                                    for (int j = prevRegularNodeIndex + 1; j < offsetNodes.Count; j++)
                                    {
                                        if (offsetNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == offsetNodes.Count - 1)
                                        {
                                            nextRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                }
                                else if (tempNode.Type == Quaneno.Action.Core.NodeType.General)
                                {
                                    nextRegularNodeIndex = i + 1;
                                    for (int j = nextRegularNodeIndex - 1; j >= 0; j--)
                                    {
                                        if (offsetNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                        {
                                            prevRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = i; j < offsetNodes.Count; j++)
                                    {
                                        if (offsetNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == offsetNodes.Count - 1)
                                        {
                                            nextRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                    for (int j = i - 1; j >= 0; j--)
                                    {
                                        if (offsetNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                        {
                                            prevRegularNodeIndex = j;
                                            break;
                                        }
                                    }
                                }
                                List<Quaneno.Action.Core.IDot> subDots = new List<Quaneno.Action.Core.IDot>();
                                for (int j = prevRegularNodeIndex; j <= nextRegularNodeIndex; j++)
                                {
                                    Quaneno.Action.Core.IDot dot = new Quaneno.Action.Core.Dot(offsetNodes[j].Time, offsetNodes[j].Level);
                                    subDots.Add(dot);
                                }
                                Quaneno.Action.Core.PathCurve subPath = new Quaneno.Action.Core.PathCurve(subDots);
                                double timeValue = node.Time;
                                double levelValue = node.Level;
                                if (node.Level > levelMax)
                                {
                                    while (levelValue > levelMax)
                                    {
                                        timeValue = timeValue + 1;
                                        levelValue = subPath.GetOrdinate(timeValue);
                                        if (timeValue >= tempNode.Time)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    while (levelValue < 0)
                                    {
                                        timeValue = timeValue + 1;
                                        levelValue = subPath.GetOrdinate(timeValue);
                                        if (timeValue >= tempNode.Time)
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (timeValue <= tempNode.Time)
                                {
                                    timeNode = new Quaneno.Action.Core.GeneralNode(timeValue, value, Quaneno.Action.Core.NodeType.General);
                                }

                                subDots.Clear();
                            }
                            if (timeNode != null)
                            {
                                tempNodes.Add(timeNode);
                            }
                        }
                    }
                    else
                    {
                        tempNodes.Add(new Quaneno.Action.Core.GeneralNode(node.Time, value, Quaneno.Action.Core.NodeType.General));
                    }
                }
                else
                {
                    tempNodes.Add(new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type));
                }
            }
            #endregion
            // With an interpolated start node, its unshifted copy comes first. Otherwise the node
            // at Start stays in the list, and, unless it is the first node, an identical copy is
            // also placed in front of the shifted nodes; OptimizeNodes later removes that
            // duplicate. The end side works the same way.
            if (addStartNode != null)
            {
                tempNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
            }
            else
            {
                if (startIndex != 0)
                {
                    tempNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(nodes[startIndex].Time, nodes[startIndex].Level, nodes[startIndex].Type));
                }
                startIndex++;
            }
            if (addEndNode != null)
            {
                tempNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
            }
            else
            {
                if (endIndex != nodes.Count - 1)
                {
                    tempNodes.Add(new Quaneno.Action.Core.GeneralNode(nodes[endIndex].Time, nodes[endIndex].Level, nodes[endIndex].Type));
                }
                endIndex--;
            }
            if (startIndex <= endIndex)
            {
                nodes.RemoveRange(startIndex, endIndex - startIndex + 1);
            }
            for (int i = tempNodes.Count - 1; i >= 0; i--)
            {
                Quaneno.Action.Core.INode node = tempNodes[i];
                nodes.Insert(startIndex, new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type));
            }

            OptimizeNodes(nodes);
            offsetNodes.Clear();
            tempNodes.Clear();

            NodeData dataNodes = new NodeData();
            dataNodes.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                dataNodes.Nodes.Add(newNode);
            }
            return dataNodes;
        }

        /// <summary>
        /// Reverses the selection in time: each time t inside it becomes Offset - (t - Start) +
        /// Start, and the list is then reversed so times ascend again. If Offset equals End -
        /// Start, Start maps to End, so with range 100..300 a node at 150 moves to 250. Levels and
        /// Types are kept. The unshifted edge nodes go outside the mirrored ones, so each edge
        /// becomes a vertical step between the old outside level and the mirrored one.
        /// </summary>
        public static NodeData DrawReverse2(List<Quaneno.Action.Core.INode> nodes, Range selectedRange, out NodeData oldNodeData)
        {
            oldNodeData = new NodeData();
            oldNodeData.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode oldNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                oldNodeData.Nodes.Add(oldNode);
            }

            int startIndex = -1;
            int endIndex = -1;
            Quaneno.Action.Core.INode addStartNode = null;
            Quaneno.Action.Core.INode addEndNode = null;
            GetRangeNode(nodes, selectedRange, out startIndex, out endIndex, out addStartNode, out addEndNode);
            List<Quaneno.Action.Core.INode> reverseNodes = new List<Quaneno.Action.Core.INode>();
            for (int i = startIndex; i <= endIndex; i++)
            {
                Quaneno.Action.Core.INode node = nodes[i];
                Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                reverseNodes.Add(newNode);
            }
            if (addStartNode != null)
            {
                reverseNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
            }
            if (addEndNode != null)
            {
                reverseNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
            }

            double startTime = selectedRange.Start;
            foreach (Quaneno.Action.Core.INode node in reverseNodes)
            {
                node.Time = selectedRange.Offset - (node.Time - startTime) + selectedRange.Start;
            }
            // Reversing after the time remap restores ascending order for the splice.
            reverseNodes.Reverse();
            if (addStartNode != null)
            {
                reverseNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
            }
            else
            {
                // As in DrawOffset2, the kept node at Start gets an identical copy in front unless
                // it is the list's first node, and the end side mirrors this.
                if (startIndex != 0)
                {
                    reverseNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(nodes[startIndex].Time, nodes[startIndex].Level, nodes[startIndex].Type));
                }
                startIndex++;
            }
            if (addEndNode != null)
            {
                reverseNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
            }
            else
            {
                if (endIndex != nodes.Count - 1)
                {
                    reverseNodes.Add(new Quaneno.Action.Core.GeneralNode(nodes[endIndex].Time, nodes[endIndex].Level, nodes[endIndex].Type));
                }
                endIndex--;
            }
            if (startIndex <= endIndex)
            {
                nodes.RemoveRange(startIndex, endIndex - startIndex + 1);
            }
            for (int i = reverseNodes.Count - 1; i >= 0; i--)
            {
                Quaneno.Action.Core.INode node = reverseNodes[i];
                nodes.Insert(startIndex, new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type));
            }

            OptimizeNodes(nodes);
            reverseNodes.Clear();

            NodeData dataNodes = new NodeData();
            dataNodes.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                dataNodes.Nodes.Add(newNode);
            }
            return dataNodes;
        }

        /// <summary>
        /// 移动区域
        /// </summary>
        public static NodeData DrawShift2(List<Quaneno.Action.Core.INode> nodes, Range selectedRange, double offset, out NodeData oldNodeData)
        {
            // Moves the curve inside selectedRange by offset in time. Content pushed past an edge
            // is cut off there with an interpolated node, and the space it leaves behind is filled
            // with level 0. When |offset| is at least Offset, the whole range becomes 0.
            // oldNodeData holds the pre-edit list.
            oldNodeData = new NodeData();
            oldNodeData.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode oldNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                oldNodeData.Nodes.Add(oldNode);
            }

            int startIndex = -1;
            int endIndex = -1;
            Quaneno.Action.Core.INode addStartNode = null;
            Quaneno.Action.Core.INode addEndNode = null;
            GetRangeNode(nodes, selectedRange, out startIndex, out endIndex, out addStartNode, out addEndNode);
            List<Quaneno.Action.Core.INode> shiftNodes = new List<Quaneno.Action.Core.INode>();

            // The whole range is flattened to 0. Here startIndex and endIndex are not adjusted, so
            // nodes lying exactly on Start or End are removed too and replaced by the 0 nodes.
            if (Math.Abs(offset) >= selectedRange.Offset)
            {
                shiftNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.Start, 0, Quaneno.Action.Core.NodeType.General));
                shiftNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.End, 0, Quaneno.Action.Core.NodeType.General));

                if (addStartNode != null)
                {
                    shiftNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
                }
                if (addEndNode != null)
                {
                    shiftNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
                }
            }
            else
            {

                for (int i = startIndex; i <= endIndex; i++)
                {
                    Quaneno.Action.Core.INode node = nodes[i];
                    Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                    shiftNodes.Add(newNode);
                }


                if (addStartNode != null)
                {
                    shiftNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
                }
                if (addEndNode != null)
                {
                    shiftNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
                }

                foreach (Quaneno.Action.Core.INode node in shiftNodes)
                {
                    node.Time = node.Time + offset;
                }

                // For a left shift, everything that moved before Start is dropped. The first
                // shifted node was at Start before the shift and now lies before it, so the first
                // node at or after Start has index 1 or more, and i - 1 is valid.
                if (offset < 0)
                {
                    for (int i = 0; i < shiftNodes.Count; i++)
                    {
                        Quaneno.Action.Core.INode node = shiftNodes[i];
                        if (node.Time >= selectedRange.Start)
                        {
                            Quaneno.Action.Core.INode addNode = null;
                            int index = -1;
                            // A node landing exactly on Start is kept and the nodes before it are
                            // dropped. If the next node shares that time (a vertical step), the
                            // first node of the pair is dropped too.
                            if (node.Time == selectedRange.Start)
                            {
                                index = i - 1;
                                if (i + 1 < shiftNodes.Count)
                                {
                                    Quaneno.Action.Core.INode tempNode = shiftNodes[i + 1];
                                    if (node.Time == tempNode.Time)
                                    {
                                        index = i;
                                    }
                                }
                            }
                            else
                            {
                                index = i - 1;
                                Quaneno.Action.Core.INode tempNode = shiftNodes[i - 1];
                                // Otherwise the level at Start is interpolated from the node
                                // before and this one, linearly or along the spline span. It
                                // becomes the new first node once the earlier nodes are removed.
                                // Example: range 100..300, nodes (100, 50) and (300, 50), offset
                                // -50. The nodes shift to 50 and 250, the node added at Start has
                                // level 50, and the list is (100, 50), (250, 50).
                                if (tempNode.Type == Quaneno.Action.Core.NodeType.General && node.Type == Quaneno.Action.Core.NodeType.General)
                                {
                                    //add
                                    double value = tempNode.Level + (selectedRange.Start - tempNode.Time) * (node.Level - tempNode.Level) / (node.Time - tempNode.Time);
                                    value = AlignToLegalLevel(value, 1);
                                    addNode = new Quaneno.Action.Core.GeneralNode(selectedRange.Start, value, Quaneno.Action.Core.NodeType.General);
                                }
                                else
                                {
                                    int prevRegularNodeIndex = -1;
                                    int nextRegularNodeIndex = -1;
                                    if (tempNode.Type == Quaneno.Action.Core.NodeType.General)
                                    {
                                        prevRegularNodeIndex = i - 1;
                                        for (int j = prevRegularNodeIndex + 1; j < shiftNodes.Count; j++)
                                        {
                                            if (shiftNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == shiftNodes.Count - 1)
                                            {
                                                nextRegularNodeIndex = j;
                                                break;
                                            }
                                        }
                                    }
                                    else if (node.Type == Quaneno.Action.Core.NodeType.General)
                                    {
                                        nextRegularNodeIndex = i;
                                        for (int j = nextRegularNodeIndex - 1; j >= 0; j--)
                                        {
                                            if (shiftNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                            {
                                                prevRegularNodeIndex = j;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        for (int j = i; j < shiftNodes.Count; j++)
                                        {
                                            if (shiftNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == shiftNodes.Count - 1)
                                            {
                                                nextRegularNodeIndex = j;
                                                break;
                                            }
                                        }
                                        for (int j = i - 1; j >= 0; j--)
                                        {
                                            if (shiftNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                            {
                                                prevRegularNodeIndex = j;
                                                break;
                                            }
                                        }
                                    }
                                    List<Quaneno.Action.Core.IDot> subDots = new List<Quaneno.Action.Core.IDot>();
                                    for (int j = prevRegularNodeIndex; j <= nextRegularNodeIndex; j++)
                                    {
                                        Quaneno.Action.Core.IDot dot = new Quaneno.Action.Core.Dot(shiftNodes[j].Time, shiftNodes[j].Level);
                                        subDots.Add(dot);
                                    }
                                    Quaneno.Action.Core.PathCurve subPath = new Quaneno.Action.Core.PathCurve(subDots);
                                    double value = subPath.GetOrdinate(selectedRange.Start);
                                    value = AlignToLegalLevel(value, 1);

                                    //new
                                    addNode = new Quaneno.Action.Core.GeneralNode(selectedRange.Start, value, Quaneno.Action.Core.NodeType.General);

                                    subDots.Clear();
                                }
                            }
                            if (index != -1)
                            {
                                shiftNodes.RemoveRange(0, index + 1);
                            }

                            if (addNode == null)
                            {
                                break;
                            }
                            else
                            {
                                shiftNodes.Insert(0, addNode);
                            }
                            break;
                        }
                    }

                    // The vacated tail is set to 0. A drop to 0 is added at the last shifted
                    // node's time when its level is above 0, followed by a 0 node at End. The
                    // example continues with (250, 0) and (300, 0).
                    Quaneno.Action.Core.INode firstNode = shiftNodes[shiftNodes.Count - 1];
                    if (firstNode.Level > 0)
                    {
                        shiftNodes.Add(new Quaneno.Action.Core.GeneralNode(firstNode.Time, 0, Quaneno.Action.Core.NodeType.General));
                    }
                    shiftNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.End, 0, Quaneno.Action.Core.NodeType.General));
                }
                else
                {
                    // A right shift mirrors this. Nodes after End are dropped, the level at End is
                    // interpolated when no node lands on it, and the vacated head gets a 0 node at
                    // Start plus a rise from 0 at the first shifted node.
                    for (int i = shiftNodes.Count - 1; i >= 0; i--)
                    {
                        Quaneno.Action.Core.INode node = shiftNodes[i];
                        if (node.Time <= selectedRange.End)
                        {
                            Quaneno.Action.Core.INode addNode = null;
                            int index = -1;
                            if (node.Time == selectedRange.End)
                            {
                                // A node exactly on End is kept and later ones are dropped. If the
                                // node before shares its time, index i drops this node and keeps
                                // the earlier node of the pair.
                                index = i + 1;
                                if (i - 1 >= 0)
                                {
                                    Quaneno.Action.Core.INode tempNode = shiftNodes[i - 1];
                                    if (node.Time == tempNode.Time)
                                    {
                                        index = i;
                                    }
                                }
                            }
                            else
                            {
                                index = i + 1;
                                Quaneno.Action.Core.INode tempNode = shiftNodes[i + 1];
                                if (node.Type == Quaneno.Action.Core.NodeType.General && tempNode.Type == Quaneno.Action.Core.NodeType.General)
                                {
                                    //add
                                    double value = node.Level + (selectedRange.End - node.Time) * (tempNode.Level - node.Level) / (tempNode.Time - node.Time);
                                    value = AlignToLegalLevel(value, 1);
                                    addNode = new Quaneno.Action.Core.GeneralNode(selectedRange.End, value, Quaneno.Action.Core.NodeType.General);
                                }
                                else
                                {
                                    int prevRegularNodeIndex = -1;
                                    int nextRegularNodeIndex = -1;
                                    if (node.Type == Quaneno.Action.Core.NodeType.General)
                                    {
                                        prevRegularNodeIndex = i;
                                        for (int j = prevRegularNodeIndex + 1; j < shiftNodes.Count; j++)
                                        {
                                            if (shiftNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == shiftNodes.Count - 1)
                                            {
                                                nextRegularNodeIndex = j;
                                                break;
                                            }
                                        }
                                    }
                                    else if (tempNode.Type == Quaneno.Action.Core.NodeType.General)
                                    {
                                        nextRegularNodeIndex = i + 1;
                                        for (int j = nextRegularNodeIndex - 1; j >= 0; j--)
                                        {
                                            if (shiftNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                            {
                                                prevRegularNodeIndex = j;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        for (int j = i + 1; j < shiftNodes.Count; j++)
                                        {
                                            if (shiftNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == shiftNodes.Count - 1)
                                            {
                                                nextRegularNodeIndex = j;
                                                break;
                                            }
                                        }
                                        for (int j = i; j >= 0; j--)
                                        {
                                            if (shiftNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                            {
                                                prevRegularNodeIndex = j;
                                                break;
                                            }
                                        }
                                    }
                                    List<Quaneno.Action.Core.IDot> subDots = new List<Quaneno.Action.Core.IDot>();
                                    for (int j = prevRegularNodeIndex; j <= nextRegularNodeIndex; j++)
                                    {
                                        Quaneno.Action.Core.IDot dot = new Quaneno.Action.Core.Dot(shiftNodes[j].Time, shiftNodes[j].Level);
                                        subDots.Add(dot);
                                    }
                                    Quaneno.Action.Core.PathCurve subPath = new Quaneno.Action.Core.PathCurve(subDots);
                                    double value = subPath.GetOrdinate(selectedRange.End);
                                    value = AlignToLegalLevel(value, 1);

                                    //add new
                                    addNode = new Quaneno.Action.Core.GeneralNode(selectedRange.End, value, Quaneno.Action.Core.NodeType.General);

                                    subDots.Clear();
                                }
                            }
                            if (index != -1)
                            {
                                shiftNodes.RemoveRange(index, shiftNodes.Count - index);
                            }
                            if (addNode == null)
                            {
                                break;
                            }
                            else
                            {
                                shiftNodes.Add(addNode);
                            }
                            break;
                        }
                    }

                    Quaneno.Action.Core.INode firstNode = shiftNodes[0];
                    if (firstNode.Level > 0)
                    {
                        shiftNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(firstNode.Time, 0, Quaneno.Action.Core.NodeType.General));
                    }
                    shiftNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(selectedRange.Start, 0, Quaneno.Action.Core.NodeType.General));
                }
                if (addStartNode != null)
                {
                    shiftNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
                }
                else
                {
                    if (startIndex != 0)
                    {
                        shiftNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(nodes[startIndex].Time, nodes[startIndex].Level, nodes[startIndex].Type));
                    }
                    startIndex++;
                }
                if (addEndNode != null)
                {
                    shiftNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
                }
                else
                {
                    if (endIndex != nodes.Count - 1)
                    {
                        shiftNodes.Add(new Quaneno.Action.Core.GeneralNode(nodes[endIndex].Time, nodes[endIndex].Level, nodes[endIndex].Type));
                    }
                    endIndex--;
                }
            }
            if (startIndex <= endIndex)
            {
                nodes.RemoveRange(startIndex, endIndex - startIndex + 1);
            }
            for (int i = shiftNodes.Count - 1; i >= 0; i--)
            {
                Quaneno.Action.Core.INode node = shiftNodes[i];
                nodes.Insert(startIndex, new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type));
            }

            OptimizeNodes(nodes);
            shiftNodes.Clear();

            NodeData dataNodes = new NodeData();
            dataNodes.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                dataNodes.Nodes.Add(newNode);
            }
            return dataNodes;
        }

        /// <summary>
        /// Works like GenerateCurveSectionByTimeBase, except that straight sections are also
        /// resampled every timeBase by linear interpolation. Each section is sampled at its own
        /// start time plus multiples of timeBase. Every section after the first drops its first
        /// node, which sits at the time the previous section ends.
        /// </summary>
        public static List<Quaneno.Action.Core.INode> GenerateNodesByTimeBase(List<Quaneno.Action.Core.INode> nodes, double timeBase)
        {
            List<NodeSection> nodesSection = AnalyzeDataNodes(nodes);

            List<Quaneno.Action.Core.INode> curveNodes = new List<Quaneno.Action.Core.INode>();
            for (int i = 0; i < nodesSection.Count; i++)
            {
                //处理普通节点
                if (nodesSection[i].Type == SectionType.General)
                {
                    // GetIndexesNodes copies the section first, so sampling never changes the
                    // caller's nodes.
                    List<Quaneno.Action.Core.INode> lineNodes = GetLineNodesByTimeBase(GetIndexesNodes(nodes, nodesSection[i].StartIndex, nodesSection[i].EndIndex), timeBase);
                    if (i > 0)
                    {
                        if (lineNodes.Count > 0)
                        {
                            lineNodes.RemoveAt(0);
                        }
                    }
                    curveNodes.AddRange(lineNodes);
                }
                //处理曲线节点
                else if (nodesSection[i].Type == SectionType.CublicSpline)
                {
                    List<Quaneno.Action.Core.INode> lineNodes = GetCurveNodesByTimeBase(GetIndexesNodes(nodes, nodesSection[i].StartIndex, nodesSection[i].EndIndex), timeBase);
                    if (i > 0)
                    {
                        if (lineNodes.Count > 0)
                        {
                            lineNodes.RemoveAt(0);
                        }
                    }
                    curveNodes.AddRange(lineNodes);
                }
            }

            return curveNodes;
        }

        /// <summary>
        /// Cleans a node list in place in three passes. It collapses runs of identical nodes, trims
        /// repeated times at both ends, and then removes interior nodes that add nothing to the
        /// drawn line. The edit methods call it after splicing. A list of exactly one node reaches
        /// Nodes[1] in the last pass, so only empty lists or lists of two or more nodes are
        /// handled.
        /// </summary>
        public static void OptimizeNodes(List<Quaneno.Action.Core.INode> Nodes)
        {
            //处理节点重复
            List<Quaneno.Action.Core.INode> tempNodes = null;
            for (int i = 0; i < Nodes.Count; i++)
            {
                // GetDuplicateNodes returns the identical neighbours of node i, and they are
                // removed, so only one copy of each run survives.
                tempNodes = GetDuplicateNodes(i, Nodes);
                if (tempNodes.Count > 0)
                {
                    for (int j = tempNodes.Count - 1; j >= 0; j--)
                    {
                        Nodes.Remove(tempNodes[j]);
                    }
                }
            }

            //处理最后一个点时间与倒数第二个点相同时
            if (Nodes.Count > 2)
            {
                while (Nodes[0].Time == Nodes[1].Time)
                {
                    Nodes.RemoveAt(0);
                    if (Nodes.Count <= 2)
                    {
                        break;
                    }
                }

                while (Nodes[Nodes.Count - 1].Time == Nodes[Nodes.Count - 2].Time)
                {
                    Nodes.RemoveAt(Nodes.Count - 1);
                    if (Nodes.Count <= 2)
                    {
                        break;
                    }
                }
            }

            //处理多余节点
            double calculateY = 0;
            for (int i = 0; i < Nodes.Count; i++)
            {
                if (i != 0 && i != Nodes.Count - 1)
                {
                    // Node i sits between two General nodes at the same time, inside a zero-width
                    // spike or step. If the outer two levels match, the spike returns to where it
                    // started, and both i and i + 1 are removed. Otherwise only i is removed,
                    // leaving a single vertical step.
                    if (Nodes[i - 1].Time == Nodes[i + 1].Time
                        && Nodes[i - 1].Type == Quaneno.Action.Core.NodeType.General && Nodes[i + 1].Type == Quaneno.Action.Core.NodeType.General)
                    {
                        if (Nodes[i - 1].Level == Nodes[i + 1].Level)
                        {
                            Nodes.Remove(Nodes[i + 1]);
                            Nodes.Remove(Nodes[i]);
                        }
                        else
                        {
                            Nodes.Remove(Nodes[i]);
                        }
                        // Setting i to 0 restarts the scan after a removal; with the loop's i++,
                        // the scan resumes at index 1.
                        i = 0;
                    }
                    else
                    {
                        // For three General nodes at distinct times, i is dropped when the line
                        // from i - 1 to i + 1 at i's time, truncated to an integer, equals i's
                        // truncated level. (0, 0), (50, 25), (100, 50) drops the middle node. So
                        // does a middle level of 25.7, since both values truncate to 25.
                        if (Nodes[i].Time != Nodes[i - 1].Time && Nodes[i + 1].Time != Nodes[i].Time)
                        {
                            if (Nodes[i - 1].Type == Quaneno.Action.Core.NodeType.General
                                && Nodes[i].Type == Quaneno.Action.Core.NodeType.General
                                && Nodes[i + 1].Type == Quaneno.Action.Core.NodeType.General)
                            {
                                Quaneno.Action.Core.INode prevNode = Nodes[i - 1];
                                Quaneno.Action.Core.INode nextNode = Nodes[i + 1];
                                Quaneno.Action.Core.INode currentNode = Nodes[i];
                                calculateY = (int)(((double)(nextNode.Level - prevNode.Level) / (double)(nextNode.Time - prevNode.Time)) * (currentNode.Time - prevNode.Time) + prevNode.Level);
                                if (calculateY == (int)Nodes[i].Level)
                                {
                                    Nodes.Remove(Nodes[i]);
                                    i = 0;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // At the ends, a first node followed by another node at time 0 is dropped, and
                    // a last node sharing its time with the node before is dropped.
                    if (i == 0)
                    {
                        if (Nodes[i + 1].Time == 0)
                        {
                            Nodes.Remove(Nodes[i]);
                            i = 0;
                        }
                    }
                    else if (i == Nodes.Count - 1)
                    {
                        if (Nodes[i - 1].Time == Nodes[i].Time)
                        {
                            Nodes.Remove(Nodes[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replace fits the clip into the selection: a shorter clip is padded with level 0 to End,
        /// and a longer clip is clipped at End. Insert inserts the whole clip and shifts later
        /// nodes by the length difference.
        /// </summary>
        public static NodeData Paste2(List<Quaneno.Action.Core.INode> nodes, Range selectedRange, EditSectionType type, List<Quaneno.Action.Core.INode> pasteNodes, out NodeData oldNodeData)
        {
            // oldNodeData is filled before any change. In both modes the clip's times are rebased
            // so its first node lands on Start, and pasteNodes must hold at least one node.
            oldNodeData = new NodeData();
            oldNodeData.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode oldNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                oldNodeData.Nodes.Add(oldNode);
            }

            NodeData newNodeData = new NodeData();

            int startIndex = -1;
            int endIndex = -1;
            Quaneno.Action.Core.INode addStartNode = null;
            Quaneno.Action.Core.INode addEndNode = null;
            GetRangeNode(nodes, selectedRange, out startIndex, out endIndex, out addStartNode, out addEndNode);
            switch (type)
            {
                case EditSectionType.Replace:
                    List<Quaneno.Action.Core.INode> tempNodes = new List<Quaneno.Action.Core.INode>();
                    // Rebasing example: clip times 40..160 pasted at Start 100 become 100..220.
                    double pasteNodesStartTime = pasteNodes[0].Time;
                    foreach (Quaneno.Action.Core.INode node in pasteNodes)
                    {
                        Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time - pasteNodesStartTime + selectedRange.Start, node.Level, node.Type);
                        tempNodes.Add(newNode);
                    }
                    Quaneno.Action.Core.INode pasteStartNode = pasteNodes[0];
                    Quaneno.Action.Core.INode pasteEndNode = pasteNodes[pasteNodes.Count - 1];
                    double pasteTime = pasteEndNode.Time - pasteStartNode.Time;

                    // If the clip is shorter than the selection, the line drops to 0 after the
                    // clip (when its last level is above 0) and stays at 0 until End. Example:
                    // range 100..300 with Offset 200 and a clip 120 long gives (220, 0) if needed
                    // and then (300, 0).
                    if (pasteTime < selectedRange.Offset)
                    {
                        Quaneno.Action.Core.INode tempEndNode = tempNodes[tempNodes.Count - 1];
                        if (tempEndNode.Level > 0)
                        {
                            tempNodes.Add(new Quaneno.Action.Core.GeneralNode(tempEndNode.Time, 0, Quaneno.Action.Core.NodeType.General));
                        }
                        tempNodes.Add(new Quaneno.Action.Core.GeneralNode(selectedRange.End, 0, Quaneno.Action.Core.NodeType.General));
                    }
                    else if (pasteTime > selectedRange.Offset)
                    {
                        // If the clip is longer than the selection, the scan goes back to the last
                        // node at or before End and cuts off the later ones. A node exactly on End
                        // is kept, or, when the node before shares its time, only that earlier
                        // node of the pair is kept. Otherwise the level at End is interpolated,
                        // linearly or along the spline span, and added as the new last node.
                        for (int i = tempNodes.Count - 1; i >= 0; i--)
                        {
                            Quaneno.Action.Core.INode node = tempNodes[i];
                            if (node.Time <= selectedRange.End)
                            {
                                if (node.Time == selectedRange.End)
                                {
                                    int index = -1;
                                    if (i - 1 >= 0)
                                    {
                                        if (tempNodes[i - 1].Time == node.Time)
                                        {
                                            index = i;
                                        }
                                        else
                                        {
                                            index = i + 1;
                                        }
                                    }
                                    else
                                    {
                                        index = i;
                                    }
                                    tempNodes.RemoveRange(index, tempNodes.Count - index);
                                    break;
                                }
                                else
                                {
                                    if (i + 1 < tempNodes.Count)
                                    {
                                        Quaneno.Action.Core.INode tempNode = tempNodes[i + 1];
                                        if (node.Type == Quaneno.Action.Core.NodeType.General && tempNode.Type == Quaneno.Action.Core.NodeType.General)
                                        {
                                            //add
                                            double value = node.Level + (selectedRange.End - node.Time) * (tempNode.Level - node.Level) / (tempNode.Time - node.Time);
                                            value = AlignToLegalLevel(value, 1);
                                            Quaneno.Action.Core.INode addNode = new Quaneno.Action.Core.GeneralNode(selectedRange.End, value, Quaneno.Action.Core.NodeType.General);
                                            int index = i + 1;
                                            tempNodes.RemoveRange(index, tempNodes.Count - index);
                                            tempNodes.Add(addNode);
                                            break;
                                        }
                                        else
                                        {
                                            int prevRegularNodeIndex = -1;
                                            int nextRegularNodeIndex = -1;
                                            if (node.Type == Quaneno.Action.Core.NodeType.General)
                                            {
                                                prevRegularNodeIndex = i;
                                                for (int j = prevRegularNodeIndex + 1; j < tempNodes.Count; j++)
                                                {
                                                    if (tempNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == tempNodes.Count - 1)
                                                    {
                                                        nextRegularNodeIndex = j;
                                                        break;
                                                    }
                                                }
                                            }
                                            else if (tempNode.Type == Quaneno.Action.Core.NodeType.General)
                                            {
                                                nextRegularNodeIndex = i + 1;
                                                for (int j = nextRegularNodeIndex - 1; j >= 0; j--)
                                                {
                                                    if (tempNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                                    {
                                                        prevRegularNodeIndex = j;
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                for (int j = i + 1; j < tempNodes.Count; j++)
                                                {
                                                    if (tempNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == tempNodes.Count - 1)
                                                    {
                                                        nextRegularNodeIndex = j;
                                                        break;
                                                    }
                                                }
                                                for (int j = i; j >= 0; j--)
                                                {
                                                    if (tempNodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                                    {
                                                        prevRegularNodeIndex = j;
                                                        break;
                                                    }
                                                }
                                            }
                                            List<Quaneno.Action.Core.IDot> subDots = new List<Quaneno.Action.Core.IDot>();
                                            for (int j = prevRegularNodeIndex; j <= nextRegularNodeIndex; j++)
                                            {
                                                Quaneno.Action.Core.IDot dot = new Quaneno.Action.Core.Dot(tempNodes[j].Time, tempNodes[j].Level);
                                                subDots.Add(dot);
                                            }
                                            Quaneno.Action.Core.PathCurve subPath = new Quaneno.Action.Core.PathCurve(subDots);
                                            double value = subPath.GetOrdinate(selectedRange.End);
                                            value = AlignToLegalLevel(value, 1);

                                            //new
                                            Quaneno.Action.Core.INode addNode = new Quaneno.Action.Core.GeneralNode(selectedRange.End, value, Quaneno.Action.Core.NodeType.General);

                                            subDots.Clear();

                                            int index = i + 1;
                                            tempNodes.RemoveRange(index, tempNodes.Count - index);
                                            tempNodes.Add(addNode);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // An interpolated start node is added in front of the clip unless the clip's
                    // first node is identical to it. With no such node, startIndex++ keeps the
                    // existing node at Start. The end edge follows the same rule.
                    if (addStartNode != null)
                    {
                        if (tempNodes.Count >= 2)
                        {
                            if (addStartNode.Time != tempNodes[0].Time || addStartNode.Level != tempNodes[0].Level)
                            {
                                tempNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
                            }
                        }
                        else
                        {
                            tempNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
                        }
                    }
                    else
                    {
                        startIndex++;
                    }
                    if (addEndNode != null)
                    {
                        if (tempNodes.Count >= 2)
                        {
                            if (addEndNode.Time != tempNodes[tempNodes.Count - 1].Time || addEndNode.Level != tempNodes[tempNodes.Count - 1].Level)
                            {
                                tempNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
                            }
                        }
                        else
                        {
                            tempNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
                        }
                    }
                    else
                    {
                        endIndex--;
                    }

                    if (startIndex <= endIndex)
                    {
                        nodes.RemoveRange(startIndex, endIndex - startIndex + 1);
                    }

                    for (int i = tempNodes.Count - 1; i >= 0; i--)
                    {
                        Quaneno.Action.Core.INode node = tempNodes[i];
                        nodes.Insert(startIndex, new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type));
                    }

                    OptimizeNodes(nodes);
                    tempNodes.Clear();

                    newNodeData.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(selectedRange.Start, selectedRange.End);
                    foreach (Quaneno.Action.Core.INode node in nodes)
                    {
                        Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                        newNodeData.Nodes.Add(newNode);
                    }
                    break;
                // Insert mode keeps the whole clip and moves everything after the selection by
                // pasteTime2, which is the clip length minus selectedRange.Offset. Example: a
                // 200-long clip pasted into 100..150 with Offset 50 moves later nodes 150 to the
                // right and places the clip at 100..300.
                case EditSectionType.Insert:
                    List<Quaneno.Action.Core.INode> tempNodes2 = new List<Quaneno.Action.Core.INode>();
                    double pasteNodesStartTime2 = pasteNodes[0].Time;
                    foreach (Quaneno.Action.Core.INode node in pasteNodes)
                    {
                        Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time - pasteNodesStartTime2 + selectedRange.Start, node.Level, node.Type);
                        tempNodes2.Add(newNode);
                    }
                    if (addStartNode != null)
                    {
                        if (tempNodes2.Count >= 2)
                        {
                            if (addStartNode.Time != tempNodes2[0].Time || addStartNode.Level != tempNodes2[0].Level)
                            {
                                tempNodes2.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
                            }
                        }
                        else
                        {
                            tempNodes2.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
                        }
                    }
                    else
                    {
                        startIndex++;
                    }
                    Quaneno.Action.Core.INode pasteStartNode2 = pasteNodes[0];
                    Quaneno.Action.Core.INode pasteEndNode2 = pasteNodes[pasteNodes.Count - 1];
                    double pasteTime2 = pasteEndNode2.Time - pasteStartNode2.Time - selectedRange.Offset;
                    if (addEndNode != null)
                    {
                        if (tempNodes2.Count >= 2)
                        {
                            if (addEndNode.Time != tempNodes2[tempNodes2.Count - 1].Time || addEndNode.Level != tempNodes2[tempNodes2.Count - 1].Level)
                            {
                                // The interpolated end node is moved by the same pasteTime2, so it
                                // follows the clip at its old level.
                                tempNodes2.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time + pasteTime2, addEndNode.Level, addEndNode.Type));
                            }
                        }
                        else
                        {
                            tempNodes2.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time + pasteTime2, addEndNode.Level, addEndNode.Type));
                        }
                    }
                    else
                    {
                        endIndex--;
                    }
                    if (startIndex <= endIndex)
                    {
                        nodes.RemoveRange(startIndex, endIndex - startIndex + 1);
                    }
                    // Only nodes from startIndex onward move; after the removal these are the ones
                    // from End onward. A clip exactly as long as Offset moves nothing.
                    if (pasteTime2 != 0)
                    {
                        for (int i = startIndex; i < nodes.Count; i++)
                        {
                            nodes[i].Time += pasteTime2;
                        }
                    }
                    for (int i = tempNodes2.Count - 1; i >= 0; i--)
                    {
                        Quaneno.Action.Core.INode node = tempNodes2[i];
                        nodes.Insert(startIndex, new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type));
                    }

                    OptimizeNodes(nodes);

                    // The new selection spans the pasted clip when the clip has two or more nodes;
                    // otherwise SelectedRange is not set.
                    if (tempNodes2.Count >= 2)
                    {
                        double startTime = tempNodes2[0].Time;
                        double endTime = tempNodes2[tempNodes2.Count - 1].Time;
                        newNodeData.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(startTime, endTime);
                    }

                    foreach (Quaneno.Action.Core.INode node in nodes)
                    {
                        Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                        newNodeData.Nodes.Add(newNode);
                    }
                    tempNodes2.Clear();
                    break;
            }
            return newNodeData;
        }

        /// <summary>
        /// Inserts pasteNodes at the cursor time offset without a selection, pushing later nodes
        /// right by the clip length. There are three cases: offset on the first node, offset on the
        /// last node, or anywhere else. Both nodes and pasteNodes must be non-empty. oldNodeData
        /// keeps the pre-edit list and the cursor.
        /// </summary>
        public static NodeData Paste2(List<Quaneno.Action.Core.INode> nodes, double offset, List<Quaneno.Action.Core.INode> pasteNodes, out NodeData oldNodeData)
        {
            oldNodeData = new NodeData();
            oldNodeData.Cursor = offset;
            foreach (Quaneno.Action.Core.INode node in nodes)
            {
                Quaneno.Action.Core.INode oldNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                oldNodeData.Nodes.Add(oldNode);
            }

            NodeData newNodeData = new NodeData();

            Quaneno.Action.Core.INode startNode = nodes[0];
            Quaneno.Action.Core.INode endNode = nodes[nodes.Count - 1];
            if (offset == startNode.Time)
            {
                // At the first node, the clip is rebased to start at time 0, every existing node
                // moves right by the clip length, and the clip goes in front.
                double pasteNodesStartTime = pasteNodes[0].Time;
                List<Quaneno.Action.Core.INode> tempNodes = new List<Quaneno.Action.Core.INode>();
                foreach (Quaneno.Action.Core.INode node in pasteNodes)
                {
                    Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time - pasteNodesStartTime, node.Level, node.Type);
                    tempNodes.Add(newNode);
                }
                Quaneno.Action.Core.INode pasteStartNode = pasteNodes[0];
                Quaneno.Action.Core.INode pasteEndNode = pasteNodes[pasteNodes.Count - 1];
                double pasteTime = pasteEndNode.Time - pasteStartNode.Time;

                foreach (Quaneno.Action.Core.INode node in nodes)
                {
                    node.Time = node.Time + pasteTime;
                }

                for (int i = tempNodes.Count - 1; i >= 0; i--)
                {
                    Quaneno.Action.Core.INode node = tempNodes[i];
                    nodes.Insert(0, new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type));
                }

                OptimizeNodes(nodes);

                if (tempNodes.Count >= 2)
                {
                    double startTime = tempNodes[0].Time;
                    double endTime = tempNodes[tempNodes.Count - 1].Time;
                    newNodeData.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(startTime, endTime);
                }

                foreach (Quaneno.Action.Core.INode node in nodes)
                {
                    Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                    newNodeData.Nodes.Add(newNode);
                }
                tempNodes.Clear();
            }
            else if (offset == endNode.Time)
            {
                // At the last node, the clip is rebased to start there and appended. Its first
                // node shares the last node's time, giving either a vertical step or a duplicate
                // that OptimizeNodes removes.
                double pasteNodesStartTime = pasteNodes[0].Time;
                List<Quaneno.Action.Core.INode> tempNodes = new List<Quaneno.Action.Core.INode>();
                foreach (Quaneno.Action.Core.INode node in pasteNodes)
                {
                    Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time - pasteNodesStartTime + endNode.Time, node.Level, node.Type);
                    tempNodes.Add(newNode);
                }

                foreach (Quaneno.Action.Core.INode node in tempNodes) 
                {
                    nodes.Add(new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type));
                }

                OptimizeNodes(nodes);

                if (tempNodes.Count >= 2)
                {
                    double startTime = tempNodes[0].Time;
                    double endTime = tempNodes[tempNodes.Count - 1].Time;
                    newNodeData.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(startTime, endTime);
                }

                foreach (Quaneno.Action.Core.INode node in nodes)
                {
                    Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time, node.Level, node.Type);
                    newNodeData.Nodes.Add(newNode);
                }
                tempNodes.Clear();
            }
            else
            {
                Quaneno.Action.Core.INode pasteStartNode = pasteNodes[0];
                Quaneno.Action.Core.INode pasteEndNode = pasteNodes[pasteNodes.Count - 1];
                double pasteTime = pasteEndNode.Time - pasteStartNode.Time;
                // pasteTime2 here is the clip's own start time, used to rebase the clip onto
                // offset.
                double pasteTime2 = pasteNodes[0].Time;
                List<Quaneno.Action.Core.INode> tempNodes = new List<Quaneno.Action.Core.INode>();
                foreach (Quaneno.Action.Core.INode node in pasteNodes)
                {
                    Quaneno.Action.Core.INode newNode = new Quaneno.Action.Core.GeneralNode(node.Time - pasteTime2 + offset, node.Level, node.Type);
                    tempNodes.Add(newNode);
                }
                // Otherwise, the first node at or after offset decides the insertion index. If
                // offset lies past every node, nothing matches, nodes are left unchanged, and the
                // returned NodeData has no nodes.
                for (int i = 0; i < nodes.Count; i++)
                {
                    Quaneno.Action.Core.INode node = nodes[i];
                    if (node.Time >= offset)
                    {
                        Quaneno.Action.Core.INode addStartNode = null;
                        Quaneno.Action.Core.INode addEndNode = null;
                        int index = -1;
                        if (node.Time == offset)
                        {
                            // With the cursor exactly on a node, the clip goes after that node.
                            // When a later node follows at a larger time, a copy of the node at
                            // offset + pasteTime continues the old level after the clip.
                            index = i + 1;
                            if (i + 1 < nodes.Count)
                            {
                                Quaneno.Action.Core.INode tempNode = nodes[i + 1];
                                if (node.Time < tempNode.Time)
                                {
                                    addEndNode = new Quaneno.Action.Core.GeneralNode(node.Time + pasteTime, node.Level, node.Type);
                                }
                            }
                        }
                        else
                        {
                            // With the cursor between nodes, the level at offset is interpolated
                            // and placed both before the clip (at offset) and after it (at offset
                            // + pasteTime), so the old curve resumes where it left off. Example:
                            // General (0, 0) and (100, 100), offset 40, clip 60 long. This gives
                            // (40, 40) before the clip and (100, 40) after it, and the old (100,
                            // 100) moves to 160. Before the first node, i is 0 and no edge nodes
                            // are made.
                            index = i;
                            if (i - 1 >= 0)
                            {
                                Quaneno.Action.Core.INode tempNode = nodes[i - 1];
                                if (tempNode.Type == Quaneno.Action.Core.NodeType.General && node.Type == Quaneno.Action.Core.NodeType.General)
                                {
                                    //add
                                    double value = tempNode.Level + (offset - tempNode.Time) * (node.Level - tempNode.Level) / (node.Time - tempNode.Time);
                                    value = AlignToLegalLevel(value, 1);
                                    addStartNode = new Quaneno.Action.Core.GeneralNode(offset, value, Quaneno.Action.Core.NodeType.General);
                                    addEndNode = new Quaneno.Action.Core.GeneralNode(offset + pasteTime, value, Quaneno.Action.Core.NodeType.General);
                                }
                                else
                                {
                                    int prevRegularNodeIndex = -1;
                                    int nextRegularNodeIndex = -1;
                                    if (tempNode.Type == Quaneno.Action.Core.NodeType.General)
                                    {
                                        prevRegularNodeIndex = i - 1;
                                        for (int j = prevRegularNodeIndex + 1; j < nodes.Count; j++)
                                        {
                                            if (nodes[j].Type == Quaneno.Action.Core.NodeType.General || j == nodes.Count - 1)
                                            {
                                                nextRegularNodeIndex = j;
                                                break;
                                            }
                                        }
                                    }
                                    else if (node.Type == Quaneno.Action.Core.NodeType.General)
                                    {
                                        nextRegularNodeIndex = i;
                                        for (int j = nextRegularNodeIndex - 1; j >= 0; j--)
                                        {
                                            if (nodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                            {
                                                prevRegularNodeIndex = j;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        for (int j = i; j < nodes.Count; j++)
                                        {
                                            if (nodes[j].Type == Quaneno.Action.Core.NodeType.General || j == nodes.Count - 1)
                                            {
                                                nextRegularNodeIndex = j;
                                                break;
                                            }
                                        }
                                        for (int j = i - 1; j >= 0; j--)
                                        {
                                            if (nodes[j].Type == Quaneno.Action.Core.NodeType.General || j == 0)
                                            {
                                                prevRegularNodeIndex = j;
                                                break;
                                            }
                                        }
                                    }
                                    List<Quaneno.Action.Core.IDot> subDots = new List<Quaneno.Action.Core.IDot>();
                                    for (int j = prevRegularNodeIndex; j <= nextRegularNodeIndex; j++)
                                    {
                                        Quaneno.Action.Core.IDot dot = new Quaneno.Action.Core.Dot(nodes[j].Time, nodes[j].Level);
                                        subDots.Add(dot);
                                    }
                                    Quaneno.Action.Core.PathCurve subPath = new Quaneno.Action.Core.PathCurve(subDots);
                                    double value = subPath.GetOrdinate(offset);
                                    value = AlignToLegalLevel(value, 1);

                                    //add new
                                    addStartNode = new Quaneno.Action.Core.GeneralNode(offset, value, Quaneno.Action.Core.NodeType.General);
                                    addEndNode = new Quaneno.Action.Core.GeneralNode(offset + pasteTime, value, Quaneno.Action.Core.NodeType.General);

                                    subDots.Clear();
                                }
                            }
                        }
                        if (addStartNode != null)
                        {
                            if (tempNodes.Count >= 2)
                            {
                                if (addStartNode.Time != tempNodes[0].Time || addStartNode.Level != tempNodes[0].Level)
                                {
                                    tempNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
                                }
                            }
                            else
                            {
                                tempNodes.Insert(0, new Quaneno.Action.Core.GeneralNode(addStartNode.Time, addStartNode.Level, addStartNode.Type));
                            }
                        }
                        if (addEndNode != null)
                        {
                            if (tempNodes.Count >= 2)
                            {
                                if (addEndNode.Time != tempNodes[tempNodes.Count - 1].Time || addEndNode.Level != tempNodes[tempNodes.Count - 1].Level)
                                {
                                    tempNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
                                }
                            }
                            else
                            {
                                tempNodes.Add(new Quaneno.Action.Core.GeneralNode(addEndNode.Time, addEndNode.Level, addEndNode.Type));
                            }
                        }

                        // Nodes from index onward move right by the clip length before the clip is
                        // inserted at index, so the clip fills the gap.
                        for (int j = index; j < nodes.Count; j++)
                        {
                            nodes[j].Time += pasteTime;
                        }

                        for (int j = tempNodes.Count - 1; j >= 0; j--)
                        {
                            Quaneno.Action.Core.INode newNode = tempNodes[j];
                            nodes.Insert(index, new Quaneno.Action.Core.GeneralNode(newNode.Time, newNode.Level, newNode.Type));
                        }

                        OptimizeNodes(nodes);

                        if (tempNodes.Count >= 2)
                        {
                            double start = tempNodes[0].Time;
                            double end = tempNodes[tempNodes.Count - 1].Time;
                            newNodeData.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(start, end);
                        }

                        foreach (Quaneno.Action.Core.INode newNode in nodes)
                        {
                            Quaneno.Action.Core.INode node2 = new Quaneno.Action.Core.GeneralNode(newNode.Time, newNode.Level, newNode.Type);
                            newNodeData.Nodes.Add(node2);
                        }
                        tempNodes.Clear();
                        // Only the first node at or after offset is handled.
                        break;
                    }
                }
            }
            return newNodeData;
        }

        #endregion

        #region 游标定位
        //采用尽量贴近的方式从两端开始居中吸

        public static double SnapToMarker(double offset, int validPixel, double valuePerPixel, List<Quaneno.Action.Core.IMark> marks)
        {
            // Snaps offset to the first mark in list order whose window contains it. The window
            // reaches validPixel pixels before the mark and validPixel + 1 pixels after it,
            // converted to value units through valuePerPixel. If no window contains offset, it is
            // returned unchanged. Example: validPixel 3, valuePerPixel 10 and a mark at 500 give
            // the window 470..540, so 535 snaps to 500. The first match wins even when a later
            // mark is closer.
            double calculateOffset = 0;
            if (marks.Count > 0)
            {
                bool nodeFlag = false;
                foreach (Quaneno.Action.Core.IMark pMark in marks)
                {
                    double testMin = pMark.Offset - validPixel * valuePerPixel;
                    double testMax = pMark.Offset + (validPixel + 1) * valuePerPixel;
                    if ((testMin <= offset) && (offset <= testMax))
                    {
                        nodeFlag = true;
                        calculateOffset = pMark.Offset;
                        break;
                    }
                }
                if (nodeFlag == false)
                {
                    calculateOffset = offset;
                }
            }
            else
            {
                calculateOffset = offset;
            }

            return calculateOffset;
        }

        /// <summary>
        /// Snaps offset to a ruler tick when it lies within the same one-sided window of the tick
        /// below it, or failing that, the tick above. The lower tick comes from truncating offset /
        /// valuePerScale. Example: valuePerScale 100, validPixel 3 and valuePerPixel 2 give windows
        /// 194..208 around 200 and 294..308 around 300. So 205 becomes 200, 296 becomes 300, and
        /// 250 stays 250. An offset already on a tick is returned as is.
        /// </summary>
        public static double SnapToRulerScale(double offset, int validPixel, double valuePerScale, double valuePerPixel)
        {
            double calculateOffset = 0;
            if (offset % valuePerScale != 0)
            {
                calculateOffset = offset;
                double currentNodelevelscale = (int)(offset / valuePerScale) * valuePerScale;
                double currentNodelevelscale_add = currentNodelevelscale + valuePerScale;

                bool nodeFlag = false;

                double testMin = currentNodelevelscale - validPixel * valuePerPixel;
                double testMax = currentNodelevelscale + (validPixel + 1) * valuePerPixel;
                if ((testMin <= offset) && (offset <= testMax))
                {
                    nodeFlag = true;
                    calculateOffset = currentNodelevelscale;
                }

                if (nodeFlag == false)
                {
                    testMin = currentNodelevelscale_add - validPixel * valuePerPixel;
                    testMax = currentNodelevelscale_add + (validPixel + 1) * valuePerPixel;
                    if ((testMin <= offset) && (offset <= testMax))
                    {
                        calculateOffset = currentNodelevelscale_add;
                    }
                }
            }
            else
            {
                calculateOffset = offset;
            }
            return calculateOffset;
        }

        /// <summary>
        /// Snaps to node times the same way SnapToMarker snaps to marks, with the first node in
        /// list order winning. With fewer than two nodes, offset is returned unchanged.
        /// </summary>
        public static double SnapToTurningPoint(double offset, int validPixel, double valuePerPixel, List<Quaneno.Action.Core.INode> nodes)
        {
            double calculateOffset = 0;
            if (nodes.Count >= 2)
            {
                bool nodeFlag = false;
                foreach (Quaneno.Action.Core.INode pNode in nodes)
                {
                    double testMin = pNode.Time - validPixel * valuePerPixel;
                    double testMax = pNode.Time + (validPixel + 1) * valuePerPixel;
                    if ((testMin <= offset) && (offset <= testMax))
                    {
                        nodeFlag = true;
                        calculateOffset = pNode.Time;
                        break;
                    }
                }
                if (nodeFlag == false)
                {
                    calculateOffset = offset;
                }
            }
            else
            {
                calculateOffset = offset;
            }

            return calculateOffset;
        }
        #endregion
    }
}
