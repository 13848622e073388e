/*
 * Maps IOArgumentType enum values to short display labels for WPF bindings, in one direction only.
 * The constructor fills a per-instance lookup table, and Convert casts the bound value and reads
 * its label from that table. Any value without an entry shows as a dash. Several entries share a
 * label, such as "50%" and "100%", so a label does not identify a single value. ConvertBack
 * throws, so bindings using this converter must stay one-way.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using SC = Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.View.IO.Converter
{
    class IOArgumentConverter : IValueConverter
    {
        /// <summary>
        /// Built fresh for each converter instance; a repeated key in the initializer would throw
        /// during construction.
        /// </summary>
        Dictionary<SC::IOArgumentType, string> _dict;

        public IOArgumentConverter()
        {
            this._dict = new()
            {
                { SC::IOArgumentType.IoRate500KHz5mA, "33%" },
                { SC::IOArgumentType.IoRate850KHz10mA, "50%" },
                { SC::IOArgumentType.IoRateAsFastAsPossible, "83%" },
                { SC::IOArgumentType.IoRate125KHz25mA, "100%" },

                { SC::IOArgumentType.PulseHigh, "High" },
                { SC::IOArgumentType.PulseLow, "Low" },

                { SC::IOArgumentType.WEAK, "Weak" },
                { SC::IOArgumentType.STRONG, "Strong" },
                { SC::IOArgumentType.FLOAT, "Floating" },
                { SC::IOArgumentType.PULL_HIGH, "Pull-High" },

                { SC::IOArgumentType.PULL_LOW, "Pull-Low" },
                { SC::IOArgumentType.RESISTOR_PH, "Register Pull-High" },
                { SC::IOArgumentType.IO_OPEN_DRAIN, "IO Open-Drain" },
                { SC::IOArgumentType.IO_PULL_HIGH, "IO Pull-High" },

                { SC::IOArgumentType.CMOS, "CMOS" },
                { SC::IOArgumentType.OPEN_DRAIN, "Open-Drain" },
                { SC::IOArgumentType.MatrixHighSink, "Sink" },
                { SC::IOArgumentType.MatrixLowDrive, "Drive" },

                { SC::IOArgumentType.NORMAL, "Normal" },
                { SC::IOArgumentType.LARGE, "Large" },

                { SC::IOArgumentType.PulseHold, "Constant" },
                { SC::IOArgumentType.PulseDuty50, "50%" },
                { SC::IOArgumentType.PulseDuty66, "66%" },
                { SC::IOArgumentType.PulseDuty100, "100%" }
            };
        }

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing cast: a null or differently typed value throws here instead of reaching the
            // dash fallback.
            var v = (SC::IOArgumentType)value;

            if (this._dict.ContainsKey(v))
            {
                return this._dict[v];
            }

            // Covers every unlisted enum value, including numbers with no named member.
            return "-";
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
