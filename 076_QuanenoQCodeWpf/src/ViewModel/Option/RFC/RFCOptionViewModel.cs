/*
 * Holds the three RFC pins RR, RS and CX of an option dialog and reports a missing pin or a pin
 * chosen twice through IDataErrorInfo. Every pin setter and the Enabled setter raise notifications
 * for all three pins. WPF therefore reads the indexer again for each field, and a duplicate marked
 * on one field clears on the other when either field changes. Unlike RFCViewModel_NX1, pins are
 * not checked against Pins.
 */
using GalaSoft.MvvmLight;
using static Quaneno.QCode.Wpf.MessageService;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace Quaneno.QCode.Wpf.ViewModel.Option.RFC
{
  public class RFCOptionViewModel : ViewModelBase, IDataErrorInfo
  {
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

          RaiseRFCPinsPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Only offers choices: validation never reads it, so a pin passes whether or not it comes from
    /// this sequence.
    /// </summary>
    public IEnumerable<IoPin> Pins { get; set; }
    private IoPin _rr;

    public IoPin RR
    {
      get => _rr; set
      {
        if (_rr != value)
        {
          _rr = value;
          RaiseRFCPinsPropertyChanged();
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
    /// Called by every pin setter and by Enabled, so all three fields are checked together.
    /// </summary>
    private void RaiseRFCPinsPropertyChanged()
    {
      RaisePropertyChanged(nameof(RS));
      RaisePropertyChanged(nameof(CX));
      RaisePropertyChanged(nameof(RR));
    }
    /// <summary>
    /// A null pin gets the no-pin message, and a pin equal to either of the other two gets Error;
    /// otherwise the result is empty. When Enabled is false, or for other names, the result is
    /// always empty. For example, if RR and CX hold the same pin, both are marked, and RS stays
    /// valid if it is distinct and non-null.
    /// </summary>
    public string this[string columnName]
    {
      get
      {
        if (Enabled)
        {
          if (columnName == nameof(RR))
          {
            if (RR != null)
            {
              if (RR.Equals(RS) || RR.Equals(CX))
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
            if (RS != null)
            {
              if (RS.Equals(RR) || RS.Equals(CX))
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
            if (CX != null)
            {
              if (CX.Equals(RR) || CX.Equals(RS))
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

    private string Error_NoPin => GetMessage(98);
    /// <summary>
    /// Returned by the indexer for duplicates, and also as the object-level error on every read.
    /// </summary>
    public string Error => GetMessage(96);
  }
}
