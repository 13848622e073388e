using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// Thin bar below an action channel; dragging it with the left button resizes the channel
    /// above. DragBegin is raised on the press, Draged on each move with the offset in pixels from
    /// where the bar was grabbed.
    /// </summary>
    class ActionChannelSplitter : Control
    {
        public event ActionChannelSplitterDragedEventHandler Draged;
        public event EventHandler DragBegin;

        bool dragging;
        int grabY;

        public ActionChannelSplitter()
        {
            Height = 3;
            BackColor = SystemColors.ControlDark;
            Cursor = Cursors.HSplit;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                dragging = true;
                grabY = e.Y;
                if (DragBegin != null)
                    DragBegin(this, EventArgs.Empty);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragging && e.Y != grabY && Draged != null)
                Draged(this, e.Y - grabY);
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            dragging = false;
            base.OnMouseUp(e);
        }
    }
}
