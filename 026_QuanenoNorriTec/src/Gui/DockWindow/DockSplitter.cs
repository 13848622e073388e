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
        /// The loop reads positions from each entry in DockContents but keeps no result, so
        /// only the base handling affects behaviour.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {     
            for (int i = 0; i < DockContainer.DockContents.Count; i++)
            {
                Point currentPosition = this.PointToScreen(this.Location);
                int dockposition = this.PointToScreen(DockContainer.DockContents[i].DockControl.Location).X;
                int dockwidth = DockContainer.DockContents[i].DockControl.Width;
            }
            base.OnMouseDown(e);
        }
    }
}
