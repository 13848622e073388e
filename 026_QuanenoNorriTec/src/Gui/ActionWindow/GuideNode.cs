/*
 * Draws a guide node as an unfilled spring-green ring around Location and tests clicks against a
 * square of side 2*Radius-1 around that point, emptying the reused region before each test.
 */
using System.Drawing;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    internal class GuideNode : DrawNode
    {
        RectangleF hitRectangle;
        readonly Region hitRegion = new Region();
        readonly Pen    selectedFrameColor;
        Pen    readOnlyFrameColor;
        public int Radius { get; set; }

        public GuideNode()
        {
            Radius             = 5;
            selectedFrameColor = new Pen(Color.SpringGreen, 2);
            readOnlyFrameColor = new Pen(SystemColors.ControlDark);
        }

        public override bool Hit(Point Pt)
        {
            hitRectangle = new RectangleF(Location.X - Radius + 1,
                                          Location.Y - Radius + 1,
                                          Radius * 2 - 1,
                                          Radius * 2 - 1);
            hitRegion.MakeEmpty();
            hitRegion.Union(hitRectangle);

            return hitRegion.IsVisible(Pt);
        }

        public override void Paint(Graphics g)
        {
            // Paint ignores IsEditable and IsSelected; the ring box is offset 2 left and 2.5 up
            // and is 4 larger than a 2*Radius-2 box, so Radius 5 at (10,10) gives 12 by 12 from
            // (4,3.5).
            g.DrawEllipse(selectedFrameColor,
                          Location.X - Radius + 1 - 2,
                          Location.Y - Radius + 1 - 2.5f,
                          Radius*2 - 2 + 4,
                          Radius*2 - 2 + 4);
        } 
    }
}
