using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;

namespace Quaneno.QSpeech.Core {
    // Converters for chip series that the Q-Speech ChipSeries does not declare; kept out of the
    // build (see the 079 item group of the library project).
    internal class DataSizeToStringConverter : IMultiValueConverters {
        public DataSizeToStringConverter() : base (5, string.Empty) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            // No try block here, so a value that is not a ChipSeries throws instead of falling
            // back.
            if(!VerifyValues(values) ||
                !values[0].GetType().IsEnum ||
                values[1].GetType() != typeof(bool) ||
                values[2].GetType() != typeof(string) ||
                values[3].GetType() != typeof(string) ||
                values[4].GetType() != typeof(string)) {
                return this.DefaultValue;
            }
            ChipSeries chipSeries = (ChipSeries)values[0];
            bool isOkyMode = (bool)values[1];
            string displayFormat = values[2] as string;
            string okyDataSize = values[3] as string;
            string midiDataSize = values[4] as string;

            if(new[] {
                ChipSeries.NY3DW21A,
                ChipSeries.NY3DW25,
                ChipSeries.NY3DW31A1002}.Any(item => item == chipSeries)) {
                // On the three listed series a size is prefixed: true for values[1] picks the MIDI
                // size, false picks the OKY size.
                return (isOkyMode ? midiDataSize : okyDataSize) + displayFormat;
            } else {
                return displayFormat;
            }
        }
    }

    /// <summary>
    /// Shows the sample bit width of a chip series; NY3DW11 needs the encode type in values[1],
    /// every other unknown series shows 4-bit.
    /// </summary>
    internal class ChipSeriesToBitStringConverter : IMultiValueConverters {
        public ChipSeriesToBitStringConverter() : base(2, string.Empty) { }
        private const string DISPLAY_FORMAT = "({0}-bit)";
        private readonly DisplayCollection DISPLAY_COLLECTION = new DisplayCollection();
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                // Only values[0] is checked up front; values[1] is checked only on the NY3DW11
                // path.
                if(values == null || values.Length != this.Length || !VerifyValue(values[0])) { return this.DefaultValue; }
                ChipSeries chipSeries = (ChipSeries)values[0];
                if(DISPLAY_COLLECTION.ContainsKey(chipSeries)) {
                    return string.Format(DISPLAY_FORMAT, DISPLAY_COLLECTION[chipSeries]);
                } else if(chipSeries == ChipSeries.NY3DW11) {
                    if(!VerifyValue(values[1])) { return this.DefaultValue; }
                    AudioEncodeType encodeType = (AudioEncodeType)values[1];
                    // ADPCM voice gives "(4-bit)", any other encode type "(5-bit)".
                    return string.Format(DISPLAY_FORMAT,
                        encodeType == AudioEncodeType.ADPCMVoice ? 4 : 5);
                } else {
                    return string.Format(DISPLAY_FORMAT, 4);
                }
            } catch { return this.DefaultValue; }
        }

        /// <summary>
        /// Hides the base check: unset values are rejected and the value must be an enum; a null
        /// value throws and the caller's catch returns the default.
        /// </summary>
        private static bool VerifyValue(object value) {
            return value != DependencyProperty.UnsetValue && value.GetType().IsEnum;
        }

        /// <summary>
        /// Fixed widths: the first group shows 5-bit, the second 10-bit.
        /// </summary>
        class DisplayCollection : Dictionary<ChipSeries, byte> {
            internal DisplayCollection() {
                this[ChipSeries.NY3DW20] =
                    this[ChipSeries.NY3DW21] =
                    this[ChipSeries.NY3DW23] =
                    this[ChipSeries.KI] = 5;
                this[ChipSeries.NY3DW21A] =
                    this[ChipSeries.NY3DW25] =
                    this[ChipSeries.NY3DW31A1002] = 10;
            }
        }
    }
}
