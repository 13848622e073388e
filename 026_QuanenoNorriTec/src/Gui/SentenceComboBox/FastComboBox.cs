/*
 * ComboBox that paints double-buffered and lets callers freeze and resume its redrawing around
 * bulk changes; SuspendDrawing and ResumeDrawing are meant to be called as a pair, with the list
 * changes made in between.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Quaneno.NorriTec.Gui.SentenceComboBox
{
    public class FastComboBox : ComboBox
    {
        private const int WM_SETREDRAW = 0x000B;

        [DllImport("user32", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

        public FastComboBox()
        {
            this.DoubleBuffered = true;
            this.SetStyle(
            ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint,
            true
            );
        }

        public void SuspendDrawing()
        {
            this.SuspendLayout();
            // WM_SETREDRAW with wParam 0 stops the window repainting; it is sent only while
            // visible, and ResumeDrawing repeats the same check before sending 1.
            if (this.Visible)
            {
                SendMessage(this.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
            }
        }

        public void ResumeDrawing()
        {
            if (this.Visible)
            {
                SendMessage(this.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
            }
            this.ResumeLayout();
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
    }
}
