/*
 * Colours a section red when the bound boolean is true. Otherwise it uses the converter parameter
 * when one is supplied, else the default element font brush. A non-bool value throws in the cast
 * and returns the default.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Core {
    class SectionToForegroundConverter : IValueConverters {
        public SectionToForegroundConverter() : base(Settings.ElementFontBrush) {
        }
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (!VerifyValue(value)) {
                return DefaultValue;
            }
            try {
                return value != null && (bool)value ? Brushes.Red : (parameter != null && parameter.GetType() != typeof(Brushes) ? parameter : DefaultValue);
            }
            catch {
                return DefaultValue;
            }
        }
    }
}
