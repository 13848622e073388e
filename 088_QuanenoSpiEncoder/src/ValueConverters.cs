/*
 * Provides a base for WPF value converters and a converter that loads a menu icon bitmap.
 * IValueConverters holds a fallback value and rejects null and unset inputs through VerifyValue.
 * It converts one way only, because ConvertBack always returns null. StringToSourceConverter casts
 * the converter parameter to MenuItemType to pick an icon resource, and decodes it at the optional
 * DecodePixelHeight and DecodePixelWidth.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.Util;

namespace Quaneno.SpiEncoder
{
    /// <summary>
    /// Deriving from DependencyObject lets subclasses declare dependency properties, which
    /// StringToSourceConverter does for its decode sizes.
    /// </summary>
    internal abstract class IValueConverters : DependencyObject, IValueConverter
    {
        #region Property
        protected internal object DefaultValue { get; private set; }
        #endregion


        #region Constructor
        protected IValueConverters(object defaultValue)
        {
            DefaultValue = defaultValue;
        }
        #endregion


        #region Method
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        protected internal bool VerifyValue(object value)
        {
            if (value == null)
                return false;
            return value != DependencyProperty.UnsetValue;
        }
        #endregion
    }

    internal class StringToSourceConverter : IValueConverters
    {
        #region Dependency Property
        public static DependencyProperty DecodePixelHeightProperty =
            DependencyProperty.Register("DecodePixelHeight", typeof(int?), typeof(StringToSourceConverter));
        public static DependencyProperty DecodePixelWidthProperty =
            DependencyProperty.Register("DecodePixelWidth", typeof(int?), typeof(StringToSourceConverter));
        #endregion


        #region Property
        public int? DecodePixelHeight
        {
            get => (int?)GetValue(DecodePixelHeightProperty);
            set => SetValue(DecodePixelHeightProperty, value);
        }
        public int? DecodePixelWidth
        {
            get => (int?)GetValue(DecodePixelWidthProperty);
            set => SetValue(DecodePixelWidthProperty, value);
        }
        #endregion


        #region Constructor
        /// <summary>
        /// The fallback is one BitmapImage shared by every Convert call that rejects its input;
        /// both decode sizes start out null.
        /// </summary>
        public StringToSourceConverter()
            : base(new BitmapImage())
        {
            DecodePixelHeight = null;
            DecodePixelWidth = null;
        }
        #endregion


        #region Method
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is only checked, not used: the icon is chosen from the parameter
            // alone, and a missing or non-enum parameter returns the fallback.
            if ((!VerifyValue(value)) || parameter == null || !parameter.GetType().IsEnum)
                return DefaultValue;
            return GuiFactory.StringToBitmapImage(MenuItemWords.GetResourceIconName((MenuItemType)parameter), DecodePixelHeight, DecodePixelWidth);
        }
        #endregion
    }
}
