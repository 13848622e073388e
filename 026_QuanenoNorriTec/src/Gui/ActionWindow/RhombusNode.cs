/*
 * Draws a node as a rhombus reaching Radius to the left and right of Location and 1.5 times Radius
 * above and below it, and switches the editable brush to fuchsia in its constructor. Hit uses the
 * same square as the other nodes. Paint draws a filled fuchsia rhombus when the node is editable,
 * a lime circle under a fuchsia rhombus outline when it is editable and selected, and a grey
 * rhombus with a dark frame when it is read-only.
 */
using System.Drawing;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    internal class RhombusNode : DrawNode
    {
        RectangleF       hitRectangle;
        readonly Region  hitRegion = new Region();
        public int       Radius { get; set; }


        public RhombusNode()
        {
            Radius = 5;

            EditableNodeColor = new SolidBrush(Color.Fuchsia);
        }

        public override bool Hit(Point Pt)
        {
            // For Radius 5 the square spans roughly 4 to 5 pixels either side of the centre, while
            // the rhombus tips lie 7.5 above and below, so points near the tips fall outside it.
            hitRectangle = new RectangleF(Location.X - Radius + 1,
                                          Location.Y - Radius + 1,
                                          Radius*2 - 1,
                                          Radius*2 - 1);
            // Emptying first matters because a default-constructed Region is infinite.
            hitRegion.MakeEmpty();
            hitRegion.Union(hitRectangle);

            return hitRegion.IsVisible(Pt);
        }

        private Brush arrowColor = new SolidBrush(Color.Fuchsia);
        private readonly Pen readOnlyFrameColor = new Pen(SystemColors.ControlDark);
        private readonly Pen col= new Pen(Color.Fuchsia,2);
        public override void Paint(Graphics g)
        {
            
            if (IsEditable)
            {
                if (!IsSelected)
                {
                    // Vertices run bottom, left, top, right; with Radius 5 at (10,10) they are
                    // (10,17.5), (5,10), (10,2.5) and (15,10).
                    PointF[] rhombus = new PointF[4];
                    rhombus[0] = new PointF(Location.X, Location.Y + 1.5f*Radius);
                    rhombus[1] = new PointF(Location.X - Radius          , Location.Y);
                    rhombus[2] = new PointF(Location.X, Location.Y - 1.5f * Radius);
                    rhombus[3] = new PointF(Location.X + Radius          , Location.Y);

                    g.FillPolygon(EditableNodeColor, rhombus);
                }
                else
                {
                    // The circle is filled first, 8 by 8 from (6,6) for Radius 5 at (10,10), so
                    // the outline drawn afterwards lies over it.
                    g.FillEllipse(SelectedNodeColor,
                                  Location.X - Radius + 1,
                                  Location.Y - Radius + 1,
                                  Radius * 2 - 2,
                                  Radius * 2 - 2);
                    PointF[] rhombus = new PointF[4];
                    rhombus[0] = new PointF(Location.X, Location.Y + 1.5f * Radius);
                    rhombus[1] = new PointF(Location.X - Radius, Location.Y);
                    rhombus[2] = new PointF(Location.X, Location.Y - 1.5f * Radius);
                    rhombus[3] = new PointF(Location.X + Radius, Location.Y);
                    g.DrawPolygon(col, rhombus);
                }

             }
            else
            {
                PointF[] rhombus = new PointF[4];
                rhombus[0] = new PointF(Location.X, Location.Y + 1.5f * Radius);
                rhombus[1] = new PointF(Location.X - Radius, Location.Y);
                rhombus[2] = new PointF(Location.X, Location.Y - 1.5f * Radius);
                rhombus[3] = new PointF(Location.X + Radius, Location.Y);
                g.FillPolygon(ReadOnlyNodeColor, rhombus);
                g.DrawPolygon(readOnlyFrameColor, rhombus);
            }
        }

    }
}
