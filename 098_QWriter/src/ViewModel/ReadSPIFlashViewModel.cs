/*
 * Drives a dialog that reads a range of SPI flash from a SmartWriterA and saves it. StartAddress
 * and Length are hex strings, and PreviewTextInputCommand limits what can be typed into them to
 * hex digits. ReadCommand checks that the device is present, parses both fields and reads the
 * data. It then asks for a file name and writes one file per chosen export format, all sharing
 * that name without its extension.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Quaneno.QWriter.Core;
using Microsoft.Win32;
using Quaneno.USBClassLibrary;
using System.IO;
using System.Text.RegularExpressions;

namespace Q_Writer.ViewModel
{
    public class ReadSPIFlashViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        readonly SmartWriterA _smartWriter;
        internal ReadSPIFlashViewModel(SmartWriterA device)
        {
            _smartWriter = device;
        }

        private string _startAddress;
        public string StartAddress
        {
            get { return _startAddress; }
            set
            {
                if (_startAddress == value)
                    return;
                _startAddress = value;
                RaisePropertyChanged("StartAddress");
            }
        }

        private string _length;
        public string Length
        {
            get { return _length; }
            set
            {
                if (_length == value)
                    return;
                _length = value;
                RaisePropertyChanged("Length");
            }
        }

        /// <summary>
        /// Hex export is on by default. Bin and txt exports start off.
        /// </summary>
        private bool _exportHex = true;
        public bool ExportHex
        {
            get { return _exportHex; }
            set
            {
                if (_exportHex == value)
                    return;
                _exportHex = value;
                RaisePropertyChanged("ExportHex");
            }
        }

        private bool _exportBin = false;
        public bool ExportBin
        {
            get { return _exportBin; }
            set
            {
                if (_exportBin == value)
                    return;
                _exportBin = value;
                RaisePropertyChanged("ExportBin");
            }
        }

        private bool _exportTxt = false;
        public bool ExportTxt
        {
            get { return _exportTxt; }
            set
            {
                if (_exportTxt == value)
                    return;
                _exportTxt = value;
                RaisePropertyChanged("ExportTxt");
            }
        }

        private GalaSoft.MvvmLight.Command.RelayCommand _readCommand;

     
        public GalaSoft.MvvmLight.Command.RelayCommand ReadCommand
        {
            get
            {
                return _readCommand
                    ?? (_readCommand = new GalaSoft.MvvmLight.Command.RelayCommand(ExecuteReadCommand));
            }
        }

        void ExecuteReadCommand()
        {
            // No read is attempted without a connected device.
            if (_smartWriter == null || !_smartWriter.DeviceExist)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_CONNECT);
                return;
            }

            // Both fields are parsed as hex. A null field converts to 0; a field that does not
            // convert (empty, not hex, or too long) shows the failure message.
            int address, len;
            try
            {
                address = Convert.ToInt32(StartAddress, 16);
                len = Convert.ToInt32(Length, 16);
            }
            catch (Exception)
            {
                MessageBoxService.ShowError(MessageTable.FAIL);
                return;
            }
            byte[] data;
            // The read happens before the save dialog, so cancelling the dialog discards the data
            // without writing anything.
            var result = _smartWriter.GetSpiData(address, len, out data);
            if (!result.Success)
            {
                MessageBoxService.ShowError(MessageTable.FAIL);
                return;
            }
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            if (saveFileDialog.ShowDialog() == true)
            {
                // Drops the chosen extension so each format can add its own. Choosing dump.dat
                // writes dump.hex, dump.txt or dump.bin in the same folder.
                var path = Path.Combine(Path.GetDirectoryName(saveFileDialog.FileName), Path.GetFileNameWithoutExtension(saveFileDialog.FileName));

                if (ExportHex)
                {
                    // The .hex file holds the raw bytes unchanged.
                    File.WriteAllBytes(path + ".hex", data);
                }
                if (ExportTxt)
                {
                    // Writes comma-separated uppercase hex pairs, so bytes 0x0A, 0xFF become
                    // "0A,FF".
                    string hexString = BitConverter.ToString(data).Replace("-", ",");
                    File.WriteAllText(path + ".txt", hexString);
                }
                if (ExportBin)
                {
                    // The bin layout is a 12-byte header followed by the data. The header is four
                    // ASCII marker bytes, then the start address and the length as four bytes each
                    // in BitConverter's machine byte order. On a little-endian machine, address
                    // 0x100 is stored as 00 01 00 00.
                    var willVerifyMark = new byte[]{ (byte)'N',(byte)'Y',(byte)'S',(byte)'P' };
                    var willVerifyAddress = BitConverter.GetBytes(address);
                    var willVerifyLength = BitConverter.GetBytes(len);
                    var willVerifyData = willVerifyMark.Concat(willVerifyAddress).Concat(willVerifyLength).Concat(data).ToArray();
                    File.WriteAllBytes(path + ".bin", willVerifyData);
                }

                MessageBoxService.ShowMessage("Export OK.");
            }
        }

        private GalaSoft.MvvmLight.Command.RelayCommand<TextCompositionEventArgs> _textParsingCommand;


        public GalaSoft.MvvmLight.Command.RelayCommand<TextCompositionEventArgs> PreviewTextInputCommand
        {
            get
            {
                return _textParsingCommand
                    ?? (_textParsingCommand = new GalaSoft.MvvmLight.Command.RelayCommand<TextCompositionEventArgs>(ExecuteTextParsing));
            }
        }

        /// <summary>
        /// Marks the input handled, which keeps it out of the text box, unless every character is a
        /// hex digit. "1f" passes, while "g" or "0x" is blocked.
        /// </summary>
        void ExecuteTextParsing(TextCompositionEventArgs e)
        {
            var r = new Regex("^[A-Fa-f0-9]+$");
            e.Handled = !r.IsMatch(e.Text);
        }
    }
}
