/*
 * Runs the Q-Sound tool on the single selected section and, if the tool reports an output file
 * that exists, points the section's Path at it. Execute prefers the registered tool info when its
 * version compares above 1.70. Otherwise it launches Q-Sound.exe from the application folder with
 * redirected output, feeds each stdout line to the nested parser, and captures the file name
 * through the ReturnFile event. The nested data classes carry the file name in plain or Base64
 * UTF-8 form, and QSoundConsoleReturnFile can write it back as a console line the parser accepts.
 * The window's load timer is paused for the run and restarted in finally.
 */
using Quaneno.VoiceEncoder.Factory;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Quaneno.Audio.Gui;
using Quaneno.Audio.Gui.Core;
using Quaneno.Tools;
using Quaneno.Tools.QSound;
using Quaneno.Util;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Gui;
using Quaneno.VoiceEncoder.Properties;
using Res = Quaneno.VoiceEncoder.Properties.Resources;


namespace Quaneno.VoiceEncoder.Command
{
    public class Section_QSoundCommand : absMenuItemCommand
    {
        internal DataGrid DataGrid { get; private set; }
        internal DefaultForm Window { get; private set; }
        /// <summary>
        /// The one selected Section, set by CanExecute, or null when zero or several items are
        /// selected.
        /// </summary>
        internal Audio.Gui.Core.Section Section { get; private set; }

        private readonly QSoundConsoleParser _consoleParser = new QSoundConsoleParser();

        internal Section_QSoundCommand(ViewModel viewModel) :
            base(viewModel, Core.MenuItemType.QSound)
        { }

        /// <summary>
        /// The running process, cleared by ProcessOnExited; WaitForExit and the exit handler both
        /// lock on it.
        /// </summary>
        private Process _process;
        private int _exitCode;

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = false;
                if (this.CanExecute(parameter) == false)
                    throw new Exception();

                GuiFactory.CancelUiEdit(this.Window);
                // The load timer is stopped while the tool runs, and the finally block restarts it
                // on every path.
                this.Window?.LoadTimerStop();

                string filePath = string.Empty;
                if (ToolInfoManager.TryGetInfo(ToolId.QSound, out IToolInfo info) && info.Version.CompareTo(1, 70) > 0)
                {
                    QSoundInvokeParameter param = new QSoundInvokeParameter(Section.Path.Value);
                    // The handler only records the name; the section is updated after WaitForExit,
                    // once the file is known to exist.
                    param.ReturnFile += (sender, file) => { filePath = file.FileName; } ;
                    info.Invoke(param);
                    info.WaitForExit();
                    if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                        Section.Path.Value = filePath;
                }
                else
                {
                    string cmdPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Q-Sound\Q-Sound.exe");
                    if (File.Exists(cmdPath))
                    {
                        var process = new Process();
                        _process = process;
                        {
                            process.StartInfo.FileName = cmdPath;
                            process.StartInfo.RedirectStandardOutput = true;
                            process.StartInfo.RedirectStandardError = true;
                            process.StartInfo.UseShellExecute = false;
                            process.OutputDataReceived += (sender, args) => { StdOut(process, args.Data); };
                            process.ErrorDataReceived += (sender, args) => { StdErr(process, args.Data); };
                            process.StartInfo.Arguments = this.GetCmdParam(Section.Path.Value);
                            // Subscribes to this command's own ReturnFile event, which StdOut
                            // raises when a line parses as a returned file.
                            ReturnFile += (sender, file) => { filePath = file.FileName;};
                            process.Start();
                            process.BeginOutputReadLine();
                            process.BeginErrorReadLine();

                            process.Refresh();
                            process.Exited += ProcessOnExited;
                            // The parameterless Process.WaitForExit called inside also waits for
                            // the redirected output handlers to finish, so filePath is set before
                            // it is read below.
                            WaitForExit();
                            // Setting the event to null drops every subscriber, including the
                            // lambda added above, so a later run does not write into this run's
                            // filePath.
                            ReturnFile = null;

                            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                                Section.Path.Value = filePath;
                        }
                    }
                    else
                    {
                        // Shown when Q-Sound.exe is not found, with the tool's description and
                        // 1.70 as the message arguments.
                        MessageBoxFactory.MessageBoxShow(ErrorCode.E0002, 
                            EnumEx.GetDescription(ToolId.QSound), 
                            "1.70");
                    }
                }

                ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            catch
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            finally
            {
                this.Window?.LoadTimerStart();
            }
        }

        private void StdErr(Process process, string lineText)
        {
            if (string.IsNullOrEmpty(lineText))
                return;

            Console.Error.WriteLine(lineText);
        }

        /// <summary>
        /// Runs on the process output thread for each line; empty lines and lines the parser
        /// rejects are ignored.
        /// </summary>
        private void StdOut(Process process, string lineText)
        {
            if (string.IsNullOrEmpty(lineText)) return;

            if (_consoleParser.TryParse(lineText, out IConsoleMessage msg))
            {
                if (msg is QSoundConsoleReturnFile file)
                {
                    this.OnReturnFile(file);
                }
            }
        }

        public event EventHandler<QSoundConsoleReturnFile> ReturnFile;
        private void OnReturnFile(QSoundConsoleReturnFile e)
        {
            this.ReturnFile?.Invoke(this, e);
        }

        /// <summary>
        /// Builds the argument string from the quoted file path and the /e switch, so a.wav becomes
        /// "a.wav" /e.
        /// </summary>
        private string GetCmdParam(string filePath)
        {
            var param = new StringBuilder();
            param.AppendFormat("\"{0}\"", filePath);

            param.Append($" /e");
            return param.ToString();
        }

