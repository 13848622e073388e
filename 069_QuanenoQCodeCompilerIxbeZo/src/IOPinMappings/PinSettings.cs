/*
 * Supplies preset PinIOSetting objects for plain input, output and matrix pins and for each
 * special pin usage. Each property and each GetFor call builds a new instance. Callers can
 * therefore change the result, as several branches here do, without touching any other caller's
 * copy.
 */
using Quaneno.Core;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.IOPinMappings
{
    internal static class PinSettings
    {
        public static PinIOSetting ForInputPin
        {
            get
            {
                return new PinIOSetting()
                {
                    Mode = PinMode.Input,
                    InputMode = PinInputMode.CMOS,
                };
            }
        }
        public static PinIOSetting ForOutputPin
        {
            get
            {
                // Assigning OutputBusy Idle matches the field default but also marks it as
                // specified, so a later merge will not replace it.
                return new PinIOSetting()
                {
                    Mode = PinMode.Output,
                    InputMode = PinInputMode.NMOS,
                    OutputMode = PinOutputMode.DirectIO,
                    OutputInitState = OutputInitial.Lo,
                    OutputBusy = PinOutputBusy.Idle,
                };
            }
        }
        
        public static PinIOSetting ForMatrixInput
        {
            get
            {
                return new PinIOSetting()
                {
                    Mode = PinMode.Input,
                    InputMode = PinInputMode.Matrix,
                };
            }
        }

        /// <summary>
        /// Leaves InputMode unassigned, so it keeps the enum's zero value and stays unmarked.
        /// </summary>
        public static PinIOSetting ForMatrixOutput
        {
            get
            {
                return new PinIOSetting()
                {
                    Mode = PinMode.Output,
                    OutputMode = PinOutputMode.MatrixOutput,
                };
            }
        }

        /// <summary>
        /// Chooses a preset by comparing the usage with == against each known usage in turn. The
        /// first match wins, and any usage not listed ends in an ArgumentException that names it.
        /// </summary>
        static public PinIOSetting GetFor(SpecialUsage usage)
        {
            // These special modes set only Mode. Every other option keeps its field default and
            // stays unmarked.
            if (usage == IxbeZoSpecialUsage.IR_RX)
                return new PinIOSetting()
                {
                    Mode = PinMode.IR_RX            
                };
            else if (usage == IxbeZoSpecialUsage.IR_TX)
                return new PinIOSetting()
                {
                    Mode = PinMode.IR_TX,
                    InputMode = PinInputMode.NMOS
                };
            else if (usage == IxbeZoSpecialUsage.RESET)
                return new PinIOSetting()
                {
                    Mode = PinMode.RESET,
                };
            else if (usage == IxbeZoSpecialUsage.SC_IR_DATA)
                return new PinIOSetting()
                {
                    Mode = PinMode.SC_IR_DATA,
                };
            else if (usage == IxbeZoSpecialUsage.SC_SPI_CLOCK)
                return new PinIOSetting()
                {
                    Mode = PinMode.SC_SPI_CLOCK,
                };
            else if (usage == IxbeZoSpecialUsage.SC_SPI_DATA)
                return new PinIOSetting()
                {
                    Mode = PinMode.SC_SPI_DATA,
                };

            else if (usage == IxbeZoSpecialUsage.SPI_CLK)
                return new PinIOSetting()
                {
                    Mode = PinMode.Output,
                    InputMode = PinInputMode.CMOS,
                    OutputMode = PinOutputMode.DirectIO
                };
            else if (usage == IxbeZoSpecialUsage.SPI_CSB)
                return new PinIOSetting()
                {
                    Mode = PinMode.Output,
                    InputMode = PinInputMode.CMOS,
                    OutputMode = PinOutputMode.DirectIO
                };
            else if (usage == IxbeZoSpecialUsage.SPI_DATA0 || usage == IxbeZoSpecialUsage.SPI_DATA1)
                return new PinIOSetting()
                {
                    Mode = PinMode.SPI_DATA,
                    InputMode = PinInputMode.CMOS,
                    OutputMode = PinOutputMode.DirectIO
                };

            else if (usage == IxbeZoSpecialUsage.RFC_CX ||
                usage == IxbeZoSpecialUsage.RFC_RR ||
                usage == IxbeZoSpecialUsage.RFC_RS)
            {
                // ForInputPin gives a fresh object, so switching it to NMOS input does not change
                // the shared preset. For example, RFC_RR ends up as Input with NMOS.
                var setting = ForInputPin;
                setting.InputMode = PinInputMode.NMOS;
                return setting;
            }

            else if (usage == IxbeZoSpecialUsage.I2C_CLOCK)
            {
                // Starts from the input preset, then replaces Mode with the I2C role and turns off
                // the built-in pull-high resistor, which otherwise defaults to Ohm400K.
                var setting = ForInputPin;
                setting.Mode = PinMode.I2C_CLOCK;
                setting.InputMode = PinInputMode.CMOS;
                setting.PullHighResist = PullHighR.None;
                return setting;
            }

            else if (usage == IxbeZoSpecialUsage.I2C_DATA)
            {
                var setting = ForInputPin;
                setting.Mode = PinMode.I2C_DATA;
                setting.InputMode = PinInputMode.CMOS;
                setting.PullHighResist = PullHighR.None;
                return setting;
            }

            else if (usage == IxbeZoSpecialUsage.UART_RX)
                return ForInputPin;

            else if (usage == IxbeZoSpecialUsage.UART_TX)
                return ForOutputPin;

            else if (usage == IxbeZoSpecialUsage.QFID_EN)
                return ForOutputPin;

            else if (usage == IxbeZoSpecialUsage.QFID_RX)
            {
                var setting = ForInputPin;
                setting.InputMode = PinInputMode.NMOS;
                return setting;
            }

            else if (usage == IxbeZoSpecialUsage.QFID_TX)
                return new PinIOSetting()
                {
                    Mode = PinMode.IR_TX,
                };
            else if (usage == IxbeZoSpecialUsage.QFID_SLOW)
            {
                var setting = ForInputPin;
                setting.InputMode = PinInputMode.NMOS;
                return setting;
            }
            else if (usage == IxbeZoSpecialUsage.IOEXP_SCL)
                return ForOutputPin;
            else if (usage == IxbeZoSpecialUsage.IOEXP_SDA)
                return ForOutputPin;

            // Reached for any usage with no branch above.
            throw new ArgumentException(string.Format("unknown pin usage {0}",usage));
        }
    }
}
