/*
 * Lets the user pick the reset pin, and shows a message instead while the reset option is off. The
 * constructor offers every pin with reset capability. It turns Enabled on when some pin is already
 * assigned to reset, and preselects that pin if it is among the choices, otherwise the first
 * choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Reset
{
    class NX1ResetViewModel : ViewModelBase
    {

        public NX1ResetViewModel(IoPinManager manager) {
            IList<IoPin> pinsByCapability = manager.GetPinsByCapability(IOPinUsedType.Reset);
            _pins = pinsByCapability;
            IList<IoPin> pins = manager.GetPins(IOPinUsedType.Reset);
            this.Enabled = pins.Count > 0;
            // If no pin has reset capability, FirstOrDefault leaves Pin null.
            if (pins.Count > 0 && pinsByCapability.Contains(pins[0]))
            {
                Pin = pins[0];
            }
            else
            {
                Pin = pinsByCapability.FirstOrDefault();
            }

        }
        private Boolean _enabled;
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
                    RaisePropertyChanged("Enabled");
                    // MessageVisible is computed from Enabled and has no setter of its own, so its
                    // notification is raised here.
                    RaisePropertyChanged("MessageVisible");
                }
            }
        }
        private IoPin _pin;
        public IoPin Pin
        {
            get
            {
                return _pin;
            }
            set
            {
                if (_pin != value)
                {
                    _pin = value;
                    RaisePropertyChanged("Pin");
                }
            }
        }
        private IEnumerable<IoPin> _pins;
        public IEnumerable<IoPin> Pins
        {
            get { return _pins; }
        }
        public String Message
        {
            get { return MessageService.GetMessage(79, Pin); }
        }
        /// <summary>
        /// The window (shared with the NX1EF reset) shows the message only while the option is
        /// disabled.
        /// </summary>
        public Boolean MessageVisible => !Enabled;
    }
}
