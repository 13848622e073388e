/*
 * TextBox that accepts typed or pasted input only if the text it would produce matches the
 * ValidationRule regular expression. A result that is empty, or an empty rule, is always accepted.
 * Success mirrors whether binding validation currently reports an error.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// ValidationTextBox
    /// </summary>
    public class ValidationTextBox : TextBox
    {
        /// <summary>
        /// Success
        /// </summary>
        public static DependencyProperty SuccessProperty = DependencyProperty.Register(nameof(Success), typeof(bool), typeof(ValidationTextBox), new PropertyMetadata(true));
        /// <summary>
        /// ValidationRule
        /// </summary>
        public static DependencyProperty ValidationRuleProperty = DependencyProperty.Register(nameof(ValidationRule), typeof(string), typeof(ValidationTextBox), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 成功状态
        /// </summary>
        public bool Success
        {
            get => (bool)GetValue(SuccessProperty);
            set => SetValue(SuccessProperty, value);
        }
        /// <summary>
        /// 验证规则
        /// </summary>
        public string ValidationRule
        {
            get => (string)GetValue(ValidationRuleProperty);
            set => SetValue(ValidationRuleProperty, value);
        }

        /// <summary>
        /// ValidationTextBox
        /// </summary>
        public ValidationTextBox()
        {
            // A paste is cancelled unless it carries string data and the text it would produce
            // passes IsValid.
            DataObject.AddPastingHandler(this, (o, e) =>
            {
                bool isAccepted = false;
                if (e.DataObject.GetDataPresent(typeof(string)))
                {
                    var result = e.DataObject.GetData(typeof(string)) as string;
                    if (IsValid(CombineText(this, result)))
                        isAccepted = true;
                }
                if (!isAccepted)
                    e.CancelCommand();
            });
            // This runs when a validation error is added or removed, so Success follows
            // Validation.HasError.
            Validation.AddErrorHandler(this, (o, e) => Success = !Validation.GetHasError(this));
        }

        /// <summary>
        /// OnPreviewTextInput
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Setting Handled drops the keystroke. Regex.IsMatch succeeds on a match anywhere in
            // the text, so a rule constrains the whole text only if it is anchored with ^ and $.
            e.Handled = !IsValid(CombineText(this, e.Text));
            base.OnPreviewTextInput(e);
        }

        /// <summary>
        /// The new text replaces the current selection. For example, Text "1234" with
        /// SelectionStart 1, SelectionLength 2 and input "9" gives "1" + "9" + "4" = "194".
        /// </summary>
        private string CombineText(TextBox textBox, string new_text) => $"{textBox.Text.Substring(0, textBox.SelectionStart)}{new_text}{textBox.Text.Substring(textBox.SelectionStart + textBox.SelectionLength)}";

        /// <summary>
        /// IsValid
        /// </summary>
        public bool IsValid(string text) => text == string.Empty || string.IsNullOrEmpty(ValidationRule) || Regex.IsMatch(text, ValidationRule);
    }
}
