/*
 * Modal dialog for picking a mute length in milliseconds and confirming it with OK or Cancel. The
 * constructor builds and places the controls, each one positioned from the one before it. The
 * spinner's change handler keeps the exact stepped length in MuteLength while the spinner shows it
 * rounded to whole milliseconds. A caller reads MuteLength after the dialog closes with
 * DialogResult.OK.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Quaneno.Gui;
using Quaneno.Action;


namespace Quaneno.NorriTec.Gui.SentencesTable
{
    /// <summary>
    /// Define MuteStepDialog class.
    /// </summary>
    public class MuteStepDialog : Form
    {
        #region PROPERTIES

            /// <summary>
            /// Exact length in milliseconds, a multiple of the spinner increment kept between
            /// 15.625 and 511984.375; it can differ from the rounded number the spinner shows.
            /// </summary>
            public double MuteLength { get; private set; }

        #endregion


        #region CONTROLS

            private readonly Label muteLengthLabel;             //label of the NumericUpDown.
            private readonly NumericUpDown muteLengthNumericUpDown;      //NumericUpDown.

            private readonly Button okButton;
            private readonly Button cancelButton;

            private readonly Label unitLabel;                   //label of the Time unit (ms).

        #endregion


        #region METHODS

            public MuteStepDialog()
            {
                this.FormBorderStyle = FormBorderStyle.FixedSingle;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.ShowIcon = false;
                this.ShowInTaskbar = false;
                this.StartPosition = FormStartPosition.CenterParent;
                this.Text = "Mute Step";

                //<muteLengthLabel>
                this.muteLengthLabel = new Label();
                this.muteLengthLabel.AutoSize = true;
                this.muteLengthLabel.Text = "Mute Length";
                this.Controls.Add(this.muteLengthLabel);
                this.muteLengthLabel.Location = new System.Drawing.Point(10, 13);

                //<muteLengthNumericUpDown>
                this.muteLengthNumericUpDown = new NumericUpDown();
                // ReadOnly blocks typed input, so the value only changes by stepping, which is
                // what the change handler expects.
                this.muteLengthNumericUpDown.ReadOnly = true;
                this.muteLengthNumericUpDown.Maximum = 511984.375m;
                this.muteLengthNumericUpDown.Minimum = 15.625m;
                this.muteLengthNumericUpDown.Value = 15.625m;
                // Starts equal to the spinner value, so the first step is compared against a
                // matching baseline.
                MuteLength = 15.625;
                this.muteLengthNumericUpDown.Increment = 15.625m;
                this.muteLengthNumericUpDown.ValueChanged += new EventHandler(muteLengthNumericUpDown_ValueChanged);
                    this.Controls.Add(this.muteLengthNumericUpDown);
                // Sits 3 pixels right of the label and 5 pixels higher, to line up with the label
                // text.
                this.muteLengthNumericUpDown.Location = new System.Drawing.Point(this.muteLengthLabel.Location.X + this.muteLengthLabel.Width + 3, this.muteLengthLabel.Location.Y - 5);
                    this.muteLengthNumericUpDown.Size = new System.Drawing.Size(56, this.muteLengthNumericUpDown.Height);

                //<unitLabel>
                this.unitLabel = new Label();
                this.unitLabel.AutoSize = true;
                this.unitLabel.Text = "ms";
                this.Controls.Add(this.unitLabel);
                this.unitLabel.Location = new System.Drawing.Point(this.muteLengthNumericUpDown.Location.X + this.muteLengthNumericUpDown.Width + 3, this.muteLengthLabel.Location.Y);

                //<okButton>
                this.okButton = new Button();
                this.okButton.Text = "OK";
                this.okButton.Click += new System.EventHandler(okButton_Click);
                this.Controls.Add(this.okButton);
                this.okButton.Size = new System.Drawing.Size(70, this.okButton.Height);
                this.okButton.Location = new System.Drawing.Point(10, 50);

                //<cancelButton>
                this.cancelButton = new Button();
                this.cancelButton.Text = "Cancel";
                this.cancelButton.Click += new System.EventHandler(cancelButton_Click);
                this.Controls.Add(this.cancelButton);
                this.cancelButton.Size = this.okButton.Size;
                // Right edge lines up with the right edge of the unit label, so the two buttons
                // span the row above.
                this.cancelButton.Location = new System.Drawing.Point(this.unitLabel.Location.X + this.unitLabel.Width - this.cancelButton.Width, this.okButton.Location.Y);

                // Width and height come from the placed controls plus margins, so the form fits
                // its contents.
                this.Size = new System.Drawing.Size(this.unitLabel.Location.X + this.unitLabel.Width + 16, this.okButton.Location.Y + this.okButton.Height + 40);
            }

            private bool tempBool; //Activates a temporary boolean to avoid the result of muteLengthNumericUpDown_ValueChanged();

            /// <summary>
            /// A value above MuteLength is taken as one step up, anything else as one step down,
            /// whatever the size of the change. For example, with MuteLength at 31.25 the spinner
            /// shows 31; pressing up gives 46.625, so MuteLength becomes 46.875 and the spinner
            /// shows 47.
            /// </summary>
            void muteLengthNumericUpDown_ValueChanged(object sender, EventArgs e)
            {
                if (!tempBool)
                {
                    if ((double)this.muteLengthNumericUpDown.Value > MuteLength)
                    {
                        MuteLength += (double)this.muteLengthNumericUpDown.Increment;

                        // Clamps to the spinner Maximum so the displayed value stays inside its
                        // range.
                        if (MuteLength > 511984.375)
                            MuteLength = 511984.375;
                    }
                    else
                    {
                        MuteLength -= (double)this.muteLengthNumericUpDown.Increment;

                        if (MuteLength < 15.625)
                            MuteLength = 15.625;
                    }

                    // Set before assigning Value, because that assignment raises this handler
                    // again and the nested call must only clear the flag.
                    tempBool = true;
                    this.muteLengthNumericUpDown.Value = int.Parse(Math.Round(double.Parse(MuteLength.ToString("G")), MidpointRounding.AwayFromZero).ToString());    //Rounds to remove raw milliseconds.
                }
                else
                {
                    tempBool = false;   //Deactivates the temporary boolean.
                }
            }

            void cancelButton_Click(object sender, EventArgs e)
            {
                // Setting DialogResult tells a ShowDialog caller which button closed the form.
                this.DialogResult = DialogResult.Cancel;
                Close();
            }

            void okButton_Click(object sender, EventArgs e)
            {
                this.DialogResult = DialogResult.OK;
                Close();
            }

        #endregion
    }
}
