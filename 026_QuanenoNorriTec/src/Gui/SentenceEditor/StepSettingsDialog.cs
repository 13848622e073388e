/*
 * Modal dialog that edits one step's playback extension and per-channel output switches. LoadData
 * must run before the dialog is shown: it stores the step and then sets the controls, and the
 * change handlers write each control change straight into that step, so OK and Cancel only close
 * the dialog. Fifteen channel check boxes are created in a grid of four per row, and LoadData
 * hides those beyond the chip's channel count and shrinks the form to fit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Gui.SentenceEditor
{
    public class StepSettingsDialog:Form
    {

        readonly Label playSpeedLabel = new Label();
        readonly ComboBox playSpeedCombox = new ComboBox();

        readonly Label channelsOnOffLabel = new Label();

        readonly Button okButton = null;
        readonly Button cancelButton = null;

        private IStep stepContent = null;

        public StepSettingsDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            
            this.Text = "Step Settings";
            this.Size = new Size(390,240);

            playSpeedLabel.Text = "Extension";
            playSpeedLabel.AutoSize = true;
            this.Controls.Add(playSpeedLabel);

            // The combo box indexes 0 to 3 map to Extension1, 2, 4 and 8, both in the change
            // handler and in LoadData.
            playSpeedCombox.Size = new Size(40, playSpeedCombox.Height);
            playSpeedCombox.Items.Add("x1");
            playSpeedCombox.Items.Add("x2");
            playSpeedCombox.Items.Add("x4");
            playSpeedCombox.Items.Add("x8");
            
            playSpeedCombox.SelectedIndexChanged += new EventHandler(playSpeedCombox_SelectedIndexChanged);
            this.Controls.Add(playSpeedCombox);

            channelsOnOffLabel.Text = "Channel On / Off";
            this.Controls.Add(channelsOnOffLabel);

            this.playSpeedLabel.Location = new Point(20, 20);
            this.playSpeedCombox.Location = new Point(playSpeedLabel.Location.X+playSpeedLabel.Width+5, playSpeedLabel.Location.Y-3);
            this.channelsOnOffLabel.Location = new Point(playSpeedLabel.Location.X, playSpeedLabel.Location.Y + playSpeedLabel.Height + 20);

            // Channel1 to Channel15 are added after the two labels and the combo box, so in
            // Controls they occupy indexes 3 to 17 in channel order. Checked is set before the
            // handler is attached, so no handler runs before a step is loaded.
            for (int i = 1; i < 16; i++)
            {
                CheckBox checkBox = new CheckBox();
                checkBox.Text = "Channel" + i.ToString();
                checkBox.AutoSize = false;
                checkBox.Size = new Size(80, checkBox.Height);
                checkBox.Checked = true;
                checkBox.CheckedChanged += new EventHandler(newCheckBox_CheckedChanged);
                this.Controls.Add(checkBox);
            }
            
            // Index 0, the first label, is skipped; channels 1, 5, 9 and 13 start rows, each
            // placed 10 pixels under the box four positions back, e.g. Channel5 at index 7 goes
            // under Channel1 at index 3, and every other box sits 10 pixels right of the previous
            // control.
            for (int i = 1; i < this.Controls.Count; i++)
            {
                if (this.Controls[i] is CheckBox)
                {
                    if (((CheckBox)this.Controls[i]).Text == "Channel1")
                    {
                        this.Controls[i].Location = new Point(channelsOnOffLabel.Location.X, channelsOnOffLabel.Location.Y + 20);
                    }
                    else if (((CheckBox)this.Controls[i]).Text == "Channel5")
                    {
                        this.Controls[i].Location = new Point(this.Controls[i-4].Location.X, this.Controls[i-4].Location.Y + this.Controls[i-4].Height + 10);
                    }
                    else if (((CheckBox)this.Controls[i]).Text == "Channel9")
                    {
                        this.Controls[i].Location = new Point(this.Controls[i - 4].Location.X, this.Controls[i - 4].Location.Y + this.Controls[i - 4].Height + 10);
                    }
                    else if (((CheckBox)this.Controls[i]).Text == "Channel13")
                    {
                        this.Controls[i].Location = new Point(this.Controls[i - 4].Location.X, this.Controls[i - 4].Location.Y + this.Controls[i - 4].Height + 10);
                    }
                    else
                    {
                        this.Controls[i].Location = new Point(this.Controls[i - 1].Location.X + this.Controls[i - 1].Width + 10, this.Controls[i - 1].Location.Y);
                    }
                }
            }

            this.cancelButton = new Button();
            this.cancelButton.AutoSize = false;
            this.cancelButton.Size = new Size(70,24);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            // Cancel sits at the top right, level with the combo box.
            this.cancelButton.Location = new Point(this.ClientSize.Width - cancelButton.Width - 10, playSpeedCombox.Location.Y);

            this.Controls.Add(cancelButton);

            this.okButton = new Button();
            this.okButton.AutoSize = false;
            this.okButton.Size = new Size(70,24);
            // cancelButton sits at the top right, and okButton is placed just to its left.
            this.okButton.Location = new Point(cancelButton.Location.X-cancelButton.Width-5,cancelButton.Location.Y);
            this.okButton.Text = "OK";
            this.okButton.DialogResult = DialogResult.OK;

            this.Controls.Add(okButton);
        }

        /// <summary>
        /// Also runs when LoadData sets SelectedIndex, writing the same value back to the step; an
        /// index outside 0 to 3 changes nothing.
        /// </summary>
        private void playSpeedCombox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is ComboBox)
            {
                switch ((sender as ComboBox).SelectedIndex)
                {
                    case 0:
                        stepContent.Extension = Extensions.Extension1;
                        break;
                    case 1:
                        stepContent.Extension = Extensions.Extension2;
                        break;
                    case 2:
                        stepContent.Extension = Extensions.Extension4;
                        break;
                    case 3:
                        stepContent.Extension = Extensions.Extension8;
                        break;
                }
            }
        }

        private void newCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is CheckBox)
            {
                string text=(sender as CheckBox).Text;
                // Strips the seven-letter prefix, so "Channel12" gives "12", the same key format
                // LoadData reads with (i + 1).ToString().
                text=text.Substring(7,text.Length-"Channel".Length);
                int index = Convert.ToInt32(text);
                stepContent.EnableOutputs[text] = (sender as CheckBox).Checked;
            }
        }

        /// <summary>
        /// Stores the step before touching the controls, since setting SelectedIndex and Checked
        /// below fires handlers that write into stepContent.
        /// </summary>
        internal void LoadData(IStep StepContent)
        {
            this.stepContent = StepContent;

            // An Extension value outside the four cases leaves the previous selection in place.
            switch (StepContent.Extension)
            {
                case Extensions.Extension1:
                    playSpeedCombox.SelectedIndex = 0;
                    break;
                case Extensions.Extension2:
                    playSpeedCombox.SelectedIndex = 1;
                    break;
                case Extensions.Extension4:
                    playSpeedCombox.SelectedIndex = 2;
                    break;
                case Extensions.Extension8:
                    playSpeedCombox.SelectedIndex = 3;
                    break;
            }

            // Finds the first check box, Channel1, so channel k is the control at
            // controlStartIndex + k - 1.
            int controlStartIndex = -1;
            for (int i = 0; i < this.Controls.Count; i++)
            {
                if (this.Controls[i] is CheckBox)
                {
                    controlStartIndex = i;
                    break;
                }
            }

            // Reads keys "1", "2" and so on, up to the EnableOutputs count, into consecutive check
            // boxes.
            for (int i = 0; i < StepContent.EnableOutputs.Count; i++)
            {
                (this.Controls[controlStartIndex+i] as CheckBox).Checked = StepContent.EnableOutputs[(i + 1).ToString()];
            }

            for (int i = 0; i < StepContent.EnableOutputs.Count; i++)
            {
                // Boxes up to the chip's channel count stay visible; the rest are hidden.
                if (i + 1 <= ChipSpecification.ChipInfo.Io.ChannelNumber)
                {
                    (this.Controls[controlStartIndex + i] as CheckBox).Visible = true;
                }
                else
                {
                    (this.Controls[controlStartIndex + i] as CheckBox).Visible = false;

                    // At the first hidden box that follows a visible one, the form height becomes
                    // the last visible box's bottom plus 50, keeping width 390; e.g. with 8
                    // channels this happens when Channel9 is hidden.
                    if ((this.Controls[controlStartIndex + i-1] as CheckBox).Visible)
                    {
                        this.Size = new Size(390,
                            (this.Controls[controlStartIndex + i-1] as CheckBox).Location.Y +
                            (this.Controls[controlStartIndex + i-1] as CheckBox).Height+50);
                    }
                }
            }
        }
    }
}
