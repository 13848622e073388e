using System.Windows.Forms;

using Quaneno.Action;
using Quaneno.Gui;


namespace Quaneno.NorriTec.Gui.SentencesTable
{
    /// <summary>
    /// DataGridView that paints itself double-buffered so redraws and resizes do not flicker.
    /// </summary>
    public class SentencesDataGridview : DataGridView
    {
        public SentencesDataGridview()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer |             //Reduces flicker when redrawn.
                          ControlStyles.AllPaintingInWmPaint |              //Ignores the message WM_ERASEBKGND to reduces flicker when redrawn.
                          ControlStyles.ResizeRedraw |                      //Redraws the control automatically when it is resized.
                          ControlStyles.UserPaint, true);                   //The control paints itself rather than the operating system doing so.
            // Applies the styles set above to the control that already exists.
            this.UpdateStyles();
        }
    }
}
