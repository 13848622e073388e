/*
 * Handles the OK button of the series selection form, which passes an object array holding the
 * form and a ChipSeries. For series that the newer editor supports, it starts a separate STA
 * thread with its own dispatcher. That thread shows a splash screen, builds a ViewModel and opens
 * the series main window. It keeps the form's open-window table, window count and button state in
 * step through the form's dispatcher. For other series it launches a separate legacy executable
 * from a subfolder of the application directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;
using Quaneno.Util;
using Application=System.Windows.Application;
using MessageBox=System.Windows.MessageBox;

namespace Quaneno.QSpeech.Command
{
    internal class DefaultFormOkCommand : ICommands
    {
        /// <summary>
        /// The form is kept in a field because the lambdas on the editor thread read it long after
        /// Execute returns.
        /// </summary>
        private  DefaultForm _form;        

        public override void Execute(object parameter)
        {
            var parameters = parameter as object[];

            // A parameter that is not an object array is ignored.
            if (parameters != null)
                Execute(parameters);    
        }

        private void Execute(object[] parameter)
        {
            _form = parameter[0] as DefaultForm;
            var chipSeries = (ChipSeries) parameter[1];

            if (_form == null)
                return;

            if (ChipSeriesWords.GetVisualStudioEnable(chipSeries))
            {
                // The button stays disabled until the new window's content has rendered, which
                // stops a second click from starting another thread.
                _form.ButtonIsEnabled = false;

                GuiFactory.RecordLastSeries(chipSeries);

                OpenNewTool(chipSeries);
            }
            else
                OpenOldTool(chipSeries);
        }

        private void OpenNewTool(ChipSeries chipSeries)
        {
            // Each editor window runs on its own thread. Explicit shutdown mode keeps the
            // application from ending on its own when some window closes.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            var newApp = new Thread(() =>
            {
                // The new thread copies the form's current culture, so localized text on this
                // thread matches the form.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(_form.CultureInfo.LCID);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(_form.CultureInfo.LCID);

                var sportScreen = new SplashScreen("SeriesLoading.png");
                // The splash screen closes itself automatically and stays topmost.
                sportScreen.Show(true, true);

                var viewModel = new ViewModel(chipSeries);

                // A language change made in one editor is pushed to the form and then to every
                // open window. Each window is updated through its own dispatcher because each
                // lives on a different thread.
                viewModel.CultureInfoChange +=
                    (sender, args) =>
                    _form.Dispatcher.BeginInvoke((System.Action)(() =>
                    {
                        _form.CultureInfo = new CultureInfo(args.CultureInfo.LCID);

                        foreach (var window in _form.OpenWindows)
                        {
                            window.Key.Dispatcher.BeginInvoke((System.Action) (() =>
                            {
                                window.Value.CultureInfo = new CultureInfo(args.CultureInfo.LCID);
                            }), DispatcherPriority.Send);
                        }

                    }), DispatcherPriority.Send);

                    var mainWindowBase = ChipSeriesWords.GetWindow(chipSeries);

                    mainWindowBase.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    mainWindowBase.DataContext = viewModel;

                    // The synchronous Invoke registers the window in the form's table before it is
                    // shown, and the table is only touched on the form's thread.
                    _form.Dispatcher.Invoke((System.Action)(() => _form.OpenWindows.Add(mainWindowBase, viewModel)),
                                            DispatcherPriority.Send);

                    mainWindowBase.Show();

                    mainWindowBase.Closed += (sender2, e2) =>
                    {
                        // Shutting down this thread's dispatcher ends the Dispatcher.Run loop
                        // below, which lets the thread finish.
                        mainWindowBase.Dispatcher.InvokeShutdown();

                        viewModel.Dispose();

                        _form.Dispatcher.BeginInvoke((System.Action)(() =>
                        {
                            if (_form.OpenWindows.ContainsKey(mainWindowBase))
                            {
                                _form.OpenWindows.Remove(mainWindowBase);
                            }

                            // FormCount is raised on first render and lowered here, so it counts
                            // editor windows that rendered and have not yet closed.
                            _form.FormCount--;
                        }), DispatcherPriority.Send);
                        
                    };

                    mainWindowBase.ContentRendered += (sender2, e2) =>
                        {
                            _form.Dispatcher.BeginInvoke((System.Action) (() =>
                                {
                                    _form.ButtonIsEnabled = true;
                                    _form.FormCount++;
                                }), DispatcherPriority.Send);

                            // Once the window is visible, a new empty project is created through
                            // the New command, if it exists and can run.
                            if (viewModel.Commands.ContainsKey(MenuItemType.New) &&
                                viewModel.Commands[MenuItemType.New].Command.CanExecute(
                                      mainWindowBase))
                                viewModel.Commands[MenuItemType.New].Command.Execute(mainWindowBase);
                        };

                    // Run blocks and pumps this thread's messages until the dispatcher is shut
                    // down in the Closed handler.
                    Dispatcher.Run();
                });

            // WPF windows need a single-threaded apartment.
            newApp.SetApartmentState(ApartmentState.STA);
            newApp.Start();
        }

        private static void OpenOldTool(ChipSeries chipSeries)
        {            
            string toolFileName;

            switch (chipSeries)
            {
                case ChipSeries.NY3AA:
                    toolFileName = "QSpeech3A.exe";
                    break;
                case ChipSeries.NY3BA:
                    toolFileName = "QSpeech3B.exe";
                    break;
                case ChipSeries.NY3CA:
                    toolFileName = "QSpeech3C.exe";
                    break;
                case ChipSeries.NY3DA:
                    toolFileName = "QSpeech3D.exe";
                    break;
                default:
                    // Unknown series get no file name. The existence check below then tests only
                    // the folder path plus a backslash, which File.Exists reports as false, so the
                    // error box is shown.
                    toolFileName = string.Empty;
                    break;
            }

            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;

            // The tool folder is named after the series description with any "NY" removed.
            baseDirectory += chipSeries.GetDescription().Replace("NY", string.Empty);

            if (File.Exists(baseDirectory + "\\" + toolFileName))
            {
                // The file name is relative and resolved against the series folder given as the
                // working directory.
                var newProcess = new Process
                {
                    StartInfo =
                    {
                        FileName = toolFileName,
                        WorkingDirectory = baseDirectory
                    }
                };

                newProcess.Start();
            }
            else
            {
                MessageBox.Show("File does not exist!", System.Windows.Forms.Application.ProductName, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
