/*
 * Text boxes in the shared regular font, with variants that filter typed keys and expose Value as
 * an int or a double. The filters act on typed characters only. Value reads parse the current text
 * and can throw when it does not fit the expected form.
 */
using System;
using System.Windows.Forms;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Component
{
    class Component_TextBox : TextBox
    {
        public Component_TextBox()
        {
            this.SuspendLayout();
            this.Font = PropertyService.RegularFont;
            this.ResumeLayout();
        }
    }

    class Component_CharTextBox : Component_TextBox
    {
        public Component_CharTextBox()
        {
            this.SuspendLayout();
            this.Font = PropertyService.RegularFont;
            this.ResumeLayout();
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Letters, digits, backspace and '-' are accepted. Once the text has more than 20
            // characters, only backspace and '-' still pass.
            e.Handled = (!Char.IsLetterOrDigit(e.KeyChar) && e.KeyChar != (char)8 && e.KeyChar != '-') || (Text.Length > 20 && e.KeyChar != (char)8 && e.KeyChar != '-') ? true : false;
            base.OnKeyPress(e);
        }
    }

    class Component_INTTextBox : Component_TextBox
    {
        public int Value
        {
            get
            {
                if (this.Text == string.Empty)
                    return 0;
                // Empty text reads as 0; any other text goes through int.Parse, which throws when
                // the content is not a valid integer.
                return int.Parse(Text); 
            }
            set { Text = value.ToString(); }
        }

        public Component_INTTextBox()
        {
            Font = PropertyService.RegularFont;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Only digits and backspace are accepted. Once the text has more than 4 characters
            // only backspace passes, so at most five digits can be typed, e.g. 99999.
            e.Handled = (!Char.IsDigit(e.KeyChar) && e.KeyChar != (char)8) || (Text.Length > 4 && e.KeyChar != (char)8) ? true : false;
            base.OnKeyPress(e);
        }
    }

    class Component_INTTextBox2 : Component_TextBox
    {
        public int Value
        {
            get
            {
                try
                {
                    // Empty or non-numeric text, such as "1-2", makes Convert.ToInt32 throw; the
                    // error is rethrown with the same message and the original as inner exception.
                    return Convert.ToInt32(this.Text);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message,ex);
                }
            }
            set
            {
                Text = value.ToString() ;
            }
        }

        public Component_INTTextBox2()
        {
            Font = PropertyService.RegularFont;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Digits, backspace and '-' are accepted anywhere, with no length limit.
            e.Handled = (!Char.IsDigit(e.KeyChar) && e.KeyChar != (char)8 && e.KeyChar != '-');
            base.OnKeyPress(e);
        }
    }

    class Component_FloatTextBox : Component_TextBox
    {
        public double Value
        {
            get
            {
                try
                {
                    // Parsed with the invariant culture, matching the form the setter writes.
                    return Convert.ToDouble(this.Text, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {

                    throw new Exception(ex.Message,ex);
                }
            }
            set { Text =  value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        public Component_FloatTextBox()
        {
            Font = PropertyService.RegularFont;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // '.' is the only separator allowed, which matches the invariant culture used by
            // Value; a comma is rejected.
            e.Handled = (!Char.IsDigit(e.KeyChar) && e.KeyChar != (char)8 && e.KeyChar != '-' && e.KeyChar != '.');
            base.OnKeyPress(e);
        }
    }
}
