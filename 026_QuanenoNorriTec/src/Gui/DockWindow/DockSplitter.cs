using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Gui.DockWindow
{
    public class DockSplitter : Splitter

    {
        public void Splitter()
        {

        }


        /// <summary>
        /// The loop reads positions from DockContents[3] for each entry but keeps no result, so
        /// only the base handling affects behaviour; fewer than four contents throws here.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {     
            for (int i = 0; i < DockContainer.DockContents.Count; i++)
            {
                Point currentPosition = this.PointToScreen(this.Location);
                int dockposition = this.PointToScreen(DockContainer.DockContents[3].DockControl.Location).X;
                int dockwidth = DockContainer.DockContents[3].DockControl.Width;
            }
            base.OnMouseDown(e);
        }
    }
}
