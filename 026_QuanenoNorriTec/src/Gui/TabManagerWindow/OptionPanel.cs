/*
 * Builds a WinForms panel of option groups for a project's NY1OptionInfo settings and hosts a
 * PinManagerTabControl below them. ProjectServices events drive its life cycle: on load or IC
 * series change, DoProjectLoaded detaches old bindings, lays the grid out for the current IC,
 * binds each group's SelectedIndex to one settings property, and applies the rule methods that
 * lock, unlock or force dependent choices. Later edits reach the settings through those bindings,
 * whose Parse handlers rerun the affected rules and push changes into the pin manager and
 * ProjectServices. The onLoading flag keeps control filling from being reported as an edit through
 * ContentChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Services.Project;



namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
	public class OptionPanel : Panel
	{
        /// <summary>
        /// Shared labels for the two-choice groups. Stored values come from the group index (0 or
        /// 1, read by Convert.ToBoolean as false or true), never from this text, so relabeling does
        /// not change what is saved.
        /// </summary>
        private const string DisableName = "Disable";
        private const string EnableName = "Enable";

        /// <summary>
        /// One binding per option group, each tying a control's SelectedIndex to a single settings
        /// property. They are kept in fields so Initialize can drop them on project change and
        /// PopAtModeSwitchRule can call ReadValue; every field is null until LoadBy runs.
        /// </summary>
        private Binding popEnableBinding;
        private Binding polEnableBinding;
        private Binding powerOnSentenceBinding;
        private Binding levelStopBinding;
        private Binding lowVoltageResetBinding;
        private Binding modeSwitchBinding;
        private Binding noiseTriggerBinding;
        private Binding popAtModeSwitchBinding;
        private Binding pauseResumeBinding;
        private Binding toggleBinding;
        private Binding edgeLoopBinding;
        private Binding loopOnOffBinding;
        private Binding loopEndBinding;
        private Binding levelSequentialBinding;
        private Binding vddVoltageBinding;
        private Binding constantCurrentBinding;
        private Binding vOutTrimBinding;
        private Binding pullLowResistorBinding;

        /// <summary>
        /// Rule methods lock a choice by clearing Enabled on both buttons of a group while the
        /// group box itself stays enabled, so locking and forcing an index are separate steps in
        /// each rule.
        /// </summary>
        private RadioButton popDisableRadioButton;
		private RadioButton popEnableRadioButton;
		private RadioButton powerOnLoopDisableRadioButton;
		private RadioButton powerOnLoopEnableRadioButton;
		private RadioButton levelStopDisableRadioButton;
		private RadioButton levelStopEnableRadioButton;
		private RadioButton lvrDisableRadioButton;
		private RadioButton lvrEnableRadioButton;
		private RadioButton modeSwitchEnableRadioButton;
		private RadioButton modeSwitchDisableRadioButton;
		private RadioButton noiseTriggerEnableRadioButton;
		private RadioButton noiseTriggerDisableRadioButton;
		private RadioButton popAtModeSwitchDisableRadioButton;
		private RadioButton popAtModeSwitchEnableRadioButton;
		private RadioButton pauseNormalRadioButton;
		private RadioButton pauseRadioButton;
		private RadioButton toggleDisableRadioButton;
		private RadioButton toggleEnableRadioButton;
		private RadioButton edgeLoopDisableRadioButton;
		private RadioButton edgeLoopEnableRadioButton;
		private RadioButton loopOnOffDisableRadioButton;
		private RadioButton loopOnOffEnableRadioButton;
		private RadioButton loopEndDisableRadioButton;
		private RadioButton loopEndEnableRadioButton;
		private RadioButton levelSequentialEnableRadioButton;
		private RadioButton levelSequentialDisableRadioButton;
		private RadioButton vv1RadioButton;
		private RadioButton vv2RadioButton;
		/// <summary>
		/// Two-item list bound to EnPowerOnForOky1, so index 1 stores true. InitializeOptions
		/// replaces the items per IC, which changes the labels but not that index-to-flag mapping.
		/// </summary>
		private ComboBox popSentenceComboBox;
		
		/// <summary>
		/// Group boxes sit on a grid of 48-pixel-high cells set in CreateOptions; InitializeOptions
		/// moves and hides several of them per IC, so their final positions depend on the loaded
		/// project.
		/// </summary>
		private RadioGroupBox powerOnPlayRadioGroupBox;
        private RadioGroupBox powerOnLoopRadioGroupBox;
        private RadioGroupBox powerOnSentenceRadioGroupBox;
        private RadioGroupBox levelStopRadioGroupBox;
        private RadioGroupBox lowVoltageResetRadioGroupBox;
        private RadioGroupBox modeSwitchRadioGroupBox;
        private RadioGroupBox noiseTriggerRadioGroupBox;
        private RadioGroupBox popAtModeSwitchRadioGroupBox;
		/// <summary>
		/// Pin-level editor hosted below the option grid; option handlers call into it to keep pin
		/// settings in step, and it reports back through its ContentChanged and Oky1InputChanged
		/// events.
		/// </summary>
		private PinManagerTabControl pinManagerTabControl;
		private RadioGroupBox pauseResumeRadioGroupBox;
		private RadioGroupBox toggleRadioGroupBox;
		private RadioGroupBox edgeLoopRadioGroupBox;
		private RadioGroupBox loopOnOffRadioGroupBox;
		private RadioGroupBox loopEndRadioGroupBox;
		private RadioGroupBox levelSequentialRadioGroupBox;
		private RadioGroupBox vddVoltageRadioGroupBox;
		private RadioGroupBox constantCurrentRadioGroupBox;
		/// <summary>
		/// Shown only for the six IcSeries values listed in InitializeOptions; the second button's
		/// text, the box size and its position change for two of them.
		/// </summary>
		private RadioButton constantCurrent21mARadioButton;
		private RadioButton constantCurrent30mARadioButton;
		/// <summary>
		/// Four-choice group bound to VoutTrimIndex; it is shown and enabled only for the one IC
		/// that also relabels the VDD buttons.
		/// </summary>
		private RadioGroupBox vOutTrimRadioGroupBox;
		private RadioButton vOutTrim1RadioButton;
		private RadioButton vOutTrim2RadioButton;
		private RadioButton vOutTrim3RadioButton;
		private RadioButton vOutTrim4RadioButton;
		/// <summary>
		/// Shares location (800, 3) with the constant-current group; for the one IC that shows this
		/// group, InitializeOptions moves constant current one row down so both fit.
		/// </summary>
		private RadioGroupBox pullLowResistorRadioGroupBox;
		private RadioButton pullLowResistorRadioButton1;
		private RadioButton pullLowResistorRadioButton2;

		/// <summary>
		/// Settings of the current project, set in DoProjectLoaded and cleared by Initialize. Rule
		/// methods and Parse handlers dereference it directly, so they must only run while a
		/// project is loaded.
		/// </summary>
		private NY1OptionInfo nY1OptionInfo;
		/// <summary>
		/// True while controls are being created or bound; DoContentChanged drops events in that
		/// window, so filling controls from stored settings is not reported as a user edit.
		/// </summary>
		private bool onLoading;
		
		/// <summary>
		/// Raised for edits in any option group, the power-on sentence list or the pin manager,
		/// with the edited control passed as sender.
		/// </summary>
		public event EventHandler ContentChanged;
		
		/// <summary>
		/// Builds all controls first, then subscribes to ProjectServices events; no settings are
		/// applied here, so the panel shows defaults until one of those events fires.
		/// </summary>
		public OptionPanel()
		{
            // Double buffering with AllPaintingInWmPaint, together with the empty
            // OnPaintBackground and the fill in OnPaint, paints the whole surface in one pass;
            // ResizeRedraw repaints on every resize.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
			this.InitializeComponent();

			// An IC series change is handled exactly like a fresh load, so layout, combobox items,
			// bindings and rules are all rebuilt for the new IC.
			ProjectServices.IcSeriesChanged += new EventHandler<ProjectEventArgs>(this.DoProjectLoaded);
			ProjectServices.ProjectLoaded += new EventHandler<ProjectEventArgs>(this.DoProjectLoaded);
			ProjectServices.ProjectClosed += new EventHandler<ProjectEventArgs>(this.DoProjectClosed);
			// A change in whether all pins are outputs only reruns the POP, POP-sentence and
			// mode-switch rules, using the flags carried in the event arguments.
			ProjectServices.AllOutputPinsChanged += new EventHandler<AllOutputPinsChangeEventArgs>(this.DoAllOutputPinsChanged);
		}

        /// <summary>
        /// Forwards to the pin manager and does nothing when it has not been created.
        /// </summary>
        internal void OpenInternalPage()
        {
            if (this.pinManagerTabControl != null)
                this.pinManagerTabControl.OpenInternalPage();
        }

		/// <summary>
		/// Binds every option group to the given settings. Must follow Initialize, since adding a
		/// second binding for the same SelectedIndex property throws, and must follow
		/// InitializeOptions, whose combobox Items.Clear would otherwise drop the bound selection.
		/// </summary>
		private void LoadBy(NY1OptionInfo nY1OptionInfo)
		{
			this.nY1OptionInfo = nY1OptionInfo;

			// Set so the SelectedIndexChanged events caused by bindings pushing stored values into
			// the controls are not raised as ContentChanged.
			this.onLoading = true;
			
			// With formatting disabled and OnPropertyChanged updates, each index change is pushed
			// to the settings at once. Parse runs before the new value is stored, which is why
			// handlers pass e.Value on instead of reading the property they are bound to.
			this.popEnableBinding = new Binding("SelectedIndex", nY1OptionInfo, "EnPowerOnPlay", false, DataSourceUpdateMode.OnPropertyChanged);
			this.popEnableBinding.Parse += new ConvertEventHandler(this.DoPowerOnPlayBindingParse);

			this.polEnableBinding = new Binding("SelectedIndex", nY1OptionInfo, "EnPowerOnLoop", false, DataSourceUpdateMode.OnPropertyChanged);
			this.polEnableBinding.Parse += new ConvertEventHandler(this.DoPowerOnLoopBindingParse);

            this.powerOnSentenceBinding = new Binding("SelectedIndex", nY1OptionInfo, "EnPowerOnForOky1", false, DataSourceUpdateMode.OnPropertyChanged);
			this.powerOnSentenceBinding.Parse += new ConvertEventHandler(this.DoPowerOnSentenceBindingParse);

			this.levelStopBinding = new Binding("SelectedIndex", nY1OptionInfo, "DisLongStop", false, DataSourceUpdateMode.OnPropertyChanged);
			this.levelStopBinding.Parse += new ConvertEventHandler(this.DoLevelStopBindingParse);

			// LVR has no Parse handler: its index goes straight into DisLowVoltageReset and no
			// dependent rule runs.
			this.lowVoltageResetBinding = new Binding("SelectedIndex", nY1OptionInfo, "DisLowVoltageReset", false, DataSourceUpdateMode.OnPropertyChanged);

			// Bound to the IO5 pin object rather than the top-level settings; index 1 stores
			// IsNormalMode true, which DoModeSwitchBindingParse reads as mode switch off.
			this.modeSwitchBinding = new Binding("SelectedIndex", nY1OptionInfo.Io5, "IsNormalMode", false, DataSourceUpdateMode.OnPropertyChanged);
			this.modeSwitchBinding.Parse += new ConvertEventHandler(this.DoModeSwitchBindingParse);

            // No Parse handler; PopAtModeSwitchRule forces this group's index and re-reads the
            // binding instead.
            this.popAtModeSwitchBinding = new Binding("SelectedIndex", nY1OptionInfo, "IsPlayPopSentence", false, DataSourceUpdateMode.OnPropertyChanged);

			// Six groups bind into the Oky1OptionInfo sub-object, so the OKY pin's trigger options
			// are stored there rather than on the top-level settings.
			this.pauseResumeBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "DisPause", false, DataSourceUpdateMode.OnPropertyChanged);
			this.pauseResumeBinding.Parse += new ConvertEventHandler(this.DoPauseResumeBindingParse);

            this.toggleBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "EnToggle", false, DataSourceUpdateMode.OnPropertyChanged);
			this.toggleBinding.Parse += new ConvertEventHandler(this.DoToggleBindingParse);

			this.edgeLoopBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "EnEdgeLoop", false, DataSourceUpdateMode.OnPropertyChanged);
			this.edgeLoopBinding.Parse += new ConvertEventHandler(this.DoEdgeLoopBindingParse);

			this.loopOnOffBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "EnRepeatPlayStop", false, DataSourceUpdateMode.OnPropertyChanged);
			this.loopOnOffBinding.Parse += new ConvertEventHandler(this.DoLoopOnOffBindingParse);

			this.loopEndBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "IsSqOff", false, DataSourceUpdateMode.OnPropertyChanged);
			this.loopEndBinding.Parse += new ConvertEventHandler(this.DoLoopEndBindingParse);

			this.levelSequentialBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "EnLevelSequential", false, DataSourceUpdateMode.OnPropertyChanged);
			this.levelSequentialBinding.Parse += new ConvertEventHandler(this.DoLevelSequentialBindingParse);

			this.vddVoltageBinding = new Binding("SelectedIndex", nY1OptionInfo, "VddVoltageIndex", false, DataSourceUpdateMode.OnPropertyChanged);
			this.vddVoltageBinding.Parse += new ConvertEventHandler(this.DoVddVoltageBindingParse);

			// The Noise Trigger group stores into IsLowActive, so every rule and handler here
			// treats IsLowActive as the noise-trigger flag.
			this.noiseTriggerBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "IsLowActive", false, DataSourceUpdateMode.OnPropertyChanged);
			this.noiseTriggerBinding.Parse += new ConvertEventHandler(this.DoNoiseTriggerBindingParse);

            this.constantCurrentBinding = new Binding("SelectedIndex", nY1OptionInfo, "ConstantCurrentIndex", false, DataSourceUpdateMode.OnPropertyChanged);
            this.constantCurrentBinding.Parse += new ConvertEventHandler(this.DoConstantCurrentBindingParse);

            this.vOutTrimBinding = new Binding("SelectedIndex", nY1OptionInfo, "VoutTrimIndex", false, DataSourceUpdateMode.OnPropertyChanged);
            this.vOutTrimBinding.Parse += new ConvertEventHandler(this.DoVoutTrimBindingParse);

            this.pullLowResistorBinding = new Binding("SelectedIndex", nY1OptionInfo, "VddVoltageIndex", false, DataSourceUpdateMode.OnPropertyChanged);
            this.pullLowResistorBinding.Parse += new ConvertEventHandler(this.DoPullLowResistorBindingParse);

			// Adding a binding can push the stored value into the control at once and fire
			// SelectedIndexChanged; onLoading is still set, so those events are not raised as
			// ContentChanged.
			this.pauseResumeRadioGroupBox.DataBindings.Add(this.pauseResumeBinding);
			this.powerOnPlayRadioGroupBox.DataBindings.Add(this.popEnableBinding);
			this.powerOnLoopRadioGroupBox.DataBindings.Add(this.polEnableBinding);
			this.popSentenceComboBox.DataBindings.Add(this.powerOnSentenceBinding);
			this.levelStopRadioGroupBox.DataBindings.Add(this.levelStopBinding);
			this.lowVoltageResetRadioGroupBox.DataBindings.Add(this.lowVoltageResetBinding);
			this.modeSwitchRadioGroupBox.DataBindings.Add(this.modeSwitchBinding);
			this.popAtModeSwitchRadioGroupBox.DataBindings.Add(this.popAtModeSwitchBinding);
			this.toggleRadioGroupBox.DataBindings.Add(this.toggleBinding);
			this.loopEndRadioGroupBox.DataBindings.Add(this.loopEndBinding);
			this.loopOnOffRadioGroupBox.DataBindings.Add(this.loopOnOffBinding);
			this.edgeLoopRadioGroupBox.DataBindings.Add(this.edgeLoopBinding);
			this.levelSequentialRadioGroupBox.DataBindings.Add(this.levelSequentialBinding);
			this.vddVoltageRadioGroupBox.DataBindings.Add(this.vddVoltageBinding);
			this.noiseTriggerRadioGroupBox.DataBindings.Add(this.noiseTriggerBinding);
            this.constantCurrentRadioGroupBox.DataBindings.Add(this.constantCurrentBinding);
            this.vOutTrimRadioGroupBox.DataBindings.Add(this.vOutTrimBinding);
            this.pullLowResistorRadioGroupBox.DataBindings.Add(this.pullLowResistorBinding);
			
			// Cleared before LoadOptionRules runs, so indices that the rules force afterward are
			// not masked by onLoading.
			this.onLoading = false;
		}

		/// <summary>
		/// Applies every dependent rule to a freshly bound project, reading flags from the stored
		/// settings rather than from control indices. OkyIsInputRule runs near the end because it
		/// reruns several earlier rules and, for an output OKY pin, overrides pause-resume, toggle
		/// and edge loop.
		/// </summary>
		private void LoadOptionRules()
		{
            // Whether every pin is an output decides the POP and mode-switch locks; it is queried
            // once here and shared by both calls.
            bool isAllOutputPin = ProjectServices.IsAllOutputPins();

			this.PopSentenceRule(this.nY1OptionInfo.EnPowerOnPlay);
			this.PopRule(isAllOutputPin, this.nY1OptionInfo.Oky1OptionInfo.IsLowActive);
			this.PopLoopRule(this.nY1OptionInfo.EnPowerOnPlay);
			this.ModeSwitchRule(isAllOutputPin, this.nY1OptionInfo.Oky1OptionInfo.IsLowActive);
			// Mode switch counts as on when IO5 is not in normal mode, hence the negation.
			this.PopAtModeSwitchRule(this.nY1OptionInfo.EnPowerOnPlay, !this.nY1OptionInfo.Io5.IsNormalMode);
			// Pause-resume is passed as on when DisPause is false.
			this.ToggleWithEdgeLoopRule(this.nY1OptionInfo.Oky1OptionInfo.IsInput, this.nY1OptionInfo.Oky1OptionInfo.IsLowActive, this.nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop, this.nY1OptionInfo.Oky1OptionInfo.EnToggle, !this.nY1OptionInfo.Oky1OptionInfo.DisPause);
			this.LoopOnOffRule(this.nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop, this.nY1OptionInfo.Oky1OptionInfo.IsSqOff, !this.nY1OptionInfo.DisLongStop);
			this.LoopEndRule(this.nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop, this.nY1OptionInfo.Oky1OptionInfo.EnRepeatPlayStop);
			this.LevelStopRule(this.nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop, this.nY1OptionInfo.Oky1OptionInfo.EnRepeatPlayStop, this.nY1OptionInfo.Oky1OptionInfo.DisPause);
			this.PauseResumeRule(this.nY1OptionInfo.Oky1OptionInfo.IsInput, this.nY1OptionInfo.Oky1OptionInfo.IsLowActive, this.nY1OptionInfo.Oky1OptionInfo.EnToggle, this.nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop, this.nY1OptionInfo.DisLongStop, !this.nY1OptionInfo.Oky1OptionInfo.DisPause);
			this.OkyIsInputRule(this.nY1OptionInfo.Oky1OptionInfo.IsInput);
			// The pin manager's OKY debounce and input type follow the noise-trigger flag
			// (IsLowActive).
			this.pinManagerTabControl.SetOky1Debounce(this.nY1OptionInfo.Oky1OptionInfo.IsLowActive);
			this.pinManagerTabControl.SetOky1InputType(this.nY1OptionInfo.Oky1OptionInfo.IsLowActive);
            // Runs last, so the constant-current index from the settings is copied into its group
            // after all other rules have run.
            this.ConstantCurrentRule();
		}

		#region InitializeComponent
		/// <summary>
		/// Builds every option group once on a grid: columns at x = 3, 180, 335, 490, 645, 800 and
		/// 955, rows at y = 3, 56 and 109, each row 48 high plus a 5-pixel gap (3 + 48 + 5 = 56).
		/// Each group's SelectedIndexChanged feeds DoContentChanged; InitializeOptions later
		/// changes visibility and some positions per IC.
		/// </summary>
		private void CreateOptions()
		{
			this.onLoading = true;
			
			// The power-on-play box is 172 by 160 so it holds its own Disable/Enable row plus the
			// nested sentence and loop groups at y = 53 and 106.
			this.powerOnPlayRadioGroupBox = new RadioGroupBox();
			this.powerOnPlayRadioGroupBox.Location = new Point(3,3);
			this.powerOnPlayRadioGroupBox.Size = new Size(172,160);
			this.powerOnPlayRadioGroupBox.Text = "Power-On-Play";
			this.powerOnPlayRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.Controls.Add(this.powerOnPlayRadioGroupBox);
			this.popDisableRadioButton = new RadioButton();
			this.popDisableRadioButton.AutoSize = true;
			this.popDisableRadioButton.Location = new Point(12,19);
			this.popDisableRadioButton.Text = DisableName;
			this.popEnableRadioButton = new RadioButton();
			this.popEnableRadioButton.AutoSize = true;
			this.popEnableRadioButton.Location = new Point(96,19);
			this.popEnableRadioButton.Text = EnableName;
			this.powerOnPlayRadioGroupBox.Controls.Add(this.popDisableRadioButton);
			this.powerOnPlayRadioGroupBox.Controls.Add(this.popEnableRadioButton);
			// Default before any binding: index 0, read as power-on play off.
			this.powerOnPlayRadioGroupBox.SelectedIndex = 0;

			// Nested inside the power-on-play box, so it moves and hides together with it.
			this.powerOnSentenceRadioGroupBox = new RadioGroupBox();
			this.powerOnSentenceRadioGroupBox.Location = new Point(6,53);
			this.powerOnSentenceRadioGroupBox.Size = new Size(160,48);
			this.powerOnSentenceRadioGroupBox.Text = "Power-On-Sentence";
			this.powerOnPlayRadioGroupBox.Controls.Add(this.powerOnSentenceRadioGroupBox);
			this.popSentenceComboBox = new ComboBox();
			this.popSentenceComboBox.Items.Add("POP");
			this.popSentenceComboBox.Items.Add("OKY");
			this.popSentenceComboBox.Location = new Point(12,19);
            // DropDownList blocks typed text, so a selection can only come from the listed items.
            this.popSentenceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.popSentenceComboBox.SelectedIndex = 0;
			this.popSentenceComboBox.Size = new Size(100, this.popSentenceComboBox.Height);
			this.popSentenceComboBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.powerOnSentenceRadioGroupBox.Controls.Add(this.popSentenceComboBox);
			// Starts disabled; PopSentenceRule enables it only when POP is on and the OKY pin is
			// an input.
			this.popSentenceComboBox.Enabled = false;
			
			// Its buttons start disabled; PopLoopRule unlocks them when power-on play is on.
			this.powerOnLoopRadioGroupBox = new RadioGroupBox(true,0);
			this.powerOnLoopRadioGroupBox.Location = new Point(6, 106);
			this.powerOnLoopRadioGroupBox.Size = new Size(160,48);
			this.powerOnLoopRadioGroupBox.Text = "Power-On-Loop";
			this.powerOnLoopRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.powerOnPlayRadioGroupBox.Controls.Add(this.powerOnLoopRadioGroupBox);
			this.powerOnLoopDisableRadioButton = new RadioButton();
			this.powerOnLoopDisableRadioButton.AutoSize = true;
			this.powerOnLoopDisableRadioButton.Location = new Point(12,19);
			this.powerOnLoopDisableRadioButton.Text = DisableName;
			this.powerOnLoopEnableRadioButton = new RadioButton();
			this.powerOnLoopEnableRadioButton.AutoSize = true;
			this.powerOnLoopEnableRadioButton.Location = new Point(90,19);
			this.powerOnLoopEnableRadioButton.Text = EnableName;
			this.powerOnLoopRadioGroupBox.Controls.Add(this.powerOnLoopDisableRadioButton);
			this.powerOnLoopRadioGroupBox.Controls.Add(this.powerOnLoopEnableRadioButton);
			this.powerOnLoopDisableRadioButton.Enabled = false;
			this.powerOnLoopEnableRadioButton.Enabled = false;

		
			this.modeSwitchRadioGroupBox = new RadioGroupBox();
			this.modeSwitchRadioGroupBox.Location = new Point(180, 3);
			this.modeSwitchRadioGroupBox.Size = new Size(150,48);
			this.modeSwitchRadioGroupBox.Text = "Mode-Switch";
			// Hidden at creation; InitializeOptions shows it only for ICs whose name contains
			// neither 03A nor 03B.
			this.modeSwitchRadioGroupBox.Visible = false;
			this.modeSwitchRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.Controls.Add(this.modeSwitchRadioGroupBox);
			this.modeSwitchDisableRadioButton = new RadioButton();
			this.modeSwitchDisableRadioButton.AutoSize = true;
			this.modeSwitchDisableRadioButton.Location = new Point(12,19);
			this.modeSwitchDisableRadioButton.Text = DisableName;
			this.modeSwitchEnableRadioButton = new RadioButton();
			this.modeSwitchEnableRadioButton.AutoSize = true;
			this.modeSwitchEnableRadioButton.Location = new Point(83,19);
			this.modeSwitchEnableRadioButton.Text = EnableName;
			// Enable is added before Disable here and the default index is 1; ModeSwitchRule
			// forces that same index 1 when mode switch has to stay off.
			this.modeSwitchRadioGroupBox.Controls.Add(this.modeSwitchEnableRadioButton);
			this.modeSwitchRadioGroupBox.Controls.Add(this.modeSwitchDisableRadioButton);
			this.modeSwitchRadioGroupBox.SelectedIndex = 1;

			this.popAtModeSwitchRadioGroupBox = new RadioGroupBox();
			this.popAtModeSwitchRadioGroupBox.Location = new Point(180, 56);
			this.popAtModeSwitchRadioGroupBox.Size = new Size(150,48);
			this.popAtModeSwitchRadioGroupBox.Text = "POP at Mode-Switch";
			this.popAtModeSwitchRadioGroupBox.Visible = false;
			this.popAtModeSwitchRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.Controls.Add(this.popAtModeSwitchRadioGroupBox);
			this.popAtModeSwitchDisableRadioButton = new RadioButton();
			this.popAtModeSwitchDisableRadioButton.AutoSize = true;
			this.popAtModeSwitchDisableRadioButton.Location = new Point(12,19);
			this.popAtModeSwitchDisableRadioButton.Text = DisableName;
			this.popAtModeSwitchEnableRadioButton = new RadioButton();
			this.popAtModeSwitchEnableRadioButton.AutoSize = true;
			this.popAtModeSwitchEnableRadioButton.Location = new Point(83,19);
			this.popAtModeSwitchEnableRadioButton.Text = EnableName;
			this.popAtModeSwitchRadioGroupBox.Controls.Add(this.popAtModeSwitchDisableRadioButton);
			this.popAtModeSwitchRadioGroupBox.Controls.Add(this.popAtModeSwitchEnableRadioButton);
			this.popAtModeSwitchRadioGroupBox.SelectedIndex = 0;
			// Locked until PopAtModeSwitchRule sees both power-on play and mode switch on.
			this.popAtModeSwitchDisableRadioButton.Enabled = false;
			this.popAtModeSwitchEnableRadioButton.Enabled = false;

			this.lowVoltageResetRadioGroupBox = new RadioGroupBox();
			this.lowVoltageResetRadioGroupBox.Location = new Point(180,109);
			this.lowVoltageResetRadioGroupBox.Size = new Size(150,48);
			this.lowVoltageResetRadioGroupBox.Text = "LVR";
			this.lowVoltageResetRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.Controls.Add(this.lowVoltageResetRadioGroupBox);
			this.lvrDisableRadioButton = new RadioButton();
			this.lvrDisableRadioButton.AutoSize = true;
			this.lvrDisableRadioButton.Location = new Point(12,19);
			this.lvrDisableRadioButton.Text = DisableName;
			this.lvrEnableRadioButton = new RadioButton();
			this.lvrEnableRadioButton.AutoSize = true;
			this.lvrEnableRadioButton.Location = new Point(83,19);
			this.lvrEnableRadioButton.Text = EnableName;
			this.lowVoltageResetRadioGroupBox.Controls.Add(this.lvrEnableRadioButton);
			this.lowVoltageResetRadioGroupBox.Controls.Add(this.lvrDisableRadioButton);
			// LVR starts at index 0 and no rule method touches its buttons; only InitializeOptions
			// moves or hides the group.
			this.lowVoltageResetRadioGroupBox.SelectedIndex = 0;

			this.toggleRadioGroupBox = new RadioGroupBox();
			this.toggleRadioGroupBox.Location = new Point(335,3);
			this.toggleRadioGroupBox.Size = new Size(150,48);
			this.toggleRadioGroupBox.Text = "Toggle On/Off";
			this.toggleRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.Controls.Add(this.toggleRadioGroupBox);
			this.toggleDisableRadioButton = new RadioButton();
			this.toggleDisableRadioButton.AutoSize = true;
			this.toggleDisableRadioButton.Location = new Point(10,19);
			this.toggleDisableRadioButton.Text = DisableName;
			this.toggleEnableRadioButton = new RadioButton();
			this.toggleEnableRadioButton.AutoSize = true;
			this.toggleEnableRadioButton.Location = new Point(83,19);
			this.toggleEnableRadioButton.Text = EnableName;
			this.toggleRadioGroupBox.Controls.Add(this.toggleDisableRadioButton);
			this.toggleRadioGroupBox.Controls.Add(this.toggleEnableRadioButton);
			this.toggleRadioGroupBox.SelectedIndex = 0;

			// No default index is set here; PauseResumeRule, ToggleWithEdgeLoopRule and
			// OkyIsInputRule settle its buttons once a project loads.
			this.pauseResumeRadioGroupBox = new RadioGroupBox();
			this.pauseResumeRadioGroupBox.Location = new Point(335,56);
			this.pauseResumeRadioGroupBox.Size = new Size(150,48);
			this.pauseResumeRadioGroupBox.Text = "Pause-Resume";
			this.pauseResumeRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.Controls.Add(this.pauseResumeRadioGroupBox);
			this.pauseNormalRadioButton = new RadioButton();
			this.pauseNormalRadioButton.AutoSize = true;
			this.pauseNormalRadioButton.Location = new Point(10,19);
			this.pauseNormalRadioButton.Text = DisableName;
			this.pauseRadioButton = new RadioButton();
			this.pauseRadioButton.AutoSize = true;
			this.pauseRadioButton.Location = new Point(83,19);
			this.pauseRadioButton.Text = EnableName;
			this.pauseResumeRadioGroupBox.Controls.Add(this.pauseRadioButton);
			this.pauseResumeRadioGroupBox.Controls.Add(this.pauseNormalRadioButton);

			// Its caption is switched between Noise Trigger and VDD Dimming when every pin is an
			// output and IsLowActive is set.
			this.noiseTriggerRadioGroupBox = new RadioGroupBox(true,0);
			this.noiseTriggerRadioGroupBox.Location = new Point(335,109);
			this.noiseTriggerRadioGroupBox.Size = new Size(150,48);
			this.noiseTriggerRadioGroupBox.Text = "Noise Trigger";
			this.noiseTriggerRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.Controls.Add(this.noiseTriggerRadioGroupBox);
			this.noiseTriggerDisableRadioButton = new RadioButton();
			this.noiseTriggerDisableRadioButton.AutoSize = true;
			this.noiseTriggerDisableRadioButton.Location = new Point(10,19);
			this.noiseTriggerDisableRadioButton.Text = DisableName;
			this.noiseTriggerEnableRadioButton = new RadioButton();
			this.noiseTriggerEnableRadioButton.AutoSize = true;
			this.noiseTriggerEnableRadioButton.Location = new Point(83,19);
			this.noiseTriggerEnableRadioButton.Text = EnableName;
			this.noiseTriggerRadioGroupBox.Controls.Add(this.noiseTriggerDisableRadioButton);
			this.noiseTriggerRadioGroupBox.Controls.Add(this.noiseTriggerEnableRadioButton);
			this.noiseTriggerRadioGroupBox.SelectedIndex = 0;

			// Loop On/Off starts locked; LoopOnOffRule unlocks it only with edge loop on and both
			// loop end and level stop off.
			this.loopOnOffRadioGroupBox = new RadioGroupBox(true,0);
			this.loopOnOffRadioGroupBox.Location = new Point(490,3);
			this.loopOnOffRadioGroupBox.Size = new Size(150,48);
			this.loopOnOffRadioGroupBox.Text = "Loop On/Off";
			this.loopOnOffRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.Controls.Add(this.loopOnOffRadioGroupBox);
			this.loopOnOffDisableRadioButton = new RadioButton();
			this.loopOnOffDisableRadioButton.AutoSize = true;
			this.loopOnOffDisableRadioButton.Location = new Point(10,19);
			this.loopOnOffDisableRadioButton.Text = DisableName;
			this.loopOnOffEnableRadioButton = new RadioButton();
			this.loopOnOffEnableRadioButton.AutoSize = true;
			this.loopOnOffEnableRadioButton.Location = new Point(83,19);
			this.loopOnOffEnableRadioButton.Text = EnableName;
			this.loopOnOffRadioGroupBox.Controls.Add(this.loopOnOffDisableRadioButton);
			this.loopOnOffRadioGroupBox.Controls.Add(this.loopOnOffEnableRadioButton);
			this.loopOnOffDisableRadioButton.Enabled = false;
			this.loopOnOffEnableRadioButton.Enabled = false;

			// Edge-Loop gates Loop On/Off, Loop-End and Level-Stop: each of their rules locks its
			// buttons while edge loop is off.
			this.edgeLoopRadioGroupBox = new RadioGroupBox();
			this.edgeLoopRadioGroupBox.Location = new Point(490,56);
			this.edgeLoopRadioGroupBox.Size = new Size(150,48);
			this.edgeLoopRadioGroupBox.Text = "Edge-Loop";
			this.edgeLoopRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.Controls.Add(this.edgeLoopRadioGroupBox);
			this.edgeLoopDisableRadioButton = new RadioButton();
			this.edgeLoopDisableRadioButton.AutoSize = true;
			this.edgeLoopDisableRadioButton.Location = new Point(10,19);
			this.edgeLoopDisableRadioButton.Text = DisableName;
			this.edgeLoopEnableRadioButton = new RadioButton();
			this.edgeLoopEnableRadioButton.AutoSize = true;
			this.edgeLoopEnableRadioButton.Location = new Point(83,19);
			this.edgeLoopEnableRadioButton.Text = EnableName;
			this.edgeLoopRadioGroupBox.Controls.Add(this.edgeLoopDisableRadioButton);
			this.edgeLoopRadioGroupBox.Controls.Add(this.edgeLoopEnableRadioButton);
			this.edgeLoopRadioGroupBox.SelectedIndex = 0;

			// Locked until LoopEndRule sees edge loop on and loop on/off off.
			this.loopEndRadioGroupBox = new RadioGroupBox(true,0);
			this.loopEndRadioGroupBox.Location = new Point(490,109);
			this.loopEndRadioGroupBox.Size = new Size(150,48);
			this.loopEndRadioGroupBox.Text = "Loop-End";
			this.loopEndRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.Controls.Add(this.loopEndRadioGroupBox);
			this.loopEndDisableRadioButton = new RadioButton();
			this.loopEndDisableRadioButton.AutoSize = true;
			this.loopEndDisableRadioButton.Location = new Point(10,19);
			this.loopEndDisableRadioButton.Text = DisableName;
			this.loopEndEnableRadioButton = new RadioButton();
			this.loopEndEnableRadioButton.AutoSize = true;
			this.loopEndEnableRadioButton.Location = new Point(83,19);
			this.loopEndEnableRadioButton.Text = EnableName;
			this.loopEndRadioGroupBox.Controls.Add(this.loopEndDisableRadioButton);
			this.loopEndRadioGroupBox.Controls.Add(this.loopEndEnableRadioButton);
			this.loopEndDisableRadioButton.Enabled = false;
			this.loopEndEnableRadioButton.Enabled = false;

			// These labels are defaults; InitializeOptions relabels both buttons for one IC while
			// VddVoltageIndex keeps the same 0 or 1 meaning.
			this.vddVoltageRadioGroupBox = new RadioGroupBox();
			this.vddVoltageRadioGroupBox.Location = new Point(645,3);
			this.vddVoltageRadioGroupBox.Size = new Size(150,48);
			this.vddVoltageRadioGroupBox.Text = "VDD Voltage";
			this.vddVoltageRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.Controls.Add(this.vddVoltageRadioGroupBox);
			this.vv1RadioButton = new RadioButton();
			this.vv1RadioButton.AutoSize = true;
			this.vv1RadioButton.Location = new Point(12,19);
			this.vv1RadioButton.Text = "3.0V";
			this.vv2RadioButton = new RadioButton();
			this.vv2RadioButton.AutoSize = true;
			this.vv2RadioButton.Location = new Point(83,19);
			this.vv2RadioButton.Text = "4.5V";
			this.vddVoltageRadioGroupBox.Controls.Add(this.vv1RadioButton);
			this.vddVoltageRadioGroupBox.Controls.Add(this.vv2RadioButton);
			this.vddVoltageRadioGroupBox.SelectedIndex = 0;

			// Unlocked only while the OKY pin is an input, per OkyIsInputRule; its Parse handler
			// retunes the pin manager's OKY trigger function and level.
			this.levelSequentialRadioGroupBox = new RadioGroupBox(true,0);
			this.levelSequentialRadioGroupBox.Location = new Point(645,56);
			this.levelSequentialRadioGroupBox.Size = new Size(150,48);
			this.levelSequentialRadioGroupBox.Text = "Level-Sequential";
			this.levelSequentialRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.Controls.Add(this.levelSequentialRadioGroupBox);
			this.levelSequentialEnableRadioButton = new RadioButton();
			this.levelSequentialEnableRadioButton.AutoSize = true;
			this.levelSequentialEnableRadioButton.Location = new Point(83,19);
			this.levelSequentialEnableRadioButton.Text = EnableName;
			this.levelSequentialDisableRadioButton = new RadioButton();
			this.levelSequentialDisableRadioButton.AutoSize = true;
			this.levelSequentialDisableRadioButton.Location = new Point(12,19);
			this.levelSequentialDisableRadioButton.Text = DisableName;
			this.levelSequentialRadioGroupBox.Controls.Add(this.levelSequentialDisableRadioButton);
			this.levelSequentialRadioGroupBox.Controls.Add(this.levelSequentialEnableRadioButton);
			this.levelSequentialRadioGroupBox.SelectedIndex = 0;

			// Level-Stop is bound to DisLongStop, so its default index 1 stores the disabled
			// state; LevelStopRule forces the same index when loop on/off or pause-resume is on.
			this.levelStopRadioGroupBox = new RadioGroupBox(true,1);
			this.levelStopRadioGroupBox.Location = new Point(645,109);
			this.levelStopRadioGroupBox.Size = new Size(150,48);
			this.levelStopRadioGroupBox.Text = "Level-Stop";
			this.levelStopRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.Controls.Add(this.levelStopRadioGroupBox);
			this.levelStopDisableRadioButton = new RadioButton();
			this.levelStopDisableRadioButton.AutoSize = true;
			this.levelStopDisableRadioButton.Location = new Point(12,19);
			this.levelStopDisableRadioButton.Text = DisableName;
			this.levelStopEnableRadioButton = new RadioButton();
			this.levelStopEnableRadioButton.AutoSize = true;
			this.levelStopEnableRadioButton.Location = new Point(83,19);
			this.levelStopEnableRadioButton.Text = EnableName;
			this.levelStopRadioGroupBox.Controls.Add(this.levelStopEnableRadioButton);
			this.levelStopRadioGroupBox.Controls.Add(this.levelStopDisableRadioButton);
			this.levelStopRadioGroupBox.SelectedIndex = 1;
			this.levelStopDisableRadioButton.Enabled = false;
			this.levelStopEnableRadioButton.Enabled = false;

			// Buttons are built before their group here; the group starts hidden and disabled, and
			// InitializeOptions decides its visibility, size and position per IC.
			this.constantCurrent21mARadioButton = new RadioButton();
			this.constantCurrent21mARadioButton.AutoSize = true;
			this.constantCurrent21mARadioButton.Location = new Point(12, 19);
			this.constantCurrent21mARadioButton.Text = "20mA";

			this.constantCurrent30mARadioButton = new RadioButton();
			this.constantCurrent30mARadioButton.AutoSize = true;
			this.constantCurrent30mARadioButton.Location = new Point(83, 19);
			this.constantCurrent30mARadioButton.Text = "30mA";

			this.constantCurrentRadioGroupBox = new RadioGroupBox();
			this.constantCurrentRadioGroupBox.Location = new Point(800, 3);
            this.constantCurrentRadioGroupBox.Size = new Size(150, 48);
            this.constantCurrentRadioGroupBox.Text = "Constant Current";
            this.constantCurrentRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
            this.constantCurrentRadioGroupBox.Controls.Add(this.constantCurrent21mARadioButton);
            this.constantCurrentRadioGroupBox.Controls.Add(this.constantCurrent30mARadioButton);
            this.Controls.Add(this.constantCurrentRadioGroupBox);
            this.constantCurrentRadioGroupBox.SelectedIndex = 0;
            this.constantCurrentRadioGroupBox.Enabled = false;
			this.constantCurrentRadioGroupBox.Visible = false;

			// Four buttons stacked at y = 19, 37, 54 and 72, about 18 pixels apart, inside a
			// 101-pixel-high box.
			this.vOutTrim1RadioButton = new RadioButton();
			this.vOutTrim1RadioButton.AutoSize = true;
			this.vOutTrim1RadioButton.Location = new Point(12, 19);
			this.vOutTrim1RadioButton.Text = "3.5V (a)";

			this.vOutTrim2RadioButton = new RadioButton();
			this.vOutTrim2RadioButton.AutoSize = true;
			this.vOutTrim2RadioButton.Location = new Point(12, 37);
			this.vOutTrim2RadioButton.Text = "3.3V (b)";

			this.vOutTrim3RadioButton = new RadioButton();
			this.vOutTrim3RadioButton.AutoSize = true;
			this.vOutTrim3RadioButton.Location = new Point(12, 54);
			this.vOutTrim3RadioButton.Text = "3.0V (c)";
			
			this.vOutTrim4RadioButton = new RadioButton();
			this.vOutTrim4RadioButton.AutoSize = true;
			this.vOutTrim4RadioButton.Location = new Point(12, 72);
			this.vOutTrim4RadioButton.Text = "2.6V (d)";

			this.vOutTrimRadioGroupBox = new RadioGroupBox();
			this.vOutTrimRadioGroupBox.Location = new Point(955, 3);
			this.vOutTrimRadioGroupBox.Size = new Size(150, 101);
			this.vOutTrimRadioGroupBox.Text = "Output Voltage (Vout)";
			this.vOutTrimRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
			this.vOutTrimRadioGroupBox.Controls.Add(this.vOutTrim1RadioButton);
			this.vOutTrimRadioGroupBox.Controls.Add(this.vOutTrim2RadioButton);
			this.vOutTrimRadioGroupBox.Controls.Add(this.vOutTrim3RadioButton);
			this.vOutTrimRadioGroupBox.Controls.Add(this.vOutTrim4RadioButton);
			this.Controls.Add(this.vOutTrimRadioGroupBox);
			this.vOutTrimRadioGroupBox.Enabled = false;
			this.vOutTrimRadioGroupBox.Visible = false;

			this.pullLowResistorRadioButton1 = new RadioButton();
			this.pullLowResistorRadioButton1.AutoSize = true;
            this.pullLowResistorRadioButton1.Location = new Point(12, 19);
            this.pullLowResistorRadioButton1.Text = "Strong";

            this.pullLowResistorRadioButton2 = new RadioButton();
            this.pullLowResistorRadioButton2.AutoSize = true;
			this.pullLowResistorRadioButton2.Location = new Point(83, 19);
            this.pullLowResistorRadioButton2.Text = "Weak";

            this.pullLowResistorRadioGroupBox = new RadioGroupBox();
			this.pullLowResistorRadioGroupBox.Location = new Point(800, 3);
			this.pullLowResistorRadioGroupBox.Size = new Size(150, 48);
			this.pullLowResistorRadioGroupBox.Text = "Pull-Low Resistor";
            this.pullLowResistorRadioGroupBox.Controls.Add(this.pullLowResistorRadioButton1);
            this.pullLowResistorRadioGroupBox.Controls.Add(this.pullLowResistorRadioButton2);
            this.pullLowResistorRadioGroupBox.SelectedIndexChanged += new EventHandler(this.DoContentChanged);
            this.pullLowResistorRadioGroupBox.SelectedIndex = 0;
			this.pullLowResistorRadioButton1.Enabled = false;
			this.pullLowResistorRadioButton2.Enabled = false;

			this.Controls.Add(this.pullLowResistorRadioGroupBox);
			this.pullLowResistorRadioGroupBox.Enabled = false;
            this.pullLowResistorRadioGroupBox.Visible = false;
			this.onLoading = false;
		}

		/// <summary>
		/// Places the pin manager at y = 170, just below the third option row (109 + 48 = 157). Its
		/// ContentChanged is relayed through this panel's event, and its Oky1InputChanged reruns
		/// OkyIsInputRule.
		/// </summary>
		private void CreatePinManagerControl()
		{
			this.pinManagerTabControl = new PinManagerTabControl();
			this.pinManagerTabControl.Location = new Point(3,170);
			this.pinManagerTabControl.Size = new Size(800,260);
			this.pinManagerTabControl.ContentChanged += new EventHandler(this.DoContentChanged);
			this.pinManagerTabControl.Oky1InputChanged += new EventHandler<OptionEnabledEventArgs>(this.DoOky1InputChanged);
			this.Controls.Add(this.pinManagerTabControl);
		}

		/// <summary>
		/// Layout is suspended while the option groups and pin manager are added;
		/// ResumeLayout(false) skips the immediate layout pass, and all positions are absolute.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.CreateOptions();
            this.CreatePinManagerControl();
			this.ResumeLayout(false);
		}
		#endregion

		#region Initialize/Load Methods
		/// <summary>
		/// Drops the settings reference and every binding so the controls no longer write into the
		/// previous project's settings. Runs on close and before each load; afterward no rule or
		/// Parse handler may run until DoProjectLoaded sets nY1OptionInfo again.
		/// </summary>
		private void Initialize()
		{
			this.nY1OptionInfo = null;
			
			this.popEnableBinding = null;
			this.polEnableBinding = null;
			this.powerOnSentenceBinding = null;
            this.levelStopBinding = null;
			this.lowVoltageResetBinding = null;
			this.modeSwitchBinding = null;
			this.noiseTriggerBinding = null;
			this.popAtModeSwitchBinding = null;
			this.pauseResumeBinding = null;
            this.toggleBinding = null;
			this.edgeLoopBinding = null;
			this.loopOnOffBinding = null;
			this.loopEndBinding = null;
            this.levelSequentialBinding = null;
			this.vddVoltageBinding = null;
			
			// Clearing the collections is what detaches the controls; nulling the fields alone
			// would leave the bindings attached.
			this.edgeLoopRadioGroupBox.DataBindings.Clear();
			this.loopOnOffRadioGroupBox.DataBindings.Clear();
			this.loopEndRadioGroupBox.DataBindings.Clear();
			this.toggleRadioGroupBox.DataBindings.Clear();
			this.pauseResumeRadioGroupBox.DataBindings.Clear();
			this.powerOnPlayRadioGroupBox.DataBindings.Clear();
			this.powerOnLoopRadioGroupBox.DataBindings.Clear();
			this.powerOnSentenceRadioGroupBox.DataBindings.Clear();
			this.levelStopRadioGroupBox.DataBindings.Clear();
			this.lowVoltageResetRadioGroupBox.DataBindings.Clear();
			this.modeSwitchRadioGroupBox.DataBindings.Clear();
			this.popAtModeSwitchRadioGroupBox.DataBindings.Clear();
			this.levelSequentialRadioGroupBox.DataBindings.Clear();
			this.popSentenceComboBox.DataBindings.Clear();
			this.vddVoltageRadioGroupBox.DataBindings.Clear();
			if (this.noiseTriggerRadioGroupBox != null)
				this.noiseTriggerRadioGroupBox.DataBindings.Clear();
			
			// The pin manager resets its own bindings and state.
			if (this.pinManagerTabControl != null)
				this.pinManagerTabControl.Initialize();

            this.constantCurrentBinding = null;
            this.constantCurrentRadioGroupBox.DataBindings.Clear();

            this.vOutTrimBinding = null;
            this.vOutTrimRadioGroupBox.DataBindings.Clear();

            this.pullLowResistorBinding = null;
            this.pullLowResistorRadioGroupBox.DataBindings.Clear();

		}

		/// <summary>
		/// Adapts the grid to the current IC: which groups are visible, where they sit, the
		/// sentence list items, the VDD labels and the extra groups. DoProjectLoaded calls it after
		/// setting nY1OptionInfo and before LoadBy, so the combobox items exist before the binding
		/// selects one.
		/// </summary>
		private void InitializeOptions()
		{
			// ICs whose name contains neither 03A nor 03B get the full grid, with these groups
			// shown and put back in their default cells.
			if (ProjectServices.CurrentProject != null &&
				!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") &&
				!ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
			{
                if (this.levelSequentialRadioGroupBox != null)
                    this.levelSequentialRadioGroupBox.Visible = true;
				if (this.loopEndRadioGroupBox != null)
					this.loopEndRadioGroupBox.Visible = true;
				if (this.levelStopRadioGroupBox != null)
					this.levelStopRadioGroupBox.Visible = true;
				if (this.pauseResumeRadioGroupBox != null)
					this.pauseResumeRadioGroupBox.Visible = true;
                if (this.modeSwitchRadioGroupBox != null)
                {
                    this.modeSwitchRadioGroupBox.Location = new Point(180, 3);
                    this.modeSwitchRadioGroupBox.Visible = true;
                }
                if (this.popAtModeSwitchRadioGroupBox != null)
                {
                    this.popAtModeSwitchRadioGroupBox.Location = new Point(180, 56);
                    this.popAtModeSwitchRadioGroupBox.Visible = true;
                }
                if (this.lowVoltageResetRadioGroupBox != null)
                    this.lowVoltageResetRadioGroupBox.Location = new Point(180, 109);
                if (this.noiseTriggerRadioGroupBox != null)
                    this.noiseTriggerRadioGroupBox.Location = new Point(335, 109);
			}
			else
			{
				// For the 03A/03B ICs the sentence list stays locked, and a POP pin page is
				// created when POP is on with the non-OKY sentence, matching what
				// DoPowerOnPlayBindingParse does on an edit.
				if (this.powerOnSentenceRadioGroupBox != null)
				{
					this.popSentenceComboBox.Enabled = false;
					if (this.nY1OptionInfo != null &&
						this.nY1OptionInfo.EnPowerOnPlay == true &&
						this.nY1OptionInfo.EnPowerOnForOky1 == false)
					{
						ProjectServices.CreatePinPage("POP");
					}
				}

                // These groups are hidden, but the mode-switch groups still get their default
                // positions, so a later switch to a full-grid IC starts from the default cells.
                if (this.levelSequentialRadioGroupBox != null)
					this.levelSequentialRadioGroupBox.Visible = false;
				if (this.loopEndRadioGroupBox != null)
					this.loopEndRadioGroupBox.Visible = false;
				if (this.levelStopRadioGroupBox != null)
					this.levelStopRadioGroupBox.Visible = false;
				if (this.pauseResumeRadioGroupBox != null)
					this.pauseResumeRadioGroupBox.Visible = false;
                if (this.modeSwitchRadioGroupBox != null)
                {
                    this.modeSwitchRadioGroupBox.Visible = false;
                    this.modeSwitchRadioGroupBox.Location = new Point(180, 3);
                }
                if (this.popAtModeSwitchRadioGroupBox != null)
                {
                    this.popAtModeSwitchRadioGroupBox.Visible = false;
                    this.popAtModeSwitchRadioGroupBox.Location = new Point(180, 56);
                }
				// LVR takes the mode-switch cell at (180, 3), and Noise Trigger moves up to (335,
				// 56), the cell left by the hidden Pause-Resume group.
				if (this.lowVoltageResetRadioGroupBox != null)
                    this.lowVoltageResetRadioGroupBox.Location = this.modeSwitchRadioGroupBox.Location;
				if (this.noiseTriggerRadioGroupBox != null)
                    this.noiseTriggerRadioGroupBox.Location = new Point(335, 56);
            }

            // Constant current is offered only for the six IcSeries values listed; every other IC
            // hides and disables the group.
            if (this.constantCurrentRadioGroupBox != null)
            {
                if (ProjectServices.CurrentProject.IcName == IcSeries.NY1A003A || 
                    ProjectServices.CurrentProject.IcName == IcSeries.NY1A103A || 
                    ProjectServices.CurrentProject.IcName == IcSeries.NY1A003B ||
                    ProjectServices.CurrentProject.IcName == IcSeries.NY1A103B ||
                    ProjectServices.CurrentProject.IcName == IcSeries.NY1C007A ||
                    ProjectServices.CurrentProject.IcName == IcSeries.NY1A104B)
                {
                    this.constantCurrentRadioGroupBox.Enabled = true;
                    this.constantCurrentRadioGroupBox.Visible = true;
                }
                else
                {
                    this.constantCurrentRadioGroupBox.Visible = false;
                    this.constantCurrentRadioGroupBox.Enabled = false;
                }
            }

            // The item list is rebuilt on every load: TG then POP for the 03A/03B ICs, POP then
            // OKY otherwise. In both cases index 1 stores EnPowerOnForOky1 true.
            if (ProjectServices.CurrentProject.IcName.ToString().Contains("03A") ||
                ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
            {
                popSentenceComboBox.Items.Clear();
                popSentenceComboBox.Items.Add("TG");
                popSentenceComboBox.Items.Add("POP");
            }
            else
            {
                popSentenceComboBox.Items.Clear();
                popSentenceComboBox.Items.Add("POP");
                popSentenceComboBox.Items.Add("OKY");
            }


            // The 30mA button is hidden while it is moved and relabeled, then shown again below.
            this.constantCurrent30mARadioButton.Visible = false;

            // One IC gets a wider, taller box at (800, 3) with the 30mA choice on a second row;
            // another puts the box at (800, 56) under the pull-low group; the rest use (335, 109),
            // the cell the 03A/03B layout frees by moving Noise Trigger up.
            if (ProjectServices.CurrentProject.IcName == IcSeries.NY1A104B)
            {
                this.constantCurrentRadioGroupBox.Location = new Point(800, 3);
                this.constantCurrentRadioGroupBox.Size = new Size(188, 70);
                this.constantCurrent30mARadioButton.Location = new Point(12, 43);
                this.constantCurrent30mARadioButton.Text = "30mA (For OKY, IO1, IO2)";
            }
            else if (ProjectServices.CurrentProject.IcName == IcSeries.NY1C007A)
            {
                this.constantCurrentRadioGroupBox.Location = new Point(800, 56);
                this.constantCurrentRadioGroupBox.Size = new Size(150, 48);
                this.constantCurrent30mARadioButton.Location = new Point(83, 19);
                this.constantCurrent30mARadioButton.Text = "30mA";
            }
            else
            {
                this.constantCurrentRadioGroupBox.Location = new Point(335, 109);
                this.constantCurrentRadioGroupBox.Size = new Size(150, 48);
                this.constantCurrent30mARadioButton.Location = new Point(83, 19);
                this.constantCurrent30mARadioButton.Text = "30mA";
            }
            this.constantCurrent30mARadioButton.Visible = true;

            // For that one IC the VDD buttons read 1.5V and 3.0V, LVR is hidden, and the Vout and
            // pull-low groups appear; every other IC gets the default labels and hides both extra
            // groups.
            if (ProjectServices.CurrentProject.IcName == IcSeries.NY1C007A)
            {
                if (this.vv1RadioButton != null)
                    this.vv1RadioButton.Text = "1.5V";
                if (this.vv2RadioButton != null)
                    this.vv2RadioButton.Text = "3.0V";

                this.lowVoltageResetRadioGroupBox.Visible = false;
                this.vOutTrimRadioGroupBox.Enabled = true;
                this.vOutTrimRadioGroupBox.Visible = true;
                this.pullLowResistorRadioGroupBox.Enabled = true;
                this.pullLowResistorRadioGroupBox.Visible = true;
            }
            else
            {
                if (this.vv1RadioButton != null)
                    this.vv1RadioButton.Text = "3.0V";
                if (this.vv2RadioButton != null)
                    this.vv2RadioButton.Text = "4.5V";

                this.lowVoltageResetRadioGroupBox.Visible = true;
                this.vOutTrimRadioGroupBox.Enabled = false;
                this.vOutTrimRadioGroupBox.Visible = false;
                this.pullLowResistorRadioGroupBox.Enabled = false;
                this.pullLowResistorRadioGroupBox.Visible = false;
            }

        }

		#endregion
		
		#region Rule Methods
		/// <summary>
		/// Level-Stop can be chosen only with edge loop on and both loop on/off and pause-resume
		/// off. Example: edge loop on and loop on/off on, so the index is forced to 1 (DisLongStop
		/// true) and both buttons are locked. With edge loop off the buttons are locked but the
		/// stored index is left as it is.
		/// </summary>
		private void LevelStopRule(bool enEdgeLoop, bool enLoopOnOff, bool disPauseResume)
		{
			if (this.levelStopRadioGroupBox != null)
			{
				if (enEdgeLoop)
				{
					// disPauseResume holds DisPause or the pause-resume group's index, so
					// !disPauseResume means pause-resume is on. The bitwise | on bools evaluates
					// both sides and gives the same result as ||.
					if (enLoopOnOff | !disPauseResume)
					{
						this.levelStopRadioGroupBox.SelectedIndex = 1;
						this.levelStopEnableRadioButton.Enabled = false;
						this.levelStopDisableRadioButton.Enabled = false;
					}
					else
					{
						this.levelStopEnableRadioButton.Enabled = true;
						this.levelStopDisableRadioButton.Enabled = true;
					}
				}
				else
				{
					this.levelStopEnableRadioButton.Enabled = false;
					this.levelStopDisableRadioButton.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Loop-End and Loop On/Off exclude each other: Loop-End is choosable only with edge loop
		/// on and loop on/off off. Nothing is forced here; only the buttons' Enabled flags change.
		/// </summary>
		private void LoopEndRule(bool enEdgeLoop, bool enLoopOnOff)
		{
			if (this.loopEndRadioGroupBox != null)
			{
				if (enEdgeLoop == true)
				{
					if (enLoopOnOff == true)
					{
						this.loopEndDisableRadioButton.Enabled = false;
						this.loopEndEnableRadioButton.Enabled = false;
					}
					else
					{
						this.loopEndDisableRadioButton.Enabled = true;
						this.loopEndEnableRadioButton.Enabled = true;
					}
				}
				else
				{
					this.loopEndDisableRadioButton.Enabled = false;
					this.loopEndEnableRadioButton.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Callers pass IsSqOff (the Loop-End setting) as enLoopEnd and the negated DisLongStop as
		/// enLevelStop. Example: edge loop on, loop end off and DisLongStop true, so both flags are
		/// false and the buttons are enabled.
		/// </summary>
		private void LoopOnOffRule(bool enEdgeLoop, bool enLoopEnd, bool enLevelStop)
		{
			if (this.loopOnOffRadioGroupBox != null)
			{
				if (enEdgeLoop == true)
				{
					if (enLoopEnd == true | enLevelStop == true)
					{
						this.loopOnOffDisableRadioButton.Enabled = false;
						this.loopOnOffEnableRadioButton.Enabled = false;
					}
					else
					{
						this.loopOnOffDisableRadioButton.Enabled = true;
						this.loopOnOffEnableRadioButton.Enabled = true;
					}
				}
				else
				{
					this.loopOnOffDisableRadioButton.Enabled = false;
					this.loopOnOffEnableRadioButton.Enabled = false;
				}
			}
		}

		/// <summary>
		/// When every pin is an output and noise trigger is on, mode switch is locked at index 1,
		/// which stores IsNormalMode true, that is, mode switch off. Otherwise the buttons are
		/// unlocked and the index is kept. The controls must already exist, as nothing here is
		/// null-checked.
		/// </summary>
		private void ModeSwitchRule(bool isAllOutputPin, bool enNoiseTrigger)
		{
			if (isAllOutputPin == true && enNoiseTrigger == true)
			{
				this.modeSwitchDisableRadioButton.Enabled = false;
				this.modeSwitchEnableRadioButton.Enabled = false;
				this.modeSwitchRadioGroupBox.SelectedIndex = 1;
			}
			else
			{
				this.modeSwitchDisableRadioButton.Enabled = true;
				this.modeSwitchEnableRadioButton.Enabled = true;
			}
		}
		/// <summary>
		/// Reapplies every rule that depends on whether the OKY pin is an input, reading flags from
		/// the settings. It runs from LoadOptionRules and from the pin manager's Oky1InputChanged,
		/// so nY1OptionInfo and the bindings must already be in place.
		/// </summary>
		private void OkyIsInputRule(bool isInput)
		{
			bool isAllOutputPin = ProjectServices.IsAllOutputPins();
			
			this.PopRule(isAllOutputPin, this.nY1OptionInfo.Oky1OptionInfo.IsLowActive);
			this.ModeSwitchRule(isAllOutputPin, this.nY1OptionInfo.Oky1OptionInfo.IsLowActive);
			// An input OKY pin reopens level-sequential and lets the usual rules decide each
			// group's lock state.
			if (isInput == true)
			{
				this.ToggleWithEdgeLoopRule(this.nY1OptionInfo.Oky1OptionInfo.IsInput, this.nY1OptionInfo.Oky1OptionInfo.IsLowActive, this.nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop, this.nY1OptionInfo.Oky1OptionInfo.EnToggle, !this.nY1OptionInfo.Oky1OptionInfo.DisPause);
				this.PauseResumeRule(this.nY1OptionInfo.Oky1OptionInfo.IsInput, this.nY1OptionInfo.Oky1OptionInfo.IsLowActive, this.nY1OptionInfo.Oky1OptionInfo.EnToggle, this.nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop, this.nY1OptionInfo.DisLongStop, !this.nY1OptionInfo.Oky1OptionInfo.DisPause);
				this.PopSentenceRule(this.nY1OptionInfo.EnPowerOnPlay);
				this.LoopOnOffRule(this.nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop, this.nY1OptionInfo.Oky1OptionInfo.IsSqOff, !this.nY1OptionInfo.DisLongStop);
				this.LoopEndRule(this.nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop, this.nY1OptionInfo.Oky1OptionInfo.EnRepeatPlayStop);
				this.levelSequentialEnableRadioButton.Enabled = true;
				this.levelSequentialDisableRadioButton.Enabled = true;
				this.LevelStopRule(this.nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop, this.nY1OptionInfo.Oky1OptionInfo.EnRepeatPlayStop, this.nY1OptionInfo.Oky1OptionInfo.DisPause);
			}
			else if (isInput == false)
			{
				// An output OKY pin forces pause-resume to index 1 (DisPause true) and locks it.
				// ToggleWithEdgeLoopRule is then called with pause-resume off, so toggle and edge
				// loop both end up locked at index 0, whether noise trigger is set or not.
				this.pauseResumeRadioGroupBox.SelectedIndex = 1;
				this.pauseNormalRadioButton.Enabled = false;
				this.pauseRadioButton.Enabled = false;
				this.ToggleWithEdgeLoopRule(this.nY1OptionInfo.Oky1OptionInfo.IsInput, this.nY1OptionInfo.Oky1OptionInfo.IsLowActive, true, true, false);
				this.LoopOnOffRule(this.nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop, this.nY1OptionInfo.Oky1OptionInfo.IsSqOff, !this.nY1OptionInfo.DisLongStop);
				this.LoopEndRule(this.nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop, this.nY1OptionInfo.Oky1OptionInfo.EnRepeatPlayStop);
				this.LevelStopRule(this.nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop, this.nY1OptionInfo.Oky1OptionInfo.EnRepeatPlayStop, this.nY1OptionInfo.Oky1OptionInfo.DisPause);
				this.levelSequentialEnableRadioButton.Enabled = false;
				this.levelSequentialDisableRadioButton.Enabled = false;
				// The sentence list is set to index 0 for the four IcSeries values listed and to
				// index 1 otherwise, then locked; index 1 stores EnPowerOnForOky1 true.
				if(ProjectServices.CurrentProject.IcName == IcSeries.NY1A003A ||
				   ProjectServices.CurrentProject.IcName == IcSeries.NY1A103A ||
                   ProjectServices.CurrentProject.IcName == IcSeries.NY1A003B ||
                   ProjectServices.CurrentProject.IcName == IcSeries.NY1A103B)
					this.popSentenceComboBox.SelectedIndex = 0;
				else
					this.popSentenceComboBox.SelectedIndex = 1;
				this.popSentenceComboBox.Enabled = false;                     
                    
			}
			
			// Same caption rule as in DoNoiseTriggerBindingParse: VDD Dimming when every pin is an
			// output and IsLowActive is set, Noise Trigger otherwise.
			if (isAllOutputPin == true && this.nY1OptionInfo.Oky1OptionInfo.IsLowActive == true)
				this.noiseTriggerRadioGroupBox.Text = "VDD Dimming";
			else
				this.noiseTriggerRadioGroupBox.Text = "Noise Trigger";
		}

		/// <summary>
		/// The first check unlocks pause-resume only for an input OKY pin with toggle and edge loop
		/// off and Level-Stop disabled. The second check can unlock it again when pause-resume is
		/// already on and the pin is an input or noise trigger is off. Example: output pin, noise
		/// trigger off, pause-resume on, so the first block locks and the second unlocks.
		/// </summary>
		private void PauseResumeRule(bool okyIsInput, bool enNoiseTrigger, bool enToggle, bool enEdgeLoop, bool disLevelStop, bool enPauseResume)
		{
			if (okyIsInput == true && enToggle == false && enEdgeLoop == false && disLevelStop == true)
			{
				this.pauseNormalRadioButton.Enabled = true;
				this.pauseRadioButton.Enabled = true;
			}
			else
			{
				this.pauseNormalRadioButton.Enabled = false;
				this.pauseRadioButton.Enabled = false;
			}
			
			if (okyIsInput == true || enNoiseTrigger == false)
			{
				if (enPauseResume == true)
				{
					this.pauseNormalRadioButton.Enabled = true;
					this.pauseRadioButton.Enabled = true;
				}
			}
		}

		private void PauseResumeRule(bool okyIsInput, bool enNoiseTrigger, bool enToggle, bool enEdgeLoop, bool disLevelStop)
		{
			if (okyIsInput == true && enToggle == false && enEdgeLoop == false && disLevelStop == true)
			{
				this.pauseNormalRadioButton.Enabled = true;
				this.pauseRadioButton.Enabled = true;
			}
			else
			{
				this.pauseNormalRadioButton.Enabled = false;
				this.pauseRadioButton.Enabled = false;
			}
		}

		/// <summary>
		/// PolPlusLoopOnOff is cleared only when the POP sentence, power-on loop and loop on/off
		/// are all on; any other mix sets it. Callers pass the sentence as !EnPowerOnForOky1. The
		/// pin manager is then told to reread the flag.
		/// </summary>
		private void PolPlusLoopOnOffRule(bool isPopSentence, bool enPowerOnLoop, bool enLoopOnOff)
		{
			if (isPopSentence == true && enPowerOnLoop == true && enLoopOnOff == true)
				this.nY1OptionInfo.PolPlusLoopOnOff = false;
			else
				this.nY1OptionInfo.PolPlusLoopOnOff = true;
			
			if (this.pinManagerTabControl != null)
				this.pinManagerTabControl.SetPolPlusLoopOnOff();
		}

		/// <summary>
		/// POP at mode switch is choosable only with both power-on play and mode switch on.
		/// Otherwise the group is forced to index 0, and ReadValue refreshes the control from
		/// IsPlayPopSentence so control and setting agree. popAtModeSwitchBinding must already
		/// exist, so this runs only after LoadBy.
		/// </summary>
		private void PopAtModeSwitchRule(bool enPop, bool enModeSwitch)
		{
            if (enPop == true && enModeSwitch == true)
            {
                this.popAtModeSwitchDisableRadioButton.Enabled = true;
                this.popAtModeSwitchEnableRadioButton.Enabled = true;
            }
			else
			{
				this.popAtModeSwitchRadioGroupBox.SelectedIndex = 0;
				this.popAtModeSwitchBinding.ReadValue();
				this.popAtModeSwitchDisableRadioButton.Enabled = false;
				this.popAtModeSwitchEnableRadioButton.Enabled = false;
            }
		}

		/// <summary>
		/// Only locks or unlocks the buttons; the loop choice itself is kept when POP turns off.
		/// </summary>
		private void PopLoopRule(bool enPop)
		{
			this.powerOnLoopDisableRadioButton.Enabled = enPop;
			this.powerOnLoopEnableRadioButton.Enabled = enPop;
		}

		/// <summary>
		/// With every pin an output, POP is locked at index 0 (off) if noise trigger is on and at
		/// index 1 (on) otherwise. Example: all outputs and IsLowActive true, so POP is forced off.
		/// With any input pin the buttons are unlocked and the index kept.
		/// </summary>
		private void PopRule(bool isAllOutputPin, bool enNoiseTrigger)
		{
			if (isAllOutputPin == true)
			{
				this.popDisableRadioButton.Enabled = false;
				this.popEnableRadioButton.Enabled = false;
				if (enNoiseTrigger == true)
					this.powerOnPlayRadioGroupBox.SelectedIndex = 0;
				else
					this.powerOnPlayRadioGroupBox.SelectedIndex = 1;
			}
			else
			{
				if (this.powerOnPlayRadioGroupBox != null)
				{
					this.popDisableRadioButton.Enabled = true;
					this.popEnableRadioButton.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Does nothing for the 03A/03B ICs, whose list InitializeOptions locks. Otherwise the list
		/// is usable only with POP on and an input OKY pin; turning POP off resets it to index 0
		/// (EnPowerOnForOky1 false) when the pin is an input, then locks it.
		/// </summary>
		private void PopSentenceRule(bool enPop)
		{
            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
			{
				if (enPop == true)
				{
					if (this.nY1OptionInfo.Oky1OptionInfo.IsInput == true)
						this.popSentenceComboBox.Enabled = true;
					else
						this.popSentenceComboBox.Enabled = false;
				}
				else
				{
					if (this.nY1OptionInfo.Oky1OptionInfo.IsInput == true)
						this.popSentenceComboBox.SelectedIndex = 0;
					
					this.popSentenceComboBox.Enabled = false;
				}
            }
		}

		/// <summary>
		/// EnPopTogglePause is set only when POP, the POP sentence, toggle and pause-resume are all
		/// on; callers pass the sentence as !EnPowerOnForOky1 and pause-resume as !DisPause.
		/// </summary>
		private void PopTogglePauseRule(bool enPop, bool isPopSentence, bool enToggleOnOff, bool enPauseResume)
		{
			if (enPop == true && isPopSentence == true && enToggleOnOff == true && enPauseResume == true)
				this.nY1OptionInfo.EnPopTogglePause = true;
			else
				this.nY1OptionInfo.EnPopTogglePause = false;
			
			if (this.pinManagerTabControl != null)
				this.pinManagerTabControl.SetPopTogglePause();
		}
		
		/// <summary>
		/// Settles Toggle and Edge-Loop together. Output pin with noise trigger: both locked at 0.
		/// Pause-resume on: toggle locked at 1, edge loop locked at 0, pause buttons unlocked.
		/// Input pin: whichever of the two is on stays choosable while the other is locked at 0;
		/// both off leaves both choosable; both on locks both at 0. Output pin without noise
		/// trigger: both locked at 0.
		/// </summary>
		private void ToggleWithEdgeLoopRule(bool okyIsInput, bool enNoiseTrigger, bool enEdgeLoop, bool enToggle, bool enPauseResume)
		{
			if (okyIsInput == false && enNoiseTrigger == true)
			{
				this.toggleDisableRadioButton.Enabled = false;
				this.toggleEnableRadioButton.Enabled = false;
				this.toggleRadioGroupBox.SelectedIndex = 0;
				this.edgeLoopDisableRadioButton.Enabled = false;
				this.edgeLoopEnableRadioButton.Enabled = false;
				this.edgeLoopRadioGroupBox.SelectedIndex = 0;
			}
			else
			{
				if (enPauseResume)
				{
					this.toggleDisableRadioButton.Enabled = false;
					this.toggleEnableRadioButton.Enabled = false;
					this.toggleRadioGroupBox.SelectedIndex = 1;
					
					this.pauseNormalRadioButton.Enabled = true;
					this.pauseRadioButton.Enabled = true;
					
					this.edgeLoopDisableRadioButton.Enabled = false;
					this.edgeLoopEnableRadioButton.Enabled = false;
					this.edgeLoopRadioGroupBox.SelectedIndex = 0;
				}
				else
				{
					if (okyIsInput)
					{
						if (enEdgeLoop && enToggle)
						{
							this.toggleDisableRadioButton.Enabled = false;
							this.toggleEnableRadioButton.Enabled = false;
							this.toggleRadioGroupBox.SelectedIndex = 0;
							this.edgeLoopDisableRadioButton.Enabled = false;
							this.edgeLoopEnableRadioButton.Enabled = false;
							this.edgeLoopRadioGroupBox.SelectedIndex = 0;
						}
						else if (!enEdgeLoop && !enToggle)
						{
							this.edgeLoopDisableRadioButton.Enabled = true;
							this.edgeLoopEnableRadioButton.Enabled = true;
							this.toggleDisableRadioButton.Enabled = true;
							this.toggleEnableRadioButton.Enabled = true;
							this.toggleRadioGroupBox.SelectedIndex = 0;
						}
						else
						{
							// Exactly one of the two is on here. Example: toggle on and edge loop
							// off, so the toggle buttons stay enabled while the edge-loop buttons
							// are locked and its index forced to 0.
							this.toggleDisableRadioButton.Enabled = enToggle;
							this.toggleEnableRadioButton.Enabled = enToggle;
							if (!enToggle)
							{
								this.toggleRadioGroupBox.SelectedIndex = 0;
							}
							this.edgeLoopDisableRadioButton.Enabled = enEdgeLoop;
							this.edgeLoopEnableRadioButton.Enabled = enEdgeLoop;
							if (!enEdgeLoop)
							{
								this.edgeLoopRadioGroupBox.SelectedIndex = 0;
							}
						}
					}
					else
					{
						this.toggleDisableRadioButton.Enabled = false;
						this.toggleEnableRadioButton.Enabled = false;
						this.toggleRadioGroupBox.SelectedIndex = 0;
						this.edgeLoopDisableRadioButton.Enabled = false;
						this.edgeLoopEnableRadioButton.Enabled = false;
						this.edgeLoopRadioGroupBox.SelectedIndex = 0;
					}
				}
			}
		}

        /// <summary>
        /// For the six IcSeries values that show the group, copies ConstantCurrentIndex into it and
        /// passes the index to the pin manager's output-current content; other ICs are left
        /// untouched.
        /// </summary>
        private void ConstantCurrentRule()
        {
            if (ProjectServices.CurrentProject.IcName == IcSeries.NY1A003A ||
                ProjectServices.CurrentProject.IcName == IcSeries.NY1A103A ||
                ProjectServices.CurrentProject.IcName == IcSeries.NY1A003B ||
                ProjectServices.CurrentProject.IcName == IcSeries.NY1A103B ||
                ProjectServices.CurrentProject.IcName == IcSeries.NY1C007A ||
                ProjectServices.CurrentProject.IcName == IcSeries.NY1A104B)
            {
                this.constantCurrentRadioGroupBox.SelectedIndex = this.nY1OptionInfo.ConstantCurrentIndex;
                if (this.pinManagerTabControl != null)
                    this.pinManagerTabControl.RefreshOutputCurrentContent(this.nY1OptionInfo.ConstantCurrentIndex);
            }
        }
		#endregion
		
		#region Event Methods
		/// <summary>
		/// Uses the flags from the event arguments rather than querying ProjectServices, and reruns
		/// the POP-sentence rule because PopRule may just have changed POP.
		/// </summary>
		private void DoAllOutputPinsChanged(object sender, AllOutputPinsChangeEventArgs e)
		{
			this.PopRule(e.IsAllOutputPins, e.EnNoiseTrigger);
			this.PopSentenceRule(this.nY1OptionInfo.EnPowerOnPlay);
			this.ModeSwitchRule(e.IsAllOutputPins, e.EnNoiseTrigger);
		}
		
		/// <summary>
		/// Forwards the original sender; nothing is raised while onLoading is set or when there are
		/// no subscribers.
		/// </summary>
		private void DoContentChanged(object sender, EventArgs e)
		{
			if (this.onLoading == false && this.ContentChanged != null)
				this.ContentChanged(sender, EventArgs.Empty);
		}

		/// <summary>
		/// Runs before EnEdgeLoop is stored, so the new value comes from e.Value while every other
		/// flag is read from its group's index (index 1 = true). Reruns the three loop rules plus
		/// the toggle and pause-resume rules, and updates the pin manager's OKY trigger, retrigger,
		/// level and hold settings.
		/// </summary>
		private void DoEdgeLoopBindingParse(object sender, ConvertEventArgs e)
		{
			bool enEdgeLoop = Convert.ToBoolean(e.Value);
			
			// Level-Stop's group stores DisLongStop, so its index is negated to get enLevelStop.
			this.LoopOnOffRule(enEdgeLoop, Convert.ToBoolean(this.loopEndRadioGroupBox.SelectedIndex), !Convert.ToBoolean(this.levelStopRadioGroupBox.SelectedIndex));
            if (this.loopOnOffRadioGroupBox != null) this.LoopEndRule(enEdgeLoop, Convert.ToBoolean(this.loopOnOffRadioGroupBox.SelectedIndex));
			// The pause-resume group's index (DisPause) is passed as LevelStopRule's
			// disPauseResume.
			if (this.levelStopRadioGroupBox != null) this.LevelStopRule(enEdgeLoop, Convert.ToBoolean(this.loopOnOffRadioGroupBox.SelectedIndex), Convert.ToBoolean(this.pauseResumeRadioGroupBox.SelectedIndex));
			if (this.pinManagerTabControl != null)
			{
				this.pinManagerTabControl.SetOky1TriggerFunctionBy(enEdgeLoop, this.nY1OptionInfo.Oky1OptionInfo.EnLevelSequential);
				this.pinManagerTabControl.SetOky1RetriggerBy(enEdgeLoop);
				this.pinManagerTabControl.SetOky1LevelBy(this.nY1OptionInfo.Oky1OptionInfo.IsInput, this.nY1OptionInfo.Oky1OptionInfo.IsLowActive, enEdgeLoop, this.nY1OptionInfo.Oky1OptionInfo.EnLevelSequential);
				this.pinManagerTabControl.SetOkyHoldRuleBy(Convert.ToBoolean(this.toggleRadioGroupBox.SelectedIndex), enEdgeLoop);
			}
			// Noise trigger comes from its group's index, and pause-resume counts as on when the
			// pause group's index is 0 (DisPause false).
			if (this.toggleRadioGroupBox != null) this.ToggleWithEdgeLoopRule(this.nY1OptionInfo.Oky1OptionInfo.IsInput, Convert.ToBoolean(this.noiseTriggerRadioGroupBox.SelectedIndex), enEdgeLoop, Convert.ToBoolean(this.toggleRadioGroupBox.SelectedIndex), !Convert.ToBoolean(this.pauseResumeRadioGroupBox.SelectedIndex));
			if (this.toggleRadioGroupBox != null) this.PauseResumeRule(this.nY1OptionInfo.Oky1OptionInfo.IsInput, Convert.ToBoolean(this.noiseTriggerRadioGroupBox.SelectedIndex), Convert.ToBoolean(this.toggleRadioGroupBox.SelectedIndex), enEdgeLoop, Convert.ToBoolean(this.levelStopRadioGroupBox.SelectedIndex), !this.nY1OptionInfo.Oky1OptionInfo.DisPause);
		}
		
		/// <summary>
		/// Returns early when the bound RadioGroupBox reports IsReturnDefault. Otherwise passes the
		/// new level-sequential value, together with the edge-loop and noise-trigger indices, to
		/// the pin manager's OKY trigger-function and level setters.
		/// </summary>
		private void DoLevelSequentialBindingParse(object sender, ConvertEventArgs e)
		{
			if (sender is Binding)
			{
				Binding binding = sender as Binding;
				if (binding.BindableComponent is RadioGroupBox && (binding.BindableComponent as RadioGroupBox).IsReturnDefault == true)
					return;
			}
			
			if (this.pinManagerTabControl != null)
			{
				this.pinManagerTabControl.SetOky1TriggerFunctionBy(Convert.ToBoolean(this.edgeLoopRadioGroupBox.SelectedIndex), Convert.ToBoolean(e.Value));
				this.pinManagerTabControl.SetOky1LevelBy(this.nY1OptionInfo.Oky1OptionInfo.IsInput, Convert.ToBoolean(this.noiseTriggerRadioGroupBox.SelectedIndex), Convert.ToBoolean(this.edgeLoopRadioGroupBox.SelectedIndex), Convert.ToBoolean(e.Value));
			}
		}

		/// <summary>
		/// Writes the index into VddVoltageIndex itself, ahead of the binding, so anything reading
		/// VddVoltageIndex during the pin manager refresh calls sees the new value.
		/// </summary>
		private void DoVddVoltageBindingParse(object sender, ConvertEventArgs e)
		{
			int index = Convert.ToInt32(e.Value);
			
			this.nY1OptionInfo.VddVoltageIndex = index;

            this.pinManagerTabControl.RefreshIoPinPullLow2();
			if (this.pinManagerTabControl != null)
				this.pinManagerTabControl.RefreshInputTypeText();
		}

		/// <summary>
		/// e.Value here is the new DisLongStop; it is passed unchanged as the disLevelStop argument
		/// and negated as LoopOnOffRule's enLevelStop.
		/// </summary>
		private void DoLevelStopBindingParse(object sender, ConvertEventArgs e)
		{
			bool enLevelStop = Convert.ToBoolean(e.Value);
			
			this.PauseResumeRule(this.nY1OptionInfo.Oky1OptionInfo.IsInput, Convert.ToBoolean(this.noiseTriggerRadioGroupBox.SelectedIndex), Convert.ToBoolean(this.toggleRadioGroupBox.SelectedIndex), Convert.ToBoolean(this.edgeLoopRadioGroupBox.SelectedIndex), enLevelStop, !this.nY1OptionInfo.Oky1OptionInfo.DisPause);
            this.LoopOnOffRule(Convert.ToBoolean(this.edgeLoopRadioGroupBox.SelectedIndex), Convert.ToBoolean(this.loopEndRadioGroupBox.SelectedIndex), !enLevelStop);
		}
		
		/// <summary>
		/// The new IsSqOff value decides whether Loop On/Off may be chosen.
		/// </summary>
		private void DoLoopEndBindingParse(object sender, ConvertEventArgs e)
		{
			this.LoopOnOffRule(Convert.ToBoolean(this.edgeLoopRadioGroupBox.SelectedIndex), Convert.ToBoolean(e.Value), !Convert.ToBoolean(this.levelStopRadioGroupBox.SelectedIndex));
		}

		/// <summary>
		/// LoopEndRule and PolPlusLoopOnOffRule get the new loop on/off value directly;
		/// LevelStopRule reads the group's SelectedIndex, and PolPlusLoopOnOffRule also reads the
		/// stored sentence and power-on-loop flags.
		/// </summary>
		private void DoLoopOnOffBindingParse(object sender, ConvertEventArgs e)
		{
			bool enLoopOnOff = Convert.ToBoolean(e.Value);
			
			this.LoopEndRule(Convert.ToBoolean(this.edgeLoopRadioGroupBox.SelectedIndex), enLoopOnOff);
			this.LevelStopRule(Convert.ToBoolean(this.edgeLoopRadioGroupBox.SelectedIndex), Convert.ToBoolean(this.loopOnOffRadioGroupBox.SelectedIndex), Convert.ToBoolean(this.pauseResumeRadioGroupBox.SelectedIndex));
            this.PolPlusLoopOnOffRule(!this.nY1OptionInfo.EnPowerOnForOky1, this.nY1OptionInfo.EnPowerOnLoop, enLoopOnOff);
		}

		/// <summary>
		/// Skips unless the target property is Boolean. Index 1 maps to IsNormalMode true, so mode
		/// switch on is the negation of e.Value.
		/// </summary>
		private void DoModeSwitchBindingParse(object sender, ConvertEventArgs e)
		{
			if (e.DesiredType != typeof(Boolean))
				return;
			
			bool enModeSwitch = !Convert.ToBoolean(e.Value);

            // Acts only when the choice differs from the stored mode. Example: IsNormalMode true
            // and index 0 chosen, so enModeSwitch is true, equal to IsNormalMode; IsNormalMode
            // then becomes false and DisOutput true. Pushing the same value again fails this test
            // and does nothing.
            if (enModeSwitch == this.nY1OptionInfo.Io5.IsNormalMode)
            {
                nY1OptionInfo.Io5.IsNormalMode = !enModeSwitch;
                nY1OptionInfo.Io5.DisOutput = !nY1OptionInfo.Io5.IsNormalMode;

                // ProjectServices and the pin manager are switched to the new mode; POP at mode
                // switch is rechecked against the POP group's index, and the OKY mode page is
                // reloaded.
                ProjectServices.SwitchMode(!enModeSwitch);

                ProjectServices.SetChannelOnOff();
                this.PopAtModeSwitchRule(Convert.ToBoolean(this.powerOnPlayRadioGroupBox.SelectedIndex), enModeSwitch);
                if (this.pinManagerTabControl != null)
                {
                    this.pinManagerTabControl.ChangeIo3Text(!enModeSwitch);
                    this.pinManagerTabControl.SetModeSwitch(!enModeSwitch);
                    this.pinManagerTabControl.Set2ndModePage(enModeSwitch);
                    this.pinManagerTabControl.ReloadModePage(PinNames.OKY, this.nY1OptionInfo.Oky1OptionInfo.IsInput);
                }
                ProjectServices.CheckAndSetDisCc();

            }

		}

		/// <summary>
		/// Rechecks whether every pin is an output, reapplies the POP and mode-switch locks, and
		/// updates the pin manager's OKY level, debounce and input type with the new IsLowActive
		/// value.
		/// </summary>
		private void DoNoiseTriggerBindingParse(object sender, ConvertEventArgs e)
		{
			if (e.DesiredType != typeof(Boolean))
				return;
			
			bool enNoiseTrigger = Convert.ToBoolean(e.Value);
			bool isAllOutputPin = ProjectServices.IsAllOutputPins();
			
			this.PopRule(isAllOutputPin, enNoiseTrigger);
			this.ModeSwitchRule(isAllOutputPin, enNoiseTrigger);
			this.pinManagerTabControl.SetOky1LevelBy(this.nY1OptionInfo.Oky1OptionInfo.IsInput, enNoiseTrigger, Convert.ToBoolean(this.edgeLoopRadioGroupBox.SelectedIndex), Convert.ToBoolean(this.levelSequentialRadioGroupBox.SelectedIndex));
			this.pinManagerTabControl.SetOky1Debounce(enNoiseTrigger);
			this.pinManagerTabControl.SetOky1InputType(enNoiseTrigger);

			if (isAllOutputPin == true && enNoiseTrigger == true)
				this.noiseTriggerRadioGroupBox.Text = "VDD Dimming";
			else 
				this.noiseTriggerRadioGroupBox.Text = "Noise Trigger";
		}

		/// <summary>
		/// The pin manager reports an OKY direction change; the flag in the event arguments says
		/// whether the pin is now an input.
		/// </summary>
		private void DoOky1InputChanged(object sender, OptionEnabledEventArgs e)
		{
			this.OkyIsInputRule(e.Enabled);
		}

		/// <summary>
		/// EnPowerOnOkySentence1 ends up true only when the OKY sentence is chosen and the loop is
		/// on. Example: EnPowerOnForOky1 false and loop on, so it is false. The new loop value is
		/// passed on because EnPowerOnLoop is stored only after this handler.
		/// </summary>
		private void DoPowerOnLoopBindingParse(object sender, ConvertEventArgs e)
		{
			if (e.DesiredType != typeof(Boolean))
				return;
			
			bool loopEnabled = Convert.ToBoolean(e.Value);

			if (nY1OptionInfo.EnPowerOnForOky1)
			{
				if (loopEnabled)
				{
					nY1OptionInfo.EnPowerOnOkySentence1 = true;
				}
				else
				{
					nY1OptionInfo.EnPowerOnOkySentence1 = false;
				}
			}
			else
			{
				nY1OptionInfo.EnPowerOnOkySentence1 = false;
			}
			
			if (this.pinManagerTabControl != null)
				this.pinManagerTabControl.PolSequentialRule(this.nY1OptionInfo.EnPowerOnPlay, this.nY1OptionInfo.EnPowerOnForOky1, Convert.ToBoolean(e.Value));
			this.PolPlusLoopOnOffRule(!this.nY1OptionInfo.EnPowerOnForOky1, loopEnabled, this.nY1OptionInfo.Oky1OptionInfo.EnRepeatPlayStop);
		}
		
		/// <summary>
		/// Stores EnPowerOnPlay itself first so the rules and ProjectServices calls that follow
		/// read the new value. A POP pin page exists only while POP is on with the POP sentence
		/// (EnPowerOnForOky1 false); every other state deletes it.
		/// </summary>
		private void DoPowerOnPlayBindingParse(object sender, ConvertEventArgs e)
		{
			if (e.DesiredType != typeof(Boolean))
				return;

			bool enPowerOnPlay = Convert.ToBoolean(e.Value);
			nY1OptionInfo.EnPowerOnPlay = enPowerOnPlay;
			
			// Mode switch counts as on when its group's index is 0 (IsNormalMode false).
			this.PopAtModeSwitchRule(enPowerOnPlay, !Convert.ToBoolean(this.modeSwitchRadioGroupBox.SelectedIndex));
			this.PopSentenceRule(enPowerOnPlay);
			this.PopLoopRule(enPowerOnPlay);
			this.PopTogglePauseRule(enPowerOnPlay, !this.nY1OptionInfo.EnPowerOnForOky1, this.nY1OptionInfo.Oky1OptionInfo.EnToggle, !this.nY1OptionInfo.Oky1OptionInfo.DisPause);

			if (enPowerOnPlay == true && this.nY1OptionInfo.EnPowerOnForOky1 == false)
				ProjectServices.CreatePinPage("POP");
			else
				ProjectServices.DeletePinPage("POP");
			
			if (this.pinManagerTabControl != null)
			{
				this.pinManagerTabControl.PolSequentialRule(enPowerOnPlay, this.nY1OptionInfo.EnPowerOnForOky1, this.nY1OptionInfo.EnPowerOnLoop);
				// EnOky1StopFun follows the sentence choice, but it is only updated here when the
				// pin manager exists.
				this.nY1OptionInfo.EnOky1StopFun = this.nY1OptionInfo.EnPowerOnForOky1;
                this.pinManagerTabControl.SetWithPop();
			}
						
			// Sentence limits and POP state in ProjectServices are refreshed after the pin page
			// has been created or deleted.
			ProjectServices.GetOkyMaximumSentences();
			ProjectServices.ChangePopState();
		}

		/// <summary>
		/// Choosing the OKY sentence sets EnPopLevelSequential and EnPowerOnRepeat, and
		/// EnPowerOnOkySentence1 then follows EnPowerOnLoop; choosing POP clears all three and
		/// creates the POP pin page. The new value comes from e.Value because EnPowerOnForOky1 is
		/// stored only after this handler.
		/// </summary>
		private void DoPowerOnSentenceBindingParse(object sender, ConvertEventArgs e)
		{
			if (e.DesiredType != typeof(Boolean))
				return;
			
			bool enPowerOnSentence = Convert.ToBoolean(e.Value);

            if (enPowerOnSentence)
            {
                nY1OptionInfo.EnPopLevelSequential = true;
                nY1OptionInfo.EnPowerOnRepeat = true;
                if (nY1OptionInfo.EnPowerOnLoop)
                {
                    nY1OptionInfo.EnPowerOnOkySentence1 = true;
                }
                else
                {
                    nY1OptionInfo.EnPowerOnOkySentence1 = false;
                }
            }
            else
            {
                nY1OptionInfo.EnPopLevelSequential = false;
                nY1OptionInfo.EnPowerOnRepeat = false;
                nY1OptionInfo.EnPowerOnOkySentence1 = false;
                ProjectServices.CreatePinPage("POP");
            }

			nY1OptionInfo.EnOky1StopFun = enPowerOnSentence;
			ProjectServices.ChangePopState();

			if (this.pinManagerTabControl != null)
				this.pinManagerTabControl.PolSequentialRule(this.nY1OptionInfo.EnPowerOnPlay, Convert.ToBoolean(e.Value), this.nY1OptionInfo.EnPowerOnLoop);
			
			this.PolPlusLoopOnOffRule(!enPowerOnSentence, this.nY1OptionInfo.EnPowerOnLoop, this.nY1OptionInfo.Oky1OptionInfo.EnRepeatPlayStop);
			this.PopTogglePauseRule(this.nY1OptionInfo.EnPowerOnPlay, !enPowerOnSentence, this.nY1OptionInfo.Oky1OptionInfo.EnToggle, !this.nY1OptionInfo.Oky1OptionInfo.DisPause);
        }
		
		/// <summary>
		/// e.Value is the new DisPause, so the local name reads inverted: true means pause-resume
		/// off. !enPauseResume is passed both as the toggle flag and as pause-resume on. Example:
		/// DisPause false, so toggle is locked at index 1 and edge loop at 0.
		/// </summary>
		private void DoPauseResumeBindingParse(object sender, ConvertEventArgs e)
		{
			bool enPauseResume = Convert.ToBoolean(e.Value);
			
			this.ToggleWithEdgeLoopRule(this.nY1OptionInfo.Oky1OptionInfo.IsInput, Convert.ToBoolean(this.noiseTriggerRadioGroupBox.SelectedIndex), Convert.ToBoolean(this.edgeLoopRadioGroupBox.SelectedIndex), !enPauseResume, !enPauseResume);
            // LevelStopRule's disPauseResume parameter takes the raw DisPause value.
            this.LevelStopRule(Convert.ToBoolean(this.edgeLoopRadioGroupBox.SelectedIndex), Convert.ToBoolean(this.loopOnOffRadioGroupBox.SelectedIndex), enPauseResume);
			this.PopTogglePauseRule(this.nY1OptionInfo.EnPowerOnPlay, !this.nY1OptionInfo.EnPowerOnForOky1, this.nY1OptionInfo.Oky1OptionInfo.EnToggle, !enPauseResume);
		}
		
		/// <summary>
		/// Only detaches; the controls keep their last indices until the next load rebinds them.
		/// </summary>
		private void DoProjectClosed(object sender, ProjectEventArgs e)
		{
			this.Initialize();
		}

		/// <summary>
		/// Order matters: Initialize detaches old bindings, nY1OptionInfo is set so
		/// InitializeOptions can read it, InitializeOptions lays out the grid and list items for
		/// the IC, LoadBy binds, the pin manager loads, and only then are the rules applied, since
		/// PopAtModeSwitchRule needs its binding.
		/// </summary>
		private void DoProjectLoaded(object sender, ProjectEventArgs e)
		{
			this.Initialize();
			this.nY1OptionInfo = e.Project.Settings;
			this.InitializeOptions();
			this.LoadBy(e.Project.Settings);
			if (this.pinManagerTabControl != null)
				this.pinManagerTabControl.LoadBy(e.Project.Settings);
			
            this.LoadOptionRules();
		}
		
		/// <summary>
		/// Same IsReturnDefault early return as the level-sequential handler. Otherwise the new
		/// toggle value reruns the toggle/edge-loop, pause-resume and POP-toggle-pause rules and
		/// the pin manager's OKY hold rule.
		/// </summary>
		private void DoToggleBindingParse(object sender, ConvertEventArgs e)
		{
			if (sender is Binding)
			{
				Binding binding = sender as Binding;
				if (binding.BindableComponent is RadioGroupBox && (binding.BindableComponent as RadioGroupBox).IsReturnDefault == true)
					return;
			}
			
			bool enToggle = Convert.ToBoolean(e.Value);
			
			this.ToggleWithEdgeLoopRule(this.nY1OptionInfo.Oky1OptionInfo.IsInput, Convert.ToBoolean(this.noiseTriggerRadioGroupBox.SelectedIndex), Convert.ToBoolean(this.edgeLoopRadioGroupBox.SelectedIndex), enToggle, !Convert.ToBoolean(this.pauseResumeRadioGroupBox.SelectedIndex));
			this.PauseResumeRule(this.nY1OptionInfo.Oky1OptionInfo.IsInput, Convert.ToBoolean(this.noiseTriggerRadioGroupBox.SelectedIndex), enToggle, Convert.ToBoolean(this.edgeLoopRadioGroupBox.SelectedIndex), Convert.ToBoolean(this.levelStopRadioGroupBox.SelectedIndex), !this.nY1OptionInfo.Oky1OptionInfo.DisPause);
			this.PopTogglePauseRule(this.nY1OptionInfo.EnPowerOnPlay, !this.nY1OptionInfo.EnPowerOnForOky1, enToggle, !this.nY1OptionInfo.Oky1OptionInfo.DisPause);
			if (this.pinManagerTabControl != null)
				this.pinManagerTabControl.SetOkyHoldRuleBy(enToggle, Convert.ToBoolean(this.edgeLoopRadioGroupBox.SelectedIndex));
		}

        /// <summary>
        /// Reads the group's SelectedIndex rather than e.Value and writes ConstantCurrentIndex
        /// itself, then refreshes the pin manager's output-current content; other ICs leave the
        /// setting alone.
        /// </summary>
        private void DoConstantCurrentBindingParse(object sender, ConvertEventArgs e)
        {
            if (ProjectServices.CurrentProject.IcName == IcSeries.NY1A003A ||
                ProjectServices.CurrentProject.IcName == IcSeries.NY1A103A ||
                ProjectServices.CurrentProject.IcName == IcSeries.NY1A003B ||
                ProjectServices.CurrentProject.IcName == IcSeries.NY1A103B ||
                ProjectServices.CurrentProject.IcName == IcSeries.NY1C007A ||
                ProjectServices.CurrentProject.IcName == IcSeries.NY1A104B)
            {
                this.nY1OptionInfo.ConstantCurrentIndex = this.constantCurrentRadioGroupBox.SelectedIndex;
                if (this.pinManagerTabControl != null)
                    this.pinManagerTabControl.RefreshOutputCurrentContent(this.nY1OptionInfo.ConstantCurrentIndex);
            }
        }
      
        /// <summary>
        /// Stores the group's index into VoutTrimIndex only for the one IC that shows the Vout
        /// group.
        /// </summary>
        private void DoVoutTrimBindingParse(object sender, ConvertEventArgs e)
        {
            if (ProjectServices.CurrentProject.IcName == IcSeries.NY1C007A)
            {
                this.nY1OptionInfo.VoutTrimIndex = this.vOutTrimRadioGroupBox.SelectedIndex;
            }
        }

        private void DoPullLowResistorBindingParse(object sender, ConvertEventArgs e)
        {
            if (ProjectServices.CurrentProject.IcName == IcSeries.NY1C007A)
            {
                this.nY1OptionInfo.VddVoltageIndex = this.pullLowResistorRadioGroupBox.SelectedIndex;
            }
        }


        private void DoUvloBindingParse(object sender, ConvertEventArgs e)
        {
        }

        // Fill the panel with the control background color
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.Control, this.DisplayRectangle);
            base.OnPaint(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // do nothing; this will avoid Panel PaintBackground painting the Panel in the Window's BackColor
        }
        #endregion
    }
}
