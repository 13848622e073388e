/*
 * Keeps a combo box's editable text matching a regular-expression rule by checking what the text
 * would become before typed or pasted input is accepted. Both paths find the template's inner
 * TextBox, splice the incoming text over its current selection with CombineText, and pass the
 * result to IsValid. Rejected typing is marked handled and rejected pastes are cancelled. Success
 * is a separate flag that only the validation error handler updates, so it reflects binding
 * validation rather than the regex filter.
 */
using Quaneno.CALVAVO.Util;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.CALVAVO.Gui
{
    public class ValidationComboBox : ComboBox
    {
        #region Property(s)

        /// <summary>
        /// Cached inner editing TextBox; it stays null until the control template has produced one,
        /// so the lookup is retried on later input.
        /// </summary>
        protected TextBox EditTextBox { get; private set; }

        public bool Success
        {
            get { return (bool)GetValue(SuccessProperty); }
            set { SetValue(SuccessProperty, value); }
        }

        public string ValidationRule
        {
            get { return (string)GetValue(ValidationRuleProperty); }
            set { SetValue(ValidationRuleProperty, value); }
        }

        #endregion Property(s)

        #region DependencyProperty

        /// <summary>
        /// Starts true and is rewritten only by the error handler in the constructor.
        /// </summary>
        public static DependencyProperty SuccessProperty = DependencyProperty.Register("Success"
                                                                                     , typeof(bool)
                                                                                     , typeof(ValidationComboBox)
                                                                                     , new FrameworkPropertyMetadata(true)
                                                                                     );

        /// <summary>
        /// Null or empty means IsValid accepts every text.
        /// </summary>
        public static DependencyProperty ValidationRuleProperty = DependencyProperty.Register("ValidationRule"
                                                                                            , typeof(string)
                                                                                            , typeof(ValidationComboBox)
                                                                                            , new FrameworkPropertyMetadata(null)
                                                                                            );

        #endregion DependencyProperty

        #region Constructors
        public ValidationComboBox() : base()
        {
            DataObject.AddPastingHandler(this, (sender, e) =>
            {
                bool change = false;
                // Non-text pastes, and pastes made before an inner TextBox exists, leave change
                // false and are cancelled.
                if (e.DataObject.GetDataPresent(typeof(string)))
                {
                    string text = e.DataObject.GetData(typeof(string)) as string;
                    if (FindEditTextBox() && IsValid(CombineText(EditTextBox, text)))
                        change = true;
                }
                if (!change)
                    e.CancelCommand();
            });

            Validation.AddErrorHandler(this, (sender, e) =>
            {
                // Read from the control's overall error state rather than from the event, so
                // removing one of several errors keeps Success false.
                Success = !Validation.GetHasError(this);
            }
            );
        }

        #endregion Constructors

        #region Method(s)

        private bool FindEditTextBox()
        {
            if (EditTextBox == null)
                EditTextBox = this.GetFirstChildOfTypes<TextBox>();
            return EditTextBox != null;
        }

        protected override void OnPreviewTextInput(System.Windows.Input.TextCompositionEventArgs e)
        {
            // With no inner TextBox, as in a non-editable combo box, typed input is not filtered
            // at all.
            if (FindEditTextBox())
                e.Handled = !IsValid(CombineText(EditTextBox, e.Text));
            base.OnPreviewTextInput(e);
        }

        private string CombineText(TextBox textBox, string new_text)
        {
            // Replaces the selected range with the new text; e.g. Text "12345", SelectionStart 1,
            // SelectionLength 2 and new text "9" give "1" + "9" + "45" = "1945".
            return textBox.Text.Substring(0, textBox.SelectionStart) + new_text + textBox.Text.Substring(textBox.SelectionStart + textBox.SelectionLength);
        }

        public bool IsValid(string text)
        {
            // Empty text always passes so the field can be cleared. Regex.IsMatch is unanchored
            // unless the rule anchors itself, so the rule \d+ accepts "ab1" while ^\d+$ rejects
            // it.
            return text == string.Empty || string.IsNullOrEmpty(ValidationRule) || Regex.IsMatch(text, ValidationRule);
        }

        #endregion Method(s)
    }
}
