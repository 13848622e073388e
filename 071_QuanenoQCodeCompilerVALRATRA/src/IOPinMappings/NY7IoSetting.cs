/*
 * Holds an explicit pin layout rather than allocating one: callers name the direct input, matrix
 * input and matrix output pins and attach per-pin user settings keyed by pin name. DoAllocate does
 * nothing. PopulatePinSetting later merges each direct-input or output pin's stored setting with
 * the matching default, or uses the default alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    class NY7IoSetting : AbstractIoSetting
    {
        /// <summary>
        /// source for matrix scan
        /// </summary>
        private List<PinName> matrixInputPins = new List<PinName>();

        /// <summary>
        /// target for matrix scan
        /// </summary>
        private List<PinName> matrixOutputPins = new List<PinName>();

        /// <summary>
        /// user setted pins
        /// </summary>
        private Dictionary<PinName, PinIOSetting> pinSettings = new Dictionary<PinName, PinIOSetting>();

        /// <summary>
        /// NY-7A/B/C does not need pullhigh-resist enable/disable.
        /// always enabled.
        /// </summary>
        public override PullHighR PullHighResistor { get; set; } = PullHighR.Enable;

        internal NY7IoSetting()
        {
        }

        public void SetDirectInputPins(IEnumerable<PinName> pins)
        {
            AddDirectInputPins(pins);
        }

        public void SetMatrixInputPins(IEnumerable<PinName> pins)
        {
            AddMatrixInputPins(pins);
        }

        public void SetMatrixOutputPins(IEnumerable<PinName> pins)
        {
            AddMatrixOutputPins(pins);
        }

        public IEnumerable<Tuple<PinName, PinIOSetting>> Settings
        {
            get
            {
                // Built lazily from the dictionary on each enumeration, so later AddPinSetting
                // calls show up in an enumeration started afterwards.
                return pinSettings.Select(o => new Tuple<PinName, PinIOSetting>(o.Key, o.Value));
            }
        }

        public void AddPinSetting(PinName pin, PinIOSetting setting)
        {
            // Indexer assignment replaces any earlier setting for the same pin instead of throwing
            // on a duplicate key.
            pinSettings[pin] = setting;
        }

        public bool IsPinSet(Quaneno.QCode.PinName pin)
        {
            return pinSettings.ContainsKey(pin);
        }

        protected override void DoAllocate()
        {
            // do nothing
        }

        protected override void PopulatePinSetting()
        {
            base.PopulatePinSetting();

            foreach(Pin dInput in this.DirectInputPins)
            {
                if (dInput == null)
                    continue;
                if (pinSettings.ContainsKey(dInput.Name))
                {
                    // The caller's stored object is changed in place so its Mode matches the pin's
                    // role before merging, even if the user gave another mode.
                    pinSettings[dInput.Name].Mode = PinMode.Input;
                    SetPinSetting(dInput.Name, mergePinSetting(pinSettings[dInput.Name], PinSettings.ForInputPin));
                }
                else
                {
                    SetPinSetting(dInput.Name, PinSettings.ForInputPin);
                }
            }

            // Output pins go through the same lookup with the output default and Mode forced to
            // Output; pins without a stored setting get the plain default.
            foreach (Pin output in this.OutputPins)
            {
                if (output == null)
                    continue;
                if (pinSettings.ContainsKey(output.Name))
                {
                    pinSettings[output.Name].Mode = PinMode.Output;
                    SetPinSetting(output.Name, mergePinSetting(pinSettings[output.Name], PinSettings.ForOutputPin));
                }
                else
                {
                    SetPinSetting(output.Name, PinSettings.ForOutputPin);
                }
            }
        }
    }
}
