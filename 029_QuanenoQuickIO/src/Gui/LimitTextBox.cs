/*
 * Base TextBox that filters its text with three regular expressions supplied by subclasses and
 * commits its binding when Return is pressed.
 */
using Quaneno.Quick_IO.Factory;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public abstract class LimitTextBox : TextBox
    {
        protected abstract Regex KeyMatchRegex { get; }
        protected abstract Regex KeyReplaceRegex { get; }
        protected abstract Regex InputMatchRegex { get; }

        /// <summary>
        /// Passing true makes the handler run even for KeyDown events the TextBox has already
        /// marked handled.
        /// </summary>
        protected LimitTextBox() => AddHandler(KeyDownEvent, new RoutedEventHandler(HandleHandledKeyDown), true);

        protected void HandleHandledKeyDown(object sender, RoutedEventArgs e)
        {
            var key = e as KeyEventArgs;
            if (key != null)
            {
                // Space and Return are marked unhandled again so they keep routing.
                if (key.Key == Key.Space || key.Key == Key.Return)
                {
                    e.Handled = false;
                }
            }

            // If any character matches KeyMatchRegex, every KeyReplaceRegex match is removed and
            // the caret moves back one, clamped at 0.
            if (KeyMatchRegex.Match(Text).Success)
            {
                int caretIndex = CaretIndex - 1;
                Text = KeyReplaceRegex.Replace(Text, string.Empty);
                CaretIndex = caretIndex >= 0 ? caretIndex : 0;
            }

            if (key != null && key.Key == Key.Return)
            {
                BindingOperations.GetMultiBindingExpression(this, TextProperty)?.UpdateSource();
                BindingOperations.GetBindingExpression(this, TextProperty)?.UpdateSource();
                // Focusable is turned off around ClearFocus and back on afterwards.
                var viewModel = DataContext as ViewModel;
                if (viewModel != null) viewModel.Focusable.Value = false;
                GuiFactory.ClearFocus(this);
                if (viewModel != null) viewModel.Focusable.Value = true;
            }
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);

            // Text is cut to the val group; in the time box 1.2345 becomes 1.234.
            var match = InputMatchRegex.Match(Text);
            if (match.Success && match.Groups["val"].Value != Text)
            {
                int caretIndex = CaretIndex - 1;
                Text = match.Groups["val"].Value;
                CaretIndex = caretIndex >= 0 ? caretIndex : 0;
            }
        }
    }
}
