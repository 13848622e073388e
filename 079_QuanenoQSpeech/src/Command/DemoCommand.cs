/*
 * Builds a demo of the current project as NY4 output. Before building, it checks the client name
 * and the installed NyHtml and NyGen tool versions. The work then runs on a background task behind
 * a modal progress dialog: the task writes the demo with project.Demo, compiles a .qc file through
 * QCodeBuildManager, and finally turns any bin file produced into an htm report. A failure on
 * either thread calls ReLoadEmpty, shows a message and clears the shared checkProjectStatus flag;
 * after the dialog closes, success is confirmed by the bin file existing, and two option-based
 * notices may follow.
 */
using System;
using System.Windows;
using Quaneno.QSpeech.Build;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;
using Quaneno.Tools;
using System.IO;
using Quaneno.Util;
using Quaneno.Core;
using System.Threading;
using System.Threading.Tasks;

namespace Quaneno.QSpeech.Command
{
    internal class DemoCommand : NY3LABuildCommand
    {
        internal DemoCommand(ViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// Runs the base checks first. Each check here that fails calls ReLoadEmpty before showing
        /// its message and returning false, so a rejected project always leaves an emptied result.
        /// </summary>
        protected override Boolean CheckProjectFormat(System.Windows.Window window, QSpeechProject project, BuildRemoveResult result)
        {
            if (!base.CheckProjectFormat(window, project, result))
                return false;

            if (!NyasmClientNameValidator.Validate(project.Info.Client.Value))
            {
                ReLoadEmpty(project, result);
                // The literal character list is passed as the message argument.
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.Nyasm_ClientNameIllegal, "\\/=\"");
                return false;
            }

            // Required minimums. Only Major and Minor are used below, formatted with {0:D}.{1:D2},
            // so (3, 00) prints as 3.00 and (1, 93) as 1.93.
            Quaneno.Core.Version NyHtmlVersion = new Quaneno.Core.Version(3, 00, 00, 00);
            Quaneno.Core.Version NyGenVersion = new Quaneno.Core.Version(1, 93, 00, 00);
            IToolInfo nyToolInfo;

            // Fails when the tool is not registered, or when CompareTo against the required
            // major/minor returns a negative value. When TryGetInfo fails the out value can be
            // null, so the message falls back to the ToolId's own description.
            if (!ToolInfoManager.TryGetInfo(ToolId.NyHtml, out nyToolInfo) ||
                nyToolInfo.Version.CompareTo(NyHtmlVersion.Major, NyHtmlVersion.Minor) < 0)
            {
                ReLoadEmpty(project, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.ProgramVersionIncorrect,
                    nyToolInfo == null ? ToolId.NyHtml.GetDescription() : nyToolInfo.Id.GetDescription(),
                    string.Format("{0:D}.{1:D2}", NyHtmlVersion.Major, NyHtmlVersion.Minor));
                return false;
            }

            // nyToolInfo is reused here; the out parameter overwrites the NyHtml result, so the
            // null test in this message refers to the NyGen lookup only.
            if (!ToolInfoManager.TryGetInfo(ToolId.NyGen, out nyToolInfo) ||
                nyToolInfo.Version.CompareTo(NyGenVersion.Major, NyGenVersion.Minor) < 0)
            {
                ReLoadEmpty(project, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.ProgramVersionIncorrect,
                  nyToolInfo == null ? ToolId.NyGen.GetDescription() : nyToolInfo.Id.GetDescription(),
                  string.Format("{0:D}.{1:D2}", NyGenVersion.Major, NyGenVersion.Minor));
                return false;
            }
            return true;
        }

