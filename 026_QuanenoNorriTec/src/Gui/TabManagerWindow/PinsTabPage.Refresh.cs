/*
 * Reloads the pins tab page on request by feeding the project data the page already holds back
 * through its normal loading routine.
 */
using System.Windows.Forms;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Project;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    // ========================================================================================================================
    public partial class PinsTabPage : TabPage
    {
        public void RefreshContent()
        {
            // Uses the stored projectData field, so callers need not pass the project again.
            LoadData(projectData);
        }
    }
    // ========================================================================================================================

}
