/*
 * Backs a status bar: caret position, message text, build progress, device state text and colour,
 * and the current file's encoding. Build-progress, build-completion and device-status handlers
 * check the thread. Off the UI thread they re-call themselves through a synchronous dispatcher
 * Invoke. The first progress tick shows the progress bar and "Build started", and completion hides
 * it and reports success or failure. The encoding picker is filled from the editor content, and a
 * new choice is written back to it. Editing the encoding is allowed only while the mouse is over
 * the picker and the file exists on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quaneno.QCode.Wpf.ViewModel
{
    using GalaSoft.MvvmLight;
    using Quaneno.QCode.Compiler;
    using Quaneno.QCode.Wpf.Model;
    using Quaneno.QCode.Wpf.Service;
    using System.Windows;
    using System.Windows.Media;

    public class StatusbarViewModel : ViewModelBase
    {
        /// <summary>
        /// The same CaretPosition object is updated in place and never replaced.
        /// </summary>
        public CaretPosition CaretPosition { get; } = new CaretPosition();

        private string _message = "Ready";

        private DeviceStatus deviceStatus = DeviceStatus.Disconnected;

        /// <summary>
        /// Fixed choices: five encodings obtained by code page, plus ASCII and UTF-8.
        /// </summary>
        public IList<Encoding> ItemSource_Encodeing { get; } = new List<Encoding>
        {
            Encoding.GetEncoding(932),
            Encoding.GetEncoding(936),
            Encoding.GetEncoding(949),
            Encoding.GetEncoding(950),
            Encoding.GetEncoding(1200),
            Encoding.ASCII,
            Encoding.UTF8,
        };

        private Encoding _Encoding = Encoding.UTF8;

        private FileService Filer { get; }

        private DataService DataService { get; }
        public StatusbarViewModel(DataService service, BuildService build, FileService filer)
        {
            this.Filer = filer;
            this.DataService = service;

            // When an editor is created, its content encoding is shown, and the setter writes that
            // value back to the same content. Once shown, the picker is not hidden by any code
            // here.
            Editor.LayoutManager.OnCreateEditor += (e) =>
            {
                this.Encoding = Editor.LayoutManager.Content.Encoding;
                this.EncodingVisible = true;
            };
            Editor.LayoutManager.CaretPositionChanged += (e) =>
            {
                this.CaretPosition.Line = e.Line;
                this.CaretPosition.Column = e.Column;
                // Line and column are copied as given, and the offset is shifted by one: offset 0
                // shows as 1.
                this.CaretPosition.CharOffset = e.Offset + 1;
            };

            DeviceService.DeviceStatusChanged += this.DeviceService_DeviceStatusChanged;
            DebugService.OnExecused += this.OnDeviceExecused;
            build.BuildCompleted += ProjectService_ProjectBuildCompleted;
            build.Builder.ProgressChanged += this.Builder_ProgressChanged;
        }

        private void Builder_ProgressChanged(int progress)
        {
            if (Application.Current.Dispatcher.Thread == System.Threading.Thread.CurrentThread)
            {
                // Only the first tick while the bar is hidden shows it and sets the message.
                // Completion hides the bar again, so the next build's first tick shows it anew.
                if (!this.ProgressVisible)
                {
                    this.ProgressVisible = true;
                    this.Message = "Build started";
                }
                Progress = progress;
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.Builder_ProgressChanged(progress);
                });
            }
        }

        private void ProjectService_ProjectBuildCompleted(IBuildingResult obj)
        {
            if (Application.Current.Dispatcher.Thread == System.Threading.Thread.CurrentThread)
            {
                this.Message = obj.Result == CompileResultCode.Succeeded ? "Build succeeded" : "Build failed";
                this.ProgressVisible = false;
            }
            else
            {
                // Invoke with the delegate and argument re-enters this method on the UI thread.
                Application.Current.Dispatcher.Invoke(new Action<IBuildingResult>(this.ProjectService_ProjectBuildCompleted), obj);
            }
        }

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

        public DeviceStatus DeviceStatus
        {
            get
            {
                return this.deviceStatus;
            }
            set
            {
                // Emulator and EmulatorBackground are computed from DeviceStatus, so change
                // notices are raised for them too.
                if (this.deviceStatus != value)
                {
                    this.deviceStatus = value;
                    this.RaisePropertyChanged("DeviceStatus");
                    this.RaisePropertyChanged("Emulator");
                    this.RaisePropertyChanged("EmulatorBackground");
                }
            }
        }

        public string Emulator
        {
            get
            {
                // Any status not listed here, Disconnected included, shows "Disconnect".
                return this.DeviceStatus == DeviceStatus.Ready ? "Ready" :
                    this.DeviceStatus == DeviceStatus.Running ? "Running" :
                    this.DeviceStatus == DeviceStatus.Paused ? "Paused" :
                    this.DeviceStatus == DeviceStatus.Downloading ? "Download" :
                    this.DeviceStatus == DeviceStatus.Sleeping ? "Sleep" : "Disconnect";
            }
        }

        public Brush EmulatorBackground
        {
            get
            {
                // Only Disconnected shows red; every other status shows green.
                return this.DeviceStatus == DeviceStatus.Disconnected ? Brushes.Red : Brushes.LimeGreen;
            }
        }

        private int _progress;

        public int Progress
        {
            get { return _progress; }
            set
            {
                if (_progress != value)
                {
                    _progress = value;
                    RaisePropertyChanged("Progress");
                }
            }
        }

        private bool _progressVisible;

        public bool ProgressVisible
        {
            get { return _progressVisible; }
            set
            {
                if (_progressVisible != value)
                {
                    _progressVisible = value;
                    RaisePropertyChanged("ProgressVisible");
                }
            }
        }

        public Encoding Encoding
        {
            get { return this._Encoding; }
            set
            {
                if (this._Encoding != value)
                {
                    this._Encoding = value;
                    // Choosing an encoding sets it on the current editor content as well as on
                    // this property.
                    Editor.LayoutManager.Content.Encoding = value;
                    this.RaisePropertyChanged("Encoding");
                }
            }
        }

        private void DeviceService_DeviceStatusChanged(DeviceStatus oldStatus, DeviceStatus newStatus)
        {
            if (Application.Current.Dispatcher.Thread == System.Threading.Thread.CurrentThread)
                this.DeviceStatus = newStatus;
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.DeviceService_DeviceStatusChanged(oldStatus, newStatus);
                });
            }
        }

        private void OnDeviceExecused(ExecuseResult obj)
        {
            // Unlike the handlers above, this one sets Message without checking the thread. In
            // UsbExecusing mode it shows the result's messages; otherwise it shows text like "Dev1
            // Downloading Successful".
            var result = obj.Result.Success ? "Successful" : "Fail";

            this.Message = obj.Mode == ConductMode.UsbExecusing ? obj.Result.Messages : string.Format("{0} {1} {2}", obj.Result.DeviceName, obj.Mode, result);
        }

        private bool _EncodingVisible;

        public bool EncodingVisible
        {
            get { return _EncodingVisible; }
            set
            {
                if (_EncodingVisible != value)
                {
                    _EncodingVisible = value;
                    RaisePropertyChanged("EncodingVisible");
                }
            }
        }

        private bool _EncodingIsEditing;
        public bool EncodingIsEditing
        {
            get { return this._EncodingIsEditing; }
            set
            {
                // A request to enable editing is ANDed with File.Exists, so a document with no
                // file on disk stays non-editable; a request to disable always passes.
                value &= File.Exists(Editor.LayoutManager.Content.FileName);
                if (this._EncodingIsEditing != value)
                {
                    this._EncodingIsEditing = value;
                    this.RaisePropertyChanged("EncodingIsEditing");
                }
            }
        }

        public System.Windows.Input.ICommand MouseEnterCommand
        {
            get
            {
                // Each read of this property returns a new command; mouse enter asks to enable
                // editing, subject to the file check.
                return new GalaSoft.MvvmLight.CommandWpf.RelayCommand<System.Windows.Input.MouseEventArgs>((e) =>
                {
                    this.EncodingIsEditing = true;
                });
            }
        }
        public System.Windows.Input.ICommand MouseLeaveCommand
        {
            get
            {
                // Mouse leave always turns editing off.
                return new GalaSoft.MvvmLight.CommandWpf.RelayCommand<System.Windows.Input.MouseEventArgs>((e) =>
                {
                    this.EncodingIsEditing = false;
                });
            }
        }
    }
}
