/*
 * Canvas that draws a percentage ruler of tick marks along its top edge, with bold labels under
 * the ticks. OnRender picks a density from the explicit Width: 480 or more gives 20 ticks labelled
 * every 10%, 160 up to 480 gives 10 ticks labelled every 20% or 30%, and below 160 gives one 50%
 * tick. Each tick is 1 pixel wide and reaches down a third of Height, and the labels start 2
 * pixels below it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Mp3Like.Component
{
    public class RulerLine : Canvas
    {

        public RulerLine()
        {
            // Text drawn by this element uses Display formatting, which fits glyphs to pixel
            // metrics instead of ideal layout.
            this.SetValue(TextOptions.TextFormattingModeProperty, TextFormattingMode.Display);
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // The explicit Width and Height are used, not the arranged size; if Width is unset
            // (NaN), every comparison below is false, so nothing is drawn.
            double width = Width;
            double height = Height;
            if (width <= 0 ||height <= 0)
            {
                return;
            }

            if (width >= 480)
            {
                Draw5Cm(dc, width, height);
            }
            else if (width < 480 && width >=160)
            {
                Draw10Cm(dc, width, height);
            }
            else if (width < 160)
            {
                Draw50Cm(dc, width, height);
            }
        }

        private void Draw5Cm(DrawingContext dc, double width, double height)
        {
            Pen p = new Pen(Brushes.Black, 1.0);
            p.Freeze();

            // Spacing between ticks; for a width of 600 that is 30 pixels, with 19 inner ticks at
            // 30, 60 … 570.
            double ticks = width / 20;
            double tickLineHeight = height / 3;

            for (int i = 1; i < 20; i++)
            {
                double x = ticks * i;
                Point p1 = new Point(x, 0);
                double pos = x;
                // Even ticks are full length and odd ones 2 pixels shorter, so the labelled ticks
                // stand out.
                Point p2 = new Point(pos, i % 2 == 0 ? tickLineHeight : tickLineHeight - 2);
                // A vertical guideline half a pixel past x snaps the 1-pixel line to whole device
                // pixels, which keeps it from blurring across two columns.
                dc.PushGuidelineSet(new GuidelineSet(null, new double[] { pos + 0.5, pos + 0.5 }));
                dc.DrawLine(p, p1, p2);
            }

            for (int i = 1; i <= 10; i++)
            {
                double value = Convert.ToDouble(i) / 10d;
                string textValue = string.Format("{0:0%}", value);

                FormattedText text = GetTextFormat(textValue);
                // Labels sit at every second tick, moved left by a third of their width; at width
                // 600 the 30% label is centred near x = 180.
                double textX = ticks * i * 2 - text.Width * 1d / 3;
                if (i == 10)
                {
                    // The 100% label is aligned to the right edge so it isn't cut off past the
                    // last tick.
                    textX = width - text.Width;
                }
                dc.DrawText(text, new Point(textX, tickLineHeight + 2));
            }
        }

        private void Draw10Cm(DrawingContext dc, double width, double height)
        {
            Pen p = new Pen(Brushes.Black, 1.0);
            p.Freeze();

            double ticks = width / 10;
            double tickLineHeight = height / 3;

            for (int i = 1; i < 10; i++)
            {
                double x = ticks * i;
                Point p1 = new Point(x, 0);
                double pos = x;
                Point p2 = new Point(pos, tickLineHeight);
                dc.PushGuidelineSet(new GuidelineSet(null, new double[] { pos + 0.5, pos + 0.5 }));
                dc.DrawLine(p, p1, p2);
            }

            // Above 28 pixels per tick (width over 280), labels go at 20% steps; otherwise at 30%,
            // 60% and 90%.
            if (ticks > 28)
            {
                for (int i = 2; i < 12; i += 2)
                {
                    double value = Convert.ToDouble(i) / 10d;
                    string textValue = string.Format("{0:0%}", value);
                    FormattedText text = GetTextFormat(textValue);
                    double textX = ticks * i - text.Width * 1d / 3;
                    // At widths from 280 up to 380 the 100% label is dropped; from 380 it is
                    // aligned to the right edge.
                    if(i==10 && ticks < 38)
                    {
                        continue;
                    }

                    if(i==10 && ticks >= 38)
                    {
                        textX = width - text.Width;
                    }
                    dc.DrawText(text, new Point(textX, tickLineHeight + 2));
                }
            }
            else if (ticks <= 28)
            {
                for (int i = 3; i < 12; i += 3)
                {
                    double value = Convert.ToDouble(i) / 10d;
                    string textValue = string.Format("{0:0%}", value);
                    FormattedText text = GetTextFormat(textValue);
                    double textX = ticks * i - text.Width * 1d / 3;
                    dc.DrawText(text, new Point(textX, tickLineHeight + 2));
                }
            }
        }

        /// <summary>
        /// A narrow ruler gets a single centre tick labelled 50%.
        /// </summary>
        private void Draw50Cm(DrawingContext dc, double width, double height)
        {
            Pen p = new Pen(Brushes.Black, 1.0);
            p.Freeze();

            double tickLineHeight = height / 3;
            double middle = width / 2;
            Point p1 = new Point(middle, 0);
            double pos = middle;
            Point p2 = new Point(pos, tickLineHeight);
            dc.PushGuidelineSet(new GuidelineSet(null, new double[] { pos + 0.5, pos + 0.5 }));
            dc.DrawLine(p, p1, p2);

            double value = 0.5;
            string textValue = string.Format("{0:0%}", value);
            FormattedText text = GetTextFormat(textValue);
            double textX = middle - text.Width * 1d / 3;
            dc.DrawText(text, new Point(textX, tickLineHeight + 2));
        }

        /// <summary>
        /// Every label is 12-point bold black Arial, shaped with en-US culture and left-to-right
        /// flow.
        /// </summary>
        private FormattedText GetTextFormat(string textValue)
        {
            FormattedText text = new FormattedText(
                textValue,
                CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight,
                new Typeface("Arial"),
                12.0,
                Brushes.Black);

            text.SetFontWeight(FontWeights.Bold);
            return text;
        }
    }
}
