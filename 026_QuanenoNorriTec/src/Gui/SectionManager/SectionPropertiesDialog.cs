/*
 * Shows a fixed-size form where the user edits a section's name and signal length. The constructor
 * stores the section and builds every control in InitialComponent, which reads the current length
 * from the project's copy of the section. Mute sections get a range bounded by MaxMuteLength, and
 * other sections get a range starting at the chip time base. Pressing OK checks the name against
 * ExistSectionNames, writes SectionName and SignalLength and closes with DialogResult.OK, so
 * callers should read those properties only after that result. OnPaint keeps the mute layout and
 * range in step with MaxMuteLength, which can be changed after construction.
 */
#region

using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

using Quaneno.Action.Core;
using Quaneno.Action.Gui;

using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Utility;
using Quaneno.NorriTec.Services.Project;

#endregion

namespace Quaneno.NorriTec.Gui.SectionManager
{
    /// <summary>
    /// Section屬性對話視窗
    /// </summary>
    public class SectionPropertiesDialog : Form
    {
        #region --- Fields ---

        private Label sectionNameLabel;

        private TextBox sectionNameTextBox;

        private Label signalLengthLabel;

        private NumericUpDown signalLengthNumericUpDown;

        private Label signalLengthUnitLabel;

        private Button okButton;

        private Button cancelButton;

        /// <summary>
        /// Blue pen for the separator line that OnPaint draws above the buttons.
        /// </summary>
        private Pen drawLineColor;

        /// <summary>
        /// Section being edited; its IsMute flag picks the range, the unit text and the alignment
        /// done when OK is pressed.
        /// </summary>
        private readonly ISection currentSection;

        #endregion

        #region --- Properties ---

        /// <summary>
        /// 目前編輯Section名稱
        /// </summary>
        public string SectionName { get; private set; } = "";

        /// <summary>
        /// 訊號長度
        /// </summary>
        public double SignalLength { get; private set; }

        /// <summary>
        /// 已存在的Section名稱清單
        /// </summary>
        public List<string> ExistSectionNames { get; set; }

        /// <summary>
        /// 最大Mute長度
        /// </summary>
        public double MaxMuteLength { get; set; } = 1000;

        #endregion

        #region ***** Interface *****

        /// <summary>
        /// Section屬性對話視窗
        /// </summary>
        public SectionPropertiesDialog(ISection Section, double MaxMuteLength)
        {
            currentSection = Section;
            // The name is copied before InitialComponent runs, because both the text box and the
            // project lookup for the length read SectionName.
            SectionName = currentSection.Name;
            this.MaxMuteLength = MaxMuteLength;
            CenterToScreen();
            AcceptButton = okButton;
            CancelButton = cancelButton;

            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;

            Text = "Section Properties";

            InitialComponent();
        }

        #endregion

        #region ***** Methods *****

