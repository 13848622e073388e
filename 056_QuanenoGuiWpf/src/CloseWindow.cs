/*
 * Lets a window hand its closing decision to a bindable command, so a view model can react to the
 * close or cancel it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Quaneno.Gui.Wpf.Core;

namespace Quaneno.Gui.Wpf;

public class CloseWindow : Window
{
    public ICommand ClosingCommand
    {
        get => (ICommand)GetValue(ClosingCommandProperty);
        set => SetValue(ClosingCommandProperty, value);
    }
    public static readonly DependencyProperty ClosingCommandProperty = DependencyProperty.Register("ClosingCommand", typeof(ICommand), typeof(CloseWindow), new PropertyMetadata(default));

    protected override void OnClosing(CancelEventArgs e)
    {
        // The window and the live event args travel together, so a command that sets Cancel has
        // done so before the base closing handling runs.
        CommandInformation<CancelEventArgs> args = new(this, e);
        if (ClosingCommand is not null && ClosingCommand.CanExecute(args))
        {
            ClosingCommand.Execute(args);
        }
        base.OnClosing(e);
    }
}
