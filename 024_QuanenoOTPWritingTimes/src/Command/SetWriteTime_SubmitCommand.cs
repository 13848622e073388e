/*
 * Runs the set-write-time job for the current project as a menu command, and reports the outcome.
 * Execute asks before overwriting an existing output file. It then opens a modal wait window and
 * runs the job on a worker thread. The worker stores its result in a shared field, which Execute
 * reads after the window closes. CanExecute keeps the first Window it receives and enables the
 * command only once the inputs are filled in.
 */
using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Factory;
using Quaneno.OTP_Writing_Times.Gui;
using Quaneno.Tools;
using System;
using System.IO;
using System.Threading;
using System.Windows;

namespace Quaneno.OTP_Writing_Times.Command;

internal class SetWriteTime_SubmitCommand : AbstractMenuItemCommand
{
    /// <summary>
    /// Success flag and message text from the job; set on the worker thread and read after the wait
    /// dialog returns.
    /// </summary>
    Tuple<bool, string> _result;

    internal Window Window { get; private set; }

    internal SetWriteTime_SubmitCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Submit) { }

    public override void Execute(object parameter)
    {
        if (File.Exists(this.ViewModel.Project.SetWriteTime.SaveAs.Value))
        {
            MessageBoxResult mbr = MessageBoxFactory.MessageBoxShow(
            this.Window,
            ErrorCode.W0001,
            MessageBoxButton.YesNo
            );

            // Any answer other than Yes leaves the existing file untouched.
            if (mbr != MessageBoxResult.Yes) { return; }
        }

        WaitWindow waitWindow = new WaitWindow() { Owner = this.Window };

        // The job starts only after the wait window has rendered, so the window is visible while
        // the work runs.
        waitWindow.ContentRendered += (sender, args) =>
        {
            // The worker takes the view model's culture, so any culture-dependent text or
            // formatting it produces follows the chosen language.
            Thread t = new Thread(SetWriteTimeSubmit)
            {
                CurrentUICulture = this.ViewModel.CultureInfo,
                CurrentCulture = this.ViewModel.CultureInfo,
            };

            t.Start();

            // Keeps calling DoEvents until the worker ends, so the handler closes the window only
            // after the result is stored.
            while (t.IsAlive) { DoEvents(); }

            waitWindow.Close();
        };

        waitWindow.ShowDialog();

        if (_result.Item1)
        {
            MessageBoxFactory.InformationMessageBoxShow(this.Window, _result.Item2);
        }
        else
        {
            MessageBoxFactory.ErrorMessageBoxShow(this.Window, _result.Item2);
        }
    }

    void SetWriteTimeSubmit()
    {
        _result = this.ViewModel.Project.SetWriteTime.Set();
    }

    public override bool CanExecute(object parameter)
    {
        try
        {
            // Only the first non-null Window parameter is kept; later calls reuse it.
            if (this.Window is null) { this.Window = parameter as Window; }

            bool enable = this.Window is not null
            && !string.IsNullOrEmpty(this.ViewModel.Project.SetWriteTime.SelectBin.Value)
            && !string.IsNullOrEmpty(this.ViewModel.Project.SetWriteTime.SaveAs.Value)
            && this.ViewModel.Project.SetWriteTime.AbleToWrite.Success.Value;

            return SetEnabled(enable);
        }
        catch
        {
            // Any exception while reading the project state disables the command.
            return SetEnabled(false);
        }
    }
}
