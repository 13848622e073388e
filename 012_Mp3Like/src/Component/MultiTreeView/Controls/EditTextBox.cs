/*
 * Text box for in-place editing that records its text when it gains keyboard focus and selects all
 * of it; Escape puts the recorded text back. When loaded, it refreshes Text from its binding and
 * takes focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mp3Like.Component.MultiTreeView.Controls
{
    public class EditTextBox:TextBox
    {
        /// <summary>
        /// Snapshot of Text taken at the last keyboard focus; Escape restores it.
        /// </summary>
        private string StartText { get; set; }
        static EditTextBox()
        {
            // Points the default style lookup at this type, so a style keyed on EditTextBox
            // applies in place of the plain TextBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EditTextBox),
                                                      new FrameworkPropertyMetadata(typeof(EditTextBox)));
        }

        public EditTextBox()
            : base()
        {
            Loaded += OnTreeViewEditTextBoxLoaded;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            StartText = Text;

            this.SelectAll();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Escape only reverts if no earlier handler has already marked the key as handled.
            if (!e.Handled && e.Key == Key.Escape)
            {
                Text = StartText;
            }
        }

        private void OnTreeViewEditTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            // Update the bindings
            var expression = GetBindingExpression(TextBox.TextProperty);
            if (expression != null)
            {
                // Pushes the bound source value into Text, so the box shows the current value
                // before it gets focus.
                expression.UpdateTarget();
            }

            // Focus on item
            FocusHelper.Focus(this);
        }
    }
}
