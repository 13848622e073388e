using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Documents;

namespace Q_Writer.ValueConverter {
    /// <summary>
    /// Describes the received and sent conversion.
    /// </summary>
    public class FlowDocumentConverter : IValueConverter {
        /// <summary>
        /// Converts a value to be passed to the binding target
        /// </summary>
        /// <param name="value">The value from the binding source</param>
        /// <param name="targetType">The type(Flow Document) to convert</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter</param>
        /// <returns>Returns converted value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // A new document is made on every call. A null value gives an empty document with no
            // blocks.
            var flowDoc = new FlowDocument();
            if (value != null) {
                // A value that is not a string throws InvalidCastException here instead of being
                // formatted.
                var text = (string)value;
                // The whole text goes into one Run inside one Paragraph, with no parsing of
                // markup.
                flowDoc.Blocks.Add(new Paragraph(new Run(text)));
            }

            return flowDoc;
        }
        /// <summary>
        /// Converts a value back to be passed to the binding source
        /// </summary>
        /// <param name="value">The value from the binding target</param>
        /// <param name="targetType">The type to convert back</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter</param>
        /// <returns>Returns an empty string because converting back is not supported</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // With a two-way binding, any write-back replaces the source with an empty string, not
            // the edited document text.
            return string.Empty;
        }
    }
}
