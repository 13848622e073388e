/*
 * A settings panel with one combo box for the sample rate, filled with the choices from
 * ImproveSoundService.SampleRates and starting from the stored ReSample setting. Excute checks the
 * typed value and only writes it back to that setting when it passes.
 */
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;
using System.Drawing;
using System.Windows.Forms;
using static Quaneno.QSound.Properties.Settings;

namespace Quaneno.QSound.Gui.PanelComponent
{
    class Panel_ResampleOnly : AbstractSettingPanel
    {
        private ComboBox resample { get; } = new Component_INTCombox()
        {
            Text = Default.ReSample.ToString(),
            Width = 70,
            Location = new Point(90, 10)         
        };

        private Label name { get; } = new Component_Label()
        {
            Text = "Sample Rate",
            Location = new Point(7, 14)
        };

        private Label unit { get; } = new Component_Label()
        {
            Text = "Hz",
            Location = new Point(165, 14)        
        };

        public Panel_ResampleOnly()
        {
            foreach (int v in ImproveSoundService.SampleRates)
            {
                this.resample.Items.Add(v);
            }

            // Layout is suspended while the three controls are added and the panel resized, so it
            // is laid out once on ResumeLayout.
            this.SuspendLayout();
            this.Controls.AddRange(new Control[] { this.resample, this.name, this.unit });
            this.Size = new Size(190,40);
            this.ResumeLayout();
        }

        public int ReSample
        {
            get
            {
                // Empty or non-numeric text gives -1, which Excute then rejects.
                if (!int.TryParse(this.resample.Text, out int v))
                {
                    return -1;
                }
                return v;
            }
            set
            {
                this.resample.Text = value.ToString();
            }
        }

        public override bool Excute()
        {
            // Values of 800 or -1 show message M0039 and leave the setting unchanged, while 44100
            // passes and is saved.
            if(this.ReSample < 1000)
            {
                MessageService.Show("M0039");
                return false;
            }
            Default.ReSample = this.ReSample;
            return true;
        }
    }
}
