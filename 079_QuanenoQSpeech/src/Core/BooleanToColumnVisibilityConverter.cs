/*
 * Shows or hides a sentence-related column from three bound enums: the column's own Visibility,
 * the chip series and the switch type. QSpeechProjectFactory.SentenceVisibility decides whether
 * the column applies to that series and switch type. Any check failure or exception yields Hidden.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Factory;

namespace Quaneno.QSpeech.Core {
    class BooleanToColumnVisibilityConverter : IMultiValueConverters {
        public BooleanToColumnVisibilityConverter() : base(3, Visibility.Hidden) {
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                // Every bound value must be an enum before the casts below are attempted.
                if (!VerifyValues(values) || values.Any(value => !value.GetType().IsEnum)) {
                    return DefaultValue;
                }
                var localVisibility = (Visibility) values[0];
                var slaveSeries = (ChipSeries) values[1];
                var switchType = (SwitchType) values[2];
                // When the factory reports the column applies, the column keeps its own bound
                // visibility; otherwise it is forced to Hidden.
                return QSpeechProjectFactory.SentenceVisibility(slaveSeries, switchType) ? localVisibility : Visibility.Hidden;
            }
            catch {
                return DefaultValue;
            }
        }
    }
}
