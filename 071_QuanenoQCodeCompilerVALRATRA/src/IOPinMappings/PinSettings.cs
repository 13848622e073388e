/*
 * Supplies preset PinIOSetting objects: defaults for plain input and output pins, matrix input and
 * output presets, and a per-usage preset for special pins through GetFor. Every property getter
 * builds a fresh object, so callers, GetFor included, can change the result without affecting
 * later calls. Because the presets are written with object initializers, each option they name is
 * marked as explicitly set.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    static class PinSettings
    {
        public static PinIOSetting ForInputPin
        {
            get
            {
                // Marks InputModeSetted and OutputModeSetted; pull-high and busy stay at their
                // field defaults without being marked.
                return new PinIOSetting
                {
                    Mode = PinMode.Input,
                    InputMode = PinInputMode.Rising,
                    OutputMode = PinOutputMode.Toggle
                };
            }
        }

        public static PinIOSetting ForOutputPin
        {
            get
            {
                // Marks four options as set: InputMode, OutputMode, OutputInitState and
                // OutputBusy. OutputBusy is Enable anyway but becomes explicit here.
                return new PinIOSetting
                {
                    Mode = PinMode.Output,
                    InputMode = PinInputMode.Both,
                    OutputMode = PinOutputMode.Toggle,
                    OutputInitState = OutputInitial.High,
                    OutputBusy = PinOutputBusy.Enable
                };
            }
        }

        public static PinIOSetting ForMatrixInput
        {
            get
            {
                // Only InputMode is marked set here; every other option keeps its field default.
                return new PinIOSetting
                {
                    Mode = PinMode.Input,
                    InputMode = PinInputMode.Matrix
                };
            }
        }

        public static PinIOSetting ForMatrixOutput
        {
            get
            {
                return new PinIOSetting
                {
                    Mode = PinMode.Output,
                    OutputMode = PinOutputMode.MatrixScan
                };
            }
        }

        /// <summary>
        /// Usages are compared one at a time in this chain, and the first match wins. An unlisted
        /// usage throws ArgumentException naming it, unlike the special pin policies, which return
        /// null.
        /// </summary>
        public static PinIOSetting GetFor(SpecialUsage usage)
        {
            if (usage == NY7SpecialUsage.IR_RX)
            {
                return new PinIOSetting { Mode = PinMode.IrRx };
            }
            else if (usage == NY7SpecialUsage.IR_TX)
            {
                return new PinIOSetting { Mode = PinMode.IrTx };
            }
            else if (usage == NY7SpecialUsage.RESET)
            {
                return new PinIOSetting { Mode = PinMode.Reset };
            }
            else if (usage == NY7SpecialUsage.SC_IR_DATA)
            {
                return new PinIOSetting { Mode = PinMode.ScIrData };
            }
            else if (usage == NY7SpecialUsage.SC_SPI_CLOCK)
            {
                return new PinIOSetting { Mode = PinMode.ScSpiClock };
            }
            else if (usage == NY7SpecialUsage.SC_SPI_DATA)
            {
                return new PinIOSetting { Mode = PinMode.ScSpiData };
            }
            else if (usage == NY7SpecialUsage.SPI1_CLK
                || usage == NY7SpecialUsage.SPI2_CLK)
            {
                // SPI1_CLK, SPI2_CLK and the two CSB usages below all get this same output preset.
                return new PinIOSetting
                {
                    Mode = PinMode.Output,
                    InputMode = PinInputMode.Rising,
                    OutputMode = PinOutputMode.Toggle
                };
            }
            else if (usage == NY7SpecialUsage.SPI1_CSB
                || usage == NY7SpecialUsage.SPI2_CSB)
            {
                return new PinIOSetting
                {
                    Mode = PinMode.Output,
                    InputMode = PinInputMode.Rising,
                    OutputMode = PinOutputMode.Toggle
                };
            }
            else if (usage == NY7SpecialUsage.SPI1_DATA0
                || usage == NY7SpecialUsage.SPI1_DATA1
                || usage == NY7SpecialUsage.SPI2_DATA0
                || usage == NY7SpecialUsage.SPI2_DATA1)
            {
                return new PinIOSetting
                {
                    Mode = PinMode.SpiData,
                    InputMode = PinInputMode.Rising,
                    OutputMode = PinOutputMode.Toggle
                };
            }
            else if (usage == NY7SpecialUsage.QFID_TX)
            {
                // QFID_TX reuses the IrTx mode with no other option marked set, while QFID_TX_GPIO
                // gets the ordinary output default.
                return new PinIOSetting
                {
                    Mode = PinMode.IrTx,
                };
            }
            else if (usage == NY7SpecialUsage.QFID_TX_GPIO)
            {
                return ForOutputPin;
            }
            else if (usage == NY7SpecialUsage.QFID_RX)
            {
                // Editing the returned input default is allowed because the getter built a new
                // object; the result is Input mode with InputMode Both and OutputMode Toggle.
                PinIOSetting ioSetting = ForInputPin;
                ioSetting.InputMode = PinInputMode.Both;
                return ioSetting;
            }
            else if (usage == NY7SpecialUsage.QFID_EN)
            {
                return ForOutputPin;
            }
            else if (usage == NY7SpecialUsage.QFID_SLOW)
            {
                PinIOSetting ioSetting = ForInputPin;
                ioSetting.InputMode = PinInputMode.Both;
                return ioSetting;
            }
            else if (usage == NY7SpecialUsage.RFC_CX
                || usage == NY7SpecialUsage.RFC_RR
                || usage == NY7SpecialUsage.RFC_RS)
            {
                // The three RFC usages share the same preset as QFID_RX and QFID_SLOW.
                PinIOSetting ioSetting = ForInputPin;
                ioSetting.InputMode = PinInputMode.Both;
                return ioSetting;
            }

            throw new ArgumentException(string.Format("unknown pin usage {0}", usage));
        }
    }
}
