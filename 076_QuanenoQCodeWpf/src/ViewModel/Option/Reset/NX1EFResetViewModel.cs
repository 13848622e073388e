/*
 * Sets up the external flash reset option from an IoPinManager. The pins offered are those able to
 * do ExternalFlashReset, and the option starts enabled when the manager already has a pin assigned
 * to that use.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using static Quaneno.QCode.Wpf.MessageService;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Reset
{
  class NX1EFResetViewModel : ViewModelBase
  {
    public NX1EFResetViewModel(IoPinManager manager)
    {
      IList<IoPin> pins = manager.GetPinsByCapability(IOPinUsedType.ExternalFlashReset);

      _pins = pins;

      IList<IoPin> usedPins = manager.GetPins(IOPinUsedType.ExternalFlashReset);
      Enabled = usedPins.Count > 0;
      // The assigned pin is preselected only if it is also among the capable pins. Otherwise the
      // first capable pin is taken, or null when no pin is capable.
      if (usedPins.Count > 0 && pins.Contains(usedPins[0]))
      {
        Pin = usedPins[0];
      }
      else
      {
        Pin = pins.FirstOrDefault();
      }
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
          // MessageVisible is derived from Enabled, so it is raised along with it.
          RaisePropertyChanged(nameof(MessageVisible));
        }
      }
    }

    private IoPin _pin;

    public IoPin Pin
    {
      get => _pin;
      set
      {
        if (_pin != value)
        {
          _pin = value;

          RaisePropertyChanged(nameof(Pin));
        }
      }
    }

    private IEnumerable<IoPin> _pins;

    public IEnumerable<IoPin> Pins => _pins;

    /// <summary>
    /// Built from the current Pin on every read.
    /// </summary>
    public string Message => GetMessage(102, Pin);

    public bool MessageVisible => !Enabled;
  }
}
