/*
 * Shows one optimizer track bar spanning 20 to -20, with its ends labelled Sharp and Smooth. It
 * starts from CurrentItem.Optimize.Volume when the panel is built, and the Optimize property reads
 * and writes its value directly.
 */
using Quaneno.QSound.Gui.Component;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.PanelComponent
{
    /// <summary>
    /// Optimizer 控制
    /// </summary>
    class Panel_Optimizer: ContextPanel
    {
        /// <summary>
        /// Tick frequency 4 over this 40-step span gives ticks at every fourth value.
        /// </summary>
        readonly TrackComponent volume = new TrackComponent("ConfigureCommand_Optimizer", 20, -20, Service.ImproveSoundService.CurrentItem.Optimize.Volume, "Sharp", "Smooth");

        public Panel_Optimizer()
        {
            SuspendLayout();
            volume.TickFrequency = 4;
            volume.Location = new Point(1, 10);
            this.Controls.AddRange(new Control[] { volume });

            Text = "Optimizer";

            Size = new Size(125, 207);

            ResumeLayout();
        }

        public int Optimize
        {
            get
            {
                return volume.Value;
            }
            set
            {
                volume.Value = value;
            }
        }
    }
}
