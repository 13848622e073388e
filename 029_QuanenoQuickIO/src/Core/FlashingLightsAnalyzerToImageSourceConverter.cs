/*
 * Maps a flashing-light result list to an icon image: the system Information icon when the list is
 * empty, and the system Error icon when it has entries. The icon is converted from its native
 * handle into a BitmapSource. A null, any other type or an exception yields the default, which is
 * null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Quaneno.Tools;

namespace Quaneno.Quick_IO.Core
{
    internal class FlashingLightsAnalyzerToImageSourceConverter : IValueConverters<ImageSource>
    {
        protected List<Tuple<Int32, Int32, Int32, Int32>> Itmes { get; private set; }

        public FlashingLightsAnalyzerToImageSourceConverter() : base(null)
        {
        }

        #region override function
        public override Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                if (VerifyValue(value) is false || value is null || value.GetType() != typeof(List<Tuple<Int32, Int32, Int32, Int32>>))
                {
                    return DefaultValue;
                }
                Itmes = value as List<Tuple<Int32, Int32, Int32, Int32>>;
                // Int32Rect.Empty takes the whole icon, and FromEmptyOptions keeps its native
                // size.
                return Imaging.CreateBitmapSourceFromHIcon((Itmes.Count == 0 ? SystemIcons.Information : SystemIcons.Error).Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion override function
    }
}
