/*
 * Edits the equaliser through a graph, a preset list and one row of controls per EQ point from
 * QEQCollection.Items. Each EQPointControlPanel row edits one EQPoint through an enable label and
 * gain, frequency and Q buttons. The buttons take key presses, wheel steps, click-drag and a
 * double-click text box. Key, wheel and text-box edits are clamped by Set_Gain, Set_Fre or Set_Q,
 * while gain and frequency drags go straight to EQPoint.Move. A row never writes its own button
 * text: it redraws only when the EQPoint raises its change events, so changes made elsewhere also
 * show. Excute saves the current EQ, and both Dispose methods release children or event
 * subscriptions.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Quaneno.QSound.Collection;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Gui.Component.QEQComponent;

namespace Quaneno.QSound.Gui.PanelComponent
{
    internal class Panel_QEQ : AbstractSettingPanel
    {
        /// <summary>
        /// One row per entry of QEQCollection.Items, in the same order, so row i edits Items[i].
        /// </summary>
        private readonly EQPointControlPanel[] components;
        private readonly Panel fft;

        private readonly Label label_switch = new Component_Label("On/Off");
        private readonly Label label_gain = new Component_Label("Gain");
        private readonly Label label_freq = new Component_Label("Freq");
        private readonly Label label_q = new Component_Label("Q");

        public Panel_QEQ()
        {
            this.SuspendLayout();

            //add preset components
            Component_QEQPreset preset_Components = new Component_QEQPreset() { Location = new System.Drawing.Point(475, 255), Size = new Size(220, 260) };
            // Fills the preset list with the keys of PresetItems.
            preset_Components.Load(QEQCollection.PresetItems.GetKeysArray());

            //add eq point components
            this.components = new EQPointControlPanel[QEQCollection.Items.Length];
            for (int i = 0; i < this.components.Length; i++)
            {
                // Rows stack 25 px apart below the column headers at y 250: row 0 at y 270, row 1
                // at 295, row 2 at 320.
                this.components[i] = new EQPointControlPanel(QEQCollection.Items[i])
                {
                    Location = new System.Drawing.Point(15, 270 + 25 * i)
                };
                this.Controls.Add(this.components[i]);
            }

            //add graph components
            this.fft = new Component_QEQ()
            {
                Size = new Size(690, 240),
                Location = new Point(5, 5)
            };
            // The header x offsets sit roughly over each row's label, gain, frequency and Q
            // buttons, which lie at 0, 35, 95 and 155 within a row placed at x 15.
            label_switch.Location = new Point(8, 250);
            label_gain.Location = new Point(55, 250);
            label_freq.Location = new Point(110, 250);
            label_q.Location = new Point(173, 250);
            this.Controls.AddRange(new Control[] { preset_Components, fft, label_switch, label_gain, label_freq, label_q });
            this.Size = new System.Drawing.Size(700, 520);
            this.ResumeLayout();
        }

        public override bool Excute()
        {
            // Applying the panel stores the current EQ through QEQCollection and always reports
            // success.
            QEQCollection.SaveCurrentEQ();
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the graph and every row explicitly before the base call; each row's Dispose
            // detaches it from its EQPoint's events.
            fft.Dispose();
            foreach(var item in components)
            {
                item.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// One row editing a single EQPoint. Clicking the label toggles Enabled. On each of the three
    /// value buttons, key codes and the wheel step the value, a single left press starts a
    /// hidden-cursor drag, and a double left press opens a text box over the button.
    /// </summary>
    internal class EQPointControlPanel : Panel
    {
        private readonly Label label = new Component_Label();
        private readonly Component_Button2 btnQ = new Component_Button2();
        private readonly Component_Button2 btnFre = new Component_Button2();
        private readonly Component_Button2 btnGain = new Component_Button2();
        private readonly Component_INTTextBox2 inputTextbox_Fre = new Component_INTTextBox2();
        private readonly Component_FloatTextBox inputTextbox_Gain = new Component_FloatTextBox();
        private readonly Component_FloatTextBox inputTextbox_Q = new Component_FloatTextBox();
        /// <summary>
        /// The point edited by this row; its events drive all button text and the label colour.
        /// </summary>
        private readonly EQPoint _eq;
        /// <summary>
        /// Screen position saved when a drag hides the cursor, restored on release.
        /// </summary>
        private Point mousePosition;
        /// <summary>
        /// Last mouse X during a frequency or Q drag; both share it because each MouseDown resets
        /// it before the drag starts.
        /// </summary>
        private int x;
        /// <summary>
        /// Last mouse Y during a gain drag.
        /// </summary>
        private int y;

        public EQPointControlPanel(EQPoint eq)
        {
            _eq = eq;
            // Removed again in Dispose; the handlers copy each new value into the matching button.
            _eq.OnEQPointEnabledChanged += new EQPointEnablesEventHandle(eq_OnEQPointEnabled);
            _eq.OnEQPointFrequencyChanged += new EQPointProertyEventHandle(eq_OnEQPointFrequencyChanged);
            _eq.OnEQPointGainChanged += new EQPointProertyEventHandle(eq_OnEQPointGainChanged);
            _eq.OnEQPointQChanged += new EQPointProertyEventHandle(eq_OnEQPointQChanged);
            this.SuspendLayout();

            // The three edit boxes start hidden and appear only on a double-click; Enter or loss
            // of focus commits the typed value and hides the box again.
            inputTextbox_Fre.Visible = false;
            inputTextbox_Fre.LostFocus += new EventHandler(inputTextbox_Fre_LostFocus);
            inputTextbox_Fre.PreviewKeyDown += new PreviewKeyDownEventHandler(inputTextbox_PreviewKeyDown);

            inputTextbox_Gain.Visible = false;
            inputTextbox_Gain.PreviewKeyDown += new PreviewKeyDownEventHandler(inputTextbox_Gain_PreviewKeyDown);
            inputTextbox_Gain.LostFocus += new EventHandler(inputTextbox_Gain_LostFocus);

            inputTextbox_Q.Visible = false;
            inputTextbox_Q.PreviewKeyDown += new PreviewKeyDownEventHandler(inputTextbox_Q_PreviewKeyDown);
            inputTextbox_Q.LostFocus += new EventHandler(inputTextbox_Q_LostFocus);

            label.Text = _eq.Label;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Size = new Size(25, 21);
            label.BorderStyle = BorderStyle.FixedSingle;
            label.BackColor = GetLableBackColor(_eq.Enabled);
            label.MouseDown += new MouseEventHandler(label_MouseDown);

            btnGain.Location = new Point(35, 0);
            btnGain.Width = 50;
            // Initial text uses the same formats as the change handlers: gain and Q to one
            // decimal, frequency as a whole number.
            btnGain.Text = _eq.Gain.ToString("F1");
            btnGain.TextAlign = ContentAlignment.MiddleCenter;
            btnGain.FlatStyle = FlatStyle.System;
            btnGain.KeyDown += new KeyEventHandler(btnGain_KeyDown);
            btnGain.MouseWheel += new MouseEventHandler(btnGain_MouseWheel);
            btnGain.MouseMove += new MouseEventHandler(btnGain_MouseMove);
            btnGain.MouseDown += new MouseEventHandler(btnGain_MouseDown);
            btnGain.MouseUp += new MouseEventHandler(btnGain_MouseUp);

            btnFre.Location = new Point(95, 0);
            btnFre.Width = 50;
            btnFre.Text = _eq.Frequency.ToString("F0");
            btnFre.TextAlign = ContentAlignment.MiddleCenter;
            btnFre.FlatStyle = FlatStyle.System;
            btnFre.KeyDown += new KeyEventHandler(btnFre_KeyDown);
            btnFre.MouseWheel += new MouseEventHandler(btnFre_MouseWheel);
            btnFre.MouseMove += new MouseEventHandler(btnFre_MouseMove);
            btnFre.MouseDown += new MouseEventHandler(btnFre_MouseDown);
            btnFre.MouseUp += new MouseEventHandler(btnFre_MouseUp);

            btnQ.Location = new Point(155, 0);
            btnQ.Width = 40;
            btnQ.Text = _eq.Q.ToString("F1");
            btnQ.TextAlign = ContentAlignment.MiddleCenter;
            btnQ.FlatStyle = FlatStyle.System;
            btnQ.KeyDown += new KeyEventHandler(btnQ_KeyDown);
            btnQ.MouseWheel += new MouseEventHandler(btnQ_MouseWheel);
            btnQ.MouseMove += new MouseEventHandler(btnQ_MouseMove);
            btnQ.MouseDown += new MouseEventHandler(btnQ_MouseDown);
            btnQ.MouseUp += new MouseEventHandler(btnQ_MouseUp);

            this.Controls.AddRange(new Control[] { inputTextbox_Fre, inputTextbox_Gain, inputTextbox_Q, label, btnGain, btnFre, btnQ });
            this.Size = new Size(197, 23);
            this.ResumeLayout();
        }

        private void btnGain_KeyDown(object sender, KeyEventArgs e)
        {
            // Key code 33 is Keys.PageUp and 34 is Keys.PageDown; each press moves the gain by 0.1
            // within Set_Gain's limits.
            if(e.KeyValue == 33)
            {
                Set_Gain(_eq.Gain + 0.1f);
            }
            if(e.KeyValue == 34)
            {
                Set_Gain(_eq.Gain - 0.1f);
            }
        }

        private void btnGain_MouseMove(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Left)
            {
                // The Y change since the last move event goes to EQPoint.Move as a vertical
                // offset, and y then advances so the next event counts only new movement; moving 5
                // px down passes 5.
                var value = (e.Y - y);
                _eq.Move(0,value);
                y = e.Y;
            }
        }

        private void btnGain_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                Set_Gain(_eq.Gain + 0.1f);
            }
            if (e.Delta < 0)
            {
                Set_Gain(_eq.Gain - 0.1f);
            }
        }

        private void btnGain_MouseDown(object sender, MouseEventArgs e)
        {
            // The second press of a double-click reports Clicks of 2 and covers the button with
            // the empty gain box; a single press instead hides the cursor and records the starting
            // Y.
            if(e.Clicks >= 2 && e.Button == MouseButtons.Left)
            {
                var button = (Control)sender;
                inputTextbox_Gain.Location = button.Location;
                inputTextbox_Gain.Text = string.Empty;
                inputTextbox_Gain.Width = button.Width;
                inputTextbox_Gain.Visible = true;
                inputTextbox_Gain.Focus();
            }
            else if(e.Button == MouseButtons.Left)
            {
                MouseHide();
                y = e.Y;
            }
        }

        private void btnGain_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Puts the cursor back where the press hid it and shows it again.
                MouseShow();
            }
        }

        private void inputTextbox_Gain_LostFocus(object sender, EventArgs e)
        {
            var textBox = (Component_FloatTextBox) sender;
            // If reading Value or setting the gain throws, the exception is swallowed and the gain
            // keeps its old value, but finally still hides the box.
            try
            {
                Set_Gain((float)textBox.Value);
            }
            catch
            {
            }
            finally
            {
                textBox.Visible = false;
            }
        }

        private void inputTextbox_Gain_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Only Enter commits; other keys are left to the box as typing.
            if (e.KeyCode == Keys.Enter)
            {
                var textBox = (Component_FloatTextBox)sender;
                try
                {
                    Set_Gain((float)textBox.Value);
                }
                catch
                {
                }
                finally
                {
                    textBox.Visible = false;
                }
            }
        }

        private void btnFre_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Horizontal counterpart of the gain drag: the X change since the last event goes
                // to EQPoint.Move as a horizontal offset.
                var value = (e.X - x);
                _eq.Move(value, 0);
                x = e.X;
            }
        }

        private void btnFre_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                // The frequency is truncated to an int before the step is added, then clamped by
                // Set_Fre; at 1000 Hz one notch up gives 1007.
                Set_Fre((int)_eq.Frequency + GetIncreaseValue_Fre());
            }
            if (e.Delta < 0)
            {
                Set_Fre((int)_eq.Frequency - GetIncreaseValue_Fre());
            }
        }

        private void btnFre_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == 33)
            {
                Set_Fre((int)_eq.Frequency + GetIncreaseValue_Fre());
            }
            if (e.KeyValue == 34)
            {
                Set_Fre((int)_eq.Frequency - GetIncreaseValue_Fre());
            }
        }

        private void btnFre_MouseDown(object sender, MouseEventArgs e)
        {
            if(e.Clicks >= 2 && e.Button == MouseButtons.Left)
            {
                var button = (Control)sender;
                inputTextbox_Fre.Location = button.Location;
                inputTextbox_Fre.Text = string.Empty;
                inputTextbox_Fre.Width = button.Width;
                inputTextbox_Fre.Visible = true;
                inputTextbox_Fre.Focus();
            }
            else if(e.Button == MouseButtons.Left)
            {
                MouseHide();
                x = e.X;
            }
        }

        private void btnFre_MouseUp(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Left)
            {
                MouseShow();
            }
        }

        private void inputTextbox_Fre_LostFocus(object sender, EventArgs e)
        {
            var textBox = (Component_INTTextBox2) sender;
            try
            {
                // The box yields an int; a throw is swallowed and the box still hides.
                Set_Fre(textBox.Value);
            }
            catch
            {
            }
            finally
            {
                textBox.Visible = false;
            }
        }

        private void inputTextbox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                var textBox = (Component_INTTextBox2)sender;
                try
                {
                    Set_Fre(textBox.Value);
                }
                catch
                {
                }
                finally
                {
                    textBox.Visible = false;
                }
            }
        }

        /// <summary>
        /// The step is 0.75 % of the current frequency, truncated, with a floor of 1: 1000 Hz gives
        /// 7.5 → 7, 10000 Hz gives 75, and 100 Hz gives 0.75 → 1.
        /// </summary>
        private int GetIncreaseValue_Fre()
        {
            var value = 0.0075 * _eq.Frequency;
            return value > 1 ? (int)value : 1;
        }

        private void btnQ_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Unlike gain and frequency, a Q drag steps the value by movement speed: up to 7
                // px changes Q by 0.5, 8 to 14 px by 1, and more than 14 px by 5, in the direction
                // moved; no movement changes nothing.
                var eValue = e.X - x;
                var increase = (Math.Abs(eValue) > 7) ? 1f : 0.5f;
                increase = (Math.Abs(eValue) > 14) ? 5f : increase;

                if (eValue > 0)
                {
                    Set_Q(_eq.Q + increase);
                }
                if (eValue < 0)
                {
                    Set_Q(_eq.Q - increase);
                }
                x = e.X;
            }
        }

        private void btnQ_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                // The wheel steps Q by 0.5 per notch, while Page Up/Down step it by 0.1.
                Set_Q(_eq.Q + 0.5f);
            }
            if (e.Delta < 0)
            {
                Set_Q(_eq.Q - 0.5f);
            }
        }

        private void btnQ_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyValue == 33)
            {
                Set_Q(_eq.Q + 0.1f);
            }
            if(e.KeyValue == 34)
            {
                Set_Q(_eq.Q - 0.1f);
            }
        }

        private void btnQ_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Clicks >= 2 && e.Button == MouseButtons.Left)
            {
                var button = (Control)sender;
                inputTextbox_Q.Location = button.Location;
                inputTextbox_Q.Text = string.Empty;
                inputTextbox_Q.Width = button.Width;
                inputTextbox_Q.Visible = true;
                inputTextbox_Q.Focus();
            }
            else if (e.Button == MouseButtons.Left)
            {
                MouseHide();
                x = e.X;
            }
        }

        private void btnQ_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                MouseShow();
            }
        }

        private void inputTextbox_Q_LostFocus(object sender, EventArgs e)
        {
            var textBox = (Component_FloatTextBox)sender;
            try
            {
                Set_Q((float)textBox.Value);
            }
            catch
            {
            }
            finally
            {
                textBox.Visible = false;
            }
        }

        private void inputTextbox_Q_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                var textBox = (Component_FloatTextBox)sender;
                try
                {
                    Set_Q((float)textBox.Value);
                }
                catch
                {
                }
                finally
                {
                    textBox.Visible = false;
                }
            }
        }

        private void eq_OnEQPointQChanged(object sender, float value)
        {
            this.btnQ.Text = value.ToString("F1");
            this.btnQ.Refresh();
        }

        private void eq_OnEQPointGainChanged(object sender, float value)
        {
            this.btnGain.Text = value.ToString("F1");
            this.btnGain.Refresh();
        }

        private void eq_OnEQPointFrequencyChanged(object sender, float value)
        {
            this.btnFre.Text = value.ToString("F0");
            this.btnFre.Refresh();
        }

        private void eq_OnEQPointEnabled(object sender, bool enabled)
        {
            // Fires for every change of Enabled, including the toggle in label_MouseDown, which
            // never sets the colour itself.
            label.BackColor = GetLableBackColor(_eq.Enabled);
        }

        private void label_MouseDown(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Left)
            {
                // Only flips the point; the colour change arrives through OnEQPointEnabledChanged.
                _eq.Enabled = !_eq.Enabled;
            }
        }

        private Color GetLableBackColor(bool enabled)
        {
            return enabled ? Color.Orange : SystemColors.Control;
        }

        private void MouseHide()
        {
            // Saves the screen position before hiding, so MouseShow can return the cursor to where
            // the drag began.
            mousePosition = Cursor.Position;
            Cursor.Hide();
        }

        private void MouseShow()
        {
            Cursor.Position = mousePosition;
            Cursor.Show();
        }

        private void Set_Q(float value)
        {
            // Clamps Q to 0.5..100: 120 becomes 100 and 0.2 becomes 0.5; the change event then
            // shows the stored value.
            value = (value < 100) ? value : 100;
            value = (value > 0.5f) ? value : 0.5f;
            _eq.Q = value;
        }

        private void Set_Fre(int value)
        {
            // Clamps frequency to 16..22060: 10 becomes 16 and 30000 becomes 22060.
            value = (value < 22060) ? value : 22060;
            value = (value > 16) ? value : 16;
            _eq.Frequency = value;
        }

        private void Set_Gain(float value)
        {
            // Clamps gain to -24..24, so a +0.1 step at 24 leaves it at 24.
            value = (value < 24f) ? value : 24f;
            value = (value > -24f) ? value : -24f;
            _eq.Gain = value;
        }

        protected override void Dispose(bool disposing)
        {
            // The EQPoints come from QEQCollection and are not disposed here, so without these
            // removals each would keep its handlers pointing at the disposed row.
            _eq.OnEQPointEnabledChanged -= new EQPointEnablesEventHandle(eq_OnEQPointEnabled);
            _eq.OnEQPointFrequencyChanged -= new EQPointProertyEventHandle(eq_OnEQPointFrequencyChanged);
            _eq.OnEQPointGainChanged -= new EQPointProertyEventHandle(eq_OnEQPointGainChanged);
            _eq.OnEQPointQChanged -= new EQPointProertyEventHandle(eq_OnEQPointQChanged);
            base.Dispose(disposing);
        }
    }
}
