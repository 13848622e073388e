/*
 * Draws a node as a 7-by-7 orange square centred on Location, framed in light green when selected.
 * It hit-tests a square one pixel larger on every side.
 */
namespace Quaneno.Action.Gui.GammaAdjustComponent
{
    using System.Drawing;

    [System.Serializable]
    public class SquareDrawNode : DrawNode
    {
        private readonly Brush backgroundBrush = new SolidBrush(Color.Orange);
        private readonly Pen marginPen = new Pen(Color.LightGreen, 2);

        /// <summary>
        /// Reused by every Contains call and emptied first, so earlier hit areas never carry over.
        /// </summary>
        private readonly Region myRegion = new Region();

        public SquareDrawNode()
        {
            this.size = new SizeF(7, 7);
        }

        public override void Paint()
        {
            if (this.Graphic != null)
            {
                if (this.Mode == NodeMode.Visible)
                {
                    this.graphic.FillRectangle(this.backgroundBrush, this.location.X - this.Size.Width / 2, this.location.Y - this.size.Height / 2, this.size.Width, this.size.Height);

                    // The outline starts one pixel outside the fill, and its 2-pixel pen straddles
                    // that edge.
                    if (this.isSelected)
                        this.graphic.DrawRectangle(this.marginPen, this.location.X - this.size.Width / 2 - 1, this.location.Y - this.size.Height / 2 - 1, this.size.Width + 2, this.size.Height + 2);
                }
            }
        }

        public override bool Contains(PointF Position)
        {
            myRegion.MakeEmpty();
            // The hit rectangle is centred on Location, covering the drawn square and its margin.
            myRegion.Union(new RectangleF(this.location.X - this.size.Width / 2 - 1, this.location.Y - this.size.Height / 2 - 1, this.size.Width + 2, this.size.Height + 2));

            // With the default size the test accepts points within 4.5 pixels of the centre on
            // each axis. For example, Location (50, 50) accepts (54, 46).
            return this.myRegion.IsVisible(Position);
        }
    }
}
