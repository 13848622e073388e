/*
 * Maps a MessageType value to the matching system icon (Information, Warning or Error) as a WPF
 * ImageSource. A rejected value, an unlisted enum member, or a failure while creating the icon
 * yields the null default.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// MessageTypeToImageSourceConverter 訊息類型>畫面來源轉換器
    /// </summary>
    class MessageTypeToImageSourceConverter : IValueConverters
    {
        #region 建構子
        public MessageTypeToImageSourceConverter() : base(null) { }

        #endregion
        #region 類別方法

        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // 檢查
                if (!(VerifyValue(value) && value.GetType().IsEnum)
                    || (value.GetType() != typeof(MessageType)))
                {
                    return DefaultValue;
                }

                // 反向轉換
                switch ((MessageType)value)
                {
                    case MessageType.Information:
                        return ImageStateWords.GetImageSource(SystemIcons.Information);
                    case MessageType.Warning:
                        return ImageStateWords.GetImageSource(SystemIcons.Warning);
                    case MessageType.Error:
                        return ImageStateWords.GetImageSource(SystemIcons.Error);
                    default:
                        return DefaultValue;
                }
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion
    }
}
