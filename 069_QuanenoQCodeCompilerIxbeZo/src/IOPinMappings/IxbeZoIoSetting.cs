/*
 * Builds the per-pin I/O settings for this chip family from user-supplied overrides and the base
 * class's pin lists. Callers record explicit settings with AddPinSetting. When PopulatePinSetting
 * runs, each direct input and output pin gets a setting in which the user's values win and any
 * field left unset is filled from the matching PinSettings preset. The stored PinIOSetting objects
 * are changed in place during that merge. Reset empties the local lists and the override map after
 * the base class resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.IOPinMappings
{
    internal class IxbeZoIoSetting : AbstractIoSetting
    {
        private List<PinName> matrixInputPins = new List<PinName>();
        private List<PinName> matrixOutputPins = new List<PinName>();

        /// <summary>
        /// Overrides keyed by pin. AddPinSetting replaces any earlier entry for the same pin, and
        /// PopulatePinSetting mutates these objects.
        /// </summary>
        private Dictionary<PinName, PinIOSetting> pinSettings = new Dictionary<PinName, PinIOSetting>();

        internal IxbeZoIoSetting() : base()
        {
        }

        /// <summary>
        /// Forwards to the base class's Add method, so it inherits whatever that does with pins
        /// that were added before.
        /// </summary>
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

        /// <summary>
        /// A lazy projection of the override map: it re-reads the dictionary on each enumeration
        /// and follows the dictionary's order.
        /// </summary>
        public IEnumerable<Tuple<PinName, PinIOSetting>> Settings
        {
            get { return pinSettings.Select(o => new Tuple<PinName, PinIOSetting>(o.Key, o.Value)); }
        }

        public void AddPinSetting(PinName pin, PinIOSetting setting)
        {
            this.pinSettings[pin] = setting;
        }

        /// <summary>
        /// True only if AddPinSetting has been called for this pin since the last Reset.
        /// </summary>
        public bool IsPinSet(PinName pin)
        {
            return this.pinSettings.ContainsKey(pin);
        }

        protected override void DoAllocate()
        {
        }

        /// <summary>
        /// The base class populates first. A pin in both lists is first merged with input defaults;
        /// those filled fields then count as set, so the output pass keeps them and changes only
        /// Mode.
        /// </summary>
        protected override void PopulatePinSetting()
        {
            base.PopulatePinSetting();

            // input pins
            foreach (var p in this.DirectInputPins)
            {
                if (p != null)
                {
                    if (this.pinSettings.ContainsKey(p.Name))
                    {
                        // Mode is not covered by mergePinSetting, so the pin's role is forced
                        // here; the setter also marks Mode as specified.
                        this.pinSettings[p.Name].Mode = PinMode.Input;
                        this.SetPinSetting(p.Name, this.mergePinSetting(this.pinSettings[p.Name], PinSettings.ForInputPin));
                    }
                    else
                        this.SetPinSetting(p.Name, PinSettings.ForInputPin);
                }
            }
            // output pins
            foreach (var o in this.OutputPins)
            {
                if (o != null)
                {
                    if (pinSettings.ContainsKey(o.Name))
                    {
                        this.pinSettings[o.Name].Mode = PinMode.Output;
                        this.SetPinSetting(o.Name, this.mergePinSetting(this.pinSettings[o.Name], PinSettings.ForOutputPin));
                    }
                    else
                        this.SetPinSetting(o.Name, PinSettings.ForOutputPin);
                }
            }

        }

        /// <summary>
        /// Copies a default only into fields the user never assigned. Mode and PullHighResist are
        /// left untouched. Example: if only TriggerType was set, an input pin keeps that trigger
        /// and takes InputMode CMOS from ForInputPin. The same object is returned, and its copied
        /// fields now also count as set.
        /// </summary>
        private PinIOSetting mergePinSetting(PinIOSetting setting, PinIOSetting defaultSetting)
        {
            if (!setting.InputModeSetted)
                setting.InputMode = defaultSetting.InputMode;
            if (!setting.TriggerTypeSetted)
                setting.TriggerType = defaultSetting.TriggerType;
            if (!setting.OutputModeSetted)
                setting.OutputMode = defaultSetting.OutputMode;
            if (!setting.OutputInitSetted)
                setting.OutputInitState = defaultSetting.OutputInitState;
            if (!setting.OutputBusySetted)
                setting.OutputBusy = defaultSetting.OutputBusy;

            return setting;
        }

        public override void Reset()
        {
            base.Reset();
            this.matrixInputPins.Clear();
            this.matrixOutputPins.Clear();
            this.pinSettings.Clear();
        }

    }
}
