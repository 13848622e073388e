/*
 * Labels a trigger's range. It looks up the first bound value as a key in the bound dictionary
 * and, when the key is found, joins the parameter text, the value found and the word Range.
 */
using System;
using System.Collections;

namespace Quaneno.QTone.Core
{
    // <MultiBinding Converter="{converter:TriggerFunctionToRangeStringConverter}" ConverterParameter="HOLD">
    // <Binding Path="Type" RelativeSource="{RelativeSource AncestorType=ListViewItem}" />
    //  <Binding Path="TriggerSentenceRangeTable" RelativeSource="{x:Static RelativeSource.Self}"/>
    // </MultiBinding>
    internal class TriggerFunctionToRangeStringConverter : IMultiValueConverters
    {
        public TriggerFunctionToRangeStringConverter()
            : base(2, string.Empty) { }

        public override Object Convert(Object[] values, Type targetType,
            Object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values)) return DefaultValue;
                object key = values[0];
                IDictionary dictionary = values[1] as IDictionary;
                if (dictionary == null) return DefaultValue;

                string hookType = parameter == null ? null : $"{parameter}";

                // Example: parameter HOLD and an entry mapping the key to 3 give HOLD 3 Range.
                // Without a parameter, or with one that formats as empty, the prefix is OKY. A
                // missing key gives an empty string.
                return dictionary.Contains(key) ?
                    $"{(string.IsNullOrEmpty(hookType) ? "OKY" : hookType)} {dictionary[key]} Range" : string.Empty;
            }
            catch { return DefaultValue; }
        }
    }
}
