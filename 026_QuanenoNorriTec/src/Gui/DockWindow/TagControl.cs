/*
 * Draws a strip along one edge of the dock area with a tag for each available, not yet displayed
 * content whose InitialDock matches that edge. When the mouse rests on a tag, it opens the shared
 * Flicker panel. Painting stores each tag's TagRectangle in the shared DockContents list, and the
 * mouse test reads those rectangles, so hit testing follows the last paint. A strip with no tags
 * shrinks to 1 pixel thick.
 */
namespace Quaneno.NorriTec.Gui.DockWindow
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    public class TagControl : UserControl
    {
        public TagControl(DockStyle dock)
        {
            base.BackColor = Color.FromArgb(0xe5, 0xe5, 0xd7);
            base.Dock = dock;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Moves focus into the panel through the button named FocusButton, which Flicker's
            // constructor adds.
            DockContainer.flicker.Controls["FocusButton"].Focus();
        }

        /// <summary>
        /// Each mouse move blocks the thread for 400 ms, then tests the current cursor position,
        /// not the event's, against this edge's tags. Nothing happens if the cursor is off every
        /// tag or on the tag whose content the panel already shows.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Thread.Sleep(400);
            bool overTag = false;
            for (int i = 0; i < DockContainer.DockContents.Count; i++)
            {
                if (DockContainer.DockContents[i].TagRectangle.Contains(base.PointToClient(Control.MousePosition)) && (DockContainer.DockContents[i].InitialDock == base.Dock))
                {
                    overTag = true;
                    if (Flicker.content.ID == DockContainer.DockContents[i].ID)
                    {
                        return;
                    }
                }
            }
            if (overTag)
            {
                // Opens the panel for each matching tag and focuses it, so a later focus loss
                // starts Flicker's hide timer.
                for (int j = 0; j < DockContainer.DockContents.Count; j++)
                {
                    if ((DockContainer.DockContents[j].InitialDock == base.Dock) && DockContainer.DockContents[j].TagRectangle.Contains(base.PointToClient(Control.MousePosition)))
                    {
                        DockContainer.flicker.SetFlicker(DockContainer.DockContents[j]);
                        DockContainer.flicker.Controls["FocusButton"].Focus();
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Only the four edges draw tags; a strip docked Fill or None paints no tags.
            switch (base.Dock)
            {
                case DockStyle.Bottom:
                    this.TagHorizontal(e, DockStyle.Bottom);
                    break;

                case DockStyle.Left:
                    this.TagVertical(e, DockStyle.Left);
                    break;

                case DockStyle.Right:
                    this.TagVertical(e, DockStyle.Right);
                    break;

                case DockStyle.Top:
                    this.TagHorizontal(e, DockStyle.Top);
                    break;
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Lays tags left to right, each defaultLenght wide with a 2-pixel gap. Tag n starts at n ×
        /// (defaultLenght + 2), so with defaultLenght 100 the third tag starts at x 204. Text
        /// starts 30 pixels in when a 24×24 image is drawn, else 2.
        /// </summary>
        public void TagHorizontal(PaintEventArgs e, DockStyle dock)
        {
            int tagCount = 0;
            for (int i = 0; i < DockContainer.DockContents.Count; i++)
            {
                if (((DockContainer.DockContents[i].InitialDock == dock) && !DockContainer.DockContents[i].Displayed) && DockContainer.DockContents[i].Availability)
                {
                    Rectangle rectangle = new Rectangle((tagCount * DockContainer.defaultLenght) + (tagCount * 2), 2, DockContainer.defaultLenght, DockContainer.defaultWidth - 4);
                    DockContainer.DockContents[i].TagRectangle = rectangle;
                    e.Graphics.DrawRectangle(new Pen(Color.FromArgb(0xac, 0xa8, 0x99)), rectangle);
                    if (DockContainer.DockContents[i].Image != null)
                    {
                        e.Graphics.DrawImage(DockContainer.DockContents[i].Image, rectangle.X + 2, rectangle.Y + 2, 0x18, 0x18);
                        e.Graphics.DrawString(DockContainer.DockContents[i].Text, this.Font, new SolidBrush(Color.FromArgb(0x71, 0x6f, 100)), (float) (rectangle.X + 30), (float) ((DockContainer.defaultWidth / 2) - 7));
                    }
                    else
                    {
                        e.Graphics.DrawString(DockContainer.DockContents[i].Text, this.Font, new SolidBrush(Color.FromArgb(0x71, 0x6f, 100)), (float) (rectangle.X + 2), (float) ((DockContainer.defaultWidth / 2) - 7));
                    }
                    tagCount++;
                }
            }
            // Height is 1 with no tags, otherwise defaultWidth, so an empty strip takes almost no
            // space.
            if (tagCount == 0)
            {
                base.Height = 1;
            }
            else
            {
                base.Height = DockContainer.defaultWidth;
            }
        }

        /// <summary>
        /// Vertical counterpart: tags run downward from below the top strip, and text is drawn
        /// vertically.
        /// </summary>
        public void TagVertical(PaintEventArgs e, DockStyle dock)
        {
            int tagCount = 0;
            for (int i = 0; i < DockContainer.DockContents.Count; i++)
            {
                if (((DockContainer.DockContents[i].InitialDock == dock) && !DockContainer.DockContents[i].Displayed) && DockContainer.DockContents[i].Availability)
                {
                    // With a top strip 30 high and defaultLenght 100, the second tag (n = 1)
                    // starts at y 102 + 30 = 132.
                    Rectangle rectangle = new Rectangle(2, ((tagCount * DockContainer.defaultLenght) + (tagCount * 2)) + DockContainer.tagTop.Height, DockContainer.defaultWidth - 4, DockContainer.defaultLenght);
                    DockContainer.DockContents[i].TagRectangle = rectangle;
                    e.Graphics.DrawRectangle(new Pen(Color.FromArgb(0xac, 0xa8, 0x99)), rectangle);
                    if (DockContainer.DockContents[i].Image != null)
                    {
                        e.Graphics.DrawImage(DockContainer.DockContents[i].Image, rectangle.X + 2, rectangle.Y + 2, 0x18, 0x18);
                        e.Graphics.DrawString(DockContainer.DockContents[i].Text, this.Font, new SolidBrush(Color.FromArgb(0x71, 0x6f, 100)), (float) ((DockContainer.defaultWidth / 2) - 7), (float) (rectangle.Y + 30), new StringFormat(StringFormatFlags.DirectionVertical));
                    }
                    else
                    {
                        e.Graphics.DrawString(DockContainer.DockContents[i].Text, this.Font, new SolidBrush(Color.FromArgb(0x71, 0x6f, 100)), (float) ((DockContainer.defaultWidth / 2) - 7), (float) (rectangle.Y + 2), new StringFormat(StringFormatFlags.DirectionVertical));
                    }
                    tagCount++;
                }
            }
            // Width is 1 with no tags, otherwise defaultWidth.
            if (tagCount == 0)
            {
                base.Width = 1;
            }
            else
            {
                base.Width = DockContainer.defaultWidth;
            }
        }
    }
}
