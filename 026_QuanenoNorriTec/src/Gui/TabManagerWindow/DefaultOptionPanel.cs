/*
 * Builds a scrollable panel holding an output-current drop-down and a three-button connect-type
 * group. It keeps the drop-down's choices and enabled state in step with the chosen connect type,
 * the input/output mode and the current chip. Both controls report selection changes to one
 * handler, which rebuilds the choice list when the connect type moves and then raises
 * ContentChanged unless the panel is still being built. Callers clear old bindings with
 * Initialize, add new ones with the Add...Binding methods, and apply mode and constant-current
 * settings through IsInputOptionRules and SetConstantCurrentIndex.
 */
namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Quaneno.NorriTec.Core;
    using System.Drawing;

    public class DefaultOptionPanel : Panel
    {
        protected const string DisableName = "Disable";
        protected const string EnableName = "Enable";
        protected RadioButton sinkRadioButton;
        protected RadioButton driveRadioButton;
        protected RadioButton constantSinkRadioButton;
        protected ComboBox outputCurrentComboBox;
        protected RadioGroupBox outputCurrentRadioGroupBox;
        protected RadioGroupBox connectedTypeRadioGroupBox;
        /// <summary>
        /// True only while CreateOptions runs; DoSelectedIndexChanged then skips the enabled-state
        /// update for connect types 0 and 2 and does not raise ContentChanged.
        /// </summary>
        protected bool onLoading;
        /// <summary>
        /// Last connect-type index passed to SetDo01DataSource; together with constantCurrentIndex
        /// and the chip name it chooses the output-current list.
        /// </summary>
        private int connectedTypeIndex;
        /// <summary>
        /// Picks the milliamp label set used for connect type 2 on chips that have one; starts at
        /// 0.
        /// </summary>
        private int constantCurrentIndex = 0;
        /// <summary>
        /// Raised with the original sender after a selection change in either control, but not
        /// during CreateOptions.
        /// </summary>
        public event EventHandler ContentChanged;

        public DefaultOptionPanel()
            : base()
        {
            // Double buffering, painting only in WM_PAINT and redraw on resize pair with the empty
            // OnPaintBackground so the panel is drawn in one pass by OnPaint.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            InitialComponent();
        }

        private void InitialComponent()
        {
            CreateOptions();
            this.AutoScroll = true;
        }

        protected virtual void CreateOptions()
        {
            // Set before any control exists so change notifications raised while the controls are
            // configured count as loading.
            this.onLoading = true;
            #region
            this.outputCurrentRadioGroupBox = new RadioGroupBox();
            this.outputCurrentRadioGroupBox.Location = new Point(6, 6);
            this.outputCurrentRadioGroupBox.Size = new Size(122, 48);
            this.outputCurrentRadioGroupBox.Text = "Output Current";
            this.Controls.Add(this.outputCurrentRadioGroupBox);

            this.outputCurrentComboBox = new ComboBox();
            this.outputCurrentComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.outputCurrentComboBox.ForeColor = Color.Maroon;
            this.outputCurrentComboBox.Location = new Point(12, 18);
            this.outputCurrentComboBox.Size = new Size(100, 20);
            // The combo box and the connect-type group share DoSelectedIndexChanged, which tells
            // them apart by sender type and group text.
            this.outputCurrentComboBox.SelectedIndexChanged += DoSelectedIndexChanged;
            this.outputCurrentRadioGroupBox.Controls.Add(this.outputCurrentComboBox);

            this.connectedTypeRadioGroupBox = new RadioGroupBox(true, 2);
            this.connectedTypeRadioGroupBox.Location = new Point(6, 57);
            this.connectedTypeRadioGroupBox.Size = new Size(122, 95);
            // The handler recognises the connect-type group by this exact caption, so changing the
            // text stops the list refresh and enabled-state logic.
            this.connectedTypeRadioGroupBox.Text = "Connect Type";
            this.connectedTypeRadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            this.Controls.Add(this.connectedTypeRadioGroupBox);

            this.sinkRadioButton = new RadioButton();
            this.sinkRadioButton.AutoSize = true;
            this.sinkRadioButton.Location = new Point(12, 21);
            this.sinkRadioButton.Text = "Sink";
            this.constantSinkRadioButton = new RadioButton();
            this.constantSinkRadioButton.AutoSize = true;
            this.constantSinkRadioButton.Location = new Point(12, 45);
            this.constantSinkRadioButton.Text = "Constant Sink";
            this.driveRadioButton = new RadioButton();
            this.driveRadioButton.AutoSize = true;
            this.driveRadioButton.Location = new Point(12, 69);
            this.driveRadioButton.Text = "Drive";
            // Buttons are added sink, drive, constant sink, which differs from their top-to-bottom
            // order on screen.
            this.connectedTypeRadioGroupBox.Controls.Add(this.sinkRadioButton);
            this.connectedTypeRadioGroupBox.Controls.Add(this.driveRadioButton);
            this.connectedTypeRadioGroupBox.Controls.Add(this.constantSinkRadioButton);
            // Set after the handler is attached and while onLoading is true, so any change
            // notification it raises fills the output-current list without firing ContentChanged.
            this.connectedTypeRadioGroupBox.SelectedIndex = 2;
            #endregion
            this.onLoading = false;
        }

        protected internal virtual void Initialize()
        {
            // Clearing lets the Add...Binding methods be called again for a new source, since a
            // control rejects a second binding to the same property.
            if (this.connectedTypeRadioGroupBox != null)
                this.connectedTypeRadioGroupBox.DataBindings.Clear();
            if (this.outputCurrentComboBox != null)
                this.outputCurrentComboBox.DataBindings.Clear();
        }

        protected internal virtual void IsInputOptionRules(bool isInput)
        {
            // All three buttons share one enabled state. For example, isInput false with connect
            // type 1 enables the buttons but keeps the combo disabled, while connect type 0 or 2
            // enables it.
            this.sinkRadioButton.Enabled = !isInput;
            this.constantSinkRadioButton.Enabled = !isInput;
            this.driveRadioButton.Enabled = !isInput;
            if (isInput)
            {
                this.outputCurrentComboBox.Enabled = false;
            }
            else if (connectedTypeRadioGroupBox.SelectedIndex != 1)
            {
                // sinkRadioButton.Enabled was just set to !isInput, so in this branch the combo
                // ends up enabled.
                this.outputCurrentComboBox.Enabled = sinkRadioButton.Enabled;
            }
            else { this.outputCurrentComboBox.Enabled = false; }
                
        }

        public void AddConnectedTypeBinding(Binding binding)
        {
            if (this.connectedTypeRadioGroupBox != null)
                this.connectedTypeRadioGroupBox.DataBindings.Add(binding);
        }

        public void AddOutputCurrentBinding(Binding binding)
        {
            // Unlike the connection-type binding, this has no null check and relies on
            // CreateOptions having created the combo box.
            // The list was given in the constructor, before the panel had a parent: the binding
            // context is handed over here so the list is filled before the index is pushed (Mono
            // does not pass it down to a list control parented later).
            this.outputCurrentComboBox.BindingContext = this.BindingContext;
            this.outputCurrentComboBox.DataBindings.Add(binding);
        }

        private void RefreshOutputCurrentContent()
        {
            var data = new BindingList<string>();

            // These five chips share one rule set; only ANA differs, in the constant-current case
            // 1 labels below.
            if (ChipSpecification.ChipInfo.Name == IcSeries.NY1A003A || ChipSpecification.ChipInfo.Name == IcSeries.NY1A103A || ChipSpecification.ChipInfo.Name == IcSeries.NY1A003B || ChipSpecification.ChipInfo.Name == IcSeries.NY1A103B || ChipSpecification.ChipInfo.Name == IcSeries.ANA)
            {
                if (this.connectedTypeIndex == 0)
                {
                    data.Add("100%");
                    data.Add("83%");
                    data.Add("50%");
                    data.Add("33%");
                }
                else if (this.connectedTypeIndex == 1)
                {
                    data.Add("100%");
                }
                else if (this.connectedTypeIndex == 2)
                {
                    // Only indices 0 and 1 add items; any other constant-current index leaves the
                    // list empty.
                    switch (this.constantCurrentIndex)
                    {
                        case 0:
                            data.Add("100% (20mA)");
                            data.Add("83% (16.7mA)");
                            data.Add("50% (10mA)");
                            data.Add("33% (6.7mA)");
                            break;
                        case 1:
                            if (ChipSpecification.ChipInfo.Name == IcSeries.ANA)
                            {
                                // Matches the runtime type name. On ANA with constant-current
                                // index 1, this class and a type named SwitchModeIoOptionPanel get
                                // the 20mA labels, and any other type gets the 30mA labels.
                                switch (this.GetType().Name)
                                {
                                    case "DefaultOptionPanel":
                                    case "SwitchModeIoOptionPanel":
                                        data.Add("100% (20mA)");
                                        data.Add("83% (16.7mA)");
                                        data.Add("50% (10mA)");
                                        data.Add("33% (6.7mA)");
                                        break;
                                    default:
                                        data.Add("100% (30mA)");
                                        data.Add("83% (25mA)");
                                        data.Add("50% (15mA)");
                                        data.Add("33% (10mA)");
                                        break;
                                }
                            }
                            else
                            {
                                data.Add("100% (30mA)");
                                data.Add("83% (25mA)");
                                data.Add("50% (15mA)");
                                data.Add("33% (10mA)");
                            }

                            break;
                    }
                }
            }
            else if (ChipSpecification.ChipInfo.Name == IcSeries.NY1C007A) 
            {
                if (this.connectedTypeIndex == 0)
                {
                    data.Add("100%");
                    data.Add("83%");
                    data.Add("50%");
                    data.Add("33%");
                }
                else if (this.connectedTypeIndex == 1)
                {
                    data.Add("100%");
                }
                else if (this.connectedTypeIndex == 2)
                {
                    switch (this.constantCurrentIndex)
                    {
                        case 0:
                            data.Add("100% (20mA)");
                            break;
                        case 1:       
                            data.Add("100% (30mA)");
                            break;
                    }
                    
                }
                
            }

            else
            {
                // Other chips ignore constantCurrentIndex: connect types 0 and 2 both list the
                // four plain percentages. A connect-type index outside 0 to 2 gives an empty list
                // here and in the branches above.
                if (this.connectedTypeIndex == 0)
                {
                    data.Add("100%");
                    data.Add("83%");
                    data.Add("50%");
                    data.Add("33%");
                }
                else if (this.connectedTypeIndex == 1)
                {
                    data.Add("100%");
                }
                else if (this.connectedTypeIndex == 2)
                {
                    data.Add("100%");
                    data.Add("83%");
                    data.Add("50%");
                    data.Add("33%");
                }
            }
            // Reassigning DataSource rebuilds the items and resets the selection, so the list is
            // swapped only when count or order of entries differs from the current one.
            var changed = false;
            if (this.outputCurrentComboBox.DataSource == null) changed = true;
            if (!changed)
            {
                // DataSource is only ever assigned a BindingList<string> in this class, which this
                // cast relies on.
                var datasource = (BindingList<string>)this.outputCurrentComboBox.DataSource;
                if (datasource.Count != data.Count) changed = true;
                else 
                {
                    for (var i = 0; i < datasource.Count; i++)
                    {
                        if (datasource[i] != data[i])
                        {
                            changed = true;
                            break;
                        }
                    }
                }
            }
            if (changed)
            {
                this.outputCurrentComboBox.DataSource = data;
            }
        }

        public void SetDo01DataSource(int connectedSelectIndex)
        {
            // Store first, because RefreshOutputCurrentContent reads the field rather than taking
            // a parameter.
            this.connectedTypeIndex = connectedSelectIndex;
            RefreshOutputCurrentContent();
        }

        public void SetConstantCurrentIndex(int Index) 
        {
            // Changing the constant-current index alone can replace the drop-down list, for
            // example moving from the 20mA to the 30mA labels.
            this.constantCurrentIndex = Index;
            RefreshOutputCurrentContent();
        }

        protected void DoSelectedIndexChanged(object sender, EventArgs e)
        {
            // Combo-box changes skip this block and only reach the ContentChanged step.
            if (sender is RadioGroupBox)
            {
                if (((RadioGroupBox)sender).Text == "Connect Type")
                {
                    // The list is rebuilt before the enabled state is set, even while loading.
                    SetDo01DataSource(((RadioGroupBox)sender).SelectedIndex);
                    if (((RadioGroupBox)sender).SelectedIndex == 0) ////sink
                    {
                        // driveRadioButton.Enabled equals the other buttons' state, since
                        // IsInputOptionRules sets all three together.
                        if (!onLoading && this.outputCurrentRadioGroupBox != null)
                        {
                            this.outputCurrentComboBox.Enabled = this.driveRadioButton.Enabled;
                        }
                    }
                    else if (((RadioGroupBox)sender).SelectedIndex == 2)
                    {
                        if (!onLoading && this.outputCurrentRadioGroupBox != null)
                        {
                            this.outputCurrentComboBox.Enabled = this.sinkRadioButton.Enabled;
                        }
                    }
                    else
                    {
                        // Unlike indices 0 and 2, this branch disables the combo even while
                        // loading, so connect type 1 always leaves the drop-down off.
                        if (this.outputCurrentRadioGroupBox != null)
                        {
                            this.outputCurrentComboBox.Enabled = false;
                        }
                    }
                }
            }

            // Checked at the end so subscribers see the refreshed list and enabled state.
            if (!onLoading && ContentChanged != null)
            {
                ContentChanged(sender, EventArgs.Empty);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills the whole display area with the system control colour, standing in for the
            // skipped background erase.
            e.Graphics.FillRectangle(SystemBrushes.Control, this.DisplayRectangle);
            base.OnPaint(e);
        }

        /// <summary>
        /// Left empty on purpose; erasing here as well would paint the background twice and undo
        /// the single-pass drawing set up in the constructor.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}
