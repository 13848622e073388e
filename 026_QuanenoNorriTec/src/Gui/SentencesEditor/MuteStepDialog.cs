/*
 * Collects a mute length in milliseconds through a read-only spin box. MuteLength keeps the exact
 * fractional value while the box shows it rounded to a whole number. The ValueChanged handler
 * moves MuteLength by one Increment per change and rewrites the box, and OK or Cancel sets
 * DialogResult and closes the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Quaneno.NorriTec.Gui.SentencesEditor
{
    public class MuteStepDialog : Form
    {
        #region Controls
        // 뮤트 스텝의 길이를 받는 숫자형 리모콘
        readonly Label muteLengthLabel;
        readonly NumericUpDown muteLengthNumericUpDown;
        readonly Button okButton;
        readonly Button cancelButton;
        readonly Label unitLabel;

        #endregion

        /// <summary>
        /// Exact length in milliseconds, kept apart from the box value because the box is rewritten
        /// with a rounded whole number; it starts at 15.625 to match the box's initial Value.
        /// </summary>
        public double MuteLength { get; private set; }
        
        public MuteStepDialog()
        {
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Mute Step";

            #region 컨트롤 배치
            // 라벨 컨트롤
            muteLengthLabel = new Label();
            muteLengthLabel.AutoSize = true;
            muteLengthLabel.Text = "Mute Length";
            this.Controls.Add(muteLengthLabel);
            muteLengthLabel.Location = new Point(10, 13);

            // 뮤트 길이 리모콘 컨트롤
            muteLengthNumericUpDown = new NumericUpDown();
            // ReadOnly stops typing in the text part, so the value changes only by up/down steps,
            // which the handler treats as exactly one Increment each.
            muteLengthNumericUpDown.ReadOnly = true;
            muteLengthNumericUpDown.Maximum = new Decimal(511984375, 0, 0, false, 3);  // 511984375 : 0.001
            // With scale 3 each Decimal is its integer divided by 1000, so the minimum, start
            // value and increment are all 15.625 and the maximum above is 511984.375.
            muteLengthNumericUpDown.Minimum = new Decimal(15625, 0, 0, false, 3);
            muteLengthNumericUpDown.Value = new Decimal(15625, 0, 0, false, 3);
            this.MuteLength = 15.625;
            muteLengthNumericUpDown.Increment = new Decimal(15625, 0, 0, false, 3);
            muteLengthNumericUpDown.ValueChanged += new EventHandler(muteLengthNumericUpDown_ValueChanged);
            this.Controls.Add(muteLengthNumericUpDown);
            muteLengthNumericUpDown.Location = new Point(muteLengthLabel.Location.X
                + muteLengthLabel.Width + 3, muteLengthLabel.Location.Y - 5);
            muteLengthNumericUpDown.Size = new Size(56, muteLengthNumericUpDown.Height);

            // 단위 표시 라벨
            unitLabel = new Label();
            unitLabel.AutoSize = true;
            unitLabel.Text = "ms";
            this.Controls.Add(unitLabel);
            unitLabel.Location = new Point(muteLengthNumericUpDown.Location.X 
                + muteLengthNumericUpDown.Width + 3, muteLengthLabel.Location.Y);

            // 오케이 버튼
            okButton = new Button();
            okButton.Text = "OK";
            okButton.Click += new EventHandler(okButton_Click);
            this.Controls.Add(okButton);
            okButton.Size = new Size(70, okButton.Height);
            okButton.Location = new Point(10, 50);

            // 캔슬 버튼
            cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.Click += new EventHandler(cancelButton_Click);
            this.Controls.Add(cancelButton);
            cancelButton.Size = okButton.Size;
            // Right-aligns Cancel with the right edge of the "ms" label.
            cancelButton.Location = new Point(unitLabel.Location.X + unitLabel.Width
                - cancelButton.Width, okButton.Location.Y);
            #endregion

            // 크기를 컨트롤과 꼭 맞게 조절.
            this.Size = new Size(unitLabel.Location.X + unitLabel.Width + 16, 
                okButton.Location.Y + okButton.Height + 40);
        }

        /// <summary>
        /// Set just before the handler writes Value itself, so the ValueChanged raised by that
        /// write only clears the flag instead of stepping MuteLength again.
        /// </summary>
        bool tempBool = false;
        void muteLengthNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!(this.tempBool))
            {
                // Direction comes from comparing the new box value with MuteLength, and an equal
                // value counts as a step down. Example: MuteLength 15.625 and the up arrow makes
                // Value 31.25, which is greater, so MuteLength becomes 31.25, clamped to the box's
                // range.
                if (((double)(muteLengthNumericUpDown.Value)) > this.MuteLength)
                {
                    this.MuteLength += (double)(muteLengthNumericUpDown.Increment);
                    if (this.MuteLength > (double)(muteLengthNumericUpDown.Maximum))
                        this.MuteLength = (double)(muteLengthNumericUpDown.Maximum);
                }
                else
                {
                    this.MuteLength -= (double)(muteLengthNumericUpDown.Increment);
                    if (this.MuteLength < (double)(muteLengthNumericUpDown.Minimum))
                        this.MuteLength = (double)(muteLengthNumericUpDown.Minimum);
                }
                tempBool = true;
                // The box shows MuteLength rounded with halves away from zero, so 31.25 shows as
                // 31 and 46.875 as 47, while MuteLength keeps the fraction.
                muteLengthNumericUpDown.Value = (int)(Math.Round((double.Parse(MuteLength.ToString("G"))), MidpointRounding.AwayFromZero));
            }
            else
                tempBool = false;
        }

        void cancelButton_Click(object sender, EventArgs e)
        {
            // Only the result differs between the two buttons; MuteLength is left as it is either
            // way.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        void okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
