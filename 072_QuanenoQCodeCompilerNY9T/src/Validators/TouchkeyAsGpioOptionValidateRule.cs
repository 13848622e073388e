/*
 * Reports keywords in an I/O pin statement that the pin's usage does not allow, on ports E, Q, R
 * and S. The overload for the I/O section looks for direct-chattering and direct-repetition
 * keywords on direct-input pins. The per-pin overload finds each pin's setting, works out the
 * setting's index in the input or output settings list, and looks up the keywords that belong to
 * its output mode. findIoPinReservedId supplies the keyword list for each mode. Each keyword found
 * adds a separate error at its own location.
 */
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Quaneno.Core;
    using Quaneno.QCode;
    using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Syntax;

    internal class TouchkeyAsGpioOptionValidateRule : IIoValidatorRule, IIoPinValidatorRule
    {
        public void Apply(NY9TIoSetting setting, IErrorCollect ec)
        {
            // Only settings for pins on ports E, Q, R and S are checked, and all other ports are
            // skipped.
            foreach (var kvp in setting.Settings.Where(o => o.Item1.Port == MicronPort.E || o.Item1.Port == MicronPort.Q || o.Item1.Port == MicronPort.R || o.Item1.Port == MicronPort.S))
            {
                var pin = kvp.Item1;
                var set = kvp.Item2;

                // A null result means no pin of this name has direct-input usage, so its statement
                // is not searched.
                var totchkeyPin = setting.Pins.FirstOrDefault(o => o.Name == pin && o.Usage == NY9TSpecialUsage.DIRECT_INPUT);
                if (totchkeyPin != null)
                {
                    var e = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(setting, pin, ReservedWordId.DIRECT_CHATTERING);
                    // The helper can signal that a keyword is absent with null or with
                    // NO_LOCATION, so both are treated as "not present".
                    if (e != null && e != Location.NO_LOCATION)
                    {
                        ec.Add(e, QCodeErrorId.IoSectionOptionNotSupportedByUsage, new object[] { ReservedWordId.DIRECT_CHATTERING.QcText() });
                    }

                    e = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(setting, pin, ReservedWordId.DIRECT_REPETITION);
                    if (e != null && e != Location.NO_LOCATION)
                    {
                        ec.Add(e, QCodeErrorId.IoSectionOptionNotSupportedByUsage, new object[] { ReservedWordId.DIRECT_REPETITION.QcText() });
                    }
                }
            }
        }

        public void Apply(NY9TIoPinSetting setting, IErrorCollect ec)
        {
            // Filters the pins to the same four ports as the other overload.
            var digitalCapablePins = setting.Pins.Where(o => o.Port == MicronPort.E || o.Port == MicronPort.Q || o.Port == MicronPort.R || o.Port == MicronPort.S).Select((o, i) => new KeyValuePair<int, NY9TPin>(i, o));
            foreach (var kvp in digitalCapablePins)
            {
                var set = setting.SettingOf(kvp.Value.Name);
                // Stays -1 when the pin's setting is not found in the list for its usage, and that
                // value is passed on to the lookup helpers.
                int settingIndex = -1;
                // Direct-input pins are indexed within the user input settings, and all other
                // usages within the user output settings.
                if (kvp.Value.Usage == NY9TSpecialUsage.DIRECT_INPUT)
                {
                    // The index is the setting's position in that list, taken from the first entry
                    // that compares equal to set.
                    var tuple = setting.UserInputPinSettings.Select((o, i) => new Tuple<int, NY9TPinIOSetting>(i, o)).FirstOrDefault(o => o.Item2 == set);
                    if (tuple != null)
                    {
                        settingIndex = tuple.Item1;
                    }
                }
                else
                {
                    var tuple = setting.UserOutputPinSettings.Select((o, i) => new Tuple<int, NY9TPinIOSetting>(i, o)).FirstOrDefault(o => o.Item2 == set);
                    if (tuple != null)
                    {
                        settingIndex = tuple.Item1;
                    }
                }

                // GPIO mode has no mode-specific keywords to check. The index lookup above has
                // already run by this point.
                if (set.OutputMode == PinOutputMode.GPIO)
                {
                    continue;
                }

                var reservedIds = findIoPinReservedId(set.OutputMode);
                foreach (var reserveId in reservedIds)
                {
                    // Searches the same list that settingIndex was computed from, so the index and
                    // the list always match.
                    var reservedIdLocation = kvp.Value.Usage == NY9TSpecialUsage.DIRECT_INPUT ? IoPinValidateRuleHelper.FindNthReservedWordInInputSetting(setting, settingIndex, reserveId) : IoPinValidateRuleHelper.FindNthReservedWordInOutputSetting(setting, settingIndex, reserveId);

                    // Only keywords actually written in the statement are reported. The per-pin
                    // helpers signal absence with NO_LOCATION alone.
                    if (reservedIdLocation != Location.NO_LOCATION)
                    {
                        ec.Add(reservedIdLocation, QCodeErrorId.IoSectionOptionNotSupportedByUsage, new object[] { reserveId.QcText() });
                    }
                }
            }
        }

        /// <summary>
        /// Returns the keywords tied to an output mode. For example, PWMR gives PWMR_NORMAL and
        /// PWMR_CHATTERING, so both are searched. Modes not listed here, GPIO among them, give an
        /// empty array, and nothing is checked for them.
        /// </summary>
        public static IEnumerable<ReservedWordId> findIoPinReservedId(PinOutputMode mode)
        {
            switch (mode)
            {
                case PinOutputMode.PWMR:
                    return new ReservedWordId[] { ReservedWordId.PWMR_NORMAL, ReservedWordId.PWMR_CHATTERING };
                case PinOutputMode.PWM128:
                    return new ReservedWordId[] { ReservedWordId.PWM128 };
                case PinOutputMode.PWM256:
                    return new ReservedWordId[] { ReservedWordId.PWM256 };
                case PinOutputMode.PWM256FA:
                    return new ReservedWordId[] { ReservedWordId.PWM256FA };
                case PinOutputMode.DT:
                    return new ReservedWordId[] { ReservedWordId.DT };
                case PinOutputMode.PD:
                    return new ReservedWordId[] { ReservedWordId.PD };
                case PinOutputMode.TP:
                    return new ReservedWordId[] { ReservedWordId.TP };
                case PinOutputMode.TPF:
                    return new ReservedWordId[] { ReservedWordId.TPF };
                case PinOutputMode.BLINK:
                    return new ReservedWordId[] { ReservedWordId.BLINK };
                default:
                    return new ReservedWordId[] { };
            }
        }
    }
}
