/*
 * Edits serial-port settings in copies, without changing the given SerialPort. The constructor
 * reads the port's current values into bindable properties, and the view edits only those copies.
 * Stop bits and handshake are exposed as list indices mapped to and from their enums. Baud rate is
 * kept as free text and parsed when read. The port and data-bit setters drop values that are not
 * in their item lists. OK compares the copies with the port; if the port is open and anything
 * differs, it asks through MessageService before closing.
 */
using Quaneno.QCode.Core.Service;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.Debug
{
    class LogSettingsViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        public LogSettingsViewModel(SerialPort serial)
        {
            Serial = serial;
            // The port list must be filled before Port is assigned below, because Port's setter
            // only accepts names found in this list. The list is read once, so ports attached
            // later are not offered by this instance.
            ItemSource_Port = SerialPort.GetPortNames().ToList();

            // These go through mapped setters: BaudRate is stored as text (9600 becomes "9600"),
            // and StopBits and Handshake become list indices.
            BaudRate = serial.BaudRate;
            DataBit = serial.DataBits;
            StopBits = serial.StopBits;
            Parity = serial.Parity;
            Handshake = serial.Handshake;

            // With no ports found, Port stays null. Otherwise the port's own name is kept if it is
            // still listed, else the first listed name is used.
            if (ItemSource_Port.Count > 0)
            {
                Port = ItemSource_Port.Contains(Serial.PortName) ? Serial.PortName : ItemSource_Port[0];
            }
        }

        public SerialPort Serial { get; }

        public IList<string> ItemSource_Port { get; set; }
        private string _Port;
        public string Port
        {
            get => _Port;
            set
            {
                // A value outside the list, including null, is dropped silently and raises no
                // notice.
                if (ItemSource_Port.Contains(value))
                {
                    if (_Port != value)
                    {
                        _Port = value;
                        RaisePropertyChanged(nameof(Port));
                    }
                }
            }
        }

        /// <summary>
        /// These rates are only suggestions. BaudrateText accepts any text, so this list does not
        /// limit BaudRate.
        /// </summary>
        public int[] ItemSource_BaudRate { get; } = new int[] { 75, 110, 300, 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
        public int BaudRate
        {
            // Empty or unparsable text reads as 0, and so does "abc". That value keeps OKCommand
            // disabled, as does any negative number.
            get => int.TryParse(BaudrateText, out var value) ? value : 0;
            set
            {
                BaudrateText = value.ToString();
            }
        }
        private string _baudrateText;
        public string BaudrateText
        {
            get => _baudrateText;
            set
            {
                if (_baudrateText != value)
                {
                    _baudrateText = value;
                    RaisePropertyChanged(nameof(BaudrateText));
                }
            }
        }

        public IList<int> ItemSource_DataBit { get; } = new List<int>() { 5, 6, 7, 8 };

        /// <summary>
        /// The default of 8 stays when the port's DataBits value is not in 5 to 8, because the
        /// setter ignores it.
        /// </summary>
        private int _DataBit = 8;
        public int DataBit
        {
            get => _DataBit;
            set
            {
                if (ItemSource_DataBit.Contains(value))
                {
                    if (_DataBit != value)
                    {
                        _DataBit = value;
                        RaisePropertyChanged(nameof(DataBit));
                    }
                }
            }
        }


        public string[] ItemSource_StopBits { get; } = new string[] { "1", "1.5", "2" };
        public StopBits StopBits
        {
            // Index 1 maps to OnePointFive, index 2 to Two, and any other index to One.
            get => SelectedIndex_StopBit == 1 ? StopBits.OnePointFive : (SelectedIndex_StopBit == 2 ? StopBits.Two : StopBits.One);
            set
            {
                // Any stop-bit value other than OnePointFive or Two, including StopBits.None, maps
                // to index 0, which shows "1".
                SelectedIndex_StopBit = (value == StopBits.OnePointFive) ? 1 : (value == StopBits.Two ? 2 : 0);
            }
        }

        private int _selectedStopBitIndex;
        public int SelectedIndex_StopBit
        {
            get => _selectedStopBitIndex;
            set
            {
                if (_selectedStopBitIndex != value)
                {
                    _selectedStopBitIndex = value;
                    RaisePropertyChanged(nameof(SelectedIndex_StopBit));
                }
            }
        }

        /// <summary>
        /// Offers every Parity enum value, in the enum's declaration order.
        /// </summary>
        public Parity[] ItemSource_Parity { get; } = (Parity[])Enum.GetValues(typeof(Parity));
        private Parity _Parity;
        public Parity Parity
        {
            get => _Parity;
            set
            {
                if (_Parity != value)
                {
                    _Parity = value;
                    RaisePropertyChanged(nameof(Parity));
                }
            }
        }

        public string[] ItemSource_Handshake { get; } = new string[] { "None", "XON/XOFF", "RTS/CTS" };
        public Handshake Handshake
        {
            // Index 1 maps to XOnXOff, index 2 to RequestToSend, and anything else to None.
            get => SelectedIndex_Handshake == 1 ? Handshake.XOnXOff : (SelectedIndex_Handshake == 2 ? Handshake.RequestToSend : Handshake.None);
            set
            {
                // RequestToSendXOnXOff has no entry of its own, so it maps to index 0 and shows
                // "None".
                SelectedIndex_Handshake = value == Handshake.XOnXOff ? 1 : (value == Handshake.RequestToSend ? 2 : 0);
            }
        }

        private int _selectedIndex_FlowControl;
        public int SelectedIndex_Handshake
        {
            get => _selectedIndex_FlowControl;
            set
            {
                if (_selectedIndex_FlowControl != value)
                {
                    _selectedIndex_FlowControl = value;
                    RaisePropertyChanged(nameof(SelectedIndex_Handshake));
                }
            }
        }

        private System.Windows.Input.ICommand _OKCommand;
        public System.Windows.Input.ICommand OKCommand
        {
            // The command is built on first read. It can run only while the parsed baud rate is
            // above 0.
            get => _OKCommand ??
                (_OKCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<System.Windows.Window>(OK, w => BaudRate > 0, false));
        }
        private void OK(System.Windows.Window w)
        {
            // Any single difference between an edited value and the live port counts as a change.
            var changed = Serial.PortName != Port || Serial.BaudRate != BaudRate || Serial.DataBits != DataBit || Serial.StopBits != StopBits || Serial.Parity != Parity || Serial.Handshake != Handshake;
            // The dialog closes at once if the port is closed or nothing differs. Otherwise it
            // closes only when the message answer is No.
            if (Serial.IsOpen && changed && MessageService.Show(MessageCode.PortChanged) != System.Windows.MessageBoxResult.No) return;
            w.DialogResult = true;
        }
    }
}