        /// <summary>
        /// ViewModel.Building stays true until the outer finally, whichever path returns.
        /// checkProjectStatus is captured by the task's closures and is the value returned, so a
        /// failure on the worker thread reaches the result through the dispatcher callback that
        /// clears it.
        /// </summary>
        protected override Boolean Build(System.Windows.Window window, QSpeechProject project, BuildRemoveResult result)
        {
            try
            {
                ViewModel.Building = true;
                Boolean checkProjectStatus = true;
                var cancellationTokenSource = new CancellationTokenSource();

                // The dialog receives the same token source that the worker polls between its
                // steps.
                var progressBarDialog = new Quaneno.Gui.Wpf.ProgressBarDialog(cancellationTokenSource)
                {
                    Title = ViewModel.XmlLanguageDataProvider.GetXmlDataProviderString("//BuildNY4ProgressingTitle"),
                    Owner = window,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ProgressingText = ViewModel.XmlLanguageDataProvider.GetXmlDataProviderString("//BuildProgressingText"),
                    CanClose = true
                };
                project.ProgressChanged += progressBarDialog.ProgressValueChanged;

                String qcPath = String.Empty;
                try
                {
                    // Example: a ProjectPath of C:\work\demo.prj gives qcPath
                    // C:\work\demo_NY4.prj, htm path C:\work\demo_NY4.htm, the build target
                    // C:\work\demo_NY4.qc, and a bin path with the BIN type's extension.
                    String Extension = Path.GetExtension(ViewModel.ProjectStatus.ProjectPath);
                    String fileNameWithoutExtension = Path.GetFileNameWithoutExtension(ViewModel.ProjectStatus.ProjectPath);
                    String Path1 = Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath);

                    qcPath = Path.Combine(Path1, fileNameWithoutExtension + "_NY4" + Extension);
                    var binFilePath = Path.ChangeExtension(qcPath, FileType.BIN.GetFileTypeExtension());
                    var htmFilePath = Path.ChangeExtension(qcPath, "htm");


                    var task = new Task(new System.Action(delegate {
                        // The worker thread takes the view model's culture, so culture-dependent
                        // formatting and resources on this thread match the selected language.
                        Thread.CurrentThread.CurrentCulture = ViewModel.CultureInfo;
                        Thread.CurrentThread.CurrentUICulture = ViewModel.CultureInfo;

                        // Progress values arrive on the worker thread and are posted to the
                        // dialog's dispatcher with BeginInvoke, so the worker never waits for the
                        // UI.
                        var progressHandle = new RelayProgressHandler(delegate(Int32 progress, Object state)
                        {
                            progressBarDialog.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                progressBarDialog.ProgressBarValue = progress;
                            }));
                        });
                        try
                        {

                            // Old outputs are deleted first, so the later bin-existence check
                            // cannot pass on a file left by an earlier build.
                            if (File.Exists(qcPath))
                                File.Delete(qcPath);
                            if (File.Exists(binFilePath))
                                File.Delete(binFilePath);
                            if (File.Exists(htmFilePath))
                                File.Delete(htmFilePath);

                            // Cancellation is polled between steps and turned into an
                            // ApplicationException, so it takes the same catch path as a real
                            // error and its message is what the user sees.
                            if (cancellationTokenSource.Token.IsCancellationRequested)
                                throw new ApplicationException(MessageFactory.GetMessage(ErrorCode.ActionIsCancled));
                            project.Demo(qcPath);

                            if (cancellationTokenSource.Token.IsCancellationRequested)
                                throw new ApplicationException(MessageFactory.GetMessage(ErrorCode.ActionIsCancled));

                            // The demo step counts as the first 10 percent. The range handler is
                            // given 10 and 99 for the build manager's progress, leaving 100 for
                            // the finally block.
                            progressHandle.ProgressChange(10);
                            RangeProgressHandler rangeProgressHandle = new RangeProgressHandler(progressHandle, 10, 99);

                            var qcodeBuildManager = new QCodeBuildManager();
                            qcodeBuildManager.ProgressChanged += delegate(object sender, System.ComponentModel.ProgressChangedEventArgs args)
                            {
                                rangeProgressHandle.ProgressChange(args.ProgressPercentage, args.UserState);
                            };

                            if (cancellationTokenSource.Token.IsCancellationRequested)
                                throw new ApplicationException(MessageFactory.GetMessage(ErrorCode.ActionIsCancled));
                            BuildResult buildResult;
                            // The token is passed on as well, so the build itself can observe
                            // cancellation, not only the checks around it.
                            qcodeBuildManager.Build(Path.ChangeExtension(qcPath, "qc"), ViewModel.QSpeechProject, GuiFactory.QuanenoProductName, 0, out buildResult, cancellationToken: cancellationTokenSource.Token);

                            if (cancellationTokenSource.Token.IsCancellationRequested)
                                throw new ApplicationException(MessageFactory.GetMessage(ErrorCode.ActionIsCancled));
                        }
                        catch (Exception e)
                        {
                            // Send priority puts closing the dialog, clearing the flag,
                            // ReLoadEmpty and the error box ahead of other queued work. Because
                            // the dialog closes from inside this callback, the flag is already
                            // false when ShowDialog returns.
                            progressBarDialog.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                progressBarDialog.EnforceClose();
                                checkProjectStatus = false;
                                ReLoadEmpty(project, result);
                                MessageBoxFactory.ErrorMessageBoxShow(window, e.Message, System.Windows.MessageBoxButton.OK);
                            }), System.Windows.Threading.DispatcherPriority.Send);
                        }
                        finally
                        {
                            // Runs after success, failure or cancellation. Any bin file present is
                            // converted to the htm report, then progress is set to 100 and the
                            // dialog is closed so ShowDialog can return.
                            if(File.Exists(binFilePath))
                            Quaneno.Bin.Html.HtmlManager.GenerateHtml(binFilePath, htmFilePath);

                            progressHandle.ProgressChange(100);
                            progressBarDialog.Dispatcher.BeginInvoke(new System.Action(progressBarDialog.EnforceClose), System.Windows.Threading.DispatcherPriority.Send);
                        }
                    }), cancellationTokenSource.Token);

                    // The task starts only after the dialog has rendered, so progress updates and
                    // the closing calls have a live window to reach.
                    progressBarDialog.ContentRendered += new EventHandler(delegate(object sender, EventArgs args)
                    {
                        task.Start();
                    });
                    // Blocks until the dialog closes, while its message loop runs the callbacks
                    // the worker posts.
                    progressBarDialog.ShowDialog();
                }
                catch (Exception e)
                {
                    // Handles failures raised on the UI thread while preparing paths or showing
                    // the dialog, the same way the worker's catch does.
                    progressBarDialog.EnforceClose();
                    checkProjectStatus = false;
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.ErrorMessageBoxShow(window, e.Message, System.Windows.MessageBoxButton.OK);
                }

                // Check whether the built bin file exists or not.
                if (checkProjectStatus)
                {
                    // No exception was reported, so the bin file's presence is the success test; a
                    // missing bin file becomes BuildFailt.
                    if (String.IsNullOrEmpty(qcPath) || !File.Exists(Path.ChangeExtension(qcPath, FileType.BIN.GetFileTypeExtension())))
                    {
                        ReLoadEmpty(project, result);
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.BuildFailt);
                        return false;
                    }
                }

                // These notices only inform the user and do not change the returned value;
                // project.Option must be an NY3Option for the casts.
                if (checkProjectStatus && ((NY3Option)project.Option).PWMToggle.Value == Quaneno.Bin.Core.Options.SwitchType.OFF)
                {
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.PwmOutputChange, ((NY3Option)project.Option).PWMToggle.Text); 
                }

                // Only play speeds of exactly 3800 or 3900, after the int cast, trigger this
                // notice.
                if (checkProjectStatus && ((int)((NY3Option)project.Option).PlaySpeed.Value == 3800 || (int)((NY3Option)project.Option).PlaySpeed.Value == 3900))
                {
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.Slower3800_3900Hz, ((NY3Option)project.Option).PlaySpeed.Text);
                }
                return checkProjectStatus;
            }
            finally
            {
                ViewModel.Building = false;
            }
        }
    }
}
