/*
 * A modal Windows Forms dialog that edits the parameters of one signal kind, fixed when it is
 * constructed. The constructor builds only the controls and layout for that kind. When the caller
 * assigns Values, the dictionary's entries are copied into those controls. On OK, the dialog
 * validates the inputs and writes the results back into the same dictionary object. Shift and
 * Offset results are snapped to TimeBase and clamped, and Flashing also checks SelectedRange.
 * Values must be set after construction, and SelectedRange must be set before OK for Flashing.
 */
namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using Quaneno.Signal;

    public class SignalDialog : Form
    {
        /// <summary>
        /// Caption of the first input row in every layout. IdentifyValues builds error text from
        /// it, and OnPaint starts each separator line at its X position.
        /// </summary>
        private Label label1;
        private Label label2;
        /// <summary>
        /// Unit text beside the frequency box (Flashing) or beside the initial level box
        /// (Ascend/Descend). The MaxFrequncy setter rewrites its text whenever it exists.
        /// </summary>
        private Label label3;
        /// <summary>
        /// Unit label of the second row in Flashing and Ascend/Descend. Its right edge sets the
        /// cancel button's first position and the end of the painted separator.
        /// </summary>
        private Label label4;
        private Label label5;
        private Label label6;
        /// <summary>
        /// "Final Level :" caption, created only for Flashing. IdentifyValues trims the colon from
        /// its text for the numericUpDown5 error message.
        /// </summary>
        private Label label7;
        private Label label8;
        /// <summary>
        /// Level input for LevelControl, or initial level input for Ascend/Descend. It stays null
        /// for other kinds, and IdentifyValues skips it when null.
        /// </summary>
        private NumericUpDown numericUpDown1;
        /// <summary>
        /// Final level input for Ascend/Descend, or duty cycle input for Flashing, with a range of
        /// 0 to 100 in both.
        /// </summary>
        private NumericUpDown numericUpDown2;
        /// <summary>
        /// Initial level input for Flashing only. It starts at 100.
        /// </summary>
        private NumericUpDown numericUpDown3;
        /// <summary>
        /// Shift (ms) or Offset (%) input. It is the only control whose Increment follows TimeBase,
        /// and it is created only for those two kinds.
        /// </summary>
        private NumericUpDown numericUpDown4;
        /// <summary>
        /// Final level input for Flashing only. It starts at 100.
        /// </summary>
        private NumericUpDown numericUpDown5;
        private Button okButton;
        private Button cancelButton;
        /// <summary>
        /// Created only for Flashing. Its Checked state is stored under DialogProperties.Invert.
        /// </summary>
        private CheckBox invertCheckBox;
        /// <summary>
        /// Frequency entry for Flashing. Its text is stored as a string, not a number. DoKeyPress
        /// filters keystrokes, but pasted text is only caught later by IdentifyValues.
        /// </summary>
        private TextBox frequenceTextBox;
        /// <summary>
        /// Fixed at construction. It selects the layout, the validation branch, the keys written on
        /// OK and the separator drawn in OnPaint.
        /// </summary>
        private readonly Signals signal;
        /// <summary>
        /// Blue pen kept for the form's lifetime and reused by every OnPaint call.
        /// </summary>
        private readonly Pen separationColor;
        /// <summary>
        /// The caller's dictionary itself, not a copy. DoOkClick writes results into it, so the
        /// caller sees them through its own reference as well as through Values.
        /// </summary>
        private Dictionary<DialogProperties, object> values;
        /// <summary>
        /// Start and End of this range are read only when OK is pressed for Flashing, so it must be
        /// assigned before then for that kind.
        /// </summary>
        public Range SelectedRange { get; set; } = null;
        /// <summary>
        /// Grid step used by GetAlignmentValue and CanDrawFlashingCurve. The default of 1 snaps
        /// Shift/Offset results to whole numbers.
        /// </summary>
        private double timeBase = 1;
        private double minFrequncy = 1;
        /// <summary>
        /// double.MaxValue means no upper bound. DoOkClick rejects a Flashing frequency above this
        /// value.
        /// </summary>
        private double maxFrequncy = double.MaxValue;

        public double TimeBase
        {
            get
            {
                return this.timeBase;
            }

            set
            {
                timeBase = value;
                // Controls already exist by the time a caller can set this. A null numericUpDown4
                // means the dialog is neither Shift nor Offset, so only the stored step changes.
                if (this.numericUpDown4 != null)
                    this.numericUpDown4.Increment = (decimal)this.timeBase;
            }
        }

        public double MinFrequncy
        {
            get
            {
                return this.minFrequncy;
            }

            set
            {
                // Any value of 1 or less is stored as 1, so 0.5 and -3 both give 1.
                if (value <= 1)
                    this.minFrequncy = 1;
                else
                    this.minFrequncy = value;
            }
        }

        public double MaxFrequncy
        {
            get
            {
                return this.maxFrequncy;
            }

            set
            {
                this.maxFrequncy = value;
                
                // label3 exists for Flashing and for Ascend/Descend, so the unit text is replaced
                // in either layout. For example, a value of 50 gives "Hz  (1 ~ 50)".
                if (this.label3 != null)
                {
                    if (this.maxFrequncy != double.MaxValue)
                        this.label3.Text = "Hz  (1 ~ " + this.maxFrequncy.ToString() + ")";
                    else
                        this.label3.Text = "Hz  (> 0.0)";
                }
            }
        }

        public Dictionary<DialogProperties, object> Values
        {
            get
            {
                return this.values;
            }

            set
            {
                // Stores the reference before loading controls, because InitialValue reads
                // this.values.
                this.values = value;
                // The dictionary must be non-null here, because InitialValue calls ContainsKey on
                // it. Keys present override the control defaults, and missing keys leave the
                // defaults in place.
                this.InitialValue(this.signal);
            }
        }

        public SignalDialog(Signals signal)
        {
            this.separationColor = new Pen(Color.Blue);
            this.Font = new Font("Arial", 9, FontStyle.Regular);
            this.signal = signal;
            this.InitialComponent(signal);
        }

        private void InitialValue(Signals signals)
        {
            // The switch reads the signal field, not the signals argument.
            switch (this.signal)
            {
                case Signals.Ascend:
                case Signals.Descend:
                    // Going through ToString and decimal.Parse accepts an int, double, decimal or
                    // numeric string. A parsed value outside the control's Minimum..Maximum makes
                    // the Value assignment throw ArgumentOutOfRangeException.
                    if (this.values.ContainsKey(DialogProperties.InitialLevel))
                        this.numericUpDown1.Value = decimal.Parse(this.values[DialogProperties.InitialLevel].ToString());

                    if (this.values.ContainsKey(DialogProperties.FinalLevel))
                        this.numericUpDown2.Value = decimal.Parse(this.values[DialogProperties.FinalLevel].ToString());

                    // Pre-selects the whole number so the first keystroke replaces it. The length
                    // comes from Value's default text, for example 3 for 100.
                    this.numericUpDown1.Select(0, this.numericUpDown1.Value.ToString().Length);
                    break;

                case Signals.LevelControl:
                    if (this.values.ContainsKey(DialogProperties.Level))
                        this.numericUpDown1.Value = decimal.Parse(this.values[DialogProperties.Level].ToString());

                    this.numericUpDown1.Select(0, this.numericUpDown1.Value.ToString().Length);
                    break;

                case Signals.Flashing:
                    if (this.values.ContainsKey(DialogProperties.Frequency))
                        this.frequenceTextBox.Text = this.values[DialogProperties.Frequency].ToString();

                    if (this.values.ContainsKey(DialogProperties.DutyCycle))
                        this.numericUpDown2.Value = decimal.Parse(this.values[DialogProperties.DutyCycle].ToString());

                    if (this.values.ContainsKey(DialogProperties.InitialLevel))
                        this.numericUpDown3.Value = decimal.Parse(this.values[DialogProperties.InitialLevel].ToString());

                    if (this.values.ContainsKey(DialogProperties.FinalLevel))
                        this.numericUpDown5.Value = decimal.Parse(this.values[DialogProperties.FinalLevel].ToString());

                    if (this.values.ContainsKey(DialogProperties.Invert))
                        this.invertCheckBox.Checked = bool.Parse(this.values[DialogProperties.Invert].ToString());

                    this.frequenceTextBox.SelectAll();
                    break;

                case Signals.Shift:
                    if (this.values.ContainsKey(DialogProperties.Shift))
                        this.numericUpDown4.Value = decimal.Parse(this.values[DialogProperties.Shift].ToString());

                    // Applied after Value, so it only changes how the stored value is displayed
                    // and rounded in the box.
                    if (this.values.ContainsKey(DialogProperties.ShiftDecimalPlaces))
                        this.numericUpDown4.DecimalPlaces = int.Parse(this.values[DialogProperties.ShiftDecimalPlaces].ToString());

                    // Shift sets no initial selection here. DoNumericUpDown4GotFocus selects the
                    // text when the box takes focus.
                    break;

                case Signals.Offset:
                    if (this.values.ContainsKey(DialogProperties.Offset))
                        this.numericUpDown4.Value = decimal.Parse(this.values[DialogProperties.Offset].ToString());
                    break;
            }
        }

        private void InitialComponent(Signals signals)
        {
            // Layout is suspended while controls are added with absolute positions, and resumed at
            // the end.
            this.SuspendLayout();

            // A signal value not listed creates no controls, leaving okButton and cancelButton
            // null.
            switch (signals)
            {
                case Signals.Ascend:
                case Signals.Descend:
                    this.InitialLinear();
                    break;

                case Signals.LevelControl:
                    this.InitialLevel();
                    break;

                case Signals.Flashing:
                    this.InitialFlashingAdvanced();
                    break;

                case Signals.Shift:
                    this.InitialShift();
                    break;

                case Signals.Offset:
                    this.InitialOffset();
                    break;
            }

            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // Enter triggers okButton (and so DoOkClick), and Escape triggers cancelButton.
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ShowInTaskbar = false;
            // This second assignment is the one that takes effect, so the dialog opens centered on
            // its owner.
            this.StartPosition = FormStartPosition.CenterParent;

            // Every kind except LevelControl uses the enum name as the window title.
            if (this.signal != Signals.LevelControl)
                this.Text = signals.ToString();
            else
                this.Text = "Level Control";

            // Passing false skips an immediate layout pass. Positions were already set explicitly.
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds the Shift row: a caption, a ±1000 ms box with two decimals, and right-aligned
        /// OK/Cancel buttons.
        /// </summary>
        private void InitialShift()
        {
            this.label1 = new Label();
            this.label1.AutoSize = true;
            this.label1.Text = "Shift :";
            this.Controls.Add(this.label1);

            this.label2 = new Label();
            this.label2.AutoSize = true;
            this.label2.Text = "ms  (-1000 ~ 1000)";
            this.Controls.Add(this.label2);

            this.numericUpDown4 = new NumericUpDown();
            this.numericUpDown4.TabIndex = 0;
            this.numericUpDown4.DecimalPlaces = 2;
            this.numericUpDown4.Maximum = 1000;
            this.numericUpDown4.Minimum = -1000;
            this.numericUpDown4.Value = 0m;
            // Initial step only. Setting TimeBase replaces it, and the same step drives snapping
            // in GetAlignmentValue.
            this.numericUpDown4.Increment = 0.078125m;
            this.numericUpDown4.GotFocus += (new EventHandler(this.DoNumericUpDown4GotFocus));
            this.Controls.Add(this.numericUpDown4);

            this.okButton = new Button();
            this.okButton.Text = "OK";
            this.okButton.TabIndex = 1;
            this.okButton.Click += new EventHandler(this.DoOkClick);
            // A Button with a DialogResult sets the form's DialogResult before its Click handlers
            // run. DoOkClick resets it to None so a failed check keeps the dialog open.
            this.okButton.DialogResult = DialogResult.OK;
            this.Controls.Add(this.okButton);

            this.cancelButton = new Button();
            this.cancelButton.Text = "Cancel";
            this.cancelButton.TabIndex = 2;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.Controls.Add(this.cancelButton);

            // Each control is placed immediately right of the previous one. The box sits 2 px
            // higher than the caption so their text baselines roughly line up.
            this.label1.Location = new Point(10, 12);
            
            this.numericUpDown4.Size = new Size(52, this.numericUpDown4.Height);
            this.numericUpDown4.Location = new Point(label1.Location.X + label1.Width, label1.Location.Y - 2);

            this.label2.Location = new Point(numericUpDown4.Location.X + numericUpDown4.Width, numericUpDown4.Location.Y + 2);

            this.Size = new Size(234, 112);
            this.okButton.Size = new Size(70, 24);
            this.cancelButton.Size = this.okButton.Size;
            // Cancel sits 20 px inside the right edge and 21 px below the box. With Width 234 and
            // a 70 px button, X = 234 - 20 - 70 = 144.
            this.cancelButton.Location = new Point(this.Width - 20 - cancelButton.Width, numericUpDown4.Location.Y + numericUpDown4.Height + 21);
            // OK sits 10 px left of Cancel on the same row. For example, 144 - 10 - 70 = 64.
            this.okButton.Location = new Point(this.cancelButton.Location.X - 10 - this.okButton.Width, this.cancelButton.Location.Y);
        }

        /// <summary>
        /// Builds the Offset row: a caption, an integer box from -100 to 100 percent, and
        /// right-aligned buttons. It uses the same scheme as InitialShift with a narrower form.
        /// </summary>
        private void InitialOffset()
        {
            this.label1 = new Label();
            this.label1.AutoSize = true;
            this.label1.Text = "Offset :";
            this.Controls.Add(this.label1);

            this.label2 = new Label();
            this.label2.AutoSize = true;
            this.label2.Text = "%  (-100 ~ 100)";
            this.Controls.Add(this.label2);

            this.numericUpDown4 = new NumericUpDown();
            this.numericUpDown4.TabIndex = 0;
            this.numericUpDown4.DecimalPlaces = 0;
            this.numericUpDown4.Maximum = 100;
            this.numericUpDown4.Minimum = -100;
            this.numericUpDown4.Value = 0m;
            // Initial step of 1. A later TimeBase assignment replaces it.
            this.numericUpDown4.Increment = 1;
            this.numericUpDown4.GotFocus += (new EventHandler(this.DoNumericUpDown4GotFocus));
            this.Controls.Add(this.numericUpDown4);

            this.okButton = new Button();
            this.okButton.Text = "OK";
            this.okButton.TabIndex = 1;
            this.okButton.Click += new EventHandler(this.DoOkClick);
            this.okButton.DialogResult = DialogResult.OK;
            this.Controls.Add(this.okButton);

            this.cancelButton = new Button();
            this.cancelButton.Text = "Cancel";
            this.cancelButton.TabIndex = 2;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.Controls.Add(this.cancelButton);

            this.label1.Location = new Point(10, 12);

            this.numericUpDown4.Size = new Size(52, this.numericUpDown4.Height);
            this.numericUpDown4.Location = new Point(label1.Location.X + label1.Width, label1.Location.Y - 2);

            this.label2.Location = new Point(numericUpDown4.Location.X + numericUpDown4.Width, numericUpDown4.Location.Y + 2);

            this.Size = new Size(220, 112);
            this.okButton.Size = new Size(70, 24);
            this.cancelButton.Size = this.okButton.Size;
            // With Width 220, Cancel lands at X = 220 - 20 - 70 = 130, and OK at 130 - 10 - 70 =
            // 50.
            this.cancelButton.Location = new Point(this.Width - 20 - cancelButton.Width, numericUpDown4.Location.Y + numericUpDown4.Height + 20);
            this.okButton.Location = new Point(this.cancelButton.Location.X - 10 - this.okButton.Width, this.cancelButton.Location.Y);
        }

        private void InitialFlashing()
        {
            Point point = new Point(10, 15);
            this.label1 = new Label();
            this.label1.AutoSize = true;
            this.label1.Text = "Frequency:";
            this.label1.Location = point;
            this.Controls.Add(this.label1);

            this.frequenceTextBox = new TextBox();
            this.frequenceTextBox.Size = new Size(80, this.frequenceTextBox.Height);
            this.frequenceTextBox.Location = new Point(label1.Location.X + label1.Width + 3, point.Y - 4);
            this.frequenceTextBox.TabIndex = 0;
            this.frequenceTextBox.KeyPress += new KeyPressEventHandler(this.DoKeyPress);
            this.Controls.Add(this.frequenceTextBox);
            
            this.label3 = new Label();
            this.label3.AutoSize = true;
            this.label3.Text = "(Hz) (>0.0)";
            this.label3.Location = new Point(frequenceTextBox.Location.X + frequenceTextBox.Width + 3, point.Y);
            this.Controls.Add(this.label3);

            point.Y += label1.Height + 20;
            this.label2 = new Label();
            this.label2.AutoSize = true;
            this.label2.Text = "Duty Cycle:";
            this.label2.Location = point;
            this.Controls.Add(this.label2);

            this.numericUpDown2 = new NumericUpDown();
            this.numericUpDown2.Maximum = 100;
            this.numericUpDown2.Minimum = 0;
            this.numericUpDown2.Size = new Size(80, this.numericUpDown2.Height);
            this.numericUpDown2.Location = new Point(label2.Location.X + label2.Width + 3, point.Y - 4);
            this.numericUpDown2.TabIndex = 1;
            this.numericUpDown2.GotFocus += (new EventHandler(this.DoNumericUpDown2GotFocus));
            this.frequenceTextBox.Location = new Point(numericUpDown2.Location.X, frequenceTextBox.Location.Y);
            this.label3.Location = new Point(frequenceTextBox.Location.X + frequenceTextBox.Width + 3, label3.Location.Y);
            this.Controls.Add(this.numericUpDown2);
            
            this.label4 = new Label();
            this.label4.Text = "(%) (0 ~ 100)";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(numericUpDown2.Location.X + numericUpDown2.Width + 3, point.Y);
            this.Controls.Add(this.label4);

            point.Y += label2.Height + 20;
            this.label5 = new Label();
            this.label5.AutoSize = true;
            this.label5.Text = "Level:";
            this.label5.Location = new Point(label2.Location.X, (int)point.Y);
            this.Controls.Add(this.label5);

            this.numericUpDown3 = new NumericUpDown
            {
                Maximum = 100,
                Minimum = 0,
                Value = 100,
                Size = new Size(80, this.numericUpDown2.Height),
                Location = new Point(numericUpDown2.Location.X, (int)(point.Y) - 4),
                TabIndex = 2
            };
            this.numericUpDown3.GotFocus += (new EventHandler(this.DoNumericUpDown3GotFocus));
            this.Controls.Add(this.numericUpDown3);

            this.label6 = new Label
            {
                AutoSize = true,
                Text = "(%) (0 ~ 100)",
                Location = new Point(label4.Location.X, (int)point.Y)
            };
            this.Controls.Add(this.label6);

            point.Y += label6.Height + 12;
            this.invertCheckBox = new CheckBox
            {
                AutoSize = true,
                Text = "Invert",
                Location = new Point(numericUpDown2.Location.X, (int)point.Y),
                TabIndex = 3
            };
            this.Controls.Add(this.invertCheckBox);

            point.Y += invertCheckBox.Height + 4;
            this.cancelButton = new Button
            {
                Size = new Size(70, 24)
            };
            cancelButton.Location = new Point(label4.Location.X + label4.Width - cancelButton.Width - 3, (int)point.Y);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.TabIndex = 5;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.Controls.Add(this.cancelButton);

            this.okButton = new Button
            {
                Size = new Size(70, 24)
            };
            okButton.Location = new Point(cancelButton.Location.X - 3 - okButton.Width, (int)point.Y);
            this.okButton.Text = "OK";
            this.okButton.TabIndex = 4;
            this.okButton.Click += new EventHandler(this.DoOkClick);
            this.Controls.Add(this.okButton);

            this.Size = new Size(cancelButton.Location.X + cancelButton.Width + 15, cancelButton.Location.Y + cancelButton.Height + 38);

            okButton.Location = new Point((this.Width - cancelButton.Width - okButton.Width) / 3, okButton.Location.Y);
            cancelButton.Location = new Point(okButton.Location.X + okButton.Width + (this.Width - cancelButton.Width - okButton.Width) / 3, okButton.Location.Y);
        }

        /// <summary>
        /// Builds the Flashing layout as five rows: frequency text box, duty cycle, initial level,
        /// final level and Invert, followed by the buttons. All inputs share numericUpDown2's X so
        /// they form one column.
        /// </summary>
        private void InitialFlashingAdvanced()
        {
            Point point = new Point(10, 15);
            this.label1 = new Label
            {
                AutoSize = true,
                Text = "Frequency :",
                Location = point
            };
            this.Controls.Add(this.label1);

            this.frequenceTextBox = new TextBox();
            this.frequenceTextBox.Size = new Size(80, this.frequenceTextBox.Height);
            // Provisional position after the "Frequency :" caption. It is moved once
            // numericUpDown2's column is known.
            this.frequenceTextBox.Location = new Point(label1.Location.X + label1.Width + 3, point.Y - 3);
            this.frequenceTextBox.TabIndex = 0;
            this.frequenceTextBox.KeyPress += new KeyPressEventHandler(this.DoKeyPress);
            this.Controls.Add(this.frequenceTextBox);

            this.label3 = new Label
            {
                AutoSize = true,
                Text = "Hz  (>0.0)",
                Location = new Point(frequenceTextBox.Location.X + frequenceTextBox.Width, point.Y)
            };
            this.Controls.Add(this.label3);

            point.Y += label1.Height + 20;
            this.label2 = new Label();
            this.label2.AutoSize = true;
            this.label2.Text = "Duty Cycle :";
            this.label2.Location = point;
            this.Controls.Add(this.label2);

            this.numericUpDown2 = new NumericUpDown();
            this.numericUpDown2.Maximum = 100;
            this.numericUpDown2.Minimum = 0;
            this.numericUpDown2.Size = new Size(80, this.numericUpDown2.Height);
            // The "Duty Cycle :" caption fixes the input column. Every later input and the
            // frequency box are aligned to this X.
            this.numericUpDown2.Location = new Point(label2.Location.X + label2.Width + 5, point.Y - 3);
            this.numericUpDown2.TabIndex = 1;
            this.numericUpDown2.GotFocus += (new EventHandler(this.DoNumericUpDown2GotFocus));
            // Moves the frequency box into the column, then shifts its unit label to follow it.
            this.frequenceTextBox.Location = new Point(numericUpDown2.Location.X, frequenceTextBox.Location.Y);
            this.label3.Location = new Point(frequenceTextBox.Location.X + frequenceTextBox.Width, label3.Location.Y);
            this.Controls.Add(this.numericUpDown2);

            this.label4 = new Label();
            this.label4.Text = "%  (0 ~ 100)";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(numericUpDown2.Location.X + numericUpDown2.Width, point.Y);
            this.Controls.Add(this.label4);

            point.Y += label2.Height + 20;
            this.label5 = new Label();
            this.label5.AutoSize = true;
            this.label5.Text = "Initial Level :";
            this.label5.Location = new Point(label2.Location.X, point.Y);
            this.Controls.Add(this.label5);

            this.numericUpDown3 = new NumericUpDown();
            this.numericUpDown3.Maximum = 100;
            this.numericUpDown3.Minimum = 0;
            // Initial level defaults to 100 when Values has no InitialLevel key.
            this.numericUpDown3.Value = 100;
            this.numericUpDown3.Size = new Size(80, this.numericUpDown2.Height);
            this.numericUpDown3.Location = new Point(numericUpDown2.Location.X, point.Y - 3);
            this.numericUpDown3.TabIndex = 2;
            this.numericUpDown3.GotFocus += (new EventHandler(this.DoNumericUpDown3GotFocus));
            this.Controls.Add(this.numericUpDown3);

            this.label6 = new Label();
            this.label6.AutoSize = true;
            this.label6.Text = "%  (0 ~ 100)";
            this.label6.Location = new Point(label4.Location.X, (int)point.Y);
            this.Controls.Add(this.label6);

            point.Y += label5.Height + 20;
            this.label7 = new Label();
            this.label7.AutoSize = true;
            this.label7.Text = "Final Level :";
            this.label7.Location = new Point(label5.Location.X, point.Y);
            this.Controls.Add(this.label7);

            this.numericUpDown5 = new NumericUpDown();
            this.numericUpDown5.Maximum = 100;
            this.numericUpDown5.Minimum = 0;
            // Final level defaults to 100 when Values has no FinalLevel key.
            this.numericUpDown5.Value = 100;
            this.numericUpDown5.Size = new Size(80, this.numericUpDown2.Height);
            this.numericUpDown5.Location = new Point(numericUpDown2.Location.X, point.Y - 3);
            this.numericUpDown5.TabIndex = 2;
            this.numericUpDown5.GotFocus += (new EventHandler(this.DoNumericUpDown5GotFocus));
            this.Controls.Add(this.numericUpDown5);

            this.label8 = new Label();
            this.label8.AutoSize = true;
            this.label8.Text = "%  (0 ~ 100)";
            this.label8.Location = new Point(label4.Location.X, (int)point.Y);
            this.Controls.Add(this.label8);

            point.Y += label8.Height + 12;
            this.invertCheckBox = new CheckBox();
            this.invertCheckBox.AutoSize = true;
            // MiddleRight puts the box after the "Invert" text. Placing it 41 px left of the input
            // column brings the box near that column.
            this.invertCheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.invertCheckBox.Text = "Invert";
            this.invertCheckBox.Location = new Point(numericUpDown2.Location.X - 41, point.Y);
            this.invertCheckBox.TabIndex = 3;
            this.Controls.Add(this.invertCheckBox);

            point.Y += invertCheckBox.Height + 16;
            this.cancelButton = new Button();
            this.cancelButton.Size = new Size(70, 24);
            // Provisional position taken from label4's right edge. It is used only to size the
            // form, then replaced below.
            this.cancelButton.Location = new Point(label4.Location.X + label4.Width - cancelButton.Width - 3, (int)point.Y - 4);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.TabIndex = 5;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.Controls.Add(this.cancelButton);

            this.okButton = new Button();
            this.okButton.Size = new Size(70, 24);
            this.okButton.Location = new Point(this.cancelButton.Location.X - 3 - okButton.Width, cancelButton.Location.Y);
            this.okButton.Text = "OK";
            this.okButton.TabIndex = 4;
            this.okButton.Click += new EventHandler(this.DoOkClick);
            this.Controls.Add(this.okButton);

            // The form size comes from the provisional Cancel position, with 25 px extra width and
            // 34 px extra height.
            this.Size = new Size(cancelButton.Location.X + cancelButton.Width + 25, cancelButton.Location.Y + cancelButton.Height + 34);
            // The final positions put Cancel 20 px inside the right edge, and OK 10 px to its left
            // on the same row.
            cancelButton.Location = new Point(this.Width - 20 - cancelButton.Width, cancelButton.Location.Y);
            okButton.Location = new Point(this.cancelButton.Location.X - 10 - okButton.Width, cancelButton.Location.Y);
        }

        /// <summary>
        /// Builds the single-row LevelControl layout: a caption, a 0–100 box and a unit label, with
        /// buttons underneath.
        /// </summary>
        private void InitialLevel()
        {
            Point point = new Point(10, 15);

            this.label1 = new Label
            {
                AutoSize = true,
                Text = "Level :",
                Location = point
            };
            this.Controls.Add(this.label1);
            
            this.numericUpDown1 = new NumericUpDown();
            this.numericUpDown1.Maximum = 100;
            this.numericUpDown1.Minimum = 0;
            this.numericUpDown1.Size = new Size(52, this.numericUpDown1.Height);
            this.numericUpDown1.Location = new Point(label1.Location.X + label1.Width, point.Y - 4);
            this.numericUpDown1.TabIndex = 0;
            this.numericUpDown1.GotFocus += (new EventHandler(this.DoNumericUpDown1GotFocus));
            this.Controls.Add(this.numericUpDown1);
            
            this.label2 = new Label();
            this.label2.AutoSize = true;
            this.label2.Text = "%  (0 ~ 100)";
            this.Controls.Add(this.label2);
            // Placed after being added, right of the box and 2 px lower than its top.
            this.label2.Location = new Point(numericUpDown1.Location.X + numericUpDown1.Width, numericUpDown1.Location.Y + 2);

            point.Y += label1.Height + 22;
            this.cancelButton = new Button();
            this.cancelButton.Size = new Size(70, 24);
            // Provisional position right-aligned under the box. It is replaced once the fixed form
            // size is applied.
            this.cancelButton.Location = new Point(numericUpDown1.Location.X + numericUpDown1.Width - cancelButton.Width, point.Y);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.TabIndex = 2;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.Controls.Add(this.cancelButton);

            this.okButton = new Button();
            this.okButton.Size = new Size(70, 24);
            this.okButton.Location = new Point(this.cancelButton.Location.X - 6 - this.okButton.Width, this.cancelButton.Location.Y);
            this.okButton.Text = "OK";
            this.okButton.TabIndex = 1;
            this.okButton.Click += new EventHandler(this.DoOkClick);
            this.Controls.Add(this.okButton);

            this.Size = new Size(198, 112);
            // With the fixed width of 198, Cancel lands at 198 - 18 - 70 = 110, and OK at 110 - 10
            // - 70 = 30.
            cancelButton.Location = new Point(this.Width - 18 - cancelButton.Width, cancelButton.Location.Y);
            okButton.Location = new Point(this.cancelButton.Location.X - 10 - this.okButton.Width, this.cancelButton.Location.Y);
        }

        /// <summary>
        /// Builds the Ascend/Descend layout: initial and final level boxes (0–100) in one column,
        /// with buttons below. IdentifyValues enforces their relative order.
        /// </summary>
        private void InitialLinear()
        {
            Point point = new Point(10, 15);

            this.label1 = new Label
            {
                AutoSize = true,
                Text = "Initial Level :",
                Location = point
            };
            this.Controls.Add(this.label1);

            this.numericUpDown1 = new NumericUpDown
            {
                Maximum = 100,
                Minimum = 0
            };
            this.numericUpDown1.Size = new Size(80, this.numericUpDown1.Height);
            this.numericUpDown1.Location = new Point(label1.Location.X + label1.Width, point.Y - 2);
            this.numericUpDown1.TabIndex = 0;
            this.numericUpDown1.GotFocus += (new EventHandler(this.DoNumericUpDown1GotFocus));
            this.Controls.Add(this.numericUpDown1);

            this.label3 = new Label
            {
                AutoSize = true,
                Text = "%  (0 ~ 100)",
                Location = new Point(numericUpDown1.Location.X + numericUpDown1.Width, (int)point.Y)
            };
            this.Controls.Add(this.label3);

            point.Y += label1.Height + 20;
            this.label2 = new Label
            {
                AutoSize = true,
                Text = "Final Level :",
                Location = point
            };
            this.Controls.Add(this.label2);

            this.numericUpDown2 = new NumericUpDown
            {
                Maximum = 100,
                Minimum = 0
            };
            this.numericUpDown2.Size = new Size(80, this.numericUpDown2.Height);
            // Aligned to numericUpDown1's X so both inputs share a column, whichever caption is
            // wider.
            this.numericUpDown2.Location = new Point(numericUpDown1.Location.X, (int)point.Y - 2);
            this.numericUpDown2.TabIndex = 1;
            this.numericUpDown2.GotFocus += (new EventHandler(this.DoNumericUpDown2GotFocus));
            this.Controls.Add(this.numericUpDown2);

            this.label4 = new Label
            {
                Text = "%  (0 ~ 100)",
                AutoSize = true,
                Location = new Point(numericUpDown2.Location.X + numericUpDown2.Width, (int)point.Y)
            };
            this.Controls.Add(this.label4);

            point.Y += label4.Height + 22;
            this.cancelButton = new Button
            {
                Size = new Size(70, 24)
            };
            // Provisional position taken from label4's right edge and 4 px below the last row. It
            // is used to size the form.
            cancelButton.Location = new Point(label4.Location.X + label4.Width - cancelButton.Width - 3, (int)point.Y + 4);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.TabIndex = 3;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.Controls.Add(this.cancelButton);

            this.okButton = new Button
            {
                Size = new Size(70, 24)
            };
            okButton.Location = new Point(cancelButton.Location.X - 3 - okButton.Width, cancelButton.Location.Y);
            this.okButton.Text = "OK";
            this.okButton.TabIndex = 2;
            this.okButton.Click += new EventHandler(this.DoOkClick);
            this.Controls.Add(this.okButton);

            // The form is 15 px wider than the provisional Cancel's right edge, and 38 px taller
            // than its bottom.
            this.Size = new Size(cancelButton.Location.X + cancelButton.Width + 15, cancelButton.Location.Y + cancelButton.Height + 38);
            // The final Cancel position is 16 px inside the right edge, with OK 10 px to its left.
            cancelButton.Location = new Point(this.Width - 16 - cancelButton.Width, cancelButton.Location.Y);
            okButton.Location = new Point(cancelButton.Location.X - 10 - okButton.Width, cancelButton.Location.Y);
        }

        /// <summary>
        /// Checks each control that exists for this signal kind, in a fixed order, then applies
        /// kind-specific rules. It stops at the first failure, shows a message and returns false.
        /// For Shift and Offset it also writes the snapped, clamped value into values.
        /// </summary>
        private bool IdentifyValues()
        {
            int num;

            if (this.numericUpDown1 != null)
            {
                // Reads Text rather than Value so text typed but not yet committed is checked. An
                // empty string, a decimal such as "12.5", non-digits, or anything outside 0..100
                // all fail.
                if ((string.IsNullOrEmpty(this.numericUpDown1.Text.ToString())
                    || (!int.TryParse(this.numericUpDown1.Text, out num)))
                    || (int.Parse(this.numericUpDown1.Text) < 0)
                    || (int.Parse(this.numericUpDown1.Text) > 100))
                {
                    string str = this.label1.Text.Trim(new char[] { ':' });

                    if (signal == Signals.LevelControl)
                        str = "Level";

                    // The message quotes the control's Maximum, which is 100 for every level box.
                    MessageBox.Show(this, 
                        string.Format("Input value is out of the valid range 0 ~ {0}", this.numericUpDown1.Maximum),
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }

            if (this.numericUpDown2 != null)
            {
                if ((string.IsNullOrEmpty(this.numericUpDown2.Text.ToString())
                    || (!int.TryParse(this.numericUpDown2.Text, out num)))
                    || (int.Parse(this.numericUpDown2.Text) < 0)
                    || (int.Parse(this.numericUpDown2.Text) > 100))
                {
                    MessageBox.Show(this, 
                        string.Format("Input value is out of the valid range 0 ~ {0}", this.numericUpDown2.Maximum),
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }

            if (this.numericUpDown3 != null)
            {
                if ((string.IsNullOrEmpty(this.numericUpDown3.Text.ToString())
                    || (!int.TryParse(this.numericUpDown3.Text, out num)))
                    || (int.Parse(this.numericUpDown3.Text) < 0)
                    || (int.Parse(this.numericUpDown3.Text) > 100))
                {
                    MessageBox.Show(this, 
                        string.Format("Input value is out of the valid range 0 ~ {0}", this.numericUpDown3.Maximum),
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }

            if (this.numericUpDown5 != null)
            {
                if ((string.IsNullOrEmpty(this.numericUpDown5.Text.ToString())
                    || (!int.TryParse(this.numericUpDown5.Text, out num)))
                    || (int.Parse(this.numericUpDown5.Text) < 0)
                    || (int.Parse(this.numericUpDown5.Text) > 100))
                {
                    // Unlike the other boxes, this failure names the field, using label7's text
                    // with the colon trimmed.
                    MessageBox.Show(this, "Invalid " + label7.Text.Trim(new char[] { ':' }) + ".", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }

            if (this.frequenceTextBox != null)
            {
                float n;
                // Only requires a positive number here. DoOkClick later enforces the
                // 1..MaxFrequncy range.
                if ((string.IsNullOrEmpty(this.frequenceTextBox.Text.ToString()))
                    || (!float.TryParse(this.frequenceTextBox.Text, out n))
                    || (float.Parse(this.frequenceTextBox.Text) <= 0f))
                {
                    MessageBox.Show(this, this.label1.Text.Trim(new char[] { ':' }) + " is not set!", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }

            // Both int.Parse calls are reached only after numericUpDown1 and numericUpDown2 passed
            // the checks above. Equal levels pass, so Ascend 40→40 is accepted.
            if (this.signal == Signals.Ascend)
            {
                if (int.Parse(this.numericUpDown1.Text.ToString()) > int.Parse(this.numericUpDown2.Text.ToString()))
                {
                    MessageBox.Show(this, "Initial level must be smaller than final level!", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }
            else if (this.signal == Signals.Descend)
            {
                // The mirror rule: Descend 60→70 fails, while 70→60 and 50→50 pass.
                if (int.Parse(this.numericUpDown1.Text.ToString()) < int.Parse(this.numericUpDown2.Text.ToString()))
                {
                    MessageBox.Show(this, "Final level must be smaller than initial level!", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }
            else if (this.signal == Signals.Offset)
            {
                // numericUpDown4 is not range-checked earlier. Its text is instead snapped to
                // TimeBase and clamped into ±100, so out-of-range text is corrected rather than
                // rejected.
                double result;
                if (double.TryParse(this.numericUpDown4.Text, out result))
                {
                    result = GetAlignmentValue(result);
                    double maximum = System.Convert.ToDouble(this.numericUpDown4.Maximum);
                    double minimum = System.Convert.ToDouble(this.numericUpDown4.Minimum);
                    if (result > maximum)
                    {
                        result = maximum;
                    }
                    else if (result < minimum)
                    {
                        result = minimum;
                    }
                    // Stored as a double, overwriting any earlier Offset entry. DoOkClick
                    // recomputes and stores the same value.
                    this.values[DialogProperties.Offset] = result;
                }
                else
                {
                    MessageBox.Show("Invalid Value.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }
            else if (this.signal == Signals.Shift)
            {
                double value = 0;
                // For example, with TimeBase 1 the text "1000.6" snaps up to 1001, because the
                // remainder 0.6 is at least 0.5. That result is then clamped to the Maximum of
                // 1000.
                if (double.TryParse(this.numericUpDown4.Text, out value))
                {
                    value = GetAlignmentValue(value);

                    if (value > (double) this.numericUpDown4.Maximum)
                        value = (double) this.numericUpDown4.Maximum;
                    else if (value < (double) this.numericUpDown4.Minimum)
                        value = (double) this.numericUpDown4.Minimum;

                    this.values[DialogProperties.Shift] = value;
                }
                else
                {
                    MessageBox.Show("Invalid Value.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rounds to the nearest multiple of timeBase, with halves going up, by flooring the
        /// quotient to int. Example with timeBase 0.078125 and Value 0.1: 0.1 / 0.078125 = 1.28,
        /// floored to 1, remainder 0.021875 is below 0.0390625, so the result is 0.078125. For a
        /// negative Value the floor keeps the remainder non-negative, so the same test applies.
        /// </summary>
        private double GetAlignmentValue(double Value)
        {
            // With timeBase 1 and Value -2.5, the floor is -3 and the remainder is 0.5, which is
            // at least 0.5, so the result is -2.
            if ((Value - ((int)Math.Floor(Value / timeBase)) * timeBase) >= (0.5 * timeBase))
                Value = ((int)Math.Floor(Value / timeBase) + 1) * timeBase;
            else
                Value = (int)Math.Floor(Value / timeBase) * timeBase;

            return Value;
        }

        /// <summary>
        /// Selects the displayed number whenever the box gains focus, so typing overwrites it
        /// instead of appending.
        /// </summary>
        private void DoNumericUpDown1GotFocus(object sender, EventArgs e)
        {
            if (this.numericUpDown1 != null)
                this.numericUpDown1.Select(0, this.numericUpDown1.Value.ToString().Length);
        }

        private void DoNumericUpDown2GotFocus(object sender, EventArgs e)
        {
            if (this.numericUpDown2 != null)
                this.numericUpDown2.Select(0, this.numericUpDown2.Value.ToString().Length);
        }

        private void DoNumericUpDown3GotFocus(object sender, EventArgs e)
        {
            if (this.numericUpDown3 != null)
                this.numericUpDown3.Select(0, this.numericUpDown3.Value.ToString().Length);
        }

        private void DoNumericUpDown4GotFocus(object sender, EventArgs e)
        {
            if (this.numericUpDown4 != null)
            {
                // Shift shows two decimals, but decimal 12.5m prints as "12.5" by default. "F2"
                // gives "12.50", so the selection covers the whole displayed text.
                if (this.signal == Signals.Shift)
                    this.numericUpDown4.Select(0, this.numericUpDown4.Value.ToString("F2").Length);
                else
                    this.numericUpDown4.Select(0, this.numericUpDown4.Value.ToString().Length);
            }
        }

        private void DoNumericUpDown5GotFocus(object sender, EventArgs e)
        {
            if (this.numericUpDown5 != null)
                this.numericUpDown5.Select(0, this.numericUpDown5.Value.ToString().Length);
        }

        /// <summary>
        /// Lets through characters that char.IsNumber accepts, which includes any Unicode number
        /// character, not only 0–9. Backspace, Enter and '.' are also allowed. Everything else is
        /// swallowed, and repeated dots are left for the later parse to reject.
        /// </summary>
        private void DoKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsNumber(e.KeyChar) && (e.KeyChar != '\b') && (e.KeyChar != '\r') && (e.KeyChar != '.'))
                e.Handled = true;
            else
                e.Handled = false;
        }

        /// <summary>
        /// Reports whether at least one full on/off cycle of the flash, snapped to timeBase, fits
        /// before endTime when starting at startTime. It returns false at once if either the on
        /// part or the off part is zero.
        /// </summary>
        private bool CanDrawFlashingCurve(double startTime, double endTime, float dutyCycle, float frequency, bool isInvert)
        {
            bool draw = false;

            double tick = startTime;
            // The period is 1000/frequency, rounded to two decimals. For example, 3 Hz gives
            // 333.33 and 10 Hz gives 100.
            double period = Math.Round((1f / frequency) * 1000, 2, MidpointRounding.AwayFromZero);

            // The on part is the duty cycle's share of the period, for example 100 × 50 / 100 =
            // 50.
            double drawAmplitude = period * (dutyCycle / 100f);
            double clearAmplitude = period - drawAmplitude;

            int count = 0;
            // For positive values the remainder of % is below timeBase, so this reduces the on
            // part to a whole multiple of timeBase. With timeBase 1, 33.33 becomes 33.
            double shift = drawAmplitude % timeBase;
            if (shift != 0)
            {
                if (shift >= timeBase)
                    drawAmplitude += (timeBase - shift);
                else
                    drawAmplitude -= shift;
            }

            // The period is rounded to the nearest multiple of timeBase, with halves going up.
            // With timeBase 1, 333.33 becomes 333 and 66.5 would become 67.
            shift = period % timeBase;
            if (shift != 0)
            {
                if (shift >= (0.5 * timeBase))
                    period += (timeBase - shift);
                else
                    period -= shift;
            }

            // The off part is recomputed from the snapped values, so it absorbs any rounding of
            // the period.
            clearAmplitude = period - drawAmplitude;

            // An off part shorter than one grid step counts as none. Duty cycle 100, or a
            // remainder under timeBase, gives 0, and the loop then breaks before counting.
            if (clearAmplitude < timeBase)
                clearAmplitude = 0;

            // Each pass adds one on part and one off part. A cycle is counted only if both
            // additions stay strictly before endTime. For example, with period 100, duty 50, start
            // 0 and end 150, ticks reach 50 and 100 (count 1), then 150 stops. With end 100, the
            // second addition reaches 100 and nothing is counted.
            while (tick <= endTime)
            {
                if (isInvert)
                {
                    if (drawAmplitude == 0 || clearAmplitude == 0)
                        break;

                    if ((tick += drawAmplitude) >= endTime)
                        break;

                    if ((tick += clearAmplitude) >= endTime)
                        break;
                }
                else
                {
                    if (drawAmplitude == 0 || clearAmplitude == 0)
                        break;

                    if ((tick += drawAmplitude) >= endTime)
                        break;

                    if ((tick += clearAmplitude) >= endTime)
                        break;
                }

                ++count;
            }

            // If startTime is after endTime the loop never runs, so the count stays 0 and the
            // result is false.
            if (count == 0)
                draw = false;
            else
                draw = true;

            return draw;
        }


        /// <summary>
        /// Runs for the OK button and for Enter via AcceptButton. Each early return leaves
        /// DialogResult as None, so the dialog stays open for correction. Values must have been
        /// set, since results are written into it.
        /// </summary>
        private void DoOkClick(object sender, EventArgs e)
        {
            // Undoes the OK result that the button may already have set, so the form closes only
            // through the explicit assignment at the end.
            this.DialogResult = DialogResult.None;

            if (!this.IdentifyValues())            
                return;

            switch (this.signal)
            {
                case Signals.Ascend:
                case Signals.Descend:
                    this.values[DialogProperties.InitialLevel] = int.Parse(this.numericUpDown1.Text);
                    this.values[DialogProperties.FinalLevel] = int.Parse(this.numericUpDown2.Text);
                    break;

                case Signals.LevelControl:
                    this.values[DialogProperties.Level] = int.Parse(this.numericUpDown1.Text);
                    break;

                case Signals.Flashing:
                    // Safe to parse because IdentifyValues already accepted the text as a positive
                    // float. Values below 1 or above MaxFrequncy are refused here.
                    double frequency = double.Parse(frequenceTextBox.Text);
                    if (frequency < 1 || frequency > maxFrequncy)
                    {
                        // The box shows only an OK button, so this always returns and keeps the
                        // dialog open.
                        if (MessageBox.Show("Invalid Frequency.", 
                            Application.ProductName, 
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand) == DialogResult.OK)
                            return;
                    }

                    // The frequency is stored as the typed text, matching how InitialValue reads
                    // it back. The levels and duty cycle are stored as ints.
                    this.values[DialogProperties.Frequency] = this.frequenceTextBox.Text;
                    this.values[DialogProperties.DutyCycle] = int.Parse(this.numericUpDown2.Text);
                    this.values[DialogProperties.InitialLevel] = int.Parse(this.numericUpDown3.Text);
                    this.values[DialogProperties.FinalLevel] = int.Parse(this.numericUpDown5.Text);
                    this.values[DialogProperties.Invert] = this.invertCheckBox.Checked;

                    // These are read back from the dictionary just written, so the check below
                    // uses exactly the stored values.
                    float dutyCycle = float.Parse(this.values[DialogProperties.DutyCycle].ToString());
                    float freqency = float.Parse(this.values[DialogProperties.Frequency].ToString());
                    bool invert = Convert.ToBoolean(this.values[DialogProperties.Invert]);

                    // SelectedRange must be non-null here. A range too short for one whole cycle
                    // prompts the user instead of failing outright.
                    if (!CanDrawFlashingCurve(SelectedRange.Start, SelectedRange.End, dutyCycle, freqency, invert))                    
                    {
                        // No returns and keeps the dialog open. Yes falls through and accepts the
                        // values anyway.
                        if(MessageBox.Show(
                            "Selected region is too short to realize the flashing rate. " +
                            "\r\nPlease select longer length or higher flashing rate. Continue?", 
                            Application.ProductName, 
                            MessageBoxButtons.YesNo, 
                            MessageBoxIcon.Question) == DialogResult.No)
                            return;
                    }
                    break;

                case Signals.Shift:
                    double shiftTime = 0;
          
                    // Repeats the computation IdentifyValues already stored, with the same
                    // TimeBase snapping and ±1000 clamp, so the result is identical.
                    if (double.TryParse(this.numericUpDown4.Text, out shiftTime))
                    {
                        // Alignment to the specified Time Base
                        shiftTime = GetAlignmentValue(shiftTime);

                        // Limitation
                        double shiftMax = Convert.ToDouble(this.numericUpDown4.Maximum);
                        double shiftMin = Convert.ToDouble(this.numericUpDown4.Minimum);

                        if (shiftTime > shiftMax)
                            shiftTime = shiftMax;
                        else if (shiftTime < shiftMin)
                            shiftTime = shiftMin;                       

                        this.values[DialogProperties.Shift] = shiftTime;
                    }
                    else
                    {
                        MessageBox.Show("Invalid Value.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    break;

                case Signals.Offset:                   
                    double offsetTime = 0;

                    // Same as the Shift branch, with the ±100 limits of the Offset box.
                    if (double.TryParse(this.numericUpDown4.Text, out offsetTime))
                    {
                        // Alignment to the specified Time Base
                        offsetTime = GetAlignmentValue(offsetTime);

                        // Limitation
                        double offsetMax = Convert.ToDouble(this.numericUpDown4.Maximum);
                        double offsetMin = Convert.ToDouble(this.numericUpDown4.Minimum);

                        if (offsetTime > offsetMax)
                            offsetTime = offsetMax;
                        else if (offsetTime < offsetMin)
                            offsetTime = offsetMin;
                        
                        this.values[DialogProperties.Offset] = offsetTime;
                    }
                    else
                    {
                        MessageBox.Show("Invalid Value.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    break;
            }
            // Set explicitly because only the Shift and Offset OK buttons carry a DialogResult of
            // their own. Close then ends the dialog.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Draws one blue separator line between the inputs and the buttons. Its end points are
        /// taken from the controls that exist for this signal kind.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            switch (this.signal)
            {
                case Signals.Ascend:
                case Signals.Descend:
                    // Runs 15 px below the final level row, from just inside label1 to just short
                    // of label4's right edge.
                    e.Graphics.DrawLine(separationColor, label1.Location.X + 3, label4.Location.Y + label4.Height + 15, label4.Location.X + label4.Width - 7, label4.Location.Y + label4.Height + 15);
                    break;

                case Signals.Flashing:
                    // Runs 8 px below the Invert box, spanning from label1 to label4's right edge.
                    e.Graphics.DrawLine(separationColor, label1.Location.X + 3, invertCheckBox.Location.Y + invertCheckBox.Height + 8, label4.Location.X + label4.Width, invertCheckBox.Location.Y + invertCheckBox.Height + 8);
                    break;

                case Signals.LevelControl:
                    // Runs 10 px below the level box, ending 6 px before the right edge of its
                    // unit label.
                    e.Graphics.DrawLine(separationColor, label1.Location.X + 3, numericUpDown1.Location.Y + numericUpDown1.Height + 10, label2.Location.X + label2.Width - 6, numericUpDown1.Location.Y + numericUpDown1.Height + 10);
                    break;

                case Signals.Shift:
                case Signals.Offset:
                    e.Graphics.DrawLine(separationColor, label1.Location.X + 3, numericUpDown4.Location.Y + numericUpDown4.Height + 10, label2.Location.X + label2.Width - 6, numericUpDown4.Location.Y + numericUpDown4.Height + 10);
                    break;
            }
        }
    }
}
