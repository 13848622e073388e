/*
 * Keeps a running build log in Message, driven by build service events. BeforeBuild resets the log
 * to a begin line, and building messages and builder log lines are appended to it. On completion
 * the service's result adds a line with the warning and error counts, and the builder's result
 * adds per-page RAM usage lines. Appends are queued on the UI dispatcher, while the two resets
 * (BeforeBuild and a new editor) assign Message directly.
 */
namespace Quaneno.QCode.Wpf.ViewModel
{
    using GalaSoft.MvvmLight;
    using Quaneno.QCode.Wpf.Service;
    using Quaneno.QCode.Compiler;
    using System.Windows;

    public class BuildMessageViewModel : ViewModelBase
    {
        public BuildMessageViewModel(BuildService build)
        {
            // Assigning instead of appending makes each build's log start with only the begin
            // line, which shows just the file-name part of e.FileName.
            build.BeforeBuild += (e) =>
            {
                this.Message = MessageService.GetMessage((int)QCodeMessageCodes.BeginBuildProject, System.IO.Path.GetFileName(e.FileName)) + System.Environment.NewLine;
            };
            build.BuildCompleted += (BuildingResult) =>
              {
                  // Severities other than Warning and Error are not counted. For example, messages
                  // Warning, Error, Warning give warning 2 and error 1, which are passed as format
                  // arguments to the success or failure text.
                  int warning = 0;
                  int error = 0;

                  foreach (var message in BuildingResult.Messages)
                  {
                      switch (message.Severity)
                      {
                          case Quaneno.Core.MessageSeverity.Warning:
                              warning++;
                              break;
                          case Quaneno.Core.MessageSeverity.Error:
                              error++;
                              break;
                      }
                  }

                  // Only Succeeded selects the success text; any other result code selects the
                  // failure text.
                  if (BuildingResult.Result == CompileResultCode.Succeeded)
                  {
                      AddMessage(MessageService.GetMessage((int)QCodeMessageCodes.BuildSuccessMessage, warning, error));
                  }
                  else
                  {
                      AddMessage(MessageService.GetMessage((int)QCodeMessageCodes.BuildFailedMessage, warning, error));
                  }
              };
            build.BuildingMeaasge += (message) =>
              {
                  this.AddMessage(message);
              };

            build.Builder.LogMessage += this.Builder_LogMessage;
            build.Builder.BuildCompleted += this.Builder_BuildCompleted;
            Editor.LayoutManager.OnCreateEditor += this.LayoutManager_OnCreateEditor;
        }

        /// <summary>
        /// Opening an editor clears the log by direct assignment, so no pending dispatcher append
        /// is involved.
        /// </summary>
        private void LayoutManager_OnCreateEditor(ICSharpCode.AvalonEdit.TextEditor obj)
        {
            this.Message = string.Empty;
        }

        private void Builder_BuildCompleted(object sender, BuildingResult e)
        {
            var exec = e.GetExtraResult<IRamContextBuildingResult>();

            // When no RAM-context result is attached, nothing is appended, not even the "no RAM"
            // message.
            if (exec != null)
            {
                if (exec.UserRamContexts.Count > 0)
                {
                    this.AddMessage(MessageService.GetMessage((int)QCodeMessageCodes.RamUsageSummary));

                    foreach (var context in exec.UserRamContexts)
                    {
                        var info = context.Value;
                        var page = info.Page;

                        // Pages with an empty UserRams list get no line. The range is taken from
                        // the first and last entries: first IndexR 3 and last 7 gives "R3 ~ R7",
                        // and a last index not greater than the first gives just "R3".
                        if (info.UserRams.Count > 0)
                        {
                            var startr = info.UserRams[0].IndexR;
                            var endr = info.UserRams[info.UserRams.Count - 1].IndexR;
                            var rs = endr > startr ? string.Format("R{0} ~ R{1}", startr, endr) : string.Format("R{0}", startr);

                            var startx = info.UserRams[0].IndexX;
                            var endx = info.UserRams[info.UserRams.Count - 1].IndexX;
                            var xs = endx > startx ? string.Format("X{0} ~ X{1}", startx, endx) : string.Format("X{0}", startx);
                            // Produces lines such as "Page2: R3 ~ R7, X0".
                            this.AddMessage(string.Format("Page{0}: {1}, {2}", page, rs, xs));
                        }
                    }
                }
                else
                {
                    this.AddMessage(MessageService.GetMessage((int)QCodeMessageCodes.NoRamUseage));
                }
            }
        }

        private void Builder_LogMessage(string message)
        {
            this.AddMessage(message);
        }

        private void AddMessage(string message)
        {
            // BeginInvoke returns at once, so build threads are not blocked, and queued appends
            // run on the UI thread in the order they were queued.
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                this.Message += message + System.Environment.NewLine;
            }));
        }

        private string _message;

        public string Message
        {
            get
            {
                return this._message;
            }
            set
            {
                if (this._message != value)
                {
                    this._message = value;
                    this.RaisePropertyChanged("Message");
                }
            }
        }
    }
}
