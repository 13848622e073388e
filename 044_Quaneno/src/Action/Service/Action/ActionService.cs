/*
 * Draws action curves either into a new Bitmap of GraphicSize or onto a Graphics the caller
 * supplies, with identical drawing in both forms. A node list is drawn as one polyline between two
 * margin border lines and scaled by ScaleMaxValue. A channel list is drawn as three stacked bands,
 * each scaled to levels 0 to 100 and to its own last node's time. The scale factors, margin and
 * loop counters live in static fields shared by all four methods, so calls must not overlap.
 */
using System.Collections.Generic;
using System.Drawing;
using Quaneno.Action.Core;

namespace Quaneno.Action.Service.Action
{
    static class ActionService
    {

        #region FormActionGraphicMaker

        /// <summary>
        /// Overwritten at the start of every node-list drawing, so they hold no meaning between
        /// calls; the channel methods use their own locals instead.
        /// </summary>
        private static float pixelsPerHScaleValue = 0.0f;
        private static float pixelsPerVScaleValue = 0.0f;
        private static float previewActionBitmapMargin = 0.0f;
        /// <summary>
        /// Class-level loop counters, reused by every method here.
        /// </summary>
        private static int i = 0, j = 0;

        /// <summary>
        /// Returns a new bitmap that the caller owns.
        /// </summary>
        public static Bitmap GetPreviewActionBitmap(ActionGraphicProperties GraphicProperties, List<INode> Nodes)
        {
            Graphics g = null;
            Bitmap bitmap = null;

            bitmap = new Bitmap(GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height);
            g = Graphics.FromImage(bitmap);

            // The 10.0f keeps the division in floating point; with integer division a ratio below
            // 10 would give a zero margin. Example: height 80, ratio 1 gives 8.
            previewActionBitmapMargin = (GraphicProperties.GraphicSize.Height * (GraphicProperties.MarginRatio / 10.0f));

            g.FillRectangle(GraphicProperties.BackgroundColor, 0, 0, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height);
            g.DrawLine(GraphicProperties.BorderColor, 0, previewActionBitmapMargin, GraphicProperties.GraphicSize.Width, previewActionBitmapMargin);
            g.DrawLine(GraphicProperties.BorderColor, 0, GraphicProperties.GraphicSize.Height - previewActionBitmapMargin - 1, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height - previewActionBitmapMargin - 1);
            // With fewer than two nodes there is no segment, so only the background and the two
            // border lines are drawn.
            if (Nodes.Count >= 2)
            {
                pixelsPerHScaleValue = GraphicProperties.GraphicSize.Width / GraphicProperties.ScaleMaxValue.X;
                // Only the band between the margins is used for levels. Example: height 80, margin
                // 8, Y max 100 gives 64 / 100 = 0.64 px per level.
                pixelsPerVScaleValue = (GraphicProperties.GraphicSize.Height - (2 * previewActionBitmapMargin)) / GraphicProperties.ScaleMaxValue.Y;
                for (i = 0; i < Nodes.Count - 1; i++)
                {
                    // The level is flipped because screen y grows downward. With the numbers
                    // above, Y max maps to 7 (one pixel above the top border at 8), level 0 maps
                    // to 7 + 64 = 71 (the bottom border at 80 - 8 - 1), and level 50 maps to 39.
                    g.DrawLine(GraphicProperties.DrawLineColor, (float)(Nodes[i].Time * pixelsPerHScaleValue), (float)(previewActionBitmapMargin - 1 + (GraphicProperties.ScaleMaxValue.Y - Nodes[i].Level) * pixelsPerVScaleValue), (float)(Nodes[i + 1].Time * pixelsPerHScaleValue), (float)(previewActionBitmapMargin - 1 + (GraphicProperties.ScaleMaxValue.Y - Nodes[i + 1].Level) * pixelsPerVScaleValue));
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Reads channels 0 to 2, so the list needs at least three entries, and each of these
        /// channels needs at least one node because its last node is read for the horizontal scale.
        /// </summary>
        public static Bitmap GetPreviewActionBitmap(ActionGraphicProperties GraphicProperties, List<IChannel> channels)
        {
            Graphics g = null;
            Bitmap bitmap = null;

            bitmap = new Bitmap(GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height);
            g = Graphics.FromImage(bitmap);

            float margin = 6;
            float middleSpace = 3;
            // Six pixels at top and bottom and three gaps of three pixels are removed before the
            // rest is split into three equal bands. Example: height 90 gives 90 - 12 - 9 = 69, so
            // each band is 23 px and a level unit is 0.23 px.
            float channelHeight = GraphicProperties.GraphicSize.Height - margin * 2 - middleSpace * 3;
            float singleChannelHeight = channelHeight / 3;
            double pixelsPerHScaleValue = 0;
            float pixelsPerVScaleValue = singleChannelHeight / 100;
            float lastHeight = 0;

            // 绘制背景
            g.FillRectangle(GraphicProperties.BackgroundColor, 0, 0, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height);
            g.DrawLine(GraphicProperties.BorderColor, 0, margin - 1, GraphicProperties.GraphicSize.Width, margin - 1);
            g.DrawLine(GraphicProperties.BorderColor, 0, GraphicProperties.GraphicSize.Height - margin, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height - margin);

            for (i = 0; i < 3; i++)
            {
                // Top of band i: with a 23 px band this is 6, 32 and 58.
                lastHeight = margin + (i * (singleChannelHeight + middleSpace));
                // Each channel is scaled on its own, so its last node always reaches the right
                // edge whatever its duration.
                pixelsPerHScaleValue = GraphicProperties.GraphicSize.Width / channels[i].Nodes[channels[i].Nodes.Count - 1].Time;
                for (j = 0; j < channels[i].Nodes.Count - 1; j++)
                {
                    // Level 100 sits on the band top and level 0 one band height below it.
                    g.DrawLine(GraphicProperties.DrawLineColor, (float)(channels[i].Nodes[j].Time * pixelsPerHScaleValue), (float)(lastHeight + ((100 - channels[i].Nodes[j].Level) * pixelsPerVScaleValue)), (float)(channels[i].Nodes[j + 1].Time * pixelsPerHScaleValue), (float)(lastHeight + ((100 - channels[i].Nodes[j + 1].Level) * pixelsPerVScaleValue)));
                }
                // Two separator lines two pixels apart follow each band. With a 90 px height they
                // fall at 30 and 32 after the first band, and at 82 and 84 after the last, where
                // 84 coincides with the bottom border.
                g.DrawLine(GraphicProperties.BorderColor, 0, margin + ((i + 1) * (singleChannelHeight + middleSpace)) - 2, GraphicProperties.GraphicSize.Width, margin + ((i + 1) * (singleChannelHeight + middleSpace)) - 2);
                g.DrawLine(GraphicProperties.BorderColor, 0, margin + ((i + 1) * (singleChannelHeight + middleSpace)), GraphicProperties.GraphicSize.Width, margin + ((i + 1) * (singleChannelHeight + middleSpace)));
            }

            return bitmap;
        }

        /// <summary>
        /// Draws the same picture as the bitmap version onto the given Graphics, starting at its
        /// origin and covering GraphicSize.
        /// </summary>
        public static void PaintPreviewActionGraphic(Graphics g, ActionGraphicProperties GraphicProperties, List<INode> Nodes)
        {
            previewActionBitmapMargin = (GraphicProperties.GraphicSize.Height * (GraphicProperties.MarginRatio / 10.0f));

            g.FillRectangle(GraphicProperties.BackgroundColor, 0, 0, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height);
            g.DrawLine(GraphicProperties.BorderColor, 0, previewActionBitmapMargin, GraphicProperties.GraphicSize.Width, previewActionBitmapMargin);
            g.DrawLine(GraphicProperties.BorderColor, 0, GraphicProperties.GraphicSize.Height - previewActionBitmapMargin - 1, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height - previewActionBitmapMargin - 1);
            if (Nodes.Count >= 2)
            {
                pixelsPerHScaleValue = GraphicProperties.GraphicSize.Width / GraphicProperties.ScaleMaxValue.X;
                pixelsPerVScaleValue = (GraphicProperties.GraphicSize.Height - (2 * previewActionBitmapMargin)) / GraphicProperties.ScaleMaxValue.Y;
                for (i = 0; i < Nodes.Count - 1; i++)
                {
                    g.DrawLine(GraphicProperties.DrawLineColor, (float)(Nodes[i].Time * pixelsPerHScaleValue), (float)(previewActionBitmapMargin - 1 + (GraphicProperties.ScaleMaxValue.Y - Nodes[i].Level) * pixelsPerVScaleValue), (float)(Nodes[i + 1].Time * pixelsPerHScaleValue), (float)(previewActionBitmapMargin - 1 + (GraphicProperties.ScaleMaxValue.Y - Nodes[i + 1].Level) * pixelsPerVScaleValue));
                }
            }
        }

        /// <summary>
        /// Draws the same three-band picture as the bitmap version onto the caller's Graphics, with
        /// the same need for three channels that each hold at least one node.
        /// </summary>
        public static void PaintPreviewActionGraphic(Graphics g, ActionGraphicProperties GraphicProperties, List<IChannel> channels)
        {
            float margin = 6;
            float middleSpace = 3;
            float channelHeight = GraphicProperties.GraphicSize.Height - margin * 2 - middleSpace * 3;
            float singleChannelHeight = channelHeight / 3;
            double pixelsPerHScaleValue = 0;
            float pixelsPerVScaleValue = singleChannelHeight / 100;
            float lastHeight = 0;

            // 绘制背景
            g.FillRectangle(GraphicProperties.BackgroundColor, 0, 0, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height);
            g.DrawLine(GraphicProperties.BorderColor, 0, margin - 1, GraphicProperties.GraphicSize.Width, margin - 1);
            g.DrawLine(GraphicProperties.BorderColor, 0, GraphicProperties.GraphicSize.Height - margin, GraphicProperties.GraphicSize.Width, GraphicProperties.GraphicSize.Height - margin);

            for (i = 0; i < 3; i++)
            {
                lastHeight = margin + (i * (singleChannelHeight + middleSpace));
                pixelsPerHScaleValue = GraphicProperties.GraphicSize.Width / channels[i].Nodes[channels[i].Nodes.Count - 1].Time;
                for (j = 0; j < channels[i].Nodes.Count - 1; j++)
                {
                    g.DrawLine(GraphicProperties.DrawLineColor, (float)(channels[i].Nodes[j].Time * pixelsPerHScaleValue), (float)(lastHeight + ((100 - channels[i].Nodes[j].Level) * pixelsPerVScaleValue)), (float)(channels[i].Nodes[j + 1].Time * pixelsPerHScaleValue), (float)(lastHeight + ((100 - channels[i].Nodes[j + 1].Level) * pixelsPerVScaleValue)));
                }
                g.DrawLine(GraphicProperties.BorderColor, 0, margin + ((i + 1) * (singleChannelHeight + middleSpace)) - 2, GraphicProperties.GraphicSize.Width, margin + ((i + 1) * (singleChannelHeight + middleSpace)) - 2);
                g.DrawLine(GraphicProperties.BorderColor, 0, margin + ((i + 1) * (singleChannelHeight + middleSpace)), GraphicProperties.GraphicSize.Width, margin + ((i + 1) * (singleChannelHeight + middleSpace)));
            }
        }
    #endregion
    }
}
