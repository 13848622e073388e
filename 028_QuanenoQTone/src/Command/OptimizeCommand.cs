/*
 * Optimizes voice encoding factors. The project is written to a temporary .prj file, and a
 * background task runs the optimizer on it while a modal progress dialog is shown. Each returned
 * factor is then copied back into the NY2 voice section with the matching file name. CanExecute
 * caches the Window that Execute uses as dialog owner and for canceling edits; Execute calls
 * CanExecute itself and returns quietly when it fails. The shared cancellation token and a failure
 * flag set by the task decide which of three messages follows.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Quaneno.Util;

namespace Quaneno.QTone.Command
{
    internal class OptimizeCommand : AbstractCommand
    {
        #region property

        protected Window Window
        {
            get;
            private set;
        }

        #endregion property

        #region ctor/dtor

        public OptimizeCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.Optimize)
        {
        }

        #endregion ctor/dtor

        #region method

        public override void Execute(object parameter)
        {
            try
            {
                // CanExecute also fills Window here, so a command first invoked with a DataGrid
                // still gets its owner window.
                if (!CanExecute(parameter))
                {
                    return;
                }

                using (var cancellationTokenSource = new CancellationTokenSource())
                {
                    ViewModel.AllowDrop = false;
                    GuiFactory.CancelUiEdit(Window);

                    //NY2VoiceSection
                    foreach (var voiceSection in ViewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>().Where(section => section.IsEncodeing))
                    {
                        // Only the first section still encoding is reported, since the body
                        // returns; optimizing is refused until encoding finishes.
                        MessageBoxFactory.MessageBoxShow(ErrorCode.W0101, voiceSection.Label, Path.GetFileName(voiceSection.Path.Value));
                        ViewModel.AllowDrop = true;
                        return;
                    }

                    //NY2MidiSection
                    foreach (var midiSection in ViewModel.QToneProject.MidiSection.Items.OfType<NY2MidiSection>().Where(section => section.IsEncodeing))
                    {
                        MessageBoxFactory.MessageBoxShow(ErrorCode.W0101, midiSection.Label, Path.GetFileName(midiSection.Path.Value));
                        ViewModel.AllowDrop = true;
                        return;
                    }

                    var progressBarDialog = new ProgressBarDialog(cancellationTokenSource)
                    {
                        Title = GuiFactory.GetXmlDataProviderString(ViewModel.XmlLanguageDataProvider, "//OptimizeProgressingTitle"),
                        Owner = Window,
                        Maximum = 100,
                        Minimum = 0,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        ProgressingText = GuiFactory.GetXmlDataProviderString(ViewModel.XmlLanguageDataProvider, "//OptimizeProgressingText"),
                        CanClose = true
                    };

                    // Set by the worker task and read only after the dialog has closed.
                    var fail = false;
                    // The UI thread's culture is captured so the worker can set it as both
                    // CurrentCulture and CurrentUICulture, keeping culture-dependent work on the
                    // task in step with the UI.
                    var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;

                    var task = new Task(() =>
                    {
                        System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                        System.Threading.Thread.CurrentThread.CurrentUICulture = currentCulture;

                        var tempDirectory = TempFileManager.CreateTempDirectory();
                        var tempPrjFilePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectory, "prj");

                        try
                        {
                            using (var fs = new FileStream(tempPrjFilePath, FileMode.Create))
                            {
                                // The optimizer takes a file path, so the in-memory project is
                                // serialized to the temporary file first.
                                QToneProjectManager.Write(fs, ViewModel.QToneProject, false);
                            }

                            // Progress reports from the optimizer are forwarded to the dialog as
                            // ProgressChanged events, with this command as sender.
                            var relayProgress = new RelayProgressHandler((progress, state) => progressBarDialog.ProgressValueChanged(this, new ProgressChangedEventArgs(progress, state)));
                            System.Collections.Generic.Dictionary<string, VoiceEncodingFactor> optimized;

                            if (QToneProjectFactory.Optimize(tempPrjFilePath, relayProgress, ViewModel.QToneProject.VoiceSection.Items, out optimized, cancellationTokenSource.Token))
                            {
                                foreach (var voiceSection in ViewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>())
                                {
                                    // A factor is applied only to sections that have a non-empty
                                    // file name found in the result and no virtual path; all other
                                    // sections keep their current factor.
                                    if (!String.IsNullOrEmpty(voiceSection.FileName) && optimized.ContainsKey(voiceSection.FileName) && !voiceSection.IsVirtualPath)
                                    {
                                        voiceSection.Factor.Value = optimized[voiceSection.FileName];
                                    }
                                }
                            }
                            else
                            {
                                fail = true;
                            }
                        }
                        catch
                        {
                            fail = true;
                        }
                        finally
                        {
                            // Runs after success, failure and exceptions alike: the temporary
                            // directory is removed and the dialog is closed through its
                            // Dispatcher, which is what lets ShowDialog below return.
                            IOUtils.SafeDeleteDirectory(tempDirectory);
                            progressBarDialog.Dispatcher.Invoke(new System.Action(progressBarDialog.EnforceClose));
                        }
                    }, cancellationTokenSource.Token);

                    // Starting the task on ContentRendered means the work begins only once the
                    // dialog is visible, so progress updates and the final close reach a shown
                    // dialog.
                    progressBarDialog.ContentRendered += (sender, args) => task.Start();
                    progressBarDialog.ShowDialog();

                    ViewModel.AllowDrop = true;
                    // Cancellation wins over failure: a canceled run shows E011D even if fail was
                    // set; otherwise E0007 on failure and I0005 on success.
                    MessageBoxFactory.MessageBoxShow(cancellationTokenSource.IsCancellationRequested ? ErrorCode.E011D : fail ? ErrorCode.E0007 : ErrorCode.I0005);
                }
            }
            finally
            {
                // With no catch here, exceptions still propagate to the caller, but drop is turned
                // back on first.
                ViewModel.AllowDrop = true;
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                if (!VerifyValue(parameter))
                {
                    return SetEnabled(false);
                }

                // Window and DataGrid are only assigned here while still null, so the first
                // parameter that supplies each one is kept.
                if (Window == null)
                {
                    Window = parameter as Window;
                }

                if (DataGrid == null)
                {
                    DataGrid = parameter as DataGrid;
                }

                if (Window == null && DataGrid == null)
                {
                    return SetEnabled(false);
                }

                if (Window == null && DataGrid != null)
                {
                    // When only a DataGrid is known, its window is looked up from it.
                    Window = DependencyFactory.GetWindow(DataGrid);
                }

                if (Window == null)
                {
                    return SetEnabled(false);
                }

                // Counts NY2 voice sections that have a path. For example, three sections with one
                // empty path give 2 and enable the command, while no sections, or all paths empty,
                // give 0 and disable it.
                var count = ViewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>().Count();

                if (count != 0)
                {
                    foreach (var item in ViewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>())
                    {
                        if (String.IsNullOrEmpty(item.Path.Value))
                        {
                            count--;
                        }
                    }
                }

                return SetEnabled(count > 0);
            }
            catch
            {
                return SetEnabled(false);
            }
        }

        #endregion method
    }
}