        public void WaitForExit()
        {
            if (_process == null) return;
            lock (_process)
            {
                _process.WaitForExit();
            }
        }

        /// <summary>
        /// Records the exit code, closes the process and clears _process under the same lock that
        /// WaitForExit takes.
        /// </summary>
        private void ProcessOnExited(object sender, EventArgs eventArgs)
        {
            if (_process != null)
            {
                lock (_process)
                {
                    _exitCode = _process.ExitCode;
                    _process.Close();
                    _process = null;
                }
            }
        }
        public override bool CanExecute(object parameter)
        {

            try
            {
                if (this.Window == null) this.Window = parameter as DefaultForm;
                if (this.Window == null) return SetEnabled(false);
                if (this.DataGrid == null) this.DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                if (this.DataGrid == null) return SetEnabled(false);

                // Exactly one selected item is required. If it is not a Section, OfType yields
                // nothing, indexing [0] throws, and the catch disables the command.
                if (this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Where(item => item.IsSelected.Value).Count() == 1)
                    this.Section = this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items
                                    .Where(item => item.IsSelected.Value)
                                    .OfType<Audio.Gui.Core.Section>().ToList()[0];
                else
                    this.Section = null;

                // Enabled only for a selected Section whose IsSupportQSound is true.
                return SetEnabled(ViewModel.VoiceEncoderProject.VoiceSection.Count > 0 && 
                    (this.Section != null) && 
                    this.Section.IsSupportQSound);
            }
            catch
            {
                return SetEnabled(false);
            }
        }

        /// <summary>
        /// Turns one stdout line into an IConsoleMessage. Patterns are tried from most to least
        /// specific: a line with FileNameBase64 would also match the plain JSON pattern, and any
        /// line containing "File " followed by text matches the last one. None is anchored and all
        /// ignore case, so "File out.wav" yields the name out.wav.
        /// </summary>
        private sealed class QSoundConsoleParser
        {
            private readonly Regex _fileRegex = new Regex("File (.+)", RegexOptions.IgnoreCase);
            private readonly Regex _base64JsonRegex = new Regex(@"File (\{.+FileNameBase64.+\})", RegexOptions.IgnoreCase);
            private readonly Regex _jsonRegex = new Regex(@"File (\{.+FileName.+\})", RegexOptions.IgnoreCase);

            public bool TryParse(string text, out IConsoleMessage msg)
            {
                msg = null;

                Match match = this._base64JsonRegex.Match(text);
                // Once a JSON pattern matches, its result is final: a failed deserialization
                // returns false without trying the plainer patterns.
                if (match.Success)
                    return this.TryBase64Json(match.Groups[1].Value, out msg);

                match = this._jsonRegex.Match(text);
                if (match.Success)
                    return this.TryJson(match.Groups[1].Value, out msg);

                match = this._fileRegex.Match(text);
                if (match.Success)
                {
                    msg = new QSoundConsoleReturnFile(match.Groups[1].Value);
                    return true;
                }

                return false;
            }

            private bool TryJson(string text, out IConsoleMessage msg)
            {
                var jsonConverter = new System.Web.Script.Serialization.JavaScriptSerializer();
                try
                {
                    QSoundReturnFileData data = jsonConverter.Deserialize<QSoundReturnFileData>(text);
                    msg = new QSoundConsoleReturnFile(data);
                }
                catch (Exception)
                {
                    msg = null;
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Deserialization and Base64 decoding both happen inside the try, so malformed JSON, a
            /// missing FileNameBase64 or invalid Base64 all end in false.
            /// </summary>
            private bool TryBase64Json(string text, out IConsoleMessage msg)
            {
                var jsonConverter = new System.Web.Script.Serialization.JavaScriptSerializer();
                try
                {
                    var base64Data = jsonConverter.Deserialize<QSoundReturnFileBase64Data>(text);
                    msg = new QSoundConsoleReturnFile(base64Data.GetData());
                }
                catch (Exception)
                {
                    msg = null;
                    return false;
                }

                return true;
            }
        }


        /// <summary>
        /// Plain file name; GetBase64Data encodes it as UTF-8 bytes in Base64, the inverse of
        /// QSoundReturnFileBase64Data.GetData.
        /// </summary>
        internal class QSoundReturnFileData
        {
            public string FileName { get; set; }

            public QSoundReturnFileBase64Data GetBase64Data()
            {
                return new QSoundReturnFileBase64Data
                {
                    FileNameBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.FileName))
                };
            }
        }

        internal class QSoundReturnFileBase64Data
        {
            public string FileNameBase64 { get; set; }

            public QSoundReturnFileData GetData()
            {
                return new QSoundReturnFileData
                {
                    FileName = Encoding.UTF8.GetString(Convert.FromBase64String(this.FileNameBase64))
                };
            }
        }

        /// <summary>
        /// Event argument and console message for a returned file. GetConsoleText writes "File "
        /// plus the JSON of the Base64 form, which the parser's first pattern reads back into the
        /// same name.
        /// </summary>
        public sealed class QSoundConsoleReturnFile : EventArgs, IConsoleMessage
        {
            private readonly QSoundReturnFileData _data;

            public QSoundConsoleReturnFile(string filename)
            {
                this._data = new QSoundReturnFileData { FileName = filename };
            }

            internal QSoundConsoleReturnFile(QSoundReturnFileData data)
            {
                this._data = data;
            }

            public string FileName => this._data.FileName;

            public string GetConsoleText()
            {
                var jsonConverter = new System.Web.Script.Serialization.JavaScriptSerializer();
                string data = jsonConverter.Serialize(this._data.GetBase64Data());
                return "File " + data;
            }

            public override string ToString()
            {
                return this.GetConsoleText();
            }
        }
    }
}
