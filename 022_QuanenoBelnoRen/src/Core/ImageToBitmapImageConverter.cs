/*
 * Picks one entry out of a dictionary, with the dictionary as the first binding value and the key
 * as the second. QuanenoButton uses it to choose its image for the current ImageStateType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// ImageToBitmapImageConverter
    /// </summary>
    class ImageToBitmapImageConverter : IMultiValueConverters
    {
        #region 建構子
        public ImageToBitmapImageConverter() : base(2, null) { }
        #endregion
        #region 類別方法
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // 檢查
                if (!VerifyValues(values))
                {
                    return DefaultValue;
                }

                // 初始化
                IDictionary dictionary = values[0] as IDictionary;
                // 檢查
                if (dictionary == null || !dictionary.Contains(values[1]))
                {
                    // A first value that is not an IDictionary, or a key that is absent, gives
                    // null. For example, a dictionary that holds only General, asked for Focus,
                    // yields null, so no image is shown.
                    return null;
                }

                return dictionary[values[1]];
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion
    }
}
