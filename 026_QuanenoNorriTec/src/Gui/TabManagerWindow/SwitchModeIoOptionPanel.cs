/*
 * Extends the default option panel with an Input Type box of four radio buttons, placed left of
 * the output-current and connected-type boxes that come from the base panel. CreateOptions builds
 * it after the base options. InitializeOptionBy then hides it and moves the other boxes left for
 * chips whose series name contains 03A or 03B, and relabels two buttons for NY1C007A by VDD
 * voltage index. IsInputOptionRules enables the input types only for an input pin, and Initialize
 * drops old data bindings before the base runs again.
 */
using System;
using System.Windows.Forms;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public class SwitchModeIoOptionPanel : DefaultOptionPanel
    {
        protected RadioButton smDisableRadioButton;
        protected RadioButton smEnableRadioButton;

        protected RadioButton cdsPlus1mRadioButton;
        protected RadioButton cdsRadioRadioButton;
        protected RadioButton oneMRadioButton;
        protected RadioButton floatingRadioButton;
        protected RadioGroupBox inputTypeRadioGroupBox;
        protected RadioGroupBox ioTypeRadioGroupBox;

        #region AddInputTypeBinding()

        /// <summary>
        /// Ignored when CreateOptions has not yet created the box, so the binding is dropped rather
        /// than kept for later.
        /// </summary>
        public void AddInputTypeBinding(Binding binding)
        {
            if (inputTypeRadioGroupBox == null)
                return;
            inputTypeRadioGroupBox.DataBindings.Add(binding);
        }

        #endregion

        #region CreateOptions()

        protected override void CreateOptions()
        {
            // Base options come first because the last lines move outputCurrentRadioGroupBox,
            // outputCurrentComboBox and connectedTypeRadioGroupBox, which must exist by then.
            base.CreateOptions();
            onLoading = true;
            inputTypeRadioGroupBox = new RadioGroupBox(true, 1);
            inputTypeRadioGroupBox.Location = new System.Drawing.Point(6, 6);
            inputTypeRadioGroupBox.Size = new System.Drawing.Size(148, 151);
            inputTypeRadioGroupBox.Text = "Input Type";
            inputTypeRadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            Controls.Add(inputTypeRadioGroupBox);

            cdsPlus1mRadioButton = new RadioButton();
            cdsPlus1mRadioButton.AutoSize = true;
            cdsPlus1mRadioButton.Location = new System.Drawing.Point(10, 26);
            cdsPlus1mRadioButton.Text = "CDS+1.5M";

            cdsRadioRadioButton = new RadioButton();
            cdsRadioRadioButton.AutoSize = true;
            cdsRadioRadioButton.Location = new System.Drawing.Point(10, 60);
            cdsRadioRadioButton.Text = "CDS";

            oneMRadioButton = new RadioButton();
            oneMRadioButton.AutoSize = true;
            oneMRadioButton.Location = new System.Drawing.Point(10, 91);
            oneMRadioButton.Text = "1.5M";

            floatingRadioButton = new RadioButton();
            floatingRadioButton.AutoSize = true;
            floatingRadioButton.Location = new System.Drawing.Point(10, 122);
            floatingRadioButton.Text = "Floating";

            // The add order (CDS, Floating, CDS+1.5M, 1.5M) differs from the top-to-bottom screen
            // order given by the Y positions: CDS+1.5M at 26, CDS at 60, 1.5M at 91, Floating at
            // 122.
            inputTypeRadioGroupBox.Controls.Add(cdsRadioRadioButton);
            inputTypeRadioGroupBox.Controls.Add(floatingRadioButton);
            inputTypeRadioGroupBox.Controls.Add(cdsPlus1mRadioButton);
            inputTypeRadioGroupBox.Controls.Add(oneMRadioButton);

            outputCurrentRadioGroupBox.Location = new System.Drawing.Point(160, 6);
            outputCurrentComboBox.Location = new System.Drawing.Point(12, 18);
            connectedTypeRadioGroupBox.Location = new System.Drawing.Point(160, 63);

            onLoading = false;
        }

        #endregion

        #region Initialize()

        protected internal override void Initialize()
        {
            // Clearing first lets a later AddInputTypeBinding bind the same property again;
            // WinForms throws when one control property gets a second binding.
            if (inputTypeRadioGroupBox != null)
                inputTypeRadioGroupBox.DataBindings.Clear();
            if (ioTypeRadioGroupBox != null)
                ioTypeRadioGroupBox.DataBindings.Clear();

            base.Initialize();
        }

        #endregion

        #region InitializeOptionBy()

        internal void InitializeOptionBy(Core.IcSeries icSeries)
        {
            // Matches on the enum name text, so NY1A003A, NY1A103A, NY1A003B and NY1A103B hide the
            // input box, while names such as NY1B005A keep it.
            if (icSeries.ToString().Contains("03A") || icSeries.ToString().Contains("03B"))
            {
                inputTypeRadioGroupBox.Visible = false;
                // With the input box hidden, the output-current and connected-type boxes move from
                // x = 160 to x = 6 and take a 122-pixel width.
                outputCurrentRadioGroupBox.Location = new System.Drawing.Point(6, 6);
                outputCurrentRadioGroupBox.Size = new System.Drawing.Size(122, 48);
                connectedTypeRadioGroupBox.Location = new System.Drawing.Point(6, 57);
                connectedTypeRadioGroupBox.Size = new System.Drawing.Size(122, 95);
            }
            else
            {
                inputTypeRadioGroupBox.Visible = true;
                outputCurrentRadioGroupBox.Location = new System.Drawing.Point(160, 6);
                outputCurrentComboBox.Location = new System.Drawing.Point(12, 18);
                connectedTypeRadioGroupBox.Location = new System.Drawing.Point(160, 63);
            }

            if (icSeries == Core.IcSeries.NY1C007A)
            {
                // Index 0 gives the 330K labels and index 1 the 380K labels; any other index
                // leaves the button texts as they were.
                if (ProjectServices.CurrentProject.Settings.VddVoltageIndex == 0)
                {
                    cdsPlus1mRadioButton.Text = "CDS+330K";
                    oneMRadioButton.Text = "330K";
                }
                else if (ProjectServices.CurrentProject.Settings.VddVoltageIndex == 1)
                {
                    cdsPlus1mRadioButton.Text = "CDS+380K";
                    oneMRadioButton.Text = "380K";
                }

            }
            else
            {
                cdsPlus1mRadioButton.Text = "CDS+1.5M";
                oneMRadioButton.Text = "1.5M";
            }
        }

        #endregion

        #region RefreshInputTypeTextByVddVoltage()

        internal void RefreshInputTypeTextByVddVoltage()
        {

            // Same labelling rule as InitializeOptionBy, but the chip is read from
            // ProjectServices.CurrentProject instead of being passed in.
            if (ProjectServices.CurrentProject.IcName == Core.IcSeries.NY1C007A)
            {
                if (ProjectServices.CurrentProject.Settings.VddVoltageIndex == 0)
                {
                    cdsPlus1mRadioButton.Text = "CDS+330K";
                    oneMRadioButton.Text = "330K";
                }
                else if (ProjectServices.CurrentProject.Settings.VddVoltageIndex == 1)
                {
                    cdsPlus1mRadioButton.Text = "CDS+380K";
                    oneMRadioButton.Text = "380K";
                }
            }
            else
            {
                cdsPlus1mRadioButton.Text = "CDS+1.5M";
                oneMRadioButton.Text = "1.5M";
            }
        }

        #endregion

        #region IsInputOptionRules()

        protected internal override void IsInputOptionRules(bool isInput)
        {
            // An input pin is reset to index 1 of the box before the buttons are enabled; a
            // non-input pin keeps its selection, but all four buttons are disabled.
            if (isInput)
                inputTypeRadioGroupBox.SelectedIndex = 1;

            cdsPlus1mRadioButton.Enabled = isInput;
            cdsRadioRadioButton.Enabled = isInput;
            oneMRadioButton.Enabled = isInput;
            floatingRadioButton.Enabled = isInput;
            base.IsInputOptionRules(isInput);
        }

        #endregion
    }
}
