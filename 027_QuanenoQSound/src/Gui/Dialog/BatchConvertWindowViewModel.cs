/*
 * Lets the user pick audio files, check them, and convert each one to a Nyw file in a chosen
 * folder, with an optional batch split by silence. The add-files path and the conversion path work
 * the same way. Each resets BuildCount and Messages, opens a modal ProcessWindow whose progress
 * bar is bound to BuildCount, and starts a BackgroundWorker once that window has rendered. When
 * the window closes, any grouped errors are shown. Both workers read the option properties and add
 * to Messages and SourceFiles, so these are state they share with the UI thread. The WSK path
 * parses cue points, sections and segments itself, while the other formats come through
 * AudioManager.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Wave;
using WaveFormat = NAudio.Wave.WaveFormat;
using Quaneno.Core;
using Quaneno.QSound.Core;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Service;
using Quaneno.QSound.Util;
using Quaneno.QSound.WSK;
using Quaneno.QSound.WSK.Chunk;
using Quaneno.Util;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Speech.AudioFormat;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.Gui.Dialog
{
    /// <summary>
    /// BatchConvertWindowのビューモデル
    /// </summary>
    internal class BatchConvertWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts with the output folder that BrowseFolder last saved in the registry. A missing or
        /// non-string value gives an empty string, so OtherFolder is never null after construction.
        /// </summary>
        internal BatchConvertWindowViewModel()
        {
            var folder = RegistryClass.GetRegistryValue(
                RegistryLocation.CurrentUser, ToolName.QSound, RegKey.BatchConvertFolder) as string;
            _otherFolder = string.IsNullOrEmpty(folder) ? string.Empty : folder;
        }

        /// <summary>
        /// Cleared while a worker is running and set again in its completion handler. Drop checks
        /// it to ignore drops during a run.
        /// </summary>
        private bool _isNotRunning = true;

        /// <summary>
        /// 実行中かどうか
        /// </summary>
        public bool IsNotRunning
        {
            get => _isNotRunning;
            set
            {
                if (_isNotRunning != value)
                {
                    _isNotRunning = value;
                    RaisePropertyChanged(nameof(IsNotRunning));
                }
            }
        }

        /// <summary>
        /// Default threshold of -4000, handed unchanged to TrimConfigure.Volume when SplitEnabled
        /// is set in RunBatchDoWork.
        /// </summary>
        private int _splitValue = -40 * 100;

        /// <summary>
        /// しきい値
        /// </summary>
        public int SplitValue
        {
            get => _splitValue;
            set
            {
                if (_splitValue != value)
                {
                    _splitValue = value;
                    RaisePropertyChanged(nameof(SplitValue));
                }
            }
        }

        /// <summary>
        /// Default silence length of 100, handed unchanged to TrimConfigure.MiniLength for the
        /// batch split.
        /// </summary>
        private int _splitMuteLength = 100;

        /// <summary>
        /// 無音時間
        /// </summary>
        public int SplitMuteLength
        {
            get => _splitMuteLength;
            set
            {
                if (_splitMuteLength != value)
                {
                    _splitMuteLength = value;
                    RaisePropertyChanged(nameof(SplitMuteLength));
                }
            }
        }

        private bool _splitEnabled;

        /// <summary>
        /// 一括分割を行うかどうか
        /// </summary>
        public bool SplitEnabled
        {
            get => _splitEnabled;
            set
            {
                if (_splitEnabled != value)
                {
                    _splitEnabled = value;
                    RaisePropertyChanged(nameof(SplitEnabled));
                }
            }
        }

        private bool _hidePath;

        /// <summary>
        /// パスを表示しないかどうか
        /// </summary>
        public bool HidePath
        {
            get => _hidePath;
            set
            {
                if (_hidePath != value)
                {
                    _hidePath = value;
                    RaisePropertyChanged(nameof(HidePath));
                }
            }
        }

        /// <summary>
        /// Output location choice. Any value other than TargetFolder.Original makes RunBatchDoWork
        /// write into OtherFolder.
        /// </summary>
        private TargetFolder _Target;

        /// <summary>
        /// 出力先フォルダ(同じ場所に出力するか、それとも違う場所に出力するか)
        /// </summary>
        public TargetFolder Target
        {
            get => _Target;
            set
            {
                if (_Target != value)
                {
                    _Target = value;
                    RaisePropertyChanged(nameof(Target));
                }
            }
        }


        private string _otherFolder;

        /// <summary>
        /// 違う場所に出力するときのフォルダパス
        /// </summary>
        public string OtherFolder
        {
            get => _otherFolder;
            set
            {
                if (_otherFolder != value)
                {
                    _otherFolder = value;
                    RaisePropertyChanged(nameof(OtherFolder));
                }
            }
        }

        /// <summary>
        /// When false, RunBatchDoWork skips any file whose output path already exists and reports
        /// M0032 for it.
        /// </summary>
        private bool _overwriterExistingFiles;

        /// <summary>
        /// 同じファイル名で書き込むかどうか
        /// </summary>
        public bool OverwriterExistingFiles
        {
            get => _overwriterExistingFiles;
            set
            {
                if (_overwriterExistingFiles != value)
                {
                    _overwriterExistingFiles = value;
                    RaisePropertyChanged(nameof(OverwriterExistingFiles));
                }
            }
        }

        private bool _deleteSourceFile;

        /// <summary>
        /// 元ファイルを削除するかどうか
        /// </summary>
        public bool DeleteSourceFile
        {
            get => _deleteSourceFile;
            set
            {
                if (_deleteSourceFile != value)
                {
                    _deleteSourceFile = value;
                    RaisePropertyChanged(nameof(DeleteSourceFile));
                    // Turning deletion on also forces RemoveFromSourceList on, so deleted files do
                    // not stay listed. Turning deletion off leaves RemoveFromSourceList as it is.
                    if (_deleteSourceFile)
                        RemoveFromSourceList = true;
                }
            }
        }

        private bool _removeFromSourceList;

        /// <summary>
        /// 実行後にソースリストから削除するか
        /// </summary>
        public bool RemoveFromSourceList
        {
            get => _removeFromSourceList;
            set
            {
                if (_removeFromSourceList != value)
                {
                    _removeFromSourceList = value;
                    RaisePropertyChanged(nameof(RemoveFromSourceList));
                }
            }
        }

        /// <summary>
        /// "*.*" or an empty string keeps the source base name with the Nyw extension. Any other
        /// value is parsed as basename.extension, where "*" is a placeholder.
        /// </summary>
        private string _outputFilenameTemplate = "*.*";

        /// <summary>
        /// ファイル名テンプレート
        /// </summary>
        public string OutputFilenameTemplate
        {
            get => _outputFilenameTemplate;
            set
            {
                if (_outputFilenameTemplate != value)
                {
                    _outputFilenameTemplate = value;
                    RaisePropertyChanged(nameof(OutputFilenameTemplate));
                }
            }
        }

        /// <summary>
        /// Count of files handled so far in the current run. Each worker sets it from
        /// ReportProgress, and each ProcessWindow binds its progress bar to it one-way.
        /// </summary>
        private int _buildCount;

        public int BuildCount
        {
            get => _buildCount;
            set
            {
                if (_buildCount != value)
                {
                    _buildCount = value;
                    RaisePropertyChanged(nameof(BuildCount));
                }
            }
        }

        /// <summary>
        /// One entry per distinct message text, each holding every file path that produced it. It
        /// is created lazily, so the getter never returns null.
        /// </summary>
        private ObservableCollection<Message> _messages;

        /// <summary>
        /// 入力ファイルの処理中に発生したエラーメッセージ
        /// </summary>
        public ObservableCollection<Message> Messages
        {
            get => _messages ?? (_messages = new ObservableCollection<Message>());
            set
            {
                if (_messages != value)
                {
                    _messages = value;
                    RaisePropertyChanged(nameof(Messages));
                }
            }
        }

        /// <summary>
        /// Groups errors by their exact text. A second file with the same message is added to the
        /// existing entry's FilePath list instead of creating a new entry. It is called from the
        /// worker threads.
        /// </summary>
        private void SetMessage(string messageString, string filePath)
        {
            var message = Messages.FirstOrDefault(m => m.Title == messageString);
            if (message == null)
                Messages.Add(new Message { Title = messageString, FilePath = new ObservableCollection<string> { filePath } });
            else
                message.FilePath.Add(filePath);
        }

        /// <summary>
        /// Current input list. It is created lazily, and the ListBox selection and the Remove/Run
        /// commands are evaluated against it.
        /// </summary>
        private ObservableCollection<string> _sourceFiles;

        /// <summary>
        /// 入力ファイル
        /// </summary>
        public ObservableCollection<string> SourceFiles
        {
            get => _sourceFiles ?? (_sourceFiles = new ObservableCollection<string>());
            set
            {
                if (_sourceFiles != value)
                {
                    _sourceFiles = value;
                    RaisePropertyChanged(nameof(SourceFiles));
                }
            }
        }

        /// <summary>
        /// Checks the given paths on a background worker and appends the accepted ones to
        /// SourceFiles. ShowDialog blocks this method until the ProcessWindow closes, so the error
        /// window opens only after the worker has filled Messages.
        /// </summary>
        private void AddFiles(ICollection<string> filePaths, Window owner)
        {
            BuildCount = 0;
            Messages.Clear();
            var pw = new ProcessWindow
            {
                Owner = owner,
                Maximum = filePaths.Count,
            };
            // Maximum is the number of paths, and the bar follows BuildCount, which the worker
            // sets to the count of paths handled so far.
            pw.SetBinding(ProcessWindow.ProgressBarValueProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath(nameof(BuildCount)),
                Mode = BindingMode.OneWay,
            });
            // The worker starts only after the progress window has rendered. Starting it earlier
            // could report progress or completion before the dialog is on screen.
            pw.ContentRendered += (sender, args) =>
            {
                IsNotRunning = false;
                var work = new BackgroundWorker { WorkerReportsProgress = true };
                work.DoWork += AddFilesDoWork;
                work.ProgressChanged += (o, e) => BuildCount = e.ProgressPercentage;
                work.RunWorkerCompleted += (o, e) =>
                {
                    // The worker stores its list in e.Result before doing anything else, so this
                    // cast gets a list even if the loop broke off with an exception.
                    var result = (List<string>)e.Result;
                    if (result.Count != 0)
                    {
                        foreach (var file in result)
                            SourceFiles.Add(file);
                        // Raised explicitly after the bulk add so that bindings and command states
                        // that depend on SourceFiles are evaluated again.
                        RaisePropertyChanged(nameof(SourceFiles));
                    }
                    IsNotRunning = true;
                };
                work.RunWorkerAsync(filePaths);
            };
            pw.ShowDialog();

            // エラーメッセージがあれば表示する
            if (Messages.Count != 0)
            {
                var mw = new MessageWindow { Owner = owner, DataContext = this };
                mw.ShowDialog();
            }
        }

        /// <summary>
        /// Accepts a path only if it passes these checks in order: readable as WAV/MP3/Nyw or
        /// parsable as .wsk (M0026), at least 128 samples (M0027), a supported sample rate (M0028),
        /// and not already listed (M0029). Rejected paths are reported through SetMessage and
        /// nothing else.
        /// </summary>
        private void AddFilesDoWork(object sender, DoWorkEventArgs e)
        {
            var addFiles = new List<string>();
            // The list is assigned to e.Result up front, so the completion handler always receives
            // it.
            e.Result = addFiles;
            var worker = sender as BackgroundWorker;

            try
            {
                var progress = 0;
                // The argument is the collection passed to RunWorkerAsync by AddFiles. The counter
                // goes up once per path, whether the path is accepted or rejected.
                foreach (string filePath in (ICollection<string>)e.Argument)
                {
                    progress++;
                    try
                    {
                        int sampleRate;
                        int sampleCount;
                        var audioSourceResult = AudioManager.Read(filePath, new AudioReadConfigure(configure: null));
                        if (audioSourceResult.IsReadOk)
                        {
                            // The && terms bind tighter than ||, so the source is rejected if it
                            // is not an IRawAudioSource or if its type is none of Wav, Mp3 or Nyw.
                            if (!(audioSourceResult.AudioSource is IRawAudioSource rawSource) ||
                                audioSourceResult.AudioSource.FileType != FileType.Wav &&
                                audioSourceResult.AudioSource.FileType != FileType.Mp3 &&
                                audioSourceResult.AudioSource.FileType != FileType.Nyw)
                            {
                                SetMessage(MessageService.GetMessage("M0026"), filePath);
                                continue;
                            }

                            // The format object is cast to SpeechAudioFormatInfo to get the sample
                            // rate. The sample count comes from the format itself.
                            sampleRate = ((SpeechAudioFormatInfo)rawSource.Format).SamplesPerSecond;
                            sampleCount = rawSource.Format.SampleCount;
                        }
                        else
                        {
                            // A read failure is only retried as WSK when the extension,
                            // lowercased, is exactly ".wsk". Every other unreadable file is
                            // reported as M0026.
                            string wskExtension = Path.GetExtension(filePath);
                            wskExtension = wskExtension?.ToLower();
                            if (string.IsNullOrEmpty(wskExtension) ||
                                wskExtension != ".wsk")
                            {
                                SetMessage(MessageService.GetMessage("M0026"), filePath);
                                continue;
                            }
                            try
                            {
                                var wskFile = new WSKFile(filePath);
                                wskFile.Close();
                                // The header is enough here: the frame count is DataSize /
                                // BlockAlign. For example, 4096 data bytes with a BlockAlign of 2
                                // give 2048 samples, which passes the 128 check. Any exception
                                // while parsing is reported as M0026.
                                sampleCount = wskFile.DataSize / wskFile.BlockAlign;
                                sampleRate = wskFile.SampleRate;
                            }
                            catch
                            {
                                SetMessage(MessageService.GetMessage("M0026"), filePath);
                                continue;
                            }
                        }

                        // Files under 128 samples are refused. The same limit is checked again in
                        // RunBatchDoWork.
                        if (sampleCount < 128)
                        {
                            SetMessage(MessageService.GetMessage("M0027"), filePath);
                            continue;
                        }
                        if (!ProjectService.IsSupportedSampleRateForUI(sampleRate))
                        {
                            SetMessage(MessageService.GetMessage("M0028"), filePath);
                            continue;
                        }

                        // Exact, case-sensitive string comparison against both the existing list
                        // and the paths accepted earlier in this run. This catches a file that
                        // appears twice in one drop.
                        if (SourceFiles.Any(sourceFile => sourceFile == filePath) ||
                            addFiles.Any(sourceFile => sourceFile == filePath))
                        {
                            SetMessage(MessageService.GetMessage("M0029"), filePath);
                            continue;
                        }

                        addFiles.Add(filePath);
                    }
                    catch
                    {
                        // nop.
                    }
                    finally
                    {
                        // Runs on every continue as well, so the progress count moves forward for
                        // rejected files. Exceptions outside the checks are swallowed without a
                        // message.
                        worker?.ReportProgress(progress);
                    }
                }
            }
            catch (Exception)
            {
                // nop.
            }
            finally
            {
                // int.MaxValue is above any Maximum, so the bound progress value ends past the end
                // of the bar however the loop finished.
                worker?.ReportProgress(int.MaxValue);
            }
        }

        private ICommand _addFilesCommand;

        /// <summary>
        /// Each command is created on first access and then reused. The CommandParameter is the
        /// owner Window.
        /// </summary>
        public ICommand AddFilesCommand => _addFilesCommand ?? (_addFilesCommand = new RelayCommand<Window>(AddFiles));

        /// <summary>
        /// Produces "Voice File (*.nyw, *.wav, *.mp3, *.wsk)|*.nyw;*.wav;*.mp3;*.wsk" followed by
        /// one entry per type, such as "NYW File (*.nyw)|*.nyw".
        /// </summary>
        private string OpenFileFilter
        {
            get
            {
                var extensions = new[] { "*.nyw", "*.wav", "*.mp3", "*.wsk" };
                var filter = new List<string> { $"Voice File ({string.Join(", ", extensions)})|{string.Join(";", extensions)}" };
                filter.AddRange(extensions.Select(extension => $"{extension.Replace("*.", string.Empty).ToUpper()} File ({extension})|{extension}"));
                return string.Join("|", filter);
            }
        }

        /// <summary>
        /// Opens a multi-select file dialog and passes the chosen paths to the checking overload.
        /// Cancel does nothing.
        /// </summary>
        private void AddFiles(Window window)
        {
            var dlg = new System.Windows.Forms.OpenFileDialog
            {
                RestoreDirectory = true,
                AddExtension = true,
                Multiselect = true,
                Filter = OpenFileFilter,
                CheckFileExists = true,
                DefaultExt = "wav",
            };
            var result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
                AddFiles(dlg.FileNames, window);
        }

        private ICommand _removeSelectFilesCommand;

        /// <summary>
        /// Availability depends on the current ListBox selection, which is found again from the
        /// window each time WPF asks.
        /// </summary>
        public ICommand RemoveSelectFilesCommand => _removeSelectFilesCommand ?? (_removeSelectFilesCommand = new RelayCommand<Window>(RemoveSelectFiles, CanRemoveSelectFiles));

        /// <summary>
        /// Enabled only if the window holds a ListBox and at least one selected string item is
        /// still in SourceFiles.
        /// </summary>
        private bool CanRemoveSelectFiles(Window window)
        {
            var listBox = GetFirstChildOfTypes<ListBox>(window);
            return listBox != null &&
                listBox.SelectedItems.OfType<string>().Any(filePath => SourceFiles.IndexOf(filePath) != -1);
        }

        /// <summary>
        /// Returns the first match in the order GetChildOfTypes builds, which is the element
        /// itself, then its content subtree, then its visual children. It returns null when nothing
        /// matches.
        /// </summary>
        private static T GetFirstChildOfTypes<T>(DependencyObject depObj)
            where T : DependencyObject
        {
            var children = GetChildOfTypes<T>(depObj);
            return children.Count > 0 ? children[0] : default;
        }

        // http://stackoverflow.com/questions/636383/wpf-control-find-by-name-solution/1926167#1926167
        private static List<T> GetChildOfTypes<T>(DependencyObject depObj)
            where T : DependencyObject
        {
            // Walks the element, its ContentControl content and its visual children recursively,
            // so the same element can be reached both as content and as a visual child.
            var result = new List<T>();
            if (depObj == null) return result;
            if (depObj is T dep)
                result.Add(dep);

            // Content that is not a DependencyObject, such as a plain string, is not followed.
            if (depObj is ContentControl contentControl &&
                contentControl.Content is DependencyObject)
                result.AddRange(GetChildOfTypes<T>((DependencyObject)contentControl.Content));

            var children = VisualTreeHelper.GetChildrenCount(depObj);
            for (int i = 0; i < children; i++)
                result.AddRange(GetChildOfTypes<T>(VisualTreeHelper.GetChild(depObj, i)));

            // Removes later duplicates by comparing each entry with all earlier ones, keeping the
            // first occurrence and its position. This costs quadratic time in the number of
            // matches.
            for (var i = result.Count - 1; i > 0; i--)
            {
                for (var j = i - 1; j >= 0; j--)
                {
                    if (Equals(result[i], result[j]))
                    {
                        result.RemoveAt(i);
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Removes the selected paths that are present in SourceFiles. Selected items that are not
        /// strings, or not in the list, are ignored.
        /// </summary>
        private void RemoveSelectFiles(Window window)
        {
            var listBox = GetFirstChildOfTypes<ListBox>(window);
            if (listBox != null)
            {
                // The matches are copied into a list first, so the removal loop does not enumerate
                // SelectedItems while SourceFiles changes.
                var items = listBox.SelectedItems.OfType<string>().Where(filePath => SourceFiles.IndexOf(filePath) != -1).ToList();
                var count = SourceFiles.Count;
                foreach (var item in items)
                    SourceFiles.Remove(item);

                // The count comparison raises the notification only when something was actually
                // removed.
                if (count != SourceFiles.Count)
                    RaisePropertyChanged(nameof(SourceFiles));
            }
        }

        private ICommand _removeAllFilesCommand;

        /// <summary>
        /// Can run only while SourceFiles has entries. The window parameter is not used by the
        /// action.
        /// </summary>
        public ICommand RemoveAllFilesCommand =>
            _removeAllFilesCommand ?? (_removeAllFilesCommand = new RelayCommand<Window>(RemoveAllFiles, w => SourceFiles.Count != 0));

        private void RemoveAllFiles(Window window)
        {
            var count = SourceFiles.Count;
            SourceFiles.Clear();
            if (count != SourceFiles.Count)
                RaisePropertyChanged(nameof(SourceFiles));
        }

        private ICommand _browseFolderCommand;

        public ICommand BrowseFolderCommand
        {
            get
            {
                return _browseFolderCommand ??
                       (_browseFolderCommand = new RelayCommand<Window>(
                           BrowseFolder));
            }
        }

        /// <summary>
        /// Lets the user choose OtherFolder. The dialog opens at the current folder only if that
        /// folder still exists.
        /// </summary>
        private void BrowseFolder(Window window)
        {
            var fbd = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = Directory.Exists(OtherFolder) ? OtherFolder : string.Empty };
            var result = fbd.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // The folder is checked again after selection. A missing folder gives M0030, and a
                // folder for which SystemInfo.AreAccessRulesProtected is true gives M0031. Either
                // case leaves OtherFolder unchanged.
                if (!Directory.Exists(fbd.SelectedPath))
                {
                    MessageService.Show("M0030");
                    return;
                }

                if (SystemInfo.AreAccessRulesProtected(fbd.SelectedPath))
                {
                    MessageService.Show("M0031");
                    return;
                }

                OtherFolder = fbd.SelectedPath;
                // Saved under the same key the constructor reads, so the next dialog starts with
                // this folder.
                RegistryClass.SetRegistryValue(
                    RegistryLocation.CurrentUser, ToolName.QSound, RegKey.BatchConvertFolder, OtherFolder);
            }
        }

        private ICommand _runBatchCommand;

        /// <summary>
        /// Disabled while the list is empty, so RunBatch always starts with at least one file.
        /// </summary>
        public ICommand RunBatchCommand => _runBatchCommand ?? (_runBatchCommand = new RelayCommand<Window>(RunBatch, w => SourceFiles.Count != 0));

        /// <summary>
        /// Converts every listed file on a background worker. The worker gets the SourceFiles
        /// collection itself, not a copy. After the progress window closes, this shows either the
        /// grouped errors or the completion message M0033.
        /// </summary>
        private void RunBatch(Window owner)
        {
            BuildCount = 0;
            Messages.Clear();
            var pw = new ProcessWindow
            {
                Owner = owner,
                Maximum = SourceFiles.Count
            };
            pw.SetBinding(ProcessWindow.ProgressBarValueProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath(nameof(BuildCount)),
                Mode = BindingMode.OneWay,
            });
            pw.ContentRendered += (sender, args) =>
            {
                IsNotRunning = false;
                var work = new BackgroundWorker { WorkerReportsProgress = true };
                work.DoWork += RunBatchDoWork;
                work.ProgressChanged += (o, e) => BuildCount = e.ProgressPercentage;
                work.RunWorkerCompleted += (o, e) =>
                {
                    var removeItems = (List<string>)e.Result;
                    // The result holds the files that were saved. They are removed from the list
                    // only when RemoveFromSourceList is set. When deletion is on, that option is
                    // forced on by the DeleteSourceFile setter.
                    if (removeItems.Count != 0 &&
                        RemoveFromSourceList)
                    {
                        foreach (var removeItem in removeItems)
                            SourceFiles.Remove(removeItem);
                        RaisePropertyChanged(nameof(SourceFiles));
                    }
                    IsNotRunning = true;
                };
                work.RunWorkerAsync(SourceFiles);
            };
            pw.ShowDialog();
            // A run that leaves any message shows the message window instead of M0033, even if
            // some files were converted.
            if (Messages.Count > 0)
            {
                var mw = new MessageWindow
                {
                    Owner = owner,
                    DataContext = this,
                };
                mw.ShowDialog();
            }
            else
            {
                MessageService.Show("M0033");
            }
        }

        /// <summary>
        /// Handles each file in this order: output path, template, folder access check, load into a
        /// QSoundFile, length and rate checks, overwrite check, optional re-split, then save and
        /// optional delete. Each failure adds a message and skips the file. Saved paths are
        /// collected into e.Result.
        /// </summary>
        private void RunBatchDoWork(object sender, DoWorkEventArgs e)
        {
            var removeFiles = new List<string>();
            e.Result = removeFiles;
            var worker = sender as BackgroundWorker;
            try
            {
                var progress = 0;
                foreach (var filePath in (ICollection<string>)e.Argument)
                {
                    progress++;
                    try
                    {
                        var outputPath = filePath;
                        // When the output goes to OtherFolder, the folder's existence is checked
                        // for every file, so a folder removed during the run is reported per file
                        // as M0030.
                        if (Target != TargetFolder.Original)
                        {
                            if (!Directory.Exists(OtherFolder))
                            {
                                SetMessage(MessageService.GetMessage("M0030"), filePath);
                                continue;
                            }
                            outputPath = Path.Combine(OtherFolder, Path.GetFileName(outputPath));
                        }
                        // The extension is always replaced by the Nyw one. For example,
                        // "C:\in\a.wav" with Target Original becomes "C:\in\a" plus the Nyw
                        // extension, before the template is applied.
                        outputPath = Path.ChangeExtension(outputPath, FileType.Nyw.GetFileTypeExtension());
                        // 一応出力先のファイル名にディレクトリがなければメッセージを出力して次に進む
                        if (!Directory.Exists(Path.GetDirectoryName(outputPath)))
                        {
                            SetMessage(MessageService.GetMessage("M0030"), filePath);
                            continue;
                        }

                        // Worked example: with output base name "voice" and template "*_x.bak",
                        // the split at the first dot gives basename "*_x" and extension "bak", so
                        // the result is "voice_x.bak". A template "a_*.*" gives "a_voice" with the
                        // Nyw extension.
                        if (!string.IsNullOrEmpty(OutputFilenameTemplate) &&
                            OutputFilenameTemplate != "*.*")
                        {
                            // Only the first dot divides the template. "a.b.c" gives basename "a"
                            // and extension "b.c". With no dot, the whole template is the
                            // basename.
                            var indexOfExtension = OutputFilenameTemplate.IndexOf(".", StringComparison.Ordinal);
                            if (indexOfExtension == -1)
                                indexOfExtension = OutputFilenameTemplate.Length;
                            var basename = OutputFilenameTemplate.Substring(0, indexOfExtension);
                            var extension = string.Empty;
                            // A trailing dot or no dot leaves the remaining length at zero or
                            // below, so the extension stays empty and is replaced with the Nyw
                            // extension further down.
                            if (OutputFilenameTemplate.Length - indexOfExtension - 1 > 0)
                                extension = OutputFilenameTemplate.Substring(indexOfExtension + 1,
                                    OutputFilenameTemplate.Length - indexOfExtension - 1);
                            var newBasename = basename.Replace("*",
                                Path.GetFileNameWithoutExtension(outputPath));
                            extension = extension.Replace("*",
                                FileType.Nyw.GetFileTypeExtension());
                            // A "*" in the extension part becomes the Nyw extension, and an empty
                            // extension falls back to it, so the file name always has an
                            // extension.
                            if (string.IsNullOrEmpty(extension))
                                extension = FileType.Nyw.GetFileTypeExtension();
                            var newFilename = $"{newBasename}.{extension}";
                            outputPath = Path.Combine(Path.GetDirectoryName(outputPath), newFilename);
                        }
                        // Checked on the final directory after the template is applied.
                        // SystemInfo.AreAccessRulesProtected returning true skips the file with
                        // M0031.
                        if (SystemInfo.AreAccessRulesProtected(Path.GetDirectoryName(outputPath)))
                        {
                            SetMessage(MessageService.GetMessage("M0031"), filePath);
                            continue;
                        }

                        AudioSourceResult audioSourceResult;
                        QSoundFile soundFile;
                        var sampleRate = 0;
                        var sampleCount = 0;
                        audioSourceResult = AudioManager.Read(filePath, new AudioReadConfigure(configure: null));
                        if (audioSourceResult.IsReadOk)
                        {
                            // Same acceptance test as in AddFilesDoWork. A file can change between
                            // being added and being run, so it is checked again here.
                            if (!(audioSourceResult.AudioSource is IRawAudioSource rawSource) ||
                                audioSourceResult.AudioSource.FileType != FileType.Wav &&
                                audioSourceResult.AudioSource.FileType != FileType.Mp3 &&
                                audioSourceResult.AudioSource.FileType != FileType.Nyw)
                            {
                                SetMessage(MessageService.GetMessage("M0026"), filePath);
                                continue;
                            }

                            // WAV and MP3 sources always get fresh sections from
                            // SplitFactory.Split, using the trim settings of
                            // ImproveSoundService.CurrentItem.
                            if (audioSourceResult.AudioSource.FileType != FileType.Nyw)
                            {
                                soundFile = new QSoundFile(
                                    audioSourceResult.AudioSource.FilePath,
                                    rawSource.FileType,
                                    rawSource.Format,
                                    rawSource.CuePoints,
                                    rawSource.SampleDatas);
                                SplitFactory.Split(soundFile, ImproveSoundService.CurrentItem.Trim);
                            }
                            else
                            {
                                if (!(audioSourceResult.AudioSource is NywFile nywFile))
                                {
                                    SetMessage(MessageService.GetMessage("M0026"), filePath);
                                    continue;
                                }
                                soundFile = new QSoundFile(
                                    audioSourceResult.AudioSource.FilePath,
                                    nywFile.FileType,
                                    new WaveFormat(
                                        ((SpeechAudioFormatInfo)nywFile.Format).SamplesPerSecond,
                                        ((SpeechAudioFormatInfo)nywFile.Format).BitsPerSample,
                                        ((SpeechAudioFormatInfo)nywFile.Format).ChannelCount),
                                    nywFile.CuePoints,
                                    nywFile.FileInfo,
                                    nywFile.SampleDatas);
                                // A Nyw file keeps its stored sections and segments. It is split
                                // again only when either list is empty or the two counts differ.
                                if (soundFile.Sections.Count < 1 ||
                                    soundFile.Segment.Count < 1 ||
                                    soundFile.Sections.Count != soundFile.Segment.Count)
                                    SplitFactory.Split(soundFile, ImproveSoundService.CurrentItem.Trim);
                            }

                            // rawSource is still in scope from the type check above, and both the
                            // Nyw and non-Nyw branches read rate and length from it.
                            sampleRate = ((SpeechAudioFormatInfo)rawSource.Format).SamplesPerSecond;
                            sampleCount = rawSource.Format.SampleCount;
                        }
                        else
                        {
                            string wskExtension = Path.GetExtension(filePath);
                            wskExtension = wskExtension?.ToLower();
                            if (string.IsNullOrEmpty(wskExtension) ||
                                wskExtension != ".wsk")
                            {
                                SetMessage(MessageService.GetMessage("M0026"), filePath);
                                continue;
                            }
                            try
                            {
                                var wskFile = new WSKFile(filePath);
                                // Cues, segments and data are read before Close, but the header
                                // fields are read only after it.
                                var wskCuePoints = wskFile.ReadCue();
                                var wskSegments = wskFile.ReadSegment();
                                var data = wskFile.ReadData();
                                wskFile.Close();
                                sampleCount = wskFile.DataSize / wskFile.BlockAlign;
                                sampleRate = wskFile.SampleRate;
                                List<short> value = new List<short>();
                                // Steps through the data one BlockAlign at a time and reads the
                                // first two bytes of each block as a 16-bit sample. With a
                                // BlockAlign of 2 this reads every sample. With a BlockAlign of 4
                                // it reads bytes 0-1, 4-5 and so on.
                                for (var i = 0; i < data.Length; i += wskFile.BlockAlign)
                                    value.Add(BitConverter.ToInt16(data, i));
                                soundFile = new QSoundFile(
                                    filePath,
                                    FileType.Wsk,
                                    new WaveFormat(wskFile.SampleRate, wskFile.BitPerSample, wskFile.Channel),
                                    wskCuePoints.Select(kvp => new WaveCuePoint(kvp.Key, kvp.Value.Position, kvp.Value.SampleOffset)).ToArray(),
                                    value.ToArray());
                                foreach (var section in wskFile.Sections)
                                {
                                    // Only Voice sections keep their FileName as SectionName.
                                    // Every other section type becomes Mute with an empty name.
                                    soundFile.Sections.Add(section.Type == SectionType.Voice ?
                                        new Section(section.Offset, section.Length) { SectionType = SectionType.Voice, SectionName = section.FileName } :
                                        new Section(section.Offset, section.Length) { SectionType = SectionType.Mute, SectionName = string.Empty });
                                }
                                // Each segment is stored as the index of its first Data entry
                                // within wskFile.Sections. IndexOf gives -1 when that entry is not
                                // one of the sections.
                                foreach (var segment in wskSegments)
                                    soundFile.Segment.Add(wskFile.Sections.IndexOf(segment.Data[0]));
                                if (soundFile.Sections.Count < 1 ||
                                    soundFile.Segment.Count < 1 ||
                                    soundFile.Sections.Count != soundFile.Segment.Count)
                                {
                                    // Unlike the other formats, a WSK file with missing or
                                    // mismatched sections falls back to its own saved silence
                                    // settings (Time and DB), not to the current trim item.
                                    var trim = new Core.TrimConfigure { MiniLength = wskFile.MuteSetting.Time, Volume = wskFile.MuteSetting.DB };
                                    SplitFactory.Split(soundFile, trim);
                                }
                            }
                            catch
                            {
                                SetMessage(MessageService.GetMessage("M0026"), filePath);
                                continue;
                            }
                        }

                        // These checks run only after the QSoundFile has been built, so a short or
                        // unsupported file still pays the full load cost before it is skipped.
                        if (sampleCount < 128)
                        {
                            SetMessage(MessageService.GetMessage("M0027"), filePath);
                            continue;
                        }
                        if (!ProjectService.IsSupportedSampleRateForUI(sampleRate))
                        {
                            SetMessage(MessageService.GetMessage("M0028"), filePath);
                            continue;
                        }

                        // 出力先のファイル名の衝突確認
                        if (File.Exists(outputPath) && !OverwriterExistingFiles)
                        {
                            // The check uses the final output path, so two sources that map to the
                            // same name overwrite each other only when OverwriterExistingFiles is
                            // set.
                            SetMessage(MessageService.GetMessage("M0032"), filePath);
                            continue;
                        }

                        // 一括分割
                        if (SplitEnabled)
                        {
                            var trimConfigure = new Core.TrimConfigure { MiniLength = SplitMuteLength, Volume = SplitValue };
                            // Batch split replaces all existing cue points with ones found by
                            // TrimFactory.Trim using SplitValue and SplitMuteLength, then rebuilds
                            // the sections from the same configuration.
                            var cuePoints = TrimFactory.Trim(soundFile.Samples, soundFile.Format, trimConfigure, 0).ToArray();
                            soundFile.CuePoints.Clear();
                            soundFile.CuePoints.AddRange(cuePoints);
                            SplitFactory.Split(soundFile, trimConfigure);
                        }

                        // QSoundを使用して、ファイルを保存する
                        soundFile.Save(outputPath);
                        // Only files that reach this point after a save count as done, and only
                        // they can be removed from the list.
                        removeFiles.Add(filePath);
                        // The source is deleted only if its full path differs from the output
                        // path, ignoring case. For example, "C:\in\a.nyw" converted in place with
                        // template "*.*" is never deleted.
                        if (DeleteSourceFile &&
                            !string.Equals(Path.GetFullPath(filePath), Path.GetFullPath(outputPath), StringComparison.OrdinalIgnoreCase))
                            FileUtil.Delete(filePath);
                    }
                    catch (Exception ex)
                    {
                        // Unexpected failures are grouped by the exception text, so repeated
                        // identical errors share one message entry.
                        SetMessage(ex.Message, filePath);
                    }
                    finally
                    {
                        // Runs on every continue too, so each file moves the progress forward
                        // once.
                        worker?.ReportProgress(progress);
                    }
                }
            }
            catch (Exception)
            {
                // nop.
            }
            finally
            {
                // The final int.MaxValue report pushes the bound value past Maximum even when the
                // loop stopped early.
                worker?.ReportProgress(int.MaxValue);
            }
        }

        private ICommand _closeCommand;

        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new RelayCommand<Window>(Close));

        private void Close(Window window)
        {
            window.Close();
        }

        private ICommand _dropCommand;

        /// <summary>
        /// Bound to the ListBox drop event and created once, like the other commands.
        /// </summary>
        public ICommand DropCommand =>
            _dropCommand ?? (_dropCommand =
                             new RelayCommand<DragEventArgs>(Drop));

        /// <summary>
        /// Adds dropped files through the same checking path as the file dialog. Any exception
        /// during the drop is swallowed with no message.
        /// </summary>
        private void Drop(DragEventArgs e)
        {
            try
            {
                // Drops are ignored while a worker is running, because IsNotRunning is false for
                // the whole run.
                if (!IsNotRunning)
                    return;

                var filePaths = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                Window window = null;
                // The owner window is found only when the event source is a ListBox. Otherwise the
                // drop is ignored, since AddFiles needs an owner for its dialogs.
                if (e.Source is ListBox listBox)
                    window = Window.GetWindow(listBox);
                if (window == null)
                    return;
                AddFiles(filePaths, window);
            }
            catch
            {
                // nop.
            }
        }
    }
}
