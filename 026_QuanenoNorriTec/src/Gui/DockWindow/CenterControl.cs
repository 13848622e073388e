/*
 * Dock panel that fills the centre area of the dock layout. It docks its first child to fill
 * itself and turns off painting and the mouse handling that the base DockControl provides.
 */
namespace Quaneno.NorriTec.Gui.DockWindow {
    #region Using directives
    using System.Drawing;
    using System.Windows.Forms;

    using Point = System.Drawing.Point;
    #endregion

    public class CenterControl : DockControl {
        public CenterControl(DockContent dockContent, Form form)
            : base(dockContent, form) {
            // Makes the first child control take the whole panel, so the hosted content fills the
            // centre.
            Controls[0].Dock = DockStyle.Fill;
            Name = "Center";
        }

        protected override void OnPaint (PaintEventArgs e) {
        }

        /// <summary>
        /// None of these mouse overrides calls base, so the base behaviour does not run and the
        /// MouseDown, MouseMove and MouseUp events are not raised for the centre panel.
        /// </summary>
        protected override void OnMouseDown (MouseEventArgs e) {
            return;
        }

        protected override void OnMouseMove (MouseEventArgs e) {
            return;
        }

        protected override void OnMouseUp (MouseEventArgs e) {
            return;
        }
    }
}
