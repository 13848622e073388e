/*
 * Builds a scrolling WinForms panel of trigger-mode and debounce radio groups for the current
 * chip's pins. Each group's SelectedIndex is bound to a bool on that pin's TriggerMode2 object,
 * and buttons are enabled or locked by rule. LoadBy picks the layout from
 * ChipSpecification.ChipInfo.Name and creates only that layout's groups; Load then binds them to
 * the given NY1OptionInfo and applies ReloadInputOption, LevelRuleBy, HoldRule, RetriggerRule and
 * HoldIrretriggerRule in a fixed order. Every group's SelectedIndexChanged goes to
 * DoSelectedIndexChanged, which raises ContentChanged unless onLoading is set. Close clears the
 * bindings and removes all child controls.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    /// <summary>
    /// Part of model option panel in 'ModelSettingPanel'.
    /// </summary>
    internal class ModeOptionPanel : Panel
    {
        #region Fields

        #region Constant Value

        protected const string DisableName = "Disable";
        protected const string EnableName = "Enable";

        #endregion


        #region Binding

        #region Oky

        /// <summary>
        /// One Binding per RadioGroupBox, each created in Load, joining that group's SelectedIndex
        /// to one bool property of the pin's TriggerMode2: Edge2 to IsEdge, Hold2 to IsHold,
        /// Irretrigger2 to IsIrretrigger and Fast2 to IsFast.
        /// </summary>
        protected Binding okyEdge2Binding;
        protected Binding okyHold2Binding;
        protected Binding okyIrretrigger2Binding;
        protected Binding okyFast2Binding;

        #endregion
        #region Io1

        /// <summary>
        /// IO1 bindings; in Load they point at nY1OptionInfo.Io3.TriggerMode2.
        /// </summary>
        protected Binding io1Edge2Binding;
        protected Binding io1Hold2Binding;
        protected Binding io1Irretrigger2Binding;
        protected Binding io1Fast2Binding;

        #endregion
        #region Io2

        /// <summary>
        /// IO2 bindings; in Load they point at nY1OptionInfo.Io4.TriggerMode2.
        /// </summary>
        protected Binding io2Edge2Binding;
        protected Binding io2Hold2Binding;
        protected Binding io2Irretrigger2Binding;
        protected Binding io2Fast2Binding;

        #endregion
        #region Oky2

        /// <summary>
        /// OKY2 bindings, pointing at nY1OptionInfo.Oky2OptionInfo.TriggerMode2; Load builds them
        /// only when oky2TriggerMode2TypeRadioGroupBox exists, which happens only for the EV
        /// layout.
        /// </summary>
        protected Binding oky2Edge2Binding;
        protected Binding oky2Hold2Binding;
        protected Binding oky2Irretrigger2Binding;
        protected Binding oky2Fast2Binding;

        #endregion

        #region Oky Enable

        protected Binding okyTriggerMode2EnableBinding;
        protected Binding oky2TriggerMode2EnableBinding;

        protected Binding io1TriggerMode2EnableBinding;
        protected Binding io2TriggerMode2EnableBinding;

        protected Binding okyFast2EnableBinding;
        protected Binding oky2Fast2EnableBinding;
        protected Binding io1Fast2EnableBinding;
        protected Binding io2Fast2EnableBinding;

        #endregion

        #endregion

        #region RadioGroupBox

        #region Oky

        /// <summary>
        /// Each pair sits in one RadioGroupBox; ReloadInputOption and the rule methods set Enabled
        /// on these buttons directly, so the buttons must exist before any of those calls.
        /// </summary>
        protected RadioButton okyEdge2RadioButton; // Index is 0.
        protected RadioButton okyLevel2RadioButton; // Index is 1.
        protected RadioButton okyUnhold2RadioButton; // Index is 0.
        protected RadioButton okyHold2RadioButton; // Index is 1.
        protected RadioButton okyRetrigger2RadioButton; // Index is 0.
        protected RadioButton okyIretrigger2RadioButton; // Index is 1.
        protected RadioButton okyFast2RadioButton; // Index is 0.
        protected RadioButton okySlow2RadioButton; // Index is 1.


        #endregion
        #region Io1

        /// <summary>
        /// Same four pairs for IO1; created by CreateDefaultOption, which every one of the three
        /// layouts runs.
        /// </summary>
        protected RadioButton io1Edge2RadioButton;
        protected RadioButton io1Level2RadioButton;
        protected RadioButton io1Unhold2RadioButton;
        protected RadioButton io1Hold2RadioButton;
        protected RadioButton io1Retrigger2RadioButton;
        protected RadioButton io1Iretrigger2RadioButton;
        protected RadioButton io1Fast2RadioButton;
        protected RadioButton io1Slow2RadioButton;


        #endregion
        #region Io2

        /// <summary>
        /// IO2 buttons, created only by Create7IoOptions (directly or through CreateEvOption), so
        /// they stay null for the 05A layout.
        /// </summary>
        protected RadioButton io2Edge2RadioButton;
        protected RadioButton io2Level2RadioButton;
        protected RadioButton io2Unhold2RadioButton;
        protected RadioButton io2Hold2RadioButton;
        protected RadioButton io2Retrigger2RadioButton;
        protected RadioButton io2Iretrigger2RadioButton;
        protected RadioButton io2Fast2RadioButton;
        protected RadioButton io2Slow2RadioButton;


        #endregion
        #region Oky2

        /// <summary>
        /// OKY2 buttons, created only by CreateEvOption.
        /// </summary>
        protected RadioButton oky2Edge2RadioButton;
        protected RadioButton oky2Level2RadioButton;
        protected RadioButton oky2Unhold2RadioButton;
        protected RadioButton oky2Hold2RadioButton;
        protected RadioButton oky2Retrigger2RadioButton;
        protected RadioButton oky2Iretrigger2RadioButton;
        protected RadioButton oky2Fast2RadioButton;
        protected RadioButton oky2Slow2RadioButton;

        #endregion

        #region Container

        /// <summary>
        /// Per pin, one outer TriggerMode2Type box holds the Edge, Unhold and Retrigger groups,
        /// while the Fast2 box sits on the panel itself below it; Load tests the outer box for null
        /// to decide whether that pin was created.
        /// </summary>
        protected RadioGroupBox okyTriggerMode2TypeRadioGroupBox;
        protected RadioGroupBox okyEdge2RadioGroupBox;
        protected RadioGroupBox okyUnhold2RadioGroupBox;
        protected RadioGroupBox okyRetrigger2RadioGroupBox;
        protected RadioGroupBox okyFast2RadioGroupBox;

        protected RadioGroupBox io1TriggerMode2TypeRadioGroupBox;
        protected RadioGroupBox io1Edge2RadioGroupBox;
        protected RadioGroupBox io1Unhold2RadioGroupBox;
        protected RadioGroupBox io1Retrigger2RadioGroupBox;
        protected RadioGroupBox io1Fast2RadioGroupBox;
        
        protected RadioGroupBox io2TriggerMode2TypeRadioGroupBox;
        protected RadioGroupBox io2Edge2RadioGroupBox;
        protected RadioGroupBox io2Unhold2RadioGroupBox;
        protected RadioGroupBox io2Retrigger2RadioGroupBox;
        protected RadioGroupBox io2Fast2RadioGroupBox;

        protected RadioGroupBox oky2TriggerMode2TypeRadioGroupBox;
        protected RadioGroupBox oky2Edge2RadioGroupBox;
        protected RadioGroupBox oky2Unhold2RadioGroupBox;
        protected RadioGroupBox oky2Retrigger2RadioGroupBox;
        protected RadioGroupBox oky2Fast2RadioGroupBox;

        #endregion

        #endregion


        /// <summary>
        /// True only inside CreateOptions, so DoSelectedIndexChanged stays quiet while groups are
        /// built; it is already false again when Load binds data and applies rules.
        /// </summary>
        protected bool onLoading;

        #endregion


        #region Events

        /// <summary>
        /// Call when setting's content of objects in 'ModeOptionPanel' has changed.
        /// </summary>
        public event EventHandler ContentChanged;

        #endregion


        #region  InitializeClass

        /// <summary>
        /// Constructor.
        /// </summary>
        public ModeOptionPanel()
        {
            // Double buffering and AllPaintingInWmPaint, together with the empty OnPaintBackground
            // and the fill in OnPaint, draw background and content in one pass; ResizeRedraw
            // repaints the whole panel on every size change.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            // Only turns on AutoScroll; the radio groups are not built here but later by LoadBy.
            InitialComponent();
        }

        #endregion


        #region Methods

        #region Public

        /// <summary>
        /// Load above setting by 'creating options' and 'binding data'.
        /// </summary>
        /// <param name="nY1OptionInfo">NY1OptionInfo</param>
        public void LoadBy(NY1OptionInfo nY1OptionInfo)
        {
            // Controls must exist before Load, since Load binds only pins whose outer group box is
            // non-null; a chip series matching no layout leaves the panel empty and Load then
            // binds nothing.
            CreateOptions(ChipSpecification.ChipInfo.Name);

            // The bindings use DataSourceUpdateMode.OnPropertyChanged, so from here on the user's
            // selections are written into the objects inside nY1OptionInfo.
            Load(nY1OptionInfo);
        }

        /// <summary>
        /// Release resource.
        /// </summary>
        public void Close()
        {
            // Detaches bindings first, then removes every child control, leaving an empty panel
            // that LoadBy can fill again.
            Initialize();
            Controls.Clear();
        }

        #endregion


        #region Internal

        /// <summary>
        /// Clears DataBindings on each of the sixteen inner RadioGroupBox fields. The null checks
        /// are needed because a layout creates only some pins (05A has OKY and IO1 only), so the
        /// other fields are still null. The outer TriggerMode2Type boxes are skipped because Load
        /// adds no binding to them.
        /// </summary>
        internal void Initialize()
        {
            if (okyEdge2RadioGroupBox != null)
                okyEdge2RadioGroupBox.DataBindings.Clear();

            if (okyUnhold2RadioGroupBox != null)
                okyUnhold2RadioGroupBox.DataBindings.Clear();

            if (okyRetrigger2RadioGroupBox != null)
                okyRetrigger2RadioGroupBox.DataBindings.Clear();

            if (okyFast2RadioGroupBox != null)
                okyFast2RadioGroupBox.DataBindings.Clear();

            if (io1Edge2RadioGroupBox != null)
                io1Edge2RadioGroupBox.DataBindings.Clear();

            if (io1Unhold2RadioGroupBox != null)
                io1Unhold2RadioGroupBox.DataBindings.Clear();

            if (io1Retrigger2RadioGroupBox != null)
                io1Retrigger2RadioGroupBox.DataBindings.Clear();

            if (io1Fast2RadioGroupBox != null)
                io1Fast2RadioGroupBox.DataBindings.Clear();

            if (io2Edge2RadioGroupBox != null)
                io2Edge2RadioGroupBox.DataBindings.Clear();

            if (io2Unhold2RadioGroupBox != null)
                io2Unhold2RadioGroupBox.DataBindings.Clear();

            if (io2Retrigger2RadioGroupBox != null)
                io2Retrigger2RadioGroupBox.DataBindings.Clear();

            if (io2Fast2RadioGroupBox != null)
                io2Fast2RadioGroupBox.DataBindings.Clear();

            if (oky2Edge2RadioGroupBox != null)
                oky2Edge2RadioGroupBox.DataBindings.Clear();

            if (oky2Unhold2RadioGroupBox != null)
                oky2Unhold2RadioGroupBox.DataBindings.Clear();

            if (oky2Retrigger2RadioGroupBox != null)
                oky2Retrigger2RadioGroupBox.DataBindings.Clear();

            if (oky2Fast2RadioGroupBox != null)
                oky2Fast2RadioGroupBox.DataBindings.Clear();
        }

        /// <summary>
        /// Enables or disables every button of one pin's four groups from isInput, except that
        /// Retrigger stays disabled for an input pin whose saved TriggerMode2.IsHold is true. The
        /// Hold state is read from ProjectServices.CurrentProject.Settings (Oky1OptionInfo,
        /// Oky2OptionInfo, Io3 for IO1, Io4 for IO2), not from an argument. A pin other than these
        /// four changes nothing. The named pin's buttons must already exist.
        /// </summary>
        internal void ReloadInputOption(PinNames pinName, bool isInput)
        {
            #region OKY

            if (pinName == PinNames.OKY)
            {
                // Chained assignment: all four Edge/Level and Unhold/Hold buttons take the value
                // of isInput.
                okyEdge2RadioButton.Enabled
                = okyLevel2RadioButton.Enabled
                = okyHold2RadioButton.Enabled
                = okyUnhold2RadioButton.Enabled = isInput;

                // Example: isInput true with Settings.Oky1OptionInfo.TriggerMode2.IsHold true
                // disables only Retrigger, while Iretrigger and both debounce buttons stay
                // enabled; isInput false disables Retrigger along with every other OKY button.
                if (isInput && ProjectServices.CurrentProject.Settings.Oky1OptionInfo.TriggerMode2.IsHold)
                {
                    okyRetrigger2RadioButton.Enabled = false;
                }
                else
                {
                    okyRetrigger2RadioButton.Enabled = isInput;
                }

                // Iretrigger and both debounce buttons follow isInput whatever the Hold state is.
                okyIretrigger2RadioButton.Enabled
                    = okyFast2RadioButton.Enabled
                    = okySlow2RadioButton.Enabled = isInput;
            }

            #endregion


            #region OKY2

            else if (pinName == PinNames.OKY2)
            {
                oky2Edge2RadioButton.Enabled
                = oky2Level2RadioButton.Enabled
                = oky2Hold2RadioButton.Enabled
                = oky2Unhold2RadioButton.Enabled = isInput;

                // Same as the OKY branch, with Hold read from Settings.Oky2OptionInfo.
                if (isInput && ProjectServices.CurrentProject.Settings.Oky2OptionInfo.TriggerMode2.IsHold)
                {
                    oky2Retrigger2RadioButton.Enabled = false;
                }
                else
                {
                    oky2Retrigger2RadioButton.Enabled = isInput;
                }

                oky2Iretrigger2RadioButton.Enabled
                    = oky2Fast2RadioButton.Enabled
                    = oky2Slow2RadioButton.Enabled = isInput;
            }
            #endregion


            #region IO1

            else if (pinName == PinNames.IO1)
            {
                io1Edge2RadioButton.Enabled
                = io1Level2RadioButton.Enabled
                = io1Hold2RadioButton.Enabled
                = io1Unhold2RadioButton.Enabled = isInput;

                // IO1's Hold state comes from Settings.Io3.
                if (isInput && ProjectServices.CurrentProject.Settings.Io3.TriggerMode2.IsHold)
                {
                    io1Retrigger2RadioButton.Enabled = false;
                }
                else
                {
                    io1Retrigger2RadioButton.Enabled = isInput;
                }

                io1Iretrigger2RadioButton.Enabled
                    = io1Fast2RadioButton.Enabled
                    = io1Slow2RadioButton.Enabled = isInput;
            }
            #endregion


            #region IO2

            else if (pinName == PinNames.IO2)
            {
                io2Edge2RadioButton.Enabled
                = io2Level2RadioButton.Enabled
                = io2Hold2RadioButton.Enabled
                = io2Unhold2RadioButton.Enabled = isInput;

                // IO2's Hold state comes from Settings.Io4.
                if (isInput && ProjectServices.CurrentProject.Settings.Io4.TriggerMode2.IsHold)
                {
                    io2Retrigger2RadioButton.Enabled = false;
                }
                else
                {
                    io2Retrigger2RadioButton.Enabled = isInput;
                }

                io2Iretrigger2RadioButton.Enabled
                    = io2Fast2RadioButton.Enabled
                    = io2Slow2RadioButton.Enabled = isInput;
            }

            #endregion
        }

        /// <summary>
        /// Applies the level-sequential limit to the Edge/Level group of OKY or OKY2; other pins
        /// are ignored. When enLevelSequential is true both buttons follow enEdgeLoop. When
        /// enLevelSequential is false both buttons are enabled and the selection is left alone.
        /// </summary>
        internal void LevelRuleBy(PinNames pinName, bool enLevelSequential, bool enEdgeLoop)
        {
            #region Oky

            if (pinName == PinNames.OKY)
            {
                if (enLevelSequential)
                {
                    okyEdge2RadioButton.Enabled = enEdgeLoop;
                    okyLevel2RadioButton.Enabled = enEdgeLoop;

                    // Example: enLevelSequential true and enEdgeLoop false disable Edge and Level
                    // and select index 0, which the field comments give as Edge, so the user
                    // cannot move off it.
                    if (!enEdgeLoop)
                        okyEdge2RadioGroupBox.SelectedIndex = 0;
                }
                else
                {
                    okyEdge2RadioButton.Enabled = true;
                    okyLevel2RadioButton.Enabled = true;
                }
            }
            #endregion

            #region Oky2
                
            else if(pinName == PinNames.OKY2)
            {
                if(enLevelSequential)
                {
                    oky2Edge2RadioButton.Enabled = enEdgeLoop;
                    oky2Level2RadioButton.Enabled = enEdgeLoop;

                    // Same lock for OKY2's Edge/Level group.
                    if (!enEdgeLoop)
                        oky2Edge2RadioGroupBox.SelectedIndex = 0;
                }
                else
                {
                    oky2Edge2RadioButton.Enabled = true;
                    oky2Level2RadioButton.Enabled = true;
                }
            }

            #endregion
        }

        /// <summary>
        /// Locks the Unhold/Hold group of OKY or OKY2 when enToggle or enEdgeLoop is true, forcing
        /// index 0 (Unhold by the field comments), and then locks the retrigger group through
        /// RetriggerRule. Otherwise it enables Unhold and Hold and unlocks the retrigger group.
        /// Other pins are ignored.
        /// </summary>
        internal void HoldRule(PinNames pinName, bool enToggle, bool enEdgeLoop)
        {
            #region Oky

            if (pinName == PinNames.OKY)
            {
                // The non-short-circuit | evaluates both flags; for two bools the result equals
                // ||. Example: enToggle true with enEdgeLoop false still takes this branch.
                if (enToggle | enEdgeLoop)
                {
                    okyUnhold2RadioButton.Enabled = false;
                    okyHold2RadioButton.Enabled = false;

                    okyUnhold2RadioGroupBox.SelectedIndex = 0;

                    // Passes the literal true rather than enEdgeLoop, so a toggle alone also locks
                    // the retrigger group at index 0.
                    RetriggerRule(pinName, true);
                }
                else
                {
                    okyUnhold2RadioButton.Enabled = true;
                    okyHold2RadioButton.Enabled = true;

                    // Re-enables Retrigger and Iretrigger without changing their selection.
                    RetriggerRule(pinName, false);
                }
            }
            #endregion

            #region Oky2

            else if(pinName == PinNames.OKY2)
            {
                if (enToggle | enEdgeLoop)
                {
                    oky2Unhold2RadioButton.Enabled = false;
                    oky2Hold2RadioButton.Enabled = false;

                    oky2Unhold2RadioGroupBox.SelectedIndex = 0;

                    // Same literal true as in the OKY branch.
                    RetriggerRule(pinName, true);
                }
                else
                {
                    oky2Unhold2RadioButton.Enabled = true;
                    oky2Hold2RadioButton.Enabled = true;

                    RetriggerRule(pinName, false);
                }
            }
            #endregion
        }

        /// <summary>
        /// Disables both retrigger buttons of OKY or OKY2 when enEdgeLoop is true and forces index
        /// 0 (Retrigger by the field comments); when false it enables both and keeps the current
        /// selection. Called from Load and from HoldRule; IO pins have no branch here.
        /// </summary>
        internal void RetriggerRule(PinNames pinName, bool enEdgeLoop)
        {

            #region Oky

            if (pinName == PinNames.OKY)
            {
                okyRetrigger2RadioButton.Enabled = !enEdgeLoop;
                okyIretrigger2RadioButton.Enabled = !enEdgeLoop;

                // Example: enEdgeLoop true leaves the group on index 0 with neither button
                // clickable.
                if (enEdgeLoop)
                    okyRetrigger2RadioGroupBox.SelectedIndex = 0;
            }
            #endregion

            #region Oky2
            else if(pinName == PinNames.OKY2)
            {
                oky2Retrigger2RadioButton.Enabled = !enEdgeLoop;
                oky2Iretrigger2RadioButton.Enabled = !enEdgeLoop;

                if (enEdgeLoop)
                    oky2Retrigger2RadioGroupBox.SelectedIndex = 0;
            }
            #endregion
        }

        #endregion

        
        #region Create

        /// <summary>
        /// Builds the 07A layout: the OKY and IO1 columns from CreateDefaultOption, then an IO2
        /// column at x 368. Columns are 175 pixels wide with 6 pixels between them, so they start
        /// at 6, 187 and 368.
        /// </summary>
        void Create7IoOptions()
        {
            CreateDefaultOption();

            #region io2TriggerMode2TypeRadioGroupBox

            // The outer box is 158 pixels high at y 6 and holds the three inner groups stacked at
            // y 15, 62 and 108, each 44 pixels high.
            io2TriggerMode2TypeRadioGroupBox = new RadioGroupBox();
            io2TriggerMode2TypeRadioGroupBox.Location = new Point(368, 6);
            io2TriggerMode2TypeRadioGroupBox.Size = new Size(175, 158);
            io2TriggerMode2TypeRadioGroupBox.Text = "IO2 Trigger Mode";
            this.Controls.Add(io2TriggerMode2TypeRadioGroupBox);

            #region Edge/Level

            io2Edge2RadioGroupBox = new RadioGroupBox(true, 1);
            io2Edge2RadioGroupBox.Location = new Point(6, 15);
            io2Edge2RadioGroupBox.Size = new Size(163, 44);
            io2Edge2RadioGroupBox.Text = string.Empty;
            // Every inner group sends SelectedIndexChanged to DoSelectedIndexChanged, so a change
            // in any selection can raise ContentChanged.
            io2Edge2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            io2TriggerMode2TypeRadioGroupBox.Controls.Add(io2Edge2RadioGroupBox);

            io2Edge2RadioButton = new RadioButton();
            io2Edge2RadioButton.AutoSize = true;
            io2Edge2RadioButton.Location = new Point(6, 19);
            io2Edge2RadioButton.Text = "Edge";

            io2Level2RadioButton = new RadioButton();
            io2Level2RadioButton.AutoSize = true;
            io2Level2RadioButton.Location = new Point(84, 19);
            io2Level2RadioButton.Text = "Level";

            // Level is added before Edge in each Edge/Level group, and Long before Short in each
            // debounce group, while the Unhold/Hold and Retrigger/Irretrigger groups add their
            // left button first. SelectedIndex is worked out inside RadioGroupBox, so keep this
            // add order when editing.
            io2Edge2RadioGroupBox.Controls.Add(io2Level2RadioButton);
            io2Edge2RadioGroupBox.Controls.Add(io2Edge2RadioButton);

            #endregion

            #region Hold/Unhold

            io2Unhold2RadioGroupBox = new RadioGroupBox(true, 1);
            io2Unhold2RadioGroupBox.Location = new Point(6, 62);
            io2Unhold2RadioGroupBox.Size = new Size(163, 44);
            io2Unhold2RadioGroupBox.Text = string.Empty;
            io2Unhold2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            io2TriggerMode2TypeRadioGroupBox.Controls.Add(io2Unhold2RadioGroupBox);

            io2Unhold2RadioButton = new RadioButton();
            io2Unhold2RadioButton.AutoSize = true;
            io2Unhold2RadioButton.Location = new Point(6, 19);
            io2Unhold2RadioButton.Text = "Unhold";

            io2Hold2RadioButton = new RadioButton();
            io2Hold2RadioButton.AutoSize = true;
            io2Hold2RadioButton.Location = new Point(84, 19);
            io2Hold2RadioButton.Text = "Hold";

            io2Unhold2RadioGroupBox.Controls.Add(io2Unhold2RadioButton);
            io2Unhold2RadioGroupBox.Controls.Add(io2Hold2RadioButton);

            #endregion

            #region Retrigger/Irretrigger

            io2Retrigger2RadioGroupBox = new RadioGroupBox(true, 0);
            io2Retrigger2RadioGroupBox.Location = new Point(6, 108);
            io2Retrigger2RadioGroupBox.Size = new Size(163, 44);
            io2Retrigger2RadioGroupBox.Text = string.Empty;
            io2Retrigger2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            io2TriggerMode2TypeRadioGroupBox.Controls.Add(io2Retrigger2RadioGroupBox);

            io2Retrigger2RadioButton = new RadioButton();
            io2Retrigger2RadioButton.AutoSize = true;
            io2Retrigger2RadioButton.Location = new Point(6, 19);
            io2Retrigger2RadioButton.Text = "Retrigger";

            io2Iretrigger2RadioButton = new RadioButton();
            io2Iretrigger2RadioButton.AutoSize = true;
            io2Iretrigger2RadioButton.Location = new Point(84, 19);
            io2Iretrigger2RadioButton.Text = "Iretrigger";

            io2Retrigger2RadioGroupBox.Controls.Add(io2Retrigger2RadioButton);
            io2Retrigger2RadioGroupBox.Controls.Add(io2Iretrigger2RadioButton);

            #endregion

            #endregion

            #region io2Fast2

            // The debounce box sits on the panel below the trigger box, at y 170 = 6 + 158 + 6,
            // with Short and Long at x 10 and 88.
            io2Fast2RadioGroupBox = new RadioGroupBox(true, 0);
            io2Fast2RadioGroupBox.Location = new Point(368, 170);
            io2Fast2RadioGroupBox.Size = new Size(175, 48);
            io2Fast2RadioGroupBox.Text = "IO2 Debounce";
            io2Fast2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            this.Controls.Add(io2Fast2RadioGroupBox);

            io2Fast2RadioButton = new RadioButton();
            io2Fast2RadioButton.AutoSize = true;
            io2Fast2RadioButton.Location = new Point(10, 21);
            io2Fast2RadioButton.Text = "Short";

            io2Slow2RadioButton = new RadioButton();
            io2Slow2RadioButton.AutoSize = true;
            io2Slow2RadioButton.Location = new Point(88, 21);
            io2Slow2RadioButton.Text = "Long";

            io2Fast2RadioGroupBox.Controls.Add(io2Slow2RadioButton);
            io2Fast2RadioGroupBox.Controls.Add(io2Fast2RadioButton);

            #endregion
        }

        /// <summary>
        /// Builds the 05A layout, which is also the base of the other two: an OKY column at x 6 and
        /// an IO1 column at x 187, each a trigger-mode box above a debounce box. This is the only
        /// place the OKY and IO1 fields are created.
        /// </summary>
        void CreateDefaultOption()
        {
            #region okyTriggerMode2TypeRadioGroupBox

            okyTriggerMode2TypeRadioGroupBox = new RadioGroupBox();
            okyTriggerMode2TypeRadioGroupBox.Location = new Point(6, 6);
            okyTriggerMode2TypeRadioGroupBox.Size = new Size(175, 158);
            okyTriggerMode2TypeRadioGroupBox.Text = "OKY Trigger Mode";
            this.Controls.Add(okyTriggerMode2TypeRadioGroupBox);

            #region Edge/Level

            // The second constructor argument differs between pins (0 for OKY's Edge/Level group,
            // 1 for IO1's); what it does is decided inside RadioGroupBox.
            okyEdge2RadioGroupBox = new RadioGroupBox(true, 0);
            okyEdge2RadioGroupBox.Location = new Point(6, 15);
            okyEdge2RadioGroupBox.Size = new Size(163, 44);
            okyEdge2RadioGroupBox.Text = string.Empty;
            okyEdge2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            okyTriggerMode2TypeRadioGroupBox.Controls.Add(okyEdge2RadioGroupBox);

            okyEdge2RadioButton = new RadioButton();
            okyEdge2RadioButton.AutoSize = true;
            okyEdge2RadioButton.Location = new Point(6, 19);
            okyEdge2RadioButton.Text = "Edge";

            okyLevel2RadioButton = new RadioButton();
            okyLevel2RadioButton.AutoSize = true;
            okyLevel2RadioButton.Location = new Point(84, 19);
            okyLevel2RadioButton.Text = "Level";

            okyEdge2RadioGroupBox.Controls.Add(okyLevel2RadioButton);
            okyEdge2RadioGroupBox.Controls.Add(okyEdge2RadioButton);

            #endregion

            #region Hold/Unhold

            okyUnhold2RadioGroupBox = new RadioGroupBox(true, 1);
            okyUnhold2RadioGroupBox.Location = new Point(6, 62);
            okyUnhold2RadioGroupBox.Size = new Size(163, 44);
            okyUnhold2RadioGroupBox.Text = string.Empty;
            okyUnhold2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            okyTriggerMode2TypeRadioGroupBox.Controls.Add(okyUnhold2RadioGroupBox);

            okyUnhold2RadioButton = new RadioButton();
            okyUnhold2RadioButton.AutoSize = true;
            okyUnhold2RadioButton.Location = new Point(6, 19);
            okyUnhold2RadioButton.Text = "Unhold";

            okyHold2RadioButton = new RadioButton();
            okyHold2RadioButton.AutoSize = true;
            okyHold2RadioButton.Location = new Point(84, 19);
            okyHold2RadioButton.Text = "Hold";

            okyUnhold2RadioGroupBox.Controls.Add(okyUnhold2RadioButton);
            okyUnhold2RadioGroupBox.Controls.Add(okyHold2RadioButton);

            #endregion

            #region Retrigger/Irretrigger

            // OKY and OKY2 pass 1 for the Retrigger/Irretrigger group, while IO1 and IO2 pass 0.
            okyRetrigger2RadioGroupBox = new RadioGroupBox(true, 1);
            okyRetrigger2RadioGroupBox.Location = new Point(6, 108);
            okyRetrigger2RadioGroupBox.Size = new Size(163, 44);
            okyRetrigger2RadioGroupBox.Text = string.Empty;
            okyRetrigger2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            okyTriggerMode2TypeRadioGroupBox.Controls.Add(okyRetrigger2RadioGroupBox);

            okyRetrigger2RadioButton = new RadioButton();
            okyRetrigger2RadioButton.AutoSize = true;
            okyRetrigger2RadioButton.Location = new Point(6, 16);
            okyRetrigger2RadioButton.Text = "Retrigger";

            okyIretrigger2RadioButton = new RadioButton();
            okyIretrigger2RadioButton.AutoSize = true;
            okyIretrigger2RadioButton.Location = new Point(84, 16);
            okyIretrigger2RadioButton.Text = "Iretrigger";

            okyRetrigger2RadioGroupBox.Controls.Add(okyRetrigger2RadioButton);
            okyRetrigger2RadioGroupBox.Controls.Add(okyIretrigger2RadioButton);

            #endregion
            #endregion

            #region okyFast2RadioGroupBox

            okyFast2RadioGroupBox = new RadioGroupBox(true, 0);
            okyFast2RadioGroupBox.Location = new Point(6, 170);
            okyFast2RadioGroupBox.Size = new Size(175, 48);
            okyFast2RadioGroupBox.Text = "OKY Debounce";
            okyFast2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            this.Controls.Add(okyFast2RadioGroupBox);

            okyFast2RadioButton = new RadioButton();
            okyFast2RadioButton.AutoSize = true;
            okyFast2RadioButton.Location = new Point(10, 21);
            okyFast2RadioButton.Text = "Short";

            okySlow2RadioButton = new RadioButton();
            okySlow2RadioButton.AutoSize = true;
            okySlow2RadioButton.Location = new Point(88, 21);
            okySlow2RadioButton.Text = "Long";

            okyFast2RadioGroupBox.Controls.Add(okySlow2RadioButton);
            okyFast2RadioGroupBox.Controls.Add(okyFast2RadioButton);

            #endregion


            #region io1TriggerMode2TypeRadioGroupBox

            // IO1 starts in the second column at x 187; CreateEvOption later moves it to 368.
            io1TriggerMode2TypeRadioGroupBox = new RadioGroupBox();
            io1TriggerMode2TypeRadioGroupBox.Location = new Point(187, 6);
            io1TriggerMode2TypeRadioGroupBox.Size = new Size(175, 158);
            io1TriggerMode2TypeRadioGroupBox.Text = "IO1 Trigger Mode";
            this.Controls.Add(io1TriggerMode2TypeRadioGroupBox);

            #region Edge/Level

            io1Edge2RadioGroupBox = new RadioGroupBox(true, 1);
            io1Edge2RadioGroupBox.Location = new Point(6, 15);
            io1Edge2RadioGroupBox.Size = new Size(163, 44);
            io1Edge2RadioGroupBox.Text = string.Empty;
            io1Edge2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            io1TriggerMode2TypeRadioGroupBox.Controls.Add(io1Edge2RadioGroupBox);

            io1Edge2RadioButton = new RadioButton();
            io1Edge2RadioButton.AutoSize = true;
            io1Edge2RadioButton.Location = new Point(6, 19);
            io1Edge2RadioButton.Text = "Edge";

            io1Level2RadioButton = new RadioButton();
            io1Level2RadioButton.AutoSize = true;
            io1Level2RadioButton.Location = new Point(84, 19);
            io1Level2RadioButton.Text = "Level";

            io1Edge2RadioGroupBox.Controls.Add(io1Level2RadioButton);
            io1Edge2RadioGroupBox.Controls.Add(io1Edge2RadioButton);

            #endregion

            #region Hold/Unhold

            io1Unhold2RadioGroupBox = new RadioGroupBox(true, 1);
            io1Unhold2RadioGroupBox.Location = new Point(6, 62);
            io1Unhold2RadioGroupBox.Size = new Size(163, 44);
            io1Unhold2RadioGroupBox.Text = string.Empty;
            io1Unhold2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            io1TriggerMode2TypeRadioGroupBox.Controls.Add(io1Unhold2RadioGroupBox);

            io1Unhold2RadioButton = new RadioButton();
            io1Unhold2RadioButton.AutoSize = true;
            io1Unhold2RadioButton.Location = new Point(6, 19);
            io1Unhold2RadioButton.Text = "Unhold";

            io1Hold2RadioButton = new RadioButton();
            io1Hold2RadioButton.AutoSize = true;
            io1Hold2RadioButton.Location = new Point(84, 19);
            io1Hold2RadioButton.Text = "Hold";

            io1Unhold2RadioGroupBox.Controls.Add(io1Unhold2RadioButton);
            io1Unhold2RadioGroupBox.Controls.Add(io1Hold2RadioButton);

            #endregion

            #region Retrigger/Irretrigger

            io1Retrigger2RadioGroupBox = new RadioGroupBox(true, 0);
            io1Retrigger2RadioGroupBox.Location = new Point(6, 108);
            io1Retrigger2RadioGroupBox.Size = new Size(163, 44);
            io1Retrigger2RadioGroupBox.Text = string.Empty;
            io1Retrigger2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            io1TriggerMode2TypeRadioGroupBox.Controls.Add(io1Retrigger2RadioGroupBox);

            io1Retrigger2RadioButton = new RadioButton();
            io1Retrigger2RadioButton.AutoSize = true;
            io1Retrigger2RadioButton.Location = new Point(6, 19);
            io1Retrigger2RadioButton.Text = "Retrigger";

            io1Iretrigger2RadioButton = new RadioButton();
            io1Iretrigger2RadioButton.AutoSize = true;
            io1Iretrigger2RadioButton.Location = new Point(84, 19);
            io1Iretrigger2RadioButton.Text = "Iretrigger";

            io1Retrigger2RadioGroupBox.Controls.Add(io1Retrigger2RadioButton);
            io1Retrigger2RadioGroupBox.Controls.Add(io1Iretrigger2RadioButton);

            #endregion

            #endregion

            #region io1Fast2

            io1Fast2RadioGroupBox = new RadioGroupBox(true, 0);
            io1Fast2RadioGroupBox.Location = new Point(187, 170);
            io1Fast2RadioGroupBox.Size = new Size(175, 48);
            io1Fast2RadioGroupBox.Text = "IO1 Debounce";
            io1Fast2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            this.Controls.Add(io1Fast2RadioGroupBox);

            io1Fast2RadioButton = new RadioButton();
            io1Fast2RadioButton.AutoSize = true;
            io1Fast2RadioButton.Location = new Point(10, 21);
            io1Fast2RadioButton.Text = "Short";

            io1Slow2RadioButton = new RadioButton();
            io1Slow2RadioButton.AutoSize = true;
            io1Slow2RadioButton.Location = new Point(88, 21);
            io1Slow2RadioButton.Text = "Long";

            io1Fast2RadioGroupBox.Controls.Add(io1Slow2RadioButton);
            io1Fast2RadioGroupBox.Controls.Add(io1Fast2RadioButton);

            #endregion
        }

        /// <summary>
        /// Builds the EV layout: the three columns of Create7IoOptions, then an OKY2 column, then
        /// IO1 and IO2 shifted right so OKY2 can take the second column.
        /// </summary>
        void CreateEvOption()
        {
            Create7IoOptions();

            #region oky2TriggerMode2TypeRadioGroupBox

            // OKY2 is placed at x 187, the position IO1 keeps until the reset below.
            oky2TriggerMode2TypeRadioGroupBox = new RadioGroupBox();
            oky2TriggerMode2TypeRadioGroupBox.Location = new Point(187, 6);
            oky2TriggerMode2TypeRadioGroupBox.Size = new Size(175, 158);
            oky2TriggerMode2TypeRadioGroupBox.Text = "OKY2 Trigger Mode";
            this.Controls.Add(oky2TriggerMode2TypeRadioGroupBox);

            #region Edge/Level

            oky2Edge2RadioGroupBox = new RadioGroupBox(true, 0);
            oky2Edge2RadioGroupBox.Location = new Point(6, 15);
            oky2Edge2RadioGroupBox.Size = new Size(163, 44);
            oky2Edge2RadioGroupBox.Text = string.Empty;
            oky2Edge2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            oky2TriggerMode2TypeRadioGroupBox.Controls.Add(oky2Edge2RadioGroupBox);

            oky2Edge2RadioButton = new RadioButton();
            oky2Edge2RadioButton.AutoSize = true;
            oky2Edge2RadioButton.Location = new Point(6, 19);
            oky2Edge2RadioButton.Text = "Edge";

            oky2Level2RadioButton = new RadioButton();
            oky2Level2RadioButton.AutoSize = true;
            oky2Level2RadioButton.Location = new Point(84, 19);
            oky2Level2RadioButton.Text = "Level";

            oky2Edge2RadioGroupBox.Controls.Add(oky2Level2RadioButton);
            oky2Edge2RadioGroupBox.Controls.Add(oky2Edge2RadioButton);

            #endregion

            #region Hold/Unhold

            oky2Unhold2RadioGroupBox = new RadioGroupBox(true, 1);
            oky2Unhold2RadioGroupBox.Location = new Point(6, 62);
            oky2Unhold2RadioGroupBox.Size = new Size(163, 44);
            oky2Unhold2RadioGroupBox.Text = string.Empty;
            oky2Unhold2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            oky2TriggerMode2TypeRadioGroupBox.Controls.Add(oky2Unhold2RadioGroupBox);

            oky2Unhold2RadioButton = new RadioButton();
            oky2Unhold2RadioButton.AutoSize = true;
            oky2Unhold2RadioButton.Location = new Point(6, 19);
            oky2Unhold2RadioButton.Text = "Unhold";

            oky2Hold2RadioButton = new RadioButton();
            oky2Hold2RadioButton.AutoSize = true;
            oky2Hold2RadioButton.Location = new Point(84, 19);
            oky2Hold2RadioButton.Text = "Hold";

            oky2Unhold2RadioGroupBox.Controls.Add(oky2Unhold2RadioButton);
            oky2Unhold2RadioGroupBox.Controls.Add(oky2Hold2RadioButton);

            #endregion

            #region Retrigger/Irretrigger

            oky2Retrigger2RadioGroupBox = new RadioGroupBox(true, 1);
            oky2Retrigger2RadioGroupBox.Location = new Point(5, 108);
            oky2Retrigger2RadioGroupBox.Size = new Size(163, 44);
            oky2Retrigger2RadioGroupBox.Text = string.Empty;
            oky2Retrigger2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            oky2TriggerMode2TypeRadioGroupBox.Controls.Add(oky2Retrigger2RadioGroupBox);

            oky2Retrigger2RadioButton = new RadioButton();
            oky2Retrigger2RadioButton.AutoSize = true;
            oky2Retrigger2RadioButton.Location = new Point(6, 19);
            oky2Retrigger2RadioButton.Text = "Retrigger";

            oky2Iretrigger2RadioButton = new RadioButton();
            oky2Iretrigger2RadioButton.AutoSize = true;
            oky2Iretrigger2RadioButton.Location = new Point(84, 19);
            oky2Iretrigger2RadioButton.Text = "Iretrigger";

            oky2Retrigger2RadioGroupBox.Controls.Add(oky2Retrigger2RadioButton);
            oky2Retrigger2RadioGroupBox.Controls.Add(oky2Iretrigger2RadioButton);

            #endregion

            #endregion

            #region oky2Fast2

            oky2Fast2RadioGroupBox = new RadioGroupBox(true, 0);
            oky2Fast2RadioGroupBox.Location = new Point(187, 170);
            oky2Fast2RadioGroupBox.Size = new Size(175, 48);
            oky2Fast2RadioGroupBox.Text = "OKY2 Debounce";
            oky2Fast2RadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
            this.Controls.Add(oky2Fast2RadioGroupBox);

            oky2Fast2RadioButton = new RadioButton();
            oky2Fast2RadioButton.AutoSize = true;
            oky2Fast2RadioButton.Location = new Point(10, 21);
            oky2Fast2RadioButton.Text = "Short";

            oky2Slow2RadioButton = new RadioButton();
            oky2Slow2RadioButton.AutoSize = true;
            oky2Slow2RadioButton.Location = new Point(88, 21);
            oky2Slow2RadioButton.Text = "Long";

            oky2Fast2RadioGroupBox.Controls.Add(oky2Slow2RadioButton);
            oky2Fast2RadioGroupBox.Controls.Add(oky2Fast2RadioButton);

            #endregion

            #region Reset IO location

            // Moving the trigger and debounce boxes of IO1 and IO2 one column (181 pixels) gives
            // the final order OKY 6, OKY2 187, IO1 368, IO2 549. The right edge at 549 + 175 = 724
            // pixels can be reached by scrolling when the panel is narrower.
            io1TriggerMode2TypeRadioGroupBox.Location = new Point(368, 6);
            io1Fast2RadioGroupBox.Location = new Point(368, 170);

            io2TriggerMode2TypeRadioGroupBox.Location = new Point(549, 6);
            io2Fast2RadioGroupBox.Location = new Point(549, 170);

            #endregion
        }

        /// <summary>
        /// Chooses one layout from the text of icSeries. A name containing 05A gets
        /// CreateDefaultOption; otherwise a name containing 07A gets Create7IoOptions; otherwise
        /// IcSeries.EV gets CreateEvOption. The 05A test runs first, so a name containing both
        /// strings gets the smaller layout. Any other series creates nothing.
        /// </summary>
        void CreateOptions(IcSeries icSeries)
        {
            // Set around creation so that any SelectedIndexChanged raised while groups are built
            // does not reach ContentChanged listeners.
            onLoading = true;

            if (icSeries.ToString().Contains("05A"))
                CreateDefaultOption();
            else if (icSeries.ToString().Contains("07A"))
                Create7IoOptions();
            else if (icSeries == IcSeries.EV)
                CreateEvOption();

            onLoading = false;
        }
        #endregion

        private void InitialComponent()
        {          
            // Lets the panel scroll when its client area is smaller than the created columns.
            AutoScroll = true;
        }


        #region Load

        /// <summary>
        /// Binds each pin whose outer box exists, in the order OKY, IO1, IO2, OKY2, and applies its
        /// rules. For each pin it creates four SelectedIndex bindings with formatting off and
        /// DataSourceUpdateMode.OnPropertyChanged, and hooks a Parse handler only on the Hold
        /// binding. ReloadInputOption runs first, then the pin's own rules, and HoldIrretriggerRule
        /// runs last so its Hold lock wins.
        /// </summary>
        void Load(NY1OptionInfo nY1OptionInfo)
        {
            #region oky Option

            if (okyTriggerMode2TypeRadioGroupBox != null)
            {
                // The Binding's DataSource is the TriggerMode2 object, which HoldBinding_Parse
                // uses to reach IsIrretrigger.
                okyEdge2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Oky1OptionInfo.TriggerMode2, "IsEdge", false, DataSourceUpdateMode.OnPropertyChanged);

                okyHold2Binding = new Binding("SelectedIndex", 
                    nY1OptionInfo.Oky1OptionInfo.TriggerMode2, "IsHold", false, DataSourceUpdateMode.OnPropertyChanged);
                // Parse runs when the control's value is pushed to the data source, so each Hold
                // choice also updates the retrigger buttons and IsIrretrigger.
                okyHold2Binding.Parse += OkyHoldBinding_Parse;

                okyIrretrigger2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Oky1OptionInfo.TriggerMode2, "IsIrretrigger", false, DataSourceUpdateMode.OnPropertyChanged);

                okyFast2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Oky1OptionInfo.TriggerMode2, "IsFast", false, DataSourceUpdateMode.OnPropertyChanged);

                // The Hold binding goes on the Unhold2 group and the Irretrigger binding on the
                // Retrigger2 group.
                okyEdge2RadioGroupBox.DataBindings.Add(okyEdge2Binding);
                okyUnhold2RadioGroupBox.DataBindings.Add(okyHold2Binding);
                okyRetrigger2RadioGroupBox.DataBindings.Add(okyIrretrigger2Binding);
                okyFast2RadioGroupBox.DataBindings.Add(okyFast2Binding);

                // Sets the enabled state from IsInput first; the rules below only narrow or reopen
                // buttons after it.
                ReloadInputOption(PinNames.OKY, nY1OptionInfo.Oky1OptionInfo.IsInput);

                // For OKY this runs whatever IsInput is, so for a non-input pin Edge and Level end
                // up enabled unless EnLevelSequential is true and EnEdgeLoop false.
                LevelRuleBy(PinNames.OKY, nY1OptionInfo.Oky1OptionInfo.EnLevelSequential, nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop);
                if (nY1OptionInfo.Oky1OptionInfo.IsInput)
                {
                    // EnEdgeLoop takes precedence: RetriggerRule locks the retrigger group and
                    // HoldRule is skipped, leaving Unhold/Hold as ReloadInputOption set it. Only
                    // EnToggle without EnEdgeLoop reaches HoldRule, which locks Unhold/Hold and
                    // the retrigger group, both at index 0.
                    if (nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop)
                    {
                        RetriggerRule(PinNames.OKY, nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop);
                    }
                    else
                    {
                        if (nY1OptionInfo.Oky1OptionInfo.EnToggle)
                        {
                            HoldRule(PinNames.OKY, nY1OptionInfo.Oky1OptionInfo.EnToggle, nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop);
                        }
                    }

                    // Example: IsInput, EnEdgeLoop and IsHold all true: RetriggerRule first
                    // selects index 0, then HoldIrretriggerRule selects index 1 and disables both
                    // buttons, so index 1 is what remains.
                    if (nY1OptionInfo.Oky1OptionInfo.TriggerMode2.IsHold)
                        HoldIrretriggerRule(nY1OptionInfo.Oky1OptionInfo.TriggerMode2.IsHold, okyRetrigger2RadioButton, 
                            okyIretrigger2RadioButton, okyRetrigger2RadioGroupBox);
                }
            }

            #endregion

            #region Io1 Option

            // IO1 reads and writes nY1OptionInfo.Io3, while ReloadInputOption looks up
            // Settings.Io3 for the same pin.
            if (io1TriggerMode2TypeRadioGroupBox != null)
            {
                io1Edge2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Io3.TriggerMode2, "IsEdge", false, DataSourceUpdateMode.OnPropertyChanged);

                io1Hold2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Io3.TriggerMode2, "IsHold", false, DataSourceUpdateMode.OnPropertyChanged);
                io1Hold2Binding.Parse += Io1HoldBinding_Parse;

                io1Irretrigger2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Io3.TriggerMode2, "IsIrretrigger", false, DataSourceUpdateMode.OnPropertyChanged);

                io1Fast2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Io3.TriggerMode2, "IsFast", false, DataSourceUpdateMode.OnPropertyChanged);

                io1Edge2RadioGroupBox.DataBindings.Add(io1Edge2Binding);
                io1Unhold2RadioGroupBox.DataBindings.Add(io1Hold2Binding);
                io1Retrigger2RadioGroupBox.DataBindings.Add(io1Irretrigger2Binding);
                io1Fast2RadioGroupBox.DataBindings.Add(io1Fast2Binding);

                ReloadInputOption(PinNames.IO1, nY1OptionInfo.Io3.IsInput);

                // IO pins get no level, toggle or edge-loop rules. HoldIrretriggerRule runs for
                // either Hold value: with Hold it locks both buttons at index 1, without Hold it
                // enables both.
                if (nY1OptionInfo.Io3.IsInput)
                {
                    HoldIrretriggerRule(nY1OptionInfo.Io3.TriggerMode2.IsHold, io1Retrigger2RadioButton,
                        io1Iretrigger2RadioButton, io1Retrigger2RadioGroupBox);
                }
            }

            #endregion

            #region Io2 Option

            // IO2 uses nY1OptionInfo.Io4 and exists only in the 07A and EV layouts.
            if (io2TriggerMode2TypeRadioGroupBox != null)
            {
                io2Edge2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Io4.TriggerMode2, "IsEdge", false, DataSourceUpdateMode.OnPropertyChanged);

                io2Hold2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Io4.TriggerMode2, "IsHold", false, DataSourceUpdateMode.OnPropertyChanged);
                io2Hold2Binding.Parse += Io2HoldBinding_Parse;

                io2Irretrigger2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Io4.TriggerMode2, "IsIrretrigger", false, DataSourceUpdateMode.OnPropertyChanged);

                io2Fast2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Io4.TriggerMode2, "IsFast", false, DataSourceUpdateMode.OnPropertyChanged);

                io2Edge2RadioGroupBox.DataBindings.Add(io2Edge2Binding);
                io2Unhold2RadioGroupBox.DataBindings.Add(io2Hold2Binding);
                io2Retrigger2RadioGroupBox.DataBindings.Add(io2Irretrigger2Binding);
                io2Fast2RadioGroupBox.DataBindings.Add(io2Fast2Binding);

                ReloadInputOption(PinNames.IO2, nY1OptionInfo.Io4.IsInput);

                if (nY1OptionInfo.Io4.IsInput)
                {
                    HoldIrretriggerRule(nY1OptionInfo.Io4.TriggerMode2.IsHold, io2Retrigger2RadioButton,
                        io2Iretrigger2RadioButton, io2Retrigger2RadioGroupBox);
                }
            }
            #endregion

            #region Oky2 Option

            // OKY2 exists only in the EV layout.
            if (oky2TriggerMode2TypeRadioGroupBox != null)
            {
                oky2Edge2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Oky2OptionInfo.TriggerMode2, "IsEdge", false, DataSourceUpdateMode.OnPropertyChanged);

                oky2Hold2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Oky2OptionInfo.TriggerMode2, "IsHold", false, DataSourceUpdateMode.OnPropertyChanged);
                oky2Hold2Binding.Parse += Oky2HoldBinding_Parse;

                oky2Irretrigger2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Oky2OptionInfo.TriggerMode2, "IsIrretrigger", false, DataSourceUpdateMode.OnPropertyChanged);

                oky2Fast2Binding = new Binding("SelectedIndex",
                    nY1OptionInfo.Oky2OptionInfo.TriggerMode2, "IsFast", false, DataSourceUpdateMode.OnPropertyChanged);

                oky2Edge2RadioGroupBox.DataBindings.Add(oky2Edge2Binding);
                oky2Unhold2RadioGroupBox.DataBindings.Add(oky2Hold2Binding);
                oky2Retrigger2RadioGroupBox.DataBindings.Add(oky2Irretrigger2Binding);
                oky2Fast2RadioGroupBox.DataBindings.Add(oky2Fast2Binding);

                ReloadInputOption(PinNames.OKY2, nY1OptionInfo.Oky2OptionInfo.IsInput);

                // Unlike OKY, the level rule for OKY2 runs only when the pin is an input.
                if (nY1OptionInfo.Oky2OptionInfo.IsInput)
                {
                    LevelRuleBy(PinNames.OKY2, nY1OptionInfo.Oky2OptionInfo.EnLevelSequential, nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop);
                    if (nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop)
                    {
                        RetriggerRule(PinNames.OKY2, nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop);
                    }
                    else
                    {
                        if (nY1OptionInfo.Oky2OptionInfo.EnToggle)
                        {
                            HoldRule(PinNames.OKY2, nY1OptionInfo.Oky2OptionInfo.EnToggle, nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop);
                        }
                    }

                    if (nY1OptionInfo.Oky2OptionInfo.TriggerMode2.IsHold)
                        HoldIrretriggerRule(nY1OptionInfo.Oky2OptionInfo.TriggerMode2.IsHold, oky2Retrigger2RadioButton,
                            oky2Iretrigger2RadioButton, oky2Retrigger2RadioGroupBox);
                }
            }
            #endregion
        }

        /// <summary>
        /// Shared Parse handler for all four Hold bindings. It reads the pushed SelectedIndex from
        /// e.Value: exactly 1 means Hold; anything else, including text that is not an integer,
        /// means Unhold. Hold disables both retrigger buttons of the pin and sets IsIrretrigger
        /// true on the bound TriggerMode2 if it was false. Unhold re-enables both buttons and
        /// writes nothing. e.Value is not changed, so the binding's own conversion decides what
        /// IsHold receives.
        /// </summary>
        void HoldBinding_Parse(object sender, ConvertEventArgs e, RadioButton retriggerRadioButton, RadioButton iretriggerRadioButton)
        {
            bool actionIsHold = false;

            int result = 0;
            // Example: e.Value 1 gives "1", which parses to 1 and selects Hold; e.Value 0 or
            // non-numeric text leaves actionIsHold false.
            if (int.TryParse(e.Value.ToString(), out result))
            {
                if (result == 1) // Selected index is 1.
                    actionIsHold = true;
            }


            if (actionIsHold)
            {
                retriggerRadioButton.Enabled = false;
                iretriggerRadioButton.Enabled = false;
            }
            else
            {
                retriggerRadioButton.Enabled = true;
                iretriggerRadioButton.Enabled = true;
            }


            // The sender is the Binding that raised Parse. Its DataSource is the TriggerMode2
            // object given in Load, cast to ITriggerOption so IsIrretrigger can be set.
            ITriggerOption triggerMode2TypeOption = (ITriggerOption)(sender as Binding).DataSource;

            if (triggerMode2TypeOption != null)
            {
                // Keeps the data in line with Hold; this handler does not change the retrigger
                // group's SelectedIndex itself. The check skips the write when the value is
                // already true.
                if (actionIsHold && (!triggerMode2TypeOption.IsIrretrigger))
                    triggerMode2TypeOption.IsIrretrigger = true;
            }
        }

        /// <summary>
        /// Each wrapper passes one pin's Retrigger and Iretrigger buttons, because the Parse
        /// signature carries no pin.
        /// </summary>
        void OkyHoldBinding_Parse(object sender, ConvertEventArgs e)
        {
            HoldBinding_Parse(sender, e, okyRetrigger2RadioButton, okyIretrigger2RadioButton);
        }

        void Oky2HoldBinding_Parse(object sender, ConvertEventArgs e)
        {
            HoldBinding_Parse(sender, e, oky2Retrigger2RadioButton, oky2Iretrigger2RadioButton);
        }

        void Io1HoldBinding_Parse(object sender, ConvertEventArgs e)
        {
            HoldBinding_Parse(sender, e, io1Retrigger2RadioButton, io1Iretrigger2RadioButton);
        }

        void Io2HoldBinding_Parse(object sender, ConvertEventArgs e)
        {
            HoldBinding_Parse(sender, e, io2Retrigger2RadioButton, io2Iretrigger2RadioButton);
        }

        /// <summary>
        /// Applied once at load for each IO input pin and each Hold OKY input pin, after the other rules, so the Hold lock has the
        /// last word on the retrigger group whatever LevelRuleBy, HoldRule or RetriggerRule set
        /// before it.
        /// </summary>
        void HoldIrretriggerRule(bool isHold, RadioButton retriggerRadioButton, RadioButton irretriggerRadioButton, RadioGroupBox retriggerRadioGroupBox)
        {
            // Example: isHold true disables Retrigger, selects index 1 and disables Iretrigger, so
            // the pin stays on index 1 with no way to change it; isHold false only re-enables both
            // and keeps the selection.
            if (isHold)
            {
                retriggerRadioButton.Enabled = false;
                retriggerRadioGroupBox.SelectedIndex = 1; // Retrigger RadioButton in Irretrigger.
                irretriggerRadioButton.Enabled = false;
            }
            else
            {
                retriggerRadioButton.Enabled = true;
                irretriggerRadioButton.Enabled = true;
            }
        }
        #endregion


        #region Event Rule

        /// <summary>
        /// Forwards a group's selection change with the group box as sender and EventArgs.Empty;
        /// nothing is sent while onLoading is true or when no handler is attached.
        /// </summary>
        void DoSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!onLoading)
                if (ContentChanged != null)
                    ContentChanged(sender, EventArgs.Empty);
        }

        #endregion



        /// <summary>
        /// Fills the whole DisplayRectangle with the system control colour, then lets Panel paint,
        /// standing in for the background pass that OnPaintBackground skips.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.Control, DisplayRectangle);
            base.OnPaint(e);
        }

        /// <summary>
        /// Left empty so the background is painted only in OnPaint, together with the
        /// double-buffering styles set in the constructor.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        #endregion
    }
}
