/*
 * Provides preset pin settings for touch, input, output and PWM pins, plus special-function
 * usages. Each property builds a new NY9TPinIOSetting on every read, so callers may mutate the
 * result without affecting later reads. GetFor accepts a fixed set of special usages and throws
 * for the rest.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.IOPinMappings
{
    internal static class PinSettings
    {
        /// <summary>
        /// Only Usage is set; all other fields keep the class defaults, so OutputModeSetted stays
        /// false.
        /// </summary>
        public static NY9TPinIOSetting ForTouchPin
        {
            get
            {
                return new NY9TPinIOSetting()
                {
                    Usage = NY9TSpecialUsage.TOUCH,
                };
            }
        }

        /// <summary>
        /// Floating input mode; OutputMode is not assigned, so OutputModeSetted stays false.
        /// </summary>
        public static NY9TPinIOSetting ForInputPin
        {
            get
            {
                return new NY9TPinIOSetting()
                {
                    Usage = NY9TSpecialUsage.DIRECT_INPUT,
                    InputMode = PinInputMode.FLOAT,
                };
            }
        }

        /// <summary>
        /// Assigning OutputMode in the initializer marks OutputModeSetted true.
        /// </summary>
        public static NY9TPinIOSetting ForOutputPin
        {
            get
            {
                return new NY9TPinIOSetting()
                {
                    Usage = NY9TSpecialUsage.DIRECT_OUTPUT,
                    InputMode = PinInputMode.CMOS,
                    OutputMode = PinOutputMode.CMOS,
                    OutputInitState = OutputInitial.ON,
                    OutputBusy = PinOutputBusy.ON,
                };
            }
        }

        public static NY9TPinIOSetting ForPwmOutputPin
        {
            get
            {
                return new NY9TPinIOSetting()
                {
                    Usage = NY9TSpecialUsage.PWM_OUTPUT,
                    InputMode = PinInputMode.CMOS,
                    OutputMode = PinOutputMode.CMOS,
                };
            }
        }

        /// <summary>
        /// Accepts only the nine listed usages and returns a setting with just Usage set. Any other
        /// usage, such as TOUCH or the direct input and output usages, throws ArgumentException.
        /// </summary>
        public static NY9TPinIOSetting GetFor(SpecialUsage usage)
        {
            if (usage == NY9TSpecialUsage.RESET
                || usage == NY9TSpecialUsage.SC_IR_DATA
                || usage == NY9TSpecialUsage.SC_SPI_CLOCK
                || usage == NY9TSpecialUsage.SC_SPI_DATA
                || usage == NY9TSpecialUsage.SC_NY3_DATA
                || usage == NY9TSpecialUsage.SC_NY3_RESET
                || usage == NY9TSpecialUsage.SC_PIN1
                || usage == NY9TSpecialUsage.SC_PIN2
                || usage == NY9TSpecialUsage.SC_PIN3)
            {
                return new NY9TPinIOSetting()
                {
                    Usage = usage
                };
            }

            throw new ArgumentException(String.Format("unknown pin usage {0}", usage));
        }
    }
}
