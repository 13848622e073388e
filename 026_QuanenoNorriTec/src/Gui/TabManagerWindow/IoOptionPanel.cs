/*
 * Builds the input and output option controls for one pin, laid out in three columns, on top of
 * the output-current and connection-type groups it inherits. Outside code attaches Windows Forms
 * bindings to each radio group through the Add methods after CreateOptions has built the groups.
 * Initialize clears those bindings so a page can be bound again. InitializeOptionBy shows or hides
 * the input groups and moves the inherited groups, depending on whether the parent's title starts
 * with "I". It also sets two input-type labels from the IC series and the project's VDD voltage
 * index. The rule methods then enable or disable buttons as input, hold and noise-trigger settings
 * change.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public class IoOptionPanel : DefaultOptionPanel
    {
        /// <summary>
        /// Every button and group below stays null until CreateOptions runs.
        /// </summary>
        protected RadioButton inputRadioButton;
        protected RadioButton outputRadioButton;
        protected RadioButton edgeRadioButton;
        protected RadioButton levelRadioButton;
        protected RadioButton unholdRadioButton;
        protected RadioButton holdRadioButton;
        protected RadioButton retriggerRadioButton;
        protected RadioButton iretriggerRadioButton;
        protected RadioButton debounceShortRadioButton;
        protected RadioButton debounceLongRadioButton;
        protected RadioButton cdsPlus1mRadioButton;
        protected RadioButton cdsRadioButton;
        protected RadioButton oneMRadioButton;
        protected RadioButton floatingRadioButton;

        protected RadioGroupBox ioTypeRadioGroupBox;
        protected RadioGroupBox triggerModeTypeRadioGroupBox;
        protected RadioGroupBox edgeRadioGroupBox;
        protected RadioGroupBox unholdRadioGroupBox;
        protected RadioGroupBox retriggerRadioGroupBox;
        protected RadioGroupBox debounceRadioGroupBox;
        protected RadioGroupBox inputTypeRadioGroupBox;

        /// <summary>
        /// Each Add method ignores the binding when its group has not been built yet, except
        /// AddIoTypeBinding.
        /// </summary>
        public void AddEdgeBinding(Binding binding)
        {
            if (edgeRadioGroupBox != null)
            {
                edgeRadioGroupBox.DataBindings.Add(binding);
            }
        }

        public void AddDebounceBinding(Binding binding)
        {
            if (debounceRadioGroupBox != null)
            {
                debounceRadioGroupBox.DataBindings.Add(binding);
            }
        }

        public void AddInputTypeBinding(Binding binding)
        {
            if (inputTypeRadioGroupBox != null)
            {
                inputTypeRadioGroupBox.DataBindings.Add(binding);
            }
        }

        /// <summary>
        /// Has no null check, so CreateOptions must have run before this is called.
        /// </summary>
        public void AddIoTypeBinding(Binding binding)
        {
            ioTypeRadioGroupBox.DataBindings.Add(binding);
        }

        public void AddIrretriggerBinding(Binding binding)
        {
            if (retriggerRadioGroupBox != null)
            {
                retriggerRadioGroupBox.DataBindings.Add(binding); 
            }
        }

        /// <summary>
        /// The Parse handler is attached only when the group exists, so the hold rule runs only for
        /// bindings that are actually added.
        /// </summary>
        public void AddHoldBinding(Binding binding)
        {
            if (unholdRadioGroupBox != null)
            {
                binding.Parse += new ConvertEventHandler(HoldBinding_Parse);
                unholdRadioGroupBox.DataBindings.Add(binding);
            }
        }

        /// <summary>
        /// Runs when the unhold group's value is written back to the data source. It needs a
        /// non-null value and a data source that is null or an ITriggerOption.
        /// </summary>
        private void HoldBinding_Parse(object sender, ConvertEventArgs e)
        {
            var isHold = false;
            var holdValue = 0;

            // The value is read through its string form, so both 1 and "1" count as hold. Values
            // such as 0, "2" or "abc" count as not hold.
            if (int.TryParse(e.Value.ToString(), out holdValue) && holdValue == 1)
                isHold = true;

            // Hold disables both retrigger choices. Any other value enables them again.
            if (isHold)
            {
                retriggerRadioButton.Enabled = false;
                iretriggerRadioButton.Enabled = false;
            }
            else
            {
                retriggerRadioButton.Enabled = true;
                iretriggerRadioButton.Enabled = true;
            }

            // In hold mode the data source is forced to irretrigger. Leaving hold does not reset
            // IsIrretrigger.
            var dataSource = (ITriggerOption)(sender as Binding).DataSource;
            if (dataSource != null)
            {
                if (isHold && dataSource.IsIrretrigger == false)
                {
                    dataSource.IsIrretrigger = true;
                }
            }
        }

        public void AddTriggerModeBinding(Binding binding)
        {
            if (triggerModeTypeRadioGroupBox != null)
            {
                triggerModeTypeRadioGroupBox.DataBindings.Add(binding);
            }
        }

        /// <summary>
        /// The panel must have a parent before this is called, because the parent's title decides
        /// the layout. StartsWith here is case-sensitive, so a title such as "io1" takes the output
        /// branch.
        /// </summary>
        internal void InitializeOptionBy(IcSeries icSeries)
        {
            // Output layout: the io choice is set to index 0 and hidden. Every input group is
            // hidden, and the two inherited groups move to the top-left corner. Their buttons are
            // spaced 24 pixels apart instead of 29.
            if (!this.Parent.Text.StartsWith("I"))
            {
                ioTypeRadioGroupBox.SelectedIndex = 0;
                ioTypeRadioGroupBox.Visible = false;
                triggerModeTypeRadioGroupBox.Visible = false;
                edgeRadioGroupBox.Visible = false;
                unholdRadioGroupBox.Visible = false;
                retriggerRadioGroupBox.Visible = false;
                debounceRadioGroupBox.Visible = false;
                inputTypeRadioGroupBox.Visible = false;

                // Output current at y 6 with height 48 ends at y 54, so the connection-type group
                // starts at y 57, 3 pixels below.
                outputCurrentRadioGroupBox.Location = new Point(6, 6);
                outputCurrentRadioGroupBox.Size = new Size(122, 48);

                connectedTypeRadioGroupBox.Location = new Point(6, 57);
                connectedTypeRadioGroupBox.Size = new Size(122, 95);
                sinkRadioButton.Location = new Point(12, 21);
                constantSinkRadioButton.Location = new Point(12, 45);
                driveRadioButton.Location = new Point(12, 69);
            } 
            else
            {
                // Input layout: the io choice is set to index 1, the input groups are shown, and
                // the CreateOptions placement of the inherited groups in the right column at x 329
                // is put back. The output-side controls are disabled in this branch.
                ioTypeRadioGroupBox.SelectedIndex = 1;
                ioTypeRadioGroupBox.Visible = true;
                triggerModeTypeRadioGroupBox.Visible = true;
                edgeRadioGroupBox.Visible = true;
                unholdRadioGroupBox.Visible = true;
                retriggerRadioGroupBox.Visible = true;
                debounceRadioGroupBox.Visible = true;
                inputTypeRadioGroupBox.Visible = true;

                outputCurrentComboBox.Enabled = false;
                outputCurrentRadioGroupBox.Location = new Point(329, 53);

                sinkRadioButton.Enabled = false;
                constantSinkRadioButton.Enabled = false;
                driveRadioButton.Enabled = false;

                connectedTypeRadioGroupBox.Location = new Point(329, 108);
                connectedTypeRadioGroupBox.Size = new Size(122, 106);
                sinkRadioButton.Location = new Point(12, 26);
                constantSinkRadioButton.Location = new Point(12, 55);
                driveRadioButton.Location = new Point(12, 84);
            }

            // For NY1C007A, VDD index 0 gives the 330K labels and index 1 gives the 380K labels.
            // Any other index leaves the labels as they were. Every other series gets the 1.5M
            // labels.
            if (icSeries == IcSeries.NY1C007A)
            {
                if (ProjectServices.CurrentProject.Settings.VddVoltageIndex == 0)
                {
                    this.cdsPlus1mRadioButton.Text = "CDS+330K";
                    this.oneMRadioButton.Text = "330K";
                }
                else if (ProjectServices.CurrentProject.Settings.VddVoltageIndex == 1)
                {
                    this.cdsPlus1mRadioButton.Text = "CDS+380K";
                    this.oneMRadioButton.Text = "380K";
                }
            }
            else
            {
                this.cdsPlus1mRadioButton.Text = "CDS+1.5M";
                this.oneMRadioButton.Text = "1.5M";
            }
        }

        /// <summary>
        /// Uses the same label rules as InitializeOptionBy, but reads the series from the current
        /// project instead of taking it as an argument.
        /// </summary>
        internal void RefreshInputTypeTextByVddVoltage()
        {
            if (ProjectServices.CurrentProject.IcName == IcSeries.NY1C007A)
            {
                if (ProjectServices.CurrentProject.Settings.VddVoltageIndex == 0)
                {
                    this.cdsPlus1mRadioButton.Text = "CDS+330K";
                    this.oneMRadioButton.Text = "330K";
                }
                else if (ProjectServices.CurrentProject.Settings.VddVoltageIndex == 1)
                {
                    this.cdsPlus1mRadioButton.Text = "CDS+380K";
                    this.oneMRadioButton.Text = "380K";
                }
            }
            else
            {
                this.cdsPlus1mRadioButton.Text = "CDS+1.5M";
                this.oneMRadioButton.Text = "1.5M";
            }
        }

        /// <summary>
        /// Both io choices are disabled only in one case: okyIsInput is false and enNoiseTrigger is
        /// true. Every other combination enables them.
        /// </summary>
        protected internal virtual void IoTypeRule(bool okyIsInput, bool enNoiseTrigger)
        {
            if (okyIsInput == false && enNoiseTrigger == true)
            {
                inputRadioButton.Enabled = false;
                outputRadioButton.Enabled = false;
            }
            else
            {
                inputRadioButton.Enabled = true;
                outputRadioButton.Enabled = true;
            }
        }

        /// <summary>
        /// base.CreateOptions runs first, because the inherited output-current and connection-type
        /// controls are moved and disabled at the end of this method.
        /// </summary>
        protected override void CreateOptions()
        {
            base.CreateOptions();

            // The inherited onLoading flag stays set while the groups are built, and is cleared as
            // the last step.
            this.onLoading = true;

            ioTypeRadioGroupBox = new RadioGroupBox();
            ioTypeRadioGroupBox.Location = new Point(6, 3);
            ioTypeRadioGroupBox.Size = new Size(445, 44);
            ioTypeRadioGroupBox.Text = string.Empty;
            // Every group built here sends its selection changes to the same inherited
            // DoSelectedIndexChanged handler.
            ioTypeRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            this.Controls.Add(ioTypeRadioGroupBox);

            inputRadioButton = new RadioButton();
            inputRadioButton.AutoSize = true;
            inputRadioButton.Location = new Point(12, 16);
            inputRadioButton.Text = "Input";

            outputRadioButton = new RadioButton();
            outputRadioButton.AutoSize = true;
            outputRadioButton.Location = new Point(196, inputRadioButton.Location.Y);
            outputRadioButton.Text = "Output";

            ioTypeRadioGroupBox.Controls.Add(outputRadioButton);
            ioTypeRadioGroupBox.Controls.Add(inputRadioButton);
            // Index 1 is the starting io choice, and the same value InitializeOptionBy sets for
            // input pages.
            ioTypeRadioGroupBox.SelectedIndex = 1;

            triggerModeTypeRadioGroupBox = new RadioGroupBox();
            triggerModeTypeRadioGroupBox.Location = new Point(6, 53);
            triggerModeTypeRadioGroupBox.Size = new Size(183, 160);
            triggerModeTypeRadioGroupBox.Text = "Trigger Mode";
            this.Controls.Add(triggerModeTypeRadioGroupBox);

            // Edge, unhold and retrigger groups are stacked inside the trigger-mode group at y 15,
            // 62 and 110, about 47 pixels apart. Each fits into its 44 pixel height.
            edgeRadioGroupBox = new RadioGroupBox(true, 0);
            edgeRadioGroupBox.Location = new Point(6, 15);
            edgeRadioGroupBox.Size = new Size(171, 44);
            edgeRadioGroupBox.Text = string.Empty;
            edgeRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            triggerModeTypeRadioGroupBox.Controls.Add(edgeRadioGroupBox);

            edgeRadioButton = new RadioButton();
            edgeRadioButton.AutoSize = true;
            edgeRadioButton.Location = new Point(6, 16);
            edgeRadioButton.Text = "Edge";

            levelRadioButton = new RadioButton();
            levelRadioButton.AutoSize = true;
            levelRadioButton.Location = new Point(84, edgeRadioButton.Location.Y);
            levelRadioButton.Text = "Level";

            // Buttons are added in the order level, edge, which differs from their left-to-right
            // order.
            edgeRadioGroupBox.Controls.Add(levelRadioButton);
            edgeRadioGroupBox.Controls.Add(edgeRadioButton);

            unholdRadioGroupBox = new RadioGroupBox(true, 0);
            unholdRadioGroupBox.Location = new Point(6, 62);
            unholdRadioGroupBox.Size = new Size(171, 44);
            unholdRadioGroupBox.Text = string.Empty;
            unholdRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            triggerModeTypeRadioGroupBox.Controls.Add(unholdRadioGroupBox);

            unholdRadioButton = new RadioButton();
            unholdRadioButton.AutoSize = true;
            unholdRadioButton.Location = new Point(6, 16);
            unholdRadioButton.Text = "Unhold";

            holdRadioButton = new RadioButton();
            holdRadioButton.AutoSize = true;
            holdRadioButton.Location = new Point(84, unholdRadioButton.Location.Y);
            holdRadioButton.Text = "Hold";

            unholdRadioGroupBox.Controls.Add(unholdRadioButton);
            unholdRadioGroupBox.Controls.Add(holdRadioButton);

            retriggerRadioGroupBox = new RadioGroupBox(true, 0);
            retriggerRadioGroupBox.Location = new Point(6, 110);
            retriggerRadioGroupBox.Size = new Size(171, 44);
            retriggerRadioGroupBox.Text = string.Empty;
            retriggerRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            triggerModeTypeRadioGroupBox.Controls.Add(retriggerRadioGroupBox);

            retriggerRadioButton = new RadioButton();
            retriggerRadioButton.AutoSize = true;
            retriggerRadioButton.Location = new Point(6, 16);
            retriggerRadioButton.Text = "Retrigger";

            iretriggerRadioButton = new RadioButton();
            iretriggerRadioButton.AutoSize = true;
            iretriggerRadioButton.Location = new Point(84, retriggerRadioButton.Location.Y);
            iretriggerRadioButton.Text = "Irretrigger";

            retriggerRadioGroupBox.Controls.Add(retriggerRadioButton);
            retriggerRadioGroupBox.Controls.Add(iretriggerRadioButton);

            debounceRadioGroupBox = new RadioGroupBox(true, 0);
            debounceRadioGroupBox.Location = new Point(195, 53);
            debounceRadioGroupBox.Size = new Size(128, 48);
            debounceRadioGroupBox.Text = "Debounce";
            debounceRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            this.Controls.Add(debounceRadioGroupBox);

            debounceShortRadioButton = new RadioButton();
            debounceShortRadioButton.AutoSize = true;
            debounceShortRadioButton.Location = new Point(10, 20);
            debounceShortRadioButton.Text = "Short";

            debounceLongRadioButton = new RadioButton();
            debounceLongRadioButton.AutoSize = true;
            debounceLongRadioButton.Location = new Point(68, debounceShortRadioButton.Location.Y);
            debounceLongRadioButton.Text = "Long";

            debounceRadioGroupBox.Controls.Add(debounceLongRadioButton);
            debounceRadioGroupBox.Controls.Add(debounceShortRadioButton);

            // The input-type group is built with 2 as its second argument, while the other input
            // groups use 0.
            inputTypeRadioGroupBox = new RadioGroupBox(true, 2);
            inputTypeRadioGroupBox.Location = new Point(195, 107);
            inputTypeRadioGroupBox.Size = new Size(128, 107);
            inputTypeRadioGroupBox.Text = "Input Type";
            inputTypeRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            this.Controls.Add(inputTypeRadioGroupBox);

            cdsPlus1mRadioButton = new RadioButton();
            cdsPlus1mRadioButton.AutoSize = true;
            cdsPlus1mRadioButton.Location = new Point(10, 18);
            cdsPlus1mRadioButton.Text = "CDS+1.5M";

            cdsRadioButton = new RadioButton();
            cdsRadioButton.AutoSize = true;
            cdsRadioButton.Location = new Point(10, 40);
            cdsRadioButton.Text = "CDS";

            oneMRadioButton = new RadioButton();
            oneMRadioButton.AutoSize = true;
            // At 18 + 44 = 62, this places 1.5M between CDS at y 40 and Floating at y 83.
            oneMRadioButton.Location = new Point(10, cdsPlus1mRadioButton.Location.Y + 44);
            oneMRadioButton.Text = "1.5M";

            floatingRadioButton = new RadioButton();
            floatingRadioButton.AutoSize = true;
            floatingRadioButton.Location = new Point(10, 83);
            floatingRadioButton.Text = "Floating";

            // Buttons are added as CDS, Floating, CDS+1.5M, 1.5M, which differs from their
            // top-to-bottom order of CDS+1.5M, CDS, 1.5M, Floating.
            inputTypeRadioGroupBox.Controls.Add(cdsRadioButton);
            inputTypeRadioGroupBox.Controls.Add(floatingRadioButton);
            inputTypeRadioGroupBox.Controls.Add(cdsPlus1mRadioButton);
            inputTypeRadioGroupBox.Controls.Add(oneMRadioButton);

            // Starts in the input layout: the same placement and disabling as the input branch of
            // InitializeOptionBy.
            outputCurrentComboBox.Enabled = false;
            outputCurrentRadioGroupBox.Location = new Point(329, 53);

            sinkRadioButton.Enabled = false;
            constantSinkRadioButton.Enabled = false;
            driveRadioButton.Enabled = false;

            connectedTypeRadioGroupBox.Location = new Point(329, 108);
            connectedTypeRadioGroupBox.Size = new Size(122, 106);
            sinkRadioButton.Location = new Point(12, 26);
            constantSinkRadioButton.Location = new Point(12, 55);
            driveRadioButton.Location = new Point(12, 84);
            this.onLoading = false;
        }

        /// <summary>
        /// Clearing every group's bindings lets the Add methods bind the same properties again.
        /// Windows Forms rejects a second binding to an already bound property. The null checks let
        /// this run before CreateOptions.
        /// </summary>
        protected internal override void Initialize()
        {
            base.Initialize();

            if (ioTypeRadioGroupBox != null)
            {
                ioTypeRadioGroupBox.DataBindings.Clear(); 
            }

            if (edgeRadioGroupBox != null)
            {
                edgeRadioGroupBox.DataBindings.Clear(); 
            }

            if (unholdRadioGroupBox != null)
            {
                unholdRadioGroupBox.DataBindings.Clear();
            }

            if (retriggerRadioGroupBox != null)
            {
                retriggerRadioGroupBox.DataBindings.Clear();
            }

            if (debounceRadioGroupBox != null)
            {
                debounceRadioGroupBox.DataBindings.Clear();
            }

            if (inputTypeRadioGroupBox != null)
            {
                inputTypeRadioGroupBox.DataBindings.Clear();
            }
        }

        /// <summary>
        /// Enables or disables every input button together with isInput. This also re-enables the
        /// retrigger buttons when a hold is in force, so HoldIrretriggerRule has to run after this
        /// to keep them disabled.
        /// </summary>
        protected internal override void IsInputOptionRules(bool isInput)
        {
            edgeRadioButton.Enabled = isInput;
            levelRadioButton.Enabled = isInput;
            holdRadioButton.Enabled = isInput;
            unholdRadioButton.Enabled = isInput;
            retriggerRadioButton.Enabled = isInput;
            iretriggerRadioButton.Enabled = isInput;
            debounceShortRadioButton.Enabled = isInput;
            debounceLongRadioButton.Enabled = isInput;
            cdsPlus1mRadioButton.Enabled = isInput;
            cdsRadioButton.Enabled = isInput;
            oneMRadioButton.Enabled = isInput;
            floatingRadioButton.Enabled = isInput;

            base.IsInputOptionRules(isInput);
        }

        /// <summary>
        /// When hold is set, this also forces the retrigger group to index 1 before disabling it.
        /// HoldBinding_Parse instead sets IsIrretrigger on the data source.
        /// </summary>
        protected internal void HoldIrretriggerRule(bool isHold)
        {
            if (isHold)
            {
                retriggerRadioButton.Enabled = false;
                retriggerRadioGroupBox.SelectedIndex = 1;
                iretriggerRadioButton.Enabled = false;
            }
            else
            {
                retriggerRadioButton.Enabled = true;
                iretriggerRadioButton.Enabled = true;
            }
        }
    }
}
