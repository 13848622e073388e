/*
 * Draws a node as a small filled circle centred on Location and tests mouse points against it. Hit
 * rebuilds a square of side 2*Radius-1 around the centre on each call, so clicks are judged by
 * that square rather than by the circle. Paint chooses the fill and frame from IsEditable and
 * IsSelected, and adds an orange ring only when an editable node is selected.
 */
using System.Drawing;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    internal class CircularNode : DrawNode
    {
        RectangleF       hitRectangle;
        readonly Region  hitRegion = new Region();
        readonly Pen     selectedFrameColor;
        readonly Pen     readOnlyFrameColor;
        public int       Radius { get; set; }

        public CircularNode()
        {
            Radius             = 5;
            selectedFrameColor = new Pen(Color.Orange, 2);
            readOnlyFrameColor = new Pen(SystemColors.ControlDark);
        }

        public override bool Hit(Point Pt)
        {
            // With Radius 5 and Location (10,10) the square starts at (6,6) and is 9 by 9.
            hitRectangle = new RectangleF(Location.X - Radius + 1,
                                          Location.Y - Radius + 1,
                                          Radius * 2 - 1,
                                          Radius * 2 - 1);
            // A Region made with the parameterless constructor covers the whole plane, so it must
            // be emptied before the union or every point would hit.
            hitRegion.MakeEmpty();
            hitRegion.Union(hitRectangle);

            return hitRegion.IsVisible(Pt);
        }

        public override void Paint(Graphics g)
        {
            if (IsEditable)
            {
                if (!IsSelected)
                    g.FillEllipse(EditableNodeColor,
                                  Location.X - Radius + 1,
                                  Location.Y - Radius + 1,
                                  Radius*2 - 2,
                                  Radius*2 - 2);
                else
                {
                    g.FillEllipse(SelectedNodeColor,
                                  Location.X - Radius + 1,
                                  Location.Y - Radius + 1,
                                  Radius * 2 - 2,
                                  Radius * 2 - 2);
                    // The ring box starts 2 left and 2.5 above the fill box and is 4 larger,
                    // giving 12 by 12 from (4,3.5) for Radius 5 at (10,10), so it surrounds the 8
                    // by 8 fill.
                    g.DrawEllipse(selectedFrameColor,
                                  Location.X - Radius + 1 - 2,
                                  Location.Y - Radius + 1 - 2.5f,
                                  Radius * 2 - 2 + 4,
                                  Radius * 2 - 2 + 4);

                }
            }

            else
            {
                g.FillEllipse(ReadOnlyNodeColor,
                              Location.X - Radius + 1,
                              Location.Y - Radius + 1,
                              Radius * 2 - 2,
                              Radius * 2 - 2);
                g.DrawEllipse(readOnlyFrameColor,
                              Location.X - Radius + 1,
                              Location.Y - Radius + 1,
                              Radius * 2 - 2,
                              Radius * 2 - 2);
            }
        }

    }
}
