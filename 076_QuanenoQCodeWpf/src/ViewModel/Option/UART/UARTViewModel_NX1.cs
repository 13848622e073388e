/*
 * Holds the UART settings of a dialog: mode, TX and RX pins, baud rate as text, parity, data
 * length and stop bits. Mode and Parity are indexes into fixed lists, with UARTMode and UARTParity
 * giving their enum values. Enabled and the mode decide which of TX and RX can be edited, and the
 * data length decides which stop bits are allowed. OK closes the dialog only when the baud rate
 * parses and falls inside a range computed from OSC.
 */
using GalaSoft.MvvmLight;
using static Quaneno.QCode.Wpf.MessageService;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.UART
{
  internal class UARTViewModel_NX1 : ViewModelBase, IDataErrorInfo
  {
    private bool _enabled;
    private int _Mode;
    private IoPin _TX;
    private IoPin _RX;
    private string _BaudRate = "115200";
    /// <summary>
    /// Index into Parities; the default 2 selects NONE.
    /// </summary>
    private int _Parity = 2;
    private int _DataLength = 8;
    private double _StopBit = 1.0;
    private bool _Enable_2Bit = true;
    private bool _Enable_1_5Bit;
    /// <summary>
    /// Mode indexes this list: 0 is TX, 1 is RX and 2 is RX_TX.
    /// </summary>
    private IList<UARTMode> Modes { get; } = new List<UARTMode>
    {
      UARTMode.TX,
      UARTMode.RX,
      UARTMode.RX_TX
    };
    private IList<UARTParity> Parities { get; } = new List<UARTParity>
    {
      UARTParity.EVEN,
      UARTParity.ODD,
      UARTParity.NONE
    };

    private List<int> DataLengthList { get; } = new List<int>
    {
      5,
      6,
      7,
      8
    };

    private IList<double> StopBits { get; } = new List<double>
    {
      1.0,
      1.5,
      2.0
    };
    public Boolean Enabled
    {
      get
      {
        return _enabled;
      }
      set
      {
        if (_enabled != value)
        {
          _enabled = value;
          RaisePropertyChanged(nameof(Enabled));
          RaisePropertyChanged(nameof(EnableTX));
          RaisePropertyChanged(nameof(EnableRX));
        }
      }
    }
    public UARTMode UARTMode
    {
      get => Modes[Mode];
      set
      {
        if (Modes.Contains(value))
        {
          Mode = Modes.IndexOf(value);
        }
      }
    }
    /// <summary>
    /// Must stay within 0 to 2, because UARTMode indexes Modes with it and this setter does no
    /// range check.
    /// </summary>
    public Int32 Mode
    {
      get
      {
        return _Mode;
      }
      set
      {
        if (_Mode != value)
        {
          _Mode = value;
          RaisePropertyChanged(nameof(Mode));
          RaisePropertyChanged(nameof(EnableTX));
          RaisePropertyChanged(nameof(EnableRX));
          // TX and RX are raised so their checks, which depend on the mode, run again.
          RaisePropertyChanged(nameof(TX));
          RaisePropertyChanged(nameof(RX));
        }
      }
    }
    public IList<IoPin> TX_Pins { get; set; }
    public Int32 OSC { get; set; }
    public Boolean EnableTX
    {
      get
      {
        return Enabled && UARTMode != UARTMode.RX;
      }
    }
    public IoPin TX
    {
      get
      {
        return _TX;
      }
      set
      {
        // Values not in TX_Pins are ignored, including null unless the list holds it. TX_Pins must
        // be set before TX is assigned.
        if (_TX != value && TX_Pins.Contains(value))
        {
          _TX = value;
          RaisePropertyChanged(nameof(TX));
          // RX is raised too, because the port and duplicate checks compare both pins.
          RaisePropertyChanged(nameof(RX));
        }
      }
    }
    public Boolean EnableRX
    {
      get
      {
        return Enabled && UARTMode != UARTMode.TX;
      }
    }
    public IList<IoPin> RX_Pins { get; set; }
    public IoPin RX
    {
      get
      {
        return _RX;
      }
      set
      {
        if (_RX != value && RX_Pins.Contains(value))
        {
          _RX = value;
          RaisePropertyChanged(nameof(RX));
          RaisePropertyChanged(nameof(TX));
        }
      }
    }
    public IList<Int32> BoundRates { get; set; }
    public String BaudRate
    {
      get
      {
        return _BaudRate;
      }
      set
      {
        if (_BaudRate != value)
        {
          _BaudRate = value;
          RaisePropertyChanged(nameof(BaudRate));
        }
      }
    }
    public UARTParity UARTParity
    {
      get => Parities[Parity];
      set
      {
        if (Parities.Contains(value))
        {
          Parity = Parities.IndexOf(value);
        }
      }
    }
    public Int32 Parity
    {
      get
      {
        return _Parity;
      }
      set
      {
        if (_Parity != value)
        {
          _Parity = value;
          RaisePropertyChanged(nameof(Parity));
        }
      }
    }
    public Int32 DataLength
    {
      get
      {
        return _DataLength;
      }
      set
      {
        if (_DataLength != value && DataLengthList.Contains(value))
        {
          _DataLength = value;
          RaisePropertyChanged(nameof(DataLength));
          // Trace from length 8 to 5: 2 stop bits are turned off (2.0 falls back to 1.0) and 1.5
          // is turned on. Going from 5 back to 8 does the reverse, and 1.5 falls back to 1.0. The
          // start values, 2 bits on and 1.5 off, match the default length of 8.
          Enable_2Bit = value != 5;
          Enable_1_5Bit = value == 5;
        }
      }
    }
    public Double StopBit
    {
      get
      {
        return _StopBit;
      }
      set
      {
        // Only 1.0, 1.5 and 2.0 are accepted. Exact double comparison holds because all three are
        // exact in binary.
        if (_StopBit != value && StopBits.Contains(value))
        {
          _StopBit = value;
          RaisePropertyChanged(nameof(StopBit));
        }
      }
    }
    public Boolean Enable_2Bit
    {
      get
      {
        return _Enable_2Bit;
      }
      set
      {
        if (_Enable_2Bit != value)
        {
          _Enable_2Bit = value;
          RaisePropertyChanged(nameof(Enable_2Bit));
          if (!_Enable_2Bit && StopBit == 2.0)
          {
            StopBit = 1.0;
          }
        }
      }
    }
    public Boolean Enable_1_5Bit
    {
      get
      {
        return _Enable_1_5Bit;
      }
      set
      {
        if (_Enable_1_5Bit != value)
        {
          _Enable_1_5Bit = value;
          RaisePropertyChanged(nameof(Enable_1_5Bit));
          if (!_Enable_1_5Bit && StopBit == 1.5)
          {
            StopBit = 1.0;
          }
        }
      }
    }
    public ICommand OKCommand
    {
      get
      {
        return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(OK, CanOK, false));
      }
    }
    private void OK(Window w)
    {
      // Range example with OSC 8,192,000: high = 1,024,000, and low = 8,192,000 / 8192 + 0.5 =
      // 1000.5, cast down to 1000. Baud rates from 1000 to 1,024,000 therefore pass. Adding 0.5
      // before the cast rounds low to the nearest integer.
      Int32 high = OSC / 8;
      Int32 low = (Int32)((Single)OSC / 8192 + 0.5);
      if (Int32.TryParse(BaudRate, out Int32 baud) && baud >= low && baud <= high)
      {
        w.DialogResult = true;
      }
      else
      {
        // A non-numeric baud rate also ends up here and shows the same range message.
        Show(122, low, high);
      }
    }
    private Boolean CanOK(Window w)
    {
      // When enabled in RX_TX mode, OK needs two distinct non-null pins on the same port. In any
      // other mode, or with the UART disabled, OK is always allowed.
      return !Enabled
            || UARTMode != UARTMode.RX_TX
            || (TX != null && RX != null && TX.Port == RX.Port && !TX.Equals(RX));
    }
    private ICommand _OKCommand;
    public String this[String columnName]
    {
      get
      {
        // Unlike CanOK, this check ignores Enabled and null pins. Two null pins have equal (null)
        // ports and are not equal to each other, so they show no error.
        if (columnName == nameof(TX) || columnName == nameof(RX))
        {
          if (UARTMode == UARTMode.RX_TX)
          {
            if (TX?.Port != RX?.Port)
            {
              return GetMessage(97);
            }
            else if (TX?.Equals(RX) == true)
            {
              return GetMessage(96);
            }
          }
        }
        return String.Empty;
      }
    }

    public string Error => String.Empty;
  }
}
