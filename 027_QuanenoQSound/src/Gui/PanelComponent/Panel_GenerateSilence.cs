/*
 * Asks for a silence length in milliseconds. Value turns it into a sample count using the sample
 * rate given to the constructor. Excute stores the millisecond value in settings for next time,
 * and always returns true.
 */
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.PanelComponent
{
    internal class Panel_GenerateSilence : AbstractSettingPanel
    {
        private readonly float sampleRate;

        private readonly Component_INTTextBox keyin = new Component_INTTextBox();
        private readonly Label unit = new Label();
        private readonly Label diaplay = new Label();


        /// <summary>
        /// The sample rate is fixed for the panel's lifetime and used only by the ms-to-count
        /// conversion.
        /// </summary>
        public Panel_GenerateSilence( float SampleRate)
        {
            this.sampleRate = SampleRate;
            SuspendLayout();

            keyin.Value = Properties.Settings.Default.GenerateSilenceValue;
            keyin.Location = new Point(80, 5);
            keyin.Width = 42;

            diaplay.AutoSize = true;
            diaplay.Font = PropertyService.RegularFont;
            diaplay.Text = "Length";
            // The caption sits 55 px left of the text box and 2 px lower, so its baseline lines up
            // with the box text; the unit label does the same 3 px to its right.
            diaplay.Location = new Point(keyin.Location.X - 55, keyin.Location.Y + 2);

            unit.AutoSize = true;
            unit.Font = PropertyService.RegularFont;
            unit.Text = "ms";
            unit.Location = new Point(keyin.Location.X + keyin.Width + 3, keyin.Location.Y + 2);

            Controls.AddRange(new Control[] { diaplay,keyin, unit });

            Size = new Size(180, 40);

            ResumeLayout();
        }

        public int Value
        {
            get
            {
                return convertocount(keyin.Value);
            }
        }

        /// <summary>
        /// Rounds up, so a partial sample still counts: 10 ms at 44100 Hz gives exactly 441, while
        /// 1 ms at 22050 Hz gives 22.05, rounded up to 23.
        /// </summary>
        private int convertocount(int ms)
        {
            return (int)Math.Ceiling(ms * sampleRate / 1000F);
        }


        /// <summary>
        /// Saves the raw milliseconds, not the converted count.
        /// </summary>
        public override bool Excute()
        {
            Properties.Settings.Default.GenerateSilenceValue = keyin.Value;

            return true;
        }

    }
}
