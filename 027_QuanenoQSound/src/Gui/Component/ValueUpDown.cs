/*
 * A numeric up-down that accepts only digits and backspace from the keyboard and speeds up after
 * an arrow is held. When focus leaves, it puts a number back into an emptied text box. The inner
 * text box is captured from its text-change notifications so that OnLeave can reach it.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Component
{
    internal class ValueUpDown : NumericUpDown
    {
        private object source;

        public ValueUpDown()
        {
            InitialComponent();
        }

        public ValueUpDown(int MinimunValue, int MaximunValue, int IncraeaseValue)
        {
            Minimum = MinimunValue;
            Maximum = MaximunValue;
            Increment = IncraeaseValue;
            InitialComponent();
        }

        private void InitialComponent()
        {
            SuspendLayout();
            Size = new Size(60, 23);
            Font = PropertyService.RegularFont;
            TextAlign = HorizontalAlignment.Center;
            // After an arrow has been held for one second, each step becomes 8.
            Accelerations.Add(new NumericUpDownAcceleration(1, 8));
            ResumeLayout();
        }

        private int increase => (int)Increment;

        private readonly Regex regex = new Regex("[0-9]");

        protected override void OnTextBoxTextChanged(object source, System.EventArgs e)
        {
            this.source = source;
            base.OnTextBoxTextChanged(source, e);
        }

        protected override void OnLeave(System.EventArgs e)
        {
            var value = (int)Value;

            if (value > Maximum)
                Value = Maximum;
            if (value < Minimum)
                Value = Minimum;

            var textBox = source as TextBoxBase;
            // An emptied box is refilled with the integer part of the current Value.
            if (textBox != null && source != null && textBox.Text.Trim() == string.Empty)
            {
                textBox.Text = value.ToString();
            }
            base.OnLeave(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Character 8 is backspace and is let through. Anything that is not a single digit 0
            // to 9, such as a minus sign or a decimal separator, is swallowed, so negative and
            // fractional values can't be typed.
            if (e.KeyChar != 8)
            {
                if (!regex.IsMatch(e.KeyChar.ToString()))
                {
                    e.Handled = true;
                }
            }
            base.OnKeyPress(e);
        }
    }
}
