/*
 * Holds the four pin choices of an RFC option dialog (RRH, RS, CX and RRL) and checks them through
 * IDataErrorInfo. The constructor builds each candidate list once from the given pins. Each pin
 * setter then raises change notifications for all four pins, so WPF asks the indexer again for
 * every field and a conflict shows or clears on both sides at once. The checks apply only while
 * Enabled is true. Circuit switches the diagram shown, depending on whether RRL is in use.
 */
using GalaSoft.MvvmLight;
using static Quaneno.QCode.Wpf.MessageService;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace Quaneno.QCode.Wpf.ViewModel.Option.RFC.NX1
{
  public class RFCViewModel_NX1 : ViewModelBase, IDataErrorInfo
  {
    public RFCViewModel_NX1(IList<IoPin> pins)
    {
      Pins = pins;

      // RRL is the one optional pin. Its list starts with the IoPin.NULL entry ahead of every pin,
      // so choosing that entry means RRL is unused.
      List<IoPin> pins_RRL = new List<IoPin>
            {
                IoPin.NULL
            };
      List<IoPin> pins_CX = new List<IoPin>();

      foreach (IoPin item in pins)
      {
        pins_RRL.Add(item);

        // CX may only use port B pins. With no port B pins, Pins_CX stays empty and an enabled
        // dialog always reports the no-pin message for CX.
        if (item.Port == Quaneno.Core.MicronPort.B)
        {
          pins_CX.Add(item);
        }
      }
      Pins_RRL = pins_RRL;
      Pins_CX = pins_CX;
    }

    private bool _enabled;

    public bool Enabled
    {
      get => _enabled;
      set
      {
        if (_enabled != value)
        {
          _enabled = value;
          RaisePropertyChanged(nameof(Enabled));

          // Turning the checks on or off changes the result for every pin, so all four fields are
          // checked again.
          RaiseRFCPinsPropertyChanged();
        }
      }
    }

    public IList<IoPin> Pins { get; }
    public IList<IoPin> Pins_RRL{ get; }
    public IList<IoPin> Pins_CX { get; }
    private IoPin _RRH;

    public IoPin RRH
    {
      get => _RRH; set
      {
        if (_RRH != value)
        {
          _RRH = value;
          RaiseRFCPinsPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Starts as IoPin.NULL rather than null. The setter ignores null, so through it the unused
    /// state is always the NULL entry.
    /// </summary>
    private IoPin _RRL = IoPin.NULL;

    public IoPin RRL
    {
      get => _RRL; set
      {
        if (_RRL != value && value != null)
        {
          _RRL = value;
          RaiseRFCPinsPropertyChanged();
          // Circuit depends only on RRL, so the diagram is refreshed here and nowhere else.
          RaisePropertyChanged(nameof(Circuit));
        }
      }
    }

    private IoPin _rs;


    public IoPin RS
    {
      get => _rs; set
      {
        if (_rs != value)
        {
          _rs = value;
          RaiseRFCPinsPropertyChanged();
        }
      }
    }

    private IoPin _cx;

    public IoPin CX
    {
      get => _cx; set
      {
        if (_cx != value)
        {
          _cx = value;
          RaiseRFCPinsPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Raising all four names lets a duplicate marked on one field clear on the other. For example,
    /// moving RS off the pin RRH holds checks RRH again too.
    /// </summary>
    private void RaiseRFCPinsPropertyChanged()
    {
      RaisePropertyChanged(nameof(RS));
      RaisePropertyChanged(nameof(CX));
      RaisePropertyChanged(nameof(RRH));
      RaisePropertyChanged(nameof(RRL));
    }

    /// <summary>
    /// A null RRL yields null and an RRL equal to IoPin.NULL yields true. Both differ from false
    /// and pick the RFC_NX1_2 diagram, while a real pin picks RFC_NX1.
    /// </summary>
    public string Circuit => RRL?.Equals(IoPin.NULL) != false ? @"/Quaneno.QCode.Wpf;component/View/Option/RFC/Resource/RFC_NX1_2.bmp" : @"/Quaneno.QCode.Wpf;component/View/Option/RFC/Resource/RFC_NX1.bmp";
    /// <summary>
    /// Each field needs a non-null pin from its own list (Pins, Pins_CX or Pins_RRL), or the no-pin
    /// message is returned. A pin shared with any of the other three returns Error. Other names, or
    /// Enabled being false, return an empty string, which marks the field valid.
    /// </summary>
    public string this[string columnName]
    {
      get
      {
        if (Enabled)
        {
          if (columnName == nameof(RRH))
          {
            if (RRH != null && Pins.Contains(RRH))
            {
              if (RRH.Equals(RS) || RRH.Equals(CX) || RRH.Equals(RRL))
              {
                return Error;
              }
              else
              {
                return string.Empty;
              }
            }
            else
            {
              return Error_NoPin;
            }
          }
          if (columnName == nameof(RS))
          {
            if (RS != null && Pins.Contains(RS))
            {
              if (RS.Equals(RRH) || RS.Equals(CX) || RS.Equals(RRL))
              {
                return Error;
              }
              else
              {
                return string.Empty;
              }
            }
            else
            {
              return Error_NoPin;
            }
          }
          if (columnName == nameof(CX))
          {
            if (CX != null && Pins_CX.Contains(CX))
            {
              if (CX.Equals(RRH) || CX.Equals(RS) || CX.Equals(RRL))
              {
                return Error;
              }
              else
              {
                return string.Empty;
              }
            }
            else
            {
              return Error_NoPin;
            }
          }
          if (columnName == nameof(RRL))
          {
            // Pins_RRL holds IoPin.NULL, so the unused entry passes the list check and is then
            // compared with the other three pins.
            if (RRL != null && Pins_RRL.Contains(RRL))
            {
              if (RRL.Equals(RRH) || RRL.Equals(RS) || RRL.Equals(CX))
              {
                return Error;
              }
              else
              {
                return string.Empty;
              }
            }
            else
            {
              return Error_NoPin;
            }
          }
        }
        return string.Empty;
      }
    }
    /// <summary>
    /// Returned by the indexer for a duplicate pin, and also returned as the object-level error on
    /// every read.
    /// </summary>
    public string Error => GetMessage(96);
    private string Error_NoPin => GetMessage(98);
  }
}
