/*
 * Filters a text box's input against a regular-expression rule by building the text that would
 * result from each keystroke or paste and rejecting it when IsValid fails. It edits its own Text
 * and selection, so no child lookup is needed. Success tracks the control's binding validation
 * errors independently of that filter.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.CALVAVO.Gui
{
    public class ValidationTextBox : TextBox
    {
        #region Property(s)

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
        /// Default true; only the constructor's error handler changes it.
        /// </summary>
        public static DependencyProperty SuccessProperty = DependencyProperty.Register("Success"
                                                                                     , typeof(bool)
                                                                                     , typeof(ValidationTextBox)
                                                                                     , new FrameworkPropertyMetadata(true)
                                                                                     );

        /// <summary>
        /// Left null, the filter accepts anything.
        /// </summary>
        public static DependencyProperty ValidationRuleProperty = DependencyProperty.Register("ValidationRule"
                                                                                            , typeof(string)
                                                                                            , typeof(ValidationTextBox)
                                                                                            , new FrameworkPropertyMetadata(null)
                                                                                            );

        #endregion DependencyProperty

        #region Constructors
        public ValidationTextBox() : base()
        {
            DataObject.AddPastingHandler(this, (sender, e) =>
            {
                bool change = false;
                // Anything other than string data, or a string whose combined text fails the rule,
                // cancels the paste.
                if (e.DataObject.GetDataPresent(typeof(string)))
                {
                    string text = e.DataObject.GetData(typeof(string)) as string;
                    if (IsValid(CombineText(this, text)))
                        change = true;
                }
                if (!change)
                    e.CancelCommand();
            });

            Validation.AddErrorHandler(this, (sender, e) =>
            {
                // Reads the overall HasError state, so Success turns true only after every
                // validation error is cleared.
                Success = !Validation.GetHasError(this);
            }
            );
        }

        #endregion Constructors

        #region Method(s)

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Setting Handled before calling base stops the character from being inserted.
            e.Handled = !IsValid(CombineText(this, e.Text));
            base.OnPreviewTextInput(e);
        }

        private string CombineText(TextBox textBox, string new_text)
        {
            // Text outside the selection is kept and the selection is overwritten; with no
            // selection the new text goes in at the caret, e.g. "ab" with the caret at 1 and "x"
            // gives "axb".
            return textBox.Text.Substring(0, textBox.SelectionStart) + new_text + textBox.Text.Substring(textBox.SelectionStart + textBox.SelectionLength);
        }

        public bool IsValid(string text)
        {
            // Empty text passes so deleting down to nothing is never blocked; the match is partial
            // unless the rule uses ^ and $.
            return text == string.Empty || string.IsNullOrEmpty(ValidationRule) || Regex.IsMatch(text, ValidationRule);
        }
        #endregion Method(s)
    }
}
