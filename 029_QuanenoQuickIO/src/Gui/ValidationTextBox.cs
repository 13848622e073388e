/*
 * Text box that checks typed and pasted text against an optional regular expression and copies its
 * binding validation state into Success. Each candidate is the current text with the selection
 * replaced by the new input, so the check applies to the text as it would be after the change.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public class ValidationTextBox : TextBox
    {
        public static DependencyProperty SuccessProperty = DependencyProperty.Register("Success", typeof(bool), typeof(ValidationTextBox), new FrameworkPropertyMetadata(true));
        public bool Success
        {
            get => (bool)GetValue(SuccessProperty);
            set => SetValue(SuccessProperty, value);
        }

        public static DependencyProperty ValidationRuleProperty = DependencyProperty.Register("ValidationRule", typeof(string), typeof(ValidationTextBox), new FrameworkPropertyMetadata(null));

        public string ValidationRule
        {
            get => (string)GetValue(ValidationRuleProperty);
            set => SetValue(ValidationRuleProperty, value);
        }

        public ValidationTextBox() : base()
        {
            DataObject.AddPastingHandler(this, (sender, e) =>
            {
                bool cancel = false;
                // A paste goes through only if it is a string and the resulting text passes
                // IsValid. Any other paste, including non-text data, is cancelled.
                if (e.DataObject.GetDataPresent(typeof(string)))
                {
                    string text = e.DataObject.GetData(typeof(string)) as string;
                    if (IsValid(CombineText(this, text)))
                    {
                        cancel = true;
                    }
                }
                if (!cancel)
                {
                    e.CancelCommand();
                }
            });

            Validation.AddErrorHandler(this, (sender, e) =>
            {
                Success = !Validation.GetHasError(this);
            });
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Marking the event as handled drops a keystroke that would make the text fail the
            // rule. Example: with the rule ^[0-9]*$, the text "12" and the caret at the end,
            // typing "a" is dropped because "12a" does not match.
            e.Handled = !IsValid(CombineText(this, e.Text));
            base.OnPreviewTextInput(e);
        }

        private string CombineText(TextBox textBox, string new_text)
        {
            return textBox.Text.Substring(0, textBox.SelectionStart) + new_text + textBox.Text.Substring(textBox.SelectionStart + textBox.SelectionLength);
        }

        public bool IsValid(string text)
        {
            // Empty text and an unset rule always pass. Otherwise Regex.IsMatch accepts a match
            // anywhere in the text unless the rule is anchored.
            return (text == string.Empty) || string.IsNullOrEmpty(ValidationRule) || Regex.IsMatch(text, ValidationRule);
        }
    }
}
