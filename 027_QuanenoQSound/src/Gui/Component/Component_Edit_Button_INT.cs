/*
 * A button that, on a left double-click, shows an integer text box inside itself for typing a new
 * number. Value is read from and written to that embedded editor. ValueChanged is raised when the
 * editor loses focus and on each key the editor previews.
 */
using System;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.Component
{
    internal class Component_Edit_Button_INT : Component_Button2
    {
        public delegate void ValueChangeEventHandle(object sender, int value);

        public event ValueChangeEventHandle ValueChanged;

        private readonly Component_INTTextBox2 editor = new Component_INTTextBox2();

        public Component_Edit_Button_INT()
        {
        }

        public Component_Edit_Button_INT(string text) : base(text)
        {
        }

        public Component_Edit_Button_INT(string text, string toolTip) : base(text, toolTip)
        {
        }

        /// <summary>
        /// Runs from the base-class constructor, but the editor field initializer has already run
        /// by then, so editor exists and can be wired up and added as a child control here.
        /// </summary>
        protected override void InitialComponent()
        {
            base.InitialComponent();
            FlatStyle = FlatStyle.System;
            editor.Visible = false;
            editor.LostFocus += editor_LostFocus;
            editor.PreviewKeyDown += editor_PreviewKeyDown;
            Controls.Add(editor);
        }

        private void editor_LostFocus(object sender, EventArgs e)
        {
            editor.Visible = false;
            OnValueChanged(this, Value);
        }

        /// <summary>
        /// Exceptions thrown by subscribers are caught and dropped, so a failing handler does not
        /// escape into the focus or key event that raised this.
        /// </summary>
        protected virtual void OnValueChanged(object sender, int value)
        {
            if (ValueChanged != null)
            {
                try
                {
                    ValueChanged.Invoke(sender, value);
                }
                catch { }
            }
        }

        /// <summary>
        /// Raises ValueChanged for every previewed key with whatever value the editor holds at that
        /// moment; Return also hides the editor.
        /// </summary>
        private void editor_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                editor.Visible = false;
            }
            OnValueChanged(this, Value);
        }

        public int Value
        {
            get
            {
                try
                {
                    return editor.Value;
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message, ex);
                }
            }
            set { editor.Value = value; }
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (mevent.Clicks >= 2 && mevent.Button == MouseButtons.Left)
            {
                editor.Location = editor.Location;
                // Clears the old text so typing starts from an empty field.
                editor.Text = string.Empty;
                editor.Width = editor.Width;
                editor.Visible = true;
                editor.Focus();
            }
            base.OnMouseDown(mevent);
        }
    }
}
