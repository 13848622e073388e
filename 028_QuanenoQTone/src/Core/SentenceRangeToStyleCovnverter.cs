/*
 * Builds a Style for SentenceRange from an int type and a Boolean flag. Type 0 gives a style that
 * sets an empty content template. Any other type gives a style that sets IsOkyRange to the flag,
 * which is read only in that case.
 */
using Quaneno.QTone.Gui;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QTone.Core
{
    // <MultiBinding Converter="{converter:SentenceRangeToStyleCovnverter}">
    // <Binding Path="UnHookType"/><Binding Path="IsHoldOrLocked"/>
    // </MultiBinding>
    internal class SentenceRangeToStyleCovnverter : IMultiValueConverters
    {
        public SentenceRangeToStyleCovnverter()
            : base(2, new Style(typeof(SentenceRange))) { }

        public override Object Convert(Object[] values, Type targetType,
            Object parameter, CultureInfo culture)
        {
            // VerifyValues is not used here because for type 0 the second value may be unset and a
            // style is still produced.
            if (values[0] == DependencyProperty.UnsetValue)
            {
                return DefaultValue;
            }

            try
            {
                // A first value that is not a boxed Int32 throws, and the catch returns the
                // default style.
                Int32 unHookType = (Int32)values[0];

                if (unHookType != 0 && values[1] == DependencyProperty.UnsetValue)
                {
                    return DefaultValue;
                }

                Boolean isHoldOrLocked = unHookType == 0 ? false : (Boolean)values[1];

                if (unHookType == 0)
                {
                    // The template is given a DataType but no content.
                    DataTemplate template = new DataTemplate() { DataType = typeof(TextBlock) };
                    Style style = new Style(typeof(SentenceRange));
                    Setter textBlockSetter = new Setter() { Property = ContentControl.ContentTemplateProperty, Value = template };
                    style.Setters.Add(textBlockSetter);
                    return style;
                }
                else
                {
                    return new Style(typeof(SentenceRange))
                    {
                        Setters =
                        {
                            new Setter(SentenceRange.IsOkyRangeProperty, isHoldOrLocked)
                        }
                    };
                }
            }
            catch { return DefaultValue; }
        }
    }
}
