/*
 * Shows a ProgressBar over an owner-drawn status bar panel. The bar is added to the parent status
 * bar on the first draw event and moved over this panel's bounds on each later one, so
 * ParentDrawItemHandler has to be attached to the parent's DrawItem event. Begin resets the bar
 * and shows it, and Done hides it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Gui
{
    public class StatusBarProgressPanel : StatusBarPanel
    {
        private bool isAdded = false;

        public int Percentage
        {
            get
            {
                return progressBar.Value;
            }
            set
            {
                // ProgressBar throws an exception for values outside its Minimum and Maximum,
                // which are 0 to 100 by default.
                progressBar.Value = value;
            }
        }

        readonly ProgressBar progressBar = new ProgressBar();

        public StatusBarProgressPanel()
            :
        base()
        {
            Style = StatusBarPanelStyle.OwnerDraw;

            progressBar.Visible = false;
        }

        public void Begin()
        {
            Percentage = 0;
            progressBar.Visible = true;
        }

        public void Cancel()
        {
        }

        public void Done()
        {
            Percentage = 99;
            progressBar.Visible = false;
        }

        public void ParentDrawItemHandler(object sender, StatusBarDrawItemEventArgs sbdevent)
        {
            if (!isAdded)
            {
                Parent.Controls.Add(progressBar);
                isAdded = true;
            }

            if (sbdevent.Panel == this)
            {
                progressBar.Location = new Point(sbdevent.Bounds.Location.X, sbdevent.Bounds.Location.Y);
                progressBar.Size = new Size(sbdevent.Bounds.Size.Width - 6, sbdevent.Bounds.Size.Height);
            }
        }
    }
}
