/*
 * Chooses NY6 pins from requested counts and attaches I/O settings to the chosen pins. Callers can
 * store counts with RequestDirectInputPins, RequestMatrixPins and EnableMatrixGndScanline, which
 * DoAllocate reads to pick free pins. They can also add positional PinIOSetting lists, which
 * PopulatePinSetting pairs with the direct input and output pins. Both overrides only read this
 * stored state, so it must be in place before they run.
 */
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.IOPinMappings {
    internal class NY6IoPinSetting : AbstractIoSetting {

        internal NY6IoPinSetting() {
        }

        #region Public Properties
        public override PullHighR PullHighResistor { get; set; } = PullHighR.R_68K;
        #endregion

        #region Global Function
        public override void ReservePin(SpecialUsage usage, PinName pin = null) {
            base.ReservePin(usage, pin);
        }
        #endregion

        #region Use Defaults
        /// <summary>
        /// These methods only store values. Nothing is allocated until DoAllocate reads them, and
        /// calling one again replaces the earlier count instead of adding to it.
        /// </summary>
        public void RequestDirectInputPins(int directInputPinCount) {
            this.RequestedDirectInputPinCount = directInputPinCount;
        }

        public void RequestMatrixPins(int matrixInputPinCount, int matrixOutputPinCount) {
            this.RequestedMatrixInputPinCount = matrixInputPinCount;
            this.RequestedMatrixOutputPinCount = matrixOutputPinCount;
        }

        public void EnableMatrixGndScanline() {
            this.MatrixUseGnd = true;
        }

        public int RequestedDirectInputPinCount { get; private set; }
        public int RequestedMatrixInputPinCount { get; private set; }
        public int RequestedMatrixOutputPinCount { get; private set; }
        public bool MatrixUseGnd { get; private set; }
        #endregion

        #region Use Manual

        /// <summary>
        /// Settings match pins by position, not by name: the i-th entry goes to the i-th direct
        /// input or output pin. Repeated Add calls append in call order.
        /// </summary>
        List<PinIOSetting> inputSettings = new List<PinIOSetting>();
        List<PinIOSetting> outputSettings = new List<PinIOSetting>();

        public void AddInputPinSettings(IEnumerable<PinIOSetting> settings) {
            this.inputSettings.AddRange(settings);
        }

        public void AddOutputPinSettings(IEnumerable<PinIOSetting> settings) {
            this.outputSettings.AddRange(settings);
        }

        public IEnumerable<PinIOSetting> UserInputPinSettings { get { return this.inputSettings; } }
        public IEnumerable<PinIOSetting> UserOutputPinSettings { get { return this.outputSettings; } }
        #endregion

        #region Magic for Use-Defaults Style
        protected override void DoAllocate() {

            // GND takes one of the requested output slots. With the ground scanline on,
            // RequestMatrixPins(4, 4) searches for only three real output pins. A requested output
            // count of zero gives -1, and the output loop then does not run.
            if (this.MatrixUseGnd) {
                this.AddMatrixOutputPins(new[] { PinName.GND });
            }

            var matrixOutputPins = RequestedMatrixOutputPinCount - (MatrixUseGnd ? 1 : 0);

            var allocatingPinsOnPort1 = false;

            // Matrix inputs are picked first, from PA and PB only. Each pass takes the first pin
            // that IsUsed reports free, so a different pin is found only if AddMatrixInputPins
            // makes it count as used. Running out of pins ends the loop early with fewer pins than
            // requested and no error.
            for (int i = 0; i < RequestedMatrixInputPinCount; i++) {
                if (i >= this.Pins.Count())
                    break;
                var pin = this.Pins.FirstOrDefault(o => !this.IsUsed(o.Name) && (o.Port == MicronPort.PA || o.Port == MicronPort.PB));
                if (pin == null)
                    break;
                pin.Mode = PinMode.Input;
                pin.InputMode = PinInputMode.DefaultPullDown;
                this.AddMatrixInputPins(new[] { pin.Name });
                if (pin.Port == MicronPort.PB)
                    allocatingPinsOnPort1 = true;
            }

            for (int i = 0; i < matrixOutputPins; i++) {
                if (i >= this.Pins.Count())
                    break;
                Pin pin = null;

                // If every matrix input landed on PA, outputs may use PB or any later port. If
                // even one landed on PB, outputs skip both PA and PB.
                if (allocatingPinsOnPort1) {
                    pin = this.Pins.FirstOrDefault(o => !this.IsUsed(o.Name) && o.Port != MicronPort.PA && o.Port != MicronPort.PB);
                } else {
                    pin = this.Pins.FirstOrDefault(o => !this.IsUsed(o.Name) && o.Port != MicronPort.PA);
                }

                if (pin == null)
                    break;
                // Mode is Output and OutputMode is set to PWCK.
                pin.Mode = PinMode.Output;
                pin.OutputMode = PinOutputMode.PWCK;
                this.AddMatrixOutputPins(new[] { pin.Name });
            }


            // Direct inputs come last and may use any port, so they get only what the matrix loops
            // left free.
            for (int i = 0; i < RequestedDirectInputPinCount; i++) {
                var pin = this.Pins.FirstOrDefault(o => !this.IsUsed(o.Name));
                if (pin == null)
                    break;
                pin.Mode = PinMode.DirectInput;
                this.AddDirectInputPins(new[] { pin.Name });
            }
        }
        #endregion

        #region Magic for Use-Manual Style
        protected override void PopulatePinSetting() {
            base.PopulatePinSetting();

            // Pins beyond the user list get the plain default. For example, with three direct
            // input pins and one user setting, pin 0 gets the merged setting and pins 1 and 2 get
            // ForInputPin.
            for (int i = 0; i < this.DirectInputPins.Count(); i++) {
                if (i >= this.inputSettings.Count()) {
                    this.SetPinSetting(this.DirectInputPins.ElementAt(i).Name, PinSettings.ForInputPin);
                } else {
                    // Mode is forced on the caller's own object before merging. The Mode setter
                    // records nothing, so this does not mark Mode as explicitly set.
                    this.inputSettings[i].Mode = PinMode.DirectInput;
                    this.SetPinSetting(this.DirectInputPins.ElementAt(i).Name, this.mergePinSetting(this.inputSettings[i], PinSettings.ForInputPin));
                }
            }

            for (int i = 0; i < this.OutputPins.Count(); i++) {
                if (i >= this.outputSettings.Count()) {
                    this.SetPinSetting(this.OutputPins.ElementAt(i).Name, PinSettings.ForOutputPin);
                } else {
                    this.outputSettings[i].Mode = PinMode.Output;
                    this.SetPinSetting(this.OutputPins.ElementAt(i).Name, this.mergePinSetting(this.outputSettings[i], PinSettings.ForOutputPin));
                }
            }
        }
        #endregion
    }
}