        /// <summary>
        /// Lays the controls out from top to bottom, placing each one from the position and size of
        /// controls already built, so the order in which they are created matters.
        /// </summary>
        private void InitialComponent()
        {
            int tempY = 10;

            sectionNameLabel = new Label();
            sectionNameLabel.AutoSize = true;
            sectionNameLabel.Location = new Point(10, tempY + 3);
            sectionNameLabel.Text = "Section Name :";
            Controls.Add(sectionNameLabel);

            sectionNameTextBox = new TextBox();
            sectionNameTextBox.Location = new Point(sectionNameLabel.Location.X + sectionNameLabel.Width + 3, tempY);
            sectionNameTextBox.Width = 100;
            sectionNameTextBox.Text = SectionName;
            sectionNameTextBox.Select();
            sectionNameTextBox.KeyPress += sectionNameTextBox_KeyPress;

            Controls.Add(sectionNameTextBox);

            signalLengthLabel = new Label();
            signalLengthLabel.AutoSize = true;
            signalLengthLabel.Location = new Point(sectionNameLabel.Location.X, sectionNameLabel.Location.Y + sectionNameLabel.Height + 20);
            signalLengthLabel.Text = "Signal Length :";
            Controls.Add(signalLengthLabel);

            signalLengthNumericUpDown = new NumericUpDown();
            signalLengthNumericUpDown.Location = new Point(signalLengthLabel.Location.X + signalLengthLabel.Width + 3, signalLengthLabel.Location.Y - 5);
            signalLengthNumericUpDown.Size = new Size(80, signalLengthNumericUpDown.Height);

            // The starting length is the time of the last node in the first channel of the
            // project's section with this name. That section must therefore exist and have at
            // least one channel holding at least one node.
            var lSection = ProjectServices.GetSection(SectionName);
            SignalLength = lSection.Channels[0].Nodes[lSection.Channels[0].Nodes.Count - 1].Time;
            if (currentSection.IsMute)
            {
                // Mute sections run from 62.5 (625 with one decimal place) up to MaxMuteLength, in
                // steps of 62.5.
                signalLengthNumericUpDown.Maximum = (decimal)MaxMuteLength;
                signalLengthNumericUpDown.Minimum = new decimal(625, 0, 0, false, 1);
                signalLengthNumericUpDown.Increment = decimal.Parse((62.5f).ToString());
            }
            else
            {
                // Other sections range from one chip time base up to 1,000,000, stepping by the
                // time base.
                signalLengthNumericUpDown.Maximum = new decimal(1000000);
                signalLengthNumericUpDown.Minimum = (decimal)ChipSpecification.TimeBase;
                signalLengthNumericUpDown.Increment = decimal.Parse(ChipSpecification.TimeBase.ToString());
            }
            // NumericUpDown throws when Value is set outside Minimum and Maximum, so an overlong
            // mute length is clamped to the maximum. A non-mute length must already lie within the
            // range set above.
            if (currentSection.IsMute && (decimal)SignalLength > signalLengthNumericUpDown.Maximum)
            {
                signalLengthNumericUpDown.Value = signalLengthNumericUpDown.Maximum;
            }
            else
            {
                signalLengthNumericUpDown.Value = decimal.Parse(SignalLength.ToString());
            }
            signalLengthNumericUpDown.KeyPress += signalLengthNumericUpDown_KeyPress;

            Controls.Add(signalLengthNumericUpDown);

            signalLengthUnitLabel = new Label();
            signalLengthUnitLabel.AutoSize = true;
            if (currentSection.IsMute)
            {
                signalLengthUnitLabel.Text = "ms ( 63 ~ " + MaxMuteLength.ToString() + ")";
            }
            else
            {
                signalLengthUnitLabel.Text = "ms ( >= 8 )";
            }

            Controls.Add(signalLengthUnitLabel);
            signalLengthUnitLabel.Location = new Point(signalLengthNumericUpDown.Location.X + signalLengthNumericUpDown.Width + 3, signalLengthNumericUpDown.Location.Y + 4);


            cancelButton = new Button();
            cancelButton.AutoSize = false;
            cancelButton.Size = new Size(70, 24);
            cancelButton.Location = new Point(Width - cancelButton.Width - 13, signalLengthNumericUpDown.Location.Y + signalLengthNumericUpDown.Height + 18);

            cancelButton.Text = "Cancel";
            cancelButton.Click += cancelButton_Click;

            Controls.Add(cancelButton);

            tempY += 10;

            okButton = new Button();
            okButton.AutoSize = false;
            okButton.Size = new Size(70, 24);
            okButton.Location = new Point(cancelButton.Location.X - cancelButton.Width - 5, cancelButton.Location.Y);

            okButton.Text = "OK";
            okButton.Click += okButton_Click;

            Controls.Add(okButton);

            // Fits the form to the unit label's right edge and the buttons' bottom edge, then
            // stretches the name text box so it ends where the unit label ends.
            Size = new Size(signalLengthUnitLabel.Location.X + signalLengthUnitLabel.Width + 15, cancelButton.Location.Y + cancelButton.Height + 38);
            sectionNameTextBox.Width = signalLengthUnitLabel.Location.X - sectionNameTextBox.Location.X + signalLengthUnitLabel.Width;

            // Now that the final form width is known, the buttons are placed again against the
            // right edge, with OK to the left of Cancel.
            cancelButton.Location = new Point(Width - cancelButton.Width - 13, signalLengthNumericUpDown.Location.Y + signalLengthNumericUpDown.Height + 18);
            okButton.Location = new Point(cancelButton.Location.X - cancelButton.Width - 5, cancelButton.Location.Y);

            drawLineColor = new Pen(Color.Blue);

            // Set again here because the buttons did not yet exist when the constructor first
            // assigned these properties.
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// 檢查名稱已存在
        /// </summary>
        private bool CheckSectionNameExisted(string SectionName)
        {
            // Does an exact, case-sensitive match against ExistSectionNames. That list must be set
            // before OK is pressed, since a null list makes the foreach throw. Whether the
            // section's own current name counts as taken depends on what the caller puts in the
            // list.
            bool returnValue = false;
            foreach (string sName in ExistSectionNames)
            {
                if (SectionName == sName)
                {
                    returnValue = true;
                    break;
                }
            }

            return returnValue;
        }

        private void signalLengthNumericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits, backspace (8) and Enter (13) get through, so a decimal point cannot be
            // typed and fractional lengths can only be reached with the up and down steps.
            if (!char.IsNumber(e.KeyChar) && e.KeyChar != 8 && e.KeyChar != 13)
            {
                e.Handled = true;
                return;
            }

            e.Handled = false;
        }

