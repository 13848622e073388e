/*
 * Reads text lines from a serial port on a background thread and keeps a rolling log of at most
 * MaxLineCount lines for display, with commands to connect, disconnect, change port settings,
 * clear and export. The constructor builds the port from stored application settings, clears the
 * log when a project loads and disconnects when the debug service is disposed. Connect opens the
 * port and starts a reader thread running ReadLine, which loops only while the port is open and it
 * is still the thread held in ReadThread. Option writes dialog values to both the live port and
 * the stored settings.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.View.Debug;
using Quaneno.QCode.Wpf.ViewModel.Debug;

namespace Quaneno.QCode.Wpf.ViewModel
{
    public class LogMessageViewModel : ViewModelBase
    {
        #region [Field]

        private ICommand _ConnectCommand;
        private ICommand _DisconnectCommand;
        private ICommand _OptionCommand;
        private ICommand _ClearCommand;
        private ICommand _ExportCommand;
        /// <summary>
        /// With the default of 800, once 800 lines are held each new line drops the oldest one.
        /// </summary>
        private int _MaxLineCount = 800;
        private string _text = string.Empty;
        private string _Status = MessageService.GetMessage(124);

        #endregion [Field]

        #region [Constructor]

        public LogMessageViewModel(DataService service, DebugService debuger)
        {
            Serialport = new SerialPort
            {
                PortName = ApplicationSetting.Serial_PortName,
                BaudRate = ApplicationSetting.Serial_BaudRate,
                DataBits = ApplicationSetting.Serial_DataBits,
                StopBits = ApplicationSetting.Serial_StopBits,
                Parity = ApplicationSetting.Serial_Parity,
                Handshake = ApplicationSetting.Serial_Handshake
            };
            service.OnLoad += delegate (IProject e) { Clear(); };
            debuger.OnDispose += delegate (DebugService e) { Disconnect(); };
        }

        #endregion [Constructor]

        #region [Property]

        public SerialPort Serialport { get; }
        /// <summary>
        /// Reader loops compare themselves with this property, so replacing or nulling it makes an
        /// older reader leave its loop after its current read.
        /// </summary>
        private Thread ReadThread { get; set; }
        /// <summary>
        /// Counts the lines held in _text, up to MaxLineCount; Clear resets it.
        /// </summary>
        private int LineCount { get; set; }

        public int MaxLineCount
        { get => _MaxLineCount; set { if (_MaxLineCount != value) { _MaxLineCount = value; RaisePropertyChanged(nameof(MaxLineCount)); } } }

        #endregion [Property]

        #region [Func]

        private void ReadLine()
        {
            while (Serialport.IsOpen && ReadThread == Thread.CurrentThread)
            {
                try
                {
                    // SerialPort.ReadLine removes the line terminator, so "\n" is appended to keep
                    // exactly one "\n" per stored line, which the trimming below relies on.
                    string value = Serialport.ReadLine() + "\n";
                    // The backing field is written directly on the reader thread; change
                    // notification is raised separately on the UI dispatcher.
                    _text += value;
                    if (LineCount >= MaxLineCount)
                    {
                        // Removes everything through the first "\n". Example: MaxLineCount 3,
                        // LineCount 3, _text "a\nb\nc\n" plus "d\n" becomes "b\nc\nd\n", and
                        // LineCount stays 3.
                        _text = _text.Remove(0, _text.IndexOf('\n') + 1);
                    }
                    else
                    {
                        LineCount++;
                    }

                    // Invoke blocks this reader until the UI thread has raised the Text
                    // notification.
                    App.Current.Dispatcher.Invoke(() =>
                    {
                        RaisePropertyChanged(nameof(Text));
                    });
                }
                catch (TimeoutException)
                {
                }
                catch (Exception)
                {
                    // Any error other than a read timeout closes the port when this is still the
                    // current reader, so the while condition fails and the loop ends.
                    if (ReadThread == Thread.CurrentThread)
                        Disconnect();
                }
            }
        }

        public string Text
        { get => _text; set { if (_text != value) { _text = value; RaisePropertyChanged(nameof(Text)); } } }

        public string Status
        { get => _Status; set { if (_Status != value) { _Status = value; RaisePropertyChanged(nameof(Status)); } } }

        public ICommand ConnectCommand => _ConnectCommand ?? (_ConnectCommand = new RelayCommand(Connect));

        private void Connect()
        {
            try
            {
                // The configured port must be among the ports currently present; otherwise message
                // 125 is shown and nothing is opened.
                if (!SerialPort.GetPortNames().Contains(Serialport.PortName))
                {
                    MessageService.Show(125);
                    return;
                }
                // If already open, the user must confirm with Yes to message 127 before the
                // current reader is stopped and the port reopened.
                if (Serialport.IsOpen)
                {
                    if (MessageService.Show(127) != System.Windows.MessageBoxResult.Yes)
                        return;

                    Disconnect();
                    ReadThread = null;
                }
                Serialport.Open();
                Status = MessageService.GetMessage(123);
                // The new thread becomes the current reader that ReadLine's loop condition checks.
                ReadThread = new Thread(ReadLine);
                ReadThread.Start();
            }
            catch
            {
            }
        }

        public ICommand DisconnectCommand => _DisconnectCommand ?? (_DisconnectCommand = new RelayCommand(Disconnect));

        /// <summary>
        /// 접속해제
        /// </summary>
        public void Disconnect()
        {
            try
            {
                // The abort is skipped when the reader itself calls Disconnect from its error
                // handler, so that thread is not aborted from within.
                if (ReadThread?.ThreadState == ThreadState.Running && ReadThread != Thread.CurrentThread)
                {
                    ReadThread.Abort();
                }
                if (Serialport.IsOpen)
                {
                    Thread.Sleep(100);
                    Serialport.Close();
                    // Restores the same message 124 status the field starts with.
                    Status = MessageService.GetMessage(124);
                }
            }
            catch
            {
            }
        }

        public ICommand OptionCommand => _OptionCommand ?? (_OptionCommand = new RelayCommand(Option));

        private void Option()
        {
            var vm = new LogSettingsViewModel(Serialport);
            // With no ports listed by the settings view model, message 126 is shown and the dialog
            // is not opened.
            if (vm.ItemSource_Port.Count <= 0)
            {
                MessageService.Show(126);
                return;
            }
            var dr = ShowDialogService.ShowDialog<LogSettingsWindow>(vm, true);
            // A null or false dialog result leaves the port and the settings unchanged.
            if (dr != true)
            {
                return;
            }
            // SerialPort rejects a port-name change while open, so the port is closed first; the
            // reader loop then ends because IsOpen is false.
            if (Serialport.IsOpen)
            {
                Serialport.Close();
                Status = MessageService.GetMessage(124);
            }
            // Each value goes to both the live port and ApplicationSetting, so the next
            // constructor call builds the port with the same settings.
            Serialport.PortName = vm.Port;
            ApplicationSetting.Serial_PortName = vm.Port;
            Serialport.BaudRate = vm.BaudRate;
            ApplicationSetting.Serial_BaudRate = vm.BaudRate;
            Serialport.DataBits = vm.DataBit;
            ApplicationSetting.Serial_DataBits = vm.DataBit;
            Serialport.StopBits = vm.StopBits;
            ApplicationSetting.Serial_StopBits = vm.StopBits;
            Serialport.Parity = vm.Parity;
            ApplicationSetting.Serial_Parity = vm.Parity;
            Serialport.Handshake = vm.Handshake;
            ApplicationSetting.Serial_Handshake = vm.Handshake;
        }

        public ICommand ClearCommand => _ClearCommand ?? (_ClearCommand = new RelayCommand(Clear));

        private void Clear()
        {
            Text = string.Empty;
            // Resetting the count restarts trimming from an empty log.
            LineCount = 0;
        }

        public ICommand ExportCommand => _ExportCommand ?? (_ExportCommand = new RelayCommand(Export));

        private void Export()
        {
            var saveFileDialog1 = new SaveFileDialog
            {
                Title = "Export",
                OverwritePrompt = true,
                AddExtension = true,
                CheckFileExists = false,
                CheckPathExists = true,
                Filter = "Text File(*.txt)|*.txt",
            };
            // Saves the current Text; an existing file is replaced only after the dialog's
            // overwrite prompt.
            if (saveFileDialog1.ShowDialog() == true)
            {
                System.IO.File.WriteAllText(saveFileDialog1.FileName, Text);
            }
        }

        #endregion [Func]
    }
}
