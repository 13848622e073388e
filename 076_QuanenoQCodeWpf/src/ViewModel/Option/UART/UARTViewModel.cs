/*
 * Backs a UART settings dialog. It holds an enable flag, a transfer mode, baud rate, timer,
 * parity, stop-check and a TX and an RX pin, and its setters ignore values outside their fixed
 * lists. TX and RX become editable according to Enabled and Mode. Through IDataErrorInfo it flags
 * TX and RX in TXRX mode when the two pins are on different ports or are the same pin. The OK
 * command closes the window with DialogResult true, and CanOK applies the same pin rule.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.UART
{
    class UARTViewModel: ViewModelBase, IDataErrorInfo
    {
        private bool _enabled;

        private UARTMode _mode = UARTMode.TX;
        
        /// <summary>
        /// Starts at 558, which is in BoundRates. The BaudRate setter keeps the value only if it is
        /// in that list.
        /// </summary>
        private int _BaudRate = 558;
        /// <summary>
        /// The only values BaudRate accepts. For example, binding 1200 leaves 558 in place and
        /// raises no notification.
        /// </summary>
        private IList<int> BoundRates { get; } = new List<int>() { 558, 600 };

        private int _Timer = 3;
        /// <summary>
        /// The only values Timer accepts, 0 through 3.
        /// </summary>
        private IList<int> Timers { get; } = new List<int>() { 0, 1, 2, 3 };

        private IList<UARTParity> Parities { get; } = new List<UARTParity>() { UARTParity.None, UARTParity.Odd, UARTParity.Even };
        /// <summary>
        /// Index into Parities, so the default 2 selects Even. The Parity setter does not check the
        /// range, and UARTParity reads Parities[Parity], so Parity must stay within 0..2.
        /// </summary>
        private int _Parity = 2;

        /// <summary>
        /// 0 makes Check_Stop true, and 1 makes it false.
        /// </summary>
        private int _Check = 0;

        private IoPin _TX = new IoPin(Quaneno.Core.MicronPort.Port0, 0);
        private IoPin _RX = new IoPin(Quaneno.Core.MicronPort.Port0, 1);

      
        private ICommand _OKCommand;

        public bool Enabled {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    // EnableTX and EnableRX are computed from Enabled, so they are announced here
                    // for bound controls to refresh.
                    RaisePropertyChanged(nameof(Enabled));
                    RaisePropertyChanged(nameof(EnableTX));
                    RaisePropertyChanged(nameof(EnableRX));
                }
            }
        }

        public UARTMode Mode
        {
            get { return _mode; }
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    RaisePropertyChanged(nameof(Mode));
                    RaisePropertyChanged(nameof(EnableTX));
                    RaisePropertyChanged(nameof(EnableRX));
                    // Announcing TX and RX makes bindings re-query the indexer, whose pin rule
                    // applies only in TXRX mode.
                    RaisePropertyChanged(nameof(TX));
                    RaisePropertyChanged(nameof(RX));
                }
            }
        }

        public int BaudRate
        {
            get { return _BaudRate; }
            set
            {
                // Rejects values not in BoundRates as well as unchanged values.
                if (_BaudRate != value&& BoundRates.Contains(value))
                {
                    _BaudRate = value;
                    RaisePropertyChanged(nameof(BaudRate));
                }
            }
        }
        public int Timer
        {
            get { return _Timer; }
            set
            {
                // Rejects anything outside 0..3.
                if (_Timer != value && Timers.Contains(value))
                {
                    _Timer = value;
                    RaisePropertyChanged(nameof(Timer));
                }
            }
        }
      
        /// <summary>
        /// Maps the enum to and from the Parity index. Setting Odd stores index 1, and a value not
        /// in Parities is ignored.
        /// </summary>
        public UARTParity UARTParity { get { return Parities[Parity]; } set { if (Parities.Contains(value)) { Parity = Parities.IndexOf(value); } } }
        
        public int Parity
        {
            get { return _Parity; }
            set
            {
                if (_Parity != value)
                {
                    _Parity = value;
                    RaisePropertyChanged(nameof(Parity));
                }
            }
        }
        
        public int Check
        {
            get { return _Check; }
            set
            {
                if (_Check != value)
                {
                    _Check = value;
                    RaisePropertyChanged(nameof(Check));
                }
            }
        }
        /// <summary>
        /// Reads true for any Check other than 1. Writing true stores 0, and writing false stores
        /// 1.
        /// </summary>
        public bool Check_Stop {
            get
            {
                return Check != 1;
            }
            set { Check = value ? 0 : 1; }
        }

        public bool EnableTX
        {
            get
            {
                // True when enabled and Mode is anything but RX, so TX is editable in TX and TXRX
                // modes.
                return Enabled && Mode != UARTMode.RX;
            }
        }

        public IoPin TX {
            get { return _TX; } 
            set {
                if (_TX != value)
                {
                    _TX = value;
                    RaisePropertyChanged(nameof(TX));
                    // RX is announced too because its validation result depends on TX.
                    RaisePropertyChanged(nameof(RX));
                }
            }
        }
        public bool EnableRX
        {
            get
            {
                // True when enabled and Mode is anything but TX.
                return Enabled && Mode != UARTMode.TX;
            }
        }
        public IoPin RX
        {
            get { return _RX; } set
            {
                if (_RX != value)
                {
                    _RX = value;
                    RaisePropertyChanged(nameof(RX));
                    RaisePropertyChanged(nameof(TX));
                }
            }
        }

        /// <summary>
        /// List of pins supplied by whoever opens the dialog; it is not read inside this class.
        /// </summary>
        public IList<Quaneno.QCode.Core.IoPin> Pins { get; set; }

        public string Error {
            get {
                // No object-level error is reported; per-property errors come from the indexer.
                return string.Empty;
            }
        }
        public string this[string columnName] {
            get
            {
                // Only TX and RX are validated, and only in TXRX mode with both pins set. With TX
                // on Port0/0 and RX on Port1/0 it returns message 97. With both on Port0/0 it
                // returns message 96.
                if (columnName == nameof(TX) || columnName == nameof(RX))
                {
                    if (Mode == UARTMode.TXRX)
                        if (TX != null && RX != null)
                        {
                            if (TX.Port != RX.Port)
                                return MessageService.GetMessage(97);
                            else if (TX.Equals(RX))
                                return MessageService.GetMessage(96);
                        }
                }
                return string.Empty;
            }
        }

        public ICommand OKCommand
        {
            get
            {
                // Created on first access and cached. Executing it sets DialogResult true on the
                // passed Window, which closes a window shown as a modal dialog.
                return _OKCommand = _OKCommand ??
                  new RelayCommand<Window>(w =>
                  {
                      w.DialogResult = true;
                  }, CanOK);
            }
        }
        bool CanOK(Window w)
        {
            // && binds tighter than ||, so OK is allowed when disabled, when the mode is not TXRX,
            // or when both pins are set, share a port and differ. Unlike the indexer, a null pin
            // in TXRX mode blocks OK.
            return !Enabled || Mode != UARTMode.TXRX ||
                TX != null&&RX!=null&&
TX.Port == RX.Port && !TX.Equals(RX);
        }
    }
}
