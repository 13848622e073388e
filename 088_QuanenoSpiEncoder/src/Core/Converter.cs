/*
 * Supplies WPF binding converters that turn bound values into layout sizes, margins, brushes,
 * visibilities, text, commands and image sources. The group-box converters measure header text
 * with FormattedText, using the Settings font at size 12 and the main window's DPI. The combo-box
 * margin converters call ComboBoxDisplayConverter to get each item's display string, then measure
 * the widest one. EnumTypeToTextStringConverter keeps the dictionary from its latest Convert call
 * so that ConvertBack can map text back to a key. Most Convert methods check their inputs, run
 * inside try/catch and fall back to DefaultValue when the input does not fit.
 */
namespace Quaneno.SpiEncoder.Core
{
    using Quaneno.Core;
    using Quaneno.SpiEncoder.Gui;
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Shrinks a bound height by a top inset taken from the header text, so the content sits below
    /// half the header's height. Inset = floor(text height / 2 - parameter). For example, text
    /// height 16, parameter "2" and height 100 give floor(8 - 2) = 6, so the result is 94. An empty
    /// header gives an inset of 0, and the height comes back unchanged.
    /// </summary>
    internal class ActualHeightToGroupBoxHeightConverter : IMultiValueConverters
    {
        public ActualHeightToGroupBoxHeightConverter() : base(2, 0d) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // VerifyValues runs before either element is indexed. The exact GetType checks
                // require the header in values[0] to be a string and the height in values[1] to be
                // a double.
                if (!VerifyValues(values) || values[0].GetType() != typeof(string) || values[1].GetType() != typeof(double)) { return DefaultValue; }
                string value = parameter as string;
                int number = 0;
                // A missing parameter or one that fails to parse leaves the offset at 0, so the
                // inset is plain floor(text height / 2).
                if (string.IsNullOrEmpty(value) || !StringUtils.TryParseInteger(value, out number, 1024)) { number = 0; }
                // The measurement reads Application.Current.MainWindow for DPI, so any exception
                // raised while measuring ends in the catch and returns DefaultValue.
                Thickness thickness = !string.IsNullOrEmpty(values[0] as string) ? new Thickness(0, Math.Floor(new FormattedText(string.Format("{0}", values[0]), CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(Settings.FontFamily, FontStyles.Normal, Settings.FontWeight, FontStretches.Normal), 12, Settings.TitleFontBrush, VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip).Height / 2 - number), 0, 0) : new Thickness(0);
                return (double)values[1] - thickness.Top;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// Returns a quarter of the header text height, rounded down. For example, text height 17 gives
    /// floor(4.25) = 4. A non-string or empty header gives the 6.0 default.
    /// </summary>
    internal class HeaderToGroupBoxActualHeightConverter : IValueConverters
    {
        internal HeaderToGroupBoxActualHeightConverter() : base(6.0) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value.GetType() != typeof(string)) { return DefaultValue; }
                return !string.IsNullOrEmpty(value as string) ? Math.Floor((new FormattedText(string.Format("{0}", value), CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(Settings.FontFamily, FontStyles.Normal, Settings.FontWeight, FontStretches.Normal), 12, Settings.TitleFontBrush, VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip)).Height / 4) : DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// Returns the header text width plus Settings.TextBlockPadding.Left, rounded up. For example,
    /// width 40.3 with left padding 4 gives ceil(44.3) = 45. An empty header gives 0.
    /// </summary>
    internal class HeaderToGroupBoxActualWidthConverter : IValueConverters
    {
        internal HeaderToGroupBoxActualWidthConverter() : base(0.0) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value.GetType() != typeof(string)) { return DefaultValue; }
                return !string.IsNullOrEmpty(value as string) ? Math.Ceiling((new FormattedText(string.Format("{0}", value), CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(Settings.FontFamily, FontStyles.Normal, Settings.FontWeight, FontStretches.Normal), 12, Settings.TitleFontBrush, VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip)).Width + Settings.TextBlockPadding.Left) : DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// Uses the same floor(text height / 4) figure as HeaderToGroupBoxActualHeightConverter, but
    /// returns it as the top of a Thickness. An empty header gives a zero Thickness.
    /// </summary>
    internal class HeaderToGroupBoxMarginConverter : IValueConverters
    {
        internal HeaderToGroupBoxMarginConverter() : base(new Thickness(0)) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value.GetType() != typeof(string)) { return DefaultValue; }
                return !string.IsNullOrEmpty(value as string) ? new Thickness(0, Math.Floor((new FormattedText(string.Format("{0}", value), CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(Settings.FontFamily, FontStyles.Normal, Settings.FontWeight, FontStretches.Normal), 12, Settings.TitleFontBrush, VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip)).Height / 4), 0, 0) : DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    internal class BooleanToNotBooleanConverter : IValueConverters
    {
        public BooleanToNotBooleanConverter() : base(false) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The type check runs before the unboxing cast, so a non-bool value returns false
            // instead of throwing.
            return !VerifyValue(value) || value == null || value.GetType() != typeof(bool) ? DefaultValue : !(bool)value;
        }
    }

