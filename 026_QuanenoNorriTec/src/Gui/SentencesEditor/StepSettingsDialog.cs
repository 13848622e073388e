/*
 * Shows a fixed-size settings box for one step and edits a new DefaultStep built from it, which
 * StepContent then holds. LoadData must run before the box is shown: it copies the step, selects
 * its speed in the combo box, then lays out either a mute-length spinner (for mute steps) or a
 * grid of on/off checkboxes, one per pin in ChipSpecification.ChipInfo.Io.Pins, and resizes the
 * form to fit. Each control's event handler writes its new value into the copy at once. OK and
 * Cancel only set DialogResult and close, so Cancel does not undo those writes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Quaneno.NorriTec.Core;
using Quaneno.Action.Gui.ItemViewComponent;

namespace Quaneno.NorriTec.Gui.SentencesEditor
{
    public class StepSettingsDialog : Form
    {
        readonly Button okButton = new Button();
        readonly Button cancelButton = new Button();
        readonly Label playSpeedLabel;
        readonly ComboBox playSpeedCombox;
        Label channelsOnOffLabel;
        Label muteLengthLabel;
        NumericUpDown muteLengthNumericUpDown;
        /// <summary>
        /// Counts the checkboxes placed so far, starting at 1 for the first; this count modulo 4
        /// gives the row position, where 1 starts a row and 0 ends it.
        /// </summary>
        int channelCount;
        /// <summary>
        /// Right edge of the fourth checkbox in the latest full row; it becomes the form width when
        /// there are at least four pins.
        /// </summary>
        int dialogWidth;

        /// <summary>
        /// Holds the copy made by LoadData. Every handler writes into it, so it must be set before
        /// any control event fires.
        /// </summary>
        public IStep StepContent { get; set; }

        /// <summary>
        /// Builds only what every step needs, the speed selector and the OK/Cancel pair; everything
        /// else waits for LoadData.
        /// </summary>
        public StepSettingsDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Step Settings";

            playSpeedLabel = new Label();
            playSpeedLabel.Text = "Extension";
            playSpeedLabel.AutoSize = true;
            Controls.Add(playSpeedLabel);

            playSpeedCombox = new ComboBox();
            playSpeedCombox.Size = new Size(40, playSpeedCombox.Height);
            playSpeedCombox.Items.Add("x1");
            playSpeedCombox.Items.Add("x2");
            playSpeedCombox.Items.Add("x4");
            playSpeedCombox.Items.Add("x8");
            // The handler is attached before LoadData picks the initial index, so that assignment
            // also fires it and writes the same Extension back into the copy.
            playSpeedCombox.SelectedIndexChanged += new EventHandler(playSpeedCombox_SelectedIndexChanged);
            Controls.Add(playSpeedCombox);

            playSpeedLabel.Location = new Point(20, 20);
            // Places the combo box 5 pixels right of the label and 3 pixels higher, so its text
            // lines up with the label's.
            playSpeedCombox.Location = new Point(playSpeedLabel.Location.X + playSpeedLabel.Width + 5, playSpeedLabel.Location.Y - 3);

            
            okButton.Text = "OK";
            okButton.Click += new EventHandler(okButton_Click);
            Controls.Add(okButton);
            okButton.Size = new Size(70, okButton.Height);

            cancelButton.Text = "Cancel";
            cancelButton.Click += new EventHandler(cancelButton_Click);
            Controls.Add(cancelButton);
            cancelButton.Size = okButton.Size;

            Size = new Size(380, 275);
            // Splits the spare width into three equal gaps around the buttons: (380 − 70 − 70) / 3
            // = 80, which puts OK at x 80 and Cancel at 80 + 70 + 80 = 230.
            okButton.Location = new Point((Width - okButton.Width - cancelButton.Width) / 3, 210);
            cancelButton.Location = new Point(okButton.Location.X + okButton.Width + (Width - okButton.Width - cancelButton.Width) / 3, okButton.Location.Y);

        }

        /// <summary>
        /// Both buttons close the form with a result but write nothing themselves; the control
        /// handlers have already applied any edits.
        /// </summary>
        void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }
        void okButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Converts the decimal to text for float.Parse; both steps use the current culture, so the
        /// decimal separator matches.
        /// </summary>
        void muteLengthNumericUpDown_ValueChanged(object sender, EventArgs e)
        {

            StepContent.MuteLength = float.Parse(muteLengthNumericUpDown.Value.ToString());
        }
        /// <summary>
        /// Maps list position to speed: 0 → x1, 1 → x2, 2 → x4, 3 → x8. Any other index, such as −1
        /// for no selection, leaves Extension unchanged.
        /// </summary>
        void playSpeedCombox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is ComboBox)
            {
                int index = (sender as ComboBox).SelectedIndex;
                switch (index)
                {
                    case 0: StepContent.Extension = Extensions.Extension1;
                        break;
                    case 1: StepContent.Extension = Extensions.Extension2;
                        break;
                    case 2: StepContent.Extension = Extensions.Extension4;
                        break;
                    case 3: StepContent.Extension = Extensions.Extension8;
                        break;

                }
            }
        }
        /// <summary>
        /// Each checkbox's Name is its pin name, which is the key into EnableOutputs, so the new
        /// checked state is stored for that pin.
        /// </summary>
        void newCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is CheckBox)
            {
                string name = (sender as CheckBox).Name;
                int index = ChipSpecification.GetPinNameIndex(name);
                StepContent.EnableOutputs[name] = (sender as CheckBox).Checked;
            }
        }

        /// <summary>
        /// The parameter named StepContent shadows the property: this.StepContent is the new copy,
        /// and the bare name is the step passed in.
        /// </summary>
        internal void LoadData(IStep StepContent, Quaneno.Action.Core.ISection SectionContent)
        {
            // Builds a fresh DefaultStep from the mute flag and copies the other settings across
            // field by field, pin entries included, so the handlers below write to this new
            // object.
            this.StepContent = new DefaultStep(StepContent.IsMute);
            this.StepContent.MuteLength = StepContent.MuteLength;
            // Cleared first so the copy ends up with exactly the passed step's pin entries and
            // none of its own defaults.
            this.StepContent.EnableOutputs.Clear();
            foreach(var k in StepContent.EnableOutputs)
            {
                this.StepContent.EnableOutputs.Add(k.Key, k.Value);
            }
            this.StepContent.Extension = StepContent.Extension;
            this.StepContent.SectionName = StepContent.SectionName;

            Extensions extension = StepContent.Extension;
            // Setting SelectedIndex fires the handler attached in the constructor, which is why
            // the copy is built first. An Extension outside these four leaves the combo box with
            // no selection.
            switch (extension)
            {
                case Extensions.Extension1: playSpeedCombox.SelectedIndex = 0;
                    break;
                case Extensions.Extension2: playSpeedCombox.SelectedIndex = 1;
                    break;
                case Extensions.Extension4: playSpeedCombox.SelectedIndex = 2;
                    break;
                case Extensions.Extension8: playSpeedCombox.SelectedIndex = 3;
                    break;
            }
            // Mute steps get only the length spinner and return early, so they show no pin
            // checkboxes.
            if (this.StepContent.IsMute)
            {
                muteLengthLabel = new Label();
                muteLengthLabel.AutoSize = true;
                muteLengthLabel.Text = "Mute Length";
                Controls.Add(muteLengthLabel);
                muteLengthLabel.Location = new Point(playSpeedCombox.Location.X + playSpeedCombox.Width + 10, playSpeedLabel.Location.Y);
                muteLengthNumericUpDown = new NumericUpDown();
                muteLengthNumericUpDown.DecimalPlaces = 4;
                // ReadOnly blocks typing, so the value can change only through the arrow buttons,
                // in steps of 15.625.
                muteLengthNumericUpDown.ReadOnly = true;
                // The range runs from 15.625 up to 32767 × 15.625. The step's MuteLength must lie
                // within it, or assigning Value below throws ArgumentOutOfRangeException.
                muteLengthNumericUpDown.Maximum = 511984.375m;
                muteLengthNumericUpDown.Minimum = 15.625m;
                // Casting to double first converts the float before it becomes a decimal. The
                // handler is attached only after this line, so loading the value writes nothing
                // back.
                muteLengthNumericUpDown.Value = (decimal)(double)this.StepContent.MuteLength;
                muteLengthNumericUpDown.Increment = 15.625m;
                muteLengthNumericUpDown.ValueChanged += new EventHandler(muteLengthNumericUpDown_ValueChanged);
                Controls.Add(muteLengthNumericUpDown);

                muteLengthNumericUpDown.Location = new Point(muteLengthLabel.Location.X + muteLengthLabel.Width + 3, playSpeedCombox.Location.Y);
                muteLengthNumericUpDown.Size = new Size(80, playSpeedCombox.Height);

                // Places OK 50 pixels from the left and Cancel 50 pixels from the right edge of
                // the resized form, both 15 pixels below the spinner.
                okButton.Location = new Point(50, muteLengthNumericUpDown.Location.Y + muteLengthNumericUpDown.Height + 15);
                Size = new Size(muteLengthNumericUpDown.Location.X + muteLengthNumericUpDown.Width + 40, okButton.Location.Y + okButton.Height + 40);
                cancelButton.Location = new Point(Width - cancelButton.Width - 50, okButton.Location.Y);
                return;
            }
            // Non-mute steps get a label and then one checkbox per pin, laid out four to a row
            // beneath it.
            channelsOnOffLabel = new Label();
            channelsOnOffLabel.Text = "Channel On / Off";
            Controls.Add(channelsOnOffLabel);
            channelsOnOffLabel.Location = new Point(playSpeedLabel.Location.X, playSpeedLabel.Location.Y + playSpeedLabel.Height + 20);
            int i = 0;
            foreach (var k in ChipSpecification.ChipInfo.Io.Pins)
            {
                CheckBox newCheckBox = new CheckBox();
                newCheckBox.Text = k.Text;
                newCheckBox.Name = k.Name;
                newCheckBox.AutoSize = false;
                newCheckBox.Size = new Size(60, newCheckBox.Height);
                i = ChipSpecification.ChipInfo.Io.Pins.IndexOf(k);
                // The initial state comes from the passed step's entry for this pin. It is set
                // before the handler is attached, so loading writes nothing back.
                newCheckBox.Checked = StepContent.EnableOutputs[k.Name];
                Controls.Add(newCheckBox);
                newCheckBox.CheckedChanged += new EventHandler(newCheckBox_CheckedChanged);
                channelCount++;
                // Positions 1, 5, 9 and so on start a row. The first goes 20 pixels under the
                // label; each later one goes 10 pixels below the control four places earlier in
                // Controls, which is the start of the row above because the checkboxes are added
                // one after another.
                if (channelCount % 4 == 1)
                {
                    if (channelCount == 1)
                    {
                        newCheckBox.Location = new Point(channelsOnOffLabel.Location.X, channelsOnOffLabel.Location.Y + 20);
                    }
                    else
                    {
                        i = Controls.IndexOf(newCheckBox);
                        newCheckBox.Location = new Point(Controls[i - 4].Location.X, Controls[i - 4].Location.Y + Controls[i - 4].Height + 10);
                    }
                }
                else
                {
                    // Other positions go 10 pixels right of the previous control on the same row;
                    // with 60-pixel boxes the x values in a row step by 70, for example 20, 90,
                    // 160, 230.
                    i = Controls.IndexOf(newCheckBox);
                    newCheckBox.Location = new Point(Controls[i - 1].Location.X + Controls[i - 1].Width + 10, Controls[i - 1].Location.Y);
                    if (channelCount % 4 == 0)
                    {
                        // For that example row this gives 230 + 60 = 290.
                        dialogWidth = newCheckBox.Location.X + newCheckBox.Width;
                    }
                }
                i = ChipSpecification.ChipInfo.Io.Pins.IndexOf(k);

                // The form is sized only when the last pin is placed, with width plus 10 either
                // way: from the widest full row when there are four or more pins, otherwise from
                // the last box's right edge.
                if (i == ChipSpecification.ChipInfo.Io.Pins.Count - 1 && channelCount >= 4)
                {
                    // The buttons are placed once to get the Y for the new height, then again
                    // after resizing, because their X depends on the new Width. For example, width
                    // 290 + 10 = 300 gives gaps of (300 − 140) / 3 = 53, placing OK at 53 and
                    // Cancel at 176.
                    okButton.Location = new Point((Width - okButton.Width - cancelButton.Width) / 3, newCheckBox.Location.Y + newCheckBox.Height + 20);
                    cancelButton.Location = new Point(okButton.Location.X + okButton.Width + (Width - okButton.Width - cancelButton.Width) / 3, okButton.Location.Y);
                    Size = new Size(dialogWidth + 10, okButton.Location.Y + okButton.Height + 40);
                    okButton.Location = new Point((Width - okButton.Width - cancelButton.Width) / 3, newCheckBox.Location.Y + newCheckBox.Height + 20);
                    cancelButton.Location = new Point(okButton.Location.X + okButton.Width + (Width - okButton.Width - cancelButton.Width) / 3, okButton.Location.Y);
                }
                else if (i == ChipSpecification.ChipInfo.Io.Pins.Count - 1 && channelCount < 4)
                {
                    // The same two-pass placement applies for fewer than four pins, where no
                    // fourth checkbox has set dialogWidth.
                    okButton.Location = new Point((Width - okButton.Width - cancelButton.Width) / 3, newCheckBox.Location.Y + newCheckBox.Height + 20);
                    cancelButton.Location = new Point(okButton.Location.X + okButton.Width + (Width - okButton.Width - cancelButton.Width) / 3, okButton.Location.Y);
                    Size = new Size(newCheckBox.Location.X + newCheckBox.Width + 10, okButton.Location.Y + okButton.Height + 40);
                    okButton.Location = new Point((Width - okButton.Width - cancelButton.Width) / 3, newCheckBox.Location.Y + newCheckBox.Height + 20);
                    cancelButton.Location = new Point(okButton.Location.X + okButton.Width + (Width - okButton.Width - cancelButton.Width) / 3, okButton.Location.Y);
                }

            }
          
            
        }

}
}
