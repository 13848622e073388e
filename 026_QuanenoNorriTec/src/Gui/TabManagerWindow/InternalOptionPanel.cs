/*
 * Builds a fixed-layout panel of two-button option groups and two drop-down lists, and ties each
 * one through Windows Forms data binding to a property of an NY1OptionInfo object or of one of its
 * nested objects. The constructor creates and positions every control once. LoadBy then clears any
 * earlier bindings, attaches new ones for the given option object, and shows or hides the groups
 * that depend on the IC series; Close detaches them again. While controls are being created or
 * bound, the onLoading flag keeps selection changes from surfacing as ContentChanged. SetWithPop
 * and the Update methods let callers refresh particular groups after the option object was changed
 * elsewhere, and the current-trim and light-dimming bindings run their own Format/Parse handlers.
 */
namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Quaneno.NorriTec.Core;

    /// <summary>
    /// Paints its own background in OnPaint with double buffering on, and exposes two events:
    /// ContentChanged for selection changes outside loading, and LightDimmingEnabled for the
    /// light-dimming choice as it is written back.
    /// </summary>
    internal class InternalOptionPanel : Panel
    {
        /// <summary>
        /// Shared caption for the first button of most two-button groups; the LED-Select2 group
        /// reuses it as well.
        /// </summary>
        private const string DisableName = "Disable";

        private const string EnableName = "Enable";

        /// <summary>
        /// True while CreateOptions or LoadBy assign selections in code; DoContentChanged checks it
        /// so those assignments are not reported to ContentChanged subscribers. Both methods set it
        /// back to false when they finish.
        /// </summary>
        private bool onLoading;

        /// <summary>
        /// Bindings are kept in fields so SetWithPop and the Update methods can call ReadValue on
        /// them later; they stay null until the first LoadBy.
        /// </summary>
        private Binding currentTrimBinding;

        private Binding currentTrimModuleBinding;

        private Binding cuurentTrimOptionBinding;

        private Binding dopio1ps2Binding;

        private Binding dokyinBinding;

        private Binding io1NoiseTriggerBinding;

        private Binding lightDimmingBinding;

        private Binding lvrLevelBinding;

        private Binding opccbBinding;

        private Binding polPlusLoopOnOffBinding;

        private Binding polSequentialBinding;

        private Binding popTogglePauseBinding;

        private Binding powerOnInterruptBinding;

        private Binding resetStrengthBinding;

        private Binding timeBaseBinding;

        private Binding vddVoltageBinding;

        private ComboBox currentTrimComboBox;

        private ComboBox lvrLevelComboBox;

        /// <summary>
        /// The panel never sets Checked on any of these buttons directly; it only assigns
        /// SelectedIndex on the group box that owns them.
        /// </summary>
        private RadioButton currentTrimModuleVtRadioButton;

        private RadioButton currentTrimModuleBjtRadioButton;

        private RadioButton currentTrimOptionFuseRadioButton;

        private RadioButton currentTrimOptionRegisterRadioButton;

        private RadioButton dopio1ps2NotActiveRadioButton;

        private RadioButton dopio1ps2Io1PsRadioButton;

        private RadioButton io1NoiseTriggerDisableRadioButton;

        private RadioButton io1NoiseTriggerEnableRadioButton;

        private RadioButton lightDimmingDisableRadioButton;

        private RadioButton lightDimmingEnableRadioButton;

        private RadioButton opccbCcRadioButton;

        private RadioButton opccbNormalRadioButton;

        private RadioButton oky1PlusOky2RadioButton;

        private RadioButton oky2OnlyRadioButton;

        private RadioButton polPlusLoopOnOffDisableRadioButton;

        private RadioButton polPlusLoopOnOffEnableRadioButton;

        private RadioButton polSequentialDisableRadioButton;

        private RadioButton polSequentialEnableRadioButton;

        private RadioButton popTogglePauseDisableRadioButton;

        private RadioButton popTogglePauseEnableRadioButton;

        private RadioButton powerOnInterruptDisableRadioButton;

        private RadioButton powerOnInterruptEnableRadioButton;

        private RadioButton resetStrengthWeakRadioButton;

        private RadioButton resetStrengthStrongRadioButton;

        private RadioButton timeBaseNormalRadioButton;

        private RadioButton timeBaseHalfRadioButton;

        private RadioButton vv1RadioButton;

        private RadioButton vv2RadioButton;

        /// <summary>
        /// currentTrimRadioGroupBox and lvrLevelGroupBox only frame a combo box; they get no
        /// SelectedIndexChanged handler and no binding of their own.
        /// </summary>
        private RadioGroupBox currentTrimRadioGroupBox;

        private RadioGroupBox currentTrimModuleRadioGroupBox;

        private RadioGroupBox currentTrimOptionRadioGroupBox;

        private RadioGroupBox dopio1ps2RadioGroupBox;

        private RadioGroupBox dokyinRadioGroupBox;

        private RadioGroupBox io1NoiseTriggerRadioGroupBox;

        private RadioGroupBox lightDimmingRadioGroupBox;

        private RadioGroupBox lvrLevelGroupBox;

        private RadioGroupBox opccbRadioGroupBox;

        private RadioGroupBox polPlusLoopOnOffRadioGroupBox;

        private RadioGroupBox polSequentialRadioGroupBox;

        private RadioGroupBox popTogglePauseRadioGroupBox;

        private RadioGroupBox powerOnInterruptRadioGroupBox;

        private RadioGroupBox resetStrengthRadioGroupBox;

        private RadioGroupBox timeBaseRadioGroupBox;

        /// <summary>
        /// The option object from the last LoadBy; the current-trim Format and Parse handlers read
        /// and write its CurrentTrim directly instead of going through the binding's data source.
        /// </summary>
        private NY1OptionInfo nY1OptionInfo;

        private RadioGroupBox vddVoltageRadioGroupBox;

        /// <summary>
        /// Double buffering together with AllPaintingInWmPaint routes background erasing through
        /// the paint cycle. OnPaintBackground is empty, and OnPaint fills the background instead.
        /// ResizeRedraw invalidates the whole panel on resize, so the fill covers the new area.
        /// </summary>
        public InternalOptionPanel()
        {
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // Only creates the controls; no binding exists until LoadBy runs, so until then the
            // groups show the defaults set in CreateOptions.
            this.InitializeComponent();
        }

        /// <summary>
        /// Raised with the control that changed as sender, not the panel, so a handler can tell
        /// which group or list was edited.
        /// </summary>
        public event EventHandler ContentChanged;

        /// <summary>
        /// Raised from the light-dimming binding's Parse step, when a selection is written back to
        /// EnLightDimming. It carries that selection converted to a bool.
        /// </summary>
        public event EventHandler<OptionEnabledEventArgs> LightDimmingEnabled;

        /// <summary>
        /// The current-trim combo box binds to this property rather than to the option object. The
        /// default 8 matches what Format produces for CurrentTrim 0, because |0 - 8| = 8.
        /// </summary>
        public int CurrentTrimSelectIndex { get; set; } = 8;

        /// <summary>
        /// Can be called repeatedly with different objects because Initialize first clears every
        /// binding; adding a second SelectedIndex binding to the same control would otherwise
        /// throw. Every binding uses OnPropertyChanged, so each selection change is written to the
        /// option object at once rather than on validation.
        /// </summary>
        public void LoadBy(NY1OptionInfo nY1OptionInfo, IcSeries IcName)
        {
            this.Initialize();

            // Stored before any binding is created, because the current-trim Format handler reads
            // it as soon as that binding is added to the combo box.
            this.nY1OptionInfo = nY1OptionInfo;

            // Adding a binding pushes the source value into the control, which raises
            // SelectedIndexChanged. The flag keeps those pushes from reaching ContentChanged.
            this.onLoading = true;

            this.powerOnInterruptBinding = new Binding(
                "SelectedIndex",
                nY1OptionInfo,
                "EnOky1StopFun",
                false,
                DataSourceUpdateMode.OnPropertyChanged);

            this.opccbBinding = new Binding("SelectedIndex", nY1OptionInfo, "DisCc", false, DataSourceUpdateMode.OnPropertyChanged);

            this.dopio1ps2Binding = new Binding("SelectedIndex", nY1OptionInfo, "EnIo1Ps2", false, DataSourceUpdateMode.OnPropertyChanged);

            this.resetStrengthBinding = new Binding("SelectedIndex", nY1OptionInfo, "IsStrongReset", false, DataSourceUpdateMode.OnPropertyChanged);

            // LowVoltageReset is bound to the position in this list, so index 0 stands for the
            // first entry, 1.88V, and index 3 for 1.65V. Reordering the entries changes which
            // label a stored value shows.
            var words = new BindingList<string> { "1.88V", "1.7V", "1.8V", "1.65V" };

            this.lvrLevelBinding = new Binding("SelectedIndex", nY1OptionInfo, "LowVoltageReset", false, DataSourceUpdateMode.OnPropertyChanged);

            this.timeBaseBinding = new Binding("SelectedIndex", nY1OptionInfo, "DisHalfFrequence", false, DataSourceUpdateMode.OnPropertyChanged);

            // Binds to the object Oky1OptionInfo returns at this moment, not to a property path.
            // If the option object later replaces that instance, this binding keeps the old one
            // until LoadBy runs again.
            this.dokyinBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "IsOnlyOky2", false, DataSourceUpdateMode.OnPropertyChanged);

            // Likewise bound to the Io3 instance that exists at load time.
            this.io1NoiseTriggerBinding = new Binding("SelectedIndex", nY1OptionInfo.Io3, "IsLowActive", false, DataSourceUpdateMode.OnPropertyChanged);

            this.polSequentialBinding = new Binding("SelectedIndex", nY1OptionInfo, "IsHoldSqClk", false, DataSourceUpdateMode.OnPropertyChanged);

            this.polPlusLoopOnOffBinding = new Binding(
                "SelectedIndex",
                nY1OptionInfo,
                "PolPlusLoopOnOff",
                false,
                DataSourceUpdateMode.OnPropertyChanged);

            // A non-default IcSeries gets CurrentTrimTypesWords and the default value gets
            // NY1PCurrentTrimTypesWords. The same default check later hides the Current Trim
            // Module group.
            var currentTrimTypes = new BindingList<string>();

            if (IcName != default(IcSeries))
            {
                foreach (var word in CurrentTrimTypesWords.WordList)
                {
                    currentTrimTypes.Add(word);
                }
            }
            else
            {
                foreach (var word in NY1PCurrentTrimTypesWords.WordList)
                {
                    currentTrimTypes.Add(word);
                }
            }

            // Bound to the panel's own CurrentTrimSelectIndex. The value that matters travels
            // through the Format and Parse handlers, which translate between the list index and
            // nY1OptionInfo.CurrentTrim.
            this.currentTrimBinding = new Binding(
                "SelectedIndex",
                this,
                "CurrentTrimSelectIndex",
                false,
                DataSourceUpdateMode.OnPropertyChanged);
            // Both handlers must be attached before the binding is added to the combo box, since
            // adding it triggers the first Format.
            this.currentTrimBinding.Format += this.DoCurrentTrimBindingFormat;
            this.currentTrimBinding.Parse += this.DoCurrentTrimBindingParse;

            this.cuurentTrimOptionBinding = new Binding(
                "SelectedIndex",
                nY1OptionInfo,
                "EnRegister",
                false,
                DataSourceUpdateMode.OnPropertyChanged);

            this.currentTrimModuleBinding = new Binding("SelectedIndex", nY1OptionInfo, "EnBjt", false, DataSourceUpdateMode.OnPropertyChanged);

            this.popTogglePauseBinding = new Binding(
                "SelectedIndex",
                nY1OptionInfo,
                "EnPopTogglePause",
                false,
                DataSourceUpdateMode.OnPropertyChanged);

            this.lightDimmingBinding = new Binding(
                "SelectedIndex",
                nY1OptionInfo,
                "EnLightDimming",
                false,
                DataSourceUpdateMode.OnPropertyChanged);
            // Only Parse is hooked, so LightDimmingEnabled fires when a selection is written back,
            // not when LoadBy pushes the stored value into the control.
            this.lightDimmingBinding.Parse += this.DoLightDimmingBindingParse;

            // Bindings are attached only after all of them are built; each Add immediately reads
            // its source value into the control.
            this.powerOnInterruptRadioGroupBox.DataBindings.Add(this.powerOnInterruptBinding);

            this.opccbRadioGroupBox.DataBindings.Add(this.opccbBinding);

            this.dopio1ps2RadioGroupBox.DataBindings.Add(this.dopio1ps2Binding);

            this.resetStrengthRadioGroupBox.DataBindings.Add(this.resetStrengthBinding);

            // The item list is assigned before the binding, so the bound SelectedIndex refers to
            // an item that already exists; assigning DataSource afterwards could change the
            // selection the binding had just set.
            this.lvrLevelComboBox.DataSource = words;
            this.lvrLevelComboBox.DataBindings.Add(this.lvrLevelBinding);

            this.timeBaseRadioGroupBox.DataBindings.Add(this.timeBaseBinding);

            this.dokyinRadioGroupBox.DataBindings.Add(this.dokyinBinding);

            this.io1NoiseTriggerRadioGroupBox.DataBindings.Add(this.io1NoiseTriggerBinding);

            this.polSequentialRadioGroupBox.DataBindings.Add(this.polSequentialBinding);

            this.polPlusLoopOnOffRadioGroupBox.DataBindings.Add(this.polPlusLoopOnOffBinding);

            // Same order as the LVR list: items first, then the binding whose Format picks the
            // index.
            this.currentTrimComboBox.DataSource = currentTrimTypes;
            this.currentTrimComboBox.DataBindings.Add(this.currentTrimBinding);

            this.currentTrimOptionRadioGroupBox.DataBindings.Add(this.cuurentTrimOptionBinding);

            this.currentTrimModuleRadioGroupBox.DataBindings.Add(this.currentTrimModuleBinding);

            this.popTogglePauseRadioGroupBox.DataBindings.Add(this.popTogglePauseBinding);

            this.lightDimmingRadioGroupBox.DataBindings.Add(this.lightDimmingBinding);

            // Only non-default IC series show and enable the Vt/BJT choice. The binding is
            // attached in both cases, so a hidden group still holds the bound value.
            if (IcName == default(IcSeries))
            {
                this.currentTrimModuleRadioGroupBox.Visible = false;
                this.currentTrimModuleRadioGroupBox.Enabled = false;
            }
            else
            {
                this.currentTrimModuleRadioGroupBox.Enabled = true;
                this.currentTrimModuleRadioGroupBox.Visible = true;
            }

            // Created after the other groups are bound. Its group is shown only for NY1C007A; for
            // other series the binding stays attached, but the user cannot see or change the
            // control.
            this.vddVoltageBinding = new Binding("SelectedIndex", nY1OptionInfo, "VddVoltageIndex", false, DataSourceUpdateMode.OnPropertyChanged);
            this.vddVoltageRadioGroupBox.DataBindings.Add(this.vddVoltageBinding);

            if (IcName == IcSeries.NY1C007A)
            {
                this.vddVoltageRadioGroupBox.Enabled = true;
                this.vddVoltageRadioGroupBox.Visible = true;
            }
            else
            {
                this.vddVoltageRadioGroupBox.Enabled = false;
                this.vddVoltageRadioGroupBox.Visible = false;
            }

            // From here on, selection changes are reported, including those caused by ReadValue in
            // SetWithPop and the Update methods.
            this.onLoading = false;
        }

        /// <summary>
        /// Detaches every binding so the panel stops reading from and writing to the last option
        /// object. The controls keep their last selections, and nY1OptionInfo stays referenced.
        /// </summary>
        public void Close()
        {
            this.Initialize();
        }

        /// <summary>
        /// Clears the bindings of every bound control but leaves the combo boxes' DataSource lists
        /// in place; the next LoadBy replaces them. Each control is null-checked before it is
        /// cleared.
        /// </summary>
        internal void Initialize()
        {
            if (this.powerOnInterruptRadioGroupBox != null)
            {
                this.powerOnInterruptRadioGroupBox.DataBindings.Clear();
            }

            if (this.opccbRadioGroupBox != null)
            {
                this.opccbRadioGroupBox.DataBindings.Clear();
            }

            if (this.dopio1ps2RadioGroupBox != null)
            {
                this.dopio1ps2RadioGroupBox.DataBindings.Clear();
            }

            if (this.resetStrengthRadioGroupBox != null)
            {
                this.resetStrengthRadioGroupBox.DataBindings.Clear();
            }

            if (this.lvrLevelComboBox != null)
            {
                this.lvrLevelComboBox.DataBindings.Clear();
            }

            if (this.timeBaseRadioGroupBox != null)
            {
                this.timeBaseRadioGroupBox.DataBindings.Clear();
            }

            if (this.dokyinRadioGroupBox != null)
            {
                this.dokyinRadioGroupBox.DataBindings.Clear();
            }

            if (this.io1NoiseTriggerRadioGroupBox != null)
            {
                this.io1NoiseTriggerRadioGroupBox.DataBindings.Clear();
            }
            
            if (this.polSequentialRadioGroupBox != null)
            {
                this.polSequentialRadioGroupBox.DataBindings.Clear();
            }

            if (this.polPlusLoopOnOffRadioGroupBox != null)
            {
                this.polPlusLoopOnOffRadioGroupBox.DataBindings.Clear();
            }

            if (this.currentTrimComboBox != null)
            {
                this.currentTrimComboBox.DataBindings.Clear();
            }

            if (this.currentTrimOptionRadioGroupBox != null)
            {
                this.currentTrimOptionRadioGroupBox.DataBindings.Clear();
            }

            if (this.currentTrimModuleRadioGroupBox != null)
            {
                this.currentTrimModuleRadioGroupBox.DataBindings.Clear();
            }

            if (this.popTogglePauseRadioGroupBox != null)
            {
                this.popTogglePauseRadioGroupBox.DataBindings.Clear();
            }

            if (this.lightDimmingRadioGroupBox != null)
            {
                this.lightDimmingRadioGroupBox.DataBindings.Clear();
            }

            if (this.vddVoltageRadioGroupBox != null)
            {
                this.vddVoltageRadioGroupBox.DataBindings.Clear();
            }
        }

        /// <summary>
        /// Refreshes the POL-Sequential and Power-On-Interrupt groups from the option object after
        /// a caller changed those values directly; ReadValue pushes the source value into the
        /// control. Before the first LoadBy both bindings are null and nothing happens. Because
        /// onLoading is false here, a resulting selection change does raise ContentChanged.
        /// </summary>
        internal void SetWithPop()
        {
            if (this.polSequentialBinding != null)
            {
                this.polSequentialBinding.ReadValue();
            }

            if (this.powerOnInterruptBinding != null)
            {
                this.powerOnInterruptBinding.ReadValue();
            }
        }

        /// <summary>
        /// The buttons of this group are disabled in CreateOptions, so the user cannot change it;
        /// its display follows the option object through this call.
        /// </summary>
        internal void UpdatePolPlusLoopOnOff()
        {
            if (this.polPlusLoopOnOffBinding != null)
            {
                this.polPlusLoopOnOffBinding.ReadValue();
            }
        }

        /// <summary>
        /// Same pattern as UpdatePolPlusLoopOnOff for the POP+Toggle+Pause group, whose buttons are
        /// also disabled.
        /// </summary>
        internal void UpdatePopTogglePause()
        {
            if (this.popTogglePauseBinding != null)
            {
                this.popTogglePauseBinding.ReadValue();
            }
        }

        /// <summary>
        /// Generate UI-Elements.
        /// </summary>
        private void CreateOptions()
        {
            // Set because each group's SelectedIndexChanged handler is attached before its default
            // SelectedIndex is assigned. At this point in the constructor ContentChanged has no
            // subscribers yet either.
            this.onLoading = true;

            // Most groups follow the same sequence: create, place, caption, hook DoContentChanged,
            // add to the panel, add two buttons, then set a default SelectedIndex after the
            // buttons exist. Groups sit in columns at x = 6, 167, 328 and 489, with rows 54 pixels
            // apart (6, 60, 114, 168). POL-Sequential is the only one given no default index here.
            this.polSequentialRadioGroupBox = new RadioGroupBox(true);
            this.polSequentialRadioGroupBox.Location = new System.Drawing.Point(6, 6);
            this.polSequentialRadioGroupBox.Size = new System.Drawing.Size(155, 48);
            this.polSequentialRadioGroupBox.Text = "POL-Sequential";
            this.polSequentialRadioGroupBox.SelectedIndexChanged += this.DoContentChanged;
            this.Controls.Add(this.polSequentialRadioGroupBox);

            this.polSequentialDisableRadioButton = new RadioButton();
            this.polSequentialDisableRadioButton.AutoSize = true;
            this.polSequentialDisableRadioButton.Location = new System.Drawing.Point(12, 21);
            this.polSequentialDisableRadioButton.Text = DisableName;

            this.polSequentialEnableRadioButton = new RadioButton();
            this.polSequentialEnableRadioButton.AutoSize = true;
            this.polSequentialEnableRadioButton.Location = new System.Drawing.Point(83, 21);
            this.polSequentialEnableRadioButton.Text = EnableName;

            this.polSequentialRadioGroupBox.Controls.Add(this.polSequentialDisableRadioButton);
            this.polSequentialRadioGroupBox.Controls.Add(this.polSequentialEnableRadioButton);
            
            this.powerOnInterruptRadioGroupBox = new RadioGroupBox();
            this.powerOnInterruptRadioGroupBox.Location = new System.Drawing.Point(6, 60);
            this.powerOnInterruptRadioGroupBox.Size = new System.Drawing.Size(155, 48);
            this.powerOnInterruptRadioGroupBox.Text = "Power-On-Interrupt";
            this.powerOnInterruptRadioGroupBox.SelectedIndexChanged += this.DoContentChanged;
            this.Controls.Add(this.powerOnInterruptRadioGroupBox);

            this.powerOnInterruptDisableRadioButton = new RadioButton();
            this.powerOnInterruptDisableRadioButton.AutoSize = true;
            this.powerOnInterruptDisableRadioButton.Location = new System.Drawing.Point(12, 21);
            this.powerOnInterruptDisableRadioButton.Text = DisableName;

            this.powerOnInterruptEnableRadioButton = new RadioButton();
            this.powerOnInterruptEnableRadioButton.AutoSize = true;
            this.powerOnInterruptEnableRadioButton.Location = new System.Drawing.Point(83, 21);
            this.powerOnInterruptEnableRadioButton.Text = EnableName;

            this.powerOnInterruptRadioGroupBox.Controls.Add(this.powerOnInterruptDisableRadioButton);
            this.powerOnInterruptRadioGroupBox.Controls.Add(this.powerOnInterruptEnableRadioButton);

            // These defaults hold only until LoadBy binds the group, when the bound value replaces
            // them.
            this.powerOnInterruptRadioGroupBox.SelectedIndex = 0;

            this.resetStrengthRadioGroupBox = new RadioGroupBox();
            this.resetStrengthRadioGroupBox.Location = new System.Drawing.Point(6, 114);
            this.resetStrengthRadioGroupBox.Size = new System.Drawing.Size(155, 48);
            this.resetStrengthRadioGroupBox.Text = "Reset Strength";
            this.resetStrengthRadioGroupBox.SelectedIndexChanged += this.DoContentChanged;
            this.Controls.Add(this.resetStrengthRadioGroupBox);

            this.resetStrengthWeakRadioButton = new RadioButton();
            this.resetStrengthWeakRadioButton.AutoSize = true;
            this.resetStrengthWeakRadioButton.Location = new System.Drawing.Point(12, 21);
            this.resetStrengthWeakRadioButton.Text = "Weak";

            this.resetStrengthStrongRadioButton = new RadioButton();
            this.resetStrengthStrongRadioButton.AutoSize = true;
            this.resetStrengthStrongRadioButton.Location = new System.Drawing.Point(83, 21);
            this.resetStrengthStrongRadioButton.Text = "Strong";

            this.resetStrengthRadioGroupBox.Controls.Add(this.resetStrengthWeakRadioButton);
            this.resetStrengthRadioGroupBox.Controls.Add(this.resetStrengthStrongRadioButton);

            this.resetStrengthRadioGroupBox.SelectedIndex = 1;

            // This frame has no handler; the combo box inside it raises DoContentChanged.
            this.lvrLevelGroupBox = new RadioGroupBox();
            this.lvrLevelGroupBox.Location = new System.Drawing.Point(6, 168);
            this.lvrLevelGroupBox.Size = new System.Drawing.Size(155, 48);
            this.lvrLevelGroupBox.Text = "LVR-Level";
            this.Controls.Add(this.lvrLevelGroupBox);

            this.lvrLevelComboBox = new ComboBox();
            this.lvrLevelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.lvrLevelComboBox.Location = new System.Drawing.Point(12, 21);
            this.lvrLevelComboBox.Size = new System.Drawing.Size(80, 20);
            this.lvrLevelComboBox.SelectedIndexChanged += this.DoContentChanged;
            this.lvrLevelGroupBox.Controls.Add(this.lvrLevelComboBox);
            
            this.timeBaseRadioGroupBox = new RadioGroupBox();
            this.timeBaseRadioGroupBox.Location = new System.Drawing.Point(167, 6);
            this.timeBaseRadioGroupBox.Size = new System.Drawing.Size(155, 48);
            this.timeBaseRadioGroupBox.Text = "Time-Base";
            this.timeBaseRadioGroupBox.SelectedIndexChanged += this.DoContentChanged;
            this.Controls.Add(this.timeBaseRadioGroupBox);

            this.timeBaseNormalRadioButton = new RadioButton();
            this.timeBaseNormalRadioButton.AutoSize = true;
            this.timeBaseNormalRadioButton.Location = new System.Drawing.Point(12, 21);
            this.timeBaseNormalRadioButton.Text = "Normal";

            this.timeBaseHalfRadioButton = new RadioButton();
            this.timeBaseHalfRadioButton.AutoSize = true;
            this.timeBaseHalfRadioButton.Location = new System.Drawing.Point(83, 21);
            this.timeBaseHalfRadioButton.Text = "1/2";

            this.timeBaseRadioGroupBox.Controls.Add(this.timeBaseNormalRadioButton);
            this.timeBaseRadioGroupBox.Controls.Add(this.timeBaseHalfRadioButton);

            this.timeBaseRadioGroupBox.SelectedIndex = 0;

            this.io1NoiseTriggerRadioGroupBox = new RadioGroupBox();
            this.io1NoiseTriggerRadioGroupBox.Location = new System.Drawing.Point(167, 60);
            this.io1NoiseTriggerRadioGroupBox.Size = new System.Drawing.Size(155, 48);
            this.io1NoiseTriggerRadioGroupBox.Text = "IO1 Noise-Trigger";
            this.io1NoiseTriggerRadioGroupBox.SelectedIndexChanged += this.DoContentChanged;
            this.Controls.Add(this.io1NoiseTriggerRadioGroupBox);

            this.io1NoiseTriggerDisableRadioButton = new RadioButton();
            this.io1NoiseTriggerDisableRadioButton.AutoSize = true;
            this.io1NoiseTriggerDisableRadioButton.Location = new System.Drawing.Point(12, 21);
            this.io1NoiseTriggerDisableRadioButton.Text = DisableName;

            this.io1NoiseTriggerEnableRadioButton = new RadioButton();
            this.io1NoiseTriggerEnableRadioButton.AutoSize = true;
            this.io1NoiseTriggerEnableRadioButton.Location = new System.Drawing.Point(83, 21);
            this.io1NoiseTriggerEnableRadioButton.Text = EnableName;

            this.io1NoiseTriggerRadioGroupBox.Controls.Add(this.io1NoiseTriggerDisableRadioButton);
            this.io1NoiseTriggerRadioGroupBox.Controls.Add(this.io1NoiseTriggerEnableRadioButton);

            this.io1NoiseTriggerRadioGroupBox.SelectedIndex = 0;
            
            this.polPlusLoopOnOffRadioGroupBox = new RadioGroupBox();
            this.polPlusLoopOnOffRadioGroupBox.Location = new System.Drawing.Point(167, 114);
            this.polPlusLoopOnOffRadioGroupBox.Size = new System.Drawing.Size(155, 48);
            this.polPlusLoopOnOffRadioGroupBox.Text = "POL+Loop On/Off";
            this.polPlusLoopOnOffRadioGroupBox.SelectedIndexChanged += this.DoContentChanged;
            this.Controls.Add(this.polPlusLoopOnOffRadioGroupBox);

            this.polPlusLoopOnOffDisableRadioButton = new RadioButton();
            this.polPlusLoopOnOffDisableRadioButton.AutoSize = true;
            this.polPlusLoopOnOffDisableRadioButton.Location = new System.Drawing.Point(12, 21);
            this.polPlusLoopOnOffDisableRadioButton.Text = DisableName;
            // Both POL+Loop buttons are disabled, so the user cannot pick one; the group's
            // selection follows the option object through UpdatePolPlusLoopOnOff.
            this.polPlusLoopOnOffDisableRadioButton.Enabled = false;

            this.polPlusLoopOnOffEnableRadioButton = new RadioButton();
            this.polPlusLoopOnOffEnableRadioButton.AutoSize = true;
            this.polPlusLoopOnOffEnableRadioButton.Location = new System.Drawing.Point(83, 21);
            this.polPlusLoopOnOffEnableRadioButton.Text = EnableName;
            this.polPlusLoopOnOffEnableRadioButton.Enabled = false;

            // Enable is added ahead of Disable here, the reverse of the other Disable/Enable
            // pairs. Keep this in mind when relating a SelectedIndex value to a button.
            this.polPlusLoopOnOffRadioGroupBox.Controls.Add(this.polPlusLoopOnOffEnableRadioButton);
            this.polPlusLoopOnOffRadioGroupBox.Controls.Add(this.polPlusLoopOnOffDisableRadioButton);

            this.polPlusLoopOnOffRadioGroupBox.SelectedIndex = 1;
            
            this.popTogglePauseRadioGroupBox = new RadioGroupBox();
            this.popTogglePauseRadioGroupBox.Location = new System.Drawing.Point(167, 168);
            this.popTogglePauseRadioGroupBox.Size = new System.Drawing.Size(155, 48);
            this.popTogglePauseRadioGroupBox.Text = "POP+Toggle+Pause";
            this.popTogglePauseRadioGroupBox.SelectedIndexChanged += this.DoContentChanged;
            this.Controls.Add(this.popTogglePauseRadioGroupBox);

            this.popTogglePauseDisableRadioButton = new RadioButton();
            this.popTogglePauseDisableRadioButton.AutoSize = true;
            this.popTogglePauseDisableRadioButton.Location = new System.Drawing.Point(12, 21);
            this.popTogglePauseDisableRadioButton.Text = DisableName;
            // Both buttons are disabled, so the group only changes through its binding and
            // UpdatePopTogglePause.
            this.popTogglePauseDisableRadioButton.Enabled = false;

            this.popTogglePauseEnableRadioButton = new RadioButton();
            this.popTogglePauseEnableRadioButton.AutoSize = true;
            this.popTogglePauseEnableRadioButton.Location = new System.Drawing.Point(83, 21);
            this.popTogglePauseEnableRadioButton.Text = EnableName;
            this.popTogglePauseEnableRadioButton.Enabled = false;

            this.popTogglePauseRadioGroupBox.Controls.Add(this.popTogglePauseDisableRadioButton);
            this.popTogglePauseRadioGroupBox.Controls.Add(this.popTogglePauseEnableRadioButton);

            this.popTogglePauseRadioGroupBox.SelectedIndex = 0;

            // Only a frame for the current-trim combo box, which carries the handler and binding.
            this.currentTrimRadioGroupBox = new RadioGroupBox();
            this.currentTrimRadioGroupBox.Location = new System.Drawing.Point(328, 6);
            this.currentTrimRadioGroupBox.Size = new System.Drawing.Size(155, 48);
            this.currentTrimRadioGroupBox.Text = "Current Trim";
            this.Controls.Add(this.currentTrimRadioGroupBox);

            this.currentTrimComboBox = new ComboBox();
            this.currentTrimComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.currentTrimComboBox.Location = new System.Drawing.Point(12, 21);
            this.currentTrimComboBox.Size = new System.Drawing.Size(80, 20);
            this.currentTrimComboBox.SelectedIndexChanged += this.DoContentChanged;
            this.currentTrimRadioGroupBox.Controls.Add(this.currentTrimComboBox);

            this.currentTrimOptionRadioGroupBox = new RadioGroupBox();
            this.currentTrimOptionRadioGroupBox.Location = new System.Drawing.Point(328, 60);
            this.currentTrimOptionRadioGroupBox.Size = new System.Drawing.Size(155, 48);
            this.currentTrimOptionRadioGroupBox.Text = "Current Trim Option";
            this.currentTrimOptionRadioGroupBox.SelectedIndexChanged += this.DoContentChanged;
            this.Controls.Add(this.currentTrimOptionRadioGroupBox);

            this.currentTrimOptionFuseRadioButton = new RadioButton();
            this.currentTrimOptionFuseRadioButton.AutoSize = true;
            this.currentTrimOptionFuseRadioButton.Location = new System.Drawing.Point(12, 21);
            this.currentTrimOptionFuseRadioButton.Text = "Fuse";

            this.currentTrimOptionRegisterRadioButton = new RadioButton();
            this.currentTrimOptionRegisterRadioButton.AutoSize = true;
            this.currentTrimOptionRegisterRadioButton.Location = new System.Drawing.Point(74, 21);
            this.currentTrimOptionRegisterRadioButton.Text = "Register";

            this.currentTrimOptionRadioGroupBox.Controls.Add(this.currentTrimOptionFuseRadioButton);
            this.currentTrimOptionRadioGroupBox.Controls.Add(this.currentTrimOptionRegisterRadioButton);

            // Fuse is added first and Register second, and the default is index 0.
            this.currentTrimOptionRadioGroupBox.SelectedIndex = 0;

            this.currentTrimModuleRadioGroupBox = new RadioGroupBox();
            this.currentTrimModuleRadioGroupBox.Location = new System.Drawing.Point(328, 114);
            this.currentTrimModuleRadioGroupBox.Size = new System.Drawing.Size(155, 48);
            this.currentTrimModuleRadioGroupBox.Text = "Current Trim Module";
            this.currentTrimModuleRadioGroupBox.SelectedIndexChanged += this.DoContentChanged;
            this.Controls.Add(this.currentTrimModuleRadioGroupBox);

            this.currentTrimModuleVtRadioButton = new RadioButton();
            this.currentTrimModuleVtRadioButton.AutoSize = true;
            this.currentTrimModuleVtRadioButton.Location = new System.Drawing.Point(12, 21);
            this.currentTrimModuleVtRadioButton.Text = "Vt";
            
            this.currentTrimModuleBjtRadioButton = new RadioButton();
            this.currentTrimModuleBjtRadioButton.AutoSize = true;
            this.currentTrimModuleBjtRadioButton.Location = new System.Drawing.Point(74, 21);
            this.currentTrimModuleBjtRadioButton.Text = "BJT";
            
            this.currentTrimModuleRadioGroupBox.Controls.Add(this.currentTrimModuleVtRadioButton);
            this.currentTrimModuleRadioGroupBox.Controls.Add(this.currentTrimModuleBjtRadioButton);

            // Default index 1. LoadBy later overwrites it through the EnBjt binding, and hides the
            // group for the default IC series.
            this.currentTrimModuleRadioGroupBox.SelectedIndex = 1;

            this.lightDimmingRadioGroupBox = new RadioGroupBox();
            this.lightDimmingRadioGroupBox.Location = new System.Drawing.Point(489, 6);
            this.lightDimmingRadioGroupBox.Size = new System.Drawing.Size(155, 48);
            this.lightDimmingRadioGroupBox.Text = "Light Dimming";
            this.lightDimmingRadioGroupBox.SelectedIndexChanged += this.DoContentChanged;
            // Created hidden, and nothing in this class makes it visible; LoadBy still binds it to
            // EnLightDimming.
            this.lightDimmingRadioGroupBox.Visible = false;
            this.Controls.Add(this.lightDimmingRadioGroupBox);

            this.lightDimmingDisableRadioButton = new RadioButton();
            this.lightDimmingDisableRadioButton.AutoSize = true;
            this.lightDimmingDisableRadioButton.Location = new System.Drawing.Point(12, 21);
            this.lightDimmingDisableRadioButton.Text = DisableName;

            this.lightDimmingEnableRadioButton = new RadioButton();
            this.lightDimmingEnableRadioButton.AutoSize = true;
            this.lightDimmingEnableRadioButton.Location = new System.Drawing.Point(83, 21);
            this.lightDimmingEnableRadioButton.Text = EnableName;

            this.lightDimmingRadioGroupBox.Controls.Add(this.lightDimmingDisableRadioButton);
            this.lightDimmingRadioGroupBox.Controls.Add(this.lightDimmingEnableRadioButton);

            this.lightDimmingRadioGroupBox.SelectedIndex = 0;

            // Captioned Pull-Low Resistor but bound to VddVoltageIndex in LoadBy, which also
            // decides per IC series whether it is shown. Its handler is hooked after the buttons
            // are added, but still before the default index is set.
            this.vddVoltageRadioGroupBox = new RadioGroupBox();
            this.vddVoltageRadioGroupBox.Location = new System.Drawing.Point(328, 168);
            this.vddVoltageRadioGroupBox.Size = new System.Drawing.Size(155, 48);
            this.vddVoltageRadioGroupBox.Text = "Pull-Low Resistor";

            this.vv1RadioButton = new RadioButton();
            this.vv1RadioButton.AutoSize = true;
            this.vv1RadioButton.Location = new System.Drawing.Point(12, 21);
            this.vv1RadioButton.Text = "Strong";

            this.vv2RadioButton = new RadioButton();
            this.vv2RadioButton.AutoSize = true;
            this.vv2RadioButton.Location = new System.Drawing.Point(74, 21);
            this.vv2RadioButton.Text = "Weak";

            this.vddVoltageRadioGroupBox.Controls.Add(this.vv1RadioButton);
            this.vddVoltageRadioGroupBox.Controls.Add(this.vv2RadioButton);
            this.vddVoltageRadioGroupBox.SelectedIndexChanged += this.DoContentChanged;

            this.Controls.Add(this.vddVoltageRadioGroupBox);

            this.vddVoltageRadioGroupBox.SelectedIndex = 0;
            
            // This group and the next two (LED-Select2, Constant Current) start hidden and overlap
            // visible groups. For example, this one at (190,165) covers part of POP+Toggle+Pause
            // at (167,168). None of them is made visible in this class.
            this.dokyinRadioGroupBox = new RadioGroupBox();
            this.dokyinRadioGroupBox.Location = new System.Drawing.Point(190, 165);
            this.dokyinRadioGroupBox.Size = new System.Drawing.Size(206, 48);
            this.dokyinRadioGroupBox.Text = "OKY2 Function";
            this.dokyinRadioGroupBox.Visible = false;
            this.dokyinRadioGroupBox.SelectedIndexChanged += this.DoContentChanged;
            this.Controls.Add(this.dokyinRadioGroupBox);

            this.oky2OnlyRadioButton = new RadioButton();
            this.oky2OnlyRadioButton.AutoSize = true;
            this.oky2OnlyRadioButton.Location = new System.Drawing.Point(10, 21);
            this.oky2OnlyRadioButton.Text = "OKY2 Only";

            this.oky1PlusOky2RadioButton = new RadioButton();
            this.oky1PlusOky2RadioButton.AutoSize = true;
            this.oky1PlusOky2RadioButton.Location = new System.Drawing.Point(104, 21);
            this.oky1PlusOky2RadioButton.Text = "OKY1+OKY2";

            // As with POL+Loop, the second-placed button (OKY1+OKY2 at x 104) is added before OKY2
            // Only.
            this.dokyinRadioGroupBox.Controls.Add(this.oky1PlusOky2RadioButton);
            this.dokyinRadioGroupBox.Controls.Add(this.oky2OnlyRadioButton);
            this.dokyinRadioGroupBox.SelectedIndex = 1;

            this.dopio1ps2RadioGroupBox = new RadioGroupBox();
            this.dopio1ps2RadioGroupBox.Location = new System.Drawing.Point(190, 3);
            this.dopio1ps2RadioGroupBox.Size = new System.Drawing.Size(175, 48);
            this.dopio1ps2RadioGroupBox.Text = "LED-Select2";
            this.dopio1ps2RadioGroupBox.Visible = false;
            this.dopio1ps2RadioGroupBox.SelectedIndexChanged += this.DoContentChanged;
            this.Controls.Add(this.dopio1ps2RadioGroupBox);

            this.dopio1ps2NotActiveRadioButton = new RadioButton();
            this.dopio1ps2NotActiveRadioButton.AutoSize = true;
            this.dopio1ps2NotActiveRadioButton.Location = new System.Drawing.Point(12, 21);
            this.dopio1ps2NotActiveRadioButton.Text = DisableName;

            this.dopio1ps2Io1PsRadioButton = new RadioButton();
            this.dopio1ps2Io1PsRadioButton.AutoSize = true;
            this.dopio1ps2Io1PsRadioButton.Location = new System.Drawing.Point(96, 21);
            this.dopio1ps2Io1PsRadioButton.Text = EnableName;

            this.dopio1ps2RadioGroupBox.Controls.Add(this.dopio1ps2NotActiveRadioButton);
            this.dopio1ps2RadioGroupBox.Controls.Add(this.dopio1ps2Io1PsRadioButton);
            this.dopio1ps2RadioGroupBox.SelectedIndex = 0;

            this.opccbRadioGroupBox = new RadioGroupBox();
            this.opccbRadioGroupBox.Location = new System.Drawing.Point(7, 57);
            this.opccbRadioGroupBox.Size = new System.Drawing.Size(175, 48);
            this.opccbRadioGroupBox.Text = "Constant Current";
            this.opccbRadioGroupBox.Visible = false;
            this.opccbRadioGroupBox.SelectedIndexChanged += this.DoContentChanged;
            this.Controls.Add(this.opccbRadioGroupBox);

            this.opccbNormalRadioButton = new RadioButton();
            this.opccbNormalRadioButton.AutoSize = true;
            this.opccbNormalRadioButton.Location = new System.Drawing.Point(12, 21);
            this.opccbNormalRadioButton.Text = "Normal";

            this.opccbCcRadioButton = new RadioButton();
            this.opccbCcRadioButton.AutoSize = true;
            this.opccbCcRadioButton.Location = new System.Drawing.Point(96, 21);
            this.opccbCcRadioButton.Text = "CC";

            // CC is added before Normal, again the reverse of their on-screen order.
            this.opccbRadioGroupBox.Controls.Add(this.opccbCcRadioButton);
            this.opccbRadioGroupBox.Controls.Add(this.opccbNormalRadioButton);
            this.opccbRadioGroupBox.SelectedIndex = 1;

            // Cleared here; LoadBy sets it again while it attaches bindings.
            this.onLoading = false;
        }

        /// <summary>
        /// SuspendLayout batches the many Controls.Add calls. ResumeLayout(false) resumes without
        /// forcing an immediate layout pass, and every control has an absolute Location anyway.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.CreateOptions();

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shared handler for every radio group and both combo boxes. It forwards the originating
        /// control as sender and drops the original event args.
        /// </summary>
        private void DoContentChanged(object sender, EventArgs e)
        {
            if (!this.onLoading)
            {
                if (this.ContentChanged != null)
                {
                    this.ContentChanged(sender, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Runs when the binding pushes a value into the combo box. It ignores e.Value (the panel's
        /// CurrentTrimSelectIndex) and derives the index from nY1OptionInfo.CurrentTrim: values of
        /// 9 and up pass through unchanged, and lower values are mirrored around 8. Example:
        /// CurrentTrim 0 gives index 8, 3 gives 5, 8 gives 0, and 12 gives 12.
        /// </summary>
        private void DoCurrentTrimBindingFormat(object sender, ConvertEventArgs e)
        {
            // Only conversions to int, the type of SelectedIndex, are handled; for any other type
            // e.Value is left as it is.
            if ((e.DesiredType != typeof(int)))
            {
                return;
            }

            if (this.nY1OptionInfo.CurrentTrim >= 9)
            {
                e.Value = this.nY1OptionInfo.CurrentTrim;
            }
            else
            {
                e.Value = Math.Abs(this.nY1OptionInfo.CurrentTrim - 8);
            }
        }

        /// <summary>
        /// Runs when a selection is written back, applying the same mapping, which is its own
        /// inverse for 0 through 8: index 5 stores CurrentTrim 3, index 8 stores 0, and index 10
        /// stores 10. e.Value is not changed, so CurrentTrimSelectIndex still receives the raw
        /// index.
        /// </summary>
        private void DoCurrentTrimBindingParse(object sender, ConvertEventArgs e)
        {
            if ((e.DesiredType != typeof(int)))
            {
                return;
            }

            // An index of -1, which a ComboBox reports when nothing is selected, falls into the
            // else branch and stores |-1 - 8| = 9.
            if ((int)e.Value >= 9)
            {
                this.nY1OptionInfo.CurrentTrim = (int)e.Value;
            }
            else
            {
                this.nY1OptionInfo.CurrentTrim = Math.Abs((int)e.Value - 8);
            }
        }

        /// <summary>
        /// Convert.ToBoolean turns the selected index into false for 0 and true for any other
        /// value. e.Value itself is left alone, so the binding still does its own conversion into
        /// EnLightDimming after subscribers are notified.
        /// </summary>
        private void DoLightDimmingBindingParse(object sender, ConvertEventArgs e)
        {
            bool enabled = Convert.ToBoolean(e.Value);

            if (this.LightDimmingEnabled != null)
            {
                this.LightDimmingEnabled(this, new OptionEnabledEventArgs(enabled));
            }
        }

        /// <summary>
        /// Fills the display rectangle with the system control colour before base painting, in
        /// place of the background erase that OnPaintBackground skips.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.Control, this.DisplayRectangle);
            base.OnPaint(e);
        }

        /// <summary>
        /// Left empty; the background is filled in OnPaint instead, inside the double-buffered
        /// paint pass.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}
