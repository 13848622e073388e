/*
 * A splitter whose drag resizes the control just above it in a DockWindowControl. Index is the
 * splitter's position in its parent's Controls, so Controls[Index - 1] is that neighbour.
 */
namespace Quaneno.NorriTec.Gui.DockWindow
{
    using System;
    using System.Windows.Forms;

    public class MultiSplit : Splitter
    {
        private bool splitting;

        protected override void OnLocationChanged(EventArgs e)
        {
            if (this.splitting)
            {
                // While dragging, the neighbour's height changes by PreLocationY − Y: a move from
                // Y 300 to 280 adds 20.
                base.Parent.Controls[this.Index - 1].Height += this.PreLocationY - base.Location.Y;
            }
            this.PreLocationY = base.Location.Y;
            base.OnLocationChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Suspends the grandparent's layout, adds the neighbour's height to the parent and
            // undocks the parent for the drag. OnMouseUp docks it Left again and resumes layout.
            base.Parent.Parent.SuspendLayout();
            ((DockWindowControl) base.Parent).NoReSize = true;
            base.Parent.Height += base.Parent.Controls[this.Index - 1].Height;
            base.Parent.Dock = DockStyle.None;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            base.Parent.Dock = DockStyle.Left;
            base.Parent.Parent.ResumeLayout();
            ((DockWindowControl) base.Parent).NoReSize = false;
        }

        protected override void OnSplitterMoved(SplitterEventArgs sevent)
        {
            this.splitting = false;
            base.OnSplitterMoved(sevent);
        }

        protected override void OnSplitterMoving(SplitterEventArgs sevent)
        {
            this.splitting = true;
            base.OnSplitterMoving(sevent);
        }

        public int Index { get; set; }

        public int PreLocationY { get; set; }
    }
}
