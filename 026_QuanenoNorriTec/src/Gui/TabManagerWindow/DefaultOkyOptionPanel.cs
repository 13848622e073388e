/*
 * Extends IoOptionPanel with eight two-choice radio groups (trigger function, reset,
 * level-sequential, toggle, pause-resume, loop on/off, edge-loop and loop-end) and keeps them
 * consistent with each other and with several other groups. CreateOptions builds and places the
 * groups after the base layout. Initialize clears their data bindings, and the Add...Binding
 * methods attach new ones once the groups exist. The rule methods read each group's SelectedIndex
 * through Convert.ToBoolean, so index 0 means off and any other index means on, with pause-resume
 * read the other way round. They then enable or lock buttons and sometimes force a group back to a
 * fixed index. IsInputOptionRules reapplies the rules as a set when the panel switches between
 * input and output.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Quaneno.Gui;
using Quaneno.Action;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    /// <summary>
    /// CreateOptions must have run before most rule methods, which use the group boxes and buttons
    /// without a null check. Only the Add...Binding methods, Initialize, LoopEndRule and
    /// LoopOnOffRule guard against a missing group.
    /// </summary>
    public class DefaultOkyOptionPanel : IoOptionPanel
    {
        /// <summary>
        /// Two buttons per group below, created in CreateOptions and added to the matching group
        /// box. The rule methods change their Enabled flags, never their Checked state.
        /// </summary>
        protected RadioButton
                            pauseNormalRadioButton,
                            pauseRadioButton,
                            toggleDisableRadioButton,
                            toggleEnableRadioButton,
                            tfSequentialRadioButton,
                            tfRandomRadioButton,
                            edgeLoopDisableRadioButton,
                            edgeLoopEnableRadioButton,
                            loopOnOffDisableRadioButton,
                            loopOnOffEnableRadioButton,
                            loopEndDisableRadioButton,
                            loopEndEnableRadioButton,
                            lsEnableRadioButton,
                            lsDisableRadioButton,
                            resetOffRadioButton,
                            resetOnRadioButton
                            ;

        /// <summary>
        /// Hold the current choices, which the rules read through SelectedIndex. Convert.ToBoolean
        /// turns 0 into false and any other value, including a negative one, into true. All are
        /// null until CreateOptions runs.
        /// </summary>
        protected RadioGroupBox 
                            pauseRadioGroupBox,
                            toggleRadioGroupBox,
                            triggerFuncRadioGroupBox,
                            edgeLoopRadioGroupBox,
                            loopOnOffRadioGroupBox,
                            loopEndRadioGroupBox,
                            levelSequentialRadioGroupBox,
                            resetRadioGroupBox
                            ;


        /// <summary>
        /// Before CreateOptions has created the group, the binding is silently dropped. Each
        /// Add...Binding method below follows the same pattern for its own group.
        /// </summary>
        public void AddEdgeLoopBinding(Binding binding)
        {
            if (edgeLoopRadioGroupBox != null)
            {
                edgeLoopRadioGroupBox.DataBindings.Add(binding);
            }
        }

        public void AddLevelSequentialBinding(Binding binding)
        {
            if (levelSequentialRadioGroupBox != null)
            {
                levelSequentialRadioGroupBox.DataBindings.Add(binding);
            }
        }

        public void AddLoopEndBinding(Binding binding)
        {
            if (loopEndRadioGroupBox != null)
            {
                loopEndRadioGroupBox.DataBindings.Add(binding);
            }
        }

        public void AddLoopOnOffBinding(Binding binding)
        {
            if (loopOnOffRadioGroupBox != null)
            {
                loopOnOffRadioGroupBox.DataBindings.Add(binding);
            }
        }

        public void AddPauseBinding(Binding binding)
        {
            if (pauseRadioGroupBox != null)
            {
                pauseRadioGroupBox.DataBindings.Add(binding);
            }
        }

        public void AddResetBinding(Binding binding)
        {
            if (resetRadioGroupBox != null)
            {
                resetRadioGroupBox.DataBindings.Add(binding);
            }
        }

        public void AddToggleBinding(Binding binding)
        {
            if (toggleRadioGroupBox != null)
            {
                toggleRadioGroupBox.DataBindings.Add(binding);
            }
        }

        public void AddTriggerFunBinding(Binding binding)
        {
            if (triggerFuncRadioGroupBox != null)
            {
                triggerFuncRadioGroupBox.DataBindings.Add(binding);
            }
        }

        /// <summary>
        /// Applies the toggle/edge-loop lock using the given toggle value with the current
        /// edge-loop and pause selections, then the hold rule for the same toggle value. Example:
        /// toggle true, edge-loop index 1 and pause index 1 reach the both-on branch, which locks
        /// toggle and edge-loop and resets toggle to index 0. HoldReule then locks the hold and
        /// retrigger buttons.
        /// </summary>
        internal void EdgeLoopRule(bool enToggle)
        {
            // The pause value is negated because these rules treat pause index 0 as pause-resume
            // on.
            ToggleWithEdgeLoopRule(enToggle, 
                                    Convert.ToBoolean(edgeLoopRadioGroupBox.SelectedIndex), 
                                    !Convert.ToBoolean(pauseRadioGroupBox.SelectedIndex)
                                    );

            HoldReule(enToggle);
        }

        /// <summary>
        /// While toggle is on, the unhold, hold, retrigger and iretrigger buttons are locked and
        /// the unhold and retrigger groups are forced to index 0. Turning toggle off only unlocks
        /// them and leaves their selections as they are.
        /// </summary>
        internal void HoldReule(bool enToggle)
        {
            unholdRadioButton.Enabled = !enToggle;
            holdRadioButton.Enabled = !enToggle;
            retriggerRadioButton.Enabled = !enToggle;
            iretriggerRadioButton.Enabled = !enToggle;

            if (enToggle)
            {
                unholdRadioGroupBox.SelectedIndex = 0;
                retriggerRadioGroupBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// With level-sequential on, the edge and level buttons are usable only while edge-loop is
        /// on, and without edge-loop the edge group is forced to index 0. With level-sequential
        /// off, both buttons are usable whatever edge-loop is.
        /// </summary>
        internal void LevelRule(bool enLevelSequential, bool enEdgeLoop)
        {
            if (enLevelSequential)
            {
                edgeRadioButton.Enabled = enEdgeLoop;
                levelRadioButton.Enabled = enEdgeLoop;

                if (enEdgeLoop == false)
                    edgeRadioGroupBox.SelectedIndex = 0;
            }
            else
            {
                edgeRadioButton.Enabled = true;
                levelRadioButton.Enabled = true;
            }
        }

        /// <summary>
        /// Loop-end is usable only when edge-loop is on and loop on/off is off. In every other case
        /// its buttons are locked but its selection is kept. The rule is skipped entirely before
        /// CreateOptions has created the group.
        /// </summary>
        internal void LoopEndRule(bool enEdgeLoop, bool enLoopOnOff)
        {
            if (loopEndRadioGroupBox != null)
            {
                if (enEdgeLoop)
                {
                    loopEndDisableRadioButton.Enabled = !enLoopOnOff;
                    loopEndEnableRadioButton.Enabled = !enLoopOnOff;
                }
                else
                {
                    loopEndDisableRadioButton.Enabled = false;
                    loopEndEnableRadioButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Loop on/off follows edge-loop: usable when it is on, locked otherwise, selection
        /// unchanged.
        /// </summary>
        internal void LoopOnOffRule(bool enEdgeLoop)
        {
            if (loopOnOffRadioGroupBox != null)
            {
                loopOnOffDisableRadioButton.Enabled = enEdgeLoop;
                loopOnOffEnableRadioButton.Enabled = enEdgeLoop;
            }
        }

        /// <summary>
        /// Re-evaluates pause-resume with a new loop on/off value, taking toggle and edge-loop from
        /// their groups' current selections.
        /// </summary>
        internal void PauseResumeByLoopOnOffRule(bool enLoopOnOff)
        {
            PauseResumeRule(Convert.ToBoolean(toggleRadioGroupBox.SelectedIndex),
                            Convert.ToBoolean(edgeLoopRadioGroupBox.SelectedIndex), 
                            enLoopOnOff
                            );
        }

        /// <summary>
        /// Re-evaluates pause-resume with a new toggle value, taking edge-loop and loop on/off from
        /// their groups' current selections.
        /// </summary>
        internal void PauseResumeByToggleRule(bool enToggle)
        {
            PauseResumeRule(enToggle,
                            Convert.ToBoolean(edgeLoopRadioGroupBox.SelectedIndex),
                            Convert.ToBoolean(loopOnOffRadioGroupBox.SelectedIndex)
                            );
        }

        /// <summary>
        /// Pause-resume is editable when toggle, edge-loop and loop on/off are all off, or while
        /// pause-resume itself is on so it can be turned off again. Otherwise any one of them
        /// being on locks it without changing its selection.
        /// </summary>
        internal void PauseResumeRule(bool enToggle, bool enEdgeLoop, bool enLoopOnOff)
        {
            // Example: pause index 1 with toggle on locks both pause buttons, while pause index 0
            // leaves them usable whatever the other three are.
            if (!Convert.ToBoolean(pauseRadioGroupBox.SelectedIndex) ||
                (enToggle == false && enEdgeLoop == false && enLoopOnOff == false ))
            {
                pauseNormalRadioButton.Enabled = true;
                pauseRadioButton.Enabled = true;
            }
            else
            {
                pauseNormalRadioButton.Enabled = false;
                pauseRadioButton.Enabled = false;
            }
        }

        /// <summary>
        /// Edge-loop on locks the retrigger and iretrigger buttons and forces the retrigger group
        /// to index 0. Edge-loop off unlocks them without restoring any earlier selection.
        /// </summary>
        internal void RetriggerRule(bool enEdgeLoop)
        {
            retriggerRadioButton.Enabled = !enEdgeLoop;
            iretriggerRadioButton.Enabled = !enEdgeLoop;

            if (enEdgeLoop)
                retriggerRadioGroupBox.SelectedIndex = 0;
        }

        /// <summary>
        /// A true enRandom locks the reset buttons and forces the reset group to index 0. False
        /// only unlocks them.
        /// </summary>
        internal void ResetOnOffRule(bool enRandom)
        {
            resetOffRadioButton.Enabled = !enRandom;
            resetOnRadioButton.Enabled = !enRandom;

            if (enRandom)
                resetRadioGroupBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Re-runs the toggle/edge-loop lock with a new edge-loop value, reading toggle and the
        /// negated pause selection from their groups.
        /// </summary>
        internal void ToggleRule(bool enEdgeLoop)
        {
            ToggleWithEdgeLoopRule(Convert.ToBoolean(toggleRadioGroupBox.SelectedIndex), 
                                    enEdgeLoop,
                                    !Convert.ToBoolean(pauseRadioGroupBox.SelectedIndex));
        }

        /// <summary>
        /// Four mutually exclusive cases, checked in order so that pause-resume takes precedence.
        /// Three of them can write toggle's SelectedIndex, so callers that read toggle afterwards
        /// see the adjusted value.
        /// </summary>
        internal void ToggleWithEdgeLoopRule(bool enToggle, bool enEdgeLoop, bool enPauseResume)
        {
            // Pause-Resume is enabled
            if( enPauseResume )
            {
                // Pause-resume on: toggle and edge-loop are both locked, toggle is forced to index
                // 1, and the pause buttons stay usable.
                toggleDisableRadioButton.Enabled = false;
                toggleEnableRadioButton.Enabled = false;
                toggleRadioGroupBox.SelectedIndex = 1;

                pauseNormalRadioButton.Enabled = true;
                pauseRadioButton.Enabled = true;

                edgeLoopDisableRadioButton.Enabled = false;
                edgeLoopEnableRadioButton.Enabled = false;

            }// both are enabled
            else if (enEdgeLoop & enToggle)
            {
                // Both on: both groups are locked and toggle drops to index 0 while edge-loop
                // keeps its selection. A following call without pause-resume on therefore sees the
                // only-edge-loop case.
                toggleDisableRadioButton.Enabled = false;
                toggleEnableRadioButton.Enabled = false;
                toggleRadioGroupBox.SelectedIndex = 0;

                edgeLoopDisableRadioButton.Enabled = false;
                edgeLoopEnableRadioButton.Enabled = false;
            }  // both are disabled
            else if (!enEdgeLoop && !enToggle)
            {
                // Neither on: every toggle and edge-loop button is usable.
                edgeLoopDisableRadioButton.Enabled = true;
                edgeLoopEnableRadioButton.Enabled = true;
                toggleDisableRadioButton.Enabled = true;
                toggleEnableRadioButton.Enabled = true;
            } // only one of them is enabled
            else
            {
                // Exactly one on: the group that is on stays usable and the other is locked.
                // Example: toggle false with edge-loop true locks toggle, forces it to index 0 and
                // leaves edge-loop usable. Toggle true with edge-loop false does the reverse
                // without touching either selection.
                toggleDisableRadioButton.Enabled = enToggle;
                toggleEnableRadioButton.Enabled = enToggle;

                if (enToggle == false)
                    toggleRadioGroupBox.SelectedIndex = 0;

                edgeLoopDisableRadioButton.Enabled = enEdgeLoop;
                edgeLoopEnableRadioButton.Enabled = enEdgeLoop;
            }
        }

        /// <summary>
        /// Either edge-loop or level-sequential being on locks the trigger function and forces it
        /// to index 0. With both off, the trigger function is usable again.
        /// </summary>
        internal void TriggerFunctionRule(bool enEdgeLoop, bool enLevelSequential)
        {
            if (enEdgeLoop | enLevelSequential)
            {
                tfRandomRadioButton.Enabled = false;
                tfSequentialRadioButton.Enabled = false;
                triggerFuncRadioGroupBox.SelectedIndex = 0;
            }
            else
            {
                tfRandomRadioButton.Enabled = true;
                tfSequentialRadioButton.Enabled = true;
            }
        }



        /// <summary>
        /// Clears the bindings of every group this panel creates, after the base reset, so bindings
        /// added afterwards through the Add...Binding methods do not pile onto earlier ones.
        /// WinForms rejects a second binding to the same property of one control.
        /// </summary>
        protected internal override void Initialize()
        {
            // Base first, then this panel's groups. Each group is null-checked, so this does
            // nothing for them before CreateOptions has created them.
            base.Initialize();

            if (pauseRadioGroupBox != null)
            {
                pauseRadioGroupBox.DataBindings.Clear();
            }

            if (toggleRadioGroupBox != null)
            {
                toggleRadioGroupBox.DataBindings.Clear();
            }

            if (triggerFuncRadioGroupBox != null)
            {
                triggerFuncRadioGroupBox.DataBindings.Clear();
            }

            if (edgeLoopRadioGroupBox != null)
            {
                edgeLoopRadioGroupBox.DataBindings.Clear();
            }

            if (loopOnOffRadioGroupBox != null)
            {
                loopOnOffRadioGroupBox.DataBindings.Clear();
            }

            if (loopEndRadioGroupBox != null)
            {
                loopEndRadioGroupBox.DataBindings.Clear();
            }

            if (levelSequentialRadioGroupBox != null)
            {
                levelSequentialRadioGroupBox.DataBindings.Clear();
            }

            if (resetRadioGroupBox != null)
            {
                resetRadioGroupBox.DataBindings.Clear();
            }
        }

        /// <summary>
        /// Input mode re-derives every lock from the current selections, while output mode locks
        /// most of this panel's groups. The base rules run last, after this panel's own.
        /// </summary>
        protected internal override void IsInputOptionRules(bool isInput)
        {
            if (isInput)
            {
                // Runs first because it may rewrite toggle's SelectedIndex, which PauseResumeRule
                // reads three calls later.
                ToggleWithEdgeLoopRule( Convert.ToBoolean(toggleRadioGroupBox.SelectedIndex),
                                        Convert.ToBoolean(edgeLoopRadioGroupBox.SelectedIndex),
                                        !Convert.ToBoolean(pauseRadioGroupBox.SelectedIndex));

                LoopOnOffRule(Convert.ToBoolean(edgeLoopRadioGroupBox.SelectedIndex));

                LoopEndRule(Convert.ToBoolean(edgeLoopRadioGroupBox.SelectedIndex),
                            Convert.ToBoolean(loopOnOffRadioGroupBox.SelectedIndex));

                PauseResumeRule(Convert.ToBoolean(toggleRadioGroupBox.SelectedIndex),
                                Convert.ToBoolean(edgeLoopRadioGroupBox.SelectedIndex),
                                Convert.ToBoolean(loopOnOffRadioGroupBox.SelectedIndex));

                LevelRule(      Convert.ToBoolean(levelSequentialRadioGroupBox.SelectedIndex),
                                Convert.ToBoolean(edgeLoopRadioGroupBox.SelectedIndex));

                RetriggerRule(  Convert.ToBoolean(edgeLoopRadioGroupBox.SelectedIndex));

                // In input mode, level-sequential, trigger function and reset are made choosable
                // here directly rather than through their rule methods.
                lsDisableRadioButton.Enabled = true;
                lsEnableRadioButton.Enabled = true;
                tfRandomRadioButton.Enabled = true;
                tfSequentialRadioButton.Enabled = true;
                resetOffRadioButton.Enabled = true;
                resetOnRadioButton.Enabled = true;

            }
            else
            {
                // Passing toggle and edge-loop as both on with pause off reaches the both-on
                // branch, so toggle and edge-loop are locked and toggle is set to index 0.
                ToggleWithEdgeLoopRule(true, true, false);

                // Edge-loop keeps its selection in output mode, so loop on/off and loop-end still
                // follow it.
                LoopOnOffRule(Convert.ToBoolean(edgeLoopRadioGroupBox.SelectedIndex));

                LoopEndRule(Convert.ToBoolean(edgeLoopRadioGroupBox.SelectedIndex),
                            Convert.ToBoolean(loopOnOffRadioGroupBox.SelectedIndex));

                // The remaining groups are locked with their selections left as they were.
                tfRandomRadioButton.Enabled = false;
                tfSequentialRadioButton.Enabled = false;
                resetOffRadioButton.Enabled = false;
                resetOnRadioButton.Enabled = false;

                pauseNormalRadioButton.Enabled = false;
                pauseRadioButton.Enabled = false;
                lsDisableRadioButton.Enabled = false;
                lsEnableRadioButton.Enabled = false;
            }

            base.IsInputOptionRules(isInput);

        }

        /// <summary>
        /// Builds the eight groups after the base options, with onLoading raised throughout and
        /// lowered only after the last control is placed. The new groups sit in three columns at x
        /// 329, 515 and 673.
        /// </summary>
        protected override void CreateOptions()
        {
            // Must come first, because the following lines resize and move inherited group boxes,
            // which have to exist by then.
            base.CreateOptions();
            onLoading = true;

            // Inherited boxes are resized and moved to fit beside the new columns, and
            // ioTypeRadioGroupBox is widened to 947.
            triggerModeTypeRadioGroupBox.Size = new Size(183, 160);

            unholdRadioGroupBox.Location = new Point(6, 62);
            retriggerRadioGroupBox.Location = new Point(6, 110);

            inputTypeRadioGroupBox.Size = new Size(128, 107);
            ioTypeRadioGroupBox.Size = new Size(947, 44);

            #region Trigger Function
            triggerFuncRadioGroupBox = new RadioGroupBox(true, 0);
            triggerFuncRadioGroupBox.Location = new System.Drawing.Point(329, 53);
            triggerFuncRadioGroupBox.Size = new Size(180, 48);
            triggerFuncRadioGroupBox.Text = "Trigger Function";
            // Every group created here reports its changes to the same DoSelectedIndexChanged
            // handler.
            triggerFuncRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            this.Controls.Add(triggerFuncRadioGroupBox);

            tfSequentialRadioButton = new RadioButton();
            tfSequentialRadioButton.AutoSize = true;
            tfSequentialRadioButton.Location = new System.Drawing.Point(12, 21);
            tfSequentialRadioButton.Text = "Sequential";
            tfRandomRadioButton = new RadioButton();
            tfRandomRadioButton.AutoSize = true;
            tfRandomRadioButton.Location = new System.Drawing.Point(99, 21);
            tfRandomRadioButton.Text = "Random";

            triggerFuncRadioGroupBox.Controls.Add(tfSequentialRadioButton);
            triggerFuncRadioGroupBox.Controls.Add(tfRandomRadioButton);
            #endregion

            #region Reset On/Off
            // Reset Off is placed on the right at x 99 and Reset On on the left at x 12, yet Reset
            // Off is added to the group first.
            resetRadioGroupBox = new RadioGroupBox(true, 0);
            resetRadioGroupBox.Location = new System.Drawing.Point(329, 107);
            resetRadioGroupBox.Size = new Size(180, 48);
            resetRadioGroupBox.Text = "Reset On/Off";
            resetRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            this.Controls.Add(resetRadioGroupBox);

            resetOffRadioButton = new RadioButton();
            resetOffRadioButton.AutoSize = true;
            resetOffRadioButton.Location = new System.Drawing.Point(99, 21);
            resetOffRadioButton.Text = "Reset Off";
            resetOnRadioButton = new RadioButton();
            resetOnRadioButton.AutoSize = true;
            resetOnRadioButton.Location = new System.Drawing.Point(12, 21);
            resetOnRadioButton.Text = "Reset On";

            resetRadioGroupBox.Controls.Add(resetOffRadioButton);
            resetRadioGroupBox.Controls.Add(resetOnRadioButton);
            #endregion
            
            #region Level-Sequential
            levelSequentialRadioGroupBox = new RadioGroupBox(true, 0);
            levelSequentialRadioGroupBox.Location = new System.Drawing.Point(329, 166);
            levelSequentialRadioGroupBox.Size = new Size(180, 48);
            levelSequentialRadioGroupBox.Text = "Level-Sequential";
            levelSequentialRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            this.Controls.Add(levelSequentialRadioGroupBox);

            lsEnableRadioButton = new RadioButton();
            lsEnableRadioButton.AutoSize = true;
            lsEnableRadioButton.Location = new System.Drawing.Point(99, 21);
            lsEnableRadioButton.Text = EnableName;
            lsDisableRadioButton = new RadioButton();
            lsDisableRadioButton.AutoSize = true;
            lsDisableRadioButton.Location = new System.Drawing.Point(12, 21);
            lsDisableRadioButton.Text =DisableName;

            levelSequentialRadioGroupBox.Controls.Add(lsDisableRadioButton);
            levelSequentialRadioGroupBox.Controls.Add(lsEnableRadioButton);
            // Level-sequential, toggle and edge-loop start at index 0 (off). The other groups are
            // not given an index here.
            levelSequentialRadioGroupBox.SelectedIndex = 0;
            #endregion

            #region Toggle On/Off
            // Toggle and pause use the parameterless RadioGroupBox constructor, unlike the other
            // six groups.
            toggleRadioGroupBox = new RadioGroupBox();
            toggleRadioGroupBox.Location = new System.Drawing.Point(515, 53);
            toggleRadioGroupBox.Size = new Size(152, 48);
            toggleRadioGroupBox.Text = "Toggle On/Off";
            toggleRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            this.Controls.Add(toggleRadioGroupBox);

            toggleDisableRadioButton = new RadioButton();
            toggleDisableRadioButton.AutoSize = true;
            toggleDisableRadioButton.Location = new System.Drawing.Point(10, 21);
            toggleDisableRadioButton.Text = DisableName;
            toggleEnableRadioButton = new RadioButton();
            toggleEnableRadioButton.AutoSize = true;
            toggleEnableRadioButton.Location = new System.Drawing.Point(83, 21);
            toggleEnableRadioButton.Text = EnableName;

            toggleRadioGroupBox.Controls.Add(toggleDisableRadioButton);
            toggleRadioGroupBox.Controls.Add(toggleEnableRadioButton);
            toggleRadioGroupBox.SelectedIndex = 0;
            #endregion

            #region Pause-Resume
            pauseRadioGroupBox = new RadioGroupBox();
            pauseRadioGroupBox.Location = new System.Drawing.Point(515, 107);
            pauseRadioGroupBox.Size = new Size(152, 48);
            pauseRadioGroupBox.Text = "Pause-Resume";
            pauseRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            this.Controls.Add(pauseRadioGroupBox);
            
            pauseNormalRadioButton = new RadioButton();
            pauseNormalRadioButton.AutoSize = true;
            pauseNormalRadioButton.Location = new System.Drawing.Point(10, 21);
            pauseNormalRadioButton.Text = DisableName; 
            pauseRadioButton = new RadioButton();
            pauseRadioButton.AutoSize = true;
            pauseRadioButton.Location = new System.Drawing.Point(83, 21);
            pauseRadioButton.Text = EnableName;

            // Unlike the other groups, the enable-labelled button is added before the
            // disable-labelled one. The rule methods read pause index 0 as pause-resume on.
            pauseRadioGroupBox.Controls.Add(pauseRadioButton);
            pauseRadioGroupBox.Controls.Add(pauseNormalRadioButton);                        
            #endregion

            #region Loop On/Off
            loopOnOffRadioGroupBox = new RadioGroupBox(true,0);
            loopOnOffRadioGroupBox.Location = new System.Drawing.Point(673, 52);
            loopOnOffRadioGroupBox.Size = new Size(152, 47);
            loopOnOffRadioGroupBox.Text = "Loop On/Off";
            loopOnOffRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            this.Controls.Add(loopOnOffRadioGroupBox);

            loopOnOffDisableRadioButton = new RadioButton();
            loopOnOffDisableRadioButton.AutoSize = true;
            loopOnOffDisableRadioButton.Location = new System.Drawing.Point(10, 21);
            loopOnOffDisableRadioButton.Text = DisableName;
            loopOnOffEnableRadioButton = new RadioButton();
            loopOnOffEnableRadioButton.AutoSize = true;
            loopOnOffEnableRadioButton.Location = new System.Drawing.Point(83, 21);
            loopOnOffEnableRadioButton.Text = EnableName;

            loopOnOffRadioGroupBox.Controls.Add(loopOnOffDisableRadioButton);
            loopOnOffRadioGroupBox.Controls.Add(loopOnOffEnableRadioButton);

            // Starts locked, which matches LoopOnOffRule with edge-loop at its starting index 0.
            loopOnOffDisableRadioButton.Enabled = false;
            loopOnOffEnableRadioButton.Enabled = false;
            #endregion

            #region Edge-Loop
            edgeLoopRadioGroupBox = new RadioGroupBox(true,0);
            edgeLoopRadioGroupBox.Location = new System.Drawing.Point(673, 107);
            edgeLoopRadioGroupBox.Size = new Size(152, 47);
            edgeLoopRadioGroupBox.Text = "Edge-Loop";
            edgeLoopRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            this.Controls.Add(edgeLoopRadioGroupBox);

            edgeLoopDisableRadioButton = new RadioButton();
            edgeLoopDisableRadioButton.AutoSize = true;
            edgeLoopDisableRadioButton.Location = new System.Drawing.Point(10, 21);
            edgeLoopDisableRadioButton.Text = DisableName;
            edgeLoopEnableRadioButton = new RadioButton();
            edgeLoopEnableRadioButton.AutoSize = true;
            edgeLoopEnableRadioButton.Location = new System.Drawing.Point(83, 21);
            edgeLoopEnableRadioButton.Text = EnableName;

            edgeLoopRadioGroupBox.Controls.Add(edgeLoopDisableRadioButton);
            edgeLoopRadioGroupBox.Controls.Add(edgeLoopEnableRadioButton);
            edgeLoopRadioGroupBox.SelectedIndex = 0;
            #endregion

            #region Loop-End
            loopEndRadioGroupBox = new RadioGroupBox(true, 0);
            loopEndRadioGroupBox.Location = new System.Drawing.Point(673, 166);
            loopEndRadioGroupBox.Size = new Size(152, 47);
            loopEndRadioGroupBox.Text = "Loop-End";
            loopEndRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            loopEndRadioGroupBox.SelectedIndexChanged += new EventHandler(DoSelectedIndexChanged);
            this.Controls.Add(loopEndRadioGroupBox);

            loopEndDisableRadioButton = new RadioButton();
            loopEndDisableRadioButton.AutoSize = true;
            loopEndDisableRadioButton.Location = new System.Drawing.Point(10, 21);
            loopEndDisableRadioButton.Text = DisableName;
            loopEndEnableRadioButton = new RadioButton();
            loopEndEnableRadioButton.AutoSize = true;
            loopEndEnableRadioButton.Location = new System.Drawing.Point(83, 21);
            loopEndEnableRadioButton.Text = EnableName;

            loopEndRadioGroupBox.Controls.Add(loopEndDisableRadioButton);
            loopEndRadioGroupBox.Controls.Add(loopEndEnableRadioButton);

            // Starts locked, which matches LoopEndRule with edge-loop at its starting index 0.
            loopEndDisableRadioButton.Enabled = false;
            loopEndEnableRadioButton.Enabled = false;
            #endregion

            // Moved to x 831, just right of the third column, which starts at x 673 and is 152
            // wide.
            outputCurrentRadioGroupBox.Location = new System.Drawing.Point(831, 53);
            outputCurrentComboBox.Location = new System.Drawing.Point(12, 18);

            connectedTypeRadioGroupBox.Location = new System.Drawing.Point(831, 107);
            connectedTypeRadioGroupBox.Size = new Size(122, 106);
            // Cleared last so that it stays true while every initial SelectedIndex above is set.
            onLoading = false;
        }

        /// <summary>
        /// Fills the display area with the system control colour, then lets the base draw. This is
        /// the only background painting because OnPaintBackground does nothing.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.Control, this.DisplayRectangle);
            base.OnPaint(e);
        }

        /// <summary>
        /// Left empty so the default background erase is skipped; OnPaint covers the area instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

    }
}
