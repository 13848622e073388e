/*
 * Handles OK in the playlist export window. It first looks for a voice section that some sentence
 * step uses, and closes without exporting if there is none. Otherwise it asks for a target file
 * through a save dialog, taking the name and extension from the chip's demo export option. It then
 * runs the project build on a background task while a modal progress dialog relays progress and
 * warnings. For WithBinFile exports it checks the resulting bin file and passes it to the demo.
 * Execute depends on CanExecute to capture the window it works with.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Quaneno.Audio.Core;
using Quaneno.Gui.Wpf;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Factory;
using Quaneno.VoiceEncoder.Gui;


namespace Quaneno.VoiceEncoder.Command.Gui
{
    internal class Gui_PlayList_Export_OkCommand : absMenuItemCommand
    {
        #region Internal Properties
        /// <summary>
        /// Set by CanExecute from the command parameter. It keeps its earlier value when the
        /// parameter is null.
        /// </summary>
        internal Window Window { get; private set; }
        #endregion

        #region Internal Method
        internal Gui_PlayList_Export_OkCommand(ViewModel viewModel) : base(viewModel, MenuItemType.PlayList_Export_Ok)
        {
        }
        #endregion

        #region Public Method
        public override void Execute(object parameter)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // This call also captures the window from the parameter. A false result jumps to
                // the outer catch, which closes the window and shows the error.
                if (CanExecute(parameter) == false) throw new Exception();

                IGuiVoiceSection section = null;

                // Finds the first section that any step of any sentence uses. The hasItem flag
                // breaks out of both loops at the first match, and that section's Path sets the
                // dialog's starting folder.
                foreach (IGuiVoiceSection item in ViewModel.VoiceEncoderProject.VoiceSection)
                {
                    var hasItem = false;
                    foreach (var sentence in ViewModel.VoiceEncoderProject.Sentences)
                    {
                        if (sentence.Any(step => item.Equals(step.Section.Value.Itme)))
                        {
                            section = item;
                            hasItem = true;
                        }
                        if (hasItem) break;
                    }
                    if (hasItem) break;
                }
                Mouse.OverrideCursor = default(Cursor);
                // With no section in use, the window closes without opening the save dialog.
                if (section == null)
                {
                    this.Window.Close();
                    return;
                }
                
                var newInfo = OptionFactory.GetDemoExportOption(ViewModel.VoiceEncoderProject.Info.Chip.Value);

                // Example: extension QC with file name Demo_NX1 gives the filter "QC <localized
                // File text> (*.qc)|*.qc" and the suggested name Demo_NX1.qc. The localized text
                // is read with the //File XPath from the XmlLanguageDataProvider resource.
                InvokeSaveFileDialog
                dialog = new InvokeSaveFileDialog(){ Filter = newInfo.Extension + " " + GuiFactory.GetXmlDataProviderString((XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"], "//File") + " (*." + newInfo.Extension.ToLower() + ")|*." + newInfo.Extension.ToLower(), DefaultExt = "*." + newInfo.Extension.ToLower(), RestoreDirectory = true, InitialDirectory = System.IO.Path.GetDirectoryName(section.Path.Value), FileName = newInfo.FileName + "." + newInfo.Extension.ToLower() };
                System.Windows.Forms.DialogResult? result = null;
                // Dispatcher.Invoke is synchronous, so result is set before the next check reads
                // it. If the dispatcher is null, result stays null and is treated as a cancel.
                this.Window.Dispatcher?.Invoke(DispatcherPriority.SystemIdle, new System.Action(() => { result = dialog.Invoke(new Wpf32Window(Window)); }));
                if (result != System.Windows.Forms.DialogResult.OK || string.IsNullOrEmpty(dialog.InvokeDialog.FileName))
                {
                    Mouse.OverrideCursor = default(Cursor);
                    this.Window.Close();
                    return;
                }

                var errorMessageShow = false;
                // The XML is built from the project before the build starts and is used later by
                // UpdateBinFile.
                var xml = Core.DemoBody.XmlGenerate(ViewModel.VoiceEncoderProject);
                var cancellationTokenSource = new CancellationTokenSource();
                var progressBarDialog = new ProgressBarDialog(cancellationTokenSource)
                {
                    Title = ViewModel.Commands[MenuItemType.PlayList_Export].Title,
                    Owner = this.Window,
                    Maximum = 100,
                    Minimum = 0,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ProgressingText = Core.Factory.OptionFactory.GetOptionText(ViewModel.VoiceEncoderProject.Info.Chip.Value, BuildStatusTypes.BuildQc),
                    CanClose = true,
                };
                // The handlers are kept in variables so the Closed handler can detach them.
                // Otherwise every export would leave another pair attached to the project.
                EventHandler<ProgressChangedEventArgs> projectProgressHandler = (sender, e) => { progressBarDialog.ProgressValueChanged(sender, e); };
                // Warnings arrive on the build thread and are shown on the window's dispatcher.
                // The wait cursor is cleared while the message box is open and set again
                // afterwards.
                EventHandler<System.IO.ErrorEventArgs> projectWarningHandler = (sender, e) =>
                {
                    this.Window?.Dispatcher?.Invoke(DispatcherPriority.SystemIdle, new System.Action(() => 
                    {
                        Mouse.OverrideCursor = default(Cursor);
                        MessageBoxFactory.WarningMessageBoxShow(this.Window, e.GetException().Message);
                        Mouse.OverrideCursor = Cursors.Wait;
                    }));
                };
                ViewModel.VoiceEncoderProject.ProgressChanged += projectProgressHandler;
                ViewModel.VoiceEncoderProject.WarningMessage += projectWarningHandler;
                // The build starts only once the progress dialog has rendered, so its progress
                // events have a visible target. The file name and culture are read on the UI
                // thread, and the culture is copied onto the worker so the build runs under the
                // same culture.
                progressBarDialog.ContentRendered += (sender, args) =>
                {
                    var prjName = dialog.InvokeDialog.FileName;
                    var currentCulture = Thread.CurrentThread.CurrentCulture;
                    Task task = new Task(() =>
                    {
                        try
                        {
                            Thread.CurrentThread.CurrentCulture = currentCulture;
                            Thread.CurrentThread.CurrentUICulture = currentCulture;
                            ViewModel.VoiceEncoderProject.Build(prjName, cancellationTokenSource, false, false);
                        }
                        catch (Exception e)
                        {
                            // Written on the worker thread and read after ShowDialog returns. It
                            // stops UpdateBinFile and is passed on to VerifyHasBinFile.
                            errorMessageShow = true;
                            // The progress dialog is closed asynchronously, while the error box is
                            // shown synchronously over the window's owner, or with no owner if
                            // there is none.
                            progressBarDialog?.Dispatcher?.BeginInvoke(DispatcherPriority.Send, new System.Action(() => { progressBarDialog?.EnforceClose(); this.Window?.UpdateLayout(); }));
                            this.Window?.Dispatcher?.Invoke(new System.Action(() =>
                            {
                                var parentWindows = this.Window?.Owner;
                                if (parentWindows != null) MessageBoxFactory.ErrorMessageBoxShow(parentWindows, e.Message);
                                else MessageBoxFactory.ErrorMessageBoxShow(e.Message);
                                Mouse.OverrideCursor = default(Cursor);
                            }), DispatcherPriority.Send);
                            // Cancels the token shared by the progress dialog, the task and Build.
                            cancellationTokenSource?.Cancel();
                        }
                        finally
                        {
                            // Runs on success too. Closing the dialog ends the blocking ShowDialog
                            // call and lets Execute continue.
                            progressBarDialog?.Dispatcher?.Invoke(new System.Action(() => { progressBarDialog?.EnforceClose(); }), DispatcherPriority.Send);
                        }
                    }, cancellationTokenSource.Token);

                    task.Start();
                };
                progressBarDialog.Closed += (sender, args) => { ViewModel.VoiceEncoderProject.ProgressChanged -= projectProgressHandler; ViewModel.VoiceEncoderProject.WarningMessage -= projectWarningHandler; };
                // Blocks until the dialog closes, either from the task's finally block or by the
                // user, since CanClose is true.
                progressBarDialog.ShowDialog();
                Mouse.OverrideCursor = default(Cursor);

                // Example: Demo_NX1.qc gives Demo_NX1 with the Bin file type's extension. When
                // OnlyPackBinFile is true, the name becomes Demo_NX1_Pack with that extension, in
                // the same folder.
                if (ViewModel.VoiceEncoderProject.Info.Export.Value == ExportTypes.WithBinFile)
                {
                    var binFile = System.IO.Path.ChangeExtension(dialog.InvokeDialog.FileName, Quaneno.Util.EnumEx.GetFileTypeExtension(Quaneno.Core.FileType.Bin));
                    if(Core.Factory.OptionFactory.OnlyPackBinFile(ViewModel.VoiceEncoderProject)) binFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(dialog.InvokeDialog.FileName), System.IO.Path.GetFileNameWithoutExtension(dialog.InvokeDialog.FileName) + "_Pack." + Quaneno.Util.EnumEx.GetFileTypeExtension(Quaneno.Core.FileType.Bin));

                    GuiFactory.VerifyHasBinFile(binFile, errorMessageShow);
                    if (!errorMessageShow) ViewModel.Demo.UpdateBinFile(binFile, xml, false);
                }
                this.Window.Close();
            }
            catch (Exception e)
            {
                // The owner is read before Close so the message box still has a parent.
                var parentWindows = this.Window?.Owner;
                this.Window?.Close();
                if (parentWindows != null) MessageBoxFactory.ErrorMessageBoxShow(parentWindows, e.Message);
                else MessageBoxFactory.ErrorMessageBoxShow(e.Message);
            }
        }

        /// <summary>
        /// A non-null parameter replaces Window, and one that is not a Window sets it to null. An
        /// inactive window triggers ClearOldEvent. The command is enabled only while a window is
        /// held, and any exception disables it.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            try
            {
                if (parameter != null) this.Window = parameter as Window;
                if (this.Window != null && this.Window.IsActive == false) this.ClearOldEvent();
                return this.SetEnabled((this.Window != null));
            }
            catch { return this.SetEnabled(false); }
        }
        #endregion
    }
}
