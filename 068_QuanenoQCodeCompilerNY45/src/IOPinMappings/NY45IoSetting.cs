/*
 * Holds a pin layout given explicitly by name, with optional per-pin settings keyed by pin, and
 * applies it when PopulatePinSetting runs. Pins come from the Set* methods, so DoAllocate has
 * nothing to pick. Each direct input and output pin gets its stored setting with Mode forced, or
 * else the family default. Pull-high values are applied last.
 */
namespace Quaneno.QCode.Compiler.NY45.IOPinMappings
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.QCode;

    /// <summary>
    ///     This class is used to build new pin setting.
    /// </summary>
    internal class NY45IoSetting : AbstractIoSetting
    {
        private List<PinName> matrixInputPins = new List<PinName>();
        private List<PinName> matrixOutputPins = new List<PinName>();
        private Dictionary<PinName, PinIOSetting> pinSettings = new Dictionary<PinName, PinIOSetting>();

        internal NY45IoSetting()
        {
        }

        #region public Methods
        public void SetDirectInputPins(IEnumerable<PinName> pins)
        {
            this.AddDirectInputPins(pins);
        }

        public void SetMatrixInputPins(IEnumerable<PinName> pins)
        {
            this.AddMatrixInputPins(pins);
        }

        public void SetMatrixOutputPins(IEnumerable<PinName> pins)
        {
            this.AddMatrixOutputPins(pins);
        }

        public void AddPinSetting(PinName pin, PinIOSetting setting)
        {
            // Indexer assignment: a second setting for the same pin replaces the first rather than
            // throwing.
            this.pinSettings[pin] = setting;
        }

        public bool IsPinSet(PinName pin)
        {
            return this.pinSettings.ContainsKey(pin);
        }

        public IEnumerable<Tuple<PinName, PinIOSetting>> Settings
        {
            // Builds new tuples on each enumeration and reads the dictionary as it is at that
            // moment.
            get { return this.pinSettings.Select(o => new Tuple<PinName, PinIOSetting>(o.Key, o.Value)); }
        }

        #endregion

        /// <summary>
        /// Nothing to pick here; pins reach the base only through the Set* methods.
        /// </summary>
        protected override void DoAllocate()
        {
        }

        protected override void PopulatePinSetting()
        {
            base.PopulatePinSetting();

            foreach(Pin pin in this.DirectInputPins)
            {
                if (this.pinSettings.ContainsKey(pin.Name))
                {
                    // Forces Mode on the stored object, so the dictionary's setting is changed as
                    // well.
                    this.pinSettings[pin.Name].Mode = PinMode.Input;
                    this.SetPinSetting(pin.Name, this.pinSettings[pin.Name]);
                }
                else
                {
                    this.SetPinSetting(
                        pin.Name, 
                        this.TargetBody.Family == ChipFamily.NY4A ? PinSettingsNY4.ForInputPin : PinSettingsNY5.ForInputPin);
                }
            }

            foreach(Pin pin in this.OutputPins)
            {
                if (this.pinSettings.ContainsKey(pin.Name))
                {
                    this.pinSettings[pin.Name].Mode = PinMode.Output;
                    this.SetPinSetting(pin.Name, this.pinSettings[pin.Name]);
                }
                else
                {
                    this.SetPinSetting(
                        pin.Name,
                        this.TargetBody.Family == ChipFamily.NY4A ? PinSettingsNY4.ForOutputPin : PinSettingsNY5.ForOutputPin);
                }
            }

            // Unlike NY45IoPinSetting, this runs for every family. Pins whose resolved value is
            // Unspecified keep whatever their setting gave them.
            foreach (Pin pin in this.Pins)
            {
                PullHighR r = this.pullHighResistorFor(pin.Name);
                if (r != PullHighR.Unspecified)
                    pin.PullHighResist = r;
            }
        }

        /// <summary>
        /// A specified global resistor wins over any per-pin value. For example, a global value
        /// plus a per-pin value on one pin gives every pin the global value.
        /// </summary>
        private PullHighR pullHighResistorFor(PinName pin)
        {
            // set general resistor
            if (this.PullHighResistor != PullHighR.Unspecified)
            {
                return this.PullHighResistor;
            }

            // set specific resistor if the pin is set
            if (this.IsPullHighResistorSet(pin))
            {
                return this.GetPullHighResistorFor(pin);
            }

            // resistor not set
            return PullHighR.Unspecified;
        }
    }

}
