/*
 * Holds an explicit NY6 pin layout. Callers name the direct input and matrix pins themselves and
 * attach PinIOSetting objects keyed by pin name, so DoAllocate has nothing to choose.
 * PopulatePinSetting gives each direct input and output pin its keyed setting merged with the
 * matching default, or the bare default when the pin has no entry.
 */
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.IOPinMappings {
    internal class NY6IoSetting : AbstractIoSetting {
        internal NY6IoSetting() {
        }

        #region Public Properties
        public override PullHighR PullHighResistor { get; set; } = PullHighR.R_68K;
        #endregion

        #region Global Functions
        /** Global Functions **/

        public void SetDirectInputPins(IEnumerable<PinName> pins) {
            this.AddDirectInputPins(pins);
        }

        public void SetMatrixInputPins(IEnumerable<PinName> pins) {
            this.AddMatrixInputPins(pins);
        }

        public void SetMatrixOutputPins(IEnumerable<PinName> pins) {
            this.AddMatrixOutputPins(pins);
        }

        /// <summary>
        /// Select is lazy, so each enumeration reads the dictionary as it is at that moment.
        /// Calling AddPinSetting in the middle of an enumeration makes Dictionary throw.
        /// </summary>
        public IEnumerable<Tuple<PinName, PinIOSetting>> Settings { get { return pinSettings.Select(o => new Tuple<PinName, PinIOSetting>(o.Key, o.Value)); } }

        Dictionary<PinName, PinIOSetting> pinSettings = new Dictionary<PinName, PinIOSetting>();

        /// <summary>
        /// A second setting for the same pin replaces the first.
        /// </summary>
        public void AddPinSetting(PinName pin, PinIOSetting setting) {
            pinSettings[pin] = setting;
        }

        public bool IsPinSet(PinName pin) {
            return this.pinSettings.ContainsKey(pin);
        }
        #endregion

        #region Magic for Use-Manual Style
        protected override void DoAllocate() {
            // Do nothiing
        }

        protected override void PopulatePinSetting() {
            base.PopulatePinSetting();
            foreach (var pin in this.DirectInputPins) {
                // Null entries in the pin lists are skipped rather than raising an error.
                if (pin == null)
                    continue;
                if (pinSettings.ContainsKey(pin.Name)) {
                    // The stored setting's Mode is overwritten in place. A caller's object
                    // therefore ends up with the mode of the list its pin appears in.
                    pinSettings[pin.Name].Mode = PinMode.DirectInput;
                    this.SetPinSetting(pin.Name, this.mergePinSetting(pinSettings[pin.Name], PinSettings.ForInputPin));
                } else {
                    this.SetPinSetting(pin.Name, PinSettings.ForInputPin);
                }
            }

            foreach (var pin in this.OutputPins) {
                if (pin == null)
                    continue;
                if (pinSettings.ContainsKey(pin.Name)) {
                    pinSettings[pin.Name].Mode = PinMode.Output;
                    this.SetPinSetting(pin.Name, this.mergePinSetting(pinSettings[pin.Name], PinSettings.ForOutputPin));
                } else {
                    this.SetPinSetting(pin.Name, PinSettings.ForOutputPin);
                }
            }
        }

        #endregion
    }

}
