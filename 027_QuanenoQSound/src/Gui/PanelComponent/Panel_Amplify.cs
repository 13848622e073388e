/*
 * Edits the amplify setting as either gain or normalize. Two checkboxes are kept mutually
 * exclusive, and each one enables its own track bar. Every change is written straight into
 * presetCollection.Default, and that collection is static, so all instances edit the same item.
 * The collection is saved when a panel is disposed. Excute has nothing left to apply and always
 * returns true.
 */
using Quaneno.QSound.Collection;
using Quaneno.QSound.Gui.Component;
using System;
using System.Drawing;

namespace Quaneno.QSound.Gui.PanelComponent
{
    class Panel_Amplify : AbstractSettingPanel
    {
        /// <summary>
        /// Static, so every Panel_Amplify reads and writes the same preset collection; it is saved
        /// from Dispose.
        /// </summary>
        static readonly AmplifyCollection presetCollection = new AmplifyCollection();
        Component_CheckBox cbox_gain;
        Component_CheckBox cbox_normalize;
        TrackComponent gain;
        TrackComponent normalize;

        public Panel_Amplify()
        {
            Initialize();
        }

        /// <summary>
        /// Returns presetCollection.Default on every read, so the handlers below change that shared
        /// item in place rather than a copy held by the panel.
        /// </summary>
        public AmplifyItem Value { get => presetCollection.Default; }

        public override bool Excute()
        {
            return true;
        }

        /// <summary>
        /// Unhooks all four handlers, then saves the collection before the base disposal. The save
        /// runs whatever the disposing flag is.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            cbox_normalize.CheckedChanged -= new EventHandler(cbox_normalize_CheckedChanged);
            cbox_gain.CheckedChanged -= new EventHandler(cbox_gain_CheckedChanged);
            normalize.ValueChanged -= normalize_ValueChanged;
            gain.ValueChanged -= gain_ValueChanged;

            presetCollection.Save();

            base.Dispose(disposing);
        }

        private void Initialize()
        {
            SuspendLayout();


            // Checked is set in the initializer, before the handler is attached on the next line,
            // so loading the stored flag does not fire the exclusivity logic.
            cbox_gain = new Component_CheckBox()
            {
                Text = "Gain",
                Location = new Point(17, 5),
                Checked = Value.GainEnabled,
            };
            cbox_gain.CheckedChanged += new EventHandler(cbox_gain_CheckedChanged);

            Controls.Add(cbox_gain);



            cbox_normalize = new Component_CheckBox()
            {
                Text = "Normalize",
                Location = new Point(144, 5),
                Checked = Value.NormalizeEnabled,
            };
            cbox_normalize.CheckedChanged += new EventHandler(cbox_normalize_CheckedChanged);
            Controls.Add(cbox_normalize);


            // The track runs between 40 and -40, while its end labels read 20 dB and -20 dB. It is
            // built with ValueScale 2F and format F1, and starts enabled only if the gain box is
            // checked.
            gain = new TrackComponent(40, -40, Value.Gain, "20 dB", "-20 dB", "0")
            {
                TickFrequency = 20,
                ValueScale = 2F,
                ValueType = "F1",
                Location = new Point(10, 5),
                Enabled = cbox_gain.Checked,
            };
            gain.ValueChanged += gain_ValueChanged;

            // Runs from 0 to 100 with percent labels and scale 1, enabled only while the normalize
            // box is checked.
            normalize = new TrackComponent(100, 0, Value.Normalize, "100 %", "0 %", string.Empty)
            {
                TickFrequency = 20,
                ValueScale = 1F,
                Location = new Point(137, 5),
                Enabled = cbox_normalize.Checked,
            };
            normalize.ValueChanged += normalize_ValueChanged;

            this.Controls.Add(gain);
            this.Controls.Add(normalize);
            Size = new Size(250, 200);
            ResumeLayout();
        }

        /// <summary>
        /// Keeps the two boxes opposite. Checking normalize sets gain to false, which fires the
        /// gain handler. There the test compares normalize (true) with !gain (true), finds them
        /// equal and stops, so the pair never loops.
        /// </summary>
        private void cbox_normalize_CheckedChanged(object sender, EventArgs e)
        {
            if (cbox_gain.Checked != !cbox_normalize.Checked)
            {
                cbox_gain.Checked = !cbox_normalize.Checked;
            }

            normalize.Enabled = cbox_normalize.Checked;

            Value.NormalizeEnabled = cbox_normalize.Checked;
        }
        private void cbox_gain_CheckedChanged(object sender, EventArgs e)
        {
            if (cbox_normalize.Checked != !cbox_gain.Checked)
            {
                cbox_normalize.Checked = !cbox_gain.Checked;
            }

            gain.Enabled = cbox_gain.Checked;

            Value.GainEnabled = cbox_gain.Checked;
        }

        /// <summary>
        /// Copies the slider value into the shared default item as soon as it moves.
        /// </summary>
        private void normalize_ValueChanged(object sender, EventArgs e)
        {
            Value.Normalize = normalize.Value;
        }

        private void gain_ValueChanged(object sender, EventArgs e)
        {
            Value.Gain = gain.Value;
        }
    }
}
