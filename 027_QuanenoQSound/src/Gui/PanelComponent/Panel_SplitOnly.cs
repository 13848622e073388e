/*
 * Edits the split settings by reusing Panel_AutoMute's volume and minimum-length controls. The
 * controls are seeded from saved settings, Configure reports their current values as a new
 * TrimConfigure, and Excute copies them back into Settings.Default.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Properties;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.PanelComponent
{
    internal class Panel_SplitOnly : AbstractSettingPanel
    {
        private readonly Panel_AutoMute.VolumnComponent volunm = new Panel_AutoMute.VolumnComponent();

        private readonly Panel_AutoMute.BaseTimeComponent time = new Panel_AutoMute.BaseTimeComponent();

        public Panel_SplitOnly()
        {
            this.SuspendLayout();
            volunm.Location = new Point(40, 0);
            // A saved noise gate is applied only when it is zero or below; a positive value leaves
            // the control's default.
            if (Settings.Default.NoiseGate <= 0)
            {
                volunm.Value = Settings.Default.NoiseGate;
            }

            time.Location = new Point(40, 155);
            // A saved length of -1 or less leaves the control's default in place.
            if(Settings.Default.MiniLength > -1)
            {
                time.Value = Settings.Default.MiniLength;
            }
            this.Controls.AddRange(new Control[] { volunm, time });
            this.Size = new Size(170, 210);
            this.ResumeLayout();
        }

        public TrimConfigure Configure
        {
            get
            {
                return new TrimConfigure()
                {
                    Volume = this.volunm.Value,
                    MiniLength = this.time.Value
                };
            }
        }
        public override bool Excute()
        {
            // Both values are copied into Settings.Default, and the method always reports success.
            Settings.Default.NoiseGate = volunm.Value;
            Settings.Default.MiniLength = time.Value;
            return true;
        }
    }
}
