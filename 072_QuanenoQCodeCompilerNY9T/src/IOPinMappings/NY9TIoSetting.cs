/*
 * Collects per-pin IO settings for a NY9T target and turns them into final pin configurations.
 * AddPinSetting stores a setting in pinSettings and registers the pin in one category list (touch,
 * direct input, output or PWM), chosen by its usage and direction. The DoAllocate override then
 * rewrites each stored setting's Usage from its PinMode and Direction. PopulatePinSetting runs the
 * base population, then revisits input, output and PWM pins. For each, it fills missing settings
 * from the PinSettings presets, upgrades pull-high output modes and assigns a resistor from
 * inputResistorFor. The shared state is pinSettings plus the two resistor sources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model;
using Body = Quaneno.Core.MaskRomId;

namespace Quaneno.QCode.Compiler.NY9T.IOPinMappings
{
    internal class NY9TIoSetting : AbstractIoSetting
    {
        /// <summary>
        /// Per-pin pull-high resistor overrides, created on the first SetPullHighResistor(pin, phr)
        /// call. Null means no pin has an override, which inputResistorFor checks before looking up
        /// a pin.
        /// </summary>
        private Dictionary<PinName, PullHighR> phrMapping;
        public override PullHighR PullHighResistor { get; set; } = PullHighR.R_UNKNOWN;
        private List<PinName> matrixInputPins = new List<PinName>();
        private List<PinName> matrixOutputPins = new List<PinName>();
        /// <summary>
        /// Stored settings keyed by pin; a later AddPinSetting for the same pin replaces the
        /// earlier object. The objects are held by reference, so DoAllocate and PopulatePinSetting
        /// change them in place.
        /// </summary>
        private Dictionary<PinName, NY9TPinIOSetting> pinSettings =
                new Dictionary<PinName, NY9TPinIOSetting>();
        /// <summary>
        /// Chip-wide resistor fallback read by inputResistorFor. It is set only by
        /// SetPullHighResistor(PullHighR), not through the PullHighResistor property; R_UNKNOWN
        /// means it was never set.
        /// </summary>
        private PullHighR phR = PullHighR.R_UNKNOWN;

        internal NY9TIoSetting() { }

        /// <summary>
        /// Lazily projects pinSettings into (pin, setting) tuples. Each enumeration reads the
        /// dictionary as it is at that moment, and the tuples carry the stored setting objects
        /// themselves.
        /// </summary>
        public IEnumerable<Tuple<PinName, NY9TPinIOSetting>> Settings
        {
            get
            {
                return pinSettings.Select(
                    o => new Tuple<PinName, NY9TPinIOSetting>(o.Key, o.Value));
            }
        }

        public void AddPinSetting(PinName pin, NY9TPinIOSetting setting)
        {
            pinSettings[pin] = setting;
            // The checks run in this order and the first match wins. A setting with Usage
            // PWM_OUTPUT but Direction OUTPUT lands in the output pins, and one with Usage TOUCH
            // and Direction INPUT lands only in the touch pins. A setting matching no branch is
            // stored but registered in no list.
            if (setting.Usage == NY9TSpecialUsage.TOUCH)
            {
                AddTouchPins(new[] { pin });
            }
            else if (setting.Usage == NY9TSpecialUsage.DIRECT_INPUT
                    || setting.Direction == PinDirection.INPUT)
            {
                AddDirectInputPins(new[] { pin });
            }
            else if (setting.Usage == NY9TSpecialUsage.DIRECT_OUTPUT
                    || setting.Direction == PinDirection.OUTPUT)
            {
                AddOutputPins(new[] { pin });
            }
            else if (setting.Usage == NY9TSpecialUsage.PWM_OUTPUT)
            {
                AddPWMOutputPins(new[] { pin });
            }
        }

        /// <summary>
        /// Sets the resistor used for every pin that has no entry in phrMapping.
        /// </summary>
        public void SetPullHighResistor(PullHighR phr)
        {
            this.phR = phr;
        }

        /// <summary>
        /// A second call for the same pin replaces the first value.
        /// </summary>
        public void SetPullHighResistor(PinName pin, PullHighR phr)
        {
            if (phrMapping == null)
            {
                phrMapping = new Dictionary<PinName, PullHighR>();
            }
            phrMapping[pin] = phr;
        }

        public bool IsPinSet(PinName pin)
        {
            return pinSettings.ContainsKey(pin);
        }

        protected override void DoAllocate()
        {
            // For this one chip body, PORT0 pin 0 is made a touch pin when the program has not
            // configured it; an explicit setting for that pin is left untouched.
            if (TargetBody.Id == Body.NY9T_26BYTES_QFP128_MT0803_NORMAL)
            {
                // special infomations of chip 26B
                if (!pinSettings.ContainsKey(PinName.Get(MicronPort.PORT0, 0)))
                {
                    // ForTouchPin builds a new object on every read, so setting PinMode here
                    // affects only this pin.
                    NY9TPinIOSetting setting = PinSettings.ForTouchPin;
                    setting.PinMode = NY9TPinMode.TOUCH;
                    pinSettings[PinName.Get(MicronPort.PORT0, 0)] = setting;
                    AddTouchPins(new[] { PinName.Get(MicronPort.PORT0, 0) });
                }
            }

            // Usage is recomputed from PinMode, overriding whatever Usage AddPinSetting saw. TOUCH
            // and PWM_OUTPUT pins are also registered again in their lists.
            foreach (var en in pinSettings)
            {
                var key = en.Key;
                var setting = en.Value;
                switch (setting.PinMode)
                {
                    case NY9TPinMode.TOUCH:
                        setting.Usage = NY9TSpecialUsage.TOUCH;
                        AddTouchPins(new[] { key });
                        break;
                    case NY9TPinMode.PWM_OUTPUT:
                        setting.Usage = NY9TSpecialUsage.PWM_OUTPUT;
                        AddPWMOutputPins(new[] { key });
                        break;
                    case NY9TPinMode.NORMAL_IO:
                    default:
                        // For normal IO and any other mode, only Usage changes. INPUT gives
                        // DIRECT_INPUT, while OUTPUT or any other direction gives DIRECT_OUTPUT.
                        // The continue and the break both end this pin's turn, since nothing
                        // follows the outer switch in the loop.
                        switch (setting.Direction)
                        {
                            case PinDirection.INPUT:
                                setting.Usage = NY9TSpecialUsage.DIRECT_INPUT;
                                continue;
                            case PinDirection.OUTPUT:
                                setting.Usage = NY9TSpecialUsage.DIRECT_OUTPUT;
                                continue;
                            default:
                                setting.Usage = NY9TSpecialUsage.DIRECT_OUTPUT;
                                break;
                        }
                        break;
                }
            }
        }

        protected override void PopulatePinSetting()
        {
            // The base population runs first. Then three groups are handled in order: direct input
            // pins, direct output pins, and pins whose Usage is PWM_OUTPUT.
            base.PopulatePinSetting();

            foreach (NY9TPin each in DirectInputPins)
            {
                // Null entries in the input list are skipped.
                if (each != null)
                {
                    if (pinSettings.ContainsKey(each.Name))
                    {
                        NY9TPinIOSetting ioSetting = pinSettings[each.Name];
                        ioSetting.Usage = NY9TSpecialUsage.DIRECT_INPUT;
                        // Only a PULLHIGH connect type upgrades the mode. CMOS becomes
                        // CMOS_PULLHIGH_RESISTOR and N_CHANNEL_OPEN_DRAIN becomes
                        // N_CHANNEL_OPEN_DRAIN_PULLHIGH_RESISTOR; any other mode stays as it is.
                        if (ioSetting.ConnectType == PinConnectType.PULLHIGH)
                        {
                            if (ioSetting.OutputMode == PinOutputMode.CMOS)
                            {
                                ioSetting.OutputMode = PinOutputMode.CMOS_PULLHIGH_RESISTOR;
                            }
                            else if (ioSetting.OutputMode
                                    == PinOutputMode.N_CHANNEL_OPEN_DRAIN)
                            {
                                ioSetting.OutputMode =
                                        PinOutputMode.N_CHANNEL_OPEN_DRAIN_PULLHIGH_RESISTOR;
                            }
                        }
                        // Every input pin gets a resistor, which also marks PullHighResistSetted
                        // true, even when the value is the R_150K_OHM default.
                        ioSetting.PullHighResist = inputResistorFor(each.Name);
                        SetPinSetting(each.Name, ioSetting);
                    }
                    else
                    {
                        // Pins the program did not configure get the floating-input preset. That
                        // preset is passed to SetPinSetting but not added to pinSettings.
                        NY9TPinIOSetting ioSetting = PinSettings.ForInputPin;
                        ioSetting.PullHighResist = inputResistorFor(each.Name);
                        SetPinSetting(each.Name, ioSetting);
                    }
                }
            }

            foreach (NY9TPin each in DirectOutputPins)
            {
                if (each != null)
                {
                    if (pinSettings.ContainsKey(each.Name))
                    {
                        // Same in-place changes as for inputs. The object passed to SetPinSetting
                        // below is this same instance, because pinSettings holds it by reference.
                        NY9TPinIOSetting ioSetting = pinSettings[each.Name];
                        ioSetting.Usage = NY9TSpecialUsage.DIRECT_OUTPUT;
                        if (ioSetting.ConnectType == PinConnectType.PULLHIGH)
                        {
                            if (ioSetting.OutputMode == PinOutputMode.CMOS)
                            {
                                ioSetting.OutputMode = PinOutputMode.CMOS_PULLHIGH_RESISTOR;
                            }
                            else if (ioSetting.OutputMode
                                    == PinOutputMode.N_CHANNEL_OPEN_DRAIN)
                            {
                                ioSetting.OutputMode =
                                        PinOutputMode.N_CHANNEL_OPEN_DRAIN_PULLHIGH_RESISTOR;
                            }
                        }
                        ioSetting.PullHighResist = inputResistorFor(each.Name);
                        SetPinSetting(each.Name, pinSettings[each.Name]);
                    }
                    else
                    {
                        // Unconfigured outputs get the CMOS preset, with initial state and busy
                        // both ON.
                        NY9TPinIOSetting ioSetting = PinSettings.ForOutputPin;
                        ioSetting.PullHighResist = inputResistorFor(each.Name);
                        SetPinSetting(each.Name, ioSetting);
                    }
                }
            }

            // PWM pins are chosen from Pins by their current Usage, and their Usage is not
            // rewritten here.
            foreach (NY9TPin each in Pins.Where(o => o.Usage == NY9TSpecialUsage.PWM_OUTPUT))
            {
                if (pinSettings.ContainsKey(each.Name))
                {
                    NY9TPinIOSetting ioSetting = pinSettings[each.Name];
                    if (ioSetting.ConnectType == PinConnectType.PULLHIGH)
                    {
                        if (ioSetting.OutputMode == PinOutputMode.CMOS)
                        {
                            ioSetting.OutputMode = PinOutputMode.CMOS_PULLHIGH_RESISTOR;
                        }
                        else if (ioSetting.OutputMode == PinOutputMode.N_CHANNEL_OPEN_DRAIN)
                        {
                            ioSetting.OutputMode =
                                    PinOutputMode.N_CHANNEL_OPEN_DRAIN_PULLHIGH_RESISTOR;
                        }
                    }
                    ioSetting.PullHighResist = inputResistorFor(each.Name);
                    SetPinSetting(each.Name, pinSettings[each.Name]);
                }
                else
                {
                    // Unconfigured PWM pins get the CMOS PWM preset.
                    NY9TPinIOSetting ioSetting = PinSettings.ForPwmOutputPin;
                    ioSetting.PullHighResist = inputResistorFor(each.Name);
                    SetPinSetting(each.Name, ioSetting);
                }
            }
        }

        /// <summary>
        /// Precedence is the per-pin override, then the chip-wide value, then R_150K_OHM. Example:
        /// with phrMapping holding PORT1 pin 2 → value A and phR set to value B, PORT1 pin 2 gets A
        /// and every other pin gets B. With neither set, every pin gets R_150K_OHM.
        /// </summary>
        private PullHighR inputResistorFor(PinName pin)
        {
            if (phrMapping != null && phrMapping.ContainsKey(pin))
            {
                return phrMapping[pin];
            }
            else if (phR != PullHighR.R_UNKNOWN)
            {
                return phR;
            }
            else
            {
                return PullHighR.R_150K_OHM;
            }
        }
    }
}
