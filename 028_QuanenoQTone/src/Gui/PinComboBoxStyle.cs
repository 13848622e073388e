/*
 * Extends the ComboBox style with an item template that shows each pin option as shortened text.
 * Each item is bound whole to a TextBlock's Text through a converter. For pairs of a pin type and
 * an option, the converter keeps the text before any slash plus a trailing ->VDD; it passes every
 * other value through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core;
namespace Quaneno.QTone.Gui
{
    class PinComboBoxStyle : ComboBoxStyle
    {
        public PinComboBoxStyle()
        {
            // Added after the base constructor has filled in all the ComboBox setters, and before
            // the style is first used.
            Setters.Add(new Setter(ItemsControl.ItemTemplateProperty, GetComboBoxDataTemplate));
        }
        DataTemplate GetComboBoxDataTemplate
        {
            get
            {
                var dataTemplate = new DataTemplate();
                dataTemplate.VisualTree = GetTextBlockFrameworkElementFactory;
                return dataTemplate;
            }
        }
        FrameworkElementFactory GetTextBlockFrameworkElementFactory
        {
            get
            {
                var factory = new FrameworkElementFactory(typeof(TextBlock));
                // A Binding with no Path passes each item itself to the converter.
                factory.SetValue(TextBlock.TextProperty, new Binding() { Converter = new PinTextConverte() });
                return factory;
            }
        }

        class PinTextConverte : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (value is KeyValuePair<PinType, BaseOption<PinType>>)
                {
                    var pair = (KeyValuePair<PinType, BaseOption<PinType>>)value;
                    if (pair.Value != null)
                    {
                        // Group 1 takes the text up to the first slash or hyphen, the optional
                        // slash and the following non-hyphen text are dropped, and group 2 keeps a
                        // final ->VDD. For example, PA1/TX->VDD gives PA1->VDD and PA1/TX gives
                        // PA1; text whose hyphen is not part of a final ->VDD fails to match and
                        // is returned whole.
                        Match match = new Regex("^([^-/]*)/?[^-]*(->VDD)?$").Match(pair.Value.Text);
                        if (!match.Success)
                        {
                            return pair.Value.Text;
                        }
                        return match.Groups[1].Value + match.Groups[2].Value;
                    }
                }
                // Values of other types, and pairs with a null option, are returned unchanged.
                return value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return value;
            }
        }
    }
}