        private void sectionNameTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsNumber(e.KeyChar) && char.IsNumber(e.KeyChar) && e.KeyChar != 8 && e.KeyChar != 13)
            {
                e.Handled = true;
                return;
            }

            e.Handled = false;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The untrimmed text is checked against the existing names, and a blank name and a
            // taken name both lead to the same error message.
            if (!CheckSectionNameExisted(sectionNameTextBox.Text) && sectionNameTextBox.Text.Trim() != "")
            {
                SectionName = sectionNameTextBox.Text;
                if (currentSection.IsMute)
                {
                    // Mute lengths pass through GuiHandler.AlignToUnit with a unit of eight chip
                    // time bases before they are stored. Other lengths are stored as shown, and
                    // both kinds pass through float.
                    float lValue = (float)signalLengthNumericUpDown.Value;
                    SignalLength = (float)GuiHandler.AlignToUnit(lValue, ChipSpecification.TimeBase * 8f);
                }
                else
                {
                    SignalLength = (float)signalLengthNumericUpDown.Value;
                }

                // A DialogResult of OK is the signal for the caller to read SectionName and
                // SignalLength.
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                if (MessageBoxEx.Show(FormSingleton.MainForm, "Please enter section name.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error) == DialogResult.OK)
                {
                    // Puts focus back on the name box and selects its whole text so the user can
                    // retype it; the dialog stays open.
                    sectionNameTextBox.Focus();
                    sectionNameTextBox.Select(0, sectionNameTextBox.Text.Length);
                    return;
                }
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Cancel leaves SectionName and SignalLength as they were when loaded.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion

        #region --- Overrides ---

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The null checks guard against painting before InitialComponent has built the
            // controls.
            if (signalLengthUnitLabel != null)
            {
                // For mute sections, every paint refits the form to the unit label and places the
                // name box and buttons again against the new width.
                if (currentSection.IsMute)
                {
                    Size = new Size(signalLengthUnitLabel.Location.X + signalLengthUnitLabel.Width + 15, cancelButton.Location.Y + cancelButton.Height + 38);
                    sectionNameTextBox.Width = Width - 15 - sectionNameTextBox.Location.X;

                    cancelButton.Location = new Point(Width - cancelButton.Width - 13, signalLengthNumericUpDown.Location.Y + signalLengthNumericUpDown.Height + 18);
                    okButton.Location = new Point(cancelButton.Location.X - cancelButton.Width - 5, cancelButton.Location.Y);
                }
                else
                {
                    signalLengthUnitLabel.Text = "ms ( >= 8 )";
                }
            }

            if (signalLengthNumericUpDown != null && currentSection.IsMute)
            {
                // MaxMuteLength can be set publicly, so each paint lowers the current value to it
                // if needed and resets Maximum to it.
                if (signalLengthNumericUpDown.Value > (decimal)MaxMuteLength)
                {
                    signalLengthNumericUpDown.Value = (decimal)MaxMuteLength;
                }
                signalLengthNumericUpDown.Maximum = (decimal)MaxMuteLength;
            }

            // Draws the separator 10 pixels below the length box, running from 3 pixels left of
            // the labels to 15 pixels short of the form's width.
            e.Graphics.DrawLine(drawLineColor, sectionNameLabel.Location.X - 3, signalLengthNumericUpDown.Location.Y + signalLengthNumericUpDown.Height + 10, Width - 15, signalLengthNumericUpDown.Location.Y + signalLengthNumericUpDown.Height + 10);
        }

        #endregion

    }
}
