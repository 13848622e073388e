/*
 * Switches the main window's tabs between two layouts, and Execute acts only on a Window
 * parameter. Each variant starts a thread whose only work is to queue a delegate on the window's
 * dispatcher at Send priority. The tab changes therefore run on the UI thread, and Execute returns
 * before they happen.
 */
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Quaneno.QSpeech.Command
{
    internal abstract class absModeSwitchCommand : ICommands
    {
        protected abstract void BackgroundRun(Window window);

        public override void Execute(object parameter)
        {
            if (parameter is Window window)
            {
                BackgroundRun(window);
            }
        }
    }

    internal class NY3ModeSwitchCommand : absModeSwitchCommand
    {
        protected override void BackgroundRun(Window window)
        {
            new Thread(delegate ()
            {
                window.Dispatcher.BeginInvoke(DispatcherPriority.Send, new System.Action(delegate ()
                {
                    ViewModel viewModel = window.DataContext as ViewModel;
                    // The dispatcher thread takes the view model's culture, or en-US when the
                    // DataContext is not a ViewModel or its culture is null.
                    Thread.CurrentThread.CurrentCulture = viewModel?.CultureInfo ?? new CultureInfo("en-US");
                    Thread.CurrentThread.CurrentUICulture = viewModel?.CultureInfo ?? new CultureInfo("en-US");
                    Mouse.OverrideCursor = Cursors.Wait;
                    // The wait cursor covers the tab changes, and afterwards the override is set
                    // to the arrow cursor rather than cleared.
                    GuiFactory.ChangeTabItem(window, MenuItemType.Sentences_2nd);
                    GuiFactory.ChangeTabItem(window, MenuItemType.Options);
                    GuiFactory.InitializationPinTabItem(window);
                    Mouse.OverrideCursor = Cursors.Arrow;
                }));
            }).Start();
        }
    }

    internal class NY4ModeSwitchCommand : absModeSwitchCommand
    {
        /// <summary>
        /// Runs the same sequence as the NY3 variant, with the Ios_2nd tab switched as well.
        /// </summary>
        protected override void BackgroundRun(Window window)
        {
            new Thread(delegate ()
            {
                window.Dispatcher.BeginInvoke(DispatcherPriority.Send, new System.Action(delegate ()
                {
                    ViewModel viewModel = window.DataContext as ViewModel;
                    Thread.CurrentThread.CurrentCulture = viewModel?.CultureInfo ?? new CultureInfo("en-US");
                    Thread.CurrentThread.CurrentUICulture = viewModel?.CultureInfo ?? new CultureInfo("en-US");

                    Mouse.OverrideCursor = Cursors.Wait;
                    GuiFactory.ChangeTabItem(window, MenuItemType.Sentences_2nd);
                    GuiFactory.ChangeTabItem(window, MenuItemType.Ios_2nd);
                    GuiFactory.ChangeTabItem(window, MenuItemType.Options);
                    GuiFactory.InitializationPinTabItem(window);
                    Mouse.OverrideCursor = Cursors.Arrow;
                }));
            }).Start();
        }
    }
}
