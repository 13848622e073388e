/*
 * Mutable data holder for one dockable panel. DockContainer.AddControl fills its fields, and
 * SetControl reads InitialDock, Displayed, ID and DockControl to lay it out.
 */
namespace Quaneno.NorriTec.Gui.DockWindow {
    #region Using directives
    using System.Drawing;
    using System.Windows.Forms;
    #endregion

    public class DockContent {
        public int ID;
        public string Text;
        public Image Image;
        public Control Control;
        public Rectangle TagRectangle;
        public DockStyle InitialDock;
        public bool Displayed;
        public DockControl DockControl;
        public bool Availability;

        public DockContent() {}
    }
}
