using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Audio.Gui
{
    internal abstract class AbstractLimitTextBox : TextBox
    {
        /// <summary>
        /// for input OK regex
        /// </summary>
        protected abstract Regex InputMatchRegex { get; }

        protected Tuple<String, int> Temp { get; private set; }

        protected AbstractLimitTextBox() : base()
        {
            this.Temp = Tuple.Create((String)null, 0);
            // handledEventsToo is true, so the snapshot is also taken for keys the TextBox has
            // already handled.
            this.AddHandler(KeyDownEvent, new RoutedEventHandler(this.HandleHandledKeyDown), true);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Non-matching text is reverted to the last snapshot, or to empty text when none exists.
            // Setting Text re-enters this method.
            if (!this.InputMatchRegex.Match(this.Text).Success)
            {
                this.Text = this.Temp.Item1 ?? String.Empty;
                this.CaretIndex = this.Temp.Item2;
            }

            base.OnTextChanged(e);

            this.Temp = Tuple.Create(this.Text, this.CaretIndex);
        }

        protected void HandleHandledKeyDown(object sender, RoutedEventArgs e)
        {
            this.Temp = Tuple.Create(this.Text, this.CaretIndex);
        }
    }
}
