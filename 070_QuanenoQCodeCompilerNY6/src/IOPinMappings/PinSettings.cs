/*
 * Builds default PinIOSetting objects for input, output and matrix pins and for each special-usage
 * pin. Every property and every GetFor call returns a new instance, so callers such as
 * PopulatePinSetting and the RFC branch below can change the result without affecting later calls.
 * The defaults are built with setters, so each option they assign counts as explicitly set, while
 * Mode never does.
 */
using Quaneno.Core;
using System;

namespace Quaneno.QCode.Compiler.NY6.IOPinMappings {
    internal static class PinSettings {
        public static PinIOSetting ForInputPin {
            get {
                return new PinIOSetting() { Mode = PinMode.DirectInput, InputMode = PinInputMode.CMOS };
            }
        }

        public static PinIOSetting ForOutputPin {
            get {
                // OutputBusy Hi is the value PinIOSetting already starts with, so assigning it
                // here only makes OutputBusySetted true.
                return new PinIOSetting() {
                    Mode = PinMode.Output,
                    InputMode = PinInputMode.DefaultFloating,
                    OutputMode = PinOutputMode.DryContactPDout_CMOSout,
                    OutputInitState = OutputInitial.Low,
                    OutputBusy = PinOutputBusy.Hi
                };
            }
        }

        /// <summary>
        /// PopulatePinSetting gives these to the matrix pins after DoAllocate has chosen them.
        /// </summary>
        public static PinIOSetting ForMatrixInput {
            get {
                return new PinIOSetting() {
                    Mode = PinMode.DirectInput,
                    InputMode = PinInputMode.DefaultPullDown
                };
            }
        }

        public static PinIOSetting ForMatrixOutput {
            get {
                return new PinIOSetting() {
                    Mode = PinMode.Output,
                    OutputMode = PinOutputMode.PWCK
                };
            }
        }

        /// <summary>
        /// Usages are checked in order and the first match wins. An unrecognised usage raises
        /// ArgumentException with the usage in the message.
        /// </summary>
        public static PinIOSetting GetFor(SpecialUsage usage) {
            if (usage == NY6SpecialUsage.IR_RX) return new PinIOSetting() { Mode = PinMode.IR_RX };
            if (usage == NY6SpecialUsage.IR_TX) return new PinIOSetting() { Mode = PinMode.IR_TX };
            if (usage == NY6SpecialUsage.RESET) return new PinIOSetting() { Mode = PinMode.RESET };
            if (usage == NY6SpecialUsage.SC_IR_DATA) return new PinIOSetting() { Mode = PinMode.SC_IR_DATA };
            if (usage == NY6SpecialUsage.SC_SPI_CLOCK) return new PinIOSetting() { Mode = PinMode.SC_SPI_CLOCK };
            if (usage == NY6SpecialUsage.SC_SPI_DATA) return new PinIOSetting() { Mode = PinMode.SC_SPI_DATA };
            // SPI clock and chip select are plain CMOS outputs. The two SPI data pins use
            // Input_Pull_Floating mode but still carry an output mode.
            if (usage == NY6SpecialUsage.SPI_CLK) return new PinIOSetting() { Mode = PinMode.Output, InputMode = PinInputMode.CMOS, OutputMode = PinOutputMode.DryContactPDout_CMOSout };
            if (usage == NY6SpecialUsage.SPI_CSB) return new PinIOSetting() { Mode = PinMode.Output, InputMode = PinInputMode.CMOS, OutputMode = PinOutputMode.DryContactPDout_CMOSout };
            if (usage == NY6SpecialUsage.SPI_DATA0 || usage == NY6SpecialUsage.SPI_DATA1) return new PinIOSetting() { Mode = PinMode.Input_Pull_Floating, InputMode = PinInputMode.CMOS, OutputMode = PinOutputMode.DryContactPDout_CMOSout };
            if (usage == NY6SpecialUsage.COMPARATOR_MINUS) return new PinIOSetting() { Mode = PinMode.COMPARATOR_MINUS, InputMode = PinInputMode.DefaultFloating };
            if (usage == NY6SpecialUsage.COMPARATOR_PLUS) return new PinIOSetting() { Mode = PinMode.COMPARATOR_PLUS, InputMode = PinInputMode.DefaultFloating };
            // The three RFC usages share one setting: the input default with its CMOS input mode
            // replaced by DefaultFloating, which leaves Mode as DirectInput.
            if (usage == NY6SpecialUsage.RFC_CX || usage == NY6SpecialUsage.RFC_RR || usage == NY6SpecialUsage.RFC_RS) {
                var setting = PinSettings.ForInputPin;
                setting.InputMode = PinInputMode.DefaultFloating;
                return setting;
            }
            throw new ArgumentException(string.Format("unknown pin usage {0}", usage));
        }

    }
}
