/*
 * Renders a preview bitmap of a section's channel waveforms: a rounded background, a border line
 * near the top and bottom, and one row per drawn channel plotting its nodes as a polyline of level
 * against time. Colours and bitmap size come from the graphic property object passed in. The row
 * count is the chip's IO count capped at seven, then lowered to the section's channel count.
 * Disabled channels are skipped, so each row takes the next enabled channel in order.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent.RulerComponent.Scale;

namespace Quaneno.NorriTec.Services.ActionWave
{
    public class ActionWaveEventArgs : EventArgs
    {
        public HorizontalScale HScale { get; set; }
        public VerticalScale VScale { get; set; }
    }

    /// <summary>
    /// Action Wave Graphic Property define
    /// </summary>
    public class ActionWaveGraphicProperty
    {
        public int MarginRatio { get; set; } = 1;
        public SizeF GraphicSize { get; set; }
        public Pen DrawLineColor { get; set; }
        public Brush BackgroundColor { get; set; }
        public Pen BorderColor { get; set; }
        public PointF ScaleMaxValue { get; set; }

        /// <summary>
        /// Sets a blue wave pen, a white background brush and a control-dark border pen; callers
        /// can replace any of them through the setters.
        /// </summary>
        public ActionWaveGraphicProperty(SizeF GraphicSize)
        {
            DrawLineColor = new Pen(Color.Blue);
            BackgroundColor = new SolidBrush(Color.White);
            BorderColor = new Pen(SystemColors.ControlDark);
            this.GraphicSize = GraphicSize;
        }
    }

    /// <summary>
    /// draw a section motion with specified graphic property
    /// </summary>
    public static class ActionWaveService
    {
        private static double pixelsPerHScaleValue = 0d;
        private static double pixelsPerVScaleValue = 0d;
        private static float previewActionBitmapMargin = 0f;
        private static int i;
        private static int j;
        private static PointF drawStartPosition = new PointF();
        private static readonly float arcRadius;

        static ActionWaveService()
        {
            // Corner radius in pixels; it also insets the wave area and border lines from the left
            // and right edges, so wave x runs from 10 to Width - 10.
            arcRadius = 10;
        }

        public static Bitmap GetPreviewSectionBitmap(ActionWaveGraphicProperty GraphicProperties, ISection SectionData)
        {
            Graphics graphic = null;
            Bitmap SectionPreview = null;
            SectionPreview = new Bitmap((int)GraphicProperties.GraphicSize.Width, (int)GraphicProperties.GraphicSize.Height);
            graphic = Graphics.FromImage(SectionPreview);
            // Six-pixel top and bottom margin, so the top border sits at y = 5 and the bottom one
            // at Height - 6.
            float fMargin = 1 * 6;
            float ChannelNumber = Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Io.TotalNumber > 7 ? 7 : Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Io.TotalNumber;
            int next_i = 0;
            // Each row gets an equal share of the height left after both margins and a 3-pixel gap
            // per row: with Height 200 and 7 rows, (200 - 12 - 21) / 7 ≈ 23.86. It uses the count
            // before that count is lowered to the section's channel count below.
            double dSectionHeght = (GraphicProperties.GraphicSize.Height - (fMargin * 2) - (ChannelNumber * 3)) / (double)ChannelNumber;
            double dSectionWidth = 0;
            // Pixels per level unit: levels 0 to 100 span one row height, with 100 at the row top.
            double dHight = (dSectionHeght / 100);
            double dPreview = 0;
            drawStartPosition = new PointF(arcRadius, arcRadius);
            //draw background
            graphic.FillRectangle(GraphicProperties.BackgroundColor, drawStartPosition.X, 0, GraphicProperties.GraphicSize.Width - 2 * arcRadius, GraphicProperties.GraphicSize.Height);
            // Two overlapping rectangles, one inset horizontally and one vertically by the radius,
            // leave only the four corners unfilled; the quarter-circle pies below round them off.
            graphic.FillRectangle(GraphicProperties.BackgroundColor, 0, drawStartPosition.Y, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height - 2 * arcRadius);
            //angle
            graphic.FillPie(GraphicProperties.BackgroundColor, 0, 0, 2 * arcRadius, 2 * arcRadius, 180, 90);
            graphic.FillPie(GraphicProperties.BackgroundColor, 0, 0 + GraphicProperties.GraphicSize.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius, 90, 90);
            graphic.FillPie(GraphicProperties.BackgroundColor, 0 + GraphicProperties.GraphicSize.Width - 2 * arcRadius, 0, 2 * arcRadius, 2 * arcRadius, 270, 90);
            graphic.FillPie(GraphicProperties.BackgroundColor, 0 + GraphicProperties.GraphicSize.Width - 2 * arcRadius, 0 + GraphicProperties.GraphicSize.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius, 0, 90);

            // When SectionData is null, the row count check is skipped and the loop below draws
            // no rows.
            if (SectionData != null)
            {
                if (SectionData.Channels.Count < ChannelNumber)
                {
                    ChannelNumber = SectionData.Channels.Count;
                }
            }

            graphic.DrawLine(GraphicProperties.BorderColor, 0 + arcRadius, 0 + fMargin - 1, 0 + GraphicProperties.GraphicSize.Width - arcRadius, 0 + fMargin - 1);
            graphic.DrawLine(GraphicProperties.BorderColor, 0 + arcRadius, 0 + GraphicProperties.GraphicSize.Height - fMargin, 0 + GraphicProperties.GraphicSize.Width - arcRadius, 0 + GraphicProperties.GraphicSize.Height - fMargin);

            for (i = 0; SectionData != null && i < ChannelNumber; i++)
            {
                dPreview = fMargin + (i * (dSectionHeght + 3));

                // Scanning starts after the channel drawn on the previous row and stops at the
                // first enabled one. If none remain, the row keeps its separator lines but gets no
                // wave.
                for (j = next_i; j < SectionData.Channels.Count; j++)
                {
                    if (SectionData.Channels[j].Enable == true)
                    {
                        // Time is scaled so the last node of the drawn channel reaches the right
                        // inner edge. A channel with no nodes or a last time of zero gets no scale.
                        double dLastTime = SectionData.Channels[j].Nodes.Count > 0 ? SectionData.Channels[j].Nodes[(int)SectionData.Channels[j].Nodes.Count - 1].Time : 0;
                        // With Width 300 and a last time of 140, the scale is 280 / 140 = 2 pixels
                        // per time unit, so a node at time 70 lands at x = 10 + 140 = 150.
                        dSectionWidth = dLastTime > 0 ? (GraphicProperties.GraphicSize.Width - (2 * arcRadius)) / dLastTime : 0;
                        // Each segment joins node x to node x + 1, so a channel with one node
                        // draws nothing. Level 25 gives y = row top + 75 × level scale, three
                        // quarters of the way down the row.
                        for (int x = 0; x < SectionData.Channels[j].Nodes.Count - 1; x++)
                        {
                            graphic.DrawLine(GraphicProperties.DrawLineColor, (float)(0 + arcRadius + (SectionData.Channels[j].Nodes[x].Time * dSectionWidth)), (float)(0 + dPreview + ((100 - SectionData.Channels[j].Nodes[x].Level) * dHight)), (float)(0 + arcRadius + (SectionData.Channels[j].Nodes[x + 1].Time * dSectionWidth)), (float)(0 + dPreview + ((100 - SectionData.Channels[j].Nodes[x + 1].Level) * dHight)));
                        }

                        next_i = j + 1;
                        break;
                    }
                }


                // Two separator lines close each row, one 2 pixels above the start of the next
                // row's slot and one at it.
                graphic.DrawLine(GraphicProperties.BorderColor, 0 + arcRadius, (float)(0 + fMargin + ((i + 1) * (dSectionHeght + 3)) - 2), 0 + GraphicProperties.GraphicSize.Width - arcRadius, (float)(0 + fMargin + ((i + 1) * (dSectionHeght + 3)) - 2));
                graphic.DrawLine(GraphicProperties.BorderColor, 0 + arcRadius, (float)(0 + fMargin + ((i + 1) * (dSectionHeght + 3))), 0 + GraphicProperties.GraphicSize.Width - arcRadius, (float)(0 + fMargin + ((i + 1) * (dSectionHeght + 3))));
            }
            return SectionPreview;
        }
    }
}