    /// <summary>
    /// Shows the header element only when the bound header is a non-empty string. Every other case
    /// stays Collapsed.
    /// </summary>
    internal class HeaderToGroupBoxVisibilityConverter : IValueConverters
    {
        public HeaderToGroupBoxVisibilityConverter() : base(Visibility.Collapsed) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value.GetType() != typeof(string)) { return DefaultValue; }
                return !string.IsNullOrEmpty(value as string) ? Visibility.Visible : DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// Combines two booleans with AND and optionally inverts the result, then lets WPF's
    /// BooleanToVisibilityConverter map true to Visible and false to Collapsed. For example, true
    /// and false give false, which is Collapsed, or Visible when IsReversed is set.
    /// </summary>
    internal class QuanenoMultiBooleanToVisibilityConverter : IMultiValueConverters
    {
        /// <summary>
        /// When set, inverts the AND result before the visibility mapping.
        /// </summary>
        public bool IsReversed{ get; set; }

        public QuanenoMultiBooleanToVisibilityConverter() : base(2, Visibility.Collapsed) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values) || values[0].GetType() != typeof(bool) || values[1].GetType() != typeof(bool)) { return DefaultValue; }
            bool bValue = (bool)values[0] && (bool)values[1];
            if(IsReversed) { bValue = !bValue; }
            return new BooleanToVisibilityConverter().Convert(bValue, targetType, parameter, culture);
        }
    }

    /// <summary>
    /// Picks a foreground brush from an enum value in values[0] and an enabled flag in values[1].
    /// The parameter is either one enum value or an array of enum values; a match gives red,
    /// otherwise the result is DefaultValue.
    /// </summary>
    internal class PercentageToForegroundConverter : IMultiValueConverters
    {
		public PercentageToForegroundConverter() : base(2, Brushes.Black) { }

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				if (!VerifyValues(values) || !values[0].GetType().IsEnum || values[1].GetType() != typeof(bool)) { return DefaultValue; }
                Array array = parameter as Array;
                // The enabled flag is checked first, so a disabled item is always gray, even when
                // its enum value matches the parameter.
                if(!(bool)values[1]) { return SystemColors.GrayTextBrush; }
                if (array == null)
                {
                    return parameter.GetType().IsEnum && values[0].Equals(parameter) ? Brushes.Red : DefaultValue;
                }
                else
                {
                    // Items are checked in array order. A non-enum item reached before any match
                    // returns DefaultValue at once, so items after it are never compared.
                    foreach (object item in array)
                    {
                        if (!item.GetType().IsEnum) { return DefaultValue; }
                        else if (values[0].Equals(item)) { return Brushes.Red; }
                    }
                    return DefaultValue;
                }
            }
			catch
			{
				return DefaultValue;
			}
		}
	}

    /// <summary>
    /// Holds one column's title kind and visibility as BaseOption values, with change notification
    /// coming through NotifyData. The setters are private, and only the constructor assigns them,
    /// so bindings keep the same two option objects for the life of the instance.
    /// </summary>
    public class Column : NotifyData
    {
        public Column()
        {
            Title = new BaseOption<ColumnType>(ColumnType.FileName, true);
            // The fully qualified name is needed because the property named Visibility hides the
            // System.Windows.Visibility type inside this class.
            Visibility = new BaseOption<Visibility>(System.Windows.Visibility.Collapsed, true);
        }

        public BaseOption<ColumnType> Title { get; private set; }

        public BaseOption<Visibility> Visibility { get; private set; }
    }

    /// <summary>
    /// Returns true when the menu item in the parameter matches the bound culture. zh-TW maps to
    /// TraditionalChinese, zh-CN maps to SimplifiedChinese, and every other culture name, en-US
    /// included, maps to English. For example, fr-FR with the English parameter gives true.
    /// </summary>
    internal class CultureInfoToBooleanConverter : IValueConverters
    {
        public CultureInfoToBooleanConverter() : base(false) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) { return DefaultValue; }
            try
            {
                CultureInfo cultureInfo = (CultureInfo)value;
                // A non-enum parameter returns false before any cast is tried. A null parameter
                // throws here and is caught.
                if(!parameter.GetType().IsEnum) { return DefaultValue; }
                switch (cultureInfo.Name)
                {
                    case "zh-TW":
                        return (MenuItemType)parameter == MenuItemType.TraditionalChinese;
                    case "zh-CN":
                        return (MenuItemType)parameter == MenuItemType.SimplifiedChinese;
                    case "en-US":
                    default:
                        return (MenuItemType)parameter == MenuItemType.English;
                }
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// Passes the value through unchanged in both directions, so placing it in a binding does not
    /// change that binding's result.
    /// </summary>
    internal class DebugConverter : IValueConverters
    {
        public DebugConverter() : base(null) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Maps true to the system warning icon and false to the system error icon, both converted to a
    /// WPF ImageSource.
    /// </summary>
    internal class BooleanToSourceConverter : IValueConverters
    {
        public BooleanToSourceConverter() : base(null) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value.GetType() != typeof(bool)) { return DefaultValue; }
                return ToImageSource((bool)value ? System.Drawing.SystemIcons.Warning : System.Drawing.SystemIcons.Error);
            }
            catch
            {
                return DefaultValue;
            }
        }

        /// <summary>
        /// Wraps the icon's native handle in a BitmapSource. Int32Rect.Empty takes the whole icon,
        /// and the empty size options keep its own size. SystemIconConverter uses the same call.
        /// </summary>
        public static ImageSource ToImageSource(System.Drawing.Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }

    /// <summary>
    /// Gives a row span of 1 for true and 3 for false.
    /// </summary>
    internal class BooleanToVoiceDataGridRowSpanConverter : IValueConverters
    {
        public BooleanToVoiceDataGridRowSpanConverter() : base(1) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) { return DefaultValue; }
            return (bool)value ? DefaultValue : 3;
        }
    }

    /// <summary>
    /// Uses the error brush when the bound flag is true and the normal border brush when it is
    /// false.
    /// </summary>
    internal class BooleanToGroupBoxBorderBrushConverter : IValueConverters
    {
        public BooleanToGroupBoxBorderBrushConverter() : base(Settings.BorderBrushBrush) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) { return DefaultValue; }
            return (bool)value ? Settings.ErrorBrush : Settings.BorderBrushBrush;
        }
    }

    /// <summary>
    /// Turns a Windows Forms BorderStyle into a one-pixel Thickness on two edges. The bool
    /// parameter selects the pair: with true, FixedSingle gets the top-left edges and Fixed3D gets
    /// the bottom-right edges, and with false the pairs swap. Any other style, None included, gives
    /// a zero Thickness.
    /// </summary>
    internal class BorderStyleToThicknessConverter : IValueConverters
    {
        public BorderStyleToThicknessConverter() : base(new Thickness(0)) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) { return DefaultValue; }
            switch ((System.Windows.Forms.BorderStyle)value)
            {
                case System.Windows.Forms.BorderStyle.FixedSingle:
                    return (bool)parameter ? new Thickness(1, 1, 0, 0) : new Thickness(0, 0, 1, 1);
                case System.Windows.Forms.BorderStyle.Fixed3D:
                    return (bool)parameter ? new Thickness(0, 0, 1, 1) : new Thickness(1, 1, 0, 0);
            }
            return DefaultValue;
        }
    }

	internal class ChipSeriesActualWidthToVisibilityConverter : IMultiValueConverters
	{
		public double ActualWidth { get; set; }

		public ChipSeriesActualWidthToVisibilityConverter() : base(2, Visibility.Collapsed) { ActualWidth = 0; }

		/// <summary>
		/// The result depends only on whether values[0] equals the ChipSeries parameter. values[1]
		/// must still be a double before that comparison is made.
		/// </summary>
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				if (!VerifyValues(values)) { return DefaultValue; }
				if (!parameter.GetType().IsEnum || !values[0].GetType().IsEnum || values[1].GetType() != typeof(double)) { return DefaultValue; }
				// Both casts to ChipSeries are inside the try, so an enum the cast does not accept
				// returns DefaultValue.
				ChipSeries chipSeriesBool = (ChipSeries)parameter;
                ChipSeries chipSeriesObj = (ChipSeries)values[0];
                double actualWidth = (double)values[1];
                return chipSeriesObj == chipSeriesBool ? Visibility.Visible : Visibility.Collapsed;
			}
			catch
			{
				return DefaultValue;
			}
		}
	}

	/// <summary>
	/// Shows the element when the bound enum equals the parameter, or equals any element of a
	/// parameter array. As in PercentageToForegroundConverter, a non-enum array item stops the
	/// search and returns Collapsed.
	/// </summary>
	internal class ChipSeriesToVisibilityConverter : IValueConverters
	{
		public ChipSeriesToVisibilityConverter() : base(Visibility.Collapsed) { }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				if (!VerifyValue(value) || value == null || parameter == null || !value.GetType().IsEnum) { return DefaultValue; }
                Array array = parameter as Array;
                if (array == null)
                {
                    return parameter.GetType().IsEnum && value.Equals(parameter) ? Visibility.Visible : DefaultValue;
                }
                else
                {
                    foreach (object item in array)
                    {
                        if (!item.GetType().IsEnum) { return DefaultValue; }
                        else if (value.Equals(item)) { return Visibility.Visible; }
                    }
                    return DefaultValue;
                }
            }
			catch
			{
				return DefaultValue;
			}
		}
	}

    /// <summary>
    /// Builds an item's display string. values[0] is the item, and values[1] is an optional
    /// property name read by reflection. For example, an item whose Name property is "Alpha", with
    /// values[1] set to "Name", gives "Alpha". An unknown property name or an empty name falls back
    /// to the item's ToString.
    /// </summary>
    internal class ComboBoxDisplayConverter : IMultiValueConverters
	{
		public ComboBoxDisplayConverter() : base(2, string.Empty) { }

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
                if (!VerifyValues(values) || values[0] == null) { return DefaultValue; }
                string display = values[1] as string;
				if (!string.IsNullOrEmpty(display))
				{
					// If the property exists but holds null, the ToString call throws, and the
					// catch returns an empty string.
					return values[0].GetType().GetProperty(display)?.GetValue(values[0], null).ToString() ?? values[0].ToString();
				}
				else
				{
                    return values[0].ToString();
                }
            }
			catch
			{
				return DefaultValue;
			}
		}
	}

    /// <summary>
    /// Computes a left margin that centres the widest item's display text in the combo box.
    /// values[0] is the item list, values[1] the display property name, values[3] the ComboBox and
    /// values[4] the current item. The combo box width loses 8 before centring. For example, width
    /// 108 and widest text 60 give (108 - 8 - 60) / 2 = 20.
    /// </summary>
    internal class ComboBoxDisplayMarginConverter : IMultiValueConverters
    {
        /// <summary>
        /// Each pattern matches text that starts with one sign character; the capture holds the
        /// rest of the text.
        /// </summary>
        private readonly Regex NegativeRegex = new Regex(@"^[-]{1}(.*)$");
        private readonly Regex PositiveRegex = new Regex(@"^[+]{1}(.*)$");

        public ComboBoxDisplayMarginConverter() : base(5, new Thickness(0)) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[2].GetType() != typeof(double) || !(values[3] is ComboBox)) { return DefaultValue; }
                System.Collections.IEnumerable enumerable = values[0] as System.Collections.IEnumerable;
                ComboBox comboBox = (ComboBox)values[3];
                if (enumerable == null) { return DefaultValue; }
                double maxWidth = 0;
                ComboBoxDisplayConverter converter = new ComboBoxDisplayConverter();
                bool hasNegative = false, hasPositive = false;
                // Every item is measured with the combo box's own font, and while doing so the
                // loop records whether any display text starts with '-' or '+'.
                foreach (object obj in enumerable)
                {
                    string displayText = converter.Convert(new object[] { obj, values[1] }, targetType, parameter, culture) as string;
                    FormattedText formattedText = GetFormattedText(displayText, culture, comboBox);
                    maxWidth = Math.Max(maxWidth, formattedText.Width);
                    if (!hasNegative && NegativeRegex.IsMatch(displayText)) { hasNegative = true; }
                    if (!hasPositive && PositiveRegex.IsMatch(displayText)) { hasPositive = true; }
                }
                // When some items start with '-', none start with '+', and the current item does
                // not start with '-', the width of one '-' is added. Its digits then line up with
                // those of negative entries. For example, a 20 margin plus a 4 wide '-' gives 24.
                double doubleValue = hasNegative && !hasPositive && !NegativeRegex.IsMatch(converter.Convert(new object[] { values[4], values[1] }, targetType, parameter, culture) as string) ? GetFormattedText("-", culture, comboBox).Width : 0;
                // If the widest text does not fit in width - 8, the margin is zero rather than
                // negative.
                return (comboBox.ActualWidth - 8 - maxWidth) / 2 >= 0 ? new Thickness((comboBox.ActualWidth - 8 - maxWidth) / 2 + doubleValue, 0, 0, 0) : new Thickness(0, 0, 0, 0);
            }
            catch
            {
                return DefaultValue;
            }
        }

        /// <summary>
        /// Measures text with the combo box's own flow direction, typeface, size, brush and DPI, so
        /// the widths match what the combo box draws.
        /// </summary>
        protected static FormattedText GetFormattedText(string value, CultureInfo culture, ComboBox comboBox)
        {
            return new FormattedText(value, culture, comboBox.FlowDirection, new Typeface(comboBox.FontFamily, comboBox.FontStyle, comboBox.FontWeight, comboBox.FontStretch), comboBox.FontSize, comboBox.Foreground, VisualTreeHelper.GetDpi(comboBox).PixelsPerDip);
        }
    }

    /// <summary>
    /// Centres the widest item text as ComboBoxDisplayMarginConverter does, then shifts by the
    /// difference between the widest width and the current item's width, so the current text's
    /// right edge meets the widest text's right edge. For example, width 108, widest 60 and current
    /// 40 give 20 + 20 = 40. A negative total gives a zero margin.
    /// </summary>
    internal class ComboBoxDisplayMarginRightConverter : IMultiValueConverters
    {
        public ComboBoxDisplayMarginRightConverter() : base(5, new Thickness(0)) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[2].GetType() != typeof(double) || !(values[3] is ComboBox)) { return DefaultValue; }
                System.Collections.IEnumerable enumerable = values[0] as System.Collections.IEnumerable;
                ComboBox comboBox = (ComboBox)values[3];
                if (enumerable == null) { return DefaultValue; }
                double maxWidth = 0;
                ComboBoxDisplayConverter converter = new ComboBoxDisplayConverter();
                foreach (object obj in enumerable)
                {
                    // Unlike the other margin converter, this measurement takes DPI from the main
                    // window rather than from the combo box.
                    FormattedText formattedText = new FormattedText(converter.Convert(new object[] { obj, values[1] }, targetType, parameter, culture) as string, culture, comboBox.FlowDirection, new Typeface(comboBox.FontFamily, comboBox.FontStyle, comboBox.FontWeight, comboBox.FontStretch), comboBox.FontSize, comboBox.Foreground, VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip);
                    if (formattedText.Width > maxWidth) { maxWidth = formattedText.Width; }
                }
                FormattedText maxWidthText = new FormattedText(converter.Convert(new object[] { values[4], values[1] }, targetType, parameter, culture) as string, culture, comboBox.FlowDirection, new Typeface(comboBox.FontFamily, comboBox.FontStyle, comboBox.FontWeight, comboBox.FontStretch), comboBox.FontSize, comboBox.Foreground, VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip);
                return (comboBox.ActualWidth - 8 - maxWidth) / 2 + (maxWidth - maxWidthText.Width) >= 0 ? new Thickness((comboBox.ActualWidth - 8 - maxWidth) / 2 + (maxWidth - maxWidthText.Width), 0, 0, 0) : new Thickness(0, 0, 0, 0);
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// Reads the MenuItemType from the parameter and returns the matching command from the bound
    /// ViewModel's Commands. A value that is not a ViewModel returns null. A failing cast or lookup
    /// also returns null, through the catch.
    /// </summary>
    internal class DataContextToCommandConverter : IValueConverters
    {
        public DataContextToCommandConverter() : base(null) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value)) { return DefaultValue; }
                MenuItemType type = (MenuItemType)parameter;
                ViewModel viewModel = value as ViewModel;
                if (viewModel == null) { return DefaultValue; }
                return viewModel.Commands[type].Command;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// Shows the text for key values[0] in the dictionary values[1]. IOptionBase entries give their
    /// Text, and other entries give their ToString. ConvertBack reverses this lookup, so it depends
    /// on the dictionary that Convert stored.
    /// </summary>
    internal class EnumTypeToTextStringConverter : IMultiValueConverters
    {
        /// <summary>
        /// Holds whichever dictionary the most recent Convert call received. ConvertBack returns
        /// null until Convert has stored one.
        /// </summary>
        private System.Collections.IDictionary IDictionaryList;

        public EnumTypeToTextStringConverter() : base(2, null) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values)) { return DefaultValue; }
            try
            {
                // The field is written before the key check, so a null or keyless dictionary still
                // replaces the stored one. A cast failure leaves it unchanged.
                IDictionaryList = (System.Collections.IDictionary)values[1];
                if (IDictionaryList == null || !IDictionaryList.Contains(values[0])) { return DefaultValue; }
                return IDictionaryList[values[0]] is IOptionBase ? ((IOptionBase)IDictionaryList[values[0]]).Text : IDictionaryList[values[0]].ToString();
            }
            catch
            {
                return DefaultValue;
            }
        }

        /// <summary>
        /// Searches the stored dictionary in enumeration order for the first entry whose display
        /// text equals the string. It returns that key together with the same dictionary, so both
        /// source bindings get a value back. If two entries share the same text, the first one
        /// found wins.
        /// </summary>
        public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            string str = (string)value;
            if(IDictionaryList == null || str == null) { return null; }
            try
            {
                foreach (System.Collections.DictionaryEntry dictionaryEntry in IDictionaryList)
                {
                    if((dictionaryEntry.Value is IOptionBase ? ((IOptionBase)dictionaryEntry.Value).Text : dictionaryEntry.Value.ToString()) == str) { return new object[] { dictionaryEntry.Key, IDictionaryList }; }
                }
            }
            catch
            {
                return null;
            }
            return null;
        }
    }

    /// <summary>
    /// Reads a DictionaryEntry from the parameter and reports whether its Key equals the bound
    /// value. object.Equals lets a null key match a null value.
    /// </summary>
    internal class IDictionaryToBooleanConverter : IValueConverters
    {
        public IDictionaryToBooleanConverter() : base(false) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) { return DefaultValue; }
            System.Collections.DictionaryEntry dictionaryEntry = (System.Collections.DictionaryEntry)parameter;
            try
            {
                return object.Equals(dictionaryEntry.Key, value);
            }
            catch
            {
                return DefaultValue;
            }
        }

        /// <summary>
        /// Writes the entry's Key back only when the value is true. False, or any failure, returns
        /// Binding.DoNothing, so clearing one option leaves the source untouched.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                System.Collections.DictionaryEntry dictionaryEntry = (System.Collections.DictionaryEntry)parameter;
                return (bool)value ? dictionaryEntry.Key : Binding.DoNothing;
            }
            catch
            {
                return Binding.DoNothing;
            }
        }
    }

	/// <summary>
	/// Maps one bool to Visible or Collapsed through WPF's BooleanToVisibilityConverter, inverted
	/// when IsReversed is set. A non-bool value gives Collapsed.
	/// </summary>
	internal class QuanenoBooleanToVisibilityConverter : IValueConverters
	{
        public bool IsReversed { get; set; }

		public QuanenoBooleanToVisibilityConverter() : base(Visibility.Collapsed) { }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!VerifyValue(value) || value == null || value.GetType() != typeof(bool)) { return DefaultValue; }
            bool bValue = (bool)value;
            if(IsReversed) { bValue = !bValue; }
            return new BooleanToVisibilityConverter().Convert(bValue, targetType, parameter, culture);
		}
	}

	/// <summary>
	/// Builds a clipping-style Rect from a width in values[0] and a height in values[1], with a
	/// numeric parameter.
	/// </summary>
	internal class RectConvertor : IMultiValueConverters
	{
        public RectConvertor() : base(2, new Rect(0,0,0,0)) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if(!VerifyValues(values)) { return DefaultValue; }
            try
            {
			    // A parameter within Settings.TOLERANCE of 1 gives the full rectangle (0, 0, w,
			    // h). Any other parameter p gives (p, -h/2, w - p + 1, h). For example, w = 100, h
			    // = 20 and p = 3 give (3, -10, 98, 20). If p > w + 1 the width is negative, the
			    // Rect constructor throws, and the catch returns the empty rectangle.
			    return Math.Abs(System.Convert.ToDouble(parameter) - 1d) < Settings.TOLERANCE ? new Rect(0, 0, (double)values[0], (double)values[1]) : new Rect(System.Convert.ToDouble(parameter), -(double)values[1] / 2, (double)values[0] - System.Convert.ToDouble(parameter) + 1, (double)values[1]);
            }
            catch (Exception)
            {
                return DefaultValue;
            }
		}
	}

	/// <summary>
	/// Produces a title from a shown flag, a title and a fallback title. A null title or a false
	/// flag gives an empty string. An empty title gives the fallback. For example, true, "" and
	/// "Untitled" give "Untitled".
	/// </summary>
	internal class StringToTitleConverter : IMultiValueConverters
	{
		public StringToTitleConverter() : base(3, string.Empty) { }

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				if (!VerifyValues(values)) { return DefaultValue; }
				bool isShown = (bool)values[0];
				string title = (string)values[1];
				string defaultTitle = (string)values[2];
				if(title == null) { return DefaultValue; }
				return isShown ? (title != string.Empty ? title : defaultTitle) : string.Empty;
			}
			catch
			{
				return DefaultValue;
			}
		}
	}

	[ValueConversion(typeof(System.Drawing.SystemIcons), typeof(BitmapSource))]
	internal class SystemIconConverter : IValueConverters
	{
		public SystemIconConverter() : base(null) { }

		/// <summary>
		/// Accepts only a System.Drawing.Icon and converts its native handle to a BitmapSource in
		/// the same way as BooleanToSourceConverter.ToImageSource. Any other value returns null.
		/// </summary>
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            if (!VerifyValue(value) || value.GetType() != typeof(System.Drawing.Icon)) { return DefaultValue; }
            try
			{
				return Imaging.CreateBitmapSourceFromHIcon((value as System.Drawing.Icon).Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			}
			catch
			{
				return DefaultValue;
			}
		}
	}

	internal class TimeToStringConverter : IValueConverters
	{
		public TimeToStringConverter() : base(string.Empty) { }

		/// <summary>
		/// Formats a long with group separators and no decimals, using the current culture rather
		/// than the culture argument. For example, 1234567 shows as "1,234,567" under en-US. Zero,
		/// and any value that is not a long (an int included), give an empty string.
		/// </summary>
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!VerifyValue(value) || value == null || value.GetType() != typeof(long)) { return DefaultValue; }
			long Time = (long)value;
			return Time != 0 ? string.Format("{0:N0}", Time) : string.Empty;
		}
	}

	/// <summary>
	/// Computes a width as the number in the string parameter minus the width of the first Label
	/// found in the bound Grid. For example, parameter "500" with a 67-wide label gives 433.
	/// </summary>
	internal class ToneFileComboBoxWidthConverter : IMultiValueConverters
	{
		/// <summary>
		/// Cached after the first successful lookup. Later calls reuse this Label and do not search
		/// a newly bound Grid.
		/// </summary>
		protected Label Label { get; private set; }

		public ToneFileComboBoxWidthConverter() : base(2, 433.0) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values) || values[0].GetType() != typeof(double) || values[1].GetType() != typeof(Grid) || parameter.GetType() != typeof(string)) { return DefaultValue; }
            try
            {
                // The Grid is searched only while no Label is cached. If the search finds nothing,
                // every call repeats it and returns the 433 default.
                if (Label == null)
                {
                    Grid grid = values[1] as Grid;
                    if (grid == null) { return DefaultValue; }
                    Label = Quaneno.SpiEncoder.Factory.DependencyFactory.GetFirstChildOfTypes<Label>(grid);
                }
                if (Label == null) { return DefaultValue; }
                double doubleValue;
                // A parameter that does not parse as a double returns the default, not a partial
                // result.
                if(!double.TryParse((string)parameter, out doubleValue)) { return DefaultValue; }
                return doubleValue - Label.ActualWidth;
            }
            catch 
            {
                return DefaultValue;
            }
        }
	}
}
