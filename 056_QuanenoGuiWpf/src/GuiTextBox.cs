/*
 * Text box that hands each typed text composition to a bindable ICommand before the text is
 * inserted.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Gui.Wpf
{
    internal class GuiTextBox : TextBox
    {
        /// <summary>
        /// Registered as an attached property but read and written here through the instance
        /// wrapper.
        /// </summary>
        internal static readonly DependencyProperty PreviewTextInputCommandProperty =
           DependencyProperty.RegisterAttached("PreviewTextInputCommand", typeof(ICommand), typeof(GuiTextBox));
        internal ICommand PreviewTextInputCommand
        {
            get { return (ICommand)GetValue(PreviewTextInputCommandProperty); }
            set { SetValue(PreviewTextInputCommandProperty, value); }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            var command = GetValue(PreviewTextInputCommandProperty) as ICommand;
            if (command != null)
            {
                // The same two-item array, the event args and this box, goes to both CanExecute
                // and Execute, so the command can inspect the text and set Handled to block it.
                if (command.CanExecute(new object[] { e, this }))
                {
                    command.Execute(new object[] { e, this });
                }
            }
        }
    }
}
